/*
 * Drives the moves bar during a game. While updating is on, each frame sets the progress bar to
 * movesRemaining over maxMoves and shows the count with a suffix. Below the flash threshold it
 * also pulses the bar colour and raises TimeUpEvent once. TimeManager events turn updating on
 * (start, restart) and off (game over, quit), and each start resets the bar length, position,
 * colour and flashing state.
 */
using UnityEngine;
using Sgp;

public class MovesCountDown : MonoBehaviour
{
	/// <summary>
	/// The bar length is scaled by the cube container's x scale over this value. With a default
	/// length of 400 and a container scale of 0.35, the bar becomes 400 * 0.35 / 0.7 = 200.
	/// </summary>
	public float						defaultCubeContainerScale = 0.7f;
	
	public UILabel						movesInWorld;
    public UILabel movesTitle;
	public UISprite						timeBarSprite;
	
	public int							flashAtMoves = 5;

	public float 						scaleNumberFrom = 1f;
	public float 						scaleNumberTo = 1f;
	public iTween.EaseType				numberFlashEasing;
	
	public Color						backingColour = Color.white;
	public Ease							barFlashEasingOn = Ease.EaseInOutSine;
	public Ease							barFlashEasingOff = Ease.EaseInOutSine;
	public Color 						movesBarNormalColour = Color.white;
	public Color 						movesBarFlashColour = Color.red;
	public float						barFlashDurationOn = 0.5f;
	public float						barFlashDurationOff = 0.5f;

	public Vector3						labelOffestInBar;
	public Vector3						labelOffestOutside;
	
	/// <summary>
	/// Set once the moves drop below flashAtMoves and cleared only by ResetMovesBar, so TimeUpEvent
	/// fires once per game.
	/// </summary>
	protected bool						_begunFlashing = false;
	protected bool						_shouldUpdate;
	
	private float						defaultLength;
	
	private TimeManager					timeManager;
    private string previousText = string.Empty;
	private ProgressBar					_progressBar;
	/// <summary>
	/// Bar position saved at game over and restored when the next game starts.
	/// </summary>
	protected Vector3					_realPosition;
	
	public ProgressBar progressBar
	{
		get
		{
			if ( _progressBar == null )
			{
				_progressBar = gameObject.GetComponent<ProgressBar>();
			}
			return _progressBar;
		}
	}
	
	void Start()
	{
		if ( movesInWorld != null )
		{
			movesInWorld.text 		     = GameManager.activeInstance.timeManager.movesRemaining.ToString();
            movesInWorld.text += "步";
		}
		
		timeManager = TimeManager.instance;
		// Runs the game-over handler so the bar stays idle until a start event and records its
		// current position.
		HandleScoringOnGameOver();
		
		defaultLength = progressBar.length;
		
		progressBar.length = (defaultLength * CubeContainer.activeInstance.transform.localScale.x) / defaultCubeContainerScale;
	}

	void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled bar ignores game
		// events; quitting is handled the same way as game over.
		TimeManager.OnStartGame += HandleScoringOnStartGame;
		TimeManager.OnGameOver += HandleScoringOnGameOver;
		TimeManager.OnGameQuit += HandleScoringOnGameOver;
		
