// Stand-in for Unity UI (UnityEngine.UI): Graphic, Image and RawImage — visual elements holding what they would draw.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal = 0, Radial360 = 4 }

        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        // Unity draws white where there is no texture, so a RawImage always has one to show.
        public Texture mainTexture => texture != null ? texture : material != null && material.mainTexture != null ? material.mainTexture : Texture2D.whiteTexture;
    }
}
