using System;
using UnityEngine;

/// <summary>
/// The screen between rounds: the score of the last round, the week's high score and the Play
/// button that starts the next one. It shows its content while enabled. After a round it comes in
/// once the cubes have gone, with the final score.
/// </summary>
public class ScoreScreen : MonoBehaviour
{
	/// <summary>
	/// A field, not an event: the toy box's mission button invokes it.
	/// </summary>
	public static Action OnPlayButtonClicked;

	public GameObject content;
	public UIButton playButton;
	public UILabel scoreLabel;
	public UILabel highScoreLabel;

	public bool IsEnabled { get; private set; }

	void Awake()
	{
		TimeManager.OnAfterGameKillCubes += TransitionIn;
	}

	void OnDestroy()
	{
		TimeManager.OnAfterGameKillCubes -= TransitionIn;
	}

	/// <summary>
	/// The scene has loaded: the menus start from here.
	/// </summary>
	void Start()
	{
		MenuManager.activeInstance.ScreenComplete(Screens.Loading);
	}

	public void EnableScreen()
	{
		IsEnabled = true;
		content.SetActive(true);
		UIEventListener.Get(playButton.gameObject).onClick -= HandlePlayButtonOnClick;
		UIEventListener.Get(playButton.gameObject).onClick += HandlePlayButtonOnClick;
	}

	public void DisableScreen()
	{
		IsEnabled = false;
		content.SetActive(false);
		UIEventListener.Get(playButton.gameObject).onClick -= HandlePlayButtonOnClick;
	}

	/// <summary>
	/// Shows the scores and tells the parts of the screen that it has come in.
	/// </summary>
	public void TransitionIn()
	{
		scoreLabel.text = StringUtils.AddCommasToNumber(Scoring.activeInstance.score);
		highScoreLabel.text = StringUtils.AddCommasToNumber(SingletonMonoBehaviour<UserProfileManager>.instance.GetUserHighscore());
		BroadcastMessage("TransGameOverCompleted", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A round from here is an ordinary one, not a toy box mission.
	/// </summary>
	private void HandlePlayButtonOnClick(GameObject go)
	{
		BroadcastMessage("TransGameStartBegin", SendMessageOptions.DontRequireReceiver);
		GameManager.activeInstance.missionColour = Colour.INVALID;
		MenuManager.activeInstance.ScreenComplete(Screens.ScoreScreen);
		if (OnPlayButtonClicked != null) {
			OnPlayButtonClicked();
		}
	}
}
