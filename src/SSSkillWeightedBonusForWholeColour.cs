/*
 * Chooses colours for respawned cubes by putting some into groups and colouring the rest
 * separately. SpawnCubes reads the last clear event, then either lets chainSettings spawn a
 * chainable group when WillChain agrees, or has the spawning tool set a curve-given number of
 * cubes to their biggest neighbours' colours. Any cubes left outside the groups go to
 * AssignNonGroupingColoursForCubes.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SSSkillWeightedBonusForWholeColour : SSBaseSpawnSystemWithQuips
{
	[SerializeField]
	private AnimationCurve numCubesToPutIntoGroups;

	[SerializeField]
	private AnimationCurve numCubesToPutIntoGroupsWholeColour;

	public bool dontRespawnClearedColour;
	public bool dontRespawnClearedWholeColour;

	public ChainingController chainSettings;

	#region Spawning Logic

	protected override void SpawnCubes(IEnumerable<Cube> cubesToReplace, SpawningTools spawningTool, CubesCleared lastCubesClearedEvent)
	{
		Colour colourCleared = lastCubesClearedEvent.colour;
		bool wasWholeColour = lastCubesClearedEvent.colourIsWhole;
		int numCubesToReplace = cubesToReplace.Count();
		int numCubesToLump = GetNumberOfCubesToGroup(numCubesToReplace, wasWholeColour);

		List<Cube> groupedCubes;
		
		if (chainSettings != null && chainSettings.WillChain(numCubesToReplace, wasWholeColour)){
			groupedCubes = chainSettings.SpawnChainableGroup(cubesToReplace, spawningTool);
		}else{
			groupedCubes = spawningTool.SetSomeCubesToColoursOfBiggestNeighbours(cubesToReplace, numCubesToLump);
		}
		
		int numGrouped = groupedCubes.Count;
		
		if (numGrouped < cubesToReplace.Count())
		{
			Colour colour = Colour.INVALID;
			// The cleared colour is passed in three cases: dontRespawnClearedColour is set,
			// dontRespawnClearedWholeColour is set and the clear took a whole colour, or the event
			// disallows respawning that colour. In every other case Colour.INVALID is passed.
			if (dontRespawnClearedColour || (dontRespawnClearedWholeColour && wasWholeColour)
			 || !lastCubesClearedEvent.allowThisColourToRespawn)
			{
				colour = colourCleared;
			}
			
			List<Cube> unassignedCubes = cubesToReplace.Except(groupedCubes).ToList();
			spawningTool.AssignNonGroupingColoursForCubes(unassignedCubes, colour);
		}
	}

	/// <summary>
	/// Uses the whole-colour curve when the clear took a whole colour. Example: with 5 cleared, a
	/// curve value of 3.6 rounds to 4; a curve value of 7.2 rounds to 7, which exceeds 5, so an
	/// error is logged and 5 is returned.
	/// </summary>
	public int GetNumberOfCubesToGroup(int numCubesToReplace, bool isWholeColour)
	{
		int num;
		
		if (isWholeColour)
		{
			num = Mathf.RoundToInt(numCubesToPutIntoGroupsWholeColour.Evaluate(numCubesToReplace));
		}
		else
		{
			num = Mathf.RoundToInt(numCubesToPutIntoGroups.Evaluate(numCubesToReplace));
		}
		
		if (num > numCubesToReplace)
		{
			Debug.LogError("numCubesToPutIntoGroups graph: values in Y axis must be less than X axis. \nX = num cubes cleared, \nY = num cubes to put back into new groups");
			num = numCubesToReplace;
		}
		
		return num;
	}

	#endregion
}
