/*
 * Drives the in-run HUD from the Player's state on every LateUpdate. It writes distance and coins
 * only when they change, eases the vehicle charge bar toward a target, and refreshes projectile
 * icons and the boss health bar. Launch or Revive must store the player before LateUpdate runs,
 * and each of them calls LateUpdate once right away. At the start of a run the goal list can hold
 * back the HUD's own "In" animation and scale Track.goalDisplayTimeScale along a curve. A boss
 * intro sets Track.timeScale to zero and pauses objects until BossIntroAnimationCompleted restores
 * them. A static instance gives other code access to the damage flashes and to dismissing the goal
 * list.
 */
using Mad;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BossIntroData
{
	public BossDatabase.Type			bossType;
	public GameObject					uiParentNode;
}

public class HUD : MonoBehaviour
{
	public static HUD		instance;
	
	private Player			player;
	
	[Header("Basic")]
	public Text				distanceDisplay			= null;
	public Text				coinsDisplay			= null;
	public GameObject		pauseButton				= null;
	
	[Header("Boss")]
	public GameObject		bossHealthNode			= null;
	public GameObject		bossProgressBarFillNode	= null;
	public Animator			bossProgressBarAnimator	= null;
	public Image			bossIcon				= null;
	public List<BossIntroData> introData			= null;
	public GameObject		victoryNode				= null;
	
	
	[Header("Vehicle")]
	public Animator			vehicleChargeAnimator	= null;
	public Animator			vehicleDamageAnimator	= null;
	public GameObject		vehicleCharge			= null;
	public GameObject		vehicleChargeFillA		= null;
	public GameObject		vehicleChargeFillB		= null;
	public float			vehicleChargeFillRate	= 1.0f;

	/// <summary>
	/// Last values written to the texts and the last pickup count, so strings are rebuilt and
	/// charge triggers fired only on change.
	/// </summary>
	private int                             lastDisplayedDistance = 0;
	private int                             lastDisplayedCoins = 0;
	private int				lastVehiclePickupCount = 0;
	/// <summary>
	/// Fraction of the charge bar to move toward; the bar's current fill is read back from the
	/// scale of vehicleChargeFillA.
	/// </summary>
	private float			vehicleTargetFillPercentage = 0.0f;
	
	[Header("Projectiles")]
	public GameObject		batarangIconsGroup						= null;
	public List<GameObject>	batarangIcons							= null;
	
	[Header("Vehicle Projectiles")]
	public Animator			vehicleIconsAnimator					= null;
	public GameObject		vehicleIconsGroup						= null;
	public Text				vehicleProjectilesCountText				= null;

	[Header("Goals")]
	public GameObject		goalDisplayPrefab						= null;
	public Animator			goalListAnimator						= null;
	public GameObject		goalList								= null;
	public float			initialGoalDisplayDuration				= 10.0f;
	public AnimationCurve	initialGoalDisplayTrackTimeScale		= null;

	/// <summary>
	/// Counts with Time.deltaTime, not Track.deltaTime, so the goal-list timer and the time-scale
	/// curve run regardless of Track's own scaling.
	/// </summary>
	private float			initialGoalDisplayElapsed				= 0.0f;
	private float			goalCompleteDisplayElapsed				= 0.0f;
	
	private bool			shouldDisplayGoals						= false;
	private bool			shouldScaleTime							= false;
	
