// TODO: the run issue writes the behaviour
using UnityEngine;

public class OnTrackPickup : TrackObject
{
    // GoalDatabase parses goal data by these names and falls back to Stud.
    public enum PickupType
    {
        Stud,
        Vehicle,
        Shield
    }
}
