/*
 * Runs the end-of-round screen over a 3D background: Launch shows the run's distance and coins, a
 * still model of the current character and the saved highscore, then opens either the mini-goal
 * list or the results. Tapping through the goals steps an index over completed goals that carry a
 * character or vehicle-part reward, showing each in the background's reward holders, and falls
 * through to the results once none remain. Restart or return to title invokes the matching
 * callback given to Launch, then Exit hides and destroys the background and stops the music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EOR : MonoBehaviour
{
    public Animator animator;
    private EORResultCallback restartGame;
    private EORResultCallback returnToTitle;

    private EORBackground background;

    public Text distanceDisplay;
    public Text coinsDisplay;

    [Header("Goals")]
    public GameObject goalDisplayPrefab;
    public GameObject goalDisplayParent;

    [Header("Reward")]
    public Text rewardName;
    public Text rewardRarity;
    public List<GameObject> rewardStars;
    /// <summary>
    /// Index into GoalDatabase.CurrentGoals() of the reward on show.
    /// </summary>
    private int currentReward;

    [Header("Leaderboard")]
    public Text highscore;

    /// <summary>
    /// Set only once the results panel is shown; until then Android's Escape does nothing here.
    /// </summary>
    private bool canExitWithSoftbutton;

    public void Launch(Player player, EORResultCallback restartGame, EORResultCallback returnToTitle)
    {
        AudioController.Play("Music_EOR");
        AudioController.StopCategory("SFX", 0);
        AudioController.StopCategory("Pickups", 0);

        EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.UI_EndOfRound, true);
        background = UI3DBackgrounds.InitialiseEOR();

        this.gameObject.SetActive(true);
        background.SetActive(true);

        this.restartGame = restartGame;
        this.returnToTitle = returnToTitle;
        this.canExitWithSoftbutton = false;

        if(distanceDisplay != null)
        {
            // The cast truncates, so 123.9 metres shows as 123m.
            distanceDisplay.text = ((int)player.totalDistance).ToString() + "m";
        }

        if(coinsDisplay != null)
        {
            coinsDisplay.text = player.coinsCollected.ToString();
        }

        List<GoalDatabase.GoalData> goals = GoalDatabase.CurrentGoals();
        if (goals != null && goals.Count > 0)
        {
            CoinDisplay.Show();
            animator.SetTrigger("Minigoals");

            AudioController.Play("UI_EOR_Popup");
            // Starts at -1 so the first CalculateNextRewardIndex call scans from goal 0.
            currentReward = -1;
            UnityUtil.DestroyAllChildren(goalDisplayParent, false);
            foreach (GoalDatabase.GoalData goal in goals)
            {
                GameObject goalObj = Object.Instantiate(goalDisplayPrefab);
                goalObj.transform.SetParent(goalDisplayParent.transform, false);
                goalObj.GetComponent<EORGoalDisplay>().Initialise(goal);
            }
        }
        else
        {
            animator.SetTrigger("Results");
            background.animator.SetTrigger("Platform");
            AudioController.Play("UI_EOR_PlatformPopUp");
            canExitWithSoftbutton = true;
        }

        UnityUtil.DestroyAllChildren(background.characterHolder, false);
        string currentCharacter = PlayerSaveData.CurrentCharacter();
        CharacterData data = CharacterDatabase.GetCharacterData(currentCharacter);
        GameObject characterInstance = data.Create();
        characterInstance.transform.SetParent(background.characterHolder.transform, false);
        // The spawned character loses its animation, particle effects and gameplay components so
        // it serves only as a still display.
        Builder.KillAnimations(characterInstance);
        Builder.KillPFX(characterInstance);
        Object.Destroy(characterInstance.GetComponent<Character>());
        Object.Destroy(characterInstance.GetComponent<PlayerAnimationEvents>());
        Object.Destroy(characterInstance.GetComponent<PlayAudio>());
        UnityUtil.SetLayerRecursive(characterInstance, background.characterHolder);

        // Saves this run's distance, then displays whatever GetHighscore returns.
        PlayerSaveData.SetHighscore((int)player.totalDistance);
        highscore.text = LocManager.BuildString("{number}m", PlayerSaveData.GetHighscore());
        TORVONO.FlurryAnalytics.Instance.LogEvent("LBM_MenuSection_EndOfRound");
    }

    public void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if(Input.GetKeyDown(KeyCode.Escape) && canExitWithSoftbutton)
            {
                OnReturnToTitle();
            }
        }
    }

    public void Exit()
    {
        this.gameObject.SetActive(false);
        background.SetActive(false);
        UI3DBackgrounds.DestroyEOR();

        AudioController.Stop("Music_EOR");
    }

    public void OnRestartGame()
    {
        if(restartGame != null)
        {
            // The callback runs before Exit tears down this screen and its background.
            restartGame.Invoke();
        }
        Exit();
        AudioController.Play("UI_Select");
        AudioController.Stop("Music_EOR");
    }

    public void OnReturnToTitle()
    {
        if(returnToTitle != null)
        {
            returnToTitle.Invoke();
        }
        Exit();
        AudioController.Play("UI_Select");
        AudioController.Stop("Music_EOR");
    }

    public void OnMiniGoalsTapToContinue()
    {
        CoinDisplay.Hide();
        if (CalculateNextRewardIndex())
        {
            animator.SetTrigger("Item");
            background.animator.SetTrigger("Item");
            InitialiseReward(GoalDatabase.CurrentGoals()[currentReward]);
            AudioController.Play("UI_EOR_NewPrize");
        }
        else
        {
            animator.SetTrigger("Results");
            background.animator.SetTrigger("Platform");
            AudioController.Play("UI_EOR_PlatformPopUp");
            canExitWithSoftbutton = true;
        }
    }

    public void OnItemRewardTapToContinue()
    {
        if (CalculateNextRewardIndex())
        {
            InitialiseReward(GoalDatabase.CurrentGoals()[currentReward]);
            AudioController.Play("UI_EOR_NextPrize");
        }
        else
        {
            animator.SetTrigger("Results");
            background.animator.SetTrigger("Platform");
            AudioController.Play("UI_EOR_PostPrizePlatform");
            canExitWithSoftbutton = true;
        }
    }

    private void InitialiseReward(GoalDatabase.GoalData goal)
    {
        // Both rewards are checked; if a goal had both, the vehicle part runs second and replaces
        // the character in the holders and name text.
        if (goal.rewardCharacter != null)
        {
            InitialiseReward(goal.rewardCharacter);
        }
        if (goal.rewardVehiclePart != null)
        {
            InitialiseReward(goal.rewardVehiclePart);
        }
    }

    private void InitialiseReward(VehiclePart vehiclePart)
    {
        rewardName.text = vehiclePart.DisplayName();

        GameObject holder = null;
        // Any type other than chassis, hood or weapon uses the wheel holder.
        switch (vehiclePart.type)
        {
            case VehiclePart.Type.Chassis: holder = background.rewardHolderChassis; break;
            case VehiclePart.Type.Hood: holder = background.rewardHolderHood; break;
            case VehiclePart.Type.Weapon: holder = background.rewardHolderWeapon; break;
            default: holder = background.rewardHolderWheel; break;
        }

        // All four holders are emptied so the previous reward model disappears whatever its type.
        UnityUtil.DestroyAllChildren(background.rewardHolderChassis, false);
        UnityUtil.DestroyAllChildren(background.rewardHolderHood, false);
        UnityUtil.DestroyAllChildren(background.rewardHolderWeapon, false);
        UnityUtil.DestroyAllChildren(background.rewardHolderWheel, false);

        GameObject model = vehiclePart.Create();
        Animator modelAnimator = model.GetComponent<Animator>();
        if(modelAnimator != null)
        {
            // Only the root Animator is disabled, stopping the model's own animation on display.
            modelAnimator.enabled = false;
        }

        UIUtil.InitialiseModel(model, holder);
        UIUtil.InitialiseRarity(rewardRarity, vehiclePart.rarity);
        UIUtil.InitialiseStarRating(rewardStars, vehiclePart.stars, true);
    }

    private void InitialiseReward(CharacterData characterData)
    {
        rewardName.text = LocManager.Translate(characterData.displayName, LocManager.Category.Game);

        UnityUtil.DestroyAllChildren(background.rewardHolderChassis, false);
        UnityUtil.DestroyAllChildren(background.rewardHolderHood, false);
        UnityUtil.DestroyAllChildren(background.rewardHolderWeapon, false);
        UnityUtil.DestroyAllChildren(background.rewardHolderWheel, false);
        // Character rewards reuse the chassis holder.
        UIUtil.InitialiseModel(characterData.Create(), background.rewardHolderChassis);
        UIUtil.InitialiseRarity(rewardRarity, characterData.rarity);
        UIUtil.InitialiseStarRating(rewardStars, characterData.starRating, true);
    }

    /// <summary>
    /// Moves currentReward to the next completed goal that is not a cash reward, returning false
    /// when none is left. With goals [completed cash, incomplete part, completed character] and
    /// currentReward -1, it checks 0, 1 and 2 and stops at 2; the next call starts at 3 and returns
    /// false.
    /// </summary>
    private bool CalculateNextRewardIndex()
    {
        currentReward++;
        for(int i = currentReward; i < GoalDatabase.CurrentGoals().Count; ++i)
        {
            GoalDatabase.GoalData data = GoalDatabase.CurrentGoals()[i];
            if (data.completed && !IsCashReward(data))
            {
                return true;
            }
            // Kept in step with i so currentReward ends on the goal that matched.
            currentReward++;
        }
        return false;
    }

    private bool IsCashReward(GoalDatabase.GoalData data)
    {
        // A goal with neither a character nor a vehicle-part reward counts as cash and gets no
        // item screen.
        return data.rewardCharacter == null && data.rewardVehiclePart == null;
    }

    public void LaunchStore()
    {
        LegoBatmanUI.LaunchStore(StoreScreen.PreviousScreen.EOR, this.gameObject);
        AudioController.Play("UI_Select");
    }

    public void ReturnFromStore()
    {
        this.gameObject.SetActive(true);
    }


    public delegate void EORResultCallback();
}
