/*
 * Menu helpers that seat a model under a holder, show a rarity label and fill a row of stars.
 * InitialiseModel seats the model at an identity local transform and copies the holder's layer to
 * the model and all its descendants.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class UIUtil
{
    // In VehiclePart.Rarity order.
    private static readonly string[] rarityNames = { "COMMON", "RARE", "EPIC" };

    public static void InitialiseModel(GameObject model, GameObject holder)
    {
        // Passing false keeps the local values, so the holder's scale and rotation apply to the
        // model.
        model.transform.SetParent(holder.transform, false);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;

        UnityUtil.SetLayerRecursive(model, holder);
    }

    public static void InitialiseRarity(Text text, int rarity)
    {
        // Out-of-range numbers are clamped before indexing, so -1 shows COMMON and 7 shows EPIC
        // instead of throwing.
        text.text = LocManager.Translate(rarityNames[Mathf.Clamp(rarity, 0, rarityNames.Length - 1)]);
    }

    /// <summary>
    /// Child 0 of each star is the filled graphic and child 1 the empty one.
    /// </summary>
    public static void InitialiseStarRating(List<GameObject> stars, int count, bool hideEmpty)
    {
        for (int i = 0; i < stars.Count; ++i)
        {
            bool filled = i < count;
            stars[i].transform.GetChild(0).SetActive(filled);
            stars[i].transform.GetChild(1).SetActive(!filled);
            // With hideEmpty, unfilled stars vanish entirely; e.g. count 2 over five stars fills
            // stars 0 and 1 and hides 2 to 4.
            stars[i].SetActive(filled || !hideEmpty);
        }
    }
}
