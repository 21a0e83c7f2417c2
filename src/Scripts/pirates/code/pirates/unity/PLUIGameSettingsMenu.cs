/*
 * Binds the settings screen's sliders, toggles and name field to the shared options store. On
 * entering, ResetUIToCurrent loads the stored values into the controls. After that, on every frame
 * while Visuals is active, Update copies each control back into
 * PLXMLOptionsIO.Instance.CurrentOptions and rebuilds the labels from the slider values. Stored
 * options therefore follow the controls live, and Apply only plays a sound. The two
 * temperature-unit toggles are kept mutually exclusive by listeners registered in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class PLUIGameSettingsMenu : PLUIMenu
{
	/// <summary>
	/// Registers the static Instance and hooks every slider to the hover sound. Unity's
	/// Slider.value setter raises onValueChanged when the value changes, so the loads in
	/// ResetUIToCurrent can also trigger these sounds.
	/// </summary>
	private void Awake()
	{
		PLUIGameSettingsMenu.Instance = this;
		this.ChatFontSize.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.ChatScreenWidth.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.ChatNumLines.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.UIScale.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.UIMargin.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.CameraShake.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.ScreenTilt.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.AutoSaveTimer.onValueChanged.AddListener(delegate(float a)
		{
			this.ValueChangeCheck();
		});
		this.PreferKelvin.onValueChanged.AddListener(delegate(bool a)
		{
			this.PreferKelvinChecked();
		});
		this.PreferMetric.onValueChanged.AddListener(delegate(bool a)
		{
			this.PreferMetricChecked();
		});
	}

	/// <summary>
	/// Turning Kelvin on clears Metric. That change fires PreferMetricChecked, which now sees
	/// Metric off and does nothing, so the two handlers never loop. Both toggles may be off, which
	/// Update stores as unit 0.
	/// </summary>
	public void PreferKelvinChecked()
	{
		if (this.PreferKelvin.isOn && this.PreferMetric.isOn)
		{
			this.PreferMetric.isOn = false;
		}
	}

	/// <summary>
	/// Mirror of PreferKelvinChecked: turning Metric on clears Kelvin, and the re-entrant call
	/// stops because Kelvin is then off.
	/// </summary>
	public void PreferMetricChecked()
	{
		if (this.PreferMetric.isOn && this.PreferKelvin.isOn)
		{
			this.PreferKelvin.isOn = false;
		}
	}

	/// <summary>
	/// The controls must be loaded here because Update copies control values into the options on
	/// every visible frame. Stale controls would otherwise overwrite the stored values.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		PLUIMainMenu.Instance.SetupPositionVR();
		this.ResetUIToCurrent();
	}

	protected override void Update()
	{
		base.Update();
		// Nothing is written back while the menu is hidden.
		if (this.Visuals.activeSelf)
		{
			// Only the colours change here; the toggle itself stays interactable.
			if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
			{
				this.SteamProfileHiddenText.color = Color.white;
				this.SteamProfileHiddenCheckboxBG.color = Color.white;
			}
			else
			{
				this.SteamProfileHiddenText.color = Color.gray;
				this.SteamProfileHiddenCheckboxBG.color = Color.gray;
			}
			// The region can be changed only while no PLServer instance exists.
			this.ChangeRegionButton.interactable = (PLServer.Instance == null);
			// Keeps the UI selection inside this menu; if the selected object lies outside
			// Visuals, focus moves to the InGameUI toggle.
			if (!PLInput.Instance.ValidSelectedGameObject(this.Visuals.transform))
			{
				PLInput.Instance.SetSelectedGameObject(this.InGameUI.gameObject, 5f);
			}
			// The chat sliders are stored as whole-number strings, while their labels show offset
			// values. For example, a font slider at 4 stores "4" and displays 16.
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ChatFontSize", this.ChatFontSize.value.ToString("0"));
			this.ChatFontSizeLabel.text = Mathf.RoundToInt(this.ChatFontSize.value + 12f).ToString();
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ChatScreenWidth", this.ChatScreenWidth.value.ToString("0"));
			// The width label is value*50+500, so a slider at 3 shows 650.
			this.ChatScreenWidthLabel.text = Mathf.RoundToInt(this.ChatScreenWidth.value * 50f + 500f).ToString();
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ChatNumLines", this.ChatNumLines.value.ToString("0"));
			// The line-count label is value*5+10, so a slider at 2 shows 20.
			this.ChatNumLinesLabel.text = Mathf.RoundToInt(this.ChatNumLines.value * 5f + 10f).ToString();
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("AutosaveDelay", this.AutoSaveTimer.value);
			// The raw slider value is stored, and the label converts it to seconds
			// (value*1080+120) and then to whole minutes by integer division. A value of 0 shows
			// "2 min", 1 shows "20 min", and 0.25 gives 390 seconds, which truncates to "6 min".
			int num = Mathf.RoundToInt(this.AutoSaveTimer.value * 1080f + 120f) / 60;
			this.AutoSaveTimerLabel.text = num.ToString() + " min";
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("HUDScale", this.UIScale.value);
			// A value of 0.25 displays "+25%".
			this.UIScaleLabel.text = "+" + Mathf.RoundToInt(this.UIScale.value * 100f).ToString() + "%";
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("UIMargin", this.UIMargin.value);
			// The margin value is shown as a percentage with no scaling.
			this.UIMarginLabel.text = "+" + Mathf.RoundToInt(this.UIMargin.value).ToString() + "%";
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("CameraShake", this.CameraShake.value);
			// A value of 0.5 displays "200%" × 0.5 = "100%".
			this.CameraShakeLabel.text = Mathf.RoundToInt(this.CameraShake.value * 200f).ToString() + "%";
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("ScreenTilt", this.ScreenTilt.value);
			// Tilt is centred on 0.5: a value of 0.75 displays "+25%".
			this.ScreenTiltLabel.text = "+" + Mathf.RoundToInt((this.ScreenTilt.value - 0.5f) * 100f).ToString() + "%";
			// The boolean encodings differ by key: "1"/"0", "true"/"false", or bool.ToString's
			// "True"/"False" for ProFilter and AvailableToAddAsFriend. ResetUIToCurrent reads each
			// key back in its matching form.
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowInGameHUD", this.InGameUI.isOn ? "1" : "0");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Autosave", this.AutoSave.isOn ? "true" : "false");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("UnityAnalytics", this.Analytics.isOn ? "true" : "false");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowInGameControls", this.ShowInGameControls.isOn ? "1" : "0");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowCrewHealth", this.ShowCrewHealth.isOn ? "1" : "0");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowDamageNumbers", this.ShowDamageNumbers.isOn ? "1" : "0");
			// TempUnits is 1 for metric, 2 for Kelvin and 0 for neither. Metric is tested first,
			// so it would win if both toggles were on.
			if (this.PreferMetric.isOn)
			{
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TempUnits", "1");
			}
			else if (this.PreferKelvin.isOn)
			{
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TempUnits", "2");
			}
			else
			{
				PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TempUnits", "0");
			}
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ShowNotifications", this.ShowNotifications.isOn ? "1" : "0");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("ProFilter", this.ProfanityFilter.isOn.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("AvailableToAddAsFriend", this.SteamProfileHidden.isOn.ToString());
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PlayerName", this.GameNameInput.text);
		}
	}

	/// <summary>
	/// Loads the controls from CurrentOptions and is the inverse of Update's write-back. The chat
	/// sliders go through GetStringValueAsInt because they are stored as whole-number strings.
	/// </summary>
	private void ResetUIToCurrent()
	{
		Debug.Log("ResetUIToCurrent");
		this.GameNameInput.text = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName");
		this.ChatFontSize.value = (float)PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatFontSize");
		this.ChatScreenWidth.value = (float)PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatScreenWidth");
		this.ChatNumLines.value = (float)PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatNumLines");
		this.UIScale.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("HUDScale");
		this.UIMargin.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("UIMargin");
		this.CameraShake.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("CameraShake");
		this.ScreenTilt.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("ScreenTilt");
		this.AutoSaveTimer.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("AutosaveDelay");
		// Accepts both "True" (bool.TrueString) and "true", the lowercase form Update writes.
		this.AutoSave.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Autosave") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Autosave") == "true");
		this.Analytics.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("UnityAnalytics") == bool.TrueString || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("UnityAnalytics") == "true");
		this.InGameUI.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowInGameHUD") == 1);
		this.ShowCrewHealth.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowCrewHealth") == 1);
		this.ShowInGameControls.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowInGameControls") == 1);
		this.ShowDamageNumbers.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowDamageNumbers") == 1);
		// Values 1 and 2 cannot both match, so at most one unit toggle comes on; 0 leaves both
		// off. Setting isOn also runs the exclusion listeners.
		this.PreferMetric.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TempUnits") == 1);
		this.PreferKelvin.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TempUnits") == 2);
		this.ShowNotifications.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShowNotifications") == 1);
		// Only the exact "True" produced by bool.ToString in Update turns these toggles on.
		this.ProfanityFilter.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ProFilter") == bool.TrueString);
		this.SteamProfileHidden.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("AvailableToAddAsFriend") == bool.TrueString);
	}

	/// <summary>
	/// Only posts the hover sound event; it stores nothing.
	/// </summary>
	public void ValueChangeCheck()
	{
		PLMusic.PostEvent("play_titlemenu_ui_hover", base.gameObject);
	}

	/// <summary>
	/// Only posts the click sound; the values are already in CurrentOptions through Update.
	/// </summary>
	public void Apply()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", base.gameObject);
	}

	/// <summary>
	/// Pushes a region picker onto the main menu's stack. Update disables this button while a
	/// PLServer exists.
	/// </summary>
	public void ChangeRegion()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLRegionSelect());
	}

	public void ChangeLang()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLLanguageSelectMenu());
	}

	public void ManageBans()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLManageBansMenu());
	}

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static PLUIGameSettingsMenu Instance;

	public InputField GameNameInput;

	/// <summary>
	/// Raw value stored under ChatFontSize; ChatFontSizeLabel shows value+12.
	/// </summary>
	public Slider ChatFontSize;

	public Text ChatFontSizeLabel;

	public Slider ChatScreenWidth;

	public Text ChatScreenWidthLabel;

	public Slider ChatNumLines;

	public Text ChatNumLinesLabel;

	public Slider UIScale;

	public Text UIScaleLabel;

	public Slider UIMargin;

	public Text UIMarginLabel;

	public Slider ScreenTilt;

	public Text ScreenTiltLabel;

	public Toggle InGameUI;

	public Toggle ShowInGameControls;

	public Toggle ShowCrewHealth;

	public Toggle ShowDamageNumbers;

	/// <summary>
	/// Mutually exclusive with PreferKelvin through the Awake listeners.
	/// </summary>
	public Toggle PreferMetric;

	public Toggle PreferKelvin;

	public Toggle SteamProfileHidden;

	public Text SteamProfileHiddenText;

	public Image SteamProfileHiddenCheckboxBG;

	public Toggle AutoSave;

	public Toggle ShowNotifications;

	public Toggle ProfanityFilter;

	public Toggle Analytics;

	/// <summary>
	/// Raw value stored under AutosaveDelay; the label converts it to minutes.
	/// </summary>
	public Slider AutoSaveTimer;

	public Text AutoSaveTimerLabel;

	public Slider CameraShake;

	public Text CameraShakeLabel;

	/// <summary>
	/// Interactable state is recomputed every visible frame in Update.
	/// </summary>
	public Button ChangeRegionButton;
}
