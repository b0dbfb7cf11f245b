/*
 * Asks the UserProfileManager singleton to download player scores each time TimeManager raises
 * OnStartGame, and unsubscribes on destroy.
 */
using UnityEngine;

public class UpdateLeaderboardOnGameStart : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		TimeManager.OnStartGame += HandleTimeManagerOnStartGame;
	}
	
	void OnDestroy()
	{
		TimeManager.OnStartGame -= HandleTimeManagerOnStartGame;
	}
	
	void HandleTimeManagerOnStartGame ()
	{
		SingletonMonoBehaviour<UserProfileManager>.instance.DownloadPlayerScores();
	}
}
