/*
 * Ends when the player buys the configured item; BeginTutorial first tops their coins up to
 * tutorialCoins and subscribes to purchases.
 */
using UnityEngine;

public class TutorialUIStepBoostsItemPurchased : TutorialUIStep {

	public ShopItem item;

	bool tutorialIsActive;

	#region overridden members of TutorialUIStep
	void HandleItemPurchased (ShopItem purchasedItem)
	{
		// A null item never matches, so the step then ends only when EndTutorial is called
		// directly.
		if (item != null && item == purchasedItem) {
			EndTutorial ();
		}
	}
	public override void BeginTutorial ()
	{

		if (UserProfileManager.instance.coinWallet.GetMoney() < TutorialBoostsSystem.instance.tutorialCoins) {
			int toAddCoins = TutorialBoostsSystem.instance.tutorialCoins - UserProfileManager.instance.coinWallet.GetMoney();
			UserProfileManager.instance.coinWallet.EarnMoney(toAddCoins, PlayerWallet.EarnMoneyReason.Gift);
		}

        ShopItem.ItemPurchased += HandleItemPurchased;
		tutorialIsActive = true;
	}

	public override void EndTutorial ()
	{
		if (tutorialIsActive) {
			TutorialBoostsSystem.instance.BeginNextTutorial ();
			tutorialIsActive = false;
			// Unsubscribes so that the handler no longer runs for later purchases.
			ShopItem.ItemPurchased -= HandleItemPurchased;
			DoOnComplete ();
		}
	}
	#endregion


}
