/*
 * Inverts a child rule within the offered cubes. The child must be assigned.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace Doodads {
	
	[System.Serializable]
	public class NotRule : DoodadRule {
		
		public DoodadRule childRule;		
		
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			
			//Availables - Child
			return availableCubes.Except(childRule.ProcessRule(availableCubes));
		}
		
	}
}
