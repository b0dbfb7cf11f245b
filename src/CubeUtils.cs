using System.Linq;

public static class CubeUtils
{
    /// <summary>
    /// The cube the given columns and rows away, or null off the board (no wrapping).
    /// </summary>
    public static Cube GetCubeRelative(Cube cube, ColRow delta)
    {
        return cube.cubeContainer.GetCube(cube.column + delta.col, cube.row + delta.row);
    }

    /// <summary>
    /// How many of the surrounding cubes have another colour.
    /// </summary>
    public static int GetExposedSides(Cube cube)
    {
        return cube.cubeContainer.GetCubesSurrounding(cube).Count(c => c.colour != cube.colour);
    }

    /// <summary>
    /// True when none of the cube's four neighbours shares its colour.
    /// </summary>
    public static bool HasNoNeighbouringSameColour(Cube cube)
    {
        return cube.cubeContainer.GetAdjacentCubes(cube).All(c => c.colour != cube.colour);
    }

    /// <summary>
    /// The square of the number of steps along rows and columns between two cubes.
    /// </summary>
    public static int ManhattanDistSq(Cube a, Cube b)
    {
        int steps = System.Math.Abs(a.column - b.column) + System.Math.Abs(a.row - b.row);
        return steps * steps;
    }
}
