/*
 * Gives each cube, in both the table fill and replacements, a colour picked by colours.RandomItem
 * from the colours array, as overrides of ISSScriptableSpawnSystem.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelCollections;

public class SSSimple : ISSScriptableSpawnSystem
{
	public Colour[] colours;

	#region ISS implementation

	public override void Enable ()
	{
	}

	public override void Disable ()
	{
	}

	public override void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		foreach (Cube c in cubesToReplace) {
			c.SetColour (colours.RandomItem ());
		}
	}
	
	public override void ChooseColoursForTable (GridStorage<Cube> table)
	{
		foreach (Cube c in table) {
			c.SetColour (colours.RandomItem ());
		}
	}

	#endregion
	
}
