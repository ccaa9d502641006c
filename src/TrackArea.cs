// GoalDatabase parses goal data by these names and falls back to Batcave.
public enum TrackArea
{
    Batcave,
    Gotham,
    RoofTops,
    Arkham
}
