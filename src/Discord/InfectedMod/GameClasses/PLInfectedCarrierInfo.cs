/// <summary>
/// Defines an infected drone ship with fixed mass, slot limits and, on the master client only, a
/// set of chaos-scaled starting components drawn from the ship's deterministic random sequence. It
/// also starts an idle sound loop when the ship starts and stops it when the ship is about to be
/// destroyed.
/// </summary>
public class PLInfectedCarrier : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		MyStats.Mass = 500f;
		ShipTypeID = EShipType.E_INFECTED_CARRIER;
		IsDrone = true;
		IsInfected = true;
		EnableDropScrapOfOwnComponents = false;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		// The generator is built on every client, but only the master draws from it, in the fixed
		// order sensor, turret, hull, reactor; reordering these calls changes which level each
		// part receives for the same ship.
		PLRand shipDeterministicRand = GetShipDeterministicRand(PersistantShipInfo);
		if (PhotonNetwork.isMasterClient)
		{
			// Each scaled part adds GetChaosBoost of a draw reduced modulo 50 to its base level,
			// so the sensor starts at level 6 before any boost and the reactor at 9.
			MyStats.AddShipComponent(new PLSensor_EM(6 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLSporeTurret(1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLHull(EHullType.E_INFECTED_CARRIER_HULL, 1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, 9 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			// The thrusters below use fixed levels and take no draws, so adding or removing them
			// does not shift the scaled parts.
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0));
			// Four identical inertia thrusters exactly fill the four-slot limit set above.
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_INFECTED, 4));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_INFECTED, 4));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_INFECTED, 4));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_INFECTED, 4));
		}
	}

	protected override void Start()
	{
		base.Start();
		// This start event and the stop event in AboutToBeDestroyed are posted on the same
		// Exterior object, so the idle loop ends when the ship is removed.
		PLMusic.PostEvent("play_sx_ship_enemy_infectedcarrier_idle", Exterior.gameObject);
	}

	public override void AboutToBeDestroyed()
	{
		base.AboutToBeDestroyed();
		PLMusic.PostEvent("stop_sx_ship_enemy_infectedcarrier_idle", Exterior.gameObject);
	}
}
