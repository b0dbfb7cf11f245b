using System.Collections;
using UnityEngine;

/// <summary>
/// Checks with the resource server that this build is the latest. While the server is still
/// loading the check is going on; if the server says a newer version is needed, a popup that only
/// quits stops play.
/// </summary>
public class RequireLatestVersionToPlay : MonoBehaviour
{
	public static RequireLatestVersionToPlay instance { get; private set; }

	private bool checkingVersionNumber = true;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	IEnumerator Start()
	{
		while (Server_Miririo.ServerProgress < 100 && !Server_Miririo.LoadFailed) {
			yield return null;
		}
		checkingVersionNumber = false;
		if (Server_Miririo.IsOnlineUpdate) {
			GenericUIPanel popup = GenericPopupManager.CreateNewPopup();
			popup.SetTitle("需要更新");
			popup.SetText("当前版本太久，请下载最新版本");
			popup.SetButtonText("退出");
			popup.SetButtonAction(() => Application.Quit());
		}
	}

	public bool IsCheckingVersionNumber()
	{
		return checkingVersionNumber;
	}

	/// <summary>
	/// A popup asking for the internet; its one button is for the caller to act on.
	/// </summary>
	public GenericUIPanel CreateRequireInternetPopup()
	{
		GenericUIPanel popup = GenericPopupManager.CreateNewPopup();
		popup.SetTitle("网络出错");
		popup.SetText("请联网后重试");
		popup.SetButtonText("确定");
		return popup;
	}
}
