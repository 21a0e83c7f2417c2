/*
 * Builds a drone bounty hunter whose loadout is rolled from a per-ship deterministic generator and
 * the server's ChaosLevel. Four scores pick the turret pair, hull, reactor and shield. Every
 * component level comes through GetChaosBoost on a further draw. Only the master client adds
 * components, and the final stats use the faction drone defaults.
 */
using UnityEngine;

public class PLBountyHunterShipInfo : PLShipInfoBase
{
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShipTypeID = EShipType.E_BOUNTY_HUNTER_01;
        this.IsDrone = true;
        this.FactionID = 6;

        GX_ID = "Bounty Hunter Ship";

        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
        this.MyStats.Mass = 480f;
        this.ShipNameValue = "Bounty Hunter";
        // Seeded from the persistent ship record. The order of draws below decides the outcome:
        // the sensor first, then four floats, then one draw per levelled component.
        PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
        if (PhotonNetwork.isMasterClient)
        {
            // The sensor level is 3 plus the chaos boost of the first draw.
            this.MyStats.AddShipComponent(new PLSensor_EM(3 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            // Each score is a float draw halved, plus 0.12 per ChaosLevel, clamped to 0..1: a draw
            // of 0.5 at ChaosLevel 2 gives 0.25 + 0.24 = 0.49. Higher chaos pushes scores toward
            // the later branches.
            float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
            float num2 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
            float num3 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
            float num4 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
            // Thresholds rise in order: below 0.01 gives two defenders, below 0.3 lasers, below
            // 0.6 railguns, below 0.8 basic plus railgun, below 0.95 focus lasers, else railgun
            // plus defender. At ChaosLevel 0, a draw of 0.01 scores 0.005 and takes the defender
            // pair.
            if (num < 0.01f)
            {
                this.MyStats.AddShipComponent(new PLDefenderTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLDefenderTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
            }
            else if (num < 0.3f)
            {
                // A draw of 0.5 at ChaosLevel 0 scores 0.25 and lands here, giving a laser pair.
                this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
            }
            else if (num < 0.6f)
            {
                this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
            }
            else if (num < 0.8f)
            {
                this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
            }
            else if (num < 0.95f)
            {
                // With a draw of 0.9 at ChaosLevel 3, the score is 0.45 + 0.36 = 0.81, which picks
                // this focus laser pair.
                this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
            }
            else
            {
                this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLDefenderTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
            }
            // A score below 0.5 picks the obsolete hull one level above its boost; otherwise it
            // picks the light hull at the plain boost.
            if (num2 < 0.5f)
            {
                this.MyStats.AddShipComponent(new PLHull(EHullType.E_OBSOLETE_HULL, 1 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            }
            else
            {
                this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            }
            if (num3 < 0.5f)
            {
                // Both reactor choices start two levels above their boost.
                this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            }
            else
            {
                this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            }
            if (num4 < 0.5f)
            {
                // A score below 0.5 gives the base particle shield, otherwise its upgraded
                // variant.
                this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            }
            else
            {
                this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            }
            // The drive, thrusters and CPU are fixed and use no draws.
            this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_SMALL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1), -1, ESlotType.E_COMP_NONE);
        }
    }

    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);

        // Only the faction drone defaults are applied; the EM signature is not changed here.
        this.DefaultDrone_StatsBasedOnFaction(ref inStats);
    }

    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        base.OnPhotonSerializeView(stream, info);
    }
}
