/// <summary>
/// Gives every cube, whether filling the table or being replaced, its own palette.RandomColour
/// draw, reading the palette from CubeContainer.activeInstance on each call.
/// </summary>
public class SSRandomColouredCubes : ISS
{
	#region ISS Implemenation

	public void Enable ()
	{
	}
	
	public void Disable ()
	{
	}


	public void ChooseColoursForCubes (GridStorage<Cube> table, System.Collections.Generic.IEnumerable<Cube> cubesToReplace)
	{
		foreach (Cube c in cubesToReplace) {
			//fill each cube with a random colour
			c.SetColour (CubeContainer.activeInstance.palette.RandomColour);
        }
	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		Palette palette = CubeContainer.activeInstance.palette;

		foreach (Cube c in table)
			c.SetColour (palette.RandomColour);
	}

	#endregion
}
