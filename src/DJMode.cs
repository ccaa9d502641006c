/*
 * Runs a lane-based rhythm minigame. Launch picks a track for the given difficulty, spawns it, and
 * then either shows a tutorial overlay or starts the music through BeginDJMode. In the Intro or
 * Main state, each frame Update passes the elapsed audio time to the track, which moves the notes
 * and reports missed beats. Update also turns keyboard, touch and mouse input into lane taps and
 * refreshes the accuracy dial, camera animations and progress bar. Reaching maxMisses or the
 * track's playable duration starts an end sequence; its timer then calls Exit, which reports the
 * result and tears everything down through ForceQuit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
public class DJMode : MonoBehaviour
{
    /// <summary>
    /// Update handles Intro the same as Main. Tutorial does nothing until DismissTutorial runs, and
    /// Success and Failure count stateTimer down to Exit.
    /// </summary>
    private enum State
    {
        Intro,
        Main,
        Success,
        Failure,
        Tutorial
    }

    public TitleScreen titleScreen;

    [Header("Scene")]
    Animator characterAnimator;
    public Animator glowAnimator;
    public Animator popupAnimator;
    public Camera uiCamera;
    DJModeBackground background;
    
    [Header("Camera")]
    Animator cameraAnimator;
    Animator cameraShakeAnimator;
    public Animator cameraShakeAnimator2;
    /// <summary>
    /// These are Animator state names that UpdateCameraAnimations plays. A
    /// lastCameraAnimationChosen of -1 means none has been played yet and is passed as the value
    /// not to repeat.
    /// </summary>
    public List<string> cameraAnimationList;
    public float cameraAnimationFrequency = 5.0f;
    float cameraAnimationCountdown;
    int lastCameraAnimationChosen = -1;

    [Header("Game")]
    public List<DJModeNotePath> paths;
    /// <summary>
    /// Awake uses these to lay out each lane's path. Example: offsets of 1 and -1 make the path
    /// drop two units, and additionalPathLength carries it past the near face of the button's
    /// container.
    /// </summary>
    public float additionalPathLength = 5.0f;
    public float startOffsetY = 1.0f;
    public float destOffsetY = -1.0f;
    public float endSequenceDuration = 5.0f;

    [Header("Tracks")]
    public List<DJModeTrack> easyTracks;
    public List<DJModeTrack> mediumTracks;
    public List<DJModeTrack> hardTracks;

    /// <summary>
    /// Filled in Awake as easy, medium, hard, so the difficulty passed to Launch indexes it
    /// directly.
    /// </summary>
    List<List<DJModeTrack>> allTracks;
    DJModeTrack currentTrack;

    [Header("Win/Lose")]
    public int maxHits = 5;
    /// <summary>
    /// Reaching this many misses ends the run in failure. It also sets how far each miss swings the
    /// accuracy dial.
    /// </summary>
    public int maxMisses = 5;

    /// <summary>
    /// currentStreak drops to zero on any miss. totalMisses only grows during a run and is reset by
    /// BeginDJMode.
    /// </summary>
    int currentStreak;
    int totalMisses;

    [Header("UI")]
    public RectTransform progressBarFill;
    public Text progressBarPercentage;
    public GameObject accuracyIndicator;
    float currentAccuracyAngle;
    public List<GameObject> accuracyLights;
    /// <summary>
    /// The dial rotates about z between 405 (worst, which misses push toward) and 315 (best, which
    /// streaks push toward), with 360 as the midpoint it starts from.
    /// </summary>
    float accuracyIndicatorMinAngle = 360.0f + 45.0f;
    float accuracyIndicatorMaxAngle = 360.0f - 45.0f;
    float accuracyIndicatorSpeed = 60.0f;

    [Header("Streak")]
    public GameObject streakPopup;
    public Text streakText;
    public int minNoteCountForStreak = 5;
    public float minTimeBetweenStreakPopups = 3.0f;

    /// <summary>
    /// Taken from AudioController.systemTime when the music starts. Update measures the track clock
    /// from this instead of frame time.
    /// </summary>
    double audioStartTime;
    float lastStreakActivationTime;
    OnDJModeCompete completionCallback;

    public delegate void OnDJModeCompete (bool result);

    State currentState;
    float stateTimer;

    void Awake ()
    {
        // For each lane: -1 marks the lane as not held, and the animators and button bounds are
        // cached for input and hit checks. The path runs from the far (max z) face of the button's
        // parent bounds to beyond its near face. Example: parent centre y 0, z from 0 to 10,
        // offsets 1 and -1, extra length 5 give spawn (x,1,10), destination (x,-1,-5) and a length
        // of about 15.13.
        for (int i = 0; i < paths.Count; i++)
        {
            paths[i].currentTouchID = -1;
            paths[i].buttonAnimator = paths[i].button.GetComponent<Animator>();
            paths[i].buttonPFXAnimator = paths[i].buttonPFX.GetComponent<Animator>();

            // Computed once here and reused by PerformMousePick and by DJModeTrack.OnSingleTap.
            UnityUtil.CalculateBoundingBox(paths[i].button, out paths[i].buttonBoundingBox);

            Bounds pathContainerParentBounds;
            UnityUtil.CalculateBoundingBox(paths[i].button.transform.parent.gameObject, out pathContainerParentBounds);

            paths[i].spawnLocation = new Vector3(pathContainerParentBounds.center.x, pathContainerParentBounds.center.y + startOffsetY, pathContainerParentBounds.max.z);
            paths[i].spawnDestination = new Vector3(pathContainerParentBounds.center.x, pathContainerParentBounds.center.y + destOffsetY, pathContainerParentBounds.min.z - additionalPathLength);

            // DJModeTrack moves notes and their containers along this unit direction.
            paths[i].movementDirection = Vector3.Normalize(paths[i].spawnDestination - paths[i].spawnLocation);
            paths[i].trackLength = Vector3.Magnitude(paths[i].spawnDestination - paths[i].spawnLocation);
        }
            
        allTracks = new List<List<DJModeTrack>>();
        allTracks.Add(easyTracks);
        allTracks.Add(mediumTracks);
        allTracks.Add(hardTracks);
    }

    /// <summary>
    /// Expects Awake to have prepared the paths. The background must supply the character and
    /// camera animators that Update and BeginEndSequence trigger.
    /// </summary>
    public void Launch (OnDJModeCompete callback, DJModeBackground background, int currentDifficulty)
    {
        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_DJMode, true);

        gameObject.SetActive(true);
        uiCamera.SetActive(true);

        cameraAnimationCountdown = cameraAnimationFrequency;

        completionCallback = callback;

        this.background = background;
        this.background.SetActive(true);

        characterAnimator = background.characterAnimator;
        cameraShakeAnimator = background.cameraAnimatorShake;
        cameraAnimator = background.cameraAnimator;

        // Out-of-range difficulties are clamped: 7 selects hard and -1 selects easy.
        List<DJModeTrack> allValidTracks = allTracks[Mathf.Clamp(currentDifficulty, 0, allTracks.Count - 1)];
        // The integer Random.Range excludes its upper bound, so any track in the list, and only
        // those, can be chosen.
        currentTrack = Instantiate(allValidTracks [UnityEngine.Random.Range(0, allValidTracks.Count)]);
        currentTrack.transform.SetParent(transform, false);
        // Initialise reads the lane directions and note container parents set up in Awake, so it
        // must follow that setup.
        currentTrack.Initialise (this);
        AudioController.Play("DJMode_Intro");

        // Moves the whole spawned track into Unity's built-in UI layer, 5.
        UnityUtil.SetLayerRecursive(currentTrack.gameObject, 5);

        // The tutorial is marked complete as soon as it is shown, so it appears only once. The
        // state stays Tutorial, with nothing updating, until DismissTutorial starts play.
        if (PlayerSaveData.ShowDJModeTutorial())
        {
            TutorialScreens.ToggleDJModeOverlay(true);
            PlayerSaveData.DJModeTutorialComplete();
            currentState = State.Tutorial;
        }
        else
        {
            BeginDJMode();
        }
    }

    /// <summary>
    /// Starts the music and records its start time so that Update's audio clock begins near zero.
    /// Streak, misses, streak popup timing, dial angle (360) and lane holds are reset for a fresh
    /// run.
    /// </summary>
    private void BeginDJMode()
    {
        AudioController.PlayMusic(currentTrack.musicTrackName);
        audioStartTime = AudioController.systemTime;

        currentAccuracyAngle = 0.5f * (accuracyIndicatorMinAngle + accuracyIndicatorMaxAngle);

        lastStreakActivationTime = 0.0f;
        currentStreak = 0;
        totalMisses = 0;

        for (int i = 0; i < paths.Count; i++)
        {
            paths[i].currentTouchID = -1;
        }

        popupAnimator.SetTrigger("Start");
        currentState = State.Main;
        stateTimer = 0.0f;
    }

    /// <summary>
    /// Sets the Success or Failure state, which stops gameplay updates and prevents a second call
    /// from Update. Update then counts stateTimer down from endSequenceDuration and calls Exit.
    /// Only failure adds the large camera shake.
    /// </summary>
    public void BeginEndSequence (bool success)
    {
        GetComponent<Animator>().SetTrigger("Out");

        cameraAnimator.SetTrigger("End");
        glowAnimator.SetTrigger(success ? "Success" : "Fail");
        AudioController.PlayMusic(success ? "DJ_Applause" : "DJ_Boo");
        popupAnimator.SetTrigger(success ? "Win" : "Fail");
        characterAnimator.SetTrigger(success ? "Win" : "Lose");
        currentState = success ? State.Success : State.Failure;
        stateTimer = endSequenceDuration;

        if (success)
        {
            VOHandler.inst.VODJWin();
        }
        if (!success)
        {
            VOHandler.inst.VODJFail();
            cameraShakeAnimator.SetTrigger("Large");
            cameraShakeAnimator2.SetTrigger("Large");
        }
    }

    /// <summary>
    /// The value passed to the callback is read from currentState, so an Exit from any state other
    /// than Success reports false.
    /// </summary>
    public void Exit(bool success)
    {
        if (completionCallback != null)
        {
            completionCallback.Invoke (currentState == State.Success);
        }
        ForceQuit();
    }

    /// <summary>
    /// Hides the scene, stops the music and DJ voice lines, then removes the spawned notes and the
    /// track instance. Calling it directly skips the completion callback.
    /// </summary>
    public void ForceQuit ()
    {
        gameObject.SetActive(false);
        background.SetActive(false);
        uiCamera.SetActive(false);

        AudioController.StopMusic();
        AudioController.Stop("VO_DJ");

        for (int i = 0; i < paths.Count; i++)
        {
            // Initialise reparents each lane's note container under noteContainerParent, so
            // clearing its children removes that lane's notes.
            paths[i].noteContainerParent.DestroyAllChildren(false);
        }

        Destroy(currentTrack.gameObject);
    }

    public void Update()
    {
        switch (currentState)
        {
            case State.Intro:
            case State.Main:
                // Seconds since the music started. The track positions notes, judges taps and
                // reports misses from this value.
                float audioTime = (float)(AudioController.systemTime - audioStartTime);
                currentTrack.UpdateTrackPosition(audioTime);
                // A nonzero result counts as a single miss, however many lanes missed that beat.
                if (currentTrack.UpdateTrackMisses() != 0)
                {
                    AudioController.Play("DJ_Fail");
                    cameraShakeAnimator.SetTrigger("Small");
                    cameraShakeAnimator2.SetTrigger("Small");
                    currentStreak = 0;
                    totalMisses++;
                    HideStreak();
                }
                
                HandleInput();
                UpdateAccuracyMeter();
                UpdateCameraAnimations();

                // Example: 30 s into a 60 s playable duration gives 0.5, shown as "50%".
                float progress = Mathf.Clamp01(audioTime / currentTrack.playableDuration);
                progressBarFill.localScale = new Vector3(progress, 1.0f, 1.0f);
                progressBarPercentage.text = ((int)Mathf.Round(progress * 100.0f)).ToString() + "%";

                // Misses are checked first, so a run that hits the miss limit on its final frame
                // still fails.
                if (totalMisses >= maxMisses)
                {
                    BeginEndSequence(false);
                }
                else if (audioTime >= currentTrack.playableDuration)
                {
                    BeginEndSequence(true);
                }
                break;

            case State.Success:
            case State.Failure:
                stateTimer -= Time.deltaTime;
                if (stateTimer <= 0.0f)
                {
                    Exit (currentState == State.Success);
                }
                break;

            case State.Tutorial:
                break;
        }

        // The Android back key leaves the minigame at any time, through the callback.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Exit(false);
        }
    }

    public void HandleInput()
    {
        // Right, Down and Left map to lanes 0, 1 and 2. The pressed KeyCode is stored as the
        // lane's holder so that its key-up releases the same lane.
        KeyCode[] keyCodeMap = { KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow };
        for (int i = 0; i < keyCodeMap.Length; i++)
        {
            if (Input.GetKeyDown(keyCodeMap[i]))
            {
                paths[i].buttonAnimator.SetTrigger("Pressed");
                paths[i].currentTouchID = (int)keyCodeMap[i];
                HandleTap(i);
            }
            else if (Input.GetKeyUp(keyCodeMap[i]))
            {
                paths[i].buttonAnimator.SetTrigger("Normal");
                paths[i].currentTouchID = -1;
            }
        }

        // Unity also reports the first finger (fingerId 0) as mouse button 0, and mouse presses
        // use holder ID 0. This flag stops the mouse block below from handling a press or release
        // that touch already handled.
        bool mousePositionPicked = false;
        if (uiCamera != null)
        {
            // Handle all touches
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        {
                            int pickedButton = PerformMousePick(touch.position);
                            if (pickedButton != -1)
                            {
                                paths[pickedButton].currentTouchID = touch.fingerId;
                                paths[pickedButton].buttonAnimator.SetTrigger("Pressed");
                                HandleTap(pickedButton);

                                if (touch.fingerId == 0)
                                {
                                    mousePositionPicked = true;
                                }
                            }
                            break;
                        }


                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        {
                            // Releases only the first lane held by this finger.
                            for (int j = 0; j < paths.Count; j++)
                            {
                                if (paths[j].currentTouchID == touch.fingerId)
                                {
                                    paths[j].buttonAnimator.SetTrigger("Normal");
                                    paths[j].currentTouchID = -1;

                                    if (touch.fingerId == 0)
                                    {
                                        mousePositionPicked = true;
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                }
            }
        }

        // Mouse fallback for when no touch with fingerId 0 was handled this frame. A mouse press
        // holds its lane under ID 0, which the release loop below matches.
        if (!mousePositionPicked)
        {
            if (Input.GetMouseButtonDown(0))
            {
                int pickedButton = PerformMousePick(Input.mousePosition);
                if (pickedButton != -1)
                {
                    paths[pickedButton].currentTouchID = 0;
                    paths[pickedButton].buttonAnimator.SetTrigger("Pressed");
                    HandleTap(pickedButton);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    if (paths[i].currentTouchID == 0)
                    {
                        paths[i].buttonAnimator.SetTrigger("Normal");
                        paths[i].currentTouchID = -1;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts a ray from the screen point through uiCamera and returns the index of the nearest lane
    /// button box it hits. Lanes already held are skipped. Returns -1 when no free lane is hit.
    /// </summary>
    private int PerformMousePick (Vector3 screenLocation)
    {
        int pickedIndex = -1;
        float minimumDistance = Mathf.Infinity;

        Ray mouseRay = uiCamera.ScreenPointToRay(screenLocation);
        for (int i = 0; i < paths.Count; i++)
        {
            if (paths [i].currentTouchID != -1)
                continue;

            float intersectionDistance;
            if (paths[i].buttonBoundingBox.IntersectRay(mouseRay, out intersectionDistance))
            {
                if (intersectionDistance < minimumDistance)
                {
                    minimumDistance = intersectionDistance;
                    pickedIndex = i;
                }
            }
        }

        return pickedIndex;
    }

    /// <summary>
    /// The track decides whether the tap hit a note. A wrong tap costs a miss and breaks the streak
    /// just like a missed note. A popup fires only when the streak exceeds minNoteCountForStreak:
    /// with 5, the sixth consecutive hit is the first to qualify, and after that at most once per
    /// minTimeBetweenStreakPopups seconds.
    /// </summary>
    private void HandleTap(int lane)
    {
        if (currentTrack.OnSingleTap(lane))
        {
            AudioController.Play("DJ_Pass");
            paths[lane].buttonPFXAnimator.SetTrigger("Success");

            ++currentStreak;
            UpdateStreakText();
            if (currentStreak > minNoteCountForStreak && Time.time - lastStreakActivationTime > minTimeBetweenStreakPopups)
            {
                popupAnimator.SetTrigger("Streak");
                lastStreakActivationTime = Time.time;
            }
        }
        else
        {
            AudioController.Play("DJ_Fail");
            cameraShakeAnimator.SetTrigger("Small");
            cameraShakeAnimator2.SetTrigger("Small");
            paths[lane].buttonPFXAnimator.SetTrigger("Fail");
            ++totalMisses;

            currentStreak = 0;
            HideStreak();
        }
    }

    private void UpdateAccuracyMeter ()
    {
        float accuracyIndicatorMidAngle = 0.5f * (accuracyIndicatorMinAngle + accuracyIndicatorMaxAngle);

        // Misses pull the target angle from 360 toward 405, and each streak note takes off 10
        // degrees, down to no lower than 315. Example: maxMisses 5, 2 misses, streak 3 gives
        // lerp(360,405,0.4)=378, then 378-30=348.
        float missLimitedAngle = Mathf.Lerp(accuracyIndicatorMidAngle, accuracyIndicatorMinAngle, Mathf.Clamp01((float)totalMisses / maxMisses));
        float streakLimitedAngle = Mathf.Max(missLimitedAngle - 10.0f * currentStreak, accuracyIndicatorMaxAngle);

        float deltaPosition = Time.deltaTime * accuracyIndicatorSpeed;
        // The dial moves toward the target at 60 degrees per second and snaps onto it once the
        // remaining gap is within one frame's step.
        if (Mathf.Abs(currentAccuracyAngle - streakLimitedAngle) <= deltaPosition)
        {
            currentAccuracyAngle = streakLimitedAngle;
        }
        else
        {
            currentAccuracyAngle += deltaPosition * (streakLimitedAngle < currentAccuracyAngle ? -1.0f : 1.0f);
        }

        accuracyIndicator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, currentAccuracyAngle);

        // Maps 405 to 0 and 315 to 1. Example: 348 gives (348-405)/(315-405)≈0.63, and
        // round(0.63/0.25)=3 lights only accuracyLights[3].
        float blendParam = (currentAccuracyAngle - accuracyIndicatorMinAngle) / (accuracyIndicatorMaxAngle - accuracyIndicatorMinAngle);
        int masterLightingIndex = Mathf.Clamp((int)Mathf.Round(blendParam / 0.25f), 0, 4);

        for (int i = 0; i < accuracyLights.Count; i++)
        {
            accuracyLights[i].SetActive(masterLightingIndex == i);
        }

        glowAnimator.SetFloat("Blend", blendParam);
    }

    private void UpdateStreakText ()
    {

        streakText.text = LocManager.BuildString("{number} NOTE STREAK", currentStreak);
    }

    private void HideStreak ()
    {
        streakPopup.SetActive(false);
    }

    /// <summary>
    /// When the countdown runs out, plays a random camera animation that differs from the last one
    /// from its start. The next countdown is that state's length plus cameraAnimationFrequency, or
    /// just the frequency when no camera animator is set.
    /// </summary>
    private void UpdateCameraAnimations()
    {
        cameraAnimationCountdown -= Time.deltaTime;
        if (cameraAnimationCountdown <= 0.0f)
        {
            if (cameraAnimator != null)
            {
                lastCameraAnimationChosen = MathUtil.RandomNoRepeat(cameraAnimationList.Count, lastCameraAnimationChosen);
                cameraAnimator.Play(cameraAnimationList[lastCameraAnimationChosen], 0, 0.0f);
                cameraAnimationCountdown = cameraAnimator.GetCurrentAnimatorStateInfo(0).length;
            }
            else
            {
                cameraAnimationCountdown = 0.0f;
            }
            cameraAnimationCountdown += cameraAnimationFrequency;
        }
    }

    /// <summary>
    /// Leaves the Tutorial state entered in Launch and starts play.
    /// </summary>
    public void DismissTutorial()
    {
        Debug.Log("dj: dimiss tutorial");
        TutorialScreens.ToggleDJModeOverlay(false);
        BeginDJMode();
    }

    /// <summary>
    /// In the editor, draws each lane's button box and path, plus a white box around every note
    /// that has not been hit.
    /// </summary>
    private void OnDrawGizmos()
    {
        Color[] pathColours = { Color.red, Color.green, Color.blue };
        Color[] rayColours = { Color.cyan, Color.magenta, Color.yellow };

        for (int i = 0; i < paths.Count; i++)
        {
            Gizmos.color = pathColours[i];
            Gizmos.DrawWireCube(paths[i].buttonBoundingBox.center, paths[i].buttonBoundingBox.size);

            Gizmos.color = rayColours[i];
            Gizmos.DrawLine(paths[i].spawnLocation, paths[i].spawnDestination);

            for (int j = 0; j < currentTrack.notes[i].Count; j++)
            {
                DJModeNoteInstance instance = currentTrack.notes[i][j];
                if (instance != null && !instance.hit)
                {
                    Bounds noteBounds;
                    UnityUtil.CalculateBoundingBox(instance.gameObject, out noteBounds);

                    Gizmos.color = Color.white;
                    Gizmos.DrawWireCube(noteBounds.center, noteBounds.size);
                }
            }
        }
    }
}
