/*
 * Runs a stop-and-wait tutorial. Entering a tutorial trigger volume shows an arrow or overlay,
 * freezes track objects while the player keeps updating, and sets a waiting flag. OnSwipe and
 * OnSingleTap then act only on the step whose flag is set, clearing it and moving to the next step
 * or resuming objects. The projectile, grapple and vehicle flags form separate chains. The grapple
 * chain hands off to PowerUpGrappleBeam with a longer tutorial beam. The vehicle chain ends by
 * stopping the tutorial and activating the vehicle on the HUD.
 */
using System;
using UnityEngine;

public class PowerUpTutorial : PowerUp
{
    Player player = null;

    /// <summary>
    /// Counts projectile volumes entered since Begin. At zero the next volume starts the full
    /// two-overlay sequence, and after that only the second overlay is used.
    /// </summary>
    int projectileTutorialIndex = 0;
    /// <summary>
    /// Direction the pending swipe must match. It is meaningful only while waitingForSwipe is set.
    /// </summary>
    PlayerInput.SwipeDirection swipeDirection = PlayerInput.SwipeDirection.Up;

    /// <summary>
    /// Each of these flags marks one step waiting for input. Within a chain, at most one is
    /// expected to be set at a time.
    /// </summary>
    bool waitingForSwipe = false;
    bool waitingForProjectileTapToContinueA = false;
    bool waitingForProjectileTapToContinueB = false;
    bool waitingForProjectileLaunch = false;
    bool waitingForGrappleTapToContinue = false;
    bool waitingForGrappleLaunch = false;
    bool waitingForVehicleTapToContinueA = false;
    bool waitingForVehicleTapToContinueB = false;
    bool waitingForVehicleLaunch = false;

    bool hasShownVehicleTutorialA = false;

    public void Awake()
    {
        isActive = false;

        player = GetComponent<Player>();

        type = PowerUpType.Tutorial;
    }

    #region PowerUpInterface

    public override void Begin()
    {
        // Guards against a repeated Begin, so the screens are not shown twice and progress is not
        // reset mid-tutorial.
        if (!isActive)
        {
            TutorialScreens.Show();
            player.endlessRunner.hud.ShowPauseButton(false);

            isActive = true;

            projectileTutorialIndex = 0;
            speedMultiplier = 1.0f;

            // Clears any wait left over from an earlier run so stale flags cannot consume the
            // first inputs of this run.
            waitingForSwipe = false;
            waitingForProjectileTapToContinueA = false;
            waitingForProjectileTapToContinueB = false;
            waitingForProjectileLaunch = false;
            waitingForGrappleTapToContinue = false;
            waitingForGrappleLaunch = false;
            waitingForVehicleTapToContinueA = false;
            waitingForVehicleTapToContinueB = false;
            waitingForVehicleLaunch = false;
        }
    }

    public override void End()
    {
        // Only acts while active, so calling End twice plays the voice line and hides the screens
        // once.
        if (isActive)
        {
            AudioController.Play("VO_Tutorial_Worm");
            player.endlessRunner.hud.ShowPauseButton(true);

            TutorialScreens.Hide();

            isActive = false;
        }
    }

    public override bool CanActivate(PowerUpType type)
    {
        return true;
    }

    #endregion

    #region TriggerVolumeOverrides

    public override void OnTriggerVolumeEnter(TriggerVolume volume)
    {
        // Every tutorial volume freezes the scene, and only the default branch opts out.
        bool shouldInterruptPlayer = true;

        switch (volume.type)
        {
            case TriggerVolume.Type.Tutorial_SwipeUp:
                TutorialScreens.ShowArrowTutorial(TutorialScreens.ArrowDirection.Up);
                waitingForSwipe = true;
                swipeDirection = PlayerInput.SwipeDirection.Up;

                AudioController.Play("VO_Tutorial_Jump");
                break;

            case TriggerVolume.Type.Tutorial_SwipeDown:
                TutorialScreens.ShowArrowTutorial(TutorialScreens.ArrowDirection.Down);
                waitingForSwipe = true;
                swipeDirection = PlayerInput.SwipeDirection.Down;

                AudioController.Play("VO_Tutorial_ArmyCrawl");
                break;

            case TriggerVolume.Type.Tutorial_SwipeLeft:
                TutorialScreens.ShowArrowTutorial(TutorialScreens.ArrowDirection.Left);
                waitingForSwipe = true;
                swipeDirection = PlayerInput.SwipeDirection.Left;

                AudioController.Play("VO_Tutorial_Left");
                break;

            case TriggerVolume.Type.Tutorial_SwipeRight:
                TutorialScreens.ShowArrowTutorial(TutorialScreens.ArrowDirection.Right);
                waitingForSwipe = true;
                swipeDirection = PlayerInput.SwipeDirection.Right;

                AudioController.Play("VO_Tutorial_Right");
                break;

            case TriggerVolume.Type.Tutorial_UseProjectile:
                // The first projectile volume starts a two-tap overlay sequence. Any later
                // projectile volume shows only the second overlay and goes straight to waiting for
                // its tap, the last before the throw tap.
                TutorialScreens.ToggleProjectileOverlay(projectileTutorialIndex == 0, true);
                waitingForProjectileTapToContinueA = (projectileTutorialIndex == 0);
                waitingForProjectileTapToContinueB = (projectileTutorialIndex != 0);
                projectileTutorialIndex++;
                break;

            case TriggerVolume.Type.Tutorial_UseVehicleA:
                TutorialScreens.ToggleVehicleOverlay(true, true);
                waitingForVehicleTapToContinueA = true;
                break;

            case TriggerVolume.Type.Tutorial_UseVehicleB:
                TutorialScreens.ToggleVehicleOverlay(false, true);
                waitingForVehicleTapToContinueB = true;
                break;

            case TriggerVolume.Type.Tutorial_UseGrapple:
                TutorialScreens.ToggleGrappleOverlay(true);
                waitingForGrappleTapToContinue = true;
                break;

            default:                                                                                                // anything else, do not pause player or objects
                shouldInterruptPlayer = false;
                break;
        }

        // player.isPaused is assigned after PauseObjects, so it ends up false whatever that call
        // set.
        if (shouldInterruptPlayer)
        {
            player.endlessRunner.PauseObjects(true);
            player.isPaused = false;                                                                                // resume updating player's time
        }
    }

