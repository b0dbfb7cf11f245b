/*
 * While enabled, changes the cube container's spawn systems around the start of a game.
 * BeforeStartGame pops the current system, keeps it, and pushes an SSGroupColoursInGaps.
 * OnStartGame then pushes the kept system back on top of the grouping one. Both handlers are
 * static TimeManager events, so Disable unsubscribes them.
 */
using UnityEngine;

/// <summary>
/// Spawn cubes grouped by colour before the round starts
/// </summary>
public class BoostGroupColourHeadstart : Boost {
	
	protected ISS _defaultSpawnSystem;
	protected ISS _groupingSpawnSystem;
	
	public override void Enable(){
		_groupingSpawnSystem = new SSGroupColoursInGaps();
		TimeManager.OnStartGame += OnStartGame;	
		TimeManager.BeforeStartGame += BeforeStartGame;
		_enabled = true;
	}
	
	public override void Disable(){
		TimeManager.OnStartGame -= OnStartGame;
		TimeManager.BeforeStartGame -= BeforeStartGame;
		_enabled = false;
	}
	
	public void OnStartGame(){
		scoring.cubeContainer.PushSpawnSystem(_defaultSpawnSystem);
	}
	
	public void BeforeStartGame(){
		_defaultSpawnSystem = scoring.cubeContainer.PopSpawnSystem();
		scoring.cubeContainer.PushSpawnSystem(_groupingSpawnSystem);
	}
	
	public override string ToString()
	{
		return "BoostGroupColourHeadstart is enabled: " + _enabled;
	}
	
	
}
