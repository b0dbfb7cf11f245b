/*
 * On each spawn pass, with probability chanceOnWholeClear, attaches one weighted random quip to
 * one random eligible respawned cube. The weighted selector is built from spawnWeightings on the
 * first Enable. With obeyMaxQuipSettings, each pass uses a copy without types at their max.
 * Eligible cubes carry no quip and, with onlySpawnOnSolos, have no neighbour of the same colour.
 * If no type or cube qualifies, nothing spawns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class QSSRandomSingleQuip : IQSS
{
	public float chanceOnWholeClear = 0.8f;

	public bool onlySpawnOnSolos;

	public GameObject quipSpawnAlertPrefab;	// this needs to be in a resources folder to work

	private VoxelUtilities.WeightedSelector<Quip.QuipType> quipSelector;
	
	[System.Serializable]
	public class QuipWeighting
	{
		public Quip.QuipType quipType = Quip.QuipType.INSTANT_GROUP;
		public float weighting = 1.0f;
	}
	public QuipWeighting[] spawnWeightings = new QuipWeighting[0];
	
	public bool obeyMaxQuipSettings = true;

	protected CubesCleared lastCubesClearedEvent;

	public override void Enable ()
	{
		// Built only once, so later edits to spawnWeightings are not picked up.
		if (quipSelector == null)
		{
			quipSelector = new VoxelUtilities.WeightedSelector<Quip.QuipType>();
			
			foreach (QuipWeighting qw in spawnWeightings)
			{
				quipSelector.Add(qw.quipType, qw.weighting);
			}
		}
	}
	
	public override void Disable ()
	{
		
	}
	
	public override void SpawnQuips(System.Collections.Generic.IEnumerable<Cube> respawnedCubes)
	{
		// Random.value lies in 0 to 1, so the default 0.8 lets about four in five passes continue.
		if (Random.value > chanceOnWholeClear)
		{
			return;
		}
		
		VoxelUtilities.WeightedSelector<Quip.QuipType> selector = GetWeightedSelector();
		
		if (!selector.Any())
		{
			return;
		}
		
		IEnumerable<Cube> validCubes = respawnedCubes;
		
		if (onlySpawnOnSolos)
		{
			// get the cubes that don't have neighbours of the same colour.
			validCubes = respawnedCubes.Where(c=>CubeUtils.HasNoNeighbouringSameColour(c));
		}
		
		// make sure that they don't already have a quip on them.
		validCubes = validCubes.Where(c=>!c.HasQuips);

		// The lazy filter is checked here so RandomItem never gets an empty list.
		if (!validCubes.Any())
		{
			return;
		}

		// ToList materialises the filtered cubes so one can be picked at random.
		SpawnQuipOnCube(ListUtils.RandomItem(ListUtils.ToList(validCubes)), selector.Select());
	}
	
	private void SpawnQuipOnCube(Cube c, Quip.QuipType qt)
	{
		c.AttachQuip(qt);
		
		if (quipSpawnAlertPrefab != null)
		{
			SpawnQuipAlert(c);
		}
	}
	
	public void SpawnQuipAlert(Cube cu)
	{
		GameObject go = (GameObject)GameObject.Instantiate(quipSpawnAlertPrefab);
		go.transform.position = cu.transform.position;
		go.transform.parent = cu.transform;
	}
	
	private VoxelUtilities.WeightedSelector<Quip.QuipType> GetWeightedSelector ()
	{
		if (obeyMaxQuipSettings)
		{
			HashSet<Quip.QuipType> ignore = new HashSet<Quip.QuipType>();
			
			foreach (Quip.QuipType qt in quipSelector.Values())
			{
				if (CubeContainer.activeInstance.quipSettings.IsAtMax(qt))
				{
					ignore.Add(qt);
				}
			}
			
			// A new selector without types at their max, leaving quipSelector unchanged.
			return new VoxelUtilities.WeightedSelector<Quip.QuipType>(quipSelector, ignore);
		}
		else
		{
			return quipSelector;
		}
	}
}
