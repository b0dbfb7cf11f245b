/*
 * Abstract ScriptableObject implementing ISS, so a spawn system can be stored as an asset while
 * callers use the interface.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VoxelCollections;

public abstract class ISSScriptableSpawnSystem : ScriptableObject, ISS {
	public abstract  void Enable();
	public abstract void Disable();
	public abstract void ChooseColoursForCubes(GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace);
	public abstract void ChooseColoursForTable(GridStorage<Cube> table);
}