    public void OnSwipe(PlayerInput.SwipeDirection direction)
    {
        if (waitingForSwipe)
        {
            // A wrong swipe is ignored, which leaves the arrow shown and the objects frozen until
            // the right one arrives.
            if (direction == swipeDirection)
            {
                TutorialScreens.HideArrowTutorial();
                player.endlessRunner.PauseObjects(false);

                waitingForSwipe = false;

                // Left and Right both reach the last branch, where a Left swipe passes true to
                // move left.
                if (direction == PlayerInput.SwipeDirection.Down)                               
                {
                    flags |= Flags.CanSlide;                // perform slide by temporarily setting its flag
                    player.movement.StartSlide();
                    flags &= ~Flags.CanSlide;               // clear flag again

                }
                else if (direction == PlayerInput.SwipeDirection.Up)
                {
                    flags |= Flags.CanJump;                 // perform jump by temporarily setting its flag
                    player.movement.StartJump(true);
                    flags &= ~Flags.CanJump;                // clear flag again
                }
                else
                {
                    flags |= Flags.CanChangeLanes;          // perform lane change by temporarily setting its flag
                    player.movement.ChangeLanes(direction == PlayerInput.SwipeDirection.Left, false);
                    flags &= ~Flags.CanChangeLanes;         // clear flag again
                }
            }
        }
    }

    /// <summary>
    /// Each chain advances at most one step per tap because of its else-if ladder. For the first
    /// projectile volume, tap one swaps overlay A for B, tap two hides it, and tap three resumes
    /// objects and throws. The three chains are checked separately, so one tap can move more than
    /// one of them.
    /// </summary>
    public void OnSingleTap(Vector2 screenLocation)
    {
        if (waitingForProjectileTapToContinueA)
        {
            // Hides the first projectile overlay, then shows the second.
            TutorialScreens.ToggleProjectileOverlay(true, false);
            TutorialScreens.ToggleProjectileOverlay(false, true);

            waitingForProjectileTapToContinueA = false;
            waitingForProjectileTapToContinueB = true;
        }
        else if (waitingForProjectileTapToContinueB)
        {
            TutorialScreens.ToggleProjectileOverlay(false, false);

            waitingForProjectileTapToContinueB = false;
            waitingForProjectileLaunch = true;
        }
        else if (waitingForProjectileLaunch)
        {
            player.endlessRunner.PauseObjects(false);                       // resume objects and throw projectile
            player.AttemptThrowProjectile();

            waitingForProjectileLaunch = false;
        }

        // The first tap only dismisses the grapple overlay, and a second tap fires the grapple.
        if (waitingForGrappleTapToContinue)
        {
            HUDGrapplePoint.BeginTutorial();                                // allow grapple icon to fly to player; before tutorial box hide
            TutorialScreens.ToggleGrappleOverlay(false);

            waitingForGrappleTapToContinue = false;
            waitingForGrappleLaunch = true;
        }
        else if (waitingForGrappleLaunch)
        {
            HUDGrapplePoint.HideTutorial();                                 // remove grapple icon from play

            player.endlessRunner.PauseObjects(false);                       // resume objects and fire grapple
            player.BeginGrapple(player.currentKit.chunk.GetComponentInChildren<TrackObjectGrappleBeamPoint>());    // fire grapple to nearest target
            // InitialiseForTutorial overrides swingBeamLength, which PowerUpGrappleBeam.Begin
            // resets to the normal length, so it has to run after the grapple has begun. The value
            // is first read when the grapple leaves its Launch state.
            player.GetComponent<PowerUpGrappleBeam>().InitialiseForTutorial();

            waitingForGrappleLaunch = false;
        }

        // Tapping on vehicle overlay A only hides it and resumes objects. Overlay B also stops the
        // tutorial and activates the vehicle.
        if (waitingForVehicleTapToContinueA)
        {
            TutorialScreens.ToggleVehicleOverlay(true, false);
            waitingForVehicleTapToContinueA = false;

            player.endlessRunner.PauseObjects(false);
        }
        else if (waitingForVehicleTapToContinueB)
        {
            TutorialScreens.ToggleVehicleOverlay(false, false);
            waitingForVehicleTapToContinueB = false;

            player.endlessRunner.PauseObjects(false);
            player.StopPowerUp(PowerUpType.Tutorial);

            player.endlessRunner.hud.ActivateVehicle(true);
            End();
        }
    }

    public void OnDoubleTap(Vector2 screenLocation)
    {
   
    }
    #endregion
}
