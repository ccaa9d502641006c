/*
 * A single spawned note, with its object, lane and hit flag.
 */
using UnityEngine;

public class DJModeNoteInstance
{
    public GameObject gameObject;
    public int pathIndex;
    public bool hit;
}
