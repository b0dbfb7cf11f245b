using UnityEngine;

/// <summary>
/// The shop for coins and hearts bought with money. It darkens what is behind it while open; its
/// close button (or back) shuts it.
/// </summary>
public class CoinShopScreen : MonoBehaviour
{
	public UIButton closeButton;
	public float darkeningZDepth = -300f;

	/// <summary>
	/// Fills in the coin and heart packs from the store.
	/// </summary>
	public void Setup()
	{
		foreach (PurchaseCurrencyIAP coins in GetComponentsInChildren<PurchaseCurrencyIAP>(true)) {
			coins.SetUp();
		}
		foreach (PurchaseHeartsIAP hearts in GetComponentsInChildren<PurchaseHeartsIAP>(true)) {
			hearts.SetUp();
		}
	}

	public void EnableScreen()
	{
		SingletonMonoBehaviour<DarkenGUI>.instance.DarkenAtDepth(darkeningZDepth, true);
		UIEventListener.Get(closeButton.gameObject).onClick += HandleCloseOnClick;
	}

	public void DisableScreen()
	{
		UIEventListener.Get(closeButton.gameObject).onClick -= HandleCloseOnClick;
		SingletonMonoBehaviour<DarkenGUI>.instance.Undarken();
	}

	private void HandleCloseOnClick(GameObject go)
	{
		MenuManager.activeInstance.ScreenComplete(Screens.CoinShop);
	}
}
