// Stand-in for the Unity engine (UnityEngine): Input (legacy input manager) and Touch — read the state set through UnityEngine.StandIn.InputState.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static readonly List<Touch> s_Touches = new List<Touch>();
        internal static Vector3 s_MousePosition;
        internal static Vector2 s_Scroll;
        internal static string s_InputString = "";

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// Unity smooths keyboard axes with their sensitivity and gravity settings; this stub
        /// returns the raw value unchanged.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        /// <summary>
        /// Unity throws an ArgumentException for an axis name that is not set up; this stub returns
        /// 0 instead.
        /// </summary>
        public static float GetAxisRaw(string axisName) => s_Axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static Vector3 mousePosition => s_MousePosition;
        public static Vector2 mouseScrollDelta => s_Scroll;
        public static string inputString => s_InputString;
        public static Touch[] touches => s_Touches.ToArray();
        public static int touchCount => s_Touches.Count;

        // The per-frame parts (down/up this frame, scroll, typed text) last one frame.
        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            s_Scroll = Vector2.zero;
            s_InputString = "";
        }
        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear(); s_Axes.Clear(); s_Touches.Clear();
            s_MousePosition = Vector3.zero;
        }
    }
}
