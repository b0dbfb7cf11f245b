using System.Collections.Generic;

namespace Doodads {
	
	[System.Serializable]
	public class WholeGroupRule : DoodadRule {
		
		/// <summary>
		/// All or nothing: the whole group if it holds every cube of its colour on the board,
		/// otherwise none.
		/// </summary>
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			CubeGroup group = new CubeGroup(availableCubes);
			if (group.Count > 0 && group.IsCompleteGroup()) {
				return group.cubes;
			}
			return new List<Cube>();
		}
	}
}
