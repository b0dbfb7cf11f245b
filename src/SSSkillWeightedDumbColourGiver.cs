/*
 * Colours replaced cubes by giving a main colour to a curve-given number of them and other colours
 * to the rest. Enable must run first to cache the container. The main colour is either the most
 * common board colour other than the last exploded cube's colour, or a random colour other than
 * that one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SSSkillWeightedDumbColourGiver : ISS
{
	public enum ColourToGive
	{
		RANDOM_COLOUR_NOT_LAST = 1,
		MOST_POPULAR_COLOUR = 2
	}

	#region fields

	CubeContainer cubeContainer;

	public bool shuffleSpawnOrder = false;

	[SerializeField]
	AnimationCurve randomBooster = null;

	[SerializeField]
	AnimationCurve groupSizeGivesBack = null;

	public float chanceToSpawnPreviousColour = 0.1f;
	public ColourToGive colourToGive = ColourToGive.RANDOM_COLOUR_NOT_LAST;

	#endregion

	#region ISS Implemenation
	
	public void Enable ()
	{
		cubeContainer = CubeContainer.activeInstance;
	}
	public void Disable ()
	{
	}

	/// <summary>
	/// Returns the index of the first strictly highest positive value, or -1 when no value is above
	/// zero; for example, [0,4,7,7] returns 2.
	/// </summary>
	int GetIndexOfHighestValueIn (int[] values)
	{
		int highestFound = 0;
		int index = -1;
		
		for (int i = 0; i < values.Count (); i++) {
			if (values [i] > highestFound) {
				highestFound = values [i];
				index = i;
			}
		}

		return index;
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, System.Collections.Generic.IEnumerable<Cube> cubesToReplace)
	{
		List<Cube> toReplace = new List<Cube> (cubesToReplace);

		if (shuffleSpawnOrder) {
			ListUtils.Shuffle (toReplace);
		}
		
		Queue<Cube> cubeQueue = new Queue<Cube> (toReplace);

		int[] colourMap = cubeContainer.CalculateColourMap ();
		// Scoring.lastExplodedCube must be set by this point, because its colour is read without a
		// null check.
		Colour lastColour = Scoring.lastExplodedCube.colour;
		List<Colour> coloursToAvoid = new List<Colour> ();
		
		// roll is how many cubes, taken in queue order, get the main colour: 6 cubes and a curve
		// value of 2.7 give 2. shuffleSpawnOrder decides which cubes come first.
		int roll = Mathf.FloorToInt (groupSizeGivesBack.Evaluate (cubesToReplace.Count()));
		
		// This draw is kept only when colourToGive holds neither enum value, since both cases
		// overwrite it.
		Colour mainColour = cubeContainer.palette.RandomColour;

		//decide which colour to give
		switch (colourToGive) {
		
		case ColourToGive.MOST_POPULAR_COLOUR:
			Colour old = lastColour;
			// Setting the last colour's count to zero keeps that colour from being picked as the
			// most popular.
			colourMap [(int)lastColour] = 0;
			// If every other count is zero, no colour is most popular and any but the last is given.
			int mostPopular = GetIndexOfHighestValueIn (colourMap);
			mainColour = mostPopular < 0 ? cubeContainer.palette.RandomColorNot (lastColour) : (Colour)mostPopular;
			colourMap [(int)lastColour] = (int)old;
			break;
		
		case ColourToGive.RANDOM_COLOUR_NOT_LAST:
			mainColour = cubeContainer.palette.RandomColorNot (lastColour);
			break;
		}
			
		int numBiggerGroupCubesSpawned = 0;

		while (cubeQueue.Count > 0) {
			Cube cube = cubeQueue.Dequeue ();
			if (numBiggerGroupCubesSpawned < roll) {
				cube.SetColour (mainColour);
				numBiggerGroupCubesSpawned++;
			} else {
				// After the main-colour cubes, each cube takes the last colour with probability
				// chanceToSpawnPreviousColour, and otherwise a random colour other than both the
				// last and main colours.
				if (UnityEngine.Random.value < chanceToSpawnPreviousColour) {
					cube.SetColour (lastColour);
				} else {
					coloursToAvoid.Add (lastColour);	
					coloursToAvoid.Add (mainColour);	
					cube.SetColour (cubeContainer.palette.RandomColorNot (coloursToAvoid));
				}
			}
		}
	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		Palette palette = CubeContainer.activeInstance.palette;
		
		foreach (Cube c in table)
			c.SetColour (palette.RandomColour);

	}

	#endregion
}
