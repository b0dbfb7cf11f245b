/*
 * Base for tutorial systems. It holds the hand prefabs and the current step, while subclasses
 * supply step progression, restart and the running checks.
 */
using UnityEngine;
using System.Collections;

public abstract class ITutorialSystem : MonoBehaviour
{
	
	public int forceTutorialToStartAtStep { get { return -1; } }
	
	[SerializeField]
	int _forceTutorialToStartAtStep = -1;
	
	public GameObject tutorialHandPrefab;
	public GameObject tutorialQuipHandPrefab;
	public TutorialStep currentStep;
	
	public abstract void BeginNextTutorial(float delay);
	public virtual void BeginNextTutorialWithNextGame()
	{
	}
	
	protected abstract IEnumerator RestartCurrentStep();
	
	public void Restart()
	{
		StartCoroutine(RestartCurrentStep());
	}
	
	public abstract bool IsTutorialRunning();
	public abstract bool IsTutorialRunningFinalRound();
	
	public bool IsTutorialEnabled()
	{
		// True when the subclass says the tutorial should run, or when a start step of zero or
		// more is forced.
		return ShouldRunTutorial()
		|| (forceTutorialToStartAtStep >= 0);
	}

	protected abstract bool ShouldRunTutorial();

	public virtual void UnpauseAndShowHUD()
	{
		
	}
}
