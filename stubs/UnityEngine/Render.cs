// Stand-in for Unity's rendering types (nothing is drawn): Renderer, Material, Shader, Mesh, ParticleSystem, Gizmos, GUI.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material m) { shader = m.shader; mainTexture = m.mainTexture; color = m.color; name = m.name; }
    }

    // materials/material give this renderer's own copies (made on first use), as Unity's do.
    public class Renderer : Behaviour
    {
        public Material[] sharedMaterials;
        bool own;

        public Material[] materials
        {
            get
            {
                if (sharedMaterials == null || sharedMaterials.Length == 0) sharedMaterials = new[] { new Material((Shader)null) };
                else if (!own) sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                own = true;
                return sharedMaterials;
            }
            set { sharedMaterials = value; own = true; }
        }

        public Material material
        {
            get => materials[0];
            set => materials[0] = value;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        /// <summary>
        /// Here bounds change only through RecalculateBounds; Unity also recomputes them when
        /// triangles are assigned.
        /// </summary>
        public Bounds bounds;

        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        /// <summary>
        /// This does nothing here; Unity reorders the mesh's vertex and index data for rendering.
        /// </summary>
        public void Optimize() { }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            Vector3 lo = vertices.Aggregate(Vector3.Min), hi = vertices.Aggregate(Vector3.Max);
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// This returns the shared mesh itself; Unity's mesh getter gives this filter its own copy
        /// of that mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public class ParticleSystem : Component
    {
        public int emitted;
        public void Emit(int count) => emitted += count;
    }

    // Draw calls are recorded as text in Drawn, each once (cleared on Engine.Reset).
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<string> Drawn = new List<string>();
        static Gizmos() { Engine.Resetting += Drawn.Clear; }
        public static void DrawSphere(Vector3 center, float radius) => GUI.Record(Drawn, $"sphere {center} r={radius} {color}");
    }

    public static class GUI
    {
        public static readonly List<string> Drawn = new List<string>();
        static GUI() { Engine.Resetting += Drawn.Clear; }
        public static string TextArea(Rect r, string text) { Record(Drawn, text); return text; }

        // OnGUI and OnDrawGizmos run every frame: the same draw is kept once.
        internal static void Record(List<string> drawn, string text)
        {
            if (!drawn.Contains(text)) drawn.Add(text);
        }
    }
}
