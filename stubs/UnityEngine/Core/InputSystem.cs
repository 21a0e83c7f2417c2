// Stand-in for Unity's Input System package (UnityEngine.InputSystem): devices and controls holding the state set through
// UnityEngine.StandIn.InputState; no device is connected unless a caller adds one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange { Added, Removed, Disconnected, Reconnected, Enabled, Disabled, UsageChanged, ConfigurationChanged }

    public static class InputSystem
    {
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;
        internal static void Changed(InputDevice device, InputDeviceChange change) => onDeviceChange?.Invoke(device, change);
    }

    public class InputControl
    {
        public string name { get; internal set; }
        public string displayName { get; internal set; }
        public InputDevice device { get; internal set; }
        internal T Child<T>(string childName, List<InputControl> all) where T : InputControl, new()
        {
            var c = new T { name = childName, displayName = childName, device = device ?? this as InputDevice };
            all.Add(c);
            return c;
        }
    }

    public class InputDevice : InputControl
    {
        internal readonly List<InputControl> m_Controls = new List<InputControl>();
        public bool added { get; internal set; }
        public bool enabled { get; internal set; } = true;
        public ReadOnlyArray<InputControl> allControls => new ReadOnlyArray<InputControl>(m_Controls);
        public InputDevice() { device = this; }
    }

    public class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> s_All = new List<Gamepad>();
        public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(s_All);
        public static Gamepad current { get; internal set; }
        public void MakeCurrent() => current = this;
        public ButtonControl aButton, bButton, xButton, yButton, leftShoulder, rightShoulder, leftTrigger, rightTrigger,
            leftStickButton, rightStickButton, startButton, selectButton;
        public StickControl leftStick, rightStick;
        public DpadControl dpad;
        public Gamepad()
        {
            displayName = name = "Gamepad";
            aButton = Child<ButtonControl>("buttonSouth", m_Controls); bButton = Child<ButtonControl>("buttonEast", m_Controls);
            xButton = Child<ButtonControl>("buttonWest", m_Controls); yButton = Child<ButtonControl>("buttonNorth", m_Controls);
            leftShoulder = Child<ButtonControl>("leftShoulder", m_Controls); rightShoulder = Child<ButtonControl>("rightShoulder", m_Controls);
            leftTrigger = Child<ButtonControl>("leftTrigger", m_Controls); rightTrigger = Child<ButtonControl>("rightTrigger", m_Controls);
            leftStickButton = Child<ButtonControl>("leftStickPress", m_Controls); rightStickButton = Child<ButtonControl>("rightStickPress", m_Controls);
            startButton = Child<ButtonControl>("start", m_Controls); selectButton = Child<ButtonControl>("select", m_Controls);
            leftStick = Child<StickControl>("leftStick", m_Controls).Build(m_Controls);
            rightStick = Child<StickControl>("rightStick", m_Controls).Build(m_Controls);
            dpad = Child<DpadControl>("dpad", m_Controls).Build(m_Controls);
        }
    }

    public class Joystick : InputDevice
    {
        internal static readonly List<Joystick> s_All = new List<Joystick>();
        public static ReadOnlyArray<Joystick> all => new ReadOnlyArray<Joystick>(s_All);
        public ButtonControl trigger;
        public StickControl stick;
        public Joystick()
        {
            displayName = name = "Joystick";
            trigger = Child<ButtonControl>("trigger", m_Controls);
            stick = Child<StickControl>("stick", m_Controls).Build(m_Controls);
        }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; internal set; }
        public Vector2Control delta, scroll;
        public Mouse()
        {
            displayName = name = "Mouse";
            delta = Child<Vector2Control>("delta", m_Controls).Build(m_Controls);
            scroll = Child<Vector2Control>("scroll", m_Controls).Build(m_Controls);
        }
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; internal set; }
        readonly Dictionary<Key, KeyControl> m_Keys = new Dictionary<Key, KeyControl>();
        public AnyKeyControl anyKey;
        public string keyboardLayout { get; internal set; } = "English (US)";
        public KeyControl this[Key key] => m_Keys[key];
        public KeyControl FindKeyOnCurrentKeyboardLayout(string displayName) =>
            m_Keys.Values.FirstOrDefault(k => string.Equals(k.displayName, displayName, StringComparison.OrdinalIgnoreCase));
        public Keyboard()
        {
            displayName = name = "Keyboard";
            anyKey = Child<AnyKeyControl>("anyKey", m_Controls);
            foreach (Key k in Enum.GetValues(typeof(Key)))
                if (k != Key.None && !m_Keys.ContainsKey(k))
                {
                    var c = Child<KeyControl>(k.ToString(), m_Controls);
                    c.keyCode = k;
                    c.displayName = KeyDisplayName(k.ToString());
                    m_Keys[k] = c;
                }
        }
        /// <summary>
        /// Unity takes display names from the platform's keyboard layout; this stub derives them
        /// from the Key name, so Digit1 gives "1", NumpadDivide gives "Numpad /" and LeftShift
        /// gives "Left Shift".
        /// </summary>
        static string KeyDisplayName(string n)
        {
            if (n.StartsWith("Digit")) return n.Substring(5);
            var symbols = new Dictionary<string, string> { ["Divide"] = "/", ["Multiply"] = "*", ["Minus"] = "-", ["Plus"] = "+", ["Period"] = ".", ["Equals"] = "=" };
            if (n.StartsWith("Numpad") && symbols.TryGetValue(n.Substring(6), out var s)) return "Numpad " + s;
            return Regex.Replace(n, "(?<=[a-z0-9])(?=[A-Z0-9])", " ");
        }
    }

    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, AltGr = RightAlt, LeftCtrl, RightCtrl, LeftMeta, LeftWindows = LeftMeta, LeftApple = LeftMeta,
        LeftCommand = LeftMeta, RightMeta, RightWindows = RightMeta, RightApple = RightMeta, RightCommand = RightMeta, ContextMenu, Escape,
        LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen,
        ScrollLock, Pause, NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, OEM1, OEM2, OEM3, OEM4, OEM5, IMESelected
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl
    {
        internal float m_Value;
        /// <summary>
        /// Returns the stored value exactly as set; Unity would first run the control's processors,
        /// such as the deadzone that gamepad sticks have by default.
        /// </summary>
        public float ReadValue() => m_Value;
    }

    public class ButtonControl : AxisControl
    {
        internal static readonly HashSet<ButtonControl> s_Down = new HashSet<ButtonControl>(), s_Up = new HashSet<ButtonControl>();
        public bool isPressed => m_Value >= 0.5f;
        public bool wasPressedThisFrame => s_Down.Contains(this);
        public bool wasReleasedThisFrame => s_Up.Contains(this);
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
    }

    public class AnyKeyControl : ButtonControl { }

    public class Vector2Control : InputControl
    {
        public AxisControl x, y;
        internal Vector2Control Build(List<InputControl> all)
        {
            x = Child<AxisControl>(name + "/x", all);
            y = Child<AxisControl>(name + "/y", all);
            return this;
        }
    }

    public class StickControl : Vector2Control
    {
        internal new StickControl Build(List<InputControl> all) { base.Build(all); return this; }
    }

    public class DpadControl : Vector2Control
    {
        internal new DpadControl Build(List<InputControl> all) { base.Build(all); return this; }
    }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        public ButtonControl touchpadButton;
        public ButtonControl crossButton => aButton;
        public ButtonControl circleButton => bButton;
        public ButtonControl squareButton => xButton;
        public ButtonControl triangleButton => yButton;
        public DualShockGamepad()
        {
            displayName = name = "Wireless Controller";
            touchpadButton = Child<ButtonControl>("touchpadButton", m_Controls);
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly IList<TValue> m_Items;
        public ReadOnlyArray(IList<TValue> items) => m_Items = items;
        public int Count => m_Items?.Count ?? 0;
        public TValue this[int index] => m_Items[index];
        public IEnumerator<TValue> GetEnumerator() => (m_Items ?? new TValue[0]).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
