// Stand-in for Unity's rendering types (Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Texture, Texture2D, Sprite, Gizmos): nothing is drawn, values are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader() { }

        // Any name is found: there are no real shaders to miss.
        public static Shader Find(string name)
        {
            Shader s;
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] int m_RenderQueue = -1;
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        Material() { }

        public Material(Shader shader)
        {
            m_Shader = shader;
            m_Properties["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            if ((object)source == null) throw new ArgumentNullException("source");
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            foreach (KeyValuePair<string, object> kv in source.m_Properties) m_Properties[kv.Key] = kv.Value;
            name = source.name;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string propertyName, T fallback)
        {
            object v;
            return propertyName != null && m_Properties.TryGetValue(propertyName, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string propertyName) { return propertyName != null && m_Properties.ContainsKey(propertyName); }
        public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, new Color(0f, 0f, 0f, 0f)); }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetInt(string propertyName, int value) { m_Properties[propertyName] = (float)value; }
        public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
        public void SetVector(string propertyName, Vector4 vector) { m_Properties[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> kv in mat.m_Properties) m_Properties[kv.Key] = kv.Value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_CastShadows = true, m_ReceiveShadows = true;
        [NonSerialized] bool m_OwnsMaterials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        Material[] Slots { get { return m_Materials ?? (m_Materials = new Material[0]); } }

        public Material sharedMaterial
        {
            get { return Slots.Length > 0 ? m_Materials[0] : null; }
            set { if (Slots.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_OwnsMaterials = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_OwnsMaterials = false; }
        }

        // The first use gives this renderer its own copies of its materials (a default one when it has none).
        public Material material
        {
            get { MakeOwnMaterials(); return m_Materials[0]; }
            set { sharedMaterial = value; m_OwnsMaterials = true; }
        }

        public Material[] materials
        {
            get { MakeOwnMaterials(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; m_OwnsMaterials = true; }
        }

        void MakeOwnMaterials()
        {
            if (Slots.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } };
            if (m_OwnsMaterials) return;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null)
                {
                    string n = m_Materials[i].name;
                    m_Materials[i] = new Material(m_Materials[i]) { name = n.EndsWith(" (Instance)", StringComparison.Ordinal) ? n : n + " (Instance)" };
                }
            m_OwnsMaterials = true;
        }

        // World-space box of the object's mesh, or a point at its position without one.
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = f.sharedMesh.bounds;
                Vector3 lo = local.min, hi = local.max;
                Bounds b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            m_Vertices = source.vertices; m_Normals = source.normals; m_Uv = source.uv; m_Uv2 = source.uv2; m_Colors = source.colors;
            m_SubMeshes = new List<int[]>();
            foreach (int[] t in source.m_SubMeshes) m_SubMeshes.Add((int[])t.Clone());
            m_Bounds = source.m_Bounds;
            name = source.name;
        }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }

        // All submeshes' triangles; setting them makes a single submesh. Assigning triangles recalculates the bounds, as in Unity.
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] t in m_SubMeshes) all.AddRange(t); return all.ToArray(); }
            set { m_SubMeshes = new List<int[]> { Copy(value) }; RecalculateBounds(); }
        }

        public int[] GetTriangles(int submesh) { return Copy(m_SubMeshes[submesh]); }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0]; m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        // Area-weighted face normals summed at each vertex.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] tris in m_SubMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(m_Vertices[tris[i + 1]] - m_Vertices[tris[i]], m_Vertices[tris[i + 2]] - m_Vertices[tris[i]]);
                    n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        public void Optimize() { }
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [NonSerialized] bool m_OwnsMesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_OwnsMesh = false; } }

        // The first use gives this filter its own copy of the shared mesh (a new empty mesh when there is none).
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_OwnsMesh = true; }
                else if (!m_OwnsMesh) { m_Mesh = new Mesh(m_Mesh) { name = m_Mesh.name + " Instance" }; m_OwnsMesh = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_OwnsMesh = true; }
        }
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width, m_Height;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] byte[] m_Image;

        Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        // Takes the size from a PNG or JPEG image; false (and an unchanged texture) for anything else.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ImageSize(data, out w, out h)) return false;
            m_Width = w; m_Height = h; m_Image = (byte[])data.Clone();
            return true;
        }

        public void Apply() { }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // The loaded PNG as it was, otherwise a blank (transparent) PNG of this size.
        public byte[] EncodeToPNG()
        {
            if (m_Image != null && m_Image.Length > 8 && m_Image[0] == 0x89) return (byte[])m_Image.Clone();
            int w = Math.Max(1, m_Width), h = Math.Max(1, m_Height);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13];
            Put32(ihdr, 0, w); Put32(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put32(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Put32(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            Put32(tail, 0, (int)~crc);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;

        Sprite() { }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot };
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
