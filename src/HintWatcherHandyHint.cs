/*
 * Turns hint search results into an on-board drag line and removes that line when the player acts.
 * Moves, respawns and a new table call LookForSolution, which removes any line, stops the search
 * and restarts it with a delay. Update draws a solution only after that delay has passed in real
 * time, then clears it so it is drawn once. Picking up other cubes, a group activating, a restart
 * or a locked drag remove the line, and a drag released where it began restarts the search.
 */
using UnityEngine;
using System.Collections;

public class HintWatcherHandyHint : MonoBehaviour {

	public static event System.Action<ColRow, ColRow> OnShowingHint;



	public TutorialLine.LineSettings dragLineSettings;
	public IHintSystem hintSystem;
	public TutorialLine draggingTutorial;
	public float timeToWaitAfterNewBoardBeforeShowingHint = 2.0f;


	CubeContainer cubeContainer;
	float waitTillTime;
	/// <summary>
	/// Set when a drag locks a direction; if the touch is then released without the cube moving,
	/// the search restarts with no delay.
	/// </summary>
	bool waitingForCubesDroppedBackWithoutMoving;

	public void LookForSolution(float delay)
	{
		KillDragTut(0f);
		// Uses real time, so this wait keeps running even while game time is scaled or paused.
		waitTillTime = Time.realtimeSinceStartup + delay;
		hintSystem.LookForSolution(delay);
		waitingForCubesDroppedBackWithoutMoving = false;
	}

	void Awake()
	{
		cubeContainer = CubeContainer.activeInstance;
		TouchInput.OnTouchDragLockedDirection += HandleTouchInputOnTouchDragLockedDirection;
		GroupActivationHandler.OnGroupJustActivatedBeforeClear += HandleGroupActivatedBeforeClear;
		TimeManager.OnRestartGame += HandleTimeManagerOnRestartGame;
		SpawnSystemManager.DidSpawnNewTable += HandleSpawnManagerDidSpawnNewTable;
		CubeContainer.OnCubesRespawned += HandleCubeContainerOnCubesRespawned;
		TouchInput.OnMovedCubes += HandleTouchInputOnMovedCubes;
		TouchInput.OnCubesPickedUp += HandleOnCubesPickedUp;
		TouchInput.OnTouchReleased += HandleOnTouchReleased;
	}

	void OnDestroy()
	{
		TouchInput.OnTouchDragLockedDirection -= HandleTouchInputOnTouchDragLockedDirection;
		GroupActivationHandler.OnGroupJustActivatedBeforeClear -= HandleGroupActivatedBeforeClear;
		TimeManager.OnRestartGame -= HandleTimeManagerOnRestartGame;
		SpawnSystemManager.DidSpawnNewTable -= HandleSpawnManagerDidSpawnNewTable;
		CubeContainer.OnCubesRespawned -= HandleCubeContainerOnCubesRespawned;
		TouchInput.OnMovedCubes -= HandleTouchInputOnMovedCubes;
		TouchInput.OnCubesPickedUp -= HandleOnCubesPickedUp;
		TouchInput.OnTouchReleased -= HandleOnTouchReleased;
	}
	

	
	void Update()
	{
		if(Time.realtimeSinceStartup > waitTillTime 
		&& hintSystem.solution != null)
		{
			ShowDragTutorial(hintSystem.solution.from, hintSystem.solution.to);
			hintSystem.ClearSolution();
		}
	}
	
	void HandleTouchInputOnMovedCubes (CubeInteraction interaction)
	{
		LookForSolution(timeToWaitAfterNewBoardBeforeShowingHint);
	}
	
	void HandleCubeContainerOnCubesRespawned (System.Collections.Generic.List<Cube> cubes)
	{
		LookForSolution(timeToWaitAfterNewBoardBeforeShowingHint);
	}
	
	void HandleSpawnManagerDidSpawnNewTable (GridStorage<Cube> table)
	{
		LookForSolution(timeToWaitAfterNewBoardBeforeShowingHint);
	}
	
	void HandleGroupActivatedBeforeClear (CubesCleared cleared)
	{
		KillDragTut(0f);
	}
	
	void HandleOnCubesPickedUp(System.Collections.Generic.IEnumerable<Cube> cubesPickedUp)
	{
		if(draggingTutorial != null)
		{
			// The line is removed only when the picked-up cubes don't include its source; grabbing
			// the hinted cube keeps the line.
			if(!cubesPickedUp.Contains(draggingTutorial.source))
			{
				KillDragTut(0f);
			}
		}
	}
	
	void HandleOnTouchReleased (CubeInteraction interaction)
	{
		// Only a release that leaves the cube where it started restarts the search here; a release
		// at a changed position is left to the other handlers.
		if(interaction.cubeEndPos == interaction.cubeStartPos)
		{
			// resume looking for solution
			if(waitingForCubesDroppedBackWithoutMoving)
			{
				// water it down b/c it will take hideous amounts of time to 
				// recalculate the solution once already calculated.
				// assumption: that they didn't move the cubes.
				LookForSolution(0f);
			}
			else
			{
				// continue normally (will find solution immediately)
				LookForSolution(timeToWaitAfterNewBoardBeforeShowingHint);
			}
		}
	}

	bool IsInteractionInRightDirection (CubeInteraction interaction)
	{
		// Called only while draggingTutorial is set. The locked axis must match the line's axis
		// before the direction is checked.
		if((interaction.direction == CubeInteraction.Direction.LOCKED_HORIZONTAL
		&& draggingTutorial.IsTargetHorizontal())
		|| (interaction.direction == CubeInteraction.Direction.LOCKED_VERTICAL
		&& draggingTutorial.IsTargetVertical()))
		{
			// use vectors to figure out if interaction is the correct direction for the tutorial (even if it isn't the same colour / target cube)
			Vector3 dragDeltaVector = interaction.interactionCurrentPos - interaction.interactionBeganPos;
			ColRow target = draggingTutorial.GetMovementDelta();
			// World x pairs with columns and world z with rows. For a line moving two columns (col
			// 2, row 0) and a drag of x -0.5, the product is -1, so the drag counts as the wrong
			// direction.
			float dotProduct = (dragDeltaVector.x * target.col) + (dragDeltaVector.z * target.row);
			return dotProduct > 0;
		}
		return false;
	}
	
	void HandleTouchInputOnTouchDragLockedDirection (CubeInteraction interaction)
	{
		
		float timeToKill = 0f; // immediate unless matching target direction.
		if(draggingTutorial != null 
		&& IsInteractionInRightDirection(interaction))
		{
			timeToKill = 1f; // kill slowly.
		}
		KillDragTut(timeToKill);
		// Set after KillDragTut, which clears the flag, so this order matters.
		waitingForCubesDroppedBackWithoutMoving = true;
	}
	
	void HandleTimeManagerOnRestartGame ()
	{
		KillDragTut(0f);
	}
	
	void ShowDragTutorial(ColRow startPos, ColRow endPos)
	{
		KillDragTut(0f);
		Cube firstCube = cubeContainer.GetCube(startPos);
		Cube secondCube = cubeContainer.GetCube(endPos);
		draggingTutorial = TutorialLine.CreateTutorialLine(firstCube, secondCube, dragLineSettings);
		if(OnShowingHint != null)
		{
			OnShowingHint(startPos, endPos);
		}
	}
	
	void KillDragTut(float time)
	{
		// Every removal of the line also stops the hint search.
		hintSystem.StopSearching();
		if(draggingTutorial != null)
		{
			draggingTutorial.Die(time);
			draggingTutorial = null;
		}
		waitingForCubesDroppedBackWithoutMoving = false;
	}



}
