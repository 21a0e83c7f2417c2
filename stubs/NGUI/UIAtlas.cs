// Stand-in for NGUI: UIAtlas, a sprite sheet referenced by sprites (art is blank).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
