using System;
using UnityEngine;

/// <summary>
/// A popup with a title, a text and one button that runs the action set on it. The panel does not
/// close itself: whoever made it destroys it.
/// </summary>
public class GenericUIPanel : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel textLabel;
	public UIButton button;
	public UILabel buttonLabel;
	public GameObject spinner;

	private Action buttonAction;

	protected virtual void Awake()
	{
		GenericPopupManager.Register(this);
		UIEventListener.Get(button.gameObject).onClick += HandleButtonOnClick;
	}

	protected virtual void OnDestroy()
	{
		GenericPopupManager.Unregister(this);
	}

	public void SetTitle(string title)
	{
		titleLabel.text = title;
	}

	public void SetText(string text)
	{
		textLabel.text = text;
	}

	public void SetButtonText(string text)
	{
		buttonLabel.text = text;
	}

	public void SetButtonAction(Action action)
	{
		buttonAction = action;
	}

	/// <summary>
	/// Shows the spinner in place of the buttons while the chosen action goes on.
	/// </summary>
	public virtual void ShowSpinner()
	{
		spinner.SetActive(true);
		button.gameObject.SetActive(false);
	}

	private void HandleButtonOnClick(GameObject go)
	{
		if (buttonAction != null) {
			buttonAction();
		}
	}
}
