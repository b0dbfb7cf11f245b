/*
 * Calls VoxelSocial's login nag only when UserProfileManager reports no logged-in user.
 */
using UnityEngine;

public class SocialLeaderboardButton : MonoBehaviour {

	public void OpenSocialLeaderboard()
	{
		if(UserProfileManager.HasLoggedInUser())
		{
		}
		else
		{
			VoxelSocial.instance.ShowSocialLoginNag();
		}
	}
}
