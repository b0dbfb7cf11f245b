using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's glue components, with their inspector values: the end-of-round panel that
    /// slides in with its parts tweening and its sound, the start banner that pops up and goes,
    /// the round's score badge that moves from the HUD to the score screen and back, the sparkles
    /// of a clear, the notice that a whistle was bought (with its close button), the invite
    /// button that calls out to the page, and the spinners.
    /// </summary>
    public static class GlueScene
    {
        public static void Build(HostOptions options)
        {
            RoundOverPanel().SetActive(true);
            StartBannerMaker().SetActive(true);
            ScoreBadge().SetActive(true);
            ClearSparkles().SetActive(true);
            WhistleNoticeMaker().SetActive(true);
            InviteFriends().SetActive(true);
            foreach (string name in new[] { "LoadingCircle", "PlayButtonSpinner", "AddCoinsButtonSpinner", "Hearts5Spinner" }) {
                Find(name).AddComponent<RotateGameObject>().rotAroundVector = Vector3.forward;
            }
        }

        /// <summary>
        /// Shown from the moment time runs out until the next round starts; at game over it slides
        /// up, its star pops, its ribbon fades in and its sound plays, and once the cubes are gone
        /// its stamp lands.
        /// </summary>
        static GameObject RoundOverPanel()
        {
            GameObject panel = MainScene.Inactive("RoundOverPanel");
            panel.transform.localPosition = new Vector3(0, -600, 0);
            panel.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 640, 1136);
            EnableOn(panel, true, NotifyMeOnSpecificEvent.EventName.ON_TIME_RUNS_OUT);
            EnableOn(panel, false, NotifyMeOnSpecificEvent.EventName.ON_START_GAME);
            ApplyGoTweenTranslateOnEvent slide = panel.AddComponent<ApplyGoTweenTranslateOnEvent>();
            slide.applyOnEvent = NotifyMeOnEvent.EventName.ON_GAME_OVER;
            slide.from = new Vector3(0, -600, 0);
            slide.to = Vector3.zero;
            slide.duration = 0.5f;
            slide.easeType = GoEaseType.QuadOut;
            AudioSource sound = panel.AddComponent<AudioSource>();
            sound.clip = new AudioClip { name = "RoundOver" };
            sound.playOnAwake = false;
            panel.AddComponent<PlayAudioSourceOnEvent>().applyOnEvent = NotifyMeOnEvent.EventName.ON_GAME_OVER;

            GameObject background = ClearFeedback.Child(panel, "RoundOverBackground");
            background.AddComponent<UISprite>().spriteName = "RoundOverBackground";
            ScaleRelativeToPanel stretch = background.AddComponent<ScaleRelativeToPanel>();
            stretch.defaultScale = new Vector3(640, 960, 1);
            stretch.panelDefaultHeight = 960;

            GameObject star = ClearFeedback.Child(panel, "RoundOverStar");
            star.AddComponent<UISprite>().spriteName = "Star";
            star.transform.localScale = Vector3.zero;
            ApplyGoTweenScaleOnEvent pop = star.AddComponent<ApplyGoTweenScaleOnEvent>();
            pop.applyOnEvent = NotifyMeOnEvent.EventName.ON_GAME_OVER;
            pop.scaleDelay = 0.5f;
            pop.scaleDuration = 0.3f;
            pop.scaleFrom = Vector3.zero;
            pop.scaleTo = Vector3.one;
            pop.easeType = GoEaseType.BackOut;

            GameObject ribbon = ClearFeedback.Child(panel, "RoundOverRibbon");
            UISprite ribbonSprite = ribbon.AddComponent<UISprite>();
            ribbonSprite.spriteName = "Ribbon";
            ribbonSprite.color = new Color(1, 1, 1, 0);
            ApplyNGUITweenColorOnEvent fade = ribbon.AddComponent<ApplyNGUITweenColorOnEvent>();
            fade.applyOnEvent = NotifyMeOnEvent.EventName.ON_GAME_OVER;
            fade.delay = 0.5f;
            fade.settings.from = new Color(1, 1, 1, 0);
            fade.settings.to = Color.white;
            fade.settings.duration = 0.3f;
            fade.settings.easing = UITweener.Method.EaseOut;
            ribbon.AddComponent<MarkAsDirtyForNGUIEachFrame>();

            GameObject stamp = ClearFeedback.Child(panel, "RoundOverStamp");
            stamp.AddComponent<UISprite>().spriteName = "Stamp";
            stamp.transform.localScale = new Vector3(2, 2, 1);
            ApplyNGUITweenScaleOnEvent land = stamp.AddComponent<ApplyNGUITweenScaleOnEvent>();
            land.applyOnEvent = NotifyMeOnEvent.EventName.ON_AFTER_GAME_KILL_CUBES;
            land.settings.from = new Vector3(2, 2, 1);
            land.settings.to = Vector3.one;
            land.settings.duration = 0.3f;
            land.settings.easing = UITweener.Method.EaseIn;
            return panel;
        }

        static void EnableOn(GameObject go, bool enable, NotifyMeOnSpecificEvent.EventName eventName)
        {
            EnableDisableOnEvent onEvent = go.AddComponent<EnableDisableOnEvent>();
            onEvent.willEnable = enable;
            onEvent.notify.eventName = eventName;
        }

        /// <summary>
        /// Each round's start makes a banner that pops up and, its tween done, is gone.
        /// </summary>
        static GameObject StartBannerMaker()
        {
            GameObject banner = EngineHost.NewPrefab("StartBanner");
            banner.AddComponent<UILabel>().text = "开始！";
            ApplyiTweenScaleOnEvent pop = banner.AddComponent<ApplyiTweenScaleOnEvent>();
            pop.applyOnEvent = NotifyMeOnEvent.EventName.IMMEDIATELY;
            pop.scaleSettings.scaleFrom = Vector3.zero;
            pop.scaleSettings.scaleTo = Vector3.one;
            pop.scaleSettings.delay = 0.2f;
            pop.scaleSettings.duration = 0.5f;
            pop.scaleSettings.scaleEasing = iTween.EaseType.easeOutBack;
            banner.AddComponent<DestroyOnTweenFinish>();

            GameObject maker = MainScene.Inactive("StartBannerMaker");
            CreatePrefabOnEvent create = maker.AddComponent<CreatePrefabOnEvent>();
            create.prefab = banner;
            create.notify.eventName = NotifyMeOnSpecificEvent.EventName.ON_START_GAME;
            return maker;
        }

        /// <summary>
        /// The round's score badge sits on the HUD in a round, goes to the score screen at game over
        /// and comes back as the next round starts.
        /// </summary>
        static GameObject ScoreBadge()
        {
            GameObject hud = GameObject.Find("HUD");
            GameObject badge = ClearFeedback.Child(hud, "RoundScoreBadge");
            badge.SetActive(false);
            badge.AddComponent<UISprite>().spriteName = "ScoreBadge";
            SetParentOnEvent toScoreScreen = badge.AddComponent<SetParentOnEvent>();
            toScoreScreen.newParent = GameObject.Find("ScoreScreen").transform;
            toScoreScreen.applyOnEvent = NotifyMeOnEvent.EventName.ON_GAME_OVER;
            SetParentOnEvent toHud = badge.AddComponent<SetParentOnEvent>();
            toHud.newParent = hud.transform;
            toHud.applyOnEvent = NotifyMeOnEvent.EventName.BEFORE_START_GAME;
            return badge;
        }

        static GameObject ClearSparkles()
        {
            GameObject sparkles = MainScene.Inactive("ClearSparkles");
            ParticleSystem particles = sparkles.AddComponent<ParticleSystem>();
            particles.enableEmission = false;
            PlayParticlesOnEvent burst = sparkles.AddComponent<PlayParticlesOnEvent>();
            burst.particles = particles;
            burst.applyOnEvent = NotifyMeOnEvent.EventName.ON_CUBES_CLEARED;
            return sparkles;
        }

        /// <summary>
        /// Buying whistles (and no other item) puts a notice on the boosts screen, which its close
        /// button takes away.
        /// </summary>
        static GameObject WhistleNoticeMaker()
        {
            GameObject notice = EngineHost.NewPrefab("WhistleNotice");
            notice.transform.localPosition = new Vector3(0, -250, 0);
            ClearFeedback.Child(notice, "WhistleNoticeLabel").AddComponent<UILabel>().text = "买到口哨了！";
            DestroyObjectOnButtonPress close = notice.AddComponent<DestroyObjectOnButtonPress>();
            close.button = Button(notice, "WhistleNoticeClose");
            close.gameObjectToDestroy = notice;

            GameObject maker = MainScene.Inactive("WhistleNoticeMaker");
            CreatePrefabOnEvent create = maker.AddComponent<CreatePrefabOnEvent>();
            create.prefab = notice;
            create.createInContainer = Find("BoostsUI").transform;
            create.notify.eventName = NotifyMeOnSpecificEvent.EventName.ITEM_PURCHASED;
            create.notify.specificShopItem = RewardsManager.activeInstance.whistleItem;
            return maker;
        }

        /// <summary>
        /// The score screen's invite button calls the page's InviteFriends.
        /// </summary>
        static GameObject InviteFriends()
        {
            GameObject holder = ClearFeedback.Child(Find("ScoreScreenContent"), "InviteFriends");
            holder.SetActive(false);
            ExternalCallOnButtonPress call = holder.AddComponent<ExternalCallOnButtonPress>();
            call.button = Button(holder, "InviteFriendsButton");
            call.javascriptFunction = "InviteFriends";
            return holder;
        }

        static GameObject Find(string name)
        {
            return EngineHost.SceneObjects.First(go => go.name == name);
        }

        static UIButton Button(GameObject parent, string name)
        {
            GameObject button = ClearFeedback.Child(parent, name);
            button.AddComponent<BoxCollider>();
            return button.AddComponent<UIButton>();
        }
    }
}
