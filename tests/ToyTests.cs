using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Doodads;
using LORROTECUtil;
using UnityEngine;
using VoxelUtilities;
using Xunit;
using static Host.ToyScene;

namespace Game.Tests
{
    public class ToyTests : HostTest
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "toys-" + Guid.NewGuid() + ".prefs");

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(prefs);
        }

        void StartWith(params string[] rows)
        {
            Start("--seed", "1", "--prefs", prefs).Run("play");
            Paint(rows);
        }

        /// <summary>
        /// The board, top row first, with the letter at each (column, row) and elsewhere five
        /// colours laid so that no two cubes around each other match.
        /// </summary>
        static string[] Layout(char letter, params int[] cells)
        {
            char[][] rows = new char[7][];
            for (int row = 0; row < 7; row++) {
                rows[6 - row] = Enumerable.Range(0, 5).Select(col => "bgopy"[(col + 2 * row) % 5]).ToArray();
            }
            for (int i = 0; i < cells.Length; i += 2) {
                rows[6 - cells[i + 1]][cells[i]] = letter;
            }
            return rows.Select(r => new string(r)).ToArray();
        }


        [Fact]
        public void DoodadsSitWhereTheirRulesSayAndChangeWhenTheGroupHoldsTheColour()
        {
            StartWith(Layout('r', 0, 0, 0, 1, 0, 2, 1, 4));
            GameInteraction.blockAutoClear = true;
            host.Run("wait 0.5");
            string show = host.Run("show");
            Assert.Contains("doodads: (0,2) Head x0.6 HeadCalm", show);
            Assert.DoesNotContain("Knob", show);

            // The fourth red joins at the foot: the head stays on top, grows and smiles; a knob
            // ends the foot and a bow marks the whole colour.
            host.Run("drag 1 4 0 -4");
            host.Run("wait 0.5");
            show = host.Run("show");
            Assert.Contains("(0,2) Head x1 HeadSmile", show);
            Assert.Contains("(1,0) Knob x0.6", show);
            Assert.Matches(@"\(0,[01]\) Bow", show);

            // Let go, it clears as the whole colour: praise, and a toy with the three doodads.
            GameInteraction.blockAutoClear = false;
            Board.CubesDidChange();
            host.Run("wait 3");
            show = host.Run("show");
            Assert.Matches("label ToyFeedbackLabel: (太棒了！|好厉害！|完美！)", show);
            Assert.Contains("recent toys: RED 4", show);
            MadeToy toy = UnityEngine.Object.FindObjectOfType<RecentToysCollection>().madeToys[0];
            Assert.Equal(new[] { "Bow", "Head", "Knob" }, toy.GetComponentsInChildren<Doodad>().Select(d => d.name.Replace("(Clone)", "")).OrderBy(n => n));
        }

        [Fact]
        public void HeadPlacedOnAGroupMadeWholeInOneMoveSmiles()
        {
            // A red pair and a lone red: the drag brings the third to the pair's foot.
            StartWith(Layout('r', 0, 0, 0, 1, 1, 4));
            host.Run("drag 1 4 0 -4");
            host.Run("wait 0.1");
            Assert.Contains("Head x1 HeadSmile", host.Run("show"));
        }

        [Fact]
        public void ClearedGroupBecomesAToyKeptInItsBoxForTheNextRun()
        {
            StartWith(Layout('r', 0, 0, 0, 1, 0, 2, 4, 6));
            host.Run("tap 0 0");
            host.Run("wait 1");
            string show = host.Run("show");
            Assert.Contains("recent toys: RED 3", show);
            Assert.Contains("label ToyValue: 81", show);
            Assert.Contains("toy box RED: 3\n", show);
            MadeToy toy = UnityEngine.Object.FindObjectOfType<RecentToysCollection>().madeToys[0];
            Assert.Equal(24, toy.meshFilter.sharedMesh.vertexCount);
            Doodad head = toy.GetComponentsInChildren<Doodad>().Single();
            Assert.Equal(DoodadType.HEAD, head.type);
            Assert.Null(head.GetCube());

            host.Close();
            Start("--seed", "1", "--prefs", prefs);
            show = host.Run("show");
            Assert.Contains("toy box RED: 3\n", show);
            Assert.DoesNotContain("recent toys", show);
            Assert.Equal(24, UnityEngine.Object.FindObjectsOfType<ToyBox>().Single(b => b.toyColour == Colour.RED)
                .GetComponentInChildren<MadeToy>().meshFilter.sharedMesh.vertexCount);
        }

        [Fact]
        public void BoxWhoseSlotCounterWrappedStillLoadsEverySlot()
        {
            PlayerPrefs.filePath = prefs;
            for (int i = 0; i <= 40; i++) {
                PlayerPrefs.SetString("cubeGroup_BLUE" + i, "[0,0,BLUE];[1,0,BLUE];");
            }
            PlayerPrefs.SetInt("cubeGroupCount_BLUE", 0);
            Start("--seed", "1", "--prefs", prefs);
            string line = host.Run("show").Split('\n').Single(l => l.StartsWith("toy box BLUE"));
            Assert.Equal(41, line.Split(',').Length);
        }

        [Fact]
        public void LastMissionDoneLeavesTheRedBoxShowingAllDoneThenAndInLaterRuns()
        {
            PlayerPrefs.filePath = prefs;
            PlayerPrefs.SetInt("level_RED", 2);
            PlayerPrefs.SetInt("mission_2RED", 1);
            List<string> exceptions = RecordExceptions();
            Start("--seed", "1", "--prefs", prefs);
            host.Run("click MissionButton");
            host.Run("click BoostsPlayButton");
            UnityEngine.Object.FindObjectsOfType<ToyBox>().Single(b => b.toyColour == Colour.RED).missionColourToysCompleted = 5;
            host.Run("wait 70");
            string show = host.Run("show");
            Assert.Contains("label ToyBoxLevel: 4", show);
            Assert.Contains("label MissionLabel: 所有任务完成！", show);

            host.Close();
            Start("--seed", "1", "--prefs", prefs);
            Assert.Contains("label ToyBoxLevel: 4", host.Run("show"));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void SideKnobAndGroupageRulesReadHowEachCubeSits()
        {
            // A T of reds: three in row 1, one above the middle; a lone red apart.
            StartWith(Layout('r', 1, 1, 2, 1, 3, 1, 2, 2, 4, 6));
            Assert.Equal("1,1 3,1 2,2", Picked(Side(Direction.TOP)));
            Assert.Equal("1,1 2,2", Picked(Side(Direction.LEFT)));
            Assert.Equal("3,1", Picked(Knob(Direction.RIGHT)));
            Assert.Equal("2,2", Picked(Knob(Direction.TOP)));
            Assert.Equal("", Picked(Knob(Direction.BOTTOM)));
            Assert.Equal("2,1", Picked(Grouped(Groupage.Left | Groupage.Right | Groupage.Top)));
            // The default mask leaves the corners out; a full mask counts them.
            Assert.Equal("1,1", Picked(Grouped(Groupage.Right)));
            GroupageRule withCorners = Grouped(Groupage.Right);
            withCorners.mask = (Groupage)0xFF;
            Assert.Equal("", Picked(withCorners));
            withCorners.matchExactGroupage = Groupage.Right | Groupage.TopRight;
            Assert.Equal("1,1", Picked(withCorners));
        }

        [Fact]
        public void SizeRulesTakeAllOrNoneAndCombinedRulesComposeTheirChildren()
        {
            StartWith(Layout('r', 1, 1, 2, 1, 3, 1, 2, 2, 4, 6));
            const string all = "1,1 2,1 3,1 2,2";
            Assert.Equal(all, Picked(Size(4)));
            Assert.Equal("", Picked(Size(5)));
            Assert.Equal(all, Picked(MaxSize(4)));
            Assert.Equal("", Picked(MaxSize(3)));
            Assert.Equal("2,1", Picked(Not(Side(Direction.TOP))));
            // Or takes the second rule only when the first picks nothing.
            Assert.Equal("1,1 2,2", Picked(Or(Knob(Direction.BOTTOM), Side(Direction.LEFT))));
            Assert.Equal("3,1", Picked(Or(Knob(Direction.RIGHT), Side(Direction.LEFT))));
            Assert.Equal("1,1 2,2", Picked(Multi(Side(Direction.TOP), Side(Direction.LEFT))));
            Assert.Equal(all, Picked(Multi()));
            Assert.Equal("", Picked(ScriptableObject.CreateInstance<WholeGroupRule>()));
            Board.table[4, 6].SetColour(Colour.BLUE);
            Assert.Equal(all, Picked(ScriptableObject.CreateInstance<WholeGroupRule>()));
        }

        [Fact]
        public void GreyAndUnicornCubesLeaveTheDoodadsWorking()
        {
            // A grey in row 3, a pair and a lone unicorn (a colour with no doodad group) in row 6, and
            // three reds with a lone one.
            string[] rows = Layout('r', 0, 0, 0, 1, 0, 2, 4, 4);
            rows[6 - 3] = "." + rows[6 - 3].Substring(1);
            rows[6 - 6] = "uu" + rows[6 - 6].Substring(2, 2) + "u";
            StartWith(rows);
            List<string> exceptions = RecordExceptions();
            host.Run("drag 0 3 2 0");
            host.Run("tap 0 6");
            host.Run("wait 1");
            Assert.Empty(exceptions);
            string show = host.Run("show");
            Assert.Contains("recent toys: UNICORN 2", show);
            Assert.Contains("Head x", show);
        }

        [Fact]
        public void EndOfRoundClearsMakeNoToys()
        {
            StartWith(Layout('r', 0, 0, 0, 1, 0, 2, 4, 5, 4, 6));
            RecentToysCollection recent = UnityEngine.Object.FindObjectOfType<RecentToysCollection>();
            host.Run("tap 0 0");
            host.Run("wait 3");
            int toys = recent.madeToys.Count;
            host.Run("wait 65");
            Assert.Contains(Scoring.activeInstance.cubeClearedData.Values, d => d.clearCause == CubesCleared.ClearingCause.END_GAME);
            Assert.Equal(toys, recent.madeToys.Count);
        }

        static string Picked(DoodadRule rule)
        {
            return string.Join(" ", rule.ProcessRule(Board.table[2, 1].Group).OrderBy(c => c.row).ThenBy(c => c.column).Select(c => c.column + "," + c.row));
        }

        static MultiRule Multi(params DoodadRule[] rules)
        {
            MultiRule rule = ScriptableObject.CreateInstance<MultiRule>();
            rule.doodadRules.AddRange(rules);
            return rule;
        }
    }
}
