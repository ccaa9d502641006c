using UnityEngine;

// Pools the track objects made at run time (the penguin's minions and coins). Like the other
// pools, it hands back inactive instances.
public class TrackObjectPool : MonoBehaviour
{
    static TrackObjectPool instance;

    GenericObjectPool source;

    void Awake()
    {
        instance = this;
        source = GetComponent<GenericObjectPool>();
        source.Initialise("TrackObjectPool");
    }

    void OnDestroy()
    {
        instance = null;
    }

    public static TrackObject Get(GameObject prefab)
    {
        TrackObject trackObject = instance.source.Get(prefab).GetComponent<TrackObject>();
        trackObject.pooledFrom = prefab;

        // A reused platform comes back present in the lanes of its prefab, as a new one would.
        OnTrackPlatform platform = trackObject as OnTrackPlatform;
        if (platform != null)
            prefab.GetComponent<OnTrackPlatform>().presentInLane.CopyTo(platform.presentInLane, 0);
        return trackObject;
    }

    public static void Return(GameObject prefab, GameObject instance)
    {
        TrackObjectPool.instance.source.Return(prefab, instance);
    }
}
