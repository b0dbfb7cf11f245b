/*
 * Remembers the colours of cubes that a paint action changed and restores those colours when the
 * cubes respawn. The constructor and AddCubesToFix record each qualifying cube with its colour at
 * that moment. ChooseColoursForCubes restores the recorded cubes that are being replaced and
 * passes every other cube to the spawn system that is current after cc.PopSpawnSystem.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class SSPainterRememberPaintedCubes : ISS
{
	CubeContainer cc;
	readonly List<CubeFix> cubeFixList = new List<CubeFix> ();

	#region public

	public SSPainterRememberPaintedCubes (CubeContainer cc, IEnumerable<Cube> cubesRepainted, Colour newColour)
	{
		this.cc = cc;
		IEnumerable<Cube> cubesFixed = cubesRepainted.Where (cube => CubeMatchesRule (cube, newColour));

		foreach (Cube c in cubesFixed) {
			cubeFixList.Add (new CubeFix (c, c.colour));
		}
	}

	/// <summary>
	/// Example with newColour blue: a red cube in a group of 3 is recorded as red, but a blue cube,
	/// or a red cube with GroupSize 1, is not recorded.
	/// </summary>
	bool CubeMatchesRule (Cube cube, Colour newColour)
	{
		return (cube.colour != newColour && cube.GroupSize > 1);
	}
	
	public void AddCubesToFix (IEnumerable<Cube> cubesRepainted, Colour newColour)
	{
		IEnumerable<Cube> cubesToFix = cubesRepainted.Where (cube => CubeMatchesRule (cube, newColour));

		foreach (Cube c in cubesToFix) {
			// Cubes already in the list are skipped, so the first colour recorded for a cube is
			// the one kept.
			if (!ListUtils.Contains (
				cubeFixList.Select (cf => cf.cube), c)) {
				cubeFixList.Add (new CubeFix (c, c.colour));
			}
		}
	}

	#endregion

	#region ISS implemenation

	public void Enable ()
	{
	}
	
	public void Disable ()
	{
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		foreach (CubeFix cf in cubeFixList) {
			if (ListUtils.Contains (cubesToReplace, cf.cube))
				cf.cube.SetColour (cf.colour);
		}

		// The pop happens before spawnManager.current is read, so the leftover cubes go to
		// whichever system is current after it.
		cc.PopSpawnSystem ();
		IEnumerable<Cube> remainingCubes = cubesToReplace.Except (cubeFixList.Select (c => c.cube));
		if (remainingCubes.Any ())
			cc.spawnManager.current.ChooseColoursForCubes (table, remainingCubes);

	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		//fill the whole table with blue cubes
		foreach (Cube c in table)
			c.SetColour (Colour.BLUE);
	}

	#endregion

	#region private helpers
	
	class CubeFix
	{
		public CubeFix (Cube c, Colour col)
		{
			cube = c;
			colour = col;
		}

		public Cube cube {
			get;
			private set;
		}

		public Colour colour {
			get;
			private set;
		}
	}

	#endregion
}
