/*
 * Forces NGUI to redraw the widget on this object every frame; with no widget present, the
 * component warns and removes itself.
 */
using UnityEngine;

public class MarkAsDirtyForNGUIEachFrame : MonoBehaviour {

	protected UIWidget widgetToUpdate;
	
	void Awake () {
		widgetToUpdate = GetComponent<UIWidget>();
		
		if ( widgetToUpdate == null )
		{
			Debug.LogWarning("MarkAsDirtyForNGUIEachFrame couldn't find an UIWidget component on this gameObject, so I'm killing myself. Intended?");
			Destroy(this);
		}
	}

	void Update () {
		widgetToUpdate.MarkAsChanged();
	}
}
