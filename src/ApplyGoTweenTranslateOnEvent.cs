/*
 * Moves the object within its parent's space with a Go tween whenever the chosen game event fires,
 * while the component is enabled.
 */
using UnityEngine;

public class ApplyGoTweenTranslateOnEvent : MonoBehaviour {





	public float delay;
	public float duration;
	public Vector3 from;
	public Vector3 to;
	public GoEaseType easeType;
	public NotifyMeOnEvent.EventName applyOnEvent;


	NotifyMeOnEvent notifier;
	bool initialised;
	
	/// <summary>
	/// Builds the notifier once for the component's life, so repeated enable and disable cycles
	/// reuse the same one.
	/// </summary>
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
		// DontRequireReceiver drops the message silently when nothing handles it.
		// MessageTweenFinish is sent later from onComplete.
		gameObject.SendMessage ("MessageTweenBegin", SendMessageOptions.DontRequireReceiver);
		transform.localPosition = from;
		
		Go.to (transform, 
		       duration,
		       new GoTweenConfig ()
		       .setDelay (delay)
		       .setUpdateType (GoUpdateType.TimeScaleIndependentUpdate)
		       .setEaseType (easeType)
		       .localPosition (to, false)
		       .onComplete (obj => { gameObject.SendMessage ("MessageTweenFinish", SendMessageOptions.DontRequireReceiver); }) );
	}
	


	
}
