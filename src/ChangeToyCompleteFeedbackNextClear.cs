/*
 * Adds labels to the queue of the ToyCompleteFeedback component that is found by tag, and does it
 * once, when the chosen tutorial event fires. OnEnable subscribes to the one event picked by
 * changeLabelOnEvent. Both handlers lead to ChangeToyCompleteLabel, which destroys this component,
 * so the labels are pushed a single time and OnDisable removes the matching handler.
 */
using UnityEngine;

public class ChangeToyCompleteFeedbackNextClear : MonoBehaviour
{
	public string[] labelToForce;
	public bool clearQueueFirst;
	public enum Trigger
	{
		TUTORIAL_STEP_BEGIN,
		TUTORIALS_BEGINNING,			
	}
	public Trigger changeLabelOnEvent = Trigger.TUTORIALS_BEGINNING;

	void OnEnable()
	{
		switch(changeLabelOnEvent)
		{
			case(Trigger.TUTORIAL_STEP_BEGIN):
				TutorialStep.OnBegin += HandleTutorialStepOnBegin;
				break;
			case(Trigger.TUTORIALS_BEGINNING):
				TutorialSystem.BeginningTutorials += HandleTutorialsBeginning;
				break;
		}
	}

	void OnDisable()
	{
		// This switch reads the same field as OnEnable, so changeLabelOnEvent must stay unchanged
		// while the component is enabled for the right handler to be removed.
		switch(changeLabelOnEvent)
		{
			case(Trigger.TUTORIAL_STEP_BEGIN):
				TutorialStep.OnBegin -= HandleTutorialStepOnBegin;
				break;
			case(Trigger.TUTORIALS_BEGINNING):
				TutorialSystem.BeginningTutorials -= HandleTutorialsBeginning;
				break;
		}
	}

	void HandleTutorialStepOnBegin ( TutorialStep obj )
	{
		ChangeToyCompleteLabel();
	}

	void HandleTutorialsBeginning ()
	{
		ChangeToyCompleteLabel();
	}

	void ChangeToyCompleteLabel ()
	{
		GameObject feedback = GameObject.FindGameObjectWithTag("CompleteToyFeedback");
		if(feedback!=null)
		{
			ToyCompleteFeedback toy = feedback.GetComponent<ToyCompleteFeedback>();
			if(toy!=null)
			{
				if(clearQueueFirst)
				{
					toy.forceNextClearToDisplay.Clear();
				}
				// Labels are queued in array order, so the first element is dequeued first.
				foreach(string label in labelToForce)
				{
					toy.forceNextClearToDisplay.Enqueue(label);
				}
			}
		}
		DestroyObject(this);
	}
}
