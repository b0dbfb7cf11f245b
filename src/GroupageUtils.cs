using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Reads how a cube sits among the cubes of its colour around it.
/// </summary>
public static class GroupageUtils
{
    static readonly Groupage[] Sides = { Groupage.Top, Groupage.Right, Groupage.Bottom, Groupage.Left };

    /// <summary>
    /// The corner met, going clockwise, just before each side of Sides.
    /// </summary>
    static readonly Groupage[] CornersBefore = { Groupage.TopLeft, Groupage.TopRight, Groupage.BottomRight, Groupage.BottomLeft };

    /// <summary>
    /// Sets the bit of each given neighbour (of the eight cells around the cube).
    /// </summary>
    public static Groupage GetGroupage(Cube cube, IEnumerable<Cube> sameColourNeighbours)
    {
        Groupage groupage = Groupage.None;
        foreach (Cube n in sameColourNeighbours) {
            groupage |= Bit(n.column - cube.column, n.row - cube.row);
        }
        return groupage;
    }

    static Groupage Bit(int dc, int dr)
    {
        if (dr > 0) {
            return dc < 0 ? Groupage.TopLeft : dc > 0 ? Groupage.TopRight : Groupage.Top;
        }
        if (dr < 0) {
            return dc < 0 ? Groupage.BottomLeft : dc > 0 ? Groupage.BottomRight : Groupage.Bottom;
        }
        return dc < 0 ? Groupage.Left : dc > 0 ? Groupage.Right : Groupage.None;
    }

    /// <summary>
    /// A cube is critical when it holds its group together: its side neighbours fall apart into two
    /// or more runs without it (two sides are linked only through the corner between them).
    /// </summary>
    public static bool IsCriticalGroupage(Groupage groupage)
    {
        int runs = 0;
        for (int i = 0; i < Sides.Length; i++) {
            Groupage previousSide = Sides[(i + Sides.Length - 1) % Sides.Length];
            bool linkedToPrevious = Has(groupage, previousSide) && Has(groupage, CornersBefore[i]);
            if (Has(groupage, Sides[i]) && !linkedToPrevious) {
                runs++;
            }
        }
        return runs >= 2;
    }

    /// <summary>
    /// Sorts critical cubes first.
    /// </summary>
    public static int CompareCubesForCriticalGroupage(Cube a, Cube b)
    {
        return IsCritical(b).CompareTo(IsCritical(a));
    }

    static bool IsCritical(Cube cube)
    {
        return IsCriticalGroupage(GetGroupage(cube, cube.GetCubesSurrounding().Where(n => n.colour == cube.colour)));
    }

    static bool Has(Groupage groupage, Groupage bit)
    {
        return (groupage & bit) != 0;
    }
}
