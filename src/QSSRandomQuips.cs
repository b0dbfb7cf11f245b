/*
 * Rolls chanceToSpawnPerCube separately for each eligible respawned cube and attaches a weighted
 * random quip type on success. The weighted selector is built once from spawnWeightings on the
 * first Enable and reused after that. With obeyMaxQuipSettings, each pass uses a copy without the
 * types the cube container reports at their maximum. Eligible cubes carry no quip and, with
 * onlySpawnOnSolos, have no neighbour of the same colour.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class QSSRandomQuips : IQSS
{
	public float chanceToSpawnPerCube = 0.1f;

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
	
	public override void Enable ()
	{
		// Built only on the first Enable, so changes to spawnWeightings after that are not picked
		// up.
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
		VoxelUtilities.WeightedSelector<Quip.QuipType> selector = GetWeightedSelector();

		// If every type is at its max, or no weightings exist, nothing spawns.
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
		
		foreach (Cube cube in validCubes)
		{
			// With the default 0.1 and 20 eligible cubes, about two quips spawn per pass.
			if (UnityEngine.Random.value < chanceToSpawnPerCube)
			{
				SpawnQuipOnCube(cube, selector.Select());
				// Checked again after each quip, so a type that reaches its max spawns no more.
				selector = GetWeightedSelector();
				if (!selector.Any())
				{
					return;
				}
			}
		}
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
			
			// A new selector without the ignored types, leaving the shared quipSelector unchanged.
			return new VoxelUtilities.WeightedSelector<Quip.QuipType>(quipSelector, ignore);
		}
		else
		{
			// With obeyMaxQuipSettings off, the shared selector is returned with every type.
			return quipSelector;
		}
	}
}
