/*
 * Spawns a skybox prefab from the Resources UI folder under a static singleton object and removes
 * it again. Each public call does nothing when no instance exists.
 */
using UnityEngine;

public class UISkyboxSwitcher : MonoBehaviour
{
    public static UISkyboxSwitcher instance;

    public string builderSkyboxPrefabName;
    public string toyviewerSkyboxPrefabName;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static void CreateBuilderSkybox()
    {
        if (instance != null)
        {
            CreateSkybox(instance.builderSkyboxPrefabName);
        }
    }

    public static void CreateToyviewSkybox()
    {
        if (instance != null)
        {
            CreateSkybox(instance.toyviewerSkyboxPrefabName);
        }
    }

    /// <summary>
    /// Uses the class-qualified field because the local clone is also named instance; the public
    /// callers have already checked that the singleton exists.
    /// </summary>
    private static void CreateSkybox(string prefabName)
    {
        GameObject original = Resources.Load("UI/" + prefabName) as GameObject;

        GameObject instance = GameObject.Instantiate(original);
        instance.transform.SetParent(UISkyboxSwitcher.instance.transform, false);
    }

    /// <summary>
    /// Removes every child, so a skybox made by either create method is cleared.
    /// </summary>
    public static void DestroySkybox()
    {
        if (instance != null)
        {
            UnityUtil.DestroyAllChildren(instance.gameObject);
        }
    }
}
