/*
 * Creates and destroys the 3D backgrounds shown behind several UI screens through a static
 * singleton. Each Initialise call loads a prefab by name from the Resources UI folder and
 * instantiates it under this object. It stores the clone, or its component, so the matching
 * Destroy call can remove it. Each Destroy needs its Initialise to have run first, and every call
 * needs the instance set in Awake.
 */
using UnityEngine;

public class UI3DBackgrounds : MonoBehaviour
{
    public static UI3DBackgrounds instance;

    public string costumeSelectBackgroundPrefabName;
    private CostumeSelectBackground costumeSelectBackgroundInstance;

    public string eorBackgroundPrefabName;
    private EORBackground eorBackgroundInstance;

    public string djBackgroundPrefabName;
    private DJModeBackground djBackgroundInstance;

    public string cutsceneBackgroundPrefabName;
    private GameObject cutsceneBackgroundInstance;

    public void Awake()
    {
        instance = this;
    }

    public void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Returns the clone's CostumeSelectBackground component, which is null if the prefab has none.
    /// </summary>
    public static CostumeSelectBackground InitialiseCostumeSelect()
    {
        GameObject backgroundInstance = instance.InitialiseBackgroundModel(instance.costumeSelectBackgroundPrefabName);
        instance.costumeSelectBackgroundInstance = backgroundInstance.GetComponent<CostumeSelectBackground>();
        return instance.costumeSelectBackgroundInstance;
    }

    public static DJModeBackground InitialiseDJMode()
    {
        GameObject backgroundInstance = instance.InitialiseBackgroundModel(instance.djBackgroundPrefabName);
        instance.djBackgroundInstance = backgroundInstance.GetComponent<DJModeBackground>();
        return instance.djBackgroundInstance;
    }

    public static EORBackground InitialiseEOR()
    {
        GameObject backgroundInstance = instance.InitialiseBackgroundModel(instance.eorBackgroundPrefabName);
        instance.eorBackgroundInstance = backgroundInstance.GetComponent<EORBackground>();
        return instance.eorBackgroundInstance;
    }

    /// <summary>
    /// Stores the GameObject itself, since the cutscene background has no component to look up.
    /// </summary>
    public static GameObject InitialiseCutscene()
    {
        instance.cutsceneBackgroundInstance = instance.InitialiseBackgroundModel(instance.cutsceneBackgroundPrefabName);
        return instance.cutsceneBackgroundInstance;
    }

    /// <summary>
    /// Destroys the whole GameObject behind the stored component, not just the component.
    /// </summary>
    public static void DestroyCostumeSelect()
    {
        Destroy(instance.costumeSelectBackgroundInstance.gameObject);
    }

    public static void DestroyDJ()
    {
        Destroy(instance.djBackgroundInstance.gameObject);
    }

    public static void DestroyEOR()
    {
        Destroy(instance.eorBackgroundInstance.gameObject);
    }
    
    public static void DestroyCutscene()
    {
        Destroy(instance.cutsceneBackgroundInstance);
    }

    /// <summary>
    /// Here instance is the local clone, shadowing the static field. Passing false to SetParent
    /// keeps the clone's local transform relative to this object.
    /// </summary>
    private GameObject InitialiseBackgroundModel(string prefabName)
    {
        GameObject original = Resources.Load("UI/" + prefabName) as GameObject;

        GameObject instance = GameObject.Instantiate(original);
        instance.transform.SetParent(transform, false);

        return instance;
    }
}
