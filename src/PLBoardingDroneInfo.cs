/*
 * Sets up a drone transport ship with a fixed loadout of three basic turrets and level-0 systems.
 * Its interior is raised above the origin and it is kept without oxygen. Components are added on
 * the master client or when building preview stats.
 */
using UnityEngine;

public class PLBoardingDroneInfo : PLShipInfo
{
    protected override void Awake()
    {
        // The interior objects are moved before base.Awake runs, so the base setup sees them at
        // height 300, with the dynamic part matching the static one.
        this.InteriorStatic.transform.position = new Vector3(0f, 300f, 0f);
        this.InteriorDynamic.transform.position = this.InteriorStatic.transform.position;
        base.Awake();
    }

    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShipTypeID = EShipType.E_BOARDING_DRONE;
        this.ShipExplosionID = 6;
        this.IsDrone = true;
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
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);

        // The screen may be absent, so the theme atlas is set only when it exists.
        if (this.MyScreenBase != null)
        {
            this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
        }

        // Unlike the other drones, preview stats also get the loadout, so a preview shows the real
        // components.
        if (PhotonNetwork.isMasterClient || previewStats)
        {
            // Three basic turrets are added, against two turret slots and one main turret slot.
            this.MyStats.AddShipComponent(new PLBasicTurret(0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLBasicTurret(0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLBasicTurret(0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 0), -1, ESlotType.E_COMP_NONE);
        }
    }

    public override string GetShipTypeName()
    {
        return "W.D. Transport Ship";
    }

    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        base.OnPhotonSerializeView(stream, info);
    }

    public override void Update()
    {
        base.Update();
        if (this.MyStats != null)
        {
            // Runs after base.Update every frame, replacing any oxygen value the base computed
            // with zero.
            this.MyStats.OxygenLevel = 0f;
        }
    }
}
