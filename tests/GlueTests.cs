using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GlueTests : HostTest
    {
        static GameObject Named(string name)
        {
            return EngineHost.SceneObjects.First(go => go.name == name);
        }

        void EndRound()
        {
            TimeManager.instance.ForceEndTime();
            host.Run("wait 8");
        }

        [Fact]
        public void AtGameOverThePanelSlidesInItsPartsTweenAndItsSoundPlays()
        {
            Start("--seed", "2").Run("play");
            ParticleSystem sparkles = Named("ClearSparkles").GetComponent<ParticleSystem>();
            host.Run("tap 1 2");
            Assert.True(sparkles.enableEmission);
            Assert.Equal(50, sparkles.particleCount);

            GameObject panel = Named("RoundOverPanel");
            AudioSource sound = panel.GetComponent<AudioSource>();
            Assert.False(sound.isPlaying);
            EndRound();
            Assert.True(sound.isPlaying);
            Assert.Equal(Vector3.zero, panel.transform.localPosition);
            Assert.Equal(Vector3.one, Named("RoundOverStar").transform.localScale);
            Assert.Equal(Color.white, Named("RoundOverRibbon").GetComponent<UISprite>().color);
            Assert.Equal(Vector3.one, Named("RoundOverStamp").transform.localScale);
            // The background fits the panel's height: 1136 high where it was drawn for 960.
            Assert.Equal(new Vector3(640, 960, 1) * (1136f / 960), Named("RoundOverBackground").transform.localScale);

            // The next game over plays it all again from the start values.
            host.Run("play");
            panel.transform.localPosition = new Vector3(50, 50, 0);
            TimeManager.instance.ForceEndTime();
            while (TimeManager.instance.isGameEnding && panel.transform.localPosition.x != 0) {
                host.Step(1);
            }
            Assert.InRange(panel.transform.localPosition.y, -600, -500);
            host.Run("wait 8");
            Assert.Equal(Vector3.zero, panel.transform.localPosition);
        }

        [Fact]
        public void TheRoundOverPanelIsHiddenInARoundAndShownWhenTimeRunsOut()
        {
            Start("--seed", "2");
            GameObject panel = Named("RoundOverPanel");
            Assert.True(panel.activeSelf);
            host.Run("play");
            Assert.False(panel.activeSelf);
            // Leaving the round is no event of it: the panel stays hidden, and its slide, which
            // listens only while it is shown, does not run.
            host.Run("leave");
            Assert.False(panel.activeSelf);
            host.Run("play");
            EndRound();
            Assert.True(panel.activeSelf);
        }

        [Fact]
        public void PrefabsAppearOnTheirEventsButtonsDestroyOrCallOutAndTheBadgeChangesParent()
        {
            Start("--seed", "2").Run("click PlayButton");
            UserProfileManager.instance.coinWallet.EarnMoney(1500, PlayerWallet.EarnMoneyReason.Gift);
            host.Run("click BuyDeepFreeze");
            Assert.DoesNotContain("WhistleNotice", host.Run("show"));
            host.Run("click BuyWhistle");
            string show = host.Run("show");
            Assert.Contains("label WhistleNoticeLabel: 买到口哨了！", show);
            Transform notice = Named("WhistleNotice(Clone)").transform;
            Assert.Equal("BoostsUI", notice.parent.name);
            Assert.Equal(new Vector3(0, -250, 0), notice.localPosition);
            host.Run("click WhistleNoticeClose");
            Assert.DoesNotContain("WhistleNotice", host.Run("show"));

            Transform badge = Named("RoundScoreBadge").transform;
            host.Run("click BoostsPlayButton");
            Assert.Contains("label StartBanner(Clone): 开始！", host.Run("show"));
            host.Run("wait 1");
            Assert.DoesNotContain("StartBanner", host.Run("show"));
            Assert.Equal("HUD", badge.parent.name);
            EndRound();
            Assert.Equal("ScoreScreen", badge.parent.name);

            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            Debug.printToConsole = true;
            try {
                host.Run("click InviteFriendsButton");
            } finally {
                Debug.printToConsole = false;
                Console.SetOut(console);
            }
            Assert.Contains("Application.ExternalCall: InviteFriends()", printed.ToString());

            host.Run("play");
            Assert.Equal("HUD", badge.parent.name);
        }

        [Fact]
        public void AnEventTogglesItsTargetTheBadgeLeavesTheRootAndThePopupsBackingKeepsItsSize()
        {
            Start("--seed", "2");
            GameObject holder = new GameObject("Holder");
            holder.SetActive(false);
            RotateGameObject spinner = holder.AddComponent<RotateGameObject>();
            EnableDisableOnEvent onStart = holder.AddComponent<EnableDisableOnEvent>();
            onStart.target = spinner;
            onStart.notify.eventName = NotifyMeOnSpecificEvent.EventName.ON_START_GAME;
            holder.SetActive(true);
            host.Run("play");
            Assert.False(spinner.enabled);
            Assert.True(holder.activeSelf);

            host.Run("tap 1 2");
            host.Run("wait 0.5");
            Assert.Equal(new Vector3(200, 80, 1), Named("ScorePopupBacking").transform.localScale);

            Transform badge = Named("RoundScoreBadge").transform;
            badge.parent = null;
            EndRound();
            Assert.Equal("ScoreScreen", badge.parent.name);
        }

        [Fact]
        public void TheMovesBarFlashesBelowItsThresholdAndGivesTheEndOfAnyFill()
        {
            Start("--seed", "4", "--moves", "6").Run("play");
            UISprite fill = Named("MovesBarFill").GetComponent<UISprite>();
            host.Run("drag 0 0 1 0");
            host.Run("drag 2 2 2 0");
            bool flashed = false;
            for (int i = 0; i < 30; i++) {
                host.Step(1);
                flashed |= fill.color != Color.white;
            }
            Assert.True(flashed);

            ProgressBar bar = Named("MovesBar").GetComponent<ProgressBar>();
            Assert.Equal(bar.length / 2, bar.GetPosAtPercent(1f).x, 3);
        }

        [Fact]
        public void TheShelfShowsTheRoundsToysAfterTheRoundAndTheHandDoubleTapsAsAStepEnds()
        {
            Start("--seed", "2").Run("play");
            Transform shelf = Named("MadeToys").transform;
            host.Run("tap 1 2");
            Assert.Contains("made toys: BLUE 2", host.Run("show"));
            Assert.Equal(new Vector3(0, 0, -200), shelf.position);
            EndRound();
            Assert.Equal(Vector3.zero, shelf.position);
            host.Run("click PlayButton");
            Assert.DoesNotContain("made toys", host.Run("show"));
            host.Run("wait 7");
            Assert.Equal(new Vector3(0, 0, -200), shelf.position);

            host.Close();
            StartNewPlayer("--seed", "1").Run("play");
            Assert.DoesNotContain("hand:", host.Run("show"));
            host.Run("drag 0 1 1 0");
            host.Run("tap 2 1");
            Assert.Contains("hand: double tap (0,0)", host.Run("show"));
            // It goes with the step.
            host.Run("wait 3");
            Assert.DoesNotContain("hand:", host.Run("show"));
        }
    }
}
