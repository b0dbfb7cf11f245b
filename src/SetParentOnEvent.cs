using UnityEngine;
using System.Collections;

public class SetParentOnEvent : MonoBehaviour
{	
	public Transform newParent;
	public NotifyMeOnEvent.EventName applyOnEvent;
	
	NotifyMeOnEvent notifier;
	bool initialised;
	
	/// <summary>
	/// Start or OnEnable may run first, so both create the notifier, once.
	/// </summary>
	private void Init()
	{
		if (!initialised)
		{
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
		notifier.StartListening(applyOnEvent, ApplyNow);
	}

	void OnDisable()
	{
		notifier.StopListening();
	}

	void ApplyNow()
	{
		StartCoroutine(ApplyProper());
	}
	
	IEnumerator ApplyProper()
	{
		// Reparents at the end of the frame, not during the event.
		yield return new WaitForEndOfFrame();
		
		Transform oldParent = transform.parent;
		Vector3 scale = oldParent != null ? oldParent.localScale : Vector3.one;
		
		// Unity keeps the world transform on reparent. Setting the old parent to scale one keeps
		// its scale out of the child's new local scale, and the old scale is restored afterwards.
		// An object at the scene root has no old parent to scale.
		if (oldParent != null)
			oldParent.localScale = Vector3.one;
		transform.parent = newParent;
		
		if (oldParent != null)
			oldParent.localScale = scale;
	}
}
