/*
 * Spawns replacement cubes like the whole-colour skill system, but sets the grouping size and the
 * chain settings from a luck roll. Enable rolls new luck values, which stay fixed until the next
 * Enable. Each roll and each Disable is announced through the static LuckValueSelected event.
 * SpawnCubes groups cubes through the selected chainSettings or through neighbour colours and
 * colours the rest separately.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SSSkillWeightedBonusForWholeColourWithLuck : SSBaseSpawnSystemWithQuips
{
	public bool dontRespawnClearedColour;
	public bool dontRespawnClearedWholeColour;

	[SerializeField]
	private AnimationCurve luckyNumCubesToGroup;

	[SerializeField]
	private AnimationCurve unluckyNumCubesToGroup;
	
	[SerializeField]
	public AnimationCurve randomDistribution;
	
	public float groupingLuckAfterDistribution;
	public float currentLuck;
	
	[SerializeField]
	public float chainingLuckAfterDistribution;

	public AnimationCurve chainSettingDistributionByIndex;
	public ChainingController[] chainSettingChoices;
	
	public ChainingController chainSettings;

    public float handOfGod = -1;

	public override void Enable ()
	{
		base.Enable ();
		SelectNewLuckValues ();
	}

	public override void Disable ()
	{
		base.Disable ();
		if (LuckValueSelected != null) {
			LuckValueSelected (null);
		}
	}

	#region Logic / Probability

	void SelectNewLuckValues ()
	{
		// Both luck values come from one roll in [0,1], passed through two separate curves. The
		// chain index scales the chaining luck over the array and rounds it: with 3 choices, 0.6
		// gives 1.2 and index 1, 0.8 gives 1.6 and index 2, and a curve value of 1.5 gives 3,
		// which is clamped to 2.
		currentLuck = UnityEngine.Random.value;
		groupingLuckAfterDistribution = randomDistribution.Evaluate (currentLuck);
		chainingLuckAfterDistribution = chainSettingDistributionByIndex.Evaluate (currentLuck);
		
		//select chain setting from value
		float calculatedIndex = (chainSettingChoices.Length - 1) * chainingLuckAfterDistribution;
		calculatedIndex = Mathf.Clamp (calculatedIndex, 0, chainSettingChoices.Length - 1);
		chainSettings = chainSettingChoices [Mathf.RoundToInt (calculatedIndex)];
		
		if (LuckValueSelected != null) {
			var data = new LuckData ();
			data.luckRoll = currentLuck;
			data.groupingLuck = groupingLuckAfterDistribution;
			data.chainingLuck = chainingLuckAfterDistribution;
			LuckValueSelected (data);
		}
	}

    #endregion

    public struct LuckData{
		public float luckRoll;
		public float groupingLuck;
		public float chainingLuck;
	}

	#region Events

	/// <summary>
	/// The event is static, so listeners hear every instance. It sends null on Disable and
	/// otherwise carries the roll and both curve results.
	/// </summary>
	public static event Action<LuckData?> LuckValueSelected;

	#endregion

	#region Spawning Logic

	protected override void SpawnCubes(IEnumerable<Cube> cubesToReplace, SpawningTools spawningTool, CubesCleared lastCubesClearedEvent)
	{
		Colour colourCleared = lastCubesClearedEvent.colour;
		bool wasWholeColour = lastCubesClearedEvent.colourIsWhole;
		int numCubesToReplace = cubesToReplace.Count();
		int numCubesToLump = GetNumberOfCubesToGroup(numCubesToReplace, wasWholeColour);

		List<Cube> groupedCubes;

		if (chainSettings != null && chainSettings.WillChain(numCubesToReplace, wasWholeColour))
		{
			groupedCubes = chainSettings.SpawnChainableGroup(cubesToReplace, spawningTool);

		}
		else
		{
			groupedCubes = spawningTool.SetSomeCubesToColoursOfBiggestNeighbours(cubesToReplace, numCubesToLump);
		}

		int numGrouped = groupedCubes.Count;

		if (numGrouped < cubesToReplace.Count())
		{
			Colour colour = Colour.INVALID;

			// The cleared colour is passed only under the respawn flags or when the event
			// disallows respawning that colour; otherwise Colour.INVALID is passed.
			if (dontRespawnClearedColour || (dontRespawnClearedWholeColour && wasWholeColour) || !lastCubesClearedEvent.allowThisColourToRespawn)
			{
				colour = colourCleared;
			}

			var unassignedCubes = cubesToReplace.Except(groupedCubes).ToList ();
			spawningTool.AssignNonGroupingColoursForCubes(unassignedCubes, colour);
		}
	}

	/// <summary>
	/// Rounds both curves at the cleared count, then blends from the unlucky value to the lucky one
	/// by groupingLuckAfterDistribution; for example, unlucky 2, lucky 6 and luck 0.25 give 3. The
	/// result is not capped at the cleared count.
	/// </summary>
	public int GetNumberOfCubesToGroup(int numCubesToReplace, bool isWholeColour)
	{
		int luckyNumToGroup = Mathf.RoundToInt(luckyNumCubesToGroup.Evaluate(numCubesToReplace));
		int unluckyNumToGroup = Mathf.RoundToInt(unluckyNumCubesToGroup.Evaluate(numCubesToReplace));
		int num = Mathf.RoundToInt(Mathf.Lerp(unluckyNumToGroup, luckyNumToGroup, groupingLuckAfterDistribution));

        return num;
	}

	#endregion
}
