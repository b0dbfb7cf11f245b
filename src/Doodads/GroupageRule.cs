/*
 * Keeps cubes whose Groupage, after masking, equals matchExactGroupage exactly. Bits outside the
 * mask are ignored.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Doodads {
[System.Serializable]
public class GroupageRule : DoodadRule {
	
	public Groupage matchExactGroupage;
	public Groupage mask = Groupage.Top | Groupage.Left | Groupage.Right | Groupage.Bottom;
		
	public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
		
		return availableCubes.Where(cube => {
			// With matchExactGroupage set to Top, a cube grouped only on top passes, but one
			// grouped on top and left fails.
			return (cube.Groupage & mask) == matchExactGroupage;
		});
	}
	
}
}
