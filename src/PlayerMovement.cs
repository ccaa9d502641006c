/*
 * Update moves position.x towards the current lane's x at laneChangeSpeed. It then applies gravity
 * to a jump unless OverrideHeight ran since the last Update, and counts the slide timer down. All
 * of this uses Track.deltaTime, so pausing freezes movement. The transform gets only the height
 * and additionalHorizontalOffset; position.x is left for the track to use. The start methods only
 * set state such as the jump speed or slide timer, and Update carries it out. Initialise resets
 * everything for a new run.
 */
using UnityEngine;

// Lane changes, jumps and slides, each allowed only while every active power-up's flags allow it.
// position.x is the lateral offset (the track shifts by it), position.y the height.
public class PlayerMovement : MonoBehaviour
{
    public Vector3 position;
    /// <summary>
    /// The resting height. CancelJump snaps the player to it, and a jump ends once the height falls
    /// to or below it.
    /// </summary>
    public float groundHeight;
    public float additionalHorizontalOffset;
    public FollowCameraController followCameraController;

    /// <summary>
    /// In units per second of run time. With Track's default laneWidth of 2, one lane change takes
    /// about 2 / 12 ≈ 0.17 s.
    /// </summary>
    public float laneChangeSpeed = 12.0f;
    public float jumpSpeed = 7.0f;
    public float gravity = 20.0f;
    public float slideDuration = 0.7f;

    private Player player;
    private float verticalSpeed;
    private float slideRemaining;
    /// <summary>
    /// Raised by OverrideHeight and cleared by the next Update. An override lasts only one Update,
    /// so it must be renewed every frame to hold the height.
    /// </summary>
    private bool heightOverridden;

    public bool isJumping
    {
        // verticalSpeed counts as well as height, so the frame after StartJump already counts as
        // jumping even though the height has not risen yet. This is what blocks a second jump in
        // that frame.
        get { return position.y > groundHeight || verticalSpeed > 0.0f; }
    }

    public bool isSliding
    {
        // slideRemaining keeps falling below zero every frame, which is harmless because only a
        // positive value means sliding.
        get { return slideRemaining > 0.0f; }
    }

    void Awake()
    {
        player = GetComponent<Player>();
    }

    public void Initialise()
    {
        position = Vector3.zero;
        additionalHorizontalOffset = 0.0f;
        slideRemaining = 0.0f;
        CancelJump();
    }

    void Update()
    {
        float dt = Track.deltaTime;
        // LaneX puts lane 0 at +laneWidth, lane 1 at 0 and lane 2 at −laneWidth. The MoveTowards
        // step never overshoots the lane's x.
        position.x = Mathf.MoveTowards(position.x, player.endlessRunner.track.LaneX((int)player.lane), laneChangeSpeed * dt);

        // A grapple sets the height itself each frame; otherwise gravity brings the player down.
        if (heightOverridden)
        {
            heightOverridden = false;
        }
        else if (isJumping)
        {
            // Speed is updated before height. With jumpSpeed 7 and gravity 20, the apex is about
            // 7² / (2 × 20) ≈ 1.2 above the ground after 0.35 s, and the player lands after about
            // 0.7 s.
            verticalSpeed -= gravity * dt;
            position.y += verticalSpeed * dt;
            if (position.y <= groundHeight)
                CancelJump();
        }
        // The timer runs down whether or not the player is jumping.
        slideRemaining -= dt;

        // x comes from additionalHorizontalOffset, not position.x, because Track.PlaceKits moves
        // the track by −position.x instead.
        transform.localPosition = new Vector3(additionalHorizontalOffset, position.y, 0.0f);
    }

    public void CancelJump()
    {
        verticalSpeed = 0.0f;
        position.y = groundHeight;
    }

    public void StartJump(bool fromInput)
    {
        // There is no double jump, and any active power-up without CanJump blocks the jump.
        if (!Allowed(PowerUp.Flags.CanJump) || isJumping)
            return;

        // Jumping ends a slide at once.
        slideRemaining = 0.0f;
        verticalSpeed = jumpSpeed;
        player.character.animator.SetTrigger("Jump");
        // fromInput only decides the sound; the jump itself is the same either way.
        if (fromInput)
            AudioController.Play("Player_Jump");
    }

    public void StartSlide()
    {
        if (!Allowed(PowerUp.Flags.CanSlide))
            return;

        // A slide ends any jump and drops the player straight to groundHeight.
        CancelJump();
        slideRemaining = slideDuration;
        player.character.animator.SetTrigger("Slide");
        AudioController.Play("Player_Slide");
    }

    // Left is towards lane 0. Off the edge lane the player only bumps, when bounceBack asks for it.
    public void ChangeLanes(bool moveLeft, bool bounceBack)
    {
        if (!Allowed(PowerUp.Flags.CanChangeLanes))
            return;

        // Lanes run from 0 to 2. moveLeft lowers the index.
        int lane = (int)player.lane + (moveLeft ? -1 : 1);
        if (lane < 0 || lane > 2)
        {
            if (bounceBack)
            {
                player.character.animator.SetTrigger("Bump");
                AudioController.Play("Player_Bump");
            }
            return;
        }

        // This only changes the target lane; Update eases position.x towards it over the next
        // frames.
        player.lane = (TrackLane)lane;
        // Active power-ups hear about the change only after the lane has been updated. Bumps at
        // the edge do not notify them.
        foreach (PowerUp powerUp in GetComponents<PowerUp>())
        {
            if (powerUp.isActive)
                powerUp.OnChangeLanes(moveLeft);
        }
    }

    public void OverrideHeight(float height)
    {
        position.y = height;
        verticalSpeed = 0.0f;
        heightOverridden = true;
    }

    /// <summary>
    /// Every active power-up must carry the flag, so any one of them can veto the move. With no
    /// active power-ups everything is allowed. An area transition has flags None, so it blocks all
    /// three moves.
    /// </summary>
    private bool Allowed(PowerUp.Flags flag)
    {
        foreach (PowerUp powerUp in GetComponents<PowerUp>())
        {
            if (powerUp.isActive && (powerUp.flags & flag) == 0)
                return false;
        }
        return true;
    }
}
