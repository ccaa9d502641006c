using UnityEngine;

// Voice lines play in the "VO" audio category, which the game mutes for non-English languages.
public class VOHandler : MonoSingleton<VOHandler>
{
    public void MoreBatman()
    {
        AudioController.Play("VO_MoreBatman");
    }

    public void VOTitleScreen()
    {
        AudioController.Play("VO_TitleScreen");
    }

    public void CostumeSelect()
    {
        AudioController.Play("VO_CostumeSelect");
    }

    public void VOStartGame(CharacterData character)
    {
        AudioController.Play("VO_StartGame_" + character.identifier);
    }

    public void VODJWin()
    {
        AudioController.Play("VO_DJWin");
    }

    public void VODJFail()
    {
        AudioController.Play("VO_DJFail");
    }
}
