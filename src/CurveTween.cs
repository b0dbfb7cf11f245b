/*
 * Coroutine moving a transform by an offset along a curve, playing an optional sound once after a
 * delay; isRunning marks it in progress.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CurveTween
{
	public AnimationCurve curve;
	public float duration;
	public bool isRunning { get; private set; }
	public SFXRandomClip sound;
	public float delayToPlaySound;
	
	protected bool havePlayedSound;
	
	public IEnumerator RunAnimation(Transform target, Vector3 translate, float speed = 1f)
	{
		havePlayedSound = false;
		if(sound == null)
		{
			havePlayedSound = true;
		}
		
		isRunning = true;

		Vector3 from = target.localPosition;
		Vector3 to = target.localPosition + translate;

		float time = Time.deltaTime;
		// speed scales the length: duration 0.5 with speed 2 gives 1 second, and the sound delay
		// scales the same way.
		float totalTime = duration * speed;
		
		float adjustedDelayTimeToSound = delayToPlaySound * speed;
		
		while (time < totalTime)
		{
			Vector3 pos = Vector3.Lerp(from, to, curve.Evaluate(time / totalTime));
				
			target.localPosition = pos;
				
			yield return new WaitForEndOfFrame();

			time += Time.deltaTime;
			
			if(!havePlayedSound && time >= adjustedDelayTimeToSound)
			{
				sound.Play();
				havePlayedSound = true;
			}
		}

		// Snaps to the exact end, since the loop stops before the curve is evaluated at 1.
		target.localPosition = to;
		
		isRunning = false;
	}
}
