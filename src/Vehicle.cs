/*
 * Build must run first: it clears the old part models, creates one model for each VehiclePart.Type
 * from the saved equipment and keeps the wheel model for UpdateWheelRotation. ResetCollisionState
 * then refills healthRemaining from the summed health.
 */
using UnityEngine;

// The car, built from the equipped parts; its stats are the sums of theirs.
public class Vehicle : MonoBehaviour
{
    public int speed;
    public int health;
    public int healthRemaining;
    public int damage;
    public Animator chassisAnimator;

    private Transform wheels;

    public void Build()
    {
        UnityUtil.DestroyAllChildren(gameObject);
        // Zeroing the totals stops a rebuild from adding the parts' stats twice.
        speed = health = damage = 0;
        foreach (VehiclePart.Type type in System.Enum.GetValues(typeof(VehiclePart.Type)))
        {
            VehiclePart part = PlayerSaveData.GetEquippedVehiclePart(type);
            GameObject model = part.Create();
            model.transform.SetParent(transform, false);
            if (type == VehiclePart.Type.Wheel)
                wheels = model.transform;

            speed += part.Speed();
            health += part.Health();
            damage += part.Damage();
        }
    }

    public void ResetCollisionState()
    {
        healthRemaining = health;
    }

    public void UpdateWheelRotation(float degreesPerSecond)
    {
        // Turns about local x by rate times Track.deltaTime; e.g. 360 degrees per second over 0.02
        // s turns 7.2 degrees.
        wheels.Rotate(new Vector3(degreesPerSecond * Track.deltaTime, 0.0f, 0.0f));
    }
}
