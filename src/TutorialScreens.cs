/*
 * Gives static access to one tutorial overlay root and its animated overlays. Every call goes
 * through the instance stored in Awake, so calls made before Awake or after OnDestroy find no
 * instance. Show and Hide switch the whole root on or off. The overlay methods activate an
 * overlay's object and then fire an In, Out or direction trigger. TutorialScreenAnimationResponder
 * hides the root when an out animation reports that it has finished.
 */
using UnityEngine;

public class TutorialScreens : MonoBehaviour
{
    private static TutorialScreens instance;

    public Animator swipeOverlay;
    public Animator projectileOverlayA;
    public Animator projectileOverlayB;
    public Animator grappleOverlay;
    public Animator vehicleOverlayA;
    public Animator vehicleOverlayB;

    public Animator djModeOverlay;

    public enum ArrowDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    private void Awake()
    {
        instance = this;
        // Deactivating itself here keeps the overlays hidden until Show or a toggle call activates
        // them.
        Hide();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static void Show()
    {
        instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        instance.gameObject.SetActive(false);
    }

    public static void ShowArrowTutorial(ArrowDirection direction)
    {
        // The array is indexed by the enum value, so its order must match ArrowDirection; for
        // example Up (2) maps to the "Up" trigger.
        string[] triggers = { "L", "R", "Up", "Down" };

        instance.swipeOverlay.gameObject.SetActive(true);
        instance.swipeOverlay.SetTrigger(triggers[(int)direction]);
    }

    public static void HideArrowTutorial()
    {
        instance.swipeOverlay.SetTrigger("Off");
    }

    public static void ToggleVehicleOverlay(bool overlayA, bool enable)
    {
        Animator overlay = overlayA == true ? instance.vehicleOverlayA : instance.vehicleOverlayB;
        // Activating the object first lets its Animator receive the trigger even if the overlay
        // was hidden.
        overlay.gameObject.SetActive(true);
        overlay.SetTrigger(enable == false ? "Out" : "In");
    }

    public static void ToggleProjectileOverlay(bool overlayA, bool enable)
    {
        Animator overlay = overlayA == true ? instance.projectileOverlayA : instance.projectileOverlayB;
        overlay.gameObject.SetActive(true);
        overlay.SetTrigger(enable == false ? "Out" : "In");
    }

    public static void ToggleGrappleOverlay(bool enable)
    {
        instance.grappleOverlay.gameObject.SetActive(true);
        instance.grappleOverlay.SetTrigger(enable == false ? "Out" : "In");
        // Runs both when the grapple overlay is shown and when it is hidden.
        PlayerSaveData.TutorialCompleted();
    }

    public static void ToggleDJModeOverlay(bool enable)
    {
        // Unlike the other toggles, this also activates the root, so the DJ overlay appears even
        // if the tutorial screen was hidden.
        instance.gameObject.SetActive(true);
        instance.djModeOverlay.gameObject.SetActive(true);
        instance.djModeOverlay.SetTrigger(enable == false ? "Out" : "In");
    }
}

public class TutorialScreenAnimationResponder : MonoBehaviour
{
    public TutorialScreens tutorials;

    /// <summary>
    /// Called by an animation event at the end of an out animation; it hides the whole tutorial
    /// root, not only that overlay.
    /// </summary>
    public void OutAnimationComplete()
    {
        tutorials.gameObject.SetActive(false);
    }
}
