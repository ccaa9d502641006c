// TODO: the run issue writes the behaviour
[System.Serializable]
public class TrackDifficulty
{
    public TrackChunkDifficulty type;
    public float playerSpeed;
}
