/*
 * Loads goal definitions from a CSV text asset into a dictionary keyed by goal ID and a list kept
 * in file order, restores each goal's completion flag from PlayerPrefs, and completes any purchase
 * or upgrade goals the save data already satisfies. It then picks up to three incomplete goals, in
 * file order, as the current round's goals. The static event methods called by gameplay and menus
 * walk those current goals, add to progress counters stored in PlayerPrefs under keys built from
 * the goal ID, and call CompleteGoal once a threshold is reached. CompleteGoal grants the reward,
 * saves the flag and can show a HUD banner that Update hides after a set time. Every static method
 * goes through the single instance set in Awake, and all but CurrentGoals and IsCurrentGoal use it
 * without a null check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoalDatabase : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; if several components exist, the last one to wake is
	/// the one used.
	/// </summary>
	private static GoalDatabase instance;

	/// <summary>
	/// One goal per line with comma-separated fields in the column order listed in LoadDatabase;
	/// blank lines and lines whose first field starts with '#' are skipped.
	/// </summary>
	public TextAsset databaseCSV;

	/// <summary>
	/// Keyed by the ID in column 0; when an ID repeats, the first line wins and later ones are
	/// skipped.
	/// </summary>
	public Dictionary<string, GoalData> goalData { get; private set; }
	/// <summary>
	/// File order matters: BeginRound takes the first incomplete entries from this list as the
	/// current goals.
	/// </summary>
	public List<GoalData> goalDataOrdered { get; private set; }
	/// <summary>
	/// Holds the same GoalData objects as goalDataOrdered, not copies; BeginRound rebuilds it, and
	/// it holds at most three entries.
	/// </summary>
	public List<GoalData> currentGoals { get; private set; }

	[Header("MiniGoal Display")]
	public GameObject goalDisplayPrefab;
	public GameObject goalDisplayHolder;
	public Animator goalCompleteAnimator;
	/// <summary>
	/// Seconds Update waits after a completion before firing the animator's "Out" trigger.
	/// </summary>
	public float goalCompleteDisplayDuration = 4.0f;

	/// <summary>
	/// Reset to zero by CompleteGoal, so a second completion while the banner is up restarts the
	/// countdown.
	/// </summary>
	private float goalCompleteDisplayElapsed;
	private bool showingGoalCompleteNotification;
	private HUDGoalDisplay goalDisplay;

	/// <summary>
	/// Added to by PickupCollected and reset to zero by BeginRound.
	/// </summary>
	private int totalPickupsCollectedThisRound;

	/// <summary>
	/// The order matters: instance must be set before BeginRound and CompleteGoal use it, and saved
	/// flags must be applied before ValidatePurchaseGoals so that goals already done are skipped.
	/// ValidatePurchaseGoals runs before BeginRound so goals it completes are not chosen as
	/// current. It passes false for the HUD because goalDisplay is not created until afterwards.
	/// </summary>
	public void Awake ()
	{
		instance = this;

		LoadDatabase();

		// apply already complete statues
		foreach (GoalData data in goalDataOrdered)
			data.completed = PlayerPrefs.HasKey("goal_" + data.guid + "_completed");

		// check for purchase-based goals and mark complete
		ValidatePurchaseGoals();

		// choose the first goal
		BeginRound();

		// The HUD goal display is created only here, so CompleteGoal with showHUDDisplay true must
		// not run before Awake reaches this point.
		GameObject display = Instantiate(goalDisplayPrefab);
		display.transform.SetParent(goalDisplayHolder.transform, false);
		goalDisplay = display.GetComponent<HUDGoalDisplay>();
	}

	public void OnDestroy ()
	{
		instance = null;
	}

	/// <summary>
	/// Counts time only while a completion banner is showing; with the default 4.0 duration, the
	/// "Out" trigger fires on the first frame after four seconds have built up.
	/// </summary>
	public void Update ()
	{
		if (!showingGoalCompleteNotification)
			return;

		goalCompleteDisplayElapsed += Time.deltaTime;
		if (goalCompleteDisplayElapsed >= goalCompleteDisplayDuration)
		{
			goalCompleteAnimator.SetTrigger("Out");
			showingGoalCompleteNotification = false;
		}
	}

	/// <summary>
	/// Goals are taken in file order, skipping completed ones, stopping at three; for example, if A
	/// is complete and B, C, D and E are not, the current goals are B, C and D. Fewer remain when
	/// fewer are incomplete, and the list is empty once all are done.
	/// </summary>
	public static void BeginRound ()
	{
		// choose the first 3 incomplete goals as the current goals
		instance.currentGoals = new List<GoalData>();
		foreach (GoalData data in instance.goalDataOrdered)
		{
			if (data.completed)
				continue;

			instance.currentGoals.Add(data);

			if (instance.currentGoals.Count >= 3)
				break;
		}

		foreach (GoalData data in instance.currentGoals)
		{
			Debug.Log("[GoalsDatabase] current goal: " + data.type);
			// This snapshot is what CompletionPercentageAtStartOfRound reads, so the HUD can show
			// progress made during the round.
			data.intValueStartOfRound = RetrieveIntValue(data);
		}

		instance.totalPickupsCollectedThisRound = 0;
	}

	/// <summary>
	/// Only DistanceTotal goals advance here, by the run's distance truncated to an int; for
	/// example, a stored 1500 plus a run of 750.9 gives 2250, which completes a goal with intValue
	/// 2000.
	/// </summary>
	public static void EndRound (Player player)
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type == Type.DistanceTotal)
			{
				int newTotal = IncrementIntValue(data, (int)player.totalDistance);
				if (newTotal >= data.intValue)
					CompleteGoal(data);
			}
		}
	}

	/// <summary>
	/// Stored or derived progress divided by intValue, not clamped: 2250 of 2000 gives 1.125, and
	/// an intValue of 0 yields infinity or NaN. UpgradeMax goals ignore intValue and divide the
	/// Batarangs upgrade level by a fixed 5.0.
	/// </summary>
	public static float CompletionPercentage (GoalData targetGoal)
	{
		if (targetGoal.type == Type.UpgradeMax)
			return PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Batarangs) / 5.0f;

		return (float)RetrieveIntValue(targetGoal) / targetGoal.intValue;
	}

	/// <summary>
	/// Same ratio as CompletionPercentage, but it uses the snapshot BeginRound took, so the gap
	/// between the two shows this round's gain.
	/// </summary>
	public static float CompletionPercentageAtStartOfRound (GoalData targetGoal)
	{
		if (targetGoal.type == Type.UpgradeMax)
			return PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Batarangs) / 5.0f;

		return (float)targetGoal.intValueStartOfRound / targetGoal.intValue;
	}

	/// <summary>
	/// Returns the live list rather than a copy, or null when no instance exists.
	/// </summary>
	public static List<GoalData> CurrentGoals ()
	{
		if (instance == null)
			return null;

		return instance.currentGoals;
	}

	/// <summary>
	/// Matches by reference, so only the GoalData objects loaded by this database can match.
	/// </summary>
	public static bool IsCurrentGoal (GoalData targetGoal)
	{
		if (instance == null || instance.currentGoals == null)
			return false;

		foreach (GoalData data in instance.currentGoals)
		{
			if (data == targetGoal)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the first goal in file order whose reward is the given part, or null if none has it.
	/// </summary>
	public static GoalData FindGoalForVehiclePart (VehiclePart part)
	{
		foreach (GoalData data in instance.goalDataOrdered)
		{
			if (data.rewardVehiclePart == part)
				return data;
		}

		return null;
	}

	/// <summary>
	/// A jump only counts for jump goals and a slide only for slide goals; each avoided obstacle
	/// adds one to the stored counter.
	/// </summary>
	public static void AvoidObstacle (OnTrackPlatform.InteractionTypes interactionType)
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if ((data.type == Type.AvoidObstacleJump && interactionType == OnTrackPlatform.InteractionTypes.CanJump) ||
				(data.type == Type.AvoidObstacleSlide && interactionType == OnTrackPlatform.InteractionTypes.CanSlide))
			{
				int newTotal = IncrementIntValue(data, 1);
				if (newTotal >= data.intValue)
					CompleteGoal(data);
			}
		}
	}

	/// <summary>
	/// Counts only when the area matches the goal's area and the player died zero times there.
	/// </summary>
	public static void CompleteTrackArea (TrackArea area, int deaths)
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type != Type.CompleteAreaUnharmed || area != data.trackArea || deaths != 0)
				continue;

			int newTotal = IncrementIntValue(data, 1);
			if (newTotal >= data.intValue)
				CompleteGoal(data);
		}
	}

	public static void CompleteDJMode ()
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type == Type.CompleteDJ)
			{
				int newTotal = IncrementIntValue(data, 1);
				if (newTotal >= data.intValue)
					CompleteGoal(data);
			}
		}
	}

	public static void DestroyObstacle ()
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type == Type.DestroyObstacle)
			{
				int newTotal = IncrementIntValue(data, 1);
				if (newTotal >= data.intValue)
					CompleteGoal(data);
			}
		}
	}

	/// <summary>
	/// For DestroyBoss and DestroyBossUnharmed, intValue is the number of qualifying wins; for
	/// example, an unharmed goal with intValue 2 reaches 1 after the first hitless win and
	/// completes on the second.
	/// </summary>
	public static void BossDefeated (BossDatabase.Type type, float time, int playerHits)
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			// For DestroyBossFast, intValue is the time limit in seconds; one win within it
			// completes the goal.
			if ((data.type == Type.DestroyBoss && data.bossType == type) ||
				(data.type == Type.DestroyBossFast && data.bossType == type && time <= data.intValue) ||
				(data.type == Type.DestroyBossUnharmed && data.bossType == type && playerHits == 0))
			{
				int newTotal = IncrementIntValue(data, 1);
				// DestroyBossFast completes on any qualifying win, even though its counter is
				// still incremented.
				if (newTotal >= data.intValue || data.type == Type.DestroyBossFast)
					CompleteGoal(data);
			}
		}
	}

	/// <summary>
	/// Nothing is stored; one call whose distance reaches intValue completes the goal, and shorter
	/// runs leave no progress.
	/// </summary>
	public static void DistanceReached (float distance)
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type == Type.DistanceSingleRun && distance >= data.intValue)
			{
				CompleteGoal(data);
			}
		}
	}

	/// <summary>
	/// totals is indexed by each pickup type's int value, so it needs an entry for every
	/// PickupType. Lifetime goals use the stored counter, while single-run goals use totals.
	/// </summary>
	public static void PickupCollected (OnTrackPickup.PickupType type, int amount, int[] totals)
	{
		instance.totalPickupsCollectedThisRound += amount;

		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type == Type.CollectPickup)
			{
				// A goal for any power-up matches every type except Stud.
				bool anyMatch = (data.pickupType == type);

				// check if this goal is for 'any powerup' specifically
				if (type != OnTrackPickup.PickupType.Stud && data.collectAnyPowerup)
					anyMatch = true;

				if (anyMatch)
				{
					int newTotal = IncrementIntValue(data, amount);
					if (newTotal >= data.intValue)
						CompleteGoal(data);
				}
			}

			// Single-run goals compare this run's totals directly, so their progress is not saved
			// between runs.
			if (data.type == Type.CollectPickupSingleRun && data.pickupType == type)
			{
				if (totals[(int)type] >= data.intValue)
					CompleteGoal(data);
			}

			if (data.type == Type.CollectPickupSingleRun && data.collectAnyPowerup)
			{
				// Sum of every entry minus the Stud entry; for example, a Stud total of 120 plus
				// other totals of 3 and 2 gives 5.
				if (System.Linq.Enumerable.Sum(totals) - totals[(int)OnTrackPickup.PickupType.Stud] >= data.intValue)
					CompleteGoal(data);
			}
		}
	}

	/// <summary>
	/// Uses the absolute purchase count from save data instead of incrementing. RetrieveIntValue
	/// reads the same count for Purchase goals, not the stored key.
	/// </summary>
	public static void Purchase ()
	{
		int total = PlayerSaveData.TotalPurchases();

		// purchase goals can only be completed in the ShopMenu
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed || data.type != Type.Purchase)
				continue;

			// store the latest result in case user unlocks and prematurely exits
			PlayerPrefs.SetInt("goal_" + data.guid + "_int_value", total);

			if (total >= data.intValue)
				CompleteGoal(data);
		}
	}

	/// <summary>
	/// Works the same way as Purchase, using the total upgrade count and Upgrade goals.
	/// </summary>
	public static void PurchaseUpgrade ()
	{
		int total = PlayerSaveData.TotalUpgrades();

		// upgrade goals can only be completed in the Garage
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed || data.type != Type.Upgrade)
				continue;

			// store the latest result in case user unlocks and prematurely exits
			PlayerPrefs.SetInt("goal_" + data.guid + "_int_value", total);

			if (total >= data.intValue)
				CompleteGoal(data);
		}
	}

	/// <summary>
	/// Completes every current UpgradeMax goal without checking the upgrade level; the level check
	/// is done in ValidatePurchaseGoals at startup.
	/// </summary>
	public static void UpgradeMax (CharacterUpgradeType upgradeType)
	{
		if (upgradeType != CharacterUpgradeType.Batarangs)
			return;

		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed || data.type != Type.UpgradeMax)
				continue;

			CompleteGoal(data);
		}
	}

	/// <summary>
	/// VehicleSet needs all four equipped parts to have setIndex equal to intValue. VehicleMulti
	/// needs all six pairs to differ: set indexes 0, 1, 2, 3 complete it, while 0, 1, 2, 0 do not.
	/// </summary>
	public static void VehicleChosen ()
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (data.completed)
				continue;

			if (data.type == Type.VehicleSet || data.type == Type.VehicleMulti)
			{
				VehiclePart chassis = PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Chassis);
				VehiclePart hood = PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Hood);
				VehiclePart weapon = PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Weapon);
				VehiclePart wheel = PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Wheel);

				if ((data.type == Type.VehicleSet) &&
					(chassis.setIndex == data.intValue &&
					hood.setIndex == data.intValue &&
					weapon.setIndex == data.intValue &&
					wheel.setIndex == data.intValue))
				{
					CompleteGoal(data);
				}
				else if ((data.type == Type.VehicleMulti) &&
					(chassis.setIndex != hood.setIndex &&
					chassis.setIndex != weapon.setIndex &&
					chassis.setIndex != wheel.setIndex &&
					hood.setIndex != weapon.setIndex &&
					hood.setIndex != wheel.setIndex &&
					weapon.setIndex != wheel.setIndex))
				{
					CompleteGoal(data);
				}
			}
		}
	}

	/// <summary>
	/// Only one reward is granted, with priority character, then vehicle part, then coins. The flag
	/// is saved under goal_&lt;id&gt;_completed, and Awake only checks whether that key exists.
	/// Callers skip goals that are already complete. The goal stays in currentGoals until the next
	/// BeginRound.
	/// </summary>
	public static void CompleteGoal (GoalData goal, bool showHUDDisplay = true)
	{
		Debug.Log("[GoalDatabase] complete: " + goal.type + " " + showHUDDisplay);
		if (goal.rewardCharacter != null)
		{
			PlayerSaveData.UnlockCharacter(goal.rewardCharacter);
		}
		else if (goal.rewardVehiclePart != null)
		{
			PlayerSaveData.UnlockVehiclePart(goal.rewardVehiclePart, true);
		}
		else
		{
			PlayerSaveData.AddCurrency(PlayerSaveData.CurrencyType.Coins, goal.rewardCoins);
		}

		PlayerPrefs.SetInt("goal_" + goal.guid + "_completed", 1);
		goal.completed = true;

		if (showHUDDisplay)
		{
			// The animator object is activated before the "In" trigger so the banner can show;
			// Update later fires "Out".
			instance.goalCompleteAnimator.gameObject.SetActive(true);
			instance.goalCompleteAnimator.SetTrigger("In");

			instance.goalDisplay.Initialise(goal, true);
			instance.showingGoalCompleteNotification = true;
			instance.goalCompleteDisplayElapsed = 0.0f;
		}
	}

	/// <summary>
	/// Completes the first incomplete current goal. It saves progress equal to intValue so
	/// percentage reads give 1 for counter-based goals, and it shows the HUD banner.
	/// </summary>
	public static void ForceCompleteNextGoal ()
	{
		foreach (GoalData data in instance.currentGoals)
		{
			if (!data.completed)
			{
				PlayerPrefs.SetInt("goal_" + data.guid + "_int_value", data.intValue);
				CompleteGoal(data);
				return;
			}
		}
	}

	/// <summary>
	/// Writes only PlayerPrefs: no rewards are granted, and in-memory flags and currentGoals stay
	/// as they are until Awake reads the keys again.
	/// </summary>
	public static void ForceCompleteAllGoals ()
	{
		foreach (GoalData data in instance.goalDataOrdered)
		{
			if (!data.completed)
			{
				PlayerPrefs.SetInt("goal_" + data.guid + "_int_value", data.intValue);
				PlayerPrefs.SetInt("goal_" + data.guid + "_completed", 1);
			}
		}
	}

	/// <summary>
	/// Adds to the value from RetrieveIntValue and writes the sum back; for example, a stored 7
	/// plus 1 saves and returns 8.
	/// </summary>
	private static int IncrementIntValue (GoalData goal, int amount)
	{
		int newValue = RetrieveIntValue(goal) + amount;
		PlayerPrefs.SetInt("goal_" + goal.guid + "_int_value", newValue);
		return newValue;
	}

	/// <summary>
	/// Purchase, Upgrade and UpgradeMax are read live from save data; every other type reads its
	/// saved counter, defaulting to 0.
	/// </summary>
	private static int RetrieveIntValue (GoalData goal)
	{
		if (goal.type == Type.Purchase)
			return PlayerSaveData.TotalPurchases();

		if (goal.type == Type.Upgrade)
			return PlayerSaveData.TotalUpgrades();

		if (goal.type == Type.UpgradeMax)
			return PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Batarangs);

		return PlayerPrefs.GetInt("goal_" + goal.guid + "_int_value", 0);
	}

	/// <summary>
	/// The boss name is looked up for every goal but only used by the boss cases. Pickup and area
	/// names come from the enum's ToString. VehicleSet and any unmatched type return "unknown
	/// goal".
	/// </summary>
	public static string BuildGoalDescription (GoalData goal)
	{
		string bossName = BossDatabase.DisplayName(goal.bossType);
		switch (goal.type)
		{
			case Type.AvoidObstacleJump:		return LocManager.BuildString("Jump over {number} obstacles.", goal.intValue);
			case Type.AvoidObstacleSlide:		return LocManager.BuildString("Slide under {number} obstacles.", goal.intValue);

			case Type.CollectPickup:			return LocManager.BuildString("Collect {number} {name} pickups.", goal.pickupType.ToString(), goal.intValue);
			case Type.CollectPickupSingleRun:	return LocManager.BuildString("Collect {number} {name} pickups in a single run.", goal.pickupType.ToString(), goal.intValue);

			case Type.CompleteAreaUnharmed:		return LocManager.BuildString("Survive {name} unharmed.", goal.trackArea.ToString());
			// An intValue of 1 selects the singular wording without a number.
			case Type.CompleteDJ:
				if (goal.intValue == 1)
					return LocManager.Translate("Complete DJ Mode.", LocManager.Category.Game);
				else
					return LocManager.BuildString("Complete DJ Mode {number} times.", goal.intValue);

			case Type.DestroyBoss:
				if (goal.intValue == 1)
					return LocManager.BuildString("Defeat {name}.", bossName);
				else
					return LocManager.BuildString("Defeat {name} {number} times.", bossName, goal.intValue);

			case Type.DestroyBossFast:			return LocManager.BuildString("Defeat {name} within {number} seconds.", bossName, goal.intValue);
			case Type.DestroyBossUnharmed:
				if (goal.intValue == 1)
					return LocManager.BuildString("Defeat {name} unharmed.", bossName);
				else
					return LocManager.BuildString("Defeat {name} unharmed, {number} times.", bossName, goal.intValue);

			case Type.DestroyObstacle:			return LocManager.BuildString("Destroy {number} obstacles using batarangs.", goal.intValue);

			case Type.DistanceSingleRun:		return LocManager.BuildString("Travel {number}m in a single run.", goal.intValue);
			case Type.DistanceTotal:			return LocManager.BuildString("Travel {number}m in total.", goal.intValue);

			case Type.Purchase:					return LocManager.BuildString("Make {number} purchases from the store.", goal.intValue);
			case Type.Upgrade:					return LocManager.BuildString("Upgrade your vehicle parts {number} times.", goal.intValue);
			case Type.UpgradeMax:				return LocManager.BuildString("Fully upgrade your batarangs.", goal.intValue);

			case Type.VehicleMulti:				return LocManager.Translate("Drive using parts from 4 different vehicles.", LocManager.Category.Game);
			case Type.VehicleSet:				break;
		}

		return "unknown goal";
	}

	/// <summary>
	/// Uses the same priority as CompleteGoal, so the text matches the reward actually granted.
	/// </summary>
	public static string BuildRewardDescription (GoalData goal)
	{
		if (goal.rewardCharacter != null)
			return LocManager.BuildString("Character: {name}", goal.rewardCharacter.displayName);
		else if (goal.rewardVehiclePart != null)
			return LocManager.BuildString("Vehicle Part: {name}", goal.rewardVehiclePart.DisplayName());

		return LocManager.BuildString("{number} Coins!", goal.rewardCoins);
	}

	/// <summary>
	/// Each line and field is trimmed, which also removes a trailing '\r'. A used line with fewer
	/// than six fields, a non-numeric column 3 or 5, or a reward that matches nothing and is not a
	/// number throws, which stops the rest of the file from loading.
	/// </summary>
	private void LoadDatabase ()
	{
		// columns
		// 0. ID
		// 1. goal type
		// 2. special param a (pickup name or boss type)
		// 3. special param b (int value)
		// 4. reward type
		// 5. skip cost

		goalData = new Dictionary<string, GoalData>();
		goalDataOrdered = new List<GoalData>();

		string[] lines = databaseCSV.text.Split('\n');
		foreach (string line in lines)
		{
			string[] values = line.Trim().Split(',');
			for (int a = 0; a < values.Length; a++)
				values[a] = values[a].Trim();

			// skip empty or comment lines
			if (string.IsNullOrEmpty(values[0]) || values[0][0] == '#')
				continue;

			// populate database
			GoalData goal = new GoalData();

			goal.guid = values[0];
			// This duplicate check runs before anything is added, so the first line with an ID is
			// kept.
			if (goalData.ContainsKey(values[0]))
			{
				Debug.Log("[GoalDatabase] duplicate goal ID: " + values[0]);
				continue;
			}

			goal.type = ParseGoalType(values[1]);
			// Lines with an unrecognised type are logged and skipped; they are not added to either
			// collection.
			if (goal.type == Type.Unknown)
			{
				Debug.Log("[GoalDatabase] unknown goal type: " + values[1] + " for goal: " + values[0]);
				continue;
			}

			// pickupType is set only for pickup goals. An any-power-up goal keeps the enum's
			// default value.
			if (goal.type == Type.CollectPickup || goal.type == Type.CollectPickupSingleRun)
			{
				// The literal "any_powerup" sets the any-power-up flag instead of naming a pickup
				// type.
				if (values[2] == "any_powerup")
				{
					goal.collectAnyPowerup = true;
				}
				else
				{
					goal.pickupType = ParsePickupType(values[2]);
					goal.collectAnyPowerup = false;
				}
			}

			if (goal.type == Type.DestroyBoss ||
				goal.type == Type.DestroyBossFast ||
				goal.type == Type.DestroyBossUnharmed)
			{
				goal.bossType = ParseBossType(values[2]);
			}
			
			if (goal.type == Type.CompleteAreaUnharmed)
				goal.trackArea = ParseTrackArea(values[2]);

			// The meaning of intValue depends on the type: a count, a distance in metres, a time
			// limit in seconds for DestroyBossFast, or a set index for VehicleSet.
			goal.intValue = int.Parse(values[3]);

			// try to find first as vehicle part
			goal.rewardVehiclePart = VehiclePartDatabase.FindPart(values[4]);
			if (goal.rewardVehiclePart == null)
			{
				// next, try to find as character
				goal.rewardCharacter = CharacterDatabase.GetCharacterData(values[4]);
				if (goal.rewardCharacter == null)
				{
					// finally, try to parse as coin amount
					goal.rewardCoins = int.Parse(values[4]);
				}
			}

			goal.skipCost = int.Parse(values[5]);

			goalData.Add(goal.guid, goal);
			goalDataOrdered.Add(goal);
		}

		Debug.Log("[GoalDatabase] loaded: " + goalDataOrdered.Count);
	}

	/// <summary>
	/// Exact, case-sensitive matches against the already trimmed field.
	/// </summary>
	private Type ParseGoalType (string type)
	{
		if (type == "avoid_jump")
			return Type.AvoidObstacleJump;

		if (type == "avoid_slide")
			return Type.AvoidObstacleSlide;

		if (type == "collect")
			return Type.CollectPickup;

		if (type == "collect_single_run")
			return Type.CollectPickupSingleRun;

		if (type == "complete_unharmed")
			return Type.CompleteAreaUnharmed;

		if (type == "complete_dj")
			return Type.CompleteDJ;

		if (type == "destroy_boss")
			return Type.DestroyBoss;

		if (type == "destroy_boss_fast")
			return Type.DestroyBossFast;

		if (type == "destroy_boss_unharmed")
			return Type.DestroyBossUnharmed;

		if (type == "destroy_obstacle")
			return Type.DestroyObstacle;

		if (type == "distance_single_run")
			return Type.DistanceSingleRun;

		if (type == "distance_total")
			return Type.DistanceTotal;

		if (type == "purchase")
			return Type.Purchase;

		if (type == "upgrade")
			return Type.Upgrade;

		if (type == "upgrade_max")
			return Type.UpgradeMax;

		if (type == "vehicle_multi")
			return Type.VehicleMulti;

		if (type == "vehicle_set")
			return Type.VehicleSet;

		return Type.Unknown;
	}

	/// <summary>
	/// Compares against lowercased enum names, so the CSV must use lowercase; an unmatched name is
	/// logged and falls back to Joker.
	/// </summary>
	private BossDatabase.Type ParseBossType (string type)
	{
		string[] names = System.Enum.GetNames(typeof(BossDatabase.Type));
		BossDatabase.Type[] values = System.Enum.GetValues(typeof(BossDatabase.Type)) as BossDatabase.Type[];
		for (int a = 0; a < names.Length; a++)
		{
			if (type == names[a].ToLower())
				return values[a];
		}

		Debug.Log("[GoalDatabase] could not parse boss type: " + type);
		return BossDatabase.Type.Joker;
	}

	/// <summary>
	/// Returns the matching name's position cast to TrackArea; an unmatched name falls back to
	/// Batcave without logging.
	/// </summary>
	private TrackArea ParseTrackArea (string type)
	{
		string[] names = System.Enum.GetNames(typeof(TrackArea));
		for (int a = 0; a < names.Length; a++)
		{
			if (type == names[a].ToLower())
				return (TrackArea)a;
		}

		return TrackArea.Batcave;
	}

	/// <summary>
	/// An unmatched name is logged and falls back to Stud, so the goal then counts studs.
	/// </summary>
	private OnTrackPickup.PickupType ParsePickupType (string type)
	{
		string[] names = System.Enum.GetNames(typeof(OnTrackPickup.PickupType));
		OnTrackPickup.PickupType[] values = System.Enum.GetValues(typeof(OnTrackPickup.PickupType)) as OnTrackPickup.PickupType[];
		for (int a = 0; a < names.Length; a++)
		{
			if (type == names[a].ToLower())
				return values[a];
		}

		Debug.Log("[GoalDatabase] could not parse pickup type: " + type);
		return OnTrackPickup.PickupType.Stud;
	}

	/// <summary>
	/// Checks every loaded goal, not only the current ones, and completes without a HUD banner.
	/// UpgradeMax uses the save data's max-level check instead of a count.
	/// </summary>
	public void ValidatePurchaseGoals ()
	{
		foreach (GoalData goal in goalDataOrdered)
		{
			if (goal.completed)
				continue;

			if (goal.type == Type.Purchase)
			{
				int total = PlayerSaveData.TotalPurchases();
				if (total >= goal.intValue)
					CompleteGoal(goal, false);
			}

			if (goal.type == Type.Upgrade)
			{
				int total = PlayerSaveData.TotalUpgrades();
				if (total >= goal.intValue)
					CompleteGoal(goal, false);
			}

			if (goal.type == Type.UpgradeMax)
			{
				bool isMax = PlayerSaveData.IsCharacterUpgradeLevelMax(CharacterUpgradeType.Batarangs);
				if (isMax)
					CompleteGoal(goal, false);
			}
		}
	}

	/// <summary>
	/// One CSV row. The completed flag and intValueStartOfRound hold runtime state, and
	/// LoadDatabase fills the other fields it parses.
	/// </summary>
	[System.Serializable]
	public class GoalData
	{
		public string guid;

		public Type type;
		public BossDatabase.Type bossType;
		public OnTrackPickup.PickupType pickupType;
		public TrackArea trackArea;
		public int intValue;

		/// <summary>
		/// Set by BeginRound for current goals only; other goals keep their previous value.
		/// </summary>
		public int intValueStartOfRound;

		public bool collectAnyPowerup;

		public VehiclePart upgradeTargetPart;
		public Character upgradeTargetCharacter;
		public bool upgradeAnyCharacter;
		public bool upgradeAnyVehiclePart = true;

		public CharacterData rewardCharacter;
		public VehiclePart rewardVehiclePart;
		public int rewardCoins;
		public bool completed;

		public int skipCost;
	}

	public enum RewardType
	{
		Coins,
		Parts
	}

	/// <summary>
	/// Unknown is only returned by ParseGoalType for an unmatched string, and LoadDatabase skips
	/// such lines.
	/// </summary>
	public enum Type
	{
		AvoidObstacleJump,
		AvoidObstacleSlide,
		CollectPickup,
		CollectPickupSingleRun,
		CompleteAreaUnharmed,
		CompleteDJ,
		DestroyBoss,
		DestroyBossFast,
		DestroyBossUnharmed,
		DestroyObstacle,
		DistanceSingleRun,
		DistanceTotal,
		Purchase,
		Upgrade,
		UpgradeMax,
		VehicleMulti,
		VehicleSet,
		Unknown
	}
}
