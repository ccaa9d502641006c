/*
 * Fills a locked store entry for a vehicle part. The unlock goal's description is translated and
 * shown only when that goal is current. Otherwise, or when no goal exists for the part (which is
 * logged), a placeholder is shown. The part's icon is always set.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItemLocked : MonoBehaviour {

    public Text unlockRequirement;
	public Image icon;

    public void Initialise(VehiclePart part) {
        var goal = GoalDatabase.FindGoalForVehiclePart(part);
        if (goal != null) {
            string goalString = GoalDatabase.BuildGoalDescription(goal);
			if (GoalDatabase.IsCurrentGoal(goal)) {
				unlockRequirement.text = LocManager.Translate(goalString, LocManager.Category.Game);
			}
			else {
				unlockRequirement.text = "????????";
			}
        }
        else {
            Debug.Log("could not find goal for part: " + part.uuid);
            unlockRequirement.text = "????????";
        }

        icon.sprite = part.icon;
    }
}
