using UnityEngine;

/// <summary>
/// The in-game pause menu.
/// </summary>
public class PauseMenuManager : MonoBehaviour
{
    private static bool paused;

    public static bool IsPaused()
    {
        return paused;
    }
}
