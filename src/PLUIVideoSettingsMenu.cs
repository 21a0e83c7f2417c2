/*
 * Loads the stored video options into the menu's sliders, dropdowns and toggles each time the menu
 * is entered. While the menu is visible it writes most control values back to the options store
 * every frame. Resolution, fullscreen and quality level are stored only when Apply is called.
 * Picking a quality preset rewrites the individual options and reloads them into the controls, and
 * LastEnteredTime makes the menu ignore quality changes made within half a second of entry.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class PLUIVideoSettingsMenu : PLUIMenu
{
	private void Awake()
	{
		// Set on every Awake, so the most recently awakened menu is the one reachable through
		// Instance.
		PLUIVideoSettingsMenu.Instance = this;
		// Most listeners only play a sound; the graphics dropdown is the only control whose change
		// applies a preset.
		this.FOVSlider.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.BrightnessSlider.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.FramerateDropdown.onValueChanged.AddListener(delegate(int a)
		{
			this.ValueChangeCheck();
		});
		this.GraphicsDropdown.onValueChanged.AddListener(delegate(int a)
		{
			this.QualityUpdated();
		});
		this.FrameBufferScalingDropdown.onValueChanged.AddListener(delegate(int a)
		{
			this.ValueChangeCheck();
		});
	}

	public override void Enter()
	{
		base.Enter();
		PLUIMainMenu.Instance.SetupPositionVR();
		// Read by QualityUpdated: entering at 10.0 s ignores a quality change at 10.3 s but acts
		// on one at 10.6 s.
		this.LastEnteredTime = Time.unscaledTime;
		// Set before ResetQualityOptionsToCurrent assigns the stored field of view, so the slider
		// clamps it into 60 to 110.
		this.FOVSlider.maxValue = 110f;
		this.FOVSlider.minValue = 60f;
		this.GraphicsDropdown.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
		this.ResetQualityOptionsToCurrent();
	}

	private void QualityUpdated()
	{
		// Keeps the preset from being applied when the dropdown is set during Enter, which would
		// overwrite custom settings with preset defaults.
		if (Time.unscaledTime - this.LastEnteredTime > 0.5f)
		{
			PLXMLOptionsIO.Instance.SetOtherSettingsToQualityLevel(this.GraphicsDropdown.value);
			// Without reloading, the next Update would write the old control values back over the
			// preset's settings.
			this.ResetQualityOptionsToCurrent();
		}
	}

	protected override void Update()
	{
		base.Update();
		if (this.Visuals.activeSelf)
		{
			// Moves selection back to the graphics dropdown whenever it is outside this menu, so
			// controller or keyboard focus stays here.
			if (!PLInput.Instance.ValidSelectedGameObject(this.Visuals.transform))
			{
				PLInput.Instance.SetSelectedGameObject(this.GraphicsDropdown.gameObject, 5f);
			}
			// The frame buffer scaling row is visible only on Direct3D 12 or Metal, but its
			// dropdown value is still written below on every device.
			PLGlobal.SafeGameObjectSetActive(this.FrameBufferScalingDropdown.transform.parent.gameObject, SystemInfo.graphicsDeviceType == GraphicsDeviceType.Direct3D12 || SystemInfo.graphicsDeviceType == GraphicsDeviceType.Metal);
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TextureQuality", this.TexturesDropdown.value.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Antialiasing", this.SSAOToggle.isOn ? "true" : "false");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShadowQuality", this.LightingDropdown.value.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VSync", ((!this.VSyncToggle.isOn) ? 0 : 1).ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PostProcessBloom", ((!this.BloomToggle.isOn) ? 0 : 1).ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PostProcessSSAO", ((!this.SSAOToggle.isOn) ? 0 : 1).ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PostProcessSunShafts", ((!this.SunshaftsToggle.isOn) ? 0 : 1).ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PostProcessAntiAliasingType", this.SMAADropdown.value.ToString());
			// The field of view is stored as a whole number, so 87.6 is saved as "88".
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("FieldOfView", this.FOVSlider.value.ToString("0"));
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("Brightness", this.BrightnessSlider.value);
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("FrameBufferScale", this.FrameBufferScalingDropdown.value.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("GameFrameRateLimitSelector", this.FramerateDropdown.value.ToString());
			this.FOVSliderValue.text = this.FOVSlider.value.ToString("0");
			// The 0–1 brightness value is shown as a percentage, so 0.756 appears as 76%.
			this.BrightnessSliderValue.text = Mathf.RoundToInt(this.BrightnessSlider.value * 100f).ToString() + "%";
		}
	}

	public void Apply()
	{
		// A negative index means nothing is selected, so the stored resolution is kept. Otherwise
		// the index points into the same list that filled the dropdown.
		if (this.ResolutionDropdown.value >= 0)
		{
			Resolution[] resolutions = PLVideoSettingsMenu.GetResolutions();
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ResX", resolutions[this.ResolutionDropdown.value].width.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ResY", resolutions[this.ResolutionDropdown.value].height.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("RefreshRate", resolutions[this.ResolutionDropdown.value].refreshRate.ToString());
		}
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Fullscreen", this.FullscreenToggle.isOn.ToString());
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("QualityLevel", this.GraphicsDropdown.value.ToString());
		PLXMLOptionsIO.Instance.ApplyCurrentVideoSettings();
		PLMusic.PostEvent("play_sx_playermenu_click_major", base.gameObject);
	}

	private void ResetQualityOptionsToCurrent()
	{
		this.FOVSlider.value = (float)PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("FieldOfView");
		this.BrightnessSlider.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("Brightness");
		this.FramerateDropdown.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("GameFrameRateLimitSelector");
		this.FramerateDropdown.RefreshShownValue();
		Resolution[] resolutions = PLVideoSettingsMenu.GetResolutions();
		// Rebuilt on each entry in the same order as GetResolutions, so Apply can map the selected
		// index back to a resolution.
		this.ResolutionDropdown.ClearOptions();
		foreach (Resolution resolution in resolutions)
		{
			this.ResolutionDropdown.options.Add(new PLUI_Dropdown.OptionData(resolution.width.ToString() + " x " + resolution.height.ToString() + "  (" + resolution.refreshRate.ToString() + " hz )", ""));
		}
		this.ResolutionDropdown.value = PLVideoSettingsMenu.GetActiveResolutionIndex();
		// RefreshShownValue updates each dropdown's caption after its value is set in code.
		this.ResolutionDropdown.RefreshShownValue();
		this.SMAADropdown.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessAntiAliasingType");
		this.SMAADropdown.RefreshShownValue();
		this.LightingDropdown.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShadowQuality");
		this.LightingDropdown.RefreshShownValue();
		this.TexturesDropdown.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TextureQuality");
		this.TexturesDropdown.RefreshShownValue();
		this.FrameBufferScalingDropdown.value = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("FrameBufferScale");
		this.FrameBufferScalingDropdown.RefreshShownValue();
		this.FullscreenToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Fullscreen") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Fullscreen") == "true");
		this.VSyncToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VSync") != 0);
		this.SSAOToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSSAO") != 0);
		this.BloomToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessBloom") != 0);
		this.SunshaftsToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSunShafts") != 0);
	}

	public void ValueChangeCheck()
	{
		// Only plays audio feedback; the settings themselves are saved by Update.
		PLMusic.PostEvent("play_titlemenu_ui_hover", base.gameObject);
	}

	public static PLUIVideoSettingsMenu Instance;

	public Slider FOVSlider;

	public Text FOVSliderValue;

	public Slider BrightnessSlider;

	public Text BrightnessSliderValue;

	public PLUI_Dropdown GraphicsDropdown;

	public PLUI_Dropdown ResolutionDropdown;

	public PLUI_Dropdown SMAADropdown;

	public PLUI_Dropdown LightingDropdown;

	public PLUI_Dropdown TexturesDropdown;

	public PLUI_Dropdown FramerateDropdown;

	public PLUI_Dropdown FrameBufferScalingDropdown;

	public Toggle FullscreenToggle;

	public Toggle VSyncToggle;

	public Toggle SSAOToggle;

	public Toggle BloomToggle;

	public Toggle SunshaftsToggle;

	/// <summary>
	/// Unscaled time, so the half-second window still works when game time is paused or slowed.
	/// </summary>
	private float LastEnteredTime;
}
