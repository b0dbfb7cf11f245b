using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RareBoostColourFire : MonoBehaviour 
{
	public ParticleSystem[] fireEmitterPrefab;
	public int maxCubesToTake = 6;
	public float timeForFire;
	public float timeBetweenBurns = 5;

	private float timeBurning;
	private Colour burningColour = Colour.INVALID;
    private Colour newFireOnRespawnShouldNotBeColour = Colour.INVALID;
	
	private CubeContainer cubeContainer;

    public bool dieOnEndGame = true;

	void OnEnable()
	{
		cubeContainer = CubeContainer.activeInstance;
		GroupActivationHandler.OnGroupActivated[GroupActivationOrder.BEFORE_CUBES_REMOVED] += HandleOnCubesCleared;
        CubeContainer.OnCubesRespawned += HandleCubeContainerOnCubesRespawned;
        TimeManager.OnGameOver += HandleTimeManagerOnGameOver;

	}

    void OnDisable()
    {
        GroupActivationHandler.OnGroupActivated[GroupActivationOrder.BEFORE_CUBES_REMOVED] -= HandleOnCubesCleared;
        CubeContainer.OnCubesRespawned -= HandleCubeContainerOnCubesRespawned;
        TimeManager.OnGameOver -= HandleTimeManagerOnGameOver;
    }

    void HandleTimeManagerOnGameOver()
    {
	    if (dieOnEndGame == true)
	    {
		    Destroy(gameObject);
	    }
    }
	
	public void Update()
	{
		timeBurning -= Time.deltaTime;

		if (timeBurning < 0 && burningColour != Colour.INVALID)
		{
			StopBurning();
		}

        if (timeBurning < -timeBetweenBurns)
        {
            StartNewFire(Colour.INVALID);
        }
			 
	}
	


	private void StopBurning()
	{
		burningColour = Colour.INVALID;
		StopFireOnCubes(cubeContainer.table);
	}

	private void StopFireOnCubes(IEnumerable<Cube> cubes)
	{
		
		foreach(Cube c in cubes)
		{
			ParticleSystem p = c.GetComponentInChildren<ParticleSystem>();
			
			if (p != null)
			{
				Destroy(p);
			}
		}
	}
	
	private void StartNewFire(Colour notColour)
	{
		burningColour = ColourUtils.RandomColourNot(notColour);
		timeBurning = timeForFire;
		PutCubesOnFire(cubeContainer.table.Where(c => c.colour == burningColour));
	}
	
	private void PutCubesOnFire(IEnumerable<Cube> cubes)
	{
		foreach(Cube c in cubes)
		{
			if (c.colour == burningColour)
			{
				ParticleSystem original = fireEmitterPrefab[(int)burningColour];
				ParticleSystem emitter = Instantiate(original) as ParticleSystem;
				emitter.transform.parent = c.transform;
				emitter.transform.localPosition = original.transform.localPosition;
				emitter.transform.localScale = original.transform.localScale;
				emitter.startColor = ColourUtils.GetColour(burningColour);
				Destroy(emitter, timeBurning);
			}
		}
	}

	void HandleCubeContainerOnCubesRespawned (List<Cube> cubes) 
	{
        if (burningColour == Colour.INVALID && newFireOnRespawnShouldNotBeColour != Colour.INVALID)
        {
            StartNewFire(newFireOnRespawnShouldNotBeColour);
        }
        else
        {
            PutCubesOnFire(cubes);
        }
	}

	private void StartNewFireOnRespawn(Colour notColour)
	{
		newFireOnRespawnShouldNotBeColour = notColour;
	}

	public IEnumerator HandleOnCubesCleared(CubesCleared cubesCleared)
	{
		if (cubesCleared.colour == burningColour)
		{   
			StopBurning();
			StartNewFireOnRespawn(cubesCleared.colour);

			List<Cube> extraBonus = CubeContainerUtils.GetCubesAdjacentToGroup(cubeContainer, cubesCleared.group).ToList();
			int numToTake = Mathf.Min(extraBonus.Count, maxCubesToTake);
			IEnumerable<Cube> cubesToReplace = extraBonus.Take(numToTake);

			cubeContainer.NotifyCubesWillChangeColour(cubesToReplace, cubesCleared.colour);

			foreach(Cube cube in cubesToReplace)
			{
				cube.SetColour(cubesCleared.colour);

				cubesCleared.group.AddCube(cube);
			}
		}
		else
		{
			StopFireOnCubes (cubesCleared.group);
		}
		yield break;
	}

}
