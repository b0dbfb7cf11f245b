using UnityEngine;

public class PurchaseItemForWeeklyItemButton : IPurchaseItemBase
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

    void OnEnable()
    {
        if (shopItem != null)
        {
            UpdatePurchasedState(UserProfileManager.instance.itemBank.HasWeeklyItem(shopItem));
        }
    }

    private void UpdatePurchasedState(bool purchased)
    {
        if (purchased)
        {
            Debug.Log("would be disabling this button because the weekly item is already purchased");
            buttonForPurchase.isEnabled = false;
            shopItem.Activate();
        }
        else
        {
            Debug.Log("weekly item button enabled - not purchased");
            buttonForPurchase.isEnabled = true;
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
        Debug.Log("did buy weekly item");
        shopItem.Activate();
        UserProfileManager.instance.itemBank.AddWeeklyItem(shopItem);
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
