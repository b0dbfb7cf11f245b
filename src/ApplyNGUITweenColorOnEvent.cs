/*
 * Plays an NGUI colour tween on this object when the chosen game event fires, optionally after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ApplyNGUITweenColorOnEvent : MonoBehaviour {

	
	public float delay;
	public NGUITweenColorSettings settings;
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

	void ApplyNow ()
	{
		// StopAllCoroutines drops a pending delayed play, so with delay 1, events 0.5 s apart give
		// one play at 1.5 s. A delay of zero or less plays at once.
		if (delay > 0) {
			StopAllCoroutines();
			StartCoroutine(ApplyWithDelay ());
		} else {
			settings.Play(gameObject);
		}
	}

	IEnumerator ApplyWithDelay ()
	{
		yield return new WaitForSeconds (delay);
		settings.Play (gameObject);
	}



	
}
