using UnityEngine;

// Arcs launched at a fixed elevation angle under constant gravity.
public static class BossHelpers
{
    // dirXZ: the horizontal direction from start to end; speed: the launch speed whose arc comes
    // down to end's height over that horizontal distance.
    public static void InitialiseParabola(Vector3 start, Vector3 end, ref Vector3 dirXZ, ref float speed, float angleDegrees, float gravity)
    {
        Vector3 horizontal = new Vector3(end.x - start.x, 0.0f, end.z - start.z);
        float distance = horizontal.magnitude;
        float angle = angleDegrees * Mathf.Deg2Rad;
        float cos = Mathf.Cos(angle);

        dirXZ = horizontal.normalized;

        // From height = d tan(a) - g d^2 / (2 v^2 cos^2(a)), solved for v.
        speed = Mathf.Sqrt(gravity * distance * distance / (2.0f * cos * cos * (distance * Mathf.Tan(angle) - (end.y - start.y))));
    }

    public static Vector3 SolveParabola(Vector3 start, Vector3 dirXZ, float speed, float angleDegrees, float gravity, float time)
    {
        float angle = angleDegrees * Mathf.Deg2Rad;
        float horizontal = speed * Mathf.Cos(angle) * time;
        float vertical = speed * Mathf.Sin(angle) * time - 0.5f * gravity * time * time;

        return start + dirXZ * horizontal + Vector3.up * vertical;
    }
}
