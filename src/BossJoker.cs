using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss driven by stateTimer: MoveToAttack -&gt; Attacking -&gt; MoveToTaunt -&gt; Taunting -&gt;
/// MoveToAttack, broken by Hit/WaitForHit/Dead. Positions are relative to the player, who sits at z
/// = 0 and x = 0 in world space.
/// </summary>
public class BossJoker : MonoBehaviour, BossInterface
{
    Player              player;
    Track               track;
    
    State               state;
    float               stateTimer;

    public TrackChunkDifficulty nextDifficulty;
    public TrackChunkDifficulty nextDifficulty2;

    public float        despawnTimer;

    [Header("Animation")]
    public Animator             animator;
    public List<BalloonData>    balloons;
    public GameObject           shieldNode;

    float                       timeUntilNextAttack;            // Time in seconds until Joker can attack again
    float                       timeUntilNextLaneChange;        // Time in seconds until Joker should change lanes again
    float                       readyAttackTimerRemaining;      // Time in seconds until Joker should change from ready to attack, but can emit bombs that affect the player if the player is on the track
    float                       totalTimeAlive;                 // Time in seconds until Joker spawned / is alive. This is our only way of progressing time per-frame and therefore also what we use for wherever we need to vary over time
    int                         balloonIndex;                   // Current index into the balloon we're next expecting to have damaged
    bool                        isChangingLanes;                // Whether Joker is currently in the process of changing lanes
    bool                        isPerformingAttackAnimation;    // Whether Joker is performing his attack animation
    bool                        isPaused;                       // Whether Joker is currently paused
    float                       distanceFromPlayer;             // Current z Joker currently sits at
    bool                        hasReceivedDeathFallAnimationTrigger; // Received trigger to fall to earth
    float                       fallSpeed;                      // Current speed Joker is falling at
    float                       fallGravity = 9.8f;             // Gravity we use for Joker's fall (Meters)
    float                       lanePosition;                   // Joker's actual position in the lane he currently occupies. We need this as it changes over time rather than being positioned directly on a nice clean lane preset. Only affects X value of position once Joker begins lane change
    int                         currentLaneIndex = 1;           // Index of lane offset values Joker is currently in
    float                       laneChangeElapsed;              // Time in seconds Joker has spent changing lanes. Used to go from current to next lane over time
    int                         targetLaneIndex;                // Index of lane offset values we're going to / are in the process of changing to
    float[]                     laneOffsets;                    // Position in screenspace of the player's three lanes
    Vector3                     cachedPosition;

    [Header("Bombs")]
    public GameObject       bombPrefab;                 // Bomb prefab to spawn
    public GameObject       bombExplosionPrefab;        // Bomb explosion prefab to spawn
    public float            bombLaunchAngleDegrees = 45.0f;     // Angle at which bombs are launched
    public float            bombLaunchSpeedMultiplier = 2.0f;   // Multiplier we use to modify the speed of the bomb's projectile
    public float            bombFallGravity = 9.8f;             // Gravity we use for the bomb
    public float            bombRadius = 1.0f;                  // How close the player should be to the target to be hit
    public List<BombPattern> bombPatterns;
    List<BombData>          currentTargets = new List<BombData>();
    public GameObject       bombLaunchPositionLeft;     // Left hand - positions we launch bombs from
    public GameObject       bombLaunchPositionRight;    // Right hand - positions we launch bombs from
    float                   bombDespawnDistance = 3f;   // Distance from the player we despawn..
    public float            targetOffsetFromGround = 0.05f;     // How far from the floor we should render the bomb targets

    [Header("Targets")]
    public GameObject       bombTargetPrefab;

    [Header("Damage PFX")]
    public GameObject       damagePFXPrefab;
    public GameObject       damagePFXParentNode;
    GameObject              damagePFXInstance;


