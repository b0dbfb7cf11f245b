/*
 * Tops the player's coins up to the tutorial amount once, then ends the step.
 */
using UnityEngine;

public class TutorialUIStepBoostsGift : TutorialUIStep{
	
	bool tutorialIsActive;
	bool hasRecievedGift;
	bool isGiftingGift;

	public override void BeginTutorial() {
		tutorialIsActive = true;
		hasRecievedGift = false;
	}

	public void GiveGift(){
		// Ignored unless the step is active and no gift has been given or is being given.
		if (!tutorialIsActive || isGiftingGift || hasRecievedGift) {
			return;
		}

		isGiftingGift = true;

        // Grants only the shortfall: with tutorialCoins at 100 and a wallet of 30 it earns 70, and
        // a wallet at or above 100 gets nothing.
        if (UserProfileManager.instance.coinWallet.GetMoney() < TutorialBoostsSystem.instance.tutorialCoins)
        {
            UserProfileManager.instance.coinWallet.EarnMoney(TutorialBoostsSystem.instance.tutorialCoins - UserProfileManager.instance.coinWallet.GetMoney(), PlayerWallet.EarnMoneyReason.Gift);
        } else
        {
            Debug.LogWarning("Not giving gift because player already has coins!");
        }


		hasRecievedGift = true;
		isGiftingGift = false;
		EndTutorial ();
	}

	public override void EndTutorial() {
		if (tutorialIsActive) {
			TutorialBoostsSystem.instance.BeginNextTutorial ();
			tutorialIsActive = false;
			DoOnComplete();
		}
	}
}
