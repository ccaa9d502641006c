// TODO: the run issue writes the behaviour
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum Mode
    {
        Character,
        Batmobile
    }

    public GameEndlessRunner endlessRunner;
    public PlayerMovement movement;
    public Vehicle vehicle;
    public Character character;

    public TrackLane lane;
    public float kitDistance;
    public TrackKit currentKit;
    public float speed;
    public Vector3 forward;
    public bool alive;
    public bool isPaused;

    public float totalDistance;
    public int coinsCollected;
    public int currentVehiclePickupsCount;
    public int pickupsRequiredToActivateVehicleMode;
    public bool vehicleActivationDisabledByTriggerVolume;

    // Indexed by PlayerProjectileType.
    public int[] maxProjectiles;
    public int[] currentProjectiles;

    public Mode currentMode;

    public void OnCreation(GameEndlessRunner runner)
    {
    }

    public void Initialise(bool tutorial)
    {
    }

    public void Revive()
    {
    }

    public void OnPause(bool pause)
    {
    }

    public void DisableVehicleActivation()
    {
    }

    public void EnableVehicleActivation()
    {
    }

    public bool ActivateVehicle(bool force)
    {
        return false;
    }

    public void SwitchToVehicle()
    {
    }

    public void SwitchToCharacter()
    {
    }

    public void AttemptThrowProjectile()
    {
    }

    public void BeginGrapple(TrackObjectGrappleBeamPoint target)
    {
    }

    public void StartPowerUp(PowerUpType type)
    {
    }

    public void StopPowerUp(PowerUpType type)
    {
    }

    public bool IsUsingPowerUp(PowerUpType type)
    {
        return false;
    }

    public void StopAllPowerUps()
    {
    }

    public void OnCollisionWithOnTrackObject(OnTrackPlatform platform, bool fromSide)
    {
    }

    public void OnCollisionWithBomb()
    {
    }
}
