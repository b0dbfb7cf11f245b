using UnityEngine;

/// <summary>
/// Reads the span of an AnimationCurve's keys.
/// </summary>
public static class AnimationCurveUtils
{
    /// <summary>
    /// The time of the first key, or 0 for a curve without keys.
    /// </summary>
    public static float StartTime(AnimationCurve curve)
    {
        return curve.length > 0 ? curve[0].time : 0;
    }

    /// <summary>
    /// The time of the last key, or 0 for a curve without keys.
    /// </summary>
    public static float EndTime(AnimationCurve curve)
    {
        return curve.length > 0 ? curve[curve.length - 1].time : 0;
    }
}
