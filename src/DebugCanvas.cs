/*
 * Drives a loading and debug screen in Unity. Awake publishes the instance through the static dc.
 * Start applies an optional saved background and starts a half-second text animation. Update
 * mirrors Server_Miririo progress and errors into labels, and once progress reaches 100 it hides
 * the wait blocker and may show the Tencent login button. The remaining public methods are UI
 * handlers that forward purchases, logins, ads, sharing and exit to Plugin_Miririo and load scene
 * 1.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic; 
using UnityEngine.UI;
public class DebugCanvas : MonoBehaviour {
    public Text ResultText;
    public Text ResultText2;
    public Text ResultBuy;
    public Text SDKPay;
    public Text WaitBlockerTextButton;
    public Text WaitBlockerText;
    public  static int ad = 0;
    public GameObject PanelTestButton;
    public GameObject TencentButton;
    public GameObject WaitBlocker;
    public GameObject TouchToStartButton;
    public GameObject backgroud;
    public bool isPanelTestButton;
    public bool isTencentButton;
    public static bool isbuttonpress=false;
    public static bool isshowdiff=false;
	public static DebugCanvas dc;
	/// <summary>
	/// Copied into ResultBuy every frame, so any code that assigns it updates the label on the next
	/// Update.
	/// </summary>
	public static string resultstring = "无";
    /// <summary>
    /// Lets the Tencent branch in Update run once, on the first frame that progress reads 100.
    /// </summary>
    public static bool tencentbuttonlock = true;
    public Plugin_Miririo q = new Plugin_Miririo();
    /// <summary>
    /// Dot counter for LoadWords, cycling 0 to 3.
    /// </summary>
    int point =0;
    /// <summary>
    /// Toggled by SDKpay and passed to every Buy call and to Exit.
    /// </summary>
    bool isSDKpay = true;
    bool WaitBlockerLock = true;
	void Awake (){
		dc = this;	
	}
	// Use this for initialization
	
	void Start () {
		
        // Uses the image file whose path is saved under "LoadPNGBackGround". If that file is
        // missing, the scene keeps its own background.
        if (File.Exists(PlayerPrefs.GetString("LoadPNGBackGround")))
        {
            Texture2D texture = new Texture2D(1920, 1080);
            texture.LoadImage(File.ReadAllBytes(PlayerPrefs.GetString("LoadPNGBackGround")));
            backgroud.renderer.material.mainTexture = texture;
        }
           if (isPanelTestButton)
           {
               PanelTestButton.SetActive(true);
           }
           else
           {
               PanelTestButton.SetActive(false);
           }
           TencentButton.SetActive(false);
           TouchToStartButton.SetActive(false);
		   // With a 0.5 second period, a full four-step dot cycle takes 2 seconds.
		   InvokeRepeating("LoadWords", 0f, 0.5f);

	}

    // Update is called once per frame
    void Update()
    {
        ResultText.text = "Progress:" + Server_Miririo.ServerProgress.ToString()+"%";
        WaitBlockerTextButton.text = Server_Miririo.ServerProgress.ToString() + "%";
        if (Server_Miririo.LoadFailed)
        {
            // Shows the failure code and word. The label is not cleared here when LoadFailed turns
            // false again.
            ResultText2.text = "Progress:网络错误:" + Server_Miririo.LoadFailedNumber + ":" + Server_Miririo.LoadFailedWord;
        }
        ResultBuy.text = resultstring;
		// Requires isTencentButton. When it is off, the next block hides the blocker instead.
		if(tencentbuttonlock&&Server_Miririo.ServerProgress==100&&isTencentButton)
		{	

            WaitBlockerLock = false;
            WaitBlocker.SetActive(false);
            tencentbuttonlock = false;
          
            // Every branch below activates TencentButton. The two checks after this block can
            // still hide it in the same frame.
            if (!Plugin_Miririo.isQQlogin&&!Plugin_Miririo.iswechatlogin)
			TencentButton.SetActive(true);
            else
            {
                if (Plugin_Miririo.isdiffQQlogin || Plugin_Miririo.isdiffwechatlogin)
                {
                    TencentButton.SetActive(true);
                }
                else
                {
                    if (!Plugin_Miririo.isdiffQQlogin && !Plugin_Miririo.isdiffwechatlogin)
                    {
                        TencentButton.SetActive(true);
                    
                    }
                }

            }
				}
           if(WaitBlockerLock&&Server_Miririo.ServerProgress==100&&!isTencentButton)
           {
               WaitBlockerLock = false;
               WaitBlocker.SetActive(false);
           }

           // Runs every frame. For example, with QQ logged in, WeChat not, and both diff flags
           // false, exactly one login is active and the diff flags match, so the button is hidden.
           if (Plugin_Miririo.isQQlogin != Plugin_Miririo.iswechatlogin && Plugin_Miririo.isdiffQQlogin==Plugin_Miririo.isdiffwechatlogin)
           {
               TencentButton.SetActive(false);
           }
           // Exactly one login is active and only one diff flag is set, so the login button is
           // shown and TouchToStart is hidden.
           if (Plugin_Miririo.isQQlogin != Plugin_Miririo.iswechatlogin && Plugin_Miririo.isdiffQQlogin != Plugin_Miririo.isdiffwechatlogin)
           {
               TencentButton.SetActive(true);
               TouchToStartButton.SetActive(false);
           }
           // isshowdiff latches true once either diff flag is seen. This file never sets it back
           // to false.
           if (!isshowdiff)
           {
               if (Plugin_Miririo.isdiffQQlogin || Plugin_Miririo.isdiffwechatlogin)
               {
                       isshowdiff = true;
               }
           }
           if (Input.GetKeyDown(KeyCode.Escape))
           {
               // Always passes true, unlike the Exit handler below, which passes isSDKpay.
               Plugin_Miririo.Instance.Exit(true);
           }
    }
	public void LoadWords()
	{ 
	// Shows the short loading text while there is no failure word and no reload is needed.
	// Otherwise it shows the longer waiting message. Both get point trailing dots.
	if (Server_Miririo.LoadFailedWord == string.Empty && !Server_Miririo.Instance.ReloadresouceNeed)
		{
			if(point == 0)
			{
				WaitBlockerText.text = "加载中";
			}
			if (point == 1)
			{
				WaitBlockerText.text = "加载中.";
			}
			if (point == 2)
			{
				WaitBlockerText.text = "加载中..";
			}
			if (point == 3)
			{
				WaitBlockerText.text = "加载中...";
			}
		}
		else
		{
		if(point == 0)
			{
				WaitBlockerText.text = "正在努力加载资源，请耐心等待";
			}
			if (point == 1)
			{
				WaitBlockerText.text = "正在努力加载资源，请耐心等待.";
			}
			if (point == 2)
			{
				WaitBlockerText.text = "正在努力加载资源，请耐心等待..";
			}
			if (point == 3)
			{
				WaitBlockerText.text = "正在努力加载资源，请耐心等待...";
			}
		}
        // Assigned after the dot text, so an offline or failed state replaces it on every tick.
        if (!Server_Miririo.IsOnline || Server_Miririo.LoadFailed ||Server_Miririo.LoadFailedWord!=string.Empty)
        {

            WaitBlockerText.text = "网络出错，请联网重启T_T";

        }
        // Checked last, so the update-required message wins over the error message.
        if (Server_Miririo.IsOnlineUpdate)
        {
            WaitBlockerText.text = "当前版本太久，请下载最新版本";
        }

		// Example: point 3 becomes 4, which is reset to 0, and the next tick shows no dots.
		point = point +1;
			if(point == 4)
			{
				point = 0;
			}
	}

    public void DeteleData()
    {
        // Also erases the saved background path and TencentUserID.
        PlayerPrefs.DeleteAll();
    }
    public void ShowShare()
    {
        ResultText2.text = "MD5:" + Plugin_Miririo.MD5March;
    }
	public void ShowAD()
    {
    }

    public void SDKpay()
    {
        // Decides by the label text. Any label other than "SDKMode" switches to SDKMode and sets
        // isSDKpay true.
        if ("SDKMode" == SDKPay.text)
        {
            SDKPay.text = "CarriersMode";
            isSDKpay = false;
        }
        else
        {
            SDKPay.text = "SDKMode";
            isSDKpay = true;
        }
    }
	public void pid01()
	{
        // Each pid handler builds its own Plugin_Miririo and requests one product ID in the
        // current payment mode.
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Coin500", isSDKpay);
	}
	public void pid02()
	{
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Coin1500", isSDKpay);
	}
	public void pid03()
	{
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Coin4000", isSDKpay);
	}
	public void pid04()
	{
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Coin10000", isSDKpay);
	}
    public void pid05()
    {
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Moeny5", isSDKpay);
    }
    public void pid06()
    {
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Moeny6", isSDKpay);
    }
    public void pid07()
    {
        Plugin_Miririo q = new Plugin_Miririo();
        q.Buy("Moeny7", isSDKpay);
    }
    public void sharepicture(string path)
    {
        Plugin_Miririo q = new Plugin_Miririo();
        q.SharePNG(path, false);
    }
    public void Exit()
    {
        Plugin_Miririo q = new Plugin_Miririo();
        q.Exit(isSDKpay);
    }
	public void ScreenShare()
	{
        
        
		// Writes the screenshot to the file name that the path below points at.
		Application.CaptureScreenshot("screencapture.png");
			string path =string.Empty;
			// On any other platform, path stays empty and becomes "/screencapture.png".
			if (Application.platform == RuntimePlatform.Android || (Application.platform == RuntimePlatform.IPhonePlayer))
	        {
	            path= Application.persistentDataPath;

	        }
			else if (Application.platform == RuntimePlatform.WindowsPlayer)
	        {
	            path= Application.dataPath;
	        }
			else if (Application.platform == RuntimePlatform.WindowsEditor)
	        {
	            // Strips "/Assets" so the path points at the project folder.
	            path= (Application.dataPath.Replace("/Assets", null));
	        }
			path = path+"/screencapture.png";
			// The capture file may not exist yet, so the coroutine waits for it.
			StartCoroutine(CorSharePNG(path));
	}
	public void TouchToStart()
    {
        // Starts loading scene 1. The returned operation is not used further here.
        AsyncOperation Async = Application.LoadLevelAsync(1);
        PrintLocal("Plugin_Miririo.isQQlogin=" + Plugin_Miririo.isQQlogin + " Plugin_Miririo.iswechatlogin=" + Plugin_Miririo.iswechatlogin);
        PrintLocal("Plugin_Miririo.isdiffQQlogin=" + Plugin_Miririo.isdiffQQlogin + " Plugin_Miririo.isdiffwechatlogin=" + Plugin_Miririo.isdiffwechatlogin);
    }
    public void PrintLocal(string msg)
    {
    }
	IEnumerator CorSharePNG(string imagePath)
	{
        
        Plugin_Miririo q = new Plugin_Miririo();
		// Checks once a second. The loop does not end until the file appears.
		while(!File.Exists(imagePath))
		{
			yield return new  WaitForSeconds(1f);
		}
        q.SharePNG(imagePath, true);
        yield return null;
	}
	public void Login_Visitor()
	{
        // Stores a fixed visitor ID and an empty Tencent account before starting scene 1. It then
        // calls TencentLogin with mode 0.
        PlayerPrefs.SetString("TencentUserID", "player");
        Plugin_Miririo.Instance.TencentAcount(string.Empty);
        UserInfo.vcoter = "visitor";
        AsyncOperation Async = Application.LoadLevelAsync(1);

        q.TencentLogin(0);
	}
	public void Login_WeChat()
	{
        // isbuttonpress is static and is not reset in this file, so after one WeChat or QQ attempt
        // both handlers return early.
        if (isbuttonpress)
        {
            return;
        }
        q.TencentLogin(1);
        isbuttonpress = true;
	}
	public void Login_QQ()
	{
        if (isbuttonpress)
        {
            return;
        }
        q.TencentLogin(2);
        isbuttonpress = true;
	}

	public void Loginout()
	{
        q.TencentLoginOut();
	}
	public void ButtonADEvent0()
	{
		// Each ad button shows, then rewards, the same ad index.
		q.ShowAd(0);
		q.RewardAd(0);
	}
	public void ButtonADEvent1()
	{
		q.ShowAd(1);
		q.RewardAd(1);
	}
	public void ButtonADEvent2()
	{
		q.ShowAd(2);
		q.RewardAd(2);
	}
	
	public void ButtonADEvent3()
	{
		q.ShowAd(3);
		q.RewardAd(3);
	}

    public void ButtonExchange()
    {
        Plugin_Miririo.Exchange();
    }

}
