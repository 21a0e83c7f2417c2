// Stand-in for NGUI: UIPanel, the container that clips and fades its widgets (no draw calls are built).
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] int mSortingOrder;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }

    public int depth { get => mDepth; set => mDepth = value; }

    public int sortingOrder { get => mSortingOrder; set => mSortingOrder = value; }

    public UIDrawCall.Clipping clipping { get => mClipping; set => mClipping = value; }

    public Vector4 baseClipRegion { get => mClipRange; set => mClipRange = value; }

    public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }

    Vector2 viewSize => mClipping != UIDrawCall.Clipping.None ? new Vector2(mClipRange.z, mClipRange.w) : new Vector2(Screen.width, Screen.height);

    public float width => viewSize.x;
    public float height => viewSize.y;

    // The panel that owns a transform: the nearest UIPanel on it or above it.
    public static UIPanel Find(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var p = t.GetComponent<UIPanel>();
            if (p != null) return p;
        }
        return null;
    }

    // A widget is visible when its rectangle overlaps the clip region (always, when the panel doesn't clip).
    public bool IsVisible(UIWidget w)
    {
        if (mClipping == UIDrawCall.Clipping.None) return true;
        float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
        float hx = mClipRange.z * 0.5f, hy = mClipRange.w * 0.5f;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (var c in w.worldCorners)
        {
            Vector3 p = cachedTransform.InverseTransformPoint(c);
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
        }
        return maxX >= cx - hx && minX <= cx + hx && maxY >= cy - hy && minY <= cy + hy;
    }

    // Nothing is drawn: there are no draw calls to rebuild.
    public void Refresh() { }
    public void RebuildAllDrawCalls() { }
}
