/*
 * Moves the object from its local position plus fromOffset back to where it was, after stopping
 * any iTween already running on it.
 */
using UnityEngine;
using System.Collections;

public class TweenFrom : MonoBehaviour
{
	public Vector3 fromOffset;
	public float delay;
	public float duration;
	public iTween.EaseType easeType;

	public void BeginTween()
	{
		GameObject go = gameObject;
		Transform t = go.transform;

		Hashtable hash = new Hashtable();
		hash.Add("position", t.localPosition + fromOffset);
		hash.Add("time", duration);
		hash.Add("delay", delay);
		hash.Add("easeType", easeType);
		hash.Add("isLocal", true);

		iTween.Stop (go);
		iTween.MoveFrom(go, hash);
	}
}
