/*
 * Plays the endless run through the scene that TestScene.Start builds, with scripted swipes, taps
 * and frames, or direct calls on the player, track and runner, and reads back player state, the
 * log, the screens and the saved goal values. Launch starts each run from a new save; RunTo and
 * Die advance frames until a distance is reached or the death screen shows. The first half follows
 * whole flows: moving, pickups and vehicle, tutorial, grapple, area changes, pause, the death
 * mini-game and the end of round. The second half, after the rules divider, pins single rules:
 * lanes and obstacles, power-up gating, speed and distance, looping difficulties, DJ timing and
 * kit pooling.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// The run: one job each through the scene the start builds, then the rules the run rests on.
// The first kits of a run: "Run" (studs in the centre from 4 m, vehicle pickups on the left at 16,
// 20 and 24 m, a jump in the centre at 30 m), "Hurdles" (shield in the centre at 44 m, a slide at
// 50 m), "Grapple" (prompt from 87 to 102 m), "Mixed" (jumps in the centre and right at 128 m).
public class RunTests
{
    /// <summary>
    /// Short name for the runner's player, read afresh on each use.
    /// </summary>
    static Player Player
    {
        get { return Runner.player; }
    }

    // A new save; with the tutorial seen, the run's first tap closes its goal list.
    static void Launch(bool tutorialSeen = true)
    {
        // A new save every time, so each test begins without coins, goals or parts carried over.
        TestScene.Start();
        // With the tutorial marked seen, the tap closes the goal list so the run moves at once;
        // without it, the first run goes into the tutorial.
        if (tutorialSeen)
            TestScene.Run("key T", "call TitleScreen LaunchGame", "tap");
        else
            TestScene.Run("call TitleScreen LaunchGame");
    }

    static void RunTo(float metres)
    {
        // Advances frames until the player's total distance reaches the given metres.
        RunUntil(() => Player.totalDistance >= metres);
    }

    static bool Showing(string text)
    {
        return TestScene.Show().Contains(text);
    }

    static int Count(string text)
    {
        // Counts log lines containing the text, so repeated sounds can be counted and not only
        // found.
        return TestScene.Log.Count(line => line.Contains(text));
    }

    static void Die()
    {
        // Waits first for the death, then for the screen that follows: DJMode after a first death,
        // EOR when no revive is left.
        RunUntil(() => !Player.alive);
        RunUntil(() => Screens().Contains("DJMode") || Screens().Contains("EOR"));
    }

    [Fact]
    public void RunFromCostumeSelectMovesLanesJumpsSlidesAndTheCameraFollows()
    {
        TestScene.Start();
        // Starting from costume select must also bring up the HUD with the run moving and the
        // first goal listed.
        TestScene.Run("key T", "call TitleScreen LaunchCostumeSelect", "frames 10", "call CostumeSelect LaunchGame", "frames 30");
        Assert.StartsWith("Screens: HUD", Screens());
        Assert.Contains("HUD/Goals/GoalRow(Clone)/Description: Travel 500m in a single run.", TestScene.Show());
        Assert.True(Player.totalDistance > 0.0f);
        Assert.Contains("HUD/Distance: " + (int)Player.totalDistance + "m", TestScene.Show());
        // The HUD shows three full projectile slots and no fourth.
        Assert.Contains("Batarang3/Full: B", TestScene.Show());
        Assert.DoesNotContain("Batarang4", TestScene.Show());

        // This tap closes the goal list, as in Launch, so studs are collected but no projectile is
        // spent; the projectile count stays at 3.
        TestScene.Run("tap", "frames 20");
        Assert.True(Player.coinsCollected > 0);
        Assert.Contains("HUD/Coins: " + Player.coinsCollected, TestScene.Show());
        Assert.Equal(3, Player.currentProjectiles[0]);

        // One swipe left moves the player to x 2.0 while the follow camera only goes to -1.5.
        TestScene.Run("swipe left", "frames 10");
        Assert.Equal(TrackLane.Left, Player.lane);
        Assert.Equal(2.0f, Player.movement.position.x, 3);
        Assert.Equal(-1.5f, Runner.followCamera.transform.position.x, 3);
        // A second swipe at the edge keeps the lane and plays the bump sound.
        TestScene.Run("swipe left");
        Assert.True(TestScene.Logged("[Audio] Play Player_Bump"));
        Assert.Equal(TrackLane.Left, Player.lane);

        TestScene.Run("swipe up");
        Assert.True(Player.movement.isJumping);
        Assert.True(Player.transform.position.y > 0.0f);
        // After 30 frames the jump has landed, so the swipe down starts a slide.
        TestScene.Run("frames 30", "swipe down");
        Assert.True(Player.movement.isSliding);
        Assert.True(Player.alive);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StudsCountThePickupsChargeTheVehicleWhichEndsWithItsHealthAndTheShieldSavesOnce()
    {
        Launch();
        RunTo(10);
        // Studs start at 4 m in the centre, so 4 are collected by 10 m, and the vehicle cannot
        // start without pickups.
        Assert.Equal(4, Player.coinsCollected);
        TestScene.Run("call HUD ActivateVehicle false");
        Assert.False(Player.IsUsingPowerUp(PowerUpType.Vehicle));

        // Moving left picks up the vehicle pickups at 16, 20 and 24 m, so three are held by 25 m
        // and the vehicle can start.
        TestScene.Run("swipe left");
        RunTo(25);
        Assert.Equal(3, Player.currentVehiclePickupsCount);
        TestScene.Run("call HUD ActivateVehicle false");
        Assert.True(TestScene.Logged("[Audio] Play Batmobile_Start"));
        Assert.Equal(Player.Mode.Vehicle, Player.currentMode);
        Assert.Contains("HUD/Missiles/Count: 3", TestScene.Show());
        // The vehicle starts with 3 health and 3 missiles.
        Assert.Equal(3, Player.vehicle.healthRemaining);

        // Back in the centre: the vehicle takes the jump, the shield the slide, the vehicle two more.
        TestScene.Run("swipe right");
        RunUntil(() => !Player.IsUsingPowerUp(PowerUpType.Vehicle));
        Assert.True(TestScene.Logged("[Audio] Play Pickup_Shield"));
        Assert.True(TestScene.Logged("[Audio] Play Powerup_Shield_End"));
        Assert.True(TestScene.Logged("[Audio] Play Batmobile_Stop"));
        // Four hits in total: the shield takes one, and the vehicle's 3 health takes the others,
        // which ends it.
        Assert.Equal(4, Count("Player_Hit"));
        Assert.Equal(Player.Mode.Batmobile, Player.currentMode);
        Assert.True(Player.alive);

        // On foot, the next jump in the centre kills.
        RunUntil(() => !Player.alive);
        // The death comes at the jump 30 m into a Run kit.
        Assert.Equal("Run(Clone)", Player.currentKit.name);
        Assert.Equal(30.0f, Player.kitDistance, 0);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FirstRunPlaysTheTutorialPromptsAndTheNextRunStartsOnTheFirstDifficulty()
    {
        Launch(false);
        // A run without the tutorial seen starts on the tutorial difficulty.
        Assert.Equal(TrackChunkDifficulty.Tutorial, Runner.track.currentDifficulty.type);
        RunUntil(() => TestScene.Logged("VO_Tutorial_Jump"));
        Assert.Contains("TutorialScreens/Swipe/Text: SWIPE!", TestScene.Show());
        // At the jump prompt the run stands still: a wrong swipe down must not restart it, and
        // only the prompted swipe up does.
        float stopped = Player.totalDistance;
        TestScene.Run("swipe down", "frames 10");
        Assert.Equal(stopped, Player.totalDistance);
        TestScene.Run("swipe up");
        Assert.True(Player.movement.isJumping);

        // Each prompt's voice line is awaited, then the prompted swipe is given.
        string[][] prompts = { new[] { "VO_Tutorial_ArmyCrawl", "swipe down" }, new[] { "VO_Tutorial_Left", "swipe left" }, new[] { "VO_Tutorial_Right", "swipe right" } };
        foreach (string[] prompt in prompts)
        {
            RunUntil(() => TestScene.Logged(prompt[0]));
            TestScene.Run(prompt[1]);
        }
        RunUntil(() => Showing("ProjectileA/Text"));
        // The first of the three taps closes the overlay, and a projectile must then be thrown.
        TestScene.Run("tap", "tap", "tap");
        Assert.True(TestScene.Logged("[Audio] Play Batarang_Throw"));
        // A later projectile volume shows the second overlay alone: a tap hides it, the next throws.
        TriggerVolume again = new GameObject("Again").AddComponent<TriggerVolume>();
        again.type = TriggerVolume.Type.Tutorial_UseProjectile;
        Player.GetComponent<PowerUpTutorial>().OnTriggerVolumeEnter(again);
        TestScene.Run("tap", "tap");
        Assert.Equal(2, Count("Batarang_Throw"));
        RunUntil(() => Showing("Grapple/Text"));
        // The tutorial is saved as seen by the time the grapple prompt shows, and two taps start
        // the grapple.
        Assert.True(PlayerSaveData.HasTutorialBeenDisplayed());
        TestScene.Run("tap", "tap");
        Assert.True(Player.IsUsingPowerUp(PowerUpType.GrappleBeam));
        RunUntil(() => Showing("VehicleA/Text"));
        TestScene.Run("tap");
        RunUntil(() => Showing("VehicleB/Text"));
        // Before the last prompt the tutorial has filled all three vehicle pickups, so the tap
        // starts the vehicle and ends the tutorial power-up.
        Assert.Equal(3, Player.currentVehiclePickupsCount);
        TestScene.Run("tap", "frames 10");
        Assert.True(Player.IsUsingPowerUp(PowerUpType.Vehicle));
        Assert.False(Player.IsUsingPowerUp(PowerUpType.Tutorial));
        Assert.DoesNotContain("TutorialScreens", Screens());
        Assert.True(Player.alive);

        // Restarting after the tutorial starts on the first real difficulty.
        TestScene.Run("call GameEndlessRunner OnPause", "call PauseMenu RestartButtonPressed");
        Assert.Equal(TrackChunkDifficulty.BatCave_1, Runner.track.currentDifficulty.type);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void GrapplePromptTapRunsLaunchPullSwingAndFallAndLeavingWithoutATapFails()
    {
        Launch();
        // The right lane is taken before the grapple prompt, which is open from 87 to 102 m.
        TestScene.Run("swipe right");
        RunTo(90);
        Assert.Contains("HUDGrapplePoint", Screens());
        TestScene.Run("tap");
        Assert.True(TestScene.Logged("[Audio] Play Grapple_Fire"));
        // During the launch the run holds still for at least 5 frames, then the pull lifts the
        // player above 2 m.
        float launch = Player.totalDistance;
        TestScene.Run("frames 5");
        Assert.Equal(launch, Player.totalDistance);
        RunUntil(() => Player.transform.position.y > 2.0f);
        RunUntil(() => !Player.IsUsingPowerUp(PowerUpType.GrappleBeam));
        // By the time the grapple ends, the player is past the prompt's end at 102 m and the
        // prompt is gone.
        Assert.True(Player.totalDistance > 102.0f);
        Assert.DoesNotContain("HUDGrapplePoint", Screens());

        // After a restart no tap is given: passing 103 m must close the prompt, with the only fire
        // sound in the log still the one from the first run.
        TestScene.Run("call GameEndlessRunner OnPause", "call PauseMenu RestartButtonPressed", "tap", "swipe right");
        RunTo(90);
        Assert.Contains("HUDGrapplePoint", Screens());
        RunTo(103);
        TestScene.Run("frames 10");
        Assert.DoesNotContain("HUDGrapplePoint", Screens());
        Assert.Equal(1, Count("Grapple_Fire"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AreaTransitionsPlayTheCutsceneToTheNamedDifficultyAndTheRooftopsSwitchToGotham()
    {
        Launch();
        // The debug skip starts a cutscene that hides the HUD until the track is reinitialised
        // with the Gotham intro.
        TestScene.Run("call DebugMenu SkipToArea_Gotham");
        Assert.DoesNotContain("HUD", Screens());
        RunUntil(() => TestScene.Logged("re-init track Gotham_Intro"));
        Assert.Equal(TrackChunkDifficulty.Gotham_Intro, Runner.track.currentDifficulty.type);
        TestScene.Run("frames 10");
        Assert.StartsWith("Screens: HUD", Screens());

        // The skybox child named Gotham is kept so its state can be read across the rooftops
        // change.
        GameObject gotham = Program.Find("Systems/EnvironmentDatabase/Skyboxes").transform.Find("Gotham").gameObject;
        TestScene.Run("call DebugMenu SkipToArea_Rooftops");
        RunUntil(() => TestScene.Logged("re-init track RoofTops_Intro"));
        // The Gotham skybox is off during the rooftops intro.
        Assert.False(gotham.activeSelf);
        // The track's own end: its second kit starts the transition.
        RunUntil(() => TestScene.Logged("re-init track RoofTops_1"));
        TestScene.Run("frames 2");
        // Once the rooftops track itself starts, the Gotham skybox is back on and the speed is 12.
        Assert.True(gotham.activeSelf);
        Assert.Equal(12.0f, Player.speed);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PauseFromTheButtonOrTheAppShowsTheGoalsAndResumesRestartsOrGoesHome()
    {
        Launch();
        // The pause menu lists the current goals.
        TestScene.Run("frames 10", "call GameEndlessRunner OnPause");
        Assert.Contains("PauseMenu", Screens());
        Assert.Contains("PauseMenu/Goals/GoalRow(Clone)/Description: Jump over 10 obstacles.", TestScene.Show());
        float paused = Player.totalDistance;
        // While paused, 30 frames and a tap leave both the distance and the projectiles unchanged.
        TestScene.Run("tap", "frames 30");
        Assert.Equal(paused, Player.totalDistance);
        Assert.Equal(3, Player.currentProjectiles[0]);
        TestScene.Run("call PauseMenu ResumeButtonPressed", "frames 10");
        Assert.True(Player.totalDistance > paused);

        // A pause coming from the app opens the same menu.
        TestScene.Run("pause");
        Assert.Contains("PauseMenu", Screens());
        TestScene.Run("call PauseMenu RestartButtonPressed");
        // Restart sets the distance back near 0 at once, and the run moves again within 10 frames.
        Assert.True(Player.totalDistance < 1.0f);
        TestScene.Run("frames 10");
        Assert.True(Player.totalDistance > 0.0f);

        // Home returns to the title and switches the runner object off.
        TestScene.Run("pause", "call PauseMenu HomeButtonPressed", "frames 20");
        Assert.StartsWith("Screens: TitleScreen", Screens());
        Assert.False(Runner.gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FirstDeathOpensDJModeAWinRevivesWithTheFlashAndTheNextDeathEndsTheRound()
    {
        Launch();
        Die();
        Assert.True(TestScene.Logged("begin player death sequence"));
        Assert.Contains("DJMode", Screens());
        // Playing every note wins, with 6 passes logged; the runner comes back, the player alive
        // and invincible.
        PlayDJ(AllNotes);
        Assert.Equal(6, Count("DJ_Pass"));
        RunUntil(() => Runner.gameObject.activeSelf);
        Assert.True(Player.alive);
        Assert.True(Player.IsUsingPowerUp(PowerUpType.Invincibility));
        Assert.StartsWith("Screens: HUD", Screens());

        // The second death skips the mini-game and goes straight to the end of round; its intro
        // was played only once.
        Die();
        Assert.Contains("EOR", Screens());
        Assert.Equal(1, Count("DJMode_Intro"));
        // Restarting from the end of round goes to costume select.
        TestScene.Run("call EOR OnRestartGame", "frames 20");
        Assert.Contains("CostumeSelect", Screens());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EndOfRoundShowsGoalsSkipsForCoinsShowsRewardsAndLeaves()
    {
        Launch();
        Die();
        // Playing no notes loses the mini-game, so the end of round follows.
        PlayDJ();
        RunUntil(() => Screens().Contains("EOR"));
        TestScene.Run("frames 2");
        string show = TestScene.Show();
        // A death at 30 m with 5 studs gives these figures, and 30 m becomes the high score.
        Assert.Contains("EOR/Distance: 30m", show);
        Assert.Contains("EOR/Coins: 5", show);
        Assert.Contains("EOR/Highscore: 30m", show);
        Assert.Contains("EORGoalRow(Clone)/Progress: 0/500", show);
        Assert.Contains("EORGoalRow(Clone)/SkipCost: 75", show);

        // Skipping a goal with too few coins opens the need-coins popup.
        TestScene.Run("call EORGoalRow#3 OnSkipButtonPressed", "frames 1");
        Assert.Contains("PopupNeedCoins", Screens());
        TestScene.Run("call PopupNeedCoins Hide", "frames 10", "key I", "call EORGoalRow#3 OnSkipButtonPressed");
        Assert.True(TestScene.Logged("[GoalDatabase] complete: AvoidObstacleJump False"));
        // The expected 930 is 1005 before the skip less its 75 cost.
        Assert.Equal(1005 - 75, Coins());

        TestScene.Run("call EOR OnMiniGoalsTapToContinue");
        // Moving on shows the goal's reward part; tapping past it plays the post-prize sound.
        Assert.Contains("EOR/RewardName: Jester Racer Hood", TestScene.Show());
        TestScene.Run("call EOR OnItemRewardTapToContinue");
        Assert.True(TestScene.Logged("[Audio] Play UI_EOR_PostPrizePlatform"));

        // The store opened from the end of round returns to it.
        TestScene.Run("call EOR LaunchStore", "frames 10");
        Assert.Contains("StoreScreen", Screens());
        TestScene.Run("call StoreScreen OnBackButtonPressed", "frames 10");
        Assert.Contains("EOR", Screens());
        // Escape goes home only while the platform reads as Android, so the platform is switched
        // back right after it.
        TestScene.Run("platform Android", "key Escape", "platform LinuxPlayer", "frames 10");
        Assert.StartsWith("Screens: TitleScreen", Screens());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ReachingAGoalsCountInARunCompletesItPaysAndShowsIt()
    {
        TestScene.Start();
        // The jump goal's saved count starts at 9, so one more cleared jump reaches its 10 and
        // completes it during the run.
        PlayerPrefs.SetInt("goal_goal_03_int_value", 9);
        TestScene.Run("key T", "call TitleScreen LaunchGame", "tap");
        RunTo(25);
        TestScene.Run("swipe up");
        RunTo(32);
        Assert.True(TestScene.Logged("[GoalDatabase] complete: AvoidObstacleJump True"));
        Assert.Contains("GoalComplete", Screens());
        // Completing it unlocks its reward part, the jester racer hood.
        Assert.True(PlayerSaveData.IsVehiclePartUnlocked(VehiclePartDatabase.FindPart("hood_jesterracer")));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheRoundsDistanceCountsTowardsTotalDistanceGoalsAtItsEnd()
    {
        Launch();
        CompleteGoals(14, 3);
        TestScene.Run("call GameEndlessRunner OnPause", "call PauseMenu RestartButtonPressed", "tap");
        // With 9980 m saved, the 30 m of this round gives the expected 10010 when the round ends.
        PlayerPrefs.SetInt("goal_goal_15_int_value", 9980);
        Die();
        PlayDJ();
        RunUntil(() => Screens().Contains("EOR"));
        Assert.Equal(10010, PlayerPrefs.GetInt("goal_goal_15_int_value"));
        Assert.True(TestScene.Logged("[GoalDatabase] complete: DistanceTotal True"));

        // The character reward after the skipped goal's part takes the part's place.
        TestScene.Run("key I", "call EORGoalRow OnSkipButtonPressed", "call EOR OnMiniGoalsTapToContinue", "call EOR OnItemRewardTapToContinue");
        Assert.Contains("EOR/RewardName: Disco Suit", TestScene.Show());
        Assert.Equal(0, UnityEngine.Object.FindObjectOfType<EORBackground>().rewardHolderHood.transform.childCount);
    }

    // ------------------------------------------------------------------ rules

    [Fact]
    public void LanesStopAtTheEdgesAndObstaclesAreAvoidedOnlyByTheirMove()
    {
        Launch();
        PlayerMovement movement = Player.movement;
        // From the centre, the first move left reaches Left and the second bumps, logging one
        // bump.
        movement.ChangeLanes(true, true);
        movement.ChangeLanes(true, true);
        Assert.Equal(TrackLane.Left, Player.lane);
        Assert.Equal(1, Count("Player_Bump"));
        // Three moves right reach Right without a second bump being logged.
        for (int i = 0; i < 3; i++)
            movement.ChangeLanes(false, false);
        Assert.Equal(TrackLane.Right, Player.lane);
        Assert.Equal(1, Count("Player_Bump"));

        // The current kit's first platform is its jump and the next kit's first is its slide.
        OnTrackPlatform jump = Player.currentKit.chunk.trackObjects.OfType<OnTrackPlatform>().First();
        OnTrackPlatform slide = Player.currentKit.nextKit.chunk.trackObjects.OfType<OnTrackPlatform>().First();
        Assert.Equal(OnTrackPlatform.InteractionTypes.CanSlide, slide.interactionType);
        // While jumping the jump platform is cleared, counted once towards the jump goal, but the
        // slide platform kills.
        movement.StartJump(true);
        Player.OnCollisionWithOnTrackObject(jump, false);
        Player.OnCollisionWithOnTrackObject(slide, false);
        Assert.False(Player.alive);
        Assert.Equal(1, PlayerPrefs.GetInt("goal_goal_03_int_value"));

        // A new launch checks the reverse: sliding clears the slide platform and the jump platform
        // still kills.
        Launch();
        Player.movement.StartSlide();
        Player.OnCollisionWithOnTrackObject(Player.currentKit.nextKit.chunk.trackObjects.OfType<OnTrackPlatform>().First(), false);
        Assert.True(Player.alive);
        Player.OnCollisionWithOnTrackObject(Player.currentKit.chunk.trackObjects.OfType<OnTrackPlatform>().First(), false);
        Assert.False(Player.alive);
    }

    [Fact]
    public void PowerUpsStartOnlyIfEveryActiveOneAllowsAndTheirFlagsGateTheMoves()
    {
        Launch();
        // An active shield refuses invincibility, and a vehicle cannot be started twice.
        Assert.True(Player.StartPowerUp(PowerUpType.Shield));
        Assert.False(Player.StartPowerUp(PowerUpType.Invincibility));
        Assert.True(Player.ActivateVehicle(true));
        Assert.False(Player.ActivateVehicle(true));
        // The vehicle blocks the jump but still allows lane changes.
        Player.movement.StartJump(true);
        Assert.False(Player.movement.isJumping);
        Player.movement.ChangeLanes(true, true);
        Assert.Equal(TrackLane.Left, Player.lane);

        // With everything stopped and vehicle activation off, the vehicle cannot start.
        Player.StopAllPowerUps();
        Player.DisableVehicleActivation();
        Assert.False(Player.ActivateVehicle(true));
        // The tutorial power-up blocks both sliding and changing lanes.
        Assert.True(Player.StartPowerUp(PowerUpType.Tutorial));
        Player.movement.StartSlide();
        Player.movement.ChangeLanes(false, true);
        Assert.False(Player.movement.isSliding);
        Assert.Equal(TrackLane.Left, Player.lane);
    }

    [Fact]
    public void SpeedIsTheDifficultysTimesThePowerUpsAndDistanceGrowsWithTrackTime()
    {
        Launch();
        TestScene.Run("frames 1");
        // The first difficulty runs at 10; 30 frames add 10 m, so each frame advances 1/30 s of
        // track time.
        Assert.Equal(10.0f, Player.speed);
        float start = Player.totalDistance;
        TestScene.Run("frames 30");
        Assert.Equal(10.0f, Player.totalDistance - start, 2);

        // The expected 33 is a difficulty speed of 12, the base 10 plus the added loop speed of 2,
        // times the vehicle factor of 2.75.
        Runner.track.additionalLoopSpeed = 2.0f;
        Player.ActivateVehicle(true);
        TestScene.Run("frames 40");
        Assert.Equal(12.0f * 2.75f, Player.speed, 3);

        // With the runner's objects paused, track time stops, so the distance does not change.
        Runner.PauseObjects(true);
        start = Player.totalDistance;
        TestScene.Run("frames 10");
        Assert.Equal(0.0f, Track.deltaTime);
        Assert.Equal(start, Player.totalDistance);
    }

    [Fact]
    public void TheLastDifficultysEndLoopsBackAtTheSpeedItHadReached()
    {
        Launch();
        // A long invincibility keeps the player alive through the whole transition.
        Player.GetComponent<PowerUpInvincibilityFlash>().totalDuration = 1000.0f;
        Player.StartPowerUp(PowerUpType.Invincibility);
        Runner.OnAreaTransitionTriggered(TrackChunkDifficulty.Round2_Batcave_Intro);
        RunUntil(() => TestScene.Logged("re-init track Round2_Batcave_Intro"));
        // The last difficulty runs at 14, and when it ends the run loops back to the Gotham intro
        // still at 14.
        Assert.Equal(14.0f, Runner.track.CurrentDifficultySpeed());
        RunUntil(() => TestScene.Logged("re-init track Gotham_Intro"));
        Assert.Equal(TrackChunkDifficulty.Gotham_Intro, Runner.track.currentDifficulty.type);
        Assert.Equal(14.0f, Runner.track.CurrentDifficultySpeed());
    }

    [Fact]
    public void DJModeCountsATapJustAfterTheBeatAWrongKeyAndEachMissedBeatAndLosesAtFiveMisses()
    {
        Launch();
        Die();
        // Beat 0 is due at frame 60: a tap over a quarter beat late still hits it, and is no miss.
        TestScene.Run("call DJMode DismissTutorial", "frames 62", "key RightArrow");
        Assert.Equal(0, Count("DJ_Fail"));
        // Nine frames later a wrong key is pressed; the loss follows with one pass and five fails
        // logged.
        TestScene.Run("frames 9", "key LeftArrow");
        RunUntil(() => TestScene.Logged("DJ_Boo"));
        Assert.Equal(1, Count("DJ_Pass"));
        Assert.Equal(5, Count("DJ_Fail"));
        RunUntil(() => Screens().Contains("EOR"));
        // The round's track went with it.
        Assert.Null(UnityUtil.FindChild(UnityEngine.Object.FindObjectsOfType<DJMode>(true)[0].transform, "DJEasy(Clone)"));
    }

    [Fact]
    public void PassedKitsGoBackToThePoolWithThePooledObjectsOnThem()
    {
        Launch();
        TrackKit first = Player.currentKit;
        GameObject prefab = Runner.track.trackPieces[1].prefab;
        // An object taken from the pool comes out inactive; it is put on the first kit and added
        // to its chunk so it is recycled with that kit.
        TrackObject pooled = TrackObjectPool.Get(prefab.GetComponentInChildren<OnTrackPickup>(true).gameObject);
        Assert.False(pooled.gameObject.activeSelf);
        pooled.transform.SetParent(first.transform, false);
        first.chunk.trackObjects.Add(pooled);

        // The left lane is taken before running to 41 m, past the first kit.
        TestScene.Run("swipe left");
        RunTo(41);
        // The passed kit went back to the pool and, being the next one due, came out again ahead.
        Assert.Same(first, Runner.track.trackPieces.Last().kit);
        // The track keeps 4 pieces, the pooled object has left the kit's list, and asking the pool
        // again must return that same object.
        Assert.Equal(4, Runner.track.trackPieces.Count);
        Assert.DoesNotContain(pooled, first.chunk.trackObjects);
        Assert.Same(pooled, TrackObjectPool.Get(pooled.pooledFrom));
    }
}
