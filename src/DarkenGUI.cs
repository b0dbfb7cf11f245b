/*
 * Shows a darkening panel for stacked requests: each DarkenAtDepth pushes a z depth and a click
 * flag, each Undarken pops one, and the panel stays active until the stack empties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class DarkenGUI : SingletonMonoBehaviour<DarkenGUI>
{
	/** collider used by the button to toggle menus, if any */
	public BoxCollider touchCollider;
	public Stack<float>	zDepthHistory		= new Stack<float>();
	public Stack<bool>	clickEnabledHistory = new Stack<bool>();
	
	protected override void Awake()
	{
		base.Awake();
		gameObject.SetActive(false);
	}
	
	public void DarkenAtDepth(float z, bool clickAllowed = true)
	{
		if(zDepthHistory.Count == 0)
		{
			// Only the first request activates the panel; later ones just move it.
			FadeIn();
		}
		
		zDepthHistory.Push(z);
		clickEnabledHistory.Push(clickAllowed);
		
		ShiftZ(z);
	}
	
	public void Undarken()
	{
		if(gameObject.activeSelf)
		{
			zDepthHistory.Pop();
			clickEnabledHistory.Pop();
			
			if(zDepthHistory.Count > 0)
			{
				// Returns to the previous request's depth: after pushing 5 then 10, one pop
				// restores z 5.
				ShiftZ(zDepthHistory.Peek());
			}
			else
			{
				FadeOut();
			}
		}
	}
	
	public void SetCurrentClickable(bool clickable)
	{
		if(clickEnabledHistory.Count >= 1)
		{
			clickEnabledHistory.Pop();
			clickEnabledHistory.Push(clickable);
		}
	}

	void FadeIn()
	{
		gameObject.SetActive(true);
	}
	void FadeOut()
	{
		gameObject.SetActive(false);
	}
	
	public bool IsClickable()
	{
		return clickEnabledHistory.Peek();
	}
	
	void OnClick()
	{
		if(IsClickable())
		{
			// Clicking the dark area acts as Escape only when the top request allowed it.
			InputBroker.SimulateKeyPress(KeyCode.Escape);
		}
	}
	
	void ShiftZ(float z)
	{
		Vector3 newPos = transform.localPosition;
		newPos.z = z;
		transform.localPosition = newPos;
	}
}
