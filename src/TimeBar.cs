/*
 * Drives a ProgressBar and a seconds label from TimeManager's remaining time and flashes the bar
 * colour near the end of a round. Update works only while _shouldUpdate is set: ResetTimeBar sets
 * it on start or restart, and the game-over handler clears it and saves the bar's position for the
 * next reset to restore. Once the time drops below flashAtTime, Update raises TimeUpEvent once,
 * pulses the bar colour and scales the number on each new whole second. Start also assigns
 * ToyBoxUI's static callbacks, so mission progress and the mission colour's head icon show beside
 * the bar.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ProgressBar))]
public class TimeBar : MonoBehaviour {
	
	/// <summary>
	/// Raised once per round, when remaining time first drops below flashAtTime while still above
	/// zero; ResetTimeBar clears _begunFlashing, which allows it to fire again.
	/// </summary>
	public static event Action TimeUpEvent;
	
	public Color timeBarNormalColour = Color.white;
	public Color timeBarFlashColour = Color.red;
	public Color backingColour = Color.white;
	
	public Ease barFlashEasingOn = Ease.EaseInOutSine;
	public Ease barFlashEasingOff = Ease.EaseInOutSine;
    public float barFlashDurationOn = 0.5f;		// How long it takes to go from old on to on
    public float barFlashDurationOff = 0.5f;	// THow long it takes to go from on to off
	
	public UILabel timeInWorld;
	public UILabel toyCompletedText;
	public GameObject toyContainer;

	public GameObject blueHead;
	public GameObject redHead;
	public GameObject yellowHead;
	public GameObject greenHead;
	public GameObject brownHead;
	public GameObject purpleHead;
	public GameObject toysText;

	public UISprite timeBarSprite;
	/// <summary>
	/// The bar length is scaled by the container's x scale over this value, e.g. container scale
	/// 0.35 with 0.7 halves defaultLength.
	/// </summary>
	public float defaultCubeContainerScale = 0.7f;		
	/// <summary>
	/// Seconds threshold for flashing; UpdateText also moves the label outside the bar once the
	/// whole seconds shown reach this value.
	/// </summary>
	public int flashAtTime = 10;
	public float scaleNumberFrom = 1f;
	public float scaleNumberTo = 1f;
	public iTween.EaseType numberFlashEasing;
	
	public Vector3 labelOffestInBar;
	public Vector3 labelOffestOutside;
	
	/// <summary>
	/// Set the first time the flash threshold is crossed; it keeps FlashTimeBar and the number
	/// pulse running each frame after that.
	/// </summary>
	protected bool _begunFlashing = false;
	protected bool _shouldUpdate;
	protected Vector3 _realPosition;
	
	/// <summary>
	/// The label's number before the last UpdateText, with the suffix stripped, so Update can tell
	/// when the displayed second has changed.
	/// </summary>
	private string previousText = string.Empty; 
	/// <summary>
	/// Taken once in Start, before rescaling, so later rescales all start from the authored length
	/// and never compound.
	/// </summary>
	private float defaultLength;
	private TimeManager timeManager;
	private ProgressBar _progressBar;
	
	public ProgressBar progressBar
	{
		get
		{
			if(_progressBar == null)
			{
				_progressBar = gameObject.GetComponent<ProgressBar>();
			}
			return _progressBar;
		}
	}
	
	void Start()
	{
		if(timeInWorld != null)
		{
			// The "00" format pads and rounds to whole digits, e.g. a game time of 5 shows as
			// "05".
			timeInWorld.text = string.Format("{0:00}",GameManager.activeInstance.timeManager.gameTime);
			timeInWorld.text+="秒";
		}
        timeManager = TimeManager.instance;
		// Plain assignment replaces any handler already stored in these static delegates rather
		// than adding to it.
		ToyBoxUI.progressUpdated = ToyProgressCompleted;
		ToyBoxUI.toyMissionStart = ToyMissionStart;
		// Starts in the stopped state and records the current position; updates begin only when a
		// start or restart event calls ResetTimeBar.
		HandleScoringOnGameOver();
		
		defaultLength = progressBar.length;
		
		progressBar.length = defaultLength * CubeContainer.activeInstance.transform.localScale.x / defaultCubeContainerScale;		// Set the time bar to be in the correct position for the cube container.
	}
	
	private void ToyProgressCompleted(int required, int current)
	{
		toyCompletedText.text = current + "/" + required;
	}
	
	/// <summary>
	/// Hides every head and the text first, so exactly one of them ends up visible; ORANGE shows
	/// brownHead, and any other colour, UNICORN included, shows toysText.
	/// </summary>
	private void ToyMissionStart(Colour colour)
	{
		blueHead.SetActive(false);
		redHead.SetActive(false);
		yellowHead.SetActive(false);
		greenHead.SetActive(false);
		brownHead.SetActive(false);
		purpleHead.SetActive(false);
		toysText.SetActive(false);
		
		switch(colour)
		{
			case Colour.BLUE:
			blueHead.SetActive(true);
			break;
			
			case Colour.RED:
			redHead.SetActive(true);
			break;
			
			case Colour.YELLOW:
			yellowHead.SetActive(true);
			break;
			
			case Colour.PURPLE:
			purpleHead.SetActive(true);
			break;
			
			case Colour.GREEN:
			greenHead.SetActive(true);
			break;
			
			case Colour.ORANGE:
			brownHead.SetActive(true);
			break;
			
			default:
			toysText.SetActive(true);
			break;
		}
	}
	
	void OnEnable()
	{
		TimeManager.OnStartGame += HandleScoringOnStartGame;
		TimeManager.OnGameOver += HandleScoringOnGameOver;
		TimeManager.OnGameQuit += HandleScoringOnGameOver;
		TimeManager.OnRestartGame += TimeManagerOnRestartGame;
		
		if(!GameManager.activeInstance.IsTutorialRunning() && !GameManager.activeInstance.IsTutorialRunningOrJustFinished())
		{
			toyCompletedText.gameObject.SetActive(true);
			toyContainer.gameObject.SetActive(true);
		}
	}
	
	void OnDisable()
	{
		TimeManager.OnStartGame -= HandleScoringOnStartGame;
		TimeManager.OnGameOver -= HandleScoringOnGameOver;
		TimeManager.OnGameQuit -= HandleScoringOnGameOver;
		TimeManager.OnRestartGame -= TimeManagerOnRestartGame;
		
		toyCompletedText.gameObject.SetActive(false);
		toyContainer.gameObject.SetActive(false);
	}
	
	void Update()
	{
		if(_shouldUpdate)
        {
			// In the editor the length is recomputed every frame, so changes to the container
			// scale show up while playing.
			if(Application.isEditor)
			{
				progressBar.length = defaultLength * CubeContainer.activeInstance.transform.localScale.x / defaultCubeContainerScale;		// Set the time bar to be in the correct position for the cube container.
			}
			
			// Clamped at zero so the percent and the label never go negative, e.g. -0.4 left gives
			// percent 0 and label 0.
			float timeLeft = Mathf.Max (timeManager.timeRemaining, 0f);
			// For example, 15 seconds left of 60 gives 0.25.
			progressBar.percent = timeLeft / timeManager.gameTime;
			// Rounded up, so 9.2 seconds left shows as 10.
			UpdateText(Mathf.CeilToInt(timeLeft));
			
			if(!_begunFlashing && timeLeft < flashAtTime & timeLeft > 0)
			{
				_begunFlashing = true;
			
				if(TimeUpEvent != null)
				{
					TimeUpEvent();
				}
			}
			
			if(_begunFlashing)
			{
			   // Passes the time elapsed since the threshold, e.g. flashAtTime 10 and 7.5 left
			   // gives 2.5.
			   FlashTimeBar(flashAtTime - timeLeft);
			   
			   // previousText and the label differ only on frames where UpdateText changed the
			   // displayed second, so the pulse restarts once per second.
			   if(previousText != timeInWorld.text.Replace("秒", string.Empty))
			   {
				   TweenNumber();
			   }
			   
			   timeInWorld.MarkAsChanged();
			}
		}
	}
    
	private void FlashTimeBar(float time)		// Time is the time since we began a flash
	{
		// One cycle is the on phase followed by the off phase; with 0.5 and 0.5, time 2.3 wraps to
		// 0.3, which falls in the on phase.
		float flashDuration = barFlashDurationOn + barFlashDurationOff;
		
		while(time > flashDuration)
		{
			time -= flashDuration;
		}
		
		float newLerpPercent = 0f;
		
		if(time < barFlashDurationOn) 
		{
			// The current percent...the end value...the duration...the easing
			newLerpPercent = Equations.ChangeFloat(time, 0f, 1f, barFlashDurationOn, barFlashEasingOn);
		}
		else
		{
			// Measured from the start of the off phase, so 0.8 becomes 0.3 into the off ease.
			time -= barFlashDurationOn;
			newLerpPercent = Equations.ChangeFloat(time, 1f, -1f, barFlashDurationOff, barFlashEasingOff);		// Start at 1, going to -1
		}
		
		// Color.Lerp clamps its factor to 0–1, so any overshoot from the ease cannot push the
		// colour beyond the two endpoints.
		Color newColor = Color.Lerp(timeBarNormalColour, timeBarFlashColour, newLerpPercent);
		timeBarSprite.color = newColor;
		
	}
	
	private void TweenNumber()
	{
		// Snaps back to the start scale first, so each pulse restarts even if the previous tween
		// has not finished; ignoretimescale lets it run while time is scaled.
		timeInWorld.gameObject.transform.localScale = (Vector3.one * scaleNumberFrom);
		iTween.ScaleTo(timeInWorld.gameObject, iTween.Hash("scale", Vector3.one * scaleNumberTo, "time", 0.5f, "ignoretimescale", true, "easeType", numberFlashEasing));		
	}
	
	public void UpdateText(int label)
	{
		if(timeInWorld != null)
		{
			previousText = timeInWorld.text.Replace("秒", string.Empty);
			timeInWorld.text = string.Format("{0}", label)+"秒";
		}
		
		float percent = progressBar.percent;
		
		if(label <= flashAtTime)		// If there is nowhere left inside then we want to set it nearst at the end.
		{
			float minBarPercent = timeBarSprite.transform.localScale.y/progressBar.length;	// Arrows make this whole thing a bit screwy
			// minBarPercent keeps the label anchor from moving back past the bar's left end as the
			// fill approaches zero.
			percent = Mathf.Max(percent, minBarPercent);
			timeInWorld.transform.localPosition =  progressBar.GetPosAtPercent(percent) + labelOffestOutside;
			timeInWorld.color = timeBarNormalColour;
			// With a bottom-left pivot the text extends rightward from the fill edge into the
			// empty part; the else branch uses a bottom-right pivot, so the text ends at the edge,
			// inside the fill.
			timeInWorld.pivot = UIWidget.Pivot.BottomLeft;
		}
		else
		{
			timeInWorld.transform.localPosition = progressBar.GetPosAtPercent(percent) + labelOffestInBar;
			timeInWorld.color = backingColour;
			timeInWorld.pivot = UIWidget.Pivot.BottomRight;
		}
	}
	
	void HandleScoringBeforeStartGame(Scoring scoring)
	{
		transform.localPosition = _realPosition;
	}
	
	/// <summary>
	/// Restores the scaled length and the saved position, re-arms flashing and updating, and resets
	/// the colour the flash may have left tinted.
	/// </summary>
	private void ResetTimeBar()
	{
		progressBar.length = defaultLength * CubeContainer.activeInstance.transform.localScale.x / defaultCubeContainerScale;		// Set the time bar to be in the correct position for the cube container.
		
		transform.localPosition = _realPosition;
        _shouldUpdate = true;
        _begunFlashing = false;
		timeBarSprite.color = timeBarNormalColour;
	}
		
	private void TimeManagerOnRestartGame()
	{
		ResetTimeBar();
	}
	
    private void HandleScoringOnStartGame()
    {
		ResetTimeBar();
    }
	
    /// <summary>
    /// Stops Update from driving the bar and records the position that ResetTimeBar restores.
    /// </summary>
    private void HandleScoringOnGameOver()
	{
		_shouldUpdate=false;
		if(transform!=null)
		_realPosition=transform.localPosition;
    }
}
