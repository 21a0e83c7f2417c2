// Stand-in for the SteamVR Unity plugin (Valve.VR): scene components and helpers. Render models come from the
// runtime, so none is ever loaded; pose events never fire.
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Behaviour_Pose : MonoBehaviour { }

    public class SteamVR_RenderModel : MonoBehaviour
    {
        public string renderModelName;

        // Shows or hides the loaded model's mesh renderers; no model is loaded.
        public void SetMeshRendererState(bool state) { }
    }

    public static class SteamVR_Events
    {
        public abstract class Action
        {
            public bool enabled { get; set; }
        }
    }

    public static class SteamVR_Utils
    {
        public struct RigidTransform
        {
            public Vector3 pos;
            public Quaternion rot;

            // OpenVR poses are right-handed: mirror the z axis into Unity's left-handed space.
            public RigidTransform(HmdMatrix34_t pose)
            {
                pos = new Vector3(pose.m3, pose.m7, -pose.m11);
                rot = Quaternion.LookRotation(new Vector3(-pose.m2, -pose.m6, pose.m10), new Vector3(pose.m1, pose.m5, -pose.m9));
            }
        }
    }
}
