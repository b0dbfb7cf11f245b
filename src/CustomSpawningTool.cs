using UnityEngine;
using pumpkin.events;

/// <summary>
/// Asset-based factory that makes a SpawningTools for a given container and hooks the round start.
/// </summary>
public abstract class CustomSpawningTool : ScriptableObject {
	/// <summary>
	/// Called just before starting the new round, but after all initialisation has been done. 
	/// Last chance to do stuff without seeing timeScale 0; Like setting default playfield cubes, should preferably save this info and apply it there.
	/// </summary>
	public abstract void StartRound();
	
	public abstract SpawningTools CreateSpawningTool(CubeContainer cc);
}
