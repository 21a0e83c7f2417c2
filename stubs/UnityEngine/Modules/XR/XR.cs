// Stand-in for the Unity engine (UnityEngine.XR, XR.Management, SpatialTracking): no XR device or loader is present.
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public enum XRNode { Head = 3, LeftHand = 4, RightHand = 5 }

    public struct XRNodeState
    {
        public XRNode nodeType { get; set; }
        public bool tracked { get; set; }
        public bool TryGetPosition(out Vector3 position) { position = Vector3.zero; return false; }
        public bool TryGetRotation(out Quaternion rotation) { rotation = Quaternion.identity; return false; }
    }

    public static class InputTracking
    {
        public static void GetNodeStates(List<XRNodeState> nodeStates) => nodeStates.Clear();
        public static void Recenter() { }
    }

    public static class XRSettings
    {
        // No XR device can be loaded, so XR stays off whatever is asked.
        public static bool enabled { get => false; set { } }
        public static string loadedDeviceName => "";
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        public static void LoadDeviceByName(string deviceName) { }
    }
}

namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject
    {
    }

    // No loader is configured, so none ever becomes active and no subsystem starts.
    public sealed class XRManagerSettings : ScriptableObject
    {
        public bool automaticLoading { get; set; }
        public bool automaticRunning { get; set; }
        public XRLoader activeLoader => null;
        public bool isInitializationComplete => false;
        public void InitializeLoaderSync() { }
        public void StartSubsystems() { }
        public void StopSubsystems() { }
        public bool TryRemoveLoader(XRLoader loader) => true;
    }

    public sealed class XRGeneralSettings : ScriptableObject
    {
        static XRGeneralSettings s_Instance;
        public static XRGeneralSettings Instance => s_Instance ?? (s_Instance = new XRGeneralSettings { Manager = new XRManagerSettings() });
        public XRManagerSettings Manager { get; set; }
    }
}

namespace UnityEngine.SpatialTracking
{
    public class TrackedPoseDriver : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void Update() => PerformUpdate();
        // No device reports a pose, so the transform is left as it is.
        protected virtual void PerformUpdate() { }
    }
}
