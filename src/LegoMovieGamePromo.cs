/*
 * A subscreen opened by Launch that stores the title screen. It opens the configured store link
 * with Application.OpenURL and, on back, hides itself and hands control back to that title screen.
 */
using UnityEngine;

public class LegoMovieGamePromo : MonoBehaviour
{
	public string						appStoreLink = "https://itunes.apple.com/app/idYOUR_APP_ID";
	
	private TitleScreen					titleScreen;
	
	// -----------------------------------------------------------------------
	public void Launch(TitleScreen titleScreen)
	{
		// Back needs this reference, so Launch must run before the back button is pressed.
		this.titleScreen = titleScreen;
		
		gameObject.SetActive(true);
	}
	
	
	// -----------------------------------------------------------------------
	public void OnPromoButtonPressed()
	{
		Application.OpenURL(appStoreLink);
	}
	
	
	// -----------------------------------------------------------------------
	public void OnBackButtonPressed()
	{
		// dismiss the subscreen
		gameObject.SetActive(false);
		
		// show the stuff on the main screen
		titleScreen.ReturnFromSubscreen();
	}
}
