/*
 * Colours cubes by drawing from a shuffle bag filled with each weighted colour, so the table fill
 * and all replacements share one draw sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelCollections;

[Serializable]
public class SSRandomWeightedColouredCubes : ISS
{
	#region Fields

	public WeightedColour[] weightings;

	#endregion

	#region Weighted Colour Structure

	[Serializable]
	public class WeightedColour
	{
		public Colour col;
		public int weight;
		public int minAllowed;
	}

	#endregion
	
	#region ISS implementation

	ShuffleBagCollection<Colour> _colourBag;

	ShuffleBagCollection<Colour> colourBag {
		get {
			// The bag is built once, on first access, by adding each colour in weightings at its
			// weight, so edits made to weightings afterwards do not reach it.
			if (_colourBag == null){
				_colourBag = new ShuffleBagCollection<Colour>();
				foreach (var w in weightings)
					_colourBag.Add (w.col, w.weight);
			}

			return _colourBag;
		}
	}

	public void Enable ()
	{
	}

	public void Disable ()
	{
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		foreach (Cube c in cubesToReplace) {
			c.SetColour (colourBag.Next());
		}
	}
	
	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		foreach (Cube c in table) {
			c.SetColour (colourBag.Next());
		}
	}

	#endregion
}
