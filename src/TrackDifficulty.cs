using System.Collections.Generic;
using UnityEngine;

// A stretch of track: `length` kits from `chunks` in turn, then what `ending` says.
[System.Serializable]
public class TrackDifficulty
{
    public enum Ending
    {
        Continue,       // lay `next` straight on (a difficulty whose next is itself repeats)
        Transition,     // entering the last kit starts the area transition to `next`
        Loop            // entering the last kit starts the loop back (GameEndlessRunner)
    }

    public TrackChunkDifficulty type;
    public float playerSpeed;
    public TrackArea area;
    public TrackChunkDifficulty next;
    public Ending ending;
    public int length = 1;
    public List<GameObject> chunks = new List<GameObject>();
}
