/*
 * Runs the boosts-screen item tutorial as a sequence of TutorialUIStep objects and reports
 * progress through OnTutorialStepComplete. When the profile hasn't reached the step threshold,
 * Awake subscribes to screen changes and step completion and resumes from the saved step index.
 * Showing the "Boosts Screen" activates the current step once any version check is done, and
 * BeginNextTutorial deactivates that step and moves on. Completion checks use steps.Length for
 * this screen and steps.Length + 1 for the in-game part.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TutorialBoostsSystem : SingletonMonoBehaviour<TutorialBoostsSystem> {
	public static event System.Action<int> OnTutorialStepComplete;

	public bool debugForceShow;
	public TutorialUIStep[] steps;
	public int stepToEnableWhistle = 1;
	private TutorialUIStep currentStep;
	private int currentStepIndex;
	private bool initialisedEventListeners;
	public int tutorialCoins = 60000;

	public bool isRunning
	{
		get{return currentStep != null;}
	}


    protected override void Awake()
    {
        base.Awake();

        if (ShouldRunTutorial())
        {
            MenuManager.OnNewScreenDisplayed += this.HandleOnNewScreenDisplayed;
            TutorialUIStep.OnComplete += HandleStepComplete;
            initialisedEventListeners = true;
            currentStepIndex = SingletonMonoBehaviour<UserProfileManager>.instance.currentUserProfile.currentTutorialItemStep;
            // Clamped to the last step, so a saved index of 5 with three steps resumes at index 2;
            // with an empty array the index becomes -1.
            currentStepIndex = Mathf.Min(currentStepIndex, steps.Length - 1);
            if (Application.isEditor && debugForceShow)
            {
                currentStepIndex = 0;
            }
        }
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (initialisedEventListeners)
		{
			MenuManager.OnNewScreenDisplayed -= HandleOnNewScreenDisplayed;
			TutorialUIStep.OnComplete -= HandleStepComplete;
		}
	}
	
	public int GetStepIndex(TutorialUIStep step)
	{
		return Array.IndexOf(steps, step);
	}

	public void BeginNextTutorial()
	{
		if(currentStep != null)
		{
			RemoveCurrentStep();
		}
		currentStepIndex++;
		// Past the last step it calls AllTutorialsComplete and currentStep stays null, so
		// isRunning turns false.
		if(currentStepIndex < steps.Length)
		{
			currentStep = CreateStep(currentStepIndex);
		}
		else
		{
			AllTutorialsComplete();
		}
	}

	public void SkipTutorial()
	{
		if (currentStep != null)
		{
			currentStep.EndTutorial();
		}
	}
	
	public bool HasBeenIntroducedToWhistle()
	{
		if(Application.isEditor)
		{
			return true;
		}
		// A steps array shorter than stepToEnableWhistle counts as the whistle already being
		// introduced.
		if(steps == null || steps.Length < stepToEnableWhistle)
		{
			return true;
		}
		PlayerProfile prof = SingletonMonoBehaviour<UserProfileManager>.instance.currentUserProfile;
		if(prof != null)
		{
			return prof.HasCompletedMinimimumItemTutorial(stepToEnableWhistle);
		}
		return true; // you must be an edge case. Good luck lol.
	}
	
	public bool HasCompletedItemTutorial()
	{
		if(Application.isEditor)
		{
			// hack to test boost screen
			return !debugForceShow;
		}
		PlayerProfile prof = SingletonMonoBehaviour<UserProfileManager>.instance.currentUserProfile;
		if(prof != null)
		{
			return prof.HasCompletedMinimimumItemTutorial(steps.Length+1);
		}
		return true; // you must be an edge case. Good luck lol.
	}
	
	public bool ShouldRunInGameTutorial()
	{
		if(Application.isEditor)
		{
			// hack to test in-game tutorial
			return debugForceShow;
		}
		PlayerProfile prof = SingletonMonoBehaviour<UserProfileManager>.instance.currentUserProfile;
		if(prof != null)
		{
			return !prof.HasCompletedMinimimumItemTutorial(steps.Length+1);
		}
		else
		{
			return false;
		}
	}

	public void InGameTutorialComplete()
	{
		if(OnTutorialStepComplete != null)
		{
			// Reports steps.Length + 1, the value that HasCompletedItemTutorial and
			// ShouldRunInGameTutorial check against; with three steps that value is 4.
			OnTutorialStepComplete(steps.Length + 1);
		}
	}
	
	void HandleStepComplete (TutorialUIStep step)
	{
		if (OnTutorialStepComplete != null)
		{
			// Reports the index of the step that was running, not the step passed in.
			OnTutorialStepComplete(currentStepIndex);
		}
	}
	
	TutorialUIStep CreateStep(int index)
	{
		if (index < steps.Length)
		{
			TutorialUIStep step = steps[index];
			step.gameObject.SetActive(true);
			step.BeginTutorial();
			return step;
		}
		else
		{
			return null;
		}
	}

	void HandleOnNewScreenDisplayed (string screen)
	{
		if(screen == "Boosts Screen" && ShouldRunTutorial())
		{
			StartCoroutine(StartTutorialWhenBoostScreenIsReady());
		}
	}

	IEnumerator StartTutorialWhenBoostScreenIsReady()
	{
		// Make sure we have latest version, or else power-up screen might be replaced before we create the first step of the item tutorial:
		while(RequireLatestVersionToPlay.instance.IsCheckingVersionNumber())
		{
			yield return new WaitForEndOfFrame();
		}
		currentStep = CreateStep(currentStepIndex);
	}

	void EndTutorial()
	{
		RemoveCurrentStep();
		AllTutorialsComplete();
	}

	void AllTutorialsComplete()
	{
	}

	bool ShouldRunTutorial()
	{
		if(Application.isEditor)
		{
			return debugForceShow;
		}
		PlayerProfile prof = SingletonMonoBehaviour<UserProfileManager>.instance.currentUserProfile;
		if(prof != null)
		{
			// Requires steps.Length completed steps for the boosts-screen tutorial, one fewer than
			// the in-game check.
			return !prof.HasCompletedMinimimumItemTutorial(steps.Length);
		}
		else
		{
			Debug.Log("User is NULL");
			return false;
		}
	}

	void RemoveCurrentStep()
	{
		// Expects currentStep to be non-null.
		currentStep.gameObject.SetActive(false);
		currentStep = null;
	}
}
