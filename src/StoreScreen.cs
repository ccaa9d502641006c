/*
 * Runs the store screen and returns control to whichever screen opened it. Launch records the
 * caller, shows the coin display and fills the scroll area for the remembered category. The back
 * button fades out, clears the list and calls the caller's return method. Tab 0 lists character
 * upgrades, one row for each CharacterUpgradeType value, and each later tab i lists vehicle parts
 * of VehiclePart.Type i - 1, so the tab order must match that enum. Each tab change destroys and
 * rebuilds every row. Rows call UpdatePushNotifications when they clear a part's notice, which
 * keeps the tab badges in step with the save data.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Pairs a tab object, whose first two children are its selected and unselected looks, with an
/// optional notification badge.
/// </summary>
[System.Serializable]
public class StoreCategoryTab
{
    public GameObject tab;
    public GameObject pushNotification;
}

public class StoreScreen : MonoBehaviour
{
    /// <summary>
    /// Decides which return method is called on the stored screen object when the store closes.
    /// </summary>
    public enum PreviousScreen { Costume, Title, Vehicle, EOR }
    PreviousScreen previousScreenType;
    GameObject previousScreen;

    [Header("CategoryTabs")]
    public List<StoreCategoryTab> tabs;
    /// <summary>
    /// This survives across launches, so reopening the store shows the last visited tab; it starts
    /// at 0, the character tab.
    /// </summary>
    int currentCategory = 0;

    [Header("Scroll")]
    public GameObject characterUpgradePrefab;
    public GameObject vehiclePartUpgradePrefab;
    public GameObject lockedUpgradePrefab;
    public GameObject scrollAreaParent;

    public void Launch(PreviousScreen previousScreenType, GameObject previousScreen)
    {
        TORVONO.FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_Store");

        CoinDisplay.Show();
        this.previousScreenType = previousScreenType;
        this.previousScreen = previousScreen;

        gameObject.SetActive(true);

        // The list is rebuilt on every launch, because leaving the store destroys all rows.
        OnCategoryChanged(currentCategory);

        // push notification
        UpdatePushNotifications();
    }

    public void Update()
    {
        // The Android back key arrives as Escape, so it acts like the on-screen back button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            OnBackButtonPressed();
    }

    public void OnBackButtonPressed()
    {
        // Teardown waits for the fade callback, so the screen switch happens while the display is
        // covered.
        FullScreenFadeOut.Show(OnBackButtonFadeComplete);
        AudioController.Play("UI_Back");
    }

    void OnBackButtonFadeComplete()
    {
        CoinDisplay.Hide();
            
        // Rows are destroyed on exit, and Launch rebuilds them the next time the store opens.
        UnityUtil.DestroyAllChildren(scrollAreaParent, false);

        // previousScreen must carry the component that matches previousScreenType; otherwise
        // GetComponent returns null and the call throws.
        switch (previousScreenType)
        {
            case PreviousScreen.Costume:
                previousScreen.GetComponent<CostumeSelect>().ReturnFromStore();
                break;
            case PreviousScreen.Vehicle:
                previousScreen.GetComponent<Builder>().ReturnFromStore();
                break;
            case PreviousScreen.Title:
                previousScreen.GetComponent<TitleScreen>().ReturnFromUIScreen();
                break;
            case PreviousScreen.EOR:
                previousScreen.GetComponent<EOR>().ReturnFromStore();
                break;
        }

        // The store hides itself before the fade is removed, so the returned screen is what
        // appears.
        gameObject.SetActive(false);
        FullScreenFadeOut.Hide(null);
    }

    public void OnCategoryChanged(int categoryIndex)
    {
        AudioController.Play("UI_SelectItem");

        for (int i = 0; i < tabs.Count; i++)
        {
            // Child 0 is shown only on the selected tab and child 1 only on the others. Selecting
            // tab 2 shows child 0 of tab 2 and child 1 of tabs 0, 1 and 3.
            tabs[i].tab.transform.GetChild(0).gameObject.SetActive(i == categoryIndex);
            tabs[i].tab.transform.GetChild(1).gameObject.SetActive(!(i == categoryIndex));
        }

        UnityUtil.DestroyAllChildren(scrollAreaParent, false);
        if (categoryIndex == 0)
        {
            // if it is the first tab: instantiate characters
            int charTypeCount = Enum.GetNames(typeof(CharacterUpgradeType)).Length;
            // One row is made for each enum name and cast back by index, which assumes the enum
            // values run from 0 to count - 1.
            for (int i = 0; i < charTypeCount; i++)
            {
                GameObject characterUpgrade = Instantiate(characterUpgradePrefab);
                characterUpgrade.transform.SetParent(scrollAreaParent.transform, false);
                characterUpgrade.GetComponent<StoreItemUpgradeCharacter>().Initialise((CharacterUpgradeType)i);
            }
        }
        else
        {
            // if it is not the first tab: instantiate vehicle parts
            List<VehiclePart> partList = VehiclePartDatabase.PartList((VehiclePart.Type)(categoryIndex - 1));
            // Unlocked parts come first as upgradable rows; tab 3, for example, lists parts of
            // type 2.
            foreach (VehiclePart part in partList)
            {
                if (!PlayerSaveData.IsVehiclePartUnlocked(part))   continue;

                GameObject vehiclePartUpgrade = Instantiate(vehiclePartUpgradePrefab);
                vehiclePartUpgrade.transform.SetParent(scrollAreaParent.transform, false);
                vehiclePartUpgrade.GetComponent<StoreItemUpgradeVehicle>().Initialise(this, part);
            }

            // Instantiate new parts
            foreach (VehiclePart part in partList)
            {
                // In the second pass, parts that are still locked and whose goal is the current
                // one appear as locked rows, after all unlocked rows.
                GoalDatabase.GoalData goal = GoalDatabase.FindGoalForVehiclePart(part);
                if (goal == null || !GoalDatabase.IsCurrentGoal(goal))           continue;

                if (!PlayerSaveData.IsVehiclePartUnlocked(part))
                {
                    GameObject lockedUpgrade = Instantiate(lockedUpgradePrefab);
                    lockedUpgrade.transform.SetParent(scrollAreaParent.transform, false);
                    lockedUpgrade.GetComponent<StoreItemLocked>().Initialise(part);
                }
            }

            // Instantiate future parts
            foreach (VehiclePart part in partList)
            {
                GoalDatabase.GoalData goal = GoalDatabase.FindGoalForVehiclePart(part);
                // The third pass takes locked parts whose goal is not current; a locked part with
                // no goal is never listed.
                if (goal == null || GoalDatabase.IsCurrentGoal(goal))            continue;

                if (!PlayerSaveData.IsVehiclePartUnlocked(part))
                {
                    GameObject lockedUpgrade = Instantiate(lockedUpgradePrefab);
                    lockedUpgrade.transform.SetParent(scrollAreaParent.transform, false);
                    lockedUpgrade.GetComponent<StoreItemLocked>().Initialise(part);
                }
            }
        }

        // The index is stored after the rebuild, so the next Launch reopens this tab.
        currentCategory = categoryIndex;
    }

    // ------------------ //
    // Push Notifications //
    // ------------------ //
    public void UpdatePushNotifications()
    {
        // The loop starts at 1 because tab 0, characters, has no vehicle-part category; tabs
        // without a badge object are skipped.
        for (int i = 1; i < tabs.Count; i++)
        {
            if (tabs[i].pushNotification != null)
            {
                VehiclePart.Type type = (VehiclePart.Type)(i - 1);
                tabs[i].pushNotification.SetActive(
                    PlayerSaveData.ShowPushNotification_Store_Category(type));
            }
        }
    }
}
