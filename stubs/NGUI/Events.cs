// Stand-in for NGUI's event side (UICamera, UIEventListener, UIButton, UIButtonMessage and the studio's UIToggleButton): a click from the host is delivered as NGUI's UICamera delivers it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Host hook: a click on go, as UICamera delivers a tap on its collider. Toggles its UIToggleButtons,
	/// sends OnPress(true), OnPress(false), then OnClick (which runs UIEventListener.onClick and
	/// UIButtonMessage). Nothing happens if go is inactive or its collider is disabled (a disabled UIButton).
	/// </summary>
	public static void SimulateClick(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		foreach (UIToggleButton toggle in go.GetComponents<UIToggleButton>()) toggle.Toggle();
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Host hook: active scene objects, in creation order, that a click can reach: an enabled collider and a
	/// UIButton, UIButtonMessage, UIEventListener, UIToggleButton or any component with an OnClick method.
	/// </summary>
	public static IEnumerable<GameObject> Clickables()
	{
		List<GameObject> found = new List<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = (GameObject)o;
			Collider col = go.GetComponent<Collider>();
			if (col != null && col.enabled && IsClickable(go)) found.Add(go);
		}
		return found;
	}

	static bool IsClickable(GameObject go)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UIButton || c is UIButtonMessage || c is UIEventListener || c is UIToggleButton) return true;
			if (!(c is MonoBehaviour)) continue;
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
					return true;
		}
		return false;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public object parameter;
	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	/// <summary>The listener on go, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIButton : MonoBehaviour
{
	public Color disabledColor = Color.grey;

	[SerializeField] bool mEnabled = true;

	/// <summary>Whether the button takes clicks: it switches the collider, as NGUI does.</summary>
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in receiver.GetComponentsInChildren<Transform>(true))
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>The studio's on/off button: a click flips isOn before OnPress reaches the other components.</summary>
public class UIToggleButton : MonoBehaviour
{
	public bool isOn;

	public void Toggle() { isOn = !isOn; }
}
