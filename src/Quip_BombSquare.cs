/*
 * Cancels finger-held cube moves, tweens the time scale down and back, zooms the camera out and
 * back, and waits. It then detonates the cubes that CubeContainerUtils gives for the attached
 * cube. DoActivation yields on Bomb, so activation completes only after the detonation has been
 * requested.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Quip_BombSquare : Quip
{
	public override QuipType Type
	{
		get { return QuipType.BOMBSQUARE; }
	}
	
	protected override IEnumerator DoActivation(CubeInteraction interaction, float speedModifier)
	{
		// Must cancel cube movements with finger on the table!
		TouchInput.activeInstance.CancelAllCubeInteractions();

		yield return StartCoroutine(Bomb(interaction, speedModifier));
	}

	public IEnumerator Bomb(CubeInteraction interaction, float speedMod)
	{
		CubeContainer cc = CubeContainer.activeInstance;

		//Slowdown Time
		TimeManager.instance.TweenTimeScale(1f, 0.5f, 0.05f * speedMod, 0f);
		TimeManager.instance.TweenTimeScale(0.5f, 1f, 0.05f * speedMod, 0.90f * speedMod);

		//Zoom camera out
		CameraController.activeInstance.ZoomDeltaPosAndBack(new Vector3(0f, -15.3f, 0f), 2f, true);

		//Wait a bit
		yield return StartCoroutine(QuipHelper.WaitASecond(speedMod));


		// The set of cubes is fetched after the wait, so it reflects the board as it stands at
		// detonation time.
		IEnumerable<Cube> allCubes = CubeContainerUtils.GetCubesSurrounding(cc, cubeAttachedTo);
		
		// Boom boom boom!
		QuipHelper.DetonateCubes(allCubes, interaction, Type);

	}
}
