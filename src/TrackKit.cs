using UnityEngine;

// A straight piece of track under the Track: distance runs from the kit's position along -z.
public class TrackKit : MonoBehaviour
{
    public TrackChunk chunk;
    public float length = 40.0f;
    public TrackKit nextKit;

    public Vector3 GetSplinePosition(float value, SplineParamType paramType, TrackLane lane)
    {
        return transform.position + new Vector3(GetComponentInParent<Track>().LaneX((int)lane), 0.0f, -value);
    }
}
