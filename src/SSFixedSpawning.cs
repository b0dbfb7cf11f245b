using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns a fixed board: every cube gets the colour of its cell in the grid; refilled cubes get
/// random palette colours. With popAfterSingleUse it leaves the stack after the board is spawned.
/// </summary>
public class SSFixedSpawning : ISSScriptableSpawnSystem
{
    public GridStorage<Colour> coloursToForceSpawn;
    public bool popAfterSingleUse;

    public override void Enable()
    {
    }

    public override void Disable()
    {
    }

    public override void ChooseColoursForTable(GridStorage<Cube> table)
    {
        foreach (Cube cube in table) {
            if (cube.column < coloursToForceSpawn.Cols && cube.row < coloursToForceSpawn.Rows) {
                cube.SetColour(coloursToForceSpawn[cube.column, cube.row]);
            }
        }
        if (popAfterSingleUse) {
            CubeContainer.activeInstance.PopSpawnSystem();
        }
    }

    public override void ChooseColoursForCubes(GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
    {
        Palette palette = CubeContainer.activeInstance.palette;
        foreach (Cube cube in cubesToReplace) {
            cube.SetColour(palette.RandomColour);
        }
    }
}
