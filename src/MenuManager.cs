/*
 * Controls the menu screens. It is found as a single instance through a GameObject named
 * "MenuManager". Awake finds the screens by name, leaves the score screen enabled and shows the
 * stored user info. Transitions go through ScreenComplete, which moves forward, and ScreenBack,
 * which steps back; every frame Update sends the device back button to ScreenBack in a fixed order
 * of checks. Panels are placed under per-side UIAnchors that are built lazily and cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class MenuManager : MonoBehaviour
{  
 	/// <summary>
 	/// Both avatar textures get the same downloaded image in loadImage.
 	/// </summary>
 	public UITexture heard;
 	public UILabel nameLabel;
 	public UITexture heard_1;
 	public UISlicedSprite buttonBG;
 	public Camera menuCamera;
	protected ScoreScreen _scoreScreen;
	protected GameOverPopup _gameOverPopup;
	protected BoostsScreen _boostsScreen;
	protected CoinShopScreen _coinShopScreen;
	protected ToyBoxManager _toyBoxManager;
	protected UICamera _camera;
	private Leaderboard _leaderboard;
	/// <summary>
	/// Cache from side to anchor, built on first use by the anchors property; GetAnchor adds to it.
	/// </summary>
	private Dictionary<UIAnchor.Side, UIAnchor> _anchors;
	public GameObject backgroundFadeObject;
	private UICubeContainerAnchor _ccAnchor;
	private InGameBoostsScreen _inGameBoostScreen;
	/// <summary>
	/// Set by ShowCoinShop and cleared by closing the shop forward or back. While set, the pause
	/// menu and the boosts-screen back step are blocked.
	/// </summary>
	private bool coinsShopIsOpen;
	private static MenuManager _activeInstance = null;
	private GenericUIChoicePanel quitPanel;
    string path { get { return Application.persistentDataPath + "/ImageCache/"; } }
	/// <summary>
	/// Unity reports a destroyed object as null, so after the cached instance's scene unloads, the
	/// next access searches by name again.
	/// </summary>
	public static MenuManager activeInstance
	{
		get
		{
			if ( _activeInstance == null )
			{
				GameObject MenuManagerGameObj = GameObject.Find("MenuManager");
				
				if ( MenuManagerGameObj == null )
				{
					Debug.LogError("MenuManager instance must be called 'MenuManager'. Thank you, please come again.");
				}
				
				_activeInstance = MenuManagerGameObj.GetComponent<MenuManager>();
			}
			
			return _activeInstance;
		}
		private set { _activeInstance = value; }	
	}
	[Serializable]
	public class Attachment
	{
		public GameObject					attachment;        
		public UIAnchor.Side                attachPos;
		
		public GameObject					createdObj	{ get; private set; }
		
		public GameObject Attach()
		{
			var mm = MenuManager.activeInstance;
			createdObj = NGUITools.AddChild(mm.GetAnchor(attachPos).gameObject, attachment);
			createdObj.transform.localPosition = attachment.transform.localPosition;
            createdObj.transform.localScale = attachment.transform.localScale;
			createdObj.transform.localRotation = attachment.transform.localRotation;
			return createdObj;
		}
	}
	
	private Dictionary<UIAnchor.Side, UIAnchor> anchors
	{
		get
		{
			if ( _anchors == null )
			{
				_anchors = new Dictionary<UIAnchor.Side, UIAnchor>();
				// GetComponentsInChildren skips inactive objects by default. When two anchors
				// share a side, the first one returned is kept and the rest are ignored.
				foreach ( UIAnchor anchor in GetComponentsInChildren<UIAnchor>() )
				{
					if ( !_anchors.ContainsKey(anchor.side) )
					{
						_anchors[anchor.side] = anchor;
					}
				}
			}
			
			return _anchors;
		}
	}
	
	public UICubeContainerAnchor ccAnchor
	{
		get
		{
			if ( _ccAnchor == null )
			{
				_ccAnchor = GetComponentInChildren<UICubeContainerAnchor>();
			}
			
			return _ccAnchor;
		}
	}
	
	public InGameBoostsScreen inGameBoostScreen
	{
		get
		{
			if ( _inGameBoostScreen == null )
			{
				_inGameBoostScreen = gameObject.GetComponentInChildren<InGameBoostsScreen>();
			}
			return _inGameBoostScreen;
		}
	}
	
	public Leaderboard leaderboard
	{
		get
		{
			if ( _leaderboard == null )
			{
				// If no object has the tag, the field stays null and the search runs again on the
				// next access.
				GameObject leaderboardGo = GameObject.FindGameObjectWithTag("Leaderboard");
				if ( leaderboardGo != null )
				{
					_leaderboard = leaderboardGo.GetComponent<Leaderboard>();
				}
			}
			return _leaderboard;
		}
	}
	
	public bool CanPauseMenuShow()
	{
		// A scene without an in-game boosts screen does not block the pause menu.
		return !coinsShopIsOpen && (inGameBoostScreen == null || !inGameBoostScreen.gameObject.activeSelf);
	}
	
	public static event System.Action<string> OnNewScreenDisplayed;
	
	public static void AnnounceScreenChange( string screenName )
	{
		if ( OnNewScreenDisplayed != null )
		{
			OnNewScreenDisplayed(screenName);
		}
	}
	
	void Awake()
	{
		// The getter finds the object named "MenuManager", so a second MenuManager only logs an
		// error here and still runs the rest of Awake.
		if(activeInstance != this)
		{
			Debug.LogError("Can't instantiate two instances of MenuManager");
		}
		
		// These two objects must exist, as there is no null check; the boosts, coin shop and toy
		// box objects are optional.
		_scoreScreen = GameObject.Find("ScoreScreen").GetComponent<ScoreScreen>();
		_gameOverPopup = GameObject.Find("GameOverPopup").GetComponent<GameOverPopup>();
		
		GameObject boostsScreenGameObject = GameObject.Find("BoostsScreen");
		if ( boostsScreenGameObject != null )
		{
			_boostsScreen = boostsScreenGameObject.GetComponent<BoostsScreen>();
			_boostsScreen.DisableScreen();
			_boostsScreen.gameObject.SetActive(false);
		}
		
		// The score screen is the first screen shown; the boosts and coin shop screens start
		// disabled and inactive.
		_scoreScreen.EnableScreen();

		GameObject coinShopScreenObj = GameObject.Find("CoinShopScreen");
		if ( coinShopScreenObj != null )
		{
			_coinShopScreen = coinShopScreenObj.GetComponent<CoinShopScreen>();
			if ( _coinShopScreen != null )
			{
				_coinShopScreen.Setup();
				_coinShopScreen.DisableScreen();
				_coinShopScreen.gameObject.SetActive(false);
			}
		}		
		
		GameObject toyBoxManagerObj = GameObject.Find("ToyBoxManager");
		if ( toyBoxManagerObj != null )
		{
			_toyBoxManager = toyBoxManagerObj.GetComponent<ToyBoxManager>();
			if ( _toyBoxManager != null )
			{
				_toyBoxManager.DisableScreen();
			}
		}
		
		var camera = GetComponentInChildren<UICamera>();
		if ( camera != null )
		{
			_camera = camera;
		}
		
		// The event is static, so the matching removal in OnDestroy stops it calling into a
		// destroyed manager.
		TimeManager.OnTimeRunsOut += HandleScoringOnTimeRunsOut;

		// PlayerPrefs.GetString returns an empty string for missing keys, so ShowButtonBg then
		// falls to its else branch.
		ShowInfoHeard (PlayerPrefs.GetString ("UserHeard"));
		ShowUserInfo (UserInfo._name);
		ShowButtonBg (PlayerPrefs.GetString ("LoginTai"));

		
	}

	void Start () {


		
		// Invoke runs the method by its string name one second later, so renaming YiZhang would
		// silently stop the call.
		Invoke ("YiZhang",1f);
		
	}

	void OnDestroy()
	{
		TimeManager.OnTimeRunsOut -= HandleScoringOnTimeRunsOut;
	}

	/// <summary>
	/// Passes a result code for a pending Plugin_Miririo.yz value of "1" or "2", then clears the
	/// value so each result is sent only once.
	/// </summary>
	public void YiZhang()
	{
		if (Plugin_Miririo.yz == "1") 
		{
			Plugin_Miririo.Instance.TencentResult("5");
			Plugin_Miririo.yz = string.Empty;
		}

		if (Plugin_Miririo.yz == "2") 
		{
			Plugin_Miririo.Instance.TencentResult("6");
			Plugin_Miririo.yz = string.Empty;
		}
		
	}
	
	/// <summary>
	/// Running out of time counts as finishing the Game screen, which shows the score screen again.
	/// </summary>
	public void HandleScoringOnTimeRunsOut()
	{
		ScreenComplete(Screens.Game);
	}

	public void ScoreScreenTransitionIn()
	{
		_scoreScreen.TransitionIn();
	}
	
	public void ShowGameOverPopup()
	{
		_gameOverPopup.Show();
	}
	
	public void ShowScoreScreen()
	{
		_gameOverPopup.Hide();
		AnnounceScreenChange("Score Screen");
		_scoreScreen.EnableScreen();
	}
	
	public UIAnchor GetAnchor( UIAnchor.Side anchorType )
	{
		if ( anchors.ContainsKey(anchorType) )
			return anchors[anchorType];
		
		// A missing side gets a new child anchor named after the side, which is cached so later
		// calls reuse it.
		var newAnchor = NGUITools.AddChild<UIAnchor>(gameObject);
		newAnchor.name = "Anchor " + anchorType.ToString();
		newAnchor.gameObject.setlz (400);
		newAnchor.side = anchorType;
	
		anchors.Add(anchorType, newAnchor);
		
		return newAnchor;
	}
	
	/// <summary>
	/// this parents an panel to be a child of the UICubContainer that dictates the UISlicedSprite in the background
	/// </summary>
	/// <param name="anchorSide"></param>
	/// <param name="panel"></param>
	public void AttachPanelToCubeContainerAnchor( UIAnchor.Side anchorSide, GameObject panel )
	{
		panel.transform.parent = ccAnchor.transform;
		
		// The panel gets its own UIAnchor, which is added if absent and tied to the cube
		// container's panel, so it aligns to the side within that container.
		var anchor = panel.GetComponent<UIAnchor>();
		if ( anchor == null )
		{
			anchor = panel.AddComponent<UIAnchor>();
		}
		anchor.panelContainer = ccAnchor.panel;
		anchor.side = anchorSide;
	}
	
	public void AttachPanelToAnchor( UIAnchor.Side anchorType, GameObject panel )
	{
		var anchor = GetAnchor(anchorType);
		panel.transform.parent = anchor.transform;
	}
	
	public void ShowCoinShop( string label )
	{
		// The flag stops a second call from replaying the open sound and announcing the screen
		// again.
		if ( !coinsShopIsOpen )
		{
			SFXLibrary.GetReference().Play("GenericMenuOpen");
			AnnounceScreenChange(label);
			coinsShopIsOpen = true;
			_coinShopScreen.gameObject.SetActive(true);
			_coinShopScreen.EnableScreen();
		}
	}

    public bool IsLeaderboardOpen()
    {
        if (leaderboard != null)
        {
            // Returns true while the leaderboard is open or still animating; with no leaderboard
            // it returns false.
            if (leaderboard.IsOpened() || leaderboard.IsAnimating())
            {
                return true;
            }
        }
        return false;
    }

	public bool IsScoreScreenEnabled()
	{
		return _scoreScreen.IsEnabled;
	}

	public void ShowToyBox()
	{
		//call screen complete next, prevents showing boosts screen
		if ( OnScreenComplete != null )
		{
			// Only the event is raised, not ScreenComplete, so listeners hear ScoreScreen finish
			// but the switch that opens the boosts screen or starts a game does not run.
			OnScreenComplete( Screens.ScoreScreen );
		}

		AnnounceScreenChange("ToyBoxes");
		_scoreScreen.DisableScreen();
	}

	public void HideToyBox()
	{
		AnnounceScreenChange("Score Screen");
		_scoreScreen.EnableScreen();
		Debug.Log("HIDE TOY BOX");
		_scoreScreen.TransitionIn();
	}
	
	public static event Action<Screens> OnScreenComplete;
	
	/// <summary>
	/// Listeners always hear about the finished screen first, even when a case below returns early.
	/// Screens with no case only raise the event.
	/// </summary>
	public void ScreenComplete( Screens screen )
	{
		Debug.Log("Screen complete: " + screen);
        if (OnScreenComplete != null)
        {
            OnScreenComplete(screen);
        }

		switch ( screen )
		{
			case Screens.Loading:
				Debug.Log("LOADING");
				_scoreScreen.TransitionIn();
				break;

			case Screens.ScoreScreen:
				_scoreScreen.DisableScreen();

				// With no boosts screen, or while the tutorial runs, the boosts step is skipped
				// and the game starts directly.
				if ( _boostsScreen != null && !GameManager.activeInstance.IsTutorialRunning() )
				{
					_boostsScreen.gameObject.SetActive(true);
					_boostsScreen.EnableScreen();

					AnnounceScreenChange("Boosts Screen");
				}
				else
				{
					GameManager.activeInstance.timeManager.StartGame();
					if ( backgroundFadeObject != null )
					{
						backgroundFadeObject.SetActive(false);
					}

					AnnounceScreenChange("Game");
				}
				
				break;
				
			case Screens.Game:
				AnnounceScreenChange("Score Screen");
				_scoreScreen.EnableScreen();
			
				break;
				
			case Screens.BoostsScreen:
				if ( _boostsScreen != null )
				{
					if ( _boostsScreen.IsProcessingPurchases() )
					{
						// While purchases are pending the boosts screen stays open and no game
						// starts, although OnScreenComplete has already fired.
						return;
					}

					_boostsScreen.CloseScreen();
				}

				AnnounceScreenChange("Game");
				GameManager.activeInstance.timeManager.StartGame();
				if ( backgroundFadeObject != null )
				{
					backgroundFadeObject.SetActive(false);
				}
				break;
				
			case Screens.PauseMenu:
				GameManager.activeInstance.timeManager.RestartGame();
				break;
				
			case Screens.CoinShop:
				// The activeSelf check means a second call does not replay the close sound.
				if ( _coinShopScreen.gameObject.activeSelf )
				{
					SFXLibrary.GetReference().Play("GenericMenuClose");
					_coinShopScreen.DisableScreen();
					_coinShopScreen.gameObject.SetActive(false);
					
					coinsShopIsOpen = false;
				}
				break;
				
			case Screens.ToyBoxes:
                _toyBoxManager.Hide();
				break;
		}
	}
	
	/// <summary>
	/// Handles a back step from the given screen. From the score screen it toggles a quit popup,
	/// from the boosts screen or coin shop it returns to the score screen or closes the shop, and
	/// in game it opens or closes the pause menu.
	/// </summary>
	public void ScreenBack( Screens screen )
	{
		switch ( screen )
		{
			case Screens.ScoreScreen:
				// A back press while the quit popup is open closes it, so pressing back twice
				// opens and then dismisses it.
				if ( quitPanel != null )
				{
					SFXLibrary.GetReference().Play("GenericMenuClose");
					Destroy(quitPanel.gameObject);
					quitPanel = null;
					return;
				}
                
                // Back is ignored while the leaderboard is open or animating.
                if (IsLeaderboardOpen())
                {
                    return;
                }
                
                quitPanel = GenericPopupManager.CreateNewChoicePopup();
                
                SFXLibrary.GetReference().Play("GenericMenuOpen");

                quitPanel.SetTitle("退出?");
                quitPanel.SetText("你真的想离开吗?");

                quitPanel.SetPrimaryButtonText("是的，退出");
                // The primary button shows a spinner and quits the application.
                quitPanel.SetPrimaryButtonAction(
                                                     delegate {
                    quitPanel.ShowSpinner();
					GameManager.activeInstance.QuitApplication();
                                                     }
                                                );

                quitPanel.SetSecondaryButtonText("不，继续玩");
                // The secondary button destroys the popup and clears the field, so the next back
                // press builds a new one.
                quitPanel.SetSecondaryButtonAction(
                                                         delegate {
                    Destroy(quitPanel.gameObject);
                    quitPanel = null;
                                                         }
                                                );
                break;
				
			case Screens.BoostsScreen:
				// AttempedBack is always called, even when one of the checks below then keeps the
				// screen open.
				_boostsScreen.AttempedBack();

				// Back is refused while the coin shop is open, the boosts tutorial is running or
				// purchases are pending.
				if ( coinsShopIsOpen || (SingletonMonoBehaviour<TutorialBoostsSystem>.instance != null && SingletonMonoBehaviour<TutorialBoostsSystem>.instance.isRunning) || _boostsScreen.IsProcessingPurchases() )
				{
					return;
				}

				SFXLibrary.GetReference().Play("GenericMenuClose");
				_boostsScreen.CloseScreen();
				_scoreScreen.EnableScreen();
				Debug.Log("BOOSTS SCREEN");
				_scoreScreen.TransitionIn();
				break;
				
			case Screens.CoinShop:
				SFXLibrary.GetReference().Play("GenericMenuClose");
				_coinShopScreen.DisableScreen();
				_coinShopScreen.gameObject.SetActive(false);
				
				coinsShopIsOpen = false;
				break;
				
			case Screens.PauseMenu:
				PauseMenuManager.Unpause();
				break;
				
			case Screens.Game:
				PauseMenuManager.ShowPauseMenu();
				break;
		}
	}
	
	void Update()
	{
		if ( InputExtension.IsBackReleased() )
		{
			HandleBackPressed();
		}
	}
	
	/// <summary>
	/// Only the first matching state is handled. The order is any active popup (ignored), score
	/// screen, coin shop (only when DarkenGUI is clickable), boosts screen (not while loading),
	/// in-game boosts screen, and finally unpaused or paused gameplay.
	/// </summary>
	void HandleBackPressed()
	{
		if ( GenericPopupManager.AreAnyPanelsActive() )
		{
			return;
		}
		
		if ( _scoreScreen.IsEnabled )
		{
			ScreenBack(Screens.ScoreScreen);
		}
		else if ( coinsShopIsOpen )
		{
			if ( GenericPopupManager.AreAnyPanelsActive() )
			{
				return;
			}
			if ( SingletonMonoBehaviour<DarkenGUI>.instance.IsClickable() )
			{
				ScreenBack(Screens.CoinShop);
			}
		}
		else if ( _boostsScreen != null && _boostsScreen.gameObject.activeSelf )
		{
			if ( !_boostsScreen.isLoading )
			{
				activeInstance.ScreenBack(Screens.BoostsScreen);
			}
		}
		else if ( inGameBoostScreen != null && inGameBoostScreen.gameObject.activeSelf )
		{
			// AttemptBack is always called; the screen only hides when it is neither animating nor
			// processing purchases.
			inGameBoostScreen.AttemptBack();
			if ( !inGameBoostScreen.IsAnimating() && !inGameBoostScreen.IsProcessingPurchases() )
			{
				inGameBoostScreen.Hide();
			}
		}
		else if ( !PauseMenuManager.IsPaused() )
		{
			ScreenBack(Screens.Game);
		}
		else
		{
			ScreenBack(Screens.PauseMenu);
		}
	}

    /// <summary>
    /// Downloads the image at url and, on success, writes it as PNG to "picture" under
    /// persistentDataPath, replacing any earlier file. The texture is applied to both avatars only
    /// if that file is larger than 1024 bytes; on a download error nothing changes. The WWW object
    /// is disposed in both cases.
    /// </summary>
    IEnumerator loadImage(string url) {
        
        
        WWW www = new WWW (url);
        yield return www;
  
        string filePath =  Application.persistentDataPath + "/picture"; 
         if (string.IsNullOrEmpty (www.error)) {
            Texture2D txt2d = www.texture;
            
            byte[] bytes = txt2d.EncodeToPNG ();
            System.IO.File.WriteAllBytes (filePath, bytes);
            
            System.IO.FileInfo file = new System.IO.FileInfo (filePath);
            long size = file.Length; 
            if (size > 1024) {
                // Sprite.texture gives back the source texture, so both avatars receive the
                // downloaded texture itself.
                Sprite m_sprite = Sprite.Create (txt2d, new Rect (0, 0, txt2d.width, txt2d.height), new Vector2 (0, 0));
                heard.mainTexture = m_sprite.texture;
                		heard_1.mainTexture = m_sprite.texture;
            }

          
        }
        www.Dispose ();
}

	public void ShowInfoHeard(string url)
	{
		// Visitors have no avatar download.
		if (UserInfo.vcoter == "visitor") 
        {
			Debug.Log ("visitor");
		} 
	 else 
	 {
		StartCoroutine(loadImage (url));

		}
   }

	public void ShowUserInfo(string name)
	{
			nameLabel.text = name;
	}
	
		public void ShowButtonBg(string s)
	{
			// Only "qq" selects the Qzone sprite; any other value, including an empty string,
			// selects the other one.
			if(s == "qq")
			{
				buttonBG.spriteName = "ShareQzone";
			}
			else
			{
				buttonBG.spriteName = "ShareTimeing";
            }
	}


}
