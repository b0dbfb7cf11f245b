/*
 * On activation, attaches a quip type picked at random from quipList to the attached cube and
 * finishes in the same call. Repeated picks of the same type are possible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quip_QuipGiver : Quip {
	
	#region Inspector configuration
	
	public Quip.QuipType[] quipList = {
		QuipType.INSTANT_GROUP,
		QuipType.PAINTER_SQUARE,
		QuipType.BOMBSQUARE,
		QuipType.BOMBSOLOS,
	};
	#endregion

	public override QuipType Type { get { return QuipType.QUIP_GIVER; }}
	
	protected override IEnumerator DoActivation (CubeInteraction interaction, float speedModifier) {
		
		// I'm cruel
		cubeAttachedTo.AttachQuip(ListUtils.RandomItem(quipList));
		
		yield break;
	}
	
}
