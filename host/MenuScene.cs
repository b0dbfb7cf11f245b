using System.Linq;
using LORROTECUtil;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's menus, with their inspector values: the darkening overlay, the menu sounds,
    /// the score screen (scores, Play, the high score badge, the leaderboard and the red toy box's
    /// mission), the end-of-round popup, the boosts screen (the items for coins, the boost toggles
    /// and the boosts tutorial's steps), the coin shop, the pause menu, the toy box screen, the
    /// mission rewards, the time bar on the HUD, and MenuManager over them; the whistle's in-round
    /// tutorial, and the whistle used by a double tap on a cube.
    /// </summary>
    public static class MenuScene
    {
        public static void Build(HostOptions options)
        {
            ShopItem whistle = Item("ShopItem_Whistle", "口哨", 500, 3);
            ShopItem sorter = Item("ShopItem_PreSorter", "魔方", 800, 2);
            ShopItem freeze = Item("ShopItem_DeepFreeze", "冰冻", 1000, 1);

            GameObject darken = MainScene.Inactive("DarkenGUI");
            darken.AddComponent<DarkenGUI>().touchCollider = darken.AddComponent<BoxCollider>();

            GameObject sounds = MainScene.Inactive("SFXLibrary");
            sounds.AddComponent<SFXLibrary>().clips = new[] { new AudioClip { name = "GenericMenuOpen" }, new AudioClip { name = "GenericMenuClose" } };

            GameObject score = MainScene.Inactive("ScoreScreen");
            ScoreScreen scoreScreen = score.AddComponent<ScoreScreen>();
            scoreScreen.content = Child(score, "ScoreScreenContent");
            scoreScreen.playButton = Button(scoreScreen.content, "PlayButton");
            scoreScreen.scoreLabel = Label(scoreScreen.content, "ScoreLabel", "0");
            scoreScreen.highScoreLabel = Label(scoreScreen.content, "HighScoreLabel", "0");
            HighScoreBadge(score, scoreScreen);
            Leaderboard(scoreScreen.content);
            ToyBoxUI toyBoxUI = MissionPanel(scoreScreen.content);

            GameObject gameOver = MainScene.Inactive("GameOverPopup");
            GameOverPopup popup = gameOver.AddComponent<GameOverPopup>();
            popup.content = Child(gameOver, "GameOverContent");
            popup.content.SetActive(false);

            GameObject boosts = BoostsScreen(new[] { whistle, sorter, freeze });
            GameObject tutorial = BoostsTutorial(boosts, whistle);
            GameObject coinShop = CoinShop();

            GameObject rewards = MainScene.Inactive("Rewards");
            RewardsManager rewardsManager = rewards.AddComponent<RewardsManager>();
            rewardsManager.freezeItem = freeze;
            rewardsManager.whistleItem = whistle;
            rewardsManager.rubixItem = sorter;

            // The toy boxes (built with the toys) become the toy box screen.
            GameObject boxes = GameObject.Find("ToyBoxManager");
            boxes.AddComponent<TweenPosition>();
            ToyBoxManager toyBoxManager = boxes.AddComponent<ToyBoxManager>();
            toyBoxManager.toyBoxes = boxes.GetComponentsInChildren<ToyBox>(true);
            toyBoxManager.backButton = Button(boxes, "ToyBoxBackButton");
            toyBoxUI.toyBoxManager = toyBoxManager;

            GameObject menu = MainScene.Inactive("MenuManager");
            MenuManager menuManager = menu.AddComponent<MenuManager>();
            menuManager.nameLabel = Label(menu, "PlayerName", "");
            menuManager.buttonBG = Child(menu, "LoginBadge").AddComponent<UISlicedSprite>();
            menuManager.heard = Child(menu, "Avatar").AddComponent<UITexture>();
            menuManager.heard_1 = Child(menu, "AvatarSmall").AddComponent<UITexture>();
            menuManager.backgroundFadeObject = Child(menu, "MenuBackground");
            // The board's panel anchor sits in the menus, so that panels can attach to the board.
            GameObject.Find("BoardPanel").transform.parent = menu.transform;

            // Without the boosts screen (an option), it stays inactive, and MenuManager does not find it.
            foreach (GameObject go in new[] { darken, sounds, score, gameOver, boosts, coinShop, rewards, tutorial, menu }) {
                go.SetActive(go != boosts || !options.noBoostsScreen);
            }

            // These attach themselves to the menus as they wake.
            PauseMenu().SetActive(true);
            if (options.moves == 0) {
                TimeBar().SetActive(true);
            }
            GameObject whistleTutorial = WhistleTutorial(whistle);
            GameObject useWhistle = MainScene.Inactive("UseWhistle");
            UseItemOnDoubleTap use = useWhistle.AddComponent<UseItemOnDoubleTap>();
            use.item = whistle;
            use.itemTutorial = whistleTutorial.GetComponent<TutorialItemWhistle>();
            whistleTutorial.SetActive(true);
            useWhistle.SetActive(true);
            WhistleQuipParts(whistle);
        }

        static ShopItem Item(string name, string displayName, int price, int stackSize)
        {
            ShopItem item = ScriptableObject.CreateInstance<ShopItem>();
            item.name = name;
            item.displayName = displayName;
            item.price = price;
            item.stackSize = stackSize;
            return item;
        }

        /// <summary>
        /// The badge that slides in when a round beats an earlier high score of the week.
        /// </summary>
        static void HighScoreBadge(GameObject score, ScoreScreen scoreScreen)
        {
            DisplayHighScore display = score.AddComponent<DisplayHighScore>();
            display.highScoreBadge = Child(scoreScreen.content, "HighScoreBadge").AddComponent<UISprite>();
            display.highScoreBadge.spriteName = "NewHighScore";
            display.score = scoreScreen.scoreLabel;
            display.badgeStartPosition = new Vector3(-800, 200, 0);
            display.badgeTargetPosition = new Vector3(0, 200, 0);
            display.badgeTravelTime = 0.5f;
            display.badgeEaseType = iTween.EaseType.easeOutBack;
            display.scoreStartPosition = new Vector3(0, 100, 0);
            display.scoreTargetPosition = new Vector3(0, 140, 0);
            display.scoreTravelTime = 0.5f;
            display.scoreEaseType = iTween.EaseType.easeOutQuad;
            display.particles = new[] { Child(scoreScreen.content, "HighScoreSparkles").AddComponent<ParticleSystem>() };
            display.completedSound = score.AddComponent<AudioSource>();
            display.highScoreBadge.transform.localPosition = display.badgeStartPosition;
        }

        /// <summary>
        /// The leaderboard's open button (built with the profile) goes on the score screen, with the
        /// platform sign-in buttons.
        /// </summary>
        static void Leaderboard(GameObject content)
        {
            GameObject open = GameObject.Find("LeaderboardOpenButton") ?? EngineHost.SceneObjects.First(go => go.name == "LeaderboardOpenButton");
            open.transform.parent = content.transform;
            open.SetActive(true);
            EngineHost.SceneObjects.First(go => go.name == "LeaderboardCloseButton").SetActive(true);

            GameObject login = Child(content, "LeaderboardLoginButton");
            login.AddComponent<BoxCollider>();
            login.AddComponent<LeaderboardSocialLogin>().button = login.AddComponent<UIButton>();
            // Scores go to the platform's leaderboard and come back at each round's start (for a
            // signed-in player).
            GameObject screen = content.transform.parent.gameObject;
            screen.AddComponent<SubmitScoreToLeaderboards>();
            screen.AddComponent<UpdateLeaderboardOnGameStart>();
            GameObject social = Child(content, "SocialLeaderboardButton");
            social.AddComponent<SocialLeaderboardButton>();
            LaunchScenes.Button(content, "SocialLeaderboardOpen", social, "OpenSocialLeaderboard");
            social.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// The red toy box's level, its mission and the button that shows its toys.
        /// </summary>
        static ToyBoxUI MissionPanel(GameObject content)
        {
            GameObject panel = Child(content, "ToyBoxRed");
            ToyBoxUI ui = panel.AddComponent<ToyBoxUI>();
            ui.toyColour = Colour.RED;
            ui.block = Child(panel, "ToyBoxBlock");
            ui.block.SetActive(false);
            ui.viewToysButton = Button(panel, "ViewToysButton");
            UIButtonMessage view = ui.viewToysButton.gameObject.AddComponent<UIButtonMessage>();
            view.target = panel;
            view.functionName = "OnViewToybox";
            ui.missionButton = Button(panel, "MissionButton");
            ui.missionButton.gameObject.AddComponent<Pulses>();
            Label(ui.missionButton.gameObject, "MissionButtonLabel", "任务");
            ui.levelLabel = Label(panel, "ToyBoxLevel", "1");
            ui.levelFill = Child(panel, "ToyBoxLevelFill").AddComponent<UISprite>();
            ui.missionLabel = Label(panel, "MissionLabel", "");
            ui.missionUnlockRequirement = new[] { 3, 6, 10 };
            ui.missionCompleteColourRequirement = new[] { 3, 0, 5 };
            ui.missionCompleteToyRequirement = new[] { 0, 8, 0 };
            ui.missionMessages = new[] {
                "收集3个红色玩具，解锁任务：一局做出3个红色玩具",
                "收集6个红色玩具，解锁任务：一局做出8个玩具",
                "收集10个红色玩具，解锁任务：一局做出5个红色玩具",
                "所有任务完成！"
            };
            return ui;
        }

        static GameObject BoostsScreen(ShopItem[] items)
        {
            GameObject boosts = MainScene.Inactive("BoostsScreen");
            BoostsScreen screen = boosts.AddComponent<BoostsScreen>();
            screen.shopItemPrefabs = items.Select(ItemButton).ToArray();
            screen.rareShopItemPrefabs = new GameObject[0];
            screen.playButton = Button(boosts, "BoostsPlayButton");
            screen.addCoinsButton = Button(boosts, "AddCoinsButton");
            screen.playButtonSpinner = Child(boosts, "PlayButtonSpinner");
            screen.addCoinsButtonSpinner = Child(boosts, "AddCoinsButtonSpinner");
            screen.loadingCircle = Child(boosts, "LoadingCircle");
            screen.startPositionOfList = new Vector3(-200, 100, 0);
            screen.distanceBetween = new Vector3(200, -150, 0);
            screen.itemsPerRow = 3;
            screen.shuffleTime = 0.3f;
            screen.UIToEnable = Child(boosts, "BoostsUI");
            TweenFromTo slide = screen.UIToEnable.AddComponent<TweenFromTo>();
            slide.fromPos = new Vector3(0, -300, 0);
            slide.duration = 0.3f;
            slide.easeType = iTween.EaseType.easeOutQuad;
            // The boost toggles are on this screen.
            GameObject toggles = GameObject.Find("Boosts");
            foreach (Transform toggle in toggles.transform.Cast<Transform>().ToArray()) {
                toggle.parent = screen.UIToEnable.transform;
            }
            return boosts;
        }

        /// <summary>
        /// A boosts screen item: buys a stack of the item with coins into the item bank.
        /// </summary>
        static GameObject ItemButton(ShopItem item)
        {
            string key = item.name.Replace("ShopItem_", "");
            GameObject prefab = EngineHost.NewPrefab("ShopItemButton" + key);
            PurchaseItemForBankButton buy = prefab.AddComponent<PurchaseItemForBankButton>();
            buy.shopItem = item;
            buy.buttonForPurchase = Button(prefab, "Buy" + key);
            buy.buttonLabel = Label(buy.buttonForPurchase.gameObject, "Buy" + key + "Label", "");
            buy.priceLabel = Label(prefab, key + "Price", "");
            buy.nameLabel = Label(prefab, key + "Name", item.displayName);
            buy.quantityLabel = Label(prefab, key + "Quantity", "");
            buy.plusLabel = Label(prefab, key + "Plus", "");
            buy.coinSprite = Child(prefab, key + "Coin").AddComponent<UISprite>();
            buy.loadingSpinner = Child(prefab, key + "Spinner");
            buy.loadingSpinner.SetActive(false);
            buy.loadingSpinnerAnimation = buy.loadingSpinner.AddComponent<Animation>();
            buy.loadingSpinnerAnimation.clip = new AnimationClip { name = "Spin", length = 0.5f };
            buy.loadingSpinnerAnimation.AddClip(buy.loadingSpinnerAnimation.clip, "Spin");
            return prefab;
        }

        /// <summary>
        /// The boosts tutorial: a greeting, a gift of coins, buying a whistle, and starting the round.
        /// Its steps are on the boosts screen, hidden until they begin.
        /// </summary>
        static GameObject BoostsTutorial(GameObject boosts, ShopItem whistle)
        {
            GameObject tutorial = MainScene.Inactive("TutorialBoostsSystem");
            TutorialBoostsSystem system = tutorial.AddComponent<TutorialBoostsSystem>();
            system.tutorialCoins = 2000;
            system.stepToEnableWhistle = 1;
            TutorialUIStepBoosts intro = Step<TutorialUIStepBoosts>(boosts, "TutorialBoostsIntro", "开始前可以在这里买道具！", "TutorialNextButton", "EndTutorial");
            TutorialUIStepBoostsGift gift = Step<TutorialUIStepBoostsGift>(boosts, "TutorialBoostsGift", "送你一些金币！", "TutorialGiftButton", "GiveGift");
            TutorialUIStepBoostsItemPurchased buy = Step<TutorialUIStepBoostsItemPurchased>(boosts, "TutorialBoostsBuy", "买一组口哨吧。", null, null);
            buy.item = whistle;
            TutorialUIStepBoostsGameStarted start = Step<TutorialUIStepBoostsGameStarted>(boosts, "TutorialBoostsStart", "准备好了就开始吧！", null, null);
            system.steps = new TutorialUIStep[] { intro, gift, buy, start };
            return tutorial;
        }

        static T Step<T>(GameObject parent, string name, string text, string buttonName, string method) where T : TutorialUIStep
        {
            GameObject step = Child(parent, name);
            Label(step, name + "Text", text);
            if (buttonName != null) {
                LaunchScenes.Button(step, buttonName, step, method);
            }
            step.SetActive(false);
            return step.AddComponent<T>();
        }

        /// <summary>
        /// Coin and heart packs bought with money through the store, and the close button.
        /// </summary>
        static GameObject CoinShop()
        {
            GameObject shop = MainScene.Inactive("CoinShopScreen");
            CoinShopScreen screen = shop.AddComponent<CoinShopScreen>();
            screen.closeButton = Button(shop, "CoinShopCloseButton");
            foreach (int coins in new[] { 500, 1500, 4000, 10000 }) {
                GameObject pack = Child(shop, "Coins" + coins);
                PurchaseCurrencyIAP iap = pack.AddComponent<PurchaseCurrencyIAP>();
                iap.purchaseID = "Coin" + coins;
                iap.coinCount = coins;
                iap.nameLabel = Label(pack, "Coins" + coins + "Name", "");
                iap.creditLabel = Label(pack, "Coins" + coins + "Credit", "");
                iap.buttonForPurchase = Button(pack, "BuyCoin" + coins);
            }
            GameObject hearts = Child(shop, "Hearts5");
            PurchaseHeartsIAP heartsIap = hearts.AddComponent<PurchaseHeartsIAP>();
            heartsIap.purchaseID = "Moeny5";
            heartsIap.heartCount = 5;
            heartsIap.nameLabel = Label(hearts, "Hearts5Name", "");
            heartsIap.descriptionLabel = Label(hearts, "Hearts5Description", "五颗心");
            heartsIap.priceLabel = Label(hearts, "Hearts5Price", "");
            heartsIap.creditLabel = Label(hearts, "Hearts5Credit", "");
            heartsIap.buttonForPurchase = Button(hearts, "BuyHearts5");
            heartsIap.loadingSpinner = Child(hearts, "Hearts5Spinner");
            heartsIap.loadingSpinner.SetActive(false);
            return shop;
        }

        static GameObject PauseMenu()
        {
            GameObject pause = MainScene.Inactive("PauseMenu");
            pause.AddComponent<AttachToMainMenuOnAwake>().anchorPosition = UIAnchor.Side.Center;
            PauseMenuManager manager = pause.AddComponent<PauseMenuManager>();
            manager.menu = Child(pause, "PauseMenuPanel");
            Label(manager.menu, "PauseTitle", "暂停");
            manager.resumeButton = Button(manager.menu, "ResumeButton");
            manager.restartButton = Button(manager.menu, "RestartButton");
            manager.quitButton = Button(manager.menu, "QuitButton");
            return pause;
        }

        /// <summary>
        /// The round's time bar on the HUD, over the board; it also shows a mission's toy count.
        /// </summary>
        static GameObject TimeBar()
        {
            GameObject bar = Child(GameObject.Find("HUD"), "TimeBar");
            bar.SetActive(false);
            bar.AddComponent<AttachToCubeContainerGUIOnAwake>().anchorPosition = UIAnchor.Side.Top;
            ProgressBar progress = bar.AddComponent<ProgressBar>();
            progress.positive = Child(bar, "TimeBarFill");
            progress.negative = Child(bar, "TimeBarEmpty");
            progress.outline = Child(bar, "TimeBarOutline");
            TimeBar time = bar.AddComponent<TimeBar>();
            time.timeBarSprite = progress.positive.AddComponent<UISprite>();
            time.timeInWorld = Label(bar, "TimeLabel", "");
            time.toyCompletedText = Label(bar, "MissionToys", "");
            time.toyContainer = Child(bar, "MissionHeads");
            time.blueHead = Child(time.toyContainer, "BlueHead");
            time.redHead = Child(time.toyContainer, "RedHead");
            time.yellowHead = Child(time.toyContainer, "YellowHead");
            time.greenHead = Child(time.toyContainer, "GreenHead");
            time.brownHead = Child(time.toyContainer, "BrownHead");
            time.purpleHead = Child(time.toyContainer, "PurpleHead");
            time.toysText = Child(time.toyContainer, "ToysText");
            time.labelOffestInBar = new Vector3(-5, 0, 0);
            time.labelOffestOutside = new Vector3(5, 0, 0);
            return bar;
        }

        /// <summary>
        /// The whistle's tutorial in the round: the game darkens and the hand shows which cube to use
        /// the whistle on.
        /// </summary>
        static GameObject WhistleTutorial(ShopItem whistle)
        {
            GameObject tutorial = MainScene.Inactive("TutorialItemWhistle");
            TutorialItemWhistle item = tutorial.AddComponent<TutorialItemWhistle>();
            item.shopItemWhistle = whistle;
            item.darkenGame = Child(tutorial, "DarkenGame");
            item.darkenGame.SetActive(false);
            TutorialFixedSpawning spawning = tutorial.AddComponent<TutorialFixedSpawning>();
            spawning.fixedSpawning = ScriptableObject.CreateInstance<SSFixedSpawning>();
            spawning.fixedSpawning.popAfterSingleUse = true;
            // A board with no group, so that the whistle is what makes one.
            ScriptableBoard board = ScriptableObject.CreateInstance<ScriptableBoard>();
            board.rows = 7;
            board.cols = 5;
            Colour[] cycle = { Colour.BLUE, Colour.GREEN, Colour.ORANGE, Colour.PURPLE, Colour.RED, Colour.YELLOW };
            board.colourArray = Enumerable.Range(0, 35).Select(i => cycle[(i / 5 + i % 5 * 2) % cycle.Length]).ToArray();
            spawning.fixedBoardDataList = new[] { board };
            item.cubeSpawning = spawning;
            if (TutorialHand.activeInstance == null) {
                Child(tutorial, "TutorialHand").AddComponent<TutorialHand>();
            }
            return tutorial;
        }

        /// <summary>
        /// The whistle's quip (the instant group) looks and counts by the whistles used in the round.
        /// </summary>
        static void WhistleQuipParts(ShopItem whistle)
        {
            Quip prefab = GameManager.activeInstance.cubeContainer.quipSettings.quips.Select(q => q.prefab).FirstOrDefault(p => p is Quip_InstantGroup);
            if (prefab == null) {
                return;
            }
            GameObject model = Child(prefab.gameObject, "WhistleModel");
            model.AddComponent<MeshRenderer>();
            Quip_InstantGroup_MaterialChooser chooser = model.AddComponent<Quip_InstantGroup_MaterialChooser>();
            chooser.objectToReplaceMaterials = model;
            Shader shader = Shader.Find("Diffuse");
            chooser.materials = new[] { new Material(shader), new Material(shader), new Material(shader) };
            GameObject count = Child(prefab.gameObject, "WhistleCount");
            count.AddComponent<TextMesh>();
            Quip_InstantGroup_Text text = count.AddComponent<Quip_InstantGroup_Text>();
            text.shopItem = whistle;
            text.duration = 1f;
            text.textColourGradient = new Gradient();
        }

        static GameObject Child(GameObject parent, string name)
        {
            return ClearFeedback.Child(parent, name);
        }

        static UIButton Button(GameObject parent, string name)
        {
            GameObject button = Child(parent, name);
            button.AddComponent<BoxCollider>();
            return button.AddComponent<UIButton>();
        }

        static UILabel Label(GameObject parent, string name, string text)
        {
            UILabel label = Child(parent, name).AddComponent<UILabel>();
            label.text = text;
            return label;
        }
    }
}
