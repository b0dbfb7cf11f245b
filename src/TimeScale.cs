using UnityEngine;

/// <summary>
/// Slows the clock by a factor and undoes it; factors stack.
/// </summary>
public static class TimeScale
{
    public static void ScaleTime(float factor)
    {
        Time.timeScale *= factor;
    }

    public static void UnscaleTime(float factor)
    {
        Time.timeScale /= factor;
    }
}
