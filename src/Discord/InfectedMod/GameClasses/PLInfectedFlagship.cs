/// <summary>
/// Sets up an infected drone flagship with a main turret slot and a mostly fixed loadout. Only the
/// hull, reactor and shield draw their levels from the deterministic sequence. On the master
/// client, Start registers the ship with the encounter manager under a fresh server target ID, and
/// Update and network serialization only forward to the base class.
/// </summary>
public class PLInfectedFlagshipInfo : PLShipInfoBase
{
	protected override void Start()
	{
		base.Start();
		if (PhotonNetwork.isMasterClient)
		{
			// The post-increment hands this ship the current counter value and advances the shared
			// counter, so the next registration on the master gets the next ID.
			PLEncounterManager.Instance.RegisterShipInfo(PLServer.ServerSpaceTargetIDCounter++, this);
		}
	}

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
		MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		MyStats.Mass = 480f;
		// Only three draws are taken from this sequence, in the order hull, reactor, shield; the
		// other parts use fixed levels and do not consume draws.
		PLRand shipDeterministicRand = GetShipDeterministicRand(PersistantShipInfo);
		if (PhotonNetwork.isMasterClient)
		{
			MyStats.AddShipComponent(new PLSensor_EM(3));
			MyStats.AddShipComponent(new PLDefenderTurret(3));
			MyStats.AddShipComponent(new PLCorruptedLaserTurret(3));
			// This is the part that uses the main turret slot, which is limited to one above.
			MyStats.AddShipComponent(new PLMegaTurretCU(3, 1));
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0));
		}
	}

	/// <summary>
	/// Update and OnPhotonSerializeView only forward to the base class.
	/// </summary>
	public override void Update()
	{
		base.Update();
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}
}
