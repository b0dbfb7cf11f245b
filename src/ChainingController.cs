/*
 * Decides, clear by clear, whether the next spawn should form a chain, and keeps a countdown of
 * the chain's length between calls. WillChain first requires a whole-colour clear, then either
 * counts down an active chain or rolls against a group-size curve to start one, drawing the new
 * length from a weighted bag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VoxelCollections;
using pumpkin.events;

// Moved this to it's own script to compartmentalize, took almost all the stuff out of manager
public class ChainingController : ScriptableObject {
	public AnimationCurve chanceOfChainForGroupSize;
	public bool makeBiggestPossible;
	public bool onlyChainWholeColour = true;
	
	public int[] weightingsOfChainsInARow;
	
	private int chainsInARow = 0;
	
	private ShuffleBagCollection<int> _bagOfChainWeightings = null;
	
	/// <summary>
	/// Built once on first use, so later edits to the weights are ignored; index i is the chain
	/// length, and it is added only when its weight is positive.
	/// </summary>
	private ShuffleBagCollection<int> bagOfChainWeightings {
		get {
			if(_bagOfChainWeightings == null) {
				_bagOfChainWeightings = new ShuffleBagCollection<int>();
				for(int i = 0; i < weightingsOfChainsInARow.Length; i++) {
					int w = weightingsOfChainsInARow[i];
					if(w > 0) {
						_bagOfChainWeightings.Add(i, weightingsOfChainsInARow[i]);
					}
				}
			}
			return _bagOfChainWeightings;
		}
	}
	
	public bool WillChain(int groupSize, bool wholeColour) {
		if(onlyChainWholeColour && !wholeColour) {
			return BreakChain();
		}
		
		if(IsInChain()) {
			return ContinueChain();
		}
		
		float r = Random.value;
		float p = chanceOfChainForGroupSize.Evaluate(groupSize);
		if(r < p) {
			return StartNewChain();
		}
		return BreakChain();
	}
	
	public List<Cube> SpawnChainableGroup(IEnumerable<Cube> cubes, SpawningTools spawningTool) {
		return spawningTool.SpawnCubesIntoBiggestGroup(cubes, !makeBiggestPossible);
	}

	
	private bool IsInChain() {
		return chainsInARow > 0;
	}
	
	/// <summary>
	/// A drawn length of 0 returns false at once; a drawn 3 returns true now, then true, true,
	/// false on the next three calls.
	/// </summary>
	private bool StartNewChain() {
		chainsInARow = bagOfChainWeightings.Next();
		return IsInChain();
	}
	
	private bool BreakChain() {
		chainsInARow = 0;
		return false;
	}
	
	private bool ContinueChain() {
		chainsInARow--;
		return IsInChain();
	}
}
