/*
 * Runs the title menu and acts as the hub that other menu screens return to. Each launch method
 * hides the title object, spawns a subscreen prefab by name through LegoBatmanUI.AddScreen and
 * passes itself, so the subscreen can later call ReturnFromSubscreen or ReturnFromUIScreen; most
 * launches do this behind a full-screen fade. Starting a game first closes any subscreen, then
 * Update waits for an asynchronous unload of unused assets before the music changes and control
 * passes to the endless runner. Update also keeps the featured-video button in step with the video
 * database and network state each frame, and the return paths reset that button so it is rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TORVONO;
using MadLevelManager;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
	[Header("UI")]
	public DJMode djMode;
	public SettingsMenu settingsMenu;
	public GameObject usText;

	[Header("UI Prefabs")]
	public string builderPrefabName;
    public string costumeSelectPrefabName;
    public string movieMenuPrefabName;
    public string legoPromoPrefabName;
    public string toyViewerPrefabName;
    /// <summary>
    /// Holds one live subscreen at a time; InitialiseSubscreen overwrites it and
    /// ReturnFromSubscreen destroys it.
    /// </summary>
    GameObject subscreenInstance;

	[Header("Game")]
	public GameEndlessRunner gameEndlessRunner;

    [Header("Push Notifications")]
    public GameObject pushNotificationIcon_Builder;
    public GameObject pushNotificationIcon_Store;

    [Header("Featured Video")]
    public Animator featuredVideoAnimator;
    public GameObject featuredVideoButton;
    public Text featuredVideoHeader;
    public Text featuredVideoBody;
    public Text featuredVideoReward;
    public Image featuredVideoThumbnail;
    /// <summary>
    /// The video last shown on the button. Comparing against it stops the labels and animation from
    /// being reset every frame, and setting it to null forces a redraw.
    /// </summary>
    VideoData featuredVideo;

	public Camera rotatingCamera;
	AsyncOperation unloadingUnusedAssetsOperation;
	/// <summary>
	/// Set by LaunchGame and polled in Update; the flag keeps isDone from being read while no
	/// operation exists.
	/// </summary>
	bool waitingOnUnloadAssetsOperation = false;
	void Start()
	{
		EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_TitleScreen, true);
		AudioController.Play( "LBM_Music_MainMenu" );
		AudioController.StopCategory("Pickups", 0f);
		AudioController.StopCategory("SFX", 0f);
		VOHandler.inst.VOTitleScreen();
		gameEndlessRunner.gameObject.SetActive(false);

        // push notifications
        UpdatePushNotificationIcons();

        // featured video
        UpdateFeaturedVideo();
    }

    void Update()
    {
        // Once the unload finishes, a garbage collection runs and the game starts; the featured
        // video is not updated on that frame.
        if (waitingOnUnloadAssetsOperation && unloadingUnusedAssetsOperation.isDone)
        {
            System.GC.Collect();
            LaunchGameAssetUnloadComplete();

            unloadingUnusedAssetsOperation = null;
            waitingOnUnloadAssetsOperation = false;
        }
        else
        {
            UpdateFeaturedVideo();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // On Android the back key opens a yes/no popup here instead of leaving a screen.
                LegoBatmanUI.ShowPopupYesNo();
            }
        }

        // Runs every frame while the title object is active.
        CharacterDatabase.ParseURLDatabaseContents();
    }

	//////////////////
	// LAUNCH MENUS //
	//////////////////
	public void LaunchCostumeSelect()
	{
		AudioController.Play("UI_SelectItem");
		// The subscreen is built in the fade callback, once the screen is covered.
		FullScreenFadeOut.Show(this.LaunchCostumeSelectFadeComplete);
	}

    public void LaunchCostumeSelectFadeComplete()
    {
        InitialiseSubscreen(costumeSelectPrefabName);
        AudioController.Play("UI_CharSelect_In");
        // The subscreen receives this screen so it can call back into it when it closes.
        subscreenInstance.GetComponent<CostumeSelect>().Launch(this);

        FullScreenFadeOut.Hide(null);
    }

	public void LaunchToyViewer()
	{
		FullScreenFadeOut.Show(this.LaunchToyViewerFadeComplete);
		AudioController.Play("UI_Select");
	}
	private void LaunchToyViewerFadeComplete()
	{
		InitialiseSubscreen(toyViewerPrefabName);
		subscreenInstance.GetComponent<ToyViewer>().Launch(this);
		AudioController.Play("UI_PanelIn");
		FullScreenFadeOut.Hide(null);
	}

    public void LaunchGame()
    {
        // Any open subscreen is destroyed first, which also shows the title object again until the
        // unload completes.
        ReturnFromSubscreen();

        // The unload runs asynchronously; Update polls it and calls LaunchGameAssetUnloadComplete
        // once it is done.
        unloadingUnusedAssetsOperation = Resources.UnloadUnusedAssets();
        waitingOnUnloadAssetsOperation = true;
    }
    
    public void LaunchGameAssetUnloadComplete()
    {
        AudioController.Play("LBM_Music_InGame");
		AudioController.Stop( "LBM_Music_MainMenu" );
        // This runs the return path again, which shows the title object; the object is disabled
        // just below, once the runner starts.
        ReturnFromSubscreen();

        CoinDisplay.Hide();

		gameEndlessRunner.LaunchGame();
		this.gameObject.SetActive(false);
		rotatingCamera.gameObject.SetActive(false);

        FullScreenFadeOut.Hide(null);
    }

	public void LaunchSettings()
	{
		CoinDisplay.Hide();
		settingsMenu.Launch();
		// Settings is a separate object rather than a spawned subscreen, so subscreenInstance is
		// left untouched.
		this.gameObject.SetActive(false);
		AudioController.Play( "UI_Select" );
	}

	public void LaunchStore()
    {
        CoinDisplay.Hide();
        AudioController.Play("UI_Select");

        // The store receives the title object and the Title type, so on the way back it calls
        // ReturnFromUIScreen.
        LegoBatmanUI.LaunchStore(StoreScreen.PreviousScreen.Title, gameObject);
    }

	private void InitialiseSubscreen(string subscreenPrefabName)
	{
		CoinDisplay.Hide();
		// Deactivating the title object stops its Update, so featured-video polling pauses while a
		// subscreen is open.
		this.gameObject.SetActive(false);
		subscreenInstance = LegoBatmanUI.AddScreen(subscreenPrefabName);
	}

	public void ReturnFromSubscreen()
    {
		if(subscreenInstance != null)
		{
			Destroy( subscreenInstance );
			subscreenInstance = null;
		}

		ReturnFromUIScreen();
    }
    
	public void ReturnFromUIScreen()
    {
        // Clears the remembered video and hides the button, so the next UpdateFeaturedVideo
        // redraws it from scratch.
        ResetFeaturedVideo();
        CoinDisplay.Show();
        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_TitleScreen, true);
        
        // push notifications
        UpdatePushNotificationIcons();

        this.gameObject.SetActive(true);
        // Restarts the animator in its In_Idle state from time zero.
        this.gameObject.GetComponent<Animator>().Play("In_Idle", 0, 0);
    }

	public void ReturnFromGame()
    {
        ResetFeaturedVideo();
        AudioController.Play("LBM_Music_MainMenu");
		AudioController.Stop( "LBM_Music_InGame" );
        CoinDisplay.Show();
        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_TitleScreen, true);

        // push notifications
        UpdatePushNotificationIcons();

        // Unlike ReturnFromUIScreen, this path does not replay the In_Idle animation.
        this.gameObject.SetActive(true);
    }

    public void LegoMovieExperienceButtonPressed()
    {
        // This subscreen opens without a fade, unlike the other subscreens.
        InitialiseSubscreen(legoPromoPrefabName);
        subscreenInstance.GetComponent<LegoMovieGamePromo>().Launch(this);
        AudioController.Play("UI_Select");
    }

    public void LaunchBuilder()
    {
        FullScreenFadeOut.Show(LaunchBuilderFadeComplete);
        AudioController.Play("UI_Select");
    }
    
    void LaunchBuilderFadeComplete()
    {
        InitialiseSubscreen(builderPrefabName);
        subscreenInstance.GetComponent<Builder>().Launch(this);

        FullScreenFadeOut.Hide(null);
    }
    
    public void LaunchMovieMenu()
    {
        FullScreenFadeOut.Show(LaunchMovieFadeComplete);
        AudioController.Play("UI_Select");
    }

	void LaunchMovieFadeComplete()
    {
        InitialiseSubscreen(movieMenuPrefabName);
        subscreenInstance.GetComponent<MovieMenu>().Launch(this);

        FullScreenFadeOut.Hide(null);
        AudioController.Play("UI_PanelIn");
    }
    

    //////////////////////
    // Push Notifcations 
    //////////////////////
    void UpdatePushNotificationIcons()
    {
        // Each icon mirrors its flag in the save data; this is called on start and on every return
        // to the title.
        pushNotificationIcon_Builder.SetActive(PlayerSaveData.ShowPushNotification_TitleScreen_Builder());
        pushNotificationIcon_Store.SetActive(PlayerSaveData.ShowPushNotification_TitleScreen_Store());
    }

    //////////////////////
    // Featured Video
    //////////////////////
    public void OnFeaturedButtonPressed()
    {
        // VideoPlaybackComplete is called after playback with whether this was the first watch.
        VideoDatabase.PlayVideo(featuredVideo, VideoPlaybackComplete);
        AudioController.Play("UI_Select");
        FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_FeaturedVideo");
    }
    void VideoPlaybackComplete(bool firstWatch)
    {
        // Only a first watch fires the Finished trigger; rewatching leaves the animator as it is.
        if (firstWatch)
        {
            featuredVideoAnimator.SetTrigger("Finished");
        }
    }
    void ResetFeaturedVideo()
    {
        featuredVideo = null;
        featuredVideoButton.SetActive(false);
    }
    public void UpdateFeaturedVideo()
    {
        // When streaming is off, the button's state is not changed here at all.
        if (!PlayerSaveData.CanStreamVideos()) return;

        VideoData featuredVideo = VideoDatabase.GetFeaturedVideo();
        // A redraw happens only when the database returns a different object, compared by
        // reference.
        if (featuredVideo != this.featuredVideo)
        {
            this.featuredVideo = featuredVideo;
            if (featuredVideo != null)
            {
                featuredVideoHeader.text = featuredVideo.Header();
                featuredVideoBody.text = LocManager.Translate(featuredVideo.description, LocManager.Category.Videos);
                featuredVideoThumbnail.sprite = featuredVideo.thumbSprite;
                featuredVideoReward.text = featuredVideo.reward.ToString();

                // The state is chosen by whether the save data marks this video as watched, and
                // the coroutine below sets the trigger after the end of the frame.
                string animationName = PlayerSaveData.HasWatchedVideo(featuredVideo) ? "Watched" : "Unwatched";
                StartCoroutine(PlayFeaturedVideoAnimation(animationName));
            }
        }

        // The button shows only with a network connection and a video; this check runs on every
        // call, even when the video is unchanged.
        bool active = (Application.internetReachability != NetworkReachability.NotReachable) && (featuredVideo != null);
        featuredVideoButton.SetActive(active);
    }
    IEnumerator PlayFeaturedVideoAnimation(string animationName)
    {
        yield return new WaitForEndOfFrame();
        featuredVideoAnimator.SetTrigger(animationName);
    }

    //////////////////
    // LANGUAGE
    //////////////////
    public void OnLanguageChanged()
    {
        AudioController.Play("UI_Select");

        // Clearing the remembered video makes the next UpdateFeaturedVideo redraw the header and
        // body in the new language.
        featuredVideo = null; // reset feature video
    }
}
