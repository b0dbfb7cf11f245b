using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using Xunit;

namespace Game.Tests
{
    public class BoardTests : HostTest
    {
        [Fact]
        public void PlayShowsAFiveBySevenBoardThatTheSeedRepeats()
        {
            Start("--seed", "7").Run("play");
            string first = host.Run("show");
            Colour[,] colours = Colours();
            Assert.Equal(5, colours.GetLength(0));
            Assert.Equal(7, colours.GetLength(1));
            Assert.Equal(7, first.Split('\n').Count(line => line.Contains(" | ")));
            host.Close();

            Start("--seed", "7").Run("play");
            Assert.Equal(first, host.Run("show"));
        }

        [Fact]
        public void RowDragWrapsAroundTheBoard()
        {
            Start("--seed", "3").Run("play");
            Colour[,] before = Colours();
            host.Run("drag 1 2 2 0");
            Colour[,] after = Colours();
            for (int c = 0; c < 5; c++) {
                for (int r = 0; r < 7; r++) {
                    Colour expected = r == 2 ? before[(c + 3) % 5, r] : before[c, r];
                    Assert.Equal(expected, after[c, r]);
                }
            }
        }

        [Fact]
        public void ColumnDragWrapsFromBottomToTop()
        {
            Start("--seed", "3").Run("play");
            Colour[,] before = Colours();
            host.Run("drag 3 0 0 -1");
            Colour[,] after = Colours();
            for (int c = 0; c < 5; c++) {
                for (int r = 0; r < 7; r++) {
                    Colour expected = c == 3 ? before[c, (r + 1) % 7] : before[c, r];
                    Assert.Equal(expected, after[c, r]);
                }
            }
        }

        [Fact]
        public void EachCubeStandsInItsCellAfterDragsBothWays()
        {
            Start("--seed", "5").Run("play");
            host.Run("drag 0 1 3 0");
            host.Run("drag 4 1 0 2");
            host.Run("drag 2 1 -1 0");
            // A drag that made a whole-colour group lets its clear end first.
            host.Run("wait 3");
            var table = Board.table;
            for (int c = 0; c < 5; c++) {
                for (int r = 0; r < 7; r++) {
                    Cube cube = table[c, r];
                    Assert.Equal((c, r), (cube.column, cube.row));
                    Assert.Equal(Board.FindLocalPositionOfCubesFromIndex(c, r), cube.transform.localPosition);
                }
            }
            Assert.Equal(35, table.Distinct().Count());
        }

        [Fact]
        public void ADragTakenUpHalfwayLeavesEachCubeInItsOwnCell()
        {
            Start("--seed", "3").Run("play");
            // Pressed while input is blocked, the touch begins where the pointer is once the block
            // lifts, and lets go half a cell over: the bottom cube wraps to the top.
            TouchInput input = TouchInput.activeInstance;
            input.BlockInput();
            UnityEngine.Vector3 from = ScreenPoint(4, 2), to = ScreenPoint(4, 1);
            for (int i = 0; i <= 10; i++) {
                if (i == 5) input.UnblockInput();
                UnityEngine.EngineHost.SetMouse(UnityEngine.Vector3.Lerp(from, to, i / 10f), true);
                host.Step(1);
            }
            UnityEngine.EngineHost.SetMouse(to, false);
            host.Step(6);
            Assert.Equal(35, Board.table.Distinct().Count());
        }

        static UnityEngine.Vector3 ScreenPoint(int col, int row)
        {
            return UnityEngine.Camera.main.WorldToScreenPoint(Board.transform.TransformPoint(Board.FindLocalPositionOfCubesFromIndex(col, row)));
        }

        [Fact]
        public void DragThatStartsOffTheBoardMovesNothing()
        {
            Start("--seed", "3").Run("play");
            Colour[,] before = Colours();
            host.Run("drag 9 9 1 0");
            host.Run("drag -3 2 2 0");
            Assert.Equal(before, Colours());
            host.Run("drag 1 2 1 0");
            Assert.NotEqual(before, Colours());
        }

        [Fact]
        public void WithFlickMomentumARightClickOrAPressOffTheCubesLetsGoCleanly()
        {
            Start("--seed", "3").Run("play");
            List<string> exceptions = RecordExceptions();
            TouchInput.activeInstance.flickMomentumEnabled = true;
            TouchInput.activeInstance.momentumFalloff = UnityEngine.AnimationCurve.Linear(0, 0.5f, 1, 0.5f);
            // A right click before any press, then a press off the board that slides and lets go.
            UnityEngine.EngineHost.RightClick();
            host.Step(2);
            UnityEngine.EngineHost.SetMouse(ScreenPoint(7, 2), true);
            host.Step(1);
            UnityEngine.EngineHost.SetMouse(ScreenPoint(8, 2), true);
            host.Step(1);
            UnityEngine.EngineHost.SetMouse(ScreenPoint(8, 2), false);
            host.Step(10);
            Assert.Empty(exceptions);
            host.Run("drag 1 2 1 0");
            Assert.Empty(exceptions);
        }

        [Fact]
        public void SameColourNeighboursAreMarkedAfterAMove()
        {
            Start("--seed", "3").Run("play");
            Paint("bgopr",
                  "gopry",
                  "opryb",
                  "prybg",
                  "rybgo",
                  "ybgop",
                  "rgbpo");
            Assert.DoesNotContain("B", host.Run("show").Split(" 0 1 2 3 4")[0]);
            // Row 0 one column left: its blue and orange come under those of row 1.
            host.Run("drag 1 0 -1 0");
            string show = host.Run("show");
            Assert.Contains(" 1 | y B g O p", show);
            Assert.Contains(" 0 | g B p O r", show);
        }
    }
}
