using System;
using UnityEngine;

public class PurchaseItemForBankButton : IPurchaseItemBase
{
    public event Action<ShopItem> OnPurchaseFailed;

    public UIButton buttonForPurchase;
    public UILabel buttonLabel;
    public UILabel nameLabel;
	public UILabel quantityLabel;
    public UILabel plusLabel;
    public UISprite coinSprite;
    public UnityEngine.GameObject loadingSpinner;
    public UnityEngine.Animation loadingSpinnerAnimation;

    public UnityEngine.GameObject destroyOnPurchase;
    
    public GoEaseType plusEaseType = GoEaseType.BackOut;
    public float plusTweenTime = 1;
    public UnityEngine.Vector3 plusFromPosition = new UnityEngine.Vector3(10f, -5f, -20f);
    public UnityEngine.Vector3 plusToPosition = new UnityEngine.Vector3(10f, 20f, -20f);
    public Color plusFromColour = new Color(1, 1, 1, 1);
    public Color plusToColour = new Color(1, 1, 1, 1);

    private bool isProcessing = false;
    
    private GoTween plusTween;

    private FluidNumberDisplay fluidNumber = new FluidNumberDisplay();

    private float timeToGoUpMultiplier = 4;

    void Start()
    {
        UIEventListener.Get(buttonForPurchase.gameObject).onClick += HandleButtonOnClick;
        if (priceLabel != null)
        {
            priceLabel.text = string.Format("{0:#,0}", shopItem.price);
        }

        if (nameLabel != null)
        {
            Debug.Log(nameLabel.text);
        }
			

        if (buttonLabel != null)
        {
            buttonLabel.text = "购买"+shopItem.stackSize;
        }

        if (plusLabel != null)
        {
            plusLabel.text = "+" + shopItem.stackSize;
            plusLabel.enabled = false;
        }
     
        fluidNumber.value = UserProfileManager.instance.itemBank.GetQuantityOfItem(shopItem);
        UpdateQuantityText(fluidNumber.value);
    }

    void OnEnable()
    {
        fluidNumber.value = UserProfileManager.instance.itemBank.GetQuantityOfItem(shopItem);
        UpdateQuantityText(fluidNumber.value);
    }
    
    void Update()
    {
        if(quantityLabel && fluidNumber.Update(timeToGoUpMultiplier))
        {
            UpdateQuantityText(fluidNumber.value);
        }
    }

	private void UpdateQuantityText(int value)
	{
		quantityLabel.text = "仓库有" + value.ToString() + "个";
	}

    void HandleButtonOnClick(GameObject obj)
    {
        if (isProcessing == true)
        {
            return;
        }

        isProcessing = true;
        ShowSpinner();
        shopItem.AttemptPurchaseWithWallet(UserProfileManager.instance.coinWallet, PurchaseSucceeded, PurchaseFailed);
    }

    void ManuallyLoopSpinnerIfTimeScaleIsZero()
    {
        if (Time.timeScale <= 0.001f)
        {
            StartCoroutine(AnimationUtils.Play(loadingSpinnerAnimation, loadingSpinnerAnimation.clip.name, false, () =>
            {
                this.ManuallyLoopSpinnerIfTimeScaleIsZero();
            }));
        }
    }

    void ShowSpinner()
    {
        if (loadingSpinner != null)
        {
            loadingSpinner.SetActive(true);
            this.ManuallyLoopSpinnerIfTimeScaleIsZero();
        }

        if (coinSprite != null)
        {
            coinSprite.enabled = false;
        }

		if (buttonLabel != null)
		{
			buttonLabel.enabled = false;
		}

		if (priceLabel != null)
		{
			priceLabel.enabled = false;
		}
    }

    void HideSpinner()
    {
        if (loadingSpinner != null)
        {
            loadingSpinner.SetActive(false);
        }

        if (coinSprite != null)
        {
            coinSprite.enabled = true;
        }

		if (buttonLabel != null)
		{
			buttonLabel.enabled = true;
		}
		
		if (priceLabel != null)
		{
			priceLabel.enabled = true;
		}
    }

    void HideSpinnerWithAnimateLabel()
    {
        if (loadingSpinner != null)
        {
            loadingSpinner.SetActive(false);
        }

        if (coinSprite != null)
        {
            coinSprite.enabled = true;
        }

		if (buttonLabel != null)
		{
			buttonLabel.enabled = true;
		}
		
		if (priceLabel != null)
		{
			priceLabel.enabled = true;
		}

        isProcessing = false;

        if (plusLabel != null)
        {
            plusLabel.enabled = true;
            if (plusTween == null || plusTween.state != GoTweenState.Running)
            {
                plusLabel.gameObject.transform.localPosition = plusFromPosition;
                plusLabel.color = plusFromColour;

                plusTween = Go.to(plusLabel, plusTweenTime, new GoTweenConfig().setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(plusEaseType).colorProp("color", plusToColour));
                Go.to(plusLabel.gameObject.transform, plusTweenTime, new GoTweenConfig().setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(plusEaseType).localPosition(plusToPosition).onComplete((obj) =>
                {
                    plusLabel.enabled = false;
                }));
            }
        }
    }

    private void PurchaseSucceeded()
    {
        UserProfileManager.instance.itemBank.AddItemsToBank(shopItem, shopItem.stackSize);
        fluidNumber.target = UserProfileManager.instance.itemBank.GetQuantityOfItem(shopItem);
        if (destroyOnPurchase != null)
        {
            Destroy(destroyOnPurchase);
        }
        HideSpinnerWithAnimateLabel();

    }

    private void PurchaseFailed()
    {
        if (OnPurchaseFailed != null)
        {
            OnPurchaseFailed(shopItem);
        }

        HideSpinner();
        this.isProcessing = false;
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
