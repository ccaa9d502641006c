/*
 * Forwards animation events raised on this object to the linked BossPenguin, so the animator can
 * end lane changes, release throws and finish the intro.
 */
using UnityEngine;

public class BossPenguinAnimationResponder : MonoBehaviour 
{
	public BossPenguin penguin;

	public void LaneSwapComplete ()
	{
		penguin.OnLaneChangeAnimationComplete();
	}

	public void ThrowObject()
	{
		penguin.OnThrowAnimationEvent();
	}

	public void ThrowAnimationComplete()
	{
		penguin.OnThrowAnimationComplete();
	}

	public void IntroAnimationComplete()
	{
		penguin.OnIntroAnimationComplete();
	}
}
