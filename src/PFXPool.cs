/*
 * Exposes the GenericObjectPool on this object through static calls under the name "PFXPool";
 * Awake must run before any Get or Return, since each call goes through the static instance.
 */
using MadLevelManager;

using UnityEngine;

public class PFXPool : MonoBehaviour {

	static PFXPool instance;
	
	GenericObjectPool source;
		
	void Awake () {
		instance = this;
		source = GetComponent<GenericObjectPool>();
		source.Initialise("PFXPool");
	}
	void OnDestroy () {
		instance = null;
	}
	
	public static GameObject Get (GameObject prefab) {
		return instance.source.Get(prefab);
	}
	public static GameObject Get (GameObject prefab, GameObject attachTo) {
		return instance.source.Get(prefab, attachTo);
	}
	
	public static void Return (GameObject prefab, GameObject prefabInstance) {
		instance.source.Return(prefab, prefabInstance);
	}
	
	// because PFX instances start all pooled-off, we typically have to call Clear then Play
	public static void Play (GameObject gameObject) {
		// An object without a ParticleSystem on its root is left untouched, not even activated.
		if (gameObject == null) {
			return;
		}
				
		ParticleSystem particles = gameObject.GetComponent<ParticleSystem>();
		if (particles != null) {
			gameObject.SetActive(true);
			particles.Clear();
			particles.Play();
		}
	}
}
