/*
 * Extension and helper methods over PlayerProfile: ordering profiles by score, looking up friends
 * by id, tutorial progress checks and once-per-day tracking of the daily challenge.
 */
using System;

public static class UserProfileUtils
{
	public static int Compare(UserProfile a, UserProfile b)
	{
		//same score? Sort in chornological order
		if (b.highScore == a.highScore)
			return b.creationId - a.creationId;

		// Profiles sort by descending high score, and ties fall back to descending creationId.
		// With a.highScore 50 and b.highScore 80 the result is 30, which is positive, so b sorts
		// first.
		return b.highScore - a.highScore;
	}
	
	public static bool HasFriend(this PlayerProfile user, string friendId) {
		return user.GetFriend(friendId) != null;
	}
	
	public static UserProfile GetFriend(this PlayerProfile user, string friendId) {
		// A null friends list is treated as having no friends; otherwise this is a linear search
		// by id.
		if (user.friends == null)
			return null;

		foreach(var f in user.friends) {
			if (f.id == friendId)
				return f;
		}
		return null;
	}
	
	//Delcared in tutorialSystem.cs
	public static bool HasCompletedMinimimumTutorial(this PlayerProfile user, int tutType, int tutStep) {
		if (TutorialSystem.IsTutorialTypeEquivilant(user.currentTutorialType, tutType)) {
			return user.currentTutorialStep >= tutStep;
		}
		// When the types are not equivalent, any numerically later tutorial type counts as
		// completed.
		return user.currentTutorialType > tutType;
	}
	
	//Delcared in tutorialBoostsSystem.cs
	public static bool HasCompletedMinimimumItemTutorial(this PlayerProfile user, int tutStep) {
		return user.currentTutorialItemStep >= tutStep;
	}
	
	//Intraday
	public static bool HasSeenTodaysDailyChallenge(this PlayerProfile user) {
		if (user.HasProperty("dailyChallenge")) {
			int lastSeen = user.GetIntProperty("dailyChallenge", 0);
			var lastSeenDate = DateUtils.SecondsSince1970ToDate(lastSeen).ToLocalTime();
			
			var today = DateTime.Now;
			// A stored time in the future counts as seen.
			if (lastSeenDate > today)
				return true;

			var timeSpan = today - lastSeenDate;
			if (timeSpan.TotalHours > 24) {
				return false;
			}
			
			// The check compares local day-of-month only within 24 hours. Seen at 23:00 and
			// checked at 01:00 the next day is a 2-hour gap, but the days differ, so the result is
			// false.
			return lastSeenDate.Day == today.Day;
		}
		return false;
	}
	
	public static void MarkSeenTodaysDailyChallenge(this PlayerProfile user) {
		// The UTC timestamp is stored and saved at once through the manager singleton.
		int secondsSince1970 = DateUtils.SecondsSince1970(DateTime.Now.ToUniversalTime());
		user.SetIntProperty("dailyChallenge", secondsSince1970);

		UserProfileManager.instance.SaveUser(user);
	}
	
	public static int GetCompletedTutorialSteps(this PlayerProfile user, TutorialSystem.TutorialType activeTutorialType) {
		if (user != null && (int)activeTutorialType == user.currentTutorialType)
			return user.currentTutorialStep + 1;

		return 0;
	}
}
