// Stand-in for SSAO Pro: the ambient-occlusion camera effect, only switched on and off; nothing is rendered.
using UnityEngine;

public class SSAOPro : MonoBehaviour { }
