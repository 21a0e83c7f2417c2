/*
 * Defines the Roland heavy ship. After the base setup, SetupShipStats sets its physics, sound,
 * slot limits, fuel and faction. When default components are wanted, it installs either a fixed
 * starter loadout or one rolled from a deterministic generator and the chaos level, then adds gear
 * that every Roland gets. Three getters return its display text, and ShipFinalCalculateStats
 * scales the stats the base class has already calculated.
 */
using UnityEngine;

public class PLRolandInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_ROLAND;
		ThrusterSFXEventName = "ship_roland_external_thruster_large";
		MyStats.Mass = 1020f;
		// Scales the base angular drag down to three quarters.
		AngDragMultiplier = 0.75f;
		ShipExplosionID = 8;
		ReverseThrustEnabled = false;
		GX_ID = "Roland-class starship";
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 5);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 48);
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_AUTO_TURRET, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		// The curved theme is applied only when a screen object is attached at setup time.
		if (MyScreenBase != null)
		{
			MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		// Starter ships carry 40 fuel capsules and any other Roland carries 10.
		if (startingPlayerShip)
		{
			NumberOfFuelCapsules = 40;
		}
		else
		{
			NumberOfFuelCapsules = 10;
		}
		// Overrides whatever faction the base setup assigned, so a Roland leaves setup as faction
		// 0.
		FactionID = 0;
		// `|` binds tighter than `&&`, so this reads ShouldCreateDefaultComponents &&
		// (isMasterClient | previewStats). Previews build components on any client, and both
		// operands of `|` are always evaluated.
		if (ShouldCreateDefaultComponents && PhotonNetwork.isMasterClient | previewStats)
		{
			// The chair and dish are added first in both branches.
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL));
            if (startingPlayerShip)
            {
                // The starter loadout uses no generator, so every starting Roland gets the same
                // parts with the same fixed arguments.
                MyStats.AddShipComponent(new PLSensor_EM(2));
                MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 1));
                MyStats.AddShipComponent(new PLReactor(EReactorType.ROLAND_REACTOR));
                MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_SHIELD_GEN));
                MyStats.AddShipComponent(new PLLaserTurret());
                MyStats.AddShipComponent(new PLBasicTurret());
                MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1));
                MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF));
                MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF));
                MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF));
                MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF));
                MyStats.AddShipComponent(new PLMegaTurret());
			}
			else
			{
				// Draws are used strictly in call order, and some branches take more draws than
				// others, so adding or moving a call changes every later roll for the same
				// generator.
				PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo);
				MyStats.AddShipComponent(new PLMegaTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLSensor_EM(2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
				// Each roll is half a random fraction plus 0.12 per chaos level, clamped to 0..1.
				// num4 picks the turrets, num2 the hull and num the shield. At chaos 0, num4 stays
				// below 0.5, so only the first two turret pairs can appear; the last pair needs at
				// least 0.95, for example chaos 4 (0.48) plus a fraction of 0.94 or more.
				float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num2 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num3 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num4 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				if (num4 < 0.3f)
				{
					MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
					MyStats.AddShipComponent(new PLBasicTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else if (num4 < 0.5f)
				{
					MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
					MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else if (num4 < 0.7f)
				{
					MyStats.AddShipComponent(new PLFocusLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
					MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else if (num4 < 0.9f)
				{
					MyStats.AddShipComponent(new PLFocusLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
					MyStats.AddShipComponent(new PLBurstTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else if (num4 < 0.95f)
				{
					// The two top turret pairs add 1 on top of the chaos boost.
					MyStats.AddShipComponent(new PLFocusLaserTurret(1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
					MyStats.AddShipComponent(new PLPhaseTurret(1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else
				{
					MyStats.AddShipComponent(new PLFocusLaserTurret(1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
					MyStats.AddShipComponent(new PLBioHazardTurret(1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				// The military-grade hull needs a roll of at least 0.75. That cannot happen at
				// chaos 2, where rolls stay under 0.74; at chaos 3 it needs a fraction of 0.78 or
				// more.
				if (num2 < 0.75f)
				{
					MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else
				{
					MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				MyStats.AddShipComponent(new PLReactor(EReactorType.ROLAND_REACTOR, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				if (num < 0.75f)
				{
					MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_MK3, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				else
				{
					MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_BEAM_SHIELDS, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				}
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, GetChaosBoost(shipDeterministicRand.Next() % 50)));
				// Each GetChaosBoost call here takes a fresh draw. The second test is reached only
				// when the first boost is 3 or less, and passing it adds two programs. These come
				// on top of the programs installed below for every Roland.
				if (GetChaosBoost(shipDeterministicRand.Next() % 50) > 3)
				{
					MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER));
				}
				else if (GetChaosBoost(shipDeterministicRand.Next() % 50) > 5)
				{
					MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER));
					MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST));
				}
				// The chance of the nuclear device is 2% per chaos level, so chaos 5 gives 0.1.
				if (shipDeterministicRand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.02f)
				{
					MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.CU_ENFORCER));
				}
				// Passes one more raw draw to AddCrewShipCompVariety, after all the other rolls.
				AddCrewShipCompVariety(shipDeterministicRand.Next());
			}
			// From here on the code runs for both starter and rolled ships, after their
			// branch-specific parts.
			MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE));
			MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 3));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 3));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES));
		}
	}

	public override string GetShipShortDesc()
	{
		return "Heavy Attack Vessel";
	}

	public override string GetShipTypeName()
	{
		return "Roland";
	}

	/// <summary>
	/// Only this text goes through localization; the description and type name come back as fixed
	/// strings.
	/// </summary>
	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("+100% EM SIG") + "\n" + PLLocalize.Localize("+25% Shield Recharge Rate");
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		// Runs after the base calculation, so the factors apply to its results. An EM signature of
		// 3 becomes 6, and a shield charge rate of 8 becomes 10. Current and maximum values are
		// scaled together, which keeps their ratio.
		base.ShipFinalCalculateStats(ref inStats);
		inStats.EMSignature *= 2f;
		inStats.ShieldsChargeRate *= 1.25f;
		inStats.ShieldsChargeRateMax *= 1.25f;
		// Inertia thrust output and its maximum both double, on top of the EM and shield factors.
		inStats.InertiaThrustOutputCurrent *= 2f;
		inStats.InertiaThrustOutputMax *= 2f;
	}
}
