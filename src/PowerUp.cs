using UnityEngine;

// Base of the player's power-ups. While active, a power-up scales the run speed and its flags say
// which moves the player may make.
public class PowerUp : MonoBehaviour
{
    [System.Flags]
    public enum Flags
    {
        None = 0,
        CanJump = 1,
        CanSlide = 2,
        CanChangeLanes = 4
    }

    public bool isActive;
    public float speedMultiplier = 1.0f;
    public PowerUpType type;
    public Flags flags = Flags.CanJump | Flags.CanSlide | Flags.CanChangeLanes;

    public virtual void Begin()
    {
        isActive = true;
    }

    public virtual void End()
    {
        isActive = false;
    }

    // Asked of every active power-up before another one starts.
    public virtual bool CanActivate(PowerUpType type)
    {
        return true;
    }

    public virtual void OnChangeLanes(bool moveLeft)
    {
    }

    public virtual void OnTriggerVolumeEnter(TriggerVolume volume)
    {
    }
}
