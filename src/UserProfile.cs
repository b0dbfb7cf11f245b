/// <summary>
/// Anyone who can appear on the leaderboard: the player or a friend.
/// </summary>
public interface UserProfile
{
	string id { get; }

	/// <summary>
	/// The best score of the current week.
	/// </summary>
	int highScore { get; }

	int mostRecentScore { get; set; }

	/// <summary>
	/// Order of creation; between equal high scores the later profile ranks first.
	/// </summary>
	int creationId { get; }

	/// <summary>
	/// Whether this friend is told when the player beats their score.
	/// </summary>
	bool listeningForBeingBeaten { get; }
}
