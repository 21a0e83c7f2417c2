/*
 * Configures the W.D. Destroyer ship type. SetupShipStats runs the base setup, then sets identity,
 * mass, slot limits and fuel. On the master client or for a preview, it installs either a fixed
 * starter loadout or a seeded random loadout scaled by chaos level, followed by fixed parts both
 * share. At runtime the exterior hull mesh stays visible except while the local player controls
 * the sensor dish from its camera mode. Final stat calculation scales turret damage by 1.2 and
 * hull armor by 1.5 on top of the base result, matching the advertised attributes.
 */
using UnityEngine;

public class PLWDDestroyerInfo : PLShipInfo
{
    /// <summary>
    /// Base setup runs first, so the values below override it. previewStats affects the creation
    /// gate, and startingPlayerShip chooses the fuel amount and the starter loadout.
    /// </summary>
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShipTypeID = EShipType.E_DESTROYER;
        this.ThrusterSFXEventName = "ship_wddestroyer_external_thruster_large";
        this.MyStats.Mass = 750f;
        this.ReverseThrustEnabled = false;
        this.GX_ID = "Destroyer-Class Starship";
        // Compared with the Annihilator, this ship has one regular turret slot plus 2 auto-turret
        // slots and 2 nuclear device slots, with 4 CPU and 8 cargo slots.
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 4);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_AUTO_TURRET, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 3);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
        // The screen base can be null, so the theme atlas is only assigned when it exists.
        if (this.MyScreenBase != null)
        {
            this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
        }
        // The starting ship gets 20 fuel capsules and others get 4.
        if (startingPlayerShip)
        {
            this.NumberOfFuelCapsules = 20;
        }
        else
        {
            this.NumberOfFuelCapsules = 4;
        }
        this.FactionID = 2;
        // Component creation needs the flag plus either the master client or a preview. The
        // non-short-circuit | gives the same truth value as ||.
        if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient | previewStats))
        {
            this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            if (startingPlayerShip)
            {
                // The starter loadout is fixed, with the hull and both performance thrusters at
                // level 1, and it takes no random draws.
                this.MyStats.AddShipComponent(new PLSensor_EM(1), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLHull(EHullType.E_DESTROYER_HULL, 1), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLFocusLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
            }
            else
            {
                // Seeded from PersistantShipInfo, so a given persistent ship always rolls the same
                // sequence. Every part below consumes draws in order, so moving one call shifts
                // all later results.
                PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo, 0);
                this.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLSensor_EM(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
                // num drives both the reactor and the shield choice with the same 0.7 threshold,
                // so they always switch together: below 0.7 both are the W.D. parts, otherwise
                // both are the alternative types. num2 picks the single regular turret.
                float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
                float num2 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
                // Example: at ChaosLevel 2, a draw of 0.7 gives 0.35 + 0.24 = 0.59. That lands in
                // the 0.2 to 0.6 band and yields a focus laser turret with base level 1.
                if (num2 < 0.2f)
                {
                    this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num2 < 0.6f)
                {
                    this.MyStats.AddShipComponent(new PLFocusLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num2 < 0.9f)
                {
                    this.MyStats.AddShipComponent(new PLDefenderTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else
                {
                    // Rolls of 0.9 or more, including the clamped maximum of 1, give a phase
                    // turret with base level 2.
                    this.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                // These two auto turrets match the two auto-turret slots set above.
                this.MyStats.AddShipComponent(new PLAutoTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLAutoTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLHull(EHullType.E_DESTROYER_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                if (num < 0.7f)
                {
                    this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                }
                else
                {
                    this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                }
                if (num < 0.7f)
                {
                    this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                }
                else
                {
                    this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                }
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                // If the boosted first draw exceeds 3, one shield booster is added. Only when it
                // is 3 or less is a second draw made, and that boost must exceed 5 to add the
                // booster plus a thruster boost. This branch therefore changes how many draws the
                // later parts see.
                if (this.GetChaosBoost(shipDeterministicRand.Next() % 50) > 3)
                {
                    this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (this.GetChaosBoost(shipDeterministicRand.Next() % 50) > 5)
                {
                    this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
                }
                // The chance of a small W.D. nuclear device is 0.04 per chaos level; at ChaosLevel
                // 3, any draw below 0.12 adds one.
                if (shipDeterministicRand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.04f)
                {
                    this.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.WD_SMALL, 0), -1, ESlotType.E_COMP_NONE);
                }
                this.AddCrewShipCompVariety(shipDeterministicRand.Next());
            }
            // These are added after the branch, so both the starter ship and generated ships get
            // the jump processor, W.D. jump warp drive, special tracker missile, distress signals
            // and the four warp programs below.
            this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_WDJUMP, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.WD_SPECIAL, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.WD, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES, 0, 0), -1, ESlotType.E_COMP_NONE);
        }
    }

    public override string GetShipTypeName()
    {
        return "W.D. Destroyer";
    }

    public override string GetShipShortDesc()
    {
        return "Armored Warship";
    }

    public override string GetShipAttributes()
    {
        return PLLocalize.Localize("+20% Turret Damage", false) + "\n" + PLLocalize.Localize("+50% Armor", false);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// This override keeps the exterior mesh visible: whenever it is called and a renderer exists,
    /// it enables the mesh instead of hiding it.
    /// </summary>
    protected override void HideExteriorMeshRenderer()
    {
        if (this.ExteriorMeshRenderer != null)
        {
            this.ExteriorMeshRenderer.enabled = true;
        }
    }

    public override void Update()
    {
        base.Update();
        if (this.ExteriorMeshRenderer != null)
        {
            // The mesh is hidden only while the local player is the sensor dish controller and the
            // camera mode string is "SensorDish". The return skips the re-enable below, and any
            // other frame turns the mesh back on.
            if (this.SensorDishControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID && PLCameraSystem.Instance.GetModeString() == "SensorDish")
            {
                this.ExteriorMeshRenderer.enabled = false;
                return;
            }
            this.ExteriorMeshRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Runs after the base calculation, so the multipliers apply to its final values. For example,
    /// a turret damage factor of 1.0 becomes 1.2 and hull armor of 100 becomes 150.
    /// </summary>
    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);
        inStats.TurretDamageFactor *= 1.2f;
        inStats.HullArmor *= 1.5f;
    }
}
