/*
 * Keeps cubes whose grouped sides leave exactly the side opposite the knob direction joined.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace Doodads {

[System.Serializable]
public class KnobRule : DoodadRule {
	
	const int SideBits = 0xAA;
	
	public VoxelUtilities.Direction knobDirection;
	
	/// <summary>
	/// A knob pointing one way needs its group on the opposite side; TOP maps to Bottom. Other
	/// directions give None.
	/// </summary>
	Groupage GroupedSideForKnob(VoxelUtilities.Direction knobDirection) {
		
		switch (knobDirection) {
			case VoxelUtilities.Direction.TOP:
					return Groupage.Bottom;
			case VoxelUtilities.Direction.BOTTOM:
					return Groupage.Top;
			case VoxelUtilities.Direction.LEFT:
					return Groupage.Right;
			case VoxelUtilities.Direction.RIGHT:
					return Groupage.Left;
		}
		return Groupage.None;
	}
	
	bool MatchGroupage(Groupage g) {
		
		// The comparison is exact equality, so a cube also grouped on another side bit does not
		// match.
		return (int)GroupedSideForKnob(knobDirection) == ((int)g & SideBits); //Only the side bits of the groupage are compared
	}
	
	public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
		
		return availableCubes.Where(c => MatchGroupage(c.Groupage));
	}
	
}
}
