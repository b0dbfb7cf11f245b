using UnityEngine;

public class BoostLessColours : Boost {
	
	public int coloursToRemove = 1;
	
	protected ISS _defaultSpawnSystem;
	protected ISS _groupingSpawnSystem;
	
	public override void Enable(){
		_groupingSpawnSystem = new SSShuffleBagGiver();
		TimeManager.BeforeStartGame += HandleScoringBeforeStartGame;
		TimeManager.OnStartGame += HandleScoringOnStartGame;
		_enabled = true;
	}
	
	public override void Disable(){
		TimeManager.BeforeStartGame -= HandleScoringBeforeStartGame;
		TimeManager.OnStartGame -= HandleScoringOnStartGame;
		_enabled = false;
		// Restores the full palette so removed colours come back once the boost is off, and the
		// spawn system that the shuffle bag replaced for the round.
		CubeContainer.activeInstance.palette.Reset();
		if(_defaultSpawnSystem != null){
			scoring.cubeContainer.PopSpawnSystem();
			scoring.cubeContainer.PushSpawnSystem(_defaultSpawnSystem);
			_defaultSpawnSystem = null;
		}
	}
	
	public void HandleScoringBeforeStartGame(){
		var palette = CubeContainer.activeInstance.palette;
		//first i ensure the palette is reset to create a new list of colours it can create
		palette.Reset();
		for(int i = 0; i < coloursToRemove; i++){
			palette.RemoveRandomOption();
		}
	}
	
	public void HandleScoringOnStartGame(){
		// Runs at OnStartGame, after BeforeStartGame has already cut the palette.
		_defaultSpawnSystem = scoring.cubeContainer.PopSpawnSystem();
		scoring.cubeContainer.PushSpawnSystem(_groupingSpawnSystem);
	}
	
	public override string ToString(){
		return "BoostLessColours enabled: " + _enabled + " removes " + coloursToRemove + " colour(s).";
	}
}
