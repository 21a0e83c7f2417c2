// Stand-in for the Unity engine (UnityEngine): RectTransform — a Transform placed by anchors, pivot and size inside its parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Unity exposes sizeDelta as a public property, but this stub keeps it private, so it
        /// changes only through offsetMin, offsetMax and the two size methods.
        /// </summary>
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        Vector2 ParentSize => m_Parent is RectTransform p ? p.rect.size : Vector2.zero;

        // Where the anchors put the pivot inside the parent, in the parent's local space (anchoredPosition is measured from there).
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_Parent is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                return new Vector2(r.xMin + r.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                                   r.yMin + r.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            // anchoredPosition is worked out from the stored local position. So when the parent's
            // rect changes, the child keeps its local position here and its anchoredPosition
            // shifts. In Unity the anchored position stays and the child moves with its anchors.
            get => (Vector2)m_LocalPosition - AnchorReference;
            set { var p = AnchorReference + value; m_LocalPosition = new Vector3(p.x, p.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var p = anchoredPosition; return new Vector3(p.x, p.y, m_LocalPosition.z); }
            set { anchoredPosition = value; m_LocalPosition.z = value.z; }
        }

        // Anchors and pivot keep the anchored position when changed, as in Unity.
        public Vector2 anchorMin { get => m_AnchorMin; set { var ap = anchoredPosition; m_AnchorMin = value; anchoredPosition = ap; } }
        public Vector2 anchorMax { get => m_AnchorMax; set { var ap = anchoredPosition; m_AnchorMax = value; anchoredPosition = ap; } }
        public Vector2 pivot { get => m_Pivot; set { var ap = anchoredPosition; m_Pivot = value; anchoredPosition = ap; } }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ParentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool far = edge == Edge.Top || edge == Edge.Right;
            var ap = anchoredPosition;
            Vector2 min = m_AnchorMin, max = m_AnchorMax, sd = m_SizeDelta;
            min[i] = max[i] = far ? 1f : 0f;
            sd[i] = size;
            m_AnchorMin = min; m_AnchorMax = max; m_SizeDelta = sd;
            ap[i] = far ? -inset - size * (1f - m_Pivot[i]) : inset + size * m_Pivot[i];
            anchoredPosition = ap;
        }
    }
}