		TimeManager.OnRestartGame += TimeManagerOnRestartGame;
	}

	void OnDisable()
	{
		TimeManager.OnStartGame -= HandleScoringOnStartGame;
		TimeManager.OnGameOver -= HandleScoringOnGameOver;
		TimeManager.OnGameQuit -= HandleScoringOnGameOver;
		
		TimeManager.OnRestartGame -= TimeManagerOnRestartGame;
	}
	
	public static event System.Action TimeUpEvent;

	void Update()
	{
		if ( _shouldUpdate )
		{
			// In the editor, the length is recomputed each frame so changes to the container scale
			// show live.
			if (Application.isEditor)
			{
			    progressBar.length = (defaultLength * CubeContainer.activeInstance.transform.localScale.x) / defaultCubeContainerScale;
			}

			float timeValue = GameManager.activeInstance.timeManager.movesRemaining;
			// The float casts avoid integer division: 12 of 30 moves gives 0.4.
			progressBar.percent = (float)timeValue/(float)GameManager.activeInstance.timeManager.maxMoves;
						
			UpdateText( (int)timeValue );
			
			// The check is strict, so with flashAtMoves 5 flashing starts at 4 moves left;
			// reaching 0 without passing through 1 to 4 never starts it.
			if ( !_begunFlashing && timeValue  < flashAtMoves && timeValue > 0 )
			{
				_begunFlashing = true;
				
				if ( TimeUpEvent != null )
				{
					TimeUpEvent();
				}
			}

			if ( _begunFlashing )
			{
				// The flash phase follows the time elapsed.
				FlashTimeBar(Time.time);
				if ( movesInWorld != null )
				{
					movesInWorld.MarkAsChanged();
				}
			}
		}
	}
	
	void FlashTimeBar( float time )
	{
		// Reduces time into one on+off cycle. With 0.5 s on and 0.5 s off, time 2.3 becomes 0.3,
		// which falls in the on phase.
		for ( float totalTime = barFlashDurationOn + barFlashDurationOff; time > totalTime; time -= totalTime ) {};
		
		float pec = 0f;
		
		if ( time < barFlashDurationOn )
		{
			// The on phase eases the blend from 0 toward 1 over barFlashDurationOn; the off phase
			// eases it back from 1 toward 0.
			pec = Equations.ChangeFloat(time, 0f, 1f, barFlashDurationOn, barFlashEasingOn);
		}
		else
		{
			time -= barFlashDurationOn;
			
			pec = Equations.ChangeFloat(time, 1f, -1f, barFlashDurationOff, barFlashEasingOff);
		}
		
		// Color.Lerp clamps the blend to 0–1, going from the normal colour to the flash colour.
		Color barColour = Color.Lerp(movesBarNormalColour, movesBarFlashColour, pec);
		
		timeBarSprite.color = barColour;
	}
	
	void TweenNumber()
	{
		movesInWorld.gameObject.transform.localScale = Vector3.one * scaleNumberFrom;
		iTween.ScaleTo(movesInWorld.gameObject, iTween.Hash("scale", Vector3.one * scaleNumberTo, "time", 0.5f, "ignoretimescale", true, "easeType", numberFlashEasing));
		
		movesTitle.gameObject.transform.localScale = Vector3.one * scaleNumberFrom;
		iTween.ScaleTo(movesTitle.gameObject, iTween.Hash("scale", Vector3.one * scaleNumberTo, "time", 0.5f, "ignoretimescale", true, "easeType", numberFlashEasing));
	}
	
	public void UpdateText( int label )
	{
		if ( movesInWorld != null )
		{
            // Stores the old number without the suffix before writing the new count plus suffix.
            previousText = movesInWorld.text.Replace("步", string.Empty);
            movesInWorld.text = label.ToString() + "步";
		}
	}
	
	/// <summary>
	/// Shared by start and restart. It recomputes the length from the current container scale,
	/// restores the saved position, resumes updating and clears flashing and colour.
	/// </summary>
	private void ResetMovesBar()
	{
		progressBar.length = (defaultLength * CubeContainer.activeInstance.transform.localScale.x) / defaultCubeContainerScale;

		transform.localPosition = _realPosition;
		
		_shouldUpdate = true;
		_begunFlashing = false;
		timeBarSprite.color = movesBarNormalColour;
	}
	
	private void HandleScoringBeforeStartGame( Scoring scoring )
	{
		transform.localPosition = _realPosition;
	}
	
	void TimeManagerOnRestartGame()
	{
		ResetMovesBar();
	}
	
	private void HandleScoringOnStartGame()
	{
		ResetMovesBar();
	}
	
	/// <summary>
	/// The null check on transform means the saved position is only refreshed while the object
	/// still exists.
	/// </summary>
	private void HandleScoringOnGameOver()
	{
		_shouldUpdate = false;

		if ( transform != null )
		{
			_realPosition = transform.localPosition;
		}
	}

}
