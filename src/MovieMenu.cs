/*
 * Runs a menu panel that hands off to subscreens, popups and web views, and returns to the title
 * screen. Launch stores the title screen and shows the panel. Each subscreen path creates a screen
 * through LegoBatmanUI.AddScreen, keeps it in subscreenInstance and hides this panel;
 * ReturnFromSubscreen destroys it and shows the panel again. The video path shows a consent popup
 * until streaming is allowed, then swaps screens behind a full-screen fade. The minifig popup is
 * shown only until it has been accepted once, which is remembered in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using TORVONO;

public class MovieMenu : MonoBehaviour {

	public GameObject biographyPrefab;
	public GameObject videoMenuPrefab;

	/// <summary>
	/// Holds one subscreen at a time: a new launch overwrites the reference, and
	/// ReturnFromSubscreen destroys whichever screen is stored.
	/// </summary>
	private GameObject subscreenInstance;
	/// <summary>
	/// Set only by Launch, and OnBackButtonFadeComplete calls into it, so Launch must run before
	/// the back button is used.
	/// </summary>
	private TitleScreen titleScreen;

	[Header("Video Button")]
	public CanvasGroup videoButtonCanvasGroup;
	public Button videoButtonButton;

	[Header("Popups")]
	public GameObject popupMinifig;
	public GameObject popupTickets;
	public GameObject popupMovies;

	[Header("URLS")]
	public WebViewOpener minifigWebViewOpener;
	public WebViewOpener ticketsWebViewOpener;

	void Update() {
		// Rechecked every frame, so the button dims to 30% alpha and disables as soon as either
		// condition fails, and recovers by itself.
		bool videosAvailable = (Application.internetReachability != NetworkReachability.NotReachable) && VideoDatabase.IsInitialised();
		videoButtonCanvasGroup.alpha = videosAvailable ? 1.0f : 0.3f;
		videoButtonButton.interactable = videosAvailable;

		// The Android hardware back key arrives as Escape, so it takes the same path as the
		// on-screen back button.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
			OnBackButtonPressed();
		}
	}

	public void Launch(TitleScreen titleScreen) {
		this.titleScreen = titleScreen;

		gameObject.SetActive(true);

		VOHandler.inst.MoreBatman();
		AudioController.Play("UI_PanelIn");

		FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_Movie");
	}

	public void LaunchCharacterBiographyScreen() {
		subscreenInstance = LegoBatmanUI.AddScreen(biographyPrefab);
		subscreenInstance.GetComponent<CharacterBiographyScreen>().Launch(this);

		gameObject.SetActive(false);

		AudioController.Play("UI_Select");

		FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_CharacterBio");
	}

	public void LaunchVideoMenu() {
		ShowMoviesPopup();
	}

	public void ReturnFromSubscreen() {
		Destroy(subscreenInstance);
		subscreenInstance = null;
		gameObject.SetActive(true);

		AudioController.Play("UI_PanelIn");
	}

	public void OnBackButtonPressed() {
		FullScreenFadeOut.Show(OnBackButtonFadeComplete);

		AudioController.Play("UI_Back");
	}

	public void OnBackButtonFadeComplete() {
		// The title screen is restored and this panel hidden before the fade is lifted, so the
		// swap happens while the screen is covered.
		titleScreen.ReturnFromSubscreen();
		gameObject.SetActive(false);
		FullScreenFadeOut.Hide(null);
	}

	#region movies popup

	private void ShowMoviesPopup() {
		// Until the player accepts, every press shows the popup again.
		if (!PlayerSaveData.CanStreamVideos()) {
			popupMovies.SetActive(true);
		}
		else {
			ShowVideoSubscreen();

			FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_Videos");
		}
	}

	public void MoviesPopupOKPressed() {
		// Persists consent, so later presses go straight to the video menu.
		PlayerSaveData.AllowVideoStreaming(true);
		popupMovies.SetActive(false);

		FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_Videos");

		ShowVideoSubscreen();
	}

	public void MoviesPopupCancelPressed() {
		popupMovies.SetActive(false);
	}

	private void ShowVideoSubscreen() {
		FullScreenFadeOut.Show(ShowVideoSubscreenFadeComplete);
	}

	/// <summary>
	/// Runs once the fade covers the screen; the video screen is created and this panel hidden
	/// before the fade is removed.
	/// </summary>
	private void ShowVideoSubscreenFadeComplete() {
		subscreenInstance = LegoBatmanUI.AddScreen(videoMenuPrefab);
		subscreenInstance.GetComponent<VideoMenu>().Launch(this);
		AudioController.Play("UI_Select");

		gameObject.SetActive(false);
		FullScreenFadeOut.Hide(null);
	}

	#endregion movies popup


	#region tickets popup

	public void ShowTicketsPopup() {
		popupTickets.SetActive(true);
		AudioController.Play("UI_Select");
	}
	public void TicketsPopupOKPressed() {
		FlurryAnalytics.Instance.LogEvent("LBM_Ticket_Press_Okay");

		popupTickets.SetActive(false);
		ticketsWebViewOpener.webViewUrlOpen();
	}

	public void TicketsPopupCancelPressed() {
		FlurryAnalytics.Instance.LogEvent("LBM_Ticket_Press_Cancel");

		popupTickets.SetActive(false);
	}

	#endregion tickets popup

	#region minifig popup

	public void ShowMinifigPopup() {
		// A missing key reads as 1, so the first press shows the popup; OK stores 0, and later
		// presses open the web view directly. Cancel leaves the key unchanged.
		if (PlayerPrefs.GetInt("minifig_popup", 1) == 1) {
			popupMinifig.SetActive(true);
		}
		else {
			minifigWebViewOpener.webViewUrlOpen();

			FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_MiniFig");
		}
		AudioController.Play("UI_Select");
	}

	public void MinifigPopupOKPressed() {
		PlayerPrefs.SetInt("minifig_popup", 0);
		popupMinifig.SetActive(false);

		FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_MiniFig");

		minifigWebViewOpener.webViewUrlOpen();
	}

	public void MinifigPopupCancelPressed() {
		popupMinifig.SetActive(false);
	}

	#endregion minifig popup

}
