/*
 * Sets up the Intrepid SC starship. Setup sets the slot limits, fuel capsules and faction. When
 * default components are wanted and this client is the master or is building a preview, it
 * installs a fixed loadout whose levels come from a ship-seeded deterministic generator. When
 * scrap is left, an override makes sure a particular main turret is dropped, through an RPC sent
 * to all clients. Bot players passed in get a fixed item kit with one class-dependent item. The
 * serialization and update overrides only defer to the base class.
 */
using System.Collections.Generic;

public class PLIntrepidCommanderInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_INTREPID_SC;
		GX_ID = "Intrepid-class starship";
		ReverseThrustEnabled = true;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		// The theme atlas is assigned only when a screen base exists; otherwise setup carries on
		// without it.
		if (MyScreenBase != null)
		{
			MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		NumberOfFuelCapsules = 20;
		FactionID = 0;
		PLRand rand = GetShipDeterministicRand(PersistantShipInfo);
		// The non-short-circuit | on two bools means either the master client or a preview build
		// creates the loadout, and ShouldCreateDefaultComponents must also be true. Other clients
		// skip the whole block. Every levelled component below takes the next generator draw, as
		// does the variety call at the end, so their order fixes each component's value.
		if (ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient | previewStats))
		{
			MyStats.AddShipComponent(new PLLaserTurret(4 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLBurstTurret(4 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLMegaTurretCU_2(4 + GetChaosBoost(rand.Next() % 50), 1));
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC));
			MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E70));
			MyStats.AddShipComponent(new PLSensor_EM(3 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL));
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 5 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, 5 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_GRIMCUTLASS_SHIELDS, 5 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 4 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 4 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 4 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 4 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE));
			MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL));
			MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.CU_ENFORCER));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1 + GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, GetChaosBoost(rand.Next() % 50)));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 5));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 5));
			// This takes one more draw as its argument, so it continues the same ship-specific
			// sequence after all the component draws above it.
			AddCrewShipCompVariety(rand.Next());
		}
	}

	public override void LeaveExtraScrap(ref List<PLShipComponent> droppedShipComponents)
	{
		base.LeaveExtraScrap(ref droppedShipComponents);
		// The flag is set when the dropped list already holds a main turret with subtype 1, and
		// the loop stops at the first match.
		bool flag = false;
		foreach (PLShipComponent droppedShipComponent in droppedShipComponents)
		{
			if (droppedShipComponent.ActualSlotType == ESlotType.E_COMP_MAINTURRET && droppedShipComponent.SubType == 1)
			{
				flag = true;
				break;
			}
		}
		// When no such turret was dropped, one RPC to all clients spawns a specific scrap item at
		// a random point on a 20-unit sphere around the exterior, with the exterior position
		// passed as the second location. Random.onUnitSphere picks a different spot on each call,
		// unlike the seeded setup values.
		if (!flag)
		{
			PLServer.Instance.photonView.RPC("CreateSpecificShipScrapAtLocation", PhotonTargets.All, Exterior.transform.position + UnityEngine.Random.onUnitSphere * 20f, Exterior.transform.position, (int)PLShipComponent.createHashFromInfo(11, 1, 0, 0, 12), true);
		}
	}

	public override void CreateDefaultItemsForEnemyBotPlayer(PLPlayer inPlayer)
	{
		// Each call post-increments the server's PawnInvItemIDCounter, so the four items given
		// here get consecutive new IDs and the counter advances by four per bot.
		inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 5, 2);
		inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 5, 3);
		inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 13, 0, 5, 4);
		// A class ID of 0 always gets one fixed item in the last slot. Every other class gets one
		// of two items with even odds from UnityEngine.Random, which is not tied to the ship's
		// seed.
		if (inPlayer.GetClassID() == 0)
		{
			inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 5, 1);
		}
		else if (UnityEngine.Random.value < 0.5f)
		{
			inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 9, 0, 5, 1);
		}
		else
		{
			inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 12, 0, 5, 1);
		}
	}

	public override string GetShipTypeName()
	{
		return "Intrepid SC";
	}

	/// <summary>
	/// This only forwards to the base, so whatever the base class writes and reads is what gets
	/// synced over Photon for this ship.
	/// </summary>
	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}

	public override void Update()
	{
		base.Update();
	}
}
