/*
 * Defines a ship CPU component whose processor class decides every effect, power draw, price and
 * tooltip. The class-based constructor sets a fixed profile per class and stores the class as
 * SubType, and CreateCPUFromHash rebuilds a CPU from that SubType and level. AddStats and
 * FinalLateAddStats fold the CPU's effect into the ship's stats, mostly scaled by LevelMultiplier
 * and often by GetPowerPercentInput. Tick turns power requests on or off for the few classes that
 * switch themselves. WhenProgramIsRun and OnWarp share SubTypeData as a per-warp counter that caps
 * the program-triggered effects at ten.
 */
using System;
using UnityEngine;

public class PLCPU : PLPoweredShipComponent
{
	/// <summary>
	/// Base strength that feeds computing power and cyber defense in AddStats and the matching
	/// tooltip values; settable through Speed.
	/// </summary>
	private float m_Speed;

	private float m_Defense;

	/// <summary>
	/// Chooses which branch runs in every switch and if-chain below; also exposed through CPUClass.
	/// </summary>
	private ECPUClass m_CPUClass;

	/// <summary>
	/// Set to 1 only for BLUE_MOON and SKUNK in the class constructor and exposed through
	/// MaxCompUpgradeLevelBoost; the item-upgrade field below is set only for BEAST.
	/// </summary>
	private int m_MaxCompUpgradeLevelBoost;

	private int m_MaxPawnItemUpgradeLevelBoost;

	/// <summary>
	/// Returns the label column of the tooltip, one line per value that GetStatLineRight prints in
	/// the same order. For example, TARGETING gives two labels to match its two right-hand values.
	/// </summary>
	public override string GetStatLineLeft()
	{
		switch (m_CPUClass)
		{
		case ECPUClass.E_CPUTYPE_JUMP_PROCESSOR:
			return PLLocalize.Localize("Type") + "\n" + PLLocalize.Localize("Jump Processor");
		case ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR:
			return PLLocalize.Localize("Type") + "\n" + PLLocalize.Localize("Shield Boost");
		case ECPUClass.E_CPUTYPE_CYBER_DEF:
		case ECPUClass.SYVASSI_CYBER_DEF:
			return PLLocalize.Localize("Type") + "\n" + PLLocalize.Localize("Cyber Defense");
		case ECPUClass.E_CPUTYPE_QUANTUM_CHARGER:
			return PLLocalize.Localize("Shield Recharger");
		case ECPUClass.E_CPUTYPE_TARGETING:
			return PLLocalize.Localize("Turret Damage") + "\n" + PLLocalize.Localize("Turret Cooling");
		case ECPUClass.E_CPUTYPE_HEAT_BACKUP:
			return PLLocalize.Localize("Heat Reduction");
		case ECPUClass.E_CPUTYPE_THRUST_BACKUP:
			return PLLocalize.Localize("Thrust Boost");
		case ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP:
			return PLLocalize.Localize("Charge Rate & Cooling");
		case ECPUClass.E_CPUTYPE_WARPCHARGE_BACKUP:
			return PLLocalize.Localize("Warp Charge Boost");
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_ENG:
			return PLLocalize.Localize("Eng Sys. Heal");
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE:
			return PLLocalize.Localize("Life Sup. Sys. Heal");
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_SCI:
			return PLLocalize.Localize("Sci Sys. Heal");
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_WPN:
			return PLLocalize.Localize("Weap Sys. Heal");
		case ECPUClass.IMPROVED_DEFENSES:
			return PLLocalize.Localize("Hull Armor");
		case ECPUClass.E_WARP_RANGE_EXTENTION:
			return PLLocalize.Localize("Warp Range");
		case ECPUClass.E_OVERCHARGER:
			return PLLocalize.Localize("Overcharge");
		case ECPUClass.BLUE_MOON:
			return PLLocalize.Localize("Reactor Output");
		case ECPUClass.SKUNK:
			return PLLocalize.Localize("Ship Startup Speed");
		case ECPUClass.BEAST:
			return PLLocalize.Localize("Max Shield Integrity");
		case ECPUClass.COMBO:
			return PLLocalize.Localize("Jump Processor") + "\n" + PLLocalize.Localize("Cyber Defense");
		case ECPUClass.CYBERWARFARE_MODULE:
			return PLLocalize.Localize("CyberAttack");
		}
		// Classes with no stat line, such as the teleport classes, get an empty label.
		return "";
	}

