/*
 * Binds the audio and voice-chat controls to values in PLXMLOptionsIO's CurrentOptions. Enter
 * copies the stored values into the sliders, toggles and capture-device dropdown. While the menu
 * is visible, each Update writes every slider and toggle value back and refreshes the percentage
 * labels. Apply only plays a click sound. The capture-device list is rebuilt from
 * Microphone.devices periodically while voice chat and the microphone are on, and the selected
 * entry is passed to the voice chat manager.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLUIAudioSettingsMenu : PLUIMenu
{
	/// <summary>
	/// The listeners are registered once. Any change to a slider's value, including those made by
	/// ResetUIToCurrentSettings, plays the hover sound.
	/// </summary>
	private void Awake()
	{
		PLUIAudioSettingsMenu.Instance = this;
		MusicSlider.onValueChanged.AddListener(delegate(float a)
		{
			ValueChangeCheck();
		});
		SFXSlider.onValueChanged.AddListener(delegate(float a)
		{
			ValueChangeCheck();
		});
		VCSlider.onValueChanged.AddListener(delegate(float a)
		{
			ValueChangeCheck();
		});
		VADSlider.onValueChanged.AddListener(delegate(float a)
		{
			ValueChangeCheck();
		});
	}

	public void Apply()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", this.gameObject);
	}

	public override void Enter()
	{
		base.Enter();
		ResetUIToCurrentSettings();
	}

	private void ResetUIToCurrentSettings()
	{
		MusicSlider.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeMusic");
		SFXSlider.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeSoundEffects");
		VCSlider.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeVoice");
		VADSlider.value = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VoiceDetectionThreshold");

		// These options are stored as "1"/"0" strings; any other value reads as off.
		VCEnabledToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VoiceChatEnabled") == 1);
		MicEnabledToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("MicrophoneEnabled") == 1);
		PTTEnabledToggle.isOn = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PushToTalkEnabled") == 1);

		SetupCaptureDeviceDropdownOptions();
		// The stored ID is matched against option text. If no option matches, the lookup returns
		// -1.
		CaptureDeviceDropdown.value = this.GetIntValueOfStringInDropdown(CaptureDeviceDropdown, PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("CaptureDeviceID"));
	}

	private void SetupCaptureDeviceDropdownOptions()
	{
		// The list is rebuilt with "Default" at index 0 and then one entry per non-null device
		// name. If the old index is now past the end, it falls back to 0.
		CaptureDeviceDropdown.ClearOptions();
		CaptureDeviceDropdown.options.Add(new PLUI_Dropdown.OptionData("Default", ""));
		foreach (string text in Microphone.devices)
		{
			if (text != null)
			{
				CaptureDeviceDropdown.options.Add(new PLUI_Dropdown.OptionData(text, text));
			}
		}
		if (CaptureDeviceDropdown.value >= CaptureDeviceDropdown.options.Count)
		{
			CaptureDeviceDropdown.value = 0;
		}
		CaptureDeviceDropdown.RefreshShownValue();
	}

	private int GetIntValueOfStringInDropdown(PLUI_Dropdown dropdown, string inString)
	{
		// This is a linear search: the first option with matching text wins, and -1 is returned
		// when there is no match.
		int num = 0;
		foreach (PLUI_Dropdown.OptionData optionData in dropdown.options)
		{
			if (optionData.text == inString)
			{
				return num;
			}
			num++;
		}
		return -1;
	}

	protected override void Update()
	{
		base.Update();
		if (Visuals.activeSelf)
		{
			// If focus has left the menu, it is moved back onto the music slider.
			if (!PLInput.Instance.ValidSelectedGameObject(Visuals.transform))
			{
				PLInput.Instance.SetSelectedGameObject(MusicSlider.gameObject, 5f);
			}

			if(VCEnabledToggle.isOn && MicEnabledToggle.isOn && PLVoiceChatManager.Instance.GetIsFullyStarted())
			{
				// The device list is rebuilt at most every 5 s, or immediately if it is empty.
				if ((Time.time - LastCaptureDeviceSelectorUpdateTime > 5f) || CaptureDeviceDropdown.options.Count == 0)
				{
					LastCaptureDeviceSelectorUpdateTime = Time.time;
					SetupCaptureDeviceDropdownOptions();
				}
				// The selected device is pushed only when the voice manager's device list is more
				// than 1 s old and the last dropdown rebuild is also more than 1 s old. When those
				// hold, it is pushed on every frame. If the index is out of range, "Default" is
				// sent.
				if(PLVoiceChatManager.Instance.TimeSinceDevicesUpdated() > 1f)
				{
					if(Time.time - LastCaptureDeviceSelectorUpdateTime > 1f)
					{
						PLVoiceChatManager.Instance.ExternalUpdateCaptureDeviceID(GetValueTextOfDropdown(CaptureDeviceDropdown, "Default"));
					}
				}
			}

			PLGlobal.SafeGameObjectSetActive(VCDrawer.gameObject, VCEnabledToggle.isOn);
			// Labels show the slider value rounded to a percentage. For example, 0.456 becomes
			// 46%.
			MusicSliderLabel.text = Mathf.RoundToInt(MusicSlider.value * 100f).ToString() + "%";
			SFXSliderLabel.text = Mathf.RoundToInt(SFXSlider.value * 100f).ToString() + "%";
			VCSliderLabel.text = Mathf.RoundToInt(VCSlider.value * 100f).ToString() + "%";
			VADSliderLabel.text = Mathf.RoundToInt(VADSlider.value * 100f).ToString() + "%";

			// Values are written every frame while the menu is visible, so there is no separate
			// commit step.
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VolumeMusic", MusicSlider.value);
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VolumeSoundEffects", SFXSlider.value);
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VolumeVoice", VCSlider.value);
			PLXMLOptionsIO.Instance.CurrentOptions.SetFloatValue("VoiceDetectionThreshold", VADSlider.value);

			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PushToTalkEnabled", PTTEnabledToggle.isOn ? "1" : "0");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("MicrophoneEnabled", MicEnabledToggle.isOn ? "1" : "0");
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VoiceChatEnabled", VCEnabledToggle.isOn ? "1" : "0");
		}
	}

	private string GetValueTextOfDropdown(PLUI_Dropdown dropdown, string emptyString = "")
	{
		// This guards against an index past the end of the options, returning emptyString instead.
		if (dropdown.options.Count > dropdown.value)
		{
			return dropdown.options[dropdown.value].text;
		}
		return emptyString;
	}

	public void ValueChangeCheck()
	{
		PLMusic.PostEvent("play_titlemenu_ui_hover", this.gameObject);
	}

	public static PLUIAudioSettingsMenu Instance;

	public Transform VCDrawer;
	public Slider MusicSlider;
	public Text MusicSliderLabel;
	public Slider SFXSlider;
	public Text SFXSliderLabel;
	public Slider VCSlider;
	public Text VCSliderLabel;
	public Slider VADSlider;
	public Text VADSliderLabel;
	public Toggle VCEnabledToggle;
	public Toggle MicEnabledToggle;
	public Toggle PTTEnabledToggle;
	public PLUI_Dropdown CaptureDeviceDropdown;
	private float LastCaptureDeviceSelectorUpdateTime;
}
