using System.Collections.Generic;
using UnityEngine;

public class CharacterDatabase : MonoBehaviour
{
    private static CharacterDatabase instance;

    public TextAsset databaseCSV;
    public string biographyURL;

    private List<CharacterData> characters;
    private Dictionary<string, CharacterBiographyData> biographies;
    private WWW biographyDownload;

    // Characters are parsed here so that GoalDatabase, which awakes later, can resolve character
    // rewards.
    void Awake()
    {
        instance = this;

        // columns: identifier, display name, rarity, star rating, unlock cost, prefab location
        characters = new List<CharacterData>();
        foreach (string[] values in SplitLines(databaseCSV.text, ','))
        {
            CharacterData data = new CharacterData();
            data.identifier = values[0];
            data.displayName = values[1];
            data.rarity = int.Parse(values[2]);
            data.starRating = int.Parse(values[3]);
            data.unlockCost = int.Parse(values[4]);
            data.prefabLocation = values[5];
            characters.Add(data);
        }

        biographies = new Dictionary<string, CharacterBiographyData>();
    }

    void Start()
    {
        biographyDownload = new WWW(biographyURL);
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Skips empty and '#' comment lines; every field is trimmed.
    public static List<string[]> SplitLines(string text, char separator)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string line in text.Split('\n'))
        {
            string[] values = line.Trim().Split(separator);
            for (int a = 0; a < values.Length; a++)
                values[a] = values[a].Trim();

            if (string.IsNullOrEmpty(values[0]) || values[0][0] == '#')
                continue;

            rows.Add(values);
        }

        return rows;
    }

    // Called every frame; parses the biographies once their download has finished without error.
    // After the download ends, with or without error, it does nothing.
    public static void ParseURLDatabaseContents()
    {
        if (instance == null || instance.biographyDownload == null || !instance.biographyDownload.isDone)
            return;

        WWW www = instance.biographyDownload;
        instance.biographyDownload = null;

        if (!string.IsNullOrEmpty(www.error))
            return;

        // columns (tab-separated): identifier, name, bio, rating description, rating value, fact
        foreach (string[] values in SplitLines(www.text, '\t'))
        {
            CharacterBiographyData bio = new CharacterBiographyData();
            bio.displayName = values[1];
            bio.bio = values[2];
            bio.ratingDesc = values[3];
            bio.ratingValue = values[4];
            bio.fact = values[5];
            instance.biographies[values[0]] = bio;
        }
    }

    public static List<CharacterData> GetCharacterData()
    {
        return instance.characters;
    }

    public static CharacterData GetCharacterData(string identifier)
    {
        foreach (CharacterData data in instance.characters)
        {
            if (data.identifier == identifier)
                return data;
        }

        return null;
    }

    public static CharacterBiographyData GetBiographyData(string identifier)
    {
        CharacterBiographyData bio;
        if (identifier != null && instance.biographies.TryGetValue(identifier, out bio))
            return bio;

        return null;
    }
}