	/// <summary>
	/// Gives the short code shown in the right stat column for the four class groups that have one;
	/// every other class gets an empty string.
	/// </summary>
	private string StringFromCPUClass(ECPUClass inClass)
	{
		switch (inClass)
		{
		case ECPUClass.E_CPUTYPE_JUMP_PROCESSOR:
			return "JP";
		case ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR:
			return "SCP";
		case ECPUClass.E_CPUTYPE_CYBER_DEF:
		case ECPUClass.SYVASSI_CYBER_DEF:
			return "CD";
		case ECPUClass.E_CPUTYPE_TARGETING:
			return "TGT";
		default:
			return "";
		}
	}

	/// <summary>
	/// Sets name, description and stats directly and leaves price, icon and power draw at their
	/// base defaults.
	/// </summary>
	public PLCPU(string inName, string inDesc, float inSpeed, float inDefense, ECPUClass inCPUClass)
		: base(inName, inDesc, ESlotType.E_COMP_CPU)
	{
		m_Speed = inSpeed;
		m_Defense = inDefense;
		m_CPUClass = inCPUClass;
	}

	/// <summary>
	/// Recomputes the jump-processor power draw from its level, so the 4400 W set at construction
	/// is only a starting value until Tick runs.
	/// </summary>
	private void UpdateMaxPowerWattsForJP()
	{
		m_MaxPowerUsage_Watts = 4400f * LevelMultiplier(0.5f, 1f);
	}

