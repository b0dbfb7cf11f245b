using UnityEngine;

/// <summary>
/// Gives the rewards of a toy box mission: items into the bank and hearts.
/// </summary>
public class RewardsManager : MonoBehaviour
{
	public static RewardsManager activeInstance { get; private set; }

	public ShopItem freezeItem;
	public ShopItem whistleItem;
	public ShopItem rubixItem;

	void Awake()
	{
		activeInstance = this;
	}

	void OnDestroy()
	{
		if (activeInstance == this) {
			activeInstance = null;
		}
	}

	public void SetRewards(int freezes, int whistles, int rubix, int hearts)
	{
		PlayerItemBank bank = UserProfileManager.instance.itemBank;
		bank.AddItemsToBank(freezeItem, freezes);
		bank.AddItemsToBank(whistleItem, whistles);
		bank.AddItemsToBank(rubixItem, rubix);
		HeartManager.activeInstance.AddHearts(hearts);
	}
}
