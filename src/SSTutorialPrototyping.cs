/*
 * Tutorial spawn system: some replacement cubes join neighbouring groups, the rest get
 * non-grouping colours, and one of those may carry a quip. A flag is set when a group of eight or
 * more is cleared and reset at game over. The flag switches non-grouping colours from a
 * popularity-ordered bias to the spawning tool's randomiser. Enable subscribes to both events and
 * Disable unsubscribes, so the two calls must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SSTutorialPrototyping : ISS
{
	public SpawningTools spawningTool = new SpawningTools ();
	
	protected int TUTORIAL_CLEARED_NUM = 8;
	public GameObject quipSpawnAlertPrefab;

	[SerializeField] public AnimationCurve numCubesToPutIntoGroups;

	public Quip.QuipType[] quipList = new Quip.QuipType[]
	{ 
	 	Quip.QuipType.INSTANT_GROUP, 
		Quip.QuipType.PAINTER_SQUARE,
		Quip.QuipType.BOMBSOLOS
	};
	public int[] quipSteps = new int[]{9, 12, 15};
	protected bool tutorialCleared;

	// --------------------------------
	// Setup and shutdown
	// --------------------------------

	public void Enable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
		TimeManager.OnGameOver += HandleScoringOnGameOver;
		
		
		for (int i = 1; i < 35; ++i)
		{
			// Only logs an error when the curve reaches its input for 1 to 34 cleared cubes;
			// spawning carries on.
			if (numCubesToPutIntoGroups.Evaluate (i) >= i)
				Debug.LogError ("numCubesToPutIntoGroups graph: values in Y axis must be less than X axis. \nX = num cubes cleared, \nY = num cubes to put back into new groups");
		}
	}

	public void Disable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		TimeManager.OnGameOver -= HandleScoringOnGameOver;
	}

	void HandleScoringOnCubesCleared (CubesCleared cleared)
	{
		if (cleared.group.Count >= TUTORIAL_CLEARED_NUM)
		{
			tutorialCleared = true;
		}
	}
	
	void HandleScoringOnGameOver ()
	{
		tutorialCleared = false;
	}

	// --------------------------------
	// Coloursmething
	// --------------------------------

	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		var replaceCount = cubesToReplace.Count ();
		// The curve turns the number cleared into how many of those cubes should join groups,
		// rounded to a whole cube.
		var numCubesForGrouping = Mathf.RoundToInt (numCubesToPutIntoGroups.Evaluate (cubesToReplace.Count ()));

		var groupingList = spawningTool.SetSomeCubesToColoursOfBiggestNeighbours (cubesToReplace, numCubesForGrouping);
		var nonGroupingList = cubesToReplace.ToList ().Except (groupingList).ToList ();

		// Replacing more than eight cubes at once skips the bias even before the flag is set.
		if (tutorialCleared || replaceCount > TUTORIAL_CLEARED_NUM)
		{
			spawningTool.AssignNonGroupingColoursForCubes (nonGroupingList);
		}
		else
		{
			var sortedColours = CubeContainerUtils.GetColourPopularityAsSortedList(CubeContainer.activeInstance, cubesToReplace);
			spawningTool.AssignNonGroupingColoursForCubesWithBias (nonGroupingList, sortedColours);
		}

		SpawnQuips (cubesToReplace.ToList (), nonGroupingList);
	}

	protected void SpawnQuips (List<Cube> cubesToReplace, List<Cube> nonGroupingList)
	{
		if (Scoring.lastCubesClearedEvent.clearedBy == CubesCleared.ClearingCause.QUIP)
		{
			// Quip was lastly used! Don't create a new one!
			return;
		}

		if (nonGroupingList.Count == 0)
		{
			return;
		}
		
		nonGroupingList.Shuffle ();
		int quipIndex = 0;
		Cube nextQuipCandidate;

		int replaceCount = cubesToReplace.Count ();
		List<Cube> choosenCubes = new List<Cube> ();
		int choosenQuip = -1;
		// Counts the thresholds reached: 13 cubes passes 9 and 12, giving index 1, PAINTER_SQUARE,
		// while fewer than 9 gives -1 and no quip. Min keeps the index inside quipList.
		foreach (var quipStep in quipSteps)
		{
			if (replaceCount >= quipStep)
			{
				choosenQuip = Mathf.Min (quipList.Count () - 1, choosenQuip + 1);
			} else
			{
				break;
			}
		}

		if (choosenQuip >= 0)
		{
			// At most one quip per batch, placed on the first non-grouping cube after the shuffle.
			nextQuipCandidate = nonGroupingList[quipIndex];
			nextQuipCandidate.AttachQuip (quipList[choosenQuip]);
			choosenCubes.Add (nextQuipCandidate);
		}
			
		if (quipSpawnAlertPrefab != null)
		{
			foreach (var quip in choosenCubes)
			{
				SpawnQuipAlert (quip);
			}
		}
	}

	public void SpawnQuipAlert (Cube cu)
	{
		var go = GameObject.Instantiate (quipSpawnAlertPrefab) as GameObject;
		go.transform.position = cu.transform.position;
		// Parenting makes the alert move with the cube.
		go.transform.parent = cu.transform;
	}


	// --------------------------------
	// Meh colours
	// --------------------------------

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		var palette = CubeContainer.activeInstance.palette;
		foreach (var cube in table)
		{
			if (cube != null)
			{
				cube.SetColour (palette.RandomColour);
			}
		}

		// Overwrites the random pass with non-grouping colours for every cube the table returns.
		spawningTool.AssignNonGroupingColoursForCubes (table.GetAll ());
	}
}
