/*
 * At Start, pushes the intro spawn system onto the active cube container. When the intro raises
 * OnComplete, pushes the upgraded system on top; neither is popped here.
 */
using UnityEngine;

public class PushSpawnSystemOnStartWithIntro : MonoBehaviour {

	public SSIntroduceColoursWithGrey introSpawnSystem;
	public SSSkillWeightedPrototyping upgradedSpawnSystem;


	// Use this for initialization
	void Start () {

		CubeContainer.activeInstance.PushSpawnSystem(introSpawnSystem);
		introSpawnSystem.OnComplete += HandleIntroSpawnOnComplete;
		
	}

	void OnDestroy ()
	{
		introSpawnSystem.OnComplete -= HandleIntroSpawnOnComplete;
	}

	void HandleIntroSpawnOnComplete ()
	{
		CubeContainer.activeInstance.PushSpawnSystem(upgradedSpawnSystem);
	}
}
