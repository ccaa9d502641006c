// TODO: the run issue writes the behaviour
using UnityEngine;

public class TrackKit : MonoBehaviour
{
    public TrackChunk chunk;
    public float length;
    public TrackKit nextKit;

    public Vector3 GetSplinePosition(float value, SplineParamType paramType, TrackLane lane)
    {
        return Vector3.zero;
    }
}
