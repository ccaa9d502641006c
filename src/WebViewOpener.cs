/*
 * Opens a browser link chosen by the player's language, then region, and falls back to the
 * configured location. The order of each override list decides which of several matching entries
 * is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewOpener : MonoBehaviour
{
    public string location;
    public List<WebViewOpenerLanguageOverride> languageOverrides = new List<WebViewOpenerLanguageOverride>();
    public List<WebViewOpenerRegionOverride> regionOverrides = new List<WebViewOpenerRegionOverride>();

    /// <summary>
    /// Opens the first override for the current language, else the first for the region, else the
    /// default location.
    /// </summary>
    public void webViewUrlOpen()
    {
        foreach (WebViewOpenerLanguageOverride languageOverride in languageOverrides)
        {
            if (languageOverride.language == LocManager.Instance.CurrentLanguage)
            {
                Application.OpenURL(languageOverride.location);
                return;
            }
        }

        string region = LocManager.RegionCode();
        foreach (WebViewOpenerRegionOverride regionOverride in regionOverrides)
        {
            // Unlike the language check, region codes compare ignoring case, so an override for
            // "gb" matches "GB".
            if (string.Equals(regionOverride.region, region, StringComparison.OrdinalIgnoreCase))
            {
                Application.OpenURL(regionOverride.location);
                return;
            }
        }

        Application.OpenURL(location);
    }
}
