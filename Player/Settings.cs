// Scene 0's settings screens (video, audio, game, controls, VR and the top bar that switches between them) and the
// play screen: the game's PLUIMenu components on canvases kept across scenes, with what the scene sets on them — the
// dropdowns (the game's own widget) and their fixed option lists, the buttons' graphics, slider ranges the code
// doesn't set, and the prefabs the controls screen builds its rows from.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildSettingsMenus()
        {
            var bar = Menu<PLUISettingsTopBar>();
            foreach (var b in new[] { bar.VideoSettings, bar.AudioSettings, bar.GameSettings, bar.ControlsSettings, bar.VRSettings })
                b.targetGraphic = b.gameObject.AddComponent<Image>();

            // Option lists by index: quality levels (emergency low .. ultra), anti-aliasing types, shadow qualities,
            // texture sizes, frame rate limits (none, 240, 144, 90, 60, 30) and frame buffer scales (50% .. 100%);
            // the resolution, capture device and axis lists are filled by the code.
            var video = Menu<PLUIVideoSettingsMenu>();
            video.GraphicsDropdown = Dropdown(video.Visuals, "GraphicsDropdown", 5);
            video.ResolutionDropdown = Dropdown(video.Visuals, "ResolutionDropdown", 0);
            video.SMAADropdown = Dropdown(video.Visuals, "SMAADropdown", 5);
            video.LightingDropdown = Dropdown(video.Visuals, "LightingDropdown", 4);
            video.TexturesDropdown = Dropdown(video.Visuals, "TexturesDropdown", 4);
            video.FramerateDropdown = Dropdown(video.Visuals, "FramerateDropdown", 6);
            // The frame buffer scaling row (shown only on the graphics APIs that scale buffers).
            var scalingRow = Child(video.Visuals, "FrameBufferScalingRow");
            video.FrameBufferScalingDropdown = Dropdown(scalingRow, "FrameBufferScalingDropdown", 6);

            var audio = Menu<PLUIAudioSettingsMenu>();
            audio.CaptureDeviceDropdown = Dropdown(audio.Visuals, "CaptureDeviceDropdown", 0);

            var game = Menu<PLUIGameSettingsMenu>();
            game.SteamProfileHiddenCheckboxBG = game.SteamProfileHidden.gameObject.AddComponent<Image>();

            // Two VR control methods and setup types; the snap turn angle and render scale sliders span their defaults.
            var vr = Menu<PLUIVRSettings>();
            vr.VRControlMethod = Dropdown(vr.Visuals, "VRControlMethod", 2);
            vr.VRSetupType = Dropdown(vr.Visuals, "VRSetupType", 2);
            vr.SnapTurnAngle.maxValue = 90f;
            vr.RenderScale.maxValue = 2f;

            var controls = Menu<PLUIControlsMenu>();
            controls.JoystickDropdown = Dropdown(controls.Visuals, "JoystickDropdown", 0);
            controls.AxisDropdown = Dropdown(controls.Visuals, "AxisDropdown", 0);
            controls.MouseScrollwheelSens.maxValue = 2f;
            controls.ActionUIElementPrefab = Prefab("ActionUIElementPrefab", typeof(RectTransform));
            Child(controls.ActionUIElementPrefab, "Label", typeof(RectTransform), typeof(Text));
            controls.ActionUIButtonPrefab = Prefab("ActionUIButtonPrefab", typeof(RectTransform), typeof(Button));
            Child(controls.ActionUIButtonPrefab, "Text", typeof(RectTransform), typeof(Text));
            controls.CategoryButtonPrefab = Prefab("CategoryButtonPrefab", typeof(RectTransform), typeof(Button));
            Child(controls.CategoryButtonPrefab, "Text", typeof(RectTransform), typeof(Text));
            controls.ControllerButtonPrefab = Prefab("ControllerButtonPrefab", typeof(RectTransform), typeof(Button));
            Child(controls.ControllerButtonPrefab, "Text", typeof(RectTransform), typeof(Text));
            Child(controls.ControllerButtonPrefab, "Enabled", typeof(RectTransform), typeof(Toggle));
            controls.ActionUIDoubleDropdownPrefab_OculusVR = DoubleDropdownPrefab("ActionUIDoubleDropdownPrefab_OculusVR");
            controls.ActionUIDoubleDropdownPrefab_SteamVR = DoubleDropdownPrefab("ActionUIDoubleDropdownPrefab_SteamVR");

            // The play screen (crew list, sorted by one of three modes), which the player-name prompt continues to.
            var play = Menu<PLUIPlayMenu>();
            play.SortModeButtons = Placeholders.Many<Button>(3, "SortModeButton", play);
        }

        static PLUI_Dropdown Dropdown(GameObject parent, string name, int options)
        {
            var dropdown = Child(parent, name, typeof(PLUI_Dropdown)).GetComponent<PLUI_Dropdown>();
            for (int i = 0; i < options; i++) dropdown.options.Add(new PLUI_Dropdown.OptionData(i.ToString(), ""));
            return dropdown;
        }

        static GameObject DoubleDropdownPrefab(string name)
        {
            var prefab = Prefab(name, typeof(RectTransform));
            Child(prefab, "Label", typeof(RectTransform), typeof(Text));
            Child(prefab, "DeviceDropdown", typeof(RectTransform), typeof(PLUI_Dropdown));
            Child(prefab, "KeyDropdown", typeof(RectTransform), typeof(PLUI_Dropdown));
            return prefab;
        }
    }
}
