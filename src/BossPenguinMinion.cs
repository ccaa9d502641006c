/*
 * Moves one boss minion along the track relative to the player. After the boss's throw lands it
 * idles at a fixed offset. A boss-started attack slides it to the player's distance, holds it
 * there, then retreats it, and collision with the player is checked each frame. Each frame the
 * track distance becomes a spline position on the right kit, and the minion moves between chunk
 * lists when it crosses into the next kit. Projectiles harm it only while it retreats; when its
 * health runs out it explodes and reports to the boss.
 */
using UnityEngine;

public class BossPenguinMinion : OnTrackPlatform
{
	private enum State
	{
		Thrown,
		Idle,
		Advance,
		Attack,
		Retreat,
		Explode
	};

	private BossPenguin boss;
	private State currentState;
	private float stateTimer;

	[Header("Animation")]
	public Animator animator;

	[Header("Behaviour")]
	public float attackTime = 1.0f;
	public float advanceTime = 1.0f;
	public float retreatTime = 2.0f;

	[Header("Positioning")]
	public float offsetFromPlayer = -8.0f;

	private bool wasAttackTriggeredViaBoss;
	private int currentHealth;
	private int targetLane;

	/// <summary>
	/// The Thrown state keeps Update from moving the minion; the boss positions it until
	/// OnThrowComplete.
	/// </summary>
	public void Initialise(BossPenguin boss, int targetLane)
	{
		this.boss = boss;
		this.targetLane = targetLane;

		artContainer.SetActive(true);

		SetState(State.Thrown);

		currentHealth = health;

		presentInLane[targetLane] = true;
	}

	public override void Update()
	{
		if (currentState == State.Thrown)
		{
			return;
		}

		stateTimer += Track.deltaTime;

		float trackPosition = offsetFromPlayer;
		// During Attack this keeps the minion 0.05 from the player's kit distance, inside the 0.2
		// collision window below.
		float attackPosition = -0.05f;

		switch (currentState)
		{
			case State.Advance:
			{
				trackPosition = Mathf.Lerp(offsetFromPlayer, attackPosition, Mathf.Clamp01(stateTimer / advanceTime));
				if (stateTimer >= advanceTime)
				{
					SetState(State.Attack);
				}
			} break;
			case State.Attack:
			{
				trackPosition = attackPosition;
				if (stateTimer >= attackTime)
				{
					SetState(State.Retreat);
				}
			} break;
			case State.Retreat:
			{
				trackPosition = Mathf.Lerp(attackPosition, offsetFromPlayer, Mathf.Clamp01(stateTimer / retreatTime));
				if (stateTimer >= retreatTime)
				{
					SetState(State.Idle);
					if (wasAttackTriggeredViaBoss)
					{
						// Otherwise we will get called multiple times
						boss.MinionAttackFinished();
					}
				}
			} break;
			case State.Explode:
				return;
		}

		// The offset's sign is dropped. For example, kitDistance 95, a kit length of 100 and an
		// offset of -8 give 103, which becomes 3 on the next kit.
		float trackDistance = boss.player.kitDistance + Mathf.Abs(trackPosition);
		TrackKit trackKit = boss.player.currentKit;
		if (trackDistance >= boss.player.currentKit.length)
		{
			trackDistance -= boss.player.currentKit.length;
			trackKit = boss.player.currentKit.nextKit;
		}

		// Crossing into a new kit reparents the minion and moves it from the old chunk's object
		// list to the new one.
		if (trackKit != this.trackKit)
		{
			distanceInLane[targetLane] = trackDistance;

			this.transform.SetParent(trackKit.chunk.transform, false);
			this.trackKit.chunk.trackObjects.Remove(this);
			trackKit.chunk.trackObjects.Add(this);
			this.trackKit = trackKit;
			this.trackChunk = trackKit.chunk;
		}
		else
		{
			distanceInLane[targetLane] = trackDistance;
		}

		this.transform.position = trackKit.GetSplinePosition(trackDistance, SplineParamType.Distance, (TrackLane)targetLane);

		// Collides when in the player's lane and within 0.2 of the player's kit distance.
		if (targetLane == (int)boss.player.lane &&
			Mathf.Abs(distanceInLane[targetLane] - boss.player.kitDistance) < 0.2f)
		{
			boss.player.OnCollisionWithOnTrackObject(this, false);
		}
	}

	private void SetState(State newState)
	{
		currentState = newState;
		stateTimer = 0.0f;

		if (newState == State.Advance)
		{
			animator.SetTrigger("Attack");
		}
		if (newState == State.Thrown)
		{
			animator.SetTrigger("ThrownIn");
		}
		if (newState == State.Explode)
		{
			AudioController.Play("OnTrack_Explo");
			artContainer.SetActive(false);
		}

		// Turned 180 degrees in every state except Retreat.
		this.transform.localRotation = Quaternion.AngleAxis(newState == State.Retreat ? 0.0f : 180.0f, Vector3.up);
	}

	public bool IsIdle()
	{
		return currentState == State.Idle;
	}

	public bool IsAttacking()
	{
		return currentState == State.Advance || currentState == State.Attack || currentState == State.Retreat;
	}

	public void StartAttack(bool bossTriggered)
	{
		SetState(State.Advance);
		wasAttackTriggeredViaBoss = bossTriggered;
	}

	public void OnThrowComplete()
	{
		SetState(State.Idle);
	}

	/// <summary>
	/// Outside Retreat, a hit only plays the damage effect and returns false. On a killing blow,
	/// the boss is told once and an attack in progress is closed out, because the retreat end will
	/// no longer run.
	/// </summary>
	public override bool OnHitByProjectile(int damage)
	{
		if (currentState != State.Retreat)
		{
			if (damagePFXInstance == null)
			{
				damagePFXInstance = PFXPool.Get(damagePFXPrefab, gameObject);
			}
			PFXPool.Play(damagePFXInstance);
			return false;
		}

		if (currentHealth <= damage)
		{
			boss.OnMinionDestroyed(this);
			if (IsAttacking() && wasAttackTriggeredViaBoss)
			{
				// Otherwise we will get called multiple times
				boss.MinionAttackFinished();
			}
			HUD.BossReceivedDamage();
			SetState(State.Explode);
			if (destructionPFXInstance == null)
			{
				destructionPFXInstance = PFXPool.Get(destructionPFXPrefab, gameObject);
			}
			PFXPool.Play(destructionPFXInstance);
			return true;
		}

		currentHealth -= damage;
		return base.OnHitByProjectile(damage);
	}

	/// <summary>
	/// An exploded minion has already reported, so only a non-exploded removal calls
	/// OnMinionDestroyed.
	/// </summary>
	public override void OnDestroyTrackObject()
	{
		base.OnDestroyTrackObject();

		if (currentState != State.Explode)
		{
			boss.OnMinionDestroyed(this);
		}
	}
}
