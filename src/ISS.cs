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

	/// <summary>
	/// Colours every cube of a new table.
	/// </summary>
	void ChooseColoursForTable(GridStorage<Cube> table);

	/// <summary>
	/// Colours the given cubes of the table, after a clear.
	/// </summary>
	void ChooseColoursForCubes(GridStorage<Cube> table, System.Collections.Generic.IEnumerable<Cube> cubesToReplace);
}
