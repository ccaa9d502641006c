/*
 * Manages the single grapple prompt in the HUD. Entering a grapple region shows it and stores the
 * player and target, and it waits for input. OnActivated plays success and starts the grapple on
 * that player. Leaving the region without activating plays "Fail". CanTrigger reports whether
 * input is being awaited. The tutorial calls show and hide the prompt without waiting for input,
 * and they need a live instance.
 */
using TORVONO;
using UnityEngine;
using UnityEngine.EventSystems;

public class HUDGrapplePoint : MonoBehaviour
{
	public static HUDGrapplePoint				instance;
	
	public Animator								animator = null;
	public Camera								uiCamera = null;
	
	/// <summary>
	/// wasActivated stops an exit from the region playing "Fail" after a successful grapple;
	/// waitForInput gates CanTrigger.
	/// </summary>
	private bool								wasActivated = false;
	private bool								waitForInput = false;
	
	
	private Player					player;
	private TrackObjectGrappleBeamPoint	grappleTarget;
	
	
	// -----------------------------------------------------------------------
	public void Awake()
	{
		instance = this;
	}
	
	
	// -----------------------------------------------------------------------
	public void OnDestroy()
	{
		instance = null;
	}
	
	
	// -----------------------------------------------------------------------
	public static void Reset()
	{
		if (instance != null)
		{
			instance.gameObject.SetActive(false);
		}
	}
	
	
	// -----------------------------------------------------------------------
	public static void OnEnterGrappleRegionTriggerVolume(Player player, TrackObjectGrappleBeamPoint grappleTarget)
	{
		if (instance != null)
		{
			instance.gameObject.SetActive(true);
			instance.animator.SetTrigger("In");
			instance.wasActivated = false;
			// Each entry resets both flags, so every region starts a fresh prompt.
			instance.waitForInput = true;
			instance.player = player;
			instance.grappleTarget = grappleTarget;
		}
	}
	
	
	// -----------------------------------------------------------------------
	public static void OnExitGrappleRegionTriggerVolume()
	{
		if (instance != null && instance.wasActivated == false)
		{
			instance.animator.SetTrigger("Fail");
			instance.waitForInput = false;
		}
	}
	
	
	// -----------------------------------------------------------------------
	public static void BeginTutorial()
	{
		instance.gameObject.SetActive(true);
		instance.animator.SetTrigger("In");
		// The prompt is shown without waiting for input, so CanTrigger stays false during the
		// tutorial.
		instance.waitForInput = false;
	}

	
	// -----------------------------------------------------------------------
	public static void HideTutorial()
	{
		instance.animator.SetTrigger("Success");
	}
	
	
	// -----------------------------------------------------------------------
	private bool TestInputRegion(Vector3 screenPosition)
	{
		return true;
	}


	// --------------------------------------------------------------------------
	public void OnActivated()
	{
		animator.SetTrigger("Success");
		wasActivated = true;
		waitForInput = false;
		
		// Uses the player and target stored on the last region entry, so a region entry must come
		// first.
		player.BeginGrapple(grappleTarget);
	}
	
	
	// --------------------------------------------------------------------------
	public void HideGrappleUIAnimation()
	{
		gameObject.SetActive(false);
	}
	
	
	// --------------------------------------------------------------------------
	public bool	CanTrigger()
	{
		// Needs both the object to be active and the prompt to be waiting; inactive parents are
		// not checked, since activeSelf is used.
		return gameObject.activeSelf && waitForInput;
	}
}
