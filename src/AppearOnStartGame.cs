/*
 * Hides the object until TimeManager.OnStartGame fires, then shows it at its saved scale and
 * removes itself.
 */
using UnityEngine;

public class AppearOnStartGame : MonoBehaviour
{
	Vector3 originalScale;

	void Start()
	{
		TimeManager.OnStartGame += StartPlay;

		originalScale = transform.localScale;
		transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		TimeManager.OnStartGame -= StartPlay;
	}

	protected void StartPlay()
	{
		gameObject.SetActive(true);
		transform.localScale = originalScale;
		TimeManager.OnStartGame -= StartPlay;
		// Removes only this component; the revealed object stays.
		DestroyObject(this);
	}
}
