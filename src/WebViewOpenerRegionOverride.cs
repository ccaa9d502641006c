/*
 * Serializable pairing of a region string with a location string.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct WebViewOpenerRegionOverride {
    public string region;
    public string location;
}
