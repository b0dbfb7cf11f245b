/*
 * Colours replacement cubes with luck that follows the player's score. The lower the score sits
 * between two time-dependent targets, the higher the single boost weight used for a batch. A high
 * weight makes new cubes copy their most common neighbour colour, and a negative one makes them
 * take a colour their neighbours lack. Enable must run first, because it caches the container and
 * scoring instances and rolls a random offset. Cubes fill in shuffled order, and a colour-count
 * map is updated as each pick is made.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
[Serializable]
public class SSSkillWeightedRandomColouredCubes : ISS
{
	public int goodEndGameScore;
	public int shitEndGameScore;

	[SerializeField] AnimationCurve upperScoreCurve;
	[SerializeField] AnimationCurve shitScoreCurve;
	[SerializeField] AnimationCurve randomBooster;
	
	[SerializeField] AnimationCurve groupSizeLuckBoostCurve;

	public float debugBoostValue;

	public float chanceToSpawnPreviousColour = 0.1f;
	public bool groupSizeLuckBoost;

	CubeContainer cubeContainer;
	Scoring scoring;

	public int calculatedMaxScore;
	public int calculatedMinScore;
	public float currScoreRatio;

	public float lastCalculatedBoostWeight;


	// --------------------------------
	// Setup & Shutdown
	// --------------------------------

	public void Enable ()
	{
		debugBoostValue = randomBooster.Evaluate (UnityEngine.Random.value);
		cubeContainer = CubeContainer.activeInstance;
		scoring = Scoring.activeInstance;
	}

	public void Disable ()	{}


	// --------------------------------
	// Calculations
	// --------------------------------

	int GetWeightForColour (int cubeCountForColour, float shitRating)
	{
		const int minWeightForEveryColour = 7;
		// Every colour gets 7 plus its count scaled by the rating, capped at 30: 10 cubes at
		// rating 0.5 gives 7 + 5 = 12.
		int weight = minWeightForEveryColour + Mathf.RoundToInt (cubeCountForColour * shitRating);
		return Mathf.Clamp (weight, 0, 30);
	}

	float GetShitWeighting (int currentScore, float timeRatio)
	{
		calculatedMinScore = Mathf.RoundToInt (shitScoreCurve.Evaluate (timeRatio) * shitEndGameScore);
		calculatedMaxScore = Mathf.RoundToInt (upperScoreCurve.Evaluate (timeRatio) * goodEndGameScore);
		
		// Keeps the range at least 1, so the division below cannot divide by zero.
		if (calculatedMaxScore <= calculatedMinScore)
		{
			calculatedMaxScore = calculatedMinScore + 1;
		}

		float scoreRange = (float) calculatedMaxScore - calculatedMinScore;
		float scoreRatio = (currentScore - calculatedMinScore) / scoreRange;
		// Example: min 100, max 300 and score 150 give a ratio of 0.25, so this returns 0.75. A
		// score at or above max returns 0, and one at or below min returns 1.
		return 1 - Mathf.Clamp01 (scoreRatio);
	}

	float GetGroupSizeLuckBoost (int numCubes)
	{
		if (groupSizeLuckBoostCurve == null)
		{
			Debug.LogError ("to use group size luck boost, you need a curve!");
		}

		return groupSizeLuckBoostCurve.Evaluate ((float) numCubes);
	}
	
	/// <summary>
	/// Keeps the surrounding colour with the largest count in colourMap; ties keep the first one
	/// seen. The count is bumped so later cubes in this batch see the colour as more common.
	/// </summary>
	Colour GetMostPopularColourInList (int[] colourMap, IEnumerable<Cube> surrounding)
	{
		Colour popularColourInList = surrounding.First ().colour;
		foreach (var cube in surrounding)
		{
			if (colourMap[(int)popularColourInList] < colourMap[(int)cube.colour])
			{
				popularColourInList = cube.colour;
			}
		}
		
		colourMap[(int)popularColourInList]++;
		return popularColourInList;
	}
	
	Colour GetLeastPopularColourNotInList (int[] colourMap, IEnumerable<Cube> surrounding)
	{
		// Needs at least one active colour that no neighbour has, because First throws on an empty
		// sequence. Ties keep the first colour seen, and the chosen count is bumped as in the
		// popular variant.
		var remainingColours = cubeContainer.palette.ActiveColours ().Except (surrounding.Select (c => c.colour));
		Colour popularColourNotInList = remainingColours.First ();
		foreach (var colour in remainingColours)
		{
			if (colourMap[(int)popularColourNotInList] > colourMap[(int)colour])
			{
				popularColourNotInList = colour;
			}
		}
		
		colourMap[(int)popularColourNotInList]++;
		return popularColourNotInList;
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		List<Cube> fillOrder = new List<Cube> (cubesToReplace);
		fillOrder.Shuffle ();
		Queue<Cube> remaningCubesToSpawn = new Queue<Cube> (fillOrder);
		
		int score = scoring.score;
		currScoreRatio = GetShitWeighting (score, GameManager.activeInstance.timeManager.gamePercentComplete);
		float boostWeight = currScoreRatio + debugBoostValue;
		
		if (groupSizeLuckBoost)
		{
			boostWeight += GetGroupSizeLuckBoost (cubesToReplace.Count ());
		}

		lastCalculatedBoostWeight = boostWeight;

		int[] colourMap = cubeContainer.CalculateColourMap ();
		Colour previousColour = Scoring.lastExplodedCube.colour;
		
		while (remaningCubesToSpawn.Count > 0)
		{
			Cube cube = remaningCubesToSpawn.Dequeue ();
			float rand = UnityEngine.Random.value;
			// Cubes still in the queue are ignored as neighbours, so each cube reacts only to
			// board cubes and to cubes coloured earlier in this batch.
			var surrounding = cubeContainer.GetAdjacentCubesIgnoringCubes (cube, remaningCubesToSpawn);
			
			// rand lies in [0,1), so this branch needs a negative weight and fires when rand <
			// -boostWeight; a weight of -0.3 fires on about 30% of cubes.
			if (surrounding.Any () && boostWeight < 0 && -rand > boostWeight)
			{
				cube.SetColour (GetLeastPopularColourNotInList (colourMap, surrounding));
			}
			else if (surrounding.Any () && rand < boostWeight)
			{
				// Reachable only with a positive weight: 0.75 copies the most common neighbour
				// colour on about 75% of cubes, and 1 or more does so on every cube that has
				// neighbours.
				cube.SetColour (GetMostPopularColourInList (colourMap, surrounding));
			}
			else if (UnityEngine.Random.value < chanceToSpawnPreviousColour)
			{
				cube.SetColour (previousColour);
			}
			else
			{
				cube.SetColour (cubeContainer.palette.RandomColorNot (previousColour));
			}
		}
	}
	
	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		var palette = CubeContainer.activeInstance.palette;
		foreach (var cube in table)
		{
			cube.SetColour (palette.RandomColour);
		}
	}
}
