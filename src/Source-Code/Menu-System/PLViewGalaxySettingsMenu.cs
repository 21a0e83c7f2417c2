/*
 * Shows a read-only summary of one set of galaxy generation settings, laid out in up to three text
 * columns with a Back button. OnEnter does all the work. It rebuilds the shared dynamic menu's
 * command list and labels the settings Standard, Expert or Custom. It then writes each setting
 * into whichever column is current, greying out the ones equal to the galaxy defaults.
 * HandleChangedLine runs after every entry and moves on to the next column once eleven entries
 * have gone into the current one. Draw only reactivates the dynamic menu, so the layout stays as
 * OnEnter built it until the menu is entered again.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PLViewGalaxySettingsMenu : PLMenu
{
	/// <summary>
	/// Only stores the settings; every value is read later, in OnEnter.
	/// </summary>
	public PLViewGalaxySettingsMenu(PLGalaxy_GenerationSettings genSettings)
	{
		this.GenSettings = genSettings;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.borderMinWidth = 580f;
		this.borderMinHeight = 340f;
		// OnEnter draws this string as the large heading, passing it as given rather than through
		// PLLocalize like the other labels.
		this.MenuTitle = "Galaxy Settings";
	}

	/// <summary>
	/// Wired to the Back button; it closes the main menu's active menu, reached through
	/// PLNetworkManager rather than through the MainMenu field.
	/// </summary>
	private void OnClickBack()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Builds the whole screen as draw commands on the shared PLUIDynamicBasicMenu, in this order:
	/// background, heading, galaxy label, three columns, Back button.
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// Clearing first drops any commands left on the shared menu, so the commands added below
		// are the full set shown.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		// Vertical offset added to every y position below; at 0 the layout sits at its base
		// positions, and changing it shifts all elements together.
		float num = 0f;
		// Black sliced panel, 1300 by 1100, centred at the origin; it is added first so it sits
		// behind the rest.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f + num), new Vector2(1300f, 1100f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		// Heading at y 500 in 50-point text, using the title set in Start.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 0f + num + 500f), new Vector2(1100f, 420f)), Color.white, this.MenuTitle, 50, TextAnchor.MiddleCenter, false));
		// The label compares whole serialized strings, not single fields: a match with the
		// default's string gives Standard, else a match with the veteran settings gives Expert,
		// otherwise Custom. Default is tested first, so it wins if both strings are equal.
		string text = this.GenSettings.CreateDataString();
		string text2 = PLGlobal.Instance.Galaxy.DefaultGenSettings.CreateDataString();
		string text3 = PLGlobal.Instance.Galaxy.VeteranGenSettings.CreateDataString();
		if (text == text2)
		{
			// The three label branches differ only in their localized text; each sits at y 460,
			// just under the heading.
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 0f + num + 460f), new Vector2(1100f, 420f)), Color.white, PLLocalize.Localize("Standard Galaxy", false), 25, TextAnchor.MiddleCenter, false));
		}
		else if (text == text3)
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 0f + num + 460f), new Vector2(1100f, 420f)), Color.white, PLLocalize.Localize("Expert Galaxy", false), 25, TextAnchor.MiddleCenter, false));
		}
		else
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 0f + num + 460f), new Vector2(1100f, 420f)), Color.white, PLLocalize.Localize("Custom Galaxy", false), 25, TextAnchor.MiddleCenter, false));
		}
		// One builder per column: left, middle and right.
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		StringBuilder stringBuilder3 = new StringBuilder();
		// stringBuilder4 is the current column, not a fourth one; it starts as the left column and
		// HandleChangedLine reassigns it through ref.
		StringBuilder stringBuilder4 = stringBuilder;
		// Count of entries written to the current column; HandleChangedLine increments it and
		// resets it on a column switch.
		int num2 = 0;
		// Rich-text grey wrapper for settings equal to the default, so changed settings stand out
		// in white by contrast.
		string value = "<color=#666666>";
		string value2 = "</color>";
		// Each entry follows this pattern: exact comparison with the default, then the localized
		// label, the value in size 35 text and a blank line. The else branch writes the same text
		// inside the grey tags, whose closing tag lands after the blank line where it shows
		// nothing.
		if (this.GenSettings.NumberOfSectors != PLGlobal.Instance.Galaxy.DefaultGenSettings.NumberOfSectors)
		{
			// Sector count is printed as a plain number, with no percent scaling.
			stringBuilder4.AppendLine(PLLocalize.Localize("Number of Sectors", false) + "\n<size=35>" + this.GenSettings.NumberOfSectors.ToString() + "</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Number of Sectors", false) + "\n<size=35>" + this.GenSettings.NumberOfSectors.ToString() + "</size>\n");
			stringBuilder4.Append(value2);
		}
		// Must follow every entry: it counts the entry and may switch stringBuilder4 to the next
		// column before the next entry is written.
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.DroneModifierScalar != PLGlobal.Instance.Galaxy.DefaultGenSettings.DroneModifierScalar)
		{
			// Scalar settings are shown as percentages: the value times 100 rounded to a whole
			// number, so 1.5 shows as 150% and 0.004 as 0%.
			stringBuilder4.AppendLine(PLLocalize.Localize("Drone Modifier Scalar", false) + "\n<size=35>" + (this.GenSettings.DroneModifierScalar * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Drone Modifier Scalar", false) + "\n<size=35>" + (this.GenSettings.DroneModifierScalar * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.ChaosScalar != PLGlobal.Instance.Galaxy.DefaultGenSettings.ChaosScalar)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Chaos Scalar", false) + "\n<size=35>" + (this.GenSettings.ChaosScalar * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Chaos Scalar", false) + "\n<size=35>" + (this.GenSettings.ChaosScalar * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.BeaconCountScalar != PLGlobal.Instance.Galaxy.DefaultGenSettings.BeaconCountScalar)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Beacon Scalar", false) + "\n<size=35>" + (this.GenSettings.BeaconCountScalar * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Beacon Scalar", false) + "\n<size=35>" + (this.GenSettings.BeaconCountScalar * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.EnemyShipPowerScalar != PLGlobal.Instance.Galaxy.DefaultGenSettings.EnemyShipPowerScalar)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Enemy Ship Power Scalar", false) + "\n<size=35>" + (this.GenSettings.EnemyShipPowerScalar * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Enemy Ship Power Scalar", false) + "\n<size=35>" + (this.GenSettings.EnemyShipPowerScalar * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.EnemyBackupRate != PLGlobal.Instance.Galaxy.DefaultGenSettings.EnemyBackupRate)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Enemy Ship Backup Rate", false) + "\n<size=35>" + (this.GenSettings.EnemyBackupRate * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Enemy Ship Backup Rate", false) + "\n<size=35>" + (this.GenSettings.EnemyBackupRate * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.MaxChaosLevel != PLGlobal.Instance.Galaxy.DefaultGenSettings.MaxChaosLevel)
		{
			// Max chaos level keeps one decimal place, so 3 shows as 3.0, and it is not scaled to
			// a percentage.
			stringBuilder4.AppendLine(PLLocalize.Localize("Max Chaos Level", false) + "\n<size=35>" + this.GenSettings.MaxChaosLevel.ToString("0.0") + "</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Max Chaos Level", false) + "\n<size=35>" + this.GenSettings.MaxChaosLevel.ToString("0.0") + "</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.CustomSeed != PLGlobal.Instance.Galaxy.DefaultGenSettings.CustomSeed)
		{
			// The seed is printed with ToString, with no percent scaling.
			stringBuilder4.AppendLine(PLLocalize.Localize("Custom Galaxy Seed", false) + "\n<size=35>" + this.GenSettings.CustomSeed.ToString() + "</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Custom Galaxy Seed", false) + "\n<size=35>" + this.GenSettings.CustomSeed.ToString() + "</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		// Paired settings are white when either of the two values differs from its default. Both
		// are printed as percentages separated by a bar, so 1 and 0.5 give 100% | 50%.
		if (this.GenSettings.FactionInitialStrengthScalar_CU != PLGlobal.Instance.Galaxy.DefaultGenSettings.FactionInitialStrengthScalar_CU || this.GenSettings.FactionStrengthScalar_CU != PLGlobal.Instance.Galaxy.DefaultGenSettings.FactionStrengthScalar_CU)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Colonial Union (Initial | Spread)", false) + "\n<size=35>" + (this.GenSettings.FactionInitialStrengthScalar_CU * 100f).ToString("0") + "% | " + (this.GenSettings.FactionStrengthScalar_CU * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Colonial Union (Initial | Spread)", false) + "\n<size=35>" + (this.GenSettings.FactionInitialStrengthScalar_CU * 100f).ToString("0") + "% | " + (this.GenSettings.FactionStrengthScalar_CU * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.FactionInitialStrengthScalar_WD != PLGlobal.Instance.Galaxy.DefaultGenSettings.FactionInitialStrengthScalar_WD || this.GenSettings.FactionStrengthScalar_WD != PLGlobal.Instance.Galaxy.DefaultGenSettings.FactionStrengthScalar_WD)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("W.D. Corp (Initial | Spread)", false) + "\n<size=35>" + (this.GenSettings.FactionInitialStrengthScalar_WD * 100f).ToString("0") + "% | " + (this.GenSettings.FactionStrengthScalar_WD * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("W.D. Corp (Initial | Spread)", false) + "\n<size=35>" + (this.GenSettings.FactionInitialStrengthScalar_WD * 100f).ToString("0") + "% | " + (this.GenSettings.FactionStrengthScalar_WD * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.InfectionInitialStrength != PLGlobal.Instance.Galaxy.DefaultGenSettings.InfectionInitialStrength || this.GenSettings.InfectionStrength != PLGlobal.Instance.Galaxy.DefaultGenSettings.InfectionStrength)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Infected (Initial | Spread)", false) + "\n<size=35>" + (this.GenSettings.InfectionInitialStrength * 100f).ToString("0") + "% | " + (this.GenSettings.InfectionStrength * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Infected (Initial | Spread)", false) + "\n<size=35>" + (this.GenSettings.InfectionInitialStrength * 100f).ToString("0") + "% | " + (this.GenSettings.InfectionStrength * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		// Infected is the eleventh entry, so this call pushes the counter past 10 and moves
		// writing to the middle column.
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		// First entry of the middle column; Moon Count Scalar through Energy Dmg fill it with
		// eleven entries.
		if (this.GenSettings.MoonCountScalar != PLGlobal.Instance.Galaxy.DefaultGenSettings.MoonCountScalar)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Moon Count Scalar", false) + "\n<size=35>" + (this.GenSettings.MoonCountScalar * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Moon Count Scalar", false) + "\n<size=35>" + (this.GenSettings.MoonCountScalar * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.EnemyRespawnTimerScalar != PLGlobal.Instance.Galaxy.DefaultGenSettings.EnemyRespawnTimerScalar)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Planet Enemy Respawn Rate", false) + "\n<size=35>" + (this.GenSettings.EnemyRespawnTimerScalar * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Planet Enemy Respawn Rate", false) + "\n<size=35>" + (this.GenSettings.EnemyRespawnTimerScalar * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_GenStore != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_GenStore)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("General Store Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_GenStore * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("General Store Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_GenStore * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_LongRangeWarp != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_LongRangeWarp)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Long Range Warp Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_LongRangeWarp * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Long Range Warp Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_LongRangeWarp * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_Nebula != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_Nebula)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Nebula Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Nebula * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Nebula Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Nebula * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_Scrapyard != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_Scrapyard)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Scrapyard Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Scrapyard * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Scrapyard Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Scrapyard * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_Minefield != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_Minefield)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Minefield Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Minefield * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Minefield Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Minefield * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_Graveyard != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_Graveyard)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Graveyard Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Graveyard * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Graveyard Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Graveyard * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_AsteroidField != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_AsteroidField)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Asteroid Field Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_AsteroidField * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Asteroid Field Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_AsteroidField * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.SecTypeScalar_Frontlines != PLGlobal.Instance.Galaxy.DefaultGenSettings.SecTypeScalar_Frontlines)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Frontlines Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Frontlines * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Frontlines Scalar", false) + "\n<size=35>" + (this.GenSettings.SecTypeScalar_Frontlines * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.Mod_EnergyDamageBoost_PS != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_EnergyDamageBoost_PS || this.GenSettings.Mod_EnergyDamageBoost_Other != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_EnergyDamageBoost_Other)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Energy Dmg (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_EnergyDamageBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_EnergyDamageBoost_Other * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Energy Dmg (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_EnergyDamageBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_EnergyDamageBoost_Other * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		// Energy Dmg was the eleventh middle-column entry, so this call moves writing to the right
		// column for the last five entries.
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		// Physical Dmg is the first entry in the right column.
		if (this.GenSettings.Mod_PhysicalDamageBoost_PS != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_PhysicalDamageBoost_PS || this.GenSettings.Mod_PhysicalDamageBoost_Other != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_PhysicalDamageBoost_Other)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Physical Dmg (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_PhysicalDamageBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_PhysicalDamageBoost_Other * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Physical Dmg (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_PhysicalDamageBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_PhysicalDamageBoost_Other * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.Mod_ReactorBoost_PS != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_ReactorBoost_PS || this.GenSettings.Mod_ReactorBoost_Other != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_ReactorBoost_Other)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Reactor Boost (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_ReactorBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_ReactorBoost_Other * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Reactor Boost (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_ReactorBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_ReactorBoost_Other * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.Mod_ShieldChargeRate_PS != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_ShieldChargeRate_PS || this.GenSettings.Mod_ShieldChargeRate_Other != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_ShieldChargeRate_Other)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Shield Charge Rate (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_ShieldChargeRate_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_ShieldChargeRate_Other * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Shield Charge Rate (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_ShieldChargeRate_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_ShieldChargeRate_Other * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.Mod_ThrusterBoost_PS != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_ThrusterBoost_PS || this.GenSettings.Mod_ThrusterBoost_Other != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_ThrusterBoost_Other)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Thruster Boost (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_ThrusterBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_ThrusterBoost_Other * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Thruster Boost (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_ThrusterBoost_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_ThrusterBoost_Other * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		if (this.GenSettings.Mod_WarpChargeRate_PS != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_WarpChargeRate_PS || this.GenSettings.Mod_WarpChargeRate_Other != PLGlobal.Instance.Galaxy.DefaultGenSettings.Mod_WarpChargeRate_Other)
		{
			stringBuilder4.AppendLine(PLLocalize.Localize("Warp Charge Boost (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_WarpChargeRate_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_WarpChargeRate_Other * 100f).ToString("0") + "%</size>\n");
		}
		else
		{
			stringBuilder4.Append(value);
			stringBuilder4.AppendLine(PLLocalize.Localize("Warp Charge Boost (Playership | Other)", false) + "\n<size=35>" + (this.GenSettings.Mod_WarpChargeRate_PS * 100f).ToString("0") + "% | " + (this.GenSettings.Mod_WarpChargeRate_Other * 100f).ToString("0") + "%</size>\n");
			stringBuilder4.Append(value2);
		}
		// After this call stringBuilder4 is still the right column; any entries added after Warp
		// Charge would also go there, because the right column is never switched away from.
		this.HandleChangedLine(ref num2, ref stringBuilder4, stringBuilder, stringBuilder2, stringBuilder3);
		// Columns sit at x -400, 0 and 400, each 800 wide and 900 tall, so their rectangles
		// overlap. UpperCenter anchoring centres each column's text on its own x and starts it
		// from the top.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(-400f, 0f + num - 50f), new Vector2(800f, 900f)), Color.white, stringBuilder.ToString(), 16, TextAnchor.UpperCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 0f + num - 50f), new Vector2(800f, 900f)), Color.white, stringBuilder2.ToString(), 16, TextAnchor.UpperCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(400f, 0f + num - 50f), new Vector2(800f, 900f)), Color.white, stringBuilder3.ToString(), 16, TextAnchor.UpperCenter, false));
		// Back button at the upper left, level with the heading; clicking it calls OnClickBack.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-520f, 0f + num + 500f), new Vector2(200f, 50f)), Color.white, PLLocalize.Localize("Back", false), new ButtonClick(this.OnClickBack), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	/// <summary>
	/// Advances the column after each entry. When an increment takes rowCounter above 10 (the
	/// eleventh entry), curBuilder moves from builder1 to builder2 or from builder2 to builder3,
	/// and the count restarts at 0. With the 27 entries OnEnter writes, the columns get 11, 11 and
	/// 5.
	/// </summary>
	private void HandleChangedLine(ref int rowCounter, ref StringBuilder curBuilder, StringBuilder builder1, StringBuilder builder2, StringBuilder builder3)
	{
		rowCounter++;
		if (rowCounter > 10)
		{
			// StringBuilder does not overload ==, so these are reference checks against the three
			// column objects the caller created and passed in.
			if (curBuilder == builder1)
			{
				curBuilder = builder2;
			}
			else if (curBuilder == builder2)
			{
				curBuilder = builder3;
			}
			// The reset also happens when curBuilder is already builder3 and neither branch
			// matched, so later text keeps going to the right column.
			rowCounter = 0;
		}
	}

	/// <summary>
	/// Only reactivates the shared dynamic menu; the commands were added in OnEnter and Draw
	/// rebuilds nothing.
	/// </summary>
	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
	}

	/// <summary>
	/// Settings passed to the constructor; only OnEnter reads them, and nothing here writes them.
	/// </summary>
	private PLGalaxy_GenerationSettings GenSettings;
}
