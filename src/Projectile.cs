/*
 * Launch runs once at spawn. It places the projectile and fixes its target: the boss, the nearest
 * qualifying obstacle, or none. Each Update then moves it by speed × Track.deltaTime. With no
 * target it flies along the player's forward direction and is destroyed once it has gone range
 * units. With a target it homes on the target's current position. Within one step it applies the
 * hit and destroys itself in the same frame.
 */
using UnityEngine;

// A thrown batarang or missile. It flies at the boss when the boss can be attacked, else at the
// nearest standing obstacle ahead in the player's lane, else straight on until out of range.
public class Projectile : MonoBehaviour
{
    public float speed = 40.0f;
    /// <summary>
    /// Caps both how far ahead along the track obstacles are searched and how far an untargeted
    /// projectile flies.
    /// </summary>
    public float range = 40.0f;
    public int damage = 1;

    private BossInterface boss;
    private OnTrackPlatform obstacle;
    private Transform target;
    private Vector3 direction;
    private float travelled;

    public void Launch(Player player)
    {
        // Spawns one unit above the player.
        transform.position = player.transform.position + Vector3.up;
        direction = player.forward;

        GameObject bossObject = player.endlessRunner.currentBoss;
        // The boss takes priority, but only when it reports it can be attacked from the player's
        // lane.
        if (bossObject != null && bossObject.GetComponent<BossInterface>().CanBeAttacked((int)player.lane))
        {
            boss = bossObject.GetComponent<BossInterface>();
            // The boss is told it has been targeted as soon as the projectile is launched.
            boss.OnBecomeProjectileTarget();
            target = boss.GetProjectileTargetTransform();
            return;
        }

        int lane = (int)player.lane;
        // kitStart is the distance from the player to the start of each kit, so the current kit
        // starts at −kitDistance. For example, with kitDistance 5 and 20-long kits, the kits start
        // at −5, 15 and 35. The loop stops once a start reaches range 40 or the chain ends.
        float nearest = range;
        float kitStart = -player.kitDistance;
        for (TrackKit kit = player.currentKit; kit != null && kitStart < range; kitStart += kit.length, kit = kit.nextKit)
        {
            foreach (TrackObject trackObject in kit.chunk.trackObjects)
            {
                OnTrackPlatform platform = trackObject as OnTrackPlatform;
                // Only inactive objects, hidden art and obstacles not in the player's lane are
                // skipped.
                if (platform == null || !platform.gameObject.activeSelf || !platform.artContainer.activeSelf || !platform.presentInLane[lane])
                    continue;

                float ahead = kitStart + platform.distanceInLane[lane];
                // Obstacles at or behind the player are ignored. The strict < keeps the first one
                // found when two are equally near.
                if (ahead > 0.0f && ahead < nearest)
                {
                    nearest = ahead;
                    obstacle = platform;
                    target = platform.transform;
                }
            }
        }
    }

    void Update()
    {
        float step = speed * Track.deltaTime;
        if (target == null)
        {
            transform.position += direction * step;
            travelled += step;
            if (travelled >= range)
                Destroy(gameObject);
            return;
        }

        Vector3 toTarget = target.position - transform.position;
        // The direction is recomputed each frame, so a moving target is followed.
        if (toTarget.magnitude > step)
        {
            transform.position += toTarget.normalized * step;
            return;
        }

        if (boss != null)
            boss.OnHitByProjectile(this);
        else if (obstacle.artContainer.activeSelf && obstacle.OnHitByProjectile(damage))
            GoalDatabase.DestroyObstacle();
        Destroy(gameObject);
    }
}
