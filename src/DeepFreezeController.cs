using System;
using UnityEngine;

/// <summary>
/// The deep freeze item's controller.
/// </summary>
public class DeepFreezeController : MonoBehaviour
{
	public static event Action DeepFreezeActivated;

	/// <summary>
	/// Seconds frozen in the round; negative while no freeze has been timed.
	/// </summary>
	public static float TimeFrozen { get; private set; } = -1f;
}
