/// <summary>
/// Sets up an infected drone fighter whose weapons, reactor and extra CPUs are chosen from the
/// ship's deterministic random sequence and the server's chaos level. The master client alone adds
/// the components, while every client builds the generator. ShipFinalCalculateStats then runs after
/// the base stat pass to lower the ship's EM signature and raise its EM detection.
/// </summary>
public class PLInfectedFighterInfo : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_INFECTED_FIGHTER;
		IsDrone = true;
		IsInfected = true;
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
		// Every draw below comes from this one sequence, in code order; inserting, removing or
		// reordering a draw shifts the values of every later component.
		PLRand shipDeterministicRand = GetShipDeterministicRand(PersistantShipInfo);
		if (PhotonNetwork.isMasterClient)
		{
			MyStats.AddShipComponent(new PLSensor_EM(2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			// Weapon roll: half the draw plus 0.12 per chaos level, clamped to 0..1. For example,
			// a draw of 0.4 at chaos 2 gives 0.2 + 0.24 = 0.44, which selects the railgun pair.
			float num = UnityEngine.Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			_ = UnityEngine.Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			// Reactor roll, using the same formula as the weapon roll.
			float num2 = UnityEngine.Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			_ = UnityEngine.Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			// The thresholds are checked from low to high, so each branch covers one band: below
			// 0.01 defenders, then lasers up to 0.3, railguns up to 0.6, basic plus railgun up to
			// 0.8, focus lasers up to 0.95, and a railgun plus defender at or above 0.95, which a
			// high chaos level makes more likely.
			if (num < 0.01f)
			{
				MyStats.AddShipComponent(new PLDefenderTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLDefenderTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			else if (num < 0.3f)
			{
				MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			else if (num < 0.6f)
			{
				MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			else if (num < 0.8f)
			{
				MyStats.AddShipComponent(new PLBasicTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			else if (num < 0.95f)
			{
				MyStats.AddShipComponent(new PLFocusLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLFocusLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			else
			{
				MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
				MyStats.AddShipComponent(new PLDefenderTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			MyStats.AddShipComponent(new PLHull(EHullType.E_INFECTED_FIGHTER_HULL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			// A roll below 0.5 gives the fusion reactor; 0.5 or higher gives the null point
			// reactor.
			if (num2 < 0.5f)
			{
				MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			else
			{
				MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			// The warp drive takes no draw, unlike the scaled parts around it.
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_SMALL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			// Extra CPU count grows with chaos: two calls always, a third above chaos 1.5 and two
			// more above 4. At chaos 5 that makes five AddRandomCPU calls plus the cyber defense
			// CPU, six in all under the limit of 8.
			AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			if ((float)PLServer.Instance.ChaosLevel > 1.5f)
			{
				AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
			if ((float)PLServer.Instance.ChaosLevel > 4f)
			{
				AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
				AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
		}
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// Applied after the base pass. A signature of 10 becomes 6, and a detection of 2 becomes
		// 10.
		inStats.EMSignature *= 0.6f;
		inStats.EMDetection *= 5f;
	}
}
