/*
 * Defines a cruiser ship type. SetupShipStats sets mass, slot limits, fuel capsules and faction,
 * then installs components on the master client or for previews. A starting player ship gets a
 * fixed loadout. Any other ship gets turrets, hull, reactor, shield and upgrades chosen by rolls
 * from a generator obtained from its persistent info, with the rolls raised by the server
 * ChaosLevel. Both paths then add the same shared equipment. ShipFinalCalculateStats applies the
 * bonuses that GetShipAttributes lists as text, so the two must agree.
 */
using UnityEngine;

public class PLCruiserInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// Base setup runs first, so every assignment below overrides what it set for the same
		// fields.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_WDCRUISER;
		this.ThrusterSFXEventName = "ship_wdcruiser_external_thruster_large";
		this.GX_ID = "Cruiser-class starship";
		this.ReverseThrustEnabled = false;
		this.MyStats.Mass = 520f;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 4);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 24);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 3);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		// The theme is applied only when a screen base exists.
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		this.NumberOfFuelCapsules = 15;
		this.FactionID = 2;
		// previewStats lets a non-master client build the components for display. When
		// ShouldCreateDefaultComponents is false, every AddShipComponent call below is skipped.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_WD_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.WD_SPECIAL, 0, 0), -1, ESlotType.E_COMP_NONE);
			// A starting player ship gets a fixed loadout that uses no random draws.
			if (startingPlayerShip)
			{
				this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 1), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLBasicTurret(1, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLSpreadshotTurret(1, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// Every Next or NextFloat call consumes one value from this generator. Adding,
				// removing or reordering a draw therefore changes which value each later roll
				// receives, and with it the generated loadout.
				PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				// Next() % 50 is passed to GetChaosBoost, and the result becomes or adds to the
				// component's level.
				this.MyStats.AddShipComponent(new PLMegaTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLSensor_EM(2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// Each roll is half a random value plus 0.12 per ChaosLevel, clamped to 0..1. At
				// ChaosLevel 3 that adds 0.36, so a draw of 0.6 gives 0.3 + 0.36 = 0.66. All four
				// rolls are drawn here, before any branch uses them.
				float shieldRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float hullRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float reactorRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float turretRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// The turret pair is chosen by roll band: below 0.3 laser, below 0.5 railgun,
				// below 0.7 focus laser (each with a spreadshot), below 0.9 two spreadshots, below
				// 0.95 spreadshot and phase, otherwise defender and phase. The 0.66 example lands
				// in the focus-laser band.
				if (turretRoll < 0.3f)
				{
					this.MyStats.AddShipComponent(new PLLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLSpreadshotTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.5f)
				{
					this.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLSpreadshotTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.7f)
				{
					this.MyStats.AddShipComponent(new PLFocusLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLSpreadshotTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.9f)
				{
					// The double-spreadshot band adds 2 levels to each turret, and the last two
					// bands add 1.
					this.MyStats.AddShipComponent(new PLSpreadshotTurret(2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLSpreadshotTurret(2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.95f)
				{
					this.MyStats.AddShipComponent(new PLSpreadshotTurret(1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLPhaseTurret(1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLDefenderTurret(1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLPhaseTurret(1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				// Hull, reactor and shield each take their boost draw inside whichever branch
				// runs, so the number of draws is the same whichever type wins.
				if (hullRoll < 0.9f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_LAYERED_HULL, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (reactorRoll < 0.9f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (shieldRoll < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// The nuclear device chance rises 0.04 per ChaosLevel. At ChaosLevel 5 the draw
				// must fall below 0.2, and at ChaosLevel 0 it is compared against 0.
				if (shipDeterministicRand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.04f)
				{
					this.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.WD_SMALL, 0), -1, ESlotType.E_COMP_NONE);
				}
				// One more draw is passed to AddCrewShipCompVariety.
				base.AddCrewShipCompVariety(shipDeterministicRand.Next());
			}
			// The equipment from here down is added for both starting and generated ships.
			this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_WDJUMP, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.WD, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 0, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	/// <summary>
	/// The percentages here mirror the factors in ShipFinalCalculateStats, so change both together.
	/// </summary>
	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("+35% Turret Charge Speed", false) + "\n" + PLLocalize.Localize("+15% Turret Cooling", false) + "\n" + PLLocalize.Localize("+10% Intimidation", false);
	}

	public override string GetShipShortDesc()
	{
		return "Strike Vessel";
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// The two factors are multiplicative: a charge factor of 1.0 becomes 1.35 and a cooling
		// factor of 1.0 becomes 1.15. The intimidation bonus is additive, +0.1.
		inStats.TurretChargeFactor *= 1.35f;
		inStats.IntimidationBonus += 0.1f;
		inStats.TurretCoolingSpeedFactor *= 1.15f;
	}

	public override string GetShipTypeName()
	{
		return "W.D. Cruiser";
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}
}
