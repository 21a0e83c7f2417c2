// Stand-in for TeamUtility InputManager (TeamUtility.IO): named input configurations of axes (joystick, key pair,
// mouse) read from the engine's Input, key queries by key name, and key scans (used to rebind a key), which
// report the first key pressed, or KeyCode.None on timeout (the engine's Input has no named virtual buttons, so a
// scan's cancel button is not watched; the game names none).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    public delegate bool KeyScanHandler(KeyCode key, object[] args);

    public class InputConfiguration
    {
        public string name;
        public List<AxisConfiguration> axes = new List<AxisConfiguration>();

        public InputConfiguration(string name) { this.name = name; }
    }

    public class AxisConfiguration
    {
        public string name;
        readonly Func<float> raw;

        public AxisConfiguration(string name, Func<float> raw) { this.name = name; this.raw = raw; }

        public float GetAxisRaw() => raw();
    }

    public class InputManager : MonoBehaviour
    {
        static readonly Dictionary<string, InputConfiguration> configurations = new Dictionary<string, InputConfiguration>();
        static InputConfiguration current;
        static InputManager instance;
        static KeyScanHandler scanHandler;
        static object[] scanArgs;
        static float scanEndTime;

        void Awake() { if (instance == null) instance = this; }

        public static InputConfiguration CreateInputConfiguration(string name)
        {
            if (configurations.ContainsKey(name)) { Debug.LogError($"An input configuration named '{name}' already exists"); return null; }
            return configurations[name] = new InputConfiguration(name);
        }

        public static bool DeleteInputConfiguration(string name)
        {
            if (current != null && current.name == name) current = null;
            return configurations.Remove(name);
        }

        public static void SetConfiguration(string name)
        {
            if (configurations.TryGetValue(name, out var c)) current = c;
            else Debug.LogError($"An input configuration named '{name}' does not exist");
        }

        public static AxisConfiguration GetAxisConfiguration(string axisName) => current?.axes.Find(a => a.name == axisName);

        static AxisConfiguration AddAxis(string inputConfigName, string axisName, Func<float> raw)
        {
            if (!configurations.TryGetValue(inputConfigName, out var c)) { Debug.LogError($"An input configuration named '{inputConfigName}' does not exist"); return null; }
            var axis = new AxisConfiguration(axisName, raw);
            c.axes.Add(axis);
            return axis;
        }

        public static AxisConfiguration CreateAnalogAxis(string inputConfigName, string axisName, int joystick, int axis, float sensitivity, float deadZone)
        {
            string rawName = $"joy_{joystick}_axis_{axis}";
            return AddAxis(inputConfigName, axisName, () => { float v = Input.GetAxisRaw(rawName); return Mathf.Abs(v) < deadZone ? 0f : v; });
        }

        public static AxisConfiguration CreateDigitalAxis(string inputConfigName, string axisName, KeyCode positive, KeyCode negative, float gravity, float sensitivity) =>
            AddAxis(inputConfigName, axisName, () => (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f));

        public static AxisConfiguration CreateMouseAxis(string inputConfigName, string axisName, int axis, float sensitivity)
        {
            string rawName = "mouse_axis_" + axis;
            return AddAxis(inputConfigName, axisName, () => Input.GetAxisRaw(rawName) * sensitivity);
        }

        public static float GetAxisRaw(string name)
        {
            AxisConfiguration axis = GetAxisConfiguration(name);
            if (axis == null) { Debug.LogError($"An axis named '{name}' does not exist in the active input configuration"); return 0f; }
            return axis.GetAxisRaw();
        }

        // Keys are named by their KeyCode name in any case ("leftshift", "joystick1button0").
        static bool Key(string name, Func<KeyCode, bool> query) => Enum.TryParse(name, true, out KeyCode key) && query(key);

        public static bool GetKey(string name) => Key(name, Input.GetKey);

        public static bool GetKeyDown(string name) => Key(name, Input.GetKeyDown);

        public static bool GetKeyUp(string name) => Key(name, Input.GetKeyUp);

        // The engine's Input has no joysticks attached.
        public static string[] GetJoystickNames() => Array.Empty<string>();

        public static void StartKeyScan(KeyScanHandler scanHandler, float timeout, string cancelScanButton, params object[] optionalArgs)
        {
            InputManager.scanHandler = scanHandler;
            scanArgs = optionalArgs;
            scanEndTime = Time.realtimeSinceStartup + timeout;
            if (instance == null)
            {
                var go = new GameObject("InputManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<InputManager>();
            }
        }

        static void StopScan(KeyCode key)
        {
            KeyScanHandler handler = scanHandler;
            scanHandler = null;
            handler(key, scanArgs);
        }

        void Update()
        {
            if (scanHandler == null) return;
            if (Time.realtimeSinceStartup > scanEndTime)
            {
                StopScan(KeyCode.None);
                return;
            }
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                if (key != KeyCode.None && Input.GetKeyDown(key) && scanHandler(key, scanArgs))
                {
                    scanHandler = null;
                    return;
                }
            }
        }
    }
}
