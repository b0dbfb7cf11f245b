using UnityEngine;

/// <summary>
/// A cell of a grid layout: the room its object takes in the grid.
/// </summary>
public class UIGridCell : MonoBehaviour
{
	public Vector2 size;
}
