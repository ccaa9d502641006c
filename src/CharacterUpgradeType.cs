/*
 * Lists three upgrade kinds: batarangs, magnet and shield.
 */
using UnityEngine;

public enum CharacterUpgradeType
{
    Batarangs,
    Magnet,
    Shield
}
