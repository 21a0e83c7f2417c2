/*
 * Defines the SunCircler Nomad 5 starting ship. SetupShipStats fixes its slot limits, 12 fuel
 * capsules, faction -1 and mass 500. On the master client or in a preview it then builds a default
 * loadout: fixed for a starting player ship, otherwise rolled from a per-ship generator with
 * chaos-scaled tier thresholds. The ship can be chosen for a new game only after any ending has
 * been completed, and its locked-reason and attribute strings are localized for display.
 */
using UnityEngine;

public class PLCivilianStartingShipInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The base setup runs first, so the assignments below override it.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_CIVILIAN_STARTING_SHIP;
		this.ThrusterSFXEventName = "ship_carrier_external_thruster_large";
		this.GX_ID = "SunCircler Nomad 5";
		this.ReverseThrustEnabled = false;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 4);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		// Only one regular turret slot is set here.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		// Nuclear devices get zero slots, and no nuclear device is rolled below.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		// Fuel capsules are 12 whether or not this is the starting player ship.
		this.NumberOfFuelCapsules = 12;
		this.FactionID = -1;
		this.MyStats.Mass = 500f;
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// Components are added only when defaults should be created and this client is the master
		// or only previewing.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			if (startingPlayerShip)
			{
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// The draws run in this order: laser boost, main turret boost, three tier floats,
				// then one boost draw each for hull, shield and reactor. Changing that order
				// changes the rolled loadout for the same ship.
				PLRand plrand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// Each tier roll is half a float plus 0.12 per chaos level, clamped to 0..1. At
				// chaos 0 with each float at 0.8, every roll is 0.4, which picks the light hull
				// and the first shield and reactor tiers.
				float num = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num2 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num3 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// Hull thresholds are 0.5, 0.8 and 0.95; the shield splits at 0.6 and 0.9, and the
				// reactor at 0.7 and 0.725.
				if (num2 < 0.5f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num2 < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num2 < 0.95f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_LAYERED_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (num < 0.6f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_HEAVY_TACTICAL_HOLOSCREEN, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num < 0.9f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_GTC_BLUE_GOOSE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_BEAM_SHIELDS, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (num3 < 0.7f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_GTC_QUIET_CUPCAKE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num3 < 0.725f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
			}
			// This shared tail of the loadout applies to both starting and rolled ships.
			this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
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

	/// <summary>
	/// The ship is available for creating a game only once any ending has been completed.
	/// </summary>
	public override bool IsCurrentlyAvailableToCreateGameWith()
	{
		return PLGameProgressManager.Instance.AnyEndingCompleted;
	}

	public override string GetLockedReasonString()
	{
		// Localizes the shared constant that explains why the ship is locked.
		return PLLocalize.Localize(ANY_ENDING_MUST_BE_COMPLETED_STRING, false);
	}

	public override string GetShipTypeName()
	{
		return "SunCircler Nomad 5";
	}

	public override string GetShipShortDesc()
	{
		return "ECONOMIC ALL-PURPOSE SPACE VEHICLE";
	}

	public override string GetShipAttributes()
	{
		// Wraps the localized text in red rich-text color tags.
		return "<color=red>" + PLLocalize.Localize("Starts at Chaos level 3.0", false) + "</color>";
	}
}
