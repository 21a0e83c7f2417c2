// Stand-in for the DS Decal System: the decals component a bolt keeps a reference to; no decal is drawn.
using UnityEngine;

public class DS_Decals : MonoBehaviour { }
