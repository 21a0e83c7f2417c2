/*
 * Sets up and runs the academy ship. It has a fixed stat block and one of two loadouts: a fixed
 * one for a starting player ship, or one rolled from a single ship-seeded random stream and scaled
 * by the server chaos level. Each frame it also forces crew control and screens on. SetupShipStats
 * runs the base setup first, then overwrites type, mass, slot limits and other values before
 * adding components. The static Instance is set on Awake. The sensor position switches to the
 * local camera when the local player controls either turret.
 */
using System;
using Behave.Runtime;
using Pathfinding;
using UnityEngine;
public class PLAcademyShipInfo : PLShipInfo
{
	/// <summary>
	/// Overwritten by each Awake, so with several instances it refers to the one awakened last.
	/// </summary>
	public static PLAcademyShipInfo Instance;
	public GameObject SensorDishTest_Root;
	protected override void Awake()
	{
		Instance = this;
		base.Awake();
	}
	public override Vector3 GetSensorDishPosition()
	{
		return SensorDishTest_Root.transform.position;
	}
	/// <summary>
	/// Returns the local main camera position when the local player's ID matches the controller of
	/// turret index 0 or 1, so sensing follows that player's view. For any other player it falls
	/// back to the sensor dish root position.
	/// </summary>
	public override Vector3 GetCurrentSensorPosition()
	{
		if (GetCurrentTurretControllerPlayerID(0) == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			return PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
		}
		if (GetCurrentTurretControllerPlayerID(1) == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			return PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
		}
		return GetSensorDishPosition();
	}
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// Base setup runs first, so every value assigned below overrides whatever the base leaves
		// in place for this ship.
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_ACADEMY;
		MyStats.Mass = 500f;
		ThrusterSFXEventName = "intrepid_external_thruster_large";
		ReverseThrustEnabled = true;
		// Slot limits are set before any component is added below. The cargo limit of 12 leaves
		// room for the four scrap cargo items added at the end.
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 6);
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
		// The screen theme is only swapped when the ship has a screen base; ships without one skip
		// it.
		if (MyScreenBase != null)
		{
			MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		NumberOfFuelCapsules = 20;
		FactionID = 0;
		AngDragMultiplier = 1.3f;
		// Default components are created only when the flag allows it and this client is the
		// master client, or when building preview stats. Other clients add nothing here.
		if (ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0));
			MyStats.AddShipComponent(new PLMegaTurret(0));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0));
			// A starting player ship gets a fixed loadout with set levels and no random draws.
			if (startingPlayerShip)
			{
				MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0));
				MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, 1));
				MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0));
				MyStats.AddShipComponent(new PLLaserTurret(1));
				MyStats.AddShipComponent(new PLBasicTurret(1));
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0));
				MyStats.AddShipComponent(new PLSensor_EM(3));
			}
			else
			{
				// Every type choice and level below comes from this one stream in call order.
				// Adding, removing or reordering a draw shifts every later result for the same
				// ship.
				PLRand pLRand = GetShipDeterministicRand(PersistantShipInfo);
				// Each roll is half a random float plus 0.12 per chaos level, clamped to 0..1.
				// Example: a float of 0.6 at chaos level 2 gives 0.3 + 0.24 = 0.54. At chaos level
				// 0, with floats below 1, a roll stays under 0.5, so the upper branches need a
				// higher chaos level.
				float num = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num2 = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num3 = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num4 = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// num2 picks the hull: under 0.4 gives the light hull, otherwise the standard
				// hull.
				if (num2 < 0.4f)
				{
					// Levels pass the remainder of a draw modulo 50 through GetChaosBoost. The
					// turret and CPU branches add a base of 1 or 2 on top, and the EM sensor a
					// base of 5.
					MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else
				{
					MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				// num4 picks the turret pair from seven bands. The example roll of 0.54 falls in
				// the 0.5 to 0.75 band and yields a phase turret and a defender turret.
				if (num4 < 0.2f)
				{
					MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLBasicTurret(GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num4 < 0.4f)
				{
					MyStats.AddShipComponent(new PLLaserTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLLaserTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num4 < 0.5f)
				{
					MyStats.AddShipComponent(new PLLaserTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLFocusLaserTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num4 < 0.75f)
				{
					MyStats.AddShipComponent(new PLPhaseTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLDefenderTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num4 < 0.9f)
				{
					MyStats.AddShipComponent(new PLFlamelanceTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLRailgunTurret(1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num4 < 0.95f)
				{
					MyStats.AddShipComponent(new PLPhaseTurret(2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLPhaseTurret(2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else
				{
					MyStats.AddShipComponent(new PLPhaseTurret(2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
					MyStats.AddShipComponent(new PLBioHazardTurret(2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				// num picks the shield generator from four bands, from mini below 0.2 to heavy MK3
				// at 0.9 and above.
				if (num < 0.2f)
				{
					MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_MINI, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num < 0.6f)
				{
					MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num < 0.9f)
				{
					MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_SHIELD_GEN, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else
				{
					MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_MK3, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				// num3 below 0.5 gives the fusion reactor, 0.5 to 0.6 the antimatter reactor, and
				// any roll of 0.6 or more the MK2 fusion reactor.
				if (num3 < 0.5f)
				{
					MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num3 < 0.6f)
				{
					MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else if (num3 < 0.7f)
				{
					MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				else
				{
					MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, GetChaosBoost((int)(pLRand.Next() % 50L))));
				}
				MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, GetChaosBoost((int)(pLRand.Next() % 50L))));
				MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, GetChaosBoost((int)(pLRand.Next() % 50L))));
				MyStats.AddShipComponent(new PLSensor_EM(5 + GetChaosBoost((int)(pLRand.Next() % 50L))));
				// Each test consumes its own draw. The second test runs only when the first boost
				// is 3 or less, so its two programs appear only if a fresh draw boosts above 5.
				if (GetChaosBoost((int)(pLRand.Next() % 50L)) > 3)
				{
					MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER));
				}
				else if (GetChaosBoost((int)(pLRand.Next() % 50L)) > 5)
				{
					MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER));
					MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST));
				}
			}
			// Components from here on are added to every default loadout, starting or rolled.
			MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_CHARGER, 0));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE));
			MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0));
			MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.STRAIGHTSHOT));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.DETECTOR));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES));
			// Four scrap cargo items are placed directly under the cargo slot type, passing -1 as
			// the second argument.
			MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_CARGO);
			MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_CARGO);
			MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_CARGO);
			MyStats.AddShipComponent(new PLScrapCargo(0), -1, ESlotType.E_COMP_CARGO);
		}
	}
	public override string GetShipShortDesc()
	{
		return "Light Frigate";
	}
	/// <summary>
	/// Each attribute line is localized separately, then joined with newlines into one display
	/// string.
	/// </summary>
	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("+30% EM Detection") + "\n" + PLLocalize.Localize("+20% Warp Range") + "\n" + PLLocalize.Localize("+15% Diplomacy");
	}
	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
	}
	public override string GetShipTypeName()
	{
		return "Intrepid";
	}
	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}
	/// <summary>
	/// Runs every frame after the base update, so these assignments override whatever the base set
	/// this frame. It sets alert level 2, turns crew control on, gives each non-null screen full
	/// control alpha and puts the world UI canvas on layer 10.
	/// </summary>
	public override void Update()
	{
		base.Update();
			AlertLevel = 2;
			CrewControlEnabled = true;
			if (MyScreenBase != null)
			{
				foreach (PLUIScreen allScreen in MyScreenBase.AllScreens)
				{
					if (allScreen != null)
					{
						allScreen.PlayerControlAlpha = 1f;
					}
				}
			}
			if (worldUiCanvas != null)
			{
				worldUiCanvas.gameObject.layer = 10;
			}
			// When no hail target is selected and any exist, the first in the global list is
			// selected. A target therefore stays selected for as long as any exists.
			if (CurrentHailTargetSelection == null && PLHailTarget.AllHailTargets.Count > 0)
			{
				OnHailTargetSelected(PLHailTarget.AllHailTargets[0].GetHailTargetID());
			}
	}

}
