using UnityEngine;

/// <summary>
/// One object BossPenguin has thrown and is flying along its arc.
/// </summary>
public class BossThrowHelper
{
    public Vector3 launchPosition;
    public Vector3 launchDirectionXZ;
    public float launchSpeed;
    public float elapsedTime;

    public TrackObject trackObject;
    public BossPenguinMinion minionInstance;
    public Transform transform;
}
