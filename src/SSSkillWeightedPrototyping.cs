/*
 * Spawns replacement cubes by grouping a curve-given number of them with neighbour colours,
 * colouring the rest separately, and then passing every replaced cube to quipSpawner. While
 * enabled, it also listens to CubeContainer.GroupSizeIncreased. When a grown group's colour is
 * whole and enableCrystalOnWholeColour is set, one cube of that colour gets a crystal bomb quip.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SSSkillWeightedPrototyping : SSBaseSpawnSystemWithQuips
{
	[SerializeField]
	private AnimationCurve numCubesToPutIntoGroups;

	public bool shuffleSpawnOrder = false;

	public bool enableCrystalOnWholeColour = false;
	public bool dontRespawnClearedColour;
	public bool dontRespawnClearedWholeColour;

	#region Bonus Crystal Quips

	public override void Enable ()
	{
		// This subscribes to a static event, so Disable must remove the handler, or the instance
		// keeps receiving growth events.
		CubeContainer.GroupSizeIncreased +=  HandleCubeContainerGroupSizeIncreased;
		base.Enable ();	
	}

	public override void Disable ()
	{
		CubeContainer.GroupSizeIncreased -=  HandleCubeContainerGroupSizeIncreased;
		base.Disable ();	
	}

	void HandleCubeContainerGroupSizeIncreased (CubeContainer.CubeGrowthAction obj)
	{
		CubeGroup newGroup = obj.newGroup;
		Colour groupColour = newGroup.colour;
		

		if (CubeContainerUtils.IsColourWhole (CubeContainer.activeInstance, groupColour, 1) && enableCrystalOnWholeColour) {
			SpawnCrystalQuip (groupColour);
		}
	}

	/// <summary>
	/// Returns early when any cube of the colour already holds a crystal bomb; otherwise at most
	/// one cube gets one. The cubes are shuffled before the pick.
	/// </summary>
	void SpawnCrystalQuip (Colour groupColour)
	{
		List<Cube> cubesInColour = CubeContainerUtils.GetAllCubesOfColour (CubeContainer.activeInstance, groupColour).ToList ();
		Cube crystal = null;
		List<Cube> cubesToSpawnQuip = new List<Cube> ();
		
		ListUtils.Shuffle (cubesInColour);

		//break out if there's already a crystal quip
		foreach (Cube c in cubesInColour) {
			if (c.GetQuipType (Quip.QuipType.CRYSTAL_BOMB) != null) {
				return;
			}
		}
		
		//don't match any cubes with quips attached
		cubesInColour = cubesInColour.Where (c => !c.HasQuips).ToList ();
		
		// don't match cubes with doodads - messes up logic elsewhere when rendering colours
		cubesInColour = cubesInColour.Where (c => c.GetComponentInChildren<Doodad> () == null).ToList ();
		
		// A null result means no cube was picked, so no quip is attached.
		crystal = PickRandomCubeFromThreeMostPopularColours (cubesInColour);		

		//add the cube
		if (crystal != null) {
			crystal.AttachQuip (Quip.QuipType.CRYSTAL_BOMB);			
			cubesToSpawnQuip.Add (crystal);			

		}
	}

	protected override void SpawnCubes(IEnumerable<Cube> cubesToReplace, SpawningTools spawningTool, CubesCleared lastCubesClearedEvent)
	{
		Colour colourCleared = lastCubesClearedEvent.colour;
		bool wasWholeColour = lastCubesClearedEvent.colourIsWhole;
		int numCubesToReplace = cubesToReplace.Count();
		int numCubesToLump = Mathf.RoundToInt(numCubesToPutIntoGroups.Evaluate(cubesToReplace.Count()));
		
		// Example: with 4 cleared, a curve value of 5.4 rounds to 5, which is above 4, so an error
		// is logged and all 4 cubes are grouped.
		if (numCubesToLump > numCubesToReplace) {
			Debug.LogError("numCubesToPutIntoGroups graph: values in Y axis must be less than X axis. \nX = num cubes cleared, \nY = num cubes to put back into new groups");
			numCubesToLump = numCubesToReplace;
		}
		
		List<Cube> groupedCubes = spawningTool.SetSomeCubesToColoursOfBiggestNeighbours(cubesToReplace, numCubesToLump);
		
		List<Cube> queue = cubesToReplace.Except (groupedCubes).ToList ();

        // Every cube that grouping left takes a colour here, away from its neighbours' colours.
        if (numCubesToLump < numCubesToReplace){
			Colour colour = Colour.INVALID;
			if (dontRespawnClearedColour || (dontRespawnClearedWholeColour && wasWholeColour) || !lastCubesClearedEvent.allowThisColourToRespawn)
			{
				colour = colourCleared;				
			}
			
			spawningTool.AssignNonGroupingColoursForCubes(queue, colour);

		}
		
		// Runs after all colours are set and covers the grouped cubes as well as the rest.
		if (quipSpawner != null)
            quipSpawner.SpawnQuips(cubesToReplace);
    }

    #endregion
}
