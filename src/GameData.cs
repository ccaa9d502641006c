/*
 * A scene singleton of tuning values for upgrades and the player. Its static helpers add upgrade
 * levels from PlayerSaveData to base values, and Update provides keyboard shortcuts.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The static calculators read it, so they need a live
    /// instance.
    /// </summary>
    public static GameData instance;

    [Header("Character Upgrade Costs")]
    public List<int> batarangUpgradeCosts;
    public List<int> magnetUpgradeCosts;
    public List<int> shieldUpgradeCosts;

    [Header("Vehicle Upgrade Costs")]
    public List<int> commonUpgradeCosts;
    public List<int> rareUpgradeCosts;
    public List<int> epicUpgradeCosts;

    [Header("Player")]
    public int baseProjectileCount = 3;
    public float baseMagnetDuration = 10.0f;
    public float magnetExtraDurationPerUpgrade = 1.0f;
    public float baseShieldDuration = 4.0f;
    public float shieldExtraDurationPerUpgrade = 1.0f;
    public int headstartCost = 1000;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// The key shortcuts complete tutorials and goals, unlock content and add coins in any build this
    /// runs in; the save is reset only in a development build.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R) && Debug.isDebugBuild)
        {
            PlayerSaveData.ResetSaveData();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            PlayerSaveData.TutorialCompleted();
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            UnlockEverything();
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            PlayerSaveData.UnlockVehiclePart(VehiclePartDatabase.FindPart("chassis_catwomanbike"), true);
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            PlayerSaveData.AddCurrency(PlayerSaveData.CurrencyType.Coins, 1000);
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            GoalDatabase.ForceCompleteAllGoals();
        }
    }

    /// <summary>
    /// Example: a base of 3 plus upgrade level 2 gives 5 projectiles.
    /// </summary>
    public static int CalculatePlayerProjectileCount()
    {
        return instance.baseProjectileCount + PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Batarangs);
    }

    /// <summary>
    /// Example: 10 s base plus 1 s for each of 3 upgrade levels gives 13 s. The shield duration
    /// below follows the same formula.
    /// </summary>
    public static float CalculatePlayerMagnetDuration ()
    {
        int level = PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Magnet);
        return instance.baseMagnetDuration + instance.magnetExtraDurationPerUpgrade * level;
    }

    public static float CalculatePlayerShieldDuration ()
    {
        int level = PlayerSaveData.CharacterUpgradeLevel(CharacterUpgradeType.Shield);
        return instance.baseShieldDuration + instance.shieldExtraDurationPerUpgrade * level;
    }

    /// <summary>
    /// Unlocks every character and every vehicle part, passing true for parts as the Y shortcut
    /// does.
    /// </summary>
    public static void UnlockEverything()
    {
        foreach (CharacterData character in CharacterDatabase.GetCharacterData())
        {
            PlayerSaveData.UnlockCharacter(character);
        }

        foreach (VehiclePart part in VehiclePartDatabase.PartList())
        {
            PlayerSaveData.UnlockVehiclePart(part, true);
        }
    }
}
