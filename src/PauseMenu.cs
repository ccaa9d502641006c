/*
 * Shows a pause overlay that pauses all audio, mirrors the saved mute settings and lists the
 * current goals. The chosen action goes back through one of the three callbacks given to Launch.
 * Restart, resume and home each run their callback if there is one, then hide the panel and
 * unpause audio, so the caller's code runs while audio is still paused. The mute toggles flip the
 * saved setting and set audio category volumes to match.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseMenu : MonoBehaviour {

	private PauseMenuCallback restartCallback;
	private PauseMenuCallback resumeCallback;
	private PauseMenuCallback homeCallback;

	public GameObject sfxOn;
	public GameObject sfxOff;
	public GameObject musicOn;
	public GameObject musicOff;

	public GameObject goalsPrefab;
	public GameObject goalsContainer;

	public void Launch(PauseMenuCallback restartCallback, PauseMenuCallback resumeCallback, PauseMenuCallback homeCallback) {
		this.restartCallback = restartCallback;
		this.resumeCallback = resumeCallback;
		this.homeCallback = homeCallback;

		gameObject.SetActive(true);

		AudioController.PauseAll(0.2f);
		AudioController.Play("UI_SelectItem");

		sfxOn.SetActive(!PlayerSaveData.IsSFXMuted());
		// Each off icon takes the opposite state of its on icon, so exactly one icon of each pair
		// is visible.
		sfxOff.SetActive(!sfxOn.activeSelf);
		musicOn.SetActive(!PlayerSaveData.IsMusicMuted());
		musicOff.SetActive(!musicOn.activeSelf);

		if (goalsPrefab != null) {
			// Clears entries left from an earlier pause before adding one per current goal; a null
			// or empty goal list leaves the container empty.
			UnityUtil.DestroyAllChildren(goalsContainer, false);

			List<GoalDatabase.GoalData> goals = GoalDatabase.CurrentGoals();
			if (goals != null && goals.Count > 0) {
				foreach (var goal in goals) {
					var goalDisplay = GameObject.Instantiate(goalsPrefab);
					goalDisplay.transform.SetParent(goalsContainer.transform, false);
					goalDisplay.GetComponent<HUDGoalDisplay>().Initialise(goal, false);
				}
			}
		}
        TORVONO.FlurryAnalytics.Instance.LogEvent( "LBM_MenuSection_Pause" );
    }

	new public void Update() {
		// The Android back key resumes the game, as the resume button does.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
			ResumeButtonPressed();
		}
	}

	public void RestartButtonPressed() {
		if (restartCallback != null) {
			restartCallback();
		}

		gameObject.SetActive(false);
		AudioController.Play("UI_SelectItem");

		AudioController.UnpauseAll(0.3f);
	}

	public void ResumeButtonPressed() {
		if (resumeCallback != null) {
			resumeCallback();
		}

		gameObject.SetActive(false);
		AudioController.Play("UI_SelectItem");

		AudioController.UnpauseAll(0.3f);
	}

	public void HomeButtonPressed() {
		if (homeCallback != null) {
			homeCallback();
		}

		gameObject.SetActive(false);
		AudioController.Play("UI_SelectItem");

		AudioController.UnpauseAll(0.3f);
	}

    public void ToggleMusic() {
		PlayerSaveData.MuteMusic(!PlayerSaveData.IsMusicMuted());
		AudioController.SetCategoryVolume("Music", !PlayerSaveData.IsMusicMuted() ? 1.0f : 0.0f);
    }

    public void ToggleSFX() {
		PlayerSaveData.MuteSFX(!PlayerSaveData.IsSFXMuted());
		bool muted = PlayerSaveData.IsSFXMuted();
		AudioController.SetCategoryVolume("SFX", !muted ? 1.0f : 0.0f);
		AudioController.SetCategoryVolume("VO", !muted ? 1.0f : 0.0f);
		AudioController.SetCategoryVolume("UI", !muted ? 1.0f : 0.0f);
		AudioController.SetCategoryVolume("Pickups", !muted ? 1.0f : 0.0f);

		// For any language but English the voice category is forced back to zero after the loop,
		// so unmuting restores only the other categories.
		if (LocManager.Instance.CurrentLanguage != LocManager.Languages.English) {
			AudioController.SetCategoryVolume("VO", 0.0f);
		}
    }

	/// <summary>
	/// Callbacks take no arguments; a null callback is skipped.
	/// </summary>
	public delegate void PauseMenuCallback();
}
