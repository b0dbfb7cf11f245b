/*
 * Colours replaced cubes at random without giving any cube the colour it had before, while the
 * table fill draws plain random colours.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SSRandomColoursNotLastColour : ISS
{

	#region ISS implementation

	public void Enable ()
	{
	}

	public void Disable ()
	{
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, System.Collections.Generic.IEnumerable<Cube> cubesToReplace)
	{
		foreach (Cube c in cubesToReplace) {
			//fill each cube with a random colour, except the last colour
			Colour colour = c.colour;	

			Colour newColour = CubeContainer.activeInstance.palette.RandomColour;	
			// Keeps redrawing while the draw equals the cube's old colour; for example, a red cube
			// that draws red, red, then green becomes green.
			while (newColour == colour) {
                newColour = CubeContainer.activeInstance.palette.RandomColour;
			}

			c.SetColour (newColour);
		}
	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		foreach (Cube c in table)
			c.SetColour (CubeContainer.activeInstance.palette.RandomColour);
	}

	#endregion
}
