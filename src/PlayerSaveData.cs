/*
 * A static store of progress and settings kept in Unity's PlayerPrefs. Each value lives under a
 * string key made from a fixed prefix plus an enum name, identifier, uuid or guid. Flags are
 * stored as the ints 1 and 0, and reads fall back to 0 or an empty string when a key is missing.
 * InitialiseDefaultSaveData writes the starting character and parts once and marks the save as
 * initialised. ResetSaveData wipes everything and writes those defaults again. Counters and
 * balances are read-modify-write pairs on the same key.
 */
using UnityEngine;

public static class PlayerSaveData
{
    public enum CurrencyType
    {
        /// <summary>
        /// The enum name is part of the key, so coins are stored under "currency_Coins".
        /// </summary>
        Coins
    }

    /// <summary>
    /// This cap applies only to character upgrades; vehicle part upgrade levels have no cap here.
    /// </summary>
    private const int MaxCharacterUpgradeLevel = 5;

    /// <summary>
    /// The marker is written only after all defaults are written, so HasKey sees it only once a
    /// full initialisation has run.
    /// </summary>
    private const string SaveInitialisedKey = "save_initialised";

    // ---------------- //
    // Save lifetime    //
    // ---------------- //

    // A new save gets the first character and every part of set 0; an existing save is left alone.
    public static void InitialiseDefaultSaveData()
    {
        if (PlayerPrefs.HasKey(SaveInitialisedKey))
            return;

        // The first entry in the character database is unlocked and made the current character.
        CharacterData character = CharacterDatabase.GetCharacterData()[0];
        UnlockCharacter(character);
        SetCurrentCharacter(character.identifier);

        // Every part with setIndex 0 is unlocked and equipped. The equip key is per part type, so
        // if two set-0 parts share a type, the later one in the list stays equipped.
        foreach (VehiclePart part in VehiclePartDatabase.PartList())
        {
            if (part.setIndex != 0)
                continue;

            // notify is false so the starting parts are not flagged as new.
            UnlockVehiclePart(part, false);
            SetEquippedVehiclePart(part);
        }

        PlayerPrefs.SetInt(SaveInitialisedKey, 1);
    }

    public static void ResetSaveData()
    {
        // DeleteAll also clears the audio, video and tutorial settings. Because the marker is gone
        // too, the defaults are written again.
        PlayerPrefs.DeleteAll();
        InitialiseDefaultSaveData();
    }

    // ---------------- //
    // Currency         //
    // ---------------- //

    public static int GetCurrency(CurrencyType type)
    {
        return PlayerPrefs.GetInt("currency_" + type, 0);
    }

    public static void AddCurrency(CurrencyType type, int amount)
    {
        // There is no clamp. A negative amount subtracts, which is how Purchase spends.
        PlayerPrefs.SetInt("currency_" + type, GetCurrency(type) + amount);
    }

    // Spends nothing and returns false when the balance is short of the cost.
    public static bool Purchase(CurrencyType type, int cost)
    {
        // For example, a balance of 100 and a cost of 150 returns false and leaves 100. A cost of
        // 100 succeeds and leaves 0.
        if (GetCurrency(type) < cost)
            return false;

        AddCurrency(type, -cost);
        return true;
    }

    public static int TotalPurchases()
    {
        return PlayerPrefs.GetInt("total_purchases", 0);
    }

    public static int TotalUpgrades()
    {
        return PlayerPrefs.GetInt("total_upgrades", 0);
    }

    /// <summary>
    /// This only bumps the counter and informs the goals; it neither spends currency nor unlocks
    /// anything.
    /// </summary>
    public static void PurchaseCharacter()
    {
        PlayerPrefs.SetInt("total_purchases", TotalPurchases() + 1);
        GoalDatabase.Purchase();
    }

    // An upgrade counts as a purchase too.
    public static void PurchaseUpgrade()
    {
        // Both counters rise by one, and both goal calls are made, upgrade first.
        PlayerPrefs.SetInt("total_upgrades", TotalUpgrades() + 1);
        PlayerPrefs.SetInt("total_purchases", TotalPurchases() + 1);
        GoalDatabase.PurchaseUpgrade();
        GoalDatabase.Purchase();
    }

