using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ClearingTests : HostTest
    {
        void StartWithUnicornGroups()
        {
            Start("--seed", "2").Run("play");
            // Three unicorns at the bottom left, two at the top right, two on the left, and no other
            // two neighbours alike: no group holds the whole colour, nor does one after another
            // clears. Unicorn is not in the palette, so refills never bring it back.
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
        }

        [Fact]
        public void TapClearsTheGroupScoresAndRefills()
        {
            StartWithUnicornGroups();
            host.Run("tap 1 0");
            string show = host.Run("show");
            Assert.Contains("score: 81", show);
            Assert.Contains("label ScorePopupScore: 81", show);
            Assert.Contains("label ScorePopupPerCube: 27", show);
            host.Run("wait 1");
            Assert.All(Board.GetCubesInRow(0).Take(3), c => Assert.NotEqual(Colour.UNICORN, c.colour));
            Assert.Equal(Colour.UNICORN, Board.table[3, 6].colour);
            Assert.Equal(2, Board.table[3, 6].GroupSize);
        }

        [Fact]
        public void LoneOrGreyCubesDoNotClear()
        {
            StartWithUnicornGroups();
            Board.table[0, 3].SetColour(Colour.GREY);
            Board.table[1, 3].SetColour(Colour.GREY);
            host.Step(1);
            Colour[,] before = Colours();
            host.Run("tap 4 0");
            host.Run("tap 0 3");
            host.Run("wait 1");
            Assert.Equal(before, Colours());
            Assert.Equal(0, Scoring.activeInstance.score);
        }

        [Fact]
        public void OneClearRunsItsStagesInOrder()
        {
            StartWithUnicornGroups();
            List<string> order = new List<string>();
            System.Action<CubesCleared> before = c => order.Add("just activated");
            System.Func<CubesCleared, IEnumerator> removed = c => Stage(order, "before removed " + c.group.Count);
            System.Func<CubesCleared, IEnumerator> scoring = c => Stage(order, "scoring");
            System.Action<CubesCleared> willFinalise = c => order.Add("will finalise " + c.groupValue);
            System.Func<CubesCleared, IEnumerator> finalised = c => Stage(order, "finalised");
            System.Func<CubesCleared, IEnumerator> finalisedStage = c => Stage(order, "finalised stage");
            System.Action<CubesCleared> after = c => order.Add("after finalised " + c.colour);
            System.Action<List<Cube>> respawned = cubes => order.Add("respawned " + cubes.Count);
            Board.table[0, 0].CubeWillClear += c => order.Add("cube will clear");

            GroupActivationHandler.OnGroupJustActivatedBeforeClear += before;
            GroupActivationHandler.OnGroupActivated[GroupActivationOrder.BEFORE_CUBES_REMOVED] += removed;
            GroupActivationHandler.OnGroupActivated_Scoring += scoring;
            GroupActivationHandler.OnGroupWillBeFinalised += willFinalise;
            GroupActivationHandler.OnGroupFinalised += finalised;
            GroupActivationHandler.OnGroupActivated[GroupActivationOrder.GroupFinalized] += finalisedStage;
            GroupActivationHandler.OnAfterGroupFinalised += after;
            CubeContainer.OnCubesRespawned += respawned;
            try {
                host.Run("tap 0 0");
                host.Run("wait 1");
            } finally {
                GroupActivationHandler.OnGroupJustActivatedBeforeClear -= before;
                GroupActivationHandler.OnGroupActivated[GroupActivationOrder.BEFORE_CUBES_REMOVED] -= removed;
                GroupActivationHandler.OnGroupActivated_Scoring -= scoring;
                GroupActivationHandler.OnGroupWillBeFinalised -= willFinalise;
                GroupActivationHandler.OnGroupFinalised -= finalised;
                GroupActivationHandler.OnGroupActivated[GroupActivationOrder.GroupFinalized] -= finalisedStage;
                GroupActivationHandler.OnAfterGroupFinalised -= after;
                CubeContainer.OnCubesRespawned -= respawned;
            }
            Assert.Equal(new[] {
                "cube will clear", "just activated", "before removed 3", "scoring", "will finalise 81",
                "finalised", "finalised stage", "after finalised UNICORN", "respawned 3"
            }, order);
        }

        static IEnumerator Stage(List<string> order, string name)
        {
            yield return null;
            order.Add(name);
        }

        /// <summary>
        /// Recolours the other unicorns, so that the three at the bottom left hold the whole
        /// colour and start to clear by themselves.
        /// </summary>
        void LeaveOneUnicornGroup()
        {
            Board.table[3, 6].SetColour(Colour.ORANGE);
            Board.table[4, 6].SetColour(Colour.GREEN);
            Board.table[0, 3].SetColour(Colour.BLUE);
            Board.table[0, 4].SetColour(Colour.GREEN);
            Board.CubesDidChange();
            host.Step(2);
        }

        [Fact]
        public void GroupHoldingAWholeColourClearsByItselfAndPausesTheGame()
        {
            StartWithUnicornGroups();
            LeaveOneUnicornGroup();
            Assert.True(TouchInput.activeInstance.InputBlocked());
            Assert.True(Time.timeScale < 1);
            Assert.Equal(81, Scoring.activeInstance.score);
            Assert.True(Scoring.activeInstance.cubeClearedData.Values.Single().wholeColour);
            Assert.Equal(CubesCleared.ClearingCause.AUTO, Scoring.activeInstance.cubeClearedData.Values.Single().clearCause);
            host.Run("wait 3");
            Assert.True(TouchInput.activeInstance.InputNotBlocked());
            Assert.Equal(1f, Time.timeScale, 3);
            Assert.DoesNotContain(Board.table, c => c.colour == Colour.UNICORN);
        }

        [Fact]
        public void PauseRightAfterAClearStopsTheClockAndResumesAtFullSpeed()
        {
            StartWithUnicornGroups();
            host.Run("tap 0 0");
            host.Run("key Escape");
            float paused = TimeManager.instance.timeRemaining;
            host.Run("wait 5");
            Assert.Equal(paused, TimeManager.instance.timeRemaining);
            host.Run("click ResumeButton");
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void APauseDuringAWholeColourClearResumesAtFullSpeed()
        {
            StartWithUnicornGroups();
            LeaveOneUnicornGroup();
            // The clear's slow-down ends while the game is paused.
            host.Run("key Escape");
            host.Run("wait 3");
            host.Run("key Escape");
            Assert.Equal(1f, Time.timeScale, 3);
        }

        [Fact]
        public void WithTheAlternatePopAWholeColourClearDuringTheRegrowPausesToo()
        {
            StartWithUnicornGroups();
            Object.FindObjectOfType<WholeGroupPauseOnClear>().useAlternatePopStyle = true;
            LeaveOneUnicornGroup();
            // The pop is over and input free, but time stays slowed a little longer; then two
            // unicorns hold the whole colour again.
            host.Step(32);
            Assert.True(TouchInput.activeInstance.InputNotBlocked());
            Board.table[3, 6].SetColour(Colour.UNICORN);
            Board.table[4, 6].SetColour(Colour.UNICORN);
            Board.CubesDidChange();
            host.Run("wait 0.5");
            float paused = TimeManager.instance.timeRemaining;
            host.Run("wait 0.3");
            Assert.True(TouchInput.activeInstance.InputBlocked());
            Assert.Equal(paused, TimeManager.instance.timeRemaining);
            host.Run("wait 3");
            Assert.True(TouchInput.activeInstance.InputNotBlocked());
            Assert.Equal(1f, Time.timeScale, 3);
        }

        [Fact]
        public void RestartOrQuitMidClearStartsTheNextRoundClean()
        {
            StartWithUnicornGroups();
            List<string> exceptions = RecordExceptions();
            // Restarted, then left, while a whole colour pops; then left while a plain clear's
            // refilled cubes are hidden.
            LeaveOneUnicornGroup();
            host.Run("restart");
            host.Run("wait 3");
            Assert.InRange(TimeManager.instance.timeRemaining, 56.5f, 57.5f);
            Assert.DoesNotContain("made toys", host.Run("show"));
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            LeaveOneUnicornGroup();
            host.Run("leave");
            host.Run("play");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(TouchInput.activeInstance.InputNotBlocked());
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            host.Run("tap 0 0");
            host.Run("leave");
            host.Run("play");
            host.Run("wait 1");
            Assert.Empty(exceptions);
            Assert.Equal(0, Scoring.activeInstance.score);
        }

        [Fact]
        public void AWholeColourClearSlowsTheClockOnTopOfAClearsSlowDown()
        {
            StartWithUnicornGroups();
            // The three unicorns clear and slow the clock for half a second; meanwhile the pair on
            // the left is recoloured and the pair at the top right, then whole, clears by itself.
            host.Run("tap 0 0");
            Board.table[0, 3].SetColour(Colour.BLUE);
            Board.table[0, 4].SetColour(Colour.GREEN);
            Board.CubesDidChange();
            host.Step(2);
            Assert.True(Time.timeScale < 0.1f);
            host.Run("wait 3");
            Assert.Equal(1f, Time.timeScale, 3);
        }

        [Fact]
        public void ClearsShowTheirFeedbackAndTheClockComesBack()
        {
            Start("--seed", "2").Run("play");
            // Unicorns: a pair at the top right, one more in row 5, a lone one and a pair on the left.
            Paint("bgouu", "gupry", "opryb", "prybg", "rybgo", "ubgop", "ugbpo");
            host.Run("wait 2");
            host.Run("drag 1 5 2 0");
            Assert.Contains("label GrowthLabelText: 3", host.Run("show"));

            ParticleSystem particles = GameObject.Find("ClearParticles").GetComponent<ParticleSystem>();
            host.Run("tap 3 6");
            Assert.True(particles.particleCount >= 6);
            Assert.True(Time.timeScale < 1);
            Assert.True(Board.table[3, 5].IsHidden);
            Assert.Contains("_ _", host.Run("show"));
            Assert.NotEmpty(GameObject.Find("Sparkles").GetComponentsInChildren<UISprite>());

            // The pair left then holds the whole colour and clears by itself, soon enough for the
            // speed bonus.
            host.Run("wait 3");
            Assert.Equal(81 + 16 + 20, Scoring.activeInstance.score);
            Assert.Contains("label SpeedBonusValue: +20", host.Run("show"));
            Assert.Equal(1f, Time.timeScale, 3);
            Assert.DoesNotContain("_", host.Run("show"));
            Assert.True(TouchInput.activeInstance.InputNotBlocked());
        }

        [Fact]
        public void TheSpeedBonusGrowsNoFurtherThanItsMax()
        {
            StartWithUnicornGroups();
            Object.FindObjectOfType<SpeedBonus>().max = 20;
            // Three clears in a row: the boost goes 10, 20 and stays at 20, paid past 10.
            host.Run("tap 0 0");
            host.Run("wait 1");
            host.Run("tap 4 6");
            host.Run("wait 3");
            Assert.Equal(81 + 16 + 20 + 16 + 20, Scoring.activeInstance.score);
            Assert.Contains("label SpeedBonusValue: +20", host.Run("show"));
        }

        [Fact]
        public void RoundStatisticsCountSlidesAndLeaveEndGameClearsOut()
        {
            StartWithUnicornGroups();
            host.Run("drag 2 3 1 0");
            host.Run("drag 2 3 -1 0");
            host.Run("tap 0 0");
            host.Run("wait 1");
            host.Run("tap 4 6");
            host.Run("wait 1");
            Scoring scoring = Scoring.activeInstance;
            scoring.cubeClearedData.Add(99f, new ScoringUtils.ClearData(4, false, CubesCleared.ClearingCause.END_GAME, Quip.QuipType.NONE, 3, 256));

            ScoringUtils.ScoringStats stats = scoring.GetRoundStatistics();
            // Two taps, then the last pair clears by itself as the whole colour.
            Assert.Equal(3, stats.clearCount);
            Assert.Equal(2, stats.slides.Sum());
            Assert.Equal(2, stats.slides.Max());
            Assert.Equal(1, stats.slides.Average());
            Assert.Equal(0, stats.slides.Median());
            Assert.Equal(3, stats.groupSize.Max());
            Assert.Equal(2, stats.groupSize.Min());
            Assert.Equal(81 + 16 + 16, stats.scoreBeforeEndGame);
            Assert.Equal(81 + 16 + 16 + 256, stats.score);
            Assert.Equal(5, stats.totalSlides);
            Assert.Equal(2, stats.clearedNonWholeGroups);
            Assert.Equal(1, stats.clearedWholeGroups);
        }
    }
}
