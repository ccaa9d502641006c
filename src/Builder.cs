/*
 * Opening the screen activates it, shows the play button only when it was reached from costume
 * select, switches the environment and skybox, rebuilds the vehicle model and shows part category
 * 0. Picking a category rebuilds the carousel from that type's parts and points the model-viewer
 * camera at that type. Equipping a part saves it, refreshes every tile's checkmark and rebuilds
 * the whole vehicle. Play and back both run behind a full-screen fade and destroy the skybox
 * before handing control to the screen that launched this one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vehicle builder: one tile per part of the chosen type, the equipped parts' models, and the
/// model-viewer camera framing the part type last picked. Opened from the title or costume select.
/// </summary>
public class Builder : MonoBehaviour
{
    public GameObject carouselItemPrefab;
    public GameObject carouselParent;
    public GameObject vehicleHolder;
    public ModelViewerInputHandler modelViewerInput;
    public GameObject playButton;

    /// <summary>
    /// Set by the matching Launch overload; Open and the back path choose their behaviour by
    /// whether costumeSelect is null.
    /// </summary>
    private TitleScreen titleScreen;
    private CostumeSelect costumeSelect;
    private List<BuilderCarouselItem> items = new List<BuilderCarouselItem>();

    public void Launch(TitleScreen titleScreen)
    {
        this.titleScreen = titleScreen;
        Open();
    }

    public void Launch(CostumeSelect costumeSelect)
    {
        this.costumeSelect = costumeSelect;
        Open();
    }

    private void Open()
    {
        gameObject.SetActive(true);
        // The run can only start from here when a character was chosen first.
        playButton.SetActive(costumeSelect != null);
        CoinDisplay.Show();

        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_Builder, true);
        UISkyboxSwitcher.CreateBuilderSkybox();

        ShowVehicle();
        // Index 0 becomes VehiclePart.Type value 0, so the screen opens on that part type.
        OnCategoryPressed(0);
    }

    void Update()
    {
        // The Android back key acts like the on-screen back button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonPressed();
        }
    }

    public void OnCategoryPressed(int category)
    {
        // Old tiles are destroyed and the list is cleared, so items holds only this category's
        // tiles, which EquipVehiclePart refreshes.
        UnityUtil.DestroyAllChildren(carouselParent);
        items.Clear();

        // The int from the UI is cast straight to the part type, so button indices must match the
        // enum values.
        foreach (VehiclePart part in VehiclePartDatabase.PartList((VehiclePart.Type)category))
        {
            GameObject instance = Instantiate(carouselItemPrefab);
            instance.transform.SetParent(carouselParent.transform, false);

            BuilderCarouselItem item = instance.GetComponent<BuilderCarouselItem>();
            item.Initialise(this, part);
            items.Add(item);
        }

        modelViewerInput.SetCameraProfile((VehiclePart.Type)category, false);
        AudioController.Play("UI_SelectItem");
    }

    public void EquipVehiclePart(VehiclePart part)
    {
        PlayerSaveData.SetEquippedVehiclePart(part);

        foreach (BuilderCarouselItem item in items)
        {
            item.RefreshCheckmark();
        }

        ShowVehicle();
        modelViewerInput.SetCameraProfile(part.type, false);
    }

    private void ShowVehicle()
    {
        UnityUtil.DestroyAllChildren(vehicleHolder);

        // Builds one model per part type, each the currently equipped part, all under
        // vehicleHolder.
        foreach (VehiclePart.Type type in System.Enum.GetValues(typeof(VehiclePart.Type)))
        {
            UIUtil.InitialiseModel(PlayerSaveData.GetEquippedVehiclePart(type).Create(), vehicleHolder);
        }
    }

    public void OnStoreButtonPressed()
    {
        AudioController.Play("UI_Select");
        LegoBatmanUI.LaunchStore(StoreScreen.PreviousScreen.Vehicle, gameObject);
    }

    public void ReturnFromStore()
    {
        // Runs when the store closes and brings back the coin display and this screen.
        CoinDisplay.Show();
        gameObject.SetActive(true);
    }

    public void OnPlayButtonPressed()
    {
        AudioController.Play("UI_Select");
        FullScreenFadeOut.Show(OnPlayFadeComplete);
    }

    private void OnPlayFadeComplete()
    {
        // The title screen hides the fade once the run has started.
        UISkyboxSwitcher.DestroySkybox();
        // Reached only through the play button, which Open shows only when costumeSelect is set.
        costumeSelect.LaunchGame();
    }

    public void OnBackButtonPressed()
    {
        FullScreenFadeOut.Show(OnBackButtonFadeComplete);
        AudioController.Play("UI_Back");
    }

    private void OnBackButtonFadeComplete()
    {
        UISkyboxSwitcher.DestroySkybox();

        // Either caller destroys this screen.
        if (costumeSelect != null)
        {
            costumeSelect.ReturnFromVehicleSelect();
        }
        else
        {
            titleScreen.ReturnFromSubscreen();
        }

        // The fade is hidden only after control has passed back to the calling screen.
        FullScreenFadeOut.Hide(null);
    }

    // Leaves a character model standing still: its animators are removed.
    public static void KillAnimations(GameObject o)
    {
        foreach (Animator animator in o.GetComponentsInChildren<Animator>(true))
        {
            Destroy(animator);
        }
    }

    // A character model's particle systems are removed.
    public static void KillPFX(GameObject o)
    {
        foreach (ParticleSystem particleSystem in o.GetComponentsInChildren<ParticleSystem>(true))
        {
            Destroy(particleSystem);
        }
    }
}
