/*
 * inst returns the cached T, else one found in the scene, else one added to a new object; each
 * Awake overwrites the cache with itself.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T inst
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }

            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
