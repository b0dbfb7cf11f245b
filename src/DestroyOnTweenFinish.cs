/*
 * Destroys the whole GameObject, not only this component, when MessageTweenFinish is called.
 */
using UnityEngine;

public class DestroyOnTweenFinish : MonoBehaviour
{
	public void MessageTweenFinish()
	{
		Destroy(gameObject);
	}
}
