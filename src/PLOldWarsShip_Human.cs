/*
 * Sets up a player ship type with slot limits, 25 fuel capsules, mass, a screen theme and, on the
 * master client or for previews, a full default loadout. Choosing it for a new game requires that
 * some ending has been completed, and a localized reason is given when it is locked. At Start the
 * hull-heal UI is moved to layer 3. An RPC spends upgrade materials to restore hull, and the
 * remaining overrides return fixed display text.
 */
using Photon;
using UnityEngine;

public class PLOldWarsShip_Human : PLShipInfo
{
	public GameObject HullHealUI;
	
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.OLDWARS_HUMAN;
		ThrusterSFXEventName = "ship_carrier_external_thruster_large";
		GX_ID = "Interceptor-Class Starship";
		ReverseThrustEnabled = false;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 5);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 14);
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		MyStats.SetSlot_IsLocked(ESlotType.E_COMP_HULL, true);
		NumberOfFuelCapsules = 25;
		FactionID = -1;
		MyStats.Mass = 680f;
		// The null check lets setup run when the ship has no screen base.
		if (MyScreenBase != null)
		{
			MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// Unlike master-only setup, previews also get the loadout so the stats they show include
		// it.
		if (ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			MyStats.AddShipComponent(new PLLaserTurret(2));
			MyStats.AddShipComponent(new PLBasicTurret(2));
			MyStats.AddShipComponent(new PLMegaTurret_Proj(2, 1));
			MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC));
			MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40));
			MyStats.AddShipComponent(new PLSensor_EM(1));
			MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL));
			MyStats.AddShipComponent(new PLHull(EHullType.E_HUMAN_OLDWARS_HULL, 2));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_LEAKING_REACTOR, 2));
			MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE));
			MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TARGETING, 1));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_OLDWARS_SUPER_JUMPER, 1));
			MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL));
			MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.WD_TACTICAL));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 2));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 2));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION));
			MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 2));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 2));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 2));
			MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_DEFENSES, 2));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 2));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL));
		}
	}
	
	public override bool IsCurrentlyAvailableToCreateGameWith()
	{
		// Depends only on the global progress flag, not on anything about this ship.
		return PLGameProgressManager.Instance.AnyEndingCompleted;
	}
	
	public override string GetLockedReasonString()
	{
		return PLLocalize.Localize(ANY_ENDING_MUST_BE_COMPLETED_STRING);
	}
	
	protected override void Start()
	{
		base.Start();
		if (HullHealUI != null)
		{
			// Sets the parent, the UI object and its direct children; deeper descendants keep
			// their own layer.
			HullHealUI.transform.parent.gameObject.layer = 3;
			HullHealUI.layer = 3;
			foreach (Transform item in HullHealUI.transform)
			{
				item.gameObject.layer = 3;
			}
		}
	}
	
	[PunRPC]
	public void HullHealSwitchPulled()
	{
		// Heals only when a hull exists, materials remain and the hull is below max; any other
		// case records a failure time instead.
		if (MyHull != null && PLServer.Instance.CurrentUpgradeMats > 0 && MyHull.Current < (float)MyStats.HullMax)
		{
			MyHull.Current += 200f;
			// With a max of 1000 and a current of 900, the hull reaches 1000 after clamping, yet a
			// full material is still spent.
			MyHull.Current = Mathf.Clamp(MyHull.Current, 0f, MyStats.HullMax);
			PLServer.Instance.CurrentUpgradeMats--;
			LastHullHealAttemptSuccessTime = Time.time;
		}
		else
		{
			LastHullHealAttemptFailedTime = Time.time;
		}
	}
	
	public override string GetShipTypeName()
	{
		return "Interceptor";
	}
	
	public override string GetShipShortDesc()
	{
		return "RESTORED OLD WARS RELIC";
	}
	
	public override string GetShipAttributes()
	{
		// Each line is localized separately, and only the first is wrapped in red rich-text tags.
		return "<color=red>" + PLLocalize.Localize("Starts at Chaos level 3.0") + "</color>\n" + PLLocalize.Localize("Ultra-dense armored hull");
	}
}
