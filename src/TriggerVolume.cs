// TODO: the run issue writes the behaviour
using UnityEngine;

public class TriggerVolume : TrackObject
{
    public enum Type
    {
        Tutorial_SwipeUp,
        Tutorial_SwipeDown,
        Tutorial_SwipeLeft,
        Tutorial_SwipeRight,
        Tutorial_UseProjectile,
        Tutorial_UseVehicleA,
        Tutorial_UseVehicleB,
        Tutorial_UseGrapple
    }

    public Type type;
}
