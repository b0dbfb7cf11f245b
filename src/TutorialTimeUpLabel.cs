using UnityEngine;

/// <summary>
/// Sits beside the time-up caption; for a while it shows a tutorial's own text instead.
/// </summary>
public class TutorialTimeUpLabel : MonoBehaviour
{
    private static string overrideText;
    private static float overrideUntil;

    public static void OverrideLabelForTime(string text, float seconds)
    {
        overrideText = text;
        overrideUntil = Time.realtimeSinceStartup + seconds;
    }

    void OnDestroy()
    {
        overrideUntil = 0;
    }

    void LateUpdate()
    {
        UILabel label = GetComponent<UILabel>();
        if (Time.realtimeSinceStartup < overrideUntil && label.enabled) {
            label.text = overrideText;
        }
    }
}
