using System;
using UnityEngine;

/// <summary>
/// An item for sale: one asset per item, shared by every button, tutorial and notice that names it
/// (they compare it by reference). Its name is the item's key in the item bank, e.g.
/// "ShopItem_Whistle".
/// </summary>
public class ShopItem : ScriptableObject
{
	public static event Action<ShopItem> ItemPurchased;
	public static event Action<ShopItem> CantAffordItem;

	public string displayName;
	public int price;
	public int stackSize = 1;

	private bool isActive;

	public bool CanActivate()
	{
		return !isActive;
	}

	/// <summary>
	/// Puts the item on; an item can be put on once.
	/// </summary>
	public void Activate()
	{
		isActive = true;
	}

	/// <summary>
	/// The wallet takes the purchase in turn: if it holds the price, the price is spent,
	/// ItemPurchased is raised and onSuccess called; otherwise CantAffordItem is raised and onFail
	/// called. Putting the item in the bank is the caller's part.
	/// </summary>
	public void AttemptPurchaseWithWallet(PlayerWallet wallet, Action onSuccess, Action onFail)
	{
		wallet.ProcessPurchase(() => {
			if (wallet.SpendMoney(price)) {
				if (ItemPurchased != null) {
					ItemPurchased(this);
				}
				if (onSuccess != null) {
					onSuccess();
				}
			} else {
				if (CantAffordItem != null) {
					CantAffordItem(this);
				}
				if (onFail != null) {
					onFail();
				}
			}
		});
	}
}
