using UnityEngine;

// One object BossPenguin has thrown, flying along its arc.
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
