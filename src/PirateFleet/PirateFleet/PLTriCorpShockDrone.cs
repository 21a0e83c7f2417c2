/// <summary>
/// Configures a drone's slot limits, mass and credit drop. On the master client it installs a fixed
/// loadout of two lightning turrets, sensor, hull, reactor, warp drive and thrusters, whose levels
/// come from successive draws of a per-ship random source passed through GetChaosBoost. It then
/// adds random CPUs whose count grows with the server chaos level.
/// </summary>
public class PLTriCorpShockDrone : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_SHOCK_DRONE;
		IsDrone = true;
		ShouldUseExteriorRendererMeshAsHullMesh = false;
		GX_ID = "Shock Drone";
		MyStats.Mass = 1800f;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		CreditsLeftBehind = 1500;
		// Draws are consumed in the order of the calls below, so inserting or reordering a call
		// shifts every later level.
		PLRand pLRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo);
		if (PhotonNetwork.isMasterClient)
		{
			MyStats.AddShipComponent(new PLLightningTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLLightningTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLSensor_EM(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 6 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 12 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 1));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF));
			AddRandomCPU(pLRand.Next() % 50, 1);
			AddRandomCPU(pLRand.Next() % 50, 1);
			// Two random CPUs are always added, a third above chaos 1.5 and two more above 4, so
			// up to five join the fixed CPU; for example, chaos 3 gives three.
			if ((float)PLServer.Instance.ChaosLevel > 1.5f)
			{
				AddRandomCPU(pLRand.Next() % 50, 1);
			}
			if ((float)PLServer.Instance.ChaosLevel > 4f)
			{
				AddRandomCPU(pLRand.Next() % 50, 1);
				AddRandomCPU(pLRand.Next() % 50, 1);
			}
		}
	}
}
