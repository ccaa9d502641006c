// TODO: the run issue writes the behaviour
using UnityEngine;

public class TrackObject : MonoBehaviour
{
    public virtual void OnInitialised(TrackChunk chunk)
    {
    }

    public virtual void OnPause(bool pause)
    {
    }

    public virtual void OnDestroyTrackObject()
    {
    }
}
