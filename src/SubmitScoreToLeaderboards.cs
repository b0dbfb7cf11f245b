/*
 * When the game ends, reports the active score to the platform leaderboard if a user is logged in,
 * ignoring the result.
 */
using UnityEngine;

public class SubmitScoreToLeaderboards : MonoBehaviour {
	void OnEnable() {
		TimeManager.OnGameOver += HandleOnGameOver;
	}

	void OnDisable() {
		TimeManager.OnGameOver -= HandleOnGameOver;
	}
	
	void HandleOnGameOver ()
	{
		if(UserProfileManager.HasLoggedInUser()) {
			Social.ReportScore(Scoring.activeInstance.score, "LEADERBOARD_ID", (bool success) => { return; });	
		}
	}
}
