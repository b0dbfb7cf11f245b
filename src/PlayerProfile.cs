using System.Collections.Generic;

/// <summary>
/// The player's own profile: progress, tallies and friends, loaded and saved as one.
/// </summary>
public interface PlayerProfile : UserProfile
{
	bool isLoggedInUser { get; }
	string activeSocialPlatform { get; }
	string metricsID { get; }

	bool IsDownloading();
	void Load();
	void Save();
	bool requiresSave { get; }

	void StartNewSession();
	void StartRound();
	void FinishRound();
	int sessionCount { get; }
	int totalRoundsStarted { get; }
	int totalRoundsFinished { get; }
	int roundsPlayedInSession { get; }

	/// <summary>
	/// The score before the most recent one.
	/// </summary>
	int previousHighScore { get; }
	List<int> GetCurrentWeekHighscores(bool skipMostRecent, int limit);
	bool AchievedNewHighscore();
	int rankOnLeaderboard { get; set; }

	IEnumerable<UserProfile> friends { get; }
	int friendCount { get; }
	void AddFriend(UserProfile friend);
	void BeatFriendsScores(List<UserProfile> beatenFriends);

	int currentTutorialType { get; }
	int currentTutorialStep { get; }
	int currentTutorialItemStep { get; }
	void CompletedTutorial(int tutType, int tutStep);
	void CompletedTutorialItem(int tutStep);

	bool HasProperty(string key);
	int GetIntProperty(string key, int defaultValue = 0);
	void SetIntProperty(string key, int value);
}
