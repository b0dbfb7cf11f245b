/// <summary>
/// The studio's App Engine server.
/// </summary>
public static class AppEngineUtils
{
	/// <summary>
	/// No server address is configured in this build.
	/// </summary>
	public static string GetAppEngineUrl()
	{
		return string.Empty;
	}
}
