/*
 * Colours cubes from a shuffle bag that Enable fills with every active palette colour, adding each
 * one _sets times.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelCollections;

public class SSShuffleBagGiver : ISS
{	
	public ShuffleBagCollection<Colour> shuffleBag;
	
	#region fields

	protected int _sets = 3;
	
	#endregion

	#region ISS implementation

	public void Enable ()
	{
		Debug.Log ("Shuffle Bag ENABLED!");
		Palette palette = CubeContainer.activeInstance.palette;

		// Each Enable replaces the bag with a fresh one, and shuffleBag stays null until Enable
		// runs, so both choose methods depend on Enable having been called first.
		shuffleBag = new ShuffleBagCollection<Colour> ();
		foreach (Colour c in palette.ActiveColours()) {
			shuffleBag.Add (c, _sets);
		}		
	}
	
	public void Disable ()
	{
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{		
		foreach (Cube c in cubesToReplace) {
			c.SetColour (shuffleBag.Next ());
			Debug.Log ("shuffle bag giver - giving a colour! colour=" + c.colour);
		}
	}
	
	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		foreach (Cube c in table) {
			c.SetColour (shuffleBag.Next ());
		}
	}

	#endregion
}
