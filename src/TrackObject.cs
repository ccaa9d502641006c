using UnityEngine;

// Something on a kit. Its distance along the kit is -localPosition.z.
public class TrackObject : MonoBehaviour
{
    // The prefab TrackObjectPool made this from; null for the objects a chunk prefab holds.
    [System.NonSerialized] public GameObject pooledFrom;

    public virtual void OnInitialised(TrackChunk chunk)
    {
        gameObject.SetActive(true);
    }

    public virtual void OnPause(bool pause)
    {
        UnityUtil.PauseObject(gameObject, pause);
    }

    // Takes the object out of play: a pooled one goes back to the pool, a chunk's own one is hidden
    // until its chunk is laid again.
    public virtual void OnDestroyTrackObject()
    {
        if (pooledFrom == null)
        {
            gameObject.SetActive(false);
            return;
        }

        TrackChunk chunk = GetComponentInParent<TrackChunk>();
        if (chunk != null)
        {
            chunk.trackObjects.Remove(this);
        }
        TrackObjectPool.Return(pooledFrom, gameObject);
    }

    // The player moved along this object's kit from `from` to `to` this frame.
    public virtual void OnPlayerMoved(Player player, float from, float to)
    {
    }

    // Whether the player passed the point `before` metres ahead of this object.
    protected bool Reached(float from, float to, float before = 0.0f)
    {
        float distance = -transform.localPosition.z - before;
        return from < distance && distance <= to;
    }
}
