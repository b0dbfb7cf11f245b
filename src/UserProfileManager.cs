/*
 * Owns the one current PlayerProfile and drives it through login, rounds and saving. VoxelSocial
 * logs users in through LoginTempUser or LoginNewUser, and UserFinishedLoading then announces the
 * profile and starts a score download. TimeManager lifecycle events start rounds, record scores,
 * detect new high scores and queue saves. Most saves are deferred through doSaveUserOnLateUpdate,
 * so the profile is written at most once per frame in LateUpdate. Results go out through static
 * events, so listeners need no reference to the instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using SimpleJSON;

public class UserProfileManager : SingletonMonoBehaviour<UserProfileManager> 
{
	public static event System.Action<PlayerProfile> UserDidUpdate;
	
	//So that we can handle when the event is subscribed to *after* the playerprofile has been loaded.
	public static event System.Action<PlayerProfile> DidLoadNewUser {
		// A handler added while a profile already exists is called once with it straight away,
		// before it is subscribed, so a late subscriber still learns of the current user.
		add {
			if (UserProfileManager.instance != null && UserProfileManager.instance.currentUserProfile != null)
				value(UserProfileManager.instance.currentUserProfile);
			
			_DidLoadNewUser += value;
		}
		remove {
			_DidLoadNewUser -= value;
		}
	}
	/// <summary>
	/// This is the backing event that UserFinishedLoading actually raises.
	/// </summary>
	private static event System.Action<PlayerProfile> _DidLoadNewUser;

	/// <summary>
	/// The arguments are the old high score and then the new score.
	/// </summary>
	public static event System.Action<int, int> AchievedNewHighScoreOnGameOver;
	public static event System.Action<int> ReceivedCurrentUserHighscore;
	public static event System.Action OnUserLoggedInForFirstTime;
	
	public PlayerWallet coinWallet = null;

	public HeartManager heartManager;

	public PlayerItemBank itemBank = null;
	/// <summary>
	/// This holds the best score in memory only, and is used only while no profile exists.
	/// </summary>
	private int editorOldHighScore = 0;

	public DateTime resetDateUTC {
		get;
		private set;
	}

	/// <summary>
	/// The value turns negative once the stored reset time has passed, and stays negative until
	/// GetNewResetDateUTC is called again.
	/// </summary>
	public TimeSpan timeTillReset {
		get {
			return resetDateUTC - DateTime.Now.ToUniversalTime();
		}
	}

	public PlayerProfile currentUserProfile {
		get;
		private set;
	}
	
	public bool downloadingUserProfile {
		get {
			// The property reads true while no profile exists yet, so callers wait until login has
			// produced one.
			return this.currentUserProfile == null || this.currentUserProfile.IsDownloading() || this.isDownloadingScores;
		}
	}
	
	public void LoginNewUser(string id, string name) {
		// The first login calls Load, while replacing an existing profile calls LoadAndUpgradeUser
		// instead; the cast holds because the profile was just created as a SocialPlayerProfile.
		if (this.currentUserProfile == null) {
			this.currentUserProfile = new SocialPlayerProfile(id, name, Gender.UNKNOWN);
			this.currentUserProfile.Load();
		} else {
			this.currentUserProfile = new SocialPlayerProfile(id, name, Gender.UNKNOWN);
			(this.currentUserProfile as SocialPlayerProfile).LoadAndUpgradeUser();
		}
	}
	public void LoginTempUser() 
	{
		if (this.currentUserProfile == null) {
			this.currentUserProfile = new SocialPlayerProfile();
			this.currentUserProfile.Load();
		} else {
			// The existing profile is kept and reported again as loaded with isDataFresh false, so
			// anyone waiting on a load still gets a completion.
			D.LogError("Cannot login a temp user over an existing user!!!");
			this.UserFinishedLoading(this.currentUserProfile, false);
		}
	}
	
	public static bool HasLoggedInUser() {
		// UserProfileManager.instance must exist, or this read throws a NullReferenceException.
		return UserProfileManager.instance.currentUserProfile != null
			&& UserProfileManager.instance.currentUserProfile.isLoggedInUser;
	}

	
	public void UserFinishedLoading(PlayerProfile profile, bool isDataFresh) {
		// DidLoadNewUser fires only for the profile that is still current, so a replaced profile
		// that finishes loading late does not announce itself, though the update event and score
		// download below still run.
		if (_DidLoadNewUser != null && currentUserProfile != null && this.currentUserProfile == profile)
			_DidLoadNewUser(this.currentUserProfile);

		//If we originally didn't have any save data and now we do this is our first time...
		if (profile.isLoggedInUser && isDataFresh) {
			if (OnUserLoggedInForFirstTime != null)
				OnUserLoggedInForFirstTime();

			// A fresh logged-in profile is saved at once, so its first data is written before play
			// continues.
			profile.Save();
		}

		DoUserDidUpdate();
		this.DownloadPlayerScores();
	}

	public void UserGotNewHighScore(PlayerProfile user) {
		if (ReceivedCurrentUserHighscore != null)
			ReceivedCurrentUserHighscore(this.currentUserProfile.highScore);
	}
	
	public void DownloadPlayerScores() {
		// Temp users are not logged in, so no download is started for them.
		if (this.currentUserProfile != null && this.currentUserProfile.isLoggedInUser) {
			StartCoroutine(DownloadFriendsScores());
		}
	}
	
	private bool isDownloadingScores;
	private IEnumerator DownloadFriendsScores() {
		this.isDownloadingScores = true;
		Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", ProcessFriendScores);
		// The coroutine polls once per frame until ProcessFriendScores clears the flag, and then
		// raises UserDidUpdate.
		while(this.isDownloadingScores) {
			yield return null;
		}
		
		//Fire the callback
		this.DoUserDidUpdate();
	}
	
	private void ProcessFriendScores(IScore[] scores) {
		// Clearing the flag ends the wait loop in DownloadFriendsScores on its next frame.
		this.isDownloadingScores = false;
	}
	
	private void AddFriend(string id, string name, int score, string profilePic) 
	{
		// An existing friend with the same id is reused; only an unknown id creates and adds a new
		// SocialUserProfile, and either way mostRecentScore is overwritten.
		UserProfile fr = this.currentUserProfile.GetFriend(id);
		if (fr == null) {
			fr = new SocialUserProfile(id, name, Gender.UNKNOWN, profilePic);
			this.currentUserProfile.AddFriend(fr);
		}
		
		//Update Score
		fr.mostRecentScore = score;
	}
	
	/// <summary>
	/// Several save requests made in one frame collapse into a single SaveUser call in LateUpdate.
	/// </summary>
	private bool doSaveUserOnLateUpdate;
	private bool doSaveUserOnGameOver = false;
	public void SaveUserProfileOnGameOver(PlayerProfile obj) {
		// Calls for any profile other than the current one are ignored; the flag is consumed in
		// DoGameOverOrQuit.
		if (obj == this.currentUserProfile)
			this.doSaveUserOnGameOver = true;
	}
	
	public void DoUserDidUpdate() {
		if (UserProfileManager.UserDidUpdate != null)
			UserProfileManager.UserDidUpdate(this.currentUserProfile);
	}
	
	public GameObject walletPrefabToCreateIfNoWallet;

	
	//------------------------------------
	// Unity Stuff
	//------------------------------------
	override protected void Awake() {
		base.Awake();
		TimeManager.OnPreGameOver += HandlePreGameOver;
		TimeManager.OnGameQuit += HandleOnGameQuit;
		TimeManager.BeforeStartGame += HandleBeforeStartGame;
		TimeManager.OnRestartGame += HandleOnRestartGame;
		Leaderboard.PlayerAchievedTopThreeRanking += HandleLeaderboardPlayerAchievedTopThreeRanking;
		TutorialSystem.OnTutorialStepComplete += HandleCompletedTutorial;
		TutorialBoostsSystem.OnTutorialStepComplete += MarkTutorialItemStepComplete;
		
		this.GetNewResetDateUTC();

		// If either reference is missing, the prefab is instantiated as a child, and both
		// coinWallet and itemBank are taken from it, replacing any reference already set.
		if (coinWallet == null || itemBank == null) {
			GameObject go = (Instantiate(walletPrefabToCreateIfNoWallet) as GameObject);
			go.transform.parent = this.transform;
			
			this.coinWallet = go.GetComponent<PlayerWallet>();
			this.itemBank = go.GetComponent<PlayerItemBank>();
		}
	}

	/// <summary>
	/// These unsubscriptions mirror every subscription made in Awake, so the static events stop
	/// calling into a destroyed manager.
	/// </summary>
	override protected void OnDestroy() {
		TimeManager.OnPreGameOver -= HandlePreGameOver;
		TimeManager.OnGameQuit -= HandleOnGameQuit;
		TimeManager.BeforeStartGame -= HandleBeforeStartGame;
		TimeManager.OnRestartGame -= HandleOnRestartGame;
		TutorialSystem.OnTutorialStepComplete -= HandleCompletedTutorial;
		TutorialBoostsSystem.OnTutorialStepComplete -= MarkTutorialItemStepComplete;
		Leaderboard.PlayerAchievedTopThreeRanking -= HandleLeaderboardPlayerAchievedTopThreeRanking;

		base.OnDestroy();
	}
	
	public void GetNewResetDateUTC() {
		this.resetDateUTC = VoxelSocial.GetNextResetDateUTC();
	}

	private void HandleLeaderboardPlayerAchievedTopThreeRanking (int ranking)
	{
		if (this.currentUserProfile != null)
			this.currentUserProfile.rankOnLeaderboard = ranking;
	}

	private void HandleCompletedTutorial (TutorialSystem tutorial)
	{
		this.MarkTutorialStepComplete(tutorial.tutorialType, tutorial.currentStepIndex);
	}

	//---------------------------------------------------
	//---------------------------------------------------
	// Tutorial Stuff
	//---------------------------------------------------
	//---------------------------------------------------

	private void MarkTutorialStepComplete(TutorialSystem.TutorialType tutType, int tutStep) {
		// Tutorial progress is written in LateUpdate, while item-tutorial steps below are saved
		// immediately.
		if (this.currentUserProfile != null) {
			currentUserProfile.CompletedTutorial((int)tutType, tutStep);
			doSaveUserOnLateUpdate = true;
		}
	}
	
	private void MarkTutorialItemStepComplete(int tutStep) {
		if (this.currentUserProfile != null) {
			currentUserProfile.CompletedTutorialItem(tutStep);
			currentUserProfile.Save();
		}
	}
	
	//---------------------------------------------------
	//---------------------------------------------------
	// High Score Stuff
	//---------------------------------------------------
	//---------------------------------------------------

	private void CheckForBeatenFriends(int oldHighscore, int newHighscore) {
		var friendsBeat = new List<UserProfile>();
		foreach (var friend in this.currentUserProfile.friends) {
			if (!friend.listeningForBeingBeaten)
				continue;

			int friendScore = friend.highScore;
			// Both bounds are strict. With an old score of 100 and a new one of 200, a friend on
			// 150 counts as beaten, but friends on 100 or 200 do not. Friends who are not
			// listeningForBeingBeaten are skipped.
			if (oldHighscore < friendScore && friendScore < newHighscore)
				friendsBeat.Add(friend);
		}

		if (friendsBeat.Count > 0) {
			this.currentUserProfile.BeatFriendsScores(friendsBeat);
		}
	}

	//---------------------
	// Handle Before Start Game:
	//---------------------
	private void HandleBeforeStartGame() {
		if (this.currentUserProfile != null) {
			this.currentUserProfile.StartRound();
			// The profile is saved at round start only when it reports requiresSave.
			if (this.currentUserProfile.requiresSave)
				this.currentUserProfile.Save();

			SessionMetrics.Instance.UpdateSuperProperties(this.currentUserProfile);
		}
	}

	private void HandleOnRestartGame() {
		if (this.currentUserProfile != null) {
			// A restart starts a new round like HandleBeforeStartGame but does not check
			// requiresSave.
			this.currentUserProfile.StartRound();
			SessionMetrics.Instance.UpdateSuperProperties(this.currentUserProfile);
		}
	}

	//---------------------
	// Handle Pre GameOver:
	//	This is the first step in the game ending sequence
	//---------------------
	private void HandlePreGameOver() {
		DoGameOverOrQuit(false);
	}

	private void HandleOnGameQuit() {
		DoGameOverOrQuit(true);
	}

	/// <summary>
	/// For a quit (userEndedRound true), no score is recorded, FinishRound is not called and no
	/// high score is checked; the only effect is a pending save requested by requiresSave or
	/// SaveUserProfileOnGameOver.
	/// </summary>
	private void DoGameOverOrQuit(bool userEndedRound) {
		if (currentUserProfile != null) {
			Debug.LogWarning("USER FINISHED ROUND - was tut?: " + GameManager.activeInstance.IsTutorialRunning());
			//record data
			if (!userEndedRound) {
				// The score is recorded only when missionColour is Colour.INVALID; other rounds
				// still call FinishRound.
				if (GameManager.activeInstance.missionColour == Colour.INVALID)
					this.currentUserProfile.mostRecentScore = Scoring.activeInstance.score;

				//Tell our user manager that something changed.
				this.currentUserProfile.FinishRound();

				doSaveUserOnLateUpdate = true;
			}
			
			//Check for new High Score
			if (GameManager.activeInstance.missionColour == Colour.INVALID && currentUserProfile.AchievedNewHighscore() 
				&& !userEndedRound && !GameManager.activeInstance.IsTutorialRunning())
			{
				// This runs after FinishRound, so previousHighScore and highScore are read after
				// that call.
				CheckForBeatenFriends(currentUserProfile.previousHighScore, currentUserProfile.highScore);
				doSaveUserOnLateUpdate = true;

				StartCoroutine(ShowHighScoreNotification(currentUserProfile.previousHighScore, currentUserProfile.mostRecentScore));
			}
			
			// The one-shot game-over flag is cleared here and folded into the LateUpdate save.
			if (doSaveUserOnGameOver || this.currentUserProfile.requiresSave) {
				doSaveUserOnGameOver = false;
				doSaveUserOnLateUpdate = true;
			}

			if (!userEndedRound)
				this.DownloadPlayerScores();
		} else {
			// Without a profile, the best score is tracked locally. From 0, a score of 120 shows a
			// notification for (0, 120) and stores 120; a later score of 80 shows nothing.
			int newScore = Scoring.activeInstance.score;
			if (newScore > editorOldHighScore) {
				StartCoroutine( ShowHighScoreNotification(editorOldHighScore, newScore) );
				editorOldHighScore = newScore;
			}
		}
	}
	
	public int GetUserHighscore() {
		if (currentUserProfile != null) {
			return currentUserProfile.highScore;
		} else {
			return editorOldHighScore;
		}
	}

	private IEnumerator ShowHighScoreNotification(int oldHighScore, int newScore) {
		// The event is raised at the end of the current frame rather than during the game-over
		// handler.
		yield return new WaitForEndOfFrame();
		
		if (AchievedNewHighScoreOnGameOver != null)
			AchievedNewHighScoreOnGameOver(oldHighScore, newScore);
	}
	
	//------------------------------------------------------
	// Late Update:
	//	We made this changes & wait for late update for quicker Session transition
	//------------------------------------------------------
	private void LateUpdate() {
		// Clearing the flag after the save means a request made again on a later frame triggers a
		// new save.
		if (doSaveUserOnLateUpdate) {
			SaveUser(currentUserProfile);
			doSaveUserOnLateUpdate = false;
		}
	}

	//---StandardUser---
	public void SaveUser(PlayerProfile profile) {
		profile.Save();
	}
	
	public void LoadUser(PlayerProfile profile) {
		profile.Load();
	}
}
