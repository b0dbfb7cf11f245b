using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings cubes dragged past an edge of the board back in on the other side, and gives each cube
/// the column and row it now stands in.
/// </summary>
public class CubeWrapper : MonoBehaviour
{
    public virtual void WrapCubes(CubeContainer cc, List<Cube> cubes)
    {
        // The board's cells, half a cell past the outer cube centres on every side.
        Bounds bounds = cc.GetBoundsOfBoard();
        bounds.Expand(cc.cellSpacing);

        foreach (Cube cube in cubes) {
            // The cell is found before the position wraps: in floats, a cube just under half a cell
            // past an edge can wrap to exactly half a cell past the other, which rounds into its
            // neighbour's cell.
            ColRow cell = cc.FindTableIndexOfCubePosWrapped(cube.transform.localPosition);
            cube.transform.localPosition = ConstrainPositionToBoard(cube.transform.localPosition, bounds);
            cube.column = cell.col;
            cube.row = cell.row;
        }
    }

    /// <summary>
    /// Wraps the position into the bounds on x and z, as a dragged cube wraps around the board.
    /// </summary>
    public static Vector3 ConstrainPositionToBoard(Vector3 pos, Bounds bounds)
    {
        pos.x = Wrap(pos.x, bounds.min.x, bounds.size.x);
        pos.z = Wrap(pos.z, bounds.min.z, bounds.size.z);
        return pos;
    }

    static float Wrap(float value, float min, float range)
    {
        if (range <= 0) {
            return value;
        }
        return min + Mathf.Repeat(value - min, range);
    }
}
