/*
 * Fires a burst from the assigned particle system each time the chosen game event fires while the
 * component is enabled.
 */
using UnityEngine;

public class PlayParticlesOnEvent : MonoBehaviour {





	public ParticleSystem particles;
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
		particles.enableEmission = true;
		// Emit spawns 50 particles at once, independent of the emission rate.
		particles.Emit (50);
	}

	
}
