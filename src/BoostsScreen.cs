/*
 * Runs the boost shop screen. Start instantiates hidden shop items under this object. Each opening
 * through EnableScreen darkens the background, shows the UI, hooks the play and add-coins buttons,
 * tweens the items into a grid and may add one rare item. Purchases are counted per display name
 * while the screen is open and passed to SessionMetrics on close. A click on play or add-coins
 * while the coin wallet is still processing is queued behind a spinner. HandleItemPurchased
 * carries it out once the wallet has nothing left to process.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoostsScreen : MonoBehaviour {
	
	public const string screenID = "Boosts Screen";
	public GameObject[] shopItemPrefabs;
    public GameObject[] rareShopItemPrefabs;
	public Vector3 startPositionOfList = new Vector3(0.0f, 0.0f, 0.0f);
	public UIButton playButton;
    public UIButton addCoinsButton;
	public Vector3 tweenInOffset = new Vector3(50f, 10f, 0f);
	public Vector3 distanceBetween = new Vector3(10f, 0f, 10f);
	public int itemsPerRow = 10;
	public int maxItems = 6;
	public float shuffleTime = 1.0f;
	public iTween.EaseType shuffleEaseType = iTween.EaseType.easeInBack;
	public float delayBetween = 0.05f;
    public float darkeningZDepth = -210f;
	public GameObject playButtonSpinner;
    public GameObject addCoinsButtonSpinner;
    public float chanceOfRareItem = 0.2f;
	private bool showingPlayButtonSpinner;
    private bool showingAddCoinsButtonSpinner;
    public bool isLoading{get;private set;}
    /// <summary>
    /// Only one click is held: a later click replaces an earlier one, and AttempedBack clears it.
    /// </summary>
    private UIButton queuedButtonAfterProcessing;
    public GameObject loadingCircle;
    public GameObject UIToEnable;
	
	private List<GameObject> shopItems = new List<GameObject>();
    private List<GameObject> rareShopItems= new List<GameObject>();
    /// <summary>
    /// Purchase counts per item display name for the current opening. Keys are seeded from purchase
    /// buttons at creation; any other name is added when bought.
    /// </summary>
    private Dictionary<string, int> itemsPurchasedWhileOpen = new Dictionary<string, int>();
	
	// Use this for initialization
	void Start () {
		if(playButton == null){
			Debug.LogError("please connect a UIButton to 'playbutton'");
		}
		CreateShopItems();
        // This is a static event, so OnDestroy removes the handler again.
        ShopItem.ItemPurchased += HandleItemPurchased;
	}
	
    void OnDestroy(){
        foreach(GameObject shopItem in shopItems){
            PurchaseItemForBankButton purchaseButton = shopItem.GetComponent<PurchaseItemForBankButton>();
            if(purchaseButton != null){
                purchaseButton.OnPurchaseFailed -= HandlePurchaseFailed;
            }
        }
        ShopItem.ItemPurchased -= HandleItemPurchased;
    }
    
	private void CreateShopItems(){
        GameObject item;
		foreach(GameObject shopItemPrefab in shopItemPrefabs){
			item = Instantiate(shopItemPrefab) as GameObject;
            // Each item takes this screen's layer and stays inactive until SortShopItems shows it.
            GameObjectUtils.SetLayerRecursively(item.gameObject, gameObject.layer);
            item.transform.parent = transform;
		    item.transform.localScale = Vector3.one;
            item.SetActive(false);
			shopItems.Add(item);
            PurchaseItemForBankButton maybePurchaseButton = item.GetComponent<PurchaseItemForBankButton>();
            if(maybePurchaseButton != null){
                maybePurchaseButton.OnPurchaseFailed += HandlePurchaseFailed;
                // Seeds a zero count so the item appears in the dictionary given to SessionMetrics
                // even if it is never bought.
                itemsPurchasedWhileOpen[maybePurchaseButton.shopItem.displayName] = 0;
            }
		}
	}
    
    private void HandleItemPurchased(ShopItem shopItem){
            int purchasedCount;
            // For a name that was not seeded, TryGetValue leaves purchasedCount at 0, so the first
            // purchase stores 1.
            itemsPurchasedWhileOpen.TryGetValue(shopItem.displayName, out purchasedCount);
            itemsPurchasedWhileOpen[shopItem.displayName] = purchasedCount + 1;
            // The queued click runs only when no wallet items are left. While items remain, each
            // later purchase event checks again.
            if(SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.ItemsToProcessCount() == 0){
                if(queuedButtonAfterProcessing != null){
                    if(queuedButtonAfterProcessing == addCoinsButton){
                        // Both paths wait 0.5 s and then recheck the queue, so an AttempedBack
                        // during the wait cancels the action.
                        StartCoroutine(ShowCoinShopWithDelay(0.5f));
                    } else if(queuedButtonAfterProcessing == playButton){
                        StartCoroutine(HideBoostsScreenWithDelay(0.5f));
                    }
                }
            }
    }
    
	private IEnumerator ShowCoinShopWithDelay(float delaySeconds){
        if(delaySeconds > 0.0f){
            yield return new WaitForSeconds(delaySeconds);
        }
        if(queuedButtonAfterProcessing == addCoinsButton){
            addCoinsButtonSpinner.SetActive(false);
            showingAddCoinsButtonSpinner = false;
            MenuManager.activeInstance.ShowCoinShop("Coin Shop (Boost Screen)");
            queuedButtonAfterProcessing = null;
        }
    }
    
    private IEnumerator HideBoostsScreenWithDelay(float delaySeconds){
        if(delaySeconds > 0.0f){
            yield return new WaitForSeconds(delaySeconds);
        }
        if(queuedButtonAfterProcessing == playButton){
            playButtonSpinner.SetActive(false);
            showingPlayButtonSpinner = false;
            MenuManager.activeInstance.ScreenComplete(Screens.BoostsScreen);
            queuedButtonAfterProcessing = null;
        }
    }

    private void HandlePurchaseFailed(ShopItem item){
        // A failed purchase opens the coin shop directly and does not touch any queued click.
        MenuManager.activeInstance.ShowCoinShop("Coin Shop (Boost Screen)");
    }
	
	private IEnumerator SortShopItems(){
		int i = 0;
		while(i < shopItems.Count){
			// Each item starts offset by tweenInOffset from its slot and tweens to the slot in
			// local space. Starts are delayBetween apart, so with 6 items and 0.05 s the last
			// begins 0.25 s after the first.
			Vector3 pos = GetLocalPositionOfItemAtIndex(i);
			pos.x = pos.x + tweenInOffset.x;
			pos.y = pos.y + tweenInOffset.y;
			pos.z = pos.z + tweenInOffset.z;
			shopItems[i].gameObject.transform.localPosition = pos;
			shopItems[i].gameObject.SetActive(true);
			Hashtable settings = new Hashtable();
			settings.Add("position", GetLocalPositionOfItemAtIndex(i)); //target will use local space of parent
			settings.Add("time", shuffleTime);
			settings.Add("easeType", shuffleEaseType);        
			settings.Add("ignoretimescale", false);
			settings.Add("isLocal", true); //use local space
			iTween.MoveTo(shopItems[i].gameObject, settings);
			yield return new WaitForSeconds(delayBetween);
			i++;
		}
	}
	
	Vector3 GetLocalPositionOfItemAtIndex(int index){
		// index / itemsPerRow is already integer division. Example: with itemsPerRow 10, index 13
		// gives row 1 and col 3, at start plus (3 × distanceBetween.x, 1 × distanceBetween.y). z
		// stays at startPositionOfList.z for every item.
		int row = Mathf.FloorToInt(index / itemsPerRow);
		int col = index % itemsPerRow;
		
		return new Vector3(startPositionOfList.x + distanceBetween.x * col, startPositionOfList.y + distanceBetween.y * row, startPositionOfList.z);
	}
	
	IEnumerator ShowPlayButtonSpinner(float secondsToShow) {
		if (!playButtonSpinner) {
			yield break;
		}
		// The flag stays set for the whole wait, so repeated clicks start no second spinner
		// coroutine. With no spinner object, the method returns at once and leaves the flag
		// unchanged.
		showingPlayButtonSpinner = true;
        if(secondsToShow > 0.0f){
            playButtonSpinner.SetActive(true);
            yield return new WaitForSeconds(secondsToShow);
            playButtonSpinner.SetActive(false);
        }
        showingPlayButtonSpinner = false;
		yield return null;
	}
    
    /// <summary>
    /// Same pattern as ShowPlayButtonSpinner, for the add-coins spinner.
    /// </summary>
    IEnumerator ShowAddCoinsButtonSpinner(float secondsToShow) {
        if(!addCoinsButtonSpinner){
            yield break;
        }
        showingAddCoinsButtonSpinner = true;
        if(secondsToShow > 0.0f){
            addCoinsButtonSpinner.SetActive(true);
            yield return new WaitForSeconds(secondsToShow);
            addCoinsButtonSpinner.SetActive(false);
        }
        showingAddCoinsButtonSpinner = false;
        yield return null;
    }
	
	public bool IsProcessingPurchases(){
		return SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.IsProcessing();
	}
	private void HandlePlayButtonOnClick(GameObject go){
		if(SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.IsProcessing()){
			//hold up - wait for item purchasing to finish processing
			if(!showingPlayButtonSpinner){
				StartCoroutine(ShowPlayButtonSpinner(2.0f));
			} 
            // The click is queued even when a spinner is already showing. The spinner hides itself
            // after 2 s, but the queued click waits for HandleItemPurchased or AttempedBack.
            queuedButtonAfterProcessing = playButton;
		} else {
			MenuManager.activeInstance.ScreenComplete(Screens.BoostsScreen);
		}
	}
	
    
    private void HandleAddCoinsOnClick(GameObject go){
        if(SingletonMonoBehaviour<UserProfileManager>.instance.coinWallet.IsProcessing()){
            //hold up - wait for item purchasing to finish processing
            if(!showingAddCoinsButtonSpinner){
                StartCoroutine(ShowAddCoinsButtonSpinner(2.0f));
            }
            queuedButtonAfterProcessing = addCoinsButton;
        } else {
            MenuManager.activeInstance.ShowCoinShop("Coin Shop (Boost Screen)");
        }
	}
	
    public void EnableScreen(){
        StartCoroutine(DoEnableScreen());
    }
    
	private IEnumerator DoEnableScreen () {
        // The setup below runs once the current frame has ended, not inside the EnableScreen call.
        yield return new WaitForEndOfFrame();
        
        if(playButtonSpinner != null){
            playButtonSpinner.SetActive(false);
            showingPlayButtonSpinner = false;
        }
        if(addCoinsButtonSpinner != null){
            addCoinsButtonSpinner.SetActive(false);
            showingAddCoinsButtonSpinner = false;
        }
        SingletonMonoBehaviour<DarkenGUI>.instance.DarkenAtDepth(darkeningZDepth, true);
		
        // When a RequireLatestVersionToPlay instance exists, the UI stays hidden behind the
        // loading circle until WaitForLoadingToFinish calls FinishedLoading.
        if(RequireLatestVersionToPlay.instance != null){
            UIToEnable.SetActive(false);
            loadingCircle.SetActive(true);
            StartCoroutine(WaitForLoadingToFinish());
        } else {
            FinishedLoading();
        }
   }
   
    private IEnumerator WaitForLoadingToFinish(){
        isLoading = true;
        isLoading = false;
        FinishedLoading(); //do this after loading
       yield return new WaitForEndOfFrame();
   }
   
   private void FinishedLoading(){
        loadingCircle.SetActive(false);
        UIToEnable.GetComponent<TweenFromTo>().PlayTween();
        UIToEnable.SetActive(true);
		if(addCoinsButton != null){
			// Handlers are added on every opening and removed in DisableScreen. Each opening must
			// therefore be paired with a DisableScreen, or a click would run its handler twice.
			UIEventListener.Get(addCoinsButton.gameObject).onClick += HandleAddCoinsOnClick;
		}
		UIEventListener.Get(playButton.gameObject).onClick += HandlePlayButtonOnClick;
		StartCoroutine(SortShopItems());
        
        // Example: with chanceOfRareItem 0.2, about one opening in five adds a rare item. It keeps
        // its prefab's own scale and local position instead of a grid slot.
        if(UnityEngine.Random.value < chanceOfRareItem && rareShopItemPrefabs.Length > 0){
            var prefab = rareShopItemPrefabs.RandomItem();
            GameObject item = Instantiate(prefab) as GameObject;
            GameObjectUtils.SetLayerRecursively(item.gameObject, gameObject.layer);
            item.transform.parent = transform;
            item.transform.localScale = prefab.transform.localScale;
            item.transform.localPosition = prefab.transform.localPosition;
            rareShopItems.Add(item);
        }   
        
        // Keys are copied first so values can be reset inside the loop. Counts are zeroed on each
        // opening as well as on close.
        foreach(string key in itemsPurchasedWhileOpen.Keys.ToList()){
            itemsPurchasedWhileOpen[key] = 0;
        }
   }
    
    public void AttempedBack(){
        // Hides only the spinner of the queued click and drops the queue. A delayed
        // ShowCoinShopWithDelay or HideBoostsScreenWithDelay still waiting then finds nothing to
        // do.
        if(queuedButtonAfterProcessing == playButton){
            if(playButtonSpinner != null){
                playButtonSpinner.SetActive(false);
                showingPlayButtonSpinner = false;
            }
        } else if(queuedButtonAfterProcessing == addCoinsButton){
            if(addCoinsButtonSpinner != null){
                addCoinsButtonSpinner.SetActive(false);
                showingAddCoinsButtonSpinner = false;
            }
        }
        queuedButtonAfterProcessing = null;
    }
    
    public void CloseScreen(){
        DisableScreen();
        // Counts are reported before they are zeroed, and the object is deactivated last.
        SessionMetrics.BoostScreenComplete(itemsPurchasedWhileOpen);
        foreach(string key in itemsPurchasedWhileOpen.Keys.ToList()){
            itemsPurchasedWhileOpen[key] = 0;
        }
        gameObject.SetActive(false);
    }
    
    public void DisableScreen(){
        if(addCoinsButton != null){
            UIEventListener.Get(addCoinsButton.gameObject).onClick -= HandleAddCoinsOnClick;
        }
        UIEventListener.Get(playButton.gameObject).onClick -= HandlePlayButtonOnClick;
        // Regular items are only hidden, and the next opening reuses them.
        foreach(GameObject shopItem in shopItems){
            shopItem.SetActive(false);
        }
        // A rare item is made for one opening only.
        foreach(GameObject rareShopItem in rareShopItems){
            Destroy(rareShopItem);
        }
        rareShopItems.Clear();
        SingletonMonoBehaviour<DarkenGUI>.instance.Undarken();
    }
	
}
