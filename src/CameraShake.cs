/*
 * Produces a shake offset that moves at speed units per second toward random XY points at distance
 * magnitude from the origin, choosing a new point each time one is reached. After duration seconds
 * it heads back to zero and deactivates. A negative duration shakes until Stop is called.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraShake
{
	public CameraShakeType type;
	public float speed;
	public float magnitude;
	public float duration;

	private float elapsed;
	private Vector3 destination;
	public Vector3 offset {get; private set;}
	private bool active;
	private bool endShake;

	public void Start()
	{
		elapsed = 0;
		endShake = false;
		active = true;
		offset = Vector3.zero;
		destination = Vector3.zero;
	}

	public void Stop()
	{
		offset = Vector3.zero;
		active = false;
	}

	public void Update(float dt)
	{
		if (!active)
		{
			return;
		}

		elapsed += dt;
		if (duration >= 0.0f && elapsed >= duration)
		{
			endShake = true;
			destination = Vector3.zero;
		}

		// For example, a speed of 10 at dt 0.02 moves the offset 0.2 per frame.
		float stepAmount = speed * dt;
		float distance = Vector3.Magnitude(offset - destination);
		if (distance <= stepAmount)
		{
			offset = destination;

			if (endShake)
			{
				active = false;
				offset = Vector3.zero;
			}
			else
			{
				destination = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f);
				destination = magnitude * Vector3.Normalize(destination);
			}
		}
		else
		{
			Vector3 direction = destination - offset;
			offset += stepAmount * Vector3.Normalize(direction);
		}
	}
}
