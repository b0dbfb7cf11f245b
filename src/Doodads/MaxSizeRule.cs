/*
 * Accepts the whole set or nothing, depending on how many cubes are offered.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace Doodads {
	
	[System.Serializable]
	public class MaxSizeRule : DoodadRule {
		public int maximumSize = 6;
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			// With the default of 6, a group of six passes whole, while a group of seven yields an
			// empty list.
			if (availableCubes.Count() <= maximumSize) {
				return availableCubes;	
			}
			return new List<Cube>();
		}
	}
	
}
