using UnityEngine;

/// <summary>
/// Slows the clock by a factor and undoes it; factors stack, carry over a pause and stay on top
/// of the speed that TimeManager's tweens set.
/// </summary>
public static class TimeScale
{
    /// <summary>
    /// The product of the factors in force.
    /// </summary>
    public static float factor { get; private set; } = 1f;

    public static void ScaleTime(float factor)
    {
        TimeScale.factor *= factor;
        PauseMenuManager.timeScale *= factor;
    }

    public static void UnscaleTime(float factor)
    {
        TimeScale.factor /= factor;
        PauseMenuManager.timeScale /= factor;
    }
}
