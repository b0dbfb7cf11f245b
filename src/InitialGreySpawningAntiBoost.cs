/*
 * Keeps a grey-start spawn system pushed on the game's spawn system manager until the grid has no
 * grey cubes. On game start or restart, Reset pops any earlier push and pushes
 * spawnSystemToUseUntilAllGreysCleared. Running out of time or being destroyed pops it. After each
 * respawn, grey cubes next to the respawned group are recoloured by the current spawn system, and
 * the push is popped once no greys remain. thisSpawnerIsPushedOnStack ensures this component pops
 * only its own push, and at most once.
 */
using UnityEngine;

using System.Collections.Generic;

public class InitialGreySpawningAntiBoost : MonoBehaviour {

	public ISSStartWithGreyAndAddColours spawnSystemToUseUntilAllGreysCleared;

	public bool thisSpawnerIsPushedOnStack = false;

	public GameObject greyPrefab;

	void Awake ()
	{
		TimeManager.OnRestartGame += HandleTimeManagerRestartGame;
		TimeManager.BeforeStartGame += HandleTimeManagerBeforeStartGame;
		TimeManager.OnTimeRunsOut += HandleTimeManagerOnTimeRunsOut;
		
		CubeContainer.OnCubesRespawned += HandleCubeContainerOnCubesRespawned;
	}

	void OnDestroy ()
	{
		TimeManager.BeforeStartGame -= HandleTimeManagerBeforeStartGame;
		TimeManager.OnRestartGame -= HandleTimeManagerRestartGame;

		TimeManager.OnTimeRunsOut -= HandleTimeManagerOnTimeRunsOut;

		CubeContainer.OnCubesRespawned -= HandleCubeContainerOnCubesRespawned;
		PopSpawnSystemIfActive();
	}
	
	void HandleCubeContainerOnCubesRespawned (List<Cube> respawnedCubes)
	{
		CubeContainer cc = CubeContainer.activeInstance;

		// The full grid count is checked first, so the neighbour search runs only while greys
		// exist.
		int numberOfGreys = ListUtils.CountSize(
			CubeContainerUtils.GetAllCubesOfColour(cc, Colour.GREY));
		
		// this is here so we don't do this shit unless we have to.
		if (numberOfGreys > 0)
		{
			HashSet<Cube> cubesThatAreGreyInFeildWithTheRespawns = new HashSet<Cube>();
			cubesThatAreGreyInFeildWithTheRespawns.UnionWith(CubeContainerUtils.GetCubesAdjacentToGroup(cc, new CubeGroup(respawnedCubes)));
			// Only the grey neighbours of the respawned cubes are kept.
			cubesThatAreGreyInFeildWithTheRespawns.RemoveWhere((cu)=>!(cu.colour == Colour.GREY));


			if (cubesThatAreGreyInFeildWithTheRespawns.Count > 0)
			{
				Colour respawnedColour = respawnedCubes[0].previousColour;

				foreach (Cube cSet in cubesThatAreGreyInFeildWithTheRespawns)
				{
					// Greys take the colour the respawned cubes had before clearing. With
					// ISSStartWithGreyAndAddColours as the current system, SpawnCubes reads the
					// first cube's colour as its exclusion, so the recoloured greys avoid the
					// cleared colour.
					cSet.SilentSetColour(respawnedColour);
				}
				
				// Only the neighbour subset is passed. The base class reshuffles the whole table
				// only when the count equals the table size.
				GameManager.activeInstance.spawnSystemManager.current.ChooseColoursForCubes(cc.table, cubesThatAreGreyInFeildWithTheRespawns);

				numberOfGreys = ListUtils.CountSize(
					CubeContainerUtils.GetAllCubesOfColour(cc, Colour.GREY));

				if (thisSpawnerIsPushedOnStack && numberOfGreys == 0)
				{
					PopSpawnSystemIfActive();
				}
			}
		}
	}

	private void PopSpawnSystemIfActive ()
	{
		if (thisSpawnerIsPushedOnStack)
		{
			GameManager.activeInstance.spawnSystemManager.Pop();
			thisSpawnerIsPushedOnStack = false;
		}
	}

	void HandleTimeManagerOnTimeRunsOut ()
	{
		PopSpawnSystemIfActive();
	}

	void HandleTimeManagerBeforeStartGame ()
	{
		Reset();
	}

	void HandleTimeManagerRestartGame ()
	{
		Reset();
	}

	private void Reset ()
	{
		// Popping first stops repeated start or restart events from stacking several pushes.
		PopSpawnSystemIfActive();

		GameManager.activeInstance.spawnSystemManager.Push(spawnSystemToUseUntilAllGreysCleared);
		thisSpawnerIsPushedOnStack = true;
	}



}