	private bool                    showingGoalCompleteNotification = false;

	
	// -----------------------------------------------------------------------
	private void Awake()
	{
		instance = this;
	}
	
	
	// -----------------------------------------------------------------------
	private void OnDestroy()
	{
		instance = null;
	}
	
	
	// -----------------------------------------------------------------------
	public void Launch(Player player)
	{
		this.player = player;
		
		gameObject.SetActive(true);

		bossHealthNode.SetActive(false);

		HUDGrapplePoint.Reset();
		
		// A value of -1 makes the first LateUpdate comparisons differ from any count of zero or
		// more, so the texts are written and a charge trigger fires; for example, 0 of 5 pickups
		// fires "Add".
		lastDisplayedDistance = -1;
		lastDisplayedCoins = -1;
		lastVehiclePickupCount = -1;
		vehicleTargetFillPercentage = 0.0f;
		
		InitialiseGoalsList();
		InitialiseProjectiles();
		ShowPauseButton(true);

		LateUpdate();
	}

	
	// -----------------------------------------------------------------------
	public void Revive(Player player)
	{
		this.player = player;
		
		gameObject.SetActive(true);

		HUDGrapplePoint.Reset();
		
		// Unlike Launch, Revive keeps the cached values and the goal state, and plays the HUD's
		// "In" animation directly.
		GetComponent<Animator>().SetTrigger("In");

		LateUpdate();
	}
	
	
	// -----------------------------------------------------------------------
	public void Exit ()
	{
		gameObject.SetActive(false);
	}

	
	// -----------------------------------------------------------------------
	public void LateUpdate()
	{
		// Distance is truncated before display and comparison, so 12.7 shows "12m" and the text
		// changes only when a whole metre is crossed.
		if (distanceDisplay != null && (int)player.totalDistance != lastDisplayedDistance)
		{
			distanceDisplay.text = ((int)player.totalDistance).ToString() + "m";
			lastDisplayedDistance = (int)player.totalDistance;
		}
		
		if (coinsDisplay != null && player.coinsCollected != lastDisplayedCoins)
		{
			coinsDisplay.text = player.coinsCollected.ToString();
			lastDisplayedCoins = player.coinsCollected;
		}
		
		UpdateVehicleChargeDisplay();
		UpdateVehicleHealthDisplay();
		UpdateGoalsList();
		UpdateProjectilesDisplay();
		UpdateBoss();
	}
	
	
	// -----------------------------------------------------------------------
	public void ShowPauseButton(bool show)
	{
		pauseButton.SetActive(show);
	}



	
	// -----------------------------------------------------------------------
	private void UpdateVehicleChargeDisplay()
	{
		vehicleCharge.SetActive(player.vehicleActivationDisabledByTriggerVolume == false);
		
		if (player.IsUsingPowerUp(PowerUpType.Vehicle))
		{
			// While the vehicle is active, the bar tracks the vehicle's remaining health instead
			// of the pickup count.
			vehicleTargetFillPercentage = (float) player.vehicle.healthRemaining / player.vehicle.health;
		}
		else
		{
			int currentValue = player.currentVehiclePickupsCount;
			int maxValue = player.pickupsRequiredToActivateVehicleMode;
			
			// Fires on any change in the count, including a drop; "Ready" fires only when the
			// count exactly equals the number required.
			if (player.currentVehiclePickupsCount != lastVehiclePickupCount)
			{
				if (currentValue == maxValue)
				{
					vehicleChargeAnimator.SetTrigger("Ready");
				}
				else
				{
					vehicleChargeAnimator.SetTrigger("Add");
				}
			}
			
			// Clamp01 keeps the target within 0 to 1 if the pickup count goes past the number
			// required.
			vehicleTargetFillPercentage = Mathf.Clamp01((float) currentValue / maxValue);
			lastVehiclePickupCount = currentValue;
		}
		
		float			currentFillPercentage = vehicleChargeFillA.transform.localScale.x;
		
		// The fill moves at most vehicleChargeFillRate per unit of Track.deltaTime and snaps once
		// within one step. With rate 1 and a delta of 0.02, a fill of 0.5 aiming at 0.8 moves to
		// 0.52, while 0.79 snaps to 0.8.
		float			fillDelta = vehicleChargeFillRate * Track.deltaTime;
		float			fillActualDelta = Mathf.Abs(vehicleTargetFillPercentage - currentFillPercentage);
		
		if (fillActualDelta <= fillDelta)
		{
			currentFillPercentage = vehicleTargetFillPercentage;
		}
		else if (currentFillPercentage < vehicleTargetFillPercentage)
		{
			currentFillPercentage += fillDelta;
		}
		else
		{
			currentFillPercentage -= fillDelta;
		}
		
		vehicleChargeFillA.transform.localScale = new Vector3(currentFillPercentage, 1.0f, 1.0f);
		vehicleChargeFillB.transform.localScale = new Vector3(currentFillPercentage, 1.0f, 1.0f);
	}
	
	
	// -----------------------------------------------------------------------
	private void UpdateVehicleHealthDisplay()
	{
	}
	
	
	// -----------------------------------------------------------------------
	public void ActivateVehicle(bool force)
	{
		// On success the bar is set to full at once, so the health-based target that follows
		// starts from 1 instead of rising from the charge level.
		if (player.ActivateVehicle(force))
		{
			vehicleChargeAnimator.Play("Off", 0, 0.0f);
			vehicleTargetFillPercentage = 1.0f;
			vehicleChargeFillA.transform.localScale = Vector3.one;
			vehicleChargeFillB.transform.localScale = Vector3.one;
		}
	}
	
	
	// -----------------------------------------------------------------------
	public void VehicleDestroyed()
	{
		// This target holds only until the next UpdateVehicleChargeDisplay works it out again from
		// health or pickups.
		vehicleTargetFillPercentage = 0.0f;
	}
	
	
	// -----------------------------------------------------------------------
	public static void VehicleReceivedDamage()
	{
		// Static; needs a live instance.
		instance.vehicleDamageAnimator.SetTrigger("Flash");
	}