	/// <summary>
	/// Builds a fully configured CPU from its class. Level is applied before the class-specific
	/// fields, and classes missing from the switch keep the base defaults for name, price and icon.
	/// </summary>
	public PLCPU(ECPUClass inClass, int inLevel = 0)
		: base(ESlotType.E_COMP_CPU)
	{
		Level = inLevel;
		// Storing the class as SubType lets CreateCPUFromHash rebuild the same class from the
		// saved subtype and level.
		SubType = (int)inClass;
		m_CPUClass = inClass;
		// Every class starts powered at full request; Tick later switches off the classes that
		// only draw power when needed.
		base.IsPowerActive = true;
		m_RequestPowerUsage_Percent = 1f;
		switch (inClass)
		{
		case ECPUClass.E_CPUTYPE_JUMP_PROCESSOR:
			Name = "ARX-JP";
			Desc = "A jump computer that greatly improves jump computation speed.";
			m_Speed = 0.7f;
			m_Defense = 0.1f;
			m_MarketPrice = 1520;
			m_IconTexture = (Texture2D)Resources.Load("Icons/53_Processer");
			m_MaxPowerUsage_Watts = 4400f;
			CargoVisualPrefabID = 36;
			SysInstConduit = 3;
			break;
		case ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR:
			Name = "ARX-SCP";
			Desc = "A very efficient shield co-processor. Increases maximum shield integrity when installed and slightly boosts recharge rate when powered. Never leave home without it!";
			m_Speed = 5f;
			m_Defense = 0.1f;
			m_MarketPrice = 1800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/63_Processer");
			CargoVisualPrefabID = 37;
			m_MaxPowerUsage_Watts = 500f;
			SysInstConduit = 2;
			break;
		case ECPUClass.E_CPUTYPE_CYBER_DEF:
			Name = "ARX-CD";
			Desc = "Cyber defense processor. Provides a state-of-the-art firewall that can help prevent virus intrusions.";
			m_Speed = 1.5f;
			m_Defense = 0.4f;
			m_MarketPrice = 2800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			SysInstConduit = 3;
			m_MaxPowerUsage_Watts = 2000f;
			break;
		case ECPUClass.E_CPUTYPE_QUANTUM_CHARGER:
			Name = "QDI-RCG";
			Desc = "Processor that recharges shields whenever a program is run. Maximum of 10 times per sector.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_ENG:
			Name = "QDI-FIX-ENG";
			Desc = "Processor that slightly repairs engineering system whenever a program is run. Maximum of 10 times per sector.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_SCI:
			Name = "QDI-FIX-SCI";
			Desc = "Processor that slightly repairs science system whenever a program is run. Maximum of 10 times per sector.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_WPN:
			Name = "QDI-FIX-WPN";
			Desc = "Processor that slightly repairs weapons system whenever a program is run. Maximum of 10 times per sector.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE:
			Name = "QDI-FIX-LIFE";
			Desc = "Processor that slightly repairs life support system whenever a program is run. Maximum of 10 times per sector.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_HEAT_BACKUP:
			Name = "BKP-HEAT";
			Desc = "Processor that reduces reactor heat generation when hull is less than 30%.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_TARGETING:
			Name = "ARX-TGT";
			Desc = "Processor that boosts turret damage and turret cooling.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 2500f;
			SysInstConduit = 3;
			break;
		case ECPUClass.E_CPUTYPE_WARPCHARGE_BACKUP:
			Name = "BKP-WARP";
			Desc = "Processor that boosts warp charge rate when hull is less than 30%.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_THRUST_BACKUP:
			Name = "BKP-THRUST";
			Desc = "Processor that boosts thrust when hull is less than 30%.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP:
			Name = "BKP-WPN-POWER";
			Desc = "Processor that boosts turret charge rate and turret cooling when hull is less than 30%.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 2000f;
			Experimental = true;
			break;
		case ECPUClass.E_RESEARCH_PIPELINE_MODULE:
			Name = "Research Pipeline Module";
			Desc = "Processor that adds one fuel capsule whenever a new talent is researched.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			Experimental = true;
			break;
		case ECPUClass.IMPROVED_DEFENSES:
			Name = "Improved Defenses";
			Desc = "Processor that increases effective hull armor.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 3000f;
			break;
		case ECPUClass.E_WARP_RANGE_EXTENTION:
			Name = "Warp Range Processor";
			Desc = "Processor that increases warp drive range.";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 6800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.SYVASSI_CYBER_DEF:
			Name = "Sylvassi Cyber Defense Processor";
			Desc = "A more power efficient cyber defense processor. Restored Sylvassi technology.";
			m_Speed = 1.5f;
			m_Defense = 0.4f;
			m_MarketPrice = 2800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			SysInstConduit = 3;
			m_MaxPowerUsage_Watts = 1000f;
			break;
		case ECPUClass.E_OVERCHARGER:
			Name = "Overcharge Processor";
			Desc = "Adds some overcharge when the ship takes energy damage";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 4800;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 2000f;
			Experimental = true;
			break;
		case ECPUClass.E_SECOND_WIND:
			Name = "'Second Wind'";
			Desc = "Prevents lethal hull damage and restores hull to 15%. Processor is destroyed on activation";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 15000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.E_SCRAP_PROCESSOR:
			Name = "Scrapper Processor";
			Desc = "Generates 1 processed scrap each warp jump to an unvisited sector";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 12000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.E_CLASS_TELEPORT_CAP:
			Name = "Teleport To: Captain";
			Desc = "Enables teleportation to the Captain";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.E_CLASS_TELEPORT_PIL:
			Name = "Teleport To: Pilot";
			Desc = "Enables teleportation to the Pilot";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.E_CLASS_TELEPORT_SCI:
			Name = "Teleport To: Scientist";
			Desc = "Enables teleportation to the Scientist";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.E_CLASS_TELEPORT_WPN:
			Name = "Teleport To: Weapons Specialist";
			Desc = "Enables teleportation to the Weapons Specialist";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.E_CLASS_TELEPORT_ENG:
			Name = "Teleport To: Engineer";
			Desc = "Enables teleportation to the Engineer";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			break;
		case ECPUClass.BLUE_MOON:
			Name = "PWR-48";
			Desc = "Increased reactor output\n+1 to max level for component upgrades";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 7000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			// This boost and the one for BEAST are fixed at 1 and do not scale with level.
			m_MaxCompUpgradeLevelBoost = 1;
			break;
		case ECPUClass.SKUNK:
			Name = "QCK-90";
			Desc = "Increased ship startup speed\n+1 to max level for component upgrades";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			m_MaxCompUpgradeLevelBoost = 1;
			break;
		case ECPUClass.BEAST:
			Name = "SHD-28";
			Desc = "Increased max shield integrity\n+1 to max level for item upgrades";
			m_Speed = 1f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 1f;
			m_MaxPawnItemUpgradeLevelBoost = 1;
			break;
		case ECPUClass.COMBO:
			Name = "Combo Processor";
			Desc = "Adds cyberdefense and jump computation speed";
			m_Speed = 1.5f;
			m_Defense = 0f;
			m_MarketPrice = 8000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 5000f;
			break;
		case ECPUClass.CYBERWARFARE_MODULE:
			Name = "ARX-CWR";
			Desc = "Increases CyberAttack (virus broadcast rate)";
			m_Speed = 1.5f;
			m_Defense = 0f;
			m_MarketPrice = 5000;
			m_IconTexture = (Texture2D)Resources.Load("Icons/62_Processer");
			CargoVisualPrefabID = 38;
			m_MaxPowerUsage_Watts = 3000f;
			break;
		}
	}

