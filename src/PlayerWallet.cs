using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's coins, kept in the current profile (its CoinsData), so that they are saved with
/// it. Purchases are taken in turn, one a frame.
/// </summary>
public class PlayerWallet : MonoBehaviour
{
	public enum EarnMoneyReason
	{
		Earned,
		Gift,
		Purchased
	}

	/// <summary>
	/// The coins now and the change.
	/// </summary>
	public event Action<int, int> OnMoneyChanged;

	private SocialPlayerProfile profile;
	private PerDeviceDataStore coins = new PerDeviceDataStore();
	private int lastMoney;
	private readonly Queue<Action> purchasesToProcess = new Queue<Action>();
	private bool processing;

	protected virtual void Awake()
	{
		coins.OnValueChanged += HandleCoinsChanged;
		UserProfileManager.DidLoadNewUser += HandleDidLoadNewUser;
	}

	protected virtual void OnDestroy()
	{
		coins.OnValueChanged -= HandleCoinsChanged;
		UserProfileManager.DidLoadNewUser -= HandleDidLoadNewUser;
	}

	private void HandleDidLoadNewUser(PlayerProfile player)
	{
		coins.OnValueChanged -= HandleCoinsChanged;
		profile = player as SocialPlayerProfile;
		coins = profile != null ? profile.CoinsData : new PerDeviceDataStore();
		coins.OnValueChanged += HandleCoinsChanged;
		HandleCoinsChanged(coins);
	}

	private void HandleCoinsChanged(PerDeviceDataStore store)
	{
		int money = store.value;
		int change = money - lastMoney;
		lastMoney = money;
		if (OnMoneyChanged != null) {
			OnMoneyChanged(money, change);
		}
	}

	public int GetMoney()
	{
		return coins.value;
	}

	public void EarnMoney(int amount, EarnMoneyReason reason)
	{
		if (profile != null) {
			switch (reason) {
				case EarnMoneyReason.Gift: profile.coinsFromGifts += amount; break;
				case EarnMoneyReason.Purchased: profile.coinsPurchased += amount; break;
				default: profile.coinsEarned += amount; break;
			}
		}
		coins.Add(amount);
	}

	/// <summary>
	/// Takes the amount if the wallet holds it; false, taking nothing, if not.
	/// </summary>
	public bool SpendMoney(int amount)
	{
		if (amount > GetMoney()) {
			return false;
		}
		if (profile != null) {
			profile.coinsSpent += amount;
		}
		coins.Subtract(amount);
		return true;
	}

	/// <summary>
	/// Queues a purchase; it is taken in a coming frame, after those queued before it.
	/// </summary>
	public void ProcessPurchase(Action purchase)
	{
		purchasesToProcess.Enqueue(purchase);
	}

	public bool IsProcessing()
	{
		return processing || purchasesToProcess.Count > 0;
	}

	/// <summary>
	/// Purchases still waiting; the one being taken is not counted.
	/// </summary>
	public int ItemsToProcessCount()
	{
		return purchasesToProcess.Count;
	}

	void Update()
	{
		if (purchasesToProcess.Count > 0) {
			processing = true;
			Action purchase = purchasesToProcess.Dequeue();
			try {
				purchase();
			} finally {
				processing = false;
			}
		}
	}
}
