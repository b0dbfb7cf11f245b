/*
 * On Enable, adds an SSQuips sub-system to the container's current spawn system and enables it,
 * but only if that system is an SSBlended. It is added as mandatory, or as weighted using the pre-
 * and post-begin-play weights. Disable removes it from that same SSBlended and disables it. If the
 * current system is not an SSBlended, Enable does nothing and _enabled stays false.
 */
using UnityEngine;

public class BoostSpawnQuips : Boost {
	
	public float chanceToSpawnPreBeginPlayPerCube = 1.0f;
	public float chanceToSpawnPostBeginPlayPerCube = 1.0f;
	public bool isMandatory;
	public Quip.QuipType type;
	public float preBeginPlayWeight;
	public float postBeginPlayWeight;
	
	private SSQuips ss;
	private SSBlended ssBlended;
	
	public override void Enable ()
	{
		base.Enable ();
	
		ssBlended = scoring.cubeContainer.spawnManager.current as SSBlended;
		if(ssBlended != null){
			ss = new SSQuips(type, chanceToSpawnPreBeginPlayPerCube, chanceToSpawnPostBeginPlayPerCube);
			if(isMandatory){
				ssBlended.AddMandatorySubSystem(ss);
			} else {
				ssBlended.AddWeightedSubSystem(ss, preBeginPlayWeight, postBeginPlayWeight);
			}
			ss.Enable();
			_enabled = true;
		}
	}
	
	public override void Disable ()
	{
		base.Disable ();
		// The SSBlended it was added to, even when another system is on top by now.
		if(ssBlended != null){
			if(isMandatory){
				ssBlended.RemoveMandatorySubSystem(ss);
			} else {
				ssBlended.RemoveWeightedSubSystem(ss);
			}
			ss.Disable();
			ss = null;
			_enabled = false;
		}
	}
}
