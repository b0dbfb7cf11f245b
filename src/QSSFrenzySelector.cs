/*
 * Forwards SpawnQuips to one of three child quip spawners chosen by frenzy level: level 0 or any
 * unknown level picks normal, 1 picks frenzy and 2 picks epic. On each change the previous child
 * is disabled before the new one is enabled, so only one child is active. Enable starts at level
 * 0, and Disable unsubscribes and disables the active child. Null children are skipped.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class QSSFrenzySelector : IQSS
{
	public IQSS normalQuipSpawner;
	public IQSS frenzyQuipSpawner;
	public IQSS epicFrenzyQuipSpawner;

	private IQSS activeQuipSpawner;
	
	public override void Enable ()
	{
		FrenzyController.OnFrenzyLevelChanged += HandleOnFrenzyLevelChanged;
		HandleOnFrenzyLevelChanged(0);
	}
	
	public override void Disable ()
	{
		FrenzyController.OnFrenzyLevelChanged -= HandleOnFrenzyLevelChanged;
		if (activeQuipSpawner != null)
		{
			activeQuipSpawner.Disable();
		}
		activeQuipSpawner = null;
	}
	
	private void HandleOnFrenzyLevelChanged(int level)
	{
		if (activeQuipSpawner != null)
		{
			activeQuipSpawner.Disable();
		}
		
		switch (level)
		{
		case (0):
		default:
			activeQuipSpawner = normalQuipSpawner;
			break;
			
		case (1):
			activeQuipSpawner = frenzyQuipSpawner;
			break;
			
		case (2):
			activeQuipSpawner = epicFrenzyQuipSpawner;
			break;

		}
		
		if (activeQuipSpawner != null)
		{
			activeQuipSpawner.Enable();
		}
	}
	
	public override void SpawnQuips(System.Collections.Generic.IEnumerable<Cube> respawnedCubes)
	{
		if (activeQuipSpawner != null)
		{
			activeQuipSpawner.SpawnQuips(respawnedCubes);
		}
	}
}
