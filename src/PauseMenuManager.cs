using System;
using UnityEngine;

/// <summary>
/// The in-game pause menu. While paused the game's time stands still; its buttons resume, restart
/// the round or quit it back to the score screen.
/// </summary>
public class PauseMenuManager : MonoBehaviour
{
	public static event Action OnGameDidBecomePaused;
	public static event Action OnGameDidResumeFromPause;

	public GameObject menu;
	public UIButton resumeButton;
	public UIButton restartButton;
	public UIButton quitButton;

	private static PauseMenuManager instance;
	private static bool paused;
	private static bool pauseDisabled;
	private static float timeScaleBeforePause = 1f;

	void Awake()
	{
		instance = this;
		paused = false;
		pauseDisabled = false;
		menu.SetActive(false);
		UIEventListener.Get(resumeButton.gameObject).onClick += HandleResume;
		UIEventListener.Get(restartButton.gameObject).onClick += HandleRestart;
		UIEventListener.Get(quitButton.gameObject).onClick += HandleQuit;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	public static bool IsPaused()
	{
		return paused;
	}

	/// <summary>
	/// The clock's speed as the game sets it: while paused, the speed that resuming puts back.
	/// </summary>
	public static float timeScale
	{
		get { return paused ? timeScaleBeforePause : Time.timeScale; }
		set {
			if (paused) {
				timeScaleBeforePause = value;
			} else {
				Time.timeScale = value;
			}
		}
	}

	public static void EnablePause()
	{
		pauseDisabled = false;
	}

	public static void DisablePause()
	{
		pauseDisabled = true;
	}

	/// <summary>
	/// Pauses a round under way, unless pausing is disabled or the menus keep it shut.
	/// </summary>
	public static void ShowPauseMenu()
	{
		if (paused || pauseDisabled || instance == null || TimeManager.instance == null || !TimeManager.instance.isPlaying
			|| !MenuManager.activeInstance.CanPauseMenuShow()) {
			return;
		}
		paused = true;
		timeScaleBeforePause = Time.timeScale;
		Time.timeScale = 0f;
		instance.menu.SetActive(true);
		if (OnGameDidBecomePaused != null) {
			OnGameDidBecomePaused();
		}
	}

	public static void Unpause()
	{
		if (!paused) {
			return;
		}
		paused = false;
		Time.timeScale = timeScaleBeforePause;
		if (instance != null) {
			instance.menu.SetActive(false);
		}
		if (OnGameDidResumeFromPause != null) {
			OnGameDidResumeFromPause();
		}
	}

	private void HandleResume(GameObject go)
	{
		Unpause();
	}

	private void HandleRestart(GameObject go)
	{
		Unpause();
		MenuManager.activeInstance.ScreenComplete(Screens.PauseMenu);
	}

	private void HandleQuit(GameObject go)
	{
		Unpause();
		TimeManager.instance.QuitGame();
		MenuManager.activeInstance.ShowScoreScreen();
		MenuManager.activeInstance.ScoreScreenTransitionIn();
	}
}
