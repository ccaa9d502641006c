/*
 * Holds the inspector-set objects and the data filled in at runtime (animators, button bounds,
 * touch id, spawn points, direction and length) for one DJ-mode note lane.
 */
using System;
using UnityEngine;

[Serializable]
public class DJModeNotePath
{
	public GameObject path;
	public GameObject button;
	public GameObject buttonPFX;
	public GameObject targetPrefab;
	public GameObject noteContainerParent;

	[HideInInspector] public Animator buttonAnimator;
	[HideInInspector] public Animator buttonPFXAnimator;
	[HideInInspector] public Bounds buttonBoundingBox;

	[HideInInspector] public int currentTouchID;

	[HideInInspector] public Vector3 spawnLocation;
	[HideInInspector] public Vector3 spawnDestination;
	[HideInInspector] public Vector3 movementDirection;
	[HideInInspector] public float trackLength;
}
