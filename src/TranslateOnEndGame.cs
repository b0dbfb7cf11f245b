using UnityEngine;
using System.Collections;

/// <summary>
/// Slides between gamePosition and gameOverPosition as rounds start and end. Handlers are hooked
/// only while the component is enabled.
/// </summary>
public class TranslateOnEndGame : MonoBehaviour {
	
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
	// Delay before tween on game end
	public float delayOnEndGame;
	// Delay before tween on game start
	public float delayOnPlayGame;	
	// True for triggering EndPlay on time runs out, false for game complete (no cubes left)
	public bool triggerOnTimeRunsOut;
	// Calls these methods before calling the start/end translation
	public string callBeforeGameOver;
	public string callAfterGameOver;
	public string callBeforeGameStart;
	public string callAfterGameStart;
	// when Scale/Translate On EndEvent occurs there 
	// are some panels that we don't want moving to the game over position
	public bool ignoreOnEndGame = false;
	
	public System.Action OnTranslateStart;
	
	public Vector3 gamePosition = new Vector3(0, 0, 0);
	public Vector3 gameOverPosition = new Vector3(0, 0, 0);
	
	// Allows you to set the distance threshold at which this is considered finished
	public float distanceSqToConsiderFinished = 25;
	public bool positionOnEnabled = true;
	
	// Whether or not to jump to the end when the round quit is issued (used on win screen)
	public bool moveInstantlyOnRoundQuit = false;
	
	void OnEnable()
	{
		if(positionOnEnabled)
		{
			// On enable, jumps to the spot the current game state expects.
			if(TimeManager.instance.isPlaying || TimeManager.instance.isGameEnding)
			{
				transform.localPosition = gamePosition;
			}
			else
			{
				transform.localPosition = gameOverPosition;
			}
		}
		
		TimeManager.BeforeStartGame += StartPlay;

		// OnDisable uses the same flag to choose the event, so keep it fixed while enabled.
		if(!triggerOnTimeRunsOut)
		{
			TimeManager.OnGameOver += EndPlay;
		}
		else
		{
			TimeManager.OnTimeRunsOut += EndPlay;
		}
		
		//This will be reached on round quit. Useful for testing
		TimeManager.OnGameQuit += ForceEndPlay;
	}

	void OnDisable()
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
		
		TimeManager.OnGameQuit -= ForceEndPlay;
	}
	
	public void StartPlay()
	{	
		StartCoroutine(KickOfStartPlay());
	}
	
	IEnumerator KickOfStartPlay()
	{
		// Already in place, so skip the tween but still send the after-start message.
		if(IsNearStart())
		{			
			DoneStartPlay();
			yield break;
		}
		
		// Otherwise restart from the game-over position so the tween covers the full path.
		gameObject.transform.localPosition = gameOverPosition;
		
		if(delayOnPlayGame > 0)
		{
			yield return new WaitForSeconds(delayOnPlayGame);
		}

		if(!string.IsNullOrEmpty(callBeforeGameStart))
		{
			// SendMessage reaches components on this GameObject only.
			SendMessage(callBeforeGameStart);	
		}
		
		Hashtable settings = new Hashtable();
		settings.Add("position", gamePosition);
		settings.Add("time", durationOnPlayGame);
		settings.Add("easeType", easingOnPlayGame);
		settings.Add("ignoretimescale", ignoreTimeScale);
		settings.Add("isLocal", true);
		settings.Add("onComplete", "DoneStartPlay");
		
		iTween.MoveTo(gameObject, settings);
	}
	
	public void EndPlay()
	{
		if(ignoreOnEndGame)
		{
			return;
		}
		
		StartCoroutine(KickOfEndPlay());
	}
	
	public void ForceToStart()
	{
		gameObject.transform.localPosition = gamePosition;
	}
	
	public void ForceToEnd()
	{
		gameObject.transform.localPosition = gameOverPosition;
	}
	
	public bool IsNearStart()
	{
		// Squared distance, so the default 25 means within 5 units.
		return Vector3.SqrMagnitude(gameObject.transform.localPosition - gamePosition) < distanceSqToConsiderFinished;
	}
	
	public bool IsNearEnd()
	{
		return Vector3.SqrMagnitude(gameObject.transform.localPosition - gameOverPosition) < distanceSqToConsiderFinished;
	}

	//called when the round is forceably quit... i.e. back button
	public void ForceEndPlay()
	{
		// With moveInstantlyOnRoundQuit set, snaps into place with no delay, tween or messages.
		if(!moveInstantlyOnRoundQuit)
		{
			StartCoroutine(KickOfEndPlay());
		}
		else
		{
			gameObject.transform.localPosition = gameOverPosition;	
		}
	}

	public IEnumerator KickOfEndPlay()
	{
		// Already at the game-over spot, so nothing runs, not even OnTranslateStart or the after
		// message.
		if(IsNearEnd())
		{			
			yield break;
		}
		
		gameObject.transform.localPosition = gamePosition;	
		
		// Raised before the delay and before the tween starts.
		if(OnTranslateStart != null)
			OnTranslateStart();
			
		if(delayOnEndGame > 0)
		{
			yield return new WaitForSeconds(delayOnEndGame);
		}
		
		if(!string.IsNullOrEmpty(callBeforeGameOver))
		{
			SendMessage(callBeforeGameOver);	
		}
		
		Hashtable settings = new Hashtable();
		settings.Add("position", gameOverPosition);
		settings.Add("isLocal", true);
		settings.Add("time", durationOnEndGame);
		settings.Add("easeType", easingOnEndGame);
		settings.Add("ignoretimescale", ignoreTimeScale);
		settings.Add("onComplete", "DoneEndPlay");

		iTween.MoveTo(gameObject, settings);
	}
	
	/// <summary>
	/// Named as the iTween onComplete target in the settings, so renaming it breaks the callback.
	/// </summary>
	void DoneStartPlay()
	{
		//reached call after method on game start, if available
		if(!string.IsNullOrEmpty(callAfterGameStart))
		{
			SendMessage(callAfterGameStart);	
		}
	}
	
	void DoneEndPlay()
	{
		//reached call after method on game end, if available
		if(!string.IsNullOrEmpty(callAfterGameOver))
		{
			SendMessage(callAfterGameOver);	
		}
	}
}
