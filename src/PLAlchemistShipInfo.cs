/*
 * Sets up the Alchemist, a carrier-based ship. It runs the carrier setup without that setup's
 * default components, then applies its own cargo and missile limits, name and type. On the master
 * client or in preview it adds a set loadout whose levels come from a ship-seeded random stream.
 * When it leaves scrap it makes sure a subtype 7 tracker missile is among the drops. Enemy bot
 * players get a set inventory, and the surrounding gas effect is switched off during warp.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
public class PLAlchemistShipInfo : PLCarrierInfo
{
	public ParticleSystem SurroundingGas;
	/// <summary>
	/// Cached in Start from SurroundingGas and toggled each frame in Update.
	/// </summary>
	private ParticleSystem.EmissionModule SurroundingGas_Emm;
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The flag is cleared only for the base call, so the carrier setup runs with it off. It is
		// then restored so the check below still sees the caller's value.
		bool shouldCreateDefaultComponents = ShouldCreateDefaultComponents;
		ShouldCreateDefaultComponents = false;
		base.SetupShipStats(previewStats, startingPlayerShip);
		base.ShouldCreateDefaultComponents = shouldCreateDefaultComponents;
		MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 29);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		ShipNameValue = "Caustic Corsair";
		ShipTypeID = EShipType.E_ALCHEMIST;
		// Created even when no components are added. All random levels below come from it in call
		// order, so reordering draws changes every later part for the same ship.
		PLRand pLRand = GetShipDeterministicRand(PersistantShipInfo);
		if (ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			MyStats.AddShipComponent(new PLBioHazardTurret(4 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLMissileTurret(4 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLMegaTurretCU(4 + GetChaosBoost((int)(pLRand.Next() % 50L)), 1));
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0));
			MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_AOG_REMOVER, 0, 0));
			MyStats.AddShipComponent(new PLSensor_EM(2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0));
			MyStats.AddShipComponent(new PLCloakingSystem(ECloakingSystemType.E_NORMAL, 0));
			// Each of these three rolls is half a random float plus 0.12 per chaos level, clamped
			// to 0..1. Together they advance the stream before the hull level is drawn.
			float num = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num2 = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num3 = Mathf.Clamp01(pLRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 4 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_BEAM_SHIELDS, 5 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, 5 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.BIO));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.BIO));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 3));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 3));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 1));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TARGETING, 3));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 4));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 4));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_GTC_CUSTOM));
			MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SUPER_SHIELD_BOOSTER, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 5, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 5, 0));
			// Passes one draw from the stream to AddCrewShipCompVariety, between the fixed parts
			// and the two thrusters that follow.
			AddCrewShipCompVariety(pLRand.Next());
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 2 + GetChaosBoost((int)(pLRand.Next() % 50L))));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 1 + GetChaosBoost((int)(pLRand.Next() % 50L))));
		}
	}
	public override void LeaveExtraScrap(ref List<PLShipComponent> droppedShipComponents)
	{
		base.LeaveExtraScrap(ref droppedShipComponents);
		// Set when any dropped component is a tracker missile with subtype 7.
		bool flag = false;
		foreach (PLShipComponent droppedShipComponent in droppedShipComponents)
		{
			if (droppedShipComponent.ActualSlotType == ESlotType.E_COMP_TRACKERMISSILE && droppedShipComponent.SubType == 7)
			{
				flag = true;
				break;
			}
		}
		// If none dropped, an RPC to all clients creates one more scrap piece exactly 20 units
		// from the exterior in a random direction. Its component hash uses the same 7 as the
		// second argument.
		if (!flag)
		{
			PLServer.Instance.photonView.RPC("CreateSpecificShipScrapAtLocation", PhotonTargets.All, Exterior.transform.position + Random.onUnitSphere * 20f, Exterior.transform.position, (int)PLShipComponent.createHashFromInfo(20, 7, 0, 0, 12), true);
		}
	}
	public override void CreateDefaultItemsForEnemyBotPlayer(PLPlayer inPlayer)
	{
		// The post-increment gives each item the next counter value, so every item gets its own
		// ID. Three items are always granted, then one more chosen by class.
		inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 5, 2);
		inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 5, 3);
		inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 13, 0, 5, 4);
		// Class ID 0 always gets the item with second argument 10. Any other class gets 9 or 12
		// with equal chance, drawn from Unity's Random rather than the ship's seeded stream.
		if (inPlayer.GetClassID() == 0)
		{
			inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 5, 1);
		}
		else if (Random.value < 0.5f)
		{
			inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 9, 0, 5, 1);
		}
		else
		{
			inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 12, 0, 5, 1);
		}
	}
	protected override void Start()
	{
		base.Start();
		// The emission module is cached only when the gas is assigned.
		if (SurroundingGas != null)
		{
			SurroundingGas_Emm = SurroundingGas.emission;
		}
	}
	public override void Update()
	{
		// Gas emission is off while in warp and back on otherwise, set before the base update each
		// frame.
		SurroundingGas_Emm.enabled = !InWarp;
		base.Update();
	}
	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("Armor is immune to acid");
	}
	public override string GetShipTypeName()
	{
		return "Alchemist";
	}
	public override string GetShipShortDesc()
	{
		return "Special";
	}
}
