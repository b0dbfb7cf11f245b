using System;
using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using VoxelCollections;
using VoxelUtilities;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The spawn systems a round can start with (`--spawn`), and the rules they rest on.
    /// </summary>
    public class SpawningTests : HostTest
    {
        // Three unicorns at the bottom left, and no other two neighbours alike but unicorns.
        static readonly string[] UnicornBoard = { "bgouu", "gopry", "uybgo", "urybg", "opryb", "ybgop", "uuupo" };

        // The same with one grey, above the three unicorns.
        static readonly string[] OneGreyBoard = { "bgouu", "gopry", "uybgo", "urybg", "opryb", ".bgop", "uuupo" };

        static readonly Colour[] PaletteColours = ColourUtils.Colours.ToArray();

        class Refill
        {
            public Colour cleared;
            public List<Cube> cubes;
            public Colour[] colours;
            public Colour[] board;
            public int grouped;

            public Colour At(Cube cube)
            {
                return board[cube.row * Board.table.Cols + cube.column];
            }
        }

        static ISS Current { get { return GameManager.activeInstance.spawnSystemManager.current; } }

        void Round(string spawn)
        {
            Start("--seed", "3", "--spawn", spawn).Run("play");
        }

        /// <summary>
        /// Starts a round and returns the board's colours as the spawn system first coloured it.
        /// </summary>
        List<Colour> Spawned(string spawn)
        {
            Start("--seed", "3", "--spawn", spawn);
            List<Colour> spawned = null;
            Action<GridStorage<Cube>> handler = table => spawned = spawned ?? table.Select(c => c.colour).ToList();
            SpawnSystemManager.DidSpawnNewTable += handler;
            try {
                host.Run("play");
            } finally {
                SpawnSystemManager.DidSpawnNewTable -= handler;
            }
            return spawned;
        }

        /// <summary>
        /// Taps the cube and returns the first refill that follows, with the board just after it
        /// (later whole-colour clears may follow).
        /// </summary>
        Refill Tap(int col, int row)
        {
            Refill refill = null;
            Colour cleared = Board.table[col, row].colour;
            Action<List<Cube>> handler = cubes => refill = refill ?? new Refill {
                cleared = cleared,
                cubes = cubes.ToList(),
                colours = cubes.Select(c => c.colour).ToArray(),
                board = Board.table.Select(c => c.colour).ToArray(),
                grouped = cubes.Count(c => Board.CalculateGroup(c).Size >= 2)
            };
            CubeContainer.OnCubesRespawned += handler;
            try {
                host.Run("tap " + col + " " + row);
                host.Run("wait 1");
                // Whole-colour clears may follow, each with its pause.
                for (int i = 0; i < 10 && GameInteraction.isProcessingCubesCleared; i++) {
                    host.Run("wait 1");
                }
            } finally {
                CubeContainer.OnCubesRespawned -= handler;
            }
            Assert.NotNull(refill);
            return refill;
        }

        Refill ClearAGroup()
        {
            Cube cube = Board.table.First(c => c.GroupSize >= 2 && c.colour != Colour.GREY);
            return Tap(cube.column, cube.row);
        }

        [Fact]
        public void RandomRefillsWithPaletteColours()
        {
            Round("random");
            Assert.All(ClearAGroup().colours, c => Assert.Contains(c, PaletteColours));
        }

        [Fact]
        public void NotLastColourNeverRefillsTheClearedColour()
        {
            Round("not-last");
            for (int i = 0; i < 3; i++) {
                Refill refill = ClearAGroup();
                Assert.DoesNotContain(refill.cleared, refill.colours);
            }
        }

        [Fact]
        public void WeightedBoardHoldsEachColourByItsWeight()
        {
            // Weights 2, 2, 1, 1, 1: the 35 cubes are five full bags.
            List<Colour> spawned = Spawned("weighted");
            int[] counts = PaletteColours.Select(c => spawned.Count(s => s == c)).ToArray();
            Assert.Equal(new[] { 10, 10, 5, 5, 5, 0 }, counts);
        }

        [Fact]
        public void ShuffleBagGivesThreeOfEachColourABag()
        {
            // One bag of 18 and 17 of the next.
            List<Colour> spawned = Spawned("shuffle-bag");
            Assert.All(PaletteColours, c => Assert.InRange(spawned.Count(s => s == c), 5, 6));
        }

        [Fact]
        public void SimpleSpawnsOnlyTheAssetsColours()
        {
            Round("simple");
            ClearAGroup();
            Assert.All(Board.table, c => Assert.Contains(c.colour, new[] { Colour.BLUE, Colour.GREEN, Colour.RED }));
        }

        [Fact]
        public void SolosRefillApartFromTheirNeighbours()
        {
            Round("solos");
            Refill refill = ClearAGroup();
            for (int i = 0; i < refill.cubes.Count; i++) {
                Assert.DoesNotContain(refill.colours[i], Board.GetAdjacentCubes(refill.cubes[i]).Select(refill.At));
            }
        }

        [Fact]
        public void DumbGiverGivesTheFirstCubesOneNewColour()
        {
            Round("dumb");
            Refill refill = ClearAGroup();
            // groupSizeGivesBack runs from 2 at 2 cubes to 6 at 10, rounded down.
            int main = (int)Math.Floor(2 + (refill.cubes.Count - 2) / 2f);
            Colour mainColour = refill.colours[0];
            Assert.NotEqual(refill.cleared, mainColour);
            Assert.All(refill.colours.Take(main), c => Assert.Equal(mainColour, c));
        }

        [Fact]
        public void DumbGiverInMostPopularModeGivesAPaletteColourWhenOnlyTheClearedOneIsLeft()
        {
            Round("dumb");
            ((SSSkillWeightedDumbColourGiver)Current).colourToGive = SSSkillWeightedDumbColourGiver.ColourToGive.MOST_POPULAR_COLOUR;
            // Greys, a pair of unicorns and a lone one.
            Paint("....u", ".....", ".....", ".....", ".....", ".....", "uu...");
            Assert.All(Tap(0, 0).colours, c => Assert.Contains(c, PaletteColours));
        }

        [Fact]
        public void SkillRandomJoinsAPlayerBehindToTheCommonestNeighbour()
        {
            Round("skill-random");
            // Half the round gone and nearly no score: the player is behind.
            host.Run("wait 30");
            // Beside the two unicorns: blue, common on the board, and yellow, rare.
            Paint("uugbp", "bpogr", "robpb", "pbrbo", "bgyog", "oyubp", "gbuyr");
            Refill refill = Tap(2, 0);
            Assert.Equal(new[] { Colour.BLUE, Colour.BLUE }, refill.colours);
        }

        [Fact]
        public void GroupColoursInGapsSpawnsTheGapsBesideTheirColour()
        {
            List<Colour> spawned = Spawned("group-gaps");
            Func<Cube, Colour> at = c => spawned[c.row * Board.table.Cols + c.column];
            foreach (Cube cube in Board.table.Where(c => (c.column + c.row) % 2 == 1)) {
                Assert.Contains(Board.GetAdjacentCubes(cube), n => at(n) == at(cube));
            }
        }

        [Fact]
        public void IntroColoursTheGreysBesideEachRefillUntilNoneIsLeft()
        {
            List<Colour> spawned = Spawned("intro");
            Assert.Equal(2, spawned.Where(c => c != Colour.GREY).Distinct().Count());
            Assert.Contains(Colour.GREY, spawned);

            List<Cube> greys = Board.table.Where(c => c.colour == Colour.GREY).ToList();
            Refill refill = ClearAGroup();
            List<Cube> beside = Board.GetCubesAdjacentToGroup(refill.cubes).ToList();
            Assert.Contains(greys, beside.Contains);
            Assert.All(greys, c => Assert.Equal(!beside.Contains(c), refill.At(c) == Colour.GREY));

            bool complete = false;
            ((SSIntroduceColoursWithGrey)Current).OnComplete += () => complete = true;
            Paint(OneGreyBoard);
            Tap(1, 0);
            Assert.True(complete);
            Assert.IsType<SSSkillWeightedPrototyping>(Current);
        }

        [Fact]
        public void IntrosSkillSystemColoursTheCubesItDoesNotRegroup()
        {
            Round("intro");
            Paint(OneGreyBoard);
            Tap(1, 0);
            // A whole pair of unicorns: the curve regroups one of the two, the other takes a new colour.
            Paint("bgouu", "gopry", "opryb", "prybg", "rybgo", "ybgop", "rgbpo");
            Tap(3, 6);
            Assert.DoesNotContain(Board.table, c => c.colour == Colour.UNICORN);
        }

        [Fact]
        public void IntrosSkillSystemGivesNoCrystalOnceAnotherSystemIsOnTop()
        {
            Round("intro");
            Paint(OneGreyBoard);
            Tap(1, 0);
            ((SSSkillWeightedPrototyping)Current).enableCrystalOnWholeColour = true;
            GameManager.activeInstance.spawnSystemManager.Push(new SSRandomColouredCubes());
            // A new pair of unicorns then holds the whole colour.
            Paint("bgopr", "gopry", "opryb", "prybg", "rybgo", "ybguu", "rgbpo");
            Assert.DoesNotContain("CRYSTAL_BOMB", host.Run("show"));
        }

        [Fact]
        public void WholeColourGroupsTheCurvesShareOfARefill()
        {
            Round("whole-colour");
            Paint(UnicornBoard);
            // numCubesToPutIntoGroups gives 1.5 at 3 cubes, rounded to 2; the third is left alone.
            Assert.Equal(2, Tap(1, 0).grouped);
        }

        [Fact]
        public void LuckGroupsTheRefillByTheRoundsLuck()
        {
            Round("luck");
            float luck = ((SSSkillWeightedBonusForWholeColourWithLuck)Current).groupingLuckAfterDistribution;
            Paint(UnicornBoard);
            // At 3 cubes the unlucky curve gives 0 and the lucky one 3.
            Assert.Equal(UnityEngine.Mathf.RoundToInt(3 * luck), Tap(1, 0).grouped);
        }

        [Fact]
        public void GreyStartRevealsColoursClearByClear()
        {
            // A seed whose first clear is not followed by a whole-colour clear.
            Start("--seed", "3", "--spawn", "grey").Run("play");
            var grey = (ISSStartWithGreyAndAddColours)Current;
            List<Colour> allowed = grey.allowedColours.ToList();
            Assert.Equal(2, allowed.Count);
            Assert.All(Board.table, c => Assert.True(c.colour == Colour.GREY || allowed.Contains(c.colour)));

            List<Cube> greys = Board.table.Where(c => c.colour == Colour.GREY).ToList();
            Refill refill = ClearAGroup();
            Assert.Equal(3, grey.allowedColours.Count);
            List<Cube> beside = Board.GetCubesAdjacentToGroup(refill.cubes).ToList();
            Assert.Contains(greys, beside.Contains);
            foreach (Cube cube in greys.Concat(refill.cubes)) {
                bool revealed = refill.cubes.Contains(cube) || beside.Contains(cube);
                Colour colour = refill.At(cube);
                Assert.Equal(revealed, colour != Colour.GREY);
                Assert.True(!revealed || (colour != refill.cleared && grey.allowedColours.Contains(colour)));
            }

            TimeManager.instance.ForceEndTime();
            host.Step(1);
            Assert.IsType<SSBlended>(Current);
        }

        [Fact]
        public void GreyStartEndsWhenNoGreyIsLeft()
        {
            Round("grey");
            Paint(OneGreyBoard);
            Tap(1, 0);
            Assert.DoesNotContain(Board.table, c => c.colour == Colour.GREY);
            Assert.IsType<SSBlended>(Current);
        }

        class Recorder : ISS
        {
            public int tables, refilled;
            public void Enable() { }
            public void Disable() { }
            public void ChooseColoursForTable(GridStorage<Cube> table) { tables++; }
            public void ChooseColoursForCubes(GridStorage<Cube> table, IEnumerable<Cube> cubes) { refilled += cubes.Count(); }
        }

        [Fact]
        public void BlendedRunsMandatorySystemsAlwaysAndWeightedOnesByTheirWeight()
        {
            Start("--seed", "3");
            SSBlended blended = (SSBlended)Current;
            Recorder mandatory = new Recorder(), weighted = new Recorder();
            blended.AddMandatorySubSystem(mandatory);
            blended.AddWeightedSubSystem(weighted, 1, 0);
            int respawned = 0;
            Action<List<Cube>> count = cubes => respawned += cubes.Count;
            CubeContainer.OnCubesRespawned += count;
            try {
                host.Run("play");
                ClearAGroup();
            } finally {
                CubeContainer.OnCubesRespawned -= count;
            }
            blended.RemoveMandatorySubSystem(mandatory);
            blended.RemoveWeightedSubSystem(weighted);
            ClearAGroup();
            Assert.Equal((1, respawned), (mandatory.tables, mandatory.refilled));
            Assert.Equal((1, 0), (weighted.tables, weighted.refilled));
        }

        [Fact]
        public void ShuffleBagDealsEachItemItsCopiesEveryRound()
        {
            UnityEngine.Random.InitState(1);
            ShuffleBagCollection<char> bag = new ShuffleBagCollection<char>();
            bag.Add('a', 3);
            bag.Add('b');
            for (int round = 0; round < 3; round++) {
                Assert.Equal("aaab", new string(Enumerable.Range(0, 4).Select(i => bag.Next()).OrderBy(c => c).ToArray()));
            }
            // Added in the middle of a round, the new copies join what is left of it.
            string firstTwo = new string(new[] { bag.Next(), bag.Next() });
            bag.Add('c', 2);
            string rest = new string(Enumerable.Range(0, 4).Select(i => bag.Next()).ToArray());
            Assert.Equal("aaabcc", new string((firstTwo + rest).OrderBy(c => c).ToArray()));
            Assert.Equal(0, new ShuffleBagCollection<int>().Next());
        }

        [Fact]
        public void WeightedSelectorPicksByWeightAndNeverTheWeightless()
        {
            UnityEngine.Random.InitState(1);
            WeightedSelector<string> selector = new WeightedSelector<string>();
            selector.Add("a", 2);
            selector.Add("a", 1);
            selector.Add("b", 1);
            selector.Add("none", 0);
            selector.Add("negative", -1);
            List<string> picks = Enumerable.Range(0, 4000).Select(i => selector.Select()).ToList();
            Assert.InRange(picks.Count(p => p == "a"), 2800, 3200);
            Assert.Equal(4000, picks.Count(p => p == "a" || p == "b"));

            WeightedSelector<string> withoutA = new WeightedSelector<string>(selector, new HashSet<string> { "a" });
            Assert.Equal("b", withoutA.Select());
            withoutA.Remove("b");
            Assert.False(withoutA.Any());
            Assert.Null(withoutA.Select());
            Assert.True(selector.Any());
        }

        [Fact]
        public void GroupageMarksTheCubesThatHoldAGroupTogether()
        {
            Start("--seed", "3").Run("play");
            Cube centre = Board.table[1, 1];
            Assert.Equal(Groupage.TopLeft | Groupage.Right | Groupage.Bottom,
                GroupageUtils.GetGroupage(centre, new[] { Board.table[0, 2], Board.table[2, 1], Board.table[1, 0] }));

            Assert.True(GroupageUtils.IsCriticalGroupage(Groupage.Left | Groupage.Right));
            Assert.True(GroupageUtils.IsCriticalGroupage(Groupage.Top | Groupage.Right));
            Assert.False(GroupageUtils.IsCriticalGroupage(Groupage.Top | Groupage.TopRight | Groupage.Right));
            Assert.False(GroupageUtils.IsCriticalGroupage(Groupage.Left | Groupage.TopLeft | Groupage.BottomRight));
            Assert.False(GroupageUtils.IsCriticalGroupage((Groupage)0xFF));
        }
    }
}
