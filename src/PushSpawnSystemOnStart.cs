/*
 * Pushes weightedSpawner onto the game's spawn system manager once, when Start runs.
 */
using UnityEngine;

public class PushSpawnSystemOnStart : MonoBehaviour {

	public SSBaseSpawnSystemWithQuips weightedSpawner;

	// Use this for initialization
	void Start () {
		SpawnSystemManager sm = GameManager.activeInstance.spawnSystemManager;
		sm.Push(weightedSpawner);
	}
	

}
