/*
 * Names six vehicle sets as enum values, Batmobile through Croc.
 */
using UnityEngine;

public enum VehicleSets
{
    Batmobile,
    Joker,
    Penguin,
    Bane,
    Catwoman,
    Croc
}
