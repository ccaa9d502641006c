using GameMessages;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEndlessRunner : MonoBehaviour
{
    public TitleScreen titleScreen;
    public DJMode djMode;
    private DJModeBackground djModeBackground;
    public EOR eor;
    public HUD hud;
    public PauseMenu pauseMenu;

    public GameObject playerPrefab;

    public GameObject trackPrefab;

    public FollowCameraController followCamera;

    public TrackChunkDifficulty initialDifficulty = TrackChunkDifficulty.BatCave_1;

    public TrackChunkDifficulty initialDifficultyLoop2 = TrackChunkDifficulty.Round2_Batcave_Intro;

    public TrackChunkDifficulty loopRestartDifficulty = TrackChunkDifficulty.Gotham_Intro;

    public Player player { get; private set; }
    public Track track { get; private set; }

    public GameObject currentBoss { get; private set; }
    public BossDatabase.Type currentBossType { get; private set; }
    private bool bossTriggeredViaNaturalProgression = false;
    private bool didDefeatBoss = false;
    private float bossTimeElapsed = 0.0f;

    public bool isGameActive { get; private set; }

    public int maxContinues = 1;

    public TrackChunkDifficulty postTutorialDifficulty;
    private int continuesUsed = 0;

    // The speed (added to the Track's base speed) this scene will run at.
    // Usually this is used when restarting a game at a higher speed.
    private float baseSpeed = 0f;

    [Header("Transition Cutscene")]
    // An object containing 3D models (which may include animations) that must be displayed when using the batwing
    private GameObject cutsceneNode = null;
    // To keep the player in sync with the track, we eventually need to parent it to the cutscene node.
    // We track what layer it is on before doing so so we can set it back to this value afterwards.
    private int playerLayerBeforeCutscene;
    private bool isPlayingCutscene = false;
    public TrackChunkDifficulty batwingDebugDestination = TrackChunkDifficulty.Gotham_Transition;
    private TrackChunkDifficulty batwingDestination;
    private bool isLoopingDifficulties = false;
    private float lastDifficultySpeed = 0f;

    void Awake()
    {
        // Initialise the singleton's worth of data
        PlayerSaveData.InitialiseDefaultSaveData();

        // Load the appropriate volume settings for the rest of the game.
        AudioController.SetCategoryVolume("Music", PlayerSaveData.IsMusicMuted() == false ? 1.0f : 0.0f);
        AudioController.SetCategoryVolume("SFX", PlayerSaveData.IsSFXMuted() == false ? 1.0f : 0.0f);
        AudioController.SetCategoryVolume("VO", PlayerSaveData.IsSFXMuted() == false ? 1.0f : 0.0f);
        AudioController.SetCategoryVolume("Pickups", PlayerSaveData.IsSFXMuted() == false ? 1.0f : 0.0f);
        AudioController.SetCategoryVolume("UI", PlayerSaveData.IsSFXMuted() == false ? 1.0f : 0.0f);

        // Voice-over is muted for any language other than English, overriding the SFX setting.
        if (LocManager.Instance.CurrentLanguage != LocManager.Languages.English)
        {
            AudioController.SetCategoryVolume("VO", 0f);
        }

        player = Instantiate(playerPrefab).GetComponent<Player>();
        track = Instantiate(trackPrefab).GetComponent<Track>();

        player.transform.SetParent(this.transform, false);
        track.transform.SetParent(this.transform, false);

        player.OnCreation(this);

        // Nothing moves until LaunchGame sets the time scale to 1.
        Track.timeScale = 0.0f;
        isGameActive = false;

        GetComponentInChildren<FollowCameraController>().player = player;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentBoss != null)
        {
            // Track.deltaTime is used so boss time stops while the game is paused.
            bossTimeElapsed += Track.deltaTime;
        }
    }
    public void OnApplicationPause(bool pauseGame)
    {
        if (isGameActive)
        {
            if (pauseGame)
            {
                // The menu is already open, so launching it again would stack a second pause.
                if (pauseMenu.gameObject.activeSelf == true)
                    return;

                // When the tutorial power-up is running, an app pause does not open the menu.
                if (player.IsUsingPowerUp(PowerUpType.Tutorial))
                    return;

                OnPause();
            }
        }
    }
    public void LaunchGame()
    {
        djModeBackground = UI3DBackgrounds.InitialiseDJMode();
        cutsceneNode = UI3DBackgrounds.InitialiseCutscene();

        cutsceneNode.SetActive(false);

        GoalDatabase.BeginRound();
        VOHandler.inst.VOStartGame(CharacterDatabase.GetCharacterData(PlayerSaveData.CurrentCharacter()));

        // Ensure GameObject & MonoBehaviour are now active
        gameObject.SetActive(true);

        // Whatever happened this time around, let's just reset the boss
        OnBossDestroyed(false);

        TrackChunkDifficulty initialDifficulty = CalcInitialDifficulty();

        player.Initialise(IsTutorialDifficulty(initialDifficulty));
        track.Initialise(player, initialDifficulty);
        track.CreateTrack(true);
        hud.Launch(player);

        Track.timeScale = 1.0f;
        baseSpeed = 0.0f;

        continuesUsed = 0;
        isGameActive  = true;

        // The headstart is consumed once this run has started.
        PlayerSaveData.SetHeadstartActive(false);
    }
    private void ReturnToTitle()
    {
        UI3DBackgrounds.DestroyCutscene();
        UI3DBackgrounds.DestroyDJ();

        UnityUtil.UnloadUnusedAssets();

        player.StopAllPowerUps();
        titleScreen.ReturnFromGame();

        gameObject.SetActive(false);
        hud.SetActive(false);

        isGameActive = false;
    }
    private TrackChunkDifficulty CalcInitialDifficulty()
    {
        // Mostly this is simple - but when the player has just started the game, and hasn't seen
        // the tutorial yet, we will want to set that as the initial difficulty. This presumes that
        // the most appropriate thing to do after seeing that tutorial is to present the first
        // Bat Cave segment, of course.
        if (PlayerSaveData.HasTutorialBeenDisplayed() == false)
            return TrackChunkDifficulty.Tutorial;

        return initialDifficulty;
    }
    private bool IsTutorialDifficulty(TrackChunkDifficulty difficulty)
    {
        return difficulty == TrackChunkDifficulty.Tutorial ||
               difficulty == TrackChunkDifficulty.Tutorial2 ||
               difficulty == TrackChunkDifficulty.Tutorial3 ||
               difficulty == TrackChunkDifficulty.Tutorial4;
    }
    public void BeginPlayerDeathSequence()
    {
        Debug.Log("begin player death sequence");
        hud.Exit();
    }
    public void EndPlayerDeathSequence()
    {
        Debug.Log("end player death sequence");
        FullScreenFadeOut.Show(OnPlayerKilledFadeOutComplete);
    }
    public void OnPlayerKilledFadeOutComplete()
    {
        Debug.Log("death fade out complete");
        FullScreenFadeOut.Hide();

        // Each death opens the DJ mini-game until maxContinues is reached. The count passed in is
        // the value before incrementing, so the first continue sees 0. With maxContinues at 0 the
        // player goes straight to the end-of-round screen.
        if (continuesUsed < maxContinues)
        {
            EnvironmentDatabase.CacheInterfaceEnvironmentParameters();
            djMode.Launch(OnDJModeComplete, djModeBackground, continuesUsed);
            ++continuesUsed;

            if (currentBoss != null)
            {
                currentBoss.GetComponent<BossInterface>().ToggleDJMode(true);
            }
        }
        else
            OnDJModeComplete(false);

        // Deactivating this object stops Update, so boss time does not accrue while dead. The DJ
        // success path reactivates it.
        gameObject.SetActive(false);
    }
    public void OnEORRestart()
    {
        ReturnToTitle();
        titleScreen.LaunchCostumeSelectFadeComplete();
    }
    public void OnEORQuit()
    {
        ReturnToTitle();
    }
    public void OnDJModeComplete(bool result)
    {
        if (result == true)
        {
            FullScreenFadeOut.Show(OnDJModeSuccessFadeOutComplete);
        }
        else
        {
            GoalDatabase.EndRound(player);
            eor.Launch(player, OnEORRestart, OnEORQuit);
        }
    }
    private void OnDJModeSuccessFadeOutComplete()
    {
        EnvironmentDatabase.RestoreEnvironmentParameters();

        HUDGrapplePoint.Reset();
        player.Revive();
        hud.Revive(player);
        gameObject.SetActive(true);
        hud.gameObject.SetActive(true);

        // A live boss is rebuilt from scratch on revive. It is cleared first because OnTriggerBoss
        // refuses while a boss exists, and it is re-flagged as natural progression.
        if (currentBoss != null)
        {
            currentBoss.GetComponent<BossInterface>().OnDestruction();
            Destroy(currentBoss);
            currentBoss = null;

            OnTriggerBoss(currentBossType, true);
        }

        GoalDatabase.CompleteDJMode();

        FullScreenFadeOut.Hide();
    }
    public void OnTriggerBoss(BossDatabase.Type type, bool viaNaturalProgression)
    {
        // Don't allow switching bosses mid-stream; after all, that was what we were just doing!
        if (currentBoss != null)
            return;

        currentBoss = BossDatabase.CreateBoss(type);

        // CreateBoss may return null; in that case no state changes and the HUD is not told.
        if (currentBoss != null)
        {
            currentBoss.GetComponent<BossInterface>().OnCreation(this);
            currentBossType = type;
            bossTriggeredViaNaturalProgression = viaNaturalProgression;
            bossTimeElapsed = 0.0f;
            player.DisableVehicleActivation();

            hud.TriggerBoss(BossDatabase.GetBoss(type));
        }
    }
    public void OnBossDefeated()
    {
        hud.OnBossDefeated();
    }
    public void OnBossDestroyed(bool displayInUI)
    {
        if (currentBoss != null)
        {
            BossInterface bossInterface = currentBoss.GetComponent<BossInterface>();
            // Only a boss reached by natural progression moves the run to a new area. A debug or
            // forced boss, or a silent reset (displayInUI false), just removes the boss.
            if (displayInUI && bossTriggeredViaNaturalProgression == true)
            {
                // This relies on enum ordering: every difficulty at or after the round-two start
                // takes the second-loop route.
                if (track.currentDifficulty.type >= initialDifficultyLoop2)
                {
                    OnAreaTransitionTriggered(bossInterface.NextDifficultyLoop2());
                }
                else
                {
                    OnAreaTransitionTriggered(bossInterface.NextDifficulty());
                }
            }

            bossInterface.OnDestruction();
            Destroy(currentBoss);
            currentBoss = null;



            // Stays set until the next area transition reports the defeat and its elapsed time to
            // goals. The silent reset in LaunchGame clears it.
            didDefeatBoss = displayInUI;
            player.EnableVehicleActivation();
        }
    }

    public void OnPause()
    {
        // Allow the tutorial (which is a kind of 'powerUp' that should wait for the user
        // to complete it in "runTime") to complete before pausing other systems.
        if (player.IsUsingPowerUp(PowerUpType.Tutorial) == false)
        {
            PauseObjects(true);
        }
        pauseMenu.Launch(OnPauseRestart, OnPauseResume, OnPauseHome);
    }
    public void OnPauseRestart()
    {
        // Unpause before restarting; LaunchGame sets the time scale but does not resume the
        // player, boss or track objects.
        PauseObjects(false);
        LaunchGame();
    }
    public void OnPauseResume()
    {
        // Don't unpause (again!) if the tutorial pause was active; that one stays at the same speed.
        if (player.IsUsingPowerUp(PowerUpType.Tutorial) == false)
        {
            PauseObjects(false);
        }
    }
    public void OnPauseHome()
    {
        FullScreenFadeOut.Show(PauseToHomeFadeComplete);
    }
    private void PauseToHomeFadeComplete()
    {
        // Objects are unpaused before the teardown so nothing stays frozen for the next launch.
        PauseObjects(false);

        ReturnToTitle();
        FullScreenFadeOut.Hide();
    }
    public void PauseObjects(bool pause)
    {
        // Track time is frozen outright rather than slowed, and resuming always returns to 1
        // regardless of any previous scale.
        Track.timeScale = pause == false ? 1.0f : 0.0f;

        player.OnPause(pause);

        if (currentBoss != null)
        {
            currentBoss.GetComponent<BossInterface>().OnPause(pause);
        }

        // Entries in a chunk's object list can be null, so they are skipped.
        foreach (TrackPiece piece in track.trackPieces)
        {
            foreach (TrackObject trackObject in piece.chunk.trackObjects)
            {
                if (trackObject != null)
                {
                    trackObject.OnPause(pause);
                }
            }
        }
    }
    public void OnAreaTransitionTriggered(TrackChunkDifficulty destination)
    {
        // A second trigger during a cutscene is ignored, so the first destination stands until the
        // second fade-in clears the flag.
        if (isPlayingCutscene == true)
            return;

        this.batwingDestination = destination;

        player.StartPowerUp(PowerUpType.AreaTransition);
        hud.SetActive(false);
        AudioController.Play("Transition");

        isPlayingCutscene = true;
        isLoopingDifficulties = false;

        Debug.Log("initial destination " + batwingDestination);
    }
    public void OnAreaTransitionTriggerLoop()
    {
        // The destination is stored first, then the speed is captured while the old difficulty is
        // still current. isLoopingDifficulties must be set after that call, because
        // OnAreaTransitionTriggered clears it. A cutscene already playing ignores the loop too.
        if (isPlayingCutscene == true)
            return;
        OnAreaTransitionTriggered(loopRestartDifficulty);
        lastDifficultySpeed = track.currentDifficulty.playerSpeed;
        isLoopingDifficulties = true;
    }
    public void OnAreaTransitionFirstFadeOutCompleted()
    {
        cutsceneNode.SetActive(true);
        track.SetActive(false);
        followCamera.gameObject.SetActive(false);

        player.GetComponent<PowerUpAreaTransition>().OnFirstFadeOutCompleted();

        // The layer is saved before reparenting so the second fade-out can restore it. Layer 9 is
        // applied to the whole player hierarchy while it sits under the cutscene node.
        playerLayerBeforeCutscene = player.gameObject.layer;
        player.transform.SetParent(cutsceneNode.transform, false);
        UnityUtil.SetLayerRecursive(player.gameObject, 9);

        FullScreenFadeOut.Hide();
    }
    public void OnAreaTransitionSecondFadeOutCompleted()
    {
        Debug.Log("re-init track " + batwingDestination);
        // Read the carry-over before Initialise so the accumulated loop speed is carried into the
        // new segment rather than lost.
        float parentLoopDelta = track.additionalLoopSpeed;

        cutsceneNode.SetActive(false);
        followCamera.gameObject.SetActive(true);

        player.GetComponent<PowerUpAreaTransition>().OnSecondFadeOutCompleted();

        // Reparent back with worldPositionStays false so the player keeps its local pose under
        // this object, then restore the saved layer before the track is rebuilt.
        player.transform.SetParent(this.transform, false);
        UnityUtil.SetLayerRecursive(player.gameObject, playerLayerBeforeCutscene);

        track.gameObject.SetActive(true);
        track.Initialise(player, batwingDestination);
        track.CreateTrack(false);

        hud.Revive(player);

        // Only this destination switches the environment here; other destinations keep the current
        // one.
        switch (batwingDestination)
        {
            case TrackChunkDifficulty.RoofTops_1:  EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.Gotham, true);  break;
        }

        if (isLoopingDifficulties)
        {
            // We want our destination to run at the same speed we ended our previous segment
            // in, so apply the difference to an "additional" speed parameter we can apply to
            // him when traversing the new segment.
            // (This parent / child relationship between Track instances feels not ideal; it
            // would be nice to be more rigorous about what these things mean / why they're used)
            float destinationBaseSpeed = track.currentDifficulty.playerSpeed;

            // Add the old speed and subtract the new speed.
            parentLoopDelta += (lastDifficultySpeed - destinationBaseSpeed);
        }

        track.additionalLoopSpeed = parentLoopDelta;

        // The HUD comes back and new transitions are allowed only once the fade-in finishes.
        FullScreenFadeOut.Hide(OnAreaTransitionSecondFadeInComplete);

        if (didDefeatBoss)
        {
            GoalDatabase.BossDefeated(currentBossType, bossTimeElapsed, 0);
            didDefeatBoss = false;
        }
    }
    private void OnAreaTransitionSecondFadeInComplete()
    {
        hud.SetActive(true);
        isPlayingCutscene = false;
    }
}
