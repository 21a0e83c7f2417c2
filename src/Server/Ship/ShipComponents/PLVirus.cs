/*
 * Represents a virus component that cripples its host ship's stats while installed and removes
 * itself after a per-type time limit. FinalLateAddStats zeroes or scales stat fields by virus type
 * on each pass and advances credit siphoning and corruption. Once the infection time has run out,
 * it queues the virus in ShipCompsToSelfDestruct. The clock starts from InitialInfectionTime,
 * which EquipToShip_AsVirus stamps on the master client or requests from the master by RPC on
 * other clients. GetShouldSelfDestruct returns false, so the queue is the removal path shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLVirus : PLShipComponent
{
    /// <summary>
    /// Seconds of frame time gathered by FinalLateAddStats; expiry is not checked until this passes
    /// one second.
    /// </summary>
    private float LocalLifetime;

    /// <summary>
    /// Grows by 0.02 per second in CorruptionUpdate and is clamped to 1, so it saturates after 50
    /// seconds.
    /// </summary>
    public float Corruption_Amt;

    /// <summary>
    /// Ship that sent the virus; siphoning is skipped while it is null, and whether it is the
    /// player ship decides which way credits flow.
    /// </summary>
    public PLShipInfoBase Sender;

    public bool InitialSendDone;

    public int TimeLimitMs = 60000;

    /// <summary>
    /// Defaults to 360000 ms (six minutes); the constructor switch overrides it for some types, and
    /// the rest keep the default.
    /// </summary>
    public int InfectionTimeLimitMs = 360000;
    /// <summary>
    /// int.MinValue marks an infection start that has not been set yet; both expiry and equip setup
    /// test for it.
    /// </summary>
    public int InitialInfectionTime = int.MinValue;

    public int InitialTime = int.MinValue;
    public Dictionary<int, int> AttemptCounterMap = new Dictionary<int, int>();
    /// <summary>
    /// Starts at float.MinValue so the first siphon attempt is not throttled.
    /// </summary>
    private float LastSiphenAttemptTime = float.MinValue;
    public List<int> InfectionCompletedOnShips = new List<int>();

    public PLVirus(EVirusType inType, int inLevel = 0, short inSubTypeData = 0)
        : base(ESlotType.E_COMP_VIRUS)
    {
        SubType = (int)inType;
        SubTypeData = inSubTypeData;
        Level = inLevel;
        m_IconTexture = PLGlobal.Instance.VirusBGTexture;
        // Viruses are not dropped when the host ship dies.
        CanBeDroppedOnShipDeath = false;
        switch (inType)
        {
            case EVirusType.SITTING_DUCK:
                Name = "Sitting Duck";
                Desc = "Disables ship thrusters";
                InfectionTimeLimitMs = 40000;
                break;
            case EVirusType.WARP_DISABLE:
                Name = "Warp Disable";
                Desc = "Disables warp drive";
                InfectionTimeLimitMs = 180000;
                break;
            case EVirusType.PHALANX:
                Name = "Phalanx";
                Desc = "Disables shield recharge";
                InfectionTimeLimitMs = 120000;
                break;
            case EVirusType.BREATHLESS:
                Name = "Breathless";
                Desc = "Disables life support system";
                break;
            case EVirusType.A_POLITE_SURPRISE:
                Name = "A Polite Surprise";
                Desc = "Disables teleporter security for 15 seconds";
                break;
            case EVirusType.GENTLEMENS_WELCOME:
                Name = "Gentlemen's Welcome";
                Desc = "Disables quantum shields";
                InfectionTimeLimitMs = 180000;
                break;
            case EVirusType.LAZY_GUNS:
                Name = "Lazy Guns";
                Desc = "Slows weapon recharge";
                break;
            case EVirusType.TROJAN_HORSE:
                Name = "Backdoor";
                Desc = "Disable firewalls";
                InfectionTimeLimitMs = 180000;
                break;
            case EVirusType.FRIENDLY_GLANCE:
                Name = "Friendly Glance";
                Desc = "Appear like an ally (works on drones)";
                break;
            case EVirusType.STEAL_DATA:
                Name = "Steal Data";
                Desc = "Siphens starmap data";
                break;
            case EVirusType.STEAL_CREDITS:
                Name = "Siphon Credits";
                Desc = "Steals credits";
                InfectionTimeLimitMs = 60000;
                break;
            case EVirusType.BIG_BLUFF:
                Name = "Big Bluff";
                Desc = "False radiology alarm";
                break;
            case EVirusType.WHISPER:
                Name = "Whisper";
                Desc = "Botnet virus that explores the galaxy for information";
                break;
            case EVirusType.RAND_SMALL:
                Name = "0x84B7A2";
                Desc = "Unknown/random function";
                InfectionTimeLimitMs = 60000;
                break;
            case EVirusType.RAND_LARGE:
                Name = "0xF592B1";
                Desc = "Unknown/random function";
                InfectionTimeLimitMs = 120000;
                break;
            case EVirusType.CORRUPTION:
                Name = "Corruption";
                Desc = "Causes the ship screens to malfunction";
                InfectionTimeLimitMs = 300000;
                break;
            case EVirusType.SYBER_SHIELD:
                Name = "Syber's Shield";
                Desc = "Reduces turret damage by 30%";
                InfectionTimeLimitMs = 90000;
                break;
            case EVirusType.ARMOR_FLAW:
                Name = "Armor Flaw";
                Desc = "Reduces armor effectiveness by 50%";
                InfectionTimeLimitMs = 30000;
                break;
            case EVirusType.SHUTDOWN_DEFENSES:
                Name = "Shutdown Defenses";
                Desc = "Disables defensive systems";
                InfectionTimeLimitMs = 20000;
                break;
            case EVirusType.VIRUS_SHOP_AD:
                Name = "Visit The Virus Shop!";
                Desc = "The best selection of viruses in the galaxy!";
                InfectionTimeLimitMs = 60000;
                break;
        }
    }

    public override void FinalLateAddStats(PLShipStats inStats)
    {
        // Each case overwrites or scales values already in inStats; SITTING_DUCK zeroes whatever
        // ThrustOutputCurrent the thrusters added. Types without a case change no stats here.
        EVirusType sType = (EVirusType)(int)SubType;
        switch (sType)
        {
            case EVirusType.SITTING_DUCK:
                {
                    inStats.ThrustOutputCurrent = 0f;
                    break;
                }
            case EVirusType.WARP_DISABLE:
                {
                    inStats.WarpChargeRate = 0f;
                    break;
                }
            case EVirusType.BREATHLESS:
                {
                    inStats.OxygenRefillRate = 0f;
                    break;
                }
            case EVirusType.PHALANX:
                {
                    inStats.ShieldsChargeRate = 0f;
                    break;
                }
            case EVirusType.TROJAN_HORSE:
                {
                    inStats.CyberDefenseRating = 0f;
                    break;
                }
            case EVirusType.SYBER_SHIELD:
                {
                    inStats.TurretDamageFactor *= 0.7f;
                    break;
                }
            case EVirusType.ARMOR_FLAW:
                {
                    inStats.HullArmor *= 0.5f;
                    break;
                }
            case EVirusType.SHUTDOWN_DEFENSES:
                {
                    inStats.ShieldsChargeRate = 0f;
                    inStats.ShieldsCurrent = 0f;
                    inStats.CyberDefenseRating = 0f;
                    inStats.HullArmor *= 0.5f;
                    inStats.QuantumShieldsCanBeEnabled = false;
                    break;
                }
            case EVirusType.RAND_SMALL:
                {
                    // At most one of the four effect pairs applies, because the checks are chained
                    // and only one ID can match.
                    if (ShouldApplyRandSmallEffectID(0))
                    {
                        inStats.CyberDefenseRating = 0f;
                        inStats.ShieldsChargeRate = 0f;
                    }
                    else
                    {
                        if (ShouldApplyRandSmallEffectID(1))
                        {
                            inStats.ThrustOutputCurrent = 0f;
                            inStats.WarpChargeRate = 0f;
                        }
                        else
                        {
                            if (ShouldApplyRandSmallEffectID(2))
                            {
                                inStats.EMDetection = 0f;
                                inStats.EMSignature *= 3f;
                            }
                            else
                            {
                                if (ShouldApplyRandSmallEffectID(3))
                                {
                                    inStats.ThrustOutputCurrent = 0f;
                                    inStats.ShieldsChargeRate = 0f;
                                }
                            }
                        }
                    }
                    break;
                }
            case EVirusType.STEAL_CREDITS:
                {
                    SiphenUpdate(inStats);
                    break;
                }
            case EVirusType.CORRUPTION:
                {
                    CorruptionUpdate(inStats);
                    break;
                }
        }

        // Lifetime grows on every pass, whatever the virus type.
        LocalLifetime += Time.deltaTime;

        // Expiry waits for one second of lifetime and a live PLServer; a client that never
        // received InitialInfectionTime never queues the virus.
        if (LocalLifetime > 1.0f && PLServer.Instance != null)
        {
            if (InitialInfectionTime != int.MinValue)
            {
                if (!PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), InitialInfectionTime, InfectionTimeLimitMs))
                {
                    inStats.ShipCompsToSelfDestruct.Add(this);
                }
            }
        }
    }

    public override bool GetShouldSelfDestruct()
    {
        return false;
    }

    /// <summary>
    /// Rand - Small effects logic
    /// </summary>
    private bool ShouldApplyRandSmallEffectID(int inID)
    {
        // Only SubType 14 with an assigned NetID picks an effect, (NetID + GalaxySeed) % 4. For
        // example, NetID 10 and seed 7 give 17 % 4 = 1, the thrust-and-warp effect. A negative sum
        // gives a negative remainder that matches no ID.
        if (SubType == 14 && NetID != -1)
        {
            int effectID = (NetID + (int)PLServer.Instance.GalaxySeed) % 4;
            return (inID == effectID);
        }
        return false;
    }

    private void CorruptionUpdate(PLShipStats stats)
    {
        Corruption_Amt += Time.deltaTime * 0.02f;
        Corruption_Amt = Mathf.Clamp01(Corruption_Amt);
    }

    public void EquipToShip_AsVirus(PLShipInfoBase shipInfoBase)
    {
        // Only the first equip sets up the clock: the master reads estimated server time directly,
        // while other clients ask the master for it by ship ID and virus NetID.
        if (InitialInfectionTime == int.MinValue)
        {
            if (PhotonNetwork.isMasterClient)
            {
                InitialInfectionTime = PLServer.Instance.GetEstimatedServerMs();
                Debug.Log("PLVirus::Equip");
            }
            else if (PLServer.Instance != null)
            {
                PLServer.Instance.photonView.RPC("AskServerForVirusSetupInfo", PhotonTargets.MasterClient, shipInfoBase.ShipID, NetID);
            }
        }
        // The master raises the host's alert level on every equip.
        if (PhotonNetwork.isMasterClient)
            shipInfoBase.AlertLevel = 2;
    }

    private void SiphenUpdate(PLShipStats inStats)
    {
        // Credit transfers run only on the master client and need a sender plus the server and
        // encounter manager.
        if (PhotonNetwork.isMasterClient
            && Sender != null
            && PLServer.Instance != null
            && PLEncounterManager.Instance != null)
        {
            int minCredits = 60;
            int maxcredits = 120;
            // A host with 120 or fewer credits left behind is never siphoned.
            if (inStats.Ship.CreditsLeftBehind > maxcredits)
            {
                // Integer Random.Range excludes the max, so the amount is 60 to 119.
                int desiredCreditAmount = UnityEngine.Random.Range(minCredits, maxcredits);
                // Attempts are throttled to one per half second of game time.
                if ((Time.time - LastSiphenAttemptTime) > 0.5f)
                {
                    LastSiphenAttemptTime = Time.time;
                    // Chance per attempt is 1 in ceil(amount × 0.04): 100 credits gives ceil(4) =
                    // 4, a 1 in 4 chance, and 60 gives ceil(2.4) = 3, a 1 in 3 chance.
                    int randRes = UnityEngine.Random.Range(0, Mathf.CeilToInt(desiredCreditAmount * 0.04f));
                    if (randRes == 0)
                    {
                        // If the player ship sent it, the host loses the amount and the crew gains
                        // double; otherwise the crew loses the amount and the sender's left-behind
                        // credits grow by it.
                        if (Sender == PLEncounterManager.Instance.PlayerShip)
                        {
                            inStats.Ship.CreditsLeftBehind -= desiredCreditAmount;
                            PLServer.Instance.CurrentCrewCredits += desiredCreditAmount * 2;
                        }
                        else
                        {
                            PLServer.Instance.CurrentCrewCredits -= desiredCreditAmount;
                            Sender.CreditsLeftBehind += desiredCreditAmount;
                        }
                    }
                }

            }
        }
    }

    public override void OnWarp()
    {
        base.OnWarp();
        // Completed-infection records are reset on each warp.
        InfectionCompletedOnShips.Clear();
    }

    public static PLShipComponent CreateVirusFromHash(int inSubType, int inLevel, short inSubTypeData)
    {
        return new PLVirus((EVirusType)inSubType, inLevel, inSubTypeData);
    }
}
