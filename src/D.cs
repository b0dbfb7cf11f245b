using UnityEngine;

/// <summary>
/// Debug logging shorthand.
/// </summary>
public static class D
{
	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
