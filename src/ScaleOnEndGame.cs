using UnityEngine;
using System.Collections;

/// <summary>
/// Scales the object in when a round starts and out when it ends or is quit, activating it first.
/// </summary>
public class ScaleOnEndGame : MonoBehaviour
{
	// Easing to use when the game is over
	public iTween.EaseType easingOnEndGame = iTween.EaseType.easeOutBack;
	// Easing to use when the game begins
	public iTween.EaseType easingOnPlayGame = iTween.EaseType.easeInBack;
	// Duration of the scale when the game is over
	public float durationOnEndGame = 0.5f;
	// Duration of the scale when the game begins
	public float durationOnPlayGame = 0.5f;
	// Whether or not to use ignore the game time scale during this translation
	public bool ignoreTimeScale = true;	
	// How much bigger or smaller to shrink the object 
	public float scaleAmount = 2;
	// When the game is over, do you want a different scale than on game start?
	public Vector3 scaleOnEndGame = Vector3.one * 0.001f;
	public Vector3 scaleOnPlayGame = Vector3.one;
	public float delayOnEndGame;
	public float delayOnPlayGame;	
	Vector3 originalScale;
	public bool useSpecifiedScales;
	// Will trigger play on game over instead of all gone
	public bool triggerOnTimeRunsOut;
	
	void Start()
	{
		// A target with any zero axis becomes 0.001 on all axes. For example, (1,0,1) has a
		// product of 0 and is replaced.
		if(Mathf.Approximately(scaleOnEndGame.x * scaleOnEndGame.y * scaleOnEndGame.z, 0))
		{
			scaleOnEndGame = Vector3.one * 0.001f;
		}
		
		if(Mathf.Approximately(scaleOnPlayGame.x * scaleOnPlayGame.y * scaleOnPlayGame.z, 0))
		{
			scaleOnPlayGame = Vector3.one * 0.001f;
		}

		// The start scale is the size restored on play. The end size is this times scaleAmount.
		originalScale = transform.localScale;

		TimeManager.BeforeStartGame += StartPlay;
		
		if(!triggerOnTimeRunsOut)
		{
			TimeManager.OnGameOver += EndPlay;
		}
		else
		{
			TimeManager.OnTimeRunsOut += EndPlay;
		}
		
		//This will be reached on round quit. Useful for testing. Scales cubes down
		TimeManager.OnGameQuit += EndPlay;
	}
	
	/// <summary>
	/// Reads triggerOnTimeRunsOut again, so it must still hold its Start value or the wrong event
	/// is unsubscribed.
	/// </summary>
	void OnDestroy()
	{
		TimeManager.BeforeStartGame -= StartPlay;
		
		if(!triggerOnTimeRunsOut)
		{
			TimeManager.OnGameOver -= EndPlay;
		}
		else
		{
			TimeManager.OnTimeRunsOut -= EndPlay;
		}
		
		//This will be reached on round quit. Useful for testing. Scales cubes down
		TimeManager.OnGameQuit -= EndPlay;
	}
	
	public void StartPlay()
	{	
		// Activated first, because a coroutine cannot be started on an inactive object.
		gameObject.SetActive(true);
		StartCoroutine(KickOfStartPlay());
	}
	
	IEnumerator KickOfStartPlay()
	{				
		Vector3 scaleToUse = originalScale;
		
		if(useSpecifiedScales)
		{
			scaleToUse = scaleOnPlayGame;
			// Snaps to the end scale so the tween always runs from the end size to the play size.
			gameObject.transform.localScale = scaleOnEndGame;
		}
		
		if(delayOnPlayGame > 0)
		{
			yield return new WaitForSeconds(delayOnPlayGame);
		}
		
		Hashtable scaleSettings = new Hashtable();
		scaleSettings.Add("scale", scaleToUse);
		scaleSettings.Add("time", durationOnPlayGame);
		scaleSettings.Add("easeType", easingOnPlayGame);
		scaleSettings.Add("ignoretimescale", ignoreTimeScale);
		scaleSettings.Add("onComplete", "TransitionComplete");
		
		// Stops any running scale tween so the two don't fight.
		iTween.Stop(gameObject,"scale");
		iTween.ScaleTo(gameObject, scaleSettings);
	}

	public void EndPlay()
	{	
		gameObject.SetActive(true);
		StartCoroutine(KickOfEndPlay());
	}

	public IEnumerator KickOfEndPlay()
	{
		Vector3 scaleToUse = originalScale * scaleAmount;
		
		if(useSpecifiedScales)
		{
			scaleToUse = scaleOnEndGame;
			gameObject.transform.localScale = scaleOnPlayGame;
		}
		
		if(delayOnEndGame > 0)
		{
			yield return new WaitForSeconds(delayOnEndGame);
		}
		
		Hashtable scaleSettings = new Hashtable();
		scaleSettings.Add("scale", scaleToUse);
		scaleSettings.Add("time", durationOnEndGame);
		scaleSettings.Add("easeType", easingOnEndGame);
		scaleSettings.Add("ignoretimescale", ignoreTimeScale);
		scaleSettings.Add("onComplete", "TransitionComplete");

		iTween.Stop(gameObject,"scale");
		iTween.ScaleTo(gameObject, scaleSettings);
	}
	
	/// <summary>
	/// iTween calls this when a scale finishes. The object stays active unless the smaller of lossy
	/// x and y is zero. z is not checked.
	/// </summary>
	public void TransitionComplete()
	{
		Vector3 scale = gameObject.transform.lossyScale;
		
		float xyzProduct = Mathf.Abs(Mathf.Min(scale.x, scale.y));
		
		//Turn off the game object if scaled down to zero
		gameObject.SetActive(xyzProduct > 0);
	}
}
