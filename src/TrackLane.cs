// Lane index 0 lies at +laneWidth, 1 at the centre and 2 at -laneWidth.
public enum TrackLane
{
    Left,
    Centre,
    Right
}
