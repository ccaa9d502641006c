using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps returned instances per prefab, switched off under this object, for the next Get of that
/// prefab.
/// </summary>
public class GenericObjectPool : MonoBehaviour
{
    private Dictionary<GameObject, List<GameObject>> pooled;

    public void Initialise(string name)
    {
        gameObject.name = name;
        pooled = new Dictionary<GameObject, List<GameObject>>();
    }

    public GameObject Get(GameObject prefab)
    {
        return Get(prefab, null);
    }

    /// <summary>
    /// The instance comes back inactive, under attachTo when given, else under the pool.
    /// </summary>
    public GameObject Get(GameObject prefab, GameObject attachTo)
    {
        GameObject instance;
        List<GameObject> instances;
        if (pooled.TryGetValue(prefab, out instances) && instances.Count > 0)
        {
            instance = instances[instances.Count - 1];
            instances.RemoveAt(instances.Count - 1);
        }
        else
        {
            instance = Instantiate(prefab);
            instance.SetActive(false);
        }

        instance.transform.SetParent(attachTo != null ? attachTo.transform : transform, false);
        return instance;
    }

    public void Return(GameObject prefab, GameObject instance)
    {
        if (instance == null)
        {
            return;
        }

        instance.SetActive(false);
        instance.transform.SetParent(transform, false);

        List<GameObject> instances;
        if (!pooled.TryGetValue(prefab, out instances))
        {
            instances = new List<GameObject>();
            pooled[prefab] = instances;
        }
        instances.Add(instance);
    }
}
