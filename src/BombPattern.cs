using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BombPattern
{
    public List<BombLocation> locations;
}

// A bomb target: a lane index into the boss's lane offsets and a distance added to the boss's z.
[System.Serializable]
public class BombLocation
{
    public int laneIndex;
    public float distance;
}
