using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grey start that brings the colours in as groups clear. The round starts with a few of the
/// palette's colours and every other cube grey; each cleared group allows more colours. Refilled
/// cubes, and the grey cubes beside them, take allowed colours. OnComplete is raised once no grey
/// cube is left.
/// </summary>
public class SSIntroduceColoursWithGrey : ISSScriptableSpawnSystem
{
	public int numberOfStartingColours = 2;
	public int numberOfColoursToAddPerClear = 1;

	public event Action OnComplete;

	List<Colour> allowedColours;
	List<Colour> disallowedColours;

	public override void Enable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised += HandleOnAfterGroupFinalised;

		disallowedColours = new List<Colour> (CubeContainer.activeInstance.palette.ActiveColours ());
		disallowedColours.Shuffle ();
		allowedColours = disallowedColours.GetRange (0, numberOfStartingColours);
		disallowedColours.RemoveRange (0, numberOfStartingColours);
	}

	public override void Disable ()
	{
		GroupActivationHandler.OnAfterGroupFinalised -= HandleOnAfterGroupFinalised;
	}

	void HandleOnAfterGroupFinalised (CubesCleared cleared)
	{
		int count = Mathf.Min (numberOfColoursToAddPerClear, disallowedColours.Count);
		allowedColours.AddRange (disallowedColours.GetRange (0, count));
		disallowedColours.RemoveRange (0, count);
	}

	public override void ChooseColoursForTable (GridStorage<Cube> table)
	{
		Palette palette = CubeContainer.activeInstance.palette;
		foreach (Cube cube in table) {
			Colour colour = palette.RandomColour;
			cube.SetColour (allowedColours.Contains (colour) ? colour : Colour.GREY);
		}
	}

	public override void ChooseColoursForCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		List<Cube> greysBeside = new List<Cube> ();
		foreach (Cube cube in CubeContainer.activeInstance.GetCubesAdjacentToGroup (cubesToReplace)) {
			if (cube.colour == Colour.GREY) {
				greysBeside.Add (cube);
			}
		}
		foreach (Cube cube in cubesToReplace) {
			cube.SetColour (allowedColours.RandomItem ());
		}
		foreach (Cube cube in greysBeside) {
			cube.SetColour (allowedColours.RandomItem ());
		}

		if (OnComplete != null && !table.Any (cube => cube.colour == Colour.GREY)) {
			OnComplete ();
		}
	}
}
