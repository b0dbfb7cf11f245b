/*
 * Deactivates the linked block as soon as a mouse drag moves horizontally, comparing each drag
 * position with the previous one.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	
	public GameObject block;
	Vector3 first=Vector3.zero;
	Vector3 second=Vector3.zero;
	
	void OnGUI()
	{
		if(Event.current.type==EventType.MouseDown)
		{
			first=Event.current.mousePosition;
		}
		if(Event.current.type==EventType.MouseDrag)
		{
			second=Event.current.mousePosition;
			if(second.x!=first.x)
			{
				block.SetActive(false);
			}
			first=second;
		}
	}
}
