using UnityEngine;

/// <summary>
/// The base of the leaderboards, and what a row shows of one entry.
/// </summary>
public abstract class ILeaderboard : MonoBehaviour
{
	public class LeaderboardInfo
	{
		public string name;
		public int score;
		public Texture2D profilePic;
		public IImageDownloader profileDownloader;
	}
}
