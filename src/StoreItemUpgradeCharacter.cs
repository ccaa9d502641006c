/*
 * Store entry for one character upgrade. Initialise chooses the type's cost list from GameData,
 * sets the translated name and draws the saved level without a transition. UpgradeButtonPressed
 * charges coins for the current level, increments the saved level and redraws with a transition,
 * or shows the need-coins popup. The entry counts as full once the saved level reaches the number
 * of indicators in upgradeLevels, so that list's length sets the cap here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class StoreItemUpgradeCharacter : MonoBehaviour {

	private CharacterUpgradeType upgradeType;

    public Animator animator;
    public Text itemName;
    public GameObject batarangIcon;
	public GameObject shieldIcon;
	public GameObject magnetIcon;
    public GameObject purchase;
    public GameObject maxLevel;
    public Text purchaseCost;
    public Text boostDescriptionA;
    public Text boostDescriptionB;
    public List<GameObject> upgradeLevels;
    private List<int> upgradeCosts;
    public GameObject pushNotification;

    public void Initialise(CharacterUpgradeType type) {
        upgradeType = type;
        // Batarangs and Magnet have their own lists; any other type falls through to the shield
        // list.
        upgradeCosts = type == CharacterUpgradeType.Batarangs
			? GameData.instance.batarangUpgradeCosts
			: type == CharacterUpgradeType.Magnet ? GameData.instance.magnetUpgradeCosts : GameData.instance.shieldUpgradeCosts;

        boostDescriptionB.gameObject.SetActive(false);

        // The enum name, uppercased, is the translation key.
        itemName.text = LocManager.Translate(type.ToString().ToUpper(), LocManager.Category.Game);

        UpdateDisplay(PlayerSaveData.CharacterUpgradeLevel(upgradeType), true);
    }

    public void UpgradeButtonPressed() {
		if (IsFullyUpgraded()) {
			return;
		}

        // The price is indexed by the current level, so level 0 pays upgradeCosts[0].
        int cost = CalcUpgradeCost(PlayerSaveData.CharacterUpgradeLevel(upgradeType));
        if (PlayerSaveData.Purchase(PlayerSaveData.CurrencyType.Coins, cost)) {
            // The value returned by the increment is passed as the level to display.
            UpdateDisplay(PlayerSaveData.IncrementCharacterUpgradeLevel(upgradeType), false);

            PlayerSaveData.PurchaseUpgrade();
			AudioController.Play("UI_Purchase");

			if (PlayerSaveData.IsCharacterUpgradeLevelMax(upgradeType)) {
				GoalDatabase.UpgradeMax(upgradeType);
			}
        }
        else {
            LegoBatmanUI.ShowPopupNeedCoins();
            AudioController.Play("UI_Fail");
        }
    }

    private void UpdateDisplay(int level, bool initialDisplay) {
		switch (upgradeType) {
			case CharacterUpgradeType.Batarangs:
				boostDescriptionA.text = LocManager.BuildString("{number} Batarangs.", GameData.CalculatePlayerProjectileCount());
				batarangIcon.SetActive(true);
				break;
			case CharacterUpgradeType.Magnet:
				boostDescriptionA.text = LocManager.BuildString("Duration: {number} seconds.", GameData.CalculatePlayerMagnetDuration());
				magnetIcon.SetActive(true);
				break;
			case CharacterUpgradeType.Shield:
				boostDescriptionA.text = LocManager.BuildString("Duration: {number} seconds.", GameData.CalculatePlayerShieldDuration());
				shieldIcon.SetActive(true);
				break;
		}

		// At the final level, this shows the clamped last entry.
		purchaseCost.text = CalcUpgradeCost(level).ToString();

        bool fullyUpgraded = IsFullyUpgraded();

        if (initialDisplay) {
			// Play jumps to the idle state at time 0, so the first display has no transition;
			// purchases fire triggers instead.
			animator.Play(!fullyUpgraded ? "Upgrade_Idle" : "Max_Idle", 0, 0.0f);
        }
        else {
			animator.SetTrigger(!fullyUpgraded ? "Upgrade" : "UpgradeMax");
        }

        // Star indicators are filled up to the given level.
        UIUtil.InitialiseStarRating(upgradeLevels, level, false);
    }

    private int CalcUpgradeCost(int level) {
        if (upgradeCosts != null && upgradeCosts.Count > 0) {
            // Example: with three costs, level 5 clamps to index 2 and a negative level to index
            // 0; a null or empty list returns 100.
            int index = Mathf.Clamp(level, 0, upgradeCosts.Count - 1);
            return upgradeCosts[index];
        }
        return 100;
    }

	private bool IsFullyUpgraded() {
		// Example: with five indicators, level 5 counts as fully upgraded and further presses
		// return early.
		return PlayerSaveData.CharacterUpgradeLevel(upgradeType) >= upgradeLevels.Count;
	}
}
