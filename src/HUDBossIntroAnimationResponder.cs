/*
 * Forwards the end of the boss intro to the HUD, which resumes the track, and can deactivate its
 * own GameObject.
 */
using UnityEngine;

public class HUDBossIntroAnimationResponder : MonoBehaviour
{
	public HUD			hud = null;
	
	// -----------------------------------------------------------------------
	public void IntroComplete()
	{
		hud.BossIntroAnimationCompleted();
	}
	
	// -----------------------------------------------------------------------
	public void DisablePopup()
	{
		gameObject.SetActive(false);
	}
}
