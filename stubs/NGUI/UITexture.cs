// Stand-in for NGUI: UITexture, a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;

    public Texture mainTexture { get => mTexture; set => mTexture = value; }
    public Material material { get => mMat; set => mMat = value; }
}
