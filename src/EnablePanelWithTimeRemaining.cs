/*
 * Shows the panel once the timer reaches the set remaining time and hides it again when time runs
 * out.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class EnablePanelWithTimeRemaining : MonoBehaviour
{
	public float			timeRemaining = 5f;

	UIPanel					panel;

	void Awake()
	{
		panel = GetComponent<UIPanel>();
		
		// Asks the TimeManager to call back when timeRemaining, 5 by default, is left.
		TimeManager.instance.CallOnTimeRemaining( HandleTimeRemaining, timeRemaining );
		TimeManager.OnTimeRunsOut += HandleTimeManagerOnTimeRunsOut;;
	}
	
	void OnDestroy()
	{
		TimeManager.OnTimeRunsOut -= HandleTimeManagerOnTimeRunsOut;
	}

	void HandleTimeManagerOnTimeRunsOut()
	{
		panel.enabled = false;
	}
	
	void HandleTimeRemaining( TimeManager timeMan, float timeRemaining )
	{
		panel.enabled = true;
	}
}
