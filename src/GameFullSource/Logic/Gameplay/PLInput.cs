/*
 * Maps named game actions to input bindings and answers button and axis queries each frame, as a
 * singleton layered on PLInputBase. Bindings come from an XML file that is parsed into flat lists
 * of controllers, categories, actions, keys and axes. Loading adds missing actions, rebuilds the
 * TeamUtility InputManager configuration, and can rewrite the file and sync it through Steam
 * remote storage. Button queries check SteamVR, then Steam Input, then bound keys through the new
 * Input System, legacy Input or TeamUtility, and axis queries sum those sources. Update refreshes
 * devices, virtual axis buttons and gamepad mode, and LateUpdate stores hold times and Steam
 * button states for the next frame's edge checks.
 */
using System;
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;
using System.Xml;
using System.Globalization;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Valve.VR;
using UnityEngine.InputSystem.Controls;
using System.Linq;
using UnityEngine.XR;

// Desc: Our custom class for input handling.  Extends multi plugin InputManager
public class PLInput : PLInputBase
{
    //PUBLIC
    public static PLInput Instance;
    /// <summary>
    /// Document of the bindings file in use. LoadFromXmlDoc reads this field, not a parameter, so
    /// ReadInputBindingsFile and the cloud read callback assign it just before calling it.
    /// SaveToXmlFile replaces it with the document it builds.
    /// </summary>
    private System.Xml.XmlDocument xmlDoc;
    /// <summary>
    /// Steam Input action set handles. They stay zero until Update sees a controller change and
    /// fetches them. The piloting layer is then activated or deactivated on the current controller
    /// as the camera mode changes.
    /// </summary>
    private Steamworks.InputActionSetHandle_t m_SteamInputStandardActionSetHandle;
    private Steamworks.InputActionSetHandle_t m_SteamInput_Piloting_ActionSetLayerHandle;
    /// <summary>
    /// Action-name table indexed by the integer value of EInputActionName. Every enum-based public
    /// method converts through it, so a slot Awake leaves unassigned passes a null name on to the
    /// string overloads.
    /// </summary>
    [HideInInspector] public string[] EInputActionNameToString;

    /// <summary>
    /// Per raw joystick axis, a record of how much the axis has moved lately.
    /// UpdateVirtualButtonAxis feeds it each frame, and ScanForActiveVirtualAxis reads it to find
    /// the axis the player is moving.
    /// </summary>
    public class AxisAsVirtualButtonData_AutoSelectFromDelta
    {
        public string ID;
        /// <summary>
        /// Sum over enabled controllers of this axis's value in the previous frame, used to compute
        /// the per-frame change.
        /// </summary>
        public float PreviousValue;
        bool State;
        /// <summary>
        /// Accumulated movement. It grows by the absolute per-frame change, decays by 5 per second
        /// and is clamped to 0..100; once it passes 0.5, ScanForActiveVirtualAxis reports the axis.
        /// </summary>
        public float TriggerDeltaPotential;

        public AxisAsVirtualButtonData_AutoSelectFromDelta(string id)
        {
            ID = id;
        }
    }
    /// <summary>
    /// Returns true only when the EventSystem has a selected object and that object is active in
    /// the hierarchy.
    /// </summary>
    public bool ValidSelectedGameObject(Transform inParent = null)
    {
        if (EventSystem.current.currentSelectedGameObject == null)
            return false;
        if (!EventSystem.current.currentSelectedGameObject.activeInHierarchy)
            return false;
        return true;
    }
    /// <summary>
    /// Time.time of the last selection actually applied. Because it starts at 0, calls made in the
    /// first minTime seconds of play are ignored as well.
    /// </summary>
    float lastSetSelectedGameObjectTime = 0f;
    /// <summary>
    /// Throttled selection change: the object is selected only if more than minTime seconds have
    /// passed since the last applied change. With the default 5, a call at 12.0 after one applied
    /// at 8.0 is ignored, while a call at 13.5 is applied and restarts the window.
    /// </summary>
    public void SetSelectedGameObject(GameObject go, float minTime = 5f)
    {
        if(Time.time - lastSetSelectedGameObjectTime > minTime)
        {
            lastSetSelectedGameObjectTime = Time.time;
            EventSystem.current.SetSelectedGameObject(go);
        }
    }
    /// <summary>
    /// Keyed by the joy_i_axis_j names built in Awake, so it holds 40 entries: joystick index 0..3
    /// times axis 0..9.
    /// </summary>
    Dictionary<string, AxisAsVirtualButtonData_AutoSelectFromDelta> AxisIDToVirtualButtonData_AutoSelect = new Dictionary<string, AxisAsVirtualButtonData_AutoSelectFromDelta>();

    /// <summary>
    /// Set once a Steam cloud sync of the bindings file has been started successfully. Until then
    /// ManageSteamRemoteStorage keeps retrying.
    /// </summary>
    bool InitialLoadFromSteamCloud_Complete = false;

    /// <summary>
    /// Unscaled times of the last stick, mouse and keyboard activity. Update compares them each
    /// frame to set InGamepadMode.
    /// </summary>
    public float LastTime_ControllerVirtualCursorAxisesUsed;
    public float LastTime_MouseUsed;
    public float LastTime_KeyboardUsed;
    /// <summary>
    /// True while controller activity is newer than both keyboard and mouse activity. It changes
    /// which controller GetTargetActiveController picks and whether Steam Input origins are used
    /// for prompt labels.
    /// </summary>
    public bool InGamepadMode = false;
    bool m_HasInitSteamInput = false;

    /// <summary>
    /// Throttle axis value from the previous frame, kept so Update can treat throttle movement as
    /// controller activity.
    /// </summary>
    float lastDetectedThrottleValue;
    /// <summary>
    /// Guards Init so the bindings file is read only once, after the options file has loaded.
    /// </summary>
    bool bInit;
    /// <summary>
    /// Button queries return false while either flag is set. The delayed copy is refreshed in
    /// LateUpdate, so input stays suppressed for the rest of the frame in which scanning is
    /// switched off.
    /// </summary>
    bool m_IsScanning;
    bool m_DelayedIsScanning;
    public UnityEngine.EventSystems.OVRInputModule OVRInputModule;
    /// <summary>
    /// Set in Awake when touching OVRPlugin throws; Update then skips OVRInput.Update.
    /// </summary>
    public bool ovrPluginNotFound;
    /// <summary>
    /// Precomputed joy_i_axis_j names for four joysticks and ten axes, filled in Awake.
    /// </summary>
    string[,] cachedAxisNamesForJoysticks;
    int lastUpdateNodeStates_frame;
    /// <summary>
    /// Version number written into saved bindings files. LoadFromXmlDoc shows the old-version menu
    /// for any file whose version is lower or missing.
    /// </summary>
    int m_HardcodedMinVersion = 27;
    /// <summary>
    /// Reused buffer for XR node states, refilled on every position or rotation lookup instead of
    /// allocating a new list.
    /// </summary>
    List<XRNodeState> nodeStates = new List<XRNodeState>();

    /// <summary>
    /// Flat lists of the loaded binding tree. Categories point to their controller and actions
    /// point to their category, and SaveToXmlFile rebuilds the nesting by filtering on those
    /// references.
    /// </summary>
    List<PLInputController> m_AllInputControllers = new List<PLInputController>();
    List<PLInputCategory> m_AllInputCategories = new List<PLInputCategory>();
    List<PLInputAction> m_AllInputActions = new List<PLInputAction>();
    /// <summary>
    /// Maps an action ID to the key IDs bound to it across all enabled controllers;
    /// SetupInputManager rebuilds it.
    /// </summary>
    Dictionary<string, List<string>> m_ActionsToAllSubKeys = new Dictionary<string, List<string>>();

