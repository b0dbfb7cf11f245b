using System.Collections.Generic;
using System.Linq;

namespace Doodads {
	
	[System.Serializable]
	public class SideRule : DoodadRule {
		
		public VoxelUtilities.Direction side;
		
		/// <summary>
		/// The cubes on that outer side of the group: those with no cube of their colour beside
		/// them that way.
		/// </summary>
		public override IEnumerable<Cube> ProcessRule (IEnumerable<Cube> availableCubes) {
			Groupage neighbour = SideGroupage(side);
			return availableCubes.Where(c => (c.Groupage & neighbour) == 0);
		}
		
		static Groupage SideGroupage(VoxelUtilities.Direction direction) {
			switch (direction) {
				case VoxelUtilities.Direction.TOP:
					return Groupage.Top;
				case VoxelUtilities.Direction.BOTTOM:
					return Groupage.Bottom;
				case VoxelUtilities.Direction.LEFT:
					return Groupage.Left;
				default:
					return Groupage.Right;
			}
		}
	}
}