    [Header("Behaviour")]
    public float            attackDuration = 5.0f;          // How long Joker should be in attack mode for
    public float            tauntDuration = 3.0f;           // How long Joker should be taunting the player for
    public float            modeChangeTime = 1.0f;          // How long to spend going from taunting -> ready and ready -> attack and back again
    public float            minTimeBetweenLaneChange = 2.0f;// Minimum time in seconds before Joker changes lanes
    public float            maxTimeBetweenLaneChange = 4.0f;// Maximum time in seconds before Joker changes lanes
    public float            laneChangeTime = 1.0f;          // Time in seconds it takes to change lane from current to new lane 
    public float            hitInvincibilityDuration = 2.0f;// Time in seconds Joker is invulnerable after being hit.

    [Header("Positioning")]
    public float            distanceFromPlayerAttack = -20.0f;// How far away from the player Joker will be in attack mode (-ve for infront)
    public float            distanceFromPlayerTaunt = -10.0f;// How far away from the player Joker will be in taunt mode (-ve for infront)
    public float            heightMin = 4.0f;               // Min height Joker will sit at
    public float            heightMax = 6.0f;               // Max height Joker will sit at
    public float            heightOscillationSpeed = 0.2f;  // Speed at which Joker's height will sway up and down

    public void OnCreation(GameEndlessRunner runner)
    {
        // Spawn balloon pfx's and set them as inactive
        foreach (var balloon in balloons)
        {
            balloon.pfxInstance = Instantiate(balloon.pfxPrefab);
            balloon.pfxInstance.transform.SetParent(balloon.pfxParentNode.transform, false);
            balloon.pfxInstance.SetActive(false);
        }        

        player = runner.player;
        track = runner.track;

        AudioController.Stop("VO_RandomGameplay");
        AudioController.Play("VO_Joker_Enter");

        laneOffsets = new float[] { track.laneWidth, 0.0f, -track.laneWidth};
        timeUntilNextLaneChange = Random.Range(minTimeBetweenLaneChange, maxTimeBetweenLaneChange);

        SetState(State.MoveToAttack);

        distanceFromPlayer = distanceFromPlayerTaunt;
        UpdatePositionAlive();
        damagePFXInstance = PFXPool.Get(damagePFXPrefab, damagePFXParentNode);
    }

    public void OnDestruction()
    {
        PFXPool.Return(damagePFXPrefab, damagePFXInstance);
        DestroyAttackTargets();
    }

    public bool CanBeAttacked(int playerLane)
    {
        // Only while taunting and sitting in a lane; a lane change in progress makes Joker
        // unhittable even in Taunting.
        return state == State.Taunting && !isChangingLanes;
    }

    /// <summary>
    /// Bands by popped-balloon count: 0-1 full, 2-3 two thirds, 4 one third, 5 or more zero. After
    /// one hit (balloonIndex 2) this reports 0.66.
    /// </summary>
    public float CurrentHealthPercentage()
    {
        if (balloonIndex < 2)
        {
            return 1.0f;
        }
        else if (balloonIndex < 4)
        {
            return 0.66f;
        }
        else if (balloonIndex < 5)
        {
            return 0.33f;
        }

        return 0.0f;
    }

    public Transform GetProjectileTargetTransform()
    {
        return transform;
    }

    void Update()
    {
        if (isPaused)
        {
            return;
        }

        // Uses Track.deltaTime rather than Time.deltaTime, so all timers follow the track's own
        // time scale.
        stateTimer += Track.deltaTime;

        if (IsAlive())
        {
            switch (state)
            {
                case State.MoveToAttack:
                    distanceFromPlayer = Mathf.Lerp(distanceFromPlayerTaunt, distanceFromPlayerAttack, Mathf.Clamp01(stateTimer / modeChangeTime));
                    if (stateTimer >= modeChangeTime)
                    {
                        SetState(State.Attacking);
                    }
                    break;

                case State.MoveToTaunt:
                    distanceFromPlayer = Mathf.Lerp(distanceFromPlayerAttack, distanceFromPlayerTaunt, Mathf.Clamp01(stateTimer / modeChangeTime));
                    if (stateTimer >= modeChangeTime)
                    {
                        SetState(State.Taunting);
                    }
                    break;

                case State.Attacking:
                    // The attack animation is never cut off: Attacking is held past attackDuration
                    // until OnAttackAnimationComplete clears the flag.
                    if (stateTimer >= attackDuration && !isPerformingAttackAnimation)
                    {
                        SetState(State.MoveToTaunt);
                    }
                    else
                    {
                        UpdateAttack();
                    }
                    break;

                case State.Taunting:
                    if (stateTimer >= tauntDuration)
                    {
                        SetState(State.MoveToAttack);
                    }
                    break;

                case State.Hit:
                    // *** Nothing for the jester
                    break;
            }

            // Lane changes run in every living state; UpdateLaneChange itself skips starting new
            // ones in WaitForHit and Dead.
            UpdateLaneChange();
            UpdatePositionAlive();
        }
        else
        {
            // While Dead, the float continues until the animation fires the fall trigger; then
            // Joker drops and despawns.
            UpdatePositionDead();
        }

        // Runs even when dead so bombs already in flight keep moving with the track.
        UpdateAttackTargets();
    }

