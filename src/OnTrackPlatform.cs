using UnityEngine;

// An obstacle: the player hits it when passing distanceInLane in a lane it is present in. Its
// interaction type is the move that avoids it.
public class OnTrackPlatform : TrackObject
{
    public enum InteractionTypes
    {
        CanJump,
        CanSlide
    }

    public InteractionTypes interactionType;
    public GameObject artContainer;

    // Indexed by lane.
    public bool[] presentInLane = new bool[3];
    public float[] distanceInLane = new float[3];

    public int health = 1;

    public TrackKit trackKit;
    public TrackChunk trackChunk;

    public GameObject damagePFXPrefab;
    public GameObject damagePFXInstance;
    public GameObject destructionPFXPrefab;
    public GameObject destructionPFXInstance;

    private int healthRemaining;

    public override void OnInitialised(TrackChunk chunk)
    {
        base.OnInitialised(chunk);
        trackChunk = chunk;
        trackKit = chunk.GetComponent<TrackKit>();
        healthRemaining = health;
        artContainer.SetActive(true);
    }

    // Platforms that move along the track (the penguin's minions) override this.
    public virtual void Update()
    {
    }

    public override void OnPlayerMoved(Player player, float from, float to)
    {
        int lane = (int)player.lane;
        if (presentInLane[lane] && from < distanceInLane[lane] && distanceInLane[lane] <= to)
        {
            player.OnCollisionWithOnTrackObject(this, false);
        }
    }

    // Returns true when the hit destroys it (the art goes, the player passes).
    public virtual bool OnHitByProjectile(int damage)
    {
        healthRemaining -= damage;
        if (healthRemaining > 0)
        {
            if (damagePFXInstance == null)
            {
                damagePFXInstance = PFXPool.Get(damagePFXPrefab, gameObject);
            }
            PFXPool.Play(damagePFXInstance);
            return false;
        }

        artContainer.SetActive(false);
        if (destructionPFXInstance == null)
        {
            destructionPFXInstance = PFXPool.Get(destructionPFXPrefab, gameObject);
        }
        PFXPool.Play(destructionPFXInstance);
        AudioController.Play("OnTrack_Explo");
        return true;
    }
}
