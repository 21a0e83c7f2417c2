// Stand-in for the Oculus Integration (OVRPlugin, OVRInput): no Oculus runtime or device is present, so the
// plugin never initialises, tracking-origin changes fail and the controllers report nothing.
using System;

public static class OVRPlugin
{
    public enum TrackingOrigin { EyeLevel = 0, FloorLevel = 1, Stage = 2 }

    public static bool initialized => false;

    /// <summary>
    /// Always EyeLevel, whatever SetTrackingOriginType was passed; the Oculus runtime's call
    /// reports the origin actually in use.
    /// </summary>
    public static TrackingOrigin GetTrackingOriginType() => TrackingOrigin.EyeLevel;

    public static bool SetTrackingOriginType(TrackingOrigin originType) => false;
}

public static class OVRInput
{
    [Flags]
    public enum Button
    {
        None = 0, One = 0x1, Two = 0x2, Three = 0x4, Four = 0x8, DpadUp = 0x10, DpadDown = 0x20, DpadLeft = 0x40,
        DpadRight = 0x80, Start = 0x100, Back = 0x200, PrimaryShoulder = 0x1000, PrimaryIndexTrigger = 0x2000,
        PrimaryHandTrigger = 0x4000, PrimaryThumbstick = 0x8000, PrimaryThumbstickUp = 0x10000,
        PrimaryThumbstickDown = 0x20000, PrimaryThumbstickLeft = 0x40000, PrimaryThumbstickRight = 0x80000,
        PrimaryTouchpad = 0x400, SecondaryShoulder = 0x100000, SecondaryIndexTrigger = 0x200000,
        SecondaryHandTrigger = 0x400000, SecondaryThumbstick = 0x800000, SecondaryThumbstickUp = 0x1000000,
        SecondaryThumbstickDown = 0x2000000, SecondaryThumbstickLeft = 0x4000000, SecondaryThumbstickRight = 0x8000000,
        SecondaryTouchpad = 0x800, Up = 0x10000000, Down = 0x20000000, Left = 0x40000000,
        Right = unchecked((int)0x80000000), Any = ~None
    }

    [Flags]
    public enum Controller
    {
        None = 0, LTouch = 0x1, RTouch = 0x2, Touch = LTouch | RTouch, Remote = 0x4, Gamepad = 0x10, LHand = 0x20,
        RHand = 0x40, Hands = LHand | RHand, LTrackedRemote = 0x01000000, RTrackedRemote = 0x02000000,
        Touchpad = 0x08000000, Active = unchecked((int)0x80000000), All = ~None
    }

    // Polls the connected controllers; there are none.
    public static void Update() { }
}
