/*
 * Turns game, tutorial, store, login and screen events into named analytics events with property
 * dictionaries, sent through Mixpanel on devices and written to the Unity log in the editor. Awake
 * subscribes the handlers and points Mixpanel at the stored metrics ID, and OnDestroy removes the
 * same handlers. Round timing, the recent-screen list, tutorial flags, the selected luck and the
 * high-score flag are fields shared between handlers, while per-user tallies go into Mixpanel's
 * super properties and DistinctID. Round start and round end each send their event from a
 * coroutine that waits for the end of the frame, after the start time has been stored
 * synchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/** \brief This class tracks either Gameplay or connect related metrics with
 *         mixpanel.
 */
public class SessionMetrics : MonoBehaviour {
	public int roundsPlayedThisSession {get; private set;}

	/// <summary>
	/// True while tutorials run, and also from the end of all tutorials until the next round start
	/// clears the second flag.
	/// </summary>
	private bool AreTutorialsRunningOrJustEnded ()
	{
		return tutorialsAreRunning || tutorialJustEndedPreviousRound;
	}

	public string debugToken = "YOUR_MIXPANEL_DEBUG_TOKEN";
	public string liveToken = "";

	public string debugAPIKey = "YOUR_MIXPANEL_DEBUG_API_KEY";
	public string liveAPIKey = "";

	public bool enableCSVsaving = true;
	public int maxScreenHistory = 10;
	/// <summary>
	/// Oldest first. It starts with one entry and each added screen removes at most one, so it
	/// never becomes empty and mostRecentScreen can always index its last element.
	/// </summary>
	List<string> lastNScreens = new List<string>() { "Splash" };

	const string ShopItemWhistle = "ShopItem_Whistle";
	const string ShopItemRubix = "ShopItem_PreSorter";
	const string ShopItemFreeze = "ShopItem_DeepFreeze";

	const string RoundStartedTally = "Round Started Tally";
	const string RoundFinishedTally = "Round Finished Tally";
	const string SessionTally = "Session Tally";
	const string FriendCount = "Friend Count";
	const string UserLoggedInPlatform = "Logged in to";
	const string CoinsSpentTotal = "Coins Spent (Total)";
	const string CoinsEarnedTotal = "Coins Earned (Total)";
	const string CoinsFromGiftsTotal = "Coins From Gifts (Total)";
	const string RealMoneyUSD = "Real Money Spent (USD)";
	const string CoinsInBank = "Coins in Bank";
	const string FirstBootDate = "First Boot Date";
	const string DaysSinceFirstBoot = "Days since first boot";
	const string DaysActiveTally = "Days active Tally";
	const string CoinPurchasesTally = "Coin Purchases Tally";
	const string CoinsPurchasedTotal = "Coins Purchased (Total)";

	public static SessionMetrics Instance { get { return instance; } }
	private static SessionMetrics instance;

	public BuildVersion buildVersionStamp;
	static bool isEditor = false;

	private bool achievedNewHighScoreInRound = false;

	public bool debugForceEnable = false;

	/// <summary>
	/// Null until a luck value is selected; it then stays set across rounds until the next
	/// selection and adds the luck percentages to Round Ended.
	/// </summary>
	private SSSkillWeightedBonusForWholeColourWithLuck.LuckData? currentActiveLuck = null;
	/// <summary>
	/// Static, so at most one error event is sent per run of the app, whichever instance receives
	/// the log.
	/// </summary>
	private static bool hasSendFirstError = false;

	private string mostRecentScreen { get { return lastNScreens[lastNScreens.Count - 1]; } }

	/// <summary>
	/// The round-end coroutine subtracts these from the current frame count and real time to get
	/// round duration and average FPS.
	/// </summary>
	private float roundStartFrames = 0f;
	private float roundStartRealTime = 0f;
	private float gamePauseRealTime = 0f;

	/// <summary>
	/// Read through AreTutorialsRunningOrJustEnded to decide whether round event names get the
	/// tutorial suffix.
	/// </summary>
	private bool tutorialsAreRunning = false;
	private bool tutorialJustEndedPreviousRound = false;

