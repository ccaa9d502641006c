/*
 * Relays the box-open animation event to ToyViewer.OnBoxOpenAnimationComplete.
 */
using UnityEngine;

public class ToyViewerAnimationResponder : MonoBehaviour
{
    public ToyViewer viewer;

    public void SpawnModel()
    {
        viewer.OnBoxOpenAnimationComplete();
    }
}
