using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One per colour. Every doodad this group spawns is tracked in aliveDoodads, and each kill path
/// removes it from there.
/// </summary>
public class DoodadGroup : ScriptableObject {
	
	[Serializable]
	public class DoodadParams {
		[SerializeField, HideInInspector]
		public string editorDescription;
		
		public Doodad doodadTemplate;
		
		[SerializeField, HideInInspector]
		public Doodads.MultiRule rules;
		
		[HideInInspector, SerializeField]
		public int key;
	}
	public DoodadParams[] doodads;
	
	public int minGroupSize = 2;
	
	private List<Doodad> aliveDoodads;
	
	/// <summary>
	/// Kills doodads from a previous run before the list is replaced. Keys are then numbered from 1
	/// in array order, and spawned doodads carry their key as uniqueId, so reordering doodads
	/// changes which entry a live doodad belongs to.
	/// </summary>
	public void Init() {
		if (aliveDoodads != null) {
			KillAllDoodads();
		}
		int count = 0;
		foreach (var d in doodads) {
			d.key = ++count;
		}
		aliveDoodads = new List<Doodad>();
	}
	
	public void ClearAllDoodads() {
		KillAllDoodads();
	}
	
	public void CubesDidClear(List<Cube> clearedCubes) {
		//Clear the doodads
		KillAllDoodads();
	}
	
	public IEnumerable<Doodad> GetDoodadsOnGroup(IEnumerable<Cube> group) {
		return GetDoodadsCurrentlyOnGroup(group);
	}
	
	List<Doodad> GetDoodadsOnCube(Cube c) {
		return GetDoodadsCurrentlyOnGroup(new[] { c });
	}
	
	/// <summary>
	/// One destroyed (Unity-null) entry clears the whole group and returns an empty list rather
	/// than a partial one.
	/// </summary>
	List<Doodad> GetDoodadsCurrentlyOnGroup(IEnumerable<Cube> cubeGroup) {
		List<Doodad> doodads = new List<Doodad>();
		foreach (var d in aliveDoodads) {
			if (d == null) {
				Debug.LogError("NULL DOODAD IN GROUP");
				ClearAllDoodads();
				return new List<Doodad>();
			}
			
			if (d.IsOnCubeInGroup(cubeGroup)) {
				doodads.Add(d);
			}
		}
		return doodads;
	}
	
	/// <summary>
	/// Entries run in array order and earlier ones take priority. Each keeps at most one doodad on
	/// a cube its rules accept and kills the rest of its key. It then spawns on a free matching
	/// cube, or displaces a doodad of a key not yet satisfied in this pass.
	/// </summary>
	public void UpdateDoodadsForGroup(CubeGroup cubeGroup) {
		
		List<Doodad> doodadsOnGroup = GetDoodadsCurrentlyOnGroup(cubeGroup);
		
		//If its too small, then clear all and return
		if (cubeGroup.Size < minGroupSize) {
			foreach (Doodad doodad in doodadsOnGroup) {
				KillDoodad(doodad);
			}
			return;
		}
		
		HashSet<int> placedKeys = new HashSet<int>();
		//Foreach set of doodads to spawn:
		foreach (var p in doodads) {
			if (p.rules == null) {
				continue;
			}
			
			//Get the candidate cubes for this new doodad spawn
			IEnumerable<Cube> possibleTargets = p.rules.ProcessRule(cubeGroup.cubes);
			bool placedABit = false;
			List<Doodad> doodadsWithKeyAndInvalid = new List<Doodad>();
			// Only the first doodad of this key on an accepted cube survives; duplicates and
			// doodads on cubes the rules now reject are killed.
			foreach (Doodad doodad in doodadsOnGroup.Where(d => d.uniqueId == p.key)) {
				if (!placedABit && doodad.IsOnCubeInGroup(possibleTargets)) {
					placedABit = true;
				} else {
					doodadsWithKeyAndInvalid.Add(doodad);
				}
			}
			
			foreach (var doodad in doodadsWithKeyAndInvalid) {
				KillDoodad(doodad);
				doodadsOnGroup.Remove(doodad);
			}
			
			if (!placedABit && possibleTargets.Any()) {
				//Can we pick a valid cube on which to spawn it?
				var candidates = GetDoodadsCurrentlyOnGroup(possibleTargets);
				// Matching cubes that carry no doodad of this group.
				var unaccounted = possibleTargets.Except(candidates.Select(dood => dood.GetCube()));
				
				if (unaccounted.Any()) {
					//Spawn a new one
					AddDoodadToGroup(p, unaccounted);
					placedABit = true;
				} else {
					// Keys already satisfied in this pass are never displaced, so a later entry
					// cannot undo an earlier one.
					var usableDoodads = candidates.Where(dood => !placedKeys.Contains(dood.uniqueId));
					if (usableDoodads.Any()) {
						var switchDood = usableDoodads.First();
						var cube = switchDood.GetCube();
						KillDoodad(switchDood);
						doodadsOnGroup.Remove(switchDood);
						AddDoodadToGroup(p, new List<Cube>{cube});
						placedABit = true;
					}
				}
			}
			
			//Record if this key was satisfied
			if (placedABit) {
				placedKeys.Add(p.key);
			}
			
		}
	}
	
