/*
 * After delayBeforeEndRound seconds, optionally relabels time-up for five seconds, queues the next
 * tutorial for the next game and forces the timer to end.
 */
using UnityEngine;

public class TutorialStep_EndRound : TutorialStep {

	public float delayBeforeEndRound = 0.5f;

	public string changeTimeUpText = string.Empty;

	public override void BeginTutorial() {
		base.BeginTutorial();
		Invoke("EndRound", delayBeforeEndRound);
	}

	public void EndRound() {
		if (!string.IsNullOrEmpty(changeTimeUpText)) {
			TutorialTimeUpLabel.OverrideLabelForTime(changeTimeUpText, 5.0f);
		}

		GameManager.activeInstance.tutorialSystem.BeginNextTutorialWithNextGame();

		GameManager.activeInstance.timeManager.ForceEndTime();

	}
}
