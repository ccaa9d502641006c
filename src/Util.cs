/*
 * Serializable inclusive integer and float ranges that each pick a random value within their
 * bounds.
 */
using UnityEngine;
using System;

[Serializable]
public struct RangeOfIntegers {
    [Tooltip("Minimum value (inclusive)")]
    public int Min;
    [Tooltip("Maximum value (inclusive)")]
    public int Max;

    public int Rand() {
        // Unity's integer Range excludes its maximum, so adding 1 makes Max reachable; Min 2 and
        // Max 5 gives 2 to 5.
        return UnityEngine.Random.Range(Min, Max + 1);
    }
}

[Serializable]
public struct RangeOfFloats {
    [Tooltip("Minimum value (inclusive)")]
    public float Min;
    [Tooltip("Maximum value (inclusive)")]
    public float Max;

    public float Rand() {
        // The float overload of Range already includes both ends, so no adjustment is needed.
        return UnityEngine.Random.Range(Min, Max);
    }
}
