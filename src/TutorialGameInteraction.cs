/*
 * Sends cube clicks to the current tutorial step. It subscribes in Start and unsubscribes on
 * destroy or when all tutorials complete, and catchingGameInteractions stops a second subscribe or
 * unsubscribe.
 */
using UnityEngine;

public class TutorialGameInteraction : MonoBehaviour {

	bool catchingGameInteractions;

	void Start () {
		Enable ();
	}

	void OnDestroy () {
		Disable ();
	}

	void Disable () {
		if (catchingGameInteractions) {
			TouchInput.OnClickCubeEvent -= this.DidClick;
			TutorialSystem.OnAllTutorialsComplete -= this.TutesComplete;
			catchingGameInteractions = false;
		}
	}

	void Enable () {
		if (!catchingGameInteractions) {
			TouchInput.OnClickCubeEvent += this.DidClick;
			TutorialSystem.OnAllTutorialsComplete += this.TutesComplete;
			catchingGameInteractions = true;
		}
	}

	public void TutesComplete (TutorialSystem tutorial) {
		Disable ();
	}

	public void DidClick (CubeInteraction interaction) {
    CubeGroup group = interaction.targetCube.Group;

    bool sentWithQuips = GameInteraction.CheckQuips(group, interaction);

    // Clicks that GameInteraction.CheckQuips reports as sent are not passed on to the step.
    if (!sentWithQuips) {
      GameManager.activeInstance.tutorialSystem.currentStep.HandleDidClick(interaction);
    }
	}


}
