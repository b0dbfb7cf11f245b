/*
 * Shrinks every cube on the board when one configured game or tutorial event fires, then stops
 * listening. Awake subscribes only the handler that matches resetBoardOn, and NONE subscribes
 * nothing. Each handler calls HideCubes and then removes itself, so the hide happens at most once
 * per component.
 */
using UnityEngine;

public class HideCubesOnTutorialEvent : MonoBehaviour
{
	
	public enum ResetBoardOn
	{
		BEFORE_START_GAME,
		CLEARED_CUBES,
		TUTESTEP_BEGIN,
		TUTESTEP_COMPLETED,
		TUTORIALS_COMPLETE,
		NONE,
	}
	public ResetBoardOn resetBoardOn = ResetBoardOn.NONE;
	
	void Awake ()
	{
		switch(resetBoardOn)
		{
		case(ResetBoardOn.BEFORE_START_GAME):
			TimeManager.BeforeStartGame += HandleTimeManagerBeforeStartGame;
			break;
		case(ResetBoardOn.CLEARED_CUBES):
			GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
			break;
		case(ResetBoardOn.TUTESTEP_BEGIN):
			TutorialStep.OnBegin += HandleTutorialStepOnBegin;
			break;
		case(ResetBoardOn.TUTESTEP_COMPLETED):
			TutorialStep.OnComplete += HandleTutorialStepOnCompleted;
			break;
		case(ResetBoardOn.TUTORIALS_COMPLETE):
			TutorialSystem.OnAllTutorialsComplete += HandleTutorialsComplete;
			break;
		}
	}

	void OnDestroy ()
	{
		// All five handlers are removed regardless of which one was added, because removing a
		// delegate that was never added leaves a C# event unchanged.
		TimeManager.BeforeStartGame -= HandleTimeManagerBeforeStartGame;
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		TutorialStep.OnBegin -= HandleTutorialStepOnBegin;
		TutorialStep.OnComplete -= HandleTutorialStepOnCompleted;
		TutorialSystem.OnAllTutorialsComplete -= HandleTutorialsComplete;
	}

	void HandleTimeManagerBeforeStartGame ()
	{
		HideCubes();
		TimeManager.BeforeStartGame -= HandleTimeManagerBeforeStartGame;
	}

	void HandleScoringOnCubesCleared (CubesCleared cc)
	{
		HideCubes();
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
	}


	void HandleTutorialStepOnBegin(TutorialStep ts)
	{
		HideCubes();
		TutorialStep.OnBegin -= HandleTutorialStepOnBegin;
	}
	void HandleTutorialStepOnCompleted(TutorialStep ts)
	{
		HideCubes();
		TutorialStep.OnComplete -= HandleTutorialStepOnCompleted;
	}
	void HandleTutorialsComplete (TutorialSystem tutorial)
	{
		HideCubes();
		TutorialSystem.OnAllTutorialsComplete -= HandleTutorialsComplete;
	}
	
	public void HideCubes()
	{
		// Walks the whole table of the game's cube container and scales each cube down to 0.01
		// with an easeInCubic curve.
		foreach(Cube cube in GameManager.activeInstance.cubeContainer.table)
		{
			cube.ScaleToSize(false, 0.01f, iTween.EaseType.easeInCubic, 0f, 0f, true);
		}
	}
}
