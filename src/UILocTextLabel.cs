using MadLevelManager;

using UnityEngine;
using UnityEngine.UI;

public class UILocTextLabel : MonoBehaviour {
 
	private bool hasCachedText = false;
	public string cachedText { get; private set; }
	
	void Start() {
		RefreshText();
	}
	
	public void RefreshText() {
		Text text = GetComponent<Text>();
		if (text != null) {
			// The first text seen becomes the English key, so later refreshes translate from it
			// rather than from already translated output.
			if (hasCachedText == false) {
				cachedText = text.text;
				hasCachedText = true;
			}
			text.text = LocManager.Translate(cachedText);
		}
	}
}
