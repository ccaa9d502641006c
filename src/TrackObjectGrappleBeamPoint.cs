using UnityEngine;

// A point over the track to grapple from. The prompt shows while the player is between
// regionStart and regionEnd metres before it.
public class TrackObjectGrappleBeamPoint : TrackObject
{
    public GameObject destinationVolume;
    public float regionStart = 25.0f;
    public float regionEnd = 10.0f;

    private bool inRegion;

    public Vector3 AttachmentPointWorldSpace(int lane)
    {
        return transform.position + new Vector3(GetComponentInParent<Track>().LaneX(lane), 0.0f, 0.0f);
    }

    public override void OnPlayerMoved(Player player, float from, float to)
    {
        // No prompt while a grapple is already under way (the tutorial's own).
        if (Reached(from, to, regionStart) && !player.IsUsingPowerUp(PowerUpType.GrappleBeam))
        {
            inRegion = true;
            HUDGrapplePoint.OnEnterGrappleRegionTriggerVolume(player, this);
        }
        if (inRegion && Reached(from, to, regionEnd))
        {
            inRegion = false;
            HUDGrapplePoint.OnExitGrappleRegionTriggerVolume();
        }
    }
}