	// -----------------------------------------------------------------------
	private void InitialiseGoalsList()
	{
		// Goals are shown only after the tutorial has been displayed. While they show, the HUD's
		// own "In" trigger waits for the goal list to hide.
		shouldDisplayGoals = PlayerSaveData.HasTutorialBeenDisplayed();
		shouldScaleTime = shouldDisplayGoals;
		
		if (shouldDisplayGoals)
		{
			List<GoalDatabase.GoalData>		goals = GoalDatabase.CurrentGoals();
			
			if (goals != null && goals.Count > 0)
			{
				goalListAnimator.SetTrigger("In");
				AudioController.Play("UI_GoalShow");
				
				UnityUtil.DestroyAllChildren(goalList, false);
				
				foreach (GoalDatabase.GoalData	data in goals)
				{
					GameObject		displayObject = Instantiate(goalDisplayPrefab);
					displayObject.transform.SetParent(goalList.transform, false);
					
					HUDGoalDisplay		scriptComponent = displayObject.GetComponent<HUDGoalDisplay>();
					
					scriptComponent.Initialise(data, false);
				}
				
				initialGoalDisplayElapsed = 0.0f;
			}
			else
			{
				shouldDisplayGoals = false;
				shouldScaleTime = false;
				GetComponent<Animator>().SetTrigger("In");
				
				// With no goals there is no curve to follow, so the track's goal time scale is
				// reset to 1.
				Track.goalDisplayTimeScale = 1.0f;
			}
		}
		else
		{
			GetComponent<Animator>().SetTrigger("In");
		}
	}
	
	
	// -----------------------------------------------------------------------
	private void UpdateGoalsList()
	{
		initialGoalDisplayElapsed += Time.deltaTime;
		
		// Hides the list once the display time runs out. The time scale still follows the curve
		// afterwards, because only DismissInitialGoalsDisplay clears shouldScaleTime; past the
		// curve's last key, its wrap mode decides the value.
		if (shouldDisplayGoals && initialGoalDisplayElapsed >= initialGoalDisplayDuration)
		{
			goalListAnimator.SetTrigger("Out");
			AudioController.Play("UI_GoalHide");
			GetComponent<Animator>().SetTrigger("In");
			
			shouldDisplayGoals = false;
		}

		if (shouldScaleTime)
		{
			Track.goalDisplayTimeScale = initialGoalDisplayTrackTimeScale.Evaluate(initialGoalDisplayElapsed);
		}
	}
	
	
	/// <summary>
	/// Returns true only if the goal list was still showing. In every case it stops the curve
	/// scaling and restores a goal time scale of 1 if scaling was on.
	/// </summary>
	public static bool DismissInitialGoalsDisplay()
	{
		bool dismissed = false;
		
		if (instance.shouldDisplayGoals)
		{
			instance.goalListAnimator.SetTrigger("Out");
			AudioController.Play("UI_GoalHide");
			instance.GetComponent<Animator>().SetTrigger("In");
			
			instance.shouldDisplayGoals = false;
			
			dismissed = true;
		}
		
		if (instance.shouldScaleTime)
		{
			Track.goalDisplayTimeScale = 1.0f;
			
			instance.shouldScaleTime = false;
		}
		
		return dismissed;
	}

	
	// --------------------------------------
	private void InitialiseProjectiles()
	{
		batarangIconsGroup.transform.localScale = Vector3.one;
		vehicleIconsGroup.transform.localScale = Vector3.one;
	}
	
