/*
 * Supplies a SpawningTools built once from inspector-set manual colour weightings and reused on
 * later calls; StartRound has nothing to reset.
 */
using UnityEngine;

public class SpawnToolWeightedColour : CustomSpawningTool
{
	[SerializeField] public ColourRandomiser.ManualWeightings[] weightings;
	private SpawningTools spawningTools;

	public override void StartRound ()
	{
	}

	public override SpawningTools CreateSpawningTool (CubeContainer cc)
	{
		if (spawningTools == null)
		{
			spawningTools = new SpawningTools (new ColourRandomiser (weightings));
		}

		return spawningTools;
	}
}
