/*
 * Holds the shared state of the network manager in a partial class. It declares the Steam
 * achievement records and their enum, a client sync-log entry that interpolates recorded positions
 * and rotations at a given millisecond time, and a delegate signature for overriding Steam Cloud
 * writes. The fields cover per-player lookup tables, chat and log text, voice chat servers, Steam
 * authentication state and several timing values. The types and fields are only declared here and
 * nothing in the file reads them.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public partial class PLNetworkManager : MonoBehaviour
{

    /// <summary>
    /// Pairs an achievement enum value with a name, a description and an achieved flag.
    /// </summary>
    private class Achievement_t
    {
        public Achievement_t(PLNetworkManager.ESteamAchievements achievementID, string name, string desc)
        {
            this.m_eAchievementID = achievementID;
            this.m_strName = name;
            this.m_strDescription = desc;
            // The flag is false whatever the arguments are, so any achieved state has to be
            // written onto the record after it is built.
            this.m_bAchieved = false;
        }

        public PLNetworkManager.ESteamAchievements m_eAchievementID;

        public string m_strName;

        public string m_strDescription;

        public bool m_bAchieved;
    }

    /// <summary>
    /// Each value except MAX has exactly one matching record in m_Achievements, but that array is
    /// in a different order, so an enum value is not an index into it.
    /// </summary>
    public enum ESteamAchievements
    {
        EXPERIENCED_CREWMEMBER,
        GALAXY_IN_TURMOIL,
        EXPLORER,
        BLIND_JUMPER,
        BISCUIT_COOKER,
        BIG_SPENDER,
        PACIFIST,
        DIPLOMAT,
        MASTER_CHEF,
        EXTORTIONIST,
        BISCUIT_MADNESS,
        ARTIFACT_MISSIONS,
        DEATHSEEKER,
        VUUROG,
        CAUSTIC_CORSAIR,
        THE_SWARM,
        GRIM_CUTLASS,
        ANCIENT_SENTRY,
        LIARS_DICE_WIN,
        RESEARCH_TALENTS,
        GREAT_BISCUIT_RACE,
        WIN_THE_RACES,
        BEAT_THE_ARENA,
        MADMANS_MANSION,
        WASTED_WING,
        FORSAKEN_FLAGSHIP,
        HEAL_ALLIES,
        CYPHER_MASTER,
        ALL_LC_ENDING_COMPLETED,
        LCENDING_COMPLETED_CU,
        LCENDING_COMPLETED_AOG,
        LCENDING_COMPLETED_WD,
        LCENDING_COMPLETED_FB,
        LCENDING_COMPLETED_FREE_IT,
        LCENDING_COMPLETED_DESTROY_IT,
        LCENDING_COMPLETED_KEEP_IT,
        WARP_GUARDIAN_ENCOUNTER,
        LOST_COLONY_FOUND,
        LC_IRONMAN_WIN,
        PT_WIN,
        UMBRA_WIN,
        UMBRA_ALL_DATA,
        /// <summary>
        /// As the last member, MAX has the numeric value 42, which equals the number of
        /// achievements declared before it.
        /// </summary>
        MAX
    }

    /// <summary>
    /// The three lists are parallel: ms[i] is the time of the sample whose position is pos[i] and
    /// whose rotation is rot[i]. They must stay the same length, or the interpolation methods index
    /// past the end of pos or rot.
    /// </summary>
    public class SyncLogEntry_Client
    {
        public List<int> ms = new List<int>();
        public List<Vector3> pos = new List<Vector3>();
        public List<Quaternion> rot = new List<Quaternion>();
        public string FileName;
        public bool Server;
        /// <summary>
        /// Finds the sample with the largest time below targetInputMs and the sample with the
        /// smallest time at or above it. It compares values and not list order, so unsorted samples
        /// work. For example, with ms = [0, 100, 200] and a target of 150, beforeFrame becomes 1
        /// and afterFrame stays 2.
        /// </summary>
        public void GetBeforeAndAfterFramesForMs(int targetInputMs, out int beforeFrame, out int afterFrame)
        {
            beforeFrame = 0;
            // If ms is empty this sets afterFrame to -1, and the callers then index ms[-1], so
            // they need at least one sample.
            afterFrame = ms.Count - 1;
            for (int i = 0; i < ms.Count; i++)
            {
                int num = ms[i];
                // Comparing with ms[beforeFrame] keeps the later of the samples below the target.
                // If no sample is later than the one at index 0, beforeFrame stays 0.
                if (num < targetInputMs && num > ms[beforeFrame])
                {
                    beforeFrame = i;
                }
                if (num >= targetInputMs && num < ms[afterFrame])
                {
                    afterFrame = i;
                }
            }

        }
        public Vector3 GetTimeCorrectedPosAtMs(int targetInputMs)
        {
            GetBeforeAndAfterFramesForMs(targetInputMs, out int beforeFrame, out int afterFrame);
            // The span is cast to float before dividing, so equal before and after times give an
            // infinite or NaN t instead of an integer divide-by-zero exception. In the example
            // above, t = (150 - 100) / 100 = 0.5.
            int num = ms[afterFrame] - ms[beforeFrame];
            float t = (float)(targetInputMs - ms[beforeFrame]) / (float)num;
            // Vector3.Slerp clamps t to 0..1 and blends direction and length separately. Positions
            // therefore move along an arc around the world origin, not along a straight line.
            return Vector3.Slerp(pos[beforeFrame], pos[afterFrame], t);
        }
        public Quaternion GetTimeCorrectedRotAtMs(int targetInputMs)
        {
            GetBeforeAndAfterFramesForMs(targetInputMs, out int beforeFrame, out int afterFrame);
            int num = ms[afterFrame] - ms[beforeFrame];
            float t = (float)(targetInputMs - ms[beforeFrame]) / (float)num;
            // Quaternion.Slerp also clamps t to 0..1 and takes the shortest rotation between the
            // two samples.
            return Quaternion.Slerp(rot[beforeFrame], rot[afterFrame], t);
        }
    }


    /// <summary>
    /// The hook receives the cloud file name and the Steamworks callback that fires when an
    /// asynchronous file write completes.
    /// </summary>
    public delegate bool CloudWriteOverride(string inFileName, CallResult<RemoteStorageFileWriteAsyncComplete_t>.APIDispatchDelegate writeCallback);

    private ObscuredString gameName = "PULSAR: Lost Colony";

    private List<int> RecentAchievements = new List<int>();

    /// <summary>
    /// The save-game and bindings caps are kept separately, and both start at 100.
    /// </summary>
    private int SteamCloud_SaveGame_FileCountMax = 100;

    private int SteamCloud_Bindings_FileCountMax = 100;

    /// <summary>
    /// The initial value is float.MinValue, the lowest float, so it precedes any real time value.
    /// </summary>
    private float LastTimeSentForUpdates = float.MinValue;

    /// <summary>
    /// HideInInspector hides these public fields in the Unity Inspector but leaves them public and
    /// serializable.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, int> PlayerData_ClassIDs = new Dictionary<int, int>();

    [HideInInspector]
    public Dictionary<int, string> PlayerData_Names = new Dictionary<int, string>();

    [HideInInspector]
    public Dictionary<int, int> PlayerData_PlayerToPawnID = new Dictionary<int, int>();

    [HideInInspector]
    public List<PLPawnInventoryBase> AllPawnInventories = new List<PLPawnInventoryBase>();

    [HideInInspector]
    public ObscuredString MyPlayerName = "";

    [HideInInspector]
    public ObscuredInt NumNukes = 1;

    [HideInInspector]
    public string LastLocalPlayerCauseOfDeathString = "";

    [HideInInspector]
    public ObscuredInt LocalPlayerID = -1;

    [HideInInspector]
    public List<string> ConsoleText = new List<string>();

    [HideInInspector]
    public List<string> ShipLogText = new List<string>();

    [HideInInspector]
    public string CurrentChatText = "";

    private bool ShouldShowReconnectMessageOnDisconnect = true;

    [HideInInspector]
    public List<VoiceChatServer> AllVCSs = new List<VoiceChatServer>();

    /// <summary>
    /// There is one record per ESteamAchievements value except MAX, 42 in all. Every name and
    /// description is empty, so only the enum id identifies a record, and lookups must match on
    /// m_eAchievementID.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[]
    {
            new Achievement_t(PLNetworkManager.ESteamAchievements.ANCIENT_SENTRY, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.ARTIFACT_MISSIONS, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.BEAT_THE_ARENA, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.BIG_SPENDER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.BISCUIT_COOKER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.BISCUIT_MADNESS, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.BLIND_JUMPER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.CAUSTIC_CORSAIR, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.CYPHER_MASTER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.DEATHSEEKER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.DIPLOMAT, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.EXPERIENCED_CREWMEMBER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.EXPLORER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.EXTORTIONIST, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.FORSAKEN_FLAGSHIP, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.GALAXY_IN_TURMOIL, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.GREAT_BISCUIT_RACE, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.GRIM_CUTLASS, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.HEAL_ALLIES, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LIARS_DICE_WIN, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.MADMANS_MANSION, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.MASTER_CHEF, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.PACIFIST, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.RESEARCH_TALENTS, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.THE_SWARM, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.VUUROG, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.WASTED_WING, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.WIN_THE_RACES, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.ALL_LC_ENDING_COMPLETED, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_CU, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_AOG, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_WD, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_FB, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_FREE_IT, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_DESTROY_IT, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_KEEP_IT, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.WARP_GUARDIAN_ENCOUNTER, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LOST_COLONY_FOUND, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.LC_IRONMAN_WIN, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.PT_WIN, "", ""),
            new Achievement_t(PLNetworkManager.ESteamAchievements.UMBRA_WIN, "", ""),
            new Achievement_t(ESteamAchievements.UMBRA_ALL_DATA, "","")

    };

    private string resultsText = "";

    /// <summary>
    /// Both start at the Steamworks sentinel values for no ticket and no Steam id.
    /// </summary>
    private HAuthTicket AuthTicket = HAuthTicket.Invalid;

    private CSteamID AuthServerSteamID = CSteamID.Nil;

    private ObscuredBool steamworksIsSetup = false;

    /// <summary>
    /// These three timestamps start at -1000 instead of 0.
    /// </summary>
    private ObscuredFloat LastAchievementEarnedTime = -1000f;

    private ObscuredFloat LastRichPresenceUpdatedTime = -1000f;

    private ObscuredFloat LastStoreStatsAttemptTime = -1000f;

    /// <summary>
    /// Holds the sync-log entries on the client side, and each entry carries its own sample lists.
    /// </summary>
    private List<SyncLogEntry_Client> clientEntries = new List<SyncLogEntry_Client>();

    List<string> TipStrings = new List<string>();
}
