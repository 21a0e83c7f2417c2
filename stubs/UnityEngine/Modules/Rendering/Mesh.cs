// Stand-in for the Unity engine (UnityEngine): Mesh (vertex data really stored, bounds computed) and Sprite.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[][] m_Triangles = { new int[0] };

        public IndexFormat indexFormat { get; set; }
        public Bounds bounds { get; set; }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])value.Clone(); }
        public int[] triangles
        {
            get { var all = new System.Collections.Generic.List<int>(); foreach (var t in m_Triangles) all.AddRange(t); return all.ToArray(); }
            // The indices are stored with no check in this stub. Unity refuses, with an error, an
            // array whose indices point past the vertex count.
            set => m_Triangles = new[] { (int[])value.Clone() };
        }
        public int subMeshCount
        {
            get => m_Triangles.Length;
            set { var a = new int[value][]; for (int i = 0; i < value; i++) a[i] = i < m_Triangles.Length ? m_Triangles[i] : new int[0]; m_Triangles = a; }
        }

        void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0];
            m_Triangles = new int[m_Triangles.Length][];
            for (int i = 0; i < m_Triangles.Length; i++) m_Triangles[i] = new int[0];
            bounds = default;
        }

        internal Mesh Copy() => new Mesh
        {
            name = name, indexFormat = indexFormat, bounds = bounds, m_Vertices = m_Vertices,
            m_Uv = m_Uv, m_Colors = m_Colors, m_Triangles = (int[][])m_Triangles.Clone(),
        };
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }
}
