/*
 * Drives one row in the store's list of vehicle-part upgrades. StoreScreen creates the row and
 * calls Initialise with a part, which picks a coin cost table by the part's rarity, fills in the
 * name, icon and stat text, and draws the current level without a transition. UpgradeButtonPressed
 * charges coins through PlayerSaveData, raises the saved level and redraws with an animation
 * trigger. The row keeps no copy of the level: it reads the saved level fresh for each cost and
 * max check, so Initialise must run before any button press.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TORVONO;

public class StoreItemUpgradeVehicle : MonoBehaviour
{
    private StoreScreen storeScreen;
    private VehiclePart vehiclePart;

    public Animator animator;
    public Text itemName;
    public Image icon;
    public GameObject purchase;
    public GameObject maxLevel;
    public Text purchaseCost;
    public Text boostDescriptionA;
    public Text boostDescriptionB;
    public List<GameObject> upgradeLevels;
    /// <summary>
    /// Cost for each level, chosen in Initialise from a rarity table; it is null until then, and
    /// CalcUpgradeCost falls back to a fixed price in that case.
    /// </summary>
    private List<int> upgradeCosts;
    public GameObject pushNotification;

    public void Initialise(StoreScreen screen, VehiclePart part)
    {
        storeScreen = screen;
        vehiclePart = part;
        // Every rarity other than Rare or Epic, Common included, falls to the default branch and
        // uses the common table.
        switch ((VehiclePart.Rarity)part.rarity)
        {
            default:
                upgradeCosts = GameData.instance.commonUpgradeCosts;
                break;
            case VehiclePart.Rarity.Rare:
                upgradeCosts = GameData.instance.rareUpgradeCosts;
                break;
            case VehiclePart.Rarity.Epic:
                upgradeCosts = GameData.instance.epicUpgradeCosts;
                break;
        }

        // Only the first description line is filled in, so the second is hidden for every part
        // type.
        boostDescriptionB.gameObject.SetActive(false);

        itemName.text = vehiclePart.DisplayName();
        icon.sprite = part.icon;

        // Passing true makes UpdateDisplay jump straight to an idle state instead of firing the
        // upgrade transition.
        UpdateDisplay(PlayerSaveData.VehiclePartUpgradeLevel(vehiclePart), true);

        // push notifications
        pushNotification.SetActive(PlayerSaveData.ShowPushNotification_Store_Part(vehiclePart));
        pushNotification.SetActive(false);
        // A pending store notice for this part is cleared from the save data as soon as the row is
        // built, and the screen then refreshes its tab badges.
        if (PlayerSaveData.ShowPushNotification_Store_Part(vehiclePart))
        {
            PlayerSaveData.RemoveVehiclePartNotification_Store(vehiclePart);
            storeScreen.UpdatePushNotifications();
        }
    }

    public void UpgradeButtonPressed()
    {
        if (IsFullyUpgraded()) return; // hes maxed out, ignore
        
        // The price comes from the level before the increment, so a part at level 2 is charged
        // upgradeCosts[2].
        int upgradeCost = CalcUpgradeCost(PlayerSaveData.VehiclePartUpgradeLevel(vehiclePart));
        bool purchaseSuccess = PlayerSaveData.Purchase(PlayerSaveData.CurrencyType.Coins, upgradeCost);
        if (purchaseSuccess)
        {
            // The value returned by the increment call is used as the level to draw, and false
            // selects the triggered upgrade animation.
            UpdateDisplay(PlayerSaveData.IncrementVehiclePartUpgradeLevel(vehiclePart), false);
            PlayerSaveData.PurchaseUpgrade();

            AudioController.Play("UI_Purchase");
        }
        else
        {
            LegoBatmanUI.ShowPopupNeedCoins();
            AudioController.Play("UI_Fail");
        }
    }
    private void UpdateDisplay(int level, bool initialDisplay)
    {
        switch (vehiclePart.type)
        {
            case VehiclePart.Type.Chassis:
                boostDescriptionA.text = LocManager.BuildString("{number} Health.", vehiclePart.Health());
                break;
            case VehiclePart.Type.Hood:
                boostDescriptionA.text = LocManager.BuildString("{number} Swag.", vehiclePart.Swag());
                break;
            case VehiclePart.Type.Wheel:
                boostDescriptionA.text = LocManager.BuildString("{number} Speed.", vehiclePart.Speed());
                break;
            case VehiclePart.Type.Weapon:
                boostDescriptionA.text = LocManager.BuildString("{number} Damage.", vehiclePart.Damage());
                break;
        }

        // This shows the price of the next upgrade from this level, read through the clamp in
        // CalcUpgradeCost.
        purchaseCost.text = CalcUpgradeCost(level).ToString();

        // The max state compares the saved level with the number of level markers, not with the
        // length of the cost table.
        bool fullyUpgraded = IsFullyUpgraded();
        if (initialDisplay)
        {
            animator.Play(fullyUpgraded ? "Max_Idle" : "Upgrade_Idle", 0, 0f);
        }
        else
        {
            animator.SetTrigger(fullyUpgraded ? "UpgradeMax" : "Upgrade");
        }

        UIUtil.InitialiseStarRating(upgradeLevels, level, false);
    }
    private int CalcUpgradeCost(int level)
    {
        if (upgradeCosts != null && upgradeCosts.Count > 0)
        {
            // Levels past the end of the table reuse the last cost, and negative levels use the
            // first. With a three-entry table, level 5 gives upgradeCosts[2].
            int clampedLevel = Mathf.Clamp(level, 0, upgradeCosts.Count - 1);
            return upgradeCosts[clampedLevel];
        }
        // A missing or empty table gives a flat price of 100 coins.
        return 100;
    }
    private bool IsFullyUpgraded()
    {
        // A part is full when its saved level reaches the count of star objects; with 5 stars,
        // level 5 is the maximum.
        return PlayerSaveData.VehiclePartUpgradeLevel(vehiclePart) >= upgradeLevels.Count;
    }
}
