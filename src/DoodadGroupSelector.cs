/*
 * Routes cube events to one DoodadGroup per colour. Init initialises the six colour groups and
 * subscribes to painting and pick-up events, and regroup or respawn calls rebuild every colour
 * group's doodads through UpdateAll. GetGroupForColour yields null for colours without a group, so
 * cubes of those colours are skipped. InvalidGroup never appears in DoodadGroups, so nothing here
 * initialises, updates or clears it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class DoodadGroupSelector : DoodadSelector {
	
	public DoodadGroup Red;
	public DoodadGroup Orange;
	public DoodadGroup Yellow;
	public DoodadGroup Blue;
	public DoodadGroup Green;
	public DoodadGroup Purple;
	public DoodadGroup InvalidGroup;
	
	public IEnumerable<DoodadGroup> DoodadGroups {
		get {
			// Only the six colour fields are listed, and each must be assigned, because Init and
			// the clearing loops call into them without a null check.
			return new List<DoodadGroup>() {
				Red,
				Orange,
				Yellow,
				Blue,
				Green,
				Purple,
			};
		}
	}
	
	public override void Init () {
		foreach (var d in DoodadGroups) {
			d.Init();
		}
		
		CubeContainer.AboutToPaintCubesNewColour += HandleAboutToPaintCubesNewColour;
		TouchInput.OnCubesPickedUp += HandleOnCubesPickedUp;
	}
	
	void OnDestroy() {
		CubeContainer.AboutToPaintCubesNewColour -= HandleAboutToPaintCubesNewColour;
		TouchInput.OnCubesPickedUp -= HandleOnCubesPickedUp;
	}
	
	/// <summary>
	/// Cubes that already have the new colour keep their doodads; the rest are cleared from every
	/// colour group, not only their own.
	/// </summary>
	void HandleAboutToPaintCubesNewColour (IEnumerable<Cube> cubes, Colour newColour) {
		//Clear all doodads with a different colour to the new colour
		ClearAnyDoodadsOnCubes(cubes.Where(c => c.colour != newColour));
	}
	
	public override void CubesDidRegroup() {
		UpdateAll();
	}
	
	public override void HandleOnCubesPickedUp (IEnumerable<Cube> cubes) {
		foreach (var cube in cubes) {
			GetGroupForColour(cube.colour)?.CubeWasPickedUp(cube);
		}
	}
	
	public override void CubesRespawned(List<Cube> cubes) {
		//Do the old colours first
		foreach (var cube in cubes) {
			// CubesDidClear kills every doodad in that colour's group. When several cubes share a
			// previous colour, the later calls clear an already empty list. UpdateAll then places
			// doodads for the new layout.
			GetGroupForColour(cube.previousColour)?.CubesDidClear(cubes);
		}
		
		//And then update
		UpdateAll();
	}
	
	public override void ClearDoodads() {
		foreach (var d in DoodadGroups) {
			d.ClearAllDoodads();
		}
	}
	
	public override IEnumerable<Doodad> GetDoodadsOnGroup(CubeGroup group) {
		// Colours without a group give an empty list rather than null.
		return GetGroupForColour(group.colour)?.GetDoodadsOnGroup(group) ?? new List<Doodad>();
	}
	
	/// <summary>
	/// Each colour group first updates its own cube group. Then cubes in groups with Count of 2 or
	/// less lose their doodads in every colour group, even where that colour's minGroupSize let
	/// them be placed.
	/// </summary>
	void UpdateAll() {
		var cubeGroups = CubeContainerUtils.GetGroupsOfColours(CubeContainer.activeInstance, 1);
		foreach (var d in cubeGroups){
			GetGroupForColour(d.colour)?.UpdateDoodadsForGroup(d);
		}
		
		//Clear any too small groups
		ClearAnyDoodadsOnCubes(cubeGroups.Where(g => g.Count <= 2).SelectMany(g => g.cubes));
	}
	
	void ClearAnyDoodadsOnCubes(IEnumerable<Cube> cubesToClear) {
		if (cubesToClear.Any()) {
			foreach (var d in DoodadGroups) {
				d.ClearAnyDoodadsOnCubes(cubesToClear);
			}
		}
	}
	
	DoodadGroup GetGroupForColour(Colour col) {
		switch(col) {
			case Colour.RED:
			return Red;
			case Colour.ORANGE:
			return Orange;
			case Colour.YELLOW:
			return Yellow;
			case Colour.GREEN:
			return Green;
			case Colour.BLUE:
			return Blue;
			case Colour.PURPLE:
			return Purple;
		}
		return null;
	}
}
