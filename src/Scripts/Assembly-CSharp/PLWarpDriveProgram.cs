/*
 * A ship program component: one class covers every program type, chosen by SubType, and the
 * constructor fills in that type's text, charge requirement, price and virus flag. Level works as
 * the charge counter. Execute runs the program only once Level reaches MaxLevelCharges, and
 * ExecuteBasedOnType then sets Level back to zero. A virus program is broadcast by RPC from the
 * master client; any other program applies its effect at once or records an activation time. Those
 * times are later compared with Time.time by FinalLateAddStats, Tick and GetActiveTimerAlpha to
 * decide whether a timed effect is still running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every equipped program is its own instance with its own set of activation timestamps, so timed
/// effects from different programs stack independently.
/// </summary>
public class PLWarpDriveProgram : PLShipComponent
{
	/// <summary>
	/// Set only by the virus cases in the constructor. It swaps the icon, sends ExecuteBasedOnType
	/// down the broadcast path instead of the effect switch, and gates MakesSenseToRun.
	/// </summary>
	public bool IsVirus;

	/// <summary>
	/// Only meaningful when IsVirus is true; it is sent as an int in the AddToSendQueue RPC and
	/// used to build the self-infecting PLVirus.
	/// </summary>
	public EVirusType VirusType;

	/// <summary>
	/// inLevel is stored first but is replaced by MaxLevelCharges on the master client. Only
	/// non-master clients keep the charge level they are given, such as one arriving through
	/// CreateWarpDriveProgramFromHash.
	/// </summary>
	public PLWarpDriveProgram(EWarpDriveProgramType inType, int inLevel = 0, short inSubData = 0) : base(ESlotType.E_COMP_PROGRAM)
	{
		// The enum is stored as an int, so every later switch casts it back to
		// EWarpDriveProgramType.
		this.SubType = (int)inType;
		this.SubTypeData = inSubData;
		this.Level = inLevel;
		// Default background; virus programs get a different one after the switch, once IsVirus is
		// known.
		this.m_IconTexture = PLGlobal.Instance.ProgramBGTexture;
		// Each case sets the description, the charges needed to run, a short label, the base price
		// and a cargo visual id; virus cases also set IsVirus and VirusType. A subtype with no
		// case keeps the field defaults: one charge, an empty ShortName and IsVirus false.
		switch (inType)
		{
		case EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM:
			this.Desc = "Broadcasts [Sitting Duck] virus to nearby ships on activation.\n\nSitting Duck: Disables ship thrusters for 60 seconds";
			this.MaxLevelCharges = 3;
			this.IsVirus = true;
			this.VirusType = EVirusType.SITTING_DUCK;
			this.ShortName = "SD";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 36;
			break;
		case EWarpDriveProgramType.GENTLEMENS_WELCOME:
			this.Desc = "Broadcasts [Gentlemen's Welcome] virus to nearby ships on activation.\n\nGentleman's Welcome: Disables quantum shields for 3 minutes";
			this.MaxLevelCharges = 3;
			this.IsVirus = true;
			this.VirusType = EVirusType.GENTLEMENS_WELCOME;
			this.ShortName = "GW";
			this.m_MarketPrice = 3000;
			this.CargoVisualPrefabID = 36;
			break;
		case EWarpDriveProgramType.SIPHEN:
			this.Desc = "Broadcasts [Siphon Credits] virus to nearby ships on activation.\n\nSiphon Credits: Steals credits for 60 seconds";
			this.MaxLevelCharges = 2;
			this.IsVirus = true;
			this.VirusType = EVirusType.STEAL_CREDITS;
			this.ShortName = "Si";
			this.m_MarketPrice = 3000;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.WARP_DISABLE_VIRUS_PROGRAM:
			this.Desc = "Broadcasts [Warp Disable] virus to nearby ships on activation.\n\nWarp Disable: Disables warp drive recharge for 3 minutes";
			this.MaxLevelCharges = 2;
			this.IsVirus = true;
			this.VirusType = EVirusType.WARP_DISABLE;
			this.ShortName = "WD";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 36;
			break;
		case EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM:
			this.Desc = "Broadcasts [Phalanx] virus to nearby ships on activation.\n\nPhalanx: Disables shield recharge for 3 minutes";
			this.MaxLevelCharges = 3;
			this.IsVirus = true;
			this.VirusType = EVirusType.PHALANX;
			this.ShortName = "Ph";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.TROJAN_HORSE_VIRUS_PROGRAM:
			this.Desc = "Broadcasts [Backdoor] virus to nearby ships on activation.\n\nBackdoor: Disables firewalls for 3 minutes";
			this.MaxLevelCharges = 3;
			this.IsVirus = true;
			this.VirusType = EVirusType.TROJAN_HORSE;
			this.ShortName = "Ba";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 36;
			break;
		case EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS:
			this.Desc = "Prevents reputation loss from attacking or destroying ships, and prevents 'Flagged' status when claiming ships. Lasts until next warp.";
			this.MaxLevelCharges = 4;
			this.ShortName = "Bl";
			this.m_MarketPrice = 3500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.SHIELD_BOOSTER:
			this.Desc = "Increases the charge rate of shields by +15 for 15 seconds.";
			this.MaxLevelCharges = 2;
			this.ShortName = "Sh";
			this.m_MarketPrice = 1000;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.SUPER_SHIELD_BOOSTER:
			this.Desc = "Increases the charge rate of shields by +30 for 15 seconds.";
			this.MaxLevelCharges = 4;
			this.ShortName = "MS";
			this.m_MarketPrice = 3000;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.QUANTUM_DEFENSES:
			this.Desc = "Ensures quantum shields hold for 30 seconds.";
			this.MaxLevelCharges = 3;
			this.ShortName = "QD";
			this.m_MarketPrice = 2500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.INSTANT_WARP_CHARGE:
			this.Desc = "Fully recharges the warp drive on execution.";
			this.MaxLevelCharges = 5;
			this.ShortName = "WC";
			this.m_MarketPrice = 4500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.CAPACITOR:
			this.Desc = "Provides 3 warp program charges on execution.";
			this.MaxLevelCharges = 4;
			this.ShortName = "Ca";
			this.m_MarketPrice = 3500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.DETECTOR:
			this.Desc = "Triples effective detection levels for all sensors for 60 seconds.";
			this.MaxLevelCharges = 3;
			this.ShortName = "De";
			this.m_MarketPrice = 4500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.THRUSTER_BOOST:
			this.Desc = "Adds +6 main thruster output for 30 seconds.";
			this.MaxLevelCharges = 5;
			this.ShortName = "TB";
			this.m_MarketPrice = 4500;
			this.CargoVisualPrefabID = 36;
			break;
		case EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS:
			this.Desc = "Fully heals all ship systems on execution.";
			this.MaxLevelCharges = 4;
			this.ShortName = "FH";
			this.m_MarketPrice = 2500;
			this.CargoVisualPrefabID = 36;
			break;
		case EWarpDriveProgramType.REMOVE_ALL_VIRUSES:
			this.Desc = "Instantly removes all hostile viruses from the ship on execution.";
			this.MaxLevelCharges = 3;
			this.ShortName = "RV";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.RAND_SMALL:
			this.Desc = "Broadcasts [0x84B7A2] virus to nearby ships on activation.\n\n0x84B7A2: Unknown/random function";
			this.MaxLevelCharges = 2;
			this.IsVirus = true;
			this.VirusType = EVirusType.RAND_SMALL;
			this.ShortName = "84";
			this.m_MarketPrice = 4500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.RAND_LARGE:
			this.Desc = "Broadcasts [0xF592B1] virus to nearby ships on activation.\n\n0xF592B1: Unknown/random function";
			this.MaxLevelCharges = 4;
			this.ShortName = "F5";
			this.IsVirus = true;
			this.VirusType = EVirusType.RAND_LARGE;
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.BARRAGE:
			this.Desc = "Increases turret damage and cooling rate by 35% for 15 seconds.";
			this.MaxLevelCharges = 5;
			this.ShortName = "BG";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.OVERCHARGE:
			this.Desc = "Increases reactor output by 50% for 10 seconds.";
			this.MaxLevelCharges = 5;
			this.ShortName = "OV";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.SYBER_SHEILD:
			this.Desc = "Broadcasts [Syber's Shield] virus to nearby ships on activation.\n\nSyber's Shield: Reduces turret damage by 30% for 90 seconds";
			this.MaxLevelCharges = 4;
			this.VirusType = EVirusType.SYBER_SHIELD;
			this.IsVirus = true;
			this.ShortName = "SS";
			this.m_MarketPrice = 9500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.SYBER_THREAT:
			this.Desc = "Increases turret charge rate by 20% for 60 seconds.";
			this.MaxLevelCharges = 4;
			this.ShortName = "ST";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.HULL_POWERED_ARMOR_FLAW:
			this.Desc = "Broadcasts [Armor Flaw] virus to nearby ships on activation.\n\nArmor Flaw: Reduces armor effectiveness by 50% for 30 seconds";
			this.MaxLevelCharges = 4;
			this.ShortName = "AF";
			this.m_MarketPrice = 11500;
			this.CargoVisualPrefabID = 38;
			this.VirusType = EVirusType.ARMOR_FLAW;
			this.IsVirus = true;
			break;
		case EWarpDriveProgramType.SHUTDOWN_DEFENSES:
			this.Desc = "Broadcasts [Shutdown Defenses] virus to nearby ships on activation.\n\nShutdown Defenses: Disables defensive systems for 20 seconds";
			this.MaxLevelCharges = 5;
			this.ShortName = "SD";
			this.m_MarketPrice = 15500;
			this.CargoVisualPrefabID = 38;
			this.VirusType = EVirusType.SHUTDOWN_DEFENSES;
			this.IsVirus = true;
			break;
		case EWarpDriveProgramType.DISCHARGE:
			this.Desc = "Immediately removes 50% overcharge from the ship.";
			this.MaxLevelCharges = 2;
			this.ShortName = "DS";
			this.m_MarketPrice = 3500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.DIG_COOLANT:
			this.Desc = "Removes 35% of max reactor temperature to immediately cool the reactor.";
			this.MaxLevelCharges = 4;
			this.ShortName = "DC";
			this.m_MarketPrice = 4500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.SHOCK_THE_SYSTEM:
			this.Desc = "Fully recharges shields and shuts down the ship.";
			this.MaxLevelCharges = 4;
			this.ShortName = "ST";
			this.m_MarketPrice = 2500;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.WR_NEXT:
			this.Desc = "Replaces itself with a random program from cargo.";
			this.MaxLevelCharges = 2;
			this.ShortName = "++";
			this.m_MarketPrice = 3000;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.QUANTUM_TUNNEL:
			this.Desc = "Advances current research by 1 step.";
			this.MaxLevelCharges = 4;
			this.ShortName = "QT";
			this.m_MarketPrice = 5000;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.EXTENDED_SHIELDS:
			this.Desc = "Increases max shields by +80 for 60 seconds.";
			this.MaxLevelCharges = 3;
			this.ShortName = "ES";
			this.m_MarketPrice = 5000;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.BURST_ANTIVIRUS:
			this.Desc = "Removes one random active hostile virus from the ship.";
			this.MaxLevelCharges = 2;
			this.ShortName = "BV";
			this.m_MarketPrice = 5000;
			this.CargoVisualPrefabID = 38;
			break;
		case EWarpDriveProgramType.SYVASSI_CAPACITOR:
			this.Desc = "Provides 5 warp program charges on execution.";
			this.MaxLevelCharges = 5;
			this.ShortName = "SC";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.RANDOM_CHARGER:
			this.Desc = "Fully recharges one random uncharged program.";
			this.MaxLevelCharges = 4;
			this.ShortName = "RA";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.COOLDOWN_RESET:
			this.Desc = "Reset all active program timers";
			this.MaxLevelCharges = 5;
			this.ShortName = "RC";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.VIRUS_BOOSTER:
			this.Desc = "+50% CyberAttack (virus broadcast rate) for 30 seconds";
			this.MaxLevelCharges = 5;
			this.ShortName = "SW";
			this.m_MarketPrice = 7500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.EMP:
			this.Desc = "Small targeted EMP blast";
			this.MaxLevelCharges = 2;
			this.ShortName = "EM";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.PRESSURE:
			this.Desc = "Reduces hull pressure for 20 seconds";
			this.MaxLevelCharges = 2;
			this.ShortName = "PR";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.FIX:
			this.Desc = "Repairs one hull breach";
			this.MaxLevelCharges = 2;
			this.ShortName = "FX";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 37;
			break;
		case EWarpDriveProgramType.DRAIN:
			this.Desc = "Reduces water level for 20 seconds";
			this.MaxLevelCharges = 2;
			this.ShortName = "DR";
			this.m_MarketPrice = 1500;
			this.CargoVisualPrefabID = 37;
			break;
		}
		// Set after the switch from the shared name table; a subtype missing from that table gets
		// an empty name.
		this.Name = PLWarpDriveProgram.GetNameFromSubtype((EWarpDriveProgramType)this.SubType);
		// On the master the program starts fully charged, so a freshly created program passes the
		// Execute check straight away. For example, a new CAPACITOR gets Level 4.
		if (PhotonNetwork.isMasterClient)
		{
			this.Level = this.MaxLevelCharges;
		}
		// This check has to follow the switch, because IsVirus is only assigned inside it.
		if (this.IsVirus)
		{
			this.m_IconTexture = PLGlobal.Instance.VirusBGTexture;
		}
	}

	/// <summary>
	/// Display name for each subtype. Virus subtypes carry a "[VIRUS]" suffix, and any unmatched
	/// value returns an empty string.
	/// </summary>
	public static string GetNameFromSubtype(EWarpDriveProgramType subtype)
	{
		switch (subtype)
		{
		case EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM:
			return "Sitting Duck [VIRUS]";
		case EWarpDriveProgramType.GENTLEMENS_WELCOME:
			return "Gentleman's Welcome [VIRUS]";
		case EWarpDriveProgramType.SIPHEN:
			return "Siphon Credits [VIRUS]";
		case EWarpDriveProgramType.WARP_DISABLE_VIRUS_PROGRAM:
			return "Warp Disable [VIRUS]";
		case EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM:
			return "Phalanx [VIRUS]";
		case EWarpDriveProgramType.TROJAN_HORSE_VIRUS_PROGRAM:
			return "Backdoor [VIRUS]";
		case EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS:
			return "Block Long Range Comms";
		case EWarpDriveProgramType.SHIELD_BOOSTER:
			return "Emergency Shield Boosting";
		case EWarpDriveProgramType.SUPER_SHIELD_BOOSTER:
			return "Military-Grade Shield Boosting";
		case EWarpDriveProgramType.QUANTUM_DEFENSES:
			return "Quantum Defenses";
		case EWarpDriveProgramType.INSTANT_WARP_CHARGE:
			return "Instant Warp Charge";
		case EWarpDriveProgramType.CAPACITOR:
			return "Capacitor";
		case EWarpDriveProgramType.DETECTOR:
			return "Detector";
		case EWarpDriveProgramType.THRUSTER_BOOST:
			return "Thrust Booster";
		case EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS:
			return "Instant System Self-Healing";
		case EWarpDriveProgramType.REMOVE_ALL_VIRUSES:
			return "Instant AntiVirus";
		case EWarpDriveProgramType.RAND_SMALL:
			return "0x84B7A2 [VIRUS]";
		case EWarpDriveProgramType.RAND_LARGE:
			return "0xF592B1 [VIRUS]";
		case EWarpDriveProgramType.BARRAGE:
			return "Barrage";
		case EWarpDriveProgramType.OVERCHARGE:
			return "OverDrive";
		case EWarpDriveProgramType.SYBER_SHEILD:
			return "Syber's Shield [VIRUS]";
		case EWarpDriveProgramType.SYBER_THREAT:
			return "Syber's Threat";
		case EWarpDriveProgramType.HULL_POWERED_ARMOR_FLAW:
			return "Armor Flaw [VIRUS]";
		case EWarpDriveProgramType.SHUTDOWN_DEFENSES:
			return "Shutdown Defenses [VIRUS]";
		case EWarpDriveProgramType.DISCHARGE:
			return "Discharge";
		case EWarpDriveProgramType.DIG_COOLANT:
			return "Digital Coolant";
		case EWarpDriveProgramType.SHOCK_THE_SYSTEM:
			return "Shock The System";
		case EWarpDriveProgramType.QUANTUM_TUNNEL:
			return "Quantum Tunnel";
		case EWarpDriveProgramType.WR_NEXT:
			return "Reinstall++";
		case EWarpDriveProgramType.EXTENDED_SHIELDS:
			return "Extended Shields";
		case EWarpDriveProgramType.BURST_ANTIVIRUS:
			return "Burst AV";
		case EWarpDriveProgramType.SYVASSI_CAPACITOR:
			return "Sylvassi Capacitor";
		case EWarpDriveProgramType.RANDOM_CHARGER:
			return "Random Access";
		case EWarpDriveProgramType.COOLDOWN_RESET:
			return "Active Reset";
		case EWarpDriveProgramType.VIRUS_BOOSTER:
			return "SyberWar";
		case EWarpDriveProgramType.EMP:
			return "EMP";
		case EWarpDriveProgramType.PRESSURE:
			return "Depressurize";
		case EWarpDriveProgramType.DRAIN:
			return "Drain";
		case EWarpDriveProgramType.FIX:
			return "Fix";
		default:
			return "";
		}
	}

	/// <summary>
	/// Gives the fraction of a timed effect that has passed: 0 at activation, rising to 1 at or
	/// after ActiveTime. Example: a shield booster started at t=100 with ActiveTime 15 gives
	/// (106-100)/15 = 0.4 at t=106. A timer never started holds float.MinValue, so the elapsed time
	/// is huge and clamps to 1. Subtypes with no timer always return 0.
	/// </summary>
	public virtual float GetActiveTimerAlpha()
	{
		EWarpDriveProgramType subType = (EWarpDriveProgramType)this.SubType;
		switch (subType)
		{
		case EWarpDriveProgramType.BARRAGE:
			return Mathf.Clamp01((Time.time - this.Barrage_LastActivationTime) / this.Barrage_ActiveTime);
		case EWarpDriveProgramType.SHIELD_BOOSTER:
			return Mathf.Clamp01((Time.time - this.ShieldBooster_LastActivationTime) / this.ShieldBooster_ActiveTime);
		case EWarpDriveProgramType.SUPER_SHIELD_BOOSTER:
			return Mathf.Clamp01((Time.time - this.SuperShieldBooster_LastActivationTime) / this.SuperShieldBooster_ActiveTime);
		case EWarpDriveProgramType.THRUSTER_BOOST:
			return Mathf.Clamp01((Time.time - this.ThrusterBooster_LastActivationTime) / this.ThrusterBooster_ActiveTime);
		case EWarpDriveProgramType.SYBER_THREAT:
			return Mathf.Clamp01((Time.time - this.SyberThreat_LastActivationTime) / this.SyberThreat_ActiveTime);
		case EWarpDriveProgramType.QUANTUM_DEFENSES:
			return Mathf.Clamp01((Time.time - this.QuantumDefenses_LastActivationTime) / this.QuantumDefenses_ActiveTime);
		case EWarpDriveProgramType.OVERCHARGE:
			return Mathf.Clamp01((Time.time - this.Overcharge_LastActivationTime) / this.Overcharge_ActiveTime);
		case EWarpDriveProgramType.DETECTOR:
			return Mathf.Clamp01((Time.time - this.Detector_LastActivationTime) / this.Detector_ActiveTime);
		case EWarpDriveProgramType.EXTENDED_SHIELDS:
			return Mathf.Clamp01((Time.time - this.ExShields_LastActivationTime) / this.ExShields_ActiveTime);
		case EWarpDriveProgramType.VIRUS_BOOSTER:
			return Mathf.Clamp01((Time.time - this.SyberWar_LastActivationTime) / this.SyberWar_ActiveTime);
		case EWarpDriveProgramType.PRESSURE:
			return Mathf.Clamp01((Time.time - this.Pressure_LastActivationTime) / this.Pressure_ActiveTime);
		case EWarpDriveProgramType.DRAIN:
			return Mathf.Clamp01((Time.time - this.Drain_LastActivationTime) / this.Drain_ActiveTime);
		default:
			return 0f;
		}
	}

	/// <summary>
	/// The short description is the slot type's name in upper case and does not depend on the
	/// program type.
	/// </summary>
	public override string GetShortDesc()
	{
		return PLShipComponent.GetStringForType(base.ActualSlotType).ToUpper();
	}

	/// <summary>
	/// The sell price is the base price. The buy price is 20% higher, rounded to the nearest int;
	/// for example, 1500 becomes 1800 and 4500 becomes 5400.
	/// </summary>
	public override int GetScaledMarketPrice(bool inIsSellPrice)
	{
		if (inIsSellPrice)
		{
			return (int)this.m_MarketPrice;
		}
		return Mathf.RoundToInt((float)((int)this.m_MarketPrice * 1.2f));
	}

	/// <summary>
	/// Only a fully charged program does anything. A call with Level below MaxLevelCharges returns
	/// silently and leaves the charges unchanged.
	/// </summary>
	public virtual void Execute()
	{
		if (this.Level >= this.MaxLevelCharges)
		{
			this.ExecuteBasedOnType();
		}
	}

	/// <summary>
	/// SubTypeData is reset to -1 before the base unequip logic runs.
	/// </summary>
	public override void Unequip()
	{
		this.SubTypeData = -1;
		base.Unequip();
	}

	/// <summary>
	/// Level is zeroed before any branch runs. Charges are therefore spent even when the branch
	/// then does nothing: a virus on a non-master client, WR_NEXT with no programs in cargo, or a
	/// missing warp drive for the capacitors. After the type branch, every CPU component is told
	/// the program ran.
	/// </summary>
	protected virtual void ExecuteBasedOnType()
	{
		this.Level = 0;
		EWarpDriveProgramType subType = (EWarpDriveProgramType)this.SubType;
		// Virus programs never reach the effect switch below, even when their subtype has a case
		// there.
		if (this.IsVirus)
		{
			// Only the master client with a live server sends viruses. On other clients a virus
			// run only spends the charges and notifies the CPUs.
			if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
			{
				// RAND_SMALL either broadcasts like any other virus or infects the sender's own
				// ship.
				if (this.VirusType == EVirusType.RAND_SMALL)
				{
					// A virus slot that is at or over MaxItems forces the broadcast branch, so
					// nothing is added to the own ship's virus slot. A ship with no virus slot
					// counts as not full.
					bool believesVirusAlreadyFull = false;
					PLSlot viral = base.ShipStats.GetSlot(ESlotType.E_COMP_VIRUS);
					if (viral != null && viral.Count >= viral.MaxItems)
					{
						believesVirusAlreadyFull = true;
					}
					// Range(0, 2) on ints returns 0 or 1, so a ship with room in its virus slot
					// broadcasts half the time and infects itself the other half.
					if (believesVirusAlreadyFull || UnityEngine.Random.Range(0, 2) == 0)
					{
						// The arguments are the sender ship id, the ship's send-queue counter, the
						// virus type as an int and the estimated server time. The counter is
						// post-incremented, so this entry takes the current value and the next
						// broadcast gets the next one.
						PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
						{
							base.ShipStats.Ship.ShipID,
							base.ShipStats.Ship.VirusSendQueueCounter++,
							(int)this.VirusType,
							PLServer.Instance.GetEstimatedServerMs()
						});
					}
					else
					{
						// Self-infection: the virus is marked as sent by this ship and already
						// completed on it. It is added as a component first, because the NetID it
						// receives there is what the SetupSelfInfectedVirus RPC passes to the
						// other clients.
						PLVirus plvirus = new PLVirus((EVirusType)this.VirusType, 0, 0);
						plvirus.Sender = base.ShipStats.Ship;
						plvirus.InitialTime = PLServer.Instance.GetEstimatedServerMs();
						plvirus.InfectionCompletedOnShips.Add(base.ShipStats.Ship.ShipID);
						PLShipComponent shipComponent = base.ShipStats.AddShipComponent(plvirus, -1, ESlotType.E_COMP_NONE);
						PLServer.Instance.photonView.RPC("SetupSelfInfectedVirus", PhotonTargets.Others, new object[]
						{
							base.ShipStats.Ship.ShipID,
							shipComponent.NetID,
							PLServer.Instance.GetEstimatedServerMs()
						});
					}
				}
				else
				{
					// Every other virus type is always broadcast with the same argument layout as
					// above.
					PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
					{
						base.ShipStats.Ship.ShipID,
						base.ShipStats.Ship.VirusSendQueueCounter++,
						(int)this.VirusType,
						PLServer.Instance.GetEstimatedServerMs()
					});
				}
			}
		}
		else
		{
			// Instant effects change the ship here and now. Timed effects only record Time.time,
			// which FinalLateAddStats, Tick and GetActiveTimerAlpha later measure against their
			// ActiveTime.
			switch (subType)
			{
			case EWarpDriveProgramType.REMOVE_ALL_VIRUSES:
				base.ShipStats.Ship.RemoveHostileViruses();
				break;
			case EWarpDriveProgramType.EMP:
				// Runs on whichever client executes the program, with no master check, unlike FIX
				// and BURST_ANTIVIRUS.
				PLAbyssShipInfo.Instance.PerformEMP();
				break;
			case EWarpDriveProgramType.FIX:
				if (PhotonNetwork.isMasterClient)
				{
					PLAbyssShipInfo.Instance.RemoveOneHullBreach();
				}
				break;
			case EWarpDriveProgramType.PRESSURE:
				// PRESSURE and DRAIN work through Tick, which lowers pressure or flood level every
				// frame while the timer is open.
				this.Pressure_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.DRAIN:
				this.Drain_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.BURST_ANTIVIRUS:
				if (PhotonNetwork.isMasterClient)
				{
					base.ShipStats.Ship.RemoveOneRandomHostileVirus();
				}
				break;
			// Refills the stats shields and, if there is a generator, the generator's current
			// charge to its maximum. It then calls SetStartupSwitchStatus for this ship with false
			// and an empty PhotonMessageInfo.
			case EWarpDriveProgramType.SHOCK_THE_SYSTEM:
				base.ShipStats.ShieldsCurrent = base.ShipStats.ShieldsMax;
				if (base.ShipStats.Ship.MyShieldGenerator != null)
				{
					base.ShipStats.Ship.MyShieldGenerator.Current = base.ShipStats.Ship.MyShieldGenerator.CurrentMax;
				}
				PLServer.Instance.SetStartupSwitchStatus(base.ShipStats.Ship.ShipID, 0, false, default(PhotonMessageInfo));
				break;
			case EWarpDriveProgramType.WR_NEXT:
				// Master only. A random program-type item in cargo trades visual slots with this
				// program: it is shown as the program and this one moves to cargo. Each item gets
				// a new sort id and is re-sorted into its new visual slot, this one first.
				if (PhotonNetwork.isMasterClient)
				{
					List<PLShipComponent> cargo = base.ShipStats.GetCargo();
					// Keeps only cargo items whose actual slot type is a program, so only those
					// can be chosen.
					cargo.RemoveAll((PLShipComponent item) => item.ActualSlotType != ESlotType.E_COMP_PROGRAM);
					if (cargo.Count > 0)
					{
						// The int Range excludes its upper bound, so the index is always 0 to
						// Count-1.
						PLShipComponent pLShipComponent = cargo[UnityEngine.Random.Range(0, cargo.Count)];
						pLShipComponent.VisualSlotType = ESlotType.E_COMP_PROGRAM;
						this.VisualSlotType = ESlotType.E_COMP_CARGO;
						base.ShipStats.SetupNewSortID(this);
						base.ShipStats.ReSortItem(this, this.VisualSlotType);
						base.ShipStats.SetupNewSortID(pLShipComponent);
						base.ShipStats.ReSortItem(pLShipComponent, pLShipComponent.VisualSlotType);
					}
				}
				break;
			case EWarpDriveProgramType.QUANTUM_TUNNEL:
			{
				// Brings the jump count needed for talent research down by one. The clamp keeps it
				// from going below zero: 0 becomes -1 and is clamped back to 0, while 3 becomes 2.
				PLServer instance = PLServer.Instance;
				instance.JumpsNeededToResearchTalent -= 1;
				PLServer.Instance.JumpsNeededToResearchTalent = Mathf.Clamp((int)PLServer.Instance.JumpsNeededToResearchTalent, 0, int.MaxValue);
				break;
			}
			case EWarpDriveProgramType.CAPACITOR:
			{
				// Asks the warp drive to charge programs with an amount of 3; SYVASSI_CAPACITOR
				// below passes 5. The call is skipped when no warp drive is fitted.
				PLWarpDrive shipComponent2 = base.ShipStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
				if (shipComponent2 != null)
				{
					shipComponent2.ChargePrograms(false, 3);
				}
				break;
			}
			case EWarpDriveProgramType.SYVASSI_CAPACITOR:
			{
				PLWarpDrive shipComponent3 = base.ShipStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
				if (shipComponent3 != null)
				{
					shipComponent3.ChargePrograms(false, 5);
				}
				break;
			}
			case EWarpDriveProgramType.COOLDOWN_RESET:
			{
				// Restarts the timer of each charging program whose timed effect is running right
				// now, by setting its activation time to the current time. COOLDOWN_RESET has no
				// case in the inner switch, so it never restarts itself.
				PLWarpDrive shipComponent4 = base.ShipStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
				if (shipComponent4 != null)
				{
					foreach (PLWarpDriveProgram pLWarpDriveProgram in shipComponent4.GetActiveChargingPrograms())
					{
						// Tick refreshes Last_Active_Time every frame while an effect runs, so
						// "within three frames" means running now. At a deltaTime of 0.016 the
						// window is 0.048 s; an effect that ended earlier is not restarted.
						if (pLWarpDriveProgram != null && Time.time - pLWarpDriveProgram.Last_Active_Time < Time.deltaTime * 3f)
						{
							switch ((EWarpDriveProgramType)pLWarpDriveProgram.SubType)
							{
							case EWarpDriveProgramType.THRUSTER_BOOST:
								pLWarpDriveProgram.ThrusterBooster_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.DETECTOR:
								pLWarpDriveProgram.Detector_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.BARRAGE:
								pLWarpDriveProgram.Barrage_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.SYBER_THREAT:
								pLWarpDriveProgram.SyberThreat_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.OVERCHARGE:
								pLWarpDriveProgram.Overcharge_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.DRAIN:
								pLWarpDriveProgram.Drain_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.PRESSURE:
								pLWarpDriveProgram.Pressure_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.SHIELD_BOOSTER:
								pLWarpDriveProgram.ShieldBooster_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.SUPER_SHIELD_BOOSTER:
								pLWarpDriveProgram.SuperShieldBooster_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.EXTENDED_SHIELDS:
								pLWarpDriveProgram.ExShields_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.VIRUS_BOOSTER:
								pLWarpDriveProgram.SyberWar_LastActivationTime = Time.time;
								break;
							case EWarpDriveProgramType.QUANTUM_DEFENSES:
								pLWarpDriveProgram.QuantumDefenses_LastActivationTime = Time.time;
								break;
							}
						}
					}
				}
				break;
			}
			case EWarpDriveProgramType.RANDOM_CHARGER:
				// Master only. The loop is a Fisher-Yates shuffle of the list returned by
				// GetActiveChargingPrograms. For a count of 3, index 2 swaps with a random index
				// in 0..2, then index 1 swaps with one in 0..1. The first program in the shuffled
				// order that is not full is then filled.
				if (PhotonNetwork.isMasterClient)
				{
					PLWarpDrive warpDrive = base.ShipStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
					if (warpDrive != null)
					{
						List<PLWarpDriveProgram> programs = warpDrive.GetActiveChargingPrograms();
						int remaining = programs.Count;
						while (remaining > 1)
						{
							remaining--;
							int swapIndex = UnityEngine.Random.Range(0, remaining + 1);
							PLWarpDriveProgram swapped = programs[swapIndex];
							programs[swapIndex] = programs[remaining];
							programs[remaining] = swapped;
						}
						foreach (PLWarpDriveProgram program in programs)
						{
							// Reference comparison skips this program, whose Level was just set to
							// 0 and would otherwise be a candidate. Only one program is filled
							// because of the break.
							if ((object)program != (object)this && program.Level < program.MaxLevelCharges)
							{
								program.Level = program.MaxLevelCharges;
								break;
							}
						}
					}
				}
				break;
			// Sets the server-wide flag; nothing in this class clears it.
			case EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS:
				if (PLServer.Instance != null)
				{
					PLServer.Instance.LongRangeCommsDisabled = true;
				}
				break;
			case EWarpDriveProgramType.SHIELD_BOOSTER:
				this.ShieldBooster_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.SUPER_SHIELD_BOOSTER:
				this.SuperShieldBooster_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.QUANTUM_DEFENSES:
				this.QuantumDefenses_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.THRUSTER_BOOST:
				this.ThrusterBooster_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.DETECTOR:
				this.Detector_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.DIG_COOLANT:
				// Takes away 35% of the maximum temperature and clamps at zero. With max 1000 and
				// current 200, the result is 200 - 350 = -150, clamped to 0.
				base.ShipStats.ReactorTempCurrent -= base.ShipStats.ReactorTempMax * 0.35f;
				base.ShipStats.ReactorTempCurrent = Mathf.Clamp(base.ShipStats.ReactorTempCurrent, 0f, float.MaxValue);
				break;
			case EWarpDriveProgramType.DISCHARGE:
				// A flat 0.5 is subtracted from DischargeAmount, with no scaling by ship stats.
				base.ShipStats.Ship.DischargeAmount -= 0.5f;
				break;
			case EWarpDriveProgramType.SYBER_THREAT:
				this.SyberThreat_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.BARRAGE:
				this.Barrage_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.VIRUS_BOOSTER:
				this.SyberWar_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.EXTENDED_SHIELDS:
				this.ExShields_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.OVERCHARGE:
				this.Overcharge_LastActivationTime = Time.time;
				break;
			case EWarpDriveProgramType.INSTANT_WARP_CHARGE:
				// All three warp charge level entries are set to 1 and the stage jumps straight to
				// ready.
				base.ShipStats.Ship.WarpChargeState_Levels[0] = 1f;
				base.ShipStats.Ship.WarpChargeState_Levels[1] = 1f;
				base.ShipStats.Ship.WarpChargeState_Levels[2] = 1f;
				base.ShipStats.Ship.WarpChargeStage = EWarpChargeStage.E_WCS_READY;
				break;
			case EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS:
				// Each of the four systems is restored to its MaxHealth only if it exists.
				if (base.ShipStats.Ship.EngineeringSystem != null)
				{
					base.ShipStats.Ship.EngineeringSystem.Health = base.ShipStats.Ship.EngineeringSystem.MaxHealth;
				}
				if (base.ShipStats.Ship.ComputerSystem != null)
				{
					base.ShipStats.Ship.ComputerSystem.Health = base.ShipStats.Ship.ComputerSystem.MaxHealth;
				}
				if (base.ShipStats.Ship.WeaponsSystem != null)
				{
					base.ShipStats.Ship.WeaponsSystem.Health = base.ShipStats.Ship.WeaponsSystem.MaxHealth;
				}
				if (base.ShipStats.Ship.LifeSupportSystem != null)
				{
					base.ShipStats.Ship.LifeSupportSystem.Health = base.ShipStats.Ship.LifeSupportSystem.MaxHealth;
				}
				break;
			}
		}
		// Runs on every path, including viruses and the non-master cases that did nothing else.
		// Entries in the CPU slot that are not PLCPU are skipped by the as-cast.
		List<PLShipComponent> list = base.ShipStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false);
		for (int i = 0; i < list.Count; i++)
		{
			PLCPU plcpu = list[i] as PLCPU;
			if (plcpu != null)
			{
				plcpu.WhenProgramIsRun(this);
			}
		}
	}

	/// <summary>
	/// This program type adds no extra lines to its item display.
	/// </summary>
	public override string GetExtraLineLeft()
	{
		return "";
	}

	public override string GetExtraLineRight()
	{
		return "";
	}

	/// <summary>
	/// Keeps Last_Active_Time current while a timed effect runs, which COOLDOWN_RESET relies on,
	/// then applies the per-frame PRESSURE and DRAIN effects.
	/// </summary>
	public override void Tick()
	{
		base.Tick();
		// The alpha is 0 for untimed types, so they never refresh Last_Active_Time. Values above
		// 0.99 are excluded, so a 15 s booster stops refreshing after 14.85 s.
		if (this.GetActiveTimerAlpha() > 0f && this.GetActiveTimerAlpha() <= 0.99f)
		{
			this.Last_Active_Time = Time.time;
		}
		EWarpDriveProgramType subType = (EWarpDriveProgramType)this.SubType;
		// Only PRESSURE takes the else branch and only DRAIN the inner one; every other subtype
		// does nothing more here.
		if (subType != EWarpDriveProgramType.PRESSURE)
		{
			if (subType == EWarpDriveProgramType.DRAIN)
			{
				// FloodLevel drops by 0.15 per second, so a full 20 s DRAIN removes about 3.0
				// units.
				if (Time.time - this.Drain_LastActivationTime < this.Drain_ActiveTime)
				{
					PLAbyssShipInfo.Instance.FloodLevel -= Time.deltaTime * 0.15f;
					return;
				}
				return;
			}
		}
		else if (Time.time - this.Pressure_LastActivationTime < this.Pressure_ActiveTime)
		{
			// PressureBuildup drops by 0.25 per second, so a full 20 s PRESSURE removes about 5.0
			// units.
			PLAbyssShipInfo.Instance.PressureBuildup -= Time.deltaTime * 0.25f;
		}
	}

	/// <summary>
	/// Programs always show level "1", whatever their charge state.
	/// </summary>
	public override string GetLevelForDisplay()
	{
		return "1";
	}

	/// <summary>
	/// Applies each timed effect whose window is still open. The timer fields are private, and
	/// ExecuteBasedOnType and COOLDOWN_RESET only ever set the field that matches a program's own
	/// subtype. So each program contributes at most its own effect, and programs of different types
	/// stack.
	/// </summary>
	public override void FinalLateAddStats(PLShipStats inStats)
	{
		base.FinalLateAddStats(inStats);
		// With a boost amount of 1 this adds 0.06 to both current and maximum thrust output.
		if (Time.time - this.ThrusterBooster_LastActivationTime < this.ThrusterBooster_ActiveTime)
		{
			inStats.ThrustOutputCurrent += this.ThrusterBooster_BoostAmount * 0.06f;
			inStats.ThrustOutputMax += this.ThrusterBooster_BoostAmount * 0.06f;
		}
		if (Time.time - this.Detector_LastActivationTime < this.Detector_ActiveTime)
		{
			// All four detection values are multiplied by 3 while the detector runs.
			inStats.EMDetection *= this.Detector_BoostAmount;
			inStats.QTDetection *= this.Detector_BoostAmount;
			inStats.RADetection *= this.Detector_BoostAmount;
			inStats.LFDetection *= this.Detector_BoostAmount;
		}
		if (Time.time - this.Barrage_LastActivationTime < this.Barrage_ActiveTime)
		{
			// Damage and cooling speed factors are both multiplied by 1.35.
			inStats.TurretDamageFactor *= this.Barrage_BoostAmount;
			inStats.TurretCoolingSpeedFactor *= this.Barrage_BoostAmount;
		}
		if (Time.time - this.SyberWar_LastActivationTime < this.SyberWar_ActiveTime)
		{
			// A fixed +0.5 to the cyber attack rating; SyberWar has no boost field.
			inStats.CyberAttackRating += 0.5f;
		}
		if (Time.time - this.SyberThreat_LastActivationTime < this.SyberThreat_ActiveTime)
		{
			// A fixed ×1.2 to the turret charge factor.
			inStats.TurretChargeFactor *= 1.2f;
		}
		if (Time.time - this.Overcharge_LastActivationTime < this.Overcharge_ActiveTime)
		{
			// The reactor output factor is multiplied by 1.5 for 10 seconds.
			inStats.ReactorOutputFactor *= this.Overcharge_BoostAmount;
		}
		if (Time.time - this.ShieldBooster_LastActivationTime < this.ShieldBooster_ActiveTime)
		{
			// The charge rate and its maximum both rise by 15; the super booster below adds 30.
			inStats.ShieldsChargeRate += this.ShieldBooster_BoostAmount;
			inStats.ShieldsChargeRateMax += this.ShieldBooster_BoostAmount;
		}
		if (Time.time - this.SuperShieldBooster_LastActivationTime < this.SuperShieldBooster_ActiveTime)
		{
			inStats.ShieldsChargeRate += this.SuperShieldBooster_BoostAmount;
			inStats.ShieldsChargeRateMax += this.SuperShieldBooster_BoostAmount;
		}
		if (Time.time - this.ExShields_LastActivationTime < this.ExShields_ActiveTime)
		{
			// The maximum shields rise by 80 for 60 seconds.
			inStats.ShieldsMax += this.ExShields_BoostAmount;
		}
		if (Time.time - this.QuantumDefenses_LastActivationTime < this.QuantumDefenses_ActiveTime)
		{
			// Only raises the flag; it is never set back to false here.
			inStats.QuantumShieldDefensesActive = true;
		}
	}

	/// <summary>
	/// Rebuilds a program from its stored subtype, level and sub-data. On the master the
	/// constructor still overwrites the level with full charges.
	/// </summary>
	public static PLShipComponent CreateWarpDriveProgramFromHash(int inSubType, int inLevel, short inSubTypeData)
	{
		return new PLWarpDriveProgram((EWarpDriveProgramType)inSubType, inLevel, inSubTypeData);
	}

	/// <summary>
	/// The seeded generator makes the result repeatable for a given seed. The first roll is split
	/// by thresholds: below 85 gives enum value Next() % 8, 85–89 a super shield booster, 90–92
	/// extended shields, 93–95 digital coolant, and anything higher quantum defenses.
	/// </summary>
	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		int num = plrand.Next(100);
		if (num < 85)
		{
			return new PLWarpDriveProgram((EWarpDriveProgramType)(plrand.Next() % 8), 0, 0);
		}
		if (num < 90)
		{
			return new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 0, 0);
		}
		if (num < 93)
		{
			return new PLWarpDriveProgram(EWarpDriveProgramType.EXTENDED_SHIELDS, 0, 0);
		}
		if (num < 96)
		{
			return new PLWarpDriveProgram(EWarpDriveProgramType.DIG_COOLANT, 0, 0);
		}
		return new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_DEFENSES, 0, 0);
	}

	/// <summary>
	/// Non-virus programs are always worth running; a virus is worth running only when there is at
	/// least one target.
	/// </summary>
	public bool MakesSenseToRun(PLBot inBot, int numVirusTargets, int numVirusesIHave)
	{
		return !this.IsVirus || numVirusTargets > 0;
	}

	private float VirusBroadcastTime = 30f;

	private float ShieldBooster_ActiveTime = 15f;

	private float ShieldBooster_BoostAmount = 15f;

	/// <summary>
	/// Every LastActivationTime starts at float.MinValue. Time.time minus that value is then larger
	/// than any ActiveTime, so an effect that was never started reads as expired everywhere.
	/// </summary>
	private float ShieldBooster_LastActivationTime = float.MinValue;

	private float SuperShieldBooster_ActiveTime = 15f;

	private float SuperShieldBooster_BoostAmount = 30f;

	private float SuperShieldBooster_LastActivationTime = float.MinValue;

	private float ThrusterBooster_ActiveTime = 30f;

	/// <summary>
	/// Scaled by 0.06 in FinalLateAddStats, so the thrust bonus actually applied is 0.06.
	/// </summary>
	private float ThrusterBooster_BoostAmount = 1f;

	private float ThrusterBooster_LastActivationTime = float.MinValue;

	private float Detector_ActiveTime = 60f;

	/// <summary>
	/// Used as a multiplier, not an addition: each detection value is tripled.
	/// </summary>
	private float Detector_BoostAmount = 3f;

	private float Detector_LastActivationTime = float.MinValue;

	private float SyberThreat_ActiveTime = 60f;

	private float SyberThreat_LastActivationTime = float.MinValue;

	private float SyberWar_ActiveTime = 30f;

	private float SyberWar_LastActivationTime = float.MinValue;

	private float Barrage_ActiveTime = 15f;

	/// <summary>
	/// Used as a multiplier, so 1.35 means a 35% increase.
	/// </summary>
	private float Barrage_BoostAmount = 1.35f;

	private float Barrage_LastActivationTime = float.MinValue;

	private float ExShields_ActiveTime = 60f;

	private float ExShields_BoostAmount = 80f;

	private float ExShields_LastActivationTime = float.MinValue;

	private float Overcharge_ActiveTime = 10f;

	/// <summary>
	/// Used as a multiplier on the reactor output factor.
	/// </summary>
	private float Overcharge_BoostAmount = 1.5f;

	private float Overcharge_LastActivationTime = float.MinValue;

	private float HullFlaw_ActiveTime = 30f;

	private float HullFlaw_LastActivationTime = float.MinValue;

	private float ShutdownDefenses_ActiveTime = 10f;

	private float ShutdownDefenses_LastActivationTime = float.MinValue;

	private float QuantumDefenses_ActiveTime = 30f;

	private float QuantumDefenses_LastActivationTime = float.MinValue;

	private float Pressure_ActiveTime = 20f;

	private float Pressure_LastActivationTime = float.MinValue;

	private float Drain_ActiveTime = 20f;

	private float Drain_LastActivationTime = float.MinValue;

	/// <summary>
	/// The charges needed before Execute will run the program. It is 1 unless the constructor's
	/// switch sets a value for the subtype.
	/// </summary>
	public int MaxLevelCharges = 1;

	/// <summary>
	/// The short label shown for the program; the constructor sets it per subtype.
	/// </summary>
	public string ShortName = "";

	/// <summary>
	/// Refreshed by Tick each frame while this program's timed effect runs. COOLDOWN_RESET compares
	/// it with the current time to decide which programs to restart.
	/// </summary>
	public float Last_Active_Time = float.MinValue;
}
