using UnityEngine;

/// <summary>
/// The player's hearts.
/// </summary>
public class HeartManager : MonoBehaviour
{
	public static HeartManager activeInstance { get; private set; }

	public int hearts;

	void Awake()
	{
		activeInstance = this;
	}

	void OnDestroy()
	{
		if (activeInstance == this) {
			activeInstance = null;
		}
	}

	public void AddHearts(int count)
	{
		hearts += count;
	}
}
