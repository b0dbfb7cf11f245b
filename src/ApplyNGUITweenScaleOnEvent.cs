/*
 * Replays an NGUI scale tween, configured by the settings object, each time the chosen game event
 * fires while the component is enabled.
 */
using UnityEngine;

public class ApplyNGUITweenScaleOnEvent : MonoBehaviour {

	
	
	public NGUITweenScaleSettings settings;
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
		settings.Play (gameObject);
	}




	
}
