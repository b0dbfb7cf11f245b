using System.Collections.Generic;
using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Rounds to the nearest whole number, halves always upwards, whatever the platform's
    /// rounding mode.
    /// </summary>
    public static int RoundToIntWithBias(float value)
    {
        return Mathf.FloorToInt(value + 0.5f);
    }

    /// <summary>
    /// The middle value; with an even count, the mean of the two middle values, rounded down.
    /// None gives 0.
    /// </summary>
    public static int Median(List<int> values)
    {
        if (values.Count == 0) {
            return 0;
        }
        List<int> sorted = new List<int>(values);
        sorted.Sort();
        int middle = sorted.Count / 2;
        return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2;
    }

    /// <summary>
    /// Component by component: (a.x * b.x, a.y * b.y, a.z * b.z).
    /// </summary>
    public static Vector3 Multiply(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
}
