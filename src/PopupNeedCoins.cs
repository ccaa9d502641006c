/*
 * Activates and plays "In" on Show; Hide plays "Out", and HideAnimationComplete deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNeedCoins : MonoBehaviour {

	public Animator animator;

	public void Show() {
		gameObject.SetActive(true);

		animator.SetTrigger("In");
	}

	public void Hide() {
		animator.SetTrigger("Out");
	}

	public void HideAnimationComplete() {
		gameObject.SetActive(false);
	}
}
