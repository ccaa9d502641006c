/*
 * One video entry parsed by VideoDatabase, with logic that picks its displayed header, chooses its
 * playback URL by language and then by region, and decides whether it shows in the current region.
 */
using UnityEngine;
using System.Collections.Generic;

public class VideoData
{
    public string guid;
    public string toySkuNumber;
    public string header;
    public string description;
    public int reward;
    public bool isNew;
    public string videoURL;
    public string thumbURL;
    public Sprite thumbSprite;

    /// <summary>
    /// Filled from directive lines in the database file; the parser stores region keys in lower
    /// case.
    /// </summary>
    public Dictionary<LocManager.Languages, string> languageOverrides = new Dictionary<LocManager.Languages, string>();
    public Dictionary<string, string> regionOverrides = new Dictionary<string, string>();
    public HashSet<string> hiddenRegions = new HashSet<string>();

    public string Header()
    {
        // special trailer check
        for (int i = 1; i <= 32; i++)
        {
            if (header == "Trailer " + i)
            {
                return LocManager.BuildString("Trailer {number}", i);
            }
        }

        string value = LocManager.Translate(header, LocManager.Category.Videos);

        // fix for a dutch errors
        if (LocManager.Instance.CurrentLanguage == LocManager.Languages.Dutch && header.IndexOf("The ") == 0)
        {
            // The four characters of "The " are stripped only when both the source header and its
            // translation start with them; for example "The X" becomes "X".
            value = value.IndexOf("The ") == 0 ? value.Substring(4) : value;
        }

        return value;
    }

    /// <summary>
    /// A language override wins over a region override, which wins over the default URL.
    /// </summary>
    public string VideoURL()
    {
        string overrideURL;

        if (languageOverrides.TryGetValue(LocManager.Instance.CurrentLanguage, out overrideURL) == true)
        {
            return overrideURL;
        }

        if (regionOverrides.TryGetValue(LocManager.RegionCode(), out overrideURL) == true)
        {
            return overrideURL;
        }

        return videoURL;
    }

    public bool IsVisibleInCurrentRegion()
    {
        return !hiddenRegions.Contains(LocManager.RegionCode());
    }
}
