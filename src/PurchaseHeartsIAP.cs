using System;
using System.Collections;
using UnityEngine;

public class PurchaseHeartsIAP : MonoBehaviour 
{	
	private const float IAP_TIMEOUT = 5f;
	private const int ERROR_REASON_NO_INTERNET = 2007;

    private const string PURCHASE_CANCELED_STRING = "Purchase cancelled, you have not been charged!";

    public static event Action OnPurchaseBegin;
    public static event Action OnPurchaseFinish;
    public static event Action<PurchasableItem> OnCurrencyPurchased;
    
    public static PurchaseHeartsIAP instance;

    public int heartCount;
    public string purchaseID = string.Empty;

    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel priceLabel;
    public UILabel creditLabel;
    public UITexture icon;
    
    public UIButton buttonForPurchase;

    public GameObject loadingSpinner;
    public GameObject initSpinner;

    private PurchasableItem purchasableItem;

    private static int errorReason;
    private static bool purchase_finished = true;

    #region Instantiation
    
    void Awake () 
    {
        instance = this;
    }
    
    void Start () 
	{
		HideSpinner(false);

		Debug.Log("PAIN Setup button click");

        UIEventListener.Get(buttonForPurchase.gameObject).onClick += HandleButtonOnClick;
    }

	void OnDestroy()
	{
		UnhookEvents();
	}
    #endregion

    #region Event Handling

	void HookEvents()
	{
		Unibiller.onPurchaseCompleteEvent += HandleOnPurchaseCompleteEvent;
		Unibiller.onPurchaseCancelled += HandleOnPurchaseCancelled;
		Unibiller.onPurchaseFailed += HandleOnPurchaseFailed;
	}
	
	void UnhookEvents()
	{
		Unibiller.onPurchaseCompleteEvent -= HandleOnPurchaseCompleteEvent;
		Unibiller.onPurchaseCancelled -= HandleOnPurchaseCancelled;
		Unibiller.onPurchaseFailed -= HandleOnPurchaseFailed;
	}
	

   	void HandleOnPurchaseCompleteEvent (PurchaseEvent purchaseEvent) 
	{
		UserProfileManager.instance.heartManager.AddHearts(heartCount);	

		HideSpinner(true);

		UnhookEvents();
	}
	
	void HandleOnPurchaseCancelled (PurchasableItem item) 
	{
		HideSpinner(true);
	
		UnhookEvents();
	}
	
	void HandleOnPurchaseFailed (PurchasableItem item)
	{
		HideSpinner (true);
	
		UnhookEvents();
	}
	#endregion
    #region Helpers

    public void SetUp()
    {
        purchasableItem = Unibiller.GetPurchasableItemById(purchaseID);
        nameLabel.text = purchasableItem.name;
		
		creditLabel.text = heartCount.ToString();
    }

    public void MakePurchaseable()
    {
        Debug.Log("PAIN Make Purchasable");
        buttonForPurchase.isEnabled = true;
    }

    public void MakeUnpurchaseable()
    {
        Debug.Log("PAIN Make Unpurchasable");
        buttonForPurchase.isEnabled = false;
    }

    void HandleButtonOnClick(GameObject obj)
    {
        if (purchasableItem != null)
        {
		    if(purchase_finished)
				Plugin_Miririo.Instance.Buy(purchaseID, true);
        }
        else
        {
            Debug.LogWarning("Tried to purchase currency, but no currency to buy!");
        }
    }
    #endregion
	
	public void StartPurchase(int i)
	{
		Debug.Log("PAIN start purchase");
		HookEvents();

		ShowSpinner();
		
		Debug.Log("PAIN UNIBILLER INTITIATE PURCHASE");

		StartCoroutine("FakePurchase",i);
	}

	IEnumerator FakePurchase (int i) {

		yield return new WaitForSeconds(0.5f);

		HideSpinner(true);

		HeartManager.activeInstance.AddHearts(i);
	}
	
	void ShowSpinner ()
	{
		DarkenGUI.instance.DarkenAtDepth(-500, false);
		
		if(loadingSpinner!=null)
		{
			loadingSpinner.SetActive(true);
		}
		if(priceLabel!=null)
		{
			priceLabel.enabled = false;
		}
		if(buttonForPurchase!=null)
		{
			buttonForPurchase.isEnabled = false;
		}
	}
	
	void HideSpinner (bool shouldUndarken)
	{
		if(shouldUndarken)
		{
			DarkenGUI.instance.Undarken();
		}
		if(loadingSpinner!=null)
		{
			loadingSpinner.SetActive(false);
		}
		if(priceLabel!=null)
		{
			priceLabel.enabled = true;
		}
		if(buttonForPurchase!=null)
		{
			buttonForPurchase.isEnabled = true;
		}
	}
	
	void ShowInitSpinner ()
	{
		if(initSpinner!=null)
		{
			initSpinner.SetActive(true);
		}
		priceLabel.enabled = false;
		creditLabel.enabled = false;
		nameLabel.enabled = false;
		buttonForPurchase.gameObject.SetActive(false);
	}
	
	void HideInitSpinner ()
	{
		if(initSpinner!=null)
		{
			initSpinner.SetActive(false);
		}
		priceLabel.enabled = true;
		creditLabel.enabled = true;
		nameLabel.enabled = true;
		buttonForPurchase.gameObject.SetActive(true);
	}

}
