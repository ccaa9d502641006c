/*
 * Polls the coin balance each frame and rewrites the label only when it changes; a static
 * instance, set in Awake and cleared in OnDestroy, lets other screens call Show and Hide, which
 * need a live instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TORVONO;

public class CoinDisplay : MonoBehaviour
{
    private static CoinDisplay instance;
    public Text displayText;

    private int currentDisplayValue = -1;

	private void Awake()
	{
        instance = this;
	}

    private void OnDestroy()
    {
        instance = null;
    }

    private void Update()
    {
        int currentCoins = (int)PlayerSaveData.GetCurrency(PlayerSaveData.CurrencyType.Coins);
        if (currentCoins != currentDisplayValue)
        {
            displayText.text = currentCoins.ToString();
            currentDisplayValue = currentCoins;
        }
    }

    public static void Show()
    {
        instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        instance.gameObject.SetActive(false);
    }
}
