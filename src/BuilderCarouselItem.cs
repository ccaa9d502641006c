/*
 * Shows one vehicle part as a carousel entry: Initialise stores the owning builder and part, gives
 * all three state icons the part's sprite and sets the notification badge from save data.
 * RefreshCheckmark picks the visual state, and the equip button passes unlocked parts to the
 * builder.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuilderCarouselItem : MonoBehaviour
{
    private Builder builder;
    private VehiclePart vehiclePart;

    public GameObject nodeActive;
    public GameObject nodeInactive;
    public GameObject nodeLocked;

    public Image iconActive;
    public Image iconInactive;
    public Image iconLocked;

    public GameObject pushNotification;


    public void Initialise(Builder builder, VehiclePart vehiclePart)
    {
        this.name = vehiclePart.uuid;
        this.builder = builder;
        this.vehiclePart = vehiclePart;

        RefreshCheckmark();

        iconActive.sprite = vehiclePart.icon;
        iconInactive.sprite = vehiclePart.icon;
        iconLocked.sprite = vehiclePart.icon;

        pushNotification.SetActive(PlayerSaveData.ShowPushNotification_Builder_Part(vehiclePart));
    }

    /// <summary>
    /// Keeps exactly one node active: locked when the part is not unlocked, otherwise active if it
    /// is the equipped part of its type and inactive if not.
    /// </summary>
    public void RefreshCheckmark()
    {
        if(PlayerSaveData.IsVehiclePartUnlocked(vehiclePart))
        {
            bool equipped = PlayerSaveData.GetEquippedVehiclePart(vehiclePart.type) == vehiclePart;

            nodeActive.SetActive(equipped);
            nodeInactive.SetActive(!equipped);
            nodeLocked.SetActive(false);
        }
        else
        {
            nodeActive.SetActive(false);
            nodeInactive.SetActive(false);
            nodeLocked.SetActive(true);
        }
    }

    public void EquipButtonPressed()
    {
        // Locked parts only play the select sound; unlocked ones clear their saved notification,
        // get equipped through the builder and hide the badge.
        if (PlayerSaveData.IsVehiclePartUnlocked(vehiclePart))
        {
            if(PlayerSaveData.ShowPushNotification_Builder_Part(vehiclePart))
            {
                PlayerSaveData.RemoveVehiclePartNotification_Builder(vehiclePart);
            }
            builder.EquipVehiclePart(vehiclePart);
            pushNotification.SetActive(false);
        }
        AudioController.Play("UI_SelectItem");
    }
}
