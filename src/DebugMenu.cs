/*
 * Debug panel for the endless runner: while visible, Update enables the in-game buttons only
 * during an active game and the front-end buttons only outside one. The other handlers jump the
 * runner to an area or boss through OnAreaTransitionTriggered, add 1000 coins, reset save data or
 * unlock everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DebugMenu : MonoBehaviour
{
    public GameEndlessRunner endlessRunner;
    public GameObject contentNode;

    public List<Button> gameButtons;
    public List<Button> frontendButtons;

    public void Update()
    {
        // activeInHierarchy is false while the panel or any parent is hidden, so button states are
        // refreshed only while the panel shows.
        if (contentNode.activeInHierarchy)
        {
            foreach (Button button in gameButtons)
            {
                button.interactable = endlessRunner.isGameActive;
            }
            foreach (Button button in frontendButtons)
            {
                button.interactable = !endlessRunner.isGameActive;
            }
        }
    }

    public void ToggleDisplay()
    {
        // Flips the panel's own activeSelf flag, so the toggle works even while a parent is
        // hidden.
        contentNode.SetActive(!contentNode.activeSelf);
    }

    public void SkipToBoss_Joker()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Arkham_Boss_Trigger);
    }

    public void SkipToBoss_Penguin()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Penguin_Trigger);
    }

    public void SkipToBoss_Ivy()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Joker_Trigger);
    }

    public void SkipToArea_Gotham()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Gotham_Intro);
    }

    public void SkipToArea_Rooftops()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.RoofTops_Intro);
    }

    public void SkipToArea_Arkham()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Arkham_Intro);
    }

    /// <summary>
    /// The Loop2 handlers pass the same TrackChunkDifficulty values as their counterparts above.
    /// </summary>
    public void SkipToBoss_Joker_Loop2()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Arkham_Boss_Trigger);
    }

    public void SkipToBoss_Penguin_Loop2()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Penguin_Trigger);
    }

    public void SkipToBoss_Ivy_Loop2()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Joker_Trigger);
    }

    public void SkipToArea_Gotham_Loop2()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Gotham_Intro);
    }

    public void SkipToArea_Rooftops_Loop2()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.RoofTops_Intro);
    }

    public void SkipToArea_Arkham_Loop2()
    {
        endlessRunner.OnAreaTransitionTriggered(TrackChunkDifficulty.Arkham_Intro);
    }

    public void AddCoins()
    {
        PlayerSaveData.AddCurrency(PlayerSaveData.CurrencyType.Coins, 1000);
    }

    public void ResetSaveData()
    {
        PlayerSaveData.ResetSaveData();
    }

    public void UnlockEverything()
    {
        GameData.UnlockEverything();
    }
}
