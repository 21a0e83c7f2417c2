// Stand-in for NGUI: UISprite, a widget showing a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
    public string spriteName { get => mSpriteName; set => mSpriteName = value; }
}
