using UnityEngine;

/// <summary>
/// A shown number that counts towards its target a little each frame, in real time.
/// </summary>
public class FluidNumberDisplay
{
	private float shown;
	private int _target;

	/// <summary>
	/// Setting it shows the number at once: the target goes with it.
	/// </summary>
	public int value
	{
		get { return Mathf.RoundToInt(shown); }
		set { shown = value; _target = value; }
	}

	public int target
	{
		get { return _target; }
		set { _target = value; }
	}

	/// <summary>
	/// Moves towards the target, faster the further it is (speedMul times the gap a second, at
	/// least speedMul a second); true when the number shown changed.
	/// </summary>
	public bool Update(float speedMul)
	{
		int before = value;
		float gap = Mathf.Abs(_target - shown);
		shown = Mathf.MoveTowards(shown, _target, Mathf.Max(gap, 1f) * speedMul * Time.unscaledDeltaTime);
		return value != before;
	}
}