	public void CubeWasPickedUp(Cube cube) {
		//If we pick up the cube, we want to kill any non-scaleable doodads that had been on it
		//This is so that when we redistrobute the cubes, the doodads are all in the correct places
		foreach (var dood in GetDoodadsOnCube(cube).Where(d => !d.isScaleable)) {
			KillDoodad(dood);
		}
	}
	
	public void ClearAnyDoodadsOnCubes(IEnumerable<Cube> cubesToClear) {
		var doodadsOnCubes = GetDoodadsCurrentlyOnGroup(cubesToClear);
		
		//Now kill the doodads on those cubes, its a duck hunt
		foreach (Doodad doodad in doodadsOnCubes) {
			KillDoodad(doodad);
		}
	}
	
	void KillAllDoodads() {
		//Make a copy list, as KillDoodad removes from the alive list
		var list = new List<Doodad>(aliveDoodads);
		foreach (Doodad doodad in list) {
			if (doodad != null) {
				KillDoodad(doodad);
			}
		}	
		// Drops the null entries the loop skipped.
		aliveDoodads.Clear();
	}
	
	/// <summary>
	/// An untracked doodad is still destroyed; the error is only logged.
	/// </summary>
	void KillDoodad(Doodad d) {
		if (!aliveDoodads.Remove(d)) {
			Debug.LogError("Tried to kill a doodad that doesnt exist in the AliveList");
		}
		d.DetachFromCubeAndDestroy();
	}
	
	void AddDoodadToGroup(DoodadParams p, IEnumerable<Cube> cubeGroup) {
		//Construct
		var spawn = Instantiate(p.doodadTemplate) as Doodad;
		
		if (spawn != null) {
			//Attach to Cube
			var cuba = GetUnusedCubeInGroup(cubeGroup);
			if (cuba != null) {
				spawn.uniqueId = p.key;
				
				aliveDoodads.Add(spawn);
				spawn.AttachToCube(cuba);
			}
			
		} else {
			Debug.LogError("Cant build template: " + p.doodadTemplate);
		}
	}
	
	/// <summary>
	/// Shuffled so the choice among free cubes is random. A cube counts as used if any live doodad
	/// of this group sits on it. Null when every cube is used.
	/// </summary>
	Cube GetUnusedCubeInGroup(IEnumerable<Cube> cubes) {
		var list = new List<Cube>(cubes);
		ListUtils.Shuffle(list);
		
		foreach (var cube in list) {
			bool usedCube = false;
			foreach (var dood in aliveDoodads) {
				if (dood != null && dood.IsOnCube(cube)) {
					usedCube = true;
					break;
				}
			}
			
			if (!usedCube) {
				return cube;
			}
		}
		Debug.LogError("All cubes are being used");
		return null;
	}
	
}
