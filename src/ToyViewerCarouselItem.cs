/*
 * Holds the per-toy data a carousel entry gives ToyViewer: text keys, SKU, box prefab, model or
 * sprite resource names and camera profile. Its select handler forwards the entry to the viewer
 * and plays a sound.
 */
using UnityEngine;

public class ToyViewerCarouselItem : MonoBehaviour
{
    public ToyViewer viewer;

    public string displayName;
    public string displayUniverse;
    public string displayType;
    public string skuName;
    public string skuNumber;

    public Sprite moreInfoSprite;

    public GameObject boxPrefab;

    public string toyPrefabName;
    public string toySpriteNameA;
    public string toySpriteNameB;

    public GameObject activeNode;
    public GameObject inactiveNode;

    public ModelViewerInputHandler.CameraProfile cameraProfile;

    public void OnToyCarouselItemSelected()
    {
        viewer.OnToyCarouselItemSelected(this);
        AudioController.Play("UI_SelectItem");
    }
}
