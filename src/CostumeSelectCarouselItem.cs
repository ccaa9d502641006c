/*
 * Builds one carousel entry for a character: Initialise spawns the model under modelHolder, strips
 * its Animators, caches its materials and shows the locked look or the light effect by unlock
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostumeSelectCarouselItem : MonoBehaviour
{
    [HideInInspector]
    public CostumeSelect costumeSelect;

    [HideInInspector]
    public CharacterData characterData;

    public GameObject modelHolder;
    public Animator modelAnimator;
    public GameObject lightPFX;
    public MaterialSwitch materialSwitch;

    public void Initialise(CostumeSelect costumeSelect, CharacterData characterData)
    {
        this.name = characterData.identifier;

        this.costumeSelect = costumeSelect;
        this.characterData = characterData;

        if (modelHolder != null)
        {
            GameObject model = characterData.Create();
            model.transform.SetParent(modelHolder.transform, false);

            // Passing true includes inactive children, so no Animator anywhere in the model is
            // left running.
            Animator[] animators = model.GetComponentsInChildren<Animator>(true);
            foreach (Animator animator in animators)
            {
                GameObject.Destroy(animator);
            }

            UnityUtil.SetLayerRecursive(model, modelHolder);

            // Materials are cached before the locked state is applied, so
            // CostumeSelect.PurchaseCostume can restore them after a purchase.
            materialSwitch.CacheMaterials(model);
        }

        if(PlayerSaveData.IsCharacterUnlocked(characterData))
        {
            lightPFX.SetActive(true);
        }
        else
        {
            materialSwitch.SetState(MaterialSwitch.State.Locked);
            lightPFX.SetActive(false);
        }
    }

    public void OnCostumeCarouselItemSelected()
    {
        costumeSelect.OnCostumeCarouselItemSelected(characterData);
    }
}
