/*
 * Pages through a fixed list of characters, showing one display node and its translated biography
 * texts at a time. Launch restores the last viewed index from PlayerPrefs, NextCharacter and
 * PrevCharacter wrap the index around the list and save it, and UpdateDisplay hides the old node
 * before showing the new one. The back button, or Escape on Android, hides the screen and returns
 * control to the MovieMenu passed to Launch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterBiographyScreen : MonoBehaviour
{
    private MovieMenu movieMenu;

    public Text characterName;

    public Text characterBiography;
    public Text characterRatingDesc;
    public Text characterRatingValue;
    public Text characterFact;
    public Scrollbar scrollbar;

    private int displayCharacter;
    public List<DisplayData> displayData;

    private const string saveDataKey = "bio_screen_last_character";

    public void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonPressed();
            }
        }
    }

    public void Launch(MovieMenu movieMenu)
    {
        this.movieMenu = movieMenu;

        displayCharacter = PlayerPrefs.GetInt(saveDataKey, 0);

        this.gameObject.SetActive(true);

        // Passing the current index as the previous one is harmless because its node is hidden and
        // then shown again, so it ends visible.
        UpdateDisplay(displayCharacter);
    }

    public void OnBackButtonPressed()
    {
        this.gameObject.SetActive(false);

        movieMenu.ReturnFromSubscreen();
        AudioController.Play("UI_Back");
    }

    public void NextCharacter()
    {
        int prevChar = displayCharacter;
        // Wraps forward: with 4 entries, index 3 becomes 0.
        displayCharacter = (displayCharacter + 1) % displayData.Count;
        PlayerPrefs.SetInt(saveDataKey, displayCharacter);
        AudioController.Play("UI_SelectItem");
        UpdateDisplay(prevChar);
    }

    public void PrevCharacter()
    {
        int prevChar = displayCharacter;
        // Adding Count before subtracting keeps the operand non-negative, so with 4 entries index
        // 0 becomes 3 rather than -1.
        displayCharacter = (displayCharacter + displayData.Count - 1) % displayData.Count;
        PlayerPrefs.SetInt(saveDataKey, displayCharacter);
        UpdateDisplay(prevChar);
        AudioController.Play("UI_SelectItem");
    }

    private void UpdateDisplay(int previousDisplay)
    {
        if (displayData[previousDisplay].displayNode != null)
        {
            displayData[previousDisplay].displayNode.SetActive(false);
        }

        if (displayData[displayCharacter].displayNode != null)
        {
            displayData[displayCharacter].displayNode.SetActive(true);
        }
    
        CharacterBiographyData bio = CharacterDatabase.GetBiographyData(displayData[displayCharacter].identifier);
        // When no biography is found, the texts of the previously shown character stay on screen.
        if (bio != null)
        {
            characterName.text = LocManager.Translate(bio.displayName.Trim(), LocManager.Category.Game);
            characterBiography.text = LocManager.Translate(bio.bio.Trim(), LocManager.Category.Game);
            characterRatingDesc.text = LocManager.Translate(bio.ratingDesc.Trim(), LocManager.Category.Game);
            characterRatingValue.text = LocManager.Translate(bio.ratingValue.Trim(), LocManager.Category.Game);
            characterFact.text = LocManager.Translate(bio.fact.Trim(), LocManager.Category.Game);
        }
    }


    [System.Serializable]
    public class DisplayData
    {
        public GameObject displayNode;
        public string identifier;
    }

}
