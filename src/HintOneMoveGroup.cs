/*
 * Searches the board for one slide of a single row or column that would form a complete group, and
 * publishes that move as solution. LookForSolution restarts a named coroutine that waits for the
 * given delay. The coroutine then scans rows before columns, a few lines per frame, and stops at
 * the first line that gives a result. StopSearching, which also runs when time runs out, clears
 * the solution and stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintOneMoveGroup : IHintSystem {

	/// <summary>
	/// Kept in a field because the coroutine is started by name, which passes no argument; starting
	/// it by name is also what lets StopCoroutine stop it by name.
	/// </summary>
	float delayBeforeSearch;
	
	public override HintSolution solution { get; protected set; }

	void Awake ()
	{
		TimeManager.OnTimeRunsOut += HandleTimeManagerOnTimeRunsOut;
	}
	
	void OnDestroy()
	{
		TimeManager.OnTimeRunsOut -= HandleTimeManagerOnTimeRunsOut;
	}
	
	void HandleTimeManagerOnTimeRunsOut ()
	{
		StopSearching();
	}
	
	public override void StopSearching ()
	{
		solution = null;
		StopCoroutine("CalculateGroupsForTutorial");
	}

	// find one move group.
	public override void LookForSolution(float delay) 
	{
		StopSearching();
		solution = null;
		delayBeforeSearch = delay;
		
		StartCoroutine("CalculateGroupsForTutorial");
	}

	IEnumerator CalculateGroupsForTutorial()
	{
		using(new Timer("tutorial groups"))
		{
			if(delayBeforeSearch > 0f)
			{
				yield return new WaitForSeconds(delayBeforeSearch);
			}
			CubeContainer cubeContainer = CubeContainer.activeInstance;
			int numRows = cubeContainer.table.Rows;
			int numCols = cubeContainer.table.Cols;
			
			int processed = 0;
			int maxToProcessPerFrame = 3;
			for(int row = 0; row < numRows; row++)
			{
				processed++;
				if(processed > maxToProcessPerFrame)
				{
					processed = 0;
					yield return new WaitForEndOfFrame();
				}
				solution = FindPermutationsOfCubesToMakeGroups(cubeContainer.GetCubesInRow(row));
				// A non-null result ends the whole search, so a row hint is used before any column
				// is tried.
				if(solution != null)
				{
					yield break;
				}
			}
			for(int col = 0; col < numCols; col++)
			{
				processed++;
				if(processed > maxToProcessPerFrame)
				{
					processed = 0;
					yield return new WaitForEndOfFrame();
				}
				solution = FindPermutationsOfCubesToMakeGroups(cubeContainer.GetCubesInColumn(col));
				if(solution != null)
				{
					yield break;
				}
			}
		}
	}
	

	static HintSolution FindPermutationsOfCubesToMakeGroups(List<Cube> cubeList)
	{
		Colour[] cubesInOriginal = new Colour[cubeList.Count];
		bool[] disabledInOriginal = new bool[cubeList.Count];
		// Disabled flags are cleared for the trial shifts and restored, together with the colours,
		// below. No yield happens in between, so the board is unchanged once this method returns.
		for(int i = 0; i < cubeList.Count; i++)
		{
			cubesInOriginal[i] = cubeList[i].colour;
			disabledInOriginal[i] = cubeList[i].disabled;
			if(cubeList[i].disabled)
			{
				cubeList[i].disabled = false;
			}
		}
		
		HintSolution first = null;
		HintSolution temp;
		int bestSize = int.MaxValue;
		// Tries shifts from 1 up to Count/2 in both directions; for a line of 7 cubes that means
		// ±1, ±2 and ±3. The smallest ManhattanDistanceOfMoveSq wins, and on a tie the earlier
		// shift is kept.
		for(int offset = 0; offset < (cubeList.Count / 2); offset++)
		{
			int posOffset = offset + 1;
			temp = OffsetCubesAndFindSolution(cubeList, cubesInOriginal, disabledInOriginal, posOffset);
			if(temp != null && temp.ManhattanDistanceOfMoveSq() < bestSize)
			{
				first = temp;
				bestSize = temp.ManhattanDistanceOfMoveSq();
			}
			{
				temp = OffsetCubesAndFindSolution(cubeList, cubesInOriginal, disabledInOriginal, -posOffset);
				if(temp != null && temp.ManhattanDistanceOfMoveSq() < bestSize)
				{
					first = temp;
					bestSize = temp.ManhattanDistanceOfMoveSq();
				}
			}
		}
		
		
		// put back to original arrangement
		for(int i = 0; i < cubeList.Count; i++)
		{
			cubeList[i].SilentSetColour(cubesInOriginal[i]);
			cubeList[i].disabled = disabledInOriginal[i];
		}
		return first;
	}
	
	static HintSolution FindPotentialGroupAndShowHint(List<Cube> cubes, int offset)
	{
		CubeContainer cubeCont = CubeContainer.activeInstance;
		int bestDist = int.MaxValue;
		HintSolution result = null;
		for(int i = 0; i < cubes.Count; i++)
		{
			Cube potentialCube = cubes[i];
			if(ColourUtils.IsInvalidOrGrey(potentialCube.colour))
			{
				continue;
			}
			
			// After the shift, cube i shows the colour taken from position i+offset, so the hint
			// is to move that cube into i. Only pairs closer than the current best get a full
			// group check.
			Cube otherCubeWeMightMove = cubes.GetWrapped(i + offset);
			int distance = CubeUtils.ManhattanDistSq(otherCubeWeMightMove, potentialCube);
			if(distance < bestDist) 
			{
				// found role model cube to check against
				CubeGroup group = CubeContainerUtils.CalculateGroup(cubeCont, potentialCube, null);
				
				if(group.Size >= 2 && group.IsCompleteGroup())
				{
					result = new HintSolution(otherCubeWeMightMove.GetRowCol(),
					                                        potentialCube.GetRowCol());
					bestDist = distance;
				}
			}
		}
		return result;
	}

	static HintSolution OffsetCubesAndFindSolution(List<Cube> cubeList, 
	                                             Colour[] cubesInOriginal, 
	                                             bool[] disabledInOriginal, 
	                                             int offset)
	{
		for(int i = 0; i < cubeList.Count; i++)
		{
			int offset_i = i + offset;
			// i+offset can fall outside 0..Count-1, hence GetWrapped. A cube that was disabled in
			// the original line shows as Colour.DISABLED wherever it is shifted to.
			Colour shiftedColour = disabledInOriginal.GetWrapped(offset_i)? Colour.DISABLED: cubesInOriginal.GetWrapped(offset_i);
			cubeList[i].SilentSetColour(shiftedColour);
		}
		return FindPotentialGroupAndShowHint(cubeList, offset);
	}

}