    // ---------------- //
    // Characters       //
    // ---------------- //

    public static bool IsCharacterUnlocked(CharacterData character)
    {
        // Only a stored 1 counts as unlocked.
        return PlayerPrefs.GetInt("character_" + character.identifier + "_unlocked", 0) == 1;
    }

    public static void UnlockCharacter(CharacterData character)
    {
        PlayerPrefs.SetInt("character_" + character.identifier + "_unlocked", 1);
    }

    public static string CurrentCharacter()
    {
        // Returns an empty string until a character has been set.
        return PlayerPrefs.GetString("current_character", string.Empty);
    }

    public static void SetCurrentCharacter(string identifier)
    {
        PlayerPrefs.SetString("current_character", identifier);
    }

    public static int CharacterUpgradeLevel(CharacterUpgradeType type)
    {
        // The key has no character identifier in it, so each upgrade level is shared by all
        // characters.
        return PlayerPrefs.GetInt("character_upgrade_" + type, 0);
    }

    // Returns the new level, which never passes MaxCharacterUpgradeLevel.
    public static int IncrementCharacterUpgradeLevel(CharacterUpgradeType type)
    {
        // At the cap the call still writes and returns the cap. For example, level 5 returns 5, so
        // the caller sees no change.
        int level = Mathf.Min(CharacterUpgradeLevel(type) + 1, MaxCharacterUpgradeLevel);
        PlayerPrefs.SetInt("character_upgrade_" + type, level);
        return level;
    }

    public static bool IsCharacterUpgradeLevelMax(CharacterUpgradeType type)
    {
        return CharacterUpgradeLevel(type) >= MaxCharacterUpgradeLevel;
    }

    // ---------------- //
    // Vehicle parts    //
    // ---------------- //

    public static bool IsVehiclePartUnlocked(VehiclePart part)
    {
        return PlayerPrefs.GetInt("part_" + part.uuid + "_unlocked", 0) == 1;
    }

    // With notify, a newly unlocked part is flagged as new in both the builder and the store.
    public static void UnlockVehiclePart(VehiclePart part, bool notify)
    {
        // An already unlocked part returns early, so its new-part flags are not raised again.
        if (IsVehiclePartUnlocked(part))
            return;

        PlayerPrefs.SetInt("part_" + part.uuid + "_unlocked", 1);

        if (notify)
        {
            PlayerPrefs.SetInt("part_" + part.uuid + "_notify_builder", 1);
            PlayerPrefs.SetInt("part_" + part.uuid + "_notify_store", 1);
        }
    }

    // Returns the database's own part object, or null when none of the type is equipped.
    public static VehiclePart GetEquippedVehiclePart(VehiclePart.Type type)
    {
        // With nothing stored, FindPart receives an empty string.
        return VehiclePartDatabase.FindPart(PlayerPrefs.GetString("equipped_" + type, string.Empty));
    }

    public static void SetEquippedVehiclePart(VehiclePart part)
    {
        // One part per type can be equipped; equipping another part of the same type replaces it.
        PlayerPrefs.SetString("equipped_" + part.type, part.uuid);
    }

    public static int VehiclePartUpgradeLevel(VehiclePart part)
    {
        return PlayerPrefs.GetInt("part_" + part.uuid + "_upgrade", 0);
    }

    public static int IncrementVehiclePartUpgradeLevel(VehiclePart part)
    {
        // Rises by one with no upper limit.
        int level = VehiclePartUpgradeLevel(part) + 1;
        PlayerPrefs.SetInt("part_" + part.uuid + "_upgrade", level);
        return level;
    }

    // ------------------ //
    // Push notifications //
    // ------------------ //

    public static bool ShowPushNotification_Builder_Part(VehiclePart part)
    {
        return PlayerPrefs.GetInt("part_" + part.uuid + "_notify_builder", 0) == 1;
    }

