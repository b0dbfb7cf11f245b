/*
 * Checks that three colour-grouping methods on the scene's CubeContainer return the same groups
 * for a random ignore list, and that ignoring all cubes yields no groups. SetUp finds the
 * container before each test; a test whose container has no table passes without comparing
 * anything.
 */
using UnityEngine;
using System.Collections;
using SharpUnit;
using System.Collections.Generic;
using System.Linq;
using System;

public class CubeGrouping_Test : TestCase
{
	public CubeContainer cubeContainer;
	
	public override void SetUp ()
	{
		cubeContainer = GameObject.FindObjectOfType(typeof(CubeContainer)) as CubeContainer;
	}
	
	public override void TearDown ()
	{
		cubeContainer = null;
	}
	
	/// <summary>
	/// All three methods drop groups smaller than this, so with 3 a pair of matching cubes never
	/// appears.
	/// </summary>
	public int minGroupSizeForVisuals = 3;
	
	[UnitTestAttribute]
	public void Test_IgnoreGroups10()
	{
		Assert.NotNull(cubeContainer, "Please link the cube container on the scene");
		
		if (cubeContainer.table != null)
		{
			TestIgnoreGroups(0.1f);
		}
	}
	
	[UnitTestAttribute]
	public void Test_IgnoreGroups50()
	{
		Assert.NotNull(cubeContainer, "Please link the cube container on the scene");
		
		if (cubeContainer.table != null)
		{
			TestIgnoreGroups(0.5f);	
		}
	}
	
	[UnitTestAttribute]
	public void Test_IgnoreAllReturnsEmpty()
	{
		Assert.NotNull(cubeContainer, "Please link the cube container on the scene");
		
		if (cubeContainer.table != null)
		{
			List<Cube> ignoreList = cubeContainer.table.ToList<Cube>();
			
			/*NEW*/ IEnumerable<CubeGroup> arrOfGroupsNEW = cubeContainer.GetGroupsOfColours(minGroupSizeForVisuals, ignoreList);
			
			Assert.False(arrOfGroupsNEW.Any());
		}
	}
	
	private void TestIgnoreGroups(float randomIgnoreChance)
	{
		// Random.value lies between 0 and 1, so a chance of 0.1 ignores about one cube in ten, and
		// a different set each run.
		List<Cube> ignoreList = cubeContainer.table.Where(x => UnityEngine.Random.value < randomIgnoreChance).ToList<Cube>();
		
		/*NEW*/ IEnumerable<CubeGroup> arrOfGroupsNEW = cubeContainer.GetGroupsOfColours(minGroupSizeForVisuals, ignoreList);
		
		IEnumerable<CubeGroup> arrOfGroupsOLD = cubeContainer.GetGroupsOfColoursOLD(ignoreList, minGroupSizeForVisuals);
		IEnumerable<List<Cube>> arrOfGroupsEvenOLDER = cubeContainer.GetGroupsOfColoursEvenOLDER(cubeContainer.table.ToList<Cube>(), ignoreList, minGroupSizeForVisuals);
		
		Assert.True(arrOfGroupsNEW.ScrambledEquals(arrOfGroupsOLD));
		// The oldest method returns plain lists, so each is wrapped in a CubeGroup before
		// comparing.
		Assert.True(arrOfGroupsNEW.ScrambledEquals(arrOfGroupsEvenOLDER.Select((cubeGroup) => new CubeGroup(cubeGroup))));
	}
}
