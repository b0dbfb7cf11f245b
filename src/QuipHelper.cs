using System.Collections;
using UnityEngine;

public static class QuipHelper
{
    /// <summary>
    /// Waits the given seconds of real time, whatever the clock's speed.
    /// </summary>
    public static IEnumerator WaitASecond(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end) {
            yield return null;
        }
    }
}
