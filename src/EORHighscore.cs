/*
 * Writes a rank and a score into two texts, each formatted with digit grouping.
 */
using UnityEngine;
using UnityEngine.UI;

public class EORHighscore : MonoBehaviour
{
	public Text				rankDisplay			= null;
	public Text				highscoreDisplay	= null;
	
	public void Initialise(int rank, int score)
	{
		// "N0" uses the current culture's group separator and no decimals; for example, 12345
		// becomes "12,345" under US English.
		rankDisplay.text = rank.ToString("N0");
		highscoreDisplay.text = score.ToString("N0");
		
	}
}
