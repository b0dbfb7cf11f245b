using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuipTests : HostTest
    {
        // No two neighbours alike; row 6 at the top.
        static readonly string[] Diagonal = { "bgopr", "gopry", "opryb", "prybg", "rybgo", "ybgop", "rgbpo" };

        Cube StartWithQuip(Quip.QuipType type, int col = 2, int row = 3)
        {
            Start("--seed", "3").Run("play");
            Paint(Diagonal);
            Cube cube = Board.table[col, row];
            cube.AttachQuip(type);
            host.Step(2);
            Assert.Contains("quips: (" + col + "," + row + ")" + type, host.Run("show"));
            return cube;
        }

        static List<ScoringUtils.ClearData> Clears { get { return Scoring.activeInstance.cubeClearedData.Values.ToList(); } }

        static void AssertQuipCleared(Quip.QuipType type, int cubes)
        {
            Assert.NotEmpty(Clears);
            Assert.All(Clears, c => Assert.Equal(type.ToString(), c.clearReason));
            Assert.Equal(cubes, Clears.Sum(c => c.size));
        }

        [Fact]
        public void TheSpawnSystemsQuipSpawnerPutsQuipsOnRefilledCubes()
        {
            Start("--seed", "1", "--spawn", "whole-colour", "--quips", "random").Run("play");
            Assert.DoesNotContain("quips:", host.Run("show"));
            host.Run("tap 1 6");
            Assert.Contains("quips:", host.Run("show"));
        }

        [Fact]
        public void TheSingleQuipSpawnerSkipsARefillWithNoSoloCube()
        {
            Start("--seed", "3", "--spawn", "whole-colour", "--quips", "single").Run("play");
            List<string> exceptions = RecordExceptions();
            SSBaseSpawnSystemWithQuips system = (SSBaseSpawnSystemWithQuips)GameManager.activeInstance.spawnSystemManager.current;
            ((QSSRandomSingleQuip)system.quipSpawner).onlySpawnOnSolos = true;
            // A whole pair of unicorns clears, and the curve regroups both refilled cubes.
            Paint(new[] { "uuopr" }.Concat(Diagonal.Skip(1)).ToArray());
            host.Run("wait 3");
            Assert.Empty(exceptions);
            Assert.DoesNotContain("quips:", host.Run("show"));
        }

        [Fact]
        public void BombLineClearsItsRowAndColumn()
        {
            StartWithQuip(Quip.QuipType.BOMBLINE);
            host.Run("tap 2 3");
            host.Run("wait 3");
            AssertQuipCleared(Quip.QuipType.BOMBLINE, 5 + 7 - 1);
            Assert.DoesNotContain("quips:", host.Run("show"));
        }

        [Fact]
        public void BombSquareClearsTheCubesAroundIt()
        {
            StartWithQuip(Quip.QuipType.BOMBSQUARE);
            host.Run("tap 2 3");
            host.Run("wait 3");
            AssertQuipCleared(Quip.QuipType.BOMBSQUARE, 8);
        }

        [Fact]
        public void BombSolosLeavesGreyNeighboursAlone()
        {
            StartWithQuip(Quip.QuipType.BOMBSOLOS);
            Board.table[1, 3].SetColour(Colour.GREY);
            host.Run("tap 2 3");
            host.Run("wait 3");
            AssertQuipCleared(Quip.QuipType.BOMBSOLOS, 7);
        }

        [Fact]
        public void CrystalBombTakesTheColoursAroundIt()
        {
            Start("--seed", "3").Run("play");
            Paint(Diagonal);
            // Alone in its colour, the crystal's cube stays whole.
            Board.table[2, 3].SetColour(Colour.UNICORN);
            Board.table[2, 3].AttachQuip(Quip.QuipType.CRYSTAL_BOMB);
            Board.CubesDidChange();
            host.Step(2);
            host.Run("tap 2 3");
            host.Run("wait 3");
            AssertQuipCleared(Quip.QuipType.CRYSTAL_BOMB, 5);
        }

        [Fact]
        public void CrystalBombLeavesACubeThatStopsBeingWhole()
        {
            StartWithQuip(Quip.QuipType.CRYSTAL_BOMB);
            Board.CubesDidChange();
            host.Step(2);
            Assert.DoesNotContain("quips:", host.Run("show"));
        }

        [Fact]
        public void InstantGroupGathersItsColourWhichThenClears()
        {
            Cube cube = StartWithQuip(Quip.QuipType.INSTANT_GROUP);
            Colour colour = cube.colour;
            host.Run("tap 2 3");
            host.Run("wait 4");
            ScoringUtils.ClearData clear = Assert.Single(Clears);
            Assert.True(clear.wholeColour);
            Assert.Equal(Diagonal.Sum(r => r.Count(ch => char.ToUpperInvariant(ch) == colour.ToString()[0])), clear.size);
        }

        [Fact]
        public void AWholeGroupMadeWhileTheInstantGroupJumpsClearsOnceTheCubesRest()
        {
            StartWithQuip(Quip.QuipType.INSTANT_GROUP);
            host.Run("tap 2 3");
            host.Step(14);
            // A refill makes a whole pair while the cubes are still in the air.
            Board.table[0, 6].SetColour(Colour.UNICORN);
            Board.table[1, 6].SetColour(Colour.UNICORN);
            Board.CubesDidChange();
            host.Run("wait 3");
            Assert.Equal(Board.table.Count, Board.table.Distinct().Count());
            Assert.Contains(Clears, c => c.wholeColour && c.size == 2);
        }

        [Fact]
        public void TheInstantGroupsJumpsHaveLandedWhenItSettlesTheBoard()
        {
            Start("--seed", "3").Run("play");
            Paint(Diagonal);
            // Every jump starts as late as the quip allows, on a slowed clock.
            Quip_InstantGroup prefab = (Quip_InstantGroup)Board.quipSettings.PrefabFor(Quip.QuipType.INSTANT_GROUP);
            prefab.minDelay = prefab.maxDelay;
            Time.timeScale = 0.7f;
            Cube cube = Board.table[2, 3];
            cube.AttachQuip(Quip.QuipType.INSTANT_GROUP);
            host.Run("tap 2 3");
            for (int frame = 0; frame < 60 && cube.HasQuips; frame++) {
                host.Step(1);
            }
            Assert.False(cube.HasQuips);
            Assert.Empty(Object.FindObjectsOfType(typeof(JumpTween)));
        }

        [Fact]
        public void AQuipGoingOffOnACubeThatClearsRunsToItsEnd()
        {
            Cube cube = StartWithQuip(Quip.QuipType.MAP_SORTER);
            host.Run("tap 2 3");
            // The sorter's cube clears while the board still rolls.
            GameInteraction clearer = Object.FindObjectOfType<GameInteraction>();
            clearer.StartCoroutine(clearer.ClearWholeGroupEnumerator(cube));
            host.Run("wait 4");
            Assert.All(Board.table, c => Assert.Equal(Board.FindLocalPositionOfCubesFromIndex(c.column, c.row), c.transform.localPosition));
        }

        [Fact]
        public void NoTouchBeginsWhileAQuipGoesOff()
        {
            StartWithQuip(Quip.QuipType.INSTANT_GROUP);
            host.Run("tap 2 3");
            // A drag across the jumping cubes' row would leave two cubes in one cell.
            host.Run("drag 0 3 2 0");
            host.Run("wait 3");
            Assert.Equal(Board.table.Count, Board.table.Distinct().Count());
            Assert.All(Board.table, c => Assert.Same(c, Board.table[c.column, c.row]));
        }

        [Fact]
        public void ATapOnAGroupFiresOneOfItsQuipsAtATime()
        {
            Start("--seed", "3").Run("play");
            Paint("bgopr", "gopry", "opryb", "prybg", "rrrgo", "ybgop", "rgbpo");
            Board.table[0, 2].AttachQuip(Quip.QuipType.INSTANT_GROUP);
            Board.table[1, 2].AttachQuip(Quip.QuipType.MAP_SORTER);
            host.Step(2);
            host.Run("tap 2 2");
            Assert.Single(Board.table, c => c.QuipsAreActive);
            Assert.Equal(2, Board.table.Count(c => c.HasQuips));
            host.Run("wait 4");
            Assert.Equal(Board.table.Count, Board.table.Distinct().Count());
        }

        [Fact]
        public void MapSorterRollsTheBoardAndLetsAutoClearBack()
        {
            StartWithQuip(Quip.QuipType.MAP_SORTER);
            Colour[,] before = Colours();
            host.Run("tap 2 3");
            Assert.True(GameInteraction.blockAutoClear);
            host.Run("wait 3");
            Assert.False(GameInteraction.blockAutoClear);
            Assert.NotEqual(before, Colours());
            for (int c = 0; c < 5; c++) {
                for (int r = 0; r < 7; r++) {
                    Assert.Equal((c, r), (Board.table[c, r].column, Board.table[c, r].row));
                }
            }
        }

        [Fact]
        public void MapSorterSetToOneDirectionRollsEveryRowTheSameWay()
        {
            Start("--seed", "3").Run("play");
            // Stripes: no cube trades places with the one above it, and no colour is whole.
            Paint("bgbgb", "bgbgb", "bgbgb", "bgbgb", "bgbgb", "bgbgb", "bgbgb");
            ((Quip_MapSorter)Board.quipSettings.PrefabFor(Quip.QuipType.MAP_SORTER)).sortType = Quip_MapSorter.SortType.RollRowsAndColsSameDir;
            Board.table[2, 3].AttachQuip(Quip.QuipType.MAP_SORTER);
            host.Step(2);
            host.Run("tap 2 3");
            // Mid-roll, each row of the middle column has moved as far and the same way.
            float[] moved = Enumerable.Range(0, 7).Select(r => Board.table[2, r].transform.localPosition.x - Board.FindLocalPositionOfCubesFromIndex(2, r).x).ToArray();
            Assert.True(Mathf.Abs(moved[0]) > 1);
            Assert.All(moved, m => Assert.Equal(moved[0], m, 3));
        }

        [Fact]
        public void MoreTimeAddsTwoSeconds()
        {
            StartWithQuip(Quip.QuipType.MORE_TIME);
            float before = TimeManager.instance.timeRemaining;
            host.Run("tap 2 3");
            Assert.InRange(TimeManager.instance.timeRemaining - before, 1.7f, 2f);
        }

        [Fact]
        public void PaintBallGunRepaintsWithoutClearing()
        {
            StartWithQuip(Quip.QuipType.PAINT_BALL_GUN);
            int[] before = Board.CalculateColourMap();
            host.Run("tap 2 3");
            host.Run("wait 4");
            Assert.NotEqual(before, Board.CalculateColourMap());
            Assert.DoesNotContain(Clears, c => c.clearCause != CubesCleared.ClearingCause.AUTO);
        }

        [Fact]
        public void PaintBucketPaintsTheLineItIsDraggedAlong()
        {
            Cube cube = StartWithQuip(Quip.QuipType.PAINTER_BUCKET, 2, 2);
            Colour colour = cube.colour;
            // A tap does not fire it; a drag up the board does, and paints upwards.
            host.Run("tap 2 2");
            Assert.Contains("quips: (2,2)PAINTER_BUCKET", host.Run("show"));
            host.Run("drag 2 2 0 1");
            host.Run("wait 4");
            Assert.All(Enumerable.Range(3, 4), r => Assert.Equal(colour, Board.table[2, r].colour));
        }

        [Fact]
        public void ADragThatFiresAPaintBucketLeavesNoCubeHeld()
        {
            StartWithQuip(Quip.QuipType.PAINTER_BUCKET, 2, 2);
            // The drag locks its direction, and fires the bucket, in its last frame.
            TouchInput.activeInstance.setMoveDirectionThreshold = 9f;
            var exceptions = new List<string>();
            Application.LogCallback log = (condition, trace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
            Application.logMessageReceived += log;
            try {
                host.Run("drag 2 2 0 1");
                host.Run("wait 4");
                Assert.Empty(Board.movingCubes);
                // A cube left held threw as the board went at the round's end.
                TimeManager.instance.ForceEndTime();
                host.Run("wait 5");
            } finally {
                Application.logMessageReceived -= log;
            }
            Assert.Empty(exceptions);
        }

        [Fact]
        public void PainterSquarePaintsItsNeighbours()
        {
            Cube cube = StartWithQuip(Quip.QuipType.PAINTER_SQUARE);
            Colour colour = cube.colour;
            host.Run("tap 2 3");
            host.Run("wait 3");
            Assert.All(Board.GetCubesSurrounding(cube), c => Assert.Equal(colour, c.colour));
        }

        [Fact]
        public void ARestartDropsAQuipGoingOff()
        {
            StartWithQuip(Quip.QuipType.PAINTER_SQUARE);
            List<string> exceptions = RecordExceptions();
            host.Run("tap 2 3");
            // Restarted once the square has left its cube to paint.
            host.Run("wait 0.4");
            host.Run("restart");
            Colour[,] board = Colours();
            host.Run("wait 3");
            Assert.Equal(board, Colours());
            Assert.Empty(exceptions);
        }

        [Fact]
        public void QuipGiverLeavesAnotherQuip()
        {
            Cube cube = StartWithQuip(Quip.QuipType.QUIP_GIVER);
            host.Run("tap 2 3");
            host.Run("wait 1");
            Assert.True(cube.HasQuips);
            Assert.Null(cube.GetQuipType(Quip.QuipType.QUIP_GIVER));
        }

        [Fact]
        public void TheBoardTakesNoMoreQuipsOfATypeThanItsMax()
        {
            StartWithQuip(Quip.QuipType.MORE_TIME);
            QuipController settings = Board.quipSettings;
            Assert.False(settings.IsAtMax(Quip.QuipType.MORE_TIME));
            Board.table[0, 0].AttachQuip(Quip.QuipType.MORE_TIME);
            Board.table[4, 6].AttachQuip(Quip.QuipType.MORE_TIME);
            Assert.True(settings.IsAtMax(Quip.QuipType.MORE_TIME));
            host.Run("tap 0 0");
            host.Run("wait 1");
            Assert.False(settings.IsAtMax(Quip.QuipType.MORE_TIME));
        }

        [Fact]
        public void AQuipDestroyedWhileFiringIsInterrupted()
        {
            StartWithQuip(Quip.QuipType.MAP_SORTER);
            host.Run("tap 2 3");
            Assert.True(GameInteraction.blockAutoClear);
            // The round ends and the board goes with the quip still rolling it.
            host.Run("leave");
            Assert.False(GameInteraction.blockAutoClear);
        }
    }
}
