/*
 * Ands its child rules: only cubes accepted by every child remain.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Doodads {
	[System.Serializable]
	public class MultiRule : DoodadRule {
		
		[SerializeField]
		public List<DoodadRule> doodadRules = new List<DoodadRule>();
		
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			
			HashSet<Cube> cubes = new HashSet<Cube>(availableCubes);
			
			foreach (var d in doodadRules) {
				// Each child sees the full available set, not the narrowed one. With no children,
				// every available cube is returned, without duplicates.
				cubes.IntersectWith(d.ProcessRule(availableCubes));
			}
			
			return cubes;
		}
	}
}
