/*
 * Loads player settings from an XML file into key/value option sets, fills in defaults for keys
 * that are unset, and pushes the video-related values into Unity's quality, screen, frame-rate and
 * buffer-scaling settings. Three option sets are kept: what the file last held (written), the live
 * values other code reads and edits (current), and a copy taken each time video settings are
 * applied. Awake publishes the static instance, and Start reads the file and then may queue the
 * analytics opt-in menu. Update keeps the analytics flags in step with the options and, after a
 * short warm-up, saves current options when they differ from the written set. Resolution requests
 * are matched to the nearest mode the display reports.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Xml;
using System;
using System.Globalization;
using System.IO;
using Steamworks;

public class PLXMLOptionsIO : MonoBehaviour
{
    /// <summary>
    /// The live option set that menus and game code read and edit; Update compares it against
    /// WrittenOptions to decide whether a save is due.
    /// </summary>
    public PLOptionsData CurrentOptions { get { return m_CurrentOptions; } set { m_CurrentOptions = value; } }

    /// <summary>
    /// Mirrors what is on disk: filled from the file in ReadCurrentOptions and updated by copying
    /// from CurrentOptions right after each save.
    /// </summary>
    public PLOptionsData WrittenOptions { get { return m_WrittenOptions; } set { m_WrittenOptions = value; } }

    /// <summary>
    /// Backed by m_AppliedOptions, which ApplyCurrentVideoSettings overwrites with CurrentOptions
    /// at the start of every call, so it holds the values from the last apply.
    /// </summary>
    public PLOptionsData AppliedVideoOptions { get { return m_AppliedOptions; } set { m_AppliedOptions = value; } }

    private PLOptionsData m_CurrentOptions = new PLOptionsData();
    private PLOptionsData m_WrittenOptions = new PLOptionsData();
    private PLOptionsData m_AppliedOptions = new PLOptionsData();
    /// <summary>
    /// A relative path, so the settings file is read from and saved to the process working
    /// directory.
    /// </summary>
    private string xmlFileName = "settings.xml";

    //Instance
    public static PLXMLOptionsIO Instance = null;

    //Read/Write XML Doc
    private XmlDocument xmlDoc;

	/// <summary>
	/// Set at the end of ReadCurrentOptions on both paths, so it signals that the read pass has
	/// run, not that a file was actually found or parsed.
	/// </summary>
	public bool HasLoadedFromFile = false;

    //Init

    private void Awake()
    {
        // Assigned here so the instance exists before other objects' Start methods run, since
        // Start is where the file is read.
        Instance = this;
    }

    void Start()
    {
        // Must run before the opt-in check below, which reads a value that comes from the file or
        // from defaults.
        ReadCurrentOptions();
        // The opt-in menu is queued only when the stored flag is not exactly "true"; it is skipped
        // if the main menu does not exist yet.
        if (m_CurrentOptions.GetStringValue("AnalyticsOptInShown") != "true")
        {
            if (PLNetworkManager.Instance.MainMenu != null)
            {
                PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLOptInStatCollectionMenu());
            }
        }
    }

	void Update()
	{
        // Reasserted every frame, so whichever instance last ran Update is the one other code
        // reaches.
        Instance = this;
        Lifetime += Time.deltaTime;
        // In internal builds only, F7 rereads the file, which also reapplies defaults and video
        // settings, without restarting.
        if (PLNetworkManager.Instance.IsInternalBuild && Input.GetKeyDown(KeyCode.F7))
        {
            ReadCurrentOptions();
        }
        // Analytics runs only when both the user setting and the opt-in-shown flag are on; either
        // spelling, bool.TrueString ("True") or lowercase "true", counts as on.
        Analytics.enabled = (m_CurrentOptions.GetStringValue("UnityAnalytics") == bool.TrueString || m_CurrentOptions.GetStringValue("UnityAnalytics") == "true")
            && (m_CurrentOptions.GetStringValue("AnalyticsOptInShown") == bool.TrueString || m_CurrentOptions.GetStringValue("AnalyticsOptInShown") == "true");
        PerformanceReporting.enabled = Analytics.enabled;
        // Saving and the buffer setup wait until Lifetime passes 0.2 seconds of accumulated frame
        // time after the component starts updating.
        if (Lifetime > 0.2f)
		{
			// Random.Range with int bounds excludes the upper bound, so this picks one of 150
			// values and passes about once every 150 frames on average, spreading disk writes out
			// instead of saving every frame a value changes.
			if (UnityEngine.Random.Range(0, 150) == 32 && !m_CurrentOptions.Equals(m_WrittenOptions))
			{
				WriteCurrentOptions();
				// Copying after the write makes the Equals test above false until something
				// changes CurrentOptions again, so an unchanged set is not rewritten.
				m_WrittenOptions.CopyFrom(m_CurrentOptions);
			}
			// Done once, as soon as the tab menu exists, because ApplyCurrentVideoSettings may
			// have run while PLTabMenu.Instance was still null and skipped the resize.
			if (!m_HasDoneInitialStarmapDSPBufferSize && PLTabMenu.Instance != null)
			{
				m_HasDoneInitialStarmapDSPBufferSize = true;
				PLTabMenu.Instance.ResetDSPBufferSize(PLGlobal.GetDSPBufferSizeFromIndex(CurrentOptions.GetStringValueAsInt("StarmapSectorBufferSize")));
			}
		}
	}

	/// <summary>
	/// Guards the one-time starmap buffer resize in Update.
	/// </summary>
	private bool m_HasDoneInitialStarmapDSPBufferSize;

	/// <summary>
	/// Accumulated Time.deltaTime since this component began updating; only compared against the
	/// 0.2 second warm-up.
	/// </summary>
	private float Lifetime;

    //Read Options

    private void ReadCurrentOptions()
    {
        //Clear Object
        xmlDoc = new XmlDocument();

        // Cleared on a missing file or on any exception thrown by Load, such as malformed XML, and
        // then the defaults branch runs instead of parsing.
        bool loadFromFile = true;

        //Check if the file exists
        if (File.Exists(xmlFileName))
        {
            //Read file if it exists
            try
            {
                // Everything the file provides goes into m_WrittenOptions first, not into current
                // options.
                xmlDoc.Load(xmlFileName);
            }
            catch(System.Exception)
            {
                loadFromFile = false;
            }
        }
        //If the file doesn't exist, defulat options are used
        else
        {
            loadFromFile = false;
        }

        if(loadFromFile)
        {
            //Object
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                //Define data
                if (node.Name == "StringOptions")
                {
                    // Each child element becomes one string option: its element name is the key
                    // and its inner text is the value.
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // A key that appears twice is set twice, so the later element's text is
                        // the one kept.
                        m_WrittenOptions.SetStringValue(childNode.Name, childNode.InnerText);
                    }
                }
                else if (node.Name == "FloatOptions")
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // Parsed with the invariant culture so a decimal point is read the same
                        // way whatever the machine's locale.
                        m_WrittenOptions.SetFloatValue(childNode.Name, float.Parse(childNode.InnerText, CultureInfo.InvariantCulture));
                    }
                }
                else if (node.Name == "BlockedSteamUserIDs")
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        ulong steamID = 0ul;
                        // Entries whose text is not a valid unsigned 64-bit number are skipped
                        // without error.
                        if (ulong.TryParse(childNode.InnerText, out steamID))
                        {
                            m_WrittenOptions.OnSteamIDKicked(steamID);
                        }
                    }
                }
            }
            // Current starts as an exact copy of the file contents; the default fixes below then
            // change only current, so any key they fill makes current differ from written and
            // Update will later save it.
            m_CurrentOptions.CopyFrom(m_WrittenOptions);
        }
        else
        {
            //Set default options
            SetDefaultOptions();
        }
		// Everything below runs on both paths and patches only keys the file left unset or out of
		// range, so values the user saved are kept.
		HasLoadedFromFile = true;

		// A result of -1 from GetStringValueAsInt is treated here as unset, and the key gets its
		// default; the same test is used for most integer keys below.
		if (m_CurrentOptions.GetStringValueAsInt("ScreensFrameRateLimitSelector") == -1)
		{
			m_CurrentOptions.SetStringValue("ScreensFrameRateLimitSelector", "0");
		}
		if (m_CurrentOptions.GetStringValueAsInt("GameFrameRateLimitSelector") == -1)
		{
			m_CurrentOptions.SetStringValue("GameFrameRateLimitSelector", "0");
		}
        // Values outside 0 to 4 are reset, matching the range SetOtherSettingsToQualityLevel
        // writes for this key.
        if (m_CurrentOptions.GetStringValueAsInt("PostProcessAntiAliasingType") < 0 || m_CurrentOptions.GetStringValueAsInt("PostProcessAntiAliasingType") > 4)
        {
            m_CurrentOptions.SetStringValue("PostProcessAntiAliasingType", "0");
        }
        
        // Float keys use -1 the same way; a sensitivity of exactly -1 is replaced with 0.25.
        if (m_CurrentOptions.GetFloatValue("MouseSensitivity_Foot") == -1f)
		{
			m_CurrentOptions.SetFloatValue("MouseSensitivity_Foot", 0.25f);
		}
		if (m_CurrentOptions.GetFloatValue("MouseSensitivity_Piloting") == -1f)
		{
			m_CurrentOptions.SetFloatValue("MouseSensitivity_Piloting", 0.25f);
		}
		if (m_CurrentOptions.GetFloatValue("MouseSensitivity_Turret") == -1f)
		{
			m_CurrentOptions.SetFloatValue("MouseSensitivity_Turret", 0.25f);
		}
		// An empty string is treated as unset for these text options.
		if (m_CurrentOptions.GetStringValue("LastCreatedShipName") == "")
		{
			m_CurrentOptions.SetStringValue("LastCreatedShipName", "U.S.S. Intrepid");
		}
		if (m_CurrentOptions.GetStringValue("InputBindingsFilename") == "")
		{
			m_CurrentOptions.SetStringValue("InputBindingsFilename", "default.bindings");
		}
		// Any negative tilt, not only -1, is replaced with 0.5.
		if (m_CurrentOptions.GetFloatValue("ScreenTilt") < 0f)
		{
			m_CurrentOptions.SetFloatValue("ScreenTilt", 0.5f);
		}
		// Capped at 8, the highest value the quality presets store; ApplyCurrentVideoSettings
		// turns 8 into 6 + 8 * 4 = 38 pixel lights.
		if (m_CurrentOptions.GetStringValueAsInt("PixelLightCount") > 8)
		{
			m_CurrentOptions.SetStringValue("PixelLightCount", "8");
		}
		// Checked by presence rather than by -1 for this key and the others tested with
		// HasStringValue, so any stored value, even one that does not parse, is left as it is.
		if(!m_CurrentOptions.HasStringValue("FrameBufferScale"))
		{
			m_CurrentOptions.SetStringValue("FrameBufferScale", "5");
		}
        if (m_CurrentOptions.GetStringValueAsInt("ChatFontSize") == -1)
        {
            m_CurrentOptions.SetStringValue("ChatFontSize", "1");
            // On a Steam Deck with Steam initialised, the chat font default goes up from 1 to 2;
            // SteamManager.Initialized is checked first so the Steam call is made only when Steam
            // is up.
            if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
            {
                m_CurrentOptions.SetStringValue("ChatFontSize", "2");
            }
        }
        if (m_CurrentOptions.GetStringValueAsInt("ChatScreenWidth") == -1)
        {
            m_CurrentOptions.SetStringValue("ChatScreenWidth", "1");
        }
        if (m_CurrentOptions.GetStringValueAsInt("ChatNumLines") == -1)
        {
            m_CurrentOptions.SetStringValue("ChatNumLines", "0");
        }
        if (m_CurrentOptions.GetStringValueAsInt("PilotCameraMode") == -1)
        {
            m_CurrentOptions.SetStringValue("PilotCameraMode", "1");
        }
        if (m_CurrentOptions.GetStringValueAsInt("PilotControlMode") == -1)
        {
            m_CurrentOptions.SetStringValue("PilotControlMode", "1");
        }
        if (!m_CurrentOptions.HasStringValue("LeftHanded"))
        {
            m_CurrentOptions.SetStringValue("LeftHanded", "false");
        }
        if (!m_CurrentOptions.HasStringValue("Autosave"))
        {
            m_CurrentOptions.SetStringValue("Autosave", "true");
        }
        if (m_CurrentOptions.GetStringValueAsInt("ShowNotifications") == -1)
        {
            m_CurrentOptions.SetStringValue("ShowNotifications", "1");
        }
        if (!m_CurrentOptions.HasStringValue("ShowFullGames"))
        {
            m_CurrentOptions.SetStringValue("ShowFullGames", "false");
        }
        if (!m_CurrentOptions.HasStringValue("ShowPrivateGames"))
        {
            m_CurrentOptions.SetStringValue("ShowPrivateGames", "true");
        }
        if (!m_CurrentOptions.HasStringValue("ProFilter"))
        {
            m_CurrentOptions.SetStringValue("ProFilter", bool.TrueString);
        }
        if (!m_CurrentOptions.HasStringValue("ShowCrewHealth"))
        {
            m_CurrentOptions.SetStringValue("ShowCrewHealth", "1");
        }
        if (m_CurrentOptions.GetFloatValue("AutosaveDelay") == -1f)
        {
            m_CurrentOptions.SetFloatValue("AutosaveDelay", 0.3f);
        }
		if (m_CurrentOptions.GetStringValueAsInt("StarmapSectorBufferSize") == -1)
		{
			m_CurrentOptions.SetStringValue("StarmapSectorBufferSize", "1");
		}

		if (m_CurrentOptions.GetStringValueAsInt("PushToTalkEnabled") == -1)
		{
			m_CurrentOptions.SetStringValue("PushToTalkEnabled", "1");
		}
		if (m_CurrentOptions.GetFloatValue("VoiceDetectionThreshold") == -1f)
		{
			m_CurrentOptions.SetFloatValue("VoiceDetectionThreshold", 0.01f);
		}
		if (m_CurrentOptions.GetStringValueAsInt("MicrophoneEnabled") == -1)
		{
			m_CurrentOptions.SetStringValue("MicrophoneEnabled", "1");
		}

		if (m_CurrentOptions.GetFloatValue("VolumeMusic") == -1f)
		{
			m_CurrentOptions.SetFloatValue("VolumeMusic", 0.5f);
		}
        if (m_CurrentOptions.GetFloatValue("VolumeVoice") == -1f)
        {
            m_CurrentOptions.SetFloatValue("VolumeVoice", 0.5f);
        }

        if (m_CurrentOptions.GetFloatValue("VRRenderScale") == -1f)
		{
			m_CurrentOptions.SetFloatValue("VRRenderScale", 1f);
		}
		if (m_CurrentOptions.GetFloatValue("VRSnapTurnAngle") == -1f)
		{
			m_CurrentOptions.SetFloatValue("VRSnapTurnAngle", 45f);
		}

        if (m_CurrentOptions.GetFloatValue("UIMargin") == -1f)
        {
            m_CurrentOptions.SetFloatValue("UIMargin", 0f);
        }
        if (m_CurrentOptions.GetFloatValue("CameraShake") == -1f)
        {
            m_CurrentOptions.SetFloatValue("CameraShake", 0.5f);
        }
        if (!m_CurrentOptions.HasFloatValue("VRUIDepth"))
        {
            m_CurrentOptions.SetFloatValue("VRUIDepth", 0f);
        }
        if (m_CurrentOptions.GetFloatValue("VRUIMargin") == -1f)
        {
            m_CurrentOptions.SetFloatValue("VRUIMargin", 0f);
        }
        // When the left offset is absent, the VR settings class resets its own offsets rather than
        // this method writing them.
        if (!m_CurrentOptions.HasFloatValue("SteamVR_Left_PosX"))
        {
            PLUIVRSettings.StaticResetOffsets();
        }
        // Either menu side missing triggers a reset of both menu offsets.
        if (!m_CurrentOptions.HasFloatValue("AttachedMenu_Left_PosX") || !m_CurrentOptions.HasFloatValue("AttachedMenu_Right_PosX"))
        {
            PLUIVRSettings.StaticResetMenuOffsets();
        }
        // The four exosuit keys are set together, keyed on whether Exosuit_Scale exists, so a file
        // holding only some of the position keys has them overwritten.
        if (!m_CurrentOptions.HasFloatValue("Exosuit_Scale"))
        {
            m_CurrentOptions.SetFloatValue("Exosuit_PosX", 0f);
            m_CurrentOptions.SetFloatValue("Exosuit_PosY", -0.01f);
            m_CurrentOptions.SetFloatValue("Exosuit_PosZ", 0.025f);
            m_CurrentOptions.SetFloatValue("Exosuit_Scale", 1.5f);
        }

        if (m_CurrentOptions.GetFloatValue("Brightness") == -1f)
		{
			m_CurrentOptions.SetFloatValue("Brightness", 0);
		}
        if (!m_CurrentOptions.HasStringValue("StatsConsent"))
        {
            m_CurrentOptions.SetStringValue("StatsConsent", "false");
        }
        if (!m_CurrentOptions.HasStringValue("UnityAnalytics"))
        {
            m_CurrentOptions.SetStringValue("UnityAnalytics", "false");
        }
        if (!m_CurrentOptions.HasStringValue("UseVirtualCursor"))
        {
            m_CurrentOptions.SetStringValue("UseVirtualCursor", "false");
        }
        if (m_CurrentOptions.GetFloatValue("VolumeSoundEffects") == -1f)
        {
            m_CurrentOptions.SetFloatValue("VolumeSoundEffects", 0.5f);
        }
        if (m_CurrentOptions.GetStringValueAsInt("PostProcessSSAO") == -1)
        {
            m_CurrentOptions.SetStringValue("PostProcessSSAO", "0");
        }
        if (m_CurrentOptions.GetStringValueAsInt("ShowInGameHUD") == -1)
        {
            m_CurrentOptions.SetStringValue("ShowInGameHUD", "1");
        }
        if (CurrentOptions.GetStringValueAsInt("ShowInGameControls") == -1)
        {
            m_CurrentOptions.SetStringValue("ShowInGameControls", "1");
        }
        if (CurrentOptions.GetStringValueAsInt("ShowDamageNumbers") == -1)
        {
            m_CurrentOptions.SetStringValue("ShowDamageNumbers", "1");
        }
        if (CurrentOptions.GetStringValueAsInt("ProceduralFaceMaterialEnabled") == -1)
        {
            m_CurrentOptions.SetStringValue("ProceduralFaceMaterialEnabled", "0");
        }
        if (!CurrentOptions.HasStringValue("BoostDoubleTapEnabled"))
        {
            m_CurrentOptions.SetStringValue("BoostDoubleTapEnabled", bool.TrueString);
        }
        if (CurrentOptions.GetStringValueAsInt("VoiceChatEnabled") == -1)
        {
            m_CurrentOptions.SetStringValue("VoiceChatEnabled", "0");
        }
        if (CurrentOptions.GetStringValueAsInt("LeftHandEquip") == -1)
        {
            m_CurrentOptions.SetStringValue("LeftHandEquip", "0");
        }
        if (CurrentOptions.GetFloatValue("HUDScale") == -1f)
        {
            m_CurrentOptions.SetFloatValue("HUDScale", 0.5f);
            // Steam Deck gets a larger default HUD scale, 0.66 instead of 0.5.
            if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
            {
                m_CurrentOptions.SetFloatValue("HUDScale", 0.66f);
            }
        }
        if (m_CurrentOptions.GetFloatValue("JoystickSensitivity") == -1f)
        {
            m_CurrentOptions.SetFloatValue("JoystickSensitivity", 0.35f);
        }
        if (m_CurrentOptions.GetFloatValue("ScrollwheelSensitivity") == -1f)
        {
            m_CurrentOptions.SetFloatValue("ScrollwheelSensitivity", 1f);
        }
        if (m_CurrentOptions.GetFloatValue("JoystickSensitivityVirtualCursor") == -1f)
        {
            m_CurrentOptions.SetFloatValue("JoystickSensitivityVirtualCursor", 0.35f);
        }
        if (m_CurrentOptions.GetFloatValue("MouseSensitivity_Turret") == -1f)
        {
            m_CurrentOptions.SetFloatValue("MouseSensitivity_Turret", 0.25f);
        }
        if (CurrentOptions.GetStringValueAsInt("TurretCameraSmoothing") == -1)
        {
            m_CurrentOptions.SetStringValue("TurretCameraSmoothing", "1");
        }
        if (!m_CurrentOptions.HasStringValue("CaptureDeviceID"))
        {
            m_CurrentOptions.SetStringValue("CaptureDeviceID", "Default");
        }
        if (!m_CurrentOptions.HasStringValue("PlaybackDeviceID"))
        {
            m_CurrentOptions.SetStringValue("PlaybackDeviceID", "Default");
        }
        if (m_CurrentOptions.GetStringValueAsInt("RawMouseInput") == -1)
        {
            m_CurrentOptions.SetStringValue("RawMouseInput", "1");
        }
        if (m_CurrentOptions.GetStringValueAsInt("LightingMode") == -1)
        {
            m_CurrentOptions.SetStringValue("LightingMode", "1");
        }
        if (m_CurrentOptions.GetStringValueAsInt("MotionVignette") == -1)
        {
            m_CurrentOptions.SetStringValue("MotionVignette", "0");
        }
        if (!m_CurrentOptions.HasStringValue("VRSnapTurning"))
        {
            m_CurrentOptions.SetStringValue("VRSnapTurning", false.ToString());
        }
        if (!m_CurrentOptions.HasStringValue("VRFlightCameraLocked"))
        {
            m_CurrentOptions.SetStringValue("VRFlightCameraLocked", true.ToString());
        }
        if (m_CurrentOptions.GetStringValueAsInt("TempUnits") == -1)
        {
            m_CurrentOptions.SetStringValue("TempUnits", "0");
        }
        if (!m_CurrentOptions.HasStringValue("AvailableToAddAsFriend"))
        {
            m_CurrentOptions.SetStringValue("AvailableToAddAsFriend", bool.TrueString);
        }
        if (!m_CurrentOptions.HasStringValue("GalaxySettings"))
        {
            // Only when no stored galaxy settings string exists is a freshly constructed
            // generation settings object stored.
            m_CurrentOptions.SetGalaxySettingsData(new PLGalaxy_GenerationSettings());
        }
        // If any of the three display keys is unset, everything SetDefaultOptions writes is reset,
        // including quality, volumes and sensitivities loaded from the file; otherwise the loaded
        // values are applied. Both branches end with video settings applied.
        if (m_CurrentOptions.GetStringValueAsInt("ResX") == -1 || m_CurrentOptions.GetStringValueAsInt("ResY") == -1
            || m_CurrentOptions.GetStringValueAsInt("RefreshRate") == -1)
        {
            SetDefaultOptions();
        }
        else
        {
            ApplyCurrentVideoSettings();
        }
    }

    /// <summary>
    /// Writes the baseline display, quality, input and audio values into current options, fills the
    /// per-feature values from quality preset 2, and applies video settings; other keys are left as
    /// they are.
    /// </summary>
    private void SetDefaultOptions()
    {
        //Resolution
        Resolution highestResolution = Screen.resolutions[Screen.resolutions.Length - 1];
        // The last entry of Screen.resolutions supplies the default size and refresh rate.
        m_CurrentOptions.SetStringValue("ResX", highestResolution.width.ToString());
        m_CurrentOptions.SetStringValue("ResY", highestResolution.height.ToString());
        m_CurrentOptions.SetStringValue("RefreshRate", highestResolution.refreshRate.ToString());

        //Fullscreen
        m_CurrentOptions.SetStringValue("Fullscreen", "true");

        //Quality
        m_CurrentOptions.SetStringValue("QualityLevel", "2");

        // VSync 0 is written as vSyncCount 0 in ApplyCurrentVideoSettings.
        m_CurrentOptions.SetStringValue("VSync", "0");
        m_CurrentOptions.SetStringValue("FieldOfView", "80");
        // A Steam Deck gets 70 instead of 80 as its field-of-view default.
        if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
        {
            m_CurrentOptions.SetStringValue("FieldOfView", "70");
        }

        m_CurrentOptions.SetFloatValue("Brightness", 0f);

        m_CurrentOptions.SetFloatValue("MouseSensitivity_Foot", 0.25f);
        m_CurrentOptions.SetFloatValue("MouseSensitivity_Piloting", 0.25f);
        m_CurrentOptions.SetFloatValue("MouseSensitivity_Turret", 0.25f);

        //Left handed controls
        m_CurrentOptions.SetStringValue("LeftHanded", "false");

        m_CurrentOptions.SetStringValue("StarmapSectorBufferSize", "1");

        m_CurrentOptions.SetFloatValue("VolumeMusic", 0.5f);
        m_CurrentOptions.SetFloatValue("VolumeSoundEffects", 0.5f);

        // Matches the QualityLevel of 2 written above, so the per-feature values agree with the
        // Unity quality level.
        SetOtherSettingsToQualityLevel(2);
        ApplyCurrentVideoSettings();
    }
	
	/// <summary>
	/// Input is the PLQualitySetting
	/// </summary>
	/// <param name="inQualityLevel">EMergency Lo=0 To EUltra=4</param>
    public void SetOtherSettingsToQualityLevel(int inQualityLevel)
    {
        //Antialiasing
        switch(inQualityLevel)
        {
            // Any value outside 1 to 4 falls through to the level 0 settings, so a bad input never
            // leaves these keys unchanged.
            case 0:
            default:
            {
                    // For level 0, PixelLightCount 2 becomes 6 + 2 * 4 = 14 lights when applied,
                    // and TextureQuality 2 becomes masterTextureLimit 2.
                    CurrentOptions.SetStringValue("Antialiasing", "0");
                    CurrentOptions.SetStringValue("DoAnisotropicFiltering", "false");
                    CurrentOptions.SetStringValue("PixelLightCount", "2");
                    CurrentOptions.SetStringValue("TextureQuality", "2");
                    CurrentOptions.SetStringValue("ShadowQuality", "0");
                    CurrentOptions.SetStringValue("PostProcessBloom", "0");
                    CurrentOptions.SetStringValue("PostProcessOutline", "0");
                    CurrentOptions.SetStringValue("PostProcessSunShafts", "0");
                CurrentOptions.SetStringValue("StarmapSectorBufferSize", "0");
                CurrentOptions.SetStringValue("PostProcessSSAO", "0");
                CurrentOptions.SetStringValue("PostProcessAntiAliasingType", "0");
                CurrentOptions.SetStringValue("LightingMode", "1");
                // FrameBufferScale 2 renders at 0.7 of full size under ApplyCurrentVideoSettings.
                CurrentOptions.SetStringValue("FrameBufferScale", "2");
                break;
            }
            // Levels 1 and 2 do not write PostProcessSSAO, so whatever value was stored before
            // stays in place.
            case 1:
            {
                    CurrentOptions.SetStringValue("Antialiasing", "0");
                    CurrentOptions.SetStringValue("DoAnisotropicFiltering", "false");
                    CurrentOptions.SetStringValue("PixelLightCount", "4");
                    CurrentOptions.SetStringValue("TextureQuality", "1");
                    CurrentOptions.SetStringValue("ShadowQuality", "1");
                    CurrentOptions.SetStringValue("PostProcessBloom", "0");
                    CurrentOptions.SetStringValue("PostProcessOutline", "0");
                    CurrentOptions.SetStringValue("PostProcessSunShafts", "0");
                CurrentOptions.SetStringValue("StarmapSectorBufferSize", "1");
                CurrentOptions.SetStringValue("PostProcessAntiAliasingType", "0");
                CurrentOptions.SetStringValue("LightingMode", "0");
                // Scale index 4 maps to 0.9 buffer scaling.
                CurrentOptions.SetStringValue("FrameBufferScale", "4");
                break;
            }
            case 2:
            {
                    CurrentOptions.SetStringValue("Antialiasing", "0");
                    CurrentOptions.SetStringValue("DoAnisotropicFiltering", "false");
                    CurrentOptions.SetStringValue("PixelLightCount", "4");
                    CurrentOptions.SetStringValue("TextureQuality", "0");
                    CurrentOptions.SetStringValue("ShadowQuality", "1");
                    CurrentOptions.SetStringValue("PostProcessBloom", "1");
                    CurrentOptions.SetStringValue("PostProcessOutline", "1");
                    CurrentOptions.SetStringValue("PostProcessSunShafts", "1");
                CurrentOptions.SetStringValue("StarmapSectorBufferSize", "1");
                CurrentOptions.SetStringValue("PostProcessAntiAliasingType", "2");
                CurrentOptions.SetStringValue("LightingMode", "0");
                CurrentOptions.SetStringValue("FrameBufferScale", "5");
                break;
            }
            // Levels 3 and 4 are the only presets that turn anisotropic filtering on and write
            // SSAO as 1.
            case 3:
            {
                    CurrentOptions.SetStringValue("Antialiasing", "1");
                    CurrentOptions.SetStringValue("DoAnisotropicFiltering", "true");
                    CurrentOptions.SetStringValue("PixelLightCount", "6");
                    CurrentOptions.SetStringValue("TextureQuality", "0");
                    CurrentOptions.SetStringValue("ShadowQuality", "2");
                    CurrentOptions.SetStringValue("PostProcessBloom", "1");
                    CurrentOptions.SetStringValue("PostProcessOutline", "1");
                    CurrentOptions.SetStringValue("PostProcessSunShafts", "1");
                CurrentOptions.SetStringValue("StarmapSectorBufferSize", "2");
                CurrentOptions.SetStringValue("PostProcessSSAO", "1");
                CurrentOptions.SetStringValue("PostProcessAntiAliasingType", "3");
                CurrentOptions.SetStringValue("LightingMode", "0");
                CurrentOptions.SetStringValue("FrameBufferScale", "5");
                break;
            }
            case 4:
            {
                    // Level 4 stores 8 for Antialiasing; no call shown in this class reads that
                    // key.
                    CurrentOptions.SetStringValue("Antialiasing", "8");
                    CurrentOptions.SetStringValue("DoAnisotropicFiltering", "true");
                    CurrentOptions.SetStringValue("PixelLightCount", "8");
                    CurrentOptions.SetStringValue("TextureQuality", "0");
                    CurrentOptions.SetStringValue("ShadowQuality", "3");
                    CurrentOptions.SetStringValue("PostProcessBloom", "1");
                    CurrentOptions.SetStringValue("PostProcessOutline", "1");
                    CurrentOptions.SetStringValue("PostProcessSunShafts", "1");
                CurrentOptions.SetStringValue("StarmapSectorBufferSize", "2");
                CurrentOptions.SetStringValue("PostProcessSSAO", "1");
                CurrentOptions.SetStringValue("PostProcessAntiAliasingType", "4");
                CurrentOptions.SetStringValue("LightingMode", "0");
                CurrentOptions.SetStringValue("FrameBufferScale", "5");
                break;
            }
        }
    }

    //VideoSettings
    public void ApplyCurrentVideoSettings()
    {
        // Taken before anything below changes, so the copy matches exactly the values this call
        // applies.
        AppliedVideoOptions.CopyFrom(CurrentOptions);
        //Quality
        if (UnityEngine.QualitySettings.GetQualityLevel() != CurrentOptions.GetStringValueAsInt("QualityLevel"))
        {
            // The quality level is set before the individual quality properties below, because
            // switching level replaces those properties with the level's own values; doing it
            // after would undo the overrides.
            UnityEngine.QualitySettings.SetQualityLevel(CurrentOptions.GetStringValueAsInt("QualityLevel"), true);
        }

        //Less LODs
        if (CurrentOptions.GetStringValueAsInt("QualityLevel") != -1)
        {
            // Any stored quality level, whatever its value, caps the global shader LOD at 400.
            Shader.globalMaximumLOD = 400;
        }

        //VSync
        if (CurrentOptions.GetStringValueAsInt("VSync") != -1 && UnityEngine.QualitySettings.vSyncCount != CurrentOptions.GetStringValueAsInt("VSync"))
        {
            // Each Unity property here is written only when it differs from the stored value, so
            // repeated applies with unchanged options leave the Unity settings alone.
            UnityEngine.QualitySettings.vSyncCount = CurrentOptions.GetStringValueAsInt("VSync");
        }

        int starmapSectorBufferSize = CurrentOptions.GetStringValueAsInt("StarmapSectorBufferSize");
		// Skipped while the tab menu does not exist; Update performs the same resize once the menu
		// appears.
		if (starmapSectorBufferSize != -1
			&& PLTabMenu.Instance != null
			&& PLGlobal.GetDSPBufferSizeFromIndex(starmapSectorBufferSize) != PLTabMenu.Instance.AllDSPs.Count)
		{
			PLTabMenu.Instance.ResetDSPBufferSize(PLGlobal.GetDSPBufferSizeFromIndex(starmapSectorBufferSize));
		}

		//Anisotropy
		if (CurrentOptions.GetStringValue("DoAnisotropicFiltering") != "")
        {
            // Any value other than "True" or "true" disables anisotropic filtering; an empty value
            // skips the block and leaves Unity's setting as it is.
            AnisotropicFiltering af = AnisotropicFiltering.Disable;
            if(CurrentOptions.GetStringValue("DoAnisotropicFiltering") == bool.TrueString || CurrentOptions.GetStringValue("DoAnisotropicFiltering") == "true")
            {
                af = AnisotropicFiltering.ForceEnable;
            }
            if(UnityEngine.QualitySettings.anisotropicFiltering != af)
            UnityEngine.QualitySettings.anisotropicFiltering = af;
        }

        // With XR enabled the frame rate is always left uncapped, whatever the selector says.
        if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
        {
            switch (CurrentOptions.GetStringValueAsInt("GameFrameRateLimitSelector"))
            {
                // Selector values outside 0 to 5 leave targetFrameRate at whatever it was before.
                default:
                    break;
                case 0:
                    // Selector 0 sets -1, which in Unity means no explicit frame-rate target.
                    Application.targetFrameRate = -1;
                    break;
                case 1:
                    Application.targetFrameRate = 240;
                    break;
                case 2:
                    Application.targetFrameRate = 144;
                    break;
                case 3:
                    Application.targetFrameRate = 90;
                    break;
                case 4:
                    Application.targetFrameRate = 60;
                    break;
                case 5:
                    Application.targetFrameRate = 30;
                    break;
            }
        }
        else
        {
            Application.targetFrameRate = -1;
        }

        //Pixel Light Count
        if (CurrentOptions.GetStringValueAsInt("PixelLightCount") != -1 && UnityEngine.QualitySettings.pixelLightCount != 6 + CurrentOptions.GetStringValueAsInt("PixelLightCount") * 4)
        {
            // The stored value is a step count, not a light count: each step adds 4 lights on top
            // of 6, so 4 gives 22 and 6 gives 30.
            UnityEngine.QualitySettings.pixelLightCount = 6 + CurrentOptions.GetStringValueAsInt("PixelLightCount") * 4;
        }

        //Texture Quality
        if (CurrentOptions.GetStringValueAsInt("TextureQuality") != -1 && UnityEngine.QualitySettings.masterTextureLimit != CurrentOptions.GetStringValueAsInt("TextureQuality"))
        {
            UnityEngine.QualitySettings.masterTextureLimit = CurrentOptions.GetStringValueAsInt("TextureQuality");
        }

		if (CurrentOptions.GetStringValueAsInt("FrameBufferScale") != -1)
		{
			// Index n from 0 to 4 scales buffers by 0.5 + 0.1 * n in both directions, so 3 gives
			// 0.8; 5 and any other value render at full size.
			switch (CurrentOptions.GetStringValueAsInt("FrameBufferScale"))
			{
				case 0:
					ScalableBufferManager.ResizeBuffers(.5f, .5f);
					break;
				case 1:
					ScalableBufferManager.ResizeBuffers(.6f, .6f);
					break;
				case 2:
					ScalableBufferManager.ResizeBuffers(.7f, .7f);
					break;
				case 3:
					ScalableBufferManager.ResizeBuffers(.8f, .8f);
					break;
				case 4:
					ScalableBufferManager.ResizeBuffers(.9f, .9f);
					break;
				case 5:
				default:
					ScalableBufferManager.ResizeBuffers(1f, 1f);
					break;
			}
		}

        //Shadow Cascades
        if (CurrentOptions.GetStringValueAsInt("ShadowCascades") != -1 && UnityEngine.QualitySettings.shadowCascades != CurrentOptions.GetStringValueAsInt("ShadowCascades"))
        {
            // No quality preset in this class writes ShadowCascades, so this runs only when the
            // key comes from the file or from elsewhere.
            UnityEngine.QualitySettings.shadowCascades = CurrentOptions.GetStringValueAsInt("ShadowCascades");
        }

        //Resolution
        if (!IsResolutionCorrect() || ((CurrentOptions.GetStringValue("Fullscreen") == bool.TrueString || CurrentOptions.GetStringValue("Fullscreen") == "true") != UnityEngine.Screen.fullScreen))
        {
            // Called when either the size and refresh rate or the fullscreen flag differ from what
            // is stored; the closest reported mode is used, so the stored numbers need not match a
            // real display mode exactly.
            Resolution res = GetClosestResolutionToCurrentSetting();
            UnityEngine.Screen.SetResolution(res.width, res.height, (CurrentOptions.GetStringValue("Fullscreen") == bool.TrueString || CurrentOptions.GetStringValue("Fullscreen") == "true"), res.refreshRate);
        }
    }

    //Return the closest usable resolution
    Resolution GetClosestResolutionToCurrentSetting()
    {
        // When any of the three keys is unset, the last reported mode is returned unchanged.
        Resolution[] aResolutions = Screen.resolutions;
        // This starting value is replaced below by the metric of the last mode before any
        // comparison is made.
        uint uClosestResDiffMetric = 2147483647u;
        Resolution resClosest = aResolutions[aResolutions.Length - 1];

        //Check if any option is missing, in which case we just return whatever is furthest down
        if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResX") != -1 && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResY") != -1
            && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RefreshRate") != -1)
        {
            //Per that, return whatever the closest is to our preferences (inefficient sort but whatever, shouldn't ever be called during app run time!)
            uClosestResDiffMetric = CalcResDiff(resClosest);
            // A strict less-than keeps the first mode found at the lowest metric; the last mode
            // keeps its place unless another mode scores strictly lower.
            foreach (Resolution res in aResolutions)
            {
                uint uCurResDiffMetric = CalcResDiff(res);
                if (uCurResDiffMetric < uClosestResDiffMetric)
                {
                    resClosest = res;
                    uClosestResDiffMetric = uCurResDiffMetric;
                }
            }
        }

        return resClosest;
    }

    //Packs the width difference into the low bits, the height difference from bit 10 and the refresh rate difference from bit 20
    uint CalcResDiff(Resolution inRes)
    {
        // For a stored 1920x1080 at 60 Hz, a 1680x1050 at 60 Hz mode gives width 240, height 30
        // and refresh 0, so 240 | 30 << 10 = 30960, while 1920x1080 at 144 Hz gives 84 << 20 =
        // 88080384 and loses.
        int iRHVal = Mathf.Abs(inRes.width - PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResX"));
        uint uResYVal = (uint)Mathf.Abs(inRes.height - PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResY"));
        uint uFrameVal = (uint)Mathf.Abs(inRes.refreshRate - PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RefreshRate"));
        // Because the fields occupy rising bit ranges, a refresh-rate difference outweighs a
        // height difference, which outweighs a width difference, as long as the width and height
        // differences each fit in 10 bits.
        return (uint)iRHVal | (uResYVal << 10) | (uFrameVal << 20);
    }

    bool IsResolutionCorrect()
    {
        // Compares the current screen size and the display's refresh rate against the stored
        // values; all three must match for no resolution change to be made.
        return (Screen.width == PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResX") &&
            Screen.height == PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResY") &&
            UnityEngine.Screen.currentResolution.refreshRate == PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RefreshRate"));
    }

    //Write Options
    void WriteCurrentOptions()
    {
        //Clear Object
        xmlDoc = new XmlDocument();
        // The root element name here becomes the DocumentElement whose children ReadCurrentOptions
        // walks, so both sides must use the same structure.
        XmlNode playerInfo = xmlDoc.CreateElement("playerInfo");
        xmlDoc.AppendChild(playerInfo);
        // The options object writes its own child nodes under the root, which is what the read
        // side expects to find as StringOptions, FloatOptions and BlockedSteamUserIDs sections.
        m_CurrentOptions.WriteToXmlDocument(xmlDoc, playerInfo);
        //Save the file
        xmlDoc.Save(xmlFileName);
    }
}
