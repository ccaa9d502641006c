using UnityEngine;

// One bomb of a BossJoker volley, from its target marker through launch and landing.
public class BombData
{
    public GameObject target;
    public GameObject bomb;
    public GameObject bombExplosion;
    public float lanePosition;

    public Vector3 launchPosition;
    public Vector3 launchDirectionXZ;
    public float launchSpeed;
    public float elapsedTime;

    public bool hasBeenLaunched;
    public bool hasHitGround;
    public bool hasHitPlayer;
}
