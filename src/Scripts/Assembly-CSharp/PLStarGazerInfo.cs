/*
 * Configures a transport ship with a fixed faction and a halved EM signature. SetupShipStats sets
 * the thruster sound, mass, reverse thrust, slot limits and fuel capsules, then forces FactionID
 * to 1. When default components are wanted and the caller is the master client or a preview, it
 * adds utility parts, then either a fixed starter loadout or one rolled from the ship's PLRand and
 * the server's ChaosLevel. It finishes with a common block of parts and warp programs that both
 * paths share. ShipFinalCalculateStats applies the halving after the base calculation, matching
 * the text GetShipAttributes returns.
 */
using UnityEngine;

public class PLStarGazerInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// Base setup runs first, so every value set below replaces what it assigned.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_STARGAZER;
		this.ThrusterSFXEventName = "ship_stargazer_external_thruster_large";
		base.MyStats.Mass = 540f;
		this.ReverseThrustEnabled = true;
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 5);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HIDDENCARGO, 4);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CLOAKING_SYS, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// A player's starting ship gets 15 fuel capsules; any other ship of this type gets 5.
		if (startingPlayerShip)
		{
			this.NumberOfFuelCapsules = 15;
		}
		else
		{
			this.NumberOfFuelCapsules = 5;
		}
		// The faction is set after base setup and before any components, so it is 1 whatever was
		// assigned earlier.
		this.FactionID = 1;
		// Both conditions must hold: ShouldCreateDefaultComponents gates the whole loadout, and
		// then only the master client or a preview builds it.
		if (base.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			// These five utility parts are added on both the starter and the rolled path.
			base.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_AOG_REMOVER, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCloakingSystem(ECloakingSystemType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.SHIELD_PIERCE, 0, 0), -1, ESlotType.E_COMP_NONE);
			if (startingPlayerShip)
			{
				// The starter loadout uses fixed levels and makes no random draws.
				base.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_GTC_QUIET_CUPCAKE, 1), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_GTC_BLUE_GOOSE, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLLaserTurret(1, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLLaserTurret(1, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// Draw order matters: the mega turret level, then the sensor level, then the
				// shield, hull, reactor and turret rolls, then one draw per part picked. Changing
				// any draw shifts all later values, including the nuclear chance and the value
				// passed to AddCrewShipCompVariety.
				PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				base.MyStats.AddShipComponent(new PLMegaTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLSensor_EM(2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// Each roll is half a NextFloat draw plus 0.12 per ChaosLevel, clamped to 0..1, as
				// in the drone. Here the rolls are drawn in the order shield, hull, reactor,
				// turret.
				float shieldRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float hullRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float reactorRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float turretRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// The roll picks the turret pair: below 0.3 two lasers, below 0.5 two railguns,
				// below 0.7 focus laser plus railgun, below 0.9 focus laser plus laser, else focus
				// laser plus phase turret, both one level higher. For example, at ChaosLevel 3
				// with a draw of 0.6 the roll is 0.3 + 0.36 = 0.66, giving focus laser plus
				// railgun.
				if (turretRoll < 0.3f)
				{
					base.MyStats.AddShipComponent(new PLLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.5f)
				{
					base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.7f)
				{
					base.MyStats.AddShipComponent(new PLFocusLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.9f)
				{
					base.MyStats.AddShipComponent(new PLFocusLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLFocusLaserTurret(1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLPhaseTurret(1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				// Hull, reactor and shield each switch to their second option at 0.8, which takes
				// a high chaos term. At ChaosLevel 3 the draw must be at least 0.88 (0.36 + 0.44 =
				// 0.8). From ChaosLevel 7 the chaos term alone is 0.84, so the second option is
				// always taken.
				if (hullRoll < 0.8f)
				{
					base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (reactorRoll < 0.8f)
				{
					base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_GTC_QUIET_CUPCAKE, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (shieldRoll < 0.8f)
				{
					base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_GTC_BLUE_GOOSE, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					// This shield option adds 2 on top of the chaos-boosted level.
					base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_HEAVY_TACTICAL_HOLOSCREEN, 2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// The nuclear device chance is 2% per ChaosLevel, for example 10% at ChaosLevel 5.
				// This NextFloat draw happens on every rolled ship, whether or not the device is
				// added.
				if (shipDeterministicRand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.02f)
				{
					base.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.WD_TACTICAL, 0), -1, ESlotType.E_COMP_NONE);
				}
				// This takes one more draw from the same generator, after all the rolls above.
				base.AddCrewShipCompVariety(shipDeterministicRand.Next());
			}
			// From here on, both paths add the same parts with the same fixed arguments.
			base.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_GTC_SILENT_CRICKET, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.WD, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.INSTANT_WARP_CHARGE, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.GENTLEMENS_WELCOME, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SIPHEN, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.RAND_SMALL, 0, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override string GetShipShortDesc()
	{
		return "Stealth Transport";
	}

	public override string GetShipTypeName()
	{
		return "Stargazer";
	}

	public override string GetShipAttributes()
	{
		// The text passes through PLLocalize, so the shown attribute follows the active language.
		// It should stay in line with the 0.5 factor in ShipFinalCalculateStats.
		return PLLocalize.Localize("-50% EM SIG", false);
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		// The base calculation runs first, so the halving applies to the fully computed
		// EMSignature; for example, 200 becomes 100.
		base.ShipFinalCalculateStats(ref inStats);
		inStats.EMSignature *= 0.5f;
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// This only forwards to the base, so this type adds no synced data of its own.
		base.OnPhotonSerializeView(stream, info);
	}
}
