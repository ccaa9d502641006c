/*
 * Serializable pairing of a LocManager language with a location string.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct WebViewOpenerLanguageOverride {
    public LocManager.Languages language;
    public string location;
}
