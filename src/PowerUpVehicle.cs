/*
 * Puts the player in a vehicle and ramps their speed up over time. Begin switches to the vehicle,
 * resets its collision state, cancels any jump and fixes the top speed multiplier from the
 * vehicle's speed stat. Update raises speedMultiplier along the ramp-up curve and turns the
 * wheels. End switches back to the character.
 */
using UnityEngine;

public class PowerUpVehicle : PowerUp
{

    // Player Speed
    [Header("Speed")]
    public AnimationCurve speedRampUp;
    public AnimationCurve speedRampDown;
    /// <summary>
    /// The top multiplier is base plus stat times this step. With 2.0, 0.25 and a vehicle speed of
    /// 4, it is 2.0 + 1.0 = 3.0.
    /// </summary>
    public float baseSpeedMultiplier = 2.0f;
    public float speedMultiplierPerVehicleStat = 0.25f;
    private float maxSpeedMultiplier;

    // Duration
    [Header("Timing")]
    public float durationTutorial = 5.0f;   // tutorial time to kill vehicle

    /// <summary>
    /// Seconds since Begin, advanced by Track.deltaTime so it stops while the track is paused. It
    /// is readable from outside but set only here.
    /// </summary>
    public float elapsed { get; private set; }

    Player player;

    private bool isTutorialMode = false;


    // Use this for initialization
    void Awake()
    {
        player = GetComponent<Player>();
        type = PowerUpType.Vehicle;
    }

    #region PowerUpInterface

    public override void Begin()
    {
        player.SwitchToVehicle();

        player.vehicle.ResetCollisionState();
        player.movement.CancelJump();

        elapsed = 0.0f;
        isActive = true;
        isTutorialMode = false;

        AudioController.Play("Batmobile_Start");

        // calculate speed based on vehicle stats
        float improvementPercentage = player.vehicle.speed * speedMultiplierPerVehicleStat;
        maxSpeedMultiplier = baseSpeedMultiplier + improvementPercentage;

        GoalDatabase.VehicleChosen();
    }

    public override void End()
    {
        if (isActive)
        {
            isActive = false;
            player.SwitchToCharacter();

            AudioController.Play("Batmobile_Stop");
            AudioController.Stop("Batmobile_Start");
        }
    }

    #endregion

    void Update()
    {
        if (!isActive) return;

        elapsed += Track.deltaTime;

        float evaluateCurve = speedRampUp.Evaluate(elapsed);

        // Mathf.Lerp clamps the curve value to the range 0 to 1, so the multiplier stays between 1
        // and the maximum. With a maximum of 3.0 and a curve value of 0.5, it gives 2.0.
        speedMultiplier = Mathf.Lerp(1.0f, maxSpeedMultiplier, evaluateCurve);

        // manual wheel rotation
        player.vehicle.UpdateWheelRotation(player.speed * 360.0f);
    }

    public override void OnChangeLanes(bool moveLeft)
    {
        // A normalised time of 0 restarts the boost clip even if it is already playing.
        player.vehicle.chassisAnimator.Play(moveLeft ? "Boost_Left" : "Boost_Right", 0, 0.0f);
    }

    public void SetTutorialMode()
    {
        isTutorialMode = true;
    }
}
