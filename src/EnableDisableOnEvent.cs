using UnityEngine;

public class EnableDisableOnEvent : MonoBehaviour {

	public MonoBehaviour target;
	public bool willEnable;
	public NotifyMeOnSpecificEvent notify;
	
	void Awake ()
	{
		// It stays subscribed for the whole lifetime, so an inactive object can still be
		// re-enabled.
		notify.StartListening (OnNotify);
	}
	void OnDestroy ()
	{
		notify.StopListening ();
	}
	void OnNotify()
	{
		// With no target component, its own object is shown or hidden.
		if (target != null)
			target.enabled = willEnable;
		else
			gameObject.SetActive (willEnable);
	}

}
