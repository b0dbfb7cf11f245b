using UnityEngine;

/// <summary>
/// The panel for buying items during a round. While it is up the pause menu stays shut.
/// </summary>
public class InGameBoostsScreen : MonoBehaviour
{
	public void AttemptBack()
	{
	}

	public bool IsAnimating()
	{
		return false;
	}

	public bool IsProcessingPurchases()
	{
		return SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.IsProcessing();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
