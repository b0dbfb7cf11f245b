using System;
using UnityEngine;

/// <summary>
/// A coin pack in the coin shop, bought with money through the store. The coins come only when
/// the store reports the purchase complete.
/// </summary>
public class PurchaseCurrencyIAP : MonoBehaviour
{
	public static event Action<PurchasableItem> OnCurrencyPurchased;

	public int coinCount;
	public string purchaseID = string.Empty;

	public UILabel nameLabel;
	public UILabel creditLabel;
	public UIButton buttonForPurchase;

	private PurchasableItem purchasableItem;

	void Start()
	{
		UIEventListener.Get(buttonForPurchase.gameObject).onClick += HandleButtonOnClick;
		Unibiller.onPurchaseCompleteEvent += HandleOnPurchaseCompleteEvent;
	}

	void OnDestroy()
	{
		Unibiller.onPurchaseCompleteEvent -= HandleOnPurchaseCompleteEvent;
	}

	public void SetUp()
	{
		purchasableItem = Unibiller.GetPurchasableItemById(purchaseID);
		nameLabel.text = purchasableItem.name;
		creditLabel.text = coinCount.ToString();
	}

	void HandleButtonOnClick(GameObject obj)
	{
		if (purchasableItem != null) {
			Plugin_Miririo.Instance.Buy(purchaseID, true);
		} else {
			Debug.LogWarning("Tried to purchase currency, but no currency to buy!");
		}
	}

	void HandleOnPurchaseCompleteEvent(PurchaseEvent purchaseEvent)
	{
		if (purchaseEvent.PurchasedItem.Id != purchaseID) {
			return;
		}
		UserProfileManager.instance.coinWallet.EarnMoney(coinCount, PlayerWallet.EarnMoneyReason.Purchased);
		if (OnCurrencyPurchased != null) {
			OnCurrencyPurchased(purchaseEvent.PurchasedItem);
		}
	}
}
