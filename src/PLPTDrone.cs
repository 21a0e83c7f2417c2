/*
 * Configures a drone ship type with fixed slot limits and a fixed default loadout, with no random
 * rolls, so every such drone built on the master client or for a preview gets identical parts. It
 * locks the hull and shield slots after installing its own hull and shields. It raises the final
 * EM signature fivefold, which sets it apart from ordinary ships of similar mass.
 */
using UnityEngine;

public class PLPTDrone : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_POLYTECH_SHIP;
		this.GX_ID = "Polytech-class starship";
		this.IsDrone = true;
		this.MyStats.Mass = 600f;
		this.ThrusterSFXEventName = "intrepid_external_thruster_large";
		this.ReverseThrustEnabled = true;
		this.AngDragMultiplier = 1.3f;
		// Fuel is 20 whether or not this is a starting ship, because startingPlayerShip has no
		// effect on the count here.
		this.NumberOfFuelCapsules = 20;
		this.FactionID = 5;
		this.OrbitCameraMinDistance = 50f;
		this.OrbitCameraMaxDistance = 150f;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		// A limit of 0 leaves no room for a nuclear device. Two turret slots are allowed, and this
		// loadout fills one with the laser turret.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_POLYTECH_MODULE, 2);
		// Locks the hull and shield slots that receive the fixed hull and shields added below.
		this.MyStats.SetSlot_IsLocked(ESlotType.E_COMP_HULL, true);
		this.MyStats.SetSlot_IsLocked(ESlotType.E_COMP_SHLD, true);
		// The non-short-circuit | evaluates both booleans, which has no effect on the result.
		// Parts are created only on the master client or for a preview.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient | previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			// Fixed levels are used instead of chaos-based boosts: 5 for the hull and 3 for the
			// shields and reactor.
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_POLYTECH_HULL, 5), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_POLYTECH_SHIELDS, 3), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_POLYTECH_ORIGINAL, 3), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			// Uses two of the eight CPU slots, which leaves six free.
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 1, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// Applied after the base calculation, so the multiplier scales its final result. A base
		// signature of 10 becomes 50.
		inStats.EMSignature *= 5f;
	}
}
