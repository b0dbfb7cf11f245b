/*
 * Shrinks a doodad to a smaller size and grows it back to full size whenever its group becomes
 * complete, switching back on every group change. Sizes are computed in Awake from the starting
 * scale, and the group-change subscription is made in Start and released in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Doodad))]
public class DoodadScaleCompleteGroup: MonoBehaviour
{
	Doodad doodad;
	
	public float incompleteScale = 0.6f;
	public float completeScale = 1f;
	
	public Transform transform {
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
		transform = gameObject.transform;
		// With the default factors, a starting scale of 1 gives 1 when complete and 0.6 when
		// incomplete.
		scaleForComplete = transform.localScale * completeScale;
		scaleForIncomplete = transform.localScale * incompleteScale;
			
		transform.localScale = scaleForIncomplete;
	}
	
	void Start() {
		doodad = GetComponent<Doodad>();
		doodad.OnGroupChanged += HandleDoodadOnGroupChanged;
	}
	
	void OnDestroy() {
		// The null check covers destruction before Start ran, when no subscription was made.
		if (doodad != null) {
			doodad.OnGroupChanged -= HandleDoodadOnGroupChanged;
		}
	}

	void HandleDoodadOnGroupChanged (CubeGroup cubeGroup) {
		
		// A null group counts as incomplete, so leaving a group shrinks the doodad again.
		if (cubeGroup != null && cubeGroup.IsCompleteGroup()) {
			ColourIsComplete();
		} else {
			ColourIsIncomplete();
		}
	}
	
	void ColourIsIncomplete() {
		transform.localScale = scaleForIncomplete;	
	}
	
	void ColourIsComplete() {
		transform.localScale = scaleForComplete;	
	}
}
