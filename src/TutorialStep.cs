/*
 * Base behaviour for one tutorial step. BeginTutorial applies any TutorialSpawning on the same
 * object, raises the static OnBegin event and sets up the hint watcher on the object tagged for
 * grouping. HandleDidClick sends a click either to DidClickGroup or to DidClickSolo, for
 * subclasses to handle. ClearBoardAndEndTutorial runs a coroutine that blocks touch input, waits
 * for cube-clear processing, raises OnAboutToComplete, runs the cleanup queue that Start fills,
 * unblocks input and calls EndTutorial. Both end methods clean up spawning and raise OnComplete
 * before asking the tutorial system for the next step.
 */
using UnityEngine;
using System.Collections;
using System;

public class TutorialStep : MonoBehaviour {

	public float delayToNextTutorial;

	protected bool hasBlockedInput = false;

	// Use this for initialization
	protected virtual void Start () {
		// These phases are registered in Start, so a subclass that overrides Start must call
		// base.Start to keep them.
		CleanUpTutorialEnumeratorQueue[CleanupPhases.HidingCubes] += HideCubes;
		CleanUpTutorialEnumeratorQueue[CleanupPhases.WaitingForNextTutorial] += WaitForNextTutorial;
	}

	public virtual void PrepareTutorial() {
	}

	// Whenever the tutorial begins!
	public virtual void BeginTutorial() {
		// Apply Spawning
		TutorialSpawning spawninSolution = GetComponent<TutorialSpawning>();
		if (spawninSolution != null) {
			spawninSolution.ApplySpawning();
		}

		if (OnBegin != null) {
			OnBegin(this);
		}

		//Setup grouping hint on tutorial
		GameObject groupingObject = GameObject.FindGameObjectWithTag("TutorialAutoGrouping");
		if (groupingObject != null) {
			hintWatcher = groupingObject.GetComponent<HintWatcherHandyHint>();
			if (hintWatcher != null) {
				// A negative hintDelayInitial, such as the default of -1, turns the watcher off;
				// zero or more enables it with that delay.
				if (hintDelayInitial >= 0) {
					hintWatcher.enabled = true;
					hintWatcher.timeToWaitAfterNewBoardBeforeShowingHint = hintDelayInitial;
				} else {
					hintWatcher.enabled = false;
				}
			}
		}
	}

	public virtual void HandleDidClick(CubeInteraction interaction) {
		CubeGroup group = new CubeGroup(CubeContainerUtils.CalculateGroup(CubeContainer.activeInstance, interaction.targetCube));
		// A computed group of fewer than two cubes counts as a solo click; two or more builds the
		// clear record for DidClickGroup.
		if (group.Count >= 2) {
			CubesCleared cleared = new CubesCleared();
			cleared.interaction = interaction;
			cleared.group = group;
			cleared.colour = interaction.targetCube.colour;
			cleared.realtimeSinceStartupAtEvent = Time.realtimeSinceStartup;
			cleared.clearedByPlayerInput = true;
			DidClickGroup(cleared);
		}
		else {
			DidClickSolo(interaction);
		}
	}

	// End Tutorial - player clicked on a group
	public virtual void DidClickGroup(CubesCleared cleared) {
	}
	
	// End Tutorial - player clicked on a single cube
	public virtual void DidClickSolo(CubeInteraction interaction) {
	}

	protected void ClearBoardAndEndTutorial() {
		StartCoroutine(ClearBoardAndEndTutorialEnumerator());
	}


	/*
	 * THINGS TO DO AFTER CLEARING CUBES AND ENDING TUTORIAL
	 */
	public enum CleanupPhases {
		JustFinished = 0,
		HidingCubes = 1,
		AfterCubesHidden = 2,
		WaitingForNextTutorial = 3,
		IN_PROGRESS_6 = 6
	}
	public EnumeratorQueue<CleanupPhases, TutorialStep> CleanUpTutorialEnumeratorQueue = new EnumeratorQueue<CleanupPhases, TutorialStep>();

	IEnumerator HideCubes(TutorialStep step) {
		foreach (Cube c in GameManager.activeInstance.cubeContainer.table) {
			// Random delays of 0 to 0.3 seconds stagger the shrinks; the method yields nothing, so
			// this phase ends while they still run.
			float delay = UnityEngine.Random.Range(0.0f, 0.3f);
			c.ScaleToSize(false, 0.01f, iTween.EaseType.easeInCubic, 0.5f, delay, true);
		}
		yield break;
	}

