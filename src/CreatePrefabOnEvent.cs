/*
 * Spawns a copy of the prefab on each matching event, optionally inside a container. It listens
 * from Awake until the object is destroyed.
 */
using UnityEngine;

public class CreatePrefabOnEvent : MonoBehaviour {

	public GameObject prefab;
	public NotifyMeOnSpecificEvent notify;
	public Transform createInContainer;

	// Use this for initialization
	void Awake () {
		notify.StartListening (OnNotify);
	}

	void OnDestroy ()
	{
		notify.StopListening ();
	}

	void OnNotify()
	{
		GameObject bleep = Object.Instantiate (prefab) as GameObject;
		if (createInContainer != null) {
			Transform bleepTrans = bleep.transform;
			Vector3 blah = bleepTrans.localPosition;
			Quaternion rotBlah = bleepTrans.localRotation;
			Vector3 scaBlah = bleepTrans.localScale;

			// Setting parent keeps the world pose, so the prefab's local values are saved and
			// restored to make them relative to the container.
			bleepTrans.parent = createInContainer;
			bleepTrans.localPosition = blah;
			bleepTrans.localRotation = rotBlah;
			bleepTrans.localScale = scaBlah;
		}
	}
}
