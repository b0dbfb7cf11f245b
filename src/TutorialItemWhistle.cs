/*
 * Runs the in-game whistle item tutorial around game start. Before the game starts, it applies the
 * fixed cube spawning. When the game starts, it grants a whistle if the player has none, darkens
 * the game, pauses time and cube moving, and raises one cube with a pointing hand. While the
 * tutorial runs, CanUseItemOnCube allows the item only on that cube. A hit calls EndTutorial,
 * which restores the positions and input, removes the pause and raises OnTutorialComplete.
 */
using UnityEngine;

public class TutorialItemWhistle : IItemTutorial 
{ 
	public static event System.Action<TutorialItemWhistle> OnTutorialComplete;

	public ShopItem shopItemWhistle; 
	public bool debugForceShow;

	public GameObject darkenGame;
	public TutorialFixedSpawning cubeSpawning;

	Cube selectedTutorialCube;
	public float darkenGameHeight = -55;
	public float selectedCubeHeight = 7;
	public int selectedCubeX = 2;
	public int selectedCubeY = 3;

	float darkenGameStartingHeight;
	float selectedCubeStartingHeight;

	/// <summary>
	/// Counts every CanUseItemOnCube call, including calls outside the tutorial; StartTutorial
	/// resets it to zero.
	/// </summary>
	int _itemAttempts = 0;
	public int itemAttempts {
		get{ return _itemAttempts; }
		private set{ _itemAttempts = value; }
	}

	/// <summary>
	/// Holds the start timestamp while the tutorial runs and the elapsed seconds after EndTutorial:
	/// a start at 120.0 and an end at 135.5 gives 15.5.
	/// </summary>
	float _timeTaken;
	public float timeTaken {
		get{ return _timeTaken; }
		private set{ _timeTaken = value; }
	}

	PlayerItemBank itemBank;

	void Start()
	{
		itemBank = UserProfileManager.instance.itemBank;
		TimeManager.BeforeStartGame += OnBeforeStartGame;
		TimeManager.OnStartGame += OnStartGame;
	}

	void OnDestroy()
	{
		TimeManager.BeforeStartGame -= OnBeforeStartGame;
		TimeManager.OnStartGame -= OnStartGame;
	}

	public bool CanUseItemOnCube(Cube target) 
	{
		itemAttempts++;

		// Outside the tutorial, or before a cube has been selected, the item may be used on any
		// cube.
		if (isTutorialRunning && selectedTutorialCube != null) {
			bool canUseOnCube = (target.column == selectedCubeX && target.row == selectedCubeY);
			if (canUseOnCube) {
				EndTutorial ();
			}
			return canUseOnCube;
		} else {
			return true;
		}
	}

	void OnBeforeStartGame()
	{
		if (ShouldRunTutorial ()) {
			cubeSpawning.ApplySpawning ();
		}
	}

	void OnStartGame()
	{
		if (ShouldRunTutorial ()) {
			StartTutorial ();
		}
	}

	protected override void StartTutorial()
	{
		isTutorialRunning = true;
		itemAttempts = 0;
		timeTaken = Time.realtimeSinceStartup;

		// 1. Give a whistle if we don't have one.
		if (itemBank.GetQuantityOfItem (shopItemWhistle) <= 0) {
			Debug.Log ("User has no whistles. Giving one for tutorial.");
			itemBank.AddItemsToBank (shopItemWhistle, 1);
		}
		// darken the game
		darkenGameStartingHeight = darkenGame.transform.localPosition.y;
		darkenGame.transform.localPosition = new Vector3 (darkenGame.transform.localPosition.x, darkenGameHeight,
			darkenGame.transform.localPosition.z);

		darkenGame.SetActive (true);
		// disable cube moving
		PauseMenuManager.DisablePause();
		// This pause entry is paired with RemoveFromPauseStack in EndTutorial.
		TimeManager.instance.AddToPauseStack ();
		TouchInput.activeInstance.cubeMoveEnabled = false;

		// lift the selected cube so we can see it over the darkened overlay
		selectedTutorialCube = CubeContainer.activeInstance.GetCube (selectedCubeX, selectedCubeY);
		selectedCubeStartingHeight = selectedTutorialCube.transform.localPosition.y;
		selectedTutorialCube.transform.localPosition = new Vector3 (selectedTutorialCube.transform.localPosition.x,
			selectedCubeHeight, selectedTutorialCube.transform.localPosition.z);

		TutorialHand.activeInstance.DoubleTapTarget (selectedTutorialCube.transform.position, 1f);
	}

	protected override void EndTutorial()
	{
		timeTaken = Time.realtimeSinceStartup - timeTaken;
		isTutorialRunning = false;

		darkenGame.transform.localPosition = new Vector3 (darkenGame.transform.localPosition.x, darkenGameStartingHeight,
			darkenGame.transform.localPosition.z);

		darkenGame.SetActive (false);

		selectedTutorialCube.transform.localPosition = new Vector3 (selectedTutorialCube.transform.localPosition.x,
			selectedCubeStartingHeight, selectedTutorialCube.transform.localPosition.z);

		PauseMenuManager.EnablePause();
		TimeManager.instance.RemoveFromPauseStack ();
		TouchInput.activeInstance.cubeMoveEnabled = true;

		TutorialHand.activeInstance.Die (0.5f);
		TutorialBoostsSystem.instance.InGameTutorialComplete();
		
		if (OnTutorialComplete != null) {
			OnTutorialComplete (this);
		}
	}

	bool ShouldRunTutorial()
	{
		// In the editor, only debugForceShow decides. Elsewhere the tutorial never runs while a
		// game tutorial is running, and otherwise TutorialBoostsSystem decides.
		if (Application.isEditor)
		{
			return debugForceShow;
		}
		else
		{
			if (!GameManager.activeInstance.IsTutorialRunning ()) {
				Debug.Log ("Tutorial is not running");
				return TutorialBoostsSystem.instance.ShouldRunInGameTutorial ();
			} else {
				return false;
			}
		}
	}
}
