/*
 * Sets up a player-side ship with fixed stats, slot limits, a locked hull and shield, and a
 * default loadout, and lets its components be swapped without a depot. OnEndWarp arms a countdown
 * held on the server and, in jump-count mode, takes a time penalty off it for each jump. Update
 * plays an intro cutscene once, disarms the countdown when the current sector is UNSEEN_MS, and
 * turns crew control on every frame.
 */
using UnityEngine;

public class PLPolytechShipInfo : PLShipInfo
{
	/// <summary>
	/// The field is static, so all instances share it; nothing in this class clears it once set, so
	/// the cutscene plays at most once per run.
	/// </summary>
	private static bool playedCutscene;

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_POLYTECH_SHIP;
		GX_ID = "Paladin-class starship";
		MyStats.Mass = 600f;
		ThrusterSFXEventName = "intrepid_external_thruster_large";
		ReverseThrustEnabled = false;
		AngDragMultiplier = 1.3f;
		NumberOfFuelCapsules = 20;
		MyStats.OxygenLevel = 0f;
		// -7 has every bit set except the bits worth 2 and 4, so the AND clears those two bits and
		// keeps the rest; for example, 0b0111 becomes 0b0001.
		AuxConfig = (byte)(AuxConfig & -7);
		FactionID = 5;
		OrbitCameraMinDistance = 100f;
		OrbitCameraMaxDistance = 170f;
		ShipExplosionID = 15;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		MyStats.OxygenLevel = 0f;
		MyStats.SetSlotLimit(ESlotType.E_COMP_POLYTECH_MODULE, 2);
		// The hull and shield slots are marked locked after their limits are set.
		MyStats.SetSlot_IsLocked(ESlotType.E_COMP_HULL, true);
		MyStats.SetSlot_IsLocked(ESlotType.E_COMP_SHLD, true);
		if (MyScreenBase != null)
		{
			MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// Default parts are added only when ShouldCreateDefaultComponents is set and this is
		// either the master client or a preview build.
		if (ShouldCreateDefaultComponents && ((bool)PhotonNetwork.isMasterClient | previewStats))
		{
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0));
			MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_PT_EXTRACTOR, 0, 0));
			MyStats.AddShipComponent(new PLSensor_EM(2));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL));
			MyStats.AddShipComponent(new PLHull(EHullType.E_POLYTECH_HULL));
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_POLYTECH_SHIELDS));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B));
			MyStats.AddShipComponent(new PLLaserTurret());
			MyStats.AddShipComponent(new PLMegaTurret());
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_LONGRANGE_JUMP_MODULE, 0, 0));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 1, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 1, 0));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 1, 0));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL));
		}
	}

	public override void OnEndWarp()
	{
		base.OnEndWarp();
		// This skips warp ends in the ship's first four seconds, on non-master clients, and in
		// PT_HUB or UNSEEN_MS sectors; every other arrival arms the countdown.
		if (GetLifetime() > 4f && (bool)PhotonNetwork.isMasterClient && PLServer.Instance != null && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.PT_HUB && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.UNSEEN_MS)
		{
			PLServer.Instance.PTCountdownArmed = true;
			if (PLServer.Instance.PTCountdown_JumpCountMode)
			{
				PLServer pLServer = PLServer.Instance;
				// In jump-count mode, each jump that passes the checks above takes
				// PTCountdownPerJumpTimePenalty off PTCountdownTime.
				pLServer.PTCountdownTime = pLServer.PTCountdownTime - PLServer.PTCountdownPerJumpTimePenalty;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		// Preview copies return here, so they never trigger the cutscene or touch the countdown.
		if (MyStats.isPreview)
		{
			return;
		}
		if (PLServer.Instance != null && !playedCutscene)
		{
			playedCutscene = true;
			PLServer.Instance.PlayPTIntroCutscene();
		}
		// Arriving in an UNSEEN_MS sector disarms the countdown, and OnEndWarp never arms it
		// there, so it stays off until a warp into another kind of sector.
		if (PLServer.Instance != null && (bool)PLServer.Instance.PTCountdownArmed && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.UNSEEN_MS)
		{
			PLServer.Instance.PTCountdownArmed = false;
		}
		// This runs every frame after base.Update, so a change made elsewhere lasts only until the
		// next Update.
		CrewControlEnabled = true;
	}

	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("Install/swap components at any time") + "\n" + PLLocalize.Localize("Upgrade ship components at any time");
	}

	/// <summary>
	/// Always true, so components can be swapped away from a depot.
	/// </summary>
	public override bool CanSwapComponentsWithoutDepot()
	{
		return true;
	}

	public override string GetShipShortDesc()
	{
		return "Polytechnic Fighter";
	}

	public override string GetShipTypeName()
	{
		return "Paladin";
	}
}