    private void UpdateAttack()
    {
        if (!isPerformingAttackAnimation)
        {
            bool allBombsResolved = true;

            // A new volley waits until every target from the previous one has been destroyed
            // (target set to null).
            for (var i = 0; i < currentTargets.Count && allBombsResolved != false; i++)
            {
                if (currentTargets[i].target != null)
                {
                    allBombsResolved = false;
                }
            }

            if (allBombsResolved)
            {
                GenerateAttackTargets();

                // The Attack clip calls OnAttackAnimationEvent for indices 0-2 and then
                // OnAttackAnimationComplete; a pattern with fewer than three locations would index
                // past currentTargets.
                animator.Play("Attack", 0, 0.0f);
                isPerformingAttackAnimation = true;
            }
        }
    }

    private void UpdateLaneChange()
    {
        if (isChangingLanes)
        {
            laneChangeElapsed += Track.deltaTime;

            float t = Mathf.Clamp01(laneChangeElapsed / laneChangeTime);
            // Lerps from the lane being left, so currentLaneIndex must stay unchanged until t
            // reaches 1.
            lanePosition = Mathf.Lerp(laneOffsets[currentLaneIndex], laneOffsets[targetLaneIndex], t);

            if (laneChangeElapsed >= laneChangeTime)
            {
                currentLaneIndex = targetLaneIndex;
                isChangingLanes = false;
                // The countdown is only rearmed after the move ends, so the random 2-4 s gap is
                // measured from arrival, not departure.
                timeUntilNextLaneChange = Random.Range(minTimeBetweenLaneChange, maxTimeBetweenLaneChange);
            }
        }
        else
        {
            if (state == State.WaitForHit || state == State.Dead)
            {
                return;
            }

            timeUntilNextLaneChange -= Track.deltaTime;
            if (timeUntilNextLaneChange < 0.0f)
            {
                // Switch lanes
                // Lanes are:   0 = LEFT, 1 = CENTRE, 2 = RIGHT
                // Joker can change from any of these to either of the other two lanes
                int alternativeLaneIndex1 = currentLaneIndex == 0 ? 1 : (currentLaneIndex == 1 ? 2 : 0);
                int alternativeLaneIndex2 = currentLaneIndex == 0 ? 2 : (currentLaneIndex == 1 ? 0 : 1);

                targetLaneIndex = Random.value < 0.5f ? alternativeLaneIndex1 : alternativeLaneIndex2;

                laneChangeElapsed = 0.0f;
                isChangingLanes = true;
            }
        }
    }

    private void UpdatePositionAlive()
    {
        // Also advances the sway clock, so calling this twice in a frame doubles the time step.
        totalTimeAlive += Track.deltaTime;

        float avgHeight = 0.5f * (heightMin + heightMax);
        float diffHeight = heightMax - avgHeight;
        // With heightMin 4 and heightMax 6: avg 5, amplitude 1, so height stays within 4 to 6.
        float height = avgHeight + diffHeight * Mathf.Sin(totalTimeAlive * heightOscillationSpeed);

        // X -> +Ive is left, -Ive is right
        
        float laneOffset = lanePosition - player.movement.position.x;
        // lanePosition is world-space lane X; subtracting the player's X keeps Joker fixed to the
        // track while the player sidesteps.
        transform.position = new Vector3(laneOffset, height, distanceFromPlayer);
    }