    /// <summary>
    /// Any device add, removal or change drops all resolved controls and cached prompt labels, so
    /// they are resolved again against the current devices.
    /// </summary>
    void InputDeviceChange(UnityEngine.InputSystem.InputDevice dev, UnityEngine.InputSystem.InputDeviceChange change)
    {
        Clear_InputToControls_Cache();
    }
    /// <summary>
    /// Returns the array field itself, so callers see Update's later changes to the
    /// connected-controller slots.
    /// </summary>
    public Steamworks.InputHandle_t[] GetSteamInputHandles()
    {
        return SteamInputHandles;
    }
    public Steamworks.ESteamInputType GetInputTypeFromHandle(Steamworks.InputHandle_t handle)
    {
        // Asks Steam which kind of physical controller a connected handle belongs to.
        return Steamworks.SteamInput.GetInputTypeForHandle(handle);
    }
    //Only calls this once on program startup
    protected override void Awake()
    {
        // Runs once at startup. It registers the singleton and the device-change hook, prebuilds
        // the joystick axis names and their virtual-button records, probes for the OVR plugin, and
        // fills the action-name table that the enum-based query methods index.
        base.Awake();
        // I normally wouldn't approve of a singleton class in a game, but ideally
        // we will never have more than one of our playerControllers.
        Instance = this;
        InputSystem.onDeviceChange += InputDeviceChange;
        cachedAxisNamesForJoysticks = new string[4, 10];
        // Four joysticks times ten axes gives 40 names such as joy_2_axis_7. Each also gets a
        // virtual-button record, which UpdateVirtualButtonAxis updates every frame.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                string id = "joy_" + i.ToString() + "_axis_" + j.ToString();
                cachedAxisNamesForJoysticks[i, j] = id;
                AxisIDToVirtualButtonData_AutoSelect.Add(id, new AxisAsVirtualButtonData_AutoSelectFromDelta(id));
            }
        }
        
        // Reading OVRPlugin.initialized only serves as a probe. An exception from it marks the
        // plugin as absent instead of failing Awake.
        try
        {
            bool check = OVRPlugin.initialized;
        }
        catch(System.Exception e)
        {
            ovrPluginNotFound = true;
            UnityEngine.Debug.Log("ovrPluginNotFound = " + ovrPluginNotFound.ToString());
        }
        // The table has 131 slots. Each assignment stores the string ID that bindings files use
        // for that action, and some use hyphens where the enum uses underscores, so lookups must
        // go through this table rather than the enum member's own name.
        int maxIndex = 131;
        EInputActionNameToString = new string[maxIndex];
        EInputActionNameToString[(int)EInputActionName.activate_station] = "activate_station";
        EInputActionNameToString[(int)EInputActionName.cancel] = "cancel";
        EInputActionNameToString[(int)EInputActionName.center_starmap] = "center_starmap";
        EInputActionNameToString[(int)EInputActionName.click] = "click";
        EInputActionNameToString[(int)EInputActionName.debug_show] = "debug_show";
        EInputActionNameToString[(int)EInputActionName.enter_exit] = "enter_exit";
        EInputActionNameToString[(int)EInputActionName.fire] = "fire";
        EInputActionNameToString[(int)EInputActionName.fire_tracking_missile] = "fire_tracking_missile";
        EInputActionNameToString[(int)EInputActionName.flashlight] = "flashlight";
        EInputActionNameToString[(int)EInputActionName.flight_back] = "flight_back";
        EInputActionNameToString[(int)EInputActionName.flight_forward] = "flight_forward";
        EInputActionNameToString[(int)EInputActionName.flight_left] = "flight_left";
        EInputActionNameToString[(int)EInputActionName.flight_mode] = "flight_mode";
        EInputActionNameToString[(int)EInputActionName.flight_right] = "flight_right";
        EInputActionNameToString[(int)EInputActionName.flight_roll_left] = "flight_roll_left";
        EInputActionNameToString[(int)EInputActionName.flight_roll_right] = "flight_roll_right";
        EInputActionNameToString[(int)EInputActionName.full_reverse_throttle] = "full_reverse_throttle";
        EInputActionNameToString[(int)EInputActionName.full_throttle] = "full_throttle";
        EInputActionNameToString[(int)EInputActionName.horizontal_select] = "horizontal-select";
        EInputActionNameToString[(int)EInputActionName.horizontal_select_button_left] = "horizontal-select-button-left";
        EInputActionNameToString[(int)EInputActionName.item1] = "item1";
        EInputActionNameToString[(int)EInputActionName.item2] = "item2";
        EInputActionNameToString[(int)EInputActionName.item3] = "item3";
        EInputActionNameToString[(int)EInputActionName.item4] = "item4";
        EInputActionNameToString[(int)EInputActionName.item5] = "item5";
        EInputActionNameToString[(int)EInputActionName.item6] = "item6";
        EInputActionNameToString[(int)EInputActionName.item7] = "item7";
        EInputActionNameToString[(int)EInputActionName.item8] = "item8";
        EInputActionNameToString[(int)EInputActionName.item9] = "item9";
        EInputActionNameToString[(int)EInputActionName.joystick_horizontal] = "joystick_horizontal";
        EInputActionNameToString[(int)EInputActionName.joystick_move_horizontal] = "joystick_move_horizontal";
        EInputActionNameToString[(int)EInputActionName.joystick_move_vertical] = "joystick_move_vertical";
        EInputActionNameToString[87] = "joystick_roll";
        EInputActionNameToString[(int)EInputActionName.joystick_slow_look] = "joystick_slow_look";
        EInputActionNameToString[(int)EInputActionName.joystick_starmap_zoom_in] = "joystick_starmap_zoom_in";
        EInputActionNameToString[(int)EInputActionName.joystick_starmap_zoom_out] = "joystick_starmap_zoom_out";
        EInputActionNameToString[(int)EInputActionName.joystick_vertical] = "joystick_vertical";
        EInputActionNameToString[(int)EInputActionName.joystick_view_x] = "joystick_view_x";
        EInputActionNameToString[(int)EInputActionName.joystick_view_y] = "joystick_view_y";
        EInputActionNameToString[(int)EInputActionName.maneuver_mode_hold] = "maneuver_mode_hold";
        EInputActionNameToString[(int)EInputActionName.menu] = "menu";
        EInputActionNameToString[(int)EInputActionName.menu_down] = "menu_down";
        EInputActionNameToString[(int)EInputActionName.menu_forward] = "menu_forward";
        EInputActionNameToString[25] = "menu_";
        EInputActionNameToString[(int)EInputActionName.mouse_scrollwheel] = "mouse_scrollwheel";
        EInputActionNameToString[(int)EInputActionName.move_back] = "move_back";
        EInputActionNameToString[(int)EInputActionName.move_forward] = "move_forward";
        EInputActionNameToString[(int)EInputActionName.move_left] = "move_left";
        EInputActionNameToString[(int)EInputActionName.move_order] = "move_order";
        EInputActionNameToString[(int)EInputActionName.move_right] = "move_right";
        EInputActionNameToString[(int)EInputActionName.order_menu] = "order_menu";
        EInputActionNameToString[(int)EInputActionName.pickup_item] = "pickup_item";
        EInputActionNameToString[85] = "pilot_joystick_view_x";
        EInputActionNameToString[86] = "pilot_joystick_view_y";
        EInputActionNameToString[(int)EInputActionName.pilot_view_x] = "pilot_view_x";
        EInputActionNameToString[(int)EInputActionName.pilot_view_y] = "pilot_view_y";
        EInputActionNameToString[(int)EInputActionName.prev_menu] = "prev_menu";
        EInputActionNameToString[(int)EInputActionName.push_to_talk] = "push-to-talk";
        EInputActionNameToString[(int)EInputActionName.right_click] = "right_click";
        EInputActionNameToString[(int)EInputActionName.shortcut_discard] = "shortcut_discard";
        EInputActionNameToString[(int)EInputActionName.shortcut_equip] = "shortcut_equip";
        EInputActionNameToString[(int)EInputActionName.show_help_tips] = "show_help_tips";
        EInputActionNameToString[(int)EInputActionName.skip_warp] = "skip_warp";
        EInputActionNameToString[(int)EInputActionName.sprint] = "sprint";
        EInputActionNameToString[(int)EInputActionName.starmap_view_x] = "starmap_view_x";
        EInputActionNameToString[(int)EInputActionName.starmap_view_y] = "starmap_view_y";
        EInputActionNameToString[(int)EInputActionName.submit] = "submit";
        EInputActionNameToString[(int)EInputActionName.switch_camera] = "switch_camera";
        EInputActionNameToString[(int)EInputActionName.tabmenu] = "tabmenu";
        EInputActionNameToString[(int)EInputActionName.tab_left] = "tab-left";
        EInputActionNameToString[(int)EInputActionName.tab_right] = "tab-right";
        EInputActionNameToString[(int)EInputActionName.talk_to_npc] = "talk_to_npc";
        EInputActionNameToString[(int)EInputActionName.throttle_override] = "throttle_override";
        EInputActionNameToString[(int)EInputActionName.toggle_exosuit] = "toggle_exosuit";
        EInputActionNameToString[(int)EInputActionName.toggle_sectors] = "toggle_sectors";
        EInputActionNameToString[(int)EInputActionName.toggle_throttle_mode] = "toggle_throttle_mode";
        EInputActionNameToString[(int)EInputActionName.toggle_vr] = "toggle-vr";
        EInputActionNameToString[(int)EInputActionName.unlock_mouse] = "unlock_mouse";
        EInputActionNameToString[(int)EInputActionName.use_jetpack] = "use_jetpack";
        EInputActionNameToString[(int)EInputActionName.use_jetpack_double] = "use_jetpack_double";
        EInputActionNameToString[(int)EInputActionName.vertical_select] = "vertical-select";
        EInputActionNameToString[(int)EInputActionName.vertical_select_button_down] = "vertical-select-button-down";
        EInputActionNameToString[(int)EInputActionName.vertical_select_button_up] = "vertical-select-button-up";
        EInputActionNameToString[(int)EInputActionName.view_starmap] = "view_starmap";
        EInputActionNameToString[(int)EInputActionName.view_x] = "view_x";
        EInputActionNameToString[(int)EInputActionName.view_y] = "view_y";
        EInputActionNameToString[(int)EInputActionName.vr_reset_orientation] = "vr-reset-orientation";
        EInputActionNameToString[89] = "vr-set-left-pointer";
        EInputActionNameToString[88] = "vr-set-right-pointer";
        EInputActionNameToString[(int)EInputActionName.zoom_turret] = "zoom_turret";
        // The none entry maps to an empty string, so queries for it look up actions with an empty
        // ID.
        EInputActionNameToString[(int)EInputActionName.none] = "";
        EInputActionNameToString[(int)EInputActionName.shortcut_shop_buy] = "shortcut_shop_buy";
        EInputActionNameToString[(int)EInputActionName.shortcut_shop_sell] = "shortcut_shop_sell";
        EInputActionNameToString[(int)EInputActionName.shortcut_shop_sort] = "shortcut_shop_sort";
        EInputActionNameToString[(int)EInputActionName.horizontal_select_button_right] = "horizontal_select_button_right";
        EInputActionNameToString[(int)EInputActionName.debug_show_netstats] = "debug_show_netstats";
        EInputActionNameToString[(int)EInputActionName.debug_show_netviews] = "debug_show_netviews";
        EInputActionNameToString[(int)EInputActionName.menu_back] = "menu_back";
        EInputActionNameToString[(int)EInputActionName.page_left] = "page_left";
        EInputActionNameToString[(int)EInputActionName.page_right] = "page_right";
        EInputActionNameToString[(int)EInputActionName.dirmanu_flight_back] = "dirmanu_flight_back";
        EInputActionNameToString[(int)EInputActionName.dirmanu_flight_forward] = "dirmanu_flight_forward";
        EInputActionNameToString[(int)EInputActionName.dirmanu_flight_left] = "dirmanu_flight_left";
        EInputActionNameToString[(int)EInputActionName.dirmanu_flight_right] = "dirmanu_flight_right";
        EInputActionNameToString[(int)EInputActionName.dirmanu_flight_roll_left] = "dirmanu_flight_roll_left";
        EInputActionNameToString[(int)EInputActionName.dirmanu_flight_roll_right] = "dirmanu_flight_roll_right";
        EInputActionNameToString[(int)EInputActionName.dirmanu_joystick_horizontal] = "dirmanu_joystick_horizontal";
        EInputActionNameToString[(int)EInputActionName.dirmanu_joystick_roll] = "dirmanu_joystick_roll";
        EInputActionNameToString[(int)EInputActionName.dirmanu_joystick_vertical] = "dirmanu_joystick_vertical";
        EInputActionNameToString[(int)EInputActionName.use_personal_cloak] = "use_personal_cloak";
        EInputActionNameToString[(int)EInputActionName.process_scrap] = "process_scrap";
        EInputActionNameToString[114] = "vr_set_left_pointer";
        EInputActionNameToString[113] = "vr_set_right_pointer";
        EInputActionNameToString[(int)EInputActionName.pilot_ability] = "pilot_ability";
        EInputActionNameToString[(int)EInputActionName.fire_pulse_laser] = "fire_pulse_laser";
        EInputActionNameToString[(int)EInputActionName.captains_chair_external_camera_toggle] = "captains_chair_external_camera_toggle";
        EInputActionNameToString[(int)EInputActionName.unlock_gamepad_cursor] = "unlock_gamepad_cursor";
        EInputActionNameToString[(int)EInputActionName.joystick_move_2d] = "joystick_move_2d";
        EInputActionNameToString[(int)EInputActionName.switch_equipment] = "switch_equipment";
        EInputActionNameToString[(int)EInputActionName.open_close_chat] = "open_close_chat";
        EInputActionNameToString[(int)EInputActionName.pilot_boost] = "pilot_boost";
        EInputActionNameToString[(int)EInputActionName.toggle_expanded_component_view] = "toggle_expanded_component_view";
        EInputActionNameToString[(int)EInputActionName.red_alert] = "red_alert";
        EInputActionNameToString[(int)EInputActionName.yellow_alert] = "yellow_alert";
        EInputActionNameToString[(int)EInputActionName.green_alert] = "green_alert";
        EInputActionNameToString[(int)EInputActionName.switch_equipment_up] = "switch_equipment_up";
        EInputActionNameToString[(int)EInputActionName.switch_equipment_down] = "switch_equipment_down";
        EInputActionNameToString[128] = "touch_click";
        EInputActionNameToString[129] = "touch_cursor_x";
        EInputActionNameToString[130] = "touch_cursor_y";
    }

    Dictionary<string, List<PLInputAction>> m_IDToActionsList = new Dictionary<string, List<PLInputAction>>();
    /// <summary>
    /// Reads the bindings file named in the options. When that file is missing or is not valid XML,
    /// an analytics event is sent and the default bindings are written to disk and loaded instead.
    /// Update calls this once, after the options have loaded.
    /// </summary>
    private void Init()
    {
        if(!ReadInputBindingsFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename")))
        {
            Analytics.CustomEvent("Couldn't read input bindings file: PLInput.Init()");
            RecreateDefaultBindings();
        }
    }

    // Instead of exception errors reading them, we use a SafeCheck function
    bool SafeCheckWasPressedThisFrame(UnityEngine.InputSystem.Controls.ButtonControl control)
    {
        // The SafeCheck helpers read a control's state and turn any exception into false. A
        // control whose device has gone away therefore reads as not pressed instead of breaking
        // the query.
        try
        {
            return control.wasPressedThisFrame;
        }
        catch { }
        return false;
    }
    bool SafeCheckWasReleasedThisFrame(UnityEngine.InputSystem.Controls.ButtonControl control)
    {
        try
        {
            return control.wasReleasedThisFrame;
        }
        catch { }
        return false;
    }
    bool SafeCheckIsPressed(UnityEngine.InputSystem.Controls.ButtonControl control)
    {
        try
        {
            return control.isPressed;
        }
        catch { }
        return false;
    }

    bool SafeCheckWasPressedThisFrame(UnityEngine.InputSystem.Controls.KeyControl control)
    {
        try
        {
            return control.wasPressedThisFrame;
        }
        catch { }
        return false;
    }
    bool SafeCheckWasReleasedThisFrame(UnityEngine.InputSystem.Controls.KeyControl control)
    {
        try
        {
            return control.wasReleasedThisFrame;
        }
        catch { }
        return false;
    }
    bool SafeCheckIsPressed(UnityEngine.InputSystem.Controls.KeyControl control)
    {
        try
        {
            return control.isPressed;
        }
        catch { }
        return false;
    }

    /// <summary>
    /// Reloads the bindings file named in the options. A failed read is ignored, and the bindings
    /// already loaded stay in use.
    /// </summary>
    public void ReloadFromFile()
    {
        ReadInputBindingsFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
    }

    /// <summary>
    /// Static entry that converts the three enum names through the instance table; it needs
    /// Instance, which Awake sets.
    /// </summary>
    public static float GetVirtualAxis(EInputActionName inPositiveAction, EInputActionName inNegativeAction, EInputActionName inJoystickAxis)
    {
        return GetVirtualAxis(Instance.EInputActionNameToString[(int)inPositiveAction], Instance.EInputActionNameToString[(int)inNegativeAction], Instance.EInputActionNameToString[(int)inJoystickAxis]);
    }

    /// <summary>
    /// Combines two buttons and an axis into one value: +1 if the positive button is held, -1 if
    /// the negative one is, plus the axis, clamped to -1..1. Holding positive with the axis at 0.4
    /// gives 1.4, clamped to 1; holding both buttons cancels out, leaving only the axis.
    /// </summary>
    static float GetVirtualAxis(string inPositiveAction, string inNegativeAction, string inJoystickAxis)
    {
        float result = 0;

        if (Instance.GetButton(inPositiveAction))
            result += 1;
        
        if (Instance.GetButton(inNegativeAction))
            result -= 1;

        result += Instance.GetAxis(inJoystickAxis);

        return Mathf.Clamp(result, -1.0f, 1.0f);
    }


    /// <summary>
    /// Frame-rate-scaled look speed: 10 per frame at 60 fps, or 2.5 while joystick_slow_look is
    /// held, times the JoystickSensitivity option unless useJoystickSens is false. At 30 fps
    /// unscaledDeltaTime is about 1/30, so the base factor becomes 20 and the speed per second
    /// stays the same.
    /// </summary>
    public float JoystickSensitivity(bool useJoystickSens = true)
    {
        if (Instance.GetButton("joystick_slow_look"))
        {
            return 2.5f * Time.unscaledDeltaTime * 60f * (useJoystickSens ? PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("JoystickSensitivity") : 1f);
        }

        return 10 * Time.unscaledDeltaTime * 60f * (useJoystickSens ? PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("JoystickSensitivity") : 1f);
    }

    /// <summary>
    /// Checks only that the file exists and parses as XML; its contents are not checked against the
    /// bindings layout. The parsed document is discarded, and ReadInputBindingsFile parses the file
    /// again.
    /// </summary>
    public bool IsValidBindingFile(string inFileName)
    {
        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        // Clearing XmlResolver stops the parser from resolving external entities or DTDs while
        // loading; every document in this class is loaded this way.
        xmlDoc.XmlResolver = null;
        bool wasValid = true;
        if (System.IO.File.Exists(inFileName))
        {

            try
            {
                xmlDoc.Load(inFileName);
            }
            catch (Exception e)
            {
                // A parse failure is reported through analytics and makes the file count as
                // invalid instead of throwing.
                Analytics.CustomEvent("exception IsValidBindingFile " + e.Message);
                wasValid = false;
            }
        }
        else
        {
            wasValid = false;
        }

        return wasValid;
    }

    /// <summary>
    /// Read from resources/default_bindings TextAsset; write it to disk as default.bindings
    /// </summary>

    public void RecreateDefaultBindings(bool fromUserInput=false)
    {
        // Writes the default_bindings resource to default.bindings in the working directory,
        // switches the options to that file and loads it. When the asset's text is empty, its raw
        // bytes are decoded with the system default encoding instead.
        TextAsset bindingsAsset = (TextAsset)Resources.Load("default_bindings");
        try
        {
            if (bindingsAsset != null)
            {
                if (bindingsAsset.text != "")
                {
                    System.IO.File.WriteAllText("default.bindings", bindingsAsset.text);
                }
                else
                {
                    string converted = System.Text.Encoding.Default.GetString(bindingsAsset.bytes);
                    System.IO.File.WriteAllText("default.bindings", converted);
                }
            }
        }
        catch (UnauthorizedAccessException ex)
        {
            // Only a permissions failure is caught, and it is shown to the player as an error
            // menu. The option switch and the read below still run, so an existing
            // default.bindings is loaded if one is present.
            string errorMsg = "Issue writing input bindings to disk. Check file / folder permissions to ensure the game can write to disk! Exception: " + ex.Message;
            PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(errorMsg));
        }
        PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("InputBindingsFilename", "default.bindings");
        ReadInputBindingsFile("default.bindings");
        // Unless the player asked for the reset, the regenerated file gets a fixed past last-write
        // time. Any copy of the bindings saved later therefore has a newer timestamp than these
        // defaults.
        if(!fromUserInput && System.IO.File.Exists("default.bindings"))
        {
            System.IO.File.SetLastWriteTime("default.bindings", new System.DateTime(2013, 1, 1));
        }
    }

    /// <summary>
    /// File name of the last successful load. Migrations save back to it, and the Steam cloud sync
    /// and its callbacks read and write it.
    /// </summary>
    string m_LastLoadedFileName;
    /// <summary>
    /// Returns false and leaves the loaded bindings untouched when the file fails
    /// IsValidBindingFile. Otherwise it replaces the whole binding tree with the file's contents.
    /// </summary>
    public bool ReadInputBindingsFile(string xmlFileName)
    {
        if (IsValidBindingFile(xmlFileName))
        {
            m_LastLoadedFileName = xmlFileName;
            xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileName);
            LoadFromXmlDoc(xmlFileName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the binding tree to xmlFileName as nested bindings, controller, category and action
    /// elements with key, axis and axiskey children. SetupInputManager runs first, so the
    /// InputManager configuration and the axis sub-names match what is written. With fromUserInput
    /// set, a non-empty saved file is also uploaded to Steam remote storage.
    /// </summary>
    public void SaveToXmlFile(string xmlFileName, bool fromUserInput = false)
    {
        SetupInputManager();
        xmlDoc = new System.Xml.XmlDocument();
        XmlNode bindingsNode = xmlDoc.CreateElement("bindings");
        xmlDoc.AppendChild(bindingsNode);
        XmlAttribute versionAttribute = xmlDoc.CreateAttribute("version");
        // The current hard-coded version is written, so a file saved here does not trigger the
        // old-version menu when loaded.
        versionAttribute.Value = m_HardcodedMinVersion.ToString();
        xmlDoc.DocumentElement.Attributes.Append(versionAttribute);

        foreach (PLInputController controller in m_AllInputControllers)
        {
            // Steam Input controllers are configured by Steam, not saved here
            if (controller.SteamInput)
                continue;

            // Each controller node carries its name and an enabled flag written as lowercase true
            // or false, which is the only spelling ReadInControllerFromNode accepts as enabled.
            XmlNode controllerNode = xmlDoc.CreateElement("controller");
            bindingsNode.AppendChild(controllerNode);
            XmlAttribute controllerName = xmlDoc.CreateAttribute("name");
            controllerName.Value = controller.m_Name;
            XmlAttribute controllerEnabled = xmlDoc.CreateAttribute("enabled");
            controllerEnabled.Value = controller.m_Enabled ? "true" : "false";
            controllerNode.Attributes.Append(controllerName);
            controllerNode.Attributes.Append(controllerEnabled);

            // Categories and actions live in flat lists, so each level scans the whole list and
            // keeps only the entries whose parent reference is the node being written. Their order
            // in the file follows list order.
            foreach (PLInputCategory category in m_AllInputCategories)
            {
                if (category.m_Controller != controller)
                    continue;

                XmlNode categoryNode = xmlDoc.CreateElement("category");
                controllerNode.AppendChild(categoryNode);
                XmlAttribute categoryName = xmlDoc.CreateAttribute("name");
                categoryName.Value = category.m_Name;
                categoryNode.Attributes.Append(categoryName);

                foreach (PLInputAction action in m_AllInputActions)
                {
                    if (action.m_Category != category)
                        continue;

                    XmlNode actionNode = xmlDoc.CreateElement("action");
                    categoryNode.AppendChild(actionNode);
                    XmlAttribute actionName = xmlDoc.CreateAttribute("name");
                    actionName.Value = action.Name;
                    XmlAttribute actionID = xmlDoc.CreateAttribute("id");
                    actionID.Value = action.ID;
                    // The hidden attribute is written only for hidden actions;
                    // ReadInActionFromNode treats a missing attribute as not hidden.
                    XmlAttribute actionHidden = xmlDoc.CreateAttribute("hidden");
                    actionHidden.Value = action.Hidden ? "true" : "false";
                    actionNode.Attributes.Append(actionName);
                    actionNode.Attributes.Append(actionID);
                    if (action.Hidden)
                        actionNode.Attributes.Append(actionHidden);

                    if (action.Keys != null)
                    {
                        foreach (PLInputKey key in action.Keys)
                        {
                            XmlNode keyNode = xmlDoc.CreateElement("key");
                            actionNode.AppendChild(keyNode);

                            // For VR key types, the ID is written as the parsed button enum name,
                            // which CreateKeyFromNode parses back ignoring case. Other keys write
                            // their stored ID.
                            XmlAttribute keyID = xmlDoc.CreateAttribute("id");
                            if (key.Type == "oculusvr")
                                keyID.Value = key.ID_OculusVR.ToString();
                            else if (key.Type == "steamvr")
                                keyID.Value = key.ID_SteamVR.ToString();
                            else
                                keyID.Value = key.ID;
                            keyNode.Attributes.Append(keyID);

                            XmlAttribute keyboardLayout = xmlDoc.CreateAttribute("keyboardLayout");
                            keyboardLayout.Value = key.KeyboardLayout;
                            keyNode.Attributes.Append(keyboardLayout);

                            // The type attribute is left out for standard keys, because
                            // CreateKeyFromNode defaults a missing type to standard.
                            XmlAttribute keyType = xmlDoc.CreateAttribute("type");
                            keyType.Value = key.Type;
                            if (key.Type != "standard")
                                keyNode.Attributes.Append(keyType);

                            // The key values below are formatted with the invariant culture, so
                            // decimals use a dot and booleans come out as True or False.
                            // CreateKeyFromNode accepts both True and true.
                            XmlAttribute allJoysticks = xmlDoc.CreateAttribute("alljoysticks");
                            allJoysticks.Value = key.AllJoysticks ? "true" : "false";
                            keyNode.Attributes.Append(allJoysticks);

                            XmlAttribute sensitivity = xmlDoc.CreateAttribute("sensitivity");
                            sensitivity.Value = key.Sensitivity.ToString(CultureInfo.InvariantCulture);
                            keyNode.Attributes.Append(sensitivity);

                            XmlAttribute offset = xmlDoc.CreateAttribute("offset");
                            offset.Value = key.Offset.ToString(CultureInfo.InvariantCulture);
                            keyNode.Attributes.Append(offset);

                            XmlAttribute deadzone = xmlDoc.CreateAttribute("deadzone");
                            deadzone.Value = key.Deadzone.ToString(CultureInfo.InvariantCulture);
                            keyNode.Attributes.Append(deadzone);

                            XmlAttribute clamp = xmlDoc.CreateAttribute("clamp");
                            clamp.Value = key.ClampResult.ToString(CultureInfo.InvariantCulture);
                            keyNode.Attributes.Append(clamp);

                            XmlAttribute invert = xmlDoc.CreateAttribute("invert");
                            invert.Value = key.Invert.ToString(CultureInfo.InvariantCulture);
                            keyNode.Attributes.Append(invert);

                            if (key.Type != "standard")
                                keyNode.Attributes.Append(keyType);

                            // VR keys also record the device they belong to, written as the device
                            // enum name.
                            if (key.Type == "oculusvr")
                            {
                                XmlAttribute device = xmlDoc.CreateAttribute("device");
                                device.Value = key.DEVICE_OculusVR.ToString();
                                keyNode.Attributes.Append(device);
                            }
                            else if (key.Type == "steamvr")
                            {
                                XmlAttribute device = xmlDoc.CreateAttribute("device");
                                device.Value = key.DEVICE_SteamVR.ToString();
                                keyNode.Attributes.Append(device);
                            }
                        }
                    }

                    if (action.Axis != null)
                    {
                        foreach (PLInputAxis axis in action.Axis)
                        {
                            XmlNode axisNode = xmlDoc.CreateElement("axis");
                            actionNode.AppendChild(axisNode);

                            // Axis IDs are written as stored. VR axes record a device, while every
                            // other type records the joystick number, where 0 means any joystick
                            // and n means legacy joystick index n-1.
                            XmlAttribute axisID = xmlDoc.CreateAttribute("id");
                            axisID.Value = axis.ID;
                            axisNode.Attributes.Append(axisID);

                            if (axis.Type == "oculusvr")
                            {
                                XmlAttribute device = xmlDoc.CreateAttribute("device");
                                device.Value = axis.DEVICE_OculusVR.ToString();
                                axisNode.Attributes.Append(device);
                            }
                            else if (axis.Type == "steamvr")
                            {
                                XmlAttribute device = xmlDoc.CreateAttribute("device");
                                device.Value = axis.DEVICE_SteamVR.ToString();
                                axisNode.Attributes.Append(device);
                            }
                            else
                            {
                                XmlAttribute joystick = xmlDoc.CreateAttribute("joystick");
                                joystick.Value = axis.JoystickID.ToString(CultureInfo.InvariantCulture);
                                axisNode.Attributes.Append(joystick);
                            }

                            XmlAttribute axisType = xmlDoc.CreateAttribute("type");
                            axisType.Value = axis.Type;
                            axisNode.Attributes.Append(axisType);

                            XmlAttribute sensitivity = xmlDoc.CreateAttribute("sensitivity");
                            sensitivity.Value = axis.Sensitivity.ToString(CultureInfo.InvariantCulture);
                            axisNode.Attributes.Append(sensitivity);

                            XmlAttribute multiplier = xmlDoc.CreateAttribute("multiplier");
                            multiplier.Value = axis.Multiplier.ToString(CultureInfo.InvariantCulture);
                            axisNode.Attributes.Append(multiplier);

                            XmlAttribute clamp = xmlDoc.CreateAttribute("clamp");
                            // Unlike key values, axis booleans are written lowercase;
                            // CreateAxisFromNode treats anything other than false as true.
                            clamp.Value = axis.ClampResult ? "true" : "false";
                            axisNode.Attributes.Append(clamp);

                            XmlAttribute deadzone = xmlDoc.CreateAttribute("deadzone");
                            deadzone.Value = axis.Deadzone.ToString(CultureInfo.InvariantCulture);
                            axisNode.Attributes.Append(deadzone);

                            XmlAttribute invert = xmlDoc.CreateAttribute("invert");
                            invert.Value = axis.Invert ? "true" : "false";
                            axisNode.Attributes.Append(invert);

                            XmlAttribute offset = xmlDoc.CreateAttribute("offset");
                            offset.Value = axis.Offset.ToString(CultureInfo.InvariantCulture);
                            axisNode.Attributes.Append(offset);

                            // Each axis key pairs a key name with positive or negative;
                            // SetupInputManager_ButtonAxis turns these into a digital axis.
                            if (axis.AxisKeys != null)
                            {
                                foreach (PLAxisKey axisKey in axis.AxisKeys)
                                {
                                    XmlNode axisKeyNode = xmlDoc.CreateElement("axiskey");
                                    axisNode.AppendChild(axisKeyNode);

                                    XmlAttribute axisKeyKey = xmlDoc.CreateAttribute("key");
                                    axisKeyKey.Value = axisKey.Key;
                                    axisKeyNode.Attributes.Append(axisKeyKey);

                                    XmlAttribute axisKeyType = xmlDoc.CreateAttribute("type");
                                    axisKeyType.Value = axisKey.Type;
                                    axisKeyNode.Attributes.Append(axisKeyType);
                                }
                            }
                        }
                    }
                }
            }
        }

        // A failed save is only logged. The in-memory bindings stay as they are, and the cloud
        // upload below depends on whatever file is on disk.
        try
        {
            xmlDoc.Save(xmlFileName);
        }
        catch (Exception e)
        {
            Debug.Log("Exception when saving PLInput XML doc: " + e.Message);
        }

        // For player-initiated saves, the file is read back only to confirm it has content before
        // the Steam cloud write is requested. The write callback then syncs the local timestamp.
        if (fromUserInput && System.IO.File.Exists(xmlFileName))
        {
            int bytesRead = 0;
            using (System.IO.FileStream stream = System.IO.File.OpenRead(xmlFileName))
            {
                if (stream != null && stream.CanRead)
                {
                    byte[] buffer = new byte[(int)stream.Length];
                    bytesRead = stream.Read(buffer, 0, buffer.Length);
                }
            }
            if (bytesRead > 0)
            {
                PLNetworkManager.Instance.SteamCloud_WriteFileName(xmlFileName, OnRemoteFileWriteAsyncComplete);
            }
        }
    }

    /// <summary>
    /// Rebuilds the binding tree from xmlDoc. It clears all lists and the ID cache, checks the
    /// version and reads every controller node. It then adds actions that older files lack,
    /// migrates old view bindings and rebuilds the InputManager configuration. xmlFileName is used
    /// only to save the file back when an addition or migration changes it.
    /// </summary>
    private void LoadFromXmlDoc(string xmlFileName)
    {
        m_AllInputActions.Clear();
        m_AllInputCategories.Clear();
        m_AllInputControllers.Clear();
        m_IDToActionsList.Clear();

        XmlNode versionNode = xmlDoc.DocumentElement.Attributes.GetNamedItem("version");
        // A missing or unparsable version attribute leaves 0, which is below the minimum, so the
        // old-version menu is shown. The file is still loaded.
        int version = 0;
        if (versionNode != null)
            int.TryParse(versionNode.InnerText, out version);
        if (version < m_HardcodedMinVersion)
        {
            PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLInputBindingOldVersionMenu());
        }

        foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
        {
            if (node.Name == "controller")
                ReadInControllerFromNode(node);
        }

        // One controller entry, matched by name, is switched off after every load, whatever its
        // enabled attribute says.
        foreach (PLInputController controller in m_AllInputControllers)
        {
            if (controller.m_Name == "Oculus Touch")
                controller.m_Enabled = false;
        }

        // Add actions that older binding files don't have yet
        PLInputCategory basicsCategory = FindFirstCategoryOfName("Basics");
        // Each check adds the action only when the target category exists and holds no action with
        // that ID. Every addition saves the file at once, and that save runs SetupInputManager,
        // which clears the ID cache, so later FindActionsByID calls include the new action.
        if (CountActionsInCategory(FindActionsByID("push-to-talk"), basicsCategory) == 0 && basicsCategory != null)
            AddDefaultStandardAction("Push To Talk", "push-to-talk", basicsCategory, "t", "T", "None", null);

        // The category is looked up again before each check. The first category named Basics is
        // used, whichever controller it belongs to.
        basicsCategory = FindFirstCategoryOfName("Basics");
        if (CountActionsInCategory(FindActionsByID("use_personal_cloak"), basicsCategory) == 0 && basicsCategory != null)
            AddDefaultStandardAction("Personal Cloak", "use_personal_cloak", basicsCategory, "q", "Q", "None", "NONE");

        basicsCategory = FindFirstCategoryOfName("Basics");
        if (CountActionsInCategory(FindActionsByID("move_order"), basicsCategory) == 0 && basicsCategory != null)
            AddDefaultStandardAction("Issue Move Order", "move_order", basicsCategory, "mouse2", "MOUSE2", "backquote", "BACKQUOTE");

        // Keyboard-only additions go to the last category with the given name under the Keyboard +
        // Mouse controller, so a file with several such categories gets the action in the final
        // one.
        PLInputCategory keyboardCategory = FindLastCategoryOfNameForController("Basics", "Keyboard + Mouse");
        if (CountActionsInCategory(FindActionsByID("open_close_chat"), keyboardCategory) == 0 && keyboardCategory != null)
            AddDefaultStandardAction("Open Chat / Send Message", "open_close_chat", keyboardCategory, "return", "RETURN", "None", "NONE");

        keyboardCategory = FindLastCategoryOfNameForController("Piloting", "Keyboard + Mouse");
        if (CountActionsInCategory(FindActionsByID("pilot_boost"), keyboardCategory) == 0 && keyboardCategory != null)
            AddDefaultStandardAction("Activate Boost", "pilot_boost", keyboardCategory, "leftshift", "LEFTSHIFT", "None", "NONE");

        keyboardCategory = FindLastCategoryOfNameForController("Basics", "Keyboard + Mouse");
        if (CountActionsInCategory(FindActionsByID("fire_pulse_laser"), keyboardCategory) == 0 && keyboardCategory != null)
            AddDefaultStandardAction("Fire Pulse Laser", "fire_pulse_laser", keyboardCategory, "q", "Q", "None", "NONE");

        keyboardCategory = FindLastCategoryOfNameForController("Basics", "Keyboard + Mouse");
        if (CountActionsInCategory(FindActionsByID("captains_chair_external_camera_toggle"), keyboardCategory) == 0 && keyboardCategory != null)
            AddDefaultStandardAction("Toggle Captain's Chair Outside Camera Mode", "captains_chair_external_camera_toggle", keyboardCategory, "mouse1", "MOUSE1", "None", "NONE");

        basicsCategory = FindFirstCategoryOfName("Basics");
        if (CountActionsInCategory(FindActionsByID("red_alert"), basicsCategory) == 0 && basicsCategory != null)
            AddDefaultStandardAction("Switch To Red Alert", "red_alert", basicsCategory, "f1", "F1", "None", null);

        basicsCategory = FindFirstCategoryOfName("Basics");
        if (CountActionsInCategory(FindActionsByID("yellow_alert"), basicsCategory) == 0 && basicsCategory != null)
            AddDefaultStandardAction("Switch To Yellow Alert", "yellow_alert", basicsCategory, "f2", "F2", "None", null);

        basicsCategory = FindFirstCategoryOfName("Basics");
        if (CountActionsInCategory(FindActionsByID("green_alert"), basicsCategory) == 0 && basicsCategory != null)
            AddDefaultStandardAction("Switch To Green Alert", "green_alert", basicsCategory, "f3", "F3", "None", null);

        // The action list is fetched once and both counts are taken before anything is added, so
        // adding the keyboard binding cannot change whether the VR binding is added.
        List<PLInputAction> scrapActions = FindActionsByID("process_scrap");
        keyboardCategory = FindLastCategoryOfNameForController("Basics", "Keyboard + Mouse");
        PLInputCategory oculusCategory = FindLastCategoryOfNameForController("Basics", "Oculus Touch");
        int keyboardCount = CountActionsInCategory(scrapActions, keyboardCategory);
        int oculusCount = CountActionsInCategory(scrapActions, oculusCategory);
        if (keyboardCount == 0 && keyboardCategory != null)
            AddDefaultStandardAction("Process Scrap", "process_scrap", keyboardCategory, "r", "R", "None", "NONE");
        if (oculusCount == 0 && oculusCategory != null)
            AddDefaultOculusAction("Process Scrap", "process_scrap", oculusCategory);

        List<PLInputAction> pilotAbilityActions = FindActionsByID("pilot_ability");
        keyboardCategory = FindLastCategoryOfNameForController("Piloting", "Keyboard + Mouse");
        oculusCategory = FindLastCategoryOfNameForController("Piloting", "Oculus Touch");
        keyboardCount = CountActionsInCategory(pilotAbilityActions, keyboardCategory);
        oculusCount = CountActionsInCategory(pilotAbilityActions, oculusCategory);
        if (keyboardCount == 0 && keyboardCategory != null)
            AddDefaultStandardAction("Pilot Ability", "pilot_ability", keyboardCategory, "v", "V", "None", "NONE");
        if (oculusCount == 0 && oculusCategory != null)
            AddDefaultOculusAction("Pilot Ability", "pilot_ability", oculusCategory);

        // Controllers used to share the mouse view actions; move them to the joystick view actions
        bool bindingsChanged = false;
        // Older files bound non-keyboard view axes to the mouse view IDs. Such actions are renamed
        // to the joystick view IDs, and those that still carry the default names have their axis
        // sensitivities cut to 5 percent, so 20 becomes 1.
        foreach (PLInputAction action in AllInputActions)
        {
            if (action.m_Category.m_Controller.m_Name != "Keyboard + Mouse")
            {
                if (action.ID == "view_x")
                {
                    action.ID = "joystick_view_x";
                    if (action.Name == "FPP view x")
                    {
                        foreach (PLInputAxis axis in action.Axis)
                            axis.Sensitivity *= 0.05f;
                    }
                    bindingsChanged = true;
                }
                else if (action.ID == "view_y")
                {
                    action.ID = "joystick_view_y";
                    if (action.Name == "FPP view y")
                    {
                        foreach (PLInputAxis axis in action.Axis)
                            axis.Sensitivity *= 0.05f;
                    }
                    bindingsChanged = true;
                }
            }
        }
        // After the migration, the file is saved once, and only if something was renamed.
        if (bindingsChanged)
            SaveToXmlFile(xmlFileName, false);

        // Rebuilds the InputManager configuration, the sub-axis names and the key lookup for the
        // final binding tree, whether or not a save already did so.
        SetupInputManager();

        // Local lookup that returns the first category with the name in list order, or null.
        PLInputCategory FindFirstCategoryOfName(string categoryName)
        {
            foreach (PLInputCategory category in m_AllInputCategories)
            {
                if (category != null && category.m_Name == categoryName)
                    return category;
            }
            return null;
        }

        // Local lookup that scans every category and returns the last one matching both the
        // category name and the controller name, or null when none matches.
        PLInputCategory FindLastCategoryOfNameForController(string categoryName, string controllerName)
        {
            PLInputCategory found = null;
            foreach (PLInputCategory category in m_AllInputCategories)
            {
                if (category != null && category.m_Controller != null && category.m_Name != null && category.m_Name == categoryName && category.m_Controller.m_Name == controllerName)
                    found = category;
            }
            return found;
        }

        // Counts actions whose category reference is exactly the given category. With a null
        // category it counts actions that have none, but the callers ignore the result in that
        // case.
        int CountActionsInCategory(List<PLInputAction> actions, PLInputCategory category)
        {
            int count = 0;
            foreach (PLInputAction action in actions)
            {
                if (action.m_Category == category)
                    count++;
            }
            return count;
        }

        // Builds an action with two standard keys, the second usually None, adds it to the action
        // list and saves the file. A null secondKeyIDUpper leaves the second key's upper-case ID
        // at its default.
        void AddDefaultStandardAction(string actionName, string actionID, PLInputCategory category, string keyID, string keyIDUpper, string secondKeyID, string secondKeyIDUpper)
        {
            PLInputAction action = new PLInputAction(actionName, actionID, category);
            PLInputKey firstKey = new PLInputKey();
            PLInputKey secondKey = new PLInputKey();
            firstKey.Type = "standard";
            secondKey.Type = "standard";
            firstKey.ID = keyID;
            firstKey.ID_Upper = keyIDUpper;
            secondKey.ID = secondKeyID;
            if (secondKeyIDUpper != null)
                secondKey.ID_Upper = secondKeyIDUpper;
            action.AddKey(firstKey);
            action.AddKey(secondKey);
            m_AllInputActions.Add(action);
            action.m_Category = category;
            SaveToXmlFile(xmlFileName, false);
        }

        // Builds an action bound to button One on the right touch controller. The key ID is the
        // enum name, the same form SaveToXmlFile writes for VR keys.
        void AddDefaultOculusAction(string actionName, string actionID, PLInputCategory category)
        {
            PLInputAction action = new PLInputAction(actionName, actionID, category);
            PLInputKey key = new PLInputKey();
            key.Type = "oculusvr";
            key.ID_OculusVR = OVRInput.Button.One;
            key.DEVICE_OculusVR = OVRInput.Controller.RTouch;
            key.ID = key.ID_OculusVR.ToString();
            key.ID_Upper = key.ID.ToUpper();
            action.AddKey(key);
            m_AllInputActions.Add(action);
            action.m_Category = category;
            SaveToXmlFile(xmlFileName, false);
        }
    }

    /// <summary>
    /// A controller node without a name is skipped along with all its categories. The enabled
    /// attribute defaults to enabled when it is absent, and any value other than exactly true
    /// disables the controller.
    /// </summary>
    private void ReadInControllerFromNode(XmlNode node)
    {
        XmlNode tempName = node.Attributes.GetNamedItem("name");
        XmlNode tempEnabled = node.Attributes.GetNamedItem("enabled");

        if (tempName != null)
        {
            PLInputController controller = new PLInputController();
            controller.m_Name = tempName.InnerText;
            AllInputControllers.Add(controller);

            if (tempEnabled != null)
                controller.m_Enabled = tempEnabled.Value == "true";
            else
                controller.m_Enabled = true;

            foreach (XmlNode iNode in node.ChildNodes)
            {
                if (iNode.Name == "category")
                    ReadInCategoryFromNode(iNode, controller);
            }
        }
    }

    /// <summary>
    /// A category without a name is skipped along with its actions. Otherwise the category is
    /// linked to its controller and its action children are read.
    /// </summary>
    private void ReadInCategoryFromNode(XmlNode node, PLInputController inController)
    {
        XmlNode tempName = node.Attributes.GetNamedItem("name");

        if (tempName != null)
        {
            PLInputCategory category = new PLInputCategory();
            category.m_Name = tempName.InnerText;
            category.m_Controller = inController;
            AllInputCategories.Add(category);

            foreach (XmlNode iNode in node.ChildNodes)
            {
                if (iNode.Name == "action")
                    ReadInActionFromNode(iNode, category);
            }
        }
    }

    /// <summary>
    /// Recreates the TeamUtility configuration named current from scratch and registers each
    /// sub-axis of every action on an enabled controller. It also rebuilds the action-to-key lookup
    /// and clears the ID cache. SaveToXmlFile calls it too, so it runs on every save.
    /// </summary>
    private void SetupInputManager()
    {
        TeamUtility.IO.InputManager.DeleteInputConfiguration("current");
        TeamUtility.IO.InputManager.CreateInputConfiguration("current");
        TeamUtility.IO.InputManager.SetConfiguration("current");
        m_ActionsToAllSubKeys.Clear();
        m_IDToActionsList.Clear();

        foreach (PLInputAction action in m_AllInputActions)
        {
            if (!action.m_Category.m_Controller.m_Enabled)
                continue;

            if (action.Axis != null)
            {
                // Sub-axis names are the action ID plus a running index, such as view_x0 and
                // view_x1. Only joystick, button and mouse axes are registered and take a number,
                // so other types do not use one up and keep whatever SubAxisName they had.
                int subAxisIndex = 0;
                foreach (PLInputAxis axis in action.Axis)
                {
                    string subAxisName = action.ID + subAxisIndex.ToString();
                    bool wasSetup = true;
                    switch (axis.Type)
                    {
                        case "joystick":
                            SetupInputManager_JoystickAxis(axis, subAxisName);
                            break;
                        case "button":
                            SetupInputManager_ButtonAxis(axis, subAxisName);
                            break;
                        case "mouse":
                            SetupInputManager_MouseAxis(axis, subAxisName);
                            break;
                        default:
                            wasSetup = false;
                            break;
                    }
                    if (wasSetup)
                    {
                        axis.SubAxisName = subAxisName;
                        subAxisIndex++;
                    }
                }
            }

            // The lookup collects key IDs from every enabled controller under the same action ID,
            // so several controllers binding one action share a single list.
            if (action.Keys != null)
            {
                if (!m_ActionsToAllSubKeys.ContainsKey(action.ID))
                    m_ActionsToAllSubKeys[action.ID] = new List<string>();

                foreach (PLInputKey key in action.Keys)
                    m_ActionsToAllSubKeys[action.ID].Add(key.ID);
            }
        }
        // The configuration is selected again now that its axes have been added.
        TeamUtility.IO.InputManager.SetConfiguration("current");
    }

    /// <summary>
    /// Registers an analog axis for a numeric axis ID on one joystick. JoystickID is 1-based in the
    /// bindings, so 2 maps to InputManager joystick 1. A JoystickID of 0 registers nothing here,
    /// and GetSubAxisValue reads all joysticks through legacy Input instead. An ID of -1 is
    /// skipped, and an axis that already exists under the name is left alone.
    /// </summary>
    private void SetupInputManager_JoystickAxis(PLInputAxis inAxis, string inAxisName)
    {
        int axisID = -1;
        int.TryParse(inAxis.ID, out axisID);
        if (axisID != -1 && TeamUtility.IO.InputManager.GetAxisConfiguration(inAxisName) == null && inAxis.JoystickID != 0)
        {
            TeamUtility.IO.InputManager.CreateAnalogAxis("current", inAxisName, inAxis.JoystickID - 1, axisID, inAxis.Sensitivity, inAxis.Deadzone);
        }
    }

    /// <summary>
    /// Builds a digital axis from the first positive and the first negative axis key; both must
    /// exist. Key names are parsed as KeyCode members ignoring case, and Enum.Parse throws for any
    /// name that is not a member.
    /// </summary>
    private void SetupInputManager_ButtonAxis(PLInputAxis inAxis, string inAxisName)
    {
        int axisID = -1;
        int.TryParse(inAxis.ID, out axisID);
        if (axisID != -1)
        {
            PLAxisKey positiveKey = null;
            PLAxisKey negativeKey = null;
            foreach (PLAxisKey axisKey in inAxis.AxisKeys)
            {
                if (positiveKey == null && axisKey.Type == "positive")
                    positiveKey = axisKey;
                else if (negativeKey == null && axisKey.Type == "negative")
                    negativeKey = axisKey;
            }

            if (positiveKey != null && negativeKey != null)
            {
                KeyCode positive = (KeyCode)System.Enum.Parse(typeof(KeyCode), positiveKey.Key, true);
                KeyCode negative = (KeyCode)System.Enum.Parse(typeof(KeyCode), negativeKey.Key, true);
                if (TeamUtility.IO.InputManager.GetAxisConfiguration(inAxisName) == null)
                {
                    TeamUtility.IO.InputManager.CreateDigitalAxis("current", inAxisName, positive, negative, inAxis.Sensitivity, inAxis.Deadzone);
                }
            }
        }
    }

    /// <summary>
    /// Registers a mouse axis whose number is the axis ID; int.Parse throws for a non-numeric ID.
    /// </summary>
    private void SetupInputManager_MouseAxis(PLInputAxis inAxis, string inAxisName)
    {
        if (TeamUtility.IO.InputManager.GetAxisConfiguration(inAxisName) == null)
        {
            TeamUtility.IO.InputManager.CreateMouseAxis("current", inAxisName, int.Parse(inAxis.ID), inAxis.Sensitivity);
        }
    }

    /// <summary>
    /// Returns the Steam analog action handle for a name and caches it under the requested name.
    /// Two joystick action names are mapped to the Steam action names Camera and Move before the
    /// lookup; every other name is looked up as given.
    /// </summary>
    public Steamworks.InputAnalogActionHandle_t GetAnalogActionHandle(string inActionName)
    {
        Steamworks.InputAnalogActionHandle_t handle;
        if (m_SteamInput_AnalogActionHandles.ContainsKey(inActionName))
        {
            handle = m_SteamInput_AnalogActionHandles[inActionName];
        }
        else
        {
            if (inActionName != null)
            {
                if (inActionName == "joystick_view_2d")
                {
                    handle = Steamworks.SteamInput.GetAnalogActionHandle("Camera");
                }
                else if (inActionName == "joystick_move_2d")
                {
                    handle = Steamworks.SteamInput.GetAnalogActionHandle("Move");
                }
                else
                    handle = Steamworks.SteamInput.GetAnalogActionHandle(inActionName);
            }
            else
                handle = Steamworks.SteamInput.GetAnalogActionHandle(inActionName);
            m_SteamInput_AnalogActionHandles.Add(inActionName, handle);
        }
   
        return handle;
    }
    /// <summary>
    /// Returns the Steam digital action handle for a name, preferring one already cached in a
    /// per-controller dictionary, where a later slot wins over an earlier one. On a miss it queries
    /// Steam directly without caching, mapping unlock_mouse to unlock_gamepad_cursor first.
    /// </summary>
    public Steamworks.InputDigitalActionHandle_t GetDigitalActionHandle(string inActionName)
    {
        PLInput.SteamDigitalActionHandle_WithInputState foundHandle = null;

        for (int i = 0; i < m_SteamInput_DigitalActionHandles.Length; i++)
        {
            if (m_SteamInput_DigitalActionHandles[i] != null)
            {
                if (m_SteamInput_DigitalActionHandles[i].ContainsKey(inActionName))
                {
                    foundHandle = m_SteamInput_DigitalActionHandles[i][inActionName];
                    
                }
            }
        }
        if(foundHandle != null)
        {
            return foundHandle.Handle;
        }
        else
        {
            if (inActionName != null)
            {
                if (inActionName == "unlock_mouse")
                {
                    return Steamworks.SteamInput.GetDigitalActionHandle("unlock_gamepad_cursor");
                }
                else
                {
                    return Steamworks.SteamInput.GetDigitalActionHandle(inActionName);
                }
            }
            else
            {
                return Steamworks.SteamInput.GetDigitalActionHandle(inActionName);
            }
        }
    }
    /// <summary>
    /// Controller handle used for prompt origins and for switching the piloting layer. Update
    /// points it at a newly seen controller and zeroes it when that controller disconnects.
    /// </summary>
    Steamworks.InputHandle_t m_CurrentSteamInputControllerHandle;

    /// <summary>
    /// A Steam digital action handle plus the pressed state seen in the previous LateUpdate.
    /// TrySteamDigitalInput compares against that state to detect press and release edges.
    /// </summary>
    public class SteamDigitalActionHandle_WithInputState
    {
        public Steamworks.InputDigitalActionHandle_t Handle;
        public bool IsDown;
        public SteamDigitalActionHandle_WithInputState()
        {

        }
    }
    /// <summary>
    /// Exposes the per-slot digital handle caches. Update, LateUpdate and TrySteamDigitalInput
    /// index the array by Steam controller slot, so an array assigned here must have as many
    /// entries as SteamInputHandles.
    /// </summary>
    public Dictionary<string, SteamDigitalActionHandle_WithInputState>[] SteamInput_DigitalActionHandles
    {
        get
        {
            return m_SteamInput_DigitalActionHandles;
        }
        set
        {
            m_SteamInput_DigitalActionHandles = value;
        }
    }
    /// <summary>
    /// One dictionary per Steam Input controller slot, matching the 16-entry handle arrays.
    /// TrySteamDigitalInput creates them lazily, and Update clears a slot when its controller goes
    /// away.
    /// </summary>
    Dictionary<string, SteamDigitalActionHandle_WithInputState>[] m_SteamInput_DigitalActionHandles = new Dictionary<string, SteamDigitalActionHandle_WithInputState>[16];
    public Dictionary<string, Steamworks.InputAnalogActionHandle_t> SteamInput_AnalogActionHandles
    {
        get
        {
            return m_SteamInput_AnalogActionHandles;
        }
        set
        {
            m_SteamInput_AnalogActionHandles = value;
        }
    }
    /// <summary>
    /// Analog handles are cached by action name for all controllers at once, and the cache is
    /// shared by GetAnalogActionHandle and TrySteamAnalogInput.
    /// </summary>
    Dictionary<string, Steamworks.InputAnalogActionHandle_t> m_SteamInput_AnalogActionHandles = new Dictionary<string, Steamworks.InputAnalogActionHandle_t>();
    public Steamworks.InputActionSetHandle_t SteamInputStandardActionSetHandle
    {
        get
        {
            return m_SteamInputStandardActionSetHandle;
        }
        set
        {
            m_SteamInputStandardActionSetHandle = value;
        }
    }
    public Steamworks.InputActionSetHandle_t SteamInput_Piloting_ActionSetLayerHandle
    {
        get
        {
            return m_SteamInput_Piloting_ActionSetLayerHandle;
        }
        set
        {
            m_SteamInput_Piloting_ActionSetLayerHandle = value;
        }
    }
    /// <summary>
    /// Starts true, so the first Update with Steam Input running deactivates the piloting layer
    /// unless the camera is already in pilot mode.
    /// </summary>
    bool m_SteamInput_Piloting_IsActivated = true;
    public bool HasInitSteamInput
    {
        get
        {
            return m_HasInitSteamInput;
        }
        set
        {
            m_HasInitSteamInput = value;
        }
    }

    /// <summary>
    /// The setters swap the whole list. The ID cache is not cleared here, so FindActionsByID keeps
    /// its earlier results until the next load or SetupInputManager call.
    /// </summary>
    public List<PLInputAction> AllInputActions
    {
        get
        {
            return m_AllInputActions;
        }
        set
        {
            m_AllInputActions = value;
        }
    }
    public List<PLInputCategory> AllInputCategories
    {
        get
        {
            return m_AllInputCategories;
        }
        set
        {
            m_AllInputCategories = value;
        }
    }
    public List<PLInputController> AllInputControllers
    {
        get
        {
            return m_AllInputControllers;
        }
        set
        {
            m_AllInputControllers = value;
        }
    }
    /// <summary>
    /// While this or its delayed copy is set, GetButton, GetButtonDown and GetButtonUp return
    /// false.
    /// </summary>
    public bool IsScanning
    {
        get
        {
            return m_IsScanning;
        }
        set
        {
            m_IsScanning = value;
        }
    }

    /// <summary>
    /// Linear search by exact name; null entries are skipped.
    /// </summary>
    public bool HasControllerOfName(string inName)
    {
        foreach (PLInputController controller in AllInputControllers)
        {
            if (controller != null && controller.m_Name == inName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first controller with the exact name, or null.
    /// </summary>
    public PLInputController GetControllerOfName(string inName)
    {
        foreach (PLInputController controller in AllInputControllers)
        {
            if (controller != null && controller.m_Name == inName)
                return controller;
        }
        return null;
    }

    /// <summary>
    /// Finds the owning action by reference, scanning every action's axis list. Returns null for an
    /// axis that is not in the loaded tree.
    /// </summary>
    public PLInputAction GetActionForAxis(PLInputAxis inAxis)
    {
        foreach (PLInputAction iLoopAction in AllInputActions)
        {
            if (iLoopAction.Axis != null)
            {
                foreach (PLInputAxis iLoopAxis in iLoopAction.Axis)
                {
                    if (iLoopAxis == inAxis)
                        return iLoopAction;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the owning action of a key by reference; returns null if the key belongs to no loaded
    /// action.
    /// </summary>
    public PLInputAction GetActionForKey(PLInputKey inKey)
    {
        foreach (PLInputAction iLoopAction in AllInputActions)
        {
            if (iLoopAction.Keys != null)
            {
                foreach (PLInputKey iLoopKey in iLoopAction.Keys)
                {
                    if (iLoopKey == inKey)
                        return iLoopAction;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns every action with the ID across all controllers, memoised per ID, including empty
    /// results for unknown IDs. The cached list is shared, so callers must not modify it. Actions
    /// added later are missing from it until LoadFromXmlDoc or SetupInputManager clears the cache.
    /// </summary>
    public List<PLInputAction> FindActionsByID(string inID)
    {
        if (m_IDToActionsList.ContainsKey(inID))
        {
            return m_IDToActionsList[inID];
        }

        List<PLInputAction> allActions = new List<PLInputAction>();

        foreach (PLInputAction iLoopAction in m_AllInputActions)
        {
            if (iLoopAction.ID == inID)
            {
                allActions.Add(iLoopAction);
            }
        }

        m_IDToActionsList[inID] = allActions;
        return allActions;
    }
    /// <summary>
    /// Edge mode for Steam digital queries; the values match the numbers noted inside
    /// TrySteamDigitalInput.
    /// </summary>
    enum ESteamDigitalInputType : int
    {
        ON_RELEASE = 0,
        ON_PRESS = 1,
        ON_HOLD = 2
    };
    /// <summary>
    /// Polls a Steam digital action on every connected controller slot and ORs the results. ON_HOLD
    /// uses the raw state, while ON_PRESS and ON_RELEASE compare it with IsDown from the previous
    /// LateUpdate. It returns true only when the combined result is true, so on false its callers
    /// fall through to other input sources.
    /// </summary>
    bool TrySteamDigitalInput(string inActionName, out bool inputState, ESteamDigitalInputType inputType= ESteamDigitalInputType.ON_PRESS)
    {        
        if (!SteamManager.Initialized)
        {
            inputState = false;
            return false;
        }

        bool returnValue = false;
        // A slot with a zero handle is empty. For each live slot, the action handle is fetched
        // from Steam once and cached under the action name.
        for (int d = 0; d < SteamInputHandles.Length; d++)
        {
            if (SteamInputHandles[d].m_InputHandle != 0)
            {
                if (m_SteamInput_DigitalActionHandles[d] == null)
                {
                    m_SteamInput_DigitalActionHandles[d] = new Dictionary<string, SteamDigitalActionHandle_WithInputState>();
                }
                PLInput.SteamDigitalActionHandle_WithInputState handle;
                if (m_SteamInput_DigitalActionHandles[d].ContainsKey(inActionName))
                {
                    handle = m_SteamInput_DigitalActionHandles[d][inActionName];
                }
                else
                {
                    handle = new PLInput.SteamDigitalActionHandle_WithInputState();
                    handle.Handle = Steamworks.SteamInput.GetDigitalActionHandle(inActionName);
                    m_SteamInput_DigitalActionHandles[d].Add(inActionName, handle);
                }
                if (handle != null)
                {
                    Steamworks.InputDigitalActionData_t data;
                    data = Steamworks.SteamInput.GetDigitalActionData(SteamInputHandles[d], handle.Handle);
                    // An inactive action contributes nothing to the combined result.
                    if (data.bActive != 0)
                    {
                        inputState = data.bState != 0;
                        //ON_PRESS=1 ON_RELEASE=0 ON_HOLD=2
                        if (inputType == ESteamDigitalInputType.ON_PRESS)
                        {
                            // Example: IsDown false and bState 1 gives a press this frame. After
                            // LateUpdate stores IsDown true, the same held button gives false on
                            // the next frame.
                            inputState = handle.IsDown == false && inputState == true;
                        }
                        else if (inputType == ESteamDigitalInputType.ON_RELEASE)
                        {
                            inputState = handle.IsDown == true && inputState == false;
                        }
                        //ON_HOLD returns inputState as is
                        returnValue = returnValue | inputState;
                    }
                }
            }

        }
        if(returnValue == true)
        {
            inputState = returnValue;
            return returnValue;
        }
        inputState = false;
        return false;
    }

    /// <summary>
    /// Reads a Steam analog action on every connected controller and sums x and y over the
    /// controllers where it is active, without clamping; two sticks at x 0.5 and 0.7 give 1.2. The
    /// mode comes from the last active controller. Returns false, with bActive 0, when no
    /// controller has the action active.
    /// </summary>
    bool TrySteamAnalogInput(string inActionName, out Steamworks.InputAnalogActionData_t inputState)
    {
        if (!SteamManager.Initialized)
        {
            inputState = default(Steamworks.InputAnalogActionData_t);
            return false;
        }
        Steamworks.InputAnalogActionHandle_t handle;
        if (m_SteamInput_AnalogActionHandles.ContainsKey(inActionName))
        {
            handle = m_SteamInput_AnalogActionHandles[inActionName];
        }
        else
        {
            handle = Steamworks.SteamInput.GetAnalogActionHandle(inActionName);
            m_SteamInput_AnalogActionHandles.Add(inActionName, handle);
        }

        bool first = true;
        inputState = new Steamworks.InputAnalogActionData_t();
        inputState.bActive = 0;
        bool returnValue = false;
        for (int i = 0; i < SteamInputHandles.Length; i++)
        {
            if (SteamInputHandles[i].m_InputHandle != 0)
            {
                Steamworks.InputAnalogActionData_t data;
                data = Steamworks.SteamInput.GetAnalogActionData(SteamInputHandles[i], handle);

                if (data.bActive != 0)
                {                    
                    if (first)
                    {
                        inputState = data;
                        first = false;
                    }
                    else
                    {
                        inputState.x += data.x;
                        inputState.y += data.y;
                        inputState.bActive |= data.bActive;
                        inputState.eMode = data.eMode;
                    }
                    returnValue = true;
                }
            }
        }
        if (returnValue == true)
        {     
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scratch buffer that GetConnectedControllers fills each frame. Update copies changes from it
    /// into SteamInputHandles, which keeps a stable view per slot.
    /// </summary>
    Steamworks.InputHandle_t[] inputHandles = new Steamworks.InputHandle_t[16];
    Steamworks.InputHandle_t[] SteamInputHandles = new Steamworks.InputHandle_t[16];
    /// <summary>
    /// Receives action origins; only the first origin is turned into a prompt label.
    /// </summary>
    private Steamworks.EInputActionOrigin[] originBuffer = new Steamworks.EInputActionOrigin[8];
    /// <summary>
    /// A cached prompt label together with the time it was computed.
    /// </summary>
    struct PrimaryActionStringCacheData
    {
        public float LastCacheTime;
        public string CachedString;
    };
    /// <summary>
    /// Prompt label caches for current-controller searches and all-controller searches. They are
    /// cleared whenever devices, Steam controllers or gamepad mode change.
    /// </summary>
    Dictionary<string, PrimaryActionStringCacheData> m_PrimaryActionStringCache = new Dictionary<string, PrimaryActionStringCacheData>();
    Dictionary<string, PrimaryActionStringCacheData> m_PrimaryActionStringCache_AllControllers = new Dictionary<string, PrimaryActionStringCacheData>();
    /// <summary>
    /// Number of connected gamepads and joysticks at the last count. Starting at -1 makes the first
    /// count differ, so the controller selection runs.
    /// </summary>
    int cached_NumControllers = -1;

    /// <summary>
    /// Refreshes each controller's relevant gamepad and joystick, then forgets every resolved Input
    /// System control and prompt label. GetButtonControlForKey and GetKeyControlForKey then resolve
    /// controls again on their next use.
    /// </summary>
    public void Clear_InputToControls_Cache()
    {
        foreach (PLInputController controller in AllInputControllers)
        {
            controller.UpdateRelevantGamepadAndJoystick();
        }

        foreach (PLInputAction action in AllInputActions)
        {
            if (action != null)
            {
                if (action.Keys != null)
                {
                    foreach (PLInputKey key in action.Keys)
                    {
                        if (key != null)
                        {
                            key.OptionalButtonControl = null;
                            key.AttemptedToFindButtonControl = false;
                            key.OptionalKeyControl = null;
                            key.AttemptedToFindKeyControl = false;
                        }
                    }
                }
            }
        }
        m_PrimaryActionStringCache.Clear();
        m_PrimaryActionStringCache_AllControllers.Clear();
    }
    /// <summary>
    /// Starts at -10 so the first sync attempt passes the 5-second spacing check immediately.
    /// </summary>
    float LastSteamRemoteStorageSyncAttemptTime=-10;
    /// <summary>
    /// Starts a Steam cloud sync of the loaded bindings file once Steam, the account's cloud and
    /// the app's cloud are all available. A failed check returns without using up an attempt, and
    /// an attempt that does not succeed is retried every 5 seconds.
    /// </summary>
    private void ManageSteamRemoteStorage()
    {
        //Check for default bindings file
        if (InitialLoadFromSteamCloud_Complete == false)
        {
            if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() == false)
            {
                return;
            }
            if (Steamworks.SteamRemoteStorage.IsCloudEnabledForAccount() == false)
            {
                return;
            }
            if (Steamworks.SteamRemoteStorage.IsCloudEnabledForApp() == false)
            {
                return;
            }
            if (Time.time - LastSteamRemoteStorageSyncAttemptTime > 5f)
            {
                LastSteamRemoteStorageSyncAttemptTime = Time.time;

                InitialLoadFromSteamCloud_Complete = PLNetworkManager.Instance.SteamCloud_SyncFileName_KeepLatest(m_LastLoadedFileName, OnRemoteFileReadAsyncComplete, OnRemoteFileWriteAsyncComplete);
            }
        }
    }
    /// <summary>
    /// On a successful read, the remote bytes overwrite the local bindings file, which is then
    /// parsed and loaded as the current bindings and given the remote timestamp. An I/O failure or
    /// a failed result is only logged.
    /// </summary>
    private void OnRemoteFileReadAsyncComplete(Steamworks.RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure)
    {
        Debug.Log("OnRemoteFileReadAsyncComplete: " + pCallback.m_eResult.ToString() + "      m_cubRead: " + pCallback.m_cubRead.ToString());
        if (bIOFailure)
        {
            Debug.Log("OnRemoteFileReadAsyncComplete:        bIOFailure: " + bIOFailure.ToString());
            return;
        }

        if (pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
        {
            byte[] buffer = new byte[pCallback.m_cubRead];
            bool result = Steamworks.SteamRemoteStorage.FileReadAsyncComplete(pCallback.m_hFileReadAsync, buffer, pCallback.m_cubRead);
            if (result)
            {

                System.IO.File.WriteAllBytes(m_LastLoadedFileName, buffer);
                xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(m_LastLoadedFileName);
                LoadFromXmlDoc(m_LastLoadedFileName);
                PLNetworkManager.SyncTimestampOnLocalFileToRemote(m_LastLoadedFileName);
            }
            Debug.Log("FileReadAsyncComplete called:    result:" + result.ToString());
        }

    }
    /// <summary>
    /// Runs after a cloud write finishes, whatever its result, and copies the remote timestamp onto
    /// the local file.
    /// </summary>
    private void OnRemoteFileWriteAsyncComplete(Steamworks.RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
    {
        PLNetworkManager.SyncTimestampOnLocalFileToRemote(m_LastLoadedFileName);
        Debug.Log("OnRemoteFileWriteAsyncComplete: " + pCallback.m_eResult.ToString());
    }


    /// <summary>
    /// Does two jobs each frame. It accumulates movement per raw joystick axis for
    /// ScanForActiveVirtualAxis, and it turns axis-based keys into button states with one-frame
    /// down and up flags that the AxisShouldTrigger methods return. Update runs it before its
    /// activity checks.
    /// </summary>
    private void UpdateVirtualButtonAxis()
    {
        //This virtual button makes button presses out of moving axes on the different controllers

        foreach (AxisAsVirtualButtonData_AutoSelectFromDelta virtualAxes in AxisIDToVirtualButtonData_AutoSelect.Values)
        {
            float currentValue = 0;
            foreach (PLInputController controller in AllInputControllers)
            {
                if (controller.m_Enabled)
                {
                    // Only the last character of the ID picks the axis, so joy_0_axis_3 and
                    // joy_3_axis_3 both read axis 3 on each enabled controller.
                    currentValue += GetRAWSubAxisValue(virtualAxes.ID, controller, true);
                }
            }
            // Example at 60 fps: a jump from 0 to 0.4 adds 0.4 and decays by 5/60, about 0.083,
            // leaving 0.317. A second jump of the same size lifts it past 0.5.
            float absDelta = Mathf.Abs(currentValue-virtualAxes.PreviousValue);
            virtualAxes.TriggerDeltaPotential += absDelta;
            virtualAxes.TriggerDeltaPotential -= Time.deltaTime * 5f;
            virtualAxes.TriggerDeltaPotential = Mathf.Clamp(virtualAxes.TriggerDeltaPotential, 0, 100);
            virtualAxes.PreviousValue = currentValue;
        }

        foreach (var action in AllInputActions)
        {
            if (action.Keys != null)
            {
                foreach (var key in action.Keys)
                {
                    if (key.IsAxisBasedKey())
                    {
                        // The edge flags are reset every frame, so each stays true for exactly one
                        // frame after a change.
                        key.StateDownFrame = false;
                        key.StateUpFrame = false;
                        float thresh;
                        // Hysteresis: a released key needs a value above 0.66 to go down, and a
                        // held key stays down until the value drops to 0.33 or lower, so jitter
                        // near one threshold cannot toggle it. Values are signed, so pushing the
                        // axis negative never presses the key.
                        if (key.State == true)
                        {
                            thresh = .33f;
                        }
                        else
                        {
                            thresh = .66f;
                        }
                        // Keys of disabled controllers are forced up, which produces an up edge if
                        // they were held.
                        bool temp = action.m_Category.m_Controller.m_Enabled && GetSubAxisValue(key, action.m_Category.m_Controller) > thresh;
                        if (temp != key.State)
                        {
                            key.StateDownFrame = temp;
                            key.StateUpFrame = !temp;
                            key.State = temp;
                        }
                    }
                }
            }
        }
    }

    public Steamworks.InputHandle_t CurrentSteamInputControllerHandle
    {
        get
        {
            return m_CurrentSteamInputControllerHandle;
        }
        set
        {
            m_CurrentSteamInputControllerHandle = value;
        }
    }

    /// <summary>
    /// Per-frame bookkeeping: VR tracking, the one-time Init, Steam Input controller slots and
    /// action layers, Steam Input startup, device counting and gamepad selection, virtual axis
    /// buttons, cloud sync, and the activity timestamps that choose InGamepadMode.
    /// </summary>
    private void Update()
    {
        // VR work runs only while XR is enabled, and OVRInput.Update is skipped when Awake found
        // the plugin missing.
        if (PLSteamVR_AllPlatforms.XRSettingsenabled)
        {
            if (ovrPluginNotFound == false)
            {
                OVRInput.Update();
            }
            //DEBUGGING RightController / LeftController VR failure 

            if ((Time.time - LastVRDebugOutputTime > 5f) && (bool)PLNetworkManager.Instance.IsInternalBuild)
            {
                // Logs the VR debug state at most once every 5 seconds, and only on internal
                // builds.
                LastVRDebugOutputTime = Time.time;
                string debugString = "VR Debug Output\n";
                debugString += "SteamVR.enabled: " + SteamVR.enabled.ToString()+ "\n";
                debugString += "SteamVR.active: " + SteamVR.active.ToString() + "\n";
                debugString += "PLSteamVR_AllPlatforms.XRSettingsenabled: " + PLSteamVR_AllPlatforms.XRSettingsenabled.ToString() + "\n";
                debugString += "steamVR_LeftDev: " + steamVR_LeftDev.ToString() + "\n";
                debugString += "steamVR_RightDev: " + steamVR_RightDev.ToString() + "\n";
                debugString += "OnNewPoses_LeftIsValid: " + OnNewPoses_LeftIsValid.ToString() + "\n";
                debugString += "OnNewPoses_RightIsValid: " + OnNewPoses_RightIsValid.ToString() + "\n";
                debugString += "requestSteamVR_LeftDevIndex_Frame: " + requestSteamVR_LeftDevIndex_Frame.ToString() + "\n";
                debugString += "requestSteamVR_RightDevIndex_Frame: " + requestSteamVR_RightDevIndex_Frame.ToString() + "\n";
                debugString += "newPosesAction == null: " + (newPosesAction == null).ToString() + "\n";
                debugString += "PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].cullingMask: " + PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].cullingMask.ToString();
                debugString += "PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].enabled: " + PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].enabled.ToString()
                    + "PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].activeSelf: " + PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].gameObject.activeSelf.ToString();
                debugString += "loadedDeviceName: " + XRSettings.loadedDeviceName.ToString() + "\n";
                if (PLTabMenu.Instance.vrInputModule.rayTransform != null)
                { 
                    debugString += "VRInputModule.rayTransform" + PLTabMenu.Instance.vrInputModule.rayTransform.name;
                }
                if(PLTabMenu.Instance.vrInputModule.activeGraphicRaycaster!=null)
                {
                    debugString += "VRInputModule.activeGraphicRaycaster" + PLTabMenu.Instance.vrInputModule.activeGraphicRaycaster.name;

                }
                debugString += "\n\nEND VR Debug Output";
                Debug.Log(debugString);
            }
            //END DEBUGGING RightController / LeftController VR failure 
            if (SteamVR.enabled && SteamVR.active)
            {
                if(SteamVR.instance != null)
                {
                    if (SteamVR.instance.hmd != null)
                    {
                        // Refreshes the tracked device indices of both hands each frame;
                        // OnNewPoses reads them to pick out the controller poses.
                        steamVR_LeftDev = (int)SteamVR.instance.hmd.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.LeftHand);
                        steamVR_RightDev = (int)SteamVR.instance.hmd.GetTrackedDeviceIndexForControllerRole(ETrackedControllerRole.RightHand);
                    }
                }
            }
            else
            {
                // The pose listener is switched off while SteamVR is not running.
                if (newPosesAction != null)
                    newPosesAction.enabled = false;
            }
        }
        // The singleton is reassigned every frame.
        Instance = this;
        if (PLXMLOptionsIO.Instance != null)
        {
            // The bindings file is read only after the options file has loaded, because the file
            // name comes from the options.
            if (!bInit && PLXMLOptionsIO.Instance.HasLoadedFromFile)
            {
                Init();
                bInit = true;
            }
        }

        if (m_HasInitSteamInput)
        {
            // Steam fills the scratch buffer with the handles of connected controllers and returns
            // their count.
            int numControllers = Steamworks.SteamInput.GetConnectedControllers(inputHandles);

            if (numControllers > 0)
            {
                bool addNew = false;
                // Slots whose handle has changed take the new handle, and a newly seen non-zero
                // handle becomes the current controller.
                for (int i = 0; i < numControllers; i++)
                {
                    if (SteamInputHandles[i] != inputHandles[i])
                    {
                        SteamInputHandles[i] = inputHandles[i];
                        if (inputHandles[i].m_InputHandle != 0)
                        {
                            m_CurrentSteamInputControllerHandle = inputHandles[i];
                        }
                        addNew = true;
                    }
                }
                // Slots past the connected count are cleared. If one of them held the current
                // controller, that handle is reset, and the slot's digital handle cache is dropped
                // so no old IsDown state carries over to the next controller in that slot.
                for (int i = numControllers; i < SteamInputHandles.Length; i++)
                {
                    if (SteamInputHandles[i].m_InputHandle != 0)
                    {
                        if(SteamInputHandles[i].m_InputHandle == m_CurrentSteamInputControllerHandle.m_InputHandle)
                        {
                            m_CurrentSteamInputControllerHandle.m_InputHandle = 0;
                        }
                        SteamInputHandles[i].m_InputHandle = 0;
                        if (m_SteamInput_DigitalActionHandles[i] != null)
                        {
                            m_SteamInput_DigitalActionHandles[i].Clear();
                        }
                        addNew = true;
                    }
                }
                // After any slot change, prompt labels are recomputed. If either action set handle
                // is still zero, both are fetched, with a second layer name tried when Piloting is
                // not found.
                if (addNew)
                {
                    m_PrimaryActionStringCache.Clear();
                    m_PrimaryActionStringCache_AllControllers.Clear();

                    if (m_SteamInputStandardActionSetHandle.m_InputActionSetHandle == 0 || m_SteamInput_Piloting_ActionSetLayerHandle.m_InputActionSetHandle == 0)
                    {
                        m_SteamInputStandardActionSetHandle = Steamworks.SteamInput.GetActionSetHandle("StandardControls");
                        m_SteamInput_Piloting_ActionSetLayerHandle = Steamworks.SteamInput.GetActionSetHandle("Piloting");
                        if(m_SteamInput_Piloting_ActionSetLayerHandle.m_InputActionSetHandle == 0)
                        {
                            Debug.Log("SteamInput.GetActionSetHandle(\"Piloting\"): null");
                            m_SteamInput_Piloting_ActionSetLayerHandle = Steamworks.SteamInput.GetActionSetHandle("PilotingControls");
                        }
                        Debug.Log("numControllers: " + numControllers.ToString());
                        Debug.Log("m_SteamInputStandardActionSetHandle: " + m_SteamInputStandardActionSetHandle.m_InputActionSetHandle.ToString());
                        Debug.Log("m_SteamInput_Piloting_ActionSetLayerHandle: " + m_SteamInput_Piloting_ActionSetLayerHandle.m_InputActionSetHandle.ToString());
                    }

                }
                // With no current controller, the last non-zero slot among the connected ones
                // becomes current.
                if (m_CurrentSteamInputControllerHandle.m_InputHandle == 0)
                {
                    for (int i = 0; i < numControllers; i++)
                    {
                        if (SteamInputHandles[i].m_InputHandle != 0)
                        {
                            m_CurrentSteamInputControllerHandle = SteamInputHandles[i];
                        }
                    }
                }
                // On average once every thousand frames, all cached Steam action handles are
                // dropped so they are fetched again from Steam.
                if(UnityEngine.Random.value<.001f)
                {
                    for (int i = 0; i < m_SteamInput_DigitalActionHandles.Length; i++)
                    {
                        if (m_SteamInput_DigitalActionHandles[i] != null)
                        {
                            m_SteamInput_DigitalActionHandles[i].Clear();
                        }
                    }
                    m_SteamInput_AnalogActionHandles.Clear();
                }
            }
            else if (m_CurrentSteamInputControllerHandle.m_InputHandle != 0)
            {
                // With no controllers connected, the current handle is cleared and prompt labels
                // are recomputed. This happens once, because the branch needs a non-zero handle.
                m_CurrentSteamInputControllerHandle.m_InputHandle = 0;
                Debug.Log("m_CurrentSteamInputControllerHandle: " + m_CurrentSteamInputControllerHandle.m_InputHandle.ToString());
                m_PrimaryActionStringCache.Clear();
                m_PrimaryActionStringCache_AllControllers.Clear();
            }


            // The piloting layer should be active only while the camera mode string is Pilot, and
            // the Steam call is made only when that target state changes.
            bool wantsToBeActivated = PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "Pilot";
            if (m_SteamInput_Piloting_IsActivated != wantsToBeActivated)
            {
                m_SteamInput_Piloting_IsActivated = wantsToBeActivated;
                if (m_SteamInput_Piloting_IsActivated == true)
                {
                    Steamworks.SteamInput.ActivateActionSetLayer(m_CurrentSteamInputControllerHandle, m_SteamInput_Piloting_ActionSetLayerHandle);

                }
                else
                {
                    Steamworks.SteamInput.DeactivateActionSetLayer(m_CurrentSteamInputControllerHandle, m_SteamInput_Piloting_ActionSetLayerHandle);

                }
            }
        }
        if (m_HasInitSteamInput == false)
        {
            // While Steam Input has not started, initialisation is attempted every frame once
            // Steam is logged in and set up, until it succeeds.
            if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
            {
                m_HasInitSteamInput = Steamworks.SteamInput.Init(false);
                if(m_HasInitSteamInput)
                {
                    Debug.Log("SteamInput.Init(): true");
                }
                else
                    Debug.Log("SteamInput.Init(): false");
            }
        }

        //Scanning for new controllers
        if (Time.frameCount % 10000 == 0)
        {
            Clear_InputToControls_Cache();
        }
        if (!m_HasInitSteamInput)
        {
            // Without Steam Input, gamepads and joysticks that are added and enabled are counted.
            // Any change in that count selects a controller entry based on the most recently
            // listed gamepad.
            int numConnectedControllers = 0;
            foreach (var gamepad in UnityEngine.InputSystem.Gamepad.all)
            {
                if (gamepad != null && gamepad.added && gamepad.enabled)
                {
                    numConnectedControllers++;
                }
            }
            foreach (var joystick in UnityEngine.InputSystem.Joystick.all)
            {
                if (joystick != null && joystick.added && joystick.enabled)
                {
                    numConnectedControllers++;
                }
            }
            if (cached_NumControllers != numConnectedControllers)
            {
                cached_NumControllers = numConnectedControllers;
                if (UnityEngine.InputSystem.Gamepad.all.Count > 0)
                {
                    // The last gamepad in the list decides. A display name containing the checked
                    // vendor text enables the first named gamepad entry and disables the second; a
                    // gamepad of the other checked class does the reverse. Either way the pad is
                    // made current.
                    var lastAdded = UnityEngine.InputSystem.Gamepad.all[UnityEngine.InputSystem.Gamepad.all.Count - 1];
                    if (lastAdded.displayName.ToLower().Contains("xbox"))
                    {
                        foreach (PLInputController controller in AllInputControllers)
                        {
                            if (controller.m_Name == "Xbox One Controller")
                            {
                                controller.m_Enabled = true;
                            }
                            else if (controller.m_Name == "PS4 Controller")
                            {
                                controller.m_Enabled = false;
                            }
                        }
                    }
                    else if (lastAdded is UnityEngine.InputSystem.DualShock.DualShockGamepad)
                    {
                        foreach (PLInputController controller in AllInputControllers)
                        {
                            if (controller.m_Name == "Xbox One Controller")
                            {
                                controller.m_Enabled = false;
                            }
                            else if (controller.m_Name == "PS4 Controller")
                            {
                                controller.m_Enabled = true;
                            }
                        }
                    }
                    lastAdded.MakeCurrent();
                }

                Clear_InputToControls_Cache();
            }
        }
        else
        {
            //Disable these options if the user selects Steam Input
            foreach (PLInputController controller in AllInputControllers)
            {
                // With Steam Input running, both named gamepad entries are disabled every frame,
                // so Steam Input alone handles gamepads and enabling those entries does not stick.
                if (controller != null)
                {
                    if (controller.m_Name == "Xbox One Controller")
                    {
                        controller.m_Enabled = false;
                    }
                    else if (controller.m_Name == "PS4 Controller")
                    {
                        controller.m_Enabled = false;
                    }
                }
            }
        }

        // Virtual axis button states are updated before the activity checks below read axes, and
        // the cloud sync is polled after that.
        UpdateVirtualButtonAxis();
        ManageSteamRemoteStorage();

        //Update InGamepadMode,LastTime_ControllerVirtualCursorAxisesUsed,LastTime_MouseUsed, LastTime_KeyboardUsed every frame

        if (Mathf.Abs(GetAxis("joystick_view_x", true)) >= .1f ||
            Mathf.Abs(GetAxis("joystick_view_y", true)) >= .1f)
        {
            // Stick deflection of at least 0.1 on the view or movement axes counts as controller
            // activity.
            LastTime_ControllerVirtualCursorAxisesUsed = Time.unscaledTime;
        }
        if (Mathf.Abs(GetAxis("joystick_move_vertical", true)) >= .1f ||
            Mathf.Abs(GetAxis("joystick_move_horizontal", true)) >= .1f ||
            Mathf.Abs(GetAxis("joystick_roll", true)) >= .1f)
        {
            LastTime_ControllerVirtualCursorAxisesUsed = Time.unscaledTime;
        }
        float temp = GetAxis("throttle_override", true);
        // Any throttle change of at least 0.01 times the frame time counts as activity; at 60 fps
        // that is about 0.00017.
        if (Mathf.Abs(lastDetectedThrottleValue - temp) >= .01f * Time.unscaledDeltaTime)
        {
            LastTime_ControllerVirtualCursorAxisesUsed = Time.unscaledTime;
        }
        lastDetectedThrottleValue = temp;
        if (Mathf.Abs(GetAxis("pilot_joystick_view_x", true)) >= .1f ||
            Mathf.Abs(GetAxis("pilot_joystick_view_y", true)) >= .1f)
        {
            LastTime_ControllerVirtualCursorAxisesUsed = Time.unscaledTime;
        }

        if (Mathf.Abs(GetAxis("mouse_scrollwheel", true)) >= 10f ||
            Mathf.Abs(GetAxis("view_x", true)) >= 10f || Mathf.Abs(GetAxis("view_y", true)) >= 10)
        {
            // Mouse activity needs an axis magnitude of at least 10, because GetSubAxisValue
            // scales mouse deltas by 5 and the sensitivity. The time is set 0.01 s early, so when
            // sticks and mouse both move in one frame the controller time is later and gamepad
            // mode wins.
            LastTime_MouseUsed = Time.unscaledTime - .01f;
        }

        
        // Releasing any key this frame counts as keyboard activity.
        if (Keyboard.current!=null && Keyboard.current.anyKey.wasReleasedThisFrame)
        {
            LastTime_KeyboardUsed = Time.unscaledTime;
        }
      

        // Gamepad mode holds while the latest controller activity is strictly later than both
        // keyboard and mouse activity. A switch clears the prompt label caches so labels follow
        // the new device.
        bool targetGamepad = LastTime_ControllerVirtualCursorAxisesUsed > Mathf.Max(LastTime_KeyboardUsed, LastTime_MouseUsed);
        if (targetGamepad != InGamepadMode)
        {
            InGamepadMode = targetGamepad;
            m_PrimaryActionStringCache.Clear();
            m_PrimaryActionStringCache_AllControllers.Clear();
            UnityEngine.Debug.Log("Switched gamepad mode to: " + InGamepadMode.ToString());
        }

    }

    /// <summary>
    /// Left controller position from XR node tracking, or the zero vector when it is not tracked.
    /// </summary>
    public Vector3 GetLeftHandPositionVRMotion()
    {
        return GetPositionOfXRNode(XRNode.LeftHand);
    }

    /// <summary>
    /// While the local reflection flip is active, the rotation is mirrored by negating its Euler
    /// yaw and roll, so a yaw of 30 degrees becomes -30, read back as 330. Otherwise the tracked
    /// rotation is returned unchanged.
    /// </summary>
    public Quaternion GetLeftHandRotationVRMotion()
    {
        if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
        {
            Quaternion rotation = InternalGetLeftHandRotationVRMotion();
            Vector3 euler = rotation.eulerAngles;
            euler.y *= -1f;
            euler.z *= -1f;
            rotation.eulerAngles = euler;
            return rotation;
        }
        return InternalGetLeftHandRotationVRMotion();
    }

    /// <summary>
    /// The same mirroring as for the left hand, applied to the right controller.
    /// </summary>
    public Quaternion GetRightHandRotationVRMotion()
    {
        if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
        {
            Quaternion rotation = InternalGetRightHandRotationVRMotion();
            Vector3 euler = rotation.eulerAngles;
            euler.y *= -1f;
            euler.z *= -1f;
            rotation.eulerAngles = euler;
            return rotation;
        }
        return InternalGetRightHandRotationVRMotion();
    }

    /// <summary>
    /// Refills the node list from InputTracking and records the frame. Every position and rotation
    /// lookup calls this, so two lookups in one frame each query tracking again.
    /// </summary>
    void UpdateNodeStates()
    {
        lastUpdateNodeStates_frame = Time.frameCount;
        nodeStates.Clear();
        InputTracking.GetNodeStates(nodeStates);
    }

    /// <summary>
    /// Returns the position of the first node state of the requested type that reports a position,
    /// or the zero vector.
    /// </summary>
    public Vector3 GetPositionOfXRNode(XRNode node)
    {
        UpdateNodeStates();
        foreach (XRNodeState nodeState in nodeStates)
        {
            Vector3 position;
            if (nodeState.nodeType == node && nodeState.TryGetPosition(out position))
                return position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns the rotation of the first matching node state that reports one, or identity when the
    /// node is not tracked.
    /// </summary>
    public Quaternion GetRotationOfXRNode(XRNode node)
    {
        UpdateNodeStates();
        foreach (XRNodeState nodeState in nodeStates)
        {
            Quaternion rotation;
            if (nodeState.nodeType == node && nodeState.TryGetRotation(out rotation))
                return rotation;
        }
        return Quaternion.identity;
    }

    public Vector3 GetRightHandPositionVRMotion()
    {
        return GetPositionOfXRNode(XRNode.RightHand);
    }

    public Quaternion InternalGetRightHandRotationVRMotion()
    {
        return GetRotationOfXRNode(XRNode.RightHand);
    }

    public Quaternion InternalGetLeftHandRotationVRMotion()
    {
        return GetRotationOfXRNode(XRNode.LeftHand);
    }

    /// <summary>
    /// Runs after all Update calls. It latches the scanning flag, records when each action on an
    /// enabled controller went down or up, and stores Steam digital states so the next frame's
    /// press and release checks can see a change.
    /// </summary>
    void LateUpdate()
    {
        m_DelayedIsScanning = IsScanning;

        //Hold times storage

        foreach (var action in AllInputActions)
        {
            if (action != null)
            {
                if (action.m_Category != null)
                {
                    var controller = action.m_Category.m_Controller;
                    if (controller != null)
                    {
                        if (controller.m_Enabled)
                        {
                            // Passing the specific action limits the binding check to this action.
                            // SteamVR and Steam Input are still checked by ID, though, so a Steam
                            // press marks every action with that ID as held. While scanning,
                            // GetButton returns false, so held actions register as released.
                            bool newState = GetButton(action.ID, action);
                            if (newState != action.CachedStateForUpDownTimes)
                            {
                                action.CachedStateForUpDownTimes = newState;
                                if (newState == true)
                                {
                                    action.LastStartDownTime = Time.time;
                                }
                                else
                                {
                                    action.LastStartUpTime = Time.time;
                                }
                            }
                        }
                    }
                }
            }
        }

        //end Hold times storage

        //Steam input state is stored here so ON_PRESS / ON_RELEASE can detect changes next frame

        for (int i = 0; i < m_SteamInput_DigitalActionHandles.Length; i++)
        {
            // IsDown is set to the current state of each cached Steam action, or to false when the
            // action is inactive. This is the previous state that TrySteamDigitalInput compares
            // against on the next frame.
            if (m_SteamInput_DigitalActionHandles[i] != null)
            {
                foreach (var iLoopHandle in m_SteamInput_DigitalActionHandles[i].Values)
                {
                    Steamworks.InputDigitalActionData_t data;
                    data = Steamworks.SteamInput.GetDigitalActionData(SteamInputHandles[i], iLoopHandle.Handle);
                    if (data.bActive != 0)
                    {
                        iLoopHandle.IsDown = data.bState != 0;
                    }
                    else
                    {
                        iLoopHandle.IsDown = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// An action node needs both name and id attributes, or it is skipped with its keys and axes.
    /// Hidden is set only by the exact value true. Axis and key children that yield nothing are
    /// left out.
    /// </summary>
    private void ReadInActionFromNode(XmlNode inNode, PLInputCategory inCategory)
    {
        XmlNode tempName = inNode.Attributes.GetNamedItem("name");
        XmlNode tempScript = inNode.Attributes.GetNamedItem("id");
        XmlNode tempHidden = inNode.Attributes.GetNamedItem("hidden");

        if (tempName != null && tempScript != null)
        {
            PLInputAction action = new PLInputAction(tempName.Value, tempScript.Value, inCategory);

            // Handle the hidden element
            if (tempHidden != null && tempHidden.Value == "true")
                action.Hidden = true;
            else
                action.Hidden = false;

            foreach (XmlNode iNode in inNode.ChildNodes)
            {
                if (iNode.Name == "axis")
                {
                    PLInputAxis tempAxis = CreateAxisFromNode(iNode);

                    if (tempAxis != null)
                        action.AddAxis(tempAxis);
                }
                else if (iNode.Name == "key")
                {
                    PLInputKey tempKey = CreateKeyFromNode(iNode);

                    if (tempKey != null)
                        action.AddKey(tempKey);
                }
            }

            m_AllInputActions.Add(action);
        }
    }


    /// <summary>
    /// Builds a key from a key node, or returns null when there is no id attribute. The ID is
    /// stored lower-cased with an upper-cased copy. Missing attributes default to standard type,
    /// sensitivity 1, offset 0, deadzone 0.05, not inverted, clamped and all joysticks.
    /// </summary>
    PLInputKey CreateKeyFromNode(XmlNode inNode)
    {
        XmlNode tempNode = inNode.Attributes.GetNamedItem("id");
        XmlNode tempType = inNode.Attributes.GetNamedItem("type");
        XmlNode tempKeyboardLayout = inNode.Attributes.GetNamedItem("keyboardLayout");
        XmlNode tempDeviceType = inNode.Attributes.GetNamedItem("device");
        XmlNode tempAllJoysticks = inNode.Attributes.GetNamedItem("alljoysticks");
        XmlNode tempSensitivity = inNode.Attributes.GetNamedItem("sensitivity");
        XmlNode tempOffset = inNode.Attributes.GetNamedItem("offset");
        XmlNode tempInvert = inNode.Attributes.GetNamedItem("invert");
        XmlNode tempClamp = inNode.Attributes.GetNamedItem("clamp");
        XmlNode tempDeadzone = inNode.Attributes.GetNamedItem("deadzone");

        if (tempNode != null)
        {
            PLInputKey key = new PLInputKey();
            // Because the ID is stored lower-cased, the VR branches below must parse enum names
            // ignoring case.
            key.ID = tempNode.Value.ToLower();
            key.ID_Upper = tempNode.Value.ToUpper();
            key.ID_StartsWithJoystick = key.ID.StartsWith("joystick");
            if (tempType != null)
                key.Type = tempType.Value;
            else
                key.Type = "standard";
            if (tempKeyboardLayout != null)
                key.KeyboardLayout = tempKeyboardLayout.Value;
            else
                key.KeyboardLayout = string.Empty;
            // Numbers are parsed in the invariant culture, matching how SaveToXmlFile writes them;
            // Single.Parse throws for a malformed value.
            if (tempSensitivity != null)
                key.Sensitivity = Single.Parse(tempSensitivity.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            else
                key.Sensitivity = 1f;

            if (tempOffset != null)
                key.Offset = Single.Parse(tempOffset.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            else
                key.Offset = 0f;
            if (tempDeadzone != null)
                key.Deadzone = Single.Parse(tempDeadzone.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            else
                key.Deadzone = 0.05f;

            // Both True, as SaveToXmlFile writes it, and true count as true; any other value means
            // false.
            if (tempInvert != null)
                key.Invert = (tempInvert.Value == bool.TrueString || tempInvert.Value == "true");
            else
                key.Invert = false;

            if (tempClamp != null)
                key.ClampResult = (tempClamp.Value == bool.TrueString || tempClamp.Value == "true");
            else
                key.ClampResult = true;
            if (tempAllJoysticks != null)
                key.AllJoysticks = (tempAllJoysticks.Value == bool.TrueString || tempAllJoysticks.Value == "true");
            else
                key.AllJoysticks = true;

            // A SteamVR device name must match an enum member exactly and be defined. An
            // unparsable button or device name throws ArgumentException, which is caught, leaving
            // the remaining fields at their defaults.
            if (key.Type == "steamvr")
            {
                try
                {
                    key.ID_SteamVR = (Valve.VR.EVRButtonId)System.Enum.Parse(typeof(Valve.VR.EVRButtonId), key.ID, true);

                    if (tempDeviceType != null)
                    {
                        object parsedTempDevice = System.Enum.Parse(typeof(Valve.VR.SteamVR_Input_Sources), tempDeviceType.Value);
                        if (System.Enum.IsDefined(typeof(Valve.VR.SteamVR_Input_Sources), parsedTempDevice))
                        {
                            key.DEVICE_SteamVR = (Valve.VR.SteamVR_Input_Sources)parsedTempDevice;
                        }
                    }
                    else
                    {
                        key.DEVICE_SteamVR = Valve.VR.SteamVR_Input_Sources.Any;
                    }
                }
                catch (System.ArgumentException)
                {
                    // no name assigned?
                }
            }
            else if (key.Type == "oculusvr")
            {
                // For OVR keys the device is parsed ignoring case and defaults to Controller.None
                // when absent; a parse failure is caught the same way.
                try
                {
                    key.ID_OculusVR = (OVRInput.Button)System.Enum.Parse(typeof(OVRInput.Button), key.ID, true);

                    if (tempDeviceType != null)
                    {
                        key.DEVICE_OculusVR = (OVRInput.Controller)System.Enum.Parse(typeof(OVRInput.Controller), tempDeviceType.Value, true);
                    }
                    else
                    {
                        key.DEVICE_OculusVR = OVRInput.Controller.None;
                    }
                }
                catch (System.ArgumentException)
                {
                    // no name assigned?
                }
            }
            return key;

        }
        return null;
    }


    /// <summary>
    /// Picks the controller whose bindings are used for prompts and for scoped axis queries.
    /// Enabled controllers are walked in list order and later matches overwrite earlier ones.
    /// Keyboard + Mouse always qualifies, while other controllers qualify only in gamepad mode or
    /// when they are custom or an active VR controller. The SteamVR entry is skipped, as is one VR
    /// entry when XR is off. Returns null when nothing qualifies.
    /// </summary>
    PLInputController GetTargetActiveController()
    {
        //Starts with base like Keyboard
        PLInputController targetController = null;
        foreach (var controller in AllInputControllers)
        {
            if (controller.m_Enabled)
            {
                if (PLSteamVR_AllPlatforms.XRSettingsenabled == false && controller.m_Name == "Oculus Touch")
                {
                    continue;
                }
                else if (controller.m_Name == "SteamVR")
                {
                    continue;
                }
                else if (controller.m_Name == "Keyboard + Mouse")
                {
                    targetController = controller;
                }
                else
                {
                    if (InGamepadMode || controller.IsCustomControllerType() || controller.IsActiveVRController())
                    {
                        //If we have a new controller to to show input
                        targetController = controller;
                    }
                }
            }
        }
        return targetController;
    }

    /// <summary>
    /// Builds a readable prompt label for an action. It tries a SteamVR localized origin, then
    /// Steam Input origins in gamepad mode, then the loaded bindings. The bindings search makes one
    /// pass over the target controller, plus a pass over every enabled controller when
    /// searchNonCurrentControllers is set or the target is custom. Returns an empty string when
    /// nothing is found.
    /// </summary>
    public string INTERNALGetPrimaryKeyStringForAction(string inAction, bool searchNonCurrentControllers)
    {

        if (SteamVR.enabled && SteamVR.active)
        {
            // Any exception while reading the SteamVR action is swallowed, and the search moves on
            // to the other sources.
            if (SteamVR_Input.HasAction(inAction, true))
            {
                try
                {
                    SteamVR_Action_Boolean localizedOriginAction = SteamVR_Input.GetAction<SteamVR_Action_Boolean>(inAction, true);
                    if (localizedOriginAction != null && localizedOriginAction.active)
                    {

                        return localizedOriginAction.GetLocalizedOrigin(SteamVR_Input_Sources.Any);
                    }

                }
                catch { };
            }
        }

        if (m_HasInitSteamInput)
        {
            if (InGamepadMode == true)
            {
                if(inAction!=null)
                {
                    if (SteamInputStandardActionSetHandle.m_InputActionSetHandle != 0)
                    {
                        // Origins are tried in the standard action set and then in the piloting
                        // layer, first as a digital action and then as an analog one; the first
                        // origin found becomes the label.
                        if (Steamworks.SteamInput.GetDigitalActionOrigins(CurrentSteamInputControllerHandle, SteamInputStandardActionSetHandle, GetDigitalActionHandle(inAction), originBuffer) > 0)
                        {
                            return Steamworks.SteamInput.GetStringForActionOrigin(originBuffer[0]);
                        }
                        else if (Steamworks.SteamInput.GetDigitalActionOrigins(CurrentSteamInputControllerHandle, SteamInput_Piloting_ActionSetLayerHandle, GetDigitalActionHandle(inAction), originBuffer) > 0)
                        {
                            return Steamworks.SteamInput.GetStringForActionOrigin(originBuffer[0]);
                        }
                        else if (Steamworks.SteamInput.GetAnalogActionOrigins(CurrentSteamInputControllerHandle, SteamInputStandardActionSetHandle, GetAnalogActionHandle(inAction), originBuffer) > 0)
                        {
                            return Steamworks.SteamInput.GetStringForActionOrigin(originBuffer[0]);
                        }
                        else if (Steamworks.SteamInput.GetAnalogActionOrigins(CurrentSteamInputControllerHandle, SteamInput_Piloting_ActionSetLayerHandle, GetAnalogActionHandle(inAction), originBuffer) > 0)
                        {
                            return Steamworks.SteamInput.GetStringForActionOrigin(originBuffer[0]);
                        }
                    }
                }
            }
        }
    
        List<PLInputAction> allActions = FindActionsByID(inAction);

        //Find the controller we're using for the session -- mouse, gamepad generic, Xbox 360 etc.
        PLInputController targetActiveController = GetTargetActiveController();

        if(targetActiveController != null && targetActiveController.IsCustomControllerType())
        {
            searchNonCurrentControllers = true;
        }

        for (int j = 0; j < (searchNonCurrentControllers ? 2 : 1); j++)
        {
            foreach (PLInputAction iLoopAction in allActions)
            {
                // The first pass accepts only actions on the target controller; the second pass
                // accepts any enabled controller.
                if (iLoopAction != null && iLoopAction.m_Category.m_Controller != null && iLoopAction.m_Category.m_Controller.m_Enabled)
                {
                    if (j > 0 || iLoopAction.m_Category.m_Controller == targetActiveController)
                    {


                        // An action with keys uses its first key whose ID is not none. Its axes
                        // are considered only when it has no key list.
                        if (iLoopAction.Keys != null)
                        {
                            foreach (PLInputKey iLoopKey in iLoopAction.Keys)
                            {
                                if (iLoopKey.ID != "none")
                                {
                                    string importantKey = GetReadableKeyString(iLoopKey, iLoopAction.m_Category.m_Controller);
                                    return importantKey;
                                }
                            }
                        }
                        else if (iLoopAction.Axis != null)
                        {
                            foreach (PLInputAxis iLoopAxis in iLoopAction.Axis)
                            {
                                if (iLoopAxis != null)
                                {
                                    bool valid = false;
                                    // An axis label is the Input System control's display name, or
                                    // "axis" followed by the axis ID, such as axis3, when no
                                    // control is found. Only the first non-null axis is used.
                                    var checkforAxisControlKey = PLInput.Instance.GetAxisControlFromNewUnityInput(Instance.GetAxisFromKeyID(iLoopAxis.ID), iLoopAction.m_Category.m_Controller, ref valid);
                                    if (valid && checkforAxisControlKey != null && checkforAxisControlKey.displayName != null)
                                    {
                                        return checkforAxisControlKey.displayName;
                                    }
                                    else
                                    {
                                        return "axis" + iLoopAxis.ID;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // When a pass finds nothing, three action IDs borrow another action's label. The
            // redirect returns from the first pass with other controllers excluded, so these IDs
            // never reach the second pass.
            if (inAction == EInputActionName.unlock_mouse.ToString())
            {
                return GetPrimaryKeyStringForAction(EInputActionName.unlock_gamepad_cursor, j>0);
            }
            else if (inAction == EInputActionName.fire_tracking_missile.ToString())
            {
                return GetPrimaryKeyStringForAction(EInputActionName.right_click, j > 0);
            }
            else if (inAction == EInputActionName.fire_pulse_laser.ToString())
            {
                return GetPrimaryKeyStringForAction(EInputActionName.right_click, j > 0);
            }
        }
        return "";
    }

    /// <summary>
    /// Matches on the action's display name, not its ID, and counts only actions on enabled
    /// controllers.
    /// </summary>
    public bool IsActionOfNameEnabled(string inActionName)
    {
        foreach (PLInputAction iLoopAction in AllInputActions)
        {
            if (iLoopAction != null)
            {
                if (iLoopAction.m_Category.m_Controller != null && iLoopAction.m_Category.m_Controller.m_Enabled)
                {
                    if (iLoopAction.Name == inActionName)
                        return true;
                }
            }
        }
        return false;
    }
    public string GetPrimaryKeyStringForAction(EInputActionName inActionName, bool searchNonCurrentControllers = false)
    {
        // Converts the enum through the name table and uses the cached label lookup.
        return GetPrimaryKeyStringForAction(EInputActionNameToString[(int)inActionName], searchNonCurrentControllers);
    }

    /// <summary>
    /// Cached front end for prompt labels, with separate caches for current-controller and
    /// all-controller searches. A missing entry is computed and stored with the current time, and
    /// an entry older than 18 seconds has its label recomputed before it is returned.
    /// </summary>
    public string GetPrimaryKeyStringForAction(string inAction, bool searchNonCurrentControllers = false)
    {
        PrimaryActionStringCacheData cached;
        Dictionary<string, PrimaryActionStringCacheData> curCache;
        if(searchNonCurrentControllers)
        {
            curCache = m_PrimaryActionStringCache_AllControllers;
        }
        else
        {
            curCache = m_PrimaryActionStringCache;
        }
        if (curCache.ContainsKey(inAction))
        {
            cached = curCache[inAction];
            
            if (Time.time - cached.LastCacheTime > 18f)
            {
                cached.LastCacheTime = Time.time - UnityEngine.Random.value * 3f;
                cached.CachedString = INTERNALGetPrimaryKeyStringForAction(inAction, searchNonCurrentControllers);
            }
        }
        else
        {
            cached = new PrimaryActionStringCacheData() { CachedString = INTERNALGetPrimaryKeyStringForAction(inAction, searchNonCurrentControllers), LastCacheTime = Time.time };
            curCache.Add(inAction, cached);
        }
        return cached.CachedString;
    }
    /// <summary>
    /// Turns a key into display text. Axis-based keys use the display name of the mapped axis
    /// control. Other keys try the keyboard control's display name, then the gamepad or joystick
    /// button's, then a small table for six-character IDs, and finally the upper-case ID.
    /// </summary>
    public string GetReadableKeyString(PLInputKey key, PLInputController targetController)
    {
        if (key.IsAxisBasedKey())
        {
            // Only the last character is read as the axis index, so an ID ending in 3 names axis
            // 3.
            int axisID = int.Parse(key.ID.Substring(key.ID.Length - 1));
            bool valid = false;
            var axisControl = GetAxisControlFromNewUnityInput(axisID, targetController, ref valid);
            if (valid && axisControl != null && !string.IsNullOrEmpty(axisControl.displayName))
            {
                return axisControl.displayName;
            }
        }
        else
        {
            
            //Keys are managed by the keyboardlayout first
            if (GetKeyControlForKey(key) != null && !string.IsNullOrEmpty(GetKeyControlForKey(key).displayName))
            {
                // The control lookups are cached on the key, so calling them again here is cheap
                // after the first time.
                return GetKeyControlForKey(key).displayName;
            }
            else if (GetButtonControlForKey(key, targetController) != null && !string.IsNullOrEmpty(GetButtonControlForKey(key, targetController).displayName))
            {
                return GetButtonControlForKey(key, targetController).displayName;
            }
            else if (key.ID_Upper.Length == 6)
            {
                // Digit keys whose control could not be resolved become the digit itself, and the
                // first two mouse buttons become click names. Other six-character IDs fall through
                // to the upper-case ID.
                switch (key.ID_Upper)
                {
                    case "ALPHA0":
                        return "0";
                    case "ALPHA1":
                        return "1";
                    case "ALPHA2":
                        return "2";
                    case "ALPHA3":
                        return "3";
                    case "ALPHA4":
                        return "4";
                    case "ALPHA5":
                        return "5";
                    case "ALPHA6":
                        return "6";
                    case "ALPHA7":
                        return "7";
                    case "ALPHA8":
                        return "8";
                    case "ALPHA9":
                        return "9";
                    case "MOUSE0":
                        return "LEFTCLICK";
                    case "MOUSE1":
                        return "RIGHTCLICK";
                }
            }
        }
        return key.ID_Upper;
    }

    /// <summary>
    /// Builds an axis from an axis node, or returns null when the node has no type attribute.
    /// Absent attributes keep their defaults: sensitivity, gravity and multiplier 1, deadzone and
    /// offset 0, joystick 0, clamped and not inverted.
    /// </summary>
    private PLInputAxis CreateAxisFromNode(XmlNode inNode)
    {
        XmlNode tempID = inNode.Attributes.GetNamedItem("id");
        XmlNode tempType = inNode.Attributes.GetNamedItem("type");
        XmlNode tempSensitivity = inNode.Attributes.GetNamedItem("sensitivity");
        XmlNode tempGravity = inNode.Attributes.GetNamedItem("gravity");
        XmlNode tempDeadzone = inNode.Attributes.GetNamedItem("deadzone");
        XmlNode tempMultiplier = inNode.Attributes.GetNamedItem("multiplier");
        XmlNode tempClamp = inNode.Attributes.GetNamedItem("clamp");
        XmlNode tempInvert = inNode.Attributes.GetNamedItem("invert");
        XmlNode tempJoystickID = inNode.Attributes.GetNamedItem("joystick");
        XmlNode tempOffset = inNode.Attributes.GetNamedItem("offset");
        XmlNode tempDeviceType = inNode.Attributes.GetNamedItem("device");
        
        if (tempType != null)
        {
            string id = "";
            string type = "";
            float sensitivity = 1.0f;
            float gravity = 1.0f;
            float deadzone = 0f;
            float multiplier = 1.0f;
            bool clamp = true;
            bool invert = false;
            int joystickID = 0;
            float offset = 0f;
        

            // Set all values if we have them
            if (tempID != null)
                id = tempID.Value;

            if (type != null)
                type = tempType.Value;

            // TryParse does not throw on a malformed number; it stores 0 instead, which replaces
            // the default.
            if (tempSensitivity != null)
                float.TryParse(tempSensitivity.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sensitivity);

            if (tempGravity != null)
                float.TryParse(tempGravity.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out gravity);
            if (tempDeadzone != null)
                float.TryParse(tempDeadzone.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out deadzone);
            if (tempMultiplier != null)
                float.TryParse(tempMultiplier.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out multiplier);
            // Anything other than false, in any case, counts as true, so a value of no sets clamp
            // or invert.
            if (tempClamp != null)
                clamp = (tempClamp.Value.ToLower() == "false") ? false : true;
            if (tempInvert != null)
                invert = (tempInvert.Value.ToLower() == "false") ? false : true;
            if (tempJoystickID != null)
                int.TryParse(tempJoystickID.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out joystickID);
            if(tempOffset != null)
                float.TryParse(tempOffset.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out offset);

            PLInputAxis axis = new PLInputAxis();

            axis.ID = id;
            axis.Type = type;
            axis.Sensitivity = sensitivity;
            axis.Gravity = gravity;
            axis.Deadzone = deadzone;
            axis.Multiplier = multiplier;
            axis.ClampResult = clamp;
            axis.Invert = invert;
            axis.JoystickID = joystickID;
            axis.Offset = offset;
            // SteamVR axes get the Any source only when no device attribute is present. OVR axes
            // parse the device ignoring case and fall back to Controller.None when it is missing
            // or unknown.
            if (type == "steamvr")
            {
                if (tempDeviceType == null)
                {
                    axis.DEVICE_SteamVR = Valve.VR.SteamVR_Input_Sources.Any;
                }
            }
            else if (type == "oculusvr")
            {
                if (tempDeviceType != null)
                {
                    try
                    {
                        axis.DEVICE_OculusVR = (OVRInput.Controller)System.Enum.Parse(typeof(OVRInput.Controller), tempDeviceType.Value, true);
                    }
                    catch
                    {
                        axis.DEVICE_OculusVR = OVRInput.Controller.None;
                    }
                }
                else
                {
                    axis.DEVICE_OculusVR = OVRInput.Controller.None;
                }
            }

            // Special, handles axis->key situations

            foreach (XmlNode iNode in inNode.ChildNodes)
            {
                // Axiskey children need both key and type attributes. The list is created with the
                // first valid child, so an axis without any keeps a null AxisKeys.
                if (iNode.Name == "axiskey")
                {
                    string key = "";
                    string axiskeytype = "";

                    XmlNode tempKey = iNode.Attributes.GetNamedItem("key");
                    XmlNode tempAxisKeyType = iNode.Attributes.GetNamedItem("type");

                    if (tempKey != null && tempAxisKeyType != null)
                    {
                        if (axis.AxisKeys == null)
                            axis.AxisKeys = new List<PLAxisKey>();

                        key = tempKey.Value;
                        axiskeytype = tempAxisKeyType.Value;

                        axis.AxisKeys.Add(new PLAxisKey(key, axiskeytype));
                    }
                }
            }

            return axis;
        }
        return null;
    }




    /// <summary>
    /// Static axis read that returns 0 before the singleton exists.
    /// </summary>
    public static float GetAxis_Static(string inActionName)
    {
        if (Instance != null)
        {
            return Instance.GetAxis(inActionName);
        }
        return 0;
    }
    public bool IsAxisEnabledAndValid(EInputActionName inActionName)
    {
        return IsAxisEnabledAndValid(EInputActionNameToString[(int)inActionName]);
    }
    /// <summary>
    /// True when some enabled controller binds the action to an axis whose ID is not -1.
    /// </summary>
    bool IsAxisEnabledAndValid(string inActionName)
    {
        List<PLInputAction> allActions = FindActionsByID(inActionName);

        foreach (PLInputAction iLoopAction in allActions)
        {
            if (iLoopAction != null && iLoopAction.m_Category.m_Controller != null && iLoopAction.m_Category.m_Controller.m_Enabled)
            {
                foreach (PLInputAxis iLoopAxis in iLoopAction.Axis)
                {
                    if (iLoopAxis.ID != "-1")
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Parses the last character of a key ID as an axis index and caches it, so joy_1_axis_7 gives
    /// 7. A non-digit last character makes int.Parse throw, and only single-digit indices can be
    /// expressed.
    /// </summary>
    public int GetAxisFromKeyID(string keyID)
    {
        int axisID;
        if (KeyIDToAxisValueCache.ContainsKey(keyID))
        {
            axisID = KeyIDToAxisValueCache[keyID];
        }
        else
        {
            axisID = int.Parse(keyID.Substring(keyID.Length - 1));
            KeyIDToAxisValueCache.Add(keyID, axisID);
        }
        return axisID;
    }

    /// <summary>
    /// Reads one axis index through the Input System on the controller's relevant gamepad, or on
    /// its joystick when it has no gamepad. Returns 0 when it has neither or the index is not
    /// mapped.
    /// </summary>
    public float GetRAWSubAxisValue(string keyID, PLInputController controller, bool allJoysticks = false)
    {
        float result = 0f;
        int axisID = GetAxisFromKeyID(keyID);
        bool isUsingNewSystem = false;
        if (controller.RelevantGamepad != null)
        {
            result += GetAxisFromNewUnityInput(axisID, controller, controller.RelevantGamepad, ref isUsingNewSystem);
        }
        else if (controller.RelevantJoystick != null)
        {
            result += GetAxisFromNewUnityInput(axisID, controller, controller.RelevantJoystick, ref isUsingNewSystem);
        }
        return result;
    }

    /// <summary>
    /// Turns an axis-based key into a value: the raw axis times sensitivity, negated if inverted,
    /// plus the offset, and zeroed inside the deadzone. Raw 0.5 with sensitivity 2 gives 1.0,
    /// inverted gives -1.0, and an offset of 0.2 then gives -0.8, which clears a 0.05 deadzone.
    /// Non-axis keys start from 0, so only their offset shows.
    /// </summary>
    public float GetSubAxisValue(PLInputKey key, PLInputController controller)
    {
        float result = 0f;
        if (key.IsAxisBasedKey())
        {
            result = GetRAWSubAxisValue(key.ID, controller, key.AllJoysticks) * key.Sensitivity;
        }
        if (key.Invert)
            result *= -1f;
        result += key.Offset;
        if (Mathf.Abs(result) < key.Deadzone)
            result = 0f;
        return result;
    }

    /// <summary>
    /// Joystick overload. It reads the control that the controller maps the index to, which also
    /// sets the flag, and returns 0 unless the Input System supplied a control.
    /// </summary>
    private float GetAxisFromNewUnityInput(int subAxisID, PLInputController controller, Joystick joystick, ref bool isUsingNewSystem)
    {
        AxisControl axisControl = controller.GetAxisControlOfID(subAxisID, ref isUsingNewSystem);
        if (isUsingNewSystem && axisControl != null)
        {
            return axisControl.ReadValue();
        }
        return 0f;
    }

    /// <summary>
    /// Finds the device for a named controller entry by substrings of its lower-cased display name,
    /// returning the first match. Both outputs stay null for any other controller name or when
    /// nothing matches.
    /// </summary>
    public void GetTargetGamepadAndJoystick(PLInputController controller, out Gamepad targetGamepad, out Joystick targetJoystick)
    {
        targetGamepad = null;
        targetJoystick = null;
        switch (controller.m_Name)
        {
            case "Xbox One Controller":
                foreach (Gamepad gamepad in Gamepad.all)
                {
                    if (gamepad.displayName.ToLower().Contains("xbox"))
                    {
                        targetGamepad = gamepad;
                        return;
                    }
                }
                break;
            case "PS4 Controller":
                foreach (Gamepad gamepad in Gamepad.all)
                {
                    if (gamepad is UnityEngine.InputSystem.DualShock.DualShockGamepad)
                    {
                        targetGamepad = gamepad;
                        return;
                    }
                }
                break;
            case "Saitek X-55 (Throttle)":
                foreach (Joystick joystick in Joystick.all)
                {
                    string displayName = joystick.displayName.ToLower();
                    if (displayName.Contains("saitek") && displayName.Contains("x-55") && displayName.Contains("throttle"))
                    {
                        targetJoystick = joystick;
                        return;
                    }
                }
                break;
            case "Saitek X-55 (Joystick)":
                foreach (Joystick joystick in Joystick.all)
                {
                    string displayName = joystick.displayName.ToLower();
                    if (displayName.Contains("saitek") && displayName.Contains("x-55") && displayName.Contains("stick"))
                    {
                        targetJoystick = joystick;
                        return;
                    }
                }
                break;
            case "Saitek X-52":
                foreach (Joystick joystick in Joystick.all)
                {
                    string displayName = joystick.displayName.ToLower();
                    if (displayName.Contains("saitek") && displayName.Contains("x-52"))
                    {
                        targetJoystick = joystick;
                        return;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns the Input System control behind an axis index, for use in labels. Gamepad indices
    /// follow fixed per-controller tables. For a joystick, the index counts axis controls in
    /// allControls order whose names do not contain button. The flag is set only when a control is
    /// found; otherwise the method returns null.
    /// </summary>
    public AxisControl GetAxisControlFromNewUnityInput(int subAxisID, PLInputController controller, ref bool isUsingNewSystem)
    {
        Gamepad gamepad = controller.RelevantGamepad;
        Joystick joystick = controller.RelevantJoystick;
        if (gamepad != null)
        {
            if (controller.m_Name == "Xbox One Controller")
            {
                switch (subAxisID)
                {
                    case 0:
                        isUsingNewSystem = true;
                        return gamepad.leftStick.x;
                    case 1:
                        isUsingNewSystem = true;
                        return gamepad.leftStick.y;
                    case 2:
                        isUsingNewSystem = true;
                        return gamepad.rightTrigger;
                    case 3:
                        isUsingNewSystem = true;
                        return gamepad.rightStick.x;
                    case 4:
                        isUsingNewSystem = true;
                        return gamepad.rightStick.y;
                    case 5:
                        isUsingNewSystem = true;
                        return gamepad.dpad.x;
                    case 6:
                        isUsingNewSystem = true;
                        return gamepad.dpad.y;
                    case 8:
                        isUsingNewSystem = true;
                        return gamepad.leftTrigger;
                    case 9:
                        isUsingNewSystem = true;
                        return gamepad.rightTrigger;
                }
            }
            else if (controller.m_Name == "PS4 Controller")
            {
                switch (subAxisID)
                {
                    case 0:
                        isUsingNewSystem = true;
                        return gamepad.leftStick.x;
                    case 1:
                        isUsingNewSystem = true;
                        return gamepad.leftStick.y;
                    case 2:
                        isUsingNewSystem = true;
                        return gamepad.rightStick.x;
                    case 3:
                        isUsingNewSystem = true;
                        return gamepad.leftTrigger;
                    case 4:
                        isUsingNewSystem = true;
                        return gamepad.rightTrigger;
                    case 5:
                        isUsingNewSystem = true;
                        return gamepad.rightStick.y;
                    case 6:
                        isUsingNewSystem = true;
                        return gamepad.dpad.x;
                    case 7:
                        isUsingNewSystem = true;
                        return gamepad.dpad.y;
                }
            }
        }
        else if (joystick != null)
        {
            // ButtonControl derives from AxisControl, so buttons would be counted as axes without
            // the name filter; index 2 selects the third non-button axis control.
            int axisIndex = 0;
            foreach (InputControl control in joystick.allControls)
            {
                if (control != null)
                {
                    AxisControl axisControl = control as AxisControl;
                    if (axisControl != null && !Does_Name_Contain_button(axisControl.name))
                    {
                        if (axisIndex == subAxisID)
                        {
                            isUsingNewSystem = true;
                            return axisControl;
                        }
                        axisIndex++;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gamepad overload that reads the named controller's axis table and returns 0 for a missing,
    /// removed or disabled pad. Stick y axes are negated, so a stick pushed fully up returns -1.
    /// Indices missing from the tables return 0 with the flag unset, which makes GetSubAxisValue
    /// fall back to legacy Input.
    /// </summary>
    private float GetAxisFromNewUnityInput(int subAxisID, PLInputController controller, Gamepad gamepad, ref bool isUsingNewSystem)
    {
        if (gamepad == null || !gamepad.added || !gamepad.enabled)
            return 0f;

        if (controller.m_Name == "Xbox One Controller")
        {
            switch (subAxisID)
            {
                case 0:
                    isUsingNewSystem = true;
                    return gamepad.leftStick.x.ReadValue();
                case 1:
                    isUsingNewSystem = true;
                    return -gamepad.leftStick.y.ReadValue();
                case 2:
                    isUsingNewSystem = true;
                    // Index 2 combines the triggers as left minus right, so the left trigger fully
                    // pressed with the right at half gives 0.5.
                    return -gamepad.rightTrigger.ReadValue() + gamepad.leftTrigger.ReadValue();
                case 3:
                    isUsingNewSystem = true;
                    return gamepad.rightStick.x.ReadValue();
                case 4:
                    isUsingNewSystem = true;
                    return -gamepad.rightStick.y.ReadValue();
                case 5:
                    isUsingNewSystem = true;
                    return gamepad.dpad.x.ReadValue();
                case 6:
                    isUsingNewSystem = true;
                    return gamepad.dpad.y.ReadValue();
                case 8:
                    isUsingNewSystem = true;
                    return gamepad.leftTrigger.ReadValue();
                case 9:
                    isUsingNewSystem = true;
                    return -gamepad.rightTrigger.ReadValue();
            }
        }
        else if (controller.m_Name == "PS4 Controller")
        {
            switch (subAxisID)
            {
                case 0:
                    isUsingNewSystem = true;
                    return gamepad.leftStick.x.ReadValue();
                case 1:
                    isUsingNewSystem = true;
                    return -gamepad.leftStick.y.ReadValue();
                case 2:
                    isUsingNewSystem = true;
                    return gamepad.rightStick.x.ReadValue();
                case 3:
                    isUsingNewSystem = true;
                    return gamepad.leftTrigger.ReadValue();
                case 4:
                    isUsingNewSystem = true;
                    return gamepad.rightTrigger.ReadValue();
                case 5:
                    isUsingNewSystem = true;
                    return -gamepad.rightStick.y.ReadValue();
                case 6:
                    isUsingNewSystem = true;
                    return gamepad.dpad.x.ReadValue();
                case 7:
                    isUsingNewSystem = true;
                    return gamepad.dpad.y.ReadValue();
            }
        }
        return 0f;
    }

    /// <summary>
    /// Reads one sub-axis according to its type. Mouse gives delta or scroll, SteamVR gives nothing
    /// here, joystick reads through the Input System with a legacy fallback, and any other type
    /// reads the TeamUtility axis registered under its SubAxisName. Invert, offset and deadzone are
    /// applied last, as for keys.
    /// </summary>
    public float GetSubAxisValue(PLInputAxis subAxis, PLInputController controller)
    {
        float result = 0f;
        float joystickMultiplier = 2.5f;

        switch (subAxis.Type)
        {
            case "mouse":
                switch (subAxis.ID)
                {
                    case "0":
                        // Mouse deltas are scaled by 5 and the sensitivity. Index 2 is the scroll
                        // wheel, which is scaled by the ScrollwheelSensitivity option instead of
                        // 5.
                        result = Mouse.current.delta.x.ReadValue() * subAxis.Sensitivity * 5f;
                        break;
                    case "1":
                        result = Mouse.current.delta.y.ReadValue() * subAxis.Sensitivity * 5f;
                        break;
                    case "2":
                        result = Mouse.current.scroll.y.ReadValue() * subAxis.Sensitivity * PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("ScrollwheelSensitivity");
                        break;
                }
                break;
            case "steamvr":
                break;
            case "joystick":
                {
                    bool isUsingNewSystem = false;
                    // Input System values are used as read, without the sensitivity or the 2.5
                    // factor that the legacy path below applies.
                    if (controller.RelevantGamepad != null)
                    {
                        result += GetAxisFromNewUnityInput(GetAxisFromKeyID(subAxis.ID), controller, controller.RelevantGamepad, ref isUsingNewSystem);
                    }
                    else if (controller.RelevantJoystick != null)
                    {
                        result += GetAxisFromNewUnityInput(GetAxisFromKeyID(subAxis.ID), controller, controller.RelevantJoystick, ref isUsingNewSystem);
                    }

                    if (!isUsingNewSystem)
                    {
                        // A JoystickID of 0 sums the legacy axes of joysticks 0 to 3, and n reads
                        // only joystick n-1. Example: a legacy value of 0.4 with sensitivity 1
                        // gives 0.4 × 2.5 = 1.0.
                        if (subAxis.JoystickID == 0)
                        {
                            result = UnityEngine.Input.GetAxisRaw("joy_0_axis_" + subAxis.ID) * subAxis.Sensitivity * joystickMultiplier;
                            result += UnityEngine.Input.GetAxisRaw("joy_1_axis_" + subAxis.ID) * subAxis.Sensitivity * joystickMultiplier;
                            result += UnityEngine.Input.GetAxisRaw("joy_2_axis_" + subAxis.ID) * subAxis.Sensitivity * joystickMultiplier;
                            result += UnityEngine.Input.GetAxisRaw("joy_3_axis_" + subAxis.ID) * subAxis.Sensitivity * joystickMultiplier;
                        }
                        else
                        {
                            result = UnityEngine.Input.GetAxisRaw("joy_" + (subAxis.JoystickID - 1).ToString() + "_axis_" + subAxis.ID) * subAxis.Sensitivity * joystickMultiplier;
                        }
                    }
                }
                break;
            default:
                // Button-type axes and any other types end up here. A missing configuration leaves
                // 0, and an exception is logged and also leaves 0.
                try
                {
                    if (TeamUtility.IO.InputManager.GetAxisConfiguration(subAxis.SubAxisName) != null)
                        result = TeamUtility.IO.InputManager.GetAxisRaw(subAxis.SubAxisName);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message + " for sub axis " + subAxis.SubAxisName);
                }
                break;
        }

        if (subAxis.Invert)
            result *= -1f;
        result += subAxis.Offset;
        if (Mathf.Abs(result) < subAxis.Deadzone)
            result = 0f;
        return result;
    }

    public float GetAxis(EInputActionName inActionName, bool searchAllControllers = false)
    {
        // Converts the enum through the name table; searchAllControllers widens the binding search
        // beyond the target controller.
        return GetAxis(EInputActionNameToString[(int)inActionName], searchAllControllers);
    }

    /// <summary>
    /// Sums every source for an action's axis value: SteamVR vector and scalar actions, Steam Input
    /// analog actions and every bound sub-axis. Bindings are read only on the target controller
    /// unless searchAllControllers is set or the target is custom. Each sub-axis is scaled by its
    /// multiplier and, if clamped, limited to -1..1, but the total is not clamped, so two clamped
    /// axes at 0.8 give 1.6.
    /// </summary>
    private float GetAxis(string inActionName, bool searchAllControllers = false)
    {
        float result = 0f;
        if (inActionName == null)
            return 0f;

        float joystickMultiplier = 2.5f;
        Steamworks.InputAnalogActionData_t steamData;

        // SteamVR 2D actions feed the matching horizontal or vertical action names, scaled by 2.5.
        if (SteamVR.enabled && SteamVR.active)
        {
            if (SteamVR_Input.HasAction(inActionName, true))
            {
                SteamVR_Action baseAction = SteamVR_Input.GetBaseAction(null, inActionName, true);
                if (baseAction != null && baseAction.GetType() == typeof(SteamVR_Action_Single))
                {
                    result += (baseAction as SteamVR_Action_Single).GetAxis(SteamVR_Input_Sources.Any);
                }
            }
            if (SteamVR_Input.HasAction("joystick_starmap_zoom_in", true) && inActionName == "joystick_starmap_zoom_in")
            {
                result += SteamVR_Input.GetVector2("joystick_starmap_zoom_in", SteamVR_Input_Sources.Any, true).y * joystickMultiplier * 0.02f;
            }
            if (SteamVR_Input.HasAction("pilot_maneuver_horizontal", true) && inActionName == "pilot_maneuver_horizontal")
            {
                result += SteamVR_Input.GetVector2("pilot_maneuver_horizontal", SteamVR_Input_Sources.Any, true).x * joystickMultiplier;
            }
            if (SteamVR_Input.HasAction("joystick_starmap_zoom_in", true) && inActionName == "joystick_starmap_zoom_in")
            {
                result += SteamVR_Input.GetVector2("joystick_move_2d", SteamVR_Input_Sources.Any, true).y * joystickMultiplier;
            }
            if (SteamVR_Input.HasAction("joystick_move_2d", true))
            {
                if (inActionName == "joystick_move_horizontal")
                    result += SteamVR_Input.GetVector2("joystick_move_2d", SteamVR_Input_Sources.Any, true).x * joystickMultiplier;
                else if (inActionName == "joystick_move_vertical")
                    result += SteamVR_Input.GetVector2("joystick_move_2d", SteamVR_Input_Sources.Any, true).y * joystickMultiplier;
            }
            if (SteamVR_Input.HasAction("joystick_roll_2d", true) && inActionName == "joystick_roll")
            {
                result += SteamVR_Input.GetVector2("joystick_roll_2d", SteamVR_Input_Sources.Any, true).x * joystickMultiplier;
            }
            if (SteamVR_Input.HasAction("joystick_2d", true))
            {
                if (inActionName == "joystick_horizontal")
                    result += SteamVR_Input.GetVector2("joystick_2d", SteamVR_Input_Sources.Any, true).x * joystickMultiplier;
                else if (inActionName == "joystick_vertical")
                    result += SteamVR_Input.GetVector2("joystick_2d", SteamVR_Input_Sources.Any, true).y * joystickMultiplier;
            }
            if (SteamVR_Input.HasAction("joystick_view_2d", true))
            {
                if (inActionName == "joystick_view_x")
                    result += SteamVR_Input.GetVector2("joystick_view_2d", SteamVR_Input_Sources.Any, true).x * joystickMultiplier;
                else if (inActionName == "joystick_view_y")
                    result += SteamVR_Input.GetVector2("joystick_view_2d", SteamVR_Input_Sources.Any, true).y * joystickMultiplier;
            }
        }

        // Steam analog actions are mapped onto action names. Names not listed read a Steam action
        // with the same name as the action, taking only its x value.
        switch (inActionName)
        {
            case "joystick_starmap_zoom_in":
                if (TrySteamAnalogInput("Move", out steamData))
                    result += Mathf.Clamp01(-steamData.y);
                break;
            case "joystick_starmap_zoom_out":
                if (TrySteamAnalogInput("Move", out steamData))
                    result += Mathf.Clamp01(steamData.y);
                break;
            case "joystick_move_horizontal":
                if (TrySteamAnalogInput("Move", out steamData))
                    result += steamData.x;
                break;
            case "joystick_move_vertical":
                if (TrySteamAnalogInput("Move", out steamData))
                    result += steamData.y;
                break;
            case "pilot_joystick_view_x":
                if (TrySteamAnalogInput("PilotCamera", out steamData))
                    result += steamData.x;
                break;
            case "pilot_joystick_view_y":
                if (TrySteamAnalogInput("PilotCamera", out steamData))
                    result += steamData.y;
                break;
            case "joystick_horizontal":
                if (TrySteamAnalogInput("Move", out steamData))
                    result += steamData.x;
                break;
            case "joystick_vertical":
                if (TrySteamAnalogInput("Move", out steamData))
                    result += steamData.y;
                break;
            case "joystick_view_x":
                if (TrySteamAnalogInput("Camera", out steamData))
                    result += steamData.x;
                if (TrySteamAnalogInput("PilotCamera", out steamData))
                    result += steamData.x;
                break;
            case "joystick_view_y":
                if (TrySteamAnalogInput("Camera", out steamData))
                    result += steamData.y;
                if (TrySteamAnalogInput("PilotCamera", out steamData))
                    result += steamData.y;
                break;
            // While a touch is active, the first touch's screen position replaces everything
            // summed so far, so any Steam touchpad value is discarded. Bound axes are still added
            // afterwards.
            case "touch_cursor_x":
                if (TrySteamAnalogInput("TouchPadCamera", out steamData))
                    result += steamData.x;
                if (UnityEngine.Input.touchCount > 0)
                {
                    Debug.Log("Input.touches[0].position.x: " + UnityEngine.Input.touches[0].position.x.ToString());
                    result = UnityEngine.Input.touches[0].position.x;
                }
                break;
            case "touch_cursor_y":
                if (TrySteamAnalogInput("TouchPadCamera", out steamData))
                    result += steamData.y;
                if (UnityEngine.Input.touchCount > 0)
                {
                    Debug.Log("Input.touches[0].position.y: " + UnityEngine.Input.touches[0].position.y.ToString());
                    result = UnityEngine.Input.touches[0].position.y;
                }
                break;
            default:
                if (TrySteamAnalogInput(inActionName, out steamData))
                    result += steamData.x;
                break;
        }

        List<PLInputAction> allActions = FindActionsByID(inActionName);
        PLInputController targetActiveController = GetTargetActiveController();
        if (targetActiveController != null && targetActiveController.IsCustomControllerType())
        {
            searchAllControllers = true;
        }

        foreach (PLInputAction iLoopAction in allActions)
        {
            if (iLoopAction != null && iLoopAction.m_Category.m_Controller.m_Enabled)
            {
                if (searchAllControllers || iLoopAction.m_Category.m_Controller == targetActiveController)
                {
                    foreach (PLInputAxis iLoopAxis in iLoopAction.Axis)
                    {
                        if (iLoopAxis.ID != "-1")
                        {
                            float subAxisValue = GetSubAxisValue(iLoopAxis, iLoopAction.m_Category.m_Controller);
                            try
                            {
                                if (!iLoopAxis.ClampResult)
                                    result += subAxisValue * iLoopAxis.Multiplier;
                                else
                                    result += Mathf.Clamp(subAxisValue * iLoopAxis.Multiplier, -1f, 1f);
                            }
                            catch (UnityException)
                            {
                                // A UnityException here returns 0, discarding the value summed so
                                // far.
                                return 0f;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    public override bool GetButtonDown(EInputActionName inActionName)
    {
        return GetButtonDown(EInputActionNameToString[(int)inActionName]);
    }

    /// <summary>
    /// True on the frame an action is pressed. Sources are checked in order and the first hit wins:
    /// SteamVR, then Steam Input press edges, then each key of each enabled action with the ID.
    /// Returns false while scanning, while a UI text field has focus, and, for most actions, while
    /// the player has recently been typing.
    /// </summary>
    private bool GetButtonDown(string inActionName)
    {
        if (m_IsScanning || m_DelayedIsScanning || ShouldDisableButtonInput(inActionName))
            return false;

        if (SteamVR.enabled && SteamVR.active && SteamVR_Input.HasAction(inActionName, true) && SteamVR_Input.GetStateDown(inActionName, SteamVR_Input_Sources.Any, true))
            return true;

        bool steamInputState;
        if (TrySteamDigitalInput(inActionName, out steamInputState, ESteamDigitalInputType.ON_PRESS))
            return steamInputState;

        foreach (PLInputAction iLoopAction in FindActionsByID(inActionName))
        {
            if (iLoopAction == null || iLoopAction.m_Category == null || iLoopAction.m_Category.m_Controller == null)
                continue;

            // Only the menu, chat, click and cursor-unlock actions stay live while RecentlyTyping
            // is set.
            if (PLNetworkManager.Instance.RecentlyTyping && inActionName != "prev_menu" && inActionName != "menu" && inActionName != "open_close_chat" && inActionName != "click" && inActionName != "unlock_gamepad_cursor")
                continue;

            if (!iLoopAction.m_Category.m_Controller.m_Enabled)
                continue;

            // For each key, the checks run in this order: an axis-based down edge, the gamepad or
            // joystick button, the keyboard key, and then legacy fallbacks for keys with no Input
            // System control.
            foreach (PLInputKey iLoopKey in iLoopAction.Keys)
            {
                if (AxisShouldTrigger_GetButtonDown(iLoopKey))
                    return true;

                ButtonControl buttonControl = GetButtonControlForKey(iLoopKey, iLoopAction.m_Category.m_Controller);
                if (buttonControl != null && SafeCheckWasPressedThisFrame(buttonControl))
                    return true;

                KeyControl keyControl = GetKeyControlForKey(iLoopKey);
                if (keyControl != null && SafeCheckWasPressedThisFrame(keyControl))
                    return true;

                // Legacy joystick fallback: the text after button must be an integer, so a key ID
                // ending in button5 checks KeyCode.JoystickButton0 + 5 on any joystick. Other keys
                // go to the TeamUtility InputManager by ID.
                if (iLoopKey.HasNoNewInputControls() && iLoopKey.ID_StartsWithJoystick && iLoopKey.AllJoysticks)
                {
                    int buttonIndex = iLoopKey.ID.IndexOf("button");
                    int buttonNumber;
                    if (buttonIndex != -1 && int.TryParse(iLoopKey.ID.Substring(buttonIndex + 6), out buttonNumber) && UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton0 + buttonNumber))
                        return true;
                }
                else if (iLoopKey.HasNoNewInputControls() && TeamUtility.IO.InputManager.GetKeyDown(iLoopKey.ID))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Axis-based key state as UpdateVirtualButtonAxis set it this frame; the three methods return
    /// held, released this frame and pressed this frame.
    /// </summary>
    public bool AxisShouldTrigger_GetButton(PLInputKey key)
    {
        return key.State;
    }

    public bool AxisShouldTrigger_GetButtonUp(PLInputKey key)
    {
        return key.StateUpFrame;
    }

    public bool AxisShouldTrigger_GetButtonDown(PLInputKey key)
    {
        return key.StateDownFrame;
    }

    public override bool GetButton(EInputActionName inActionName)
    {
        // Converts the enum through the name table and checks every action with that ID.
        return GetButton(EInputActionNameToString[(int)inActionName], null);
    }

    /// <summary>
    /// Restarts the hold timer of every currently held action with this ID, so GetHeldDownTime
    /// counts from now.
    /// </summary>
    public void ResetHeldDownTime(EInputActionName inActionName)
    {
        foreach (PLInputAction iLoopAction in FindActionsByID(EInputActionNameToString[(int)inActionName]))
        {
            if (iLoopAction.CachedStateForUpDownTimes)
                iLoopAction.LastStartDownTime = Time.time;
        }
    }

    public float GetHeldDownTime(EInputActionName inActionName)
    {
        return GetHeldDownTime(EInputActionNameToString[(int)inActionName]);
    }

    /// <summary>
    /// Longest current hold among enabled actions with the ID, using the times LateUpdate stored.
    /// Held since 2.0 and 3.5 and asked at 5.0, it gives 3.0; it returns 0 when nothing is held.
    /// </summary>
    private float GetHeldDownTime(string inActionName)
    {
        List<PLInputAction> allActions = FindActionsByID(inActionName);
        float longestHeldTime = 0f;
        foreach (PLInputAction iLoopAction in allActions)
        {
            if (iLoopAction != null && iLoopAction.m_Category != null && iLoopAction.m_Category.m_Controller != null && iLoopAction.m_Category.m_Controller.m_Enabled && iLoopAction.CachedStateForUpDownTimes)
            {
                float heldTime = Time.time - iLoopAction.LastStartDownTime;
                if (heldTime > longestHeldTime)
                    longestHeldTime = heldTime;
            }
        }
        return longestHeldTime;
    }

    /// <summary>
    /// Resolves the Input System button behind a key for its controller and caches it. A cached
    /// button whose device is gone or disabled is dropped. A lookup that finds nothing is not
    /// retried until Clear_InputToControls_Cache resets the attempt flag, so misses cost nothing
    /// per frame.
    /// </summary>
    private ButtonControl GetButtonControlForKey(PLInputKey key, PLInputController controller)
    {
        if (key == null || controller == null)
            return null;

        if (key.OptionalButtonControl != null)
        {
            if (key.OptionalButtonControl.device == null || !key.OptionalButtonControl.device.enabled)
            {
                key.AttemptedToFindButtonControl = false;
                key.OptionalButtonControl = null;
            }
        }

        if (!key.AttemptedToFindButtonControl && key.OptionalButtonControl == null)
        {
            key.AttemptedToFindButtonControl = true;
            Gamepad gamepad = controller.RelevantGamepad;
            Joystick joystick = controller.RelevantJoystick;
            UnityEngine.InputSystem.DualShock.DualShockGamepad dualShock = controller.RelevantGamepad as UnityEngine.InputSystem.DualShock.DualShockGamepad;

            if (gamepad != null)
            {
                if (key.ID != "none")
                {
                    int buttonIndex = key.ID.IndexOf("button");
                    int buttonNumber;
                    // The number after button selects the control. The two named gamepads use
                    // fixed tables; for other joysticks it is the nth ButtonControl in allControls
                    // order. Numbers not listed leave no control.
                    if (buttonIndex != -1 && int.TryParse(key.ID.Substring(buttonIndex + 6), out buttonNumber))
                    {
                        if (controller.m_Name == "Xbox One Controller")
                        {
                            switch (buttonNumber)
                            {
                                case 0: key.OptionalButtonControl = gamepad.aButton; break;
                                case 1: key.OptionalButtonControl = gamepad.bButton; break;
                                case 2: key.OptionalButtonControl = gamepad.xButton; break;
                                case 3: key.OptionalButtonControl = gamepad.yButton; break;
                                case 4: key.OptionalButtonControl = gamepad.leftShoulder; break;
                                case 5: key.OptionalButtonControl = gamepad.rightShoulder; break;
                                case 6: key.OptionalButtonControl = gamepad.selectButton; break;
                                case 7: key.OptionalButtonControl = gamepad.startButton; break;
                                case 8: key.OptionalButtonControl = gamepad.leftStickButton; break;
                                case 9: key.OptionalButtonControl = gamepad.rightStickButton; break;
                            }
                        }
                        else if (controller.m_Name == "PS4 Controller" && dualShock != null)
                        {
                            switch (buttonNumber)
                            {
                                case 0: key.OptionalButtonControl = dualShock.squareButton; break;
                                case 1: key.OptionalButtonControl = dualShock.crossButton; break;
                                case 2: key.OptionalButtonControl = dualShock.circleButton; break;
                                case 3: key.OptionalButtonControl = dualShock.triangleButton; break;
                                case 4: key.OptionalButtonControl = dualShock.leftShoulder; break;
                                case 5: key.OptionalButtonControl = dualShock.rightShoulder; break;
                                case 6: key.OptionalButtonControl = dualShock.leftTrigger; break;
                                case 7: key.OptionalButtonControl = dualShock.rightTrigger; break;
                                case 8: key.OptionalButtonControl = dualShock.selectButton; break;
                                case 9: key.OptionalButtonControl = dualShock.startButton; break;
                                case 10: key.OptionalButtonControl = dualShock.leftStickButton; break;
                                case 11: key.OptionalButtonControl = dualShock.rightStickButton; break;
                                case 13: key.OptionalButtonControl = dualShock.touchpadButton; break;
                            }
                        }
                    }
                }
            }
            else if (joystick != null)
            {
                if (key.ID != "none")
                {
                    int buttonIndex = key.ID.IndexOf("button");
                    int buttonNumber;
                    if (buttonIndex != -1 && int.TryParse(key.ID.Substring(buttonIndex + 6), out buttonNumber))
                    {
                        int currentButton = 0;
                        foreach (InputControl control in joystick.allControls)
                        {
                            if (control != null)
                            {
                                ButtonControl buttonControl = control as ButtonControl;
                                if (buttonControl != null)
                                {
                                    if (currentButton == buttonNumber)
                                        key.OptionalButtonControl = buttonControl;
                                    currentButton++;
                                }
                            }
                        }
                    }
                }
            }
        }
        return key.OptionalButtonControl;
    }

    /// <summary>
    /// When a key ID parses as a KeyCode, it is converted to the readable key text below; otherwise
    /// the ID is returned unchanged. The parse is case-sensitive.
    /// </summary>
    public static string GetKeyCode_NewKeyStringEquivalent(PLInputKey key)
    {
        KeyCode keyCode;
        if (System.Enum.TryParse<KeyCode>(key.ID, out keyCode))
            return GetKeyCode_NewKeyStringEquivalent(keyCode);
        return key.ID;
    }

    /// <summary>
    /// Maps KeyCode values whose enum names differ from their readable key text, such as Alpha1 to
    /// 1 and KeypadPlus to Numpad +. Other codes keep their enum name.
    /// </summary>
    public static string GetKeyCode_NewKeyStringEquivalent(KeyCode keyCode)
    {
        switch (keyCode)
        {
            case KeyCode.Alpha0: return "0";
            case KeyCode.Alpha1: return "1";
            case KeyCode.Alpha2: return "2";
            case KeyCode.Alpha3: return "3";
            case KeyCode.Alpha4: return "4";
            case KeyCode.Alpha5: return "5";
            case KeyCode.Alpha6: return "6";
            case KeyCode.Alpha7: return "7";
            case KeyCode.Alpha8: return "8";
            case KeyCode.Alpha9: return "9";
            case KeyCode.Keypad0: return "Numpad 0";
            case KeyCode.Keypad1: return "Numpad 1";
            case KeyCode.Keypad2: return "Numpad 2";
            case KeyCode.Keypad3: return "Numpad 3";
            case KeyCode.Keypad4: return "Numpad 4";
            case KeyCode.Keypad5: return "Numpad 5";
            case KeyCode.Keypad6: return "Numpad 6";
            case KeyCode.Keypad7: return "Numpad 7";
            case KeyCode.Keypad8: return "Numpad 8";
            case KeyCode.Keypad9: return "Numpad 9";
            case KeyCode.KeypadEnter: return "Numpad Enter";
            case KeyCode.KeypadDivide: return "Numpad /";
            case KeyCode.KeypadMinus: return "Numpad -";
            case KeyCode.KeypadPlus: return "Numpad +";
            case KeyCode.KeypadPeriod: return "Numpad .";
            case KeyCode.KeypadEquals: return "Numpad =";
            case KeyCode.KeypadMultiply: return "Numpad *";
            case KeyCode.RightControl: return "Right Control";
            case KeyCode.LeftControl: return "Left Control";
            case KeyCode.RightArrow: return "Right Arrow";
            case KeyCode.LeftArrow: return "Left Arrow";
            case KeyCode.UpArrow: return "Up Arrow";
            case KeyCode.DownArrow: return "Down Arrow";
            case KeyCode.RightAlt: return "Right Alt";
            case KeyCode.LeftAlt: return "Left Alt";
            case KeyCode.Comma: return ",";
            case KeyCode.Semicolon: return ";";
            case KeyCode.Period: return ".";
            case KeyCode.Quote: return "'";
            case KeyCode.Equals: return "=";
            case KeyCode.Minus: return "-";
            case KeyCode.Plus: return "+";
            case KeyCode.BackQuote: return "`";
            case KeyCode.Slash: return "/";
            case KeyCode.Backslash: return "\\";
            case KeyCode.LeftBracket: return "[";
            case KeyCode.RightBracket: return "]";
        }
        return keyCode.ToString();
    }

    /// <summary>
    /// The listed layout identifiers and the empty string all count as the default layout, so a key
    /// saved without a layout matches a keyboard that reports any of them.
    /// </summary>
    private bool IsDefaultLayout(string layout)
    {
        switch (layout)
        {
            case "00000409":
            case "com.apple.keylayout.US":
            case "us":
            case "":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Resolves and caches the keyboard key for a key ID. When the current keyboard layout differs
    /// from the one the key was bound under, the key is looked up by its text on the current
    /// layout. Otherwise, or when that fails, the ID's text is parsed as a Key name ignoring case.
    /// Misses are not retried until the cache is cleared.
    /// </summary>
    private KeyControl GetKeyControlForKey(PLInputKey key)
    {
        if (key == null)
            return null;

        if (key.OptionalKeyControl != null)
        {
            if (key.OptionalKeyControl.device == null || !key.OptionalKeyControl.device.enabled)
            {
                key.AttemptedToFindKeyControl = false;
                key.OptionalKeyControl = null;
            }
        }

        if (!key.AttemptedToFindKeyControl && Keyboard.current != null && key.OptionalKeyControl == null)
        {
            key.AttemptedToFindKeyControl = true;
            string currentLayout = Keyboard.current.keyboardLayout;
            string keyLayout = key.KeyboardLayout;
            if (IsDefaultLayout(currentLayout))
                currentLayout = string.Empty;
            if (IsDefaultLayout(keyLayout))
                keyLayout = string.Empty;

            if (currentLayout != keyLayout)
            {
                key.OptionalKeyControl = Keyboard.current.FindKeyOnCurrentKeyboardLayout(GetKeyCode_NewKeyStringEquivalent(key));
            }

            UnityEngine.InputSystem.Key parsedKey;
            if (key.OptionalKeyControl == null && System.Enum.TryParse<UnityEngine.InputSystem.Key>(GetKeyCode_NewKeyStringEquivalent(key), true, out parsedKey) && parsedKey != UnityEngine.InputSystem.Key.None)
            {
                try
                {
                    key.OptionalKeyControl = Keyboard.current[parsedKey];
                }
                catch
                {
                    // An exception from the keyboard indexer is logged and leaves no control.
                    Debug.LogError("Exception for key control: " + parsedKey.ToString());
                }
            }
        }
        return key.OptionalKeyControl;
    }

    /// <summary>
    /// Checks one action's keys for a held state, in the same order as GetButtonDown. The output
    /// and the return value are the same bool, true only when a key is held.
    /// </summary>
    private bool GetButtonForAction(PLInputAction action, out bool returnValue)
    {
        if (action != null && action.m_Category != null && action.m_Category.m_Controller != null && action.m_Category.m_Controller.m_Enabled && action.Keys != null)
        {
            for (int i = 0; i < action.Keys.Count; i++)
            {
                PLInputKey iLoopKey = action.Keys[i];

                if (AxisShouldTrigger_GetButton(iLoopKey))
                {
                    returnValue = true;
                    return true;
                }

                ButtonControl buttonControl = GetButtonControlForKey(iLoopKey, action.m_Category.m_Controller);
                if (buttonControl != null && SafeCheckIsPressed(buttonControl))
                {
                    returnValue = true;
                    return true;
                }

                KeyControl keyControl = GetKeyControlForKey(iLoopKey);
                if (keyControl != null && SafeCheckIsPressed(keyControl))
                {
                    returnValue = true;
                    return true;
                }

                if (iLoopKey.HasNoNewInputControls() && iLoopKey.ID_StartsWithJoystick && iLoopKey.AllJoysticks)
                {
                    int buttonIndex = iLoopKey.ID.IndexOf("button");
                    int buttonNumber;
                    if (buttonIndex != -1 && int.TryParse(iLoopKey.ID.Substring(buttonIndex + 6), out buttonNumber) && UnityEngine.Input.GetKey(KeyCode.JoystickButton0 + buttonNumber))
                    {
                        returnValue = true;
                        return true;
                    }
                }
                else if (iLoopKey.HasNoNewInputControls() && TeamUtility.IO.InputManager.GetKey(iLoopKey.ID))
                {
                    returnValue = true;
                    return true;
                }
            }
        }
        returnValue = false;
        return false;
    }

    /// <summary>
    /// True while an action is held. It checks SteamVR, then the Steam Input hold state, then the
    /// bindings. With specificAction_Optional only that action's keys are checked, which is how
    /// LateUpdate times each action separately.
    /// </summary>
    private bool GetButton(string inActionName, PLInputAction specificAction_Optional = null)
    {
        if (m_IsScanning || m_DelayedIsScanning || ShouldDisableButtonInput(inActionName))
            return false;

        if (SteamVR.enabled && SteamVR.active && SteamVR_Input.HasAction(inActionName, true))
        {
            try
            {
                if (SteamVR_Input.GetState(inActionName, SteamVR_Input_Sources.Any, true))
                    return true;
            }
            catch { }
        }

        bool steamInputState;
        if (TrySteamDigitalInput(inActionName, out steamInputState, ESteamDigitalInputType.ON_HOLD))
            return steamInputState;

        List<PLInputAction> allActions = FindActionsByID(inActionName);
        bool buttonState;
        if (specificAction_Optional == null)
        {
            for (int i = 0; i < allActions.Count; i++)
            {
                if (GetButtonForAction(allActions[i], out buttonState))
                    return buttonState;
            }
        }
        else if (GetButtonForAction(specificAction_Optional, out buttonState))
        {
            return buttonState;
        }
        return false;
    }

    /// <summary>
    /// Five menu and chat actions are never blocked. All others are blocked while a selected UI
    /// InputField is active, unless the virtual keyboard is targeting a field.
    /// </summary>
    public bool ShouldDisableButtonInput(string inActionName)
    {
        if (inActionName == "open_close_chat" || inActionName == "unlock_gamepad_cursor" || inActionName == "click" || inActionName == "prev_menu" || inActionName == "menu")
            return false;

        if (PLVirtualKeyboard.Instance.TargetedInputField != null)
            return false;

        GameObject selectedGameObject = EventSystem.current.currentSelectedGameObject;
        return selectedGameObject != null && selectedGameObject.activeInHierarchy && selectedGameObject.GetComponent<UnityEngine.UI.InputField>() != null;
    }

    public override bool GetButtonUp(EInputActionName inActionName)
    {
        // Converts the enum through the name table for the release check.
        return GetButtonUp(EInputActionNameToString[(int)inActionName]);
    }

    /// <summary>
    /// Mirror of GetButtonDown for the release frame. It reads SteamVR through
    /// PLSteamVR_AllPlatforms and checks IsTyping rather than RecentlyTyping, with a shorter list
    /// of exempt actions.
    /// </summary>
    private bool GetButtonUp(string inActionName)
    {
        if (m_IsScanning || m_DelayedIsScanning || ShouldDisableButtonInput(inActionName))
            return false;

        if (PLSteamVR_AllPlatforms.enabled && PLSteamVR_AllPlatforms.active && SteamVR_Input.HasAction(inActionName, true) && SteamVR_Input.GetStateUp(inActionName, SteamVR_Input_Sources.Any, true))
            return true;

        bool steamInputState;
        if (TrySteamDigitalInput(inActionName, out steamInputState, ESteamDigitalInputType.ON_RELEASE))
            return steamInputState;

        foreach (PLInputAction iLoopAction in FindActionsByID(inActionName))
        {
            if (iLoopAction == null || iLoopAction.m_Category == null || iLoopAction.m_Category.m_Controller == null)
                continue;

            if (PLNetworkManager.Instance.IsTyping && inActionName != "prev_menu" && inActionName != "menu" && inActionName != "click" && inActionName != "unlock_gamepad_cursor")
                continue;

            if (!iLoopAction.m_Category.m_Controller.m_Enabled)
                continue;

            foreach (PLInputKey iLoopKey in iLoopAction.Keys)
            {
                if (AxisShouldTrigger_GetButtonUp(iLoopKey))
                    return true;

                ButtonControl buttonControl = GetButtonControlForKey(iLoopKey, iLoopAction.m_Category.m_Controller);
                if (buttonControl != null && SafeCheckWasReleasedThisFrame(buttonControl))
                    return true;

                KeyControl keyControl = GetKeyControlForKey(iLoopKey);
                if (keyControl != null && SafeCheckWasReleasedThisFrame(keyControl))
                    return true;

                if (iLoopKey.HasNoNewInputControls() && iLoopKey.ID_StartsWithJoystick && iLoopKey.AllJoysticks)
                {
                    int buttonIndex = iLoopKey.ID.IndexOf("button");
                    int buttonNumber;
                    if (buttonIndex != -1 && int.TryParse(iLoopKey.ID.Substring(buttonIndex + 6), out buttonNumber) && UnityEngine.Input.GetKeyUp(KeyCode.JoystickButton0 + buttonNumber))
                        return true;
                }
                else if (iLoopKey.HasNoNewInputControls() && TeamUtility.IO.InputManager.GetKeyUp(iLoopKey.ID))
                {
                    return true;
                }
            }
        }
        return false;
    }


    //DEBUG INFO
    int requestSteamVR_LeftDevIndex_Frame = -1;
    int requestSteamVR_RightDevIndex_Frame = -1;
    //END DEBUG INFO

    int steamVR_LeftDev = -1;
    /// <summary>
    /// Tracked device indices of the hands, -1 when unknown. Update refreshes them from the SteamVR
    /// headset each frame while it runs.
    /// </summary>
    int steamVR_RightDev = -1;
    public int SteamVR_LeftDev
    {
        get
        {
            return steamVR_LeftDev;
        }
    }
    public int SteamVR_RightDev
    {
        get
        {
            return steamVR_RightDev;
        }
    }
    /// <summary>
    /// Latest valid poses of the hand controllers, copied in OnNewPoses.
    /// </summary>
    SteamVR_Utils.RigidTransform SteamVR_LeftControllerTransform;
    SteamVR_Utils.RigidTransform SteamVR_RightControllerTransform;

    bool OnNewPoses_LeftIsValid = false;
    bool OnNewPoses_RightIsValid = false;
    /// <summary>
    /// Pose event listener, which Update disables while SteamVR is not running.
    /// </summary>
    SteamVR_Events.Action newPosesAction;
    float LastVRDebugOutputTime;
    /// <summary>
    /// Copies each hand's pose when its index is inside the poses array and that device is
    /// connected with a valid pose. Otherwise the hand is marked invalid and keeps its last
    /// transform; an index of 3 with only two poses counts as invalid.
    /// </summary>
    private void OnNewPoses(TrackedDevicePose_t[] poses)
    {
        var lastIndex = SteamVR_LeftDev;
        OnNewPoses_LeftIsValid = false;
        if (lastIndex >= 0 && poses.Length > lastIndex && poses[lastIndex].bDeviceIsConnected && poses[lastIndex].bPoseIsValid)
        {
            OnNewPoses_LeftIsValid = true;
            SteamVR_LeftControllerTransform = new SteamVR_Utils.RigidTransform(poses[lastIndex].mDeviceToAbsoluteTracking);
        }

        var lastIndex2 = SteamVR_RightDev;
        OnNewPoses_RightIsValid = false;
        if (lastIndex2 >= 0 && poses.Length > lastIndex2 && poses[lastIndex2].bDeviceIsConnected && poses[lastIndex2].bPoseIsValid)
        {
            OnNewPoses_RightIsValid = true;
            SteamVR_RightControllerTransform = new SteamVR_Utils.RigidTransform(poses[lastIndex2].mDeviceToAbsoluteTracking);
        }
    }
    /// <summary>
    /// Returns the ID of a joystick axis the player has moved enough, checking entries in reverse
    /// enumeration order. The first with a potential above 0.5 is reset to 0 so it is not reported
    /// again straight away. Returns an empty string when no axis has moved enough.
    /// </summary>
    public string ScanForActiveVirtualAxis()
    {
        foreach (AxisAsVirtualButtonData_AutoSelectFromDelta axis in AxisIDToVirtualButtonData_AutoSelect.Values.Reverse())
        {
            if (axis.TriggerDeltaPotential > .5f)
            {
                axis.TriggerDeltaPotential = 0;
                return axis.ID;
            }
        }

        return "";
    }

    // Cached parsed values of keyID.Substring(keyID.Length - 1)
    public Dictionary<string, int> KeyIDToAxisValueCache = new Dictionary<string, int>();

    /// <summary>
    /// Memo of whether a control name contains button, used to keep button controls out of the
    /// joystick axis count.
    /// </summary>
    Dictionary<string, bool> Name_Contains_button = new Dictionary<string, bool>();

    /// <summary>
    /// Case-sensitive substring check, computed once per name and then read from the memo.
    /// </summary>
    private bool Does_Name_Contain_button(string name)
    {
        if (Name_Contains_button.ContainsKey(name) == false)
        {
            Name_Contains_button.Add(name, name.Contains("button"));
        }
        return Name_Contains_button[name];
    }

}
