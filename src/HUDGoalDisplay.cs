/*
 * Shows a fixed snapshot of one goal in the HUD's goal list. The complete state shows a full bar
 * and plays a sound, and the incomplete state shows the progress saved at the start of the round.
 * Unlike the end-of-round display, it does not animate the bar.
 */
using TORVONO;
using UnityEngine;
using UnityEngine.UI;

public class HUDGoalDisplay : MonoBehaviour
{
	public Animator			animator			= null;
	
	[Header("Complete")]
	public GameObject		complete_progressBar = null;
	public Text				complete_progressStatus = null;
	public Text				complete_description = null;
	public Text				complete_rewardDescription = null;
	public Image			complete_icon = null;
	
	[Header("Incomplete")]
	public GameObject		incomplete_progressBar = null;
	public Text				incomplete_progressStatus = null;
	public Text				incomplete_description = null;
	public Text				incomplete_rewardDescription = null;
	public Image			incomplete_icon = null;

	
	private GoalDatabase.GoalData		goalData;
	
	
	// -----------------------------------------------------------------
	public void Initialise(GoalDatabase.GoalData data, bool complete)
	{
		goalData = data;
		
		complete_description.text = GoalDatabase.BuildGoalDescription(data);
		complete_rewardDescription.text = GoalDatabase.BuildRewardDescription(data);
		// Both panels get the same texts, so whichever one the animator shows reads correctly.
		incomplete_description.text = complete_description.text;
		incomplete_rewardDescription.text = complete_rewardDescription.text;
		
		if (data.rewardVehiclePart != null)
		{
			incomplete_icon.sprite = data.rewardVehiclePart.icon;
			complete_icon.sprite = data.rewardVehiclePart.icon;
		}
		
		if (complete)
		{
			// A complete goal shows its target over itself, for example "20/20", with a full bar.
			complete_progressStatus.text = goalData.intValue.ToString() + "/" + goalData.intValue.ToString();
			complete_progressBar.transform.localScale = Vector3.one;
			animator.SetTrigger("Complete");
			
			AudioController.Play("UI_EOR_MissionComplete");
		}
		else
		{
			float			normalizedElapsed = GoalDatabase.CompletionPercentageAtStartOfRound(goalData);
			// The fraction is truncated into a count; for example, 0.45 of 20 shows "9/20" with
			// the bar at 0.45 scale.
			int				value = (int)(normalizedElapsed * goalData.intValue);
			
			incomplete_progressStatus.text = value.ToString() + "/" + goalData.intValue.ToString();
			incomplete_progressBar.transform.localScale = new Vector3(Mathf.Clamp01(normalizedElapsed), 1.0f, 1.0f);
			animator.SetTrigger("Idle");
		}
	}
}
