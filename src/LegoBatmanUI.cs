/*
 * Holds the root UI on a single static instance, giving access to popups, model-viewer cameras,
 * screen insertion and the store launch. Awake records every child placed after
 * insertSubscreensAfter as a trailing screen. AddScreen inserts new screens before those trailing
 * screens in sibling order. LaunchStore waits for the full-screen fade to finish, then opens the
 * store and hides the screen it came from.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegoBatmanUI : MonoBehaviour
{
	private static LegoBatmanUI			instance;
	
	public GameObject			insertSubscreensAfter;
	/// <summary>
	/// Captured once in Awake, so screens added later are not in this list and never count as
	/// trailing.
	/// </summary>
	private List<GameObject>	trailingScreens;

	[Header("Camera")]
	public Camera				modelViewerRotatingCamera;
	public Camera				modelViewerUICamera;

	[Header("Popups")]
	public PopupGeneric			popupGeneric;
	public PopupGeneric			popupYesNo;
	public PopupNeedCoins		popupNeedCoins;
	public PopupNeedCoins		popupInternet;

	[Header("Store")]
	public StoreScreen				store;
	
	private StoreScreen.PreviousScreen launchStorePreviousScreenType;
	private GameObject				launchStorePreviousScreen;
	
	
	// -----------------------------------------------------------------------
	private void Awake()
	{
		instance = this;
		
		bool	findChildren = false;
		trailingScreens = new List<GameObject>();
		
		// If insertSubscreensAfter is not found among the children, the list stays empty and new
		// screens go last.
		for (int i = 0; i < transform.childCount; ++i)
		{
			if (findChildren)
			{
				trailingScreens.Add(transform.GetChild(i).gameObject);
			}
			else if (transform.GetChild(i).gameObject == insertSubscreensAfter)
			{
				findChildren = true;
			}
		}
	}
	
	
	// -----------------------------------------------------------------------
	private void OnDestroy()
	{
		instance = null;
	}


	// -----------------------------------------------------------------------
	public static void ShowPopupGeneric(string header, string body)
	{
		instance.popupGeneric.Show(header, body);
	}
	
	
	// -----------------------------------------------------------------------
	public static void ShowPopupYesNo()
	{
		instance.popupYesNo.ShowYesNo();
	}
	
	
	// -----------------------------------------------------------------------
	public static void ShowPopupNeedCoins()
	{
		instance.popupNeedCoins.Show();
	}
	
	
	// -----------------------------------------------------------------------
	public static void ShowPopupNeedInternet()
	{
		instance.popupInternet.Show();
	}
	
	
	// -----------------------------------------------------------------------
	public static Camera GetModelViewerRotatingCamera()
	{
		return instance.modelViewerRotatingCamera;
	}
	
	
	// -----------------------------------------------------------------------
	public static Camera GetModelViewerUICamera()
	{
		return instance.modelViewerUICamera;
	}
	
	
	// -----------------------------------------------------------------------
	public static GameObject AddScreen(GameObject screenPrefab)
	{
		// Detaching and re-attaching the trailing screens puts them after the new screen. For
		// children [A, Marker, P1, P2], a new screen S gives [A, Marker, S, P1, P2], so P1 and P2
		// keep drawing on top.
		foreach (GameObject child in instance.trailingScreens)
		{
			child.transform.SetParent(null, false);
		}
		
		GameObject			screen = Instantiate(screenPrefab);
		screen.transform.SetParent(instance.transform, false);
		
		foreach (GameObject child in instance.trailingScreens)
		{
			child.transform.SetParent(instance.transform, false);
		}
		
		return screen;
	}
	
	
	// -----------------------------------------------------------------------
	public static GameObject AddScreen(string screenPrefabName)
	{
		// If nothing is found at that Resources path, the cast gives null and Instantiate throws.
		return AddScreen(Resources.Load("UI/" + screenPrefabName) as GameObject);
	}
	
	
	// -----------------------------------------------------------------------
	public static void LaunchStore(StoreScreen.PreviousScreen prevType, GameObject prev)
	{
		instance.launchStorePreviousScreenType = prevType;
		instance.launchStorePreviousScreen = prev;
		
		// If no FullScreenFadeOut instance exists, Show does nothing and the store never opens.
		FullScreenFadeOut.Show(instance.LaunchStoreFadeComplete);
	}
	
	
	// -----------------------------------------------------------------------
	private void LaunchStoreFadeComplete()
	{
		instance.store.Launch(launchStorePreviousScreenType, launchStorePreviousScreen);
		// The previous screen is hidden only after the store launches, while the screen is faded
		// out.
		instance.launchStorePreviousScreen.SetActive(false);
		
		FullScreenFadeOut.Hide(null);
	}
}
