/*
 * Each frame the speed is the track's difficulty speed times the multiplier of every active
 * power-up, and that step moves kitDistance forward. Passing a kit's length carries the remainder
 * into the next kit, so each track object sees the distance range crossed this frame and decides
 * its own collision. Obstacles and bombs end in TakeHit, where a shield and then the vehicle's
 * health absorb the blow before death. Power-ups are components on this object found by type, and
 * a new one starts only if every active one allows it. OnCreation must run before Initialise,
 * which resets per-run state and rebuilds the character for each run.
 */
using UnityEngine;

// The runner. It stays at the origin; its distance along the current kit grows with the run speed,
// and the track objects it passes collide with it.
public class Player : MonoBehaviour
{
    // Batmobile is the mode on foot, in which the HUD shows batarangs; Vehicle is the car.
    public enum Mode
    {
        Batmobile,
        Vehicle
    }

    public GameEndlessRunner endlessRunner;
    public PlayerMovement movement;
    public Vehicle vehicle;
    public Character character;
    public GameObject projectilePrefab;

    public TrackLane lane;
    /// <summary>
    /// Distance into currentKit, kept below currentKit.length at the end of each Update.
    /// </summary>
    public float kitDistance;
    public TrackKit currentKit;
    public float speed;
    public Vector3 forward;
    public bool alive;
    public bool isPaused;

    /// <summary>
    /// Whole-run distance that never wraps; goals are checked against it.
    /// </summary>
    public float totalDistance;
    public int coinsCollected;
    public int deaths;
    public int currentVehiclePickupsCount;
    /// <summary>
    /// With the default of 3, the third vehicle pickup fills the charge, and CollectPickup caps the
    /// count there.
    /// </summary>
    public int pickupsRequiredToActivateVehicleMode = 3;
    public bool vehicleActivationDisabledByTriggerVolume;

    // Indexed by PlayerProjectileType.
    public int[] maxProjectiles = new int[2];
    public int[] currentProjectiles = new int[2];

    public Mode currentMode;

    private PowerUp[] powerUps;
    private MaterialSwitch materialSwitch;
    /// <summary>
    /// One counter per PickupType, recreated by Initialise and passed to the goals.
    /// </summary>
    private int[] pickupsCollected;
    private bool tutorialPending;

    public void OnCreation(GameEndlessRunner runner)
    {
        endlessRunner = runner;
        movement = GetComponent<PlayerMovement>();
        movement.followCameraController = runner.followCamera;
        powerUps = GetComponents<PowerUp>();
        materialSwitch = GetComponent<MaterialSwitch>();
        forward = Vector3.back;
    }

    public void Initialise(bool tutorial)
    {
        // Power-ups are ended before the flags reset, so none from a previous run carry over.
        StopAllPowerUps();

        alive = true;
        isPaused = false;
        totalDistance = 0.0f;
        coinsCollected = 0;
        deaths = 0;
        currentVehiclePickupsCount = 0;
        vehicleActivationDisabledByTriggerVolume = false;
        // Sized from the enum, so it has one slot for every PickupType.
        pickupsCollected = new int[System.Enum.GetValues(typeof(OnTrackPickup.PickupType)).Length];
        // Batarangs refill to the computed maximum each run; missiles are set when switching to
        // the vehicle.
        maxProjectiles[(int)PlayerProjectileType.Batarang] = GameData.CalculatePlayerProjectileCount();
        currentProjectiles[(int)PlayerProjectileType.Batarang] = maxProjectiles[(int)PlayerProjectileType.Batarang];

        if (character != null)
        {
            // The old model is detached first, because Destroy takes effect only at the end of the
            // frame and the model would stay a child until then.
            character.transform.SetParent(null, false);
            Destroy(character.gameObject);
        }
        character = CharacterDatabase.GetCharacterData(PlayerSaveData.CurrentCharacter()).Create().GetComponent<Character>();
        character.transform.SetParent(transform, false);
        vehicle.Build();
        SwitchToCharacter();
        // Cached after the new character is parented and the vehicle built, so their materials are
        // included.
        materialSwitch.CacheMaterials(gameObject);

        lane = TrackLane.Centre;
        movement.Initialise();

        // Started on the first frame, after the HUD has launched (it shows the pause button).
        tutorialPending = tutorial;
    }

