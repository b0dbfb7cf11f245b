/*
 * Turns a cleared cube group into a standalone display toy with a generated mesh, copies of the
 * group's doodads and a value label. CreateToyFromGroup gives the toy a child object for the mesh,
 * calls AdoptToy to build the mesh and copy doodads, re-centres the root on the mesh, then fits it
 * into fitToBounds through UpdatePosition. Each toy listens for restart and quit, destroys itself
 * then when canDestroy is set, and releases its mesh when destroyed.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class MadeToy : MonoBehaviour
{
    public Colour toyColour { get { return clearedToy.colour; } }
    public int toySize { get { return clearedToy.groupSize; } }
    public int toyValue { get { return clearedToy.groupValue; } }

    private Vector3 originalPosition;
    private Vector3 originalScale;

    public CubesCleared clearedToy;
    
    // these are dynamically generated
    public GameObject meshObject;
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;

    Transform txForDoodadsToAttach;
    
    /// <summary>
    /// Target box in this object's local space that UpdatePosition scales and centres the mesh
    /// into.
    /// </summary>
    public Bounds fitToBounds;
    public bool applyFitToBounds;
    public bool applyCenterPosition;

    public bool canDestroy = true;

    /// <summary>
    /// Local cube positions, shifted in CreateToyFromGroup so they are relative to the re-centred
    /// root.
    /// </summary>
    Vector3[] positionsOfCubesInGroup;
    GameObject[] doodads = new GameObject[0];

    public float maxScaleUp = 2F;

    void OnDrawGizmos() {
        Matrix4x4 oldMatrix = Gizmos.matrix;

        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(fitToBounds.center, fitToBounds.size);

        Gizmos.matrix = meshFilter.transform.localToWorldMatrix;
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(meshFilter.sharedMesh.bounds.center, meshFilter.sharedMesh.bounds.size);

        Gizmos.matrix = oldMatrix;
    }

    void Awake() {
        // For toys built by CreateToyFromGroup, these lookups are overwritten with the mesh child
        // afterwards; otherwise the filter and renderer are expected on this object.
        if (meshObject == null) {
            meshObject = gameObject;
        }

        txForDoodadsToAttach = meshObject.transform;
        meshFilter = meshObject.GetComponent<MeshFilter>();
        meshRenderer = meshObject.GetComponent<MeshRenderer>();

        TimeManager.OnRestartGame += HandleOnRestartOrQuitGame;
        TimeManager.OnGameQuit += HandleOnRestartOrQuitGame;
    }

    void OnDestroy() {
        // clean up memory
        meshFilter.sharedMesh.Clear();
        DestroyImmediate(meshFilter.sharedMesh);

        TimeManager.OnRestartGame -= HandleOnRestartOrQuitGame;
        TimeManager.OnGameQuit -= HandleOnRestartOrQuitGame;
    }

    void HandleOnRestartOrQuitGame() {
        if (canDestroy) {
            DestroyToy();
        }
    }

    public void AdoptToy(CubesCleared cleared) {
        clearedToy = cleared;
        CubeGroup group = cleared.group;

        if (cleared.groupSize <= 0) {
            Debug.LogError("groupCleared must not be empty!");
            return;
        }
        if (meshFilter == null || meshRenderer == null) {
            Debug.LogError("need renderer and filter");
            return;
        }

        Material[] usedMaterials;
        meshFilter.sharedMesh = CaptureCubeGroup.BuildMeshFromCubeGroup(group, out usedMaterials);
        meshRenderer.sharedMaterials = usedMaterials;

        // Unity's null check drops cubes whose transform is already destroyed, so this array can
        // be shorter than groupSize.
        positionsOfCubesInGroup = group.Where(c => c.transform != null).Select(c => c.transform.localPosition).ToArray();

        CopyDoodads(CubeContainer.activeInstance.doodadSelector.GetDoodadsOnGroup(group));

    }

    public void UpdatePosition() {
        Bounds bounds = meshFilter.sharedMesh.bounds;
        // One uniform scale fits the mesh in both x and z, capped at maxScaleUp; height is not
        // checked. A fit size of 4 by 2 over a 2 by 2 mesh gives factors 2 and 1, so the scale is
        // 1. A zero-width mesh gives an infinite factor, which Min passes over.
        float xScaleFactor = this.fitToBounds.size.x / bounds.size.x;
        float zScaleFactor = this.fitToBounds.size.z / bounds.size.z;
        float min = Mathf.Min(xScaleFactor, zScaleFactor, this.maxScaleUp);
        Vector3 scaler = Vector3.one * min;
        // Shifts the mesh so its centre, scaled through MathUtils.Multiply, lands on
        // fitToBounds.center.
        Vector3 position = this.fitToBounds.center - MathUtils.Multiply(bounds.center, scaler);

        if (applyFitToBounds) {
            meshObject.transform.localScale = scaler;
        }
        if (applyCenterPosition) {
            meshObject.transform.localPosition = position;
        }
    }

    public void SetValue(int value) {
        // Searches children too, including the mesh child; without a label this does nothing.
        TextMesh label = GetComponentInChildren<TextMesh>();
        if (label != null) {
            label.text = value.ToString();
        }
    }

    private void ClearDoodads() {
        foreach (GameObject doodad in this.doodads) {
            Destroy(doodad);
        }

        this.doodads = new GameObject[0];
    }

    private void CopyDoodads(System.Collections.Generic.IEnumerable<Doodad> doodadsToCopy) {
        // Destroys earlier copies first so adopting again does not stack doodads.
        ClearDoodads();

        this.doodads = new GameObject[doodadsToCopy.CountSize()];

        int counter = 0;
        foreach (Doodad doodadToCopy in doodadsToCopy) {
            // Read from the original before the copy is reparented, then written back afterwards;
            // lossy scale is applied as the local scale.
            Vector3 position = doodadToCopy.transform.position;
            Vector3 scale = doodadToCopy.transform.lossyScale;
            Doodad newDoodad = Instantiate(doodadToCopy) as Doodad;
            this.doodads[counter++] = newDoodad.gameObject;
            Transform tx = newDoodad.transform;
            tx.parent = this.txForDoodadsToAttach;
            tx.position = position;
            tx.localScale = scale;

            newDoodad.renderer.sharedMaterials = newDoodad.renderer.sharedMaterials; // sometimes not updated on start up
            newDoodad.renderer.enabled = true;
        }
    }

    private void DestroyToy() {
        // Unity's overloaded null check skips a toy whose component is already destroyed.
        if (this != null) {
            Destroy(this.gameObject);
        }
    }

    public override string ToString() {
        if (toySize > 0) {
            return "Made Toy: " + toyColour + " toy size: " + toySize;
        }

        return "Empty Made Toy";
    }

    /// <summary>
    /// Creates a toy that copies a cube group (the normalized version) to display
    /// </summary>
    /// <param name="cleared">the cleared cube group which can have physics components</param>
    /// <param name="defaultMadeToyPrefab">the toy that will be used to display all information (bounds, doodads)</param>
    /// <returns>the converted toy (NOT IN HIERARCHY)</returns>
    public static MadeToy CreateToyFromGroup(CubesCleared cleared, GameObject defaultMadeToyPrefab = null) {
        GameObject usedGameObject;
        MadeToy toy;

        // With a prefab, its MadeToy supplies bounds and settings; otherwise a bare object gets
        // the defaults.
        if (defaultMadeToyPrefab != null) {
            usedGameObject = Instantiate(defaultMadeToyPrefab) as GameObject;
            toy = usedGameObject.GetComponent<MadeToy>();
        }
        else {
            usedGameObject = new GameObject();
            toy = usedGameObject.AddComponent<MadeToy>();
        }

        CubeGroup group = cleared.group;

        GameObject submesh = new GameObject();
        submesh.transform.parent = usedGameObject.transform;
        MeshFilter filter = submesh.AddComponent<MeshFilter>();
        MeshRenderer renderer = submesh.AddComponent<MeshRenderer>();
        // These have to be set before AdoptToy, which logs an error and stops when the filter or
        // renderer is missing.
        toy.meshObject = submesh;
        toy.meshRenderer = renderer;
        toy.meshFilter = filter;


        toy.txForDoodadsToAttach = submesh.transform;

        toy.AdoptToy(cleared);

        Vector3 meshCenter = toy.meshFilter.sharedMesh.bounds.center;
        // Example: a mesh centre of (1,0,2) moves the root to (1,0,2), and each child, the mesh
        // child and any prefab children alike, is then shifted by (-1,0,-2).
        toy.transform.localPosition = meshCenter;

        foreach (Transform childTx in usedGameObject.transform) {
            // move children backwards to offset the parent movement -> cancels out
            childTx.transform.localPosition = childTx.transform.localPosition - meshCenter;
        }

        // Given the same shift, so the cube positions stay in step with the moved mesh child.
        for (int i = 0; i < toy.positionsOfCubesInGroup.Length; i++) {
            toy.positionsOfCubesInGroup[i] -= meshCenter;
        }

        // Fitting runs last, on the already re-centred mesh.
        toy.UpdatePosition();
        usedGameObject.name = "MadeToy " + group.ToString();
        return toy;
    }
}