    public static bool ShowPushNotification_Store_Part(VehiclePart part)
    {
        return PlayerPrefs.GetInt("part_" + part.uuid + "_notify_store", 0) == 1;
    }

    /// <summary>
    /// True as soon as any part of the type still carries its store flag.
    /// </summary>
    public static bool ShowPushNotification_Store_Category(VehiclePart.Type type)
    {
        foreach (VehiclePart part in VehiclePartDatabase.PartList(type))
        {
            if (ShowPushNotification_Store_Part(part))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Scans every part, not one type.
    /// </summary>
    public static bool ShowPushNotification_TitleScreen_Builder()
    {
        foreach (VehiclePart part in VehiclePartDatabase.PartList())
        {
            if (ShowPushNotification_Builder_Part(part))
                return true;
        }

        return false;
    }

    public static bool ShowPushNotification_TitleScreen_Store()
    {
        foreach (VehiclePart part in VehiclePartDatabase.PartList())
        {
            if (ShowPushNotification_Store_Part(part))
                return true;
        }

        return false;
    }

    public static void RemoveVehiclePartNotification_Builder(VehiclePart part)
    {
        // Deleting the key reads back as 0, so the builder flag goes off.
        PlayerPrefs.DeleteKey("part_" + part.uuid + "_notify_builder");
    }

    public static void RemoveVehiclePartNotification_Store(VehiclePart part)
    {
        PlayerPrefs.DeleteKey("part_" + part.uuid + "_notify_store");
    }

    // ---------------- //
    // Audio            //
    // ---------------- //

    public static bool IsMusicMuted()
    {
        return PlayerPrefs.GetInt("music_muted", 0) == 1;
    }

    public static void MuteMusic(bool mute)
    {
        PlayerPrefs.SetInt("music_muted", mute ? 1 : 0);
    }

    public static bool IsSFXMuted()
    {
        return PlayerPrefs.GetInt("sfx_muted", 0) == 1;
    }

    public static void MuteSFX(bool mute)
    {
        PlayerPrefs.SetInt("sfx_muted", mute ? 1 : 0);
    }

    // ---------------- //
    // Highscore        //
    // ---------------- //

    public static int GetHighscore()
    {
        return PlayerPrefs.GetInt("highscore", 0);
    }

    // Keeps the best score.
    public static void SetHighscore(int score)
    {
        // A score equal to the current best does not rewrite it.
        if (score > GetHighscore())
            PlayerPrefs.SetInt("highscore", score);
    }

    // ---------------- //
    // Videos           //
    // ---------------- //

    public static bool CanStreamVideos()
    {
        return PlayerPrefs.GetInt("video_streaming_allowed", 0) == 1;
    }

    public static void AllowVideoStreaming(bool allow)
    {
        PlayerPrefs.SetInt("video_streaming_allowed", allow ? 1 : 0);
    }

    public static bool HasWatchedVideo(VideoData video)
    {
        return PlayerPrefs.GetInt("video_" + video.guid + "_watched", 0) == 1;
    }

    public static void VideoWatched(VideoData video)
    {
        PlayerPrefs.SetInt("video_" + video.guid + "_watched", 1);
    }

    // ---------------- //
    // Tutorials        //
    // ---------------- //

    public static bool HasTutorialBeenDisplayed()
    {
        return PlayerPrefs.GetInt("tutorial_displayed", 0) == 1;
    }

    public static void TutorialCompleted()
    {
        PlayerPrefs.SetInt("tutorial_displayed", 1);
    }

    public static bool ShowDJModeTutorial()
    {
        // This is inverted from the other checks: it returns true until DJModeTutorialComplete has
        // stored 1.
        return PlayerPrefs.GetInt("djmode_tutorial_complete", 0) == 0;
    }

    public static void DJModeTutorialComplete()
    {
        PlayerPrefs.SetInt("djmode_tutorial_complete", 1);
    }

    // ---------------- //
    // Headstart        //
    // ---------------- //

    public static void SetHeadstartActive(bool active)
    {
        // Only written here; this class has no getter for it.
        PlayerPrefs.SetInt("headstart_active", active ? 1 : 0);
    }
}
