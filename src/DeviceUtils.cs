using UnityEngine;

/// <summary>
/// Facts about the device for the analytics.
/// </summary>
public static class DeviceUtils
{
	public static string Platform
	{
		get { return Application.platform.ToString(); }
	}

	/// <summary>
	/// Width by height in pixels, e.g. "1280x720".
	/// </summary>
	public static string ScreenSize
	{
		get { return Screen.width + "x" + Screen.height; }
	}

	/// <summary>
	/// 0 when the screen reports no dpi.
	/// </summary>
	public static float DiagonalScreenInches
	{
		get {
			if (Screen.dpi <= 0) {
				return 0;
			}
			return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		}
	}
}
