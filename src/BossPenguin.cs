/*
 * Runs a three-lane boss that sits a fixed distance from the player, slides between lanes, and
 * throws minions and coins on parabolic arcs. Each frame, Update advances a small state machine
 * (Idle, LaneChange, Throw, Dead) and then moves any airborne thrown objects, which are fixed onto
 * the track when they land. Animator callbacks (OnLaneChangeAnimationComplete,
 * OnThrowAnimationEvent, OnThrowAnimationComplete) end the timed states, so those transitions
 * depend on the animator firing them. Minions report back through OnMinionDestroyed and
 * MinionAttackFinished, which drive the shield, the health value and when the next minion attack
 * may start. OnCreation must run before the first Update, because it builds the lane, minion and
 * throw lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossPenguin : MonoBehaviour, BossInterface
{
	/// <summary>
	/// Lane indices 0 to 2 serve both as minion slots and as indices into laneOffsets.
	/// </summary>
	private const int MAX_LANES = 3;

	/// <summary>
	/// Returned as they are by NextDifficulty and NextDifficultyLoop2; nothing else here reads
	/// them.
	/// </summary>
	public TrackChunkDifficulty nextDifficulty;
	public TrackChunkDifficulty nextDifficulty2;

	public Player player { get; private set; }
	public Track track { get; private set; }

	/// <summary>
	/// Lane 0 sits at +laneWidth, lane 1 at 0 and lane 2 at -laneWidth. This matches the starting
	/// currentLaneIndex of 1 and lanePosition of 0. The pooled damage effect taken here is handed
	/// back in OnDestruction.
	/// </summary>
	public void OnCreation(GameEndlessRunner endlessRunner)
	{
		player = endlessRunner.player;
		track = endlessRunner.track;

		laneOffsets = new float[] { track.laneWidth, 0, -track.laneWidth };
		minions = new BossPenguinMinion[MAX_LANES];
		throwHelpers = new List<BossThrowHelper>();
		throwHelpersToRemove = new List<BossThrowHelper>();

		// Set the state since we won't do an intro sequence
		OnIntroAnimationComplete();

		damagePFXInstance = PFXPool.Get(damagePFXPrefab, damagePFXParentNode);
	}

	/// <summary>
	/// Also reachable from the animation responder, and it re-rolls both timers on every call. With
	/// the default ranges, the first lane change comes after 2 to 4 seconds and the first coin
	/// after 1 to 2.
	/// </summary>
	public void OnIntroAnimationComplete()
	{
		timeUntilNextLaneChange = Random.Range(minTimeBetweenLaneChange, maxTimeBetweenLaneChange);
		timeUntilNextCoin = Random.Range(minTimeBetweenCoinThrow, maxTimeBetweenCoinThrow);
		state = State.Idle;
	}

	/// <summary>
	/// Releases everything the boss spawned. A minion that has not exploded calls back into
	/// OnMinionDestroyed, which nulls the slot being visited; the index loop copes with that.
	/// </summary>
	public void OnDestruction()
	{
		PFXPool.Return(damagePFXPrefab, damagePFXInstance);

		for (int i = 0; i < minions.Length; ++i)
		{
			if (minions[i] != null)
			{
				minions[i].OnDestroyTrackObject();
			}
		}
		for (int i = 0; i < throwHelpers.Count; ++i)
		{
			throwHelpers[i].trackObject.OnDestroyTrackObject();
		}
	}

	/// <summary>
	/// Clears the minion's slot and counts it. With maxMinionsToSpawn at 6, the sixth destruction
	/// makes the boss vulnerable and hides the shield.
	/// </summary>
	public void OnMinionDestroyed(BossPenguinMinion minion)
	{
		for (int i = 0; i < minions.Length; ++i)
		{
			if (minions[i] == minion)
			{
				minions[i] = null;
			}
		}

		minionsDestroyed++;
		isVulnerable = minionsDestroyed >= maxMinionsToSpawn;
		shield.SetActive(!isVulnerable);
	}

	/// <summary>
	/// The lane argument is not used. Attackability depends only on vulnerability, on being Idle or
	/// Throw, and on not already being a projectile target.
	/// </summary>
	public bool CanBeAttacked(int playerLane)
	{
		return isVulnerable && (state == State.Idle || state == State.Throw) && !isProjectileTarget;
	}

	public float CurrentHealthPercentage()
	{
		if (state == State.Dead)
		{
			return 0.0f;
		}

		// The divisor is one more than the minion count, which leaves a final step for the
		// projectile hit. With 6 minions, 3 destroyed gives 1 - 3/7 ≈ 0.57, all 6 give 1/7 ≈ 0.14,
		// and Dead gives 0.
		return Mathf.Clamp01(1.0f - (float)minionsDestroyed / (maxMinionsToSpawn + 1));
	}

	public Transform GetProjectileTargetTransform()
	{
		return this.transform;
	}

	/// <summary>
	/// Nothing here clears this flag. While it is set, lane changes are blocked and CanBeAttacked
	/// returns false.
	/// </summary>
	public void OnBecomeProjectileTarget()
	{
		isProjectileTarget = true;
	}

	public void OnHitByProjectile(Projectile projectile)
	{
		// Only the first hit counts; later hits on a dead boss do nothing.
		if (state == State.Dead)
		{
			return;
		}

		// Resetting stateTimer starts the despawn countdown that UpdatePositionDead checks.
		state = State.Dead;
		stateTimer = 0.0f;
		animator.SetTrigger("Defeated");
		HUD.BossReceivedDamage();
		player.endlessRunner.OnBossDefeated();
		PFXPool.Play(damagePFXInstance);
	}

	public void Update()
	{
		// While paused (DJ mode also pauses), nothing advances, including thrown objects in
		// flight.
		if (isPaused)
		{
			return;
		}

		stateTimer += Track.deltaTime;

		switch (state)
		{
			// Intro only tracks position and returns early, so thrown objects are not advanced in
			// that state.
			case State.Intro:
				UpdatePositionAlive();
				return;
			case State.Dead:
				UpdatePositionDead();
				break;
			// Idle, LaneChange and Throw share this path; each helper checks for itself the state
			// it needs.
			default:
				StartMinionAttack();
				UpdateLaneChange();
				UpdateThrow();
				UpdatePositionAlive();
				break;
		}

		UpdateThrowHelpers();
	}

	private void UpdatePositionAlive()
	{
		totalTimeAlive += Track.deltaTime;

		// The boss's x is its lane offset minus the player's x, so it tracks its lane as the
		// player moves sideways. Its z is held at offsetFromPlayer.
		float x = lanePosition - player.movement.position.x;
		float z = offsetFromPlayer;
		transform.position = new Vector3(x, 0.0f, z);
	}

	private void UpdatePositionDead()
	{
		Vector3 position = transform.position;
		position.x = lanePosition - player.movement.position.x;
		// After death the boss keeps its lane but slides along z at the current track speed, which
		// is zero if the player is dead.
		position.z += CurrentTrackSpeed() * Track.deltaTime;
		transform.position = position;

		if (stateTimer >= despawnTimer)
		{
			player.endlessRunner.OnBossDestroyed(true);
		}
	}

	/// <summary>
	/// The timer counts down in every live state but is acted on only when Idle. In LaneChange,
	/// this method slides lanePosition toward the target lane instead.
	/// </summary>
	private void UpdateLaneChange()
	{
		timeUntilNextLaneChange -= Track.deltaTime;
		if (timeUntilNextLaneChange < 0.0f && state == State.Idle)
		{
			if (isProjectileTarget)
			{
				// Can't change lanes if we are a target
				return;
			}

			// The choice depends on how many lanes hold minions. With exactly one minion, already
			// in the boss's own lane, no lane is chosen and the timer is re-rolled below.
			int minionCount = CurrentMinionCount();
			int newLane = -1;

			if (minionCount == 0 || minionCount == minions.Length)
			{
				// Pick a random lane that ISN'T our current one.
				int a = currentLaneIndex == 0 ? 1 : (currentLaneIndex == 1) ? 2 : 0;
				int b = currentLaneIndex == 0 ? 2 : (currentLaneIndex == 1) ? 0 : 1;

				newLane = Random.value < 0.5f ? a : b;
			}
			else if (minionCount == 1)
			{
				// Move towards the lane with the minion in it
				if (minions[currentLaneIndex] == null)
				{
					for (int i = 0; i < minions.Length; ++i)
					{
						if (minions[i] != null)
						{
							newLane = i;
						}
					}
				}
			}
			else if (minionCount == 2)
			{
				// We have two minions. Move to a lane that has no minions in it.
				for (int i = 0; i < minions.Length; ++i)
				{
					// Only one slot is empty here. Example with minions in lanes 0 and 2: i is 1,
					// a is 2 and b is 0. A boss in lane 1 picks 2 or 0, a boss in lane 2 goes to
					// 0, and a boss in lane 0 goes to 2.
					if (minions[i] == null)
					{
						int a = (i + 1) % MAX_LANES;
						int b = (i + 2) % MAX_LANES;

						if (currentLaneIndex == i)
						{
							newLane = Random.value < 0.5f ? a : b;
						}
						if (currentLaneIndex == a)
						{
							newLane = b;
						}
						if (currentLaneIndex == b)
						{
							newLane = a;
						}
					}
				}
			}

			if (newLane != -1)
			{
				targetLaneIndex = newLane;
				laneChangeElapsed = 0.0f;
				state = State.LaneChange;
				// A higher or equal target index plays SwipeRight; a lower one plays SwipeLeft.
				animator.SetTrigger(targetLaneIndex >= currentLaneIndex ? "SwipeRight" : "SwipeLeft");
			}
			else
			{
				// Didn't choose a new lane, so choose another timer.
				timeUntilNextLaneChange = Random.Range(minTimeBetweenLaneChange, maxTimeBetweenLaneChange);
			}
		}
		else if (state == State.LaneChange)
		{
			laneChangeElapsed += Track.deltaTime;
			// Clamping t stops lanePosition at the target offset while waiting for the animation
			// event. With laneChangeTime 1, half a second in gives the midpoint between the lanes.
			float t = Mathf.Clamp01(laneChangeElapsed / laneChangeTime);
			lanePosition = Mathf.Lerp(laneOffsets[currentLaneIndex], laneOffsets[targetLaneIndex], t);

			// Just in case animations get interrupted
			if (laneChangeElapsed > laneChangeTime * 2.0f)
			{
				OnLaneChangeAnimationComplete();
			}
		}
	}

	/// <summary>
	/// The lane is committed only here, so until this runs currentLaneIndex still names the lane
	/// being left.
	/// </summary>
	public void OnLaneChangeAnimationComplete()
	{
		state = State.Idle;
		currentLaneIndex = targetLaneIndex;
		timeUntilNextLaneChange = Random.Range(minTimeBetweenLaneChange, maxTimeBetweenLaneChange);
	}

	/// <summary>
	/// Minion throws come first: while minions remain to spawn and a slot is free, the lowest free
	/// lane gets one. Coins are thrown only while spawning is unfinished and all three lanes are
	/// occupied. Once every minion has been spawned, this method throws nothing more.
	/// </summary>
	private void UpdateThrow()
	{
		if (state != State.Idle)
		{
			return;
		}

		if (minionsSpawnedSoFar < maxMinionsToSpawn)
		{
			for (int i = 0; i < MAX_LANES; ++i)
			{
				if (minions[i] == null)
				{
					// If we have a free lane, prioritise throwing minions.
					minionsSpawnedSoFar++;
					isThrowingMinion = true;
					throwTargetLane = i;
					animator.SetTrigger("Attack");
					state = State.Throw;
					return;
				}
			}
		}
		else
		{
			// We don't want to throw coins at the same time as minions since the timings are tight.
			return;
		}

		timeUntilNextCoin -= Track.deltaTime;
		if (timeUntilNextCoin <= 0.0f)
		{
			// Otherwise we can just throw the damn coin.
			isThrowingMinion = false;
			throwTargetLane = MathUtil.RandomNoRepeat(MAX_LANES, -1);
			animator.SetTrigger("Attack");
			state = State.Throw;
			timeUntilNextCoin = Random.Range(minTimeBetweenCoinThrow, maxTimeBetweenCoinThrow);
		}
	}

	/// <summary>
	/// Runs mid-animation. It stores the launch point in player-relative space by adding the
	/// player's x back, then plans an arc to the target lane at throwOffsetFromPlayer on z. For a
	/// minion, the slot is filled now, so lane choice and attack selection see it while it is still
	/// flying.
	/// </summary>
	public void OnThrowAnimationEvent()
	{
		BossThrowHelper helper = new BossThrowHelper();
		throwHelpers.Add(helper);

		helper.launchPosition = throwLaunchNode.transform.position;
		helper.launchPosition.x += player.movement.position.x;


		Vector3 landingPosition = new Vector3(laneOffsets[throwTargetLane], 0.0f, throwOffsetFromPlayer);

		AudioController.Play("Penguin_Throw");

		BossHelpers.InitialiseParabola(helper.launchPosition, landingPosition,
			ref helper.launchDirectionXZ, ref helper.launchSpeed, throwAngleDegrees, throwGravity);

		if (isThrowingMinion)
		{
			helper.trackObject = TrackObjectPool.Get(minionPrefab);
			helper.minionInstance = helper.trackObject.GetComponent<BossPenguinMinion>();
			helper.minionInstance.Initialise(this, throwTargetLane);
			minions[throwTargetLane] = helper.minionInstance;
		}
		else
		{
			helper.trackObject = TrackObjectPool.Get(coinPrefab);
		}

		// Detaching from any pooled parent lets the helper set the object's world position
		// directly until it lands.
		helper.trackObject.transform.SetParent(null, false);
		helper.trackObject.gameObject.SetActive(true);
		helper.transform = helper.trackObject.transform;
		helper.transform.position = helper.launchPosition;
	}

	public void OnThrowAnimationComplete()
	{
		state = State.Idle;
	}

	/// <summary>
	/// Moves each airborne object along its arc at throwSpeedMultiplier times track time; the
	/// default of 2 halves flight time. Landed helpers are removed after the loop so the list is
	/// not changed while being iterated.
	/// </summary>
	private void UpdateThrowHelpers()
	{
		for (int i = 0; i < throwHelpers.Count; ++i)
		{
			BossThrowHelper helper = throwHelpers[i];
			helper.elapsedTime += throwSpeedMultiplier * Track.deltaTime;

			Vector3 pos = BossHelpers.SolveParabola(helper.launchPosition,
				helper.launchDirectionXZ, helper.launchSpeed, throwAngleDegrees, throwGravity, helper.elapsedTime);

			if (pos.y <= 0.0f)
			{
				// Hit the ground. Stick it on the track.
				pos.x -= player.movement.position.x;
				pos.y = 0.0f;

				// Picks the kit that contains the landing point. For example, with kitDistance 95,
				// a kit length of 100 and an offset of 8, the distance is 103, so the next kit
				// receives the object.
				float trackDistance = player.kitDistance + Mathf.Abs(throwOffsetFromPlayer);
				TrackKit trackKit = player.currentKit;
				if (trackDistance >= player.currentKit.length)
				{
					trackKit = player.currentKit.nextKit;
				}
				trackKit.chunk.trackObjects.Add(helper.trackObject);
				helper.trackObject.OnInitialised(trackKit.chunk);
				// Reparenting with worldPositionStays keeps the object where it is. Its position
				// is then set to the landing point, shifted back by the player's x.
				helper.trackObject.transform.SetParent(trackKit.chunk.transform, true);
				helper.transform.position = pos;

				// Inform the minion it has landed so it moves.
				if (helper.minionInstance != null)
				{
					helper.minionInstance.OnThrowComplete();
				}

				throwHelpersToRemove.Add(helper);
			}
			else
			{
				pos.x -= player.movement.position.x;
				helper.transform.position = pos;
			}
		}

		for (int i = 0; i < throwHelpersToRemove.Count; ++i)
		{
			throwHelpers.Remove(throwHelpersToRemove[i]);
		}
		throwHelpersToRemove.Clear();
	}

	private float CurrentTrackSpeed()
	{
		// Zero track speed stops a defeated boss from drifting once the player is dead.
		return player.alive ? track.CurrentDifficultySpeed() : 0.0f;
	}

	/// <summary>
	/// Called every live frame, but it starts an attack only when none is running. Minions lower
	/// minionsAttackCount through MinionAttackFinished.
	/// </summary>
	public void StartMinionAttack()
	{
		if (minionsAttackCount > 0)
		{
			return;
		}

		// Only Idle minions are eligible; thrown, attacking or exploding ones are skipped. The
		// array is compacted, so its indices need not match lanes.
		BossPenguinMinion[] availableMinions = new BossPenguinMinion[MAX_LANES];
		int availableMinionCount = 0;

		for (int i = 0; i < minions.Length; ++i)
		{
			if (minions[i] != null && minions[i].IsIdle())
			{
				availableMinions[availableMinionCount] = minions[i];
				availableMinionCount++;
			}
		}

		// The roll lies in [0, 1]. With chanceForDualMinionAttack at 0.1, about one attack in ten
		// uses two minions whenever at least two are idle.
		float choice = Random.Range(0.0f, 100.0f) / 100.0f;

		if (availableMinionCount > 1 && choice < chanceForDualMinionAttack)
		{
			// Two attack - choose one at random, even if it is the last one we chose.
			// The bussy boy penguins are fun.
			if (availableMinionCount > 2)
			{
				// With three idle minions, the compacted array lines up with the lanes, so
				// skipping one index leaves exactly two attackers.
				lastAttackChoice = MathUtil.RandomNoRepeat(MAX_LANES, -1);
				for (int i = 0; i < MAX_LANES; ++i)
				{
					if (i != lastAttackChoice)
					{
						availableMinions[i].StartAttack(true);
					}
				}
			}
			else
			{
				// There can really only be two here, so don't bother choosing.
				for (int i = 0; i < availableMinionCount; ++i)
				{
					availableMinions[i].StartAttack(true);
				}
			}

			// Both minions must finish before the next attack can start.
			minionsAttackCount = 2;
		}
		else if (availableMinionCount > 0)
		{
			// Pick a random non-repeating minion
			lastAttackChoice = MathUtil.RandomNoRepeat(availableMinionCount, lastAttackChoice);
			// The index comes from MathUtil.RandomNoRepeat, given the idle count and the previous
			// choice.
			availableMinions[lastAttackChoice].StartAttack(true);
			minionsAttackCount = 1;
		}
	}

	public void MinionAttackFinished()
	{
		minionsAttackCount--;
	}

	public int CurrentMinionCount()
	{
		int count = 0;
		for (int i = 0; i < minions.Length; ++i)
		{
			if (minions[i] != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Pauses the boss, parks it at 100000 on every axis and hides anything in flight. Turning DJ
	/// mode off restores the cached position.
	/// </summary>
	public void ToggleDJMode(bool djModeOn)
	{
		OnPause(djModeOn);
		if (djModeOn)
		{
			cachedPosition = transform.position;
			transform.position = Vector3.one * 100000.0f;
		}
		else
		{
			transform.position = cachedPosition;
		}

		foreach (BossThrowHelper helper in throwHelpers)
		{
			helper.trackObject.gameObject.SetActive(!djModeOn);
		}
	}

	public void OnPause(bool pause)
	{
		isPaused = pause;
		// Pauses the whole game object through UnityUtil, in addition to the flag that Update
		// checks.
		UnityUtil.PauseObject(this.gameObject, pause);
	}

	public TrackChunkDifficulty NextDifficulty()
	{
		return nextDifficulty;
	}

	public TrackChunkDifficulty NextDifficultyLoop2()
	{
		return nextDifficulty2;
	}

	private enum State
	{
		Intro,
		Idle,
		LaneChange,
		Throw,
		Dead,
	};

	private State state = State.Idle;

	[Header("Animation")]
	public Animator animator;
	public GameObject shield;

	[Header("Behaviour")]
	public float minTimeBetweenLaneChange = 2.0f;
	public float maxTimeBetweenLaneChange = 4.0f;

	public float minTimeBetweenCoinThrow = 1.0f;
	public float maxTimeBetweenCoinThrow = 2.0f;

	/// <summary>
	/// Seconds for the lane slide. UpdateLaneChange forces completion after twice this if the
	/// animation event never arrives.
	/// </summary>
	public float laneChangeTime = 1.0f;

	public float despawnTimer = 3.0f;

	public float throwAngleDegrees = 45.0f;
	public float throwSpeedMultiplier = 2.0f;
	public float throwGravity = 10.0f;
	/// <summary>
	/// Landing z for thrown objects, relative to the player; only its magnitude is used when
	/// choosing the landing kit.
	/// </summary>
	public float throwOffsetFromPlayer = -8.0f;

	/// <summary>
	/// Also sets the health scale and the number of minion destructions needed before the boss
	/// becomes vulnerable.
	/// </summary>
	public int maxMinionsToSpawn = 6;

	/// <summary>
	/// A probability from 0 to 1, compared against the roll in StartMinionAttack.
	/// </summary>
	public float chanceForDualMinionAttack = 0.1f;

	[Header("Positioning")]
	public float offsetFromPlayer = 10.0f;

	// Variables
	private bool isProjectileTarget;
	private bool isPaused;
	private float stateTimer;

	private float timeUntilNextLaneChange;
	/// <summary>
	/// Starts in the middle lane, whose offset is 0.
	/// </summary>
	private int currentLaneIndex = 1;
	private float[] laneOffsets;

	// Throwing
	private float timeUntilNextCoin;

	private int currentHealth;

	[Header("Throw")]
	public GameObject throwLaunchNode;
	private bool isThrowingMinion;
	private int throwTargetLane;
	private List<BossThrowHelper> throwHelpers;
	private List<BossThrowHelper> throwHelpersToRemove;

	[Header("Coins")]
	public GameObject coinPrefab;

	private float totalTimeAlive;
	[Header("Minions")]
	public GameObject minionPrefab;
	/// <summary>
	/// One slot per lane; null means the lane has no minion.
	/// </summary>
	private BossPenguinMinion[] minions;
	/// <summary>
	/// -1 until the first attack. Afterwards it holds the last single-attack index, or the skipped
	/// index after a three-minion dual attack.
	/// </summary>
	private int lastAttackChoice = -1;
	private int minionsSpawnedSoFar;
	private bool isVulnerable;
	private int minionsDestroyed;
	/// <summary>
	/// Number of boss-started minion attacks still running: 0, 1 or 2.
	/// </summary>
	private int minionsAttackCount;

	// State when changing lanes
	private float lanePosition;
	private float laneChangeElapsed;
	private int targetLaneIndex;

	private Vector3 cachedPosition;

	[Header("Damage PFX")]
	public GameObject damagePFXPrefab;
	public GameObject damagePFXParentNode;
	private GameObject damagePFXInstance;
}
