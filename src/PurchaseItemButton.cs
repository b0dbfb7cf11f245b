using UnityEngine;

public class PurchaseItemButton : IPurchaseItemBase
{
    public UIButton buttonForPurchase;
    public UILabel nameLabel;
    public GameObject destroyOnPurchase;

    void Start()
    {
        UIEventListener.Get(buttonForPurchase.gameObject).onClick += HandleButtonOnClick;
        if (priceLabel != null)
        {
            priceLabel.text = shopItem.price + "c";
        }

        if (nameLabel != null)
        {
            nameLabel.text = shopItem.displayName;
        }
    }

    void HandleButtonOnClick(GameObject obj)
    {
        if (shopItem.CanActivate())
        {
            shopItem.AttemptPurchaseWithWallet(UserProfileManager.instance.coinWallet, PurchaseSucceeded, null);
        }
    }

    private void PurchaseSucceeded()
    {
        shopItem.Activate();
        if (destroyOnPurchase != null)
        {
            Destroy(destroyOnPurchase);
        }
    }

    public override void MakePurchaseable()
    {
        buttonForPurchase.isEnabled = true;
    }

    public override void MakeUnpurchaseable()
    {
        buttonForPurchase.isEnabled = false;
    }
}
