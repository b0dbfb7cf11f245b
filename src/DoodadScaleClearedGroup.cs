/*
 * Scales a doodad from a smaller incomplete size up to its complete size when the cube it sits on
 * is about to clear. It can also keep the doodad hidden until its group is complete. Subscriptions
 * to the cube's CubeWillClear follow the doodad's attach and detach events, so only the current
 * cube can trigger the growth.
 */
using UnityEngine;

[RequireComponent(typeof(Doodad))]
public class DoodadScaleClearedGroup: MonoBehaviour
{
	Doodad doodad;
	
	public bool onlyShowOnCompleteGroups = false;
	
	public float incompleteScale = 0.6f;
	public float completeScale = 1f;
	
	public Transform transform {
		get;
		private set;
	}
	
	public new Renderer renderer {
		get;
		private set;
	}
	
	public Vector3 scaleForComplete {
		get;
		private set;
	}
	public Vector3 scaleForIncomplete {
		get;
		private set;
	}
	

	// Use this for initialization
	void Awake ()
	{
		// Both sizes are taken from the prefab's scale at Awake. For example, a localScale of
		// (2,2,2) gives (2,2,2) when complete and (1.2,1.2,1.2) when incomplete with the default
		// factors.
		transform = gameObject.transform;
		renderer = gameObject.renderer;
		scaleForComplete = transform.localScale * completeScale;
		scaleForIncomplete = transform.localScale * incompleteScale;
			
		transform.localScale = scaleForIncomplete;
		doodad = GetComponent<Doodad>();
		doodad.DettachedFromCube += HandleDettachedFromCube;
		doodad.AttachedToCube += HandleAttachedToCube;
		
		// When enabled, the renderer starts off and is switched on only while the group is
		// complete.
		if (onlyShowOnCompleteGroups) {
			doodad.OnGroupChanged += HandleDoodadOnGroupChanged;
			renderer.enabled = false;
		}
	}

	void HandleDoodadOnGroupChanged (CubeGroup cubeGroup) {
		if (cubeGroup != null && cubeGroup.IsCompleteGroup()) {
			renderer.enabled = true;
		} else {
			renderer.enabled = false;	
		}
	}

	void HandleAttachedToCube (Cube cube) {
		cube.CubeWillClear += HandleCubeWillClear;
	}

	/// <summary>
	/// Unsubscribing from the old cube stops a cube the doodad has left from resizing it.
	/// </summary>
	void HandleDettachedFromCube (Cube cube) {
		cube.CubeWillClear -= HandleCubeWillClear;
	}
	
	void HandleCubeWillClear (Cube c) {
		ColourIsComplete();
	}
	
	void ColourIsIncomplete() {
		transform.localScale = scaleForIncomplete;	
	}
	
	void ColourIsComplete() {
		transform.localScale = scaleForComplete;	
	}
}
