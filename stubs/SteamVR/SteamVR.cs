// Stand-in for the SteamVR Unity plugin (Valve.VR): SteamVR, SteamVR_Settings and the OpenVR entry points. No
// headset or OpenVR runtime is present, so SteamVR never initialises: there is no instance and it is not active.
using UnityEngine;
using UnityEngine.XR;

namespace Valve.VR
{
    public class SteamVR
    {
        static bool _enabled = true;

        // As the plugin does: SteamVR stays disabled while XR is off.
        public static bool enabled
        {
            get { if (!XRSettings.enabled) _enabled = false; return _enabled; }
            set { _enabled = value; }
        }

        public static bool active => false;

        // Creating the instance needs the OpenVR runtime; that fails, which disables SteamVR.
        public static SteamVR instance
        {
            get { enabled = false; return null; }
        }

        public static SteamVR_Settings settings => SteamVR_Settings.instance;

        public CVRSystem hmd;
    }

    public class SteamVR_Settings : ScriptableObject
    {
        static SteamVR_Settings _instance;

        public bool autoEnableVR = true;
        public ETrackingUniverseOrigin trackingSpace = ETrackingUniverseOrigin.TrackingUniverseStanding;

        public static SteamVR_Settings instance
        {
            get
            {
                if (_instance == null) _instance = Resources.Load<SteamVR_Settings>("SteamVR_Settings");
                if (_instance == null) _instance = CreateInstance<SteamVR_Settings>();
                return _instance;
            }
        }
    }

    public static class OpenVR
    {
        public const uint k_unTrackedDeviceIndexInvalid = 0xFFFFFFFF;

        public static bool IsRuntimeInstalled() => false;
    }

    public class CVRSystem
    {
        public uint GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole unDeviceType) => OpenVR.k_unTrackedDeviceIndexInvalid;
    }
}
