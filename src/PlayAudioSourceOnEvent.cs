/*
 * Plays the AudioSource on this GameObject each time the chosen game event fires while the
 * component is enabled.
 */
using UnityEngine;

public class PlayAudioSourceOnEvent : MonoBehaviour {




	

	public NotifyMeOnEvent.EventName applyOnEvent;

	NotifyMeOnEvent notifier;
	bool initialised;
	AudioSource source;
	
	void Init()
	{
		if (!initialised) {
			notifier = new NotifyMeOnEvent();
			initialised = true;
			// Cached once, so an AudioSource must be on this GameObject by the first OnEnable.
			source = GetComponent<AudioSource>();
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
		source.Play();
	}

}
