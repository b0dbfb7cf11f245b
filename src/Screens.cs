/// <summary>
/// The screens MenuManager moves between.
/// </summary>
public enum Screens
{
	Loading,
	ScoreScreen,
	Game,
	BoostsScreen,
	PauseMenu,
	CoinShop,
	ToyBoxes
}
