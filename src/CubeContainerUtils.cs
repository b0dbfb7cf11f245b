/*
 * Extension methods over a CubeContainer's column-by-row table of cubes. They cover neighbour
 * lookups (clamped, wrapping and eight-way), colour counts, connected same-colour groups, and
 * in-place rotations of a row or column of colours. Groups are found in two ways. GetAllGroups and
 * GetWrappingGroupsInList scan cells and merge groups through a cube-to-group dictionary filled by
 * GetAddCubeGroup, while CalculateGroup flood-fills outward from seed cubes. The filtered and
 * whole-group queries sit on top of GetAllGroups, and the whole-colour checks sit on
 * CalculateGroup and the colour counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class CubeContainerUtils
{
  /// <summary>
  /// Membership here is tested with Cube equality through Except, unlike the overload below, which
  /// tests a bitmask built from row and column.
  /// </summary>
  public static System.Collections.Generic.IEnumerable<Cube> GetAdjacentCubesIgnoringCubes(this CubeContainer cc, Cube c, System.Collections.Generic.IEnumerable<Cube> ignore)
  {
    return cc.GetAdjacentCubes(c).Except(ignore);
  }

  public static System.Collections.Generic.IEnumerable<Cube> GetAdjacentCubesIgnoringCubes(this CubeContainer cc, Cube c, CubeHashSet ignore)
  {
    return cc.GetAdjacentCubes(c).Where(cube => !ignore.Contains(cube));
  }

  // Supports wrapping
  public static List<Cube> GetAdjacentCubesWrapping(this CubeContainer cc, Cube cu)
  {
    // Always returns four entries, for row - 1, row + 1, column - 1 and column + 1 in that order;
    // at an edge the out-of-range index is passed to GetWrapped instead of the entry being
    // skipped.
    return new List<Cube>(4) {
      cc.GetCubeWrapped(cu.column, cu.row - 1),
      cc.GetCubeWrapped(cu.column, cu.row + 1),
      cc.GetCubeWrapped(cu.column - 1, cu.row),
      cc.GetCubeWrapped(cu.column + 1, cu.row)
    };
  }

  public static void ExpandGroupToIncludeNeighbours(this CubeContainer cc, CubeGroup group)
  {
    // Neighbours are collected into a set before anything is recoloured, so adding cubes to the
    // group inside the loop does not change what is iterated.
    System.Collections.Generic.IEnumerable<Cube> cubes = cc.GetCubesAdjacentToGroup(group);
    // Called once for the whole batch and before any SetColour, so it runs while the cubes still
    // have their old colours.
    cc.NotifyCubesWillChangeColour(cubes, group.colour);

    foreach (Cube c in cubes)
    {
      c.SetColour(group.colour);
      group.AddCube(c);
    }
  }

  public static List<Cube> GetAdjacentCubes(this CubeContainer cc, Cube cu)
  {
    int row = cu.row;
    int col = cu.column;
    List<Cube> cubes = new List<Cube>(4);
    // Only in-bounds neighbours are added, in the order right, left, up, down; a corner cube such
    // as (0, 0) gets two, an edge cube three and an interior cube four.
    if (col + 1 < cc.numberOfColumns)
      cubes.Add(cc.table[col + 1, row]);
    if (col - 1 >= 0)
      cubes.Add(cc.table[col - 1, row]);
    if (row + 1 < cc.numberOfRows)
      cubes.Add(cc.table[col, row + 1]);
    if (row - 1 >= 0)
      cubes.Add(cc.table[col, row - 1]);
    return cubes;
  }

  public static List<Cube> GetCubesSurrounding(this CubeContainer cc, Cube cu)
  {
    int row = cu.row;
    int col = cu.column;
    // rightMost and topMost are the last valid indices, so each comparison keeps the offset index
    // in range; corners yield three cubes, edges five and interior cells eight.
    int rightMost = cc.numberOfColumns - 1;
    int topMost = cc.numberOfRows - 1;
    List<Cube> cubes = new List<Cube>(8);
    if (col < rightMost)
      cubes.Add(cc.table[col + 1, row]);
    if (col > 0)
      cubes.Add(cc.table[col - 1, row]);
    if (row < topMost)
    {
      cubes.Add(cc.table[col, row + 1]);
      if (col < rightMost)
        cubes.Add(cc.table[col + 1, row + 1]);
      if (col > 0)
        cubes.Add(cc.table[col - 1, row + 1]);
    }
    if (row > 0)
    {
      cubes.Add(cc.table[col, row - 1]);
      if (col < rightMost)
        cubes.Add(cc.table[col + 1, row - 1]);
      if (col > 0)
        cubes.Add(cc.table[col - 1, row - 1]);
    }
    return cubes;
  }

  public static Cube SafeGetCube(this CubeContainer cc, int col, int row)
  {
    // Returns null instead of throwing for any coordinate outside the table, which lets
    // GetAllGroups probe one step past the last column or row.
    if (row >= 0 && row < cc.numberOfRows && col >= 0 && col < cc.numberOfColumns)
    {
      return cc.table[col, row];
    }
    return null;
  }

  public static Cube GetCubeWrapped(this CubeContainer cc, int col, int row)
  {
    return cc.table.GetWrapped(col, row);
  }

  public static System.Collections.Generic.IEnumerable<Cube> GetCubesAdjacentToGroup(this CubeContainer cc, System.Collections.Generic.IEnumerable<Cube> group)
  {
    // Shared neighbours appear once because the result is a set. Example: for a pair at (1,1) and
    // (2,1) on a large grid the union holds the pair plus six outer cells, and ExceptWith leaves
    // those six.
    HashSet<Cube> adjacent = new HashSet<Cube>();
    foreach (Cube c in group)
    {
      adjacent.UnionWith(cc.GetAdjacentCubes(c));
    }
    adjacent.ExceptWith(group);
    return adjacent;
  }

  #region popularity

  /// <summary>
  /// Orders pairs by count ascending, so the popularity list starts with the least common colour.
  /// </summary>
  public static int CompareTheColourIntPair(Pair<int, Colour> a, Pair<int, Colour> b)
  {
    return a.First - b.First;
  }

  public static List<Pair<int, Colour>> GetColourPopularityAsSortedList(this CubeContainer cc, IEnumerable<Cube> ignoreList)
  {
    List<Pair<int, Colour>> colourLists = new List<Pair<int, Colour>>();
    foreach (Colour colour in ColourUtils.Colours)
    {
      // Invalid and grey are skipped, and every other colour still gets a pair, with a count of
      // zero when no cube has it.
      if (ColourUtils.IsInvalidOrGrey(colour))
        continue;

      colourLists.Add(new Pair<int, Colour>(cc.GetCubeCountForColour(colour, ignoreList), colour));
    }
    // List.Sort is not stable, so colours with equal counts may come out in either order.
    colourLists.Sort(CompareTheColourIntPair);
    return colourLists;
  }

  public static int GetCubeCountForColour(this CubeContainer cc, Colour colour, System.Collections.Generic.IEnumerable<Cube> ignoreList)
  {
    // Ignored cubes are removed before counting, so a colour whose cubes are all ignored counts
    // zero.
    var cubeList = cc.table.Except(ignoreList);
    return cubeList.Count(cube => cube.colour == colour);
  }

  public static int GetCubeCountForColour(this CubeContainer cc, Colour colour)
  {
    return cc.table.Count(cube => cube.colour == colour);
  }

  #endregion

  #region groups

  #region filtered

  public static System.Collections.Generic.IEnumerable<CubeGroup> GetGroupsOfOneColour(this CubeContainer cc, Colour colour, int minGroupSize, System.Collections.Generic.IEnumerable<Cube> ignoreList = null)
  {
    return cc.GetGroupsOfColours(minGroupSize, ignoreList).Where(g => g.colour == colour);
  }

  public static System.Collections.Generic.IEnumerable<CubeGroup> GetGroupsOfColours(this CubeContainer cc, int minGroupSize, System.Collections.Generic.IEnumerable<Cube> ignoreList = null)
  {
    // A null ignore list is passed through to GetAllGroups, which treats it as empty.
    return cc.GetAllGroups(ignoreList).Where(g => g.Size >= minGroupSize);
  }

  // This will get all groups where the group colour is not present elsewhere
  public static System.Collections.Generic.IEnumerable<CubeGroup> GetAllWholeGroups(this CubeContainer cc)
  {
    // The group sequence is lazy, so each Count below enumerates it again. Grey, invalid, disabled
    // and ignored cubes never form groups, so they do not count as another group of a colour.
    System.Collections.Generic.IEnumerable<CubeGroup> all = cc.GetAllGroups();
    List<CubeGroup> wholes = new List<CubeGroup>();
    foreach (CubeGroup group in all)
    {
      if (all.Count(g => g.colour == group.colour) == 1)
      {
        wholes.Add(group);
      }
    }
    return wholes;
  }

  public static System.Collections.Generic.IEnumerable<CubeGroup> GetAllWholeGroupsOfSize(this CubeContainer cc, int minGroupSize)
  {
    return cc.GetAllWholeGroups().Where(g => g.Size >= minGroupSize);
  }

  public static System.Collections.Generic.IEnumerable<CubeGroup> GetWrappingGroupsInList(this CubeContainer cc, System.Collections.Generic.IEnumerable<Cube> groupList)
  {
    // Maps each cube to its current group; after a merge, every cube of the absorbed group is
    // repointed so that later lookups return currentGroup.
    Dictionary<Cube, CubeGroup> groupNumberMap = new Dictionary<Cube, CubeGroup>();

    foreach (Cube c in groupList)
    {
      CubeGroup currentGroup = GetAddCubeGroup(groupNumberMap, c);
      Colour colour = c.colour;
      // Uses wrapping neighbours and keeps only those of the same colour that are themselves in
      // groupList, so cubes outside the list never join a group.
      var adjCubes = cc.GetAdjacentCubesWrapping(c).Where(cube => cube.colour == colour && ListUtils.Contains(groupList, cube));

      foreach (Cube adjCube in adjCubes)
      {
        if (adjCube.colour == colour)
        {
          CubeGroup otherGroup = GetAddCubeGroup(groupNumberMap, adjCube);

          if (otherGroup != currentGroup)
          {
            CubeGroup.Merge(currentGroup, otherGroup);
            foreach (Cube otherCube in otherGroup)
            {
              groupNumberMap[otherCube] = currentGroup;
            }
          }
        }
      }
    }
    // Many cubes share one group value, so Distinct reduces the values to one entry per group.
    return groupNumberMap.Values.Distinct();
  }

  #endregion

  #region solos

  public static System.Collections.Generic.IEnumerable<Cube> GetSolosOfColours(this CubeContainer cc)
  {
    // Keeps cubes whose GroupSize is 0 or 1.
    return cc.table.Where(c => c.GroupSize < 2);
  }

  public static System.Collections.Generic.IEnumerable<Cube> GetSolosOfColours(this CubeContainer cc, System.Collections.Generic.IEnumerable<Cube> ignoreList)
  {
    return cc.table.Where(c => c.GroupSize < 2).Except(ignoreList);
  }

  #endregion

  public static System.Collections.Generic.IEnumerable<CubeGroup> GetAllGroups(this CubeContainer cc, System.Collections.Generic.IEnumerable<Cube> _ignoreList = null)
  {
    // Converted once to a bitmask so the many membership tests in the scan are bit operations; a
    // null list gives an empty set.
    CubeHashSet ignoreList = new CubeHashSet(_ignoreList);

    Dictionary<Cube, CubeGroup> groupNumberMap = new Dictionary<Cube, CubeGroup>();

    // Scans from row 0 upward and each row left to right, looking only right and up, so each
    // adjacent pair is examined once, from its left or lower cube.
    for (int y = 0; y < cc.numberOfRows; y++)
    {
      for (int x = 0; x < cc.numberOfColumns; x++)
      {
        Cube c = cc.GetCube(x, y);

        // Skipped cubes get no dictionary entry, so they belong to no returned group.
        if (ignoreList.Contains(c) || ColourUtils.IsInvalidOrGrey(c.colour) || c.disabled)
          continue;

        CubeGroup currentGroup = GetAddCubeGroup(groupNumberMap, c);

        // SafeGetCube returns null past the last column or row, which stops the look-ahead at the
        // edges.
        Cube right = cc.SafeGetCube(x + 1, y);
        Cube above = cc.SafeGetCube(x, y + 1);

        if (right != null && right.colour == c.colour && !ignoreList.Contains(right))
        {
          CubeGroup otherGroup = GetAddCubeGroup(groupNumberMap, right);

          // Two cubes can already be in different groups when a higher row joins shapes that were
          // separate below it, for example an arch whose two legs meet only at the top; every cube
          // of otherGroup is then repointed to currentGroup.
          if (otherGroup != currentGroup)
          {
            CubeGroup.Merge(currentGroup, otherGroup);
            foreach (Cube otherCube in otherGroup)
            {
              groupNumberMap[otherCube] = currentGroup;
            }
          }
        }

        // Because rows are scanned upward, the scan has not reached the cube above yet, so it is
        // attached directly to the current group; when the scan gets there, GetAddCubeGroup
        // returns this entry.
        if (above != null && above.colour == c.colour && !ignoreList.Contains(above))
        {
          currentGroup.AddCube(above);
          groupNumberMap.Add(above, currentGroup);
        }
      }
    }
    return groupNumberMap.Values.Distinct();
  }

  #endregion

  #region all cubes of colour

  public static System.Collections.Generic.IEnumerable<Cube> GetAllCubesOfColour(this CubeContainer cc, Colour colour)
  {
    return cc.table.Where(cube => cube.colour == colour);
  }

  public static System.Collections.Generic.IEnumerable<Cube> GetAllCubesOfColour(this CubeContainer cc, Colour colour, System.Collections.Generic.IEnumerable<Cube> ignoreList)
  {
    return cc.GetAllCubesOfColour(colour).Except(ignoreList);
  }

  #endregion

  #region group ops

  /// <summary>
  /// Creates a one-cube group the first time a cube is seen and returns the stored group
  /// afterwards, so each visited cube has one entry.
  /// </summary>
  private static CubeGroup GetAddCubeGroup(Dictionary<Cube, CubeGroup> map, Cube c)
  {
    if (!map.ContainsKey(c))
    {
      CubeGroup cubeGroup = new CubeGroup(c);
      map.Add(c, cubeGroup);
      return cubeGroup;
    }
    return map[c];
  }

  // Breadth first search to get an entire group from one cube
  private static CubeGroup CalculateGroup(this CubeContainer cc, Queue<Cube> cubesToCheck, System.Collections.Generic.IEnumerable<Cube> _ignoreList = null)
  {
    // Only neighbours are tested against the ignore list; cubes already in the queue are accepted
    // as given.
    CubeHashSet ignoreList = new CubeHashSet(_ignoreList);

    // The group colour comes from the first queued cube; with several seeds, seeds of other
    // colours still join the group, but only neighbours of this colour are followed.
    Colour colour = cubesToCheck.Peek().colour;

    HashSet<Cube> cubes = new HashSet<Cube>();
    while (cubesToCheck.Count > 0)
    {
      Cube c = cubesToCheck.Dequeue();
      cubes.Add(c);

      List<Cube> adjacentCubes = cc.GetAdjacentCubes(c);
      foreach (Cube curCube in adjacentCubes)
      {
        // A cube can be queued more than once before it is dequeued, because the check is against
        // visited cubes and not the queue; the set absorbs the repeat.
        if (curCube.colour == colour && !ignoreList.Contains(curCube) && !cubes.Contains(curCube))
        {
          cubesToCheck.Enqueue(curCube);
        }
      }
    }

    return new CubeGroup(cubes);
  }

  public static CubeGroup CalculateGroup(this CubeContainer cc, System.Collections.Generic.IEnumerable<Cube> cubes, System.Collections.Generic.IEnumerable<Cube> _ignoreList = null)
  {
    // An empty seed list returns an empty group before reaching Peek, which throws on an empty
    // queue.
    if (!cubes.Any())
      return new CubeGroup(cubes);

    return cc.CalculateGroup(new Queue<Cube>(cubes), _ignoreList);
  }

  public static CubeGroup CalculateGroup(this CubeContainer cc, Cube c, System.Collections.Generic.IEnumerable<Cube> _ignoreList = null)
  {
    // A disabled seed is returned alone, and its neighbours are not explored.
    if (c.disabled)
      return new CubeGroup(c);

    Queue<Cube> cubes = new Queue<Cube>();
    cubes.Enqueue(c);
    return cc.CalculateGroup(cubes, _ignoreList);
  }
  #endregion

  #region whole colour

  // Check if there exists any group of colour which is smaller than the total count
  public static bool IsColourWhole(this CubeContainer cc, Colour colour, int minSize = 1)
  {
    // One cube is enough, because a connected colour is reached entirely by a flood fill from any
    // of its cubes. Example: five red cubes in regions of three and two give a fill of three or
    // two, neither equals five, so the result is false. A colour with no cubes returns false.
    Cube cToCheck = cc.table.FirstOrDefault(cube => cube.colour == colour);
    if (cToCheck != null)
    {
      CubeGroup group = cc.CalculateGroup(cToCheck);
      return group.Size >= minSize && group.Size == cc.table.Count(cube => cube.colour == colour);
    }
    return false;
  }

  public static bool IsGroupWhole(this CubeContainer cc, CubeGroup cubeGroup)
  {
    int totalColourCount = cc.GetCubeCountForColour(cubeGroup.colour);
    // Compared with >= against the count across the whole table, so a group holding every cube of
    // its colour reports true.
    return cubeGroup.Size >= totalColourCount;
  }

  #endregion

  #region Shifting

  // Shift the column up - this might seem backwards (i.e. to move up we decrement
  // the rows) so please keep in mind that index 0 is the bottom, and Unity
  // coordinates increase upwards! (so we're going from bottom->top not top->bottom)
  public static void ShiftCubeColumnUp(this CubeContainer cc, Cube cube)
  {
    List<Cube> cubesInColumn = cc.GetCubesInColumn(cube.column);
    // The colour at index 0 is saved because the loop overwrites it. Example: colours A, B, C at
    // rows 0, 1, 2 become B, C, A; only colours move and the cube objects stay in place.
    Colour topCubeColour = cubesInColumn[0].colour;
    for (int row = 0; row < cc.numberOfRows - 1; row++)
    {
      cubesInColumn[row].SilentSetColour(cubesInColumn[row + 1].colour);
    }
    cubesInColumn[cc.numberOfRows - 1].SilentSetColour(topCubeColour);
  }

  // So to move down we increment through the column, bottom->top
  public static void ShiftCubeColumnDown(this CubeContainer cc, Cube cube)
  {
    List<Cube> cubesInColumn = cc.GetCubesInColumn(cube.column);
    Colour bottomCubeColour = cubesInColumn[cc.numberOfRows - 1].colour;
    // Runs from the last index down, so each cube reads its lower neighbour before that neighbour
    // changes. Example: A, B, C at rows 0, 1, 2 become C, A, B.
    for (int row = cc.numberOfRows - 1; row > 0; row--)
    {
      cubesInColumn[row].SilentSetColour(cubesInColumn[row - 1].colour);
    }
    cubesInColumn[0].SilentSetColour(bottomCubeColour);
  }

  public static void ShiftCubeRowRight(this CubeContainer cc, Cube cube)
  {
    List<Cube> cubesInRow = cc.GetCubesInRow(cube.row);
    // The same rotation as ShiftCubeColumnUp along a row: the colour at column 0 is saved and
    // wraps to the last column, so A, B, C become B, C, A.
    Colour rightCubeColour = cubesInRow[0].colour;
    for (int col = 0; col < cc.numberOfColumns - 1; col++)
    {
      cubesInRow[col].SilentSetColour(cubesInRow[col + 1].colour);
    }
    cubesInRow[cc.numberOfColumns - 1].SilentSetColour(rightCubeColour);
  }

  public static void ShiftCubeRowLeft(this CubeContainer cc, Cube cube)
  {
    List<Cube> cubesInRow = cc.GetCubesInRow(cube.row);
    // Rotates the other way: the colour of the last column is saved and wraps to column 0, so A,
    // B, C become C, A, B.
    Colour leftMostCubeColour = cubesInRow[cc.numberOfColumns - 1].colour;
    for (int col = cc.numberOfColumns - 1; col > 0; col--)
    {
      cubesInRow[col].SilentSetColour(cubesInRow[col - 1].colour);
    }
    cubesInRow[0].SilentSetColour(leftMostCubeColour);
  }

  #endregion
}