	IEnumerator WaitForNextTutorial(TutorialStep step) {
		yield return new WaitForSeconds(delayToNextTutorial);
		yield break;
	}

	IEnumerator ClearBoardAndEndTutorialEnumerator() {
		// The flag lets OnDestroy release the input block if this step is destroyed before the
		// coroutine finishes.
		hasBlockedInput = true;
		TouchInput.activeInstance.BlockInput();

		// Checked once per frame, so the cleanup phases cannot start while a clear is still being
		// processed.
		while (GameInteraction.isProcessingCubesCleared) {
			yield return null;
		}

		if (OnAboutToComplete != null) {
			OnAboutToComplete(this);
		}

		yield return StartCoroutine(CleanUpTutorialEnumeratorQueue.ProcessQueueCoroutine(this, this));

		if (hasBlockedInput) {
			TouchInput.activeInstance.UnblockInput();
			hasBlockedInput = false;
		}
		EndTutorial(delay: 0.1f);

	}



	public static event Action<TutorialStep> OnBegin;
	public static event Action<TutorialStep> OnAboutToComplete; //This is when the wagons are about to get clicked
	public static event Action<TutorialStep> OnComplete;
	public static event Action<TutorialStep> OnFailed;
	public HintWatcherHandyHint hintWatcher {get; private set;}
	public float hintDelayInitial = -1.0f;


	public void CollectToyAndClearCubes(CubesCleared cleared) {
		CollectToy(cleared);
		ClearBoardAndEndTutorial();
	}

	public virtual void TutorialFailed() {
		if (OnFailed != null) {
			OnFailed(this);
		}
		CleanUpTutorial();
	}

	public virtual void CleanUpTutorial() {
		TutorialSpawning spawninSolution = GetComponent<TutorialSpawning>();
		if (spawninSolution != null) {
			spawninSolution.EndSpawning();
		}
	}

	public void EndTutorialButDontBeginNext() {
		CleanUpTutorial();
		if (OnComplete != null) {
			OnComplete(this);
		}

		GameManager.activeInstance.tutorialSystem.BeginNextTutorialWithNextGame();
	}

	public void EndTutorial(float delay = 0.0f) {
		CleanUpTutorial();
		if (OnComplete != null) {
			OnComplete(this);
		}
		GameManager.activeInstance.tutorialSystem.BeginNextTutorial(delay);
	}

	[System.Serializable]
	public class ToyCaptureSettings {
		public JumpTween.JumpTweenSettings tweenSettings;
		public Vector3 endPosition = new Vector3(-30f, -20f, 0f);
		public float endScale = 0.2f;
		public float duration = 0.5f;
		public float delay = 0.5f;
	}



	private void CollectToy(CubesCleared cleared) {
		MadeToy madeToy = MadeToy.CreateToyFromGroup(cleared, null);
		
		Hashtable props = new Hashtable();
		// With the default delay of 0.5 and duration of 0.5, the toy waits 0.5 seconds and then
		// scales for 1.0 second, ignoring time scale.
		props.Add("scale", Vector3.one * this.captureTweenSettings.endScale);
		
		props.Add ("time", captureTweenSettings.duration + captureTweenSettings.delay);
		props.Add ("delay", captureTweenSettings.delay);
		props.Add ("easeType", iTween.EaseType.easeInQuad);
		props.Add ("isLocal", true);
		props.Add ("ignoretimescale", true);

		iTween.ScaleTo(madeToy.gameObject, props);

		JumpTween jump = madeToy.gameObject.AddComponent<JumpTween>();
		jump.Init(madeToy.transform.localPosition, captureTweenSettings.endPosition, captureTweenSettings.tweenSettings, captureTweenSettings.delay, captureTweenSettings.duration);

		// Destroying the toy after two seconds also ends any tween still running on it.
		Destroy(madeToy.gameObject, 2.0f);
	}

	public ToyCaptureSettings captureTweenSettings;

	protected TutorialHand tutorialHand;

	protected virtual void OnDestroy() {
		// Make sure input isn't left blocked!
		if (hasBlockedInput) {
			TouchInput.activeInstance.UnblockInput();
			hasBlockedInput = false;
		}
	}

}
