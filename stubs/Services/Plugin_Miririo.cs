// Stand-in for the Miririo plug-in (the Tencent SDK bridge: QQ/WeChat sign-in, payment, ads, sharing, exit): no SDK is behind it. Sign-in is refused (no one is logged in), a purchase is never paid, no ad is shown or rewarded, nothing is shared; each call is recorded in Plugin_Miririo.calls and printed. Exit quits, as the SDK's exit does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Plugin_Miririo
{
    static Plugin_Miririo s_Instance;

    public static Plugin_Miririo Instance { get { return s_Instance ?? (s_Instance = new Plugin_Miririo()); } }

    // Sign-in state as the SDK would report it: no QQ or WeChat account is ever logged in.
    public static bool isQQlogin;
    public static bool iswechatlogin;
    public static bool isdiffQQlogin;
    public static bool isdiffwechatlogin;

    public static string MD5March = string.Empty;
    // The SDK's answer to a payment check; it never answers here.
    public static string yz = string.Empty;

    // Stand-in only: every call received, oldest first, as "Method argument, argument".
    public static readonly List<string> calls = new List<string>();

    /// <summary>Not paid: nothing is bought and no answer comes.</summary>
    public void Buy(string productId, bool sdkPay) { Record("Buy " + productId + ", " + sdkPay + ": unpaid"); }

    public void Exit(bool sdk)
    {
        Record("Exit " + sdk);
        Application.Quit();
    }

    public void SharePNG(string path, bool toTimeline) { Record("SharePNG " + path + ", " + toTimeline + ": not shared"); }

    /// <summary>Refused: no account is logged in.</summary>
    public void TencentLogin(int platform) { Record("TencentLogin " + platform + ": refused"); }

    public void TencentLoginOut() { Record("TencentLoginOut"); }

    public void ShowAd(int slot) { Record("ShowAd " + slot + ": not shown"); }

    public void RewardAd(int slot) { Record("RewardAd " + slot + ": no reward"); }

    public void TencentAcount(string account) { Record("TencentAcount " + account); }

    public void TencentResult(string result) { Record("TencentResult " + result); }

    public static void Exchange() { Record("Exchange"); }

    static void Record(string call)
    {
        calls.Add(call);
        if (Debug.printToConsole) Console.Out.WriteLine("Plugin_Miririo: " + call);
    }
}
