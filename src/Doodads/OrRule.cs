/*
 * Falls back rather than forming a union: it uses ruleA's result unless that is empty, and only
 * then uses ruleB's.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace Doodads {
	
	[System.Serializable]
	public class OrRule : DoodadRule {
		
		public DoodadRule ruleA;		
		public DoodadRule ruleB;
		
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			
			var fromRuleA = ruleA.ProcessRule(availableCubes);
			// If ruleA matches 2 cubes and ruleB matches 5, only ruleA's 2 are returned.
			if (!fromRuleA.Any()) {
				return ruleB.ProcessRule(availableCubes);
			}
			return fromRuleA;
		}
		
	}
}
