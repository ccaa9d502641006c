/*
 * Serializable group of a particle prefab, its parent, its instance and a mesh node.
 */
using UnityEngine;

[System.Serializable]
public class BalloonData
{
    public GameObject pfxPrefab;
    public GameObject pfxParentNode;
    public GameObject pfxInstance;
    public GameObject meshNode;
}
