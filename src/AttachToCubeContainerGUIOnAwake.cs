/*
 * Keeps a panel's local position, rotation and scale while it is moved under the cube container
 * anchor through MenuManager. Awake attaches it at once, and in play mode the component then
 * removes itself, leaving only the re-parented panel.
 */
using UnityEngine;

public class AttachToCubeContainerGUIOnAwake : MonoBehaviour
{
	public UIAnchor.Side				anchorPosition;
	
	void Awake()
	{
		Attach();
		
		if ( Application.isPlaying )
		{
			Destroy(this);
		}
	}
	
	public void Attach()
	{
		var tm = transform;
		
		var position = tm.localPosition;
		var rotation = tm.localRotation;
        // Setting a new parent keeps the world transform, so the local values change; saving them
        // here lets the panel keep its authored layout under the anchor.
        var scale = tm.localScale;
		
		MenuManager.activeInstance.AttachPanelToCubeContainerAnchor(anchorPosition, gameObject);
		
		tm.localPosition = position;
		tm.localRotation = rotation;
        tm.localScale = scale;
	}
	
	public void AttachTo( Transform newParent )
	{
		var tm = transform;
		
		var position = tm.localPosition;
		var rotation = tm.localRotation;
		var scale = tm.localScale;
		
		tm.parent = newParent;
		
		tm.localPosition = position;
		tm.localRotation = rotation;
		tm.localScale = scale;
	}
}
