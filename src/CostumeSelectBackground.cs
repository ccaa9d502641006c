/*
 * Holds the carousel object that CostumeSelect parents its items under.
 */
using UnityEngine;

public class CostumeSelectBackground : MonoBehaviour
{
    public GameObject carousel;
}
