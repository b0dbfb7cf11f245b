using UnityEngine;
using System.Collections;

/// <summary>
/// On start, moves the object by translationDelta from where it began, then by default destroys it.
/// </summary>
public class TranslateOnStart : MonoBehaviour
{
	// Easing to use
	public iTween.EaseType easing = iTween.EaseType.easeOutBack;
	// Duration of the translate
	public float duration = 0.5f;
	// Whether or not to use ignore the game time scale during this translation
	public bool ignoreTimeScale = true;
	// Amount to shift from its original position on play
	public Vector3 translationDelta = new Vector3(5, 2, 3);
	public bool destroyAfter = true;
	
	public bool isLocal = true;

	public float delay;

	Vector3 originalPosition;

	void Start()
	{		
		if(isLocal)
		{
			originalPosition = transform.localPosition;
		}
		else
		{
			originalPosition = transform.position;
		}
		
		// The original position is captured in the chosen space before anything moves it.
		StartCoroutine(KickOfStartPlay());
	}
	
	/// <summary>
	/// Stops pending work so no tween keeps running for a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		StopAllCoroutines();
		iTween.Stop(this.gameObject);
	}

	IEnumerator KickOfStartPlay()
	{	
		// Waits for the end of the frame, then snaps back, so first-frame changes are undone
		// before the tween.
		yield return new WaitForEndOfFrame();
		
		if(isLocal)
		{
			gameObject.transform.localPosition = originalPosition;
		}
		else
		{
			gameObject.transform.position = originalPosition;
		}
		
		//Add the float before delay if there is one to add
		if(delay>0)
		{
			yield return new WaitForSeconds(delay);
		}

		Hashtable settings = new Hashtable();
		settings.Add("position", originalPosition + translationDelta);
		settings.Add("time", duration);
		settings.Add("easeType", easing);
		settings.Add("ignoretimescale", ignoreTimeScale);
		settings.Add("isLocal", isLocal);
		
		if(destroyAfter)
		{
			settings.Add("oncomplete", "OnComplete");
		}
		
		iTween.Stop(this.gameObject, "MoveTo");
		iTween.MoveTo(this.gameObject, settings);	
	}
	
	//This is useful when you want to redo the translation for objects on start
	public void RestartAnimation()
	{
		// Restarts from the captured original position, not from the current one.
		StopAllCoroutines();
		
		StartCoroutine(KickOfStartPlay());	
	}

	/// <summary>
	/// Named by "oncomplete". Destroys the whole GameObject.
	/// </summary>
	public void OnComplete()
	{
		Destroy(gameObject);
	}
}