    private void UpdatePositionDead()
    {
        if (!hasReceivedDeathFallAnimationTrigger)
        {
            UpdatePositionAlive();
            return;
        }

        Vector3 newPosition = transform.position;

        // Keep in our current lane - we're falling, not moving to another lane
        newPosition.x = lanePosition - player.movement.position.x;

        // Descend
        fallSpeed += fallGravity * Track.deltaTime;
        // fallSpeed grows by gravity each frame; clamp at 0 stops Joker sinking below the ground.
        newPosition.y -= fallSpeed * Track.deltaTime;
        newPosition.y = Mathf.Max(0.0f, newPosition.y);

        // Move with the track
        newPosition.z += CurrentTrackSpeed() * Track.deltaTime;
        transform.position = newPosition;

        // Self-destruct once we've been falling for long enough
        if (stateTimer >= despawnTimer)
        {
            // Called every frame once stateTimer passes despawnTimer; the runner is expected to
            // remove this object.
            player.endlessRunner.OnBossDestroyed(true);
        }
    }

    public void OnBecomeProjectileTarget()
    {
        // Set wait for hit mode
        state = State.WaitForHit;

        AudioController.Play("Joker_Laugh");
    }

    public void OnHitByProjectile(Projectile projectile)
    {
        if (state == State.Dead)
        {
            return;
        }

        AudioController.Play("OnTrack_Explo");
        DestroyAttackTargets();

        // Each hit pops up to two balloons, advancing balloonIndex; with 6 balloons, three hits
        // pop all and reach Dead. Stops early at the end of the list, so an odd count pops one on
        // the last hit.
        for (int i = balloonIndex, c = 0; i < balloons.Count && c < 2; ++i, c++)
        {
            BalloonData balloon = balloons[balloonIndex++];

            balloon.meshNode.SetActive(false);
            balloon.pfxInstance.SetActive(true);
        }

        // Dead is only set once every balloon is popped; otherwise Hit, whose animation event
        // returns to MoveToAttack.
        if (balloonIndex >= balloons.Count)
        {
            SetState(State.Dead);
        }
        else
        {
            SetState(State.Hit);
        }

        HUD.BossReceivedDamage();
        PFXPool.Play(damagePFXInstance);
    }

    public void OnAttackAnimationEvent(int index)
    {
        BombData data = currentTargets[index];

        // Odd indices throw from the left hand, even from the right, so a three-bomb volley goes
        // right, left, right.
        GameObject launchPosition = (index % 2) != 0 ? bombLaunchPositionLeft : bombLaunchPositionRight;

        // X of the bomb target (the lane position) and launch position isn't set relative to the player positon. The track moves away as the player moves
        // in order to handle this we calculate the projectile path as normal but then offset the start X and end X by the player positon.

        Vector3 bombStartPosition = launchPosition.transform.position;
        Vector3 bombTargetPosition = data.target.transform.position;
        // The parabola is solved in track space by adding the player's X; UpdateAttackTargets
        // subtracts it again each frame.
        bombStartPosition.x += player.movement.position.x;
        bombTargetPosition.x += player.movement.position.x;

        BossHelpers.InitialiseParabola(bombStartPosition, bombTargetPosition, ref data.launchDirectionXZ, ref data.launchSpeed, bombLaunchAngleDegrees, bombFallGravity);
        data.launchPosition = bombStartPosition;
        data.hasBeenLaunched = true;

        // Placed at the unshifted, on-screen launch point; the first update then puts it on the
        // solved curve.
        data.bomb.transform.position = launchPosition.transform.position;
        data.bomb.SetActive(true);
    }

    public void OnAttackAnimationComplete()
    {
        // We stay in attack mode until duration has elapsed
        isPerformingAttackAnimation = false;
    }

