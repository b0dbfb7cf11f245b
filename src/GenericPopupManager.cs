using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the generic popups and knows which are up. A popup is built with its labels, buttons and
/// spinner as children: "Title", "Text", "PrimaryButton" (and "SecondaryButton") with their
/// labels, and "Spinner".
/// </summary>
public static class GenericPopupManager
{
	private static readonly List<GenericUIPanel> panels = new List<GenericUIPanel>();

	public static bool AreAnyPanelsActive()
	{
		foreach (GenericUIPanel panel in panels) {
			if (panel != null && panel.gameObject.activeInHierarchy) {
				return true;
			}
		}
		return false;
	}

	public static GenericUIPanel CreateNewPopup()
	{
		GameObject go = NewPopupObject("GenericUIPanel");
		GenericUIPanel panel = go.AddComponent<GenericUIPanel>();
		AddParts(panel);
		go.SetActive(true);
		return panel;
	}

	public static GenericUIChoicePanel CreateNewChoicePopup()
	{
		GameObject go = NewPopupObject("GenericUIChoicePanel");
		GenericUIChoicePanel panel = go.AddComponent<GenericUIChoicePanel>();
		AddParts(panel);
		panel.secondaryButton = Button(go, "SecondaryButton", out panel.secondaryButtonLabel);
		go.SetActive(true);
		return panel;
	}

	public static void Register(GenericUIPanel panel)
	{
		panels.Add(panel);
	}

	public static void Unregister(GenericUIPanel panel)
	{
		panels.Remove(panel);
	}

	/// <summary>
	/// The popup's object, inactive until its panel component is on it.
	/// </summary>
	private static GameObject NewPopupObject(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		return go;
	}

	private static void AddParts(GenericUIPanel panel)
	{
		GameObject go = panel.gameObject;
		panel.titleLabel = Child(go, "Title").AddComponent<UILabel>();
		panel.textLabel = Child(go, "Text").AddComponent<UILabel>();
		panel.button = Button(go, "PrimaryButton", out panel.buttonLabel);
		panel.spinner = Child(go, "Spinner");
		panel.spinner.SetActive(false);
	}

	private static UIButton Button(GameObject parent, string name, out UILabel label)
	{
		GameObject button = Child(parent, name);
		button.AddComponent<BoxCollider>();
		label = Child(button, name + "Label").AddComponent<UILabel>();
		return button.AddComponent<UIButton>();
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
