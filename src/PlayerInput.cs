/*
 * Update follows one press at a time through three branches. A press that starts in the world
 * records its screen position and clears the swipe latch and timer. Each later frame that reports
 * movement adds to the timer and checks the drag against the swipe threshold. Release ends the
 * press. A new press always wins over the other branches in the same frame. Input is only routed
 * after a gesture is classified, so a single press yields at most one swipe or one tap.
 */
using UnityEngine;

// Turns a drag into a swipe and a short press into a tap, then hands them to the tutorial while it
// runs, else to the movement, the grapple prompt or the throw.
public class PlayerInput : MonoBehaviour
{
    public enum SwipeDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// This is a fraction of Screen.height. For example, 0.1 on a 1080-pixel-high screen needs a
    /// drag of 108 pixels before a swipe fires.
    /// </summary>
    public float swipeDistance = 0.1f;     // in screen heights
    /// <summary>
    /// This is compared with pressDuration, which grows only on frames where MoveInput is true.
    /// Frames where the press is held still do not count towards it.
    /// </summary>
    public float maxTapDuration = 0.3f;

    private Player player;
    private bool pressed;
    /// <summary>
    /// Set by the first swipe of a press. It stops further swipes from the same drag and suppresses
    /// the tap on release.
    /// </summary>
    private bool swiped;
    private Vector2 pressPosition;
    private float pressDuration;

    void Awake()
    {
        player = GetComponent<Player>();
    }

    void Update()
    {
        // While the player is dead, paused or in an area transition, no branch runs. Presses,
        // moves and releases in those frames are not seen at all.
        if (!player.alive || player.isPaused || player.IsUsingPowerUp(PowerUpType.AreaTransition))
            return;

        if (InputUtil.StartInputInWorld())
        {
            pressed = true;
            swiped = false;
            pressPosition = InputUtil.InputPosition();
            pressDuration = 0.0f;
        }
        else if (pressed && InputUtil.EndInput())
        {
            pressed = false;
            // A release becomes a tap only if the press never reached the swipe distance and its
            // accumulated move time is within maxTapDuration.
            if (!swiped && pressDuration <= maxTapDuration)
                Tap(InputUtil.InputPosition());
        }
        else if (pressed && !swiped && InputUtil.MoveInput())
        {
            pressDuration += Time.deltaTime;
            Vector2 drag = InputUtil.InputPosition() - pressPosition;
            // The drag is measured from where the press began, not from the previous frame, so a
            // slow drag still fires once it has gone far enough in total.
            if (drag.magnitude >= swipeDistance * Screen.height)
            {
                swiped = true;
                // The larger axis decides the direction, and an exact tie counts as vertical.
                // Screen y grows upwards, so a positive drag.y is Up.
                if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
                    Swipe(drag.x < 0.0f ? SwipeDirection.Left : SwipeDirection.Right);
                else
                    Swipe(drag.y > 0.0f ? SwipeDirection.Up : SwipeDirection.Down);
            }
        }
    }

    private void Swipe(SwipeDirection direction)
    {
        PowerUpTutorial tutorial = GetComponent<PowerUpTutorial>();
        // While the tutorial is active it consumes every swipe, and no movement happens.
        if (tutorial.isActive)
        {
            tutorial.OnSwipe(direction);
            return;
        }

        switch (direction)
        {
            case SwipeDirection.Up:    player.movement.StartJump(true);            break;
            case SwipeDirection.Down:  player.movement.StartSlide();               break;
            // bounceBack is true for swipes, so swiping off an edge lane plays the bump instead of
            // doing nothing.
            case SwipeDirection.Left:  player.movement.ChangeLanes(true, true);    break;
            case SwipeDirection.Right: player.movement.ChangeLanes(false, true);   break;
        }
    }

    // A tap while the run's first goal list shows only closes it.
    private void Tap(Vector2 screenPosition)
    {
        // The order is priority: tutorial, then closing the goal display, then a grapple point
        // that can trigger, and only then a throw.
        PowerUpTutorial tutorial = GetComponent<PowerUpTutorial>();
        if (tutorial.isActive)
            tutorial.OnSingleTap(screenPosition);
        else if (HUD.DismissInitialGoalsDisplay())
            return;
        else if (HUDGrapplePoint.instance != null && HUDGrapplePoint.instance.CanTrigger())
            HUDGrapplePoint.instance.OnActivated();
        else
            player.AttemptThrowProjectile();
    }
}
