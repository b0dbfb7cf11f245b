using System;
using System.IO;
using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : HostTest
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid().ToString("N") + ".prefs");

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(prefs);
        }

        static PlayerProfile Profile { get { return UserProfileManager.instance.currentUserProfile; } }
        static PlayerWallet Wallet { get { return UserProfileManager.instance.coinWallet; } }
        static int InBank(string item) { return ((SocialPlayerProfile)Profile).ItemsData.GetTotalCountOfItem(item); }

        /// <summary>
        /// Ends the round now and lets the end of it play out.
        /// </summary>
        void EndRound()
        {
            TimeManager.instance.ForceEndTime();
            host.Run("wait 8");
        }

        void TapAGroup()
        {
            Cube cube = Board.table.First(c => c.GroupSize >= 2 && c.colour != Colour.GREY);
            host.Run("tap " + cube.column + " " + cube.row);
            host.Run("wait 1");
        }

        [Fact]
        public void LaunchShowsLoginRefusesQQAndWeChatAndAVisitorGoesOnToTheScoreScreen()
        {
            // As in a fresh process: the login buttons come once loading is done.
            DebugCanvas.tencentbuttonlock = true;
            DebugCanvas.isbuttonpress = false;
            Plugin_Miririo.calls.Clear();
            Launch("--seed", "1", "--prefs", prefs);
            string show = host.Run("show");
            Assert.Contains("label ResultText: Progress:100%", show);
            Assert.Contains("buttons: Background, WeChatButton, QQButton, VisitorButton", show);

            host.Run("click WeChatButton");
            host.Run("click QQButton");
            Assert.Equal(new[] { "TencentLogin 1: refused" }, Plugin_Miririo.calls);
            Assert.Equal("Loading", Application.loadedLevelName);

            host.Run("click VisitorButton");
            Assert.Equal("Main", Application.loadedLevelName);
            Assert.Equal("player", PlayerPrefs.GetString("TencentUserID"));
            Assert.False(Profile.isLoggedInUser);
            Assert.True(MenuManager.activeInstance.IsScoreScreenEnabled());
            Assert.Contains("PlayButton", host.Run("show"));
            Assert.Contains(Mixpanel.sent, e => e.name == "Session Started");
        }

        [Fact]
        public void TestPanelPaysInTheChosenModeUnpaidSharesAScreenshotAndExits()
        {
            string shot = Path.Combine(Application.persistentDataPath, "screencapture.png");
            File.Delete(shot);
            Plugin_Miririo.calls.Clear();
            Launch("--seed", "1", "--prefs", prefs, "--test-panel").Run("click SDKPayButton");
            host.Run("click pid01");
            host.Run("click ButtonADEvent0");
            host.Run("click ScreenShare");
            host.Run("wait 2");
            host.Run("click Exit");
            Assert.Equal(new[] { "Buy Coin500, False: unpaid", "ShowAd 0: not shown", "RewardAd 0: no reward",
                "SharePNG " + shot + ", True: not shared", "Exit False" }, Plugin_Miririo.calls);
            Assert.True(host.quit);
        }

        [Fact]
        public void PlayGoesThroughTheBoostsScreenAndTheRoundEndsOnTheScoreScreenWithTheWeeksBest()
        {
            Start("--seed", "1", "--prefs", prefs);
            Mixpanel.sent.Clear();
            host.Run("click PlayButton");
            Assert.Contains("BoostsPlayButton", host.Run("show"));
            Assert.False(TimeManager.instance.isPlaying);
            host.Run("click BoostsPlayButton");
            Assert.True(TimeManager.instance.isPlaying);
            TapAGroup();
            EndRound();
            int first = Scoring.activeInstance.score;
            string show = host.Run("show");
            Assert.Contains("label ScoreLabel: " + StringUtils.AddCommasToNumber(first), show);
            Assert.Contains("label HighScoreLabel: " + StringUtils.AddCommasToNumber(first), show);
            Assert.Contains(Mixpanel.sent, e => e.name == "Round Started");
            Assert.Contains(Mixpanel.sent, e => e.name == "Round Ended" && (int)e.properties["Score"] > 0);

            // Play again: a better round brings the high score badge in.
            host.Run("play");
            Assert.True(TimeManager.instance.isPlaying);
            for (int i = 0; i < 40 && Scoring.activeInstance.score <= first; i++) {
                TapAGroup();
            }
            EndRound();
            host.Run("wait 2");
            int second = Scoring.activeInstance.score;
            Assert.True(second > first);
            Assert.Contains("label HighScoreLabel: " + StringUtils.AddCommasToNumber(second), host.Run("show"));
            DisplayHighScore badge = UnityEngine.Object.FindObjectOfType<DisplayHighScore>();
            Assert.Equal(badge.badgeTargetPosition, badge.highScoreBadge.transform.localPosition);
        }

        [Fact]
        public void ANewRoundStopsTheHighScoreBadgesSlide()
        {
            Start("--seed", "1", "--prefs", prefs).Run("play");
            TapAGroup();
            EndRound();
            int first = Scoring.activeInstance.score;
            host.Run("play");
            for (int i = 0; i < 40 && Scoring.activeInstance.score <= first; i++) {
                TapAGroup();
            }
            DisplayHighScore badge = UnityEngine.Object.FindObjectOfType<DisplayHighScore>();
            TimeManager.instance.ForceEndTime();
            for (int i = 0; i < 600 && badge.highScoreBadge.transform.localPosition == badge.badgeStartPosition; i++) {
                host.Step(1);
            }
            Assert.InRange(badge.highScoreBadge.transform.localPosition.x, -799, -1);
            // It is not taken up again when the next round, no better, ends.
            host.Run("play");
            EndRound();
            host.Run("wait 2");
            Assert.Equal(badge.badgeStartPosition, badge.highScoreBadge.transform.localPosition);
            Assert.False(badge.completedSound.isPlaying);
        }

        [Fact]
        public void RareItemsGoWithTheBoostsScreenAndWithoutItBackStillPauses()
        {
            Start("--seed", "1", "--prefs", prefs);
            BoostsScreen screen = EngineHost.SceneObjects.First(go => go.name == "BoostsScreen").GetComponent<BoostsScreen>();
            screen.rareShopItemPrefabs = new[] { EngineHost.NewPrefab("RareItem") };
            screen.chanceOfRareItem = 1f;
            host.Run("click PlayButton");
            host.Run("key Escape");
            host.Run("wait 1");
            host.Run("click PlayButton");
            host.Run("wait 1");
            Assert.Single(screen.transform.Cast<Transform>(), t => t.name == "RareItem(Clone)");
            host.Close();

            Start("--seed", "1", "--prefs", prefs, "--no-boosts-screen").Run("click PlayButton");
            Assert.True(TimeManager.instance.isPlaying);
            host.Run("key Escape");
            Assert.True(PauseMenuManager.IsPaused());
        }

        [Fact]
        public void BackPausesAndResumesTheRoundClosesTheBoostsScreenAndAsksBeforeLeaving()
        {
            Start("--seed", "1", "--prefs", prefs).Run("play");
            host.Run("key Escape");
            Assert.True(PauseMenuManager.IsPaused());
            float left = TimeManager.instance.timeRemaining;
            host.Run("wait 2");
            Assert.Equal(left, TimeManager.instance.timeRemaining);
            host.Run("key Escape");
            Assert.False(PauseMenuManager.IsPaused());
            Assert.Equal(1f, Time.timeScale);

            // Quit from the pause menu: back to the score screen, the round not counted.
            host.Run("key Escape");
            host.Run("click QuitButton");
            Assert.False(TimeManager.instance.isPlaying);
            Assert.True(MenuManager.activeInstance.IsScoreScreenEnabled());
            Assert.Equal(0, Profile.totalRoundsFinished);

            host.Run("click PlayButton");
            host.Run("key Escape");
            Assert.True(MenuManager.activeInstance.IsScoreScreenEnabled());
            Assert.DoesNotContain("BoostsPlayButton", host.Run("show"));

            // With the leaderboard open, back leaves it be.
            host.Run("click LeaderboardOpenButton");
            host.Run("key Escape");
            Assert.False(GenericPopupManager.AreAnyPanelsActive());
            host.Run("click LeaderboardCloseButton");
            host.Run("wait 1");

            host.Run("key Escape");
            string show = host.Run("show");
            Assert.Contains("label Title: 退出?", show);
            host.Run("key Escape");
            Assert.True(GenericPopupManager.AreAnyPanelsActive());
            host.Run("click SecondaryButton");
            Assert.False(GenericPopupManager.AreAnyPanelsActive());
            host.Run("key Escape");
            host.Run("click PrimaryButton");
            Assert.True(host.quit);
        }

        [Fact]
        public void BoostsTutorialGivesCoinsItemsCostCoinsTooFewAreRefusedAndBillingNeverPays()
        {
            Launch("--seed", "1", "--prefs", prefs, "--tutorial-done").Run("click Background");
            host.Run("click PlayButton");
            Assert.Contains("label TutorialBoostsIntroText", host.Run("show"));
            host.Run("click TutorialNextButton");
            host.Run("click TutorialGiftButton");
            Assert.Equal(2000, Wallet.GetMoney());

            host.Run("click BuyWhistle");
            Assert.Equal(1500, Wallet.GetMoney());
            Assert.Equal(3, InBank("ShopItem_Whistle"));
            Assert.Equal(3, Profile.currentTutorialItemStep);
            host.Run("click BuyDeepFreeze");
            Assert.Equal(500, Wallet.GetMoney());
            Assert.Equal(1, InBank("ShopItem_DeepFreeze"));

            // 800 is too much: nothing is bought and the coin shop opens.
            host.Run("click BuyPreSorter");
            Assert.Equal(500, Wallet.GetMoney());
            Assert.Equal(0, InBank("ShopItem_PreSorter"));
            Assert.Contains("CoinShopCloseButton", host.Run("show"));

            Plugin_Miririo.calls.Clear();
            host.Run("click BuyCoin500");
            host.Run("click BuyHearts5");
            host.Run("wait 1");
            Assert.Equal(new[] { "Buy Coin500, True: unpaid", "Buy Moeny5, True: unpaid" }, Plugin_Miririo.calls);
            Assert.Equal(500, Wallet.GetMoney());
            Assert.Equal(0, HeartManager.activeInstance.hearts);

            host.Run("click CoinShopCloseButton");
            host.Run("click BoostsPlayButton");
            Assert.True(TimeManager.instance.isPlaying);
            Assert.Equal(4, Profile.currentTutorialItemStep);
        }

        [Fact]
        public void RoundsHighScoreTutorialAndCoinsAreThereAfterARestart()
        {
            Start("--seed", "1", "--prefs", prefs).Run("play");
            TapAGroup();
            EndRound();
            int best = Profile.highScore;
            Assert.True(best > 0);
            host.Close();

            Launch("--seed", "1", "--prefs", prefs).Run("click Background");
            Assert.Equal(1, Profile.totalRoundsStarted);
            Assert.Equal(1, Profile.totalRoundsFinished);
            Assert.Equal(best, Profile.highScore);
            Assert.Equal(int.MaxValue, Profile.currentTutorialItemStep);
            Assert.Contains("label HighScoreLabel: " + StringUtils.AddCommasToNumber(best), host.Run("show"));
        }

        [Fact]
        public void ToyBoxShowsItsToysAndItsUnlockedMissionPlaysARoundForThatColour()
        {
            PlayerPrefs.filePath = prefs;
            PlayerPrefs.SetInt("toyCount_RED", 3);
            Start("--seed", "1", "--prefs", prefs);
            host.Run("click ViewToysButton");
            Assert.False(MenuManager.activeInstance.IsScoreScreenEnabled());
            Assert.Equal(new[] { Colour.RED }, UnityEngine.Object.FindObjectsOfType<ToyBox>().Select(b => b.toyColour));
            host.Run("click ToyBoxBackButton");
            Assert.True(MenuManager.activeInstance.IsScoreScreenEnabled());

            host.Run("click MissionButton");
            host.Run("click BoostsPlayButton");
            Assert.Equal(Colour.RED, GameManager.activeInstance.missionColour);
            Assert.True(TimeManager.instance.isPlaying);
            Assert.Contains("label MissionToys: 0/3", host.Run("show"));
        }

        [Fact]
        public void WhistleTutorialGivesAWhistleAndHoldsTheRoundUntilItIsUsedOnItsCube()
        {
            Launch("--seed", "1", "--prefs", prefs, "--tutorial-done").Run("click Background");
            Profile.CompletedTutorialItem(4);
            host.Run("click PlayButton");
            host.Run("click BoostsPlayButton");
            Assert.True(UnityEngine.Object.FindObjectOfType<TutorialItemWhistle>().isTutorialRunning);
            Assert.Equal(1, InBank("ShopItem_Whistle"));
            float left = TimeManager.instance.timeRemaining;
            host.Run("key Escape");
            host.Run("wait 2");
            Assert.Contains("hand: double tap (2,3)", host.Run("show"));
            Assert.False(PauseMenuManager.IsPaused());
            Assert.Equal(left, TimeManager.instance.timeRemaining);

            // A double tap elsewhere is refused; on the cube it uses the whistle: its instant group
            // goes off, and the round goes on.
            host.Run("tap 0 0");
            host.Run("tap 0 0");
            Assert.Equal(1, InBank("ShopItem_Whistle"));
            host.Run("tap 2 3");
            host.Run("tap 2 3");
            Assert.False(UnityEngine.Object.FindObjectOfType<TutorialItemWhistle>().isTutorialRunning);
            Assert.Equal(0, InBank("ShopItem_Whistle"));
            Assert.Equal(1, UserProfileManager.instance.itemBank.GetNumItemUsedInRound("ShopItem_Whistle"));
            host.Run("wait 3");
            Assert.Contains(Scoring.activeInstance.cubeClearedData.Values, d => d.wholeColour);
            Assert.True(TimeManager.instance.timeRemaining < left);
            Assert.Equal(5, Profile.currentTutorialItemStep);
        }
    }
}
