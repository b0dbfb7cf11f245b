using UnityEngine;

public static class InputExtension
{
	/// <summary>
	/// True in the frame the back key (Escape on Android) is released, or a simulated one.
	/// </summary>
	public static bool IsBackReleased()
	{
		return Input.GetKeyUp(KeyCode.Escape) || InputBroker.GetKeyUp(KeyCode.Escape);
	}
}
