/*
 * Holds a weighted list of doodad prefabs for one colour and hands out random picks from a shuffle
 * bag. The bag is built on first use and is never rebuilt after that.
 */
using System;
using VoxelCollections;
using UnityEngine;

public class DoodadRandomSpawn : ScriptableObject {
	
	[Serializable]
	public class DoodadWeighting {
		public Doodad doodad;
		public int spawnWeighting;
	}
	
	[SerializeField, HideInInspector]
	DoodadWeighting[] doodadSpawns;

	//Accumulate here that first time it is get
	ShuffleBagCollection<Doodad> _bag;
	
	
	/// <summary>
	/// DoodadSpawnController spawns when Random.value is below this, so 0.1 gives about one cube in
	/// ten.
	/// </summary>
	public float chanceToSpawnPerCube = 0.1f;
	
	private ShuffleBagCollection<Doodad> bag {
		get {
			if (_bag == null) {
				_bag = new ShuffleBagCollection<Doodad>();
				foreach (var w in doodadSpawns) {
					// Entries with no prefab or with a weight of zero or less are left out of the
					// bag.
					if (w.doodad != null && w.spawnWeighting > 0) {
						_bag.Add(w.doodad, w.spawnWeighting);
					}
				}
			}
			return _bag;
		}
	}
	
	public Doodad GetDoodad(DoodadType doodadType) {
		// Returns the first bag item of the given type, or null when none matches.
		foreach (Doodad item in this.bag) {
			if (item.type == doodadType) {
				return item;
			}
		}
		return null;
	}
	public Doodad GetDoodadSpawn() {
		return bag.Next();
	}
}
