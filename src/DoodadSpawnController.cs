/*
 * Spawns doodads at random on cubes, one colour's DoodadRandomSpawn per colour, and stores each
 * doodad in the cube's own doodad field. On respawn it clears the respawned cubes and then rolls
 * each eligible cube against its colour's spawn chance. It can also put one HEAD doodad per colour
 * on every newly spawned table. Painting a cube removes its doodad whatever the new colour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class DoodadSpawnController : DoodadSelector {
	
	public DoodadRandomSpawn Red;
	public DoodadRandomSpawn Orange;
	public DoodadRandomSpawn Yellow;
	public DoodadRandomSpawn Blue;
	public DoodadRandomSpawn Green;
	public DoodadRandomSpawn Purple;
	
	CubeContainer cubeContainer;
	
	public bool newTablesAlwaysHaveHeads;
	
	public IEnumerable<DoodadRandomSpawn> DoodadGroups {
		get {
			return new List<DoodadRandomSpawn>() {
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
		CubeContainer.AboutToPaintCubesNewColour += HandleAboutToPaintCubesNewColour;
		SpawnSystemManager.DidSpawnNewTable += HandleSpawnManagerDidSpawnNewTable;
	}
	
	public void OnDestroy () {
		CubeContainer.AboutToPaintCubesNewColour -= HandleAboutToPaintCubesNewColour;
		SpawnSystemManager.DidSpawnNewTable -= HandleSpawnManagerDidSpawnNewTable;
	}
	
	void HandleSpawnManagerDidSpawnNewTable (GridStorage<Cube> table) {
		// The table is shuffled, so the head goes on a random cube of each colour. GREY is
		// pre-seeded and therefore never gets one, and disabled cubes are skipped. For example, a
		// table of red, blue and grey cubes gets exactly one head on a red cube and one on a blue
		// cube.
		if (newTablesAlwaysHaveHeads) {
			var tableStored = ListUtils.ToList(table);
			ListUtils.Shuffle(tableStored);
			var knownColours = new List<Colour>(7){ Colour.GREY };
			foreach (var c in tableStored) {
				if (!c.disabled && !knownColours.Contains(c.colour)) {
					knownColours.Add(c.colour);
					var spawn = GetSpawnForColour(c.colour);
					// Colours without a spawn table, or tables with no HEAD doodad, get nothing.
					if (spawn != null) {
						var doodad = spawn.GetDoodad(DoodadType.HEAD);
						if (doodad != null) {
							SpawnDoodadOnCube(doodad, c);
						}
					}
				}
			}
		}	
	}
	
	void HandleAboutToPaintCubesNewColour (IEnumerable<Cube> cubes, Colour newColour) {
		foreach (var c in cubes) {
			// Unlike DoodadGroupSelector, every painted cube is cleared, even one already of the
			// new colour.
			ClearDoodadOnCube(c);
		}
	}
	
	public override void CubesDidRegroup () {
		
	}
	
	public override void HandleOnCubesPickedUp (IEnumerable<Cube> cubes) {
		
	}
	
	public override void CubesRespawned(List<Cube> cubes) {
		
		// Old doodads are removed first, so every respawned cube starts empty before the spawn
		// roll.
		ClearDoodadsOnGroup(cubes);
		
		// Cubes that have quips or are disabled never receive a random doodad.
		var cubesToSpawn = cubes.Where(c => !c.HasQuips && !c.disabled);
		foreach (var cube in cubesToSpawn) {
			DoodadRandomSpawn spawn = GetSpawnForColour(cube.colour);
			if (spawn != null && Random.value < spawn.chanceToSpawnPerCube) {
				SpawnDoodadOnCube(spawn.GetDoodadSpawn(), cube);
			}
		}
	}
	
	public override void ClearDoodads() {
		
		ClearDoodadsOnGroup(CubeContainer.activeInstance.table);
	}
	
	void ClearDoodadsOnGroup(IEnumerable<Cube> cubes) {
		foreach (var c in cubes) {
			ClearDoodadOnCube(c);
		}
	}
	
	public override IEnumerable<Doodad> GetDoodadsOnGroup(CubeGroup group) {
		var doodads = new List<Doodad>();
		// Reads each cube's own doodad field, so only doodads spawned through SpawnDoodadOnCube
		// are found.
		foreach (var cube in group) {
			if (cube.doodad != null) {
				doodads.Add(cube.doodad);
			}
		}
		return doodads;
	}
	
	/// <summary>
	/// Returns null for colours without a table, such as GREY, and callers skip those.
	/// </summary>
	DoodadRandomSpawn GetSpawnForColour(Colour col) {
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
