using UnityEngine;

/// <summary>
/// A button that sells a shop item.
/// </summary>
public abstract class IPurchaseItemBase : MonoBehaviour
{
	public ShopItem shopItem;
	public UILabel priceLabel;

	public abstract void MakePurchaseable();
	public abstract void MakeUnpurchaseable();
}
