/*
 * Scales the object with a Go tween whenever the chosen game event fires, and listens only while
 * the component is enabled.
 */
using UnityEngine;

public class ApplyGoTweenScaleOnEvent : MonoBehaviour {





	public float scaleDelay;
	public float scaleDuration;
	public Vector3 scaleFrom;
	public Vector3 scaleTo;
	public GoEaseType easeType;
	public NotifyMeOnEvent.EventName applyOnEvent;


	NotifyMeOnEvent notifier;
	bool initialised;
	
	/// <summary>
	/// Creates the notifier once. OnEnable runs before Start, so the call from OnEnable is the one
	/// that first builds it.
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
		gameObject.SendMessage ("MessageTweenBegin", SendMessageOptions.DontRequireReceiver);
		// Snapping to scaleFrom first makes every replay start at the same size, even while
		// scaleDelay is still counting.
		transform.localScale = scaleFrom;
		
		Go.to (transform, 
		       scaleDuration,
		       new GoTweenConfig ()
		       .setDelay (scaleDelay)
		       .setUpdateType (GoUpdateType.TimeScaleIndependentUpdate)
		       .setEaseType (easeType)
		       .scale (scaleTo, false)
		       .onComplete (obj => { gameObject.SendMessage ("MessageTweenFinish", SendMessageOptions.DontRequireReceiver); }) );
	}



	
}
