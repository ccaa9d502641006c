/*
 * Switches the shared materials of every MeshRenderer and SkinnedMeshRenderer under this object
 * between cached originals and generated alternates. Awake caches the originals, then SetState
 * picks a mode. Idle restores them; Locked applies per-slot copies of the locked material at once.
 * Damage builds arrays that all point at the damage material, and Update flashes between those and
 * the originals until the duration ends. Renderers, original arrays and generated arrays are
 * parallel lists sharing one index.
 */
using MadLevelManager;

using System.Collections.Generic;
using UnityEngine;

public class MaterialSwitch : MonoBehaviour {
	
	public enum State { Idle, Damage, Locked };
	
	/// <summary>
	/// Read once in Awake, so MaterialSwitchSourceData must have run its own Awake before this one.
	/// </summary>
	MaterialSwitchSourceData sourceData;

	List<MeshRenderer> meshRenderers;	
	List<Material[]> originalMaterials;
	List<Material[]> newMaterials;
	
	List<SkinnedMeshRenderer> skinnedMeshRenderers;
	List<Material[]> originalSkinnedMaterials;
	List<Material[]> newSkinnedMaterials;

	State state;
	/// <summary>
	/// Advanced by Track.deltaTime every frame in every state, but only Damage reads it.
	/// </summary>
	float elapsed;
	float duration;
	float rate;

	bool usingAlternateMaterial = false;
	
	void Awake () {
		sourceData = MaterialSwitchSourceData.instance;
		
		CacheMaterials(gameObject);
	}
	
	void Update () {
		elapsed += Track.deltaTime;
		
		switch (state) {
			case State.Damage:
				if (elapsed >= duration) {
					SetState(State.Idle);
				}
				else {
					// Phase is the floor of elapsed/rate, and odd means alternate. With rate 0.1
					// and duration 1, elapsed 0.05 gives phase 0 (original), 0.15 gives 1 (damage)
					// and 0.25 gives 2 (original); at 1.0 the state returns to Idle.
					bool useAlternate = (int)(elapsed / rate) % 2 == 1; // toggle
					// Renderers are written only when the phase changes, not every frame.
					if (useAlternate != usingAlternateMaterial) {
						if (useAlternate) {
							SetAlternateMaterials();
						}
						else {
							RestoreMaterials();
						}
						usingAlternateMaterial = useAlternate;
					}
				}
				break;				
		}
	}
	
	void SetAlternateMaterials () {
		for (int i = 0; i < meshRenderers.Count; i ++) {
			// Assigning sharedMaterials replaces the renderer's whole array; index i of the
			// generated lists belongs to renderer i.
			meshRenderers[i].sharedMaterials = newMaterials[i];
		}
		for (int i = 0; i < skinnedMeshRenderers.Count; i ++) {
			skinnedMeshRenderers[i].sharedMaterials = newSkinnedMaterials[i];
		}
	}
	public void RestoreMaterials () {			
		for (int i = 0; i < meshRenderers.Count; i ++) {
			meshRenderers[i].sharedMaterials = originalMaterials[i];
		}
		for (int i = 0; i < skinnedMeshRenderers.Count; i ++) {
			skinnedMeshRenderers[i].sharedMaterials = originalSkinnedMaterials[i];
		}
	}
	
	public void CacheMaterials (GameObject source) {
		// The true argument includes inactive children, and the original arrays are stored in the
		// same order as the renderers.
		meshRenderers = new List<MeshRenderer>(source.GetComponentsInChildren<MeshRenderer>(true));		
		skinnedMeshRenderers = new List<SkinnedMeshRenderer>(source.GetComponentsInChildren<SkinnedMeshRenderer>(true));
		originalMaterials = new List<Material[]>();
		originalSkinnedMaterials = new List<Material[]>();
		
		foreach (MeshRenderer renderer in meshRenderers) {
			originalMaterials.Add(renderer.sharedMaterials);
		}
		foreach (SkinnedMeshRenderer skinned in skinnedMeshRenderers) {
			originalSkinnedMaterials.Add(skinned.sharedMaterials);
		}
	}
	public void DebugCachedMaterials () {
		foreach (MeshRenderer renderer in meshRenderers) {
			Debug.Log ("[MaterialSwitch] renderer: " + renderer.name);
		}
		foreach (SkinnedMeshRenderer skinned in skinnedMeshRenderers) {
			Debug.Log ("[MaterialSwitch] skinned: " + skinned.name);
		}
	}
	
	public void SetState (State newState) {
		state = newState;
		// Resetting elapsed restarts the flash timer when Damage is entered again mid-flash.
		elapsed = 0;
		
		usingAlternateMaterial = false;
		
		switch (state) {
			case State.Idle:
				RestoreMaterials ();
				break;
				
			case State.Damage:
				// The flash starts from the originals, whatever Locked or an earlier flash left.
				RestoreMaterials ();
				GenerateMaterialLists(sourceData.damageMaterial, false);
				duration = sourceData.damageFlashDuration;
				rate = sourceData.damageFlashRate;
				break;
				
			case State.Locked:
				// Builds fresh Material instances every time Locked is entered.
				GenerateMaterialLists(sourceData.lockedMaterial, true);
				SetAlternateMaterials();
				break;
		}
	}
	
	void GenerateMaterialLists (Material material, bool copyTexturesAcross) {
		newMaterials = GenerateMaterialList (material, originalMaterials, copyTexturesAcross);
		newSkinnedMaterials = GenerateMaterialList (material, originalSkinnedMaterials, copyTexturesAcross);		
	}
	
	// only copies texture from the first one we find
	List<Material[]> GenerateMaterialList (Material material, List<Material[]> originalMaterials, bool copyTexturesAcross) {
		// Builds one array per renderer with the same slot count as its original. With
		// copyTexturesAcross each slot gets its own copy of material, and the texture, scale and
		// offset of the first property the original has among _MainTex, _Diffuse and _DiffuseMap
		// go into _Diffuse on the copy. Without it, every slot references the given material
		// itself.
		List<Material[]> materials = new List<Material[]>();
		
		string[] possibleTextures = new string[]{"_MainTex", "_Diffuse", "_DiffuseMap"};
		string targetTexture = "_Diffuse";
		
		for (int r = 0; r < originalMaterials.Count; r ++) {						
			materials.Add(new Material[originalMaterials[r].Length]);
			for (int m = 0; m < originalMaterials[r].Length; m ++) {				
				if (copyTexturesAcross) {
					// create a new instance and copy the target texture over
					materials[r][m] = new Material(material);
					for (int t = 0; t < possibleTextures.Length; t ++) {
						if (originalMaterials[r][m].HasProperty(possibleTextures[t])) {
							materials[r][m].SetTexture(targetTexture, originalMaterials[r][m].GetTexture(possibleTextures[t]));
							materials[r][m].SetTextureScale(targetTexture, originalMaterials[r][m].GetTextureScale(possibleTextures[t]));
							materials[r][m].SetTextureOffset(targetTexture, originalMaterials[r][m].GetTextureOffset(possibleTextures[t]));
							break;
						}
					}					
				}
				else {
					// just assign the alt
					materials[r][m] = material;
				}
			}
		}	
		return materials;
	}
}
