/*
 * Implements beacon drones whose effect is chosen by BeaconType, which arrives as network
 * instantiation data. Each beacon joins a static list on Start and leaves it on OnDestroy. The
 * static queries count or multiply over that list, so other code can read sector-wide bonuses.
 * Update toggles antenna visuals from a seed shared between clients. On the master, it
 * periodically spawns boarding bots or queues viruses through server RPCs. SetupShipStats sets
 * slot limits, the name, the description and master-only components.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PLBeaconInfo : PLShipInfoBase
{
    /// <summary>
    /// Starts at the lowest float so the first Update always passes the timer check.
    /// </summary>
    private float LastOneMinuteUpdateTime = -float.MaxValue;
    /// <summary>
    /// Seed behind the current antenna layout; -1 makes the first Update build a layout unless the
    /// computed seed is also -1.
    /// </summary>
    private int antenna_Seed_LastUsed = -1;
    public EBeaconType BeaconType;
    private string BeaconDesc;

    /// <summary>
    /// Slot type whose powered components get the efficiency bonus; it is only chosen for
    /// E_RAND_COMP_EFF beacons.
    /// </summary>
    private ESlotType RandomComponentEffiencyType;

    public GameObject[] Antennas;

    /// <summary>
    /// Shared by all beacons in the process; Start fills it and OnDestroy empties it.
    /// </summary>
    private static List<PLBeaconInfo> Beacons = new List<PLBeaconInfo>();

    /// <summary>
    /// Counts live beacons of the given type: two shield boost beacons with one destroyed return 1.
    /// When asked for the player ship while it is in warp, it returns 0.
    /// </summary>
    public static float GetBeaconStatAdditive(EBeaconType beaconType, bool isForPlayerShip = false)
    {
        float num = 0f;
        if (isForPlayerShip)
        {
            if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
            {
                return num;
            }
        }
        foreach (PLBeaconInfo current in PLBeaconInfo.Beacons)
        {
            if (current != null && current.BeaconType == beaconType)
            {
                if (!current.HasBeenDestroyed)
                {
                    num += 1f;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Multiplies by 0.25 for each live efficiency beacon matching the slot type: two such beacons
    /// give 0.0625, none gives 1. Returns 1 for every slot type while the player ship is in warp.
    /// </summary>
    public static float GetPowerEfficiencyMultiplierForSlotType(ESlotType type)
    {
        float num = 1f;

        if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
        {
            return num;
        }
        foreach (PLBeaconInfo current in PLBeaconInfo.Beacons)
        {
            if (current != null && current.BeaconType == EBeaconType.E_RAND_COMP_EFF && current.RandomComponentEffiencyType == type && !current.HasBeenDestroyed)
            {
                num *= 0.25f;
            }
        }
        return num;
    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Element 0 is the beacon type and element 1 the seed for the slot-type choice, so the
        // instantiating side must supply both in this order.
        this.BeaconType = (EBeaconType)((int)this.photonView.instantiationData[0]);
        PLRand pLRand = new PLRand((int)this.photonView.instantiationData[1]);

        // Draws up to 150 slot types from the seeded generator and builds a level-0 component for
        // each. It keeps the first powered one that is neither a cloak nor an auto turret. If none
        // qualifies, the shield slot stays as the choice.
        if (this.BeaconType == EBeaconType.E_RAND_COMP_EFF)
        {
            this.RandomComponentEffiencyType = ESlotType.E_COMP_SHLD;
            for (int i = 0; i < 150; i++)
            {
                ESlotType eSlotType = (ESlotType)(pLRand.Next() % 36);
                PLShipComponent pLShipComponent = PLShipComponent.CreateShipComponentFromHash((int)PLShipComponent.createHashFromInfo((int)eSlotType, 0, 0, 0, 0), null);
                if (pLShipComponent != null && pLShipComponent.IsPowered && pLShipComponent.ActualSlotType != ESlotType.E_COMP_CLOAKING_SYS && pLShipComponent.ActualSlotType != ESlotType.E_COMP_AUTO_TURRET)
                {
                    this.RandomComponentEffiencyType = eSlotType;
                    break;
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (PLServer.Instance != null)
        {
            // added player seed for uniqueness with data that should be identical between clients. (ie not, "ShipHangarID", "InSensorRange", "FTLDistortionLevel", "EMDistortionLevel", etc...)
            int playerVal = PLServer.Instance.GetCurrentHubID() + (int)PLServer.Instance.GalaxySeed + this.ShipID;
            // Rebuilds the antennas only when the seed changes, such as on a hub change, not every
            // frame.
            if (antenna_Seed_LastUsed != playerVal)
            {
                antenna_Seed_LastUsed = playerVal;
                PLRand pLRand = new PLRand(antenna_Seed_LastUsed);
                for (int k = 0; k < this.Antennas.Length; k++)
                {
                    // Each antenna is shown with a 40% chance, drawn in array order from the
                    // seeded generator.
                    PLGlobal.SafeGameObjectSetActive(this.Antennas[k], pLRand.NextFloat() < 0.4f);
                }
            }
        }

        if (Time.time - LastOneMinuteUpdateTime > 70f)
        {
            // Moves the stamp back by up to 20 seconds, so the next run comes 50 to 70 seconds
            // after this one and beacons do not fire in step.
            LastOneMinuteUpdateTime = Time.time - UnityEngine.Random.value * 20f;
            if (PhotonNetwork.isMasterClient)
            {
                // Boarding bots are spawned only by the master, and only while the player ship
                // exists and is not warping.
                if (this.BeaconType == EBeaconType.E_BOARDING_DRONE && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
                {
                    foreach (PLShipInfoBase current in PLEncounterManager.Instance.AllShips.Values)
                    {
                        if (current != null && !current.IsShipInfoBase && !current.IsQuantumShieldActive && !current.GetIsCloakingSystemActive())
                        {
                            // Spawns at the first entry of the target's AllTTIs, so each target
                            // ship needs at least one there; the bot is then assigned that ship
                            // and its interior.
                            GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/BoardingBot", current.MyTLI.AllTTIs[0].transform.position, current.MyTLI.AllTTIs[0].transform.rotation, 0);
                            PLBoardingBot component = gameObject.GetComponent<PLBoardingBot>();
                            if (component != null)
                            {
                                component.MyCurrentTLI = current.MyTLI;
                                component.CurrentShip = (current as PLShipInfo);
                            }
                        }
                    }
                }
                // 30% chance per run, skipped when a corruption virus is already in this beacon's
                // send queue.
                if (this.BeaconType == EBeaconType.E_CORRUPTION && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && UnityEngine.Random.value < 0.3f && !this.SendQueueContainsVirusOfType(EVirusType.CORRUPTION))
                {
                    // The post-increment gives every queued send its own counter value; the RPC
                    // goes to all clients, including the master.
                    PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
                        {
                            this.ShipID,
                            this.VirusSendQueueCounter++,
                            13, // CORRUPTION
                            PLServer.Instance.GetEstimatedServerMs()
                        });
                }
                // Four independent 10% rolls, one per virus type, each skipped if that type is
                // already queued, so one run can queue anywhere from none to all four.
                if (this.BeaconType == EBeaconType.E_VIRUS_BOOSTER && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
                {
                    if (UnityEngine.Random.value < 0.1f && !this.SendQueueContainsVirusOfType(EVirusType.PHALANX))
                    {
                        PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
                            {
                                this.ShipID,
                                this.VirusSendQueueCounter++,
                                2, // PHALANX
                                PLServer.Instance.GetEstimatedServerMs()
                            });
                    }
                    if (UnityEngine.Random.value < 0.1f && !this.SendQueueContainsVirusOfType(EVirusType.WARP_DISABLE))
                    {
                        PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
                            {
                                this.ShipID,
                                this.VirusSendQueueCounter++,
                                1, // WARP_DISABLE
                                PLServer.Instance.GetEstimatedServerMs()
                            });
                    }
                    if (UnityEngine.Random.value < 0.1f && !this.SendQueueContainsVirusOfType(EVirusType.SITTING_DUCK))
                    {
                        PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
                            {
                                this.ShipID,
                                this.VirusSendQueueCounter++,
                                0, // SITTING_DUCK
                                PLServer.Instance.GetEstimatedServerMs()
                            });
                    }
                    if (UnityEngine.Random.value < 0.1f && !this.SendQueueContainsVirusOfType(EVirusType.BREATHLESS))
                    {
                        PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
                            {
                                this.ShipID,
                                this.VirusSendQueueCounter++,
                                3, // BREATHLESS
                                PLServer.Instance.GetEstimatedServerMs()
                            });
                    }
                }
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        // Registering makes this beacon visible to the static stat queries.
        PLBeaconInfo.Beacons.Add(this);
    }

    void OnDestroy()
    {
        // Removing it stops the static queries from counting this beacon once its object is
        // destroyed.
        PLBeaconInfo.Beacons.Remove(this);
    }

    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShipTypeID = EShipType.E_BEACON;
        this.IsDrone = true;
        this.CanFireProbes = false;

        GX_ID = "Beacon";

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

        // Sets the display name and sensor description per type; unlisted types get the generic
        // name and an empty description.
        switch (this.BeaconType)
        {
            default:
                this.ShipNameValue = "Beacon";
                this.BeaconDesc = "";
                break;
            case EBeaconType.E_SHIELD_BOOST:
                this.ShipNameValue = "Shield Boosting Beacon";
                this.BeaconDesc = "Boosts shield charging rate for all ships";
                break;
            case EBeaconType.E_SNIPER:
                this.ShipNameValue = "Sniper Beacon";
                this.BeaconDesc = "Equipped with a long range laser weapon";
                break;
            case EBeaconType.E_WARP_DISABLE:
                this.ShipNameValue = "Warp Disable Beacon";
                this.BeaconDesc = "Disables the ability for ships to jump or blind jump";
                break;
            case EBeaconType.E_VIRUS_BOOSTER:
                this.ShipNameValue = "Virus Booster Beacon";
                this.BeaconDesc = "Reduces cyberdefense for all ships in sector and broadcasts viruses";
                break;
            case EBeaconType.E_THRUST_BOOSTER:
                this.ShipNameValue = "Thrust Booster Beacon";
                this.BeaconDesc = "Boosts main thrusters capabilities for all ships";
                break;
            case EBeaconType.E_POWER_BOOSTER:
                this.ShipNameValue = "Power Booster Beacon";
                this.BeaconDesc = "Boosts reactor power output for all ships";
                break;
            case EBeaconType.E_BOARDING_DRONE:
                this.ShipNameValue = "Boarding Beacon";
                this.BeaconDesc = "Spawns boarding bots if your quantum shields are down";
                break;
            case EBeaconType.E_BLOCK_COMMS:
                this.ShipNameValue = "Signal Jammer Beacon";
                this.BeaconDesc = "Reduces EM detection for all ships in sector and blocks long range comms";
                break;
            case EBeaconType.E_ENERGY_DMG_BOOST:
                this.ShipNameValue = "Energy Dmg. Booster Beacon";
                this.BeaconDesc = "Energy damage is boosted for all ships";
                break;
            case EBeaconType.E_CORRUPTION:
                this.ShipNameValue = "Corrupted Beacon";
                this.BeaconDesc = "Broadcasts Corruption to all ships";
                break;
            case EBeaconType.E_DISABLE_CLOAK:
                this.ShipNameValue = "Cloak Disable Beacon";
                this.BeaconDesc = "Disables cloaking systems on all ships";
                break;
            case EBeaconType.E_PROGRAM_RECHARGER:
                this.ShipNameValue = "Program Charging Beacon";
                this.BeaconDesc = "Recharging programs is more effective in this sector";
                break;
            case EBeaconType.E_FIRE_SPREAD:
                this.ShipNameValue = "Fire Spread Beacon";
                this.BeaconDesc = "Fires spread rapidly in this sector";
                break;
            case EBeaconType.E_OVERCHARGE:
                this.ShipNameValue = "Overcharge Beacon";
                this.BeaconDesc = "Causes Overcharging when ships are close to each other";
                break;
            case EBeaconType.E_RAND_COMP_EFF:
                this.ShipNameValue = "Efficiency Beacon";
                // Reads RandomComponentEffiencyType, so the text names whichever slot type was
                // chosen before this runs.
                this.BeaconDesc = PLLocalize.Localize("Causes all ") + PLShipComponent.GetStringForType(this.RandomComponentEffiencyType) + PLLocalize.Localize("(s) to consume much less power");
                break;
            case EBeaconType.E_ARMOR_REDUCTION:
                this.ShipNameValue = "Armor Reduction Beacon";
                this.BeaconDesc = "Causes ships to have a 30% armor reduction";
                break;
            case EBeaconType.E_PHYS_DMG_BOOST:
                this.ShipNameValue = "Physical Dmg. Booster Beacon";
                this.BeaconDesc = "Physical damage is boosted for all ships";
                break;
            case EBeaconType.E_WARP_RANGE_BOOSTER:
                this.ShipNameValue = "Warp Range Booster Beacon";
                this.BeaconDesc = "Warp range is boosted for all ships";
                break;
        }
        // Passes the chosen description through localization before scanners show it.
        this.BeaconDesc = PLLocalize.Localize(this.BeaconDesc);
        // The generator is seeded from the persistent ship record; the order of Next calls below
        // decides each component's level.
        PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
        if (PhotonNetwork.isMasterClient)
        {
            this.MyStats.AddShipComponent(new PLSensor_EM(4), -1, ESlotType.E_COMP_NONE);
            // Sniper beacons draw one extra value for their laser before the hull and reactor
            // draws, so their hull and reactor levels come from later values than other types get.
            if (this.BeaconType == EBeaconType.E_SNIPER)
            {
                this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
                this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0), -1, ESlotType.E_COMP_NONE);
            }
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_OBSOLETE_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
        }
    }

    public override void AddSensorStrings(ref List<PLSensorObjectString> inList, PLShipInfoBase inScanningShip)
    {
        base.AddSensorStrings(ref inList, inScanningShip);
        // Adds the description chosen in SetupShipStats to what scanning ships see.
        inList.Add(new PLSensorObjectString(this.BeaconDesc, 0.5f));
    }

    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);

        this.DefaultDrone_StatsBasedOnFaction(ref inStats);
        // Applied after the faction drone defaults, adding 25 to the EM signature.
        inStats.EMSignature += 25f;
    }
}
