/*
 * Completes once per BeginTutorial: the first EndTutorial advances the boosts tutorial and raises
 * OnComplete, and later calls do nothing.
 */
using UnityEngine;

public class TutorialUIStepBoosts : TutorialUIStep {
	
	bool tutorialIsActive;

	public override void BeginTutorial() {
		tutorialIsActive = true;
	}

	public override void EndTutorial() {
		if (tutorialIsActive) {
			TutorialBoostsSystem.instance.BeginNextTutorial ();
			tutorialIsActive = false;
			DoOnComplete();
		}
	}
}
