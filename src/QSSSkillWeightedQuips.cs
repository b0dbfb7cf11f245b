/*
 * Picks a quip type from how many cubes were just respawned. quipSteps are thresholds matched
 * index by index to quipList: the highest index whose threshold is not above the respawn count
 * wins, stepping down while that type is at its max. The latest cleared-group event is recorded,
 * and nothing spawns before any event, after a quip-caused clear, or when no respawned cube is a
 * solo. The quip goes on a quipless solo cube whose colour carries no existing quip. In
 * development builds the thresholds appear in the debug menu while enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

[System.Serializable]
public class QSSSkillWeightedQuips : IQSS
{
	private const string GROUP_NAME = "SPAWNING";
	private const string QUIP_STEP_PREFIX = "QUIP_STEP";

	public Quip.QuipType[] quipList = (Quip.QuipType[])
		 new Quip.QuipType[]{Quip.QuipType.INSTANT_GROUP, Quip.QuipType.MAP_SORTER, Quip.QuipType.BOMBSOLOS};

	public int[] quipSteps = new int[]{9, 15, 18};


	public GameObject quipSpawnAlertPrefab;	// this needs to be in a resources folder to work
	protected CubesCleared lastCubesClearedEvent;

	public override void Enable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;

		EnableDebugMenu(true);
	}
	
	public override void Disable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;

		EnableDebugMenu(false);
	}

	private void HandleScoringOnCubesCleared (CubesCleared cleared)
	{
		lastCubesClearedEvent = cleared;
	}

	public override void SpawnQuips(System.Collections.Generic.IEnumerable<Cube> respawnedCubes)
	{
		// The count includes every respawned cube, not just the solo candidates.
		int respawnedCubesCount = respawnedCubes.Count();

		List<Cube> candidateCubes = new List<Cube>(respawnedCubes.Where(c=>CubeUtils.HasNoNeighbouringSameColour(c)));

		if (lastCubesClearedEvent == null || (lastCubesClearedEvent.clearedBy == CubesCleared.ClearingCause.QUIP) || candidateCubes.Count == 0)
		{
			return;
		}
		
		// get index
		int selectedQuipIndex = -1;		// -1 means don't.

		// Example with the defaults {9, 15, 18} and 16 respawned cubes: 18 fails, 15 passes, so
		// index 1 (MAP_SORTER) is chosen. With fewer than 9 cubes the index stays -1.
		for (int j = quipSteps.Length - 1; j >= 0; j--)
		{
			if (quipSteps[j] <= respawnedCubesCount)
			{
				selectedQuipIndex = j;
				break;
			}
		}

		// check if max
		while (selectedQuipIndex >= 0 && CubeContainer.activeInstance.quipSettings.IsAtMax(quipList[selectedQuipIndex]))
		{
			--selectedQuipIndex;
		}

		// spawn thing.

		List<Cube> spawnedCubes = new List<Cube>();

		// at this point if we're at the minimum we wont have a -1
		if (selectedQuipIndex >= 0)
		{

			Cube luckyCube = null;
			ListUtils.Shuffle(candidateCubes);
			
			candidateCubes = ListUtils.ToList(candidateCubes.Where(c=>!c.HasQuips));
			
			// Returns null when every candidate's colour already carries a quip, and then nothing
			// spawns.
			luckyCube = PickCubeColourThatDoesntHaveQuipType(candidateCubes);
			
			// do the actual spawning.
			if (luckyCube != null)
			{
				luckyCube.AttachQuip(quipList[selectedQuipIndex]);
				spawnedCubes.Add(luckyCube);
			}
		}
		


		// spawn alerts.
		
		if (quipSpawnAlertPrefab != null)
		{
			foreach (Cube cube in spawnedCubes)
			{
				SpawnQuipAlert(cube);
			}
		}
	}

	public Cube PickCubeColourThatDoesntHaveQuipType(IEnumerable<Cube> cubes)
	{
		// Scans the scene for every Quip on each call and collects the distinct colours of their
		// cubes.
		Quip[] quipsInLvl = Object.FindObjectsOfType<Quip>();

		List<Colour> coloursWithQuips = new List<Colour>();

		foreach (Quip quip in quipsInLvl)
		{
			if (!coloursWithQuips.Contains(quip.cubeAttachedTo.colour))
			{
				coloursWithQuips.Add(quip.cubeAttachedTo.colour);
			}
		}

		// The cubes are shuffled so the first one whose colour has no quip is a random pick.
		List<Cube> shuffledCubes = ListUtils.ToShuffledList(cubes);

		foreach (Cube cube in shuffledCubes)
		{
			if (!coloursWithQuips.Contains(cube.colour))
			{
				return cube;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the single cube whose colour has the most cubes in the active container.
	/// </summary>
	public Cube PickRandomCubeFromThreeMostPopularColours(IEnumerable<Cube> cubes)
	{
		
		var cubeContainer = CubeContainer.activeInstance;
		
		var mostPopularColourCubeCount = cubes.MaxBy((cube) => CubeContainerUtils.GetCubeCountForColour(cubeContainer, cube.colour));
		
		Cube luckyCube = mostPopularColourCubeCount;
		return luckyCube;
	}
		
	public void SpawnQuipAlert(Cube cu)
	{
		GameObject go = (GameObject)GameObject.Instantiate(quipSpawnAlertPrefab);
		go.transform.position = cu.transform.position;
		go.transform.parent = cu.transform;
	}

	private void EnableDebugMenu(bool enabled)
	{
		if (GameConfiguration.IsInDevelopmentEnvironment())
		{
			for (int i = 0; i < quipSteps.Length; ++i)
			{
				if (enabled)
				{
					// Each threshold becomes an integer from 0 to 32 in the SPAWNING group.
					// quipList needs at least as many entries as quipSteps.
					DebugMenu.AddInteger(GetDebugQuipName(i), GROUP_NAME, quipSteps[i], 0, 32, OnChangeHandler);
				}
				else
				{
					DebugMenu.RemoveInteger(GetDebugQuipName(i));
				}
			}
		}
	}

	private string GetDebugQuipName(int i)
	{
		// Gives names such as "0.instant_group": the index, then the lowercase type name.
		return string.Format("{1}.{0}", quipList[i].ToString().ToLower(), i);
	}

	/// <summary>
	/// Maps the changed debug entry back to its index. The new threshold applies from the next
	/// SpawnQuips.
	/// </summary>
	private void OnChangeHandler(string name, int val)
	{
		for (int i = 0; i < quipSteps.Length; ++i)
		{
			if ( GetDebugQuipName(i).Equals(name) )
			{
				quipSteps[i] = val;
			}
		}
	}
}
