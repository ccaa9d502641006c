// TODO: the run issue writes the behaviour
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    public int speed;
    public int health;
    public int healthRemaining;
    public Animator chassisAnimator;

    public void ResetCollisionState()
    {
    }

    public void UpdateWheelRotation(float degreesPerSecond)
    {
    }
}
