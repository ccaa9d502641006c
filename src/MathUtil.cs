using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// A random int in [0, count) that differs from last when count > 1; a last outside the range
    /// excludes nothing.
    /// </summary>
    public static int RandomNoRepeat(int count, int last)
    {
        if (count <= 1 || last < 0 || last >= count)
        {
            return Random.Range(0, count);
        }

        // Draws from the count - 1 other values and skips over last.
        int value = Random.Range(0, count - 1);
        return value >= last ? value + 1 : value;
    }
}
