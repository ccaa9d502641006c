/*
 * Plays whole boss fights through the scripted scene, then checks the boss and minion rules one at
 * a time. Each fight starts a run, skips to a boss with debug menu calls, and runs frames with
 * RunUntil while a steering helper dodges or throws. The helpers read the player and track from
 * Runner on every call, turn world x positions into lane indices 0 to 2, and act only by queuing
 * swipes and taps as TestScene commands. The rule tests call boss and minion methods directly to
 * check health, the shield and goal bookkeeping.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// The boss fights: one test a job through the scene the start builds, then the rules they rest on.
// The player's eyes: the bomb targets on the track, and the minions (a retreating one has turned).
public class BossTests
{
    /// <summary>
    /// Reads Runner.player on each access, so it follows whichever player the current run has built
    /// instead of holding a reference from an earlier start.
    /// </summary>
    static Player Player
    {
        get { return Runner.player; }
    }

    // A run with the tutorial seen, skipped to the boss; returns once his intro has frozen the track.
    static T Fight<T>(string boss) where T : Component
    {
        // Commands run in order: the tutorial key first, so launching the game does not stop on
        // the tutorial, then launch, a tap, and the debug skip.
        TestScene.Run("key T", "call TitleScreen LaunchGame", "tap", "call DebugMenu SkipToBoss_" + boss);
        // Waits until a boss has been spawned, so GetComponent is never called on a null boss.
        RunUntil(() => Runner.currentBoss != null);
        return Runner.currentBoss.GetComponent<T>();
    }

    /// <summary>
    /// Adds the player's movement x to the world x and divides by the lane width; with width w, a
    /// sum of 0 gives lane 1, w gives 0 and -w gives 2, and anything in between rounds to the
    /// nearest lane.
    /// </summary>
    static int LaneAt(float x)
    {
        return Mathf.RoundToInt(1.0f - (x + Player.movement.position.x) / Runner.track.laneWidth);
    }

    /// <summary>
    /// Sends at most one swipe, left for a lower lane index, so a lane two away is reached over
    /// repeated calls.
    /// </summary>
    static void MoveTo(int lane)
    {
        if (lane != (int)Player.lane)
            TestScene.Run(lane < (int)Player.lane ? "swipe left" : "swipe right");
    }

    /// <summary>
    /// Orders lanes by distance from the player's lane and takes the first free one; OrderBy is
    /// stable, so ties go to the lower lane. In lane 1 with lane 1 taken, the order is 1, 0, 2 and
    /// the result is 0. If all three are taken, First throws.
    /// </summary>
    static int FreeLane(bool[] taken)
    {
        int lane = (int)Player.lane;
        return Enumerable.Range(0, 3).OrderBy(l => Math.Abs(l - lane)).First(l => !taken[l]);
    }

    /// <summary>
    /// Only active bomb target roots count, so targets that have been hidden do not block a lane.
    /// </summary>
    static void DodgeBombs()
    {
        bool[] bombed = new bool[3];
        foreach (GameObject target in Engine.Roots.Where(o => o.name.StartsWith("JokerBombTarget") && o.activeSelf))
            bombed[LaneAt(target.transform.position.x)] = true;
        MoveTo(FreeLane(bombed));
    }

    /// <summary>
    /// Returns the first lane flagged in presentInLane, or -1 if none is flagged.
    /// </summary>
    static int Lane(BossPenguinMinion minion)
    {
        return Array.IndexOf(minion.presentInLane, true);
    }

    static bool Retreating(BossPenguinMinion minion)
    {
        // A minion counts as retreating while it is still attacking but facing +z.
        return minion.IsAttacking() && minion.transform.forward.z > 0.0f;
    }

    // Leaves a lane a minion is attacking down, and with shoot, throws at a retreating minion in
    // the lane (moving to one) or at the boss once he can be hit.
    static void FacePenguin(bool shoot)
    {
        // Minions whose art has been hidden are down and are left out of every check that follows.
        var minions = UnityEngine.Object.FindObjectsOfType<BossPenguinMinion>().Where(m => m.artContainer.activeSelf).ToList();
        bool[] attacked = new bool[3];
        // Only minions still charging forward make a lane dangerous; retreating ones are targets
        // instead.
        foreach (BossPenguinMinion minion in minions.Where(m => m.IsAttacking() && !Retreating(m)))
            attacked[Lane(minion)] = true;
        int lane = (int)Player.lane;
        // A target must be retreating, in a lane nobody is charging down, and at z below -2.
        BossPenguinMinion target = minions.FirstOrDefault(m => Retreating(m) && !attacked[Lane(m)] && m.transform.position.z < -2.0f);
        // Dodging comes before everything else. No throw is made while any projectile exists, so
        // only one batarang is in flight at a time. The player moves toward a target only when
        // already centred on a lane, not in the middle of a swipe.
        if (attacked[lane])
            MoveTo(FreeLane(attacked));
        else if (!shoot || UnityEngine.Object.FindObjectsOfType<Projectile>().Length > 0)
            return;
        else if (Runner.currentBoss.GetComponent<BossInterface>().CanBeAttacked(lane) || (target != null && Lane(target) == lane))
            TestScene.Run("tap");
        else if (target != null && Player.movement.position.x == Runner.track.LaneX(lane))
            MoveTo(Lane(target));
    }

    static float Bar()
    {
        // The fill node's x scale is the boss bar; the Joker test expects 0.66, 0.33 and 0 after
        // his three hits.
        return Runner.hud.bossProgressBarFillNode.transform.localScale.x;
    }

    [Fact]
    public void JokerFreezesTheTrackForHisIntroBombsTheLanesAndFallsToThreeBatarangsWhileTaunting()
    {
        // A save with goals 1-17 done: "defeat the Joker within 60 seconds" is current.
        string prefs = Path.GetTempFileName();
        // Writes one tab-separated key and value per line; "00" pads the number, so i = 1 gives
        // goal_goal_01_completed.
        File.WriteAllLines(prefs, Enumerable.Range(1, 17).Select(i => "goal_goal_" + i.ToString("00") + "_completed\t1"));
        TestScene.Start();
        // The scene is started again after PrefsFile is set, so the save is loaded from this file.
        Scene.PrefsFile = prefs;
        Scene.Start();
        BossJoker joker = Fight<BossJoker>("Joker");
        Assert.Contains("HUD/JokerIntro/Label: JOKER", TestScene.Show());
        Assert.Contains("HUD/BossHealth/Label: BOSS", TestScene.Show());
        // The intro holds the track at time scale 0; ten frames later it is running at 1 again.
        Assert.Equal(0.0f, Track.timeScale);
        TestScene.Run("frames 10");
        Assert.Equal(1.0f, Track.timeScale);
        Assert.DoesNotContain("JokerIntro", TestScene.Show());

        var lanes = new System.Collections.Generic.HashSet<int>();
        float[] bar = { 0.66f, 0.33f, 0.0f };
        for (int hit = 0; hit < 3; hit++)
        {
            // A tap throws as the finger lifts, a frame after it lands: wait until he has been open
            // to a hit two frames running.
            int still = 0;
            // still grows while he can be hit in the player's lane and drops to 0 otherwise, so
            // the condition needs two frames in a row. Each frame also dodges bombs and records
            // which lane he is in.
            RunUntil(() => (still = joker.CanBeAttacked((int)Player.lane) ? still + 1 : 0) > 1, () => { DodgeBombs(); lanes.Add(LaneAt(joker.transform.position.x)); });
            TestScene.Run("tap", "frames 10");
            Assert.Equal(bar[hit], Bar());
            // Each hit leaves two more balloons popped, with the mesh hidden and the effect shown:
            // 2, 4, then 6.
            Assert.Equal(2 * (hit + 1), joker.balloons.Count(b => !b.meshNode.activeSelf && b.pfxInstance.activeSelf));
        }
        Assert.True(TestScene.Log.Count(l => l.Contains("Joker_Explo")) >= 9);
        // The Joker was seen in more than one lane during the fight.
        Assert.True(lanes.Count > 1);
        Assert.Equal(3, TestScene.Log.Count(l => l.Contains("Joker_Laugh")));

        RunUntil(() => TestScene.Show().Contains("HUD/Victory/Label: VICTORY"));
        RunUntil(() => Runner.currentBoss == null);
        // Waits for the boss to be gone and for the track to reach the next round's intro chunk.
        RunUntil(() => Runner.track.currentDifficulty.type == TrackChunkDifficulty.Round2_Batcave_Intro);
        // The fight took under a minute.
        Assert.Equal(1, PlayerPrefs.GetInt("goal_goal_18_int_value"));
        Assert.True(Player.alive);
        Assert.Equal(0, Engine.ExceptionCount);
        File.Delete(prefs);
    }

    [Fact]
    public void PenguinThrowsMinionsAndCoinsAndFallsToOneBatarangOnceEveryMinionIsDown()
    {
        // Seven batarangs: one for each of the six minions and one for him.
        TestScene.Start();
        // Adds coins with four coin keys, then buys four upgrades in the store so the fight starts
        // with extra batarangs.
        TestScene.Run("key I", "key I", "key I", "key I", "call TitleScreen LaunchStore", "frames 10");
        for (int i = 0; i < 4; i++)
            TestScene.Run("call CharacterUpgrade UpgradeButtonPressed");
        TestScene.Run("call StoreScreen OnBackButtonPressed", "frames 10");
        BossPenguin penguin = Fight<BossPenguin>("Penguin");
        Assert.Contains("HUD/PenguinIntro/Label: PENGUIN", TestScene.Show());
        Assert.Equal(7, Player.currentProjectiles[0]);

        // Only dodges, with no throws, until three minions are out.
        RunUntil(() => penguin.CurrentMinionCount() == 3, () => FacePenguin(false));
        // The three minions are in three different lanes.
        Assert.Equal(new[] { 0, 1, 2 }, UnityEngine.Object.FindObjectsOfType<BossPenguinMinion>().Select(Lane).OrderBy(l => l));
        Assert.True(penguin.shield.activeSelf);
        RunUntil(() => Engine.Roots.Any(o => o.name == "PenguinCoin(Clone)"), () => FacePenguin(false));

        // From here on, FacePenguin throws as well as dodges.
        RunUntil(() => TestScene.Show().Contains("HUD/Victory/Label: VICTORY"), () => FacePenguin(true));
        // Six on-track explosions, one for each minion, and every batarang has been used.
        Assert.Equal(6, TestScene.Log.Count(l => l.Contains("OnTrack_Explo")));
        Assert.Equal(0, Player.currentProjectiles[0]);
        RunUntil(() => Runner.currentBoss == null);
        RunUntil(() => Runner.track.currentDifficulty.type == TrackChunkDifficulty.Arkham_Intro);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ABombInThePlayersLaneKillsDJModeParksTheBossAndAWinBringsAFreshOne()
    {
        TestScene.Start();
        BossJoker joker = Fight<BossJoker>("Joker");
        // No steering here, so the player stays put until a bomb kills him.
        RunUntil(() => !Player.alive);
        Assert.True(TestScene.Logged("Joker_Explo"));
        RunUntil(() => TestScene.Show().StartsWith("Screens: DJMode"));
        // In DJ mode the boss is parked far off the track rather than removed.
        Assert.Equal(Vector3.one * 100000.0f, joker.transform.position);

        PlayDJ(AllNotes);
        // The old reference compares equal to null once that boss is destroyed, so this waits for
        // a new boss to replace him.
        RunUntil(() => Runner.currentBoss != null && joker == null);
        Assert.Contains("HUD/JokerIntro/Label: JOKER", TestScene.Show());
        // The new boss starts at full health with the track frozen for his intro.
        Assert.Equal(1.0f, Runner.currentBoss.GetComponent<BossInterface>().CurrentHealthPercentage());
        Assert.Equal(0.0f, Track.timeScale);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // ------------------------------------------------------------------ rules

    [Fact]
    public void ABossRemovedByANewRunIsNotReportedDefeatedAtTheNextArea()
    {
        // "Defeat Joker" is current.
        TestScene.Start();
        // Completes goals so that defeating the Joker is the current goal.
        CompleteGoals(6);
        Fight<BossJoker>("Joker");
        // Pauses, restarts and skips to another area, so the Joker goes away without being beaten.
        TestScene.Run("frames 10", "call GameEndlessRunner OnPause", "call PauseMenu RestartButtonPressed", "tap", "call DebugMenu SkipToArea_Gotham");
        RunUntil(() => TestScene.Logged("re-init track Gotham_Intro"));
        // Leaves some frames after the track re-init for a completion to show up in the log.
        TestScene.Run("frames 30");
        Assert.False(TestScene.Logged("complete: DestroyBoss"));
    }

    [Fact]
    public void MinionsFallOnlyWhileRetreatingAndThePenguinsShieldOnlyWithTheLastOne()
    {
        TestScene.Start();
        BossPenguin penguin = Fight<BossPenguin>("Penguin");
        // Changing the prefab only affects minions spawned after this line.
        penguin.minionPrefab.GetComponent<BossPenguinMinion>().health = 2;
        BossPenguinMinion minion = null;
        RunUntil(() => (minion = UnityEngine.Object.FindObjectsOfType<BossPenguinMinion>().FirstOrDefault(m => m.IsAttacking())) != null, () => FacePenguin(false));
        // A hit while the minion charges forward does not down it.
        Assert.False(minion.OnHitByProjectile(1));
        RunUntil(() => Retreating(minion), () => FacePenguin(false));
        // Exactly one minion is attacking at this point.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BossPenguinMinion>(), m => m.IsAttacking());
        // A minion of two health falls to the second hit.
        Assert.False(minion.OnHitByProjectile(1));
        Assert.True(minion.OnHitByProjectile(1));
        // A downed minion hides its art, which is why FacePenguin filters on artContainer.
        Assert.False(minion.artContainer.activeSelf);
        // The attack it was counted in is over, so the boss sends the next one.
        RunUntil(() => UnityEngine.Object.FindObjectsOfType<BossPenguinMinion>().Any(m => m != minion && m.IsAttacking()), () => FacePenguin(false));

        // His health is counted in sevenths, six minions and himself; one minion down leaves 6/7 ≈
        // 0.8571, checked to 4 decimal places.
        Assert.Equal(1.0f - 1.0f / 7.0f, penguin.CurrentHealthPercentage(), 4);
        // One minion is already down, so these calls bring down the rest; the shield stays up, and
        // he cannot be hit, until the last one.
        for (int i = 1; i < penguin.maxMinionsToSpawn; i++)
        {
            Assert.True(penguin.shield.activeSelf);
            Assert.False(penguin.CanBeAttacked(0));
            penguin.OnMinionDestroyed(null);
        }
        Assert.False(penguin.shield.activeSelf);
        RunUntil(() => penguin.CanBeAttacked(0), () => FacePenguin(false));
        // With every minion down, only his own seventh remains.
        Assert.Equal(1.0f / 7.0f, penguin.CurrentHealthPercentage(), 4);
    }
}
