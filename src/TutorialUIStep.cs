/*
 * Base for UI tutorial steps: Begin and End do nothing here, and subclasses call DoOnComplete to
 * raise the shared static OnComplete event.
 */
using UnityEngine;

public class TutorialUIStep : MonoBehaviour {
	public static event System.Action<TutorialUIStep> OnComplete;

	public virtual void BeginTutorial() {
		
	}

	public virtual void EndTutorial() {
		
	}

	protected void DoOnComplete() {
		if (TutorialUIStep.OnComplete != null) {
			TutorialUIStep.OnComplete(this);
		}
	}

}
