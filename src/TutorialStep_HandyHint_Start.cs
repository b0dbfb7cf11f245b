/*
 * Drives a variant of the first-play hints that reuses the scene's shared TutorialHand instead of
 * creating one. It shows a drag line after timeWithoutDrag seconds, and a tap hint on the largest
 * group once more than groupsBrokenBeforeClearTute groups have been broken. Every handler is
 * attached in Awake and removed in OnDestroy. A game restart kills the hand, and the next regroup
 * is then skipped.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MoreLinq;
using System.Linq;

[RequireComponent(typeof(TutorialFixedSpawning))]
public class TutorialStep_HandyHint_Start : TutorialStep {
	private float timeInGame = 0.0f;
	private bool hasStarted = false;
	
	public float timeWithoutDrag = 3.0f;
	public float timeWithoutClear = 3.0f;
	public ColRow dragTut_startingCube;
	public ColRow dragTut_endCube;

	public int groupsBrokenBeforeClearTute = 3;
	public int groupsBrokenReqIncreasePerClear = 2;
	public bool restartClickTuteCounterAfterClear = true;

	private IEnumerable<CubeGroup> madeCubeGroups = new List<CubeGroup>();

	private bool hasLearnedToDrag = false;
	private bool hasLearnedToClear = false;
	private int groupsBroken = 0;
	private bool shouldShowClearTute = false;

	TutorialHand clearHand;

	private ScriptableBoard fixedBoardData;
	CubeContainer cubeContainer;

	void Awake() {
		fixedBoardData = GetComponent<TutorialFixedSpawning>().fixedBoardData;

		cubeContainer = CubeContainer.activeInstance;

		TouchInput.OnTouchDragLockedDirection += HandleTouchInputOnTouchDragLockedDirection;
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
		CubeContainer.OnCubesRegrouped += HandleCubesRegrouped;
		TimeManager.OnRestartGame += HandleTimeManagerOnRestartGame;

		clearHand = TutorialHand.activeInstance;
	}

	protected override void OnDestroy() {
		TouchInput.OnTouchDragLockedDirection -= HandleTouchInputOnTouchDragLockedDirection;
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		CubeContainer.OnCubesRegrouped -= HandleCubesRegrouped;
		TimeManager.OnRestartGame -= HandleTimeManagerOnRestartGame;

		base.OnDestroy();
	}
	
	public override void BeginTutorial () {

		base.BeginTutorial ();
		hasStarted = true;
		timeInGame = 0.0f;
		groupsBroken = 0;
	}

	private bool restartDisabledHand = false;

	void HandleTimeManagerOnRestartGame ()
	{
		if (clearHand != null) {
			clearHand.Die(0.01f);
		}
		// Makes HandleCubesRegrouped ignore the next regroup, so the hand killed here is not
		// placed again straight away.
		restartDisabledHand = true;
	}

	void HandleCubesRegrouped ()
	{
		if (hasLearnedToClear) {
			return;
		}

		if (restartDisabledHand) {
			restartDisabledHand = false;
			return;
		}
		
		if (shouldShowClearTute) {
				
			if (clearHand != null) {
				if (clearHand.startCube != null) {
					// Kills the hand if its cube's group is below two or the cube has moved, and
					// in either case re-aims it at the current largest group.
					if (clearHand.startCube.Group.Size < 2 || clearHand.startCube.row != clearHand.startRowCol.row || clearHand.startCube.column != clearHand.startRowCol.col) {
						clearHand.Die(0.01f);
					}
				}
				// restart the clear tute
				ShowClearTutorial();
			}
			
		}
		else {
			foreach (CubeGroup group in madeCubeGroups) {
				foreach (Cube c in group) {
					if (c.Group.Size < group.Size) {
						groupsBroken++;
						break;
					}
				}
			}
			
		}
		
		
		// Once the threshold is passed, the clear hint is armed and the stored groups are kept;
		// otherwise the groups of two or more are stored for the next comparison.
		if (groupsBroken > groupsBrokenBeforeClearTute) {
			shouldShowClearTute = true;
			return;
		}
			
		madeCubeGroups = CubeContainerUtils.GetGroupsOfColours(CubeContainer.activeInstance, 2);
	}
	
	void Update() {
		// Unlike the first-play variant, time counts whenever the step has begun, whether or not
		// the timer is playing.
		if (!hasStarted)
			return;
		
		timeInGame += Time.deltaTime;

		if (!hasLearnedToDrag && timeInGame > timeWithoutDrag) {
			hasLearnedToDrag = true;
			ShowDragTutorial();
		}

		else if (!hasLearnedToClear && shouldShowClearTute && clearHand == null && TutorialHand.activeInstance != null) {
			clearHand = TutorialHand.activeInstance;
			ShowClearTutorial();
		}

		// A lost hand reference is re-read from TutorialHand.activeInstance every frame, with an
		// error logged each time.
		if (clearHand == null) {
			Debug.LogError("Tutorial Hand not found, may have been destroyed!");
			clearHand = TutorialHand.activeInstance;
		}
	}

	private TutorialLine draggingTutorial;

	public TutorialLine.LineSettings lineSettings;

	void ShowDragTutorial () {

		Cube startCube = cubeContainer.GetCube(fixedBoardData.knownSolutionStart);
		Cube endCube = cubeContainer.GetCube(fixedBoardData.knownSolutionEnd);

		draggingTutorial = TutorialLine.CreateTutorialLine(startCube, endCube, lineSettings);
	}

	void ShowClearTutorial () {
		IEnumerable<CubeGroup> tutePositions = CubeContainerUtils.GetGroupsOfColours(CubeContainer.activeInstance, 2);


		if (tutePositions.Count() > 0) {
			CubeGroup largestCubeGroup = tutePositions.MaxBy(g => g.Size);
			if (largestCubeGroup != null) {

				// A random cube of the largest group anchors the hint; its cell is recorded so a
				// later regroup can tell whether it moved.
				clearHand.startCube = largestCubeGroup.cubes.RandomItem();
				clearHand.startRowCol = new ColRow(clearHand.startCube.column, clearHand.startCube.row);

				// move the clear hand there
				clearHand.transform.position = largestCubeGroup.cubes[0].transform.position;

				// The tap aims at the cube's rest position (local to the board) rather than where it currently is.
				clearHand.TapTarget(cubeContainer.transform.TransformPoint(clearHand.startCube.lastRestPosition));
				
			}
		}
	}


	void HandleTouchInputOnTouchDragLockedDirection(CubeInteraction obj)
	{
		if (draggingTutorial != null) {
			draggingTutorial.Die(0.5f);
		}

		hasLearnedToDrag = true;
	}

	void HandleScoringOnCubesCleared(CubesCleared cleared) {
		if (clearHand != null) {
			clearHand.Die(0.01f);
		}
		
		if (restartClickTuteCounterAfterClear) {
			shouldShowClearTute = false;
			hasLearnedToClear = false;
			groupsBroken = 0;
			// With the defaults the hint needs more than 3, then 5, then 7 broken groups.
			groupsBrokenBeforeClearTute += groupsBrokenReqIncreasePerClear;
			madeCubeGroups = new List<CubeGroup>();
		}
		else {
			hasLearnedToClear = true;
		}
	}
}
