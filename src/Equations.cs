using UnityEngine;

/// <summary>
/// Penner's easing equations: the value at time t of a change from begin by change over duration.
/// </summary>
public static class Equations
{
    public static float ChangeFloat(float t, float begin, float change, float duration, Ease ease)
    {
        return begin + change * Eased(Mathf.Clamp01(t / duration), ease);
    }

    /// <summary>
    /// The eased fraction of the change done at fraction p of the time.
    /// </summary>
    static float Eased(float p, Ease ease)
    {
        switch (ease) {
            case Ease.EaseInQuad: return p * p;
            case Ease.EaseOutQuad: return 1 - (1 - p) * (1 - p);
            case Ease.EaseInOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
            case Ease.EaseInCubic: return p * p * p;
            case Ease.EaseOutCubic: return 1 - Mathf.Pow(1 - p, 3);
            case Ease.EaseInOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - 4 * Mathf.Pow(1 - p, 3);
            case Ease.EaseInSine: return 1 - Mathf.Cos(p * Mathf.PI / 2);
            case Ease.EaseOutSine: return Mathf.Sin(p * Mathf.PI / 2);
            case Ease.EaseInOutSine: return (1 - Mathf.Cos(p * Mathf.PI)) / 2;
            case Ease.EaseInExpo: return p == 0 ? 0 : Mathf.Pow(2, 10 * (p - 1));
            case Ease.EaseOutExpo: return p == 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);
            case Ease.EaseInOutExpo:
                if (p == 0 || p == 1) {
                    return p;
                }
                return p < 0.5f ? Mathf.Pow(2, 20 * p - 10) / 2 : (2 - Mathf.Pow(2, -20 * p + 10)) / 2;
            default: return p;
        }
    }
}
