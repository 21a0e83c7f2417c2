// Stand-in for the Unity engine (UnityEngine): Renderer and its kinds (mesh, skinned, line, trail) — settings held, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, ShadowsOnly = 3 }
    public enum IndexFormat { UInt16, UInt32 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        readonly HashSet<Material> m_Owned = new HashSet<Material>();

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }

        Material Own(int i)
        {
            var m = m_Materials[i];
            if (m == null || m_Owned.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            m_Owned.Add(m);
            return m_Materials[i] = m;
        }
        public Material material
        {
            get => m_Materials.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return sharedMaterials; }
            set => sharedMaterials = value;
        }

        /// <summary>
        /// Only MeshRenderer and SkinnedMeshRenderer supply local bounds in this stub, so a
        /// LineRenderer or TrailRenderer reports a zero-size box at its transform's position,
        /// whereas Unity sizes their bounds to the line or trail geometry.
        /// </summary>
        internal virtual Bounds? LocalBounds => null;
        public Bounds bounds => LocalBounds is Bounds lb ? Bounds.ToWorld(transform, lb) : new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds => GetComponent<MeshFilter>()?.sharedMesh?.bounds;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds? LocalBounds => sharedMesh?.bounds;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get => m_Positions.Length;
            set { var a = new Vector3[value]; System.Array.Copy(m_Positions, a, System.Math.Min(value, m_Positions.Length)); m_Positions = a; }
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; positions.CopyTo(m_Positions, 0); }
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Constant(0f, 1f, 1f);
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        [System.NonSerialized] bool m_Owned;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Owned = false; } }
        public Mesh mesh
        {
            get
            {
                if (!m_Owned) { m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh(); m_Owned = true; }   // none assigned: a new one
                return m_Mesh;
            }
            set => sharedMesh = value;
        }
    }
}