    public void OnDeathAnimationStartFall()
    {
        hasReceivedDeathFallAnimationTrigger = true;

        AudioController.Stop("VO_Joker");

        // Call into game interface to let it know Joker has now been defeated
        player.endlessRunner.OnBossDefeated();
     }

    public void OnHitAnimationComplete()
    {
        SetState(State.MoveToAttack);
    }

    public void OnLaneChangeAnimationComplete()
    {
        
    }

    public bool IsAlive()
    {
        return state != State.Dead;
    }

    public void GenerateAttackTargets()
    {
        // Clear any that existed - shouldn't as there should never be unresolved targets when a new set are requested, but double checking here
        DestroyAttackTargets();

        // bombPatterns must not be empty; Random.Range with int bounds excludes the upper value.
        int index = Random.Range(0, bombPatterns.Count);
        BombPattern pattern = bombPatterns[index];
        
        for (int i = 0; i < pattern.locations.Count; ++i)
        {
            float lanePosition = laneOffsets[pattern.locations[i].laneIndex];
            // Target distances in a pattern are relative to Joker's current z, so targets appear
            // ahead of the player.
            float distance = pattern.locations[i].distance + transform.position.z;

            BombData newData = new BombData();
            newData.lanePosition = lanePosition;
            newData.target = Instantiate(bombTargetPrefab);
            newData.target.transform.position = new Vector3(lanePosition, targetOffsetFromGround, distance);

            // Launch position isn't worked out yet

            newData.bomb = Instantiate(bombPrefab);
            newData.bomb.SetActive(false);

            newData.bombExplosion = Instantiate(bombExplosionPrefab);
            newData.bombExplosion.SetActive(false);

            currentTargets.Add(newData);
        }
    }

    public void UpdateAttackTargets()
    {
        foreach (var data in currentTargets)
        {
            if (data.target == null)
            {
                continue;
            }

            // Update target position - calculate our lane position and move with the track
            Vector3 targetPos = data.target.transform.position;
            // Lane X is reapplied every frame so targets stay on their lane as the player shifts
            // sideways.
            targetPos.x = data.lanePosition - player.movement.position.x;
            data.target.transform.position = targetPos;

            // If we've hit the ground, just move up and down with the ground, otherwise update positions along curve until we decide we've hit
            if (data.hasHitGround)
            {
                // Move target with the track
                Vector3 position = data.target.transform.position;
                position.z += CurrentTrackSpeed() * Track.deltaTime;
                data.target.transform.position = position;

                // Move explosion with the track
                data.bomb.transform.position = position;
                data.bombExplosion.transform.position = position;

                // If we're within the range of the track and explode, notify that the player has just exploded
                if (Vector3.Magnitude(position - player.transform.position) < bombRadius
                    && !data.hasHitPlayer)
                {
                    player.OnCollisionWithBomb();
                    data.hasHitPlayer = true;
                }

                // If we're close to despawning, remove everything
                if (position.z > bombDespawnDistance)
                {
                    DestroyAttackTarget(data);
                }
            }
            else if (data.hasBeenLaunched)
            {
                // The multiplier speeds travel along the curve without changing its shape.
                data.elapsedTime += bombLaunchSpeedMultiplier * Track.deltaTime;

                // These values are all in relation to (0.0f, 0.0f) so need to move target + bomb to y
                Vector3 bombPosition = BossHelpers.SolveParabola(data.launchPosition, data.launchDirectionXZ, data.launchSpeed, bombLaunchAngleDegrees, bombFallGravity, data.elapsedTime);

                // A bomb lands when its curve height falls to the target marker's height, not to
                // zero.
                if (bombPosition.y <= data.target.transform.position.y)
                {
                    data.bomb.transform.position = data.target.transform.position;
                    data.hasHitGround = true;

                    data.target.SetActive(false);
                    data.bomb.SetActive(false);
                    data.bombExplosion.SetActive(true);

                    AudioController.Play("Joker_Explo");
                }
                else
                {
                    // Move back to player track position - these values are however relative to the player being at (0,0) in z
                    // i.e. it's tracking the track backwards rather than the player forwards 
                    bombPosition.x -= player.movement.position.x;
                    data.bomb.transform.position = bombPosition;
                }
            }
        }
    }