	// -----------------------------------------------------------------------
	private void UpdateProjectilesDisplay()
	{
		if (player.currentMode == Player.Mode.Batmobile)
		{
			batarangIconsGroup.SetActive(true);
			vehicleIconsGroup.SetActive(false);
			
			// Icon i is shown only below the batarang maximum, with child 1 active below the
			// current count and child 0 active otherwise. For example, with a maximum of 3 and a
			// count of 2, icons 0 and 1 show child 1, icon 2 shows child 0, and icons from 3 up
			// are hidden.
			for (int i = 0; i < batarangIcons.Count; ++i)
			{
				if (i < player.maxProjectiles[(int)PlayerProjectileType.Batarang])
				{
					bool	show = i < player.currentProjectiles[(int)PlayerProjectileType.Batarang];
					
					batarangIcons[i].transform.GetChild(0).SetActive(!show);
					batarangIcons[i].transform.GetChild(1).SetActive(show);
					batarangIcons[i].SetActive(true);
				}
				else
				{
					batarangIcons[i].SetActive(false);
				}
			}
		}
		else
		{
			batarangIconsGroup.SetActive(false);
			vehicleIconsGroup.SetActive(true);
			
			// Comparing against the current text means a missile trigger fires once per change in
			// count: "Empty" at zero, "Bump" otherwise.
			if (vehicleProjectilesCountText.text != player.currentProjectiles[(int)PlayerProjectileType.BatmobileMissiles].ToString())
			{
				vehicleProjectilesCountText.text = player.currentProjectiles[(int)PlayerProjectileType.BatmobileMissiles].ToString();
				
				if (player.currentProjectiles[(int)PlayerProjectileType.BatmobileMissiles] == 0)
				{
					vehicleIconsAnimator.SetTrigger("Empty");
				}
				else
				{
					vehicleIconsAnimator.SetTrigger("Bump");
				}
			}
		}
	}

	// -----------------------------------------------------------------------
	public void TriggerBoss(BossDatabase.BossData bossData)
	{
		bossHealthNode.SetActive(true);
		bossIcon.sprite = bossData.displayIcon;
		bossProgressBarFillNode.transform.localScale = Vector3.one;
		
		// Each intro entry whose type matches plays its intro and stops the track. If no entry
		// matches, the health bar appears with no pause.
		foreach (BossIntroData data in introData)
		{
			if (data.bossType == bossData.type)
			{
				data.uiParentNode.SetActive(true);
				AudioController.Play("Boss_Intro");
				data.uiParentNode.GetComponent<Animator>().SetTrigger("On");
				
				// The pause and the zero time scale hold until BossIntroAnimationCompleted undoes
				// both.
				player.endlessRunner.PauseObjects(true);
				
				Track.timeScale = 0.0f;
				
				ShowPauseButton(false);
			}
		}
	}
	
	
	// -----------------------------------------------------------------------
	public void OnBossDefeated()
	{
		victoryNode.SetActive(true);
		victoryNode.GetComponent<Animator>().SetTrigger("On");
		player.endlessRunner.PauseObjects(true);
		
		bossHealthNode.SetActive(false);
	}

	
	// -----------------------------------------------------------------------
	public void UpdateBoss()
	{
		if (player.endlessRunner.currentBoss != null)
		{
			// The boss object must carry a BossInterface component; its health fraction scales the
			// fill bar each frame.
			float		percentage = player.endlessRunner.currentBoss.GetComponent<BossInterface>().CurrentHealthPercentage();
			bossProgressBarFillNode.transform.localScale = new Vector3(percentage, 1.0f, 1.0f);
		}
	}
	
	
	// -----------------------------------------------------------------------
	public static void BossReceivedDamage()
	{
		// Static; needs a live instance.
		instance.bossProgressBarAnimator.SetTrigger("Flash");
	}
	
	
	// -----------------------------------------------------------------------
	public void BossIntroAnimationCompleted()
	{
		// Reverses what TriggerBoss did for the intro: objects resume, the track time scale goes
		// back to 1, and the pause button returns.
		player.endlessRunner.PauseObjects(false);
		
		Track.timeScale = 1.0f;
		
		ShowPauseButton(true);
	}
}
