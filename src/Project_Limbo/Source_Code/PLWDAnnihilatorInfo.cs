/*
 * Configures the W.D. Annihilator ship type. SetupShipStats runs the base setup, then overwrites
 * identity, mass, slot limits and fuel. When default components are allowed and this is the master
 * client or a preview, it fills the ship with either a fixed starter loadout or a seeded random
 * loadout scaled by chaos level, then adds fixed parts both loadouts share. OnEndWarp can deal a
 * little random system damage after each warp on the master client. The other overrides lock the
 * ship until 20 levels are earned at faction index 2, the same index stored in FactionID, and
 * supply its display strings.
 */
using System;
using UnityEngine;

public class PLWDAnnihilatorInfo : PLShipInfo
{
    /// <summary>
    /// Runs after the base setup, so every value assigned here replaces the base one. previewStats
    /// affects the creation gate below, and startingPlayerShip chooses the fuel amount and the
    /// starter loadout.
    /// </summary>
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShipTypeID = EShipType.E_ANNIHILATOR;
        this.GX_ID = "Annihilator-Class Starship";
        this.MyStats.Mass = 655f;
        this.ThrusterSFXEventName = "intrepid_external_thruster_large";
        this.ReverseThrustEnabled = false;
        // Slot limits are set before any AddShipComponent call in this method. The counts here
        // (for example 6 CPUs, 2 turrets, 15 cargo and 0 nuclear devices) cap what the ship holds.
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 6);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 15);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 3);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
        // The screen base can be null, so the curved theme atlas is only assigned when it exists.
        if (this.MyScreenBase != null)
        {
            this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
        }
        // The player's starting ship gets 15 fuel capsules and any other Annihilator gets 5.
        if (startingPlayerShip)
        {
            this.NumberOfFuelCapsules = 15;
        }
        else
        {
            this.NumberOfFuelCapsules = 5;
        }
        this.FactionID = 2;
        // Components are created only when the flag allows it and either this client is the Photon
        // master client or stats are being previewed. The single | evaluates both bools but gives
        // the same result as ||.
        if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient | previewStats))
        {
            this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_WD_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            // The starter branch uses fixed types and mostly zero levels, and it draws no random
            // numbers.
            if (startingPlayerShip)
            {
                this.MyStats.AddShipComponent(new PLHull(EHullType.E_LAYERED_HULL, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLScrapperTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLScrapperTurret(0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_XC7_SHIELDS, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_STRONGPOINT, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_THRUST_BACKUP, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_HEAT_BACKUP, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_PARALLEL, 0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLMegaTurret_WDExperiment(0, 1), -1, ESlotType.E_COMP_NONE);
            }
            else
            {
                // The generator is seeded from PersistantShipInfo, so the same persistent ship
                // rebuilds the same loadout. Each Next or NextFloat below takes the next value in
                // sequence, so adding, removing or reordering a draw changes the roll of every
                // later component.
                PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo, 0);
                // Each level takes the remainder of a fresh Next() modulo 50 and passes it through
                // GetChaosBoost. Some parts add a fixed base of 1, 2 or 3 on top.
                this.MyStats.AddShipComponent(new PLMegaTurret_WDExperiment(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 1), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLHull(EHullType.E_LAYERED_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                // This roll picks the turret pair: half a random float plus 0.12 per chaos level,
                // clamped to 0..1. Example: a draw of 0.4 at ChaosLevel 1 gives 0.2 + 0.12 = 0.32,
                // which lands in the second band and yields two laser turrets. Higher chaos pushes
                // the roll toward the later pairs with higher base levels.
                float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
                // Bands are tested in ascending order, so each else-if covers only the range from
                // the previous threshold up to its own. For example, 0.5 up to 0.75 gives the
                // phase and defender pair.
                if (num < 0.2f)
                {
                    this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num < 0.4f)
                {
                    this.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num < 0.5f)
                {
                    this.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLFocusLaserTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num < 0.75f)
                {
                    this.MyStats.AddShipComponent(new PLPhaseTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLDefenderTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num < 0.9f)
                {
                    this.MyStats.AddShipComponent(new PLFlamelanceTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLRailgunTurret(1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else if (num < 0.95f)
                {
                    this.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                else
                {
                    // Rolls of 0.95 and above, including the clamped maximum of 1, give a phase
                    // turret and a biohazard turret, both with base level 2.
                    this.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                    this.MyStats.AddShipComponent(new PLBioHazardTurret(2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                }
                // The shield, reactor, CPUs, thrusters, warp drive and sensor each take one more
                // draw in this fixed order. The CPUs start at base level 2 and the sensor at base
                // level 3.
                this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_XC7_SHIELDS, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_STRONGPOINT, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_THRUST_BACKUP, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_HEAT_BACKUP, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TARGETING, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_PARALLEL, this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLSensor_EM(3 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 0, 0), -1, ESlotType.E_COMP_NONE);
                // The nuclear device chance is 0.04 per chaos level. At ChaosLevel 5, a draw below
                // 0.2 adds the tactical device; at ChaosLevel 0 the threshold is 0.
                if (shipDeterministicRand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.04f)
                {
                    this.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.WD_TACTICAL, 0), -1, ESlotType.E_COMP_NONE);
                }
                // This takes one final draw from the same generator, so its result also depends on
                // every earlier draw staying in place.
                this.AddCrewShipCompVariety(shipDeterministicRand.Next());
            }
            // These parts follow the branch, so both the starter ship and generated ships receive
            // them.
            this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.STRAIGHTSHOT, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.WD, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
        }
    }

    public override void OnEndWarp()
    {
        base.OnEndWarp();
        // Damage is rolled only on the master client and only once Lifetime exceeds 5, so a warp
        // soon after the ship exists causes none.
        if (PhotonNetwork.isMasterClient && this.Lifetime > 5f)
        {
            // Two uniform values are multiplied, scaled by 2.6 and rounded, giving 0 to 3 hits
            // weighted toward few. For example, 0.5 × 0.5 × 2.6 = 0.65 rounds to 1; a result of 3
            // needs the product above 2.5/2.6, about 0.96.
            int num = Mathf.RoundToInt(UnityEngine.Random.value * UnityEngine.Random.value * 2.6f);
            for (int i = 0; i < num; i++)
            {
                // Integer Random.Range excludes its upper bound, so system IDs 0 to 3 are chosen.
                // An ID that returns null is skipped.
                PLMainSystem systemFromID = this.GetSystemFromID(UnityEngine.Random.Range(0, 4));
                if (systemFromID != null)
                {
                    // Each hit deals a float amount between 5 and 15. Repeated picks can hit the
                    // same system more than once.
                    systemFromID.TakeDamage(UnityEngine.Random.Range(5f, 15f));
                }
            }
        }
    }

    public override bool IsCurrentlyAvailableToCreateGameWith()
    {
        // Unlocks once the count at faction index 2 reaches 20; exactly 20 qualifies.
        return PLGameProgressManager.Instance.LevelsEarnedPerFaction[2] >= 20;
    }

    public override string GetLockedReasonString()
    {
        // Builds text such as "Earn 20 levels aligned with the W.D. Corp (12/20 earned)" from two
        // localized pieces around the raw count, which itself is not localized.
        return PLLocalize.Localize("Earn 20 levels aligned with the W.D. Corp (", false) + PLGameProgressManager.Instance.LevelsEarnedPerFaction[2].ToString() + PLLocalize.Localize("/20 earned)", false);
    }

    public override string GetShipShortDesc()
    {
        return "Prototype";
    }

    public override string GetShipAttributes()
    {
        // Two localized attribute lines joined by a newline. The second matches the random system
        // damage that OnEndWarp applies.
        return PLLocalize.Localize("Damage to enemies charges shields", false) + "\n" + PLLocalize.Localize("Flaky internal systems", false);
    }

    public override string GetShipTypeName()
    {
        return "W.D. Annihilator";
    }
}
