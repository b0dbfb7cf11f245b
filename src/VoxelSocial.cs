/*
 * A singleton kept across scenes that runs login, session timing and the weekly leaderboard reset.
 * Start logs in a temp user through SkipLogin. A social sign-in happens only through
 * DoLoginForced, for example from the nag popup: success calls LoginNewUser, and failure falls
 * back to a temp user if no profile exists. When UserProfileManager reports a loaded user, the
 * popup is removed and OnUserLoggedInSuccessfully is raised. OnApplicationPause raises
 * OnSessionResumed after long pauses. The static helpers derive reset dates and period ids.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class VoxelSocial : SingletonMonoBehaviour<VoxelSocial> {	
	/// <summary>
	/// This PlayerPrefs key is set to 1 when login is skipped and to 0 after a successful sign-in.
	/// </summary>
	public const string IGNORE_LOGIN_REQUEST = "ToyManiaIgnoreLogin";
	public const string LOGIN_NAG_TITLE = "Sign in";
	public const string LOGIN_NAG_TEXT = "Sign in to access the Global Leaderboards and Achievements.";
	public const string LOGIN_NAG_LOGIN_BUTTON = "Sign in with Google";
	public const string LOGIN_NAG_CANCEL_BUTTON = "Cancel";
	
	/// <summary>
	/// This anchor, in seconds since 1970, is paired with LEADERBOARD_RESET_SECONDS as the period
	/// length in GetWeekIDOfDate.
	/// </summary>
	public const int LEADERBOARD_RESET_DATE = 1402905600;
	public const int LEADERBOARD_RESET_SECONDS = 604800;

	public const DayOfWeek RESET_DAY_OF_WEEK = DayOfWeek.Monday;
	public const int RESET_HOUR_UTC = 8;
	
	public static event System.Action OnUserLoginFailed;
	public static event System.Action<PlayerProfile> OnUserLoggedInSuccessfully;
	
	public static event System.Action OnSessionResumed;
	
	private GenericUIPanel activePopup;
	public static VoxelSocial VS;
	
	override protected void Awake() {
		base.Awake();
		VS = this;
		// If a profile is already loaded, DidLoadNewUser's add accessor calls HandleDidLoadNewUser
		// right away.
		UserProfileManager.DidLoadNewUser += HandleDidLoadNewUser;

		if (this.gameObject != null) {
			// Seeding the pause time means a resume with no earlier pause is measured from Awake.
			timePaused = Time.realtimeSinceStartup;
			GameObject.DontDestroyOnLoad(this);
		}
	}

	override protected void OnDestroy() {
		UserProfileManager.DidLoadNewUser -= HandleDidLoadNewUser;
		base.OnDestroy();
	}

	void Start() {
		this.DoLogin();
	}

	public void DoLogin()
	{
		this.SkipLogin();
	}

	public void DoLoginForced() {
		DoLoginSocial();
	}

	private void DoLoginSocial() {
		Social.localUser.Authenticate((bool success) => {
			if (success)
				this.UserLoginSuccessful();
			else
				this.DoUserLoginFailed();
		});
	}
	
	private void UserLoginSuccessful() {
		// PlayerPrefs.Save writes the flag to disk at once rather than waiting for the application
		// to quit.
		PlayerPrefs.SetInt(IGNORE_LOGIN_REQUEST, 0);
		PlayerPrefs.Save();
		
		UserProfileManager.instance.LoginNewUser(Social.localUser.id, Social.localUser.userName);
	}

	private void SkipLogin() {
		UserProfileManager.instance.LoginTempUser();
		PlayerPrefs.SetInt(IGNORE_LOGIN_REQUEST, 1);
		PlayerPrefs.Save();
	}
	
	private void HandleDidLoadNewUser(PlayerProfile player) {
		this.RemoveActivePopup();
		if (OnUserLoggedInSuccessfully != null)
			OnUserLoggedInSuccessfully(player);		
	}

	private void DoUserLoginFailed() {
		this.RemoveActivePopup();

		if (OnUserLoginFailed != null)
			OnUserLoginFailed();

		var currentProfile = UserProfileManager.instance.currentUserProfile;
		if (currentProfile == null) {
			// A temp user is created only when nothing is logged in, so a failed sign-in never
			// replaces an existing profile.
			SkipLogin(); 
		} 
	}

	//----------------------------
	// Session Handling
	//----------------------------
	float timePaused = 0f;
	float minutesForNewSession = 5f;

	void OnApplicationPause(bool paused) {
		if (paused)
			this.timePaused = Time.realtimeSinceStartup;
		else {
			// Seconds are divided by 60 to get minutes. Paused at 100 s and resumed at 460 s gives
			// 6 minutes, which is over the 5-minute threshold, so OnSessionResumed fires.
			float timeSinceLastPause = (Time.realtimeSinceStartup - this.timePaused) / 60;
			if (timeSinceLastPause > minutesForNewSession) {
				if (VoxelSocial.OnSessionResumed != null)
					VoxelSocial.OnSessionResumed();
			}
		}
	}

	//----------------------------
	// Reset Date Helpers
	//----------------------------
	public static int GetWeekID() {
		return VoxelSocial.GetWeekIDOfDate(DateTime.UtcNow);
	}
	
	public static int GetWeekIDOfDate(DateTime date) {
		return VoxelSocial.CalculateWeekIdWithPattern(LEADERBOARD_RESET_DATE, LEADERBOARD_RESET_SECONDS, date);
	}
	
	public static DateTime GetNextResetDateUTC() {
		DateTime now = DateTime.Now.ToUniversalTime();
		// This is today at RESET_HOUR_UTC in UTC: midnight plus the reset hour.
		DateTime todayDate = now - now.TimeOfDay + new TimeSpan(RESET_HOUR_UTC, 0, 0);
		
		int resetDayOfWeek = (int)RESET_DAY_OF_WEEK + 7;
		// Adding 7 keeps the operand non-negative before the % operator. On a Wednesday (3), (8 -
		// 3) % 7 gives 5 days to Monday; on a Monday it gives 0, and if 08:00 has already passed,
		// the next line adds 7 days.
		int timeUntilDayOfWeek = ( resetDayOfWeek - ((int)now.DayOfWeek) ) % 7;
		
		DateTime dayReset = todayDate + new TimeSpan(timeUntilDayOfWeek, 0, 0, 0);
		if (dayReset < now)
			dayReset = dayReset.AddDays(7);
		
		return dayReset;
	}

	public static int CalculateWeekIdWithPattern(int resetDate, int resetPatternSeconds, DateTime forDate)
	{
		DateTime dt = DateUtils.SecondsSince1970ToDate(resetDate);
		TimeSpan diff = forDate - dt;

		// The cast truncates toward zero, so for a forDate before the anchor the count rounds
		// toward the anchor instead of down.
		int diffWk = (int) (diff.TotalSeconds / (double)resetPatternSeconds);
		DateTime tmp = dt + new TimeSpan(resetPatternSeconds * diffWk * TimeSpan.TicksPerSecond);

		// The period's start date is packed as Year*10000 + Month*100 + Day, so its digits read
		// year, month and day in order.
		int tmpDate = (tmp.Year * 10000) + (tmp.Month * 100) + (tmp.Day);
		return tmpDate;
	}

	//------------------------
	// Popup calls
	//------------------------
	private bool IgnoreLoginRequest() {
		return true;
	}

	private void RemoveActivePopup() {
		if (this.activePopup != null) {
			Destroy(this.activePopup.gameObject);
			this.activePopup = null;
		}
	}
	
	public void ShowSocialLoginNag() {
		this.RemoveActivePopup();
		
		// Any popup this object owns is removed first, and no nag is shown while another panel is
		// active.
		if (GenericPopupManager.AreAnyPanelsActive())
			return;
		
		var pop = GenericPopupManager.CreateNewChoicePopup();
		pop.SetTitle(VoxelSocial.LOGIN_NAG_TITLE);
		pop.SetText(VoxelSocial.LOGIN_NAG_TEXT);
		pop.SetButtonText(VoxelSocial.LOGIN_NAG_LOGIN_BUTTON);
		
		pop.SetPrimaryButtonAction( () => {
			// The popup stays up with its spinner until HandleDidLoadNewUser or DoUserLoginFailed
			// removes it.
			pop.ShowSpinner();
			this.DoLoginForced();
		});
		
		pop.SetSecondaryButtonText(VoxelSocial.LOGIN_NAG_CANCEL_BUTTON);
		pop.SetSecondaryButtonAction( () => {
			this.RemoveActivePopup();
		});
		
		// The reference is kept so RemoveActivePopup can destroy the popup later.
		this.activePopup = pop;
	}
	
	public void AA() {
		// Destroying the object runs OnDestroy, which unsubscribes from DidLoadNewUser.
		GameObject.Destroy(this.gameObject);
	}
}