    public void DestroyAttackTargets()
    {
        foreach (var data in currentTargets)
        {
            DestroyAttackTarget(data);
        }

        currentTargets.Clear();
    }
    private void DestroyAttackTarget(BombData data)
    {
        Destroy(data.target);
        Destroy(data.bomb);
        Destroy(data.bombExplosion);

        // Nulling target marks the entry as resolved for UpdateAttack and for the skip in
        // UpdateAttackTargets.
        data.target = null;
        data.bomb = null;
        data.bombExplosion = null;
    }
    private float CurrentTrackSpeed()
    {
        if (!player.alive)
        {
            return 0.0f;
        }

        return track.CurrentDifficultySpeed();
    }

    private void SetState(State newState)
    {
        state = newState;
        stateTimer = 0.0f;

        switch (newState)
        {
            case State.Attacking:
                isPerformingAttackAnimation = false;
                break;

            case State.Dead:
                animator.SetTrigger("Defeated");
                AudioController.Stop("VO_RandomGameplay");
                AudioController.Play("VO_Joker_Death");
                break;

            case State.Hit:
                animator.SetTrigger("Hit");
                AudioController.Play("Joker_Pain");
                AudioController.Stop("VO_RandomGameplay");
                AudioController.Play("VO_Joker_Pop");
                break;
        }

        // The shield is down in Dead, Hit, WaitForHit and Taunting, and up in every other state,
        // matching when Joker can be attacked.
        if (state == State.Dead || state == State.Hit)
        {
            shieldNode.SetActive(false);
            AudioController.Stop("Ivy_Shield");
        }
        else if (state == State.WaitForHit || state == State.Taunting)
        {
            shieldNode.SetActive(false);
            AudioController.Stop("Ivy_Shield");
        }
        else
        {
            shieldNode.SetActive(true);
            AudioController.Play("Ivy_Shield");
        }
    }

    enum State
    {
        Intro,          // Joker is rising into the sky
        MoveToAttack,   // Joker is moving into an attack position from taunt position
        MoveToTaunt,    // Joker is moving to taunt position from an attack position
        Attacking,      // Joker is actively firing at the player's position
        Taunting,       // Joker is nice and far away
        WaitForHit,     // Joker is nice and far away, and we're waiting for a hit on the next frame
        Hit,            // Joker is playing his hit animation
        Dead,           // Joker is playing his dead animation
    }

    public void ToggleDJMode(bool djModeOn)
    {
        // Stop spawning projectiles etc when in / exiting DJ mode
        OnPause(djModeOn);

        AudioController.Stop("Ivy_Shield");
        AudioController.Play("Joker_Laugh");

        if (djModeOn)
        {
            // Store old position
            cachedPosition = transform.position;
            // Parks Joker far off-screen instead of disabling it, so the object and its state
            // remain intact.
            transform.position = Vector3.one * 100000;
        }
        else
        {
            transform.position = cachedPosition;
        }

        // Reset all deactive state that has already died so it doesn't
        // disabled everything when exiting dJ mode
        foreach (var data in currentTargets)
        {
            if (data == null || data.target == null)
            {
                continue;
            }

            if (djModeOn)
            {
                data.bombExplosion.SetActive(false);
                data.bomb.SetActive(false);
                data.target.SetActive(false);
            }
            else
            {
                // Restores visibility from the bomb's progress: a bomb shows only in flight, and a
                // landed one shows its explosion in place of its target.
                data.bombExplosion.SetActive(data.hasHitGround);
                data.bomb.SetActive(data.hasBeenLaunched && !data.hasHitGround);
                data.target.SetActive(!data.hasHitGround);
            }
        }
            
    }

    public void OnPause(bool pause)
    {
        isPaused = pause;
        UnityUtil.PauseObject(gameObject, pause);
    }

    public TrackChunkDifficulty NextDifficulty()
    {
        return nextDifficulty;
    }

    public TrackChunkDifficulty NextDifficultyLoop2()
    {
        return nextDifficulty2;
    }
}
