/*
 * Abstract asset contract for enabling, disabling and spawning quips on respawned cubes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class IQSS : ScriptableObject {
	public abstract void Enable();
	public abstract void Disable();
	public abstract void SpawnQuips(IEnumerable<Cube> respawnedCubes);
}
