/*
 * Shows one goal on the end-of-round screen and animates its progress bar from the completion at
 * the start of the round to the current completion, or to full once the goal is complete.
 * Initialise(data) only stores the goal and sets a flag. The next LateUpdate then fills the texts
 * and icons, picks the complete or incomplete bar and status text, and sets the animation range.
 * After that, every LateUpdate moves the animation forward. Paying coins to skip completes the
 * goal and restarts the animation on the complete bar.
 */
using TORVONO;
using UnityEngine;
using UnityEngine.UI;

public class EORGoalDisplay : MonoBehaviour
{
	[Header("Complete")]
	public GameObject		nodeGoalComplete			= null;
	public GameObject		goalCompleteProgressBar		= null;
	
	public Text				goalComplete_ProgressStatus	= null;
	public Text				goalComplete_Description	= null;
	public Text				goalComplete_RewardDescription = null;
	public Image			goalComplete_Icon			= null;
	
	[Header("Incomplete")]
	public GameObject		nodeGoalIncomplete			= null;
	public GameObject		goalIncompleteProgressBar	= null;
	
	public Text				goalIncomplete_ProgressStatus = null;
	public Text				goalIncomplete_Description	= null;
	public Text				goalIncomplete_RewardDescription = null;
	public Image			goalIncomplete_Icon			= null;
	
	[Header("Skip")]
	public Text				skipCost		= null;
	
	[Header("Animation")]
	public Animator			animator			= null;
	
	public float			progressBarAnimationDuration	= 1.0f;
	
	
	private GoalDatabase.GoalData		goalData;

	/// <summary>
	/// Starts true, so a goal must be passed through Initialise(data) before the first LateUpdate
	/// runs setup with it.
	/// </summary>
	private bool						needsInit = true;
	
	/// <summary>
	/// Bar and status text that LateUpdate writes to, set only by the setup paths to either the
	/// complete pair or the incomplete pair.
	/// </summary>
	private GameObject					progressBarTarget;
	private Text						progressBarStatusTarget;
	private float						progressBarAnimationElapsed;
	/// <summary>
	/// Progress fractions that bound the animation: the bar shows the minimum at once and stops at
	/// the maximum.
	/// </summary>
	private float						progressBarMinValue;
	private float						progressBarMaxValue;
	
	
	// -----------------------------------------------------------------
	public void Initialise(GoalDatabase.GoalData data)
	{
		goalData = data;
		needsInit = true;
	}
	
	
	// -----------------------------------------------------------------------
	public void LateUpdate()
	{
		if (needsInit)
		{
			Initialise();
			needsInit = false;
		}
		
		progressBarAnimationElapsed += Time.deltaTime;
		
		// With duration 1, intValue 10, min 0.3 and max 0.7, elapsed 0.1 is clamped up to 0.3 and
		// shows 3/10, elapsed 0.5 shows 5/10, and from 0.7 on it holds at 7/10. The cast
		// truncates, so 0.35 also shows 3/10.
		float			normalizedElapsed = progressBarAnimationElapsed / progressBarAnimationDuration;
		normalizedElapsed = Mathf.Clamp(normalizedElapsed, progressBarMinValue, progressBarMaxValue);
		
		int				value = (int)(normalizedElapsed * goalData.intValue);
		
		progressBarStatusTarget.text = value.ToString() + "/" + goalData.intValue.ToString();
		// Clamp01 keeps the bar scale within 0 to 1 even if the range maximum goes past 1.
		progressBarTarget.transform.localScale = new Vector3(Mathf.Clamp01(normalizedElapsed), 1.0f, 1.0f);
	}
	
	
	public void OnSkipButtonPressed()
	{
		// If the coin purchase succeeds, the goal is completed at once and the display switches to
		// the complete bar, animating from the start-of-round value up to full; if it fails, the
		// need-coins popup opens.
		if (PlayerSaveData.Purchase(PlayerSaveData.CurrencyType.Coins, goalData.skipCost))
		{
			GoalDatabase.CompleteGoal(goalData, false);
			InitialiseGoalComplete();
		}
		else
		{
			LegoBatmanUI.ShowPopupNeedCoins();
		}
	}
	
	
	// -----------------------------------------------------------------------
	private void Initialise()
	{
		goalComplete_Description.text = GoalDatabase.BuildGoalDescription(goalData);
		goalComplete_RewardDescription.text = GoalDatabase.BuildRewardDescription(goalData);
		// Both panels show the same texts, so switching panels after a skip needs no rebuild.
		goalIncomplete_Description.text = goalComplete_Description.text;
		goalIncomplete_RewardDescription.text = goalComplete_RewardDescription.text;
		
		skipCost.text = goalData.skipCost.ToString();
		
		Debug.Log("[EORGoalDisplay] init: " + goalData.type);
		
		if (goalData.completed)
		{
			Debug.Log("[EORGoalDisplay] init complete");
			
			InitialiseGoalComplete();
		}
		else
		{
			Debug.Log("[EORGoalDisplay] init incomplete");
			
			animator.SetTrigger("Idle");
			
			progressBarTarget				= goalIncompleteProgressBar;
			progressBarStatusTarget			= goalIncomplete_ProgressStatus;
			progressBarAnimationElapsed		= 0.0f;
			// An incomplete goal animates from its start-of-round fraction up to its current
			// fraction.
			progressBarMinValue				= GoalDatabase.CompletionPercentageAtStartOfRound(goalData);
			progressBarMaxValue				= GoalDatabase.CompletionPercentage(goalData);
		}
		
		if (goalData.rewardVehiclePart != null)
		{
			goalComplete_Icon.sprite = goalData.rewardVehiclePart.icon;
			goalIncomplete_Icon.sprite = goalData.rewardVehiclePart.icon;
		}
	}
	
	
	// -----------------------------------------------------------------------
	private void InitialiseGoalComplete()
	{
		animator.SetTrigger("Complete");
		
		progressBarTarget				= goalCompleteProgressBar;
		progressBarStatusTarget			= goalComplete_ProgressStatus;
		progressBarAnimationElapsed		= 0.0f;
		progressBarMinValue				= GoalDatabase.CompletionPercentageAtStartOfRound(goalData);
		// A complete goal always animates to a full bar, whatever completion it had stored.
		progressBarMaxValue				= 1.0f;
	}
}
