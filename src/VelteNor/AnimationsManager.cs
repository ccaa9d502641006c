/*
 * Declares tween loop modes, numbered explicitly 34 to 36, and easing curves.
 */
using UnityEngine;

public enum TweenLoopType {
	Once = 34,
	Clamp = 35,
	PingPong = 36
}

namespace VelteNor {
	public enum EasingType {
		Step,
		Linear,
		Sine,
		Quadratic,
		Cubic,
		Quartic,
		Quintic
	}
}
