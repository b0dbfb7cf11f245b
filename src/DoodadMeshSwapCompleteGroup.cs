/*
 * Swaps a doodad's mesh and materials between an incomplete and a complete look whenever its
 * Doodad reports a group change. The isComplete flag starts false, so the object is assumed to
 * show the incomplete mesh at first. Mesh data is reassigned only when the completeness actually
 * flips.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Doodad))]
public class DoodadMeshSwapCompleteGroup : MonoBehaviour {

	[Serializable]	
	public class MeshData {
		public Mesh mesh;
		public Material[] materials;
	}
	
	
	Doodad doodad;
	
	[SerializeField, HideInInspector]
	public MeshFilter meshFilter;
	[SerializeField, HideInInspector]
	public MeshRenderer meshRenderer;
	
	bool isComplete = false;
	
	public MeshData incompleteMeshData;
	public MeshData completeMeshData;
	
	public GameObject copyCompleteMeshData;
	
	// Use this for initialization
	void Start () {
	  doodad = GetComponent<Doodad>();
	  doodad.OnGroupChanged += HandleDoodadOnGroupChanged;
	}
	
	void OnDestroy() {
		// The null check covers destruction before Start ran, when no subscription was made.
		if (doodad != null) {
			doodad.OnGroupChanged -= HandleDoodadOnGroupChanged;
		}
	}

	/// <summary>
	/// A null group counts as incomplete, so detaching from a group switches back to the incomplete
	/// mesh.
	/// </summary>
	void HandleDoodadOnGroupChanged (CubeGroup cubeGroup) {
		if (cubeGroup != null && cubeGroup.IsCompleteGroup()) {
			if (!isComplete) {
				TakeMeshData(completeMeshData);
				isComplete = true;	
			}
		} else {
			if (isComplete) {
				TakeMeshData(incompleteMeshData);
				isComplete = false;
			}
		}
	}
	
	void TakeMeshData(MeshData data) {
		meshFilter.sharedMesh = data.mesh;
		meshRenderer.sharedMaterials = data.materials;	
	}
}
