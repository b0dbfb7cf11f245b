/// <summary>
/// The wallet that also starts the store (Unibill) for buying coins with money.
/// </summary>
public class PlayerWallet_Social : PlayerWallet
{
	/// <summary>
	/// Whether the store has started; the preloader waits for it.
	/// </summary>
	public static bool unibillerIsReady;

	protected override void Awake()
	{
		base.Awake();
		Unibiller.onBillerReady += HandleBillerReady;
		Unibiller.Initialise();
	}

	protected override void OnDestroy()
	{
		Unibiller.onBillerReady -= HandleBillerReady;
		base.OnDestroy();
	}

	private void HandleBillerReady(UnibillState state)
	{
		unibillerIsReady = state != UnibillState.CRITICAL_ERROR;
	}
}
