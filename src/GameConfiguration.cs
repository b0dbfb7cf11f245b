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

    /// <summary>
    /// Settings a web page's URL carries; a build that is not on a web page has none.
    /// </summary>
    public static class AppUrl
    {
        public static string MixpanelToken()
        {
            return string.Empty;
        }
    }
}
