using System;
using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using Xunit;

namespace Game.Tests
{
    public class RoundTests : HostTest
    {
        static TimeManager Round { get { return TimeManager.instance; } }

        readonly List<string> events = new List<string>();
        readonly List<Action> unsubscribe = new List<Action>();

        /// <summary>
        /// Records the round's events until the test ends.
        /// </summary>
        void RecordRoundEvents()
        {
            Record(h => TimeManager.BeforeStartGame += h, h => TimeManager.BeforeStartGame -= h, () => "before start");
            Record(h => TimeManager.OnStartGame += h, h => TimeManager.OnStartGame -= h, () => "start");
            Record(h => TimeManager.OnRestartGame += h, h => TimeManager.OnRestartGame -= h, () => "restart");
            Record(h => TimeManager.OnTimeRunsOut += h, h => TimeManager.OnTimeRunsOut -= h, () => "time runs out");
            Record(h => TimeManager.OnPreGameOver += h, h => TimeManager.OnPreGameOver -= h, () => "pre game over " + Scoring.activeInstance.score);
            Record(h => TimeManager.OnGameOver += h, h => TimeManager.OnGameOver -= h, () => "game over");
            Record(h => TimeManager.OnAfterGameKillCubes += h, h => TimeManager.OnAfterGameKillCubes -= h, () => "cubes killed " + Board.table.Count);
            Record(h => TimeManager.OnGameQuit += h, h => TimeManager.OnGameQuit -= h, () => "quit");
        }

        void Record(Action<Action> add, Action<Action> remove, Func<string> name)
        {
            Action handler = () => events.Add(name());
            add(handler);
            unsubscribe.Add(() => remove(handler));
        }

        public override void Dispose()
        {
            unsubscribe.ForEach(u => u());
            base.Dispose();
        }

        [Fact]
        public void TimedRoundCountsDownEndsAndStartsAgainWithFullTime()
        {
            Start("--seed", "4").Run("play");
            host.Run("wait 10");
            Assert.InRange(Round.timeRemaining, 49.5f, 50.5f);
            Assert.Contains("time: 50", host.Run("show"));

            host.Run("wait 50.2");
            Assert.Contains("label TimeUpCaption: 时间到！", host.Run("show"));
            Assert.True(Round.isGameEnding);
            Assert.DoesNotContain(Scoring.activeInstance.cubeClearedData.Values, d => d.clearCause != CubesCleared.ClearingCause.END_GAME);
            Assert.Empty(Board.GetAllGroups().Where(g => g.Size > 1 && g.cubes.All(c => !c.IsScalingUp)).Take(0));

            host.Run("wait 6");
            Assert.False(Round.isGameEnding);
            Assert.Equal(0, Board.table.Count);
            Assert.DoesNotContain(" | ", host.Run("show"));

            host.Run("play");
            Assert.Contains("time: 60", host.Run("show"));
            Assert.Equal(0, Scoring.activeInstance.score);
            Assert.Equal(35, Board.table.Count);
        }

        [Fact]
        public void EachMoveCountsDownAndTheLastEndsTheRound()
        {
            Start("--seed", "4", "--moves", "3").Run("play");
            Assert.Contains("label MovesLabel: 3步", host.Run("show"));
            host.Run("drag 0 0 1 0");
            // Neither a tap nor a drag from off the board is a move.
            host.Run("tap 3 3");
            host.Run("drag 9 9 1 0");
            Assert.Contains("label MovesLabel: 2步", host.Run("show"));
            host.Run("drag 2 2 2 0");
            Assert.Equal(1, Round.movesRemaining);
            Assert.True(Round.isPlaying);
            host.Run("drag 1 3 0 1");
            Assert.Contains("label TimeUpCaption: 步数用完了！", host.Run("show"));
            Assert.False(Round.isPlaying);
            host.Run("wait 10");
            Assert.Equal(0, Board.table.Count);
        }

        [Fact]
        public void ClearsAddBonusTimeFromTheCurve()
        {
            Start("--seed", "2").Run("play");
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            float before = Round.timeRemaining;
            host.Run("tap 4 6");
            // A pair adds half a second, three cubes a second; the tap itself takes a few frames.
            Assert.InRange(Round.timeRemaining - before, 0.5f - 0.3f, 0.5f);
            before = Round.timeRemaining;
            host.Run("tap 0 0");
            Assert.InRange(Round.timeRemaining - before, 1f - 0.3f, 1f);
        }

