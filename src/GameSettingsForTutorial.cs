/*
 * Switches between the tutorial and normal settings objects, and swaps the container's cube
 * wrapper, as tutorials begin and end. OnEnable caches whatever wrapper the container holds at
 * that moment as the normal one. It must therefore run before tutorials begin; otherwise the
 * tutorial wrapper is what gets restored.
 */
using UnityEngine;

public class GameSettingsForTutorial : MonoBehaviour {

	public GameObject tutorialSettingsToEnable;
	public GameObject normalSettingsToEnable;

	public CubeWrapper tutorialCubeWrapping;
	private CubeWrapper normalCubeWrapping;
	public string LEAVE_NORMAL_SETTINGS_DEFAULT = "好的！我保证!";
	
	
	void OnEnable()
	{
		normalCubeWrapping = CubeContainer.activeInstance.cubeWrapper;
		
		TutorialSystem.OnAllTutorialsComplete += HandleTutorialsComplete;
		TutorialSystem.BeginningTutorials += HandleTutorialsBeginning;

		TutorialSystem.OnBeginFirstPlayThrough += HandleOnBeginFirstPlayThrough;
		
	}
	
	void OnDisable()
	{
		TutorialSystem.OnAllTutorialsComplete -= HandleTutorialsComplete;
		TutorialSystem.BeginningTutorials -= HandleTutorialsBeginning;
		TutorialSystem.OnBeginFirstPlayThrough -= HandleOnBeginFirstPlayThrough;
	}

	void HandleOnBeginFirstPlayThrough (TutorialSystem tutorial)
	{
		// The first playthrough shows the normal settings but leaves the cube wrapper as it is.
		tutorialSettingsToEnable.SetActive(false);
		normalSettingsToEnable.SetActive(true);
	}
	
	void HandleTutorialsBeginning()
	{
		tutorialSettingsToEnable.SetActive(true);
		normalSettingsToEnable.SetActive(false);
		CubeContainer.activeInstance.cubeWrapper = tutorialCubeWrapping;
	}
	
	void HandleTutorialsComplete (TutorialSystem tutorial)
	{
		tutorialSettingsToEnable.SetActive(false);
		normalSettingsToEnable.SetActive(true);
		CubeContainer.activeInstance.cubeWrapper = normalCubeWrapping;
	}
}
