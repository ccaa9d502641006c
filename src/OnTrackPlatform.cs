// TODO: the run issue writes the behaviour
using UnityEngine;

public class OnTrackPlatform : TrackObject
{
    public enum InteractionTypes
    {
        CanJump,
        CanSlide
    }

    public GameObject artContainer;

    // Indexed by lane.
    public bool[] presentInLane;
    public float[] distanceInLane;

    public int health;

    public TrackKit trackKit;
    public TrackChunk trackChunk;

    public GameObject damagePFXPrefab;
    public GameObject damagePFXInstance;
    public GameObject destructionPFXPrefab;
    public GameObject destructionPFXInstance;

    public virtual void Update()
    {
    }

    public virtual bool OnHitByProjectile(int damage)
    {
        return false;
    }
}
