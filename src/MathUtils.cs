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
}
