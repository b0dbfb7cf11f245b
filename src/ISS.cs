using UnityEngine;
using pumpkin.events;

/// <summary>
/// Commands the behaviour of the round.
/// </summary>
public interface ISS {
	/// <summary>
	/// Initialises the spawnsystem for the round.
	/// </summary>
	void Enable();

	/// <summary>
	/// Stops the spawnsystem for the round.
	/// </summary>
	void Disable();
}
