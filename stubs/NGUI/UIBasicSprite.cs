// Stand-in for NGUI: UIBasicSprite, the common base of sprites and textures (type, flip, fill).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected float mFillAmount = 1f;

    public Type type { get => mType; set => mType = value; }
    public Flip flip { get => mFlip; set => mFlip = value; }
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}
