/*
 * Backs a VR settings menu with two pages on one object: a main page of sliders, toggles and
 * dropdowns, and an offsets page of 24 sliders, switched by the ShowingOffsets flag. Enter and the
 * reset methods copy values from PLXMLOptionsIO's current options into the controls. Main-page
 * edits flow back into the options every frame from Update, while offset edits are written only
 * when ApplyOffsets runs. The static reset methods write default offsets straight into the
 * options, so they can run without a menu instance. Changes to three sliders play a hover sound
 * through PLMusic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

public class PLUIVRSettings : PLUIMenu
{
	/// <summary>
	/// Each listener ignores the new value and only plays the hover sound. Assigning a changed
	/// slider value in code also fires it, so loading settings can play the sound.
	/// </summary>
	private void Awake()
	{
		PLUIVRSettings.Instance = this;
		this.RenderScale.onValueChanged.AddListener(delegate(float value)
		{
			this.ValueChangeCheck();
		});
		this.UIMargin.onValueChanged.AddListener(delegate(float value)
		{
			this.ValueChangeCheck();
		});
		this.UIDepth.onValueChanged.AddListener(delegate(float value)
		{
			this.ValueChangeCheck();
		});
	}

	/// <summary>
	/// Always opens on the main page and replaces any unsaved control state by reloading from the
	/// options.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		this.ShowingOffsets = false;
		this.ResetUIToCurrentSettings();
	}

	/// <summary>
	/// Booleans are stored in two encodings. AutoRenderScale, MotionVignette and LeftHandEquip are
	/// 1/0 integers, while VRSnapTurning and VRFlightCameraLocked are bool strings compared with
	/// bool.TrueString ("True"). Update writes each one back in its same encoding, so changing
	/// either side means changing the other.
	/// </summary>
	public void ResetUIToCurrentSettings()
	{
		this.RenderScale.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRRenderScale");
		this.SnapTurnAngle.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRSnapTurnAngle");
		this.UIMargin.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRUIMargin");
		this.UIDepth.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRUIDepth");
		this.VRControlMethod.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VRControlMethod");
		this.VRControlMethod.RefreshShownValue();
		this.VRSetupType.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VRSetupType");
		this.VRSetupType.RefreshShownValue();
		this.AutoRenderScale.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("AutoRenderScale") == 1);
		this.MotionVignette.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("MotionVignette") == 1);
		this.SnapTurning.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("VRSnapTurning") == bool.TrueString);
		this.FlightCameraLocked.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("VRFlightCameraLocked") == bool.TrueString);
		this.LeftHandEquip.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("LeftHandEquip") == 1);
		// Ranges are set before ResetOffsetUIToCurrentSetting assigns values because a Unity
		// Slider clamps its value into minValue..maxValue. In the other order, stored offsets
		// would be clamped to whatever range the sliders had before. All 24 offset sliders get
		// ±0.08 for position and ±45 for rotation.
		float posMin = -0.08f;
		float posMax = 0.08f;
		float rotMin = -45f;
		float rotMax = 45f;
		this.SteamVR_Left_PosX.minValue = posMin;
		this.SteamVR_Left_PosY.minValue = posMin;
		this.SteamVR_Left_PosZ.minValue = posMin;
		this.SteamVR_Right_PosX.minValue = posMin;
		this.SteamVR_Right_PosY.minValue = posMin;
		this.SteamVR_Right_PosZ.minValue = posMin;
		this.AttachedMenu_Left_PosX.minValue = posMin;
		this.AttachedMenu_Left_PosY.minValue = posMin;
		this.AttachedMenu_Left_PosZ.minValue = posMin;
		this.AttachedMenu_Right_PosX.minValue = posMin;
		this.AttachedMenu_Right_PosY.minValue = posMin;
		this.AttachedMenu_Right_PosZ.minValue = posMin;
		this.SteamVR_Left_PosX.maxValue = posMax;
		this.SteamVR_Left_PosY.maxValue = posMax;
		this.SteamVR_Left_PosZ.maxValue = posMax;
		this.SteamVR_Right_PosX.maxValue = posMax;
		this.SteamVR_Right_PosY.maxValue = posMax;
		this.SteamVR_Right_PosZ.maxValue = posMax;
		this.AttachedMenu_Left_PosX.maxValue = posMax;
		this.AttachedMenu_Left_PosY.maxValue = posMax;
		this.AttachedMenu_Left_PosZ.maxValue = posMax;
		this.AttachedMenu_Right_PosX.maxValue = posMax;
		this.AttachedMenu_Right_PosY.maxValue = posMax;
		this.AttachedMenu_Right_PosZ.maxValue = posMax;
		this.SteamVR_Left_RotX.minValue = rotMin;
		this.SteamVR_Left_RotY.minValue = rotMin;
		this.SteamVR_Left_RotZ.minValue = rotMin;
		this.SteamVR_Right_RotX.minValue = rotMin;
		this.SteamVR_Right_RotY.minValue = rotMin;
		this.SteamVR_Right_RotZ.minValue = rotMin;
		this.AttachedMenu_Left_RotX.minValue = rotMin;
		this.AttachedMenu_Left_RotY.minValue = rotMin;
		this.AttachedMenu_Left_RotZ.minValue = rotMin;
		this.AttachedMenu_Right_RotX.minValue = rotMin;
		this.AttachedMenu_Right_RotY.minValue = rotMin;
		this.AttachedMenu_Right_RotZ.minValue = rotMin;
		this.SteamVR_Left_RotX.maxValue = rotMax;
		this.SteamVR_Left_RotY.maxValue = rotMax;
		this.SteamVR_Left_RotZ.maxValue = rotMax;
		this.SteamVR_Right_RotX.maxValue = rotMax;
		this.SteamVR_Right_RotY.maxValue = rotMax;
		this.SteamVR_Right_RotZ.maxValue = rotMax;
		this.AttachedMenu_Left_RotX.maxValue = rotMax;
		this.AttachedMenu_Left_RotY.maxValue = rotMax;
		this.AttachedMenu_Left_RotZ.maxValue = rotMax;
		this.AttachedMenu_Right_RotX.maxValue = rotMax;
		this.AttachedMenu_Right_RotY.maxValue = rotMax;
		this.AttachedMenu_Right_RotZ.maxValue = rotMax;
		this.ResetOffsetUIToCurrentSetting();
	}

	/// <summary>
	/// Loads all 24 offset sliders from options keys of the same names. A stored value outside its
	/// range is clamped by the slider, and ApplyOffsets would write it back clamped.
	/// </summary>
	public void ResetOffsetUIToCurrentSetting()
	{
		this.SteamVR_Left_PosX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_PosX");
		this.SteamVR_Left_PosY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_PosY");
		this.SteamVR_Left_PosZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_PosZ");
		this.SteamVR_Right_PosX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_PosX");
		this.SteamVR_Right_PosY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_PosY");
		this.SteamVR_Right_PosZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_PosZ");
		this.SteamVR_Left_RotX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_RotX");
		this.SteamVR_Left_RotY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_RotY");
		this.SteamVR_Left_RotZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Left_RotZ");
		this.SteamVR_Right_RotX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_RotX");
		this.SteamVR_Right_RotY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_RotY");
		this.SteamVR_Right_RotZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("SteamVR_Right_RotZ");
		this.AttachedMenu_Left_PosX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_PosX");
		this.AttachedMenu_Left_PosY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_PosY");
		this.AttachedMenu_Left_PosZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_PosZ");
		this.AttachedMenu_Left_RotX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_RotX");
		this.AttachedMenu_Left_RotY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_RotY");
		this.AttachedMenu_Left_RotZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Left_RotZ");
		this.AttachedMenu_Right_PosX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Right_PosX");
		this.AttachedMenu_Right_PosY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Right_PosY");
		this.AttachedMenu_Right_PosZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Right_PosZ");
		this.AttachedMenu_Right_RotX.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Right_RotX");
		this.AttachedMenu_Right_RotY.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Right_RotY");
		this.AttachedMenu_Right_RotZ.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AttachedMenu_Right_RotZ");
	}

	protected override void Update()
	{
		base.Update();
		// Nothing runs while Visuals is inactive, so options are written only while the menu is on
		// screen.
		if (this.Visuals.activeSelf)
		{
			PLGlobal.SafeGameObjectSetActive(this.MainBG.gameObject, !this.ShowingOffsets);
			PLGlobal.SafeGameObjectSetActive(this.OffsetsBG.gameObject, this.ShowingOffsets);
			// While the main page shows, its controls are written to the options every frame, so
			// edits take effect immediately with no Apply step. While the offsets page shows,
			// these options are neither read nor written.
			if (!this.ShowingOffsets)
			{
				// If focus is not on a control under Visuals, it moves to the control-method
				// dropdown with a 5 argument.
				if (!PLInput.Instance.ValidSelectedGameObject(this.Visuals.transform))
				{
					PLInput.Instance.SetSelectedGameObject(this.VRControlMethod.gameObject, 5f);
				}
				// With auto render scale on, the slider is locked, mirrors
				// XRSettings.eyeTextureResolutionScale and its label dims to 60% white, and
				// VRRenderScale is left unchanged in the options. With it off, the slider value is
				// stored every frame.
				this.RenderScale.interactable = !this.AutoRenderScale.isOn;
				if (!this.RenderScale.interactable)
				{
					this.RenderScale.value = XRSettings.eyeTextureResolutionScale;
					this.RenderScaleLabel.color = Color.white * 0.6f;
				}
				else
				{
					PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VRRenderScale", this.RenderScale.value);
					this.RenderScaleLabel.color = Color.white;
				}
				// A render scale of 1.25 shows "125%". A margin of 12.6 rounds to "+13%", a depth
				// of 0.5 shows "0.50" and a snap angle of 30 shows "30".
				this.RenderScaleLabel.text = Mathf.RoundToInt(this.RenderScale.value * 100f).ToString() + "%";
				this.UIMarginLabel.text = "+" + Mathf.RoundToInt(this.UIMargin.value).ToString() + "%";
				this.UIDepthLabel.text = this.UIDepth.value.ToString("0.00");
				this.SnapTurnAngleLabel.text = this.SnapTurnAngle.value.ToString("0");
				// Dropdown indexes are stored as strings, which GetStringValueAsInt reads back on
				// load.
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VRControlMethod", this.VRControlMethod.value.ToString());
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VRSetupType", this.VRSetupType.value.ToString());
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("AutoRenderScale", this.AutoRenderScale.isOn ? "1" : "0");
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("LeftHandEquip", this.LeftHandEquip.isOn ? "1" : "0");
				PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VRUIMargin", this.UIMargin.value);
				PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VRUIDepth", this.UIDepth.value);
				PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VRSnapTurnAngle", this.SnapTurnAngle.value);
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("MotionVignette", this.MotionVignette.isOn ? "1" : "0");
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VRSnapTurning", this.SnapTurning.isOn.ToString());
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VRFlightCameraLocked", this.FlightCameraLocked.isOn.ToString());
			}
		}
	}

	/// <summary>
	/// Plays the hover sound; the slider listeners added in Awake call it.
	/// </summary>
	public void ValueChangeCheck()
	{
		PLMusic.PostEvent("play_titlemenu_ui_hover", base.gameObject);
	}

	/// <summary>
	/// Only posts a click sound; main-page values already reach the options through Update.
	/// </summary>
	public void Apply()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", base.gameObject);
	}

	/// <summary>
	/// Reloads the offset sliders on entering the page, so edits left unapplied on an earlier visit
	/// are discarded.
	/// </summary>
	public void ModifyCustomOffsets()
	{
		this.ShowingOffsets = true;
		this.ResetOffsetUIToCurrentSetting();
	}

	/// <summary>
	/// Returns to the main page without writing the sliders; the next ModifyCustomOffsets or Enter
	/// overwrites their values.
	/// </summary>
	public void DontModifyCustomOffsets()
	{
		this.ShowingOffsets = false;
	}

	/// <summary>
	/// Writes defaults for the 12 SteamVR offsets into the options without touching any slider.
	/// Every default lies inside the slider ranges, with Right_RotX exactly at the 45 limit.
	/// </summary>
	public static void StaticResetOffsets()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_PosX", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_PosY", 0.01f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_PosZ", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_PosX", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_PosY", -0.02f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_PosZ", -0.073f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_RotX", 9.648f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_RotY", -1.218f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_RotZ", -7.511f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_RotX", 45f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_RotY", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_RotZ", 0f);
	}

	/// <summary>
	/// Zeroes all 12 attached-menu offsets, the center of each slider range.
	/// </summary>
	public static void StaticResetMenuOffsets()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_PosX", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_PosY", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_PosZ", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_RotX", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_RotY", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_RotZ", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_PosX", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_PosY", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_PosZ", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_RotX", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_RotY", 0f);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_RotZ", 0f);
	}

	/// <summary>
	/// Defaults must be written first: ResetUIToCurrentSettings then reloads every control, offset
	/// sliders included, from the freshly written options.
	/// </summary>
	public void ResetOffsets()
	{
		PLUIVRSettings.StaticResetOffsets();
		PLUIVRSettings.StaticResetMenuOffsets();
		this.ResetUIToCurrentSettings();
	}

	/// <summary>
	/// The only path that stores the offset sliders; it copies all 24 back under the keys
	/// ResetOffsetUIToCurrentSetting reads.
	/// </summary>
	public void ApplyOffsets()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_PosX", this.SteamVR_Left_PosX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_PosY", this.SteamVR_Left_PosY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_PosZ", this.SteamVR_Left_PosZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_PosX", this.SteamVR_Right_PosX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_PosY", this.SteamVR_Right_PosY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_PosZ", this.SteamVR_Right_PosZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_RotX", this.SteamVR_Left_RotX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_RotY", this.SteamVR_Left_RotY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Left_RotZ", this.SteamVR_Left_RotZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_RotX", this.SteamVR_Right_RotX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_RotY", this.SteamVR_Right_RotY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("SteamVR_Right_RotZ", this.SteamVR_Right_RotZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_PosX", this.AttachedMenu_Left_PosX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_PosY", this.AttachedMenu_Left_PosY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_PosZ", this.AttachedMenu_Left_PosZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_RotX", this.AttachedMenu_Left_RotX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_RotY", this.AttachedMenu_Left_RotY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Left_RotZ", this.AttachedMenu_Left_RotZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_PosX", this.AttachedMenu_Right_PosX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_PosY", this.AttachedMenu_Right_PosY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_PosZ", this.AttachedMenu_Right_PosZ.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_RotX", this.AttachedMenu_Right_RotX.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_RotY", this.AttachedMenu_Right_RotY.value);
		PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AttachedMenu_Right_RotZ", this.AttachedMenu_Right_RotZ.value);
	}

	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened menu.
	/// </summary>
	public static PLUIVRSettings Instance;

	/// <summary>
	/// RenderScale, UIMargin and UIDepth get the hover-sound listener; SnapTurnAngle does not.
	/// </summary>
	public Slider RenderScale;

	public Slider UIMargin;

	public Slider UIDepth;

	public Slider SnapTurnAngle;

	/// <summary>
	/// Update rewrites these labels every frame from their sliders while the main page shows.
	/// </summary>
	public Text RenderScaleLabel;

	public Text UIMarginLabel;

	public Text UIDepthLabel;

	public Text SnapTurnAngleLabel;

	/// <summary>
	/// Also decides whether RenderScale can be edited.
	/// </summary>
	public Toggle AutoRenderScale;

	public Toggle LeftHandEquip;

	public Toggle MotionVignette;

	public Toggle SnapTurning;

	public Toggle FlightCameraLocked;

	public PLUI_Dropdown VRControlMethod;

	public PLUI_Dropdown VRSetupType;

	/// <summary>
	/// False shows MainBG and the main controls, true shows OffsetsBG. Enter and
	/// DontModifyCustomOffsets clear it, and ModifyCustomOffsets sets it.
	/// </summary>
	private bool ShowingOffsets;

	public GameObject MainBG;

	public GameObject OffsetsBG;

	/// <summary>
	/// Per-hand SteamVR offsets, each mapped to the options key of the same name;
	/// ResetUIToCurrentSettings sets their ranges.
	/// </summary>
	public Slider SteamVR_Left_PosX;

	public Slider SteamVR_Left_PosY;

	public Slider SteamVR_Left_PosZ;

	public Slider SteamVR_Right_PosX;

	public Slider SteamVR_Right_PosY;

	public Slider SteamVR_Right_PosZ;

	public Slider SteamVR_Left_RotX;

	public Slider SteamVR_Left_RotY;

	public Slider SteamVR_Left_RotZ;

	public Slider SteamVR_Right_RotX;

	public Slider SteamVR_Right_RotY;

	public Slider SteamVR_Right_RotZ;

	/// <summary>
	/// Attached-menu offsets with the same ranges and key naming as the SteamVR group; their reset
	/// defaults are all zero.
	/// </summary>
	public Slider AttachedMenu_Left_PosX;

	public Slider AttachedMenu_Left_PosY;

	public Slider AttachedMenu_Left_PosZ;

	public Slider AttachedMenu_Left_RotX;

	public Slider AttachedMenu_Left_RotY;

	public Slider AttachedMenu_Left_RotZ;

	public Slider AttachedMenu_Right_PosX;

	public Slider AttachedMenu_Right_PosY;

	public Slider AttachedMenu_Right_PosZ;

	public Slider AttachedMenu_Right_RotX;

	public Slider AttachedMenu_Right_RotY;

	public Slider AttachedMenu_Right_RotZ;
}
