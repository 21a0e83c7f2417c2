// Stand-in for NGUI: UIWidget, a sized, coloured, depth-sorted rectangle (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    /// <summary>
    /// The setters here only store the value, while NGUI's also invalidate the widget so its panel
    /// redraws it.
    /// </summary>
    public Color color { get => mColor; set => mColor = value; }

    public override float alpha { get => mColor.a; set => mColor.a = value; }

    public int depth { get => mDepth; set => mDepth = value; }

    public virtual int minWidth => 2;
    public virtual int minHeight => 2;

    public int width { get => mWidth; set => mWidth = Mathf.Max(value, minWidth); }
    public int height { get => mHeight; set => mHeight = Mathf.Max(value, minHeight); }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    // Changing the pivot keeps the widget's rectangle where it is: the transform moves by the corner's shift.
    public Pivot pivot
    {
        get => mPivot;
        set
        {
            if (mPivot == value) return;
            var t = cachedTransform;
            Vector3 before = t.TransformPoint(localCorner);
            mPivot = value;
            Vector3 after = t.TransformPoint(localCorner);
            t.position += before - after;
            var p = t.localPosition;
            t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        }
    }

    // (0,0) bottom-left .. (1,1) top-right.
    public Vector2 pivotOffset
    {
        get
        {
            int i = (int)mPivot;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }
    }

    Vector3 localCorner => new Vector3(-pivotOffset.x * mWidth, -pivotOffset.y * mHeight, 0f);

    // Bottom-left, top-left, top-right, bottom-right, in world space.
    public Vector3[] worldCorners
    {
        get
        {
            var t = cachedTransform;
            Vector3 c = localCorner;
            return new[]
            {
                t.TransformPoint(c),
                t.TransformPoint(c + new Vector3(0f, mHeight, 0f)),
                t.TransformPoint(c + new Vector3(mWidth, mHeight, 0f)),
                t.TransformPoint(c + new Vector3(mWidth, 0f, 0f)),
            };
        }
    }

    public UIPanel panel => UIPanel.Find(cachedTransform);

    public bool isVisible
    {
        get
        {
            // This is worked out anew on each read by walking the panels above the widget, while
            // NGUI reads visibility flags that its panels cache during their own updates.
            if (!enabled || !gameObject.activeInHierarchy || finalAlpha <= 0.001f) return false;
            for (var p = panel; p != null; p = UIPanel.Find(p.cachedTransform.parent))
                if (!p.IsVisible(this)) return false;
            return true;
        }
    }

    // Nothing is drawn, so there is no geometry to rebuild.
    public void MarkAsChanged() { }
}
