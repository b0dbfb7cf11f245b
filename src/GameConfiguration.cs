using UnityEngine;

/// <summary>
/// Where the game runs.
/// </summary>
public static class GameConfiguration
{
    /// <summary>
    /// True when the game runs in the editor, where development tools are shown.
    /// </summary>
    public static bool IsInDevelopmentEnvironment()
    {
        return Application.isEditor;
    }
}
