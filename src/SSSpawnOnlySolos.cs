/*
 * Gives each replacement cube a random colour that none of its neighbours has, so new cubes never
 * match on arrival; whole tables get plain random palette colours.
 */
using System.Linq;
using System.Collections.Generic;

public class SSSpawnOnlySolos : ISS
{
	public void Enable (){}
	public void Disable (){}
	
	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		SpawnOnlySolos (cubesToReplace);
	}

	public void SpawnOnlySolos (IEnumerable<Cube> cubesToReplace)
	{
		foreach (var cube in cubesToReplace)
		{
			// Cubes coloured earlier in this loop already count as neighbours.
			var adjacentColours = cube.GetAdjacentCubes ().Select (cube1 => cube1.colour);
			var solo = ListUtils.RandomItem (ColourUtils.Colours.Except (adjacentColours).ToList ());
			cube.SetColour (solo);
		}
	}
	
	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		var palette = CubeContainer.activeInstance.palette;
		foreach (var cube in table)
		{
			cube.SetColour (palette.RandomColour);
		}
	}
}
