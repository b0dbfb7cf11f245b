/*
 * Cancels any cube moves held by a finger, slows time briefly, zooms the camera out and back, then
 * waits. It then detonates every cube in the attached cube's row and column. DoActivation runs
 * BombLine as a nested coroutine, so activation ends only after the detonation call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class Quip_BombLine : Quip
{
	public override QuipType Type
	{
		get { return QuipType.BOMBLINE; }
	}
	
	protected override IEnumerator DoActivation(CubeInteraction interaction, float speedModifier)
	{
		// Must cancel cube movements with finger on the table!
		TouchInput.activeInstance.CancelAllCubeInteractions();
				
		yield return StartCoroutine(BombLine(interaction, speedModifier));
	}

	public IEnumerator BombLine(CubeInteraction interaction, float speedModifier)
	{
		CubeContainer cc = CubeContainer.activeInstance;

		TimeManager.instance.TweenTimeScale(1f, 0.5f, 0.05f * speedModifier, 0f);
		TimeManager.instance.TweenTimeScale(0.5f, 1f, 0.05f * speedModifier, 0.90f * speedModifier);
		CameraController.activeInstance.ZoomDeltaPosAndBack(new Vector3(0f, -15.3f, 0f), 2f, true);

		yield return StartCoroutine(QuipHelper.WaitASecond(speedModifier));
		// Union drops duplicates, so the attached cube is detonated once even though it lies in
		// both its row and its column.
		IEnumerable<Cube> allCubes = cc.GetCubesInRow(cubeAttachedTo.row).Union(cc.GetCubesInColumn(cubeAttachedTo.column));
		QuipHelper.DetonateCubes(allCubes, interaction, Type);
	}
}
