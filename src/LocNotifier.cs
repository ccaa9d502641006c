/*
 * Steps the language to the next LocManager.Languages value by int, wrapping from the last back to
 * 0, and redraws every UILocTextLabel, inactive ones included, before telling the title screen.
 */
using UnityEngine;

/// <summary>
/// Sits on the settings menu object beside SettingsMenu.
/// </summary>
public class LocNotifier : MonoBehaviour
{
    public void ChangeToNextLanguage()
    {
        int count = System.Enum.GetValues(typeof(LocManager.Languages)).Length;
        int next = ((int)LocManager.Instance.CurrentLanguage + 1) % count;
        LocManager.Instance.SetLanguage((LocManager.Languages)next);
    }

    public void RefreshAllLocalizedText()
    {
        foreach (UILocTextLabel label in FindObjectsOfType<UILocTextLabel>(true))
        {
            label.RefreshText();
        }

        GetComponent<SettingsMenu>().titleScreen.OnLanguageChanged();
    }
}
