/*
 * On the chosen game event, makes the TutorialHand on the same GameObject double-tap at
 * objectToHandOver's position.
 */
using UnityEngine;

public class FudgeTutorialHandOnEvent : MonoBehaviour {

	
	
	public NotifyMeOnEvent.EventName applyOnEvent;
	
	
	NotifyMeOnEvent notifier;
	bool initialised;
	public GameObject objectToHandOver;
	public bool useLocalPosition = true;
	
	void Init()
	{
		if (!initialised) {
			notifier = new NotifyMeOnEvent();
			initialised = true;
		}
	}
	
	void Start()
	{
		Debug.Log("start");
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
		Debug.Log ("apply now ! start fudging");
		// GetComponent runs on every event, so a TutorialHand must be on this GameObject whenever
		// the event fires.
		TutorialHand hand = GetComponent<TutorialHand>();
		// useLocalPosition passes the target's parent-space position; otherwise its world position
		// is passed. Both go through unchanged.
		if(useLocalPosition)
		{
			hand.DoubleTapTarget(objectToHandOver.transform.localPosition, 0.0f);
		}
		else 
		{
			hand.DoubleTapTarget(objectToHandOver.transform.position, 0.0f);
		}

	}
	
	
	
}
