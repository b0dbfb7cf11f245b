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
		gameObject.SetActive (willEnable);
	}

}
