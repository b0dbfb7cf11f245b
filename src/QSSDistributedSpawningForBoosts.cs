using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// At Enable, draws a shuffled list of quip types and hands them out in step with the round's
/// elapsed time.
/// </summary>
[System.Serializable]
public class QSSDistributedSpawningForBoosts : IQSS
{
	public float ignoreLastSeconds = 10f;

	public bool onlySpawnOnSolos;

	public GameObject quipSpawnAlertPrefab;	// this needs to be in a resources folder to work

	private VoxelUtilities.WeightedSelector<Quip.QuipType> quipSelector;

	readonly List<SpawnData> datas = new List<SpawnData>();

	[System.Serializable]
	public class SpawnData
	{
		public Quip.QuipType type;
		public int minNum;
		public int maxNum;
	}

	// it might be nicer if this happened when the game started rather than when the spawn system started.
	// and the quip thing would exist seperately from this.
	// All it has to do, is just do the selection and then have SpawnQuips doled out on single cube respawns.
	private List<Quip.QuipType> quipsToSpawn;
	private int quipsSpawnedThisRound;
	
	public override void Enable ()
	{
		
		quipsToSpawn = new List<Quip.QuipType>();
		
		
		foreach (SpawnData sd in datas)
		{
			// The int overload of Random.Range excludes maxNum, so the count runs from minNum to
			// maxNum - 1. Equal bounds give minNum.
			int ns = UnityEngine.Random.Range(sd.minNum, sd.maxNum);
			
			Debug.Log(StringUtils.Format("QuipSpawner will spawn {0} of {1}", ns, sd.type));
			
			// Adds ns copies of the type. An ns of zero or less adds none.
			while (--ns >= 0)
			{
				quipsToSpawn.Add(sd.type);
			}
		}

		ListUtils.Shuffle(quipsToSpawn);

		quipsSpawnedThisRound = 0;


		if (quipsToSpawn.Count > 0)
		{
			// The first quip is placed at once, on a random cube anywhere on the table.
			Cube luckyCube = ListUtils.RandomItem(CubeContainer.activeInstance.table.rawData);

			SpawnQuipOnCube(luckyCube, quipsToSpawn[quipsSpawnedThisRound++]);
		}

		TimeManager.OnGameOver += HandleTimeManagerOnGameOver;
	}

	public override void Disable ()
	{
		TimeManager.OnGameOver -= HandleTimeManagerOnGameOver;
	}

	void HandleTimeManagerOnGameOver ()
	{
		// Spawn data is dropped at game over, so AddQuipToSpawn must run again before the next
		// Enable.
		datas.Clear();
	}

	public void AddQuipToSpawn(SpawnData quipSpawnData)
	{
		datas.Add(quipSpawnData);
	}

	public override void SpawnQuips (IEnumerable<Cube> respawnedCubes)
	{

		float timeRemaining = TimeManager.instance.timeRemaining;
		float gameTime = TimeManager.instance.gameTime;

		// For example, with gameTime 60, ignoreLastSeconds 10 and timeRemaining 40, the result is
		// (40-10)/60 = 0.5, so half the list is due. At 10 seconds left it is 0 and the whole list
		// is due. Below that it goes negative, and the Min caps the count.
		float remainingProportion = (timeRemaining - ignoreLastSeconds) / gameTime;

		int supposedNumber = Mathf.Min(quipsToSpawn.Count, Mathf.FloorToInt((1.0f - remainingProportion) * quipsToSpawn.Count));

		// Only the shortfall from earlier calls is spawned here. If there are too few valid cubes,
		// the rest wait for later calls.
		int quipsToSpawnThisRound = supposedNumber - quipsSpawnedThisRound;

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
			if (quipsToSpawnThisRound > 0)
			{
				--quipsToSpawnThisRound;
				// The index stays below supposedNumber, which is never more than
				// quipsToSpawn.Count.
				SpawnQuipOnCube(cube, quipsToSpawn[quipsSpawnedThisRound++]);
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

}
