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

	void Awake()
	{
		UserProfileManager.DidLoadNewUser += HandleDidLoadNewUser;
	}

	void OnDestroy()
	{
		UserProfileManager.DidLoadNewUser -= HandleDidLoadNewUser;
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
	/// Nothing in this game uses an item during a round, so none is ever counted.
	/// </summary>
	public int GetNumItemUsedInRound(ShopItem item)
	{
		return GetNumItemUsedInRound(item.name);
	}

	public int GetNumItemUsedInRound(string itemName)
	{
		return 0;
	}
}
