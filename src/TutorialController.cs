/*
 * Holds an ordered array of tutorial steps and reports the step at the current index, or null once
 * the index reaches the array's length.
 */
using UnityEngine;


public class TutorialController : MonoBehaviour {

	public TutorialStep[] tutorialSteps;

	private int currentStepIndex;

	private static int  runningCount = 0;
	public static bool IsRunning{
		get{ return runningCount > 0; }
	}
	public TutorialStep currentStep {
		get{ return (currentStepIndex >= tutorialSteps.Length)? null: tutorialSteps [currentStepIndex]; }
	}

	public void Awake () {

	}

	public void OnDestroy() {

	}
	
}
