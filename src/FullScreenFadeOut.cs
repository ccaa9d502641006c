/*
 * Plays full-screen fade states through the Animator on a single registered instance and runs one
 * stored callback when FadeOutComplete is called. Show, ShowLoading and Hide each set a trigger
 * and replace any pending callback. While no instance exists, these calls are ignored and their
 * callbacks never run.
 */
using UnityEngine;

public class FullScreenFadeOut : MonoBehaviour
{
	public delegate void FadeOutCallback();
	
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static calls use it only while it is non-null.
	/// </summary>
	private static FullScreenFadeOut instance;
	
	private FadeOutCallback					callback;
	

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
	public static void Show(FadeOutCallback cb)
	{
		if (instance != null)
		{
			instance.GetComponent<Animator>().SetTrigger("On");
			instance.callback = cb;
		}
	}
	
	
	// -----------------------------------------------------------------------
	public static void ShowLoading(FadeOutCallback cb = null)
	{
		if (instance != null)
		{
			instance.GetComponent<Animator>().SetTrigger("Loading");
			instance.callback = cb;
		}
	}
	
	
	// -----------------------------------------------------------------------
	public static void Hide(FadeOutCallback cb = null)
	{
		if (instance != null)
		{
			instance.GetComponent<Animator>().SetTrigger("Off");
			instance.callback = cb;
		}
	}
	
	
	// -----------------------------------------------------------------------
	public void FadeOutComplete()
	{
		if (callback != null)
		{
			// The field is cleared before the call, so a callback that itself calls Show or Hide,
			// as the store launch does with Hide(null), keeps the callback it sets rather than
			// having it wiped afterwards.
			FadeOutCallback		tempCallback = callback;
			callback = null;
			
			tempCallback();
		}
	}
}
