using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public static class OldSortingMethods
{
	/// <summary>
	/// Groups same-colour cubes by walking cc.table. An ignored cube is never the seed of a group.
	/// A null ignore list means nothing is ignored.
	/// </summary>
	public static IEnumerable<CubeGroup> GetGroupsOfColoursOLD(this CubeContainer cc, IEnumerable<Cube> ignoreList = null, int groupSize = 2)
	{
		if (ignoreList == null)
		{
			ignoreList = new Cube[] {};
		}
		
		// Candidates come from allCubes, but only cubes that are also on the table get visited.
		HashSet<Cube> cubesToCheck = new HashSet<Cube>(cc.allCubes);
		List<CubeGroup> arrOfGroups = new List<CubeGroup>();
		
		//Dont include the cubes thast are static
		cubesToCheck.ExceptWith(ignoreList);
		
		//for each cube on the table
		foreach (Cube cube in cc.table)
		{
			//if this is a cube that needs to be checked
			if (cubesToCheck.Contains(cube))
			{
				cubesToCheck.Remove(cube);
				
				//Create a group out of all cubes relevant to the current cube
				CubeGroup group = new CubeGroup(cc.CalculateGroup(cube, ignoreList));
				
				//We can also remove all the cubes in the array... as their groups will be the same
				cubesToCheck.ExceptWith(group);
				
				if (group.Size >= groupSize)
				{
					//Only add if possible (count of other cells is greater than 1)
					arrOfGroups.Add(group);
				}
			}
		}
		
		return arrOfGroups;
	}
	
	/// <summary>
	/// Same grouping, done on plain lists. Each group starts with its seed cube, so a lone cube
	/// counts as size 1.
	/// </summary>
	public static List<List<Cube>> GetGroupsOfColoursEvenOLDER(this CubeContainer cc, List<Cube> _cubes, List<Cube> ignoreList = null, int groupSize = 2)
	{
		List<Cube> cubesToCheck = new List<Cube>(_cubes);
		List<List<Cube>> arrOfGroups = new List<List<Cube>>();
		List<Cube> group;
		
		//ignoring any cube that is in the ignore list
		if (ignoreList != null)
		{
			foreach (Cube otherCube in ignoreList)
			{
				// Removing ignored cubes here keeps them out, because the neighbour walk only adds
				// cubes still in cubesToCheck.
				cubesToCheck.Remove(otherCube);
			}
		}
		
		//for each cube on the table
		foreach (Cube cube in _cubes)
		{
			//if the group of on the cube haven't been checked before
			if (cubesToCheck.Contains(cube))
			{
				cubesToCheck.Remove(cube);
				
				//start a new group
				group = new List<Cube>() { cube };
				
				//get all surounding cubes of the same colour
				cc.AddSameColourAdjacentCubesToListOLD(cube, group, cubesToCheck, ignoreList);
				
				if (group.Count >= groupSize)
				{
					//Only add if possible... 
					arrOfGroups.Add(group);
				}
			}
		}
		
		return arrOfGroups;
	}
	
	//Recursively looks for cubes surrounding the current cube and adds 
	//those of the same colour into the group
	public static void AddSameColourAdjacentCubesToListOLD(this CubeContainer cc, Cube cu, List<Cube> group, List<Cube> cubesToCheck, List<Cube> ignoreList = null)
	{
		// Depth-first walk. Each cube leaves cubesToCheck before the recursion, so it joins at
		// most one group and the walk ends. Stack depth grows with group size.
		foreach (Cube otherCube in cc.GetAdjacentCubes(cu))
		{
			//if the group of on the cube haven't been checked before
			if (otherCube != null && otherCube.colour == cu.colour && group.Contains(otherCube) == false && cubesToCheck.Contains(otherCube))
			{
				if(ignoreList == null || ignoreList.Contains(otherCube) == false)
				{
					group.Add(otherCube);
					cubesToCheck.Remove(otherCube);
					AddSameColourAdjacentCubesToListOLD(cc, otherCube, group, cubesToCheck);
				}
			}
		}
	}
}
