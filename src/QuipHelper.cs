using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>
    /// Clears the cubes through the normal clear, a group per colour, as cleared by the quip.
    /// </summary>
    public static void DetonateCubes(IEnumerable<Cube> cubes, CubeInteraction interaction, Quip.QuipType type)
    {
        List<Cube> toClear = cubes.Distinct().ToList();
        if (toClear.Count > 0) {
            GameInteraction gameInteraction = TouchInput.activeInstance.GetComponent<GameInteraction>();
            gameInteraction.StartCoroutine(gameInteraction.ClearQuipCubes(toClear, interaction, type));
        }
    }
}
