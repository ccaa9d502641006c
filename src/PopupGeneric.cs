/*
 * Shows a popup by activating it, firing the "In" trigger and filling in the translated header and
 * body. Hiding only fires "Out"; the object is deactivated once HideAnimationComplete is called.
 * Yes quits the application, and No hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupGeneric : MonoBehaviour {

	public Animator animator;
	public Text header;
	public Text body;

    public void Show(string header, string body) {
		gameObject.SetActive(true);

        animator.SetTrigger("In");
        this.header.text = LocManager.Translate(header, LocManager.Category.Game);
        this.body.text = LocManager.Translate(body, LocManager.Category.Game);
    }

    public void ShowYesNo() {
        gameObject.SetActive(true);
        animator.SetTrigger("In");
    }

    public void Hide() {
		animator.SetTrigger("Out");
    }

	public void HideAnimationComplete() {
		gameObject.SetActive(false);
	}

	#region user input

    public void OnYesPressed() {
        Application.Quit();
    }

    public void OnNoPressed() {
		Hide();
    }

	#endregion user input
}
