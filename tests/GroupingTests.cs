using System.Collections.Generic;
using System.Linq;
using LORROTECUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The board rules the drags rest on: groups, wrapping and the grid.
    /// </summary>
    public class GroupingTests : HostTest
    {
        const string Diagonal = "bgopr|gopry|opryb|prybg|rybgo|ybgop|rgbpo";

        List<Cube> Cells(params (int col, int row)[] cells)
        {
            return cells.Select(c => Board.table[c.col, c.row]).ToList();
        }

        [Fact]
        public void GroupsJoinAcrossRowsAndLeaveGreyAlone()
        {
            Start("--seed", "1").Run("play");
            Paint(Diagonal.Split('|'));
            // A ring round a blue cube: the two arms meet only in the upper row.
            Paint("uuu",
                  "ubu");
            Board.table[4, 0].SetColour(Colour.GREY);
            Board.table[4, 1].SetColour(Colour.GREY);
            host.Step(1);

            List<CubeGroup> groups = Board.GetAllGroups().ToList();
            CubeGroup ring = Assert.Single(groups, g => g.Size > 1);
            Assert.Equal(Colour.UNICORN, ring.colour);
            Assert.True(new CubeGroup(Cells((0, 0), (2, 0), (0, 1), (1, 1), (2, 1))).Equals(ring));
            Assert.DoesNotContain(groups, g => g.colour == Colour.GREY);
            Assert.Equal(groups.Count, groups.Distinct().Count());
            Assert.Equal(35 - 2, groups.Sum(g => g.Size));

            Assert.True(ring.Equals(Board.CalculateGroup(Board.table[2, 0])));
            Assert.Equal(5, Board.table[0, 0].GroupSize);
            Assert.Equal(1, Board.table[1, 0].GroupSize);
            Assert.Same(Board.table[1, 0], Board.table[1, 0].Group.cubes.Single());
            Assert.True(Board.IsGroupWhole(ring));
        }

        [Fact]
        public void WrappingGroupsCrossTheEdge()
        {
            Start("--seed", "1").Run("play");
            Paint(Diagonal.Split('|'));
            Paint("rgbpr");
            List<CubeGroup> plain = Board.GetAllGroups().Where(g => g.colour == Colour.RED && g.cubes[0].row == 0).ToList();
            Assert.Equal(2, plain.Count);
            CubeGroup wrapped = Board.GetWrappingGroupsInList(Board.GetCubesInRow(0)).Single(g => g.colour == Colour.RED);
            Assert.True(new CubeGroup(Cells((0, 0), (4, 0))).Equals(wrapped));
        }

        [Fact]
        public void GridRowsAndColumnsAreFreshListsInIndexOrder()
        {
            GridStorage<string> grid = new GridStorage<string>(3, 2);
            for (int c = 0; c < 3; c++) {
                for (int r = 0; r < 2; r++) {
                    grid[c, r] = c + "," + r;
                }
            }
            Assert.Equal(new[] { "0,1", "1,1", "2,1" }, grid.GetRow(1));
            Assert.Equal(new[] { "2,0", "2,1" }, grid.GetCol(2));
            List<string> row = grid.GetRow(0);
            row[0] = "changed";
            Assert.Equal("0,0", grid[0, 0]);
            Assert.Equal("2,1", grid.GetWrapped(-1, -1));
            Assert.Equal("0,0", grid.GetWrapped(3, 2));
            Assert.Equal(new[] { "0,0", "1,0", "2,0", "0,1", "1,1", "2,1" }, grid.ToArray());
        }

        [Fact]
        public void CellsWrapAndCompareByValue()
        {
            Assert.True(new ColRow(4, -1).Wrapped(5, 7) == new ColRow(4, 6));
            Assert.True(new ColRow(1, 2) != null);
            Assert.False(new ColRow(1, 2) != new ColRow(1, 2));
            // Half a cell past the right edge of a 5-wide board lands at the left edge.
            Bounds board = new Bounds(new Vector3(20, 0, 30), new Vector3(50, 0, 70));
            Vector3 wrapped = CubeWrapper.ConstrainPositionToBoard(new Vector3(46, 0, -7), board);
            Assert.Equal(-4f, wrapped.x, 3);
            Assert.Equal(63f, wrapped.z, 3);
        }
    }
}
