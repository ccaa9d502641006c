/*
 * Exposes one public method, with an empty body, on a Unity component.
 */
using UnityEngine;

public class EORBackgroundAnimatorResponder : MonoBehaviour {
	
	public void TempEventCatcher()
	{
	}
	
}
