using System;
using UnityEngine;

/// <summary>
/// A popup with two buttons: the primary one is the panel's own button.
/// </summary>
public class GenericUIChoicePanel : GenericUIPanel
{
	public UIButton secondaryButton;
	public UILabel secondaryButtonLabel;

	private Action secondaryAction;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get(secondaryButton.gameObject).onClick += HandleSecondaryOnClick;
	}

	public void SetPrimaryButtonText(string text)
	{
		SetButtonText(text);
	}

	public void SetPrimaryButtonAction(Action action)
	{
		SetButtonAction(action);
	}

	public void SetSecondaryButtonText(string text)
	{
		secondaryButtonLabel.text = text;
	}

	public void SetSecondaryButtonAction(Action action)
	{
		secondaryAction = action;
	}

	public override void ShowSpinner()
	{
		base.ShowSpinner();
		secondaryButton.gameObject.SetActive(false);
	}

	private void HandleSecondaryOnClick(GameObject go)
	{
		if (secondaryAction != null) {
			secondaryAction();
		}
	}
}