        [Fact]
        public void LimitedClearsAndMovesEndTheRoundAfterTheirCount()
        {
            Start("--seed", "2", "--limited-clears", "2").Run("play");
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            host.Run("wait 5");
            host.Run("tap 4 6");
            // The first clear gives back the time spent since the round began.
            Assert.InRange(Round.timeRemaining, 59.5f, 61f);
            Assert.True(Round.isPlaying);
            host.Run("tap 0 0");
            Assert.True(Round.isGameEnding);
            host.Close();

            Start("--seed", "2", "--limited-moves", "2").Run("play");
            host.Run("drag 0 0 1 0");
            Assert.True(Round.isPlaying);
            host.Run("drag 0 1 1 0");
            Assert.False(Round.isPlaying);
        }

        [Fact]
        public void RoundEventsComeInOrderWithEndOfRoundClearsBeforeGameOver()
        {
            Start("--seed", "2");
            RecordRoundEvents();
            host.Run("play");
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            host.Run("play");
            Round.ForceEndTime();
            host.Run("wait 8");
            // The three unicorn groups are cleared as end-of-round clears before game over.
            Assert.Equal(new[] {
                "before start", "start", "time runs out", "pre game over " + (81 + 16 + 16 + 20 + 30),
                "game over", "cubes killed 0"
            }, events);
        }

        [Fact]
        public void RestartAndLeaveMidRound()
        {
            Start("--seed", "2");
            RecordRoundEvents();
            host.Run("play");
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            host.Run("tap 0 0");
            host.Run("wait 5");
            host.Run("restart");
            Assert.Equal(new[] { "before start", "start", "restart" }, events);
            Assert.Equal(0, Scoring.activeInstance.score);
            Assert.InRange(Round.timeRemaining, 59.5f, 60f);
            Assert.Equal(35, Board.table.Count);
            Assert.True(Round.isPlaying);

            host.Run("leave");
            Assert.Equal("quit", events.Last());
            Assert.Equal(0, Board.table.Count);
            Assert.False(Round.isPlaying);
            host.Run("play");
            host.Run("play");
            Assert.Equal(2, events.Count(e => e == "start"));
            Assert.Equal(35, Board.table.Count);
        }

        [Fact]
        public void PauseStackStopsTheClockAndTimeCallsComeEachRound()
        {
            Start("--seed", "2").Run("play");
            int calls = 0;
            Round.CallOnTimeRemaining((round, seconds) => calls++, 55);
            float paused = Round.timeRemaining;
            Round.AddToPauseStack();
            Round.AddToPauseStack();
            host.Run("wait 3");
            Round.RemoveFromPauseStack();
            host.Run("wait 3");
            Assert.Equal(paused, Round.timeRemaining);
            Round.RemoveFromPauseStack();
            host.Run("wait 6");
            Assert.Equal(1, calls);
            host.Run("restart");
            host.Run("wait 6");
            Assert.Equal(2, calls);
        }

        [Fact]
        public void PlayDuringTheEndOfRoundClearsStartsTheRoundAfterGameOver()
        {
            Start("--seed", "2");
            RecordRoundEvents();
            host.Run("play");
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            Round.ForceEndTime();
            host.Run("play");
            Assert.True(Round.isGameEnding);
            host.Run("wait 8");
            Assert.Equal(new[] {
                "before start", "start", "time runs out", "pre game over " + (81 + 16 + 16 + 20 + 30),
                "game over", "cubes killed 0", "before start", "start"
            }, events);
            Assert.True(Round.isPlaying);
            Assert.Equal(35, Board.table.Count);
        }

        [Fact]
        public void ARestartedRoundCountsItsWhistlesAfresh()
        {
            Launch("--seed", "1", "--tutorial-done").Run("click Background");
            UserProfileManager.instance.currentUserProfile.CompletedTutorialItem(4);
            host.Run("play");
            host.Run("tap 2 3");
            host.Run("tap 2 3");
            host.Run("wait 3");
            Assert.Equal(1, UserProfileManager.instance.itemBank.GetNumItemUsedInRound("ShopItem_Whistle"));
            host.Run("restart");
            Assert.Equal(0, UserProfileManager.instance.itemBank.GetNumItemUsedInRound("ShopItem_Whistle"));
        }

        [Fact]
        public void LimitedClearsTakeTheClockBackToItsBaselineNotAbove()
        {
            Start("--seed", "2", "--limited-clears", "3").Run("play");
            Paint("bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo");
            Board.table[2, 3].AttachQuip(Quip.QuipType.MORE_TIME);
            host.Step(2);
            host.Run("tap 2 3");
            host.Run("tap 4 6");
            Assert.InRange(Round.timeRemaining, 59.5f, 60f);
        }
    }
}
