using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BoostTests : HostTest
    {
        static readonly string[] Diagonal = { "bgopr", "gopry", "opryb", "prybg", "rybgo", "ybgop", "rgbpo" };

        static ISS TopSpawnSystem { get { return GameManager.activeInstance.spawnSystemManager.current; } }

        [Fact]
        public void GambleOnRedPaysForEachRedCubeCleared()
        {
            Start("--seed", "3").Run("click PlayButton");
            host.Run("click BoostGambleRed");
            host.Run("play");
            Paint(Diagonal);
            Board.table[1, 0].SetColour(Colour.RED);
            Board.table[2, 0].SetColour(Colour.RED);
            Board.CubesDidChange();
            host.Step(2);
            host.Run("tap 0 0");
            Assert.Equal(81 + 3, Scoring.activeInstance.score);
        }

        [Fact]
        public void HeadstartSpawnsGroupedColoursThenGivesTheDefaultBack()
        {
            Start("--seed", "3").Run("click PlayButton");
            host.Run("click BoostHeadstart");
            host.Run("play");
            Assert.True(Board.GetAllGroups().Count(g => g.Size > 1) >= 5);
            Assert.IsType<SSBlended>(TopSpawnSystem);
        }

        [Fact]
        public void LessColoursPlaysTheRoundWithFewerColours()
        {
            Start("--seed", "3").Run("click PlayButton");
            host.Run("click BoostLessColours");
            ISS before = TopSpawnSystem;
            host.Run("play");
            Assert.Equal(4, Board.CalculateColourMap().Count(n => n > 0));
            Assert.IsType<SSShuffleBagGiver>(TopSpawnSystem);

            TimeManager.instance.ForceEndTime();
            host.Run("wait 8");
            Assert.Same(before, TopSpawnSystem);
            Assert.Equal(6, Board.palette.activeColours.Count);
            host.Run("click PlayButton");
            Assert.False(Object.FindObjectOfType<UIToggleButton>().isOn);
        }

        [Fact]
        public void BombsBoostPutsLineBombsOnTheBoard()
        {
            Start("--seed", "3").Run("click PlayButton");
            host.Run("click BoostBombs");
            host.Run("play");
            Cube bombed = Board.table.First(c => c.GetQuipType(Quip.QuipType.BOMBLINE) != null);
            host.Run("tap " + bombed.column + " " + bombed.row);
            host.Run("wait 3");
            Assert.Contains(Scoring.activeInstance.cubeClearedData.Values, d => d.clearReason == "BOMBLINE");
        }

        [Fact]
        public void BombsTurnedOnAfterLessColoursAreGoneTheNextRound()
        {
            Start("--seed", "3").Run("click PlayButton");
            host.Run("click BoostLessColours");
            host.Run("click BoostBombs");
            host.Run("play");
            TimeManager.instance.ForceEndTime();
            host.Run("wait 8");
            host.Run("play");
            Assert.DoesNotContain("quips:", host.Run("show"));
        }

        [Fact]
        public void AtMostTwoBoostsAndNoConflictingPair()
        {
            Start("--seed", "3").Run("click PlayButton");
            host.Run("click BoostHeadstart");
            host.Run("click BoostLessColours");
            host.Run("click BoostGambleRed");
            host.Run("click BoostBombs");
            Assert.Equal(new[] { true, false, true, false },
                new[] { "BoostHeadstart", "BoostLessColours", "BoostGambleRed", "BoostBombs" }
                    .Select(n => GameObject.Find(n).GetComponent<UIToggleButton>().isOn));
            // Taking one off makes room for another.
            host.Run("click BoostGambleRed");
            host.Run("click BoostBombs");
            Assert.True(GameObject.Find("BoostBombs").GetComponent<UIToggleButton>().isOn);
        }

        [Fact]
        public void CatLadyTurnsAColourRedAndClearsItAfterTheRound()
        {
            Start("--seed", "3", "--rare-boosts").Run("play");
            TimeManager.instance.ForceEndTime();
            host.Run("wait 10");
            Assert.Contains(Scoring.activeInstance.cubeClearedData.Values,
                d => d.clearCause == CubesCleared.ClearingCause.AUTO);
        }

        [Fact]
        public void ColourFireAddsCubesToAClearOfTheBurningColour()
        {
            Start("--seed", "3", "--rare-boosts").Run("play");
            Paint(Diagonal);
            host.Run("wait 2.5");
            Cube burning = Board.table.First(c => c.GetComponentInChildren<ParticleSystem>() != null);
            Cube neighbour = Board.GetAdjacentCubes(burning).First();
            neighbour.SetColour(burning.colour);
            Board.CubesDidChange();
            host.Step(2);
            host.Run("tap " + burning.column + " " + burning.row);
            host.Run("wait 1");
            Assert.True(Scoring.activeInstance.cubeClearedData.Values.Single().size > 2);
        }
    }
}
