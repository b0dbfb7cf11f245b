/*
 * Resets the active cube board to a set column and row count when one event, chosen in the
 * inspector by resetBoardOn, fires. Awake subscribes a handler to that single event, and
 * ClearListeners removes the same one, so both switches must stay in step. Reset resizes and
 * respawns the board. It can also hide the cubes and block touch input for delaySpawning seconds,
 * and reset the score. With onceOnly it unsubscribes after its first run.
 */
using UnityEngine;
using System.Collections;

public class ResetGameBoard : MonoBehaviour {

	public bool alsoResetScores;
	/// <summary>
	/// x is the column count and y the row count, and Reset rounds each to the nearest int, so
	/// (5.6, 4) gives 6 columns and 4 rows.
	/// </summary>
	public Vector2 resetGameBoardToSize = new Vector2 (0, 0);
  public bool onceOnly = true;
  public enum ResetBoardOn
    {
        BEFORE_START_GAME,
        CLEARED_CUBES_deprecated,
      TUTESTEP_BEGIN,
      TUTESTEP_COMPLETED,
      TUTORIALS_COMPLETE,
			NONE,
    }
    /// <summary>
    /// NONE, like any value without a case in Awake, subscribes to nothing, so Reset then runs only
    /// when it is called directly.
    /// </summary>
    public ResetBoardOn resetBoardOn = ResetBoardOn.NONE;
    /// <summary>
    /// Seconds passed to ResetBoard; above zero, Reset also scales the new cubes to zero and blocks
    /// touch input for this long.
    /// </summary>
    public float delaySpawning;


    /// <summary>
    /// True only while this component holds a touch input block, so each block is taken and
    /// released at most once.
    /// </summary>
    private bool blockedInput;

    #region all the event handlers
    void Awake()
    {
        switch(resetBoardOn)
        {
            case ResetBoardOn.BEFORE_START_GAME: 
                TimeManager.BeforeStartGame += HandleTimeManagerBeforeStartGame;
                break;
            case ResetBoardOn.TUTESTEP_BEGIN:
	                TutorialStep.OnBegin += HandleTutorialStepOnBegin;
	                break;
	            case ResetBoardOn.TUTESTEP_COMPLETED:
	                TutorialStep.OnComplete += HandleTutorialStepOnCompleted;
	                break;
	            case ResetBoardOn.TUTORIALS_COMPLETE:
	                TutorialSystem.OnAllTutorialsComplete += HandleTutorialsComplete;
	                break;
        }
    }

    void HandleTutorialsComplete (TutorialSystem tutorial)
    {
        Reset();
    }

    void HandleTimeManagerBeforeStartGame ()
    {
        Reset();
    }

    void HandleTutorialStepOnBegin(TutorialStep ts)
    {
        Reset();
    }

    void HandleTutorialStepOnCompleted(TutorialStep ts)
    {
        Reset();
    }

    void HandleScoringOnCubesCleared(CubesCleared cc)
    {
        Reset();
    }
    /// <summary>
    /// If destroyed during the delay, this releases any input block still held and stops the
    /// pending unblock coroutine, after unsubscribing.
    /// </summary>
    void OnDestroy()
    {
       ClearListeners();
	     UnblockInput();
	     StopAllCoroutines();
    }
    void ClearListeners()
    {
        switch (resetBoardOn)
        {
            case ResetBoardOn.BEFORE_START_GAME:
                TimeManager.BeforeStartGame -= HandleTimeManagerBeforeStartGame;
                break;
            case ResetBoardOn.TUTESTEP_BEGIN:
                TutorialStep.OnBegin -= HandleTutorialStepOnBegin;
                break;
            case ResetBoardOn.TUTESTEP_COMPLETED:
                TutorialStep.OnComplete -= HandleTutorialStepOnCompleted;
                break;
            case ResetBoardOn.TUTORIALS_COMPLETE:
                TutorialSystem.OnAllTutorialsComplete -= HandleTutorialsComplete;
                break;
        }

    }
    
    #endregion all the event handlers

	///- - - - - - - - - - - - - - ///

	public void Reset () {
        if (resetGameBoardToSize.x == 0 && resetGameBoardToSize.y == 0)
        {
            Debug.LogError("not possible! I won't allow you to reset the gameboard to a size of 0 rows and 0 columns!");
        }
        CubeContainer.activeInstance.numberOfColumns = Mathf.RoundToInt(resetGameBoardToSize.x);
        CubeContainer.activeInstance.numberOfRows = Mathf.RoundToInt(resetGameBoardToSize.y);
        CubeContainer.activeInstance.ResetBoard(delaySpawning);
		    // The block is taken only if it is not already held, so a second Reset during the
		    // delay starts no extra unblock coroutine.
		    if (delaySpawning > 0) {
			      foreach (Cube cube in CubeContainer.activeInstance.table) {
				        cube.transform.localScale = Vector3.zero;
			      }
			      if (!blockedInput) {
				        TouchInput.activeInstance.BlockInput();
				        blockedInput = true;
				        StartCoroutine (UnblockInputDelayed ());
			      }
		      }
        if (alsoResetScores)
        {
            Scoring.activeInstance.ResetScore();
        }
        if(onceOnly)
        {
            ClearListeners();
        }


      }

	private IEnumerator UnblockInputDelayed () {
		yield return new WaitForSeconds (delaySpawning);
		UnblockInput ();
	}

	private void UnblockInput () {
		if (blockedInput) {
			TouchInput.activeInstance.UnblockInput();
			blockedInput = false;
		}
	}


}
