// TODO: the run issue writes the behaviour
using System.Collections.Generic;
using UnityEngine;

public class Track : MonoBehaviour
{
    public static float deltaTime;
    public static float timeScale = 1.0f;
    public static float timeScale2 = 1.0f;

    public float laneWidth;
    public List<TrackPiece> trackPieces = new List<TrackPiece>();
    public TrackDifficulty currentDifficulty;
    public float additionalLoopSpeed;

    public void Initialise(Player player, TrackChunkDifficulty difficulty)
    {
    }

    public void CreateTrack(bool newRun)
    {
    }

    public float CurrentDifficultySpeed()
    {
        return 0f;
    }
}
