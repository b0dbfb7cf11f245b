using System;
using System.Collections;
using UnityEngine;

public static class AnimationUtils
{
	/// <summary>
	/// Plays the clip to its end and then calls onComplete. With useTimeScale false the clip is
	/// stepped by real time, so it plays while the game is paused. It takes at least one frame.
	/// </summary>
	public static IEnumerator Play(Animation animation, string clipName, bool useTimeScale, Action onComplete)
	{
		AnimationState state = animation[clipName];
		animation.Play(clipName);
		float start = useTimeScale ? Time.time : Time.realtimeSinceStartup;
		float length = state != null ? state.length : 0f;
		do {
			float now = useTimeScale ? Time.time : Time.realtimeSinceStartup;
			if (state != null) {
				state.time = now - start;
			}
			yield return null;
		} while ((useTimeScale ? Time.time : Time.realtimeSinceStartup) - start < length);

		if (onComplete != null) {
			onComplete();
		}
	}
}
