/*
 * Keeps a stack of spawn systems in which only the top one is enabled. Push disables the old top
 * before enabling the new one, and Pop disables the removed system and re-enables the one beneath
 * it. Every spawn request goes to the top system; current throws when the stack is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnSystemManager : MonoBehaviour
{
	public static SpawnSystemManager instance
	{
		get { return GameManager.activeInstance.spawnSystemManager; }
	}
	public ISS current {get {return spawnSystemStack.Peek ();}}

	public static event Action<GridStorage<Cube>> DidSpawnNewTable;

	readonly Stack<ISS> spawnSystemStack = new Stack<ISS> ();

	public void Push (ISS system)
	{
		if (spawnSystemStack.Count > 0)
		{
			current.Disable ();
		}
		
		spawnSystemStack.Push (system);
		system.Enable ();
	}

	public ISS Pop ()
	{
		ISS system = spawnSystemStack.Pop ();
		system.Disable ();

		if (spawnSystemStack.Count > 0)
		{
			current.Enable ();
		}
		
		return system;
	}

	public void ResetAndSpawnNewTable (GridStorage<Cube> table)
	{
		current.Disable ();
		// Disable followed by Enable resets the top system's state before a fresh table.
		current.Enable ();
		
		SpawnTable (table);
	}
	
	public void SpawnTable (GridStorage<Cube> table)
	{
		current.ChooseColoursForTable (table);

		if (DidSpawnNewTable != null)
			DidSpawnNewTable (table);
	}

	public void SpawnNewCubes (GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
	{
		current.ChooseColoursForCubes (table, cubesToReplace);
	}
}
