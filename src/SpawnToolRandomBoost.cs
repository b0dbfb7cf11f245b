/*
 * Builds a weighted colour randomiser from the board's colour popularity. StartRound rolls a value
 * t through randomDistribution and derives six weights from three curves. CreateSpawningTool then
 * gives the i-th colour in the container's popularity order the i-th weight, so StartRound must
 * run before it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class SpawnToolRandomBoost : CustomSpawningTool
{
	public float handOfGod = -1;

	public AnimationCurve bestCaseWeightings;
	public AnimationCurve middleCaseWeightings;
	public AnimationCurve worstCaseWeightings;

	List<float> weightings;

	public AnimationCurve randomDistribution;
	public float randomRollAfterDistribution;

	public override void StartRound ()
	{
		randomRollAfterDistribution = randomDistribution.Evaluate (UnityEngine.Random.value);
		weightings = GetWeightingsForT (randomRollAfterDistribution);
	}

	public override SpawningTools CreateSpawningTool (CubeContainer cc)
	{
		var cubeFrequenciesInDescOrder = CubeContainerUtils.GetColourPopularityAsSortedList (cc, new Cube[0]);
		var coloursInOrder = cubeFrequenciesInDescOrder.Select (pair => pair.Second).ToList ();

		var fancySpawningTool = new SpawningTools (GetColourRandomiser (coloursInOrder));
		return fancySpawningTool;
	}

	public ColourRandomiser GetColourRandomiser (List<Colour> sortedColours)
	{
		var manWeights = new List<ColourRandomiser.ManualWeightings> ();
		
		for (int i = 0; i < sortedColours.Count; i++)
		{
			var colourWeight = ColourRandomiser.ColourToColourWeight (sortedColours[i]);
			// weightings holds six values, so at most six colours can be weighted here.
			manWeights.Add (new ColourRandomiser.ManualWeightings (colourWeight, weightings[i]));
		}
		
		return new ColourRandomiser(manWeights.ToArray ());
	}

	public List<float> GetWeightingsForT (float t)
	{
		if (!CheckWeightings ())
		{
			// If any curve fails to span x = 1 to 6, every colour gets a weight of zero.
			return new List<float> () {0,0,0,0,0,0};
		}

		var results = new List<float> ();

		for (int c = 1; c <= 6; ++c)
		{
			results.Add (Interpolate (c, t));
		}

		return results;
	}

	float Interpolate (int index, float t)
	{
		// Below 0.5, t blends worst with middle; from 0.5 up, it blends middle with best. Each
		// half is rescaled to 0..1, so t 0.25 gives half worst and half middle, t 0.75 gives half
		// middle and half best, and t 0.5 gives all middle.
		var highPoint = t < 0.5f ? middleCaseWeightings : bestCaseWeightings;
		var lowPoint  = t < 0.5f ? worstCaseWeightings : middleCaseWeightings;

		var a = highPoint.Evaluate (index);
		var b = lowPoint.Evaluate (index);

		t *= 2;
		if (t >= 1) t--;
		float u = 1 - t;

		return a * t + b * u;
	}

	bool ValidateCurve (AnimationCurve curve)
	{
		if (AnimationCurveUtils.StartTime (curve) > 1
		    || AnimationCurveUtils.EndTime (curve) < 6)
		{
			Debug.LogError ("Animation Curve in RandomSpawnSettings requires have values between 1 and 6");
			return false;
		}

		return true;
	}
	
	bool CheckWeightings ()
	{
		return ValidateCurve (bestCaseWeightings) &&
			ValidateCurve (middleCaseWeightings) &&
			ValidateCurve (worstCaseWeightings);
	}
}
