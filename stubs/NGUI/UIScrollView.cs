// Stand-in for NGUI: UIScrollView, which scrolls its panel's content by moving the panel against its clip offset.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;

    bool canMoveHorizontally => movement != Movement.Vertical;
    bool canMoveVertically => movement != Movement.Horizontal;

    // Brings the content's top-left edge back to the top-left of the clip region.
    public void ResetPosition()
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        var panel = GetComponent<UIPanel>();
        var t = transform;
        float minX = float.MaxValue, maxY = float.MinValue;
        bool any = false;
        foreach (var w in GetComponentsInChildren<UIWidget>())
            foreach (var c in w.worldCorners)
            {
                Vector3 p = t.InverseTransformPoint(c);
                minX = Mathf.Min(minX, p.x);
                maxY = Mathf.Max(maxY, p.y);
                any = true;
            }
        if (!any) return;
        Vector4 clip = panel.baseClipRegion;
        Vector2 centre = new Vector2(clip.x, clip.y) + panel.clipOffset;
        float dx = canMoveHorizontally ? minX + clip.z * 0.5f - centre.x : 0f;
        float dy = canMoveVertically ? maxY - clip.w * 0.5f - centre.y : 0f;
        t.localPosition -= new Vector3(dx, dy, 0f);
        panel.clipOffset += new Vector2(dx, dy);
    }
}
