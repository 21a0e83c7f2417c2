// Stand-in for NGUI: UIRect, the base of widgets and panels (transform, alpha chained through parent rects).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform => transform;

    public UIRect parent
    {
        get
        {
            for (var t = cachedTransform.parent; t != null; t = t.parent)
            {
                var r = t.GetComponent<UIRect>();
                if (r != null) return r;
            }
            return null;
        }
    }

    public abstract float alpha { get; set; }

    // Own alpha times the alpha of every rect above it, as NGUI composes it.
    public float finalAlpha
    {
        get
        {
            var p = parent;
            return p != null ? p.finalAlpha * alpha : alpha;
        }
    }

    // No anchors are kept by the stand-in, so there is nothing to re-resolve.
    public void ResetAnchors() { }
}
