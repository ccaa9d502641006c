// A plain stand-in for the device's GPU upload: there is no GPU to upload to here.
using UnityEngine;

public static class AssetGPULoader
{
    public static void SnapshotObject(GameObject o)
    {
    }
}
