using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Key presses made by the game itself (an overlay click standing for back). A press made during
/// one frame, or between frames, is released in the next frame.
/// </summary>
public static class InputBroker
{
	private static readonly Dictionary<KeyCode, int> pressedOnFrame = new Dictionary<KeyCode, int>();

	public static void SimulateKeyPress(KeyCode key)
	{
		pressedOnFrame[key] = Time.frameCount;
	}

	public static bool GetKeyUp(KeyCode key)
	{
		int frame;
		return pressedOnFrame.TryGetValue(key, out frame) && frame == Time.frameCount - 1;
	}
}
