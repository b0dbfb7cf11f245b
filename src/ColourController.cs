/*
 * Holds one colour and, whenever it is assigned, copies it to every widget in overrideColours,
 * also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColourController : MonoBehaviour {
	
	public UIWidget[] overrideColours;
		
	[SerializeField]
	private Color _colour;
	
	public Color colour
	{
		get
		{
			return _colour;
		}
		set
		{
			_colour = value;
			UpdateColours(_colour);
		}
	}
	
	void Start () {
	
	}
	
	void UpdateColours(Color col)
	{
		foreach (UIWidget toUpdate in overrideColours)
		{
			toUpdate.color = col;
		}
	}
}
