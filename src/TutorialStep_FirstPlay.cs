/*
 * Runs first-play hints on a live game. A drag line joins the fixed board's known solution cubes
 * if no drag happens within timeWithoutDrag seconds. A tap hand marks the largest group once
 * enough groups have been broken without a clear. Another hand marks the oldest quip once it has
 * gone unactivated for timeWithoutActivatingQuip seconds. Awake subscribes to time, quip and drag
 * events, game start adds the scoring, regroup and quip-activated handlers, and time running out
 * removes them. The clear and quip hints share clearHand, which a coroutine creates one frame
 * late.
 */
using UnityEngine;
using System.Collections;
using MoreLinq;
using System.Linq;
using System.Collections.Generic;

public class TutorialStep_FirstPlay : TutorialStep {
	private float timeInGame = 0.0f;
	private bool hasStarted = false;
	
	public float timeWithoutDrag = 3.0f;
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
	private bool shouldShowActivateQuipTute = false;

	TutorialHand clearHand;
	

	private ScriptableBoard fixedBoardData;
	CubeContainer cubeContainer;

	/// <summary>
	/// Each entry maps one quip to the Time.time it was attached, in attach order, so index 0 is
	/// the oldest unactivated quip.
	/// </summary>
	private List<Dictionary<Quip, float> > unactivatedQuips = new List<Dictionary<Quip, float> >();
	public List<Dictionary<Quip, float> > UnactivatedQuips {
		get {
			return unactivatedQuips;
		}
		set {
			unactivatedQuips = value;
		}
	}

	public float timeWithoutActivatingQuip = 20f;

	void Awake() {
		TutorialFixedSpawning spawning = GetComponent<TutorialFixedSpawning>();
		if (spawning != null) {
			fixedBoardData = spawning.fixedBoardData;
		}

		cubeContainer = CubeContainer.activeInstance;

		TimeManager.OnTimeRunsOut += HandleOnTimeRunsOut;
		TimeManager.OnStartGame += HandleStartGame;
		Cube.newQuipAttached += HandleCubeAttachedQuip;
		TouchInput.OnTouchDragLockedDirection += HandleTouchInputOnTouchDragLockedDirection;
	}

	void HandleStartGame() {
		GroupActivationHandler.OnAfterGroupFinalised += HandleScoringOnCubesCleared;
		CubeContainer.OnCubesRegrouped += HandleCubesRegrouped;
		Quip.quipActivated += HandleQuipActivated;
	}

	protected override void OnDestroy() {
		TouchInput.OnTouchDragLockedDirection -= HandleTouchInputOnTouchDragLockedDirection;
		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		TimeManager.OnTimeRunsOut -= HandleOnTimeRunsOut;
		TimeManager.OnStartGame -= HandleStartGame;
		CubeContainer.OnCubesRegrouped -= HandleCubesRegrouped;
		Cube.newQuipAttached -= HandleCubeAttachedQuip;
		Quip.quipActivated -= HandleQuipActivated;
		base.OnDestroy();
	}

	void HandleOnTimeRunsOut() {


		GroupActivationHandler.OnAfterGroupFinalised -= HandleScoringOnCubesCleared;
		CubeContainer.OnCubesRegrouped -= HandleCubesRegrouped;
		Quip.quipActivated -= HandleQuipActivated;

		if (this.IsClearHandAlive) {
			Destroy(this.clearHand.gameObject);
		}
	}

	void HandleCubeAttachedQuip(Quip newlySpawnedQuip) {
		Dictionary<Quip, float> quipDict = new Dictionary<Quip, float>();
		quipDict.Add(newlySpawnedQuip, Time.time);
		unactivatedQuips.Add(quipDict);
	}

	// Quip Tute handling
	void HandleQuipActivated(Quip quip) {
		// Iterates backwards so RemoveAt skips nothing; if the activated quip is the hinted one,
		// its hand and hint state are cleared.
		for (int i = unactivatedQuips.Count - 1; i >= 0; i--) {
			if (unactivatedQuips[i].ContainsKey(quip)) {
				if (quip == targetQuipToHint) {
					if (this.IsClearHandAlive) {

						Destroy(this.clearHand.gameObject);
					}
					targetQuipSpawnTime = 0f;
					targetQuipToHint = null;
					shouldShowActivateQuipTute = false;
				}
				unactivatedQuips.RemoveAt(i);
			}
		}

		CheckShouldShowQuipTutorial();
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();
		hasStarted = false;
	}
	
	public override void BeginTutorial () {

		base.BeginTutorial ();
		hasStarted = true;
		timeInGame = 0.0f;
		groupsBroken = 0;
		unactivatedQuips.Clear();
	}

	private bool IsClearHandAlive {
		get {
			return (this.clearHand != null);
		}
	}

	void HandleCubesRegrouped ()
	{
		// While a quip hint is showing, the hand is re-aimed at its cube's current position after
		// each regroup.
		if (shouldShowActivateQuipTute && this.IsClearHandAlive) {
			UpdateClearHandTapTarget();
		}

		if (hasLearnedToClear) {
			return;
		}
		
		if (shouldShowClearTute) {

			// The hint is rebuilt if the hand is gone, its cube's group is below two, or the cube
			// has left the cell recorded when the hand was placed.
			if (!this.IsClearHandAlive || clearHand.startCube.Group.Size < 2 || clearHand.startCube.row != clearHand.startRowCol.row || clearHand.startCube.column != clearHand.startRowCol.col) {
				if (clearHand != null) {
					Destroy(clearHand.gameObject);
				}

				// restart the clear tute
				ShowClearTutorial();

			}

		}
		else {
			// Each remembered group that has lost cubes is counted at most once, because of the
			// break; three groups split by one move add three.
			foreach (CubeGroup group in madeCubeGroups) {
				foreach (Cube c in group) {
					if (c.Group.Size < group.Size) {
						groupsBroken++;
						break;
					}
				}
			}

		}


		// With the default of 3, a fourth broken group arms the clear hint; until then, the
		// current groups of two or more are stored for the next comparison.
		if (groupsBroken > groupsBrokenBeforeClearTute) {
			shouldShowClearTute = true;
		}
		else {
			madeCubeGroups = CubeContainerUtils.GetGroupsOfColours(CubeContainer.activeInstance, 2);
		}
	}

