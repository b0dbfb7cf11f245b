using System.Collections.Generic;

/// <summary>
/// Spawns the opening board grouped by colour: every other cube, as on a chequerboard, gets a
/// random palette colour, and each cube in the gaps between them takes the colour of one of its
/// neighbours, so it joins that neighbour's group. Refills are random palette colours.
/// </summary>
public class SSGroupColoursInGaps : ISS
{
	public void Enable ()
	{
	}

	public void Disable ()
	{
	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		CubeContainer cc = CubeContainer.activeInstance;
		List<Cube> gaps = new List<Cube> ();
		foreach (Cube cube in table) {
			if ((cube.column + cube.row) % 2 == 0) {
				cube.SetColour (cc.palette.RandomColour);
			} else {
				gaps.Add (cube);
			}
		}
		// A gap's neighbours are all off the gaps, so they are coloured already.
		foreach (Cube cube in gaps) {
			cube.SetColour (cc.GetAdjacentCubes (cube).RandomItem ().colour);
		}
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		Palette palette = CubeContainer.activeInstance.palette;
		foreach (Cube cube in cubesToReplace) {
			cube.SetColour (palette.RandomColour);
		}
	}
}
