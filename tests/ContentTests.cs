/*
 * Drives save data and content through the scripted scene: coin keys, the store, costume purchase,
 * goals and the debug keys, with results read back from PlayerSaveData, PlayerPrefs and the
 * printed scene. The later tests call PlayerSaveData and GoalDatabase directly to pin down
 * defaults, caps, rewards and how pickups are counted. Two tests point the scene at a prefs file
 * and start it again, so state is read back from that file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// Save data and content: the jobs through the scene the start builds, then the rules they rest on.
public class ContentTests
{
    static GoalDatabase.GoalData Goal(string guid)
    {
        return Object.FindObjectOfType<GoalDatabase>().goalData[guid];
    }

    static VehiclePart Part(string uuid)
    {
        return VehiclePartDatabase.FindPart(uuid);
    }

    [Fact]
    public void CoinKeyShowsOnCoinDisplay()
    {
        TestScene.Start();
        TestScene.Run("key I", "frames 1");
        Assert.Contains("UI/CoinDisplay/Coins: 1000", TestScene.Show());
    }

    [Fact]
    public void CharacterBoughtInCostumeSelectStaysBoughtAfterARestart()
    {
        // Uses a fixed path and deletes it first, so a file left from an earlier run cannot seed
        // the save.
        string prefs = Path.Combine(Path.GetTempPath(), "content-tests-prefs.txt");
        File.Delete(prefs);
        try
        {
            TestScene.Start();
            Scene.PrefsFile = prefs;
            Scene.Start();
            // Three coin keys, then in costume select a swipe to the next character and a
            // purchase.
            TestScene.Run("key I", "key I", "key I", "call TitleScreen LaunchCostumeSelect", "frames 10", "swipe right", "frames 30", "call CostumeSelect PurchaseCostume");
            int coins = Coins();

            // Starts the scene again from the same file; an unchanged coin balance shows the
            // purchase was saved.
            Scene.Start();
            Assert.Equal(coins, Coins());
            TestScene.Run("call TitleScreen LaunchCostumeSelect", "frames 10");
            Assert.True(PlayerSaveData.IsCharacterUnlocked(CharacterDatabase.GetCharacterData("hero_arctic")));
            Assert.Contains("CostumeSelect(Clone)/Name: Arctic Suit", TestScene.Show());
            // A bought character shows no buy node.
            Assert.DoesNotContain("BuyNode", TestScene.Show());
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    [Fact]
    public void StoreUpgradeSpendsItsCostAndRaisesTheLevel()
    {
        TestScene.Start();
        TestScene.Run("key I", "call TitleScreen LaunchStore", "frames 10", "call CharacterUpgrade UpgradeButtonPressed");
        Assert.Equal(1, PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Batarangs));
        // The next level's cost is 500.
        Assert.Contains("purchaseCost: 500", TestScene.Show());
        Assert.Contains("4 Batarangs.", TestScene.Show());
        // 250 spent; the first purchase goal pays 200.
        Assert.Equal(1000 - 250 + 200, Coins());
    }

    [Fact]
    public void PurchaseBeyondTheCoinsShowsNeedCoinsAndSpendsNothing()
    {
        TestScene.Start();
        TestScene.Run("call TitleScreen LaunchStore", "frames 10", "call CharacterUpgrade UpgradeButtonPressed");
        // The need-coins popup is the first line of the printed scene.
        Assert.Contains("PopupNeedCoins", TestScene.Show().Split('\n')[0]);
        // Without a coin key the balance is 0, so nothing can be bought, and nothing is counted.
        Assert.Equal(0, Coins());
        Assert.Equal(0, PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Batarangs));
        Assert.Equal(0, PlayerSaveData.TotalPurchases());
    }

    [Fact]
    public void PurchaseGoalCompletesAndPaysItsReward()
    {
        TestScene.Start();
        // The second upgrade button; the arithmetic below shows it costs 200.
        TestScene.Run("key I", "call TitleScreen LaunchStore", "frames 10", "call CharacterUpgrade#2 UpgradeButtonPressed", "frames 1");
        Assert.Contains("GoalComplete/GoalRow(Clone)/Description: Make 1 purchases from the store.", TestScene.Show());
        Assert.True(Goal("goal_02").completed);
        Assert.Equal(1000 - 200 + 200, Coins());
    }

    [Fact]
    public void GameDataKeysDoWhatTheySay()
    {
        TestScene.Start();
        // The tutorial, parts, coins and all-goals keys, in that order.
        TestScene.Run("key T", "key Y", "key I", "key Alpha9");
        Assert.True(PlayerSaveData.HasTutorialBeenDisplayed());
        Assert.True(PlayerSaveData.IsVehiclePartUnlocked(Part("chassis_catwomanbike")));
        Assert.False(PlayerSaveData.IsVehiclePartUnlocked(Part("hood_catwomanbike")));
        Assert.Equal(1000, Coins());
        Assert.All(Object.FindObjectOfType<GoalDatabase>().goalDataOrdered, g => Assert.Equal(1, PlayerPrefs.GetInt("goal_" + g.guid + "_completed")));

        TestScene.Run("key U");
        Assert.All(CharacterDatabase.GetCharacterData(), c => Assert.True(PlayerSaveData.IsCharacterUnlocked(c)));
        Assert.All(VehiclePartDatabase.PartList(), p => Assert.True(PlayerSaveData.IsVehiclePartUnlocked(p)));

        // The reset key does nothing outside a debug build, so the coins stay at 1000.
        TestScene.Run("key R");
        Assert.Equal(1000, Coins());
        Debug.isDebugBuild = true;
        TestScene.Run("key R");
        // The flag is static and shared by later tests, so it is switched back off at once.
        Debug.isDebugBuild = false;
        Assert.Equal(0, Coins());
        Assert.False(PlayerSaveData.HasTutorialBeenDisplayed());
        Assert.False(PlayerSaveData.IsVehiclePartUnlocked(Part("chassis_catwomanbike")));
    }

    // ------------------------------------------------------------------ rules

    [Fact]
    public void DefaultSaveIsSetOnceAndResetReturnsToIt()
    {
        TestScene.Start();
        CharacterData first = CharacterDatabase.GetCharacterData()[0];
        Assert.Equal(first.identifier, PlayerSaveData.CurrentCharacter());
        // A fresh save unlocks only the first character, and for every part type it equips and
        // unlocks the part with setIndex 0.
        Assert.Single(CharacterDatabase.GetCharacterData(), c => PlayerSaveData.IsCharacterUnlocked(c));
        foreach (VehiclePart.Type type in System.Enum.GetValues(typeof(VehiclePart.Type)))
        {
            VehiclePart equipped = PlayerSaveData.GetEquippedVehiclePart(type);
            Assert.Same(VehiclePartDatabase.PartList(type).First(p => p.setIndex == 0), equipped);
            Assert.True(PlayerSaveData.IsVehiclePartUnlocked(equipped));
        }

        PlayerSaveData.SetCurrentCharacter("hero_arctic");
        PlayerSaveData.SetEquippedVehiclePart(Part("chassis_jesterracer"));
        // Running the default setup again keeps the choices already made.
        PlayerSaveData.InitialiseDefaultSaveData();
        Assert.Equal("hero_arctic", PlayerSaveData.CurrentCharacter());
        Assert.Same(Part("chassis_jesterracer"), PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Chassis));

        // A reset returns to the first character and the nightcruiser chassis.
        PlayerSaveData.ResetSaveData();
        Assert.Equal(first.identifier, PlayerSaveData.CurrentCharacter());
        Assert.Same(Part("chassis_nightcruiser"), PlayerSaveData.GetEquippedVehiclePart(VehiclePart.Type.Chassis));
    }

    [Fact]
    public void CharacterUpgradeLevelIsCapped()
    {
        TestScene.Start();
        // Seven increments stop at level 5.
        for (int i = 0; i < 7; i++)
            PlayerSaveData.IncrementCharacterUpgradeLevel(CharacterUpgradeType.Shield);
        Assert.Equal(5, PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Shield));
        Assert.True(PlayerSaveData.IsCharacterUpgradeLevelMax(CharacterUpgradeType.Shield));
    }

    [Fact]
    public void BiographiesAreParsedOnceTheDownloadIsDone()
    {
        TestScene.Start();
        CharacterBiographyData bio = CharacterDatabase.GetBiographyData("hero_arctic");
        Assert.Equal("Warmth Rating", bio.ratingDesc);
        Assert.Equal("10/10", bio.ratingValue);
        // Parsing again keeps the same biography object instead of replacing it.
        CharacterDatabase.ParseURLDatabaseContents();
        Assert.Same(bio, CharacterDatabase.GetBiographyData("hero_arctic"));
    }

    [Fact]
    public void GoalRewardsPayCoinsPartOrCharacter()
    {
        TestScene.Start();
        // Coins start at 0, so goal 1 pays 250.
        GoalDatabase.CompleteGoal(Goal("goal_01"), false);
        Assert.Equal(250, Coins());

        GoalDatabase.CompleteGoal(Goal("goal_03"), false);
        Assert.True(PlayerSaveData.IsVehiclePartUnlocked(Part("hood_jesterracer")));
        // Unlocking the part also flags a builder push notification for it.
        Assert.True(PlayerSaveData.ShowPushNotification_Builder_Part(Part("hood_jesterracer")));

        GoalDatabase.CompleteGoal(Goal("goal_15"), false);
        Assert.True(PlayerSaveData.IsCharacterUnlocked(CharacterDatabase.GetCharacterData("hero_disco")));
        // A character reward adds no coins.
        Assert.Equal(250, Coins());
    }

    [Fact]
    public void PickupAndFastBossGoalsCountOnlyWhatTheyAskFor()
    {
        // Goals 8 (any power-up), 11 (studs in a single run) and 18 (Joker within 60 s) are current.
        TestScene.Start();
        CompleteGoals(17, 8, 11);
        // Starts the round that the single-run goals count within.
        GoalDatabase.BeginRound();

        // A stud pickup with 250 in the second slot completes goal 11 but does not count toward
        // goal 8.
        GoalDatabase.PickupCollected(OnTrackPickup.PickupType.Stud, 1, new[] { 0, 250, 0, 0 });
        Assert.Equal(0, PlayerPrefs.GetInt("goal_goal_08_int_value"));
        Assert.True(Goal("goal_11").completed);
        GoalDatabase.PickupCollected(OnTrackPickup.PickupType.Shield, 1, new int[4]);
        Assert.Equal(1, PlayerPrefs.GetInt("goal_goal_08_int_value"));
        Assert.Equal("Collect 5 PowerUp pickups.", GoalDatabase.BuildGoalDescription(Goal("goal_08")));

        // At 70 seconds the fast-Joker goal stays open; at 25 it completes.
        GoalDatabase.BossDefeated(BossDatabase.Type.Joker, 70.0f, 0);
        Assert.False(Goal("goal_18").completed);
        GoalDatabase.BossDefeated(BossDatabase.Type.Joker, 25.0f, 0);
        Assert.True(Goal("goal_18").completed);

        // A single-run any-power-up goal of 2 counts the run's power-ups, not studs.
        var any = new GoalDatabase.GoalData { guid = "any", type = GoalDatabase.Type.CollectPickupSingleRun, collectAnyPowerup = true, intValue = 2 };
        GoalDatabase.CurrentGoals().Add(any);
        // Judging by these two calls, the 9 in the stud slot is ignored and the other slots add up
        // to 1 and then 2, which meets the goal of 2.
        GoalDatabase.PickupCollected(OnTrackPickup.PickupType.Shield, 1, new[] { 0, 9, 0, 1 });
        Assert.False(any.completed);
        GoalDatabase.PickupCollected(OnTrackPickup.PickupType.Vehicle, 1, new[] { 0, 9, 1, 1 });
        Assert.True(any.completed);
    }
}
