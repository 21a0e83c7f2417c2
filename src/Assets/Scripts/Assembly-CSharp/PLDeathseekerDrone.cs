/*
 * Configures the standard Deathseeker drone on top of the shared base setup, setting identity,
 * mass, faction, loot and slot limits. On the Photon master client alone it then installs a fixed
 * sensor, hull, reactor, warp drive, thrusters and one CPU, plus a chaos-dependent number of
 * random CPUs. Levels come from a per-ship generator, so the draw order decides which component
 * receives which value.
 */
using UnityEngine;

public class PLDeathseekerDrone : PLDeathseekerDroneBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// Called first so the assignments below take precedence over the base values.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_DEATHSEEKER_DRONE;
		this.IsDrone = true;
		this.ShouldUseExteriorRendererMeshAsHullMesh = false;
		this.ShipExplosionID = 10;
		this.MyStats.Mass = 1200f;
		this.FactionID = 6;
		this.GX_ID = "Deathseeker";
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 4);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		this.CreditsLeftBehind = 1500;
		// Each Next() advances this generator; the sensor, hull and reactor consume one draw each
		// before the random CPUs, so reordering those lines changes every later level.
		global::PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
		// Components are added only on the master client.
		if (PhotonNetwork.isMasterClient)
		{
			// Level is a fixed base (2 sensor, 3 hull, 7 reactor) plus GetChaosBoost of the next
			// draw's remainder by 50.
			this.MyStats.AddShipComponent(new PLSensor_EM(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 3 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 7 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			// The warp drive, thrusters and fixed CPU use constant levels and take no draws.
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 6), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
			// Two random CPUs always, one more above ChaosLevel 1.5 and two more above 4; at
			// ChaosLevel 5 that makes six CPUs with the fixed one, within the limit of eight.
			base.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			base.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			if ((float)PLServer.Instance.ChaosLevel > 1.5f)
			{
				base.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
			if ((float)PLServer.Instance.ChaosLevel > 4f)
			{
				base.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
				base.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
		}
	}
}
