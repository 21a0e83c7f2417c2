// Stand-in for ProFlares (ProFlare, ProFlareBatch): lens flares that hold their global settings; nothing is drawn.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
    public float GlobalScale = 100f;
    public float GlobalBrightness = 1f;
    public Color GlobalTintColor = Color.white;
}

public class ProFlareBatch : MonoBehaviour
{
    // Rebuilds the batched flare geometry; there is no geometry to build.
    public void UpdateFlares() { }
}
