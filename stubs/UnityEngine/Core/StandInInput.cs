// Stand-in control surface (not Unity API): input a caller feeds to Input and UnityEngine.InputSystem (held until released).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.StandIn
{
    public static class InputState
    {
        // Holds key (GetKey true; GetKeyDown true during the next frame). A key of the connected keyboard is pressed on it too.
        public static void Press(KeyCode key) => SetKey(key, true);
        // Releases key (GetKeyUp true during the next frame).
        public static void Release(KeyCode key) => SetKey(key, false);
        // Holds mouse button n (KeyCode.Mouse0 + n).
        public static void PressMouse(int button) => Press(KeyCode.Mouse0 + button);
        // Releases mouse button n.
        public static void ReleaseMouse(int button) => Release(KeyCode.Mouse0 + button);
        // Sets what Input.GetAxis/GetAxisRaw(name) return.
        public static void SetAxis(string name, float value) => Input.s_Axes[name] = value;
        // Input.mousePosition.
        public static Vector3 MousePosition { get => Input.s_MousePosition; set => Input.s_MousePosition = value; }
        // Input.mouseScrollDelta for the next frame.
        public static void Scroll(Vector2 delta) => Input.s_Scroll = delta;
        // Input.inputString for the next frame.
        public static void Type(string text) => Input.s_InputString += text;
        // Input.touches (positions), until set again.
        public static void SetTouches(params Vector2[] positions)
        {
            Input.s_Touches.Clear();
            foreach (var p in positions) Input.s_Touches.Add(new Touch { position = p });
        }

        // Connects a device: a Keyboard/Mouse becomes current, a Gamepad/Joystick joins .all; onDeviceChange(Added) is raised.
        public static void AddDevice(InputDevice device)
        {
            device.added = true;
            switch (device)
            {
                case Keyboard k: Keyboard.current = k; break;
                case Mouse m: Mouse.current = m; break;
                case Gamepad g: Gamepad.s_All.Add(g); break;
                case Joystick j: Joystick.s_All.Add(j); break;
            }
            InputSystem.InputSystem.Changed(device, InputDeviceChange.Added);
        }
        // Holds a button/key control (wasPressedThisFrame during the next frame; a keyboard's anyKey follows; a key of the
        // current keyboard is held for the legacy Input too).
        public static void Press(ButtonControl control) => SetButton(control, true);
        // Releases it (wasReleasedThisFrame during the next frame).
        public static void Release(ButtonControl control) => SetButton(control, false);
        // Sets an axis control's value (stick, dpad, mouse delta/scroll ...).
        public static void SetValue(AxisControl control, float value) => control.m_Value = value;

        // A key of the machine's keyboard is one key to both input APIs: the legacy Input sees it by its key code, the
        // connected keyboard device by its key control.
        static void SetKey(KeyCode key, bool down)
        {
            SetLegacy(key, down);
            if (Keyboard.current != null && s_KeyOfCode.TryGetValue(key, out var k)) SetControl(Keyboard.current[k], down);
        }
        static void SetButton(ButtonControl control, bool down)
        {
            SetControl(control, down);
            if (control is KeyControl key && control.device == Keyboard.current && s_CodeOfKey.TryGetValue(key.keyCode, out var code)) SetLegacy(code, down);
        }
        static void SetLegacy(KeyCode key, bool down)
        {
            if (down) { if (Input.s_Held.Add(key)) Input.s_Down.Add(key); }
            else if (Input.s_Held.Remove(key)) Input.s_Up.Add(key);
        }
        static void SetControl(ButtonControl control, bool down)
        {
            if (control.isPressed == down) return;
            control.m_Value = down ? 1f : 0f;
            (down ? ButtonControl.s_Down : ButtonControl.s_Up).Add(control);
            if (control is KeyControl && control.device is Keyboard k && (down || !k.m_Controls.Any(c => c is KeyControl key && key.isPressed)))
                SetControl(k.anyKey, down);
        }

        // Key codes and keyboard keys by their names (the few that are named apart matched by hand).
        static readonly Dictionary<KeyCode, Key> s_KeyOfCode = KeysOfCodes();
        static readonly Dictionary<Key, KeyCode> s_CodeOfKey = s_KeyOfCode.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key);
        static Dictionary<KeyCode, Key> KeysOfCodes()
        {
            var renamed = new Dictionary<string, string> { ["Return"] = "Enter", ["BackQuote"] = "Backquote", ["LeftControl"] = "LeftCtrl", ["RightControl"] = "RightCtrl",
                ["LeftWindows"] = "LeftMeta", ["RightWindows"] = "RightMeta", ["Menu"] = "ContextMenu", ["Numlock"] = "NumLock", ["Print"] = "PrintScreen" };
            var map = new Dictionary<KeyCode, Key>();
            foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
            {
                string n = code.ToString();
                if (renamed.TryGetValue(n, out var r)) n = r;
                else if (n.StartsWith("Alpha")) n = "Digit" + n.Substring(5);
                else if (n.StartsWith("Keypad")) n = "Numpad" + n.Substring(6);
                if (!char.IsDigit(n[0]) && Enum.TryParse(n, out Key k) && k != Key.None) map[code] = k;
            }
            return map;
        }
        internal static void EndFrame() { ButtonControl.s_Down.Clear(); ButtonControl.s_Up.Clear(); }
        internal static void Reset()
        {
            EndFrame();
            Keyboard.current = null; Mouse.current = null;
            Gamepad.s_All.Clear(); Gamepad.current = null; Joystick.s_All.Clear();
        }
    }
}
