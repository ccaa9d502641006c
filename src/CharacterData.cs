/*
 * One row of the character CSV; Create loads the prefab from Resources by its path and
 * instantiates a copy.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData
{
    public string identifier;
    public string displayName;
    public int rarity;
    public int starRating;
    public int unlockCost;
    public string prefabLocation;

    public GameObject Create()
    {
        return GameObject.Instantiate<GameObject>(Resources.Load(prefabLocation) as GameObject);
    }
}
