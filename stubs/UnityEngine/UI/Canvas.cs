// Stand-in for the Unity engine (UnityEngine): Canvas, RenderMode and CanvasRenderer — the UI's root and per-element renderer (values only).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public void SetAlpha(float alpha) => m_Alpha = alpha;
        public float GetAlpha() => m_Alpha;
    }
}
