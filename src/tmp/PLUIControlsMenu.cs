/*
 * Builds and drives the input menu, which has two views chosen by whether a controller is
 * selected. With no controller selected it shows a general settings page, whose sliders and
 * toggles are loaded from the options store on Enter and written back every frame. With a
 * controller selected it shows a key-binding page: controller and category buttons, then a paged
 * list of that category's actions at 18 per page. Clicking an action row, axis button or "edit
 * axis" button sets ActionToEdit, AxisToEdit or Virtual_AxisToEdit, and Update opens the matching
 * edit panel while that field is non-null. Rebinding runs by key scan or virtual-axis scan, and
 * closing a panel saves the bindings file.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;
using Valve.VR;

public class PLUIControlsMenu : PLUIMenu
{
	/// <summary>
	/// Shared shape of every generated UI element: the instantiated prefab root, which is also what
	/// gets destroyed, and the first Text found under it.
	/// </summary>
	public class ActionUIElementBase
	{
		public GameObject Root;

		public Text Label;
	}

	/// <summary>
	/// One row in the paged action list. Update creates it and keeps it until its action leaves the
	/// displayed category or becomes hidden.
	/// </summary>
	public class ActionUIElement : ActionUIElementBase
	{
		public PLInputAction Action;

		/// <summary>
		/// Holds at most one key button and at most one axis button, because both creation loops in
		/// Update break after their first item.
		/// </summary>
		public List<ActionUIElementButton> Buttons = new List<ActionUIElementButton>();
	}

	/// <summary>
	/// A clickable element bound to either a key or an axis, with the controller of the action's
	/// category, which is used to turn the binding into readable text.
	/// </summary>
	public class ActionUIElementButton : ActionUIElementBase
	{
		public Button Button;

		public PLInputKey key;

		public PLInputAxis axis;

		public PLInputController controller;

		/// <summary>
		/// Set only for key buttons whose key is axis-based. Update creates and destroys it as that
		/// state changes.
		/// </summary>
		public ActionUIElementButton Optional_EditVirtualAxisSettingsButton;
	}

	public class ActionUIElementDropdown : ActionUIElementBase
	{
		public PLUI_Dropdown Dropdown;

		public PLInputKey key;
	}

	/// <summary>
	/// Two dropdowns on one prefab, located by the child names "DeviceDropdown" and "KeyDropdown".
	/// The first picks a device or joystick and the second picks a button or axis.
	/// </summary>
	public class ActionUIElementDoubleDropdown : ActionUIElementBase
	{
		public PLUI_Dropdown Dropdown;

		public PLUI_Dropdown Dropdown2;

		public PLInputKey key;

		public PLInputAxis axis;
	}

	/// <summary>
	/// One entry in the controller column. Toggle shows and flips the controller's enabled flag,
	/// and Button either selects the controller or opens an external binding UI.
	/// </summary>
	public class ControllerButtonElement
	{
		public GameObject Root;

		public Text Label;

		public Button Button;

		public Toggle Toggle;

		public PLInputController Controller;
	}

	/// <summary>
	/// One category entry, placed under the selected controller's button in the same grid.
	/// </summary>
	public class CategoryButtonElement
	{
		public GameObject Root;

		public Text Label;

		public Button Button;

		public PLInputCategory Category;
	}

	/// <summary>
	/// Set in Awake. It refers to the last instance that woke.
	/// </summary>
	public static PLUIControlsMenu Instance;

	/// <summary>
	/// Null means the settings page is shown. Non-null means the key-binding page for this
	/// controller is shown.
	/// </summary>
	private PLInputController CurrentDisplayedController;

	/// <summary>
	/// Update keeps this pointing at a category owned by CurrentDisplayedController, or at null
	/// when no controller is selected.
	/// </summary>
	private PLInputCategory CurrentDisplayedCategory;

	/// <summary>
	/// The key being rebound by ListenForKey. Update polls virtual axes for it and clears it once
	/// one is found.
	/// </summary>
	private PLInputKey keyLastScannedFor;

	/// <summary>
	/// Rows of the action list that currently exist, including rows from other pages that are only
	/// deactivated.
	/// </summary>
	public List<ActionUIElement> DisplayedActionUIElements = new List<ActionUIElement>();

	/// <summary>
	/// Key buttons in the edit-action panel. Update refreshes their labels and "edit axis" children
	/// each frame.
	/// </summary>
	public List<ActionUIElementButton> DisplayedEditActionUIElementButtons_Keys = new List<ActionUIElementButton>();

	public List<ActionUIElementDoubleDropdown> DisplayedEditActionUIElementDropdown_Keys = new List<ActionUIElementDoubleDropdown>();

	public List<ActionUIElementDoubleDropdown> DisplayedEditActionUIElementDropdown_Axis = new List<ActionUIElementDoubleDropdown>();

	/// <summary>
	/// Every element in the edit-action panel, in creation order. The list is used to lay the
	/// elements out vertically and to destroy them all when the edited action changes.
	/// </summary>
	public List<ActionUIElementBase> DisplayedEditActionBaseElements = new List<ActionUIElementBase>();

	/// <summary>
	/// Controller buttons. ResetActiveCategory empties this list, and HandleControllerButtons
	/// rebuilds it lazily.
	/// </summary>
	public List<ControllerButtonElement> DisplayedControllerElements = new List<ControllerButtonElement>();

	/// <summary>
	/// Category buttons for the selected controller only. Stale entries are pruned each frame.
	/// </summary>
	public List<CategoryButtonElement> DisplayedCategoryElements = new List<CategoryButtonElement>();

	public GameObject ActionUIElementPrefab;

	public GameObject ActionUIButtonPrefab;

	public GameObject ActionUIDropdownPrefab;

	/// <summary>
	/// The two VR double-dropdown prefabs. The OculusVR prefab is also the one instantiated for
	/// standard axis bindings in the edit-action panel.
	/// </summary>
	public GameObject ActionUIDoubleDropdownPrefab_SteamVR;

	public GameObject ActionUIDoubleDropdownPrefab_OculusVR;

	public GameObject ControllerButtonPrefab;

	public GameObject CategoryButtonPrefab;

	/// <summary>
	/// Parent for both controller and category buttons, which are positioned manually in
	/// HandleControllerButtons.
	/// </summary>
	public Transform ControllerGrid;

	/// <summary>
	/// Parent of the action list rows, laid out in two columns of nine by Update.
	/// </summary>
	public Transform ActionBG;

	public GameObject LeftNav;

	public GameObject RightNav;

	/// <summary>
	/// While non-null, Update shows ActionVisuals. Set it through EditAction so the panel contents
	/// are rebuilt.
	/// </summary>
	public PLInputAction ActionToEdit;

	public Text ActionName;

	public Transform ActionGrid;

	public GameObject ActionVisuals;

	/// <summary>
	/// The axis shown in the axis panel. AxisToEdit_Controller is used to resolve axis names and
	/// the preview value.
	/// </summary>
	public PLInputAxis AxisToEdit;

	public PLInputController AxisToEdit_Controller;

	public Text AxisName;

	public Slider AxisSensitivity;

	public Text SensitivityValue;

	public Slider AxisOffset;

	public Text OffsetValue;

	public Toggle AxisInvert;

	public Text PreviewValue;

	public GameObject AxisVisuals;

	public PLUI_Dropdown JoystickDropdown;

	public PLUI_Dropdown AxisDropdown;

	/// <summary>
	/// Axis-based key shown in the virtual-axis panel, set by the "edit axis" button. Update clears
	/// it if no action owns the key anymore.
	/// </summary>
	public PLInputKey Virtual_AxisToEdit;

	public PLInputController Virtual_AxisToEdit_Controller;

	public Text Virtual_ActionName;

	public Text Virtual_AxisName;

	public Slider Virtual_AxisSensitivity;

	public Text Virtual_SensitivityValue;

	public Slider Virtual_AxisOffset;

	public Text Virtual_OffsetValue;

	public Toggle Virtual_AxisInvert;

	public Text Virtual_PreviewValue;

	public GameObject Virtual_AxisVisuals;

	public Text ConnectedInputDevices;

	/// <summary>
	/// Both colour blocks are filled in Enter. Before Enter runs they hold default values.
	/// </summary>
	private ColorBlock ControllerButtonColors_Unselected;

	private ColorBlock ControllerButtonColors_Selected;

	/// <summary>
	/// These flags are true while their panel is hidden. The first visible frame loads the panel's
	/// controls from the edited object, and later frames write the controls back to it.
	/// </summary>
	private bool firstFrameShowingNewAxisVisuals;

	private bool firstFrameShowingNewVirtualAxisVisuals;

	/// <summary>
	/// Not read or written anywhere in the shown code. The page is chosen by
	/// CurrentDisplayedController instead.
	/// </summary>
	private bool ShowingInputSettings = true;

	/// <summary>
	/// Zero-based page of the action list. NextPage and PrevPage change it freely, and Update wraps
	/// it into range.
	/// </summary>
	private int Page;

	public Text PageInfo;

	public GameObject KeybindingsRoot;

	public GameObject SettingsRoot;

	public Slider MouseSen_Foot;

	public Text MouseSen_FootLabel;

	public Slider MouseSen_Pilot;

	public Text MouseSen_PilotLabel;

	public Slider MouseSen_Turret;

	public Text MouseSen_TurretLabel;

	public Slider JoystickSensitivity;

	public Text JoystickSensitivity_Label;

	public Slider JoystickSensitivityVirtualCursor;

	public Text JoystickSensitivityVirtualCursor_Label;

	public Slider MouseScrollwheelSens;

	public Text MouseScrollwheelSens_Label;

	public Toggle TurretCameraSmoothing;

	public Toggle RawMouseInput;

	public Toggle InvertY_Foot;

	public Toggle InvertY_Turret;

	public Toggle InvertMouseY_Piloting;

	public Toggle Sprint_UseToggle;

	public Toggle VirtualCursor;

	public Toggle PilotBoost_DoubleTap;

	/// <summary>
	/// Switches between the two views. With no controller selected it selects the first controller
	/// (when any exist) through ResetActiveCategory, which also discards the controller and
	/// category buttons so they are rebuilt. Otherwise it clears the selection, which brings back
	/// the settings page on the next Update.
	/// </summary>
	public void ToggleInputSettings()
	{
		if (CurrentDisplayedController == null)
		{
			if (PLInput.Instance.AllInputControllers.Count > 0)
			{
				ResetActiveCategory();
			}
		}
		else
		{
			CurrentDisplayedController = null;
		}
	}

	/// <summary>
	/// Only increments the page. Update later wraps a page past the last one back to 0.
	/// </summary>
	public void NextPage()
	{
		Page++;
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	public void PrevPage()
	{
		Page--;
		PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
	}

	/// <summary>
	/// Every sensitivity slider plays the hover sound when it changes, including when
	/// ResetUIToSettings assigns its value. The values themselves are persisted in Update, not
	/// here.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		MouseSen_Foot.onValueChanged.AddListener(delegate
		{
			ValueChangeCheck();
		});
		MouseSen_Pilot.onValueChanged.AddListener(delegate
		{
			ValueChangeCheck();
		});
		MouseSen_Turret.onValueChanged.AddListener(delegate
		{
			ValueChangeCheck();
		});
		JoystickSensitivity.onValueChanged.AddListener(delegate
		{
			ValueChangeCheck();
		});
		JoystickSensitivityVirtualCursor.onValueChanged.AddListener(delegate
		{
			ValueChangeCheck();
		});
		MouseScrollwheelSens.onValueChanged.AddListener(delegate
		{
			ValueChangeCheck();
		});
	}

	/// <summary>
	/// Selecting the action that is already open does nothing, so the panel is not rebuilt on a
	/// repeated click. Passing null closes the panel and destroys its elements.
	/// </summary>
	public void EditAction(PLInputAction action)
	{
		if (ActionToEdit != action)
		{
			PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
			ActionToEdit = action;
			OnActionToEditChanged();
		}
	}

	/// <summary>
	/// Starts two concurrent scans for the same key: InputManager's key scan with a 2.5 second
	/// argument that reports to KeyCodeHandler, and Update's per-frame virtual-axis poll. The key
	/// is passed as the scan argument so the handler knows which key to rewrite.
	/// </summary>
	public void ListenForKey(PLInputKey key)
	{
		// The global flag and the key's own flag both gate the Update poll. KeyCodeHandler also
		// requires the key's flag, so whichever scan finishes first turns the other off.
		PLInput.Instance.IsScanning = true;
		key.IsScanning = true;
		keyLastScannedFor = key;
		InputManager.StartKeyScan(KeyCodeHandler, 2.5f, "", key);
	}

	public void SelectOculusKey()
	{
	}

	/// <summary>
	/// Returns true only when the scan argument is a key still marked as scanning. It then stores
	/// the key code name in lower case as the ID and in upper case as ID_Upper, so KeyCode.Space
	/// gives "space" and "SPACE".
	/// </summary>
	public bool KeyCodeHandler(KeyCode key, params object[] args)
	{
		// A key already resolved by the virtual-axis poll in Update has IsScanning false, so a
		// late key press is ignored and false is returned.
		if (args[0] is PLInputKey pLInputKey && pLInputKey.IsScanning)
		{
			string text = key.ToString();
			pLInputKey.ID = text.ToLower();
			pLInputKey.ID_Upper = text.ToUpper();
			// The flag is derived from the lower-cased ID, so a joystick button KeyCode name,
			// which begins "Joystick", matches "joystick".
			pLInputKey.ID_StartsWithJoystick = pLInputKey.ID.StartsWith("joystick");
			// Clearing the attempted flags and cached controls makes the key look up its controls
			// again on next use instead of reusing the controls of the old binding.
			pLInputKey.AttemptedToFindKeyControl = false;
			pLInputKey.OptionalKeyControl = null;
			pLInputKey.AttemptedToFindButtonControl = false;
			pLInputKey.OptionalButtonControl = null;
			pLInputKey.IsScanning = false;
			pLInputKey.ResetAxisBasedKeyState();
			// Records the keyboard layout active at bind time. This reads Keyboard.current, so a
			// keyboard device must be present.
			pLInputKey.KeyboardLayout = Keyboard.current.keyboardLayout;
			PLInput.Instance.IsScanning = false;
			// Clears the global input-to-control cache so other lookups do not keep resolving the
			// old binding.
			PLInput.Instance.Clear_InputToControls_Cache();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the edit-action panel from ActionToEdit. Every old element is destroyed and all
	/// four lists are emptied first, so elements from a previous action never mix with new ones.
	/// Each standard key becomes a rebind button, each "oculusvr" or "steamvr" key becomes a device
	/// and button dropdown pair, and each standard axis becomes a joystick and axis dropdown pair.
	/// Keys or axes of other types get no element. Update positions the elements afterwards.
	/// </summary>
	public void OnActionToEditChanged()
	{
		foreach (ActionUIElementBase displayedEditActionBaseElement in DisplayedEditActionBaseElements)
		{
			UnityEngine.Object.Destroy(displayedEditActionBaseElement.Root);
		}
		DisplayedEditActionBaseElements.Clear();
		DisplayedEditActionUIElementButtons_Keys.Clear();
		DisplayedEditActionUIElementDropdown_Keys.Clear();
		DisplayedEditActionUIElementDropdown_Axis.Clear();
		// Clearing to null leaves the panel empty. Update then hides ActionVisuals because
		// ActionToEdit is null.
		if (ActionToEdit == null)
		{
			return;
		}
		if (ActionToEdit.Keys != null)
		{
			foreach (PLInputKey key in ActionToEdit.Keys)
			{
				// Type is compared as an exact string, so only lowercase "standard", "oculusvr"
				// and "steamvr" are matched.
				if (key.Type == "standard")
				{
					ActionUIElementButton actionUIElementButton = new ActionUIElementButton();
					GameObject obj = UnityEngine.Object.Instantiate(ActionUIButtonPrefab);
					obj.SetActive(value: true);
					obj.transform.parent = ActionGrid;
					obj.transform.localScale = Vector3.one;
					obj.transform.localRotation = Quaternion.identity;
					actionUIElementButton.Button = obj.GetComponentInChildren<Button>();
					actionUIElementButton.Root = obj;
					actionUIElementButton.Label = obj.GetComponentInChildren<Text>();
					actionUIElementButton.key = key;
					actionUIElementButton.controller = ActionToEdit.m_Category.m_Controller;
					DisplayedEditActionUIElementButtons_Keys.Add(actionUIElementButton);
					DisplayedEditActionBaseElements.Add(actionUIElementButton);
					// Every edit element gets the same 360 by 70 size with a centred pivot. Update
					// spaces them 110 units apart vertically.
					actionUIElementButton.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360f);
					actionUIElementButton.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
					actionUIElementButton.Root.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
					actionUIElementButton.Label.resizeTextForBestFit = true;
					// The lambda captures this iteration's key, so each button rescans its own
					// binding.
					actionUIElementButton.Button.onClick.AddListener(delegate
					{
						ListenForKey(key);
					});
				}
				else if (key.Type == "oculusvr")
				{
					ActionUIElementDoubleDropdown actionUIElementDoubleDropdown = new ActionUIElementDoubleDropdown();
					GameObject gameObject = UnityEngine.Object.Instantiate(ActionUIDoubleDropdownPrefab_OculusVR);
					gameObject.SetActive(value: true);
					gameObject.transform.parent = ActionGrid;
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.localRotation = Quaternion.identity;
					// Dropdowns are found by the exact child names. A prefab without one of these
					// children leaves that field null, and the ClearOptions calls below would then
					// fail.
					foreach (Transform child in gameObject.transform)
					{
						if (child.name == "DeviceDropdown")
						{
							actionUIElementDoubleDropdown.Dropdown = child.GetComponent<PLUI_Dropdown>();
						}
						if (child.name == "KeyDropdown")
						{
							actionUIElementDoubleDropdown.Dropdown2 = child.GetComponent<PLUI_Dropdown>();
						}
					}
					actionUIElementDoubleDropdown.Root = gameObject;
					actionUIElementDoubleDropdown.Label = gameObject.GetComponentInChildren<Text>();
					actionUIElementDoubleDropdown.key = key;
					DisplayedEditActionUIElementDropdown_Keys.Add(actionUIElementDoubleDropdown);
					DisplayedEditActionBaseElements.Add(actionUIElementDoubleDropdown);
					actionUIElementDoubleDropdown.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360f);
					actionUIElementDoubleDropdown.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
					actionUIElementDoubleDropdown.Root.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
					actionUIElementDoubleDropdown.Label.resizeTextForBestFit = true;
					// Options are the OVRInput.Controller enum names in declaration order. The
					// option whose text equals the key's current device name becomes selected, so
					// the dropdown index maps back to a name and not to an enum value.
					actionUIElementDoubleDropdown.Dropdown.ClearOptions();
					string[] names = Enum.GetNames(typeof(OVRInput.Controller));
					int num = 0;
					foreach (string deviceName in names)
					{
						actionUIElementDoubleDropdown.Dropdown.options.Add(new PLUI_Dropdown.OptionData(deviceName, ""));
						// When no name matches, the dropdown keeps whatever value the prefab
						// started with.
						if (key.DEVICE_OculusVR.ToString() == deviceName)
						{
							actionUIElementDoubleDropdown.Dropdown.value = num;
						}
						num++;
					}
					actionUIElementDoubleDropdown.Dropdown.RefreshShownValue();
					// The selected option text is parsed back into the enum, so option texts must
					// stay exact enum names.
					actionUIElementDoubleDropdown.Dropdown.onValueChanged.AddListener(delegate(int opIndex)
					{
						key.DEVICE_OculusVR = (OVRInput.Controller)Enum.Parse(typeof(OVRInput.Controller), actionUIElementDoubleDropdown.Dropdown.options[opIndex].text);
					});
					actionUIElementDoubleDropdown.Dropdown2.ClearOptions();
					string[] buttonNames = Enum.GetNames(typeof(OVRInput.Button));
					num = 0;
					foreach (string buttonName in buttonNames)
					{
						actionUIElementDoubleDropdown.Dropdown2.options.Add(new PLUI_Dropdown.OptionData(buttonName, ""));
						if (key.ID_OculusVR.ToString() == buttonName)
						{
							actionUIElementDoubleDropdown.Dropdown2.value = num;
						}
						num++;
					}
					actionUIElementDoubleDropdown.Dropdown2.RefreshShownValue();
					// Changing the button also rewrites the generic ID to the enum name and drops
					// cached controls, the same way KeyCodeHandler does for keyboard keys.
					actionUIElementDoubleDropdown.Dropdown2.onValueChanged.AddListener(delegate(int opIndex)
					{
						key.ID_OculusVR = (OVRInput.Button)Enum.Parse(typeof(OVRInput.Button), actionUIElementDoubleDropdown.Dropdown2.options[opIndex].text);
						key.ID = key.ID_OculusVR.ToString();
						key.ID_StartsWithJoystick = key.ID.StartsWith("joystick");
						key.AttemptedToFindKeyControl = false;
						key.OptionalKeyControl = null;
						key.AttemptedToFindButtonControl = false;
						key.OptionalButtonControl = null;
						PLInput.Instance.Clear_InputToControls_Cache();
					});
				}
				else if (key.Type == "steamvr")
				{
					// Works like the Oculus branch, except that only the second dropdown is
					// filled, with EVRButtonId names. The device dropdown is cleared and left with
					// no options.
					ActionUIElementDoubleDropdown steamVRDropdown = new ActionUIElementDoubleDropdown();
					GameObject steamVRObject = UnityEngine.Object.Instantiate(ActionUIDoubleDropdownPrefab_SteamVR);
					steamVRObject.SetActive(value: true);
					steamVRObject.transform.parent = ActionGrid;
					steamVRObject.transform.localScale = Vector3.one;
					steamVRObject.transform.localRotation = Quaternion.identity;
					foreach (Transform child in steamVRObject.transform)
					{
						if (child.name == "DeviceDropdown")
						{
							steamVRDropdown.Dropdown = child.GetComponent<PLUI_Dropdown>();
						}
						if (child.name == "KeyDropdown")
						{
							steamVRDropdown.Dropdown2 = child.GetComponent<PLUI_Dropdown>();
						}
					}
					steamVRDropdown.Root = steamVRObject;
					steamVRDropdown.Label = steamVRObject.GetComponentInChildren<Text>();
					steamVRDropdown.key = key;
					DisplayedEditActionUIElementDropdown_Keys.Add(steamVRDropdown);
					DisplayedEditActionBaseElements.Add(steamVRDropdown);
					steamVRDropdown.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360f);
					steamVRDropdown.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
					steamVRDropdown.Root.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
					steamVRDropdown.Label.resizeTextForBestFit = true;
					steamVRDropdown.Dropdown.ClearOptions();
					steamVRDropdown.Dropdown2.ClearOptions();
					string[] steamVRButtonNames = Enum.GetNames(typeof(EVRButtonId));
					int index = 0;
					foreach (string buttonName in steamVRButtonNames)
					{
						steamVRDropdown.Dropdown2.options.Add(new PLUI_Dropdown.OptionData(buttonName, ""));
						if (key.ID_SteamVR.ToString() == buttonName)
						{
							steamVRDropdown.Dropdown2.value = index;
						}
						index++;
					}
					steamVRDropdown.Dropdown2.RefreshShownValue();
					steamVRDropdown.Dropdown2.onValueChanged.AddListener(delegate(int opIndex)
					{
						key.ID_SteamVR = (EVRButtonId)Enum.Parse(typeof(EVRButtonId), steamVRDropdown.Dropdown2.options[opIndex].text);
						key.ID = key.ID_SteamVR.ToString();
						key.ID_StartsWithJoystick = key.ID.StartsWith("joystick");
						key.AttemptedToFindKeyControl = false;
						key.OptionalKeyControl = null;
						key.AttemptedToFindButtonControl = false;
						key.OptionalButtonControl = null;
						PLInput.Instance.Clear_InputToControls_Cache();
					});
				}
			}
		}
		if (ActionToEdit.Axis == null)
		{
			return;
		}
		// Returning above when Axis is null means a null Axis list adds no axis elements, while
		// the key elements are kept.
		foreach (PLInputAxis axis in ActionToEdit.Axis)
		{
			if (!(axis.Type == "standard"))
			{
				continue;
			}
			// Built on the OculusVR double-dropdown prefab and stored in the axis list, not the
			// key list.
			ActionUIElementDoubleDropdown axisDropdown = new ActionUIElementDoubleDropdown();
			GameObject axisObject = UnityEngine.Object.Instantiate(ActionUIDoubleDropdownPrefab_OculusVR);
			axisObject.SetActive(value: true);
			axisObject.transform.parent = ActionGrid;
			axisObject.transform.localScale = Vector3.one;
			axisObject.transform.localRotation = Quaternion.identity;
			foreach (Transform child in axisObject.transform)
			{
				if (child.name == "DeviceDropdown")
				{
					axisDropdown.Dropdown = child.GetComponent<PLUI_Dropdown>();
				}
				if (child.name == "KeyDropdown")
				{
					axisDropdown.Dropdown2 = child.GetComponent<PLUI_Dropdown>();
				}
			}
			axisDropdown.Root = axisObject;
			axisDropdown.Label = axisObject.GetComponentInChildren<Text>();
			axisDropdown.axis = axis;
			DisplayedEditActionUIElementDropdown_Axis.Add(axisDropdown);
			DisplayedEditActionBaseElements.Add(axisDropdown);
			axisDropdown.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360f);
			axisDropdown.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
			axisDropdown.Root.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			axisDropdown.Label.resizeTextForBestFit = true;
			axisDropdown.Dropdown.ClearOptions();
			// Option 0 is "All" and options 1 to 8 are "Joystick 1" to "Joystick 8", so JoystickID
			// is used directly as the index. For example, JoystickID 3 selects "Joystick 3".
			axisDropdown.Dropdown.options.Add(new PLUI_Dropdown.OptionData("All", ""));
			for (int i = 0; i < 8; i++)
			{
				axisDropdown.Dropdown.options.Add(new PLUI_Dropdown.OptionData("Joystick " + (i + 1), ""));
			}
			// This selection is made before any listener is attached, so it does not write back to
			// the axis.
			axisDropdown.Dropdown.value = axis.JoystickID;
			axisDropdown.Dropdown.RefreshShownValue();
			axisDropdown.Dropdown.onValueChanged.AddListener(delegate(int opIndex)
			{
				axis.JoystickID = opIndex;
			});
			axisDropdown.Dropdown2.ClearOptions();
			// Ten axis options, indexed 0 to 9. Each defaults to "Axis " plus its index and is
			// replaced by the control's display name when PLInput finds a matching control for the
			// category's controller.
			for (int axisIndex = 0; axisIndex < 10; axisIndex++)
			{
				string text = PLLocalize.Localize("Axis ") + axisIndex;
				bool resultFoundControl = false;
				AxisControl axisControlFromNewUnityInput = PLInput.Instance.GetAxisControlFromNewUnityInput(axisIndex, ActionToEdit.m_Category.m_Controller, ref resultFoundControl);
				if (resultFoundControl && axisControlFromNewUnityInput != null)
				{
					text = axisControlFromNewUnityInput.displayName;
				}
				axisDropdown.Dropdown2.options.Add(new PLUI_Dropdown.OptionData(text, ""));
			}
			// The axis ID must parse as an integer. A non-numeric ID makes int.Parse throw and
			// stops the rebuild at this element.
			axisDropdown.Dropdown2.value = int.Parse(axis.ID);
			axisDropdown.Dropdown2.RefreshShownValue();
			axisDropdown.Dropdown2.onValueChanged.AddListener(delegate(int opIndex)
			{
				// The axis ID is stored as the decimal string of the chosen index, so picking
				// option 4 stores "4".
				axis.ID = opIndex.ToString();
			});
		}
	}

	/// <summary>
	/// Closing the edit panel goes through EditAction so its elements are destroyed, and then the
	/// bindings are saved to the file named by the InputBindingsFilename option.
	/// </summary>
	public void ClearEditAction()
	{
		EditAction(null);
		PLInput.Instance.SaveToXmlFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
	}

	/// <summary>
	/// Only clears the field. Update hides the axis panel next frame and sets its first-frame flag
	/// again.
	/// </summary>
	public void ClearEditAxis()
	{
		AxisToEdit = null;
		PLInput.Instance.SaveToXmlFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
	}

	public void ClearEditVirtualAxis()
	{
		Virtual_AxisToEdit = null;
		PLInput.Instance.SaveToXmlFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
	}

	/// <summary>
	/// Rebuilds the Steam Input controller entries from the current handles, sets up the selected
	/// and unselected button colours, hides all three edit panels, loads the settings controls and
	/// then shows the settings page.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		// Removing every Steam Input controller first means each Enter starts from the non-Steam
		// controllers and re-adds only the handles connected now, so repeated entries do not pile
		// up duplicates.
		PLInput.Instance.AllInputControllers.RemoveAll((PLInputController item) => item == null || item.SteamInput);
		// Handles whose input type is Unknown are skipped.
		InputHandle_t[] steamInputHandles = PLInput.Instance.GetSteamInputHandles();
		foreach (InputHandle_t item in steamInputHandles)
		{
			ESteamInputType inputTypeFromHandle = PLInput.Instance.GetInputTypeFromHandle(item);
			if (inputTypeFromHandle != ESteamInputType.k_ESteamInputType_Unknown)
			{
				string inputTypeString = GetInputTypeString(inputTypeFromHandle);
				PLInputController pLInputController = new PLInputController();
				pLInputController.m_Name = inputTypeString;
				pLInputController.SteamInput = true;
				pLInputController.InputHandle = item;
				pLInputController.m_Enabled = PLInput.Instance.HasInitSteamInput;
				// Inserting at index 1 keeps entry 0 first, and entry 0 is the one
				// ResetActiveCategory selects. Each handle goes to index 1, so later handles come
				// before earlier ones: handles A then B give [first, B, A, ...]. Index 1 requires
				// the list to hold at least one entry, otherwise Insert throws.
				PLInput.Instance.AllInputControllers.Insert(1, pLInputController);
			}
		}
		Page = 0;
		ControllerButtonColors_Unselected.normalColor = Color.black * 0.25f;
		ControllerButtonColors_Unselected.selectedColor = Color.black;
		ControllerButtonColors_Unselected.highlightedColor = Color.black;
		ControllerButtonColors_Unselected.colorMultiplier = 1f;
		// Selected buttons use the first ClassColors entry for their normal, highlighted and
		// selected states. Unselected buttons are quarter-strength black, turning full black when
		// highlighted or selected.
		ControllerButtonColors_Selected.normalColor = PLGlobal.Instance.ClassColors[0];
		ControllerButtonColors_Selected.highlightedColor = PLGlobal.Instance.ClassColors[0];
		ControllerButtonColors_Selected.selectedColor = PLGlobal.Instance.ClassColors[0];
		ControllerButtonColors_Selected.colorMultiplier = 1f;
		PLGlobal.SafeGameObjectSetActive(AxisVisuals, active: false);
		PLGlobal.SafeGameObjectSetActive(ActionVisuals, active: false);
		PLGlobal.SafeGameObjectSetActive(Virtual_AxisVisuals, active: false);
		// This chooses the first controller and category and discards stale buttons. The next line
		// then clears the controller, so the menu opens on the settings page while the category
		// stays remembered.
		ResetActiveCategory();
		ResetUIToSettings();
		CurrentDisplayedController = null;
	}

	/// <summary>
	/// Selects controller 0 and that controller's first category in AllInputCategories order, then
	/// destroys all controller and category buttons so HandleCategoryButtons and
	/// HandleControllerButtons rebuild them. With no controllers the current selection is kept, and
	/// only the buttons are discarded.
	/// </summary>
	public void ResetActiveCategory()
	{
		if (PLInput.Instance.AllInputControllers.Count > 0)
		{
			CurrentDisplayedController = PLInput.Instance.AllInputControllers[0];
		}
		if (CurrentDisplayedController != null)
		{
			foreach (PLInputCategory allInputCategory in PLInput.Instance.AllInputCategories)
			{
				if (allInputCategory.m_Controller == CurrentDisplayedController)
				{
					CurrentDisplayedCategory = allInputCategory;
					break;
				}
			}
		}
		// Object.Destroy is deferred to the end of the frame, but the lists are cleared at once so
		// lookups no longer find these elements.
		foreach (CategoryButtonElement displayedCategoryElement in DisplayedCategoryElements)
		{
			UnityEngine.Object.Destroy(displayedCategoryElement.Root);
		}
		foreach (ControllerButtonElement displayedControllerElement in DisplayedControllerElements)
		{
			UnityEngine.Object.Destroy(displayedControllerElement.Root);
		}
		DisplayedCategoryElements.Clear();
		DisplayedControllerElements.Clear();
	}

	/// <summary>
	/// Keeps one button for each category of the selected controller. Missing buttons are created
	/// and existing ones are reused, with their labels refreshed. Buttons whose category no longer
	/// belongs to that controller are destroyed, and the button for CurrentDisplayedCategory gets
	/// the selected colours. Positions are set later in HandleControllerButtons.
	/// </summary>
	private void HandleCategoryButtons()
	{
		foreach (PLInputCategory category in PLInput.Instance.AllInputCategories)
		{
			if (category.m_Controller != CurrentDisplayedController)
			{
				continue;
			}
			CategoryButtonElement categoryButtonElement = GetElementForCategory(category);
			if (categoryButtonElement == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(CategoryButtonPrefab);
				gameObject.transform.SetParent(ControllerGrid);
				gameObject.SetActive(value: true);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localRotation = Quaternion.identity;
				categoryButtonElement = new CategoryButtonElement();
				categoryButtonElement.Root = gameObject;
				categoryButtonElement.Label = gameObject.GetComponentInChildren<Text>();
				categoryButtonElement.Button = gameObject.GetComponent<Button>();
				categoryButtonElement.Category = category;
				categoryButtonElement.Button.onClick.AddListener(delegate
				{
					CurrentDisplayedCategory = category;
				});
				DisplayedCategoryElements.Add(categoryButtonElement);
			}
			PLGlobal.SafeLabelSetText(categoryButtonElement.Label, PLLocalize.Localize(category.m_Name));
		}
		// Stale buttons are collected into a separate list first because DisplayedCategoryElements
		// cannot be modified while it is being enumerated.
		List<CategoryButtonElement> staleElements = new List<CategoryButtonElement>();
		foreach (CategoryButtonElement displayedCategoryElement in DisplayedCategoryElements)
		{
			bool found = false;
			foreach (PLInputCategory otherCategory in PLInput.Instance.AllInputCategories)
			{
				if (otherCategory.m_Controller == CurrentDisplayedController && displayedCategoryElement.Category == otherCategory)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				staleElements.Add(displayedCategoryElement);
			}
		}
		foreach (CategoryButtonElement item in staleElements)
		{
			UnityEngine.Object.Destroy(item.Root);
			DisplayedCategoryElements.Remove(item);
		}
		foreach (CategoryButtonElement element in DisplayedCategoryElements)
		{
			if (element.Category == CurrentDisplayedCategory)
			{
				element.Button.colors = ControllerButtonColors_Selected;
			}
			else
			{
				element.Button.colors = ControllerButtonColors_Unselected;
			}
		}
	}

	/// <summary>
	/// Linear search by reference. Returns null when the category has no button yet.
	/// </summary>
	private CategoryButtonElement GetElementForCategory(PLInputCategory category)
	{
		foreach (CategoryButtonElement displayedCategoryElement in DisplayedCategoryElements)
		{
			if (displayedCategoryElement.Category == category)
			{
				return displayedCategoryElement;
			}
		}
		return null;
	}

	/// <summary>
	/// Steam Input controllers are shown only once Steam Input has started. The native "PS4
	/// Controller" and "Xbox One Controller" entries are hidden in that case so a pad is not listed
	/// twice. "SteamVR" follows PLSteamVR_AllPlatforms.enabled, and every other name, including
	/// null, is shown.
	/// </summary>
	private bool ShouldShowController(PLInputController controller)
	{
		if (controller.SteamInput)
		{
			return PLInput.Instance.HasInitSteamInput;
		}
		string name = controller.m_Name;
		if (name != null)
		{
			switch (name)
			{
			case "Keyboard + Mouse":
				return true;
			case "SteamVR":
				return PLSteamVR_AllPlatforms.enabled;
			case "PS4 Controller":
				return !PLInput.Instance.HasInitSteamInput;
			case "Xbox One Controller":
				return !PLInput.Instance.HasInitSteamInput;
			}
		}
		return true;
	}

	/// <summary>
	/// Maps known Steam input types to localized display names. Any other type falls back to its
	/// raw enum name.
	/// </summary>
	public string GetInputTypeString(ESteamInputType inputType)
	{
		switch (inputType)
		{
		case ESteamInputType.k_ESteamInputType_PS5Controller:
			return PLLocalize.Localize("PS5 Controller");
		case ESteamInputType.k_ESteamInputType_PS4Controller:
			return PLLocalize.Localize("PS4 Controller");
		case ESteamInputType.k_ESteamInputType_PS3Controller:
			return PLLocalize.Localize("PS3 Controller");
		case ESteamInputType.k_ESteamInputType_XBoxOneController:
			return PLLocalize.Localize("Xbox One Controller");
		case ESteamInputType.k_ESteamInputType_XBox360Controller:
			return PLLocalize.Localize("Xbox 360 Controller");
		case ESteamInputType.k_ESteamInputType_SteamDeckController:
			return PLLocalize.Localize("Steam Deck");
		case ESteamInputType.k_ESteamInputType_SteamController:
			return PLLocalize.Localize("Steam Controller");
		default:
			return inputType.ToString();
		}
	}

	/// <summary>
	/// Creates, labels and stacks controller buttons top-down starting at y = 0, with each
	/// controller taking 55 units. The selected controller also gets 20 units of gap plus 30 units
	/// for each category, and its category buttons are placed in that gap. With two controllers
	/// where the first is selected and has three categories, the controller sits at 0, the
	/// categories at -50, -80 and -110, and the second controller at -165.
	/// </summary>
	private void HandleControllerButtons()
	{
		float num = 0f;
		foreach (PLInputController allInputController in PLInput.Instance.AllInputControllers)
		{
			// "Oculus Touch" never gets a button, and neither does a controller that
			// ShouldShowController rejects.
			if (allInputController == null || allInputController.m_Name == "Oculus Touch" || !ShouldShowController(allInputController))
			{
				continue;
			}
			ControllerButtonElement controllerButtonElement = GetDisplayingControllerElement(allInputController);
			if (controllerButtonElement == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(ControllerButtonPrefab);
				gameObject.transform.SetParent(ControllerGrid);
				gameObject.SetActive(value: true);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localRotation = Quaternion.identity;
				controllerButtonElement = new ControllerButtonElement();
				controllerButtonElement.Root = gameObject;
				controllerButtonElement.Label = gameObject.GetComponentInChildren<Text>();
				controllerButtonElement.Button = gameObject.GetComponent<Button>();
				controllerButtonElement.Controller = allInputController;
				// The toggle starts at the enabled state. Update keeps it in sync through
				// SetIsOnWithoutNotify so those updates do not fire the listener.
				controllerButtonElement.Toggle = gameObject.GetComponentInChildren<Toggle>();
				controllerButtonElement.Toggle.isOn = allInputController.m_Enabled;
				// Keyboard + Mouse, SteamVR and Steam Input controllers cannot be disabled from
				// this toggle.
				if (allInputController.m_Name == "Keyboard + Mouse" || allInputController.m_Name == "SteamVR" || allInputController.SteamInput)
				{
					controllerButtonElement.Toggle.interactable = false;
				}
				controllerButtonElement.Toggle.onValueChanged.AddListener(delegate
				{
					// The listener flips the flag instead of reading the toggle value, so it
					// relies on the toggle and the flag being in sync. It then drops cached
					// controls and saves the bindings file.
					allInputController.m_Enabled = !allInputController.m_Enabled;
					PLInput.Instance.Clear_InputToControls_Cache();
					PLInput.Instance.SaveToXmlFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
				});
				// A SteamVR button opens SteamVR's binding UI, but only when SteamVR is both
				// enabled and active. A Steam Input button opens Steam's binding panel for its
				// handle. Any other button selects that controller, which shows its key-binding
				// page.
				controllerButtonElement.Button.onClick.AddListener(delegate
				{
					if (allInputController.m_Name == "SteamVR")
					{
						if (SteamVR.enabled && SteamVR.active)
						{
							SteamVR_Input.OpenBindingUI();
						}
					}
					else if (allInputController.SteamInput)
					{
						SteamInput.ShowBindingPanel(allInputController.InputHandle);
					}
					else
					{
						CurrentDisplayedController = allInputController;
					}
				});
				DisplayedControllerElements.Add(controllerButtonElement);
			}
			// A Steam controller with a non-zero handle is relabelled from Steam's live input type
			// each frame. Others show their localized stored name.
			if (allInputController.SteamInput && allInputController.InputHandle.m_InputHandle != 0L)
			{
				PLGlobal.SafeLabelSetText(controllerButtonElement.Label, GetInputTypeString(SteamInput.GetInputTypeForHandle(allInputController.InputHandle)));
			}
			else
			{
				PLGlobal.SafeLabelSetText(controllerButtonElement.Label, PLLocalize.Localize(allInputController.m_Name));
			}
			controllerButtonElement.Root.transform.localPosition = new Vector3(0f, num, 0f);
			controllerButtonElement.Toggle.SetIsOnWithoutNotify(allInputController.m_Enabled);
			if (controllerButtonElement.Controller == CurrentDisplayedController)
			{
				num -= 20f;
				foreach (CategoryButtonElement displayedCategoryElement in DisplayedCategoryElements)
				{
					num -= 30f;
					displayedCategoryElement.Root.transform.localPosition = new Vector3(0f, num, 0f);
				}
			}
			num -= 55f;
		}
		// Colours are applied to every existing button, including buttons of controllers skipped
		// this frame by ShouldShowController.
		foreach (ControllerButtonElement displayedControllerElement in DisplayedControllerElements)
		{
			if (displayedControllerElement.Controller == CurrentDisplayedController)
			{
				displayedControllerElement.Button.colors = ControllerButtonColors_Selected;
			}
			else
			{
				displayedControllerElement.Button.colors = ControllerButtonColors_Unselected;
			}
		}
	}

	/// <summary>
	/// Linear search by controller reference. Returns null when that controller has no button yet.
	/// </summary>
	private ControllerButtonElement GetDisplayingControllerElement(PLInputController controller)
	{
		foreach (ControllerButtonElement displayedControllerElement in DisplayedControllerElements)
		{
			if (displayedControllerElement.Controller == controller)
			{
				return displayedControllerElement;
			}
		}
		return null;
	}

	/// <summary>
	/// The argument to RecreateDefaultBindings is passed through unchanged. ResetActiveCategory
	/// then drops buttons built for the previous controllers and categories, and the next Update
	/// rebuilds them.
	/// </summary>
	public void ClickResetBindings()
	{
		PLInput.Instance.RecreateDefaultBindings(true);
		ResetActiveCategory();
	}

	/// <summary>
	/// Both profile buttons push a separate menu onto the main menu stack and do not leave this
	/// one.
	/// </summary>
	public void ClickSaveProfile()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLSaveInputBindingsMenu());
	}

	public void ClickLoadProfile()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLInputSelectBindingsFileMenu());
	}

	/// <summary>
	/// Adds a small "edit axis" button as a child of a key button, 250 units to its right and 110
	/// by 70 in size. Clicking it opens the virtual-axis panel for that key and its controller.
	/// Because it is a child of the key button's root, destroying that root removes it too.
	/// </summary>
	public void CreateOptionalVirtualButtonAxisButton(ActionUIElementButton uiButton)
	{
		ActionUIElementButton actionUIElementButton = new ActionUIElementButton();
		GameObject obj = UnityEngine.Object.Instantiate(ActionUIButtonPrefab);
		obj.SetActive(value: true);
		obj.transform.parent = uiButton.Root.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localPosition = new Vector3(250f, 0f);
		actionUIElementButton.Root = obj;
		actionUIElementButton.Label = obj.GetComponentInChildren<Text>();
		actionUIElementButton.Button = obj.GetComponentInChildren<Button>();
		actionUIElementButton.Label.text = PLLocalize.Localize("edit axis");
		actionUIElementButton.Label.fontSize = 18;
		actionUIElementButton.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 110f);
		actionUIElementButton.Root.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);
		actionUIElementButton.Button.onClick.AddListener(delegate
		{
			Virtual_AxisToEdit = uiButton.key;
			Virtual_AxisToEdit_Controller = uiButton.controller;
		});
		uiButton.Optional_EditVirtualAxisSettingsButton = actionUIElementButton;
	}

	/// <summary>
	/// Copies the stored options into the settings controls. Update writes them back every visible
	/// frame, so this runs on Enter before any write can overwrite the stored values.
	/// </summary>
	private void ResetUIToSettings()
	{
		MouseSen_Foot.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Foot");
		MouseSen_Pilot.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Piloting");
		MouseSen_Turret.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Turret");
		JoystickSensitivity.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("JoystickSensitivity");
		MouseScrollwheelSens.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("ScrollwheelSensitivity");
		JoystickSensitivityVirtualCursor.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("JoystickSensitivityVirtualCursor");
		// Either "True" (bool.TrueString) or lowercase "true" turns these toggles on. Update
		// writes the lowercase form for these four keys.
		InvertY_Foot.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Foot") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Foot") == "true";
		InvertY_Turret.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Turret") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Turret") == "true";
		InvertMouseY_Piloting.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Piloting") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Piloting") == "true";
		VirtualCursor.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("UseVirtualCursor") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("UseVirtualCursor") == "true";
		// BoostDoubleTapEnabled and Sprint_UseToggle count only "True" as on. Update writes them
		// with bool.TrueString and bool.ToString, which both give "True".
		PilotBoost_DoubleTap.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("BoostDoubleTapEnabled") == bool.TrueString;
		// These two are stored as "1" and "0". Any value other than 1 turns the toggle off.
		TurretCameraSmoothing.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TurretCameraSmoothing") == 1;
		RawMouseInput.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RawMouseInput") == 1;
		Sprint_UseToggle.isOn = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Sprint_UseToggle") == bool.TrueString;
	}

	/// <summary>
	/// Sound only. Persisting slider values happens in Update.
	/// </summary>
	public void ValueChangeCheck()
	{
		PLMusic.PostEvent("play_titlemenu_ui_hover", base.gameObject);
	}

	/// <summary>
	/// Runs each frame. It first finishes a pending virtual-axis scan, even while the menu is
	/// hidden. When the menu is visible it then switches view, persists settings, repairs the
	/// category selection, maintains the controller and category buttons, drives the three edit
	/// panels and lays out the current page of the action list.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		// Polls only while a ListenForKey scan is still open for keyLastScannedFor. An empty
		// result means no axis has moved yet.
		if (PLInput.Instance.IsScanning && keyLastScannedFor != null && keyLastScannedFor.IsScanning)
		{
			string text = PLInput.Instance.ScanForActiveVirtualAxis();
			// On a hit, both scanning flags are cleared before the ID is written, which also makes
			// KeyCodeHandler ignore the rest of that key scan.
			if (text != "")
			{
				keyLastScannedFor.IsScanning = false;
				PLInput.Instance.IsScanning = false;
				keyLastScannedFor.ID = text;
				keyLastScannedFor.ResetAxisBasedKeyState();
				keyLastScannedFor.ID_Upper = text.ToUpper();
				keyLastScannedFor.OptionalButtonControl = null;
				keyLastScannedFor.AttemptedToFindButtonControl = false;
				keyLastScannedFor.OptionalKeyControl = null;
				keyLastScannedFor.AttemptedToFindKeyControl = false;
				PLInput.Instance.Clear_InputToControls_Cache();
				keyLastScannedFor = null;
			}
		}
		// Nothing below runs while the menu's Visuals object is inactive.
		if (!Visuals.activeSelf)
		{
			return;
		}
		// Exactly one of the two roots is active: settings when no controller is selected, key
		// bindings otherwise.
		PLGlobal.SafeGameObjectSetActive(SettingsRoot, CurrentDisplayedController == null);
		PLGlobal.SafeGameObjectSetActive(KeybindingsRoot, CurrentDisplayedController != null);
		// Slider values go into the options store every frame, and each label shows the value as a
		// rounded percentage. For example, 0.756 is shown as "76%".
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("MouseSensitivity_Foot", MouseSen_Foot.value);
		MouseSen_FootLabel.text = Mathf.RoundToInt(MouseSen_Foot.value * 100f) + "%";
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("MouseSensitivity_Piloting", MouseSen_Pilot.value);
		MouseSen_PilotLabel.text = Mathf.RoundToInt(MouseSen_Pilot.value * 100f) + "%";
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("MouseSensitivity_Turret", MouseSen_Turret.value);
		MouseSen_TurretLabel.text = Mathf.RoundToInt(MouseSen_Turret.value * 100f) + "%";
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("JoystickSensitivity", JoystickSensitivity.value);
		JoystickSensitivity_Label.text = Mathf.RoundToInt(JoystickSensitivity.value * 100f) + "%";
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("ScrollwheelSensitivity", MouseScrollwheelSens.value);
		MouseScrollwheelSens_Label.text = Mathf.RoundToInt(MouseScrollwheelSens.value * 100f) + "%";
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("JoystickSensitivityVirtualCursor", JoystickSensitivityVirtualCursor.value);
		JoystickSensitivityVirtualCursor_Label.text = Mathf.RoundToInt(JoystickSensitivityVirtualCursor.value * 100f) + "%";
		// These keys are written as lowercase "true" or "false", which ResetUIToSettings accepts.
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("InvertMouseY_Turret", (!InvertY_Turret.isOn) ? "false" : "true");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("InvertMouseY_Piloting", (!InvertMouseY_Piloting.isOn) ? "false" : "true");
		// bool.ToString writes "True" or "False", which matches the check in ResetUIToSettings.
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Sprint_UseToggle", Sprint_UseToggle.isOn.ToString());
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("InvertMouseY_Foot", (!InvertY_Foot.isOn) ? "false" : "true");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("UseVirtualCursor", (!VirtualCursor.isOn) ? "false" : "true");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TurretCameraSmoothing", (!TurretCameraSmoothing.isOn) ? "0" : "1");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("RawMouseInput", (!RawMouseInput.isOn) ? "0" : "1");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("BoostDoubleTapEnabled", (!PilotBoost_DoubleTap.isOn) ? bool.FalseString : bool.TrueString);
		// When the controller changed and the remembered category belongs to another controller,
		// this switches to the first category of the new controller.
		if (CurrentDisplayedController != null && CurrentDisplayedCategory != null && CurrentDisplayedCategory.m_Controller != CurrentDisplayedController)
		{
			foreach (PLInputCategory allInputCategory in PLInput.Instance.AllInputCategories)
			{
				if (allInputCategory.m_Controller == CurrentDisplayedController)
				{
					CurrentDisplayedCategory = allInputCategory;
					break;
				}
			}
		}
		// Dropping the category when no controller is selected makes the action list below match
		// nothing, so its rows are removed as stale.
		if (CurrentDisplayedController == null)
		{
			CurrentDisplayedCategory = null;
		}
		// Covers a controller chosen while no category was remembered. If the controller owns no
		// categories, the category stays null.
		if (CurrentDisplayedController != null && CurrentDisplayedCategory == null)
		{
			foreach (PLInputCategory category in PLInput.Instance.AllInputCategories)
			{
				if (category.m_Controller == CurrentDisplayedController)
				{
					CurrentDisplayedCategory = category;
					break;
				}
			}
		}
		// When nothing valid inside this menu is selected, the first category button is selected,
		// so controller or keyboard navigation has a starting point.
		if (DisplayedCategoryElements.Count > 0 && !PLInput.Instance.ValidSelectedGameObject(Visuals.transform))
		{
			PLInput.Instance.SetSelectedGameObject(DisplayedCategoryElements[0].Root, 5f);
		}
		// Action rows start at the top left (x = -205, y = 330). actionIndex counts every visible
		// action of the category and ends as the last zero-based index, or -1 when there are none.
		float num = 330f;
		float x = -205f;
		int actionIndex = -1;
		// Categories are handled before controllers, so category buttons created this frame are
		// positioned in the same frame.
		HandleCategoryButtons();
		HandleControllerButtons();
		PLGlobal.SafeGameObjectSetActive(ActionVisuals, ActionToEdit != null);
		PLGlobal.SafeGameObjectSetActive(AxisVisuals, AxisToEdit != null);
		PLGlobal.SafeGameObjectSetActive(Virtual_AxisVisuals, Virtual_AxisToEdit != null);
		// The panel is active only while ActionToEdit is non-null, which makes the dereference
		// below possible.
		if (ActionVisuals.activeSelf)
		{
			ActionName.text = ActionToEdit.Name;
			float spacing = 110f;
			// Elements are centred around y = 0 at 110-unit spacing. Three elements start at 3 ×
			// 110 × 0.5 = 165 and sit at 165, 55 and -55.
			float y = (float)DisplayedEditActionBaseElements.Count * spacing * 0.5f;
			foreach (ActionUIElementBase displayedEditActionBaseElement in DisplayedEditActionBaseElements)
			{
				displayedEditActionBaseElement.Root.transform.localPosition = new Vector3(0f, y, 0f);
				y -= spacing;
			}
			foreach (ActionUIElementButton displayedEditActionUIElementButtons_Key in DisplayedEditActionUIElementButtons_Keys)
			{
				displayedEditActionUIElementButtons_Key.Label.text = PLInput.Instance.GetReadableKeyString(displayedEditActionUIElementButtons_Key.key, displayedEditActionUIElementButtons_Key.controller);
				// Axis-based keys get an "edit axis" button and other keys lose theirs. This is
				// checked every frame because a rebind can change which kind of key it is.
				if (displayedEditActionUIElementButtons_Key.key.IsAxisBasedKey())
				{
					if (displayedEditActionUIElementButtons_Key.Optional_EditVirtualAxisSettingsButton == null)
					{
						CreateOptionalVirtualButtonAxisButton(displayedEditActionUIElementButtons_Key);
					}
				}
				else if (displayedEditActionUIElementButtons_Key.Optional_EditVirtualAxisSettingsButton != null)
				{
					UnityEngine.Object.Destroy(displayedEditActionUIElementButtons_Key.Optional_EditVirtualAxisSettingsButton.Root);
					displayedEditActionUIElementButtons_Key.Optional_EditVirtualAxisSettingsButton = null;
				}
			}
		}
		// The first visible frame copies the key's settings into the sliders. Every later frame
		// copies the sliders back into the key and shows a live preview to one decimal.
		if (Virtual_AxisVisuals.activeSelf)
		{
			if (firstFrameShowingNewVirtualAxisVisuals)
			{
				firstFrameShowingNewVirtualAxisVisuals = false;
				Virtual_AxisSensitivity.value = Virtual_AxisToEdit.Sensitivity;
				Virtual_AxisOffset.value = Virtual_AxisToEdit.Offset;
				Virtual_AxisInvert.isOn = Virtual_AxisToEdit.Invert;
			}
			Virtual_AxisName.text = PLInput.Instance.GetReadableKeyString(Virtual_AxisToEdit, Virtual_AxisToEdit_Controller);
			PLInputAction actionForKey = PLInput.Instance.GetActionForKey(Virtual_AxisToEdit);
			if (actionForKey != null)
			{
				Virtual_ActionName.text = actionForKey.Name;
				// Sensitivity and offset are shown as percentages with no decimals, so 1.25 is
				// shown as "125%".
				Virtual_AxisToEdit.Sensitivity = Virtual_AxisSensitivity.value;
				Virtual_SensitivityValue.text = (Virtual_AxisSensitivity.value * 100f).ToString("0") + "%";
				Virtual_AxisToEdit.Offset = Virtual_AxisOffset.value;
				Virtual_OffsetValue.text = (Virtual_AxisOffset.value * 100f).ToString("0") + "%";
				Virtual_AxisToEdit.Invert = Virtual_AxisInvert.isOn;
				Virtual_PreviewValue.text = PLInput.Instance.GetSubAxisValue(Virtual_AxisToEdit, Virtual_AxisToEdit_Controller).ToString("0.0");
			}
			else
			{
				// A key no longer owned by any action closes the panel on the next frame.
				Virtual_AxisToEdit = null;
			}
		}
		else
		{
			// While the panel is hidden this stays true, so opening it again reloads values from
			// the edited key.
			firstFrameShowingNewVirtualAxisVisuals = true;
		}
		if (AxisVisuals.activeSelf)
		{
			// On the first visible frame the axis and joystick dropdowns are rebuilt and the
			// sliders are loaded from AxisToEdit. After that, each frame writes the controls back
			// into the axis.
			if (firstFrameShowingNewAxisVisuals)
			{
				firstFrameShowingNewAxisVisuals = false;
				AxisDropdown.ClearOptions();
				// Option j is labelled "Axis " plus j + 1 unless a control name is found, so the
				// stored ID 0 is shown as "Axis 1". int.Parse of the ID must succeed.
				for (int j = 0; j < 10; j++)
				{
					string axisLabel = PLLocalize.Localize("Axis ") + (j + 1);
					bool resultFoundControl = false;
					AxisControl axisControlFromNewUnityInput = PLInput.Instance.GetAxisControlFromNewUnityInput(j, AxisToEdit_Controller, ref resultFoundControl);
					if (resultFoundControl && axisControlFromNewUnityInput != null)
					{
						axisLabel = axisControlFromNewUnityInput.displayName;
					}
					AxisDropdown.options.Add(new PLUI_Dropdown.OptionData(axisLabel, ""));
				}
				AxisDropdown.value = int.Parse(AxisToEdit.ID);
				AxisDropdown.RefreshShownValue();
				JoystickDropdown.ClearOptions();
				// For "oculusvr" the joystick dropdown lists OVRInput.Controller names, for
				// "steamvr" it stays empty, and for other types it lists "All" followed by
				// Joystick 1 to 8.
				if (AxisToEdit.Type == "oculusvr")
				{
					string[] names = Enum.GetNames(typeof(OVRInput.Controller));
					int index = 0;
					foreach (string item in names)
					{
						JoystickDropdown.options.Add(new PLUI_Dropdown.OptionData(item, ""));
						if (AxisToEdit.DEVICE_OculusVR.ToString() == item)
						{
							JoystickDropdown.value = index;
						}
						index++;
					}
				}
				else if (!(AxisToEdit.Type == "steamvr"))
				{
					// Index 0 is "All" and index n is "Joystick n", matching JoystickID directly.
					JoystickDropdown.options.Add(new PLUI_Dropdown.OptionData(PLLocalize.Localize("All"), ""));
					for (int k = 0; k < 8; k++)
					{
						JoystickDropdown.options.Add(new PLUI_Dropdown.OptionData(PLLocalize.Localize("Joystick ") + (k + 1), ""));
					}
					JoystickDropdown.value = AxisToEdit.JoystickID;
				}
				JoystickDropdown.RefreshShownValue();
				AxisSensitivity.value = AxisToEdit.Sensitivity;
				AxisOffset.value = AxisToEdit.Offset;
				AxisInvert.isOn = AxisToEdit.Invert;
			}
			// An axis not owned by any action closes the panel on the next frame.
			PLInputAction actionForAxis = PLInput.Instance.GetActionForAxis(AxisToEdit);
			if (actionForAxis != null)
			{
				AxisName.text = actionForAxis.Name;
				AxisToEdit.Sensitivity = AxisSensitivity.value;
				SensitivityValue.text = (AxisSensitivity.value * 100f).ToString("0") + "%";
				AxisToEdit.Offset = AxisOffset.value;
				OffsetValue.text = (AxisOffset.value * 100f).ToString("0") + "%";
				AxisToEdit.Invert = AxisInvert.isOn;
				PreviewValue.text = PLInput.Instance.GetSubAxisValue(AxisToEdit, AxisToEdit_Controller).ToString("0.0");
				// The axis ID is always rewritten from the dropdown index, so picking "Axis 3"
				// (index 2) stores "2".
				AxisToEdit.ID = AxisDropdown.value.ToString();
				// The Oculus device is parsed from the selected option text. The joystick index is
				// copied only for types other than oculusvr and steamvr.
				if (AxisToEdit.Type == "oculusvr")
				{
					AxisToEdit.DEVICE_OculusVR = (OVRInput.Controller)Enum.Parse(typeof(OVRInput.Controller), JoystickDropdown.options[JoystickDropdown.value].text);
				}
				else if (!(AxisToEdit.Type == "steamvr"))
				{
					AxisToEdit.JoystickID = JoystickDropdown.value;
				}
			}
			else
			{
				AxisToEdit = null;
			}
		}
		else
		{
			// Reset while hidden so the next opening rebuilds the dropdowns for whichever axis is
			// selected then.
			firstFrameShowingNewAxisVisuals = true;
		}
		// Pages through the visible actions of the current category, 18 per page. Rows outside the
		// page are deactivated but kept. Rows on the page are created if missing, relabelled and
		// placed in two columns of nine.
		foreach (PLInputAction allInputAction in PLInput.Instance.AllInputActions)
		{
			if (allInputAction.m_Category != CurrentDisplayedCategory || allInputAction.Hidden)
			{
				continue;
			}
			actionIndex++;
			ActionUIElement actionElement = GetUIElementFor_InputAction(allInputAction);
			// For page 1, actionIndex 18 to 35 is shown, and every other index only has its row
			// hidden.
			if (actionIndex < Page * 18 || actionIndex >= (Page + 1) * 18)
			{
				if (actionElement != null)
				{
					PLGlobal.SafeGameObjectSetActive(actionElement.Root, active: false);
				}
				continue;
			}
			// A row is built once, with a button for the first key and a button for the first
			// axis. Clicking the key button opens the edit-action panel, and clicking the axis
			// button opens the axis panel.
			if (actionElement == null)
			{
				actionElement = new ActionUIElement();
				GameObject obj = UnityEngine.Object.Instantiate(ActionUIElementPrefab);
				obj.SetActive(value: true);
				obj.transform.parent = ActionBG;
				obj.transform.localScale = Vector3.one;
				obj.transform.localRotation = Quaternion.identity;
				actionElement.Root = obj;
				actionElement.Label = obj.GetComponentInChildren<Text>();
				actionElement.Action = allInputAction;
				if (allInputAction.Keys != null)
				{
					// The break at the end of this loop makes only the first key get a summary
					// button. Every key is still editable from the edit-action panel.
					foreach (PLInputKey key in allInputAction.Keys)
					{
						ActionUIElementButton actionUIElementButton = new ActionUIElementButton();
						GameObject keyButtonObject = UnityEngine.Object.Instantiate(ActionUIButtonPrefab);
						keyButtonObject.SetActive(value: true);
						keyButtonObject.transform.parent = actionElement.Root.transform;
						keyButtonObject.transform.localScale = Vector3.one;
						keyButtonObject.transform.localRotation = Quaternion.identity;
						actionUIElementButton.Button = keyButtonObject.GetComponentInChildren<Button>();
						actionUIElementButton.Root = keyButtonObject;
						actionUIElementButton.Label = keyButtonObject.GetComponentInChildren<Text>();
						actionUIElementButton.key = key;
						actionUIElementButton.controller = allInputAction.m_Category.m_Controller;
						actionElement.Buttons.Add(actionUIElementButton);
						actionUIElementButton.Button.onClick.AddListener(delegate
						{
							EditAction(allInputAction);
						});
						break;
					}
				}
				if (allInputAction.Axis != null)
				{
					foreach (PLInputAxis axis in allInputAction.Axis)
					{
						ActionUIElementButton axisButton = new ActionUIElementButton();
						GameObject axisButtonObject = UnityEngine.Object.Instantiate(ActionUIButtonPrefab);
						axisButtonObject.SetActive(value: true);
						axisButtonObject.transform.parent = actionElement.Root.transform;
						axisButtonObject.transform.localScale = Vector3.one;
						axisButtonObject.transform.localRotation = Quaternion.identity;
						axisButton.Button = axisButtonObject.GetComponentInChildren<Button>();
						axisButton.Root = axisButtonObject;
						axisButton.Label = axisButtonObject.GetComponentInChildren<Text>();
						axisButton.axis = axis;
						axisButton.controller = allInputAction.m_Category.m_Controller;
						actionElement.Buttons.Add(axisButton);
						axisButton.Button.onClick.AddListener(delegate
						{
							AxisToEdit = axis;
							AxisToEdit_Controller = allInputAction.m_Category.m_Controller;
						});
						break;
					}
				}
				DisplayedActionUIElements.Add(actionElement);
			}
			// Labels are refreshed every frame so rebinds show up at once.
			actionElement.Label.text = PLLocalize.Localize(actionElement.Action.Name);
			// Axis buttons are placed from x = 150 leftward in 90-unit steps. The key button's
			// label is refreshed and then skips placement through the continue.
			float buttonX = 150f;
			foreach (ActionUIElementButton button in actionElement.Buttons)
			{
				if (button.key != null)
				{
					button.Label.text = PLLocalize.Localize(PLInput.Instance.GetReadableKeyString(button.key, button.controller));
					continue;
				}
				if (button.axis != null)
				{
					bool foundAxisControl = false;
					// The axis ID is converted with GetAxisFromKeyID and looked up as a control on
					// the button's controller. When no control is found, the text falls back to a
					// joystick form or to the axis type.
					AxisControl axisControl = PLInput.Instance.GetAxisControlFromNewUnityInput(PLInput.Instance.GetAxisFromKeyID(button.axis.ID), button.controller, ref foundAxisControl);
					if (foundAxisControl && axisControl != null)
					{
						button.Label.text = PLLocalize.Localize(axisControl.displayName);
					}
					else if (button.axis.Type == "joystick")
					{
						// JoystickID 0 means all joysticks. For other values the label shows
						// JoystickID - 1, so JoystickID 3 with ID "2" reads "joy(2)axis(2)".
						if (button.axis.JoystickID == 0)
						{
							button.Label.text = PLLocalize.Localize("joy(all)axis(") + button.axis.ID + ")";
						}
						else
						{
							button.Label.text = PLLocalize.Localize("joy(") + (button.axis.JoystickID - 1) + PLLocalize.Localize(")axis(") + button.axis.ID + ")";
						}
					}
					else
					{
						button.Label.text = button.axis.Type + PLLocalize.Localize(" axis");
					}
				}
				button.Root.transform.localPosition = new Vector3(buttonX, 0f);
				buttonX -= 90f;
			}
			// Each row sits 70 units below the previous one. A row is placed at y = 330, 260, and
			// so on down to -230, and after that row y becomes -300, which is below -290, so the
			// next row starts a new column 410 units to the right. That gives nine rows per
			// column.
			actionElement.Root.transform.localPosition = new Vector3(x, num);
			num -= 70f;
			// Only the columns at x = -205 and x = 205 are under 300, so a third column would be
			// hidden. With 18 rows per page it is never reached.
			PLGlobal.SafeGameObjectSetActive(actionElement.Root, x < 300f);
			if (num < -290f)
			{
				x += 410f;
				num = 330f;
			}
		}
		// Removes rows whose action left the current category or became hidden, for example after
		// a category switch. Rows are collected first and removed afterwards to avoid changing the
		// list while it is enumerated.
		List<ActionUIElement> staleElements = new List<ActionUIElement>();
		foreach (ActionUIElement displayedActionUIElement in DisplayedActionUIElements)
		{
			bool stillShown = false;
			foreach (PLInputAction action in PLInput.Instance.AllInputActions)
			{
				if (action.m_Category == CurrentDisplayedCategory && !action.Hidden && action == displayedActionUIElement.Action)
				{
					stillShown = true;
					break;
				}
			}
			if (!stillShown)
			{
				staleElements.Add(displayedActionUIElement);
			}
		}
		foreach (ActionUIElement staleElement in staleElements)
		{
			UnityEngine.Object.Destroy(staleElement.Root);
			DisplayedActionUIElements.Remove(staleElement);
		}
		// Integer division gives the last zero-based page. 18 actions (last index 17) give 0, 19
		// give 1, and no actions (index -1) give 0.
		int lastPage = actionIndex / 18;
		if (Page < 0)
		{
			Page = lastPage - 1;
		}
		// Moving past the last page wraps back to page 0.
		if (Page > lastPage)
		{
			Page = 0;
		}
		// Shown one-based, for example "1/2". The navigation arrows appear only when a next or
		// previous page exists.
		PageInfo.text = (Page + 1) + "/" + (lastPage + 1);
		PLGlobal.SafeGameObjectSetActive(RightNav, Page < lastPage);
		PLGlobal.SafeGameObjectSetActive(LeftNav, Page > 0);
	}

	/// <summary>
	/// Linear search by action reference. Returns null when the action has no row yet.
	/// </summary>
	private ActionUIElement GetUIElementFor_InputAction(PLInputAction action)
	{
		foreach (ActionUIElement displayedActionUIElement in DisplayedActionUIElements)
		{
			if (displayedActionUIElement.Action == action)
			{
				return displayedActionUIElement;
			}
		}
		return null;
	}
}
