using UnityEngine;

// Collected when the player passes it in its lane.
public class OnTrackPickup : TrackObject
{
    // GoalDatabase parses goal data by these names and falls back to Stud. No pickup carries
    // PowerUp, the default of an any-power-up goal.
    public enum PickupType
    {
        PowerUp,
        Stud,
        Vehicle,
        Shield
    }

    public PickupType type;

    public override void OnPlayerMoved(Player player, float from, float to)
    {
        float laneX = player.endlessRunner.track.LaneX((int)player.lane);
        if (Reached(from, to) && Mathf.Abs(transform.localPosition.x - laneX) < 0.5f)
        {
            gameObject.SetActive(false);
            player.CollectPickup(type);
        }
    }
}
