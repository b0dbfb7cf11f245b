/// <summary>
/// A friend from the social platform, with the score it last reported for them.
/// </summary>
public class SocialUserProfile : UserProfile
{
	private static int nextCreationIndex = 0;

	private string profilePicUrl;

	public SocialUserProfile(string id, string name, Gender gender, string profilePicUrl)
	{
		this.id = id;
		this.name = name;
		this.gender = gender;
		this.profilePicUrl = profilePicUrl;
		this.creationId = ++nextCreationIndex;
	}

	public string id { get; private set; }

	public string name { get; private set; }

	public Gender gender { get; private set; }

	public int creationId { get; private set; }

	public bool listeningForBeingBeaten { get; set; }

	/// <summary>
	/// The best of the scores reported for this friend.
	/// </summary>
	public int highScore { get; private set; }

	private int _mostRecentScore;

	public int mostRecentScore
	{
		get { return _mostRecentScore; }
		set
		{
			_mostRecentScore = value;
			if (value > highScore)
				highScore = value;
		}
	}
}
