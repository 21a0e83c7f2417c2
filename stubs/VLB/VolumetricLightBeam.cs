// Stand-in for Volumetric Light Beam (VLB): the beam component, only switched on and off; nothing is drawn.
using UnityEngine;

namespace VLB
{
    public class VolumetricLightBeam : MonoBehaviour { }
}
