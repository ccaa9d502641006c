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
        return trackObject;
    }

    public static void Return(GameObject prefab, GameObject instance)
    {
        TrackObjectPool.instance.source.Return(prefab, instance);
    }
}
