// TODO: the run issue writes the behaviour
using UnityEngine;

public class TrackObjectGrappleBeamPoint : TrackObject
{
    public GameObject destinationVolume;

    public Vector3 AttachmentPointWorldSpace(int lane)
    {
        return Vector3.zero;
    }
}
