/*
 * Wraps the GenericObjectPool on this object in static calls under the name "TrackKitPool"; the
 * instance is set in Awake and cleared on destroy, so calls work only while one exists.
 */
using MadLevelManager;

using UnityEngine;

// for pooling/recycling TrackKitObjects

public class TrackKitPool : MonoBehaviour {

	static TrackKitPool instance;
	
	GenericObjectPool source;
		
	void Awake () {
		instance = this;
		source = GetComponent<GenericObjectPool>();
		source.Initialise("TrackKitPool");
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
}
