/*
 * Adds additionalTime seconds to the game timer on activation, then waits until the end of the
 * frame before the activation finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quip_MoreTime : Quip {
	
	#region Inspector config
	
	public float additionalTime = 2f;
	
	#endregion

	public override QuipType Type { get { return QuipType.MORE_TIME; }}

	protected override System.Collections.IEnumerator DoActivation (CubeInteraction interaction, float speedModifier) {

		GameManager.activeInstance.timeManager.AddTime(additionalTime);
		
		yield return new WaitForEndOfFrame();
	}
	
}
