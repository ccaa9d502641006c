/*
 * Holds the locked and damage materials and the flash timing for MaterialSwitch, reachable through
 * a static instance set in Awake and cleared on destroy.
 */
using MadLevelManager;

using UnityEngine;

// helps us have asset bundle-resident assets

public class MaterialSwitchSourceData : MonoBehaviour {
	
	[Header("Character Select")]
	public Material lockedMaterial;
	
	[Header("Damage")]
	public Material damageMaterial;
	public float damageFlashDuration = 1;
	public float damageFlashRate = 0.1f;

	public static MaterialSwitchSourceData instance { get; private set; }

	void Awake () {
		instance = this;
	}
	
	void OnDestroy () {
		instance = null;
	}
}