    void Update()
    {
        // Runs once, on the first Update after Initialise, before the alive check.
        if (tutorialPending)
        {
            tutorialPending = false;
            StartPowerUp(PowerUpType.Tutorial);
        }
        if (!alive)
            return;

        // Multipliers compound: active power-ups at 1.5 and 2 give 3, so a difficulty speed of 10
        // becomes 30.
        float multiplier = 1.0f;
        foreach (PowerUp powerUp in powerUps)
        {
            if (powerUp.isActive)
                multiplier *= powerUp.speedMultiplier;
        }
        speed = endlessRunner.track.CurrentDifficultySpeed() * multiplier;

        float step = speed * Track.deltaTime;
        float from = kitDistance;
        totalDistance += step;
        kitDistance += step;
        // The current kit's objects see the range from to kitDistance before any wrap: with a kit
        // length of 100, kitDistance 98 and a step of 5, they see 98 to 103, and the next kit then
        // sees -2 to 3.
        PassObjects(currentKit, from);
        // A loop rather than an if, so a step longer than a whole kit passes through several kits.
        while (kitDistance >= currentKit.length)
        {
            kitDistance -= currentKit.length;
            from -= currentKit.length;
            currentKit = currentKit.nextKit;
            PassObjects(currentKit, from);
        }

        // Goals are checked only on frames in which the runner moved.
        if (step > 0.0f)
            GoalDatabase.DistanceReached(totalDistance);
    }

    private void PassObjects(TrackKit kit, float from)
    {
        // A copy is iterated, so OnPlayerMoved calls may change the chunk's list without breaking
        // the loop.
        foreach (TrackObject trackObject in kit.chunk.trackObjects.ToArray())
        {
            // alive is checked per object, so objects after a fatal hit in the same pass are
            // skipped; inactive objects, such as collected pickups, are skipped too.
            if (alive && trackObject.gameObject.activeSelf)
                trackObject.OnPlayerMoved(this, from, kitDistance);
        }
    }

    public void Revive()
    {
        alive = true;
        movement.CancelJump();
        // Revival grants Invincibility, which collisions check before TakeHit.
        StartPowerUp(PowerUpType.Invincibility);
    }

    public void OnPause(bool pause)
    {
        isPaused = pause;
        UnityUtil.PauseObject(gameObject, pause);
    }

    public void DisableVehicleActivation()
    {
        vehicleActivationDisabledByTriggerVolume = true;
    }

    public void EnableVehicleActivation()
    {
        vehicleActivationDisabledByTriggerVolume = false;
    }

    // Starts the vehicle when its charge is full, or when forced.
    public bool ActivateVehicle(bool force)
    {
        // Refused while a trigger volume blocks it or while already in the vehicle; force skips
        // only the charge check.
        if (vehicleActivationDisabledByTriggerVolume || IsUsingPowerUp(PowerUpType.Vehicle))
            return false;
        if (!force && currentVehiclePickupsCount < pickupsRequiredToActivateVehicleMode)
            return false;
        if (!StartPowerUp(PowerUpType.Vehicle))
            return false;

        // The charge is spent only when the vehicle power-up actually became active.
        currentVehiclePickupsCount = 0;
        return true;
    }

    public void SwitchToVehicle()
    {
        currentMode = Mode.Vehicle;
        character.gameObject.SetActive(false);
        vehicle.gameObject.SetActive(true);
        // Missiles are refilled to vehicle.damage on every switch into the vehicle.
        maxProjectiles[(int)PlayerProjectileType.BatmobileMissiles] = vehicle.damage;
        currentProjectiles[(int)PlayerProjectileType.BatmobileMissiles] = vehicle.damage;
    }

    public void SwitchToCharacter()
    {
        currentMode = Mode.Batmobile;
        vehicle.gameObject.SetActive(false);
        character.gameObject.SetActive(true);
    }

    // Batarangs on foot, missiles in the vehicle; an empty hand only clicks.
    public void AttemptThrowProjectile()
    {
        int type = (int)(currentMode == Mode.Batmobile ? PlayerProjectileType.Batarang : PlayerProjectileType.BatmobileMissiles);
        if (currentProjectiles[type] <= 0)
        {
            AudioController.Play("Projectile_Empty");
            return;
        }

        currentProjectiles[type]--;
        Instantiate(projectilePrefab).GetComponent<Projectile>().Launch(this);
        character.animator.SetTrigger("Throw");
        AudioController.Play(type == (int)PlayerProjectileType.Batarang ? "Batarang_Throw" : "Batmobile_Missile");
    }

    public void BeginGrapple(TrackObjectGrappleBeamPoint target)
    {
        GetComponent<PowerUpGrappleBeam>().SetTarget(target);
        StartPowerUp(PowerUpType.GrappleBeam);
    }

    // Every active power-up must allow the new one.
    public bool StartPowerUp(PowerUpType type)
    {
        PowerUp started = Find(type);
        foreach (PowerUp powerUp in powerUps)
        {
            // Any active power-up whose CanActivate refuses the type vetoes the start; inactive
            // ones have no say.
            if (powerUp.isActive && !powerUp.CanActivate(type))
                return false;
        }
        started.Begin();
        // Begin may leave the power-up inactive, so the result reports isActive rather than true.
        return started.isActive;
    }