	void Update() {
		// Time only counts while the step has begun and the timer is playing.
		if (!hasStarted || !GameManager.activeInstance.timeManager.isPlaying)
			return;
		
		timeInGame += Time.deltaTime;

		// At most one branch runs per frame, and the drag hint takes priority; showing the drag or
		// clear hint clears the quip hint flag.
		if (!hasLearnedToDrag && timeInGame > timeWithoutDrag) {
			hasLearnedToDrag = true;
			ShowDragTutorial();
			shouldShowActivateQuipTute = false;
		}

		else if (!hasLearnedToClear && shouldShowClearTute && !IsClearHandAlive) {
			ShowClearTutorial();
			shouldShowActivateQuipTute = false;
		}
		else if (!shouldShowActivateQuipTute) {
			CheckShouldShowQuipTutorial();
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
				if (IsClearHandAlive) {
					Destroy(clearHand.gameObject);
				}
				SpawnTutorialHand(largestCubeGroup);
			}
		}
	}

	bool isCreatingClearHand = false;

	void SpawnTutorialHand(CubeGroup cubeGroup) {
		
		GameObject tutorialHandPrefab = GameManager.activeInstance.tutorialSystem.tutorialHandPrefab;
		if (tutorialHandPrefab == null) {
			Debug.LogError("setup the tutorial hand prefab on tutorial system first.");
		}

		if (this.clearHand != null) {
			Destroy(this.clearHand.gameObject);
		}

		// Stops a second creation coroutine from starting while one is pending, since the hand
		// only exists after the end of the frame.
		if (!isCreatingClearHand) {
			StartCoroutine(CreateClearHandOnNextFrame(cubeGroup, tutorialHandPrefab));
		}
	}

	private float quipAttachedTime;

	private Quip targetQuipToHint;
	private float targetQuipSpawnTime;

	void CheckShouldShowQuipTutorial() {
		if (unactivatedQuips.Count > 0) {
			targetQuipToHint = unactivatedQuips[0].First().Key;
			targetQuipSpawnTime = unactivatedQuips[0].First().Value;

			// The quip hint waits while any hand is alive, and until the oldest quip has waited
			// timeWithoutActivatingQuip seconds (20 by default).
			if (!this.IsClearHandAlive && Time.time - targetQuipSpawnTime >= timeWithoutActivatingQuip) {
				shouldShowActivateQuipTute = true;
				ShowActivateQuipTutorialHand();
			}
		}
	}

	void ShowActivateQuipTutorialHand() {

		if (IsClearHandAlive) {
			Destroy(clearHand.gameObject);
		}

		CubeGroup group = new CubeGroup(targetQuipToHint.cubeAttachedTo);

		GameObject prefab = GameManager.activeInstance.tutorialSystem.tutorialQuipHandPrefab;

		StartCoroutine(CreateClearHandOnNextFrame(group, prefab));
	}

	IEnumerator CreateClearHandOnNextFrame(CubeGroup cubeGroup, GameObject tutorialHandPrefab) {
		isCreatingClearHand = true;

		// The position is read before the wait, but only its y is applied; the tap target comes
		// from the randomly chosen cube.
		Vector3 pos = cubeGroup.cubes[0].transform.position;

		yield return new WaitForEndOfFrame();
		this.clearHand = (Instantiate(tutorialHandPrefab) as GameObject).GetComponent<TutorialHand>();
		this.clearHand.transform.parent = this.transform;
		clearHand.startCube = cubeGroup.cubes.RandomItem();
		clearHand.startRowCol = new ColRow(clearHand.startCube.column, clearHand.startCube.row);
		clearHand.gameObject.sety(pos.y);
		UpdateClearHandTapTarget();

		isCreatingClearHand = false;

		yield return null;
	}

	private void UpdateClearHandTapTarget() {

		clearHand.TapTarget(clearHand.startCube.transform.position);
	}

	void HandleTouchInputOnTouchDragLockedDirection(CubeInteraction obj)
	{
		if (draggingTutorial != null) {
			draggingTutorial.Die(0.5f);
		}

		// Any direction-locked drag counts as learned, even before the line appears, so the line
		// is then never shown.
		hasLearnedToDrag = true;
	}

	void HandleScoringOnCubesCleared(CubesCleared cleared) {
		if (this.IsClearHandAlive) {
			Destroy(clearHand.gameObject);
			clearHand = null;
		}
		
		// Resetting raises the threshold after each clear, so the hint needs more than 3, then 5,
		// then 7 broken groups; otherwise one clear ends the clear hint.
		if (restartClickTuteCounterAfterClear) {
			shouldShowClearTute = false;
			hasLearnedToClear = false;
			groupsBroken = 0;
			groupsBrokenBeforeClearTute += groupsBrokenReqIncreasePerClear;
			madeCubeGroups = new List<CubeGroup>();
		}
		else {
			hasLearnedToClear = true;
		}

		CheckShouldShowQuipTutorial();
	}
}