	/// <summary>
	/// Only the first instance becomes Instance, but every instance that wakes subscribes its
	/// handlers; isEditor is stored here, so static SendEvent calls made before any Awake take the
	/// sending path.
	/// </summary>
	void Awake()
	{
		isEditor = Application.isEditor;

		// singleton initialisation
		if (instance == null)
			instance = this;

		TimeManager.OnStartGame += TrackRoundStartMetrics;
		TimeManager.OnRestartGame += TrackRoundStartMetrics;
		TimeManager.OnGameOver += TrackRoundEndMetrics;

		UserProfileManager.AchievedNewHighScoreOnGameOver += AchievedNewHighScore;

		VoxelSocial.OnUserLoggedInSuccessfully += HandleOnUserLoggedInSuccessfully;
		VoxelSocial.OnSessionResumed += DoSessionStarted;
		UserProfileManager.OnUserLoggedInForFirstTime += HandleOnUserLoggedInForFirstTime;
		MenuManager.OnNewScreenDisplayed += HandleOnNewScreenDisplayed;
		VoxelPreloader.OnGameStarted += HandleOnGameStarted;

		TutorialSystem.BeginningTutorials += HandleTutorialSystemBeginningTutorials;
		TutorialSystem.OnTutorialStepComplete += HandleTutorialSystemOnTutorialStepComplete;
		TutorialSystem.OnAllTutorialsComplete += HandleTutorialSystemOnAllTutorialsComplete;

		TutorialSystem.OnTutorialStepBeginning += HandleTutorialSystemOnTutorialStepBeginning;

		ShopItem.ItemPurchased += HandleItemPurchased;
		Unibiller.onPurchaseCompleteEvent += HandleOnPurchaseCompleteEvent;

		Quip.quipActivated += HandlequipActivated;
		DeepFreezeController.DeepFreezeActivated += HandledeepFreezeActivated;

		// The wallet handler is attached only if UserProfileManager's singleton already exists
		// when this Awake runs; otherwise coin balance changes are not tracked.
		if (SingletonMonoBehaviour<UserProfileManager>.instance != null) {
			SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.OnMoneyChanged += HandleMoneyChanged;
		}

		TutorialUIStep.OnComplete += HandleTutorialUIStepOnComplete;
		TutorialItemWhistle.OnTutorialComplete += HandleTutorialItemWhistleOnComplete;
		SSSkillWeightedBonusForWholeColourWithLuck.LuckValueSelected += HandleSSSkillWeightedBonusForWholeColourWithLuckLuckValueSelected;

		// Routes every Unity log message to HandleLog; OnDestroy passes null to remove it again.
		Application.RegisterLogCallback(HandleLog);

		// Events sent before any login are attributed to this stored ID.
		InitMixPanelForUser(SocialPlayerProfile.MostRecentMetricsID);
	}

	/// <summary>
	/// Mirrors each subscription made in Awake so a destroyed instance stops receiving static
	/// events.
	/// </summary>
	void OnDestroy()
	{
		TimeManager.OnStartGame -= TrackRoundStartMetrics;
		TimeManager.OnRestartGame -= TrackRoundStartMetrics;
		TimeManager.OnGameOver -= TrackRoundEndMetrics;

		UserProfileManager.AchievedNewHighScoreOnGameOver -= AchievedNewHighScore;

		VoxelSocial.OnUserLoggedInSuccessfully -= HandleOnUserLoggedInSuccessfully;
		VoxelSocial.OnSessionResumed -= DoSessionStarted;
		UserProfileManager.OnUserLoggedInForFirstTime -= HandleOnUserLoggedInForFirstTime;
		MenuManager.OnNewScreenDisplayed -= HandleOnNewScreenDisplayed;
		VoxelPreloader.OnGameStarted -= HandleOnGameStarted;

		TutorialSystem.BeginningTutorials -= HandleTutorialSystemBeginningTutorials;
		TutorialSystem.OnAllTutorialsComplete -= HandleTutorialSystemOnAllTutorialsComplete;
		TutorialSystem.OnTutorialStepComplete -= HandleTutorialSystemOnTutorialStepComplete;
		TutorialSystem.OnTutorialStepBeginning -= HandleTutorialSystemOnTutorialStepBeginning;

		ShopItem.ItemPurchased -= HandleItemPurchased;
		Unibiller.onPurchaseCompleteEvent -= HandleOnPurchaseCompleteEvent;

		Quip.quipActivated -= HandlequipActivated;
		DeepFreezeController.DeepFreezeActivated -= HandledeepFreezeActivated;

		if (SingletonMonoBehaviour<UserProfileManager>.instance != null) {
			SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.OnMoneyChanged -= HandleMoneyChanged;
		}

		TutorialUIStep.OnComplete -= HandleTutorialUIStepOnComplete;
		TutorialItemWhistle.OnTutorialComplete -= HandleTutorialItemWhistleOnComplete;	
		SSSkillWeightedBonusForWholeColourWithLuck.LuckValueSelected -= HandleSSSkillWeightedBonusForWholeColourWithLuckLuckValueSelected;

		Application.RegisterLogCallback(null);
	}

