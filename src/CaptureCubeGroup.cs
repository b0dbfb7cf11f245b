using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies the look of a group of cubes into one mesh, for toys.
/// </summary>
public static class CaptureCubeGroup
{
    /// <summary>
    /// A new mesh holding each cube's mesh where the cube stands under its parent (its local
    /// position, rotation and scale), with one submesh per distinct material. Cubes without a
    /// mesh add nothing.
    /// </summary>
    public static Mesh BuildMeshFromCubeGroup(CubeGroup group, out Material[] usedMaterials)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<Material> materials = new List<Material>();
        List<List<int>> triangles = new List<List<int>>();

        foreach (Cube cube in group) {
            MeshFilter filter = cube.GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) {
                continue;
            }
            Mesh mesh = filter.sharedMesh;
            Transform tx = cube.transform;
            Matrix4x4 matrix = Matrix4x4.TRS(tx.localPosition, tx.localRotation, tx.localScale);
            int first = vertices.Count;
            foreach (Vector3 v in mesh.vertices) {
                vertices.Add(matrix.MultiplyPoint3x4(v));
            }
            foreach (Vector3 n in mesh.normals) {
                normals.Add(tx.localRotation * n);
            }
            uv.AddRange(mesh.uv);

            Material[] cubeMaterials = cube.renderer != null ? cube.renderer.sharedMaterials : new Material[0];
            for (int s = 0; s < mesh.subMeshCount; s++) {
                Material material = s < cubeMaterials.Length ? cubeMaterials[s] : null;
                int index = materials.IndexOf(material);
                if (index < 0) {
                    index = materials.Count;
                    materials.Add(material);
                    triangles.Add(new List<int>());
                }
                foreach (int t in mesh.GetTriangles(s)) {
                    triangles[index].Add(first + t);
                }
            }
        }

        Mesh captured = new Mesh();
        captured.name = "Captured " + group.colour;
        captured.vertices = vertices.ToArray();
        if (normals.Count == vertices.Count) {
            captured.normals = normals.ToArray();
        }
        if (uv.Count == vertices.Count) {
            captured.uv = uv.ToArray();
        }
        captured.subMeshCount = triangles.Count;
        for (int i = 0; i < triangles.Count; i++) {
            captured.SetTriangles(triangles[i].ToArray(), i);
        }
        captured.RecalculateBounds();
        usedMaterials = materials.ToArray();
        return captured;
    }
}
