// TODO: the run issue writes the behaviour
public class TrackPiece
{
    public TrackChunk chunk;
}
