/*
 * Settings panel: Launch activates it and syncs the language label and the music and sound icon
 * pairs from saved settings. The on-screen or Android back button hides it and returns to the
 * title screen. The language button cycles languages through a LocNotifier on the same object and
 * refreshes the text. The billing button shows translated notice lines in the generic popup. The
 * mute toggles persist the setting and update category volumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

    public TitleScreen titleScreen;

    public Text languageButtonText;
    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject sfxOn;
    public GameObject sfxOff;
    public GameObject billingButton;

    public void Launch() {
		gameObject.SetActive(true);

        // The label is optional, and both updates check it.
        if (languageButtonText != null) {
            languageButtonText.text = LocManager.CurrentLanguageName();
        }

		musicOn.SetActive(!PlayerSaveData.IsMusicMuted());
		// Each off icon is the opposite of its on icon, so one icon of each pair shows.
		musicOff.SetActive(!musicOn.activeSelf);
		sfxOn.SetActive(!PlayerSaveData.IsSFXMuted());
		sfxOff.SetActive(!sfxOn.activeSelf);
    }

	new public void Update() {
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
			OnBackButtonPressed();
		}
	}

	public void OnBackButtonPressed() {
		gameObject.SetActive(false);
		titleScreen.ReturnFromUIScreen();

        AudioController.Play("UI_Back");
	}

    public void OnLanguageButtonPressed() {
        LocNotifier notifier = GetComponent<LocNotifier>();
        // Without a LocNotifier on this object, the press does nothing, including the voice volume
        // update.
        if (notifier != null) {
            notifier.ChangeToNextLanguage();
            notifier.RefreshAllLocalizedText();

            if (languageButtonText != null) {
                languageButtonText.text = LocManager.CurrentLanguageName();
            }

            // While sound effects are muted, the voice category is left at the zero that ToggleSFX
            // set.
            if (!PlayerSaveData.IsSFXMuted()) {
                AudioController.SetCategoryVolume("VO", LocManager.Instance.CurrentLanguage != LocManager.Languages.English ? 0.0f : 1.0f);
            }
        }
    }

	public void OnBillingButtonPressed() {
		// Each notice line is translated separately and joined with newlines; the last line gets
		// no trailing newline.
		string message = LocManager.Translate("TM & © 2017 Callezo Bros. Entertainment Inc. and DC Comics. ALL RIGHTS RESERVED.", LocManager.Category.Game) + "\n";
		message += LocManager.Translate("LEGO, the LEGO logo, the minifigure and the brick and knob configuration are trademarks of The LEGO Group. © 2017 The LEGO Group. Used with permission. All rights reserved.", LocManager.Category.Game) + "\n";
		message += LocManager.Translate("BATMAN and all related characters and elements © & ™ DC Comics.", LocManager.Category.Game);

		LegoBatmanUI.ShowPopupGeneric("Billing", message);
	}

    public void ToggleMusic() {
        PlayerSaveData.MuteMusic(!PlayerSaveData.IsMusicMuted());
        AudioController.SetCategoryVolume("Music", !PlayerSaveData.IsMusicMuted() ? 1.0f : 0.0f);
    }

    /// <summary>
    /// As in the pause menu, voice comes back on only for English.
    /// </summary>
    public void ToggleSFX() {
        PlayerSaveData.MuteSFX(!PlayerSaveData.IsSFXMuted());
        bool muted = PlayerSaveData.IsSFXMuted();
        AudioController.SetCategoryVolume("SFX", !muted ? 1.0f : 0.0f);
        // Voice plays only when sound is unmuted and the language is English; every other case
        // sets it to zero.
        AudioController.SetCategoryVolume("VO", !muted && LocManager.Instance.CurrentLanguage == LocManager.Languages.English ? 1.0f : 0.0f);
        AudioController.SetCategoryVolume("UI", !muted ? 1.0f : 0.0f);
        AudioController.SetCategoryVolume("Pickups", !muted ? 1.0f : 0.0f);
    }
}
