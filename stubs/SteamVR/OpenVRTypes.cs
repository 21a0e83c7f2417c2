// Stand-in for the SteamVR Unity plugin (Valve.VR): the OpenVR enums and structs src/ names.
namespace Valve.VR
{
    public enum SteamVR_Input_Sources
    {
        Any, LeftHand, RightHand, LeftFoot, RightFoot, LeftShoulder, RightShoulder, Waist, Chest, Head, Gamepad,
        Camera, Keyboard, Treadmill
    }

    public enum ETrackedControllerRole { Invalid, LeftHand, RightHand }

    public enum ETrackingUniverseOrigin { TrackingUniverseSeated, TrackingUniverseStanding, TrackingUniverseRawAndUncalibrated }

    public enum EVRButtonId
    {
        k_EButton_System = 0, k_EButton_ApplicationMenu = 1, k_EButton_Grip = 2, k_EButton_DPad_Left = 3,
        k_EButton_DPad_Up = 4, k_EButton_DPad_Right = 5, k_EButton_DPad_Down = 6, k_EButton_A = 7,
        k_EButton_ProximitySensor = 31, k_EButton_Axis0 = 32, k_EButton_Axis1 = 33, k_EButton_Axis2 = 34,
        k_EButton_Axis3 = 35, k_EButton_Axis4 = 36, k_EButton_SteamVR_Touchpad = 32, k_EButton_SteamVR_Trigger = 33,
        k_EButton_Dashboard_Back = 2, k_EButton_IndexController_A = 2, k_EButton_IndexController_B = 1,
        k_EButton_IndexController_JoyStick = 35, k_EButton_Max = 64
    }

    public struct HmdMatrix34_t
    {
        public float m0, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10, m11;
    }

    /// <summary>
    /// OpenVR's TrackedDevicePose_t also carries velocity, angular velocity and a tracking result,
    /// so this shorter struct cannot match the native pose layout.
    /// </summary>
    public struct TrackedDevicePose_t
    {
        public HmdMatrix34_t mDeviceToAbsoluteTracking;
        public bool bPoseIsValid;
        public bool bDeviceIsConnected;
    }
}
