// TODO: the run issue writes the behaviour
using UnityEngine;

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
    public float speedMultiplier;
    public PowerUpType type;
    public Flags flags;

    public virtual void Begin()
    {
    }

    public virtual void End()
    {
    }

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
