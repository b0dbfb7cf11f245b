/*
 * Starts an iTween scale on the chosen game event and sends MessageTweenBegin. It sends
 * MessageTweenFinish from its own timer rather than from a tween callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ApplyiTweenScaleOnEvent : MonoBehaviour {

	
	
	public iTweenScaleSettings scaleSettings;	
	public NotifyMeOnEvent.EventName applyOnEvent;

	NotifyMeOnEvent notifier;
	bool initialised;
	
	void Init()
	{
		if (!initialised) {
			notifier = new NotifyMeOnEvent();
			initialised = true;
		}
	}
	
	void Start()
	{
		Init();
	}
	
	void OnEnable()
	{
		Init();
		notifier.StartListening (applyOnEvent, ApplyNow);
	}
	
	void OnDisable()
	{
		notifier.StopListening ();
	}



	void ApplyNow()
	{	
		scaleSettings.Play(gameObject);
		gameObject.SendMessage ("MessageTweenBegin", SendMessageOptions.DontRequireReceiver);
		StartCoroutine (TweenFinishTimer ());
	}

	/// <summary>
	/// Waits delay plus duration, so 0.5 + 1 gives 1.5 seconds and the finish message lines up with
	/// the tween's end. Each event starts its own timer, so overlapping events each send a finish.
	/// </summary>
	IEnumerator TweenFinishTimer ()
	{
		// With ignoreTimeScale set the wait is in real time, as the tween runs.
		if(!scaleSettings.ignoreTimeScale)
		{		
			float time = scaleSettings.delay + scaleSettings.duration;
			yield return new WaitForSeconds (time);
		}
		else
		{
			float end = Time.realtimeSinceStartup + scaleSettings.delay + scaleSettings.duration;
			while (Time.realtimeSinceStartup < end)
				yield return null;
		}
		
		gameObject.SendMessage ("MessageTweenFinish", SendMessageOptions.DontRequireReceiver);
	}
}
