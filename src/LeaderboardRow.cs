/*
 * Base row tied to a grid cell. Its height is the cell's vertical size, and DoAppearAnim staggers
 * the entry tween by order.
 */
using UnityEngine;

[RequireComponent(typeof(UIGridCell))]
public class LeaderboardRow : MonoBehaviour 
{
	public TweenFrom tweenIn;
	public float tweenDelay;

	private UIGridCell _gridCell;

	public UIGridCell gridCell 
	{
		get {
			if(_gridCell == null) {
				_gridCell = GetComponent<UIGridCell>();
			}
			return _gridCell;
		}
	}

	public float height 
	{
		get {
			return gridCell.size.y;
		}
	}

	/// <summary>
	/// Example: tweenDelay 0.1 and order 3 give a delay of 0.3, and the method returns 0.3 plus the
	/// duration. It returns 0 outside play mode or when there is no tween.
	/// </summary>
	public float DoAppearAnim(int order) 
	{
		if(tweenIn != null && Application.isPlaying) {
			tweenIn.delay = tweenDelay * order;
			tweenIn.BeginTween();

			return tweenIn.delay + tweenIn.duration;
		}

		return 0f;
	}
}
