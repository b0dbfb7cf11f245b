using UnityEngine;

/// <summary>
/// The items the player holds, kept in the current profile (its ItemsData) by the item's name.
/// Weekly items are marked in the profile's properties with the week they were bought in.
/// </summary>
public class PlayerItemBank : MonoBehaviour
{
	private const string WEEKLY_ITEM_KEY = "WeeklyItem_";

	private PlayerProfile profile;
	private UserItemStore items = new UserItemStore();
	private readonly System.Collections.Generic.Dictionary<string, int> usedInRound = new System.Collections.Generic.Dictionary<string, int>();

	void Awake()
	{
		UserProfileManager.DidLoadNewUser += HandleDidLoadNewUser;
		TimeManager.BeforeStartGame += usedInRound.Clear;
		TimeManager.OnRestartGame += usedInRound.Clear;
	}

	void OnDestroy()
	{
		UserProfileManager.DidLoadNewUser -= HandleDidLoadNewUser;
		TimeManager.BeforeStartGame -= usedInRound.Clear;
		TimeManager.OnRestartGame -= usedInRound.Clear;
	}

	private void HandleDidLoadNewUser(PlayerProfile player)
	{
		profile = player;
		SocialPlayerProfile social = player as SocialPlayerProfile;
		items = social != null ? social.ItemsData : new UserItemStore();
	}

	public int GetQuantityOfItem(ShopItem item)
	{
		return items.GetTotalCountOfItem(item.name);
	}

	public void AddItemsToBank(ShopItem item, int quantity)
	{
		items.GainItem(item.name, quantity);
	}

	public bool HasWeeklyItem(ShopItem item)
	{
		return profile != null && profile.GetIntProperty(WEEKLY_ITEM_KEY + item.name, 0) == VoxelSocial.GetWeekID();
	}

	public void AddWeeklyItem(ShopItem item)
	{
		if (profile != null) {
			profile.SetIntProperty(WEEKLY_ITEM_KEY + item.name, VoxelSocial.GetWeekID());
		}
	}

	/// <summary>
	/// Takes one of the item from the bank and counts it as used in this round; false when there
	/// is none.
	/// </summary>
	public bool UseItemInRound(ShopItem item)
	{
		if (GetQuantityOfItem(item) <= 0) {
			return false;
		}
		items.UseItem(item.name, 1);
		usedInRound[item.name] = GetNumItemUsedInRound(item) + 1;
		return true;
	}

	public int GetNumItemUsedInRound(ShopItem item)
	{
		return GetNumItemUsedInRound(item.name);
	}

	public int GetNumItemUsedInRound(string itemName)
	{
		int used;
		usedInRound.TryGetValue(itemName, out used);
		return used;
	}
}
