// Stand-in for Unity UI (UnityEngine.UI): CanvasScaler, Mask, ScrollRect, Shadow/Outline and LayoutUtility (values only; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public float dynamicPixelsPerUnit { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class Mask : UIBehaviour { }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class Shadow : UIBehaviour { }
    public class Outline : Shadow { }

    public static class LayoutUtility
    {
        // The largest preferred height the layout elements of the object report (here: its Text), as Unity takes it.
        public static float GetPreferredHeight(RectTransform rect)
        {
            float h = 0f;
            foreach (var t in rect.GetComponents<Text>()) if (t.isActiveAndEnabled) h = Mathf.Max(h, t.preferredHeight);
            return h;
        }
    }
}
