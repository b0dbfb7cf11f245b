/*
 * Finishes when the next game is about to start. BeginTutorial subscribes to BeforeStartGame.
 * EndTutorial, guarded by tutorialIsActive, advances the boosts tutorial, unsubscribes and raises
 * OnComplete once.
 */
using UnityEngine;

public class TutorialUIStepBoostsGameStarted : TutorialUIStep {

	bool tutorialIsActive;

	#region overridden members of TutorialUIStep

	public override void BeginTutorial ()
	{
		TimeManager.BeforeStartGame += HandleBeforeStartGame;
		tutorialIsActive = true;
	}

	void HandleBeforeStartGame ()
	{
		EndTutorial();
	}

	public override void EndTutorial ()
	{
		if (tutorialIsActive) {
			TutorialBoostsSystem.instance.BeginNextTutorial ();
			tutorialIsActive = false;
			TimeManager.BeforeStartGame -= HandleBeforeStartGame;
			DoOnComplete();
		}
	}

	#endregion


}
