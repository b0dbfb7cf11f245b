/*
 * A button click forces a social login. After any successful login, the active menu's leaderboard
 * is cleared and updated again.
 */
using UnityEngine;

public class LeaderboardSocialLogin : MonoBehaviour
{
	public UIButton button;

	private void Awake()
	{
		UIEventListener.Get(button.gameObject).onClick += HandleButtonOnClick;
		VoxelSocial.OnUserLoggedInSuccessfully += OnUserLoggedInSuccessfully;
	}

	private void OnDestroy()
	{
		// Both handlers are removed, so the static login event does not keep calling a destroyed
		// component.
		if(button != null && button.gameObject != null)
			UIEventListener.Get(button.gameObject).onClick -= HandleButtonOnClick;

		VoxelSocial.OnUserLoggedInSuccessfully -= OnUserLoggedInSuccessfully;
	}

	private void HandleButtonOnClick(GameObject obj)
	{
		VoxelSocial.instance.DoLoginForced();
	}

	private void OnUserLoggedInSuccessfully(PlayerProfile player) {
		//Reset leaderboard state so it refreshes
		Leaderboard leaderboard = MenuManager.activeInstance.leaderboard;
		if(leaderboard != null) {
			leaderboard.ClearLeaderboard();
			leaderboard.LeaderboardUpdate();
		}
	}
}
