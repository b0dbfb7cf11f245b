/*
 * Keeps freshly respawned cubes hidden for a time that depends on how many cubes are involved.
 * After a group is finalised, the curve value for the group's cube count is written into the
 * container's scale-up delay. When cubes respawn, SlowDown hides them and starts a coroutine that
 * shows them again after the curve value for the respawned count. The container's delay is then
 * reset to zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// This component will make the cubes invisible for some time after clearing.
/// </summary>
public class HideCubesOnClearCubes : MonoBehaviour {

	protected CubeContainer cubeContainer;

	public AnimationCurve hideCubesForTime;
	
	private void Start() {
		this.cubeContainer = GameManager.activeInstance.cubeContainer;
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
		CubeContainer.OnCubesRespawned += HandleCubeContainerOnCubesRespawned;
	}
	
	private void OnDestroy() {
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		CubeContainer.OnCubesRespawned -= HandleCubeContainerOnCubesRespawned;
	}

	void HandleScoringOnCubesCleared (CubesCleared cleared) {
		cubeContainer.cubeScaleUpDelay = hideCubesForTime.Evaluate(cleared.group.cubes.Count);
	}

	void HandleCubeContainerOnCubesRespawned (List<Cube> cubes) {
		this.SlowDown(cubes);
		cubeContainer.cubeScaleUpDelay = 0;
	}

	protected void SlowDown(List<Cube> cubes) {
		var size = cubes.Count;
		var hideCubesFor = hideCubesForTime.Evaluate(size);

		// A curve value of zero or below hides nothing and starts no coroutine, so the cubes stay
		// visible.
		if (hideCubesFor > 0) {
			foreach (var c in cubes) {
				c.HideCube();
			}
			StartCoroutine(ShowCubesAgain(hideCubesFor, cubes));
		}
	}

	protected IEnumerator ShowCubesAgain (float hideCubesFor, List<Cube> cubes) {
		yield return new WaitForSeconds(hideCubesFor);

		// A restart or quit may have destroyed the cubes meanwhile.
		foreach (var c in cubes) {
			if (c != null) c.ShowCube();
		}
	}

}
