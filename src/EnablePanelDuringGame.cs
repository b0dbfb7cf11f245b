/*
 * Turns the panel on when a game starts and can turn it off when time runs out or the game ends.
 * Each of these reacts to a static TimeManager event.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(UIPanel))]
public class EnablePanelDuringGame : MonoBehaviour
{
	private UIPanel panel;
	public bool disableOnGameOver;
	/// <summary>
	/// By default the panel hides when time runs out but stays visible on game over.
	/// </summary>
	public bool disableOnTimeRunsOut = true;
	
	void Awake()
	{
		panel = base.GetComponent<UIPanel>();
		TimeManager.OnStartGame += new Action(this.HandleTimeManagerStartGame);
		TimeManager.OnTimeRunsOut += new Action(this.HandleTimeManagerOnTimeRunsOut);
		TimeManager.OnGameOver += new Action(this.HandleTimeManagerGameOver);
	}
	
	void OnDestroy()
	{
		// A new delegate on the same method and target compares equal, so these removals undo the
		// subscriptions made in Awake.
		TimeManager.OnStartGame -= new Action(this.HandleTimeManagerStartGame);
		TimeManager.OnTimeRunsOut -= new Action(this.HandleTimeManagerOnTimeRunsOut);
		TimeManager.OnGameOver -= new Action(this.HandleTimeManagerGameOver);
	}
	
	void HandleTimeManagerStartGame()
	{
		this.panel.enabled = true;
	}
	
	void HandleTimeManagerOnTimeRunsOut()
	{
		if (this.disableOnTimeRunsOut)
		{
			this.panel.enabled = false;
		}
	}
	
	void HandleTimeManagerGameOver()
	{
		if (this.disableOnGameOver)
		{
			this.panel.enabled = false;
		}
	}
}
