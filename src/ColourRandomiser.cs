/*
 * Picks a colour from a weighted table whose entries are either fixed colours or rules resolved at
 * pick time: the previous clear's colour, or the most or least common colour on the board.
 * Constructors fill the table from a colour list with equal weights, from serialised manual
 * weightings, or from a given selector. SelectColour draws one entry, and GetColourWithWeightType
 * turns it into a Colour, reading Scoring and the active CubeContainer for the rule entries.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using pumpkin.events;

public class ColourRandomiser {
	/// <summary>
	/// A bunch of predefined ways to select a colour
	/// </summary>
	[System.Serializable]
	public enum ColourWeight {
		INVALID, PREVIOUS_COLOUR, MOST_POPULAR, LEAST_POPULAR,
		BLUE, GREEN, ORANGE, PURPLE, RED, YELLOW, UNICORN, GREY	
	}
	
	[System.Serializable]
	public class ManualWeightings {
		public ColourWeight colour;
		public float weight;
		public ManualWeightings() {
			
		}
		
		public ManualWeightings(ColourWeight colour, float weight) {
			this.colour = colour;
			this.weight = weight;
		}
		
		public override string ToString () {
			return "(" + colour + ":" + weight + ")";
		}
	}
	
	/// <summary>
	/// Keys are ColourWeight entries and values their relative weights; every selection reads it.
	/// </summary>
	VoxelUtilities.WeightedSelector<ColourWeight> weightings;
	
	public ColourRandomiser(IEnumerable<Colour> coloursToChooseFrom) {
		weightings = new VoxelUtilities.WeightedSelector<ColourWeight>();
		foreach(var colour in coloursToChooseFrom) {
			// Every listed colour gets weight 1, so each is equally likely; a colour outside the
			// eight fixed ones becomes an INVALID entry, which resolves to a random colour.
			weightings.Add(ColourToColourWeight(colour), 1);
		}
	}
	
	public ColourRandomiser(ManualWeightings[] manualWeightings) {
		weightings = new VoxelUtilities.WeightedSelector<ColourWeight>();
		foreach(var mw in manualWeightings) {
			weightings.Add(mw.colour, mw.weight);
		}
	}
		
	public ColourRandomiser(VoxelUtilities.WeightedSelector<ColourWeight> weightings) {
		this.weightings = weightings;
	}
	
	public void AddWeight(ColourWeight type, float weight) {
		// Zero and negative weights are dropped rather than added.
		if(weight <= 0) {
			return;
		}
		weightings.Add(type, weight);
	}
	
	public void RemoveWeight(ColourWeight weightToRemove) {
		weightings.Remove(weightToRemove);
	}

	/// <summary>
	/// Selects a colour in the same way as SelectColour, but will not return a colour which is in the ignoreList.
	/// 
	/// If the ignore list completely covers the outcomes of this colour randomiser, a random in the game is returned. 
	/// </summary>
	/// <returns>The colour not in list.</returns>
	/// <param name="ignoreList">Ignore list.</param>
	public Colour SelectColourNotInList(IEnumerable<Colour> ignoreList) {
		// Only fixed colours can land in this set, since ColourToColourWeight never yields
		// PREVIOUS_COLOUR, MOST_POPULAR or LEAST_POPULAR; those entries stay selectable and may
		// still resolve to an ignored colour.
		HashSet<ColourWeight> listOfColoursToIgnore = new HashSet<ColourWeight>();
		foreach(var colour in ignoreList) {
			listOfColoursToIgnore.Add(ColourToColourWeight(colour));
		}
		VoxelUtilities.WeightedSelector<ColourWeight> remainingWeightings = new  VoxelUtilities.WeightedSelector<ColourWeight>(weightings, listOfColoursToIgnore);
		// An empty result falls back to a random colour.
		if(!remainingWeightings.Any()) {
			return ColourUtils.RandomColour();
		}
		return GetColourWithWeightType(remainingWeightings.Select());
	}

	public Colour SelectColour() {
		return GetColourWithWeightType(weightings.Select());
	}
		
	public static ColourWeight ColourToColourWeight(Colour col) {
		switch(col) {
		case Colour.BLUE: return ColourWeight.BLUE;
		case Colour.GREEN: return ColourWeight.GREEN;
		case Colour.ORANGE: return ColourWeight.ORANGE;
		case Colour.PURPLE: return ColourWeight.PURPLE;
		case Colour.RED: return ColourWeight.RED;
		case Colour.YELLOW: return ColourWeight.YELLOW;
		case Colour.UNICORN: return ColourWeight.UNICORN;
		case Colour.GREY: return ColourWeight.GREY;
		default: return ColourWeight.INVALID;		
		}
	}
		
	public Colour GetColourWithWeightType(ColourWeight wt) {
		switch(wt) {
		case ColourWeight.INVALID: return ColourUtils.RandomColour();
		case ColourWeight.MOST_POPULAR: return GetMostPopularColour();
		case ColourWeight.LEAST_POPULAR: return GetLeastPopularColour();
		case ColourWeight.PREVIOUS_COLOUR: return GetPreviousColour();
		case ColourWeight.BLUE: return Colour.BLUE;
		case ColourWeight.GREEN: return Colour.GREEN;
		case ColourWeight.ORANGE: return Colour.ORANGE;
		case ColourWeight.PURPLE: return Colour.PURPLE;
		case ColourWeight.RED: return Colour.RED;
		case ColourWeight.YELLOW: return Colour.YELLOW;
		case ColourWeight.GREY: return Colour.GREY;
		case ColourWeight.UNICORN: return Colour.UNICORN;
		default: return Colour.INVALID;
		}	
	}
		
	private Colour GetPreviousColour() {
		return Scoring.lastCubesClearedEvent.colour;
	}
	
	private Colour GetMostPopularColour(IEnumerable<Colour> ignoreList = null) {
		int[] countedColors = CubeContainer.activeInstance.CalculateColourMap();
		// Starting at Int32.MinValue lets the first colour become the leader even with a count of
		// 0; the strict comparison keeps the lowest index on ties, so counts [2,5,5] give index 1.
		int highestColourFrequency = Int32.MinValue;
		int highestColourFrequencyIndex = 0;
		for(int thisColour = 0; thisColour < countedColors.Count(); thisColour++) {
			// The callers in this class pass no ignore list, so every colour is considered.
			bool thisColorIsNotIgnored = ignoreList == null || !ignoreList.Contains((Colour)thisColour);
			if(thisColorIsNotIgnored && countedColors[thisColour] > highestColourFrequency) {
				highestColourFrequency = countedColors[thisColour];
				highestColourFrequencyIndex = thisColour;
			}
		}
		// The winning index into the count array is mapped through Palette.Colours; an empty count
		// array leaves index 0.
		return Palette.Colours[highestColourFrequencyIndex];
	}
		
	private Colour GetLeastPopularColour(IEnumerable<Colour> ignoreList = null) {
		int[] countedColors = CubeContainer.activeInstance.CalculateColourMap();
		// Mirrors the most-popular search: counts [3,0,0] give index 1, the first of the tied
		// lowest.
		int lowestColourFrequency = Int32.MaxValue;
		int lowestColourFrequencyIndex = 0;
		for(int thisColour = 0; thisColour < countedColors.Count(); thisColour++) {
			bool thisColorIsNotIgnored = ignoreList == null || !ignoreList.Contains((Colour)thisColour);
			if(thisColorIsNotIgnored && countedColors[thisColour] < lowestColourFrequency) {
				lowestColourFrequency = countedColors[thisColour];
				lowestColourFrequencyIndex = thisColour;
			}
		}
		return Palette.Colours[lowestColourFrequencyIndex];
	}
}
