using System;
using UnityEngine;

/// <summary>
/// The screen after a round. Its Play button starts the next one.
/// </summary>
public class ScoreScreen : MonoBehaviour
{
    /// <summary>
    /// A field, not an event: the toy box's mission button invokes it.
    /// </summary>
    public static Action OnPlayButtonClicked;
}
