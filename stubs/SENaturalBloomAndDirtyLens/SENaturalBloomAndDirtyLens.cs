// Stand-in for Sonic Ether's Natural Bloom & Dirty Lens: the bloom camera effect holding its intensity.
using UnityEngine;

public class SENaturalBloomAndDirtyLens : MonoBehaviour
{
    public float bloomIntensity = 0.05f;
}
