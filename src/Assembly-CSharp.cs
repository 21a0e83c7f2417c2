/*
 * Sets up a heavy infected drone fighter. After the base setup, it marks the ship as an
 * AI-controlled infected drone and sets the per-slot component limits and the mass. On the master
 * client it then fills the slots from a generator seeded by the ship's persistent info, adding
 * GetChaosBoost to each component's level. Its final-stats override rescales the electromagnetic
 * signature and detection after the base calculation.
 */
using UnityEngine;

public class PLInfectedHeavyFighterInfo : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_INFECTED_FIGHTER_HEAVY;
		IsDrone = true;
		IsInfected = true;
		AIControlled = true;
		EnableDropScrapOfOwnComponents = false;
		FactionID = 4;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		MyStats.Mass = 480f;
		// The generator is deterministic per ship, and every rand call below takes its next value.
		// Inserting, removing or reordering a draw therefore changes which values every later
		// component receives.
		PLRand rand = GetShipDeterministicRand(PersistantShipInfo);
		if (PhotonNetwork.isMasterClient)
		{
			MyStats.AddShipComponent(new PLSensor_EM(2 + GetChaosBoost(rand.Next() % 50)));
			// These three NextFloat draws come before the turrets are created, so they shift all
			// the later draws.
			float value = Mathf.Clamp01(rand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float value2 = Mathf.Clamp01(rand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num = Mathf.Clamp01(rand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			MyStats.AddShipComponent(new PLLaserTurret(2 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLSporeTurret(2 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLHull(EHullType.E_INFECTED_FIGHTER_HULL, 3 + GetChaosBoost(rand.Next() % 50)));
			// The reactor is picked from num. A NextFloat of 0.6 with ChaosLevel 2 gives 0.3 +
			// 0.24 = 0.54, which is not below 0.5, so the null point reactor is used. Clamp01
			// stops a high chaos level from pushing num above 1.
			if (num < 0.5f)
			{
				MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, 3 + GetChaosBoost(rand.Next() % 50)));
			}
			else
			{
				MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, 3 + GetChaosBoost(rand.Next() % 50)));
			}
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 3 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_SMALL, 3 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 2 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, GetChaosBoost(rand.Next() % 50)));
		}
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// The scaling runs on the base totals, so a base signature of 100 becomes 65 and a
		// detection of 10 becomes 50.
		inStats.EMSignature *= 0.65f;
		inStats.EMDetection *= 5f;
	}
}
