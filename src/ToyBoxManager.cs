/*
 * Slides the toy box screen in and out, and routes each finalised cube group to every ToyBox,
 * letting each box decide whether it makes one of its toys.
 */
using UnityEngine;

public class ToyBoxManager : MonoBehaviour {

	public ToyBox[] toyBoxes;
	public UIButton backButton;
	private TweenPosition tweenPosition;
	private bool open;
	private ToyBox currentToybox;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(backButton.gameObject).onClick += OnBackButton;
		tweenPosition = GetComponent<TweenPosition>();

		GroupActivationHandler.OnAfterGroupFinalised += HandleOnGroupFinalised;
	}

	void OnDestroy () {
		GroupActivationHandler.OnAfterGroupFinalised -= HandleOnGroupFinalised;
	}

	/// <summary>
	/// Only boxes whose colour matches stay active; currentToybox is the last matching one.
	/// </summary>
	public void Show (Colour colour) {		
		MenuManager.activeInstance.ShowToyBox ();
		tweenPosition.Play (true);

		for(int i = 0; i < toyBoxes.Length; i++)
		{
			if(toyBoxes[i].toyColour == colour)
			{
				toyBoxes[i].Show();
				currentToybox = toyBoxes[i];
			}
			else
			{
				toyBoxes[i].gameObject.SetActive(false);
			}
		}
	}

	private void OnBackButton (object obj) {
		Hide ();
	}

	public void Hide()
	{
		MenuManager.activeInstance.HideToyBox ();
		tweenPosition.Play (false);
	}

	private void HandleOnGroupFinalised(CubesCleared cleared)
	{
		for(int i = 0; i < toyBoxes.Length; i++)
		{
			toyBoxes[i].AddToy(cleared);
		}
	}

	public void DisableScreen()
	{
		
	}


}
