/*
 * Edits galaxy generation settings through sliders, a seed field and two parallel arrays of
 * modifier sliders, on one of two targets: the global options when no save is set, or the data
 * string of a SaveGameData passed to SetSaveDataToEdit. Enter loads the target's values into the
 * controls. Update redraws labels, locks and tabs each frame. CLoseCustomGalaxySettings reads the
 * controls back into a fresh settings object and writes it to the same target. The reset methods
 * write defaults or hard-mode values to the target first and then reload the controls from it, so
 * the panel and the stored settings match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLUIEditGalaxySettingsMenu : PLUIMenu
{
	/// <summary>
	/// Chooses the target. A non-null save sends later loads, saves and resets to that save's data
	/// string, and Update locks the creation-time controls; null returns to the global options. It
	/// takes effect at the next OpenCustomGalaxySettings, which Enter calls.
	/// </summary>
	public void SetSaveDataToEdit(SaveGameData data)
	{
		this.Editing_SaveGameData = data;
	}

	/// <summary>
	/// Copies the target's settings into the controls; Enter calls it, and so does each reset. When
	/// a save is being edited, the settings are rebuilt from its stored data string, so the panel
	/// shows that save rather than the global options.
	/// </summary>
	public void OpenCustomGalaxySettings()
	{
		PLGalaxy_GenerationSettings settings;
		if (this.Editing_SaveGameData == null)
		{
			settings = PLXMLOptionsIO.Instance.CurrentOptions.GetCurrentGalaxySettings();
		}
		else
		{
			settings = new PLGalaxy_GenerationSettings(this.Editing_SaveGameData.GalaxyGenerationSettingsData);
		}
		// NumberOfSectors is an integer; the slider holds it as a float and
		// CLoseCustomGalaxySettings rounds it back.
		this.CustomGalaxySettings_SizeSlider.value = (float)settings.NumberOfSectors;
		this.CustomGalaxySettings_ChaosRateSlider.value = settings.ChaosScalar;
		this.CustomGalaxySettings_CustomSeed.text = settings.CustomSeed.ToString();
		this.CustomGalaxySettings_MaxChaosLevelSlider.value = settings.MaxChaosLevel;
		this.CustomGalaxySettings_EnemyShipPowerSlider.value = settings.EnemyShipPowerScalar;
		this.CustomGalaxySettings_DroneModifierPowerSlider.value = settings.DroneModifierScalar;
		this.CustomGalaxySettings_EnemyShipBackupSlider.value = settings.EnemyBackupRate;
		this.CustomGalaxySettings_CUInitSlider.value = settings.FactionInitialStrengthScalar_CU;
		this.CustomGalaxySettings_CUTimeSlider.value = settings.FactionStrengthScalar_CU;
		this.CustomGalaxySettings_WDInitSlider.value = settings.FactionInitialStrengthScalar_WD;
		this.CustomGalaxySettings_WDTimeSlider.value = settings.FactionStrengthScalar_WD;
		this.CustomGalaxySettings_InfInitSlider.value = settings.InfectionInitialStrength;
		this.CustomGalaxySettings_InfTimeSlider.value = settings.InfectionStrength;
		this.CustomGalaxySettings_GenStoreSlider.value = settings.SecTypeScalar_GenStore;
		this.CustomGalaxySettings_WarpStationSlider.value = settings.SecTypeScalar_LongRangeWarp;
		this.CustomGalaxySettings_ScrapyardSlider.value = settings.SecTypeScalar_Scrapyard;
		this.CustomGalaxySettings_NebulaSlider.value = settings.SecTypeScalar_Nebula;
		this.CustomGalaxySettings_GraveyardSlider.value = settings.SecTypeScalar_Graveyard;
		this.CustomGalaxySettings_FrontlinesSlider.value = settings.SecTypeScalar_Frontlines;
		this.CustomGalaxySettings_MinefieldSlider.value = settings.SecTypeScalar_Minefield;
		this.CustomGalaxySettings_AsteroidFieldSlider.value = settings.SecTypeScalar_AsteroidField;
		this.CustomGalaxySettings_MoonSlider.value = settings.MoonCountScalar;
		this.CustomGalaxySettings_EnemyRespawnSlider.value = settings.EnemyRespawnTimerScalar;
		this.CustomGalaxySettings_BeaconRateSlider.value = settings.BeaconCountScalar;
		this.CustomGalaxySettings_BountyHunterRateSlider.value = settings.BountyHunterScalar;
		// Index i of Mods_PS and Mods_Other is one modifier: 0 shield charge, 1 warp charge, 2
		// thruster, 3 reactor, 4 energy damage, 5 physical damage. CLoseCustomGalaxySettings reads
		// the same indices, so both arrays need at least six sliders in this order.
		this.Mods_PS[0].value = settings.Mod_ShieldChargeRate_PS;
		this.Mods_Other[0].value = settings.Mod_ShieldChargeRate_Other;
		this.Mods_PS[1].value = settings.Mod_WarpChargeRate_PS;
		this.Mods_Other[1].value = settings.Mod_WarpChargeRate_Other;
		this.Mods_PS[2].value = settings.Mod_ThrusterBoost_PS;
		this.Mods_Other[2].value = settings.Mod_ThrusterBoost_Other;
		this.Mods_PS[3].value = settings.Mod_ReactorBoost_PS;
		this.Mods_Other[3].value = settings.Mod_ReactorBoost_Other;
		this.Mods_PS[4].value = settings.Mod_EnergyDamageBoost_PS;
		this.Mods_Other[4].value = settings.Mod_EnergyDamageBoost_Other;
		this.Mods_PS[5].value = settings.Mod_PhysicalDamageBoost_PS;
		this.Mods_Other[5].value = settings.Mod_PhysicalDamageBoost_Other;
	}

	/// <summary>
	/// Closes the active menu, then fills a fresh default settings object from the controls and
	/// stores it to the target that OpenCustomGalaxySettings read. Locked controls are read too;
	/// they still hold the values loaded from the save.
	/// </summary>
	public void CLoseCustomGalaxySettings()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		PLGalaxy_GenerationSettings settings = new PLGalaxy_GenerationSettings();
		// A slider at 23.6 gives 24 sectors.
		settings.NumberOfSectors = Mathf.RoundToInt(this.CustomGalaxySettings_SizeSlider.value);
		settings.ChaosScalar = this.CustomGalaxySettings_ChaosRateSlider.value;
		settings.BeaconCountScalar = this.CustomGalaxySettings_BeaconRateSlider.value;
		settings.BountyHunterScalar = this.CustomGalaxySettings_BountyHunterRateSlider.value;
		int customSeed;
		// Seed text that is not a whole number, such as an empty field or "12a", is skipped, and
		// the default object's seed is kept.
		if (int.TryParse(this.CustomGalaxySettings_CustomSeed.text, out customSeed))
		{
			settings.CustomSeed = customSeed;
		}
		settings.MaxChaosLevel = this.CustomGalaxySettings_MaxChaosLevelSlider.value;
		settings.EnemyShipPowerScalar = this.CustomGalaxySettings_EnemyShipPowerSlider.value;
		settings.DroneModifierScalar = this.CustomGalaxySettings_DroneModifierPowerSlider.value;
		settings.EnemyBackupRate = this.CustomGalaxySettings_EnemyShipBackupSlider.value;
		settings.FactionInitialStrengthScalar_CU = this.CustomGalaxySettings_CUInitSlider.value;
		settings.FactionStrengthScalar_CU = this.CustomGalaxySettings_CUTimeSlider.value;
		settings.FactionInitialStrengthScalar_WD = this.CustomGalaxySettings_WDInitSlider.value;
		settings.FactionStrengthScalar_WD = this.CustomGalaxySettings_WDTimeSlider.value;
		settings.InfectionInitialStrength = this.CustomGalaxySettings_InfInitSlider.value;
		settings.InfectionStrength = this.CustomGalaxySettings_InfTimeSlider.value;
		settings.SecTypeScalar_GenStore = this.CustomGalaxySettings_GenStoreSlider.value;
		settings.SecTypeScalar_LongRangeWarp = this.CustomGalaxySettings_WarpStationSlider.value;
		settings.SecTypeScalar_Scrapyard = this.CustomGalaxySettings_ScrapyardSlider.value;
		settings.SecTypeScalar_Nebula = this.CustomGalaxySettings_NebulaSlider.value;
		settings.SecTypeScalar_Graveyard = this.CustomGalaxySettings_GraveyardSlider.value;
		settings.SecTypeScalar_Frontlines = this.CustomGalaxySettings_FrontlinesSlider.value;
		settings.SecTypeScalar_Minefield = this.CustomGalaxySettings_MinefieldSlider.value;
		settings.SecTypeScalar_AsteroidField = this.CustomGalaxySettings_AsteroidFieldSlider.value;
		settings.MoonCountScalar = this.CustomGalaxySettings_MoonSlider.value;
		settings.EnemyRespawnTimerScalar = this.CustomGalaxySettings_EnemyRespawnSlider.value;
		settings.Mod_ShieldChargeRate_PS = this.Mods_PS[0].value;
		settings.Mod_ShieldChargeRate_Other = this.Mods_Other[0].value;
		settings.Mod_WarpChargeRate_PS = this.Mods_PS[1].value;
		settings.Mod_WarpChargeRate_Other = this.Mods_Other[1].value;
		settings.Mod_ThrusterBoost_PS = this.Mods_PS[2].value;
		settings.Mod_ThrusterBoost_Other = this.Mods_Other[2].value;
		settings.Mod_ReactorBoost_PS = this.Mods_PS[3].value;
		settings.Mod_ReactorBoost_Other = this.Mods_Other[3].value;
		settings.Mod_EnergyDamageBoost_PS = this.Mods_PS[4].value;
		settings.Mod_EnergyDamageBoost_Other = this.Mods_Other[4].value;
		settings.Mod_PhysicalDamageBoost_PS = this.Mods_PS[5].value;
		settings.Mod_PhysicalDamageBoost_Other = this.Mods_Other[5].value;
		// No save is being edited, so the settings go to the global options and no data string is
		// built.
		if (this.Editing_SaveGameData == null)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetGalaxySettingsData(settings);
			return;
		}
		// The settings replace the save's stored data string, in the form that
		// OpenCustomGalaxySettings parses back.
		this.Editing_SaveGameData.GalaxyGenerationSettingsData = settings.CreateDataString();
	}

	/// <summary>
	/// When a save is being edited, overwrites the fields whose controls Update locks (size, seed,
	/// max chaos, the three initial strengths and six sector types) with the controls' current
	/// values. A reset then changes only the settings that can still be edited. Without a save, the
	/// object is returned unchanged. The seed field is locked in this case and holds text written
	/// from an int by OpenCustomGalaxySettings, which int.Parse reads back.
	/// </summary>
	private PLGalaxy_GenerationSettings Handle_UninteractableSettings(PLGalaxy_GenerationSettings galSettings)
	{
		if (this.Editing_SaveGameData != null)
		{
			galSettings.NumberOfSectors = Mathf.RoundToInt(this.CustomGalaxySettings_SizeSlider.value);
			galSettings.CustomSeed = int.Parse(this.CustomGalaxySettings_CustomSeed.text);
			galSettings.MaxChaosLevel = this.CustomGalaxySettings_MaxChaosLevelSlider.value;
			galSettings.FactionInitialStrengthScalar_CU = this.CustomGalaxySettings_CUInitSlider.value;
			galSettings.FactionInitialStrengthScalar_WD = this.CustomGalaxySettings_WDInitSlider.value;
			galSettings.InfectionInitialStrength = this.CustomGalaxySettings_InfInitSlider.value;
			galSettings.SecTypeScalar_GenStore = this.CustomGalaxySettings_GenStoreSlider.value;
			galSettings.SecTypeScalar_LongRangeWarp = this.CustomGalaxySettings_WarpStationSlider.value;
			galSettings.SecTypeScalar_Scrapyard = this.CustomGalaxySettings_ScrapyardSlider.value;
			galSettings.SecTypeScalar_Nebula = this.CustomGalaxySettings_NebulaSlider.value;
			galSettings.SecTypeScalar_Graveyard = this.CustomGalaxySettings_GraveyardSlider.value;
			galSettings.SecTypeScalar_Minefield = this.CustomGalaxySettings_MinefieldSlider.value;
		}
		return galSettings;
	}

	/// <summary>
	/// Restores defaults in the current target, keeping locked values when a save is edited, then
	/// reloads the controls.
	/// </summary>
	public void ResetGalaxySettings()
	{
		PLGalaxy_GenerationSettings settings = this.Handle_UninteractableSettings(new PLGalaxy_GenerationSettings());
		if (this.Editing_SaveGameData == null)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetGalaxySettingsData(settings);
		}
		else
		{
			this.Editing_SaveGameData.GalaxyGenerationSettingsData = settings.CreateDataString();
		}
		// The reset writes only to the target, not to the sliders. Without this reload the panel
		// keeps the old values, and a later close writes them back.
		this.OpenCustomGalaxySettings();
	}

	/// <summary>
	/// Same as ResetGalaxySettings, but starts from the SetToHardModeSettings preset instead of
	/// plain defaults.
	/// </summary>
	public void ResetGalaxySettingsVeteran()
	{
		PLGalaxy_GenerationSettings settings = new PLGalaxy_GenerationSettings();
		settings.SetToHardModeSettings();
		this.Handle_UninteractableSettings(settings);
		if (this.Editing_SaveGameData == null)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetGalaxySettingsData(settings);
		}
		else
		{
			this.Editing_SaveGameData.GalaxyGenerationSettingsData = settings.CreateDataString();
		}
		this.OpenCustomGalaxySettings();
	}

	/// <summary>
	/// Sets the static Instance and caches the Text under each modifier slider. The two text lists
	/// then line up index for index with Mods_PS and Mods_Other, as Update requires.
	/// </summary>
	private void Awake()
	{
		PLUIEditGalaxySettingsMenu.Instance = this;
		foreach (Slider slider in this.Mods_PS)
		{
			this.ModsSliderText_PS.Add(slider.transform.GetComponentInChildren<Text>());
		}
		foreach (Slider slider in this.Mods_Other)
		{
			this.ModsSliderText_Other.Add(slider.transform.GetComponentInChildren<Text>());
		}
	}

	/// <summary>
	/// Only stores the index. Update compares it against each CustomSettingsTabs position every
	/// frame, so an index outside that array shows no tab at all.
	/// </summary>
	public void CustomSettings_SetTabIndex(int index)
	{
		this.TabIndexOpen = index;
	}

	/// <summary>
	/// Reloads the controls from the target on every entry, so slider positions not saved through
	/// CLoseCustomGalaxySettings are replaced.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		this.OpenCustomGalaxySettings();
	}

	protected override void Update()
	{
		base.Update();
		if (this.Visuals.activeSelf)
		{
			// When the selected object fails PLInput's check against Visuals, DefaultSelectedGO is
			// selected again, so the selection stays inside the panel.
			if (!PLInput.Instance.ValidSelectedGameObject(this.Visuals.transform))
			{
				PLInput.Instance.SetSelectedGameObject(this.DefaultSelectedGO, 5f);
			}
			// Size shows as a whole number (23.6 reads "24"). The other labels use one decimal and
			// an x suffix, so 2 reads "2.0x".
			this.CustomGalaxySettings_SizeText.text = this.CustomGalaxySettings_SizeSlider.value.ToString("0");
			this.CustomGalaxySettings_BeaconRateText.text = this.CustomGalaxySettings_BeaconRateSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_MaxChaosLevelText.text = this.CustomGalaxySettings_MaxChaosLevelSlider.value.ToString("0.0");
			this.CustomGalaxySettings_ChaosRateText.text = this.CustomGalaxySettings_ChaosRateSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_BountyHunterRateText.text = this.CustomGalaxySettings_BountyHunterRateSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_EnemyShipPowerText.text = this.CustomGalaxySettings_EnemyShipPowerSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_DroneModifierText.text = this.CustomGalaxySettings_DroneModifierPowerSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_CUInitText.text = this.CustomGalaxySettings_CUInitSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_CUTimeText.text = this.CustomGalaxySettings_CUTimeSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_WDInitText.text = this.CustomGalaxySettings_WDInitSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_WDTimeText.text = this.CustomGalaxySettings_WDTimeSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_InfInitText.text = this.CustomGalaxySettings_InfInitSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_InfTimeText.text = this.CustomGalaxySettings_InfTimeSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_GenStoreText.text = this.CustomGalaxySettings_GenStoreSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_WarpStationText.text = this.CustomGalaxySettings_WarpStationSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_ScrapyardText.text = this.CustomGalaxySettings_ScrapyardSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_NebulaText.text = this.CustomGalaxySettings_NebulaSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_FrontlinesText.text = this.CustomGalaxySettings_FrontlinesSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_GraveyardText.text = this.CustomGalaxySettings_GraveyardSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_AsteroidFieldText.text = this.CustomGalaxySettings_AsteroidFieldSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_MinefieldText.text = this.CustomGalaxySettings_MinefieldSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_MoonText.text = this.CustomGalaxySettings_MoonSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_EnemyRespawnText.text = this.CustomGalaxySettings_EnemyRespawnSlider.value.ToString("0.0") + "x";
			this.CustomGalaxySettings_EnemyShipBackupText.text = this.CustomGalaxySettings_EnemyShipBackupSlider.value.ToString("0.0") + "x";
			// These controls are interactable only when no save is being edited; they are the same
			// fields Handle_UninteractableSettings keeps on reset.
			this.CustomGalaxySettings_SizeSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_CUInitSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_WDInitSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_InfInitSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_GenStoreSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_WarpStationSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_ScrapyardSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_NebulaSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_GraveyardSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_MinefieldSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_MaxChaosLevelSlider.interactable = this.Editing_SaveGameData == null;
			this.CustomGalaxySettings_CustomSeed.interactable = this.Editing_SaveGameData == null;
			// Uses one index i for Mods_Other and both text lists, so each needs at least
			// Mods_PS.Length entries.
			for (int i = 0; i < this.Mods_PS.Length; i++)
			{
				this.ModsSliderText_PS[i].text = this.Mods_PS[i].value.ToString("0.0") + "x";
				this.ModsSliderText_Other[i].text = this.Mods_Other[i].value.ToString("0.0") + "x";
			}
			// Only the tab at TabIndexOpen is active. Unity scales alpha as well when multiplying
			// a color, so the open tab's button is (0.25, 0.25, 0.25, 0.5) and the others are
			// (0.1, 0.1, 0.1, 0.2). CustomSettingNavButtons must be at least as long as
			// CustomSettingsTabs.
			for (int tab = 0; tab < this.CustomSettingsTabs.Length; tab++)
			{
				PLGlobal.SafeGameObjectSetActive(this.CustomSettingsTabs[tab], this.TabIndexOpen == tab);
				ColorBlock colors = this.CustomSettingNavButtons[tab].colors;
				colors.normalColor = ((this.TabIndexOpen == tab) ? (Color.grey * 0.5f) : (Color.grey * 0.2f));
				this.CustomSettingNavButtons[tab].colors = colors;
			}
		}
	}

	public static PLUIEditGalaxySettingsMenu Instance;

	public GameObject DefaultSelectedGO;

	public GameObject CustomGalaxySettings_RootVisual;

	public Slider CustomGalaxySettings_SizeSlider;

	public Text CustomGalaxySettings_SizeText;

	public Slider CustomGalaxySettings_ChaosRateSlider;

	public Text CustomGalaxySettings_ChaosRateText;

	public Slider CustomGalaxySettings_BeaconRateSlider;

	public Text CustomGalaxySettings_BeaconRateText;

	public Slider CustomGalaxySettings_BountyHunterRateSlider;

	public Text CustomGalaxySettings_BountyHunterRateText;

	public InputField CustomGalaxySettings_CustomSeed;

	public Slider CustomGalaxySettings_MaxChaosLevelSlider;

	public Text CustomGalaxySettings_MaxChaosLevelText;

	public Slider CustomGalaxySettings_EnemyShipPowerSlider;

	public Text CustomGalaxySettings_EnemyShipPowerText;

	public Slider CustomGalaxySettings_DroneModifierPowerSlider;

	public Text CustomGalaxySettings_DroneModifierText;

	public Slider CustomGalaxySettings_EnemyShipBackupSlider;

	public Text CustomGalaxySettings_EnemyShipBackupText;

	public Slider CustomGalaxySettings_CUInitSlider;

	public Text CustomGalaxySettings_CUInitText;

	public Slider CustomGalaxySettings_CUTimeSlider;

	public Text CustomGalaxySettings_CUTimeText;

	public Slider CustomGalaxySettings_WDInitSlider;

	public Text CustomGalaxySettings_WDInitText;

	public Slider CustomGalaxySettings_WDTimeSlider;

	public Text CustomGalaxySettings_WDTimeText;

	public Slider CustomGalaxySettings_InfInitSlider;

	public Text CustomGalaxySettings_InfInitText;

	public Slider CustomGalaxySettings_InfTimeSlider;

	public Text CustomGalaxySettings_InfTimeText;

	public Slider CustomGalaxySettings_GenStoreSlider;

	public Text CustomGalaxySettings_GenStoreText;

	public Slider CustomGalaxySettings_WarpStationSlider;

	public Text CustomGalaxySettings_WarpStationText;

	public Slider CustomGalaxySettings_ScrapyardSlider;

	public Text CustomGalaxySettings_ScrapyardText;

	public Slider CustomGalaxySettings_NebulaSlider;

	public Text CustomGalaxySettings_NebulaText;

	public Slider CustomGalaxySettings_GraveyardSlider;

	public Text CustomGalaxySettings_GraveyardText;

	public Slider CustomGalaxySettings_FrontlinesSlider;

	public Text CustomGalaxySettings_FrontlinesText;

	public Slider CustomGalaxySettings_MinefieldSlider;

	public Text CustomGalaxySettings_MinefieldText;

	public Slider CustomGalaxySettings_AsteroidFieldSlider;

	public Text CustomGalaxySettings_AsteroidFieldText;

	public Slider CustomGalaxySettings_MoonSlider;

	public Text CustomGalaxySettings_MoonText;

	public Slider CustomGalaxySettings_EnemyRespawnSlider;

	public Text CustomGalaxySettings_EnemyRespawnText;

	public Slider[] Mods_PS;

	public Slider[] Mods_Other;

	public GameObject[] CustomSettingsTabs;

	/// <summary>
	/// Starts at 0, so the first tab is open until CustomSettings_SetTabIndex changes it.
	/// </summary>
	private int TabIndexOpen;

	public Button[] CustomSettingNavButtons;

	/// <summary>
	/// Null means the global options are edited; otherwise this is the save whose generation data
	/// string is read and written.
	/// </summary>
	private SaveGameData Editing_SaveGameData;

	/// <summary>
	/// Starts empty and is filled by Awake in Mods_PS order; the list below is filled the same way
	/// for Mods_Other.
	/// </summary>
	public List<Text> ModsSliderText_PS = new List<Text>();

	public List<Text> ModsSliderText_Other = new List<Text>();
}
