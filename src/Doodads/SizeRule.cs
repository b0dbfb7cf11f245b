using System.Collections.Generic;
using System.Linq;

namespace Doodads {
	
	[System.Serializable]
	public class SizeRule : DoodadRule {
		public int minimumSize = 3;
		
		/// <summary>
		/// All or nothing: the whole group if it has minimumSize cubes or more, otherwise none.
		/// </summary>
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			if (availableCubes.Count() >= minimumSize) {
				return availableCubes;
			}
			return new List<Cube>();
		}
	}
}