	/// <summary>
	/// The recharge fraction grows one percentage point per level: at Level 3 it is 0.05 + 0.03 =
	/// 0.08, or 8% of maximum shields.
	/// </summary>
	private float GetPercentOfMaxShieldsToRecharge()
	{
		return 0.05f + (float)Level * 0.01f;
	}

	/// <summary>
	/// Runs each time a warp-drive program is run. The counter increments for every class, but only
	/// the quantum charger and the four system-heal classes act on it.
	/// </summary>
	public void WhenProgramIsRun(PLWarpDriveProgram inProgram)
	{
		// SubTypeData counts runs since the last warp. Once it reaches 10 the call does nothing,
		// so each sector allows at most ten triggers.
		if (SubTypeData >= 10)
		{
			return;
		}
		SubTypeData++;
		if (m_CPUClass == ECPUClass.E_CPUTYPE_QUANTUM_CHARGER)
		{
			PLShieldGenerator shipComponent = ShipStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD);
			if (shipComponent != null)
			{
				shipComponent.Current += ShipStats.ShieldsMax * GetPercentOfMaxShieldsToRecharge();
				// The clamp keeps a recharge from pushing shields past ShieldsMax, so a nearly
				// full shield just tops off.
				shipComponent.Current = Mathf.Clamp(shipComponent.Current, 0f, ShipStats.ShieldsMax);
			}
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_ENG)
		{
			if (ShipStats.Ship.EngineeringSystem != null)
			{
				PLEngineeringSystem engineeringSystem = ShipStats.Ship.EngineeringSystem;
				// The heal amount is the same 5 times LevelMultiplier(0.25, 1) figure that
				// GetStatLineRight shows for the heal classes.
				engineeringSystem.Health += 5f * LevelMultiplier(0.25f, 1f);
			}
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_WPN)
		{
			if (ShipStats.Ship.WeaponsSystem != null)
			{
				PLWeaponsSystem weaponsSystem = ShipStats.Ship.WeaponsSystem;
				weaponsSystem.Health += 5f * LevelMultiplier(0.25f, 1f);
			}
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE)
		{
			if (ShipStats.Ship.LifeSupportSystem != null)
			{
				PLLifeSupportSystem lifeSupportSystem = ShipStats.Ship.LifeSupportSystem;
				lifeSupportSystem.Health += 5f * LevelMultiplier(0.25f, 1f);
			}
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_SCI && ShipStats.Ship.ComputerSystem != null)
		{
			PLComputerSystem computerSystem = ShipStats.Ship.ComputerSystem;
			computerSystem.Health += 5f * LevelMultiplier(0.25f, 1f);
		}
	}

	/// <summary>
	/// Resetting the counter after the base warp handling restores the full ten program triggers in
	/// each new sector.
	/// </summary>
	public override void OnWarp()
	{
		base.OnWarp();
		SubTypeData = 0;
	}

	/// <summary>
	/// Builds the value column of the tooltip to pair with GetStatLineLeft. Most values repeat the
	/// formulas in AddStats or FinalLateAddStats without the power factor, unless they go through
	/// the ShowValue helpers.
	/// </summary>
	public override string GetStatLineRight()
	{
		switch (m_CPUClass)
		{
		case ECPUClass.E_CPUTYPE_JUMP_PROCESSOR:
			// With Speed 0.7 and a multiplier of 1, this shows "JP\n+7", which is ten times the
			// computing power that AddStats adds.
			return StringFromCPUClass(m_CPUClass) + "\n+" + (Speed * LevelMultiplier(0.5f, 1f) * 10f).ToString("0");
		case ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR:
			return StringFromCPUClass(m_CPUClass) + "\n+" + ShowValueWithPowerLevelApplied(Speed * LevelMultiplier(0.5f, 1f) * 10f);
		case ECPUClass.E_CPUTYPE_CYBER_DEF:
		case ECPUClass.SYVASSI_CYBER_DEF:
			return "+" + StringFromCPUClass(m_CPUClass) + "\n" + ShowValueWithPowerLevelApplied_Decimal(m_Speed * 0.25f * LevelMultiplier(0.75f, 1f));
		case ECPUClass.E_CPUTYPE_TARGETING:
			// Only the damage figure goes through the power helper, because AddStats scales turret
			// damage by power input but not turret cooling.
			return "+" + ShowValueWithPowerLevelApplied_Decimal(5f * LevelMultiplier(0.5f, 1f)) + "%\n" + (5f * LevelMultiplier(0.5f, 1f)).ToString();
		case ECPUClass.E_CPUTYPE_HEAT_BACKUP:
			return (10f * LevelMultiplier(0.2f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_THRUST_BACKUP:
			return (10f * LevelMultiplier(0.2f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP:
			return (5f * LevelMultiplier(0.2f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_WARPCHARGE_BACKUP:
			return (20f * LevelMultiplier(0.2f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_ENG:
			return (5f * LevelMultiplier(0.25f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE:
			return (5f * LevelMultiplier(0.25f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_SCI:
			return (5f * LevelMultiplier(0.25f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_QUANTUM_SYS_HEAL_WPN:
			return (5f * LevelMultiplier(0.25f, 1f)).ToString("0.0") + "%";
		case ECPUClass.E_CPUTYPE_QUANTUM_CHARGER:
			// Uses the same level-based fraction as the recharge itself; at Level 0 it shows "+5%
			// of max".
			return "+" + Mathf.RoundToInt(100f * GetPercentOfMaxShieldsToRecharge()).ToString() + PLLocalize.Localize("% of max");
		case ECPUClass.IMPROVED_DEFENSES:
			return "+" + ShowValueWithPowerLevelApplied(40f * LevelMultiplier(0.25f, 1f));
		case ECPUClass.E_WARP_RANGE_EXTENTION:
			// The tooltip shows the whole figure, but AddStats adds one hundredth of it to
			// WarpRange; CYBERWARFARE_MODULE uses the same pattern.
			return "+" + (1f * LevelMultiplier(0.25f, 1f)).ToString("0");
		case ECPUClass.E_OVERCHARGER:
			return "+" + (1f * LevelMultiplier(0.25f, 1f)).ToString("0");
		case ECPUClass.BLUE_MOON:
			return "+" + (3f * LevelMultiplier(0.25f, 1f)).ToString("0") + "%";
		case ECPUClass.SKUNK:
			return "+" + (200f * LevelMultiplier(0.25f, 1f)).ToString("0") + "%";
		case ECPUClass.BEAST:
			return "+" + (3f * LevelMultiplier(0.25f, 1f)).ToString("0") + "%";
		case ECPUClass.COMBO:
			return "+" + ShowValueWithPowerLevelApplied(0.7f * LevelMultiplier(0.5f, 1f) * 10f) + "\n" + ShowValueWithPowerLevelApplied_Decimal(0.375f * LevelMultiplier(0.75f, 1f));
		case ECPUClass.CYBERWARFARE_MODULE:
			return "+" + (5f * LevelMultiplier(0.5f, 1f)).ToString("0") + "%";
		default:
			return "";
		}
	}

	/// <summary>
	/// Shows the raw value when no live ship applies power: with no stats, in a preview, or while
	/// the part sits in cargo. Otherwise it shows "powered/max" with one decimal place, so 0.6 at
	/// half power reads "0.3/0.6".
	/// </summary>
	private string ShowValueWithPowerLevelApplied_Decimal(float value)
	{
		if (ShipStats == null || ShipStats.isPreview || InCargoSlot())
		{
			return value.ToString();
		}
		return (value * GetPowerPercentInput()).ToString("0.0") + "/" + value.ToString("0.0");
	}

	/// <summary>
	/// Same as the decimal form but rounded to whole numbers; for example, 40 at 50% power reads
	/// "20/40".
	/// </summary>
	private string ShowValueWithPowerLevelApplied(float value)
	{
		if (ShipStats == null || ShipStats.isPreview || InCargoSlot())
		{
			return value.ToString();
		}
		return Mathf.RoundToInt(value * GetPowerPercentInput()).ToString("0") + "/" + value.ToString("0");
	}

	/// <summary>
	/// The branch order matters. Each class matched by an earlier branch never reaches the generic
	/// ComputingPower branch, and that generic branch catches any class whose numeric value indexes
	/// the ComputingPower array.
	/// </summary>
	public override void AddStats(PLShipStats inStats)
	{
		if (m_CPUClass == ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR)
		{
			// The shield co-processor's computing power is added without the power factor, so it
			// counts even while Tick has the co-processor unpowered.
			inStats.ComputingPower[(int)CPUClass] += Speed * LevelMultiplier(0.5f, 1f);
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_CYBER_DEF || m_CPUClass == ECPUClass.SYVASSI_CYBER_DEF)
		{
			// Cyber defense scales with both level and the power actually delivered, so an
			// underpowered CPU gives proportionally less.
			inStats.CyberDefenseRating += m_Speed * 0.25f * LevelMultiplier(0.75f, 1f) * GetPowerPercentInput();
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_TARGETING)
		{
			// These are multiplicative, so several targeting CPUs stack by compounding rather than
			// by adding their percentages.
			inStats.TurretDamageFactor *= 1f + 0.05f * GetPowerPercentInput() * LevelMultiplier(0.5f, 1f);
			inStats.TurretCoolingSpeedFactor *= 1f + 0.05f * LevelMultiplier(0.5f, 1f);
		}
		else if (m_CPUClass == ECPUClass.IMPROVED_DEFENSES)
		{
			inStats.HullArmor += 0.16f * LevelMultiplier(0.25f, 1f) * GetPowerPercentInput();
		}
		else if (m_CPUClass == ECPUClass.E_WARP_RANGE_EXTENTION)
		{
			inStats.WarpRange += 1f * LevelMultiplier(0.25f, 1f) * 0.01f;
		}
		else if ((int)CPUClass < inStats.ComputingPower.Length)
		{
			// The class's numeric value selects the ComputingPower slot it contributes to, scaled
			// by speed, level and power delivered.
			inStats.ComputingPower[(int)CPUClass] += Speed * LevelMultiplier(0.5f, 1f) * GetPowerPercentInput();
		}
		else if (m_CPUClass == ECPUClass.COMBO)
		{
			// Reached only when COMBO's numeric value is at or beyond ComputingPower.Length, since
			// the previous branch takes any in-range index. It feeds slot 0 and cyber defense
			// together.
			inStats.ComputingPower[0] += 0.75f * LevelMultiplier(0.5f, 1f) * GetPowerPercentInput();
			inStats.CyberDefenseRating += 0.375f * LevelMultiplier(0.75f, 1f) * GetPowerPercentInput();
		}
		else if (m_CPUClass == ECPUClass.CYBERWARFARE_MODULE)
		{
			// Cyber attack is not scaled by power input; 5 times LevelMultiplier is treated as a
			// percentage, so a multiplier of 1 adds 0.05.
			inStats.CyberAttackRating += 5f * LevelMultiplier(0.5f, 1f) * 0.01f;
		}
	}

	/// <summary>
	/// Applies effects that must come after the other stats are summed, because they multiply or
	/// compare totals such as ShieldsMax and the hull values.
	/// </summary>
	public override void FinalLateAddStats(PLShipStats inStats)
	{
		base.FinalLateAddStats(inStats);
		if (m_CPUClass == ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR)
		{
			// The charge-rate bonus follows power delivered, but the cap on the maximum charge
			// rate rises by 2 whether or not the co-processor is powered.
			inStats.ShieldsChargeRate += GetPowerPercentInput() * 2f * LevelMultiplier(0.25f, 1f);
			inStats.ShieldsChargeRateMax += 2f;
		}
		if (m_CPUClass == ECPUClass.BEAST)
		{
			inStats.ShieldsMax *= 1f + 0.03f * LevelMultiplier(0.25f, 1f);
		}
		if (m_CPUClass == ECPUClass.SKUNK)
		{
			inStats.StartupSpeed *= 1f + 2f * LevelMultiplier(0.25f, 1f);
		}
		// The backup classes below work only when hull is under 30% of maximum. With HullMax 1000,
		// hull 299 triggers them and hull 300 does not.
		if (!(inStats.HullCurrent < inStats.HullMax * 0.3f))
		{
			return;
		}
		if (m_CPUClass == ECPUClass.E_CPUTYPE_THRUST_BACKUP)
		{
			inStats.ThrustOutputCurrent *= 1f + 0.1f * LevelMultiplier(0.2f, 1f);
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_HEAT_BACKUP)
		{
			inStats.ReactorHeatOutputFactor *= 1f - 0.1f * LevelMultiplier(0.2f, 1f);
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_WARPCHARGE_BACKUP)
		{
			inStats.WarpChargeRate *= 1f + 0.2f * LevelMultiplier(0.2f, 1f);
		}
		else if (m_CPUClass == ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP)
		{
			inStats.TurretChargeFactor *= 1f + 0.05f * LevelMultiplier(0.2f, 1f);
			inStats.TurretCoolingSpeedFactor *= 1f + 0.05f * LevelMultiplier(0.2f, 1f);
		}
	}

	/// <summary>
	/// Writing Speed changes AddStats and the tooltip figures from the next call onward.
	/// </summary>
	public float Speed
	{
		get
		{
			return m_Speed;
		}
		set
		{
			m_Speed = value;
		}
	}

	public int MaxCompUpgradeLevelBoost
	{
		get
		{
			return m_MaxCompUpgradeLevelBoost;
		}
		set
		{
			m_MaxCompUpgradeLevelBoost = value;
		}
	}

	public ECPUClass CPUClass
	{
		get
		{
			return m_CPUClass;
		}
		set
		{
			m_CPUClass = value;
		}
	}

	public int MaxPawnItemUpgradeLevelBoost
	{
		get
		{
			return m_MaxPawnItemUpgradeLevelBoost;
		}
		set
		{
			m_MaxPawnItemUpgradeLevelBoost = value;
		}
	}

	/// <summary>
	/// Picks a random class from a seeded PLRand, so the same seed always gives the same CPU, and
	/// returns it at level 0.
	/// </summary>
	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand pLRand = new PLRand(inSeed);
		// Draws a class value from 0 to 29 for non-negative Next() results; each retry below uses
		// the same range.
		ECPUClass inClass = (ECPUClass)(pLRand.Next() % 30);
		// Up to ten rerolls. Teleport classes are rerolled half the time, and BEAST, BLUE_MOON,
		// COMBO and SKUNK are always rerolled. Whatever class is current after ten tries is kept,
		// so the rarer ones can still appear.
		for (int i = 0; i < 10; i++)
		{
			if (inClass == ECPUClass.E_CLASS_TELEPORT_CAP && pLRand.NextFloat() < 0.5f)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.E_CLASS_TELEPORT_PIL && pLRand.NextFloat() < 0.5f)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.E_CLASS_TELEPORT_SCI && pLRand.NextFloat() < 0.5f)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.E_CLASS_TELEPORT_WPN && pLRand.NextFloat() < 0.5f)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.E_CLASS_TELEPORT_ENG && pLRand.NextFloat() < 0.5f)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.BEAST)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.BLUE_MOON)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass == ECPUClass.COMBO)
			{
				inClass = (ECPUClass)(pLRand.Next() % 30);
				continue;
			}
			if (inClass != ECPUClass.SKUNK)
			{
				break;
			}
			inClass = (ECPUClass)(pLRand.Next() % 30);
		}
		return new PLCPU(inClass, 0);
	}

	/// <summary>
	/// Rebuilds a CPU from the subtype and level stored by the class constructor.
	/// </summary>
	public static PLShipComponent CreateCPUFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLCPU((ECPUClass)inSubType, inLevel);
	}

	/// <summary>
	/// Runs every frame after the base tick and switches power requests for classes that draw power
	/// only when needed.
	/// </summary>
	public override void Tick()
	{
		base.Tick();
		// The class with numeric value 0 takes the jump-processor wattage and draws power only
		// while a warp charge is being prepped.
		if ((int)CPUClass == 0)
		{
			UpdateMaxPowerWattsForJP();
			// With no stats or ship attached, the CPU stays powered, so a part that is not
			// installed is not switched off.
			if (ShipStats == null || ShipStats.Ship == null || ShipStats.Ship.WarpChargeStage == EWarpChargeStage.E_WCS_PREPPING)
			{
				base.IsPowerActive = true;
				m_RequestPowerUsage_Percent = 1f;
			}
			else
			{
				base.IsPowerActive = false;
				m_RequestPowerUsage_Percent = 0f;
			}
		}
		else if (CPUClass == ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR)
		{
			if (ShipStats != null)
			{
				PLShipInfo pLShipInfo = ShipStats.Ship as PLShipInfo;
				// Powers the co-processor only when the startup switchboard is absent or reports
				// late status 2, and the shields are below maximum. A full shield therefore stops
				// its draw.
				if ((pLShipInfo == null || pLShipInfo.StartupSwitchBoard == null || pLShipInfo.StartupSwitchBoard.GetLateStatus(2)) && ShipStats.ShieldsMax > ShipStats.ShieldsCurrent)
				{
					base.IsPowerActive = true;
					m_RequestPowerUsage_Percent = 1f;
				}
				else
				{
					base.IsPowerActive = false;
					m_RequestPowerUsage_Percent = 0f;
				}
			}
		}
		else if (CPUClass == ECPUClass.COMBO)
		{
			// COMBO's draw is recomputed every tick from its level, replacing the 5000 W set at
			// construction, and it never powers down.
			m_MaxPowerUsage_Watts = 6400f * LevelMultiplier(0.5f, 1f);
			base.IsPowerActive = true;
			m_RequestPowerUsage_Percent = 1f;
		}
	}
}