    public void StopPowerUp(PowerUpType type)
    {
        Find(type).End();
    }

    public bool IsUsingPowerUp(PowerUpType type)
    {
        PowerUp powerUp = Find(type);
        // Also false when this object has no power-up component of that type.
        return powerUp != null && powerUp.isActive;
    }

    public void StopAllPowerUps()
    {
        foreach (PowerUp powerUp in powerUps)
        {
            powerUp.End();
        }
    }

    private PowerUp Find(PowerUpType type)
    {
        foreach (PowerUp powerUp in powerUps)
        {
            if (powerUp.type == type)
                return powerUp;
        }
        return null;
    }

    public void CollectPickup(OnTrackPickup.PickupType type)
    {
        switch (type)
        {
            case OnTrackPickup.PickupType.Stud:
                coinsCollected++;
                PlayerSaveData.AddCurrency(PlayerSaveData.CurrencyType.Coins, 1);
                break;
            case OnTrackPickup.PickupType.Vehicle:
                // Vehicle pickups add charge only outside the vehicle, capped at the required
                // count: with 3 required, a fourth pickup leaves it at 3.
                if (!IsUsingPowerUp(PowerUpType.Vehicle))
                    currentVehiclePickupsCount = Mathf.Min(currentVehiclePickupsCount + 1, pickupsRequiredToActivateVehicleMode);
                break;
            case OnTrackPickup.PickupType.Shield:
                StartPowerUp(PowerUpType.Shield);
                break;
        }
        // Every pickup type is counted and reported after its effect, Shield and Vehicle included.
        pickupsCollected[(int)type]++;
        // The sound ID is Pickup_ plus the enum name, for example Pickup_Stud.
        AudioController.Play("Pickup_" + type);
        GoalDatabase.PickupCollected(type, 1, pickupsCollected);
    }

    public void OnCollisionWithOnTrackObject(OnTrackPlatform platform, bool fromSide)
    {
        // Ignored once the player is dead or after the platform's art is gone, as
        // OnHitByProjectile leaves it.
        if (!alive || !platform.artContainer.activeSelf)
            return;

        // A CanJump platform needs an active jump and a CanSlide platform an active slide;
        // anything else is a hit.
        bool avoided = platform.interactionType == OnTrackPlatform.InteractionTypes.CanJump ? movement.isJumping : movement.isSliding;
        if (avoided)
        {
            GoalDatabase.AvoidObstacle(platform.interactionType);
        }
        else if (!IsUsingPowerUp(PowerUpType.Invincibility) && TakeHit())
        {
            // A hit that a shield or the vehicle absorbs also removes the platform; a fatal hit
            // leaves it in place.
            platform.OnDestroyTrackObject();
        }
    }

    public void OnCollisionWithBomb()
    {
        // Bombs have no move that avoids them; only Invincibility or what TakeHit absorbs saves
        // the player.
        if (alive && !IsUsingPowerUp(PowerUpType.Invincibility))
            TakeHit();
    }

    // A shield or the vehicle takes the hit (true); otherwise it kills.
    private bool TakeHit()
    {
        // The shield is checked first, so a shielded player in the vehicle loses the shield and
        // not vehicle health.
        if (IsUsingPowerUp(PowerUpType.Shield))
        {
            StopPowerUp(PowerUpType.Shield);
        }
        else if (IsUsingPowerUp(PowerUpType.Vehicle))
        {
            vehicle.healthRemaining--;
            HUD.VehicleReceivedDamage();
            // With health 2 the vehicle takes two hits; the second ends the vehicle power-up, but
            // the player survives it.
            if (vehicle.healthRemaining <= 0)
            {
                StopPowerUp(PowerUpType.Vehicle);
                endlessRunner.hud.VehicleDestroyed();
            }
        }
        else
        {
            Die();
            return false;
        }

        // Only absorbed hits reach here: damage material, a small shake and the hit sound.
        materialSwitch.SetState(MaterialSwitch.State.Damage);
        movement.followCameraController.StartCameraShake(CameraShakeType.Small);
        AudioController.Play("Player_Hit");
        return true;
    }

    private void Die()
    {
        alive = false;
        // Speed is zeroed here because Update returns early while dead and no longer recomputes
        // it.
        speed = 0.0f;
        deaths++;
        StopAllPowerUps();
        character.animator.SetTrigger("Death");
        movement.followCameraController.StartCameraShake(CameraShakeType.Large);
        AudioController.Play("Player_Death");
        // Control passes to the runner's death sequence; alive stays false until Revive.
        endlessRunner.BeginPlayerDeathSequence();
    }
}
