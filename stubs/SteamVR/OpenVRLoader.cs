// Stand-in for Unity's OpenVR XR plug-in (Unity.XR.OpenVR): OpenVRLoader, the XR loader the game looks for and
// removes from the XR manager.
namespace Unity.XR.OpenVR
{
    /// <summary>
    /// Overrides nothing, unlike the plug-in's OpenVRLoader, which creates and starts the OpenVR
    /// display and input subsystems.
    /// </summary>
    public class OpenVRLoader : UnityEngine.XR.Management.XRLoader { }
}
