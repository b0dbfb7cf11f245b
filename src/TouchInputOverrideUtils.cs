using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TouchInputOverrideUtils
{
    /// <summary>
    /// The override's touches in the given phase. An override tells only its current touches,
    /// so those are the ones about to be handled.
    /// </summary>
    public static IEnumerable<TouchData> GetFutureTouches(ITouchInputOverride source, float secondsAhead, TouchPhase phase)
    {
        return source.touches.Where(t => t.phase == phase).ToList();
    }
}