	void OnApplicationQuit ()
	{
		// Seconds since boot is rounded, e.g. 123.6 becomes 124.
		SendEvent("App Quit", new Dictionary<string, object>
		{
			{"Which Screen", mostRecentScreen},
			{"Seconds Since Boot", Mathf.RoundToInt(Time.realtimeSinceStartup)}
		});
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			// Stored so that resuming can push the round start forward by the time spent
			// suspended.
			gamePauseRealTime = Time.realtimeSinceStartup;
			SendEvent("App Suspend", new Dictionary<string, object>
			{
				{"Which Screen", mostRecentScreen}
			});
		}
		else
		{			
			// Shifts the start instead of tracking pauses separately: start 100, suspend at 150,
			// resume at 210 gives start 160, so a round ending at 230 reports 70 seconds instead
			// of 130.
			roundStartRealTime += (Time.realtimeSinceStartup - gamePauseRealTime);
			SendEvent("App Resume", new Dictionary<string, object>
			{
				{"Which Screen", mostRecentScreen}
			});
		}
	}

	 /// <summary>
	 /// Appends the shown screen and drops the oldest once more than maxScreenHistory are held,
	 /// e.g. with 10 held the eleventh push removes the first.
	 /// </summary>
	 void HandleOnNewScreenDisplayed (string screenName)
	{
		lastNScreens.Add(screenName);
		if (lastNScreens.Count > maxScreenHistory) {
			lastNScreens.RemoveAt(0);
		}
	}

	void HandleOnUserLoggedInSuccessfully(PlayerProfile player)
	{
		// A different, non-empty DistinctID means an earlier identity is being replaced; that is
		// reported first, while the super properties still hold the old identity's tallies.
		if(player.metricsID != Mixpanel.DistinctID && !string.IsNullOrEmpty(Mixpanel.DistinctID))
		{
			HandleOnUserReplacedWithExistingUser(Mixpanel.DistinctID, player.metricsID);
		}

		// Set after the replacement report, so the abandon event went out under the old ID.
		InitMixPanelForUser(player.metricsID);
		UpdateSuperProperties(player);
	}
	
	/// <summary>
	/// Only LoggedIn and Skipped report the login screen result, but every state sends Session
	/// Started.
	/// </summary>
	void HandleOnGameStarted(VoxelPreloader.LoginCompletedState loginState)
	{
		switch (loginState)
		{
			case VoxelPreloader.LoginCompletedState.LoggedIn:
			case VoxelPreloader.LoginCompletedState.Skipped:
				SendEvent("Login Screen Complete", new Dictionary<string, object>
				{
					{"Button Pressed", loginState.ToString()},
				});
				break;
		}

		SendSessionStartedEvent();
	}

	/// <summary>
	/// Stores the latest luck, including null, for the next Round Ended event.
	/// </summary>
	void HandleSSSkillWeightedBonusForWholeColourWithLuckLuckValueSelected (SSSkillWeightedBonusForWholeColourWithLuck.LuckData? luckData)
	{
		currentActiveLuck = luckData;
	}

	void HandleTutorialItemWhistleOnComplete (TutorialItemWhistle whistleTutorial)
	{
		SendEvent("Tutorial Whistle Step Complete", new Dictionary<string, object>
		{
			{"Step Name", whistleTutorial.name},
			{"Double Click Attempts", whistleTutorial.itemAttempts},
			{"Time Taken", whistleTutorial.timeTaken}
		});
	}

	/// <summary>
	/// Step Number is one-based; the index comes from TutorialBoostsSystem's singleton, which must
	/// exist.
	/// </summary>
	void HandleTutorialUIStepOnComplete (TutorialUIStep tutorialStep)
	{
		SendEvent("Tutorial UI Step Complete", new Dictionary<string, object>
		{
			{"Step Name", tutorialStep.name},
			{"Step Number", SingletonMonoBehaviour<TutorialBoostsSystem>.instance.GetStepIndex(tutorialStep) + 1}
		});
	}

	/// <summary>
	/// Static so other screens can call it. Each purchased item becomes a Bought key with its
	/// count, e.g. {Whistle:2} gives Bought Whistle = 2, and an empty dictionary sends the event
	/// with no properties.
	/// </summary>
	public static void BoostScreenComplete(Dictionary<string,int> itemsPurchased)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>
		{
		};
		foreach (var pair in itemsPurchased)
		{
			eventData.Add(string.Format("Bought {0}", pair.Key), pair.Value);
		}
		SendEvent("Boost Screen Complete", eventData);
	}
	
	/// <summary>
	/// Same Bought entries as BoostScreenComplete plus round context read from the
	/// UserProfileManager and TimeManager singletons, which must both exist; open time is formatted
	/// to one decimal, e.g. 12.34 becomes 12.3.
	/// </summary>
	public static void InGameBoostScreenComplete(Dictionary<string,int> itemsPurchased, float secondsOpen)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>
		{
			{"Used in Round (Whistles)", SingletonMonoBehaviour<UserProfileManager>.instance.itemBank.GetNumItemUsedInRound(ShopItemWhistle)},
			{"Used in Round (Rubix)", SingletonMonoBehaviour<UserProfileManager>.instance.itemBank.GetNumItemUsedInRound(ShopItemRubix)},
			{"Time Open For", secondsOpen.ToString("N1")},
			{"Current Game Time", Mathf.RoundToInt(TimeManager.instance.timeRunning)},
		};
		foreach (var pair in itemsPurchased)
		{
			eventData.Add(string.Format("Bought {0}", pair.Key), pair.Value);
		}
		SendEvent("Boost In-Game Screen Complete", eventData);
	}

	void HandleItemPurchased(ShopItem item)
	{
		SendEvent("Item Purchased", new Dictionary<string, object>
		{
			{"Item", item.name},
			{"Cost", item.price},
			{"StackSize", item.stackSize},
			{"Which Screen", mostRecentScreen}
		});
	}

	void HandleOnPurchaseCompleteEvent(PurchaseEvent purchaseEvent)
	{
		var user = GetCurrentUser();
		user.purchasesMade++;
		// The local price becomes whole cents by multiplying by 100 and truncating in the cast,
		// e.g. 1.234 gives 123.
		user.totalCentsSpent += (int)(purchaseEvent.PurchasedItem.priceInLocalCurrency * 100);
		user.Save();

		// Refreshes DistinctID and tallies from the saved profile before the Coins Purchased event
		// goes out.
		UpdateSuperProperties(user);

		SendEvent("Coins Purchased", new Dictionary<string, object>
		{
			{"ID", purchaseEvent.PurchasedItem.Id},
			{"Display Name", purchaseEvent.PurchasedItem.name},
			{"Purchase Price", purchaseEvent.PurchasedItem.priceInLocalCurrency},
			{"Purchase Local Price", purchaseEvent.PurchasedItem.localizedPriceString},
			{"Which Screen", mostRecentScreen}
		});
	}

	void HandlequipActivated(Quip quip)
	{
		SendEvent("Item Activated", new Dictionary<string, object>
		{
			{"Item", quip.Type.ToString()},
			{"SecondsInGame", Mathf.RoundToInt(TimeManager.instance.timeRunning)}
		});
	}

	void HandledeepFreezeActivated()
	{
		SendEvent("Item Activated", new Dictionary<string, object>
		{
			{"Item", "DeepFreeze"},
			{"SecondsInGame", Mathf.RoundToInt(TimeManager.instance.timeRunning)}
		});
	}

	/// <summary>
	/// Stores the new balance as a super property so each later event carries it; the change amount
	/// is not recorded.
	/// </summary>
	void HandleMoneyChanged (int money, int change_amount)
	{
		Mixpanel.SuperProperties[CoinsInBank] = money;
	}

	/// <summary>
	/// The just-ended flag keeps the tutorial suffix on round events until the next round start
	/// clears it.
	/// </summary>
	void HandleTutorialSystemOnAllTutorialsComplete (TutorialSystem tutorial)
	{
		this.tutorialsAreRunning = false;
		this.tutorialJustEndedPreviousRound = true;
	}

	void HandleTutorialSystemBeginningTutorials ()
	{
		this.tutorialsAreRunning = true;
	}

	void HandleTutorialSystemOnTutorialStepBeginning (TutorialSystem tutorial)
	{
		// Round data is reset at each step start so the Tutorial Step Complete statistics cover
		// only that step.
		Scoring.activeInstance.ResetRoundData();
		// Index 2 announces "Tutorial Step 03", since D2 pads to two digits.
		MenuManager.AnnounceScreenChange("Tutorial Step " + (tutorial.currentStepIndex + 1).ToString("D2"));
	}
	
	void HandleTutorialSystemOnTutorialStepComplete (TutorialSystem tutorial)
	{
		var scoringInstance = Scoring.activeInstance;
		// Slides To Complete sums the slides of the clears made since the step began and its round
		// data was reset.
		var stats = ScoringUtils.GetRoundStatistics(scoringInstance);
		
		SendEvent("Tutorial Step Complete", new Dictionary<string, object>
		{
			{"Step Number", tutorial.currentStepIndex + 1 },
			{"Step Name", tutorial.currentStep.name},
			{"Tut Type", tutorial.tutorialType.ToString()},
			{"Slides To Complete", stats.slides.Sum()},
			{"Time Taken", tutorial.timeInCurrentTutorial},
			{"Touches Began", tutorial.touchesBeganInCurrentTutorial},
			{"Num Hints Shown", tutorial.numberOfHintsShowsInCurrentTutorial}
		});
	}

	void TrackSuperPropertyIfNotNull(string Key, string Value)
	{
		// Null and empty values are skipped, so the key is left unset.
		if(!string.IsNullOrEmpty(Value))
		{
			Mixpanel.SuperProperties.Add(Key, Value);
		}
	}
	
	public string GetToken()
	{
		// Web player builds take the token from the app URL configuration; other platforms use
		// liveToken.
		if(Application.isWebPlayer)
		{
			return GameConfiguration.AppUrl.MixpanelToken();
		}

		return liveToken;
	}

	public string GetAPIKey()
	{
		return liveAPIKey;
	}
	
	SocialPlayerProfile GetCurrentUser ()
	{
		// The as cast gives null when no profile is loaded or it is not a SocialPlayerProfile, and
		// UpdateSuperProperties then changes nothing.
		return SingletonMonoBehaviour<UserProfileManager>.instance.currentUserProfile as SocialPlayerProfile;
	}

	/// <summary>
	/// Called from Awake with the stored metrics ID and again on each successful login with the
	/// player's ID.
	/// </summary>
	public void InitMixPanelForUser(string userId)
	{
		Mixpanel.Token = GetToken();
		Mixpanel.APIKey = GetAPIKey();
		Mixpanel.DistinctID = userId;
	}
	
	public void UpdateSuperProperties(PlayerProfile user)
	{
		// Also sets DistinctID; every later event is attributed to user.metricsID. Without a
		// (social) profile the properties stay as they are.
		if (user == null) {
			return;
		}
		Mixpanel.DistinctID = user.metricsID;
		Mixpanel.SuperProperties[RoundStartedTally] = user.totalRoundsStarted;
		Mixpanel.SuperProperties[RoundFinishedTally] = user.totalRoundsFinished;
		Mixpanel.SuperProperties[SessionTally] = user.sessionCount;
		Mixpanel.SuperProperties[FriendCount] = user.friendCount;
		Mixpanel.SuperProperties[UserLoggedInPlatform] = user.activeSocialPlatform;
	}

	Dictionary<string, object> GetDeviceMetrics ()
	{
		var deviceParams = new Dictionary<string, object>();
		deviceParams["Device Model"] = SystemInfo.deviceModel;
		deviceParams["Device Name"] = SystemInfo.deviceName;
		deviceParams["Device Type"] = SystemInfo.deviceType;
		deviceParams["Device Graphics Name"] = SystemInfo.graphicsDeviceName;
		deviceParams["Device Graphics Vendor"] = SystemInfo.graphicsDeviceVendor;
		deviceParams["Device Operating System"] = SystemInfo.operatingSystem;
		deviceParams["Device CPU Count"] = SystemInfo.processorCount;
		deviceParams["Device System Memory"] = SystemInfo.systemMemorySize;
		return deviceParams;
	}

	void SetDeviceSuperProperties()
	{
		Mixpanel.SuperProperties["Platform"] = DeviceUtils.Platform;
		Mixpanel.SuperProperties["Screen Size"] = DeviceUtils.ScreenSize;
		// The diagonal goes out as a one-decimal string, e.g. 4.72 becomes 4.7, while DPI is
		// rounded to an integer.
		Mixpanel.SuperProperties["Screen Diagonal Inches"] = DeviceUtils.DiagonalScreenInches.ToString("N1");
		Mixpanel.SuperProperties["Screen DPI"] = Mathf.RoundToInt(Screen.dpi);
	}

	/// <summary>
	/// Adds " (tutorial)" while tutorials run or have just ended, e.g. "Round Ended" becomes "Round
	/// Ended (tutorial)".
	/// </summary>
	string AppendStringIfFirstRoundInFirstSession (string str)
	{
		if(this.AreTutorialsRunningOrJustEnded ()) 
		{
			return str + " (tutorial)";
		}
		return str;
	}

	void TrackRoundStartMetrics()
	{
		// Captured synchronously, before the coroutine's wait, so that wait counts toward the
		// round.
		roundStartFrames = Time.renderedFrameCount;
		roundStartRealTime = Time.realtimeSinceStartup;

		// Cleared before the coroutine names its event, so a Round Started after tutorials finish
		// has no suffix unless tutorials are running again.
		this.tutorialJustEndedPreviousRound = false;
		StartCoroutine(TrackRoundStartMetricsCoroutine());
	}

	IEnumerator TrackRoundStartMetricsCoroutine()
	{
		// Waiting for the end of the frame means the profile is read after the rest of this
		// frame's work.
		yield return new WaitForEndOfFrame();
		
		UpdateSuperProperties(GetCurrentUser ());
		
		var eventName = AppendStringIfFirstRoundInFirstSession("Round Started");
		SendEvent(eventName, new Dictionary<string, object>
		           {
					{"numRoundsPreviouslyCompleted", roundsPlayedThisSession}        
		           });

		// Reset after the start event; AchievedNewHighScore may set it again before the round
		// ends.
		achievedNewHighScoreInRound = false;        
	}

	/// <summary>
	/// In the editor events are only logged, never sent; isEditor comes from the latest Awake.
	/// </summary>
	public static void SendEvent(string eventName)
	{
		if(!isEditor)
		{
			Mixpanel.SendEvent(eventName);
		}
		else
		{
			Debug.Log (string.Format("Mixpanel.SendEvent({0}, null)", eventName));
		}
	}

	public static void SendEvent(string eventName, Dictionary<string, object> paramaters)
	{
		if(!isEditor)
		{
			Mixpanel.SendEvent(eventName, paramaters);
		}
		else
		{
			Debug.Log (string.Format("Mixpanel.SendEvent({0},{1})", eventName, paramaters.PrintList (", ")));
		}
	}
	
	/// <summary>
	/// Adds Which Screen to the caller's own dictionary before sending, so that dictionary is
	/// changed; Instance must already exist.
	/// </summary>
	public static void SendConnectionEvent(string eventName, Dictionary<string, object> paramaters)
	{
		paramaters["Which Screen"] = Instance.mostRecentScreen;
		SendEvent(eventName, paramaters);
	}

	void AchievedNewHighScore(int oldScore, int newScore)
	{
		// A previous score of 0 does not count, e.g. 0 to 500 leaves the flag false while 200 to
		// 500 sets it.
		if(oldScore > 0)
		{
			achievedNewHighScoreInRound = true;
		}
	}

	void TrackRoundEndMetrics()
	{
		// Cleared-cube data is exported only in the editor with enableCSVsaving set; the round
		// event is sent either way.
		if (enableCSVsaving && isEditor) {
			StartCoroutine (ExportCSVFile ());
		}

		StartCoroutine(TrackRoundEndMetricsCoroutine());
	}

	IEnumerator ExportCSVFile () {
		yield return new WaitForEndOfFrame ();

		var clearedData = Scoring.activeInstance.cubeClearedData;
		// One CSV row per cleared-data entry: its key in the time column, then size, whole-colour
		// flag, clear reason, slides and score.
		var data = "time,groupSize,colourIsWhole,clearedBy,slidesToClear,scoreValue\n";
		foreach(var kvp in clearedData)
		{
			var clearData = kvp.Value;
			data += string.Format("{0},{1},{2},{3},{4},{5}\n",
			                      kvp.Key, clearData.size, clearData.wholeColour, clearData.clearReason, clearData.cubeSlides, clearData.score);
		}

		// The upload happens only with a loaded profile, whose id goes into the query string.
		if (GameManager.activeInstance.userProfileManager.currentUserProfile != null) {
			string serverPOSTURL = AppEngineUtils.GetAppEngineUrl () + "/savefileforuser?id=" + GameManager.activeInstance.userProfileManager.currentUserProfile.id;
		
			WWWForm form = new WWWForm ();
			form.AddField ("data", data);

			WWW www = new WWW (serverPOSTURL, form);

			// Yielding the WWW waits for the request to finish; its response is not read.
			yield return www;
		}
	}

	IEnumerator TrackRoundEndMetricsCoroutine()
	{
		yield return new WaitForEndOfFrame();

		var scoringInstance = Scoring.activeInstance;
		var userMan = GameManager.activeInstance.userProfileManager;
		var user = userMan.currentUserProfile;
		
		// Refreshed first so the Round Ended event carries the profile's current tallies.
		UpdateSuperProperties(user);

		var stats = ScoringUtils.GetRoundStatistics(scoringInstance);

		// Suspended time has already been taken out by OnApplicationPause moving
		// roundStartRealTime forward.
		var realGameTime = Time.realtimeSinceStartup - roundStartRealTime;
		// Frames divided by seconds, e.g. 3600 frames over 60 s gives 60; both operands are float,
		// so a zero duration yields infinity or NaN instead of throwing.
		var averageFPS = (Time.renderedFrameCount - roundStartFrames) / realGameTime;
		
		// groupSize and slides are ScoringUtils.ArrayStatsInt, whose Average, Median and Max give 0
		// for a round with no clears before its end.
		var endGameProperties = new Dictionary<string, object>
		{
			{"Score", stats.score},
			{"Score (before end game)", stats.scoreBeforeEndGame},
			{"ClearCount", stats.clearCount},
			{"ClearCount (before end)", stats.slides.Count()},
			{"ClearSize (avg)", stats.groupSize.Average()},
			{"ClearSize (median)", stats.groupSize.Median()},
			{"ClearSize (total)", stats.groupSize.Sum()},
			{"ClearSize (max)", stats.groupSize.Max()},
			{"Slides per clear (avg)", stats.slides.Average()},
			{"Slides per clear (median)", stats.slides.Median()},
			{"Slides per clear (total)", stats.slides.Sum()},
			{"Slides per clear (max)", stats.slides.Max()},
			{"Slides in round (total)", stats.totalSlides},
			{"Coins Earned (in round)", stats.coinsEarned},
			{"TotalTimeInSeconds", realGameTime},		
			{"AchievedNewWeeklyHighScore", achievedNewHighScoreInRound},
			{"RoundsPlayed (in Session)", user.roundsPlayedInSession},	
			{"Average FPS", averageFPS},
		};

		if (currentActiveLuck.HasValue) {
			// Luck fractions become rounded percentages, e.g. 0.374 becomes 37.
			endGameProperties["Luck (chaining)"] = Mathf.RoundToInt (100f * currentActiveLuck.Value.chainingLuck);
			endGameProperties["Luck (grouping)"] = Mathf.RoundToInt (100f * currentActiveLuck.Value.groupingLuck);
		}

		// Item usage counts are added only when both the manager and its item bank exist.
		if (userMan != null && userMan.itemBank != null)
		{
			endGameProperties["Used Whistles"] = userMan.itemBank.GetNumItemUsedInRound (ShopItemWhistle);
			endGameProperties["Used Rubix Cubes"] = userMan.itemBank.GetNumItemUsedInRound (ShopItemRubix);
			endGameProperties["Used Deep Freezes"] = userMan.itemBank.GetNumItemUsedInRound (ShopItemFreeze);
		}

		// A negative TimeFrozen leaves the key out; otherwise it is a two-decimal string, e.g.
		// 3.456 becomes "3.46".
		if(DeepFreezeController.TimeFrozen >= 0)
		{
			endGameProperties["Time in Deep Freeze"] = DeepFreezeController.TimeFrozen.ToString("F2");
		}
		
		// The suffix applies when tutorials are running or have finished since the last round
		// start.
		var eventName = AppendStringIfFirstRoundInFirstSession("Round Ended");
		SendEvent(eventName, endGameProperties);
	}

	void HandleOnUserLoggedInForFirstTime()
	{
		// Super properties are refreshed before the event so it is attributed to the new profile's
		// metrics ID.
		var user = GetCurrentUser();
		UpdateSuperProperties(user);
		SendEvent("Login (First Time)", new Dictionary<string, object>
		{
			{"Which Screen", mostRecentScreen},
		});
	}

	void HandleOnUserReplacedWithExistingUser(string oldID, string newID)
	{
		SendEvent("Anon User Abandoned", new Dictionary<string, object> 
		{
			{"Which Screen", mostRecentScreen},
		});
		
		// Both stay 0 when the old identity never had that tally set.
		int anonSessionTally = 0;
		int anonRoundTally = 0;
		
		// Read before UpdateSuperProperties overwrites them with the current user's values.
		if(Mixpanel.SuperProperties.ContainsKey(SessionTally))
		{
			anonSessionTally = (int)Mixpanel.SuperProperties[SessionTally];
		}
		if(Mixpanel.SuperProperties.ContainsKey(RoundStartedTally))
		{
			anonRoundTally = (int)Mixpanel.SuperProperties[RoundStartedTally];
		}

		// With a social profile loaded, DistinctID now belongs to it, so Login (Return User) goes
		// out under the new ID while Anon User Abandoned went out under the old one.
		UpdateSuperProperties(GetCurrentUser());
		SendEvent("Login (Return User)", new Dictionary<string, object>
		{
			{"Anon Session Tally", anonSessionTally},
			{"Anon Round Tally", anonRoundTally},
			{"Which Screen", mostRecentScreen},
		});
	}

	void DoSessionStarted()
	{
		var user = GetCurrentUser();

		// The profile starts its new session before its values are copied into the super
		// properties.
		if (user != null) {
			user.StartNewSession();
		}

		UpdateSuperProperties(user);
		// Session Started is sent even without a loaded profile.
		SendSessionStartedEvent();
	}

	void SendSessionStartedEvent()
	{	
		SessionMetrics.SendEvent("Session Started", new Dictionary<string, object>());
	}

	public void HandleLog(string message, string stackTrace, LogType logType)
	{
		// Once one error event has been sent, every later log message returns here.
		if (hasSendFirstError) {
			return;
		}

		// Plain logs and warnings never produce an event.
		if (logType == LogType.Error || 
			logType == LogType.Assert ||
			logType == LogType.Exception) {

			var eventData = new Dictionary<string, object>();
			eventData.Add("Type", logType.ToString());
			eventData.Add("Message", message);
			eventData.Add("Stack Trace", stackTrace);
			eventData.Add("Realtime Since Startup", Time.realtimeSinceStartup.ToString("F2"));

			SessionMetrics.SendEvent("Error", eventData);
			// Set only after sending, so the event holds the first error's message, stack trace
			// and two-decimal startup time.
			hasSendFirstError = true;
		}
	}
}
