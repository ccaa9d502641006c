using UnityEngine;

// One kit laid on the track: which prefab it came from and its place in its difficulty.
public class TrackPiece
{
    public TrackChunk chunk;
    public TrackKit kit;
    public GameObject prefab;
    public TrackDifficulty difficulty;
    public int index;
}
