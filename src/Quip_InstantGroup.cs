using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using MoreLinq;

public class Quip_InstantGroup : Quip
{
	public JumpTween.JumpTweenSettings jumpSettings;
	public float minDelay;
	public AudioClip activationSound;
	
	public int stepsPerFrame = 4;
	public float jumpTime = 0.50f;	//the total time of every jump
	
	//Amound of pause between animation	frames	//no longer quantized.	
	public float maxDelay = 0.20f;
	
	public override QuipType Type
	{
		get { return QuipType.INSTANT_GROUP; }
	}

	protected override void ActivationInterrupted()
	{
		GameInteraction.blockAutoClear = false;
	}

	protected override IEnumerator DoActivation(CubeInteraction interaction, float speedModifier)
	{
		//groups the cubes of the same color instantly
		yield return StartCoroutine(InstantlyGroupBoost(interaction, speedModifier));
	}
	
	private Cube GetTargetFromSurrounding(CubeContainer cc, Vector3 currPosition, List<Cube> surroundingCubes)
	{
		// MoreLINQ's MinBy needs a non-empty sequence; the caller only reaches this once
		// targetCubes.Any() is true.
		return surroundingCubes.MinBy(c => Vector3.SqrMagnitude(c.transform.localPosition - currPosition));
	}

	public IEnumerator InstantlyGroupBoost(CubeInteraction interaction, float speedModifier)
	{
		Cube cube = cubeAttachedTo;
		CubeContainer cc = CubeContainer.activeInstance;

		CubesCleared cleared = new CubesCleared();
		cleared.realtimeSinceStartupAtEvent = Time.realtimeSinceStartup;
		cleared.interaction = interaction;
		cleared.colour = cube.colour;
				
		// AUDIO
		PlaySound(activationSound);
		
		// The jumps move the cubes but not the table, so no whole group may clear until they rest.
		GameInteraction.blockAutoClear = true;
		//build exchanges
		BuildCubeTweens(cubeAttachedTo, speedModifier);

		// No jump starts later than maxDelay or lasts longer than jumpTime, so this wait outlasts
		// all of them before the cubes are settled and the change is announced.
		yield return new WaitForSeconds((jumpTime + maxDelay) * speedModifier);
		GameInteraction.blockAutoClear = false;
		cc.BringCubesToRest(cc.table);
		cc.CubesDidChange();
	}

	/// <summary>
	/// Two-speed walk along the exchange chain: false as soon as the chain ends, true once slow and
	/// fast meet on a cycle.
	/// </summary>
	private bool ContainsLoop(Dictionary<Cube, Cube> dict, Cube startingCube)
	{
		Cube slowCube = startingCube;
		Cube fastCube = startingCube;

		while (true)
		{

			if (dict.ContainsKey(slowCube))
				slowCube = dict[slowCube];
			else
				return false;

			if (dict.ContainsKey(fastCube) && dict.ContainsKey(dict[fastCube]))
				fastCube = dict[dict[fastCube]];
			else
				return false;

			if (slowCube == fastCube)
				return true;
		}
	} 

	private void BuildCubeTweens(Cube cube, float speedModifier)
	{
		CubeContainer cubeContainer = cube.cubeContainer;
		
		//the group to grow
		CubeGroup group = cubeContainer.CalculateGroup(cube);
		List<Cube> movingCubes = cubeContainer.GetAllCubesOfColour(cube.colour, group).ToList();
		List<Cube> targetCubes = cubeContainer.GetCubesAdjacentToGroup(group).ToList();
		List<Cube> effectiveGroup = group.ToList();
		
		Dictionary<Cube, Cube> exchanges = new Dictionary<Cube, Cube>();
		Dictionary<Cube, Cube> inverseExchanges = new Dictionary<Cube, Cube>();

		while (movingCubes.Any())
		{
			//add on all cubes surrounding the growing group of the right color until there is one available
			if (!targetCubes.Any())
			{
				targetCubes.AddRange(cubeContainer.GetCubesAdjacentToGroup(effectiveGroup));
				movingCubes.RemoveAll(movingCube =>
				{
					if (targetCubes.Contains(movingCube))
					{
						effectiveGroup.Add(movingCube);
						targetCubes.Remove(movingCube);
						movingCube.StartScaling();
						movingCube.ChangeVisualGroupMembership(null);
						return true;
					}
					return false;
				});

				continue;
			}

			//remove last cube in list for gap-free behavior
			int lastIndex = movingCubes.Count - 1;
			Cube targetCube = movingCubes[lastIndex];
			movingCubes.RemoveAt(lastIndex);

			//the target cube
			Cube exchangeTarget = GetTargetFromSurrounding(cubeContainer, targetCube.transform.localPosition, targetCubes);

			targetCubes.Remove(exchangeTarget);
			effectiveGroup.Add(exchangeTarget);

			//using cube as target
			if (targetCube == exchangeTarget)
			{
				Debug.LogError("Found moving cube in the target list!!! This is NOT POSSIBLE");
				continue;
			}

			// Add throws on a duplicate key; each moving cube is removed from movingCubes before
			// use, so it appears once.
			exchanges.Add(targetCube, exchangeTarget);

			//find terminus 
			while (exchanges.ContainsKey(exchangeTarget))
				exchangeTarget = exchanges[exchangeTarget];

			// The indexer overwrites, so a later chain ending at the same cube replaces the
			// earlier return jump.
			inverseExchanges[exchangeTarget] = targetCube;

		}     

		// jump interval legth
		float jumpTiming = jumpTime * speedModifier;

		// execute the jumps
		foreach (var i in exchanges)
		{
			//1. Animate jump
			//2. On completion, update data
			// with delay
			float delay = Random.Range(minDelay, maxDelay) * speedModifier;
			JumpCube(i.Key, i.Value, jumpTiming, jumpSettings, delay);
		}

		// silly flipping
		JumpTween.JumpTweenSettings reverseJumpsettings = jumpSettings.Clone();
		// Negating the jump makes returning cubes arc opposite to the incoming ones.
		reverseJumpsettings.jump = -reverseJumpsettings.jump;

		// execute the jumps in reverse (ones in the loops that didn't get used)
		foreach (var i in inverseExchanges)
		{
			//2. On completion, update data
			// with delay
			float delay = Random.Range(minDelay, maxDelay) * speedModifier;
			JumpCube(i.Key, i.Value, jumpTiming, reverseJumpsettings, delay);
		}

	}
	
	void JumpCube(Cube c, Cube target, float jumpTiming, JumpTween.JumpTweenSettings jumpSettings, float delay)
	{
		// let the cube know that it will be doing some scaling!
		c.StartScaling();
		// let the cube know it doesn't belong to a group
		c.ChangeVisualGroupMembership(null);
		
		Vector3 startPos = c.transform.localPosition;
		Vector3 targetPos = target.transform.localPosition;
		// A new JumpTween component is added on every call.
		JumpTween jumpTween = c.gameObject.AddComponent<JumpTween>();
		jumpTween.Init(startPos, targetPos, jumpSettings, delay, jumpTiming);
	}
}
