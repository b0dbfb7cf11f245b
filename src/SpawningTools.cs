/*
 * Colour-assignment helpers for replacement cubes, which either steer cubes into neighbouring
 * groups or keep them from matching their neighbours. Instance methods forward to static versions,
 * passing the stored randomiser, which defaults to the active palette's colours. The non-grouping
 * methods work through cubes in list order and ignore pending cubes as neighbours, so each choice
 * depends only on the board and on earlier picks. SpawnCubesIntoBiggestGroup tries each colour
 * silently before committing with SetColour.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SpawningTools
{
	/// <summary>
	/// Shared by all instance methods; the parameterless constructor reads the active container's
	/// palette, so a container must exist.
	/// </summary>
	ColourRandomiser colourRandomiser;
	
	public SpawningTools () : this (CubeContainer.activeInstance.palette.activeColours)
	{}

	public SpawningTools (IEnumerable<Colour> colours) : this (new ColourRandomiser (colours))
	{}

	public SpawningTools (ColourRandomiser randomiser)
	{
		colourRandomiser = randomiser;
	}

	// ---------------------
	// Cube Colouring
	// ---------------------

	public void AssignNonGroupingColoursForCubesWithBias (List<Cube> cubes, List<Pair<int, Colour>> sortedColourOrder)
	{
		if (sortedColourOrder.Count < 5)
		{
			Debug.LogError ("could fail if you don't provide more than 4 colour options! so we wont let you continue.");
		}
		
		var cubeContainer = CubeContainer.activeInstance;

		var remainingCubes = cubes.ToList ();

		foreach (var cube in cubes) // for all cubes to change
		{
			// remainingCubes still holds this cube and all later ones, so only board cubes and
			// earlier picks can block a colour.
			var blacklist = cubeContainer.GetAdjacentCubesIgnoringCubes(cube, remainingCubes).Select (c => c.colour); // colours we cannot spawn

			foreach (var pair in sortedColourOrder) // if each pair ordered by least popular
			{
				Colour colour = pair.Second;

				// The first acceptable colour in the given order wins; if every colour is blocked,
				// the cube keeps its current colour.
				if(!blacklist.Contains(colour)) // if colour is acceptable - spawn it
				{
					cube.SetColour(colour);
					break;
				}
			}

			remainingCubes.Remove (cube);
		}
	}

	public static void AssignNonGroupingColoursForCubes (List<Cube> cubes, ColourRandomiser colourRandomiser, Colour bannedColour = Colour.INVALID)
	{
		if (cubes.Count == 0) return;
		CubeContainer cubeContainer = cubes[0].cubeContainer;

		var cubesStillToBeColoured = new CubeHashSet (cubes);
		
		foreach (var cube in cubes) // for all cubes to change
		{
			// Later cubes in the list are skipped as neighbours because they will be recoloured;
			// bannedColour is added to the excluded colours.
			var neighbours = cubeContainer.GetAdjacentCubesIgnoringCubes (cube, cubesStillToBeColoured);

			cubesStillToBeColoured.Remove (cube);
			var colours = ExtractUniqueColoursFromCubes (neighbours);
			colours.Add (bannedColour);
			cube.SetColour (colourRandomiser.SelectColourNotInList (colours));
		}
	}

	public void PreventSpawningGroupingColours (IEnumerable<Cube> cubesToReplace, Colour clearedColour)
	{
		var colours = cubesToReplace.Select (c => c.colour).Distinct ();
		var wholeColoursToFix = colours.Where (colour => CubeContainerUtils.IsColourWhole (CubeContainer.activeInstance, colour, 2)).ToList ();
		var potentialCubesToFix = cubesToReplace.Where (cube => wholeColoursToFix.Contains (cube.colour)).ToList ();

		// Runs at most three rounds (safety 2, 1, 0). Each round recolours the first two cubes
		// after sorting, with the cleared colour banned. It then drops colours that are no longer
		// whole and cubes whose colour is no longer listed.
		var safety = 3;
		
		while(wholeColoursToFix.Any () && --safety >= 0)
		{
			potentialCubesToFix.Sort (GroupageUtils.CompareCubesForCriticalGroupage);

			var numCubesToFixThisRound = Mathf.Min (2, potentialCubesToFix.Count);
			var cubesToFixThisRound = potentialCubesToFix.GetRange (0, numCubesToFixThisRound);
			potentialCubesToFix.RemoveRange (0, numCubesToFixThisRound);
			AssignNonGroupingColoursForCubes (cubesToFixThisRound, clearedColour);
			wholeColoursToFix.RemoveAll (col => !CubeContainerUtils.IsColourWhole (CubeContainer.activeInstance, col, 2));
			potentialCubesToFix.RemoveAll (cube => !wholeColoursToFix.Contains (cube.colour));
		}
	}
	
	public void AssignNonGroupingColoursForCubes (List<Cube> cubes, Colour bannedColour = Colour.INVALID)
	{
		AssignNonGroupingColoursForCubes (cubes, colourRandomiser, bannedColour);
	}

	public List<Cube> SpawnCubesIntoBiggestGroup (IEnumerable<Cube> cubes, bool trimWherePossible)
	{
		return SpawnCubesIntoBiggestGroup(cubes, colourRandomiser, trimWherePossible);
	}

	public static List<Cube> SpawnCubesIntoBiggestGroup (IEnumerable<Cube> cubes, ColourRandomiser colourRandomiser, bool trimWherePossible)
	{
		if (!cubes.Any ()) return cubes.ToList ();
		var key = cubes.First ();
		var cubeContainer = key.cubeContainer;

		var cubesForGrouping = cubeContainer.GetCubesAdjacentToGroup (cubes);
		var coloursYouCanSelectFrom = cubesForGrouping.Select (cube => cube.colour).Distinct ();

		Colour potentialColour = Colour.INVALID;
		int currSize = 0;
		bool bestCaseFound = false;

		// Each candidate is applied silently to all cubes so that the group from key can be
		// measured. A complete group wins at once; otherwise the largest size wins, with ties
		// keeping the earlier colour.
		foreach (var colour in coloursYouCanSelectFrom)
		{
			foreach (var cube in cubes)
			{
				cube.SilentSetColour (colour);
			}
			
			if (cubeContainer.CalculateGroup (key, null).IsCompleteGroup ())
			{
				potentialColour = colour;
				currSize = 99;
				bestCaseFound = true;
				break;
			}

			var size = cubeContainer.CalculateGroup (key, null).Size;
			if (size > currSize)
			{
				bestCaseFound = true;
				potentialColour = colour;
				currSize = size;
			} else
			{
				// bestCaseFound ends true only when the last colour tried was the winner, meaning
				// the cubes already silently hold it.
				bestCaseFound = false;
			}
		}

		if (potentialColour != Colour.INVALID)
		{
			var cubesToColour = cubes;

			if (trimWherePossible)
			{
				// Example: red size 3, blue 5, green 4 leaves green on the cubes, so blue is
				// re-applied before trimming, which reads cube.colour.
				if (!bestCaseFound)
				{
					foreach (var cube in cubes)
					{
						cube.SilentSetColour (potentialColour);
					}
				}

				cubesToColour = TrimNonGroupingCubes (cubes);
			}

			foreach (var cube in cubesToColour)
			{
				cube.SetColour (potentialColour);
			}

			return cubesToColour.ToList ();
		}

		// With no adjacent colours, nothing is coloured and an empty list is returned.
		return new List<Cube> ();
	}
	
	static IEnumerable<Cube> TrimNonGroupingCubes (IEnumerable<Cube> cubes)
	{
		List<Cube> criticalCubes = new List<Cube> ();
		CubeHashSet uncritical = new CubeHashSet ();

		// Order matters: a cube judged uncritical is removed from later cubes' same-colour
		// neighbours, which changes the groupage computed for them.
		foreach(Cube cube in cubes) {
			List<Cube> neighbours = cube.GetCubesSurrounding ();
			var allNeighboursInTable = neighbours.Where (potentialNeighbour => !uncritical.Contains (potentialNeighbour) && potentialNeighbour.colour == cube.colour);
			var groupage = GroupageUtils.GetGroupage(cube, allNeighboursInTable);

			if (GroupageUtils.IsCriticalGroupage (groupage))
				criticalCubes.Add (cube);
			else
				uncritical.Add (cube);
		}

		return criticalCubes;
	}


	public List<Cube> SetSomeCubesToColoursOfBiggestNeighbours (IEnumerable<Cube> cubes, int totalToReplace)
	{
		return SetSomeCubesToColoursOfBiggestNeighbours (cubes, colourRandomiser, totalToReplace);
	}

	public static List<Cube> SetSomeCubesToColoursOfBiggestNeighbours (IEnumerable<Cube> cubes, ColourRandomiser colourRandomiser, int totalToReplace)
	{
		if (totalToReplace == 0) return new List<Cube> ();

		// Entries are sorted by ascending size of the neighbouring group, so the entries taken
		// first are those whose largest neighbouring group is smallest.
		var cubesToCorrespondingLargestGroup = BuildOrderedMapOfCubesToNeighbouringLargestGroup (cubes);
		var reusedCubes = new List<Cube> ();
		var numPotentialLargestGroups = Mathf.Min (cubesToCorrespondingLargestGroup.Count, totalToReplace);
		
		for(int i = 0; i < numPotentialLargestGroups; i++)
		{
			cubesToCorrespondingLargestGroup[i].cube.SetColour (cubesToCorrespondingLargestGroup[i].group.colour);
			reusedCubes.Add (cubesToCorrespondingLargestGroup[i].cube);
		}
		
		// if we didn't replace enough cubes with declared colours, start guessing
		if (numPotentialLargestGroups < totalToReplace)
		{
			// Example: totalToReplace 4 with two mapped cubes colours those two from their groups.
			// Two more unused cubes, in input order, then get entry 0's colour, or a randomiser
			// colour if no cube had neighbours.
			Colour selectedColour = cubesToCorrespondingLargestGroup.Any () ? cubesToCorrespondingLargestGroup[0].group.colour : colourRandomiser.SelectColour ();
			
			int numRemaining = totalToReplace - numPotentialLargestGroups;
			var addedCubes = cubes.Except (reusedCubes).Take (numRemaining);
			
			foreach (var cube in addedCubes)
			{
				cube.SetColour (selectedColour);
				reusedCubes.Add (cube);
			}
		}
		
		return reusedCubes;
	}
	
	// ----------------------------------------
	// Helpers
	// ----------------------------------------

	private struct CubeGroupPairs
	{
		public Cube cube;
		public CubeGroup group;
	}
	
	static List<CubeGroupPairs> BuildOrderedMapOfCubesToNeighbouringLargestGroup (IEnumerable<Cube> cubes)
	{
		var cubesAndLargestSurroundingGroup = new List<CubeGroupPairs> ();

		var cubeContainer = CubeContainer.activeInstance;

		foreach (var cube in cubes)
		{
			var pair = new CubeGroupPairs{cube = cube};
			// Neighbours exclude every cube in this batch. Cubes with no neighbour are left out,
			// and equal sizes keep the first neighbour's group.
			var neighbours = cubeContainer.GetAdjacentCubesIgnoringCubes (cube, cubes);

			CubeGroup largest = null;
			foreach(var neighbour in neighbours)
			{
				if(largest == null || neighbour.Group.Size > largest.Size)
				{
					largest = neighbour.Group;
				}
			}

			if (largest != null)
			{
				pair.group = largest;
				cubesAndLargestSurroundingGroup.Add (pair);
			}
		}
		
		cubesAndLargestSurroundingGroup.Sort (CompareThePair);
		return cubesAndLargestSurroundingGroup;
	}

	public static List<Colour> ExtractUniqueColoursFromCubes (IEnumerable<Cube> cubes)
	{
		// Keeps first-appearance order without duplicates.
		var colours = new List<Colour> ();
		foreach (var cube in cubes)
		{
			if (!colours.Contains (cube.colour))
			{
				colours.Add (cube.colour);
			}
		}

		return colours;
	}

	static int CompareThePair (CubeGroupPairs a, CubeGroupPairs b)
	{
		// Negative when a's group is smaller, giving ascending order by size.
		return a.group.Size - b.group.Size;
	}
}
