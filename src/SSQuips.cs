/// <summary>
/// Attaches quips of one fixed type instead of choosing colours. Cubes filling the table roll
/// against chanceToSpawnPreBeginPlay, and replacement cubes roll against
/// chanceToSpawnPostBeginPlay, both through RollToAttachQuip.
/// </summary>
public class SSQuips : ISS
{
	Quip.QuipType type;
	float chanceToSpawnPreBeginPlay = 1f;
	float chanceToSpawnPostBeginPlay = 1f;
	
	#region ISS Implementation
	
	public SSQuips (Quip.QuipType type, float chanceToSpawnPreBeginPlay, float chanceToSpawnPostBeginPlay)
	{
		this.type = type;
		this.chanceToSpawnPreBeginPlay = chanceToSpawnPreBeginPlay;
		this.chanceToSpawnPostBeginPlay = chanceToSpawnPostBeginPlay;
	}

	public void Enable ()
	{
	}
	
	public void Disable ()
	{
	}

	public void ChooseColoursForCubes (GridStorage<Cube> table, System.Collections.Generic.IEnumerable<Cube> cubesToReplace)
	{
		foreach (Cube c in cubesToReplace) {
			RollToAttachQuip (c, chanceToSpawnPostBeginPlay);
		}
	}

	//all developers should be able to spawn a cube with a given quip.
	//use this method
	public void AttachQuip (Cube cube)
	{
		cube.AttachQuip (type);
	}

	public void ChooseColoursForTable (GridStorage<Cube> table)
	{
		foreach (Cube c in table) {
			RollToAttachQuip (c, chanceToSpawnPreBeginPlay);
		}
	}

	#endregion

	#region helpers

	/// <summary>
	/// A chance of 1 or more attaches without rolling. Below that, a draw from Random.Range(0f, 1f)
	/// attaches when it is at or under the chance, so 0.25 attaches on a draw of 0.2 but not on
	/// 0.3.
	/// </summary>
	void RollToAttachQuip (Cube cube, float chance)
	{
		if (chance < 1f) {
			var rand = UnityEngine.Random.Range (0f, 1f);
			if (rand <= chance)
				cube.AttachQuip (type);
		} else {
			cube.AttachQuip (type);
		}
	}

	#endregion
}
