// TODO: the run issue writes the behaviour
using UnityEngine;

public class TrackObjectPool : MonoBehaviour
{
    public static TrackObject Get(GameObject prefab)
    {
        return null;
    }
}
