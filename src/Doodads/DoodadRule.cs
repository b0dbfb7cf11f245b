/*
 * Base class for the cube filters that decide which cubes a doodad may be placed on. Each rule
 * takes the available cubes and returns those it accepts. CreateRule builds the matching rule
 * asset from a Rules value, and composite rules hold other rules as children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Doodads {
	
	[System.Serializable]
	public abstract class DoodadRule : ScriptableObject {
		
		public abstract IEnumerable<Cube> ProcessRule(IEnumerable<Cube> availableCubes);
		
		/// <summary>
		/// A Rules value without a case returns null.
		/// </summary>
		public static DoodadRule CreateRule(Rules rule) {
			switch(rule) {
				case Rules.MultiRule:
				return ScriptableObject.CreateInstance<MultiRule>();
				case Rules.SizeRule:
				return ScriptableObject.CreateInstance<SizeRule>();
				case Rules.KnobRule:
				return ScriptableObject.CreateInstance<KnobRule>();
				case Rules.SideRule:
				return ScriptableObject.CreateInstance<SideRule>();
				case Rules.NotRule:
				return ScriptableObject.CreateInstance<NotRule>();
				case Rules.GroupageRule:
				return ScriptableObject.CreateInstance<GroupageRule>();
				case Rules.MaxSizeRule:
				return ScriptableObject.CreateInstance<MaxSizeRule>();
				case Rules.ORRule:
				return ScriptableObject.CreateInstance<OrRule>();
				case Rules.WholeGroupRule:
				return ScriptableObject.CreateInstance<WholeGroupRule>();
				
			}
			return null;
		}
		
		public void OnEnable() {
			//Dont want to show these guys in the hierarchy, used for system data
			hideFlags = HideFlags.HideInHierarchy;
		}
	}
}
