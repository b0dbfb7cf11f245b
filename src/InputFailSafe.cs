/*
 * Tracks whether the player has both dragged cubes and cleared a group, and destroys its
 * GameObject once both have happened if selfDestructIfTaught is set. At each game start it can
 * reset those flags. If no drag has happened yet, it starts a timer that calls SpawnDragHint after
 * timeUntilDragTip seconds unless a drag comes first. Either event can be the second one, so both
 * handlers check the other flag.
 */
using UnityEngine;
using System.Collections;

public class InputFailSafe : MonoBehaviour {
	
	public float timeUntilDragTip = 5f;
	public int numGroupBreaksBeforeTapTip = 3;
	
	public bool pauseGameForDragTip;
	public bool pauseGameForTapTip = true;
	
	public bool selfDestructIfTaught = true;
	
	public TutorialHand tutorialHandPrefab;
	
	public bool resetEachGame;
	
	protected bool hasDragged;
	protected bool hasCleared;
	
	void Start()
	{
		if(tutorialHandPrefab == null)
		{
			Debug.LogError(
				"InputFailSafe requires a Tutorial Hand prefab!");
		}
		TimeManager.OnStartGame += HandleTimeManagerOnStartGame;
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
		TouchInput.OnClickCubeEvent += HandleTouchInputOnClickCubeEvent;
		TouchInput.OnMovedCubes += HandleTouchInputOnMovedCubes;
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
		TouchInput.OnMovedCubes -= HandleTouchInputOnMovedCubes;
		
		TimeManager.OnStartGame -= HandleTimeManagerOnStartGame;
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		TouchInput.OnClickCubeEvent -= HandleTouchInputOnClickCubeEvent;
	}
	
	void HandleTimeManagerOnStartGame()
	{
		// Without resetEachGame, a player who has dragged once never gets the timer again.
		if(resetEachGame)
		{
			hasDragged = false;
			hasCleared = false;
		}
		if(!hasDragged)
		{
			StartCoroutine(CheckIfDraggedYet());
		}
	}
	
	IEnumerator CheckIfDraggedYet()
	{
		// Waits in scaled game time, since WaitForSeconds follows Time.timeScale.
		yield return new WaitForSeconds(timeUntilDragTip);
		// if not dragged this time either
		if(!hasDragged)
		{
			SpawnDragHint();
		}
	}
	
	void HandleScoringOnCubesCleared(CubesCleared cleared)
	{
		hasCleared = true;
		if(selfDestructIfTaught && hasDragged)
		{
			SelfDestruct();
		}
	}
	
	void HandleTouchInputOnClickCubeEvent(CubeInteraction interaction)
	{
		
	}
	
	void HandleTouchInputOnMovedCubes(CubeInteraction obj)
	{
		hasDragged = true;
		if(selfDestructIfTaught && hasCleared)
		{
			SelfDestruct();
		}
	}
	
	void SpawnDragHint()
	{
		Debug.Log("Spawn Drag HInt!");
	}
	
	void SpawnTapHint()
	{
		Debug.Log("Spawn Tap HInt!");
	}
	
	void SelfDestruct()
	{
		Debug.Log("self destruct me " + this);
		Destroy(gameObject);
	}
}
