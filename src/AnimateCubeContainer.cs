/*
 * On enable, registers the in and out clips on the active cube container's Animation component
 * (adding the component if it is absent), plays the in clip, and queues the out clip in the step's
 * IN_PROGRESS_6 cleanup phase.
 */
using System.Collections;
using UnityEngine;
[RequireComponent(typeof(TutorialStep))]

public class AnimateCubeContainer : MonoBehaviour
{
	public AnimationClip animIn;
	public AnimationClip animOut;

	CubeContainer cc;
	Animation ccAnimation;
	TutorialStep currStep;

	void OnEnable ()
	{
		currStep = GetComponent<TutorialStep>();
		cc = CubeContainer.activeInstance;
		SetupAnimationClips();
		ccAnimation.Play (animIn.name);
		Debug.Log("ccAnimation.Play:"+animIn.name);
		currStep.CleanUpTutorialEnumeratorQueue[TutorialStep.CleanupPhases.IN_PROGRESS_6] += PlayOutAnimation;
	}

	void SetupAnimationClips() {
		ccAnimation = cc.GetComponent<Animation>();
		if (ccAnimation == null) {
			ccAnimation = cc.gameObject.AddComponent<Animation>();
		}
		ccAnimation.AddClip(animIn, animIn.name);
		ccAnimation.AddClip(animOut, animOut.name);
	}

	IEnumerator PlayOutAnimation (TutorialStep step)
	{
		ccAnimation.Play(animOut.name, PlayMode.StopAll);
		// Keeps the coroutine running for the clip length plus 0.1 seconds.
		yield return new WaitForSeconds(animOut.length + 0.1f);
	}
}
