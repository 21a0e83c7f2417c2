/*
 * Defines a station ship with a fixed loadout. Awake moves the interior down to y = -300 before
 * the base Awake runs. SetupShipStats sets the slot limits and the square screen theme, and on the
 * master client or for a preview adds the same components every time, with no random rolls. The
 * type name is "N/A", and network sync adds nothing beyond the base class.
 */
using UnityEngine;

public class PLSpookyStation : PLShipInfo
{
	/// <summary>
	/// This runs before base.Awake, so whatever the base does in Awake already sees the interior at
	/// y = -300. The dynamic interior is then placed on the static one.
	/// </summary>
	protected override void Awake()
	{
		this.InteriorStatic.transform.position = new Vector3(0f, -300f, 0f);
		this.InteriorDynamic.transform.position = this.InteriorStatic.transform.position;
		base.Awake();
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_SPOOKYSTATION;
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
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
		// MyScreenBase may be unset, so the theme is applied only when it exists.
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// A preview builds the loadout on any client; normal setup builds it only on the master
		// client.
		if (PhotonNetwork.isMasterClient || previewStats)
		{
			// All levels here are fixed, with no chaos boost or random draws, so every station of
			// this type gets identical parts.
			base.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.CU_ENFORCER, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 1, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 2, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 2, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.TROJAN_HORSE_VIRUS_PROGRAM, 3, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 2, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override string GetShipTypeName()
	{
		return "N/A";
	}

	/// <summary>
	/// This only forwards to the base, so this type adds no synced data of its own.
	/// </summary>
	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
	}
}
