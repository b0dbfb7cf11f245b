/*
 * Makes the spawn system lay out a fixed coloured board, chosen at random from fixedBoardDataList
 * on first access and then cached.
 */
using UnityEngine;

public class TutorialFixedSpawning : TutorialSpawning {


	
	public SSFixedSpawning fixedSpawning;
  public ScriptableBoard[] fixedBoardDataList;
  private ScriptableBoard _fixedBoardData;
  public ScriptableBoard fixedBoardData {
    get{
      if (_fixedBoardData == null) {
        _fixedBoardData = ListUtils.RandomItem (fixedBoardDataList);
      }
      return _fixedBoardData;
    }
  }
	private bool didPushSpawnSystem;

  public override void ApplySpawning ()
	{
      GridStorage<Colour> colourGrid = fixedBoardData.GetColourGrid ();
      fixedSpawning.coloursToForceSpawn = colourGrid;

		GameManager.activeInstance.spawnSystemManager.Push( fixedSpawning );
		// Remembers to pop later only when the spawning is not flagged popAfterSingleUse; CleanUp
		// clears the flag, so EndSpawning and OnDestroy never pop twice.
		didPushSpawnSystem = !fixedSpawning.popAfterSingleUse;
	}

	public override void EndSpawning ()
	{
		CleanUp ();
	}

	void OnDestroy () {
		CleanUp ();
	}

	void CleanUp () {
		if (didPushSpawnSystem) {
			GameManager.activeInstance.spawnSystemManager.Pop ();
			didPushSpawnSystem = false;
		}
	}
}
