/*
 * Parses every vehicle part from a comma-separated text asset in Awake and serves lookups through
 * a static instance. The lookups work only between that Awake and OnDestroy, which clears the
 * instance. Each line becomes one VehiclePart, with its fields taken by column position.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclePartDatabase : MonoBehaviour
{
    private static VehiclePartDatabase instance;

    public TextAsset databaseCSV;

    private List<VehiclePart> parts;

    // Parsed here so that GoalDatabase, which awakes later, can resolve part rewards. Icons stay
    // null.
    void Awake()
    {
        instance = this;

        // columns: type, uuid, prefab location, display name, rarity, stars, set index, health,
        // speed, swag, damage
        parts = new List<VehiclePart>();
        foreach (string[] values in CharacterDatabase.SplitLines(databaseCSV.text, ','))
        {
            VehiclePart part = new VehiclePart();
            // Type names match ignoring case. An unknown type or a non-numeric number column
            // throws, ending Awake with only the earlier lines added.
            part.type = (VehiclePart.Type)System.Enum.Parse(typeof(VehiclePart.Type), values[0], true);
            part.uuid = values[1];
            part.prefabLocation = values[2];
            part.displayName = values[3];
            part.rarity = int.Parse(values[4]);
            part.stars = int.Parse(values[5]);
            part.setIndex = int.Parse(values[6]);
            part.health = int.Parse(values[7]);
            part.speed = int.Parse(values[8]);
            part.swag = int.Parse(values[9]);
            part.damage = int.Parse(values[10]);
            parts.Add(part);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Linear search that returns the first part with a matching uuid, or null if none matches.
    /// </summary>
    public static VehiclePart FindPart(string uuid)
    {
        foreach (VehiclePart part in instance.parts)
        {
            if (part.uuid == uuid)
                return part;
        }

        return null;
    }

    public static List<VehiclePart> PartList()
    {
        // Returns the stored list itself, so a caller that changes it changes the database.
        return instance.parts;
    }

    public static List<VehiclePart> PartList(VehiclePart.Type type)
    {
        // Builds a new list on each call, in file order; it is empty when no part has the type.
        List<VehiclePart> list = new List<VehiclePart>();
        foreach (VehiclePart part in instance.parts)
        {
            if (part.type == type)
                list.Add(part);
        }

        return list;
    }
}
