using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BombPattern
{
    public List<BombLocation> locations;
}

/// <summary>
/// A bomb target: a lane index into the boss's lane offsets, and a distance from the boss's z.
/// </summary>
[System.Serializable]
public class BombLocation
{
    public int laneIndex;
    public float distance;
}
