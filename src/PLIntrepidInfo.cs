/*
 * Configures the Intrepid ship type. After the base setup it fixes identity, mass, slot limits,
 * fuel and drag. Then, on the master client or for a preview, it fills the ship with components. A
 * starting player ship gets a fixed loadout, while other ships draw their hull, turret pair,
 * shield, reactor and extras from one generator obtained for PersistantShipInfo, with the rolls
 * pushed upward by the server's ChaosLevel. Both paths end with the same common set of utility
 * components, and ShipFinalCalculateStats applies the bonuses that GetShipAttributes describes.
 */
using UnityEngine;

public class PLIntrepidInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The base setup runs first, so every field assigned below replaces whatever the base set
		// for this ship type.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_INTREPID;
		this.GX_ID = "Intrepid-class starship";
		base.MyStats.Mass = 500f;
		this.ThrusterSFXEventName = "intrepid_external_thruster_large";
		this.ReverseThrustEnabled = true;
		// Slot limits are set before any component is added further down. The default loadout
		// below places four CPUs against the limit of six, and two thrusters, two turrets and two
		// tracker missiles against limits of two each.
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 6);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		if (startingPlayerShip)
		{
			this.NumberOfFuelCapsules = 20;
		}
		else
		{
			this.NumberOfFuelCapsules = 5;
		}
		this.FactionID = 0;
		this.ShipExplosionID = 14;
		this.AngDragMultiplier = 1.3f;
		// Components are created only when ShouldCreateDefaultComponents is set and this client is
		// the master client or the call builds preview stats; any other client keeps the stats
		// without adding this loadout.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			base.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			// A starting player ship gets a fixed loadout with no random draws; every other
			// Intrepid takes its loadout from the generator below.
			if (startingPlayerShip)
			{
				base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, 1), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLLaserTurret(1, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLBasicTurret(1, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLSensor_EM(3), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// Each Next or NextFloat call advances this one generator in a fixed order.
				// Adding, removing or reordering a draw anywhere below therefore changes the value
				// that every later roll and level receives, including the seed passed to
				// AddCrewShipCompVariety.
				PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				base.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// Each of the four rolls is half a NextFloat draw plus 0.12 per ChaosLevel,
				// clamped to 0..1. Example: a draw of 0.6 at ChaosLevel 2 gives 0.3 + 0.24 = 0.54.
				// That roll yields the standard CCG hull, a phase and defender turret pair, a
				// light shield and an antimatter reactor. At ChaosLevel 0 a draw of 0.9 gives only
				// 0.45.
				float shieldRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float hullRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float reactorRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float turretRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// Rolls below 0.4 pick the light hull; the hull level consumes one draw in either
				// branch.
				if (hullRoll < 0.4f)
				{
					base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				// Turret bands are tested from the lowest threshold up, so a roll lands in the
				// first band it falls under. Every band adds two turrets and consumes two draws.
				// Bands at or above 0.2 add 1 or 2 to each turret's level.
				if (turretRoll < 0.2f)
				{
					base.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.4f)
				{
					base.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.5f)
				{
					base.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLFocusLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.75f)
				{
					base.MyStats.AddShipComponent(new PLPhaseTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLDefenderTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.9f)
				{
					base.MyStats.AddShipComponent(new PLFlamelanceTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLRailgunTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.95f)
				{
					base.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLBioHazardTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				// With ChaosLevel 0, a roll of 0.9 would need a NextFloat of 1.8, so the heavy MK3
				// shield depends on ChaosLevel adding to the roll; each band consumes one draw for
				// its level.
				if (shieldRoll < 0.2f)
				{
					base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_MINI, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (shieldRoll < 0.6f)
				{
					base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (shieldRoll < 0.9f)
				{
					base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_SHIELD_GEN, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_MK3, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				// A roll below 0.5 gives the fusion reactor, 0.5 up to 0.6 the antimatter reactor,
				// and 0.6 or more the fusion reactor MK2.
				if (reactorRoll < 0.5f)
				{
					base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (reactorRoll < 0.6f)
				{
					base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (reactorRoll < 0.7f)
				{
					base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				// CPU and sensor levels start from bases of 2 and 3, the same values the starting
				// ship uses, with GetChaosBoost of a draw added on top.
				base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLSensor_EM(3 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// The second test runs only when the first fails, and it takes one more draw. This
				// block therefore consumes one or two draws depending on the first result, which
				// shifts the nuclear roll and the crew variety seed that follow.
				if (this.GetChaosBoost(shipDeterministicRand.Next() % 50) > 3)
				{
					base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (this.GetChaosBoost(shipDeterministicRand.Next() % 50) > 5)
				{
					base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
					base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
				}
				// The threshold for an enforcer nuclear device grows by 0.02 per ChaosLevel; for
				// example, ChaosLevel 3 compares the draw against 0.06.
				if (shipDeterministicRand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.02f)
				{
					base.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.CU_ENFORCER, 0), -1, ESlotType.E_COMP_NONE);
				}
				this.AddCrewShipCompVariety(shipDeterministicRand.Next());
			}
			// The starting and randomized loadouts both continue here, so every Intrepid that gets
			// default components also gets this hull plating, the utility CPUs, warp drive,
			// extractor, oxygen generator, missiles, distress signals, maneuver and inertia
			// thrusters and five warp programs.
			base.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_CHARGER, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.STRAIGHTSHOT, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.DETECTOR, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES, 0, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override string GetShipShortDesc()
	{
		return "Light Frigate";
	}

	/// <summary>
	/// The text mirrors the factors in ShipFinalCalculateStats (1.3, 1.2 and +0.15); changing one
	/// without the other makes the shown attributes disagree with the stats.
	/// </summary>
	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("+30% EM Detection", false) + "\n" + PLLocalize.Localize("+20% Warp Range", false) + "\n" + PLLocalize.Localize("+15% Diplomacy", false);
	}

	/// <summary>
	/// The bonuses are applied after the base calculation, so they scale its final figures. An
	/// EMDetection of 10 becomes 13 and a WarpRange of 50 becomes 60, while DiplomacyBonus is
	/// raised additively.
	/// </summary>
	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		inStats.EMDetection *= 1.3f;
		inStats.WarpRange *= 1.2f;
		inStats.DiplomacyBonus += 0.15f;
	}

	public override string GetShipTypeName()
	{
		return "Intrepid";
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}

	public override void Update()
	{
		base.Update();
	}
}
