/*
 * Abstract spawn system that leaves cube colouring to subclasses and then may spawn quips. It
 * records the last cleared group from GroupActivationHandler and passes it to SpawnCubes. It calls
 * quipSpawner, only on whole-colour clears if onlySpawnQuipOnWholeClear is set, then clears the
 * event so it serves one respawn. Replacing every cube instead recolours the table from the
 * palette, with no quips. Enable starts a round on customSpawningTool, which must be assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

public abstract class SSBaseSpawnSystemWithQuips : ISSScriptableSpawnSystem
{
	public bool onlySpawnQuipOnWholeClear;
	
	public IQSS quipSpawner;

	public CustomSpawningTool customSpawningTool;

	private CubesCleared lastCubesClearedEvent;

	public override void Enable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;

		if (quipSpawner != null)
		{
			quipSpawner.Enable();
		}

		customSpawningTool.StartRound();
	}

	public override void Disable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;

		if (quipSpawner != null)
		{
			quipSpawner.Disable();
		}
	}

	protected virtual void HandleScoringOnCubesCleared (CubesCleared cleared)
	{
		lastCubesClearedEvent = cleared;
	}

	public override void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		// just spawns it if it's full.
		if (cubesToReplace.Count() == table.Count)
		{
			ChooseColoursForTable(table);
		}
		else
		{

			// Built per call from the first cube's container, so cubesToReplace must not be empty.
			SpawningTools toolsToUse = customSpawningTool.CreateSpawningTool(cubesToReplace.First().cubeContainer);

			// get the spawning cubes.
			SpawnCubes(cubesToReplace, toolsToUse, lastCubesClearedEvent);

			// Without a recorded event the clear counts as not whole, so onlySpawnQuipOnWholeClear
			// then blocks quips.
			bool isWholeClear = lastCubesClearedEvent != null ? lastCubesClearedEvent.colourIsWhole : false;



			if (quipSpawner != null)
			{
				if (!onlySpawnQuipOnWholeClear || isWholeClear)
				{
					quipSpawner.SpawnQuips(cubesToReplace);
				}
			}
		}

		lastCubesClearedEvent = null;
	}
	
	protected abstract void SpawnCubes(IEnumerable<Cube> cubesToReplace, SpawningTools spawningTool, CubesCleared lastCubesClearedEvent);
	
	public override void ChooseColoursForTable (GridStorage<Cube> table)
	{

		Palette palette = CubeContainer.activeInstance.palette;
		foreach (Cube cube in table)
		{
			cube.SetColour(palette.RandomColour);
		}
	}

	public Cube PickRandomCubeFromThreeMostPopularColours(IEnumerable<Cube> cubes)
	{
		
		var cubeContainer = CubeContainer.activeInstance;
		
		// Picks the one cube whose colour has the most cubes in the active container.
		var mostPopularColourCubeCount = cubes.MaxBy((cube) => CubeContainerUtils.GetCubeCountForColour(cubeContainer, cube.colour));
		
		Cube luckyCube = mostPopularColourCubeCount;
		return luckyCube;
	}
}
