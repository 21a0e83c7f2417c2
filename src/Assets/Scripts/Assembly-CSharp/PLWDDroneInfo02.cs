/*
 * Sets up a mid-sized drone with the same structure as the other drone setups. It sets the type,
 * slot limits and faction name, and then, on the master client only, equips components chosen from
 * four chaos-biased rolls on a per-ship generator. Unlike the other drones, it also fills a
 * main-turret slot and two tracker-missile slots. ShipFinalCalculateStats applies the shared drone
 * faction adjustment after the base calculation. Update and the Photon serialization only defer to
 * the base class.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLWDDroneInfo02 : PLShipInfoBase
{
	protected override void Start()
	{
		base.Start();
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// This runs after the base calculation so the faction adjustment sees the stats the base
		// produced.
		this.DefaultDrone_StatsBasedOnFaction(ref inStats);
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// Values assigned after this call override the ones the base setup assigned.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_WDDRONE2;
		this.IsDrone = true;
		this.GX_ID = "Tier 2 Drone";
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		// The main-turret slot holds the single mega turret added later, and the tracker-missile
		// limit of 2 matches the two missiles added.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		// Factions without a case keep the base name. Faction 1 prepends "Neutral " to the current
		// name instead of replacing it.
		switch (this.FactionID)
		{
		case 0:
			this.ShipNameValue = "C.U. Guardian";
			break;
		case 1:
			this.ShipNameValue = "Neutral " + this.ShipNameValue;
			break;
		case 2:
			this.ShipNameValue = "W.D. Warrior";
			break;
		case 6:
			this.ShipNameValue = "Bandit Ripper";
			break;
		}
		if (PhotonNetwork.isMasterClient)
		{
			// Here the generator is created only inside the master branch. The four float rolls
			// are its first draws, taken before any component draws.
			PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
			// Each roll is clamp01(raw * 0.5 + chaos * 0.12). In this ship, num picks the turrets,
			// num2 the reactor, num3 the shield and num4 the hull.
			float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num2 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num3 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num4 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			// The turret thresholds are 0.01, 0.3, 0.5, 0.7 and 0.9. Example: chaos 2 with a raw
			// roll of 0.6 gives 0.3 + 0.24 = 0.54, which selects the railgun plus spreadshot pair.
			if (num < 0.01f)
			{
				this.MyStats.AddShipComponent(new PLPhaseTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLPhaseTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.3f)
			{
				this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLSpreadshotTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.7f)
			{
				this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLSpreadshotTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.9f)
			{
				this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLSpreadshotTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLPhaseTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			// The mega turret, sensor and fixed CPU each draw one value in this order, after the
			// two turret draws. Moving them would change the boosts every later component
			// receives.
			this.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			// The tracker missiles use no random draws and are added regardless of the rolls.
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.SHIELD_PIERCE, 0, 0), -1, ESlotType.E_COMP_NONE);
			// The fixed CPU's level is 1 plus the chaos boost.
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			// The hull uses num4 here, not num2, so the hull and reactor picks come from different
			// rolls.
			if (num4 < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			// Example at chaos 3 (term 0.36): a raw roll of 0.2 gives 0.46, which picks the fusion
			// reactor. A roll of 0.6 gives 0.66, which picks null point A. A roll of 0.98 gives
			// 0.85, which is not below 0.85, so it picks null point B.
			if (num2 < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else if (num2 < 0.85f)
			{
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			// The dense shield needs num3 of at least 0.9. At chaos 4 (term 0.48) that takes a raw
			// roll of 0.84 or more.
			if (num3 < 0.9f)
			{
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			// These movement and warp parts are fixed and draw nothing from the generator.
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			// One random CPU is always added, with one more above chaos 1.5 and two more above
			// chaos 4. Together with the fixed CPU that is at most five, within the limit of 8.
			this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			if ((float)PLServer.Instance.ChaosLevel > 1.5f)
			{
				this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
			if ((float)PLServer.Instance.ChaosLevel > 4f)
			{
				this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
				this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
		}
	}

	public override void Update()
	{
		// Unlike the other drone types, no sector-based drag change happens here.
		base.Update();
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}
}
