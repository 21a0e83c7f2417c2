/*
 * Defines experimental Polytech modules, one behaviour per EPolytechModuleType, each trading a
 * stat boost for an ongoing cost. Tick applies the costs (credits, coolant, reactor instability,
 * system damage) and program charging, mostly on the master client only. FinalLateAddStats applies
 * the boosts. Many boosts and costs scale with GetPowerPercentInput, so a module running at half
 * power gives less extra effect. Several boosts stop once reactor coolant reaches 0 or crew
 * credits run out.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPolytechModule : PLPoweredShipComponent
{
	/// <summary>
	/// Timestamps that limit the shields credit drain to once per second and program charging to
	/// once per five seconds.
	/// </summary>
	private float LastShieldsTickTime;

	private float LastProgramTickTime;

	public PLPolytechModule(EPolytechModuleType inType, int inLevel)
		: base(ESlotType.E_COMP_POLYTECH_MODULE)
	{
		Level = inLevel;
		base.SubType = (int)inType;
		m_IconTexture = (Texture2D)Resources.Load("Icons/71_Processer");
		base.Experimental = true;
		base.IsPowerActive = true;
		// Every module requests full power; the shields type keeps the base default maximum
		// wattage because its case sets none.
		m_RequestPowerUsage_Percent = 1f;
		switch (inType)
		{
		case EPolytechModuleType.E_SHIELDS:
		default:
			Name = "P.T. Module: Shields";
			Desc = "3x shields charge rate while equipped\n<color=red>Warning: This component constantly consumes credits. Not recommended for extended use</color>";
			break;
		case EPolytechModuleType.E_DAMAGE:
			Name = "P.T. Module: Damage";
			Desc = "3x turret damage while equipped\n<color=red>Warning: This component puts extreme stress on the power system and constantly consumes coolant. Not recommended for extended use</color>";
			m_MaxPowerUsage_Watts = 40000f;
			break;
		case EPolytechModuleType.E_PROGRAM_CHARGING:
			Name = "P.T. Module: Quantum Charger";
			Desc = "Charges programs while equipped\n<color=red>Warning: This component causes screens to explode and system damage over time. Not recommended for extended use</color>";
			m_MaxPowerUsage_Watts = 10000f;
			break;
		case EPolytechModuleType.E_RESPAWNING:
			Name = "P.T. Module: Rapid Assembly";
			Desc = "Greatly decreases respawn time while equipped\n<color=red>Warning: This component lowers hull armor by 50% and causes hull damage each time a crewmember respawns. Not recommended for extended use</color>";
			m_MaxPowerUsage_Watts = 500f;
			break;
		case EPolytechModuleType.E_HEALING:
			Name = "P.T. Module: Crew Repair Nano-bots";
			Desc = "Onboard crewmembers are repaired over time while equipped\n<color=red>Warning: This component puts extreme stress on the power system and constantly consumes coolant. Not recommended for extended use</color>";
			m_MaxPowerUsage_Watts = 20000f;
			break;
		case EPolytechModuleType.E_SPEED:
			Name = "P.T. Module: Thrust";
			Desc = "2x main thrusters while equipped\n<color=red>Warning: This component reduces reactor stability over time and disables shield charging. Not recommended for extended use</color>";
			m_MaxPowerUsage_Watts = 500f;
			break;
		}
	}

	public static PLShipComponent CreatePolytechModuleFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLPolytechModule((EPolytechModuleType)inSubType, inLevel);
	}

	public override void Tick()
	{
		base.Tick();
		EPolytechModuleType subType = (EPolytechModuleType)base.SubType;
		switch (subType)
		{
		case EPolytechModuleType.E_SPEED:
			if (IsEquipped && PhotonNetwork.isMasterClient)
			{
				// Instability rises by 0.035 per second while equipped, regardless of power input.
				ShipStats.Ship.CoreInstability += Time.deltaTime * 0.035f;
			}
			break;
		case EPolytechModuleType.E_PROGRAM_CHARGING:
			if (!IsEquipped || !PhotonNetwork.isMasterClient || !((float)Time.time - LastProgramTickTime > 5f))
			{
				break;
			}
			LastProgramTickTime = Time.time;
			// Every 5 seconds this charges RoundToInt(3 * power fraction) programs: 3 at full
			// power, and 2 at half power (1.5 rounds to 2).
			ShipStats.Ship.MyWarpDrive.ChargePrograms(false, Mathf.RoundToInt(3f * GetPowerPercentInput()));
			// Up to ten random system IDs from 0 to 3 are tried. The first one that exists takes 5
			// * power fraction damage and the loop stops, so at most one system is hit per
			// interval.
			for (int i = 0; i < 10; i++)
			{
				int inSystemID = UnityEngine.Random.Range(0, 4);
				PLMainSystem systemFromID = ShipStats.Ship.GetSystemFromID(inSystemID);
				if (systemFromID != null)
				{
					systemFromID.TakeDamage(5f * GetPowerPercentInput());
					break;
				}
			}
			break;
		case EPolytechModuleType.E_DAMAGE:
			if (IsEquipped && PhotonNetwork.isMasterClient)
			{
				// Drains 0.01 coolant per second at full power, so a full level of 1.0 empties in
				// 100 seconds; the result is then clamped to 0..1.
				ShipStats.Ship.ReactorCoolantLevelPercent -= Time.deltaTime * 0.01f * GetPowerPercentInput();
				ShipStats.Ship.ReactorCoolantLevelPercent = Mathf.Clamp01(ShipStats.Ship.ReactorCoolantLevelPercent);
			}
			break;
		case EPolytechModuleType.E_SHIELDS:
		{
			if (!IsEquipped || !PhotonNetwork.isMasterClient || !((float)Time.time - LastShieldsTickTime > 1f))
			{
				break;
			}
			LastShieldsTickTime = Time.time;
			if (PLServer.Instance != null && PLServer.Instance.CurrentCrewCredits > 0)
			{
				// Takes 100 credits per second while any remain, clamped so the balance never
				// drops below 0.
				PLServer.Instance.CurrentCrewCredits -= 100;
				PLServer.Instance.CurrentCrewCredits = Mathf.Clamp(PLServer.Instance.CurrentCrewCredits, 0, int.MaxValue);
			}
			break;
		}
		case EPolytechModuleType.E_HEALING:
			// Unlike the other drains, this runs on every client, but each client heals only pawns
			// it owns: alive, non-preview, team 0 pawns aboard this ship. Healing stops once
			// coolant reaches 0.
			if (IsEquipped && !(ShipStats.Ship.ReactorCoolantLevelPercent <= 0f))
			{
				foreach (PLPawn allPawn in PLGameStatic.Instance.AllPawns)
				{
					if (!(allPawn != null) || allPawn.GetTeamID() != 0 || allPawn.PreviewPawn || allPawn.IsDead || !(allPawn.CurrentShip == ShipStats.Ship) || !(allPawn.photonView != null) || !allPawn.photonView.isMine)
					{
						continue;
					}
					// Heals 25 health per second at full power, capped at MaxHealth.
					allPawn.Health = (ObscuredFloat)((float)allPawn.Health + Time.deltaTime * 25f * GetPowerPercentInput());
					allPawn.Health = (ObscuredFloat)Mathf.Min((float)allPawn.Health, (float)allPawn.MaxHealth);
				}
				ShipStats.Ship.ReactorCoolantLevelPercent -= Time.deltaTime * 0.01f * GetPowerPercentInput();
				ShipStats.Ship.ReactorCoolantLevelPercent = Mathf.Clamp01(ShipStats.Ship.ReactorCoolantLevelPercent);
			}
			break;
		}
	}

	public override void FinalLateAddStats(PLShipStats inStats)
	{
		base.FinalLateAddStats(inStats);
		switch ((EPolytechModuleType)base.SubType)
		{
		case EPolytechModuleType.E_DAMAGE:
			if (ShipStats.Ship.ReactorCoolantLevelPercent > 0f)
			{
				// The factor 1 + 2p gives 3x damage at full power and 2x at half power; heat
				// output doubles regardless of power level.
				inStats.TurretDamageFactor *= 1f + 2f * GetPowerPercentInput();
				inStats.ReactorHeatOutputFactor *= 2f;
			}
			break;
		case EPolytechModuleType.E_SHIELDS:
			// The 3x shield charge holds only while credits remain, matching the drain in Tick.
			if (PLServer.Instance != null && PLServer.Instance.CurrentCrewCredits > 0)
			{
				inStats.ShieldsChargeRate *= 1f + 2f * GetPowerPercentInput();
			}
			break;
		case EPolytechModuleType.E_RESPAWNING:
			// Armor halving applies whenever the module is equipped, with no power or coolant
			// condition.
			inStats.HullArmor *= 0.5f;
			break;
		case EPolytechModuleType.E_HEALING:
			if (ShipStats.Ship.ReactorCoolantLevelPercent > 0f)
			{
				inStats.ReactorHeatOutputFactor *= 2f;
			}
			break;
		case EPolytechModuleType.E_SPEED:
			if (ShipStats.Ship.ReactorCoolantLevelPercent > 0f)
			{
				inStats.ThrustOutputCurrent *= 2f;
				inStats.ThrustOutputMax *= 2f;
				// Shield charging is zeroed only while the thrust doubling is active, that is,
				// while coolant remains.
				inStats.ShieldsChargeRate = 0f;
			}
			break;
		}
	}
}
