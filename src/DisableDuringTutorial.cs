/*
 * Turns a set of UIPanels and their GameObjects off for the tutorial and back on once all
 * tutorials are complete. Start disables them at once when disableAtLoad is set and the tutorial
 * is enabled; otherwise it waits for tutorials to begin. The listeningToBeginning flag records
 * that second subscription, so OnDestroy removes only the handlers that were added.
 */
using UnityEngine;

public class DisableDuringTutorial : MonoBehaviour
{

	public UIPanel[] listToDisable;
	public bool disableAtLoad;

	bool listeningToBeginning;

	public void Start ()
{
		if(disableAtLoad 
		&& GameManager.activeInstance.tutorialSystem != null 
		&& GameManager.activeInstance.tutorialSystem.IsTutorialEnabled())
		{
			DisableObjects();
		}
		else
		{
			listeningToBeginning = true;
			TutorialSystem.BeginningTutorials += DisableObjects;
		}
		TutorialSystem.OnAllTutorialsComplete += HandleTutorialComplete;
	}

	void HandleTutorialComplete (TutorialSystem tutorial)
	{
		EnableObjects();
	}

	void OnDestroy()
	{
		if(listeningToBeginning){
			TutorialSystem.BeginningTutorials -= DisableObjects;
		}
		TutorialSystem.OnAllTutorialsComplete -= HandleTutorialComplete;
	}

	public void DisableObjects()
	{
		foreach(UIPanel panel in listToDisable)
		{
			panel.enabled = false;
			panel.gameObject.SetActive(false);
		}
	}

	public void EnableObjects()
	{
		foreach(UIPanel panel in listToDisable)
		{
			panel.gameObject.SetActive(true);
			panel.enabled = true;
		}
	}
}
