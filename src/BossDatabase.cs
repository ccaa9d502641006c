/*
 * Holds an inspector-filled list of bosses and offers static lookup by type through the instance
 * set in Awake and cleared in OnDestroy, so the static calls work only while this component
 * exists. GetBoss returns the first entry whose type matches, or null. CreateBoss instantiates
 * that entry's prefab and returns null when the entry or its prefab is missing. DisplayName falls
 * back to the enum name when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossDatabase : MonoBehaviour
{
    // Goal data names these in lower case.
    public enum Type
    {
        Joker,
        Penguin
    }

    [System.Serializable]
    public class BossData
    {
        public Type type;
        public string displayName;
        public Sprite displayIcon;
        public GameObject prefab;
    }

    private static BossDatabase instance;

    public List<BossData> bosses = new List<BossData>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public static BossData GetBoss(Type type)
    {
        foreach (BossData data in instance.bosses)
        {
            if (data.type == type)
                return data;
        }

        return null;
    }

    public static GameObject CreateBoss(Type type)
    {
        BossData data = GetBoss(type);
        if (data == null || data.prefab == null)
            return null;

        return Instantiate(data.prefab);
    }

    // The English name; callers translate it.
    public static string DisplayName(Type type)
    {
        BossData data = GetBoss(type);
        if (data == null)
            return type.ToString();

        return data.displayName;
    }
}
