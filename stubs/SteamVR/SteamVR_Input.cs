// Stand-in for the SteamVR Unity plugin (Valve.VR): SteamVR_Input and its actions. The action manifest is only
// loaded when SteamVR initialises, which it never does here, so no action exists: lookups find nothing and reads
// return the unpressed, centred values.
using UnityEngine;

namespace Valve.VR
{
    public static class SteamVR_Input
    {
        public static bool HasAction(string actionName, bool caseSensitive = false) => false;

        public static T GetAction<T>(string actionName, bool caseSensitive = false) where T : SteamVR_Action => null;

        public static SteamVR_Action GetBaseAction(string actionSetName, string actionName, bool caseSensitive = false) => null;

        public static bool GetState(string actionName, SteamVR_Input_Sources inputSource, bool caseSensitive = false) => false;

        public static bool GetStateDown(string actionName, SteamVR_Input_Sources inputSource, bool caseSensitive = false) => false;

        public static bool GetStateUp(string actionName, SteamVR_Input_Sources inputSource, bool caseSensitive = false) => false;

        public static Vector2 GetVector2(string actionName, SteamVR_Input_Sources inputSource, bool caseSensitive = false) => Vector2.zero;

        // The binding UI is a page of the SteamVR runtime, which is absent.
        public static void OpenBindingUI() { }
    }

    public abstract class SteamVR_Action
    {
        public bool active { get; protected set; }
    }

    public class SteamVR_Action_Boolean : SteamVR_Action
    {
        public string GetLocalizedOrigin(SteamVR_Input_Sources inputSource) => "";
    }

    public class SteamVR_Action_Single : SteamVR_Action
    {
        public float GetAxis(SteamVR_Input_Sources inputSource) => 0f;
    }
}
