/*
 * Abstract base for the components that decide where doodads go, with shared helpers for
 * one-doodad-per-cube spawning. SpawnDoodadOnCube creates the doodad and wires it to the cube's
 * group and colour events, and ClearDoodadOnCube reverses that wiring before destroying it.
 * Subclasses drive these helpers from their event handlers.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public abstract class DoodadSelector : MonoBehaviour {
	
	public bool spawnImmediately = false;
	
	public abstract void Init();
	
	public abstract void CubesDidRegroup();
	
	public abstract void HandleOnCubesPickedUp(IEnumerable<Cube> cubes);
	
	public abstract void CubesRespawned(List<Cube> cubes);
	
	public abstract void ClearDoodads();
	
	public abstract IEnumerable<Doodad> GetDoodadsOnGroup(CubeGroup group);
	
	protected void SpawnDoodadOnCube(Doodad doodad, Cube cube) {
		if (doodad == null) {
			return;
		}
		// The cube's doodad field enforces at most one doodad per cube; a second spawn only logs
		// an error.
		if (cube.doodad == null) {
			Doodad d = Instantiate(doodad) as Doodad;
			if (spawnImmediately) {
				// A scaling time of zero skips the doodad's grow-in.
				d.timeToScale = 0.0f;
			}
			d.AttachToCube(cube);
			cube.doodad = d;
			
			//We want to kill the doodad on this cube if it changes colour (eg, from a super ink hit)
			cube.GroupChangedEvent += d.HandleCubeChangedGroup;
			cube.colorChangedEvent += HandleColorChangedEvent;
		} else {
			Debug.LogError("Adding doodad to cube that already has one!");
		}
	}

	/// <summary>
	/// Any colour change on the cube removes its doodad; subclasses can override this.
	/// </summary>
	protected virtual void HandleColorChangedEvent (Cube c, Colour obj) {
		ClearDoodadOnCube(c);
	}
	
	protected void ClearDoodadOnCube(Cube cube) {
		if (cube.doodad != null) {
			if (spawnImmediately) {
				cube.doodad.timeToScale = 0.0f;
			}
			// Unsubscribing must happen before cube.doodad is set to null, because the handler to
			// remove is read from it.
			cube.GroupChangedEvent -= cube.doodad.HandleCubeChangedGroup;
			//unsubscribe from the change of colour event
			cube.colorChangedEvent -= HandleColorChangedEvent;
			
			cube.doodad.DetachFromCubeAndDestroy();
			cube.doodad = null;
		}
		
	}
}
