/*
 * Runs a spawn system that begins each round with a few random colours allowed and unlocks more as
 * groups are cleared. Enable shuffles every colour and splits off numberOfStartingColours into
 * allowedColours; the rest go to disallowedColours. Each scored clear moves up to
 * numberOfColoursToAddPerClear random colours across. Respawned cubes take a random allowed
 * colour, while a full-table spawn turns cubes given a still-locked colour grey. Enable must run
 * before the other overrides, since Disable nulls both lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

[System.Serializable]
public class ISSStartWithGreyAndAddColours : SSBaseSpawnSystemWithQuips
{
	public List<Colour> allowedColours;
	public List<Colour> disallowedColours;

	public int numberOfStartingColours = 1;
	public int numberOfColoursToAddPerClear = 1;
	public bool dontRespawnClearedColour = true;
	
	public override void Enable ()
	{
		base.Enable();

		disallowedColours = new List<Colour>(ColourUtils.Colours);

		ListUtils.Shuffle(disallowedColours);

		// GetRange and RemoveRange throw if numberOfStartingColours is larger than the number of
		// colours.
		allowedColours = disallowedColours.GetRange(0, numberOfStartingColours);
		disallowedColours.RemoveRange(0, numberOfStartingColours);
	}

	public override void Disable ()
	{
		base.Disable ();
		disallowedColours = null;
		allowedColours = null;
	}

	protected override void HandleScoringOnCubesCleared (CubesCleared cleared)
	{
		base.HandleScoringOnCubesCleared(cleared);

		for (int i = 0; i < numberOfColoursToAddPerClear; ++i)
		{
			// Once every colour is unlocked, the remaining iterations do nothing.
			if (disallowedColours.Count() > 0)
			{
				Colour colourToAdd = ListUtils.RandomItem(disallowedColours);
				disallowedColours.Remove(colourToAdd);
				allowedColours.Add(colourToAdd);
			}
		}
	}

	protected override void SpawnCubes (IEnumerable<Cube> cubesToReplace, SpawningTools spawningTool, CubesCleared lastCubesClearedEvent)
	{
		// The exclusion comes from the first replaced cube only, so cubesToReplace must not be
		// empty.
		Colour spawnExclusion = cubesToReplace.First().colour;

		Colour spawnColour;

		// A copy is used so that removing the exclusion leaves allowedColours untouched for later
		// clears.
		var localAllowedColours = new List<Colour>(allowedColours);

		if (dontRespawnClearedColour && localAllowedColours.Contains(spawnExclusion))
		{
			localAllowedColours.Remove(spawnExclusion);
		}

		foreach (Cube cube in cubesToReplace)
		{
			spawnColour = ListUtils.RandomItem(localAllowedColours);

			cube.SetColour(spawnColour);
		}
	}

	public override void ChooseColoursForTable (GridStorage<Cube> table)
	{
		Palette palette = CubeContainer.activeInstance.palette;

		Colour spawnColour;

		foreach (Cube cube in table)
		{
			spawnColour = palette.RandomColour;

			cube.SetColour(spawnColour);

			// The cube is coloured from the palette first, then overwritten with grey if that
			// colour is still locked.
			if (disallowedColours.Contains(spawnColour))
			{
				cube.SetColour(Colour.GREY);
			}
		}

		Debug.Log("just spanwed the table");
	}



}
