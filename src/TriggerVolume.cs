/*
 * Each PowerUp on the player whose isActive is set gets OnTriggerVolumeEnter once, on the frame
 * whose from-to move covers the volume's own distance, with no lead distance.
 */
using UnityEngine;

// Spans every lane; passing it tells the active power-ups.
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

    public override void OnPlayerMoved(Player player, float from, float to)
    {
        if (Reached(from, to))
        {
            // A volume crossed while no power-up is active does nothing.
            foreach (PowerUp powerUp in player.GetComponents<PowerUp>())
            {
                if (powerUp.isActive)
                {
                    powerUp.OnTriggerVolumeEnter(this);
                }
            }
        }
    }
}
