/*
 * Keeps part of the server-side session state and handles run achievements, ship-log message
 * shapes and player notifications. Counters such as blind jumps, the perfect-biscuit streak,
 * credits spent and the pacifist flag are kept in obscured fields behind simple properties. Each
 * counter is updated by its own method, and the master client then asks every client to unlock an
 * achievement through the ClientUnlockAchievement RPC. Notification RPCs localize and fill in
 * placeholders, then pass the result to AddNotification. AddNotification merges repeats into an
 * existing entry and can also copy new entries into the ship log. Several course-goal and combat
 * RPCs simply look up an object by ID and skip the work when it cannot be found.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine;

public partial class PLServer : PLServerBase
{
    public void BlindJumpCompleted()
    {
        // The count only goes up here and is never reset in this code. The check uses a strict
        // greater-than, so the sixth blind jump is the first to send the unlock, and every jump
        // after it sends the unlock again.
        this.BlindJumpCount += 1;
        // Only the master client broadcasts the unlock. Other clients still keep their own count,
        // but it never triggers anything.
        if ((int)this.BlindJumpCount > 5 && PhotonNetwork.isMasterClient)
        {
            this.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[]
            {
                3
            });
        }
    }

    public void PerfectBiscuitCompleted()
    {
        // The value is copied into a local, incremented there and written back, because the
        // property returns the obscured value rather than a reference to the field.
        ObscuredInt perfectBiscuitStreak = this.PerfectBiscuitStreak;
        this.PerfectBiscuitStreak = ++perfectBiscuitStreak;
        // Steam progress is shown from the second perfect biscuit in a row, and only while the
        // achievement is still locked. For example, a streak of 3 reports progress 3 of 5.
        if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() && (int)this.PerfectBiscuitStreak >= 2 && !PLNetworkManager.Instance.HasAchievement(PLNetworkManager.ESteamAchievements.MASTER_CHEF))
        {
            string arg = PLNetworkManager.ESteamAchievements.MASTER_CHEF.ToString();
            perfectBiscuitStreak = this.PerfectBiscuitStreak;
            SteamUserStats.IndicateAchievementProgress(arg, (uint)perfectBiscuitStreak.GetDecrypted(), 5u);
        }
        // Once the streak reaches 5 it goes back to 0, and the unlock runs locally rather than
        // through an RPC, so only this client is affected.
        if ((int)this.PerfectBiscuitStreak >= 5)
        {
            this.PerfectBiscuitStreak = 0;
            this.ClientUnlockAchievement(8);
        }
    }

    public void NonPerfectBiscuitCompleted()
    {
        // Any biscuit that is not perfect breaks the streak, and the next perfect one starts again
        // from 1.
        this.PerfectBiscuitStreak = 0;
    }

    public void SpentCredits(int credits)
    {
        // The total builds up over the run. For example, 99,500 already spent plus a spend of
        // 1,000 gives 100,500, which is past the threshold.
        this.CreditsSpent_InRun = (ObscuredInt)((int)this.CreditsSpent_InRun + credits);
        if ((int)this.CreditsSpent_InRun > 100000 && PhotonNetwork.isMasterClient)
        {
            // The unlock is sent if it has not been attempted recently. If it has, it is still
            // resent on about 15% of calls, so a lost unlock can eventually be retried.
            if (!PLNetworkManager.Instance.IsAchievement_AttemptedAchieved_Recently(PLNetworkManager.ESteamAchievements.BIG_SPENDER) || UnityEngine.Random.value < 0.15f)
            {
                this.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[]
                {
                    5
                });
            }
        }
    }

    public void FlagAsNonPacifistRun()
    {
        // The flag only ever goes from true to false here. Nothing in this code sets it back to
        // true.
        this.PacifistRun = false;
    }

    public void OnCrewLeveledUp()
    {
        // The run counts as pacifist only while FlagAsNonPacifistRun has not been called. This
        // check runs again on every level-up from level 10 onward.
        if (this.CurrentCrewLevel >= 10 && this.PacifistRun && PhotonNetwork.isMasterClient)
        {
            this.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[]
            {
                6
            });
        }
    }

    [PunRPC]
    public void OnCrewDeath()
    {
        PLGameProgressManager.Instance.OnCrewDeath();
    }

    [PunRPC]
    private void Turret_QuickBeam(int inShipID, int inNetID)
    {
        // A ship ID or turret net ID that cannot be resolved is ignored, so an RPC that arrives
        // for a ship that no longer exists does nothing.
        PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
        if (shipFromID != null)
        {
            PLTurret componentFromNetID = shipFromID.MyStats.GetComponentFromNetID<PLTurret>(inNetID);
            if (componentFromNetID != null)
            {
                componentFromNetID.ShowQuickBeam();
            }
        }
    }

    [PunRPC]
    private void MissileExplode(int inProjID)
    {
        // Only the first live projectile with a matching ID explodes. Null entries left in the
        // list are skipped.
        foreach (PLProjectile plprojectile in this.m_ActiveProjectiles)
        {
            if (plprojectile != null && plprojectile.ProjID == inProjID)
            {
                plprojectile.Explode(null, plprojectile.transform.position, Vector3.zero);
                break;
            }
        }
    }

    [PunRPC]
    private void AddCourseGoal(int inSectorID)
    {
        // Sector IDs are added only once, which keeps the list free of duplicates, so Remove below
        // clears the goal completely.
        if (!this.m_ShipCourseGoals.Contains(inSectorID))
        {
            this.m_ShipCourseGoals.Add(inSectorID);
        }
    }

    [PunRPC]
    private void RemoveCourseGoal(int inSectorID)
    {
        // If the sector is not present, nothing happens, so sending the same remove twice is
        // harmless.
        if (this.m_ShipCourseGoals.Contains(inSectorID))
        {
            this.m_ShipCourseGoals.Remove(inSectorID);
        }
    }

    [PunRPC]
    private void ClearCourseGoals()
    {
        this.m_ShipCourseGoals.Clear();
    }

    [PunRPC]
    public void CombatTargetGeneric_TakeBoltDamage(int damageTakerID, float inDmg, int inBoltID, int pawnBaseID, bool isHeadshot)
    {
        PLCombatTarget combatTargetWithID = GetCombatTargetWithID(damageTakerID);
        // Damage is dropped for unknown IDs and for targets that are already dead, so a late bolt
        // does not hit a corpse.
        if (combatTargetWithID != null && !combatTargetWithID.IsDead)
        {
            combatTargetWithID.TakeBoltDamage(inDmg, inBoltID, pawnBaseID, isHeadshot);
        }
    }

    /// <summary>
    /// Each list and dictionary below starts empty. The Last…RecieveTime maps are keyed by an int
    /// ID, and the nested ones add a second int key under the first.
    /// </summary>
    public List<QueuedRPCCall> m_QueuedRPCCalls = new List<QueuedRPCCall>();

    public List<int> m_ShipCourseGoals = new List<int>();

    public List<NotificationInfo> m_Notifications = new List<NotificationInfo>();

    private List<PLPersistantShipInfo> fbShips = new List<PLPersistantShipInfo>();

    public ObscuredBool IronmanModeIsActive = false;

    public ObscuredFloat IronmanMode_ActiveTime = 0f;

    public ObscuredBool CrewPurchaseLimitsEnabled = true;

    public ObscuredBool PTCountdownArmed = false;

    public ObscuredFloat PTCountdownTime = 7200f;

    public ObscuredBool PTCountdown_JumpCountMode = false;

    public List<PLCrew> AllCrews = new List<PLCrew>();

    public Dictionary<int, int> LastShipUpdateRecieveTime = new Dictionary<int, int>();

    public Dictionary<int, int> LastSwarmCommanderUpdateRecieveTime = new Dictionary<int, int>();

    public Dictionary<int, int> LastShipHeartbeatPartOneRecieveTime = new Dictionary<int, int>();

    public Dictionary<int, int> LastShipHeartbeatPartTwoRecieveTime = new Dictionary<int, int>();

    public Dictionary<int, int> LastPawnUpdateRecieveTime = new Dictionary<int, int>();

    public Dictionary<int, int> LastSpaceTurretUpdateRecieveTime = new Dictionary<int, int>();

    public Dictionary<int, Dictionary<int, int>> LastTurretUpdateRecieveTime = new Dictionary<int, Dictionary<int, int>>();

    public Dictionary<int, Dictionary<int, int>> LastAbyssTurretUpdateRecieveTime = new Dictionary<int, Dictionary<int, int>>();

    public Dictionary<int, Dictionary<int, int>> LastAutoTurretUpdateRecieveTime = new Dictionary<int, Dictionary<int, int>>();

    /// <summary>
    /// Keyed by player ID, this holds a float amount for each player.
    /// </summary>
    private Dictionary<int, float> m_PlayerIDToAmmoTakenSinceWarpMap = new Dictionary<int, float>();

    public List<PLPersistantShipInfo_FBRival> Client_VirtualPSIList = new List<PLPersistantShipInfo_FBRival>();

    public Dictionary<int, int> PlayersToBiscuitsSoldSinceWarp = new Dictionary<int, int>();

    public List<PLProjectile> m_ActiveProjectiles = new List<PLProjectile>();

    private Dictionary<int, float> LastShipComponentServerUpdateTimes = new Dictionary<int, float>();

    public ObscuredInt PlayerCrew_BiscuitsSold = 0;

    public ObscuredInt PlayerCrew_BiscuitsSold_WhenContestEnded = 0;

    public ObscuredBool PlayerCrew_WonFBContest = false;

    /// <summary>
    /// Starts true and is only ever cleared. The run stays pacifist until something calls
    /// FlagAsNonPacifistRun.
    /// </summary>
    private ObscuredBool m_PacifistRun = true;

    private ObscuredInt m_CreditsSpent_InRun = 0;

    private ObscuredInt m_PerfectBiscuitStreak = 0;

    private ObscuredInt m_BlindJumpCount = 0;

    /// <summary>
    /// Starts at -1 until a seed is assigned.
    /// </summary>
    public ObscuredInt GalaxySeed = -1;

    public ObscuredBool BiscuitContestIsOver = false;

    /// <summary>
    /// The hunter sector ID and the hunter type ID both start at -1.
    /// </summary>
    private ObscuredInt m_ActiveBountyHunter_SectorID = -1;

    private ObscuredFloat m_ActiveBountyHunter_SecondsSinceWarp = 0f;

    private ObscuredInt m_ActiveBountyHunter_TypeID = -1;

    private ObscuredFloat m_ActiveBountyHunter_LastUpdateTime = 0f;

    private ObscuredFloat m_ActiveBountyHunter_LastCreateHunterUpdateTime = 0f;

    private ObscuredFloat m_ActiveBountyHunter_ProcessedChaosLevel = 0f;

    public int[] Client_SectorsWithKeepers = new int[0];

    public List<ObscuredInt> AlreadyAttemptedToStartPickupMissionID = new List<ObscuredInt>();

    private float LastPTModuleUpdateTime = -100f;

    public List<PLPlayer> AllPlayers = new List<PLPlayer>();

    public List<PLMissionBase> AllMissions = new List<PLMissionBase>();

    /// <summary>
    /// This array and the dirty-flag array below have the same length of 8, and each flag lines up
    /// with the order in the same slot.
    /// </summary>
    private string[] CustomCaptainOrders = new string[8];

    private bool[] CustomCaptainOrders_NetDirty = new bool[8];

    private int botPlayerIDCounter = 50000;

    public ObscuredFloat ChaosLevel = 0f;

    public ObscuredInt OldChaosLevel = 0;

    private ObscuredFloat ProcessedChaosLevel = 0f;

    /// <summary>
    /// RepLevels has 6 entries, FactionStrengthLevels has 5 and ResearchMaterials has 6. These
    /// sizes are fixed when the arrays are created here.
    /// </summary>
    public ObscuredInt[] RepLevels = new ObscuredInt[6];

    public float[] FactionStrengthLevels = new float[5];

    public ObscuredInt FragmentsCollected = 0;

    /// <summary>
    /// Both timestamps start at float.MinValue, so any real time counts as later than the initial
    /// value.
    /// </summary>
    public float LastCaptainOrderLocalSetTime = float.MinValue;

    public float LastCaptainOrderNetworkSetTime = float.MinValue;

    private List<int> ProcessedProjIDs = new List<int>();

    private List<PLPlayer> LocalCachedPlayerByClass = new List<PLPlayer>();

    public List<PLServerClassInfo> ClassInfos = new List<PLServerClassInfo>();

    private List<PLPersistantShipInfo> m_AllPSIs = new List<PLPersistantShipInfo>();

    private List<string> m_NPCNames = new List<string>();

    private float TimeLastFactionUpdate = float.MinValue;

    public ObscuredLong TalentLockedStatus = 0L;

    public ObscuredInt[] ResearchMaterials = new ObscuredInt[6];

    /// <summary>
    /// Only the outer array is created here. Its 5 slots hold null until a list is assigned to each
    /// one.
    /// </summary>
    public List<int>[] PreviouslySetupAIPriorities = new List<int>[5];

    public string ShipLog = "";

    public string ShipLogRight = "";

    public List<PLPersistantDialogueActor> AllPDAs = new List<PLPersistantDialogueActor>();

    private List<PLServer.ShipLogQueueMsg> ShipLogQueue = new List<PLServer.ShipLogQueueMsg>();

    private List<PLServer.ShipLogQueueMsg_OneString> ShipLogOneStringQueue = new List<PLServer.ShipLogQueueMsg_OneString>();

    private List<PLServer.ShipLogQueueMsg_OneString> ShipLogOneStringLocalizedQueue = new List<PLServer.ShipLogQueueMsg_OneString>();

    private List<PLServer.ShipLogQueueMsg_ThreeString> ShipLogThreeStringQueue = new List<PLServer.ShipLogQueueMsg_ThreeString>();

    private List<PLServer.ShipLogQueueMsg_ThreeString> ShipLogThreeStringOneLocalizedQueue = new List<PLServer.ShipLogQueueMsg_ThreeString>();

    private List<PLServer.ShipLogQueueMsg_FourString> ShipLogFourStringQueue = new List<PLServer.ShipLogQueueMsg_FourString>();

    public static float PTCountdownPerJumpTimePenalty = 240f;

    public static int ServerSpaceTargetIDCounter = 0;

    private static int GetCurrentSector_LastID = -1;

    public static float CampaignEditorDistanceToGalaxyDistance = 0.0256f;

    private WaitForEndOfFrame controlledSend_SetupNewHunterWFEF = new WaitForEndOfFrame();

    /// <summary>
    /// These wait objects are created once and kept so they can be reused.
    /// </summary>
    private WaitForSeconds controlledNewHunterWFS = new WaitForSeconds(0.1f);

    private static int BotClassCounter = 1;

    /// <summary>
    /// These four maps are keyed by name and hold counts or sizes. The _Delta5s ones are a separate
    /// set of maps from the running totals.
    /// </summary>
    public Dictionary<string, int> RPCCallCount = new Dictionary<string, int>();

    public Dictionary<string, int> RPCCallCount_Delta5s = new Dictionary<string, int>();

    public Dictionary<string, int> SerializeCallSize = new Dictionary<string, int>();

    public Dictionary<string, int> SerializeCallSize_Delta5s = new Dictionary<string, int>();

    /// <summary>
    /// This is the base record for a queued ship-log line. The subclasses below add String0, then
    /// String1 and String2, then String3, so the four-string form holds String0 through String3.
    /// </summary>
    private class ShipLogQueueMsg
    {
        public string Type;

        public string Msg;

        public Color Color;

        public PLShipInfoBase Optional_Source;

        public PLShipInfoBase Optional_Dest;

        public int Optional_TurretID;

        public int Optional_Damage;

        /// <summary>
        /// A per-message flag, kept separately from the text and colour fields.
        /// </summary>
        public bool FlagForDeletion;
    }

    private class ShipLogQueueMsg_OneString : PLServer.ShipLogQueueMsg
    {
        public string String0;
    }

    private class ShipLogQueueMsg_ThreeString : PLServer.ShipLogQueueMsg_OneString
    {
        public string String1;

        public string String2;
    }

    private class ShipLogQueueMsg_FourString : PLServer.ShipLogQueueMsg_ThreeString
    {
        public string String3;
    }

    /// <summary>
    /// The setter replaces the whole list reference, so any code still holding the old list will
    /// not see later changes.
    /// </summary>
    public List<PLPersistantShipInfo> AllPSIs
    {
        get
        {
            return this.m_AllPSIs;
        }
        set
        {
            this.m_AllPSIs = value;
        }
    }

    /// <summary>
    /// The obscured backing fields behind this property and the three that follow keep the values
    /// encrypted in memory. The get and set accessors pass them straight through without any
    /// checks.
    /// </summary>
    public ObscuredBool PacifistRun
    {
        get
        {
            return this.m_PacifistRun;
        }
        set
        {
            this.m_PacifistRun = value;
        }
    }

    public ObscuredInt CreditsSpent_InRun
    {
        get
        {
            return this.m_CreditsSpent_InRun;
        }
        set
        {
            this.m_CreditsSpent_InRun = value;
        }
    }

    public ObscuredInt PerfectBiscuitStreak
    {
        get
        {
            return this.m_PerfectBiscuitStreak;
        }
        set
        {
            this.m_PerfectBiscuitStreak = value;
        }
    }

    public ObscuredInt BlindJumpCount
    {
        get
        {
            return this.m_BlindJumpCount;
        }
        set
        {
            this.m_BlindJumpCount = value;
        }
    }

    /// <summary>
    /// These bounty-hunter properties expose plain int and float values while storing them in
    /// obscured fields, with implicit conversion in both directions.
    /// </summary>
    public int ActiveBountyHunter_SectorID
    {
        get
        {
            return this.m_ActiveBountyHunter_SectorID;
        }
        set
        {
            this.m_ActiveBountyHunter_SectorID = value;
        }
    }

    public float ActiveBountyHunter_SecondsSinceWarp
    {
        get
        {
            return this.m_ActiveBountyHunter_SecondsSinceWarp;
        }
        set
        {
            this.m_ActiveBountyHunter_SecondsSinceWarp = value;
        }
    }

    public int ActiveBountyHunter_TypeID
    {
        get
        {
            return this.m_ActiveBountyHunter_TypeID;
        }
        set
        {
            this.m_ActiveBountyHunter_TypeID = value;
        }
    }

    public float ActiveBountyHunter_ProcessedChaosLevel
    {
        get
        {
            return this.m_ActiveBountyHunter_ProcessedChaosLevel;
        }
        set
        {
            this.m_ActiveBountyHunter_ProcessedChaosLevel = value;
        }
    }

    public ObscuredBool LongRangeCommsDisabled
    {
        get
        {
            // The getter is true if the stored flag is set or if the additive E_BLOCK_COMMS beacon
            // stat is above 0.5. Setting the property to false therefore does not guarantee that
            // reading it returns false.
            return this.longRangeCommsDisabled || PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_BLOCK_COMMS, false) > 0.5f;
        }
        set
        {
            // The setter only writes the stored flag and never affects the beacon part of the
            // result.
            this.longRangeCommsDisabled = value;
        }
    }

    [PunRPC]
    public void AttemptSellCrateFromDialogueActor(string actorName, string displayName, int numCratesToSell, int lineID)
    {
        // The sale goes ahead only when a persistent record exists for this NPC and a live actor
        // instance has the same actor and display names.
        PLPersistantDialogueActorNPC pdaforNPC = this.GetPDAForNPC(actorName, displayName);
        if (pdaforNPC != null)
        {
            foreach (PLDialogueActorInstance dialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
            {
                if (dialogueActorInstance != null)
                {
                    if (dialogueActorInstance.ActorName == actorName && dialogueActorInstance.DisplayName == displayName)
                    {
                        // Each dialogue line can trigger a sale at most once, and a repeated
                        // lineID stops here.
                        if (pdaforNPC.LinesAleradyDisplayed.Contains(lineID))
                        {
                            break;
                        }
                        // The line is recorded before the ship, crate and faction checks. If the
                        // sale is rejected after this point, the line is still used up.
                        pdaforNPC.LinesAleradyDisplayed.Add(lineID);
                        // This requires a player ship with enough crates and a FactionID of 3.
                        if (!(PLEncounterManager.Instance.PlayerShip != null) || PLEncounterManager.Instance.PlayerShip.FBCrateSupply < numCratesToSell || PLEncounterManager.Instance.PlayerShip.FactionID != 3)
                        {
                            break;
                        }
                        PLEncounterManager.Instance.PlayerShip.FBCrateSupply -= numCratesToSell;
                        PLServer instance = PLServer.Instance;
                        // Each crate counts as 100 biscuits sold. For example, 3 crates add 300.
                        instance.PlayerCrew_BiscuitsSold = (ObscuredInt)((int)instance.PlayerCrew_BiscuitsSold + 100 * numCratesToSell);
                        // Each crate pays 500 credits, or 1000 when fragment 6 has been collected.
                        // For example, 3 crates pay 1,500, or 3,000 with the fragment.
                        if (this.IsFragmentCollected(6))
                        {
                            this.CurrentCrewCredits += 100 * numCratesToSell * 2 * 5;
                            break;
                        }
                        this.CurrentCrewCredits += 100 * numCratesToSell * 5;
                        break;
                    }
                }
            }
        }
    }

    [PunRPC]
    public void AddNotification_ThreeString(string notText, int playerId, int endTime, bool addToShipLog, string inString0, string inString1, string inString2)
    {
        // The template is localized before the placeholders are replaced, so the translated text
        // must still contain [STR0], [STR1] and [STR2]. The inserted strings here are used as
        // given.
        notText = PLLocalize.Localize(notText, false);
        this.AddNotification(notText.Replace("[STR0]", inString0).Replace("[STR1]", inString1).Replace("[STR2]", inString2), playerId, endTime, addToShipLog);
    }

    [PunRPC]
    public void AddNotification_ThreeString_LocalizedStrings(string notText, int playerId, int endTime, bool addToShipLog, string inString0, string inString1, string inString2)
    {
        // In this variant the inserted strings are also passed through localization, unlike
        // AddNotification_ThreeString.
        notText = PLLocalize.Localize(notText, false);
        inString0 = PLLocalize.Localize(inString0, false);
        inString1 = PLLocalize.Localize(inString1, false);
        inString2 = PLLocalize.Localize(inString2, false);
        this.AddNotification(notText.Replace("[STR0]", inString0).Replace("[STR1]", inString1).Replace("[STR2]", inString2), playerId, endTime, addToShipLog);
    }

    [PunRPC]
    public void AddNotification_OneString(string notText, int playerId, int endTime, bool addToShipLog, string inString0)
    {
        // Localizes the template, then replaces [STR0] with the raw string.
        notText = PLLocalize.Localize(notText, false);
        this.AddNotification(notText.Replace("[STR0]", inString0), playerId, endTime, addToShipLog);
    }

    [PunRPC]
    public void AddNotification_OneString_LocalizedString(string notText, int playerId, int endTime, bool addToShipLog, string inString0)
    {
        // Same as AddNotification_OneString, except that the inserted string is localized too.
        notText = PLLocalize.Localize(notText, false);
        inString0 = PLLocalize.Localize(inString0, false);
        this.AddNotification(notText.Replace("[STR0]", inString0), playerId, endTime, addToShipLog);
    }

    [PunRPC]
    public void AddNotificationLocalize(string notText, int playerId, int endTime, bool addToShipLog)
    {
        this.AddNotification(PLLocalize.Localize(notText, false), playerId, endTime, addToShipLog);
    }

    [PunRPC]
    public void AddNotification(string notText, int playerId, int endTime, bool addToShipLog)
    {
        NotificationInfo notificationInfo = null;
        // A notification counts as a repeat when its text and its player's ID both match. Entries
        // that have no player never match.
        foreach (NotificationInfo notificationInfo2 in this.m_Notifications)
        {
            if (notificationInfo2 != null && notificationInfo2.Text == notText && notificationInfo2.Player != null && notificationInfo2.Player.GetPlayerID() == playerId)
            {
                notificationInfo = notificationInfo2;
                break;
            }
        }
        if (notificationInfo != null)
        {
            // A repeat keeps its existing entry: the end time and the refresh time are updated,
            // and the click sound plays. It is never written to the ship log a second time.
            notificationInfo.EndTimeMs = endTime;
            notificationInfo.LastLocalRefreshOrCreationTime = Time.time;
            PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
            return;
        }
        // If GetPlayerAtID finds no player, Player stays null. The match check above skips null
        // players, so later repeats of that text would be added as new entries.
        NotificationInfo item = new NotificationInfo
        {
            Text = notText,
            Player = this.GetPlayerAtID(playerId),
            EndTimeMs = endTime,
            LastLocalRefreshOrCreationTime = Time.time
        };
        this.m_Notifications.Add(item);
        if (addToShipLog)
        {
            // The "CNF" entry is formatted with 1f and logged in white.
            this.AddToShipLog("CNF", item.GetFormattedText(1f), Color.white, true, null, null, -1, 0);
        }
        PLMusic.PostEvent("play_ingamemenu_ui_click", base.gameObject);
    }

    [PunRPC]
    public void AttemptSellBiscuitsFromDialogueActor(string actorName, string displayName, int numBiscuitsToSell, int lineID)
    {
        // Follows the same lookup and once-per-line rule as AttemptSellCrateFromDialogueActor. It
        // does not check crate supply, and it pays no credits.
        PLPersistantDialogueActorNPC pdaforNPC = this.GetPDAForNPC(actorName, displayName);
        if (pdaforNPC != null)
        {
            foreach (PLDialogueActorInstance dialogueActorInstance in PLDialogueActorInstance.AllDialogueActorInstances)
            {
                if (dialogueActorInstance != null)
                {
                    if (dialogueActorInstance.ActorName == actorName && dialogueActorInstance.DisplayName == displayName)
                    {
                        if (pdaforNPC.LinesAleradyDisplayed.Contains(lineID))
                        {
                            break;
                        }
                        pdaforNPC.LinesAleradyDisplayed.Add(lineID);
                        if (!(PLEncounterManager.Instance.PlayerShip != null) || PLEncounterManager.Instance.PlayerShip.FactionID != 3)
                        {
                            break;
                        }
                        PLServer instance = PLServer.Instance;
                        // The count goes up by exactly numBiscuitsToSell, with no multiplier.
                        instance.PlayerCrew_BiscuitsSold = (ObscuredInt)((int)instance.PlayerCrew_BiscuitsSold + numBiscuitsToSell);
                        break;
                    }
                }
            }
        }
    }

    [PunRPC]
    public void ClientUnlockAchievement(int achievementID)
    {
        // The int from the RPC is cast straight to the achievement enum, so callers must send a
        // valid enum value.
        PLNetworkManager.Instance.UnlockAchievement((PLNetworkManager.ESteamAchievements)achievementID);
    }
}
