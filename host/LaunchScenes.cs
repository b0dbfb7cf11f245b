using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenes before the Main scene, in build order: the loading screen (scene 0), whose
    /// DebugCanvas shows the resource server's progress and the login buttons, and the preloader
    /// (scene 1), which holds the objects that stay for the whole game (sign-in, the profile
    /// manager with the wallet and item bank, the analytics, the version check) and loads the Main
    /// scene (scene 2) once the store is ready.
    /// </summary>
    public static class LaunchScenes
    {
        public const string LoadingName = "Loading";
        public const string PreloaderName = "Preloader";

        public static void BuildLoading(HostOptions options)
        {
            GameObject canvasObject = MainScene.Inactive("DebugCanvas");
            DebugCanvas canvas = canvasObject.AddComponent<DebugCanvas>();
            canvas.isTencentButton = true;
            canvas.isPanelTestButton = options.testPanel;

            // The background: a touch on it once loading is done starts the game.
            canvas.backgroud = Button(canvasObject, "Background", canvasObject, "TouchToStart");
            canvas.backgroud.AddComponent<MeshRenderer>();
            canvas.ResultText = Text(canvasObject, "ResultText");
            canvas.ResultText2 = Text(canvasObject, "ResultText2");
            canvas.ResultBuy = Text(canvasObject, "ResultBuy");

            canvas.WaitBlocker = ClearFeedback.Child(canvasObject, "WaitBlocker");
            canvas.WaitBlockerText = Text(canvas.WaitBlocker, "WaitBlockerText");
            canvas.WaitBlockerTextButton = Text(canvas.WaitBlocker, "WaitBlockerProgress");

            canvas.TencentButton = ClearFeedback.Child(canvasObject, "TencentButton");
            Button(canvas.TencentButton, "WeChatButton", canvasObject, "Login_WeChat");
            Button(canvas.TencentButton, "QQButton", canvasObject, "Login_QQ");
            Button(canvas.TencentButton, "VisitorButton", canvasObject, "Login_Visitor");
            canvas.TouchToStartButton = Button(canvasObject, "TouchToStartButton", canvasObject, "TouchToStart");

            // The test panel: purchases, ads, sharing and data, shown only when isPanelTestButton is set.
            canvas.PanelTestButton = ClearFeedback.Child(canvasObject, "PanelTestButton");
            canvas.SDKPay = Text(canvas.PanelTestButton, "SDKPayLabel");
            canvas.SDKPay.text = "SDKMode";
            Button(canvas.PanelTestButton, "SDKPayButton", canvasObject, "SDKpay");
            foreach (string buy in new[] { "pid01", "pid02", "pid03", "pid04", "pid05", "pid06", "pid07", "ButtonADEvent0", "ScreenShare", "DeteleData", "Exit" }) {
                Button(canvas.PanelTestButton, buy, canvasObject, buy);
            }
            canvasObject.SetActive(true);
        }

        public static void BuildPreloader(HostOptions options)
        {
            GameObject wallet = EngineHost.NewPrefab("Wallet");
            wallet.AddComponent<PlayerWallet_Social>();
            wallet.AddComponent<PlayerItemBank>();

            // One object that stays from here on (VoxelSocial keeps it on load).
            GameObject social = MainScene.Inactive("Social");
            UserProfileManager profiles = social.AddComponent<UserProfileManager>();
            profiles.walletPrefabToCreateIfNoWallet = wallet;
            profiles.heartManager = social.AddComponent<HeartManager>();
            SessionMetrics metrics = social.AddComponent<SessionMetrics>();
            metrics.enableCSVsaving = false;
            social.AddComponent<RequireLatestVersionToPlay>();
            social.AddComponent<VoxelSocial>();

            GameObject preloader = MainScene.Inactive("Preloader");
            VoxelPreloader load = preloader.AddComponent<VoxelPreloader>();
            load.levelToLoad = 2;
            load.spinner = ClearFeedback.Child(preloader, "Spinner");
            load.spinner.SetActive(false);
            load.killOnLoad = new GameObject[0];

            social.SetActive(true);
            preloader.SetActive(true);
        }

        static Text Text(GameObject parent, string name)
        {
            return ClearFeedback.Child(parent, name).AddComponent<Text>();
        }

        /// <summary>
        /// A button that calls the method on target when clicked, as a uGUI button's OnClick does.
        /// </summary>
        public static GameObject Button(GameObject parent, string name, GameObject target, string method)
        {
            GameObject button = ClearFeedback.Child(parent, name);
            button.AddComponent<BoxCollider>();
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = method;
            return button;
        }
    }
}
