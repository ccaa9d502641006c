/*
 * Static helpers that walk an object's descendants to destroy, search or relayer them, pause their
 * animators and particles, or merge their renderer bounds. The walks read children by index from
 * the Transform, so inactive children are always included; DestroyAllChildren and SetActive are
 * extension methods.
 */
using UnityEngine;

public static class UnityUtil
{
    public static void DestroyAllChildren(this GameObject parent, bool immediate = false)
    {
        Transform root = parent.transform;
        // Runs from the last index down so the indices still to visit stay valid when
        // DestroyImmediate removes a child from the list at once.
        for (int i = root.childCount - 1; i >= 0; --i)
        {
            GameObject child = root.GetChild(i).gameObject;
            if (immediate)
            {
                Object.DestroyImmediate(child);
            }
            else
            {
                Object.Destroy(child);
            }
        }
    }

    /// <summary>
    /// Depth-first search of the descendants of root (not root itself), inactive ones included.
    /// </summary>
    public static GameObject FindChild(Transform root, string name)
    {
        for (int i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }

            // A match anywhere under an earlier child wins over a same-named later sibling.
            GameObject found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    public static void SetLayerRecursive(GameObject o, int layer)
    {
        o.layer = layer;
        Transform root = o.transform;
        for (int i = 0; i < root.childCount; ++i)
        {
            SetLayerRecursive(root.GetChild(i).gameObject, layer);
        }
    }

    public static void SetLayerRecursive(GameObject o, GameObject layerSource)
    {
        SetLayerRecursive(o, layerSource.layer);
    }

    public static void PauseObject(GameObject o, bool pause)
    {
        foreach (Animator animator in o.GetComponentsInChildren<Animator>(true))
        {
            // Disabling an Animator freezes it in its current pose; the search passes true, so
            // inactive children are paused as well.
            animator.enabled = !pause;
        }

        foreach (ParticleSystem particles in o.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (pause)
            {
                particles.Pause();
            }
            else
            {
                particles.Play();
            }
        }
    }

    /// <summary>
    /// With no renderer under the object, the bounds have zero size at the object's position.
    /// </summary>
    public static void CalculateBoundingBox(GameObject o, out Bounds bounds)
    {
        Renderer[] renderers = o.GetComponentsInChildren<Renderer>(true);
        if (renderers.Length == 0)
        {
            bounds = new Bounds(o.transform.position, Vector3.zero);
            return;
        }

        // Seeding with the first renderer's bounds rather than an empty Bounds keeps the world
        // origin out of the result.
        bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; ++i)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
    }

    public static void UnloadUnusedAssets()
    {
        // The returned operation is dropped, so callers cannot wait for the unload to finish.
        Resources.UnloadUnusedAssets();
    }

    public static void SetActive(this Component component, bool active)
    {
        component.gameObject.SetActive(active);
    }
}
