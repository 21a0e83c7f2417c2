/*
 * Keeps one persistent scene object, published through the static Instance, that sets up
 * networking, VR, build flags and several shared lookups for the rest of the game. Awake assigns
 * Instance, tunes Photon transport settings and, unless "-force-open-vr" is passed, turns XR off
 * and starts a coroutine that stops the XR manager from loading on its own. Start then reads the
 * remaining command-line flags, launches the late VR handler and any Steam connect-join
 * coroutines, registers a Photon serializer for Color, and sets the internal and unlocked build
 * flags. Other members search the AllVCSs and AllPawnInventories collections, parse an XML update
 * feed into MainMenu and the voice chat server list, and provide debug helpers for warping and for
 * boardable ship types.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using RestSharp;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.XR;
using UnityEngine.XR.Management;
using UnityEngine.SpatialTracking;
using Valve.VR;

public partial class PLNetworkManager : MonoBehaviour
{

    [HideInInspector] public GUIStyle guiStyleShipNameDecal;
    [HideInInspector] public Texture2D BlackPixel;

    private bool isRefreshing;

    private int pawnCounter;

	/// <summary>
	/// Backing field for IsShuttingDown; OnApplicationQuit sets it to true, and nothing shown ever
	/// clears it.
	/// </summary>
	private bool m_IsShuttingDown = false;
	public bool IsShuttingDown
	{
		get { return m_IsShuttingDown; }
		set { m_IsShuttingDown = value; }
	}

	private bool checkedForHardwareIssues;
	private int LastResentReliableCommands = 0;
	private int LastSentReliableCommands = 0;
	private float LastResentReliableCommandsCheckTime = 0f;
	[HideInInspector] public float LastPlayerConnectedTime;


	private int SteamCloud_SaveGame_LastFileCount;
    private int SteamCloud_Bindings_LastFileCount;

    [HideInInspector]
    public float Instability = 0.0f;

    [HideInInspector]
    public ObscuredBool IsInternalBuild;

    [HideInInspector]
    public ObscuredBool IsUnlockedBuild; //DANGER ZONE - Be careful when/where this is used

    public TextAsset NamesFile;
    private bool ShowResultsOfSyncTest;

    public const ushort STEAM_GAMESERVER_AUTHENTICATION_PORT = 8766;
    public const ushort STEAM_GAMESERVER_SERVER_PORT = 27015;
    public const ushort STEAM_GAMESERVER_MASTER_SERVER_UPDATER_PORT = 27016;

    private bool sentForUpdates;

    public PLPawn MyLocalPawn;
    public PLPawn ViewedPawn;

    [HideInInspector] public int[] DialogueVotes;
    [HideInInspector] public bool IsPickingShip;
    [HideInInspector] public bool HasPlayerName;
    [HideInInspector] public float TimeSincePlayerJoinedGame;
    [HideInInspector] public string LastShipNameDrawn;
    [HideInInspector] public const int NumFactions = 36;
    /// <summary>
    /// Obscured counters that Start resets to 0, so values from an earlier session do not carry
    /// over while the object persists across scenes.
    /// </summary>
    [HideInInspector] public ObscuredInt NumJumps;
    [HideInInspector] public ObscuredInt NumEnemiesDestroyed;
    [HideInInspector] public GameObject NukePrefab;
    [HideInInspector] public string UserShipName;
    [HideInInspector] public PLEncounterManager MyEncounterManager;
    /// <summary>
    /// Set in Awake. Static helpers such as GetLocalPlayerName read it without a null check, so
    /// they can only be called once some instance has awoken.
    /// </summary>
    [HideInInspector] public static PLNetworkManager Instance;
    /// <summary>
    /// Read by IsActiveMenuOpen, which treats a menu as open for 0.1 unscaled seconds after this
    /// time.
    /// </summary>
    [HideInInspector] private float LastActiveMenuOpenTime;
    [HideInInspector] public bool GameHasStarted;
    [HideInInspector] public PLPlayer LocalPlayer;
    [HideInInspector] public PLGame CurrentGame;

    /// <summary>
    /// In the editor, Awake may add a " (Non-live)" suffix to this value. Start sets
    /// IsInternalBuild when the value contains an "i" anywhere in it.
    /// </summary>
    public ObscuredString VersionString;

    [HideInInspector] public bool IsTyping;
    [HideInInspector] public bool RecentlyTyping;
    [HideInInspector] public GUIStyle ConsoleStyle;
    [HideInInspector] public GUIStyle ConsoleStyleInput;
    [HideInInspector] private float FirstFrameTypingTime;
    private KeyCode lastEventCode;
    [HideInInspector] public PLMainMenu MainMenu;
    private bool PauseMenuActive;
    private RestClient RestClient_Stats;
    [HideInInspector] public float Stats_GameStartTime;
    [HideInInspector] public float Stats_GameEndTime;
    [HideInInspector] public float LastFixedTime_RecievedStartupStatusUpdate;
    [HideInInspector] public float LastTime_RecievedReactorSafetyStatusUpdate;
    [HideInInspector] public int SelectedShipTypeID;
    [HideInInspector] public bool IsPrivateGame;
    [HideInInspector] public string PrivateGameHash;
    [HideInInspector] public bool PTTimerDisabled;
    [HideInInspector] public bool UseOldSmoothTurretRotation_TEMP;

    private float TimeDisconnected;
    private int LongestDeltaBetweenDispatching;
    private int LongestDeltaBetweenSending;
    private int LongestOpResponseCallback;
    private int LongestOpResponseCallbackOpCode;

    private byte[] AuthTicketData;
    private uint AuthTicketLen;
    private bool AuthTicket_GotOKResponse;

    public Texture2D[] CursorsByClass;
    private Texture2D CurrentCursorTexture;
    private bool cursorSetup;

    private PartyBeaconID_t PartyBeaconID;

    [HideInInspector] public float LastRequestedRegionChangeTime;

    /// <summary>
    /// Fixed text tokens for debug chat commands. Each starts with "/", except corneliaStnCheat,
    /// which starts with ".".
    /// </summary>
    private const string warpToCmdText = "/warpto";
    private const string reseedCmdText = "/reseed";
    private const string dogModeCmdText = "/dogmode";
    private const string levelupCmdText = "/levelup";
    private const string chaosupCmdText = "/chaosup";
    private const string smallchaosupCmdText = "/smallchaosup";
    private const string creditsUpCmdText = "/creditsup";
    private const string killAllCmdText = "/killall";
    private const string respawnCmdText = "/respawn";
    private const string givegunsCmdText = "/giveguns";
    private const string givematsCmdText = "/givemats";
    private const string givenukeCmdText = "/givenuke";
    private const string givescrapCmdText = "/givescrap";
    private const string givedrinksCmdText = "/givedrinks";
    private const string boostfactionCmdText = "/boostfaction";
    private const string startMissionCmdText = "/startmission";
    private const string endMissionCmdText = "/endmission";
    private const string upgradeShipCmdText = "/upgradeship";
    private const string randCheckCmdText = "/plrandcheck";
    private const string infecteCrawlerCmdText = "/crawler";
    private const string corneliaStnCheat = ".cornelia";
    private const string repeatWarpToRandomCmdText = "/repeatwarptorandom";
    private const string repeatWarpToAllCmdText = "/repeatwarptoall";
    private const string toggleUICmdText = "/toggleui";
    private const string cameraModeCmdText = "/togglecam";
    private const string unlockAllTalentsCmdText = "/unlockalltalents";
    private const string chaosEventText = "/chaosevent";
    private const string atapmEventText = "/atapm";
    private const string loadLevelCmdText = "/loadlevel";
    private const string allBotsCmdText = "/allbots";
    private const string tsUnitTest = "/tsunittest";
    private const string contrabandtest = "/contrabandtest";
    private const string investigator = "/investigator";
    private const string giveRepCmdText = "/giverep";
    private const string removeRepCmdText = "/removerep";
    private const string killKeeper = "/killkeeper";
    private const string spawnMatrix = "/spawnmatrix";
    private const string unflagCmdText = "/unflag";
    private const string skipArenaCmdText = "/skiparena";
    private const string skipArenaWaveCmdText = "/skipwave";
    private const string givebiscuitsCmdText = "/givebiscuits";
    private const string resetSalesCmdText = "/resetsales";
    private const string debugFBContest = "/debugfbcontest";
    private const string winRace1 = "/winrace1";
    private const string winRace2 = "/winrace2";
    private const string winRace3 = "/winrace3";
    private const string sellBiscuitsCmdText = "/sellbiscuits";
    private const string wwCmdText = "/ww";
    private const string upgradeItemsCmdText = "/upgradeitems";
    private const string getAmmoCmdText = "/getammo";
    private const string ffCmdText = "/ff";
    private const string spawnCmdText = "/spawn";
    private const string mmCmdText = "/mm";
    private const string refillHPBonus = "/fullhpbonus";
    private const string teleporterUnlock = "/unlock";
    private const string pinUnlock = "/unlockpins";
    private const string shuffleRings = "/shufflerings";
    private const string solveCypher = "/solvecypher";
    private const string resetStats = "/resetstats";
    private const string cyphertest = "/cyphertest";
    private const string spawnShipCmdText = "/spawnship";
    private const string spawnHunterCmdText = "/spawnhunter";
    private const string spawnBeaconCmdText = "/spawnbeacon";
    private const string spawnTurrets = "/giveturrets";
    private const string spawnComp = "/givecomp";
    private const string spawnItem = "/giveitem";
    private const string setupTurretDPSTest = "/turretdpstest";
    private const string giveFrag = "/givefragment";
    private const string winDice = "/windice";
    private const string reflectCmd = "/reflect";
    private const string testWG = "/testwg";
    private const string slowCmd = "/slow";
    private const string testlagCmd = "/testlag";
    private const string loadHunterCmd = "/loadhunter";
    private const string solvelc = "/solvelc";
    private const string shipDeath = "/shipdeath";
    private const string unseenBoss = "/unseenboss";
    private const string spawnLayout = "/spawnlayout";
    private const string unlockAllLogs = "/unlockalllogs";
    private const string cycleAllShipDialogue = "/cycleallshipdialogue";

    public bool PilotDebug;

    private ObscuredBool LoggedIntoSteam;
    private CGameID m_GameID;
    /// <summary>
    /// Steam callback and call-result handles, kept in fields so the registrations stay referenced
    /// for as long as this object lives.
    /// </summary>
    private Callback<UserStatsReceived_t> m_UserStatsReceived;
    private Callback<ValidateAuthTicketResponse_t> m_ValidateAuthTicketResponse;
    private Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;
    private Callback<GameRichPresenceJoinRequested_t> m_GameRichPresenceJoinRequestedResponse;
    private Callback<CreateBeaconCallback_t> m_CreateBeaconResponse;
    private Callback<JoinPartyCallback_t> m_JoinPartyResponse;
    private Callback<ReservationNotificationCallback_t> m_ReservationNotificationResponse;
    private ObscuredBool m_bStatsValid;
    private ObscuredBool m_bRequestedStats;
    private ObscuredBool m_bStoreStats;
    private CallResult<RemoteStorageFileWriteAsyncComplete_t> OnFileWriteComplete;
    private CallResult<RemoteStorageFileReadAsyncComplete_t> OnFileReadComplete;

    private float LastCreateChatStringTime;
    private int lateInputFrameCount;
    private bool evenChatString;
    private int TipNumber;

    private void Awake()
    {
        // Assigned before anything else, so other components' Start methods can rely on Instance
        // being set.
        Instance = this;

		// Only editor runs are tagged, and only when the version has neither "i" nor "rc" in it.
		// For example, "1.5" becomes "1.5 (Non-live)", while "1.5rc" and "1.5i" stay as they are.
		if ( Application.isEditor && !((string)VersionString).Contains("i") && !((string)VersionString).Contains("rc") )
		{
			VersionString = (string)VersionString + " (Non-live)";
		}


		PhotonNetwork.UseAlternativeUdpPorts = true;

		// Photon sends outgoing messages up to 50 times a second, but runs OnPhotonSerializeView
		// synchronization only once a second.
		PhotonNetwork.sendRate = 50;
		PhotonNetwork.sendRateOnSerialize = 1;

		// The connection drops after 10 failed resends of a reliable command, and each packet
		// carries a CRC that Photon checks on receipt.
		PhotonNetwork.MaxResendsBeforeDisconnect = 10;
		PhotonNetwork.CrcCheckEnabled = true;

		// VR SETTINGS
		bool shouldDisable = true;
		// XR stays off unless at least one argument is exactly "-force-open-vr". The scan does not
		// stop early, and a repeated flag has the same effect as one.
		foreach (string arg in Environment.GetCommandLineArgs())
		{
			if (arg == "-force-open-vr")
			{
				shouldDisable = false;
			}
		}

		if (shouldDisable)
		{
			// XR and SteamVR are switched off at once. The XR manager may not exist yet, so the
			// coroutine finishes the job later.
			XRSettings.enabled = false;
			SteamVR.enabled = false;
			StartCoroutine(WaitForXRManagerAndDisable());
		}
	}

	/// <summary>
	/// Polls once per frame until XRGeneralSettings and its Manager both exist. It then turns off
	/// automatic loading and running so the manager starts no XR subsystem by itself, and removes
	/// an OpenVR loader that is already active.
	/// </summary>
	IEnumerator WaitForXRManagerAndDisable()
	{
		while (Application.isPlaying)
		{
			if (XRGeneralSettings.Instance != null && XRGeneralSettings.Instance.Manager != null)
				break;
			yield return 0;
		}
		Debug.Log("setting XRGeneralSettings.Instance.Manager.automaticLoading = false");
		XRGeneralSettings.Instance.Manager.automaticLoading = false;
		XRGeneralSettings.Instance.Manager.automaticRunning = false;
		if (XRGeneralSettings.Instance.Manager.activeLoader != null)
		{
			Debug.Log("UnityEngine.XR.Management.XRGeneralSettings.Instance.Manager.activeLoader: " + XRGeneralSettings.Instance.Manager.activeLoader.ToString());
			Unity.XR.OpenVR.OpenVRLoader openVRLoader = XRGeneralSettings.Instance.Manager.activeLoader as Unity.XR.OpenVR.OpenVRLoader;
			if (openVRLoader != null)
			{
				Debug.Log("openVRLoader: " + openVRLoader.ToString());
				// TryRemoveLoader returns false when the loader cannot be removed. In that case,
				// only the earlier logs are written.
				if (XRGeneralSettings.Instance.Manager.TryRemoveLoader(openVRLoader))
				{
					Debug.Log("Removed openVRLoader successfully");
				}
			}
		}
	}

	/// <summary>
	/// Linear search for the first server whose regionName exactly equals inRegion. Returns null if
	/// none matches, and never adds an entry.
	/// </summary>
	public VoiceChatServer GetVCSForRegion( string inRegion )
    {
        foreach (VoiceChatServer vcs in AllVCSs)
        {
            if (vcs.regionName == inRegion )
            {
                return vcs;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the Steam persona name when Steam is logged in and Steamworks is set up. Otherwise it
    /// falls back to the "PlayerName" value in the saved options.
    /// </summary>
    public static string GetLocalPlayerName()
    {
        if( Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() )
        {
            return SteamFriends.GetPersonaName();
        }
        return PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName");

    }

    /// <summary>
    /// Like GetVCSForRegion, but a missing region gets a new server appended to AllVCSs. The new
    /// entry has RestartCount -1, which WaitForUpdatesRequest reads as "no restart count known
    /// yet".
    /// </summary>
    private VoiceChatServer GetOrCreateVCSForRegion(string inRegion)
    {
        foreach (VoiceChatServer vcs in AllVCSs)
        {
            if (vcs.regionName == inRegion)
            {
                return vcs;
            }
        }
        VoiceChatServer newVCS = new VoiceChatServer();
        newVCS.regionName = inRegion;
        newVCS.RestartCount = -1;
        AllVCSs.Add(newVCS);
        return newVCS;
    }

    /// <summary>
    /// Time-window check: true while less than 0.1 unscaled seconds have passed since
    /// LastActiveMenuOpenTime. If the stamp was 10.00, a query at 10.05 returns true and one at
    /// 10.12 returns false. Unscaled time keeps the check working when timeScale is 0.
    /// </summary>
    public static bool IsActiveMenuOpen()
    {

        return Instance != null && Time.unscaledTime - Instance.LastActiveMenuOpenTime < 0.1f;
    }

    /// <summary>
    /// Immediate check that asks MainMenu for its count of active menus, with no time window.
    /// Returns false if Instance or MainMenu is null.
    /// </summary>
    private static bool IsActiveMenuOpenNow()
    {
        return Instance != null && Instance.MainMenu != null && Instance.MainMenu.GetActiveMenuCount() > 0;
    }

    /// <summary>
    /// Waits scaled seconds, so the wait stretches while timeScale is lowered. A Unity object
    /// destroyed in the meantime compares equal to null, so PhotonNetwork.Destroy runs only if it
    /// still exists.
    /// </summary>
    public IEnumerator WaitForNetworkDestroy(GameObject go, float inSeconds)
    {
        yield return new WaitForSeconds(inSeconds);
        if (go != null)
        {
            PhotonNetwork.Destroy(go);
        }

    }

    /// <summary>
    /// -1 means "no inventory" and returns null without searching. Otherwise it returns the first
    /// non-null entry with a matching InventoryID, or null.
    /// </summary>
    public PLPawnInventoryBase GetInvAtID(int inInvID)
    {
        if (inInvID != -1)
        {
            foreach (PLPawnInventoryBase inv in AllPawnInventories)
            {
                if (inv != null && inv.InventoryID == inInvID)
                {
                    return inv;
                }
            }
        }
        return null;
    }

    public void SendStatEvent(string name, string data = "", bool isAsync = true)
    {
        // do nothing
    }
    private void OnApplicationQuit()
    {

        // Set first, so anything that checks IsShuttingDown during quit sees it before XR
        // teardown.
        IsShuttingDown = true;

        // StopSubsystems runs only when the XR manager exists and has finished initializing.
        // SteamVR is switched off in every case.
        if( XRGeneralSettings.Instance != null && XRGeneralSettings.Instance.Manager != null && XRGeneralSettings.Instance.Manager.isInitializationComplete )
        {
            XRGeneralSettings.Instance.Manager.StopSubsystems();
        }
        SteamVR.enabled = false;

    }

    /// <summary>
    /// Runs after the first frame ends and acts on each matching argument in order, so a command
    /// line with both VR flags runs both branches.
    /// </summary>
    private IEnumerator HandleVRArguments_Late()
    {
        yield return new WaitForEndOfFrame();
        string[] args = Environment.GetCommandLineArgs();
        foreach (string arg in args)
        {
            if (arg == "-force-open-vr")
            {

                // Re-enables XR and waits for the manager, then turns automatic loading and
                // running back on. The synchronous loader init runs only if initialization is not
                // already complete.
                XRSettings.enabled = true;
                while( XRGeneralSettings.Instance == null || XRGeneralSettings.Instance.Manager == null )
                {
                    yield return new WaitForEndOfFrame();
                }
                XRGeneralSettings.Instance.Manager.automaticLoading = true;
                XRGeneralSettings.Instance.Manager.automaticRunning = true;
                Debug.Log("InitializeLoaderSync");
                if (!XRGeneralSettings.Instance.Manager.isInitializationComplete)
                {
                    XRGeneralSettings.Instance.Manager.InitializeLoaderSync();
                }
                Debug.Log("HandleVRArguments_Late 1");
                bool hasRuntime = Valve.VR.OpenVR.IsRuntimeInstalled();
                Debug.Log("hasRuntime: " + hasRuntime.ToString());

                // One frame passes before SteamVR and its auto-enable setting are switched on.
                yield return 0;
                SteamVR.enabled = true;
                if( SteamVR.settings != null )
                {
                    SteamVR.settings.autoEnableVR = true;
                }
                PLSteamVR_AllPlatforms.XRSettingsenabled = true;

				if ( XRGeneralSettings.Instance != null )
                {
                    // Waits without a time limit until XR initialization completes, and only then
                    // starts the subsystems.
                    while( !XRGeneralSettings.Instance.Manager.isInitializationComplete)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    Debug.Log("StartSubsystems");
                    XRGeneralSettings.Instance.Manager.StartSubsystems();
                }

            }
            else if( arg == "-force-no-vr" )
            {
                // Loads the "None" XR device, then forces the cross-platform XR flag off three
                // times. The resets happen about 1, 5 and 13 seconds in (1, then +4, then +8), so
                // later code that sets the flag back on is overridden.
                XRSettings.LoadDeviceByName("None");
                yield return new WaitForSeconds(1f);
                PLSteamVR_AllPlatforms.XRSettingsenabled = false;


                // once more...
                yield return new WaitForSeconds(4f);
                PLSteamVR_AllPlatforms.XRSettingsenabled = false;


                // last one...
                yield return new WaitForSeconds(8f);
                PLSteamVR_AllPlatforms.XRSettingsenabled = false;

            }
        }



    }

    /// <summary>
    /// After a 1 s pause, checks up to 30 times, one second apart, whether Steam is initialized and
    /// Photon is connected. One more second passes after the check that succeeds. The whole wait
    /// takes at most about 31 s, and if neither check ever succeeds the coroutine ends without
    /// joining.
    /// </summary>
    private IEnumerator JoinRoom_FromSteamConnectCommandLineArgument(uint steamServerID, CloudRegionCode region)
    {
        Debug.Log("JoinRoom_FromSteamConnectCommandLineArgument");
        yield return new WaitForSeconds(1f);
        int seconds = 0;
        bool readyToJoinSteamGame = false;
        while (!readyToJoinSteamGame && seconds < 30)
        {
            readyToJoinSteamGame = SteamManager.Initialized && PhotonNetwork.connected;
            yield return new WaitForSeconds(1f);
            seconds++;
        }
        if (readyToJoinSteamGame)
        {
            Debug.Log("JoinRoom_FromSteamConnectCommandLineArgument ActuallyJoinRoomWithSteamServerIDOf " + steamServerID);
            PLUIPlayMenu.ActuallyJoinRoomWithSteamServerIDOf(steamServerID, region);
        }
    }

    void Start()
    {

        // One vote slot for each of 5 dialogue choices.
        DialogueVotes = new int[5];

        // Keeps this manager, and the coroutines it runs, alive across scene loads.
        DontDestroyOnLoad(this);

        NumJumps = 0;
        NumEnemiesDestroyed = 0;

        SetupTips();

        string[] args = Environment.GetCommandLineArgs();
        foreach (string arg in args)
        {
            // "-netdbg" switches Photon to full logging, and "-pilotdbg" sets PilotDebug. Any
            // other argument is tried as a Steam connect argument. Each one that parses starts its
            // own join coroutine.
            if( arg == "-netdbg" )
            {
                Debug.Log("netdbg ENABLED");
                PhotonNetwork.logLevel = PhotonLogLevel.Full;
            }
            else if( arg == "-pilotdbg" )
            {
                Debug.Log("pilotdbg ENABLED");
                PilotDebug = true;
            }
            else
            {               
                // following code handles steam invites
                if (TryParseConnectCmdLineArg(arg, out var steamServerID, out var region))
                {
                    StartCoroutine(JoinRoom_FromSteamConnectCommandLineArgument(steamServerID, region));
                }
            }
        }

        StartCoroutine(HandleVRArguments_Late());

        

        // Lets Photon send UnityEngine.Color values under custom type code 67. The code must be
        // the same on every client and must not be used by another registered type.
        PhotonPeer.RegisterType(typeof(Color), 67, SerializeColor, DeserializeColor);



		// Adds a process-wide validation hook for TLS connections made through
		// ServicePointManager. It accepts a certificate only when there are no SSL policy errors.
		ServicePointManager.ServerCertificateValidationCallback += MyRemoteCertificateValidationCallback;

        Debug.Log("PULSAR Version: " + VersionString);

		// IsUnlockedBuild is true only if a file named exactly "unlocked.bin" is in the current
		// working directory, which can differ from the executable's folder. Subdirectories are not
		// searched.
		IsInternalBuild = ((string)VersionString).Contains("i");
		IsUnlockedBuild = false;
        DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
        foreach( var file in dir.GetFiles() )
        {
            if( Path.GetFileName(file.FullName) == "unlocked.bin" )
            {
                IsUnlockedBuild = true;
                Debug.Log("Found unlocked.bin");
            }
        }

        Debug.Log("PULSAR IsInternalBuild: " + IsInternalBuild);
        Debug.Log("PULSAR IsUnlockedBuild: " + IsUnlockedBuild);

        // Reports the running version as a custom Unity Analytics event.
        AnalyticsEvent.Custom("pulsar_version", new Dictionary<string, object>() { { "version", VersionString.ToString() } });

    }

    private static bool MyRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Packs r, g, b and a as four 4-byte floats into 16 bytes. The index moves through 0, 4, 8, 12
    /// and ends at 16. DeserializeColor must read the fields in this same order.
    /// </summary>
    private static Byte[] SerializeColor(System.Object customobject)
    {
        Color c = (Color)customobject;
        byte[] retVal = new byte[4 * 4];

        int index = 0;
        Protocol.Serialize(c.r, retVal, ref index);
        Protocol.Serialize(c.g, retVal, ref index);
        Protocol.Serialize(c.b, retVal, ref index);
        Protocol.Serialize(c.a, retVal, ref index);
        return retVal;
    }

    /// <summary>
    /// Reads the four floats back in r, g, b, a order from the start of the array. It expects the
    /// 16-byte layout that SerializeColor writes.
    /// </summary>
    private static System.Object DeserializeColor(byte[] bytes)
    {
        Color retVal = new Color();

        int index = 0;
        Protocol.Deserialize(out retVal.r, bytes, ref index);
        Protocol.Deserialize(out retVal.g, bytes, ref index);
        Protocol.Deserialize(out retVal.b, bytes, ref index);
        Protocol.Deserialize(out retVal.a, bytes, ref index);

        return retVal;
    }

    /// <summary>
    /// Loops forever, calling SendStatEvent every 120 seconds, until the coroutine is stopped or
    /// this object is destroyed.
    /// </summary>
    IEnumerator SendStatUpdateEvents()
    {

        while (true)
        {
            yield return new WaitForSeconds(120f);
            SendStatEvent("StatUpdate","");
        }


    }

    private IEnumerator WaitForUpdatesRequest(WWW www)
    {
        yield return www;
        if (www != null)
        {
            if (www.error == null)
            {

                XmlDocument doc = new XmlDocument();
                // With a null XmlResolver, the parser does not fetch external DTDs or entities
                // named in the feed.
                doc.XmlResolver = null;
                doc.LoadXml(www.text);
                if (doc.DocumentElement != null)
                {
                    XmlAttribute upd = doc.DocumentElement.GetAttributeNode("nextUpdate");
                    XmlAttribute upd_name = doc.DocumentElement.GetAttributeNode("nextUpdateName");
                    if (upd != null)
                    {
                        DateTime parseDate;
                        if (DateTime.TryParse(upd.Value, out parseDate))
                        {
                            // Shows the parsed nextUpdate time plus 20 hours. If the attribute
                            // exists but cannot be parsed, the time becomes DateTime.MinValue; if
                            // the attribute is absent, the old value is kept.
                            MainMenu.NextUpdateDateTime = parseDate.AddHours(20.0d);
                        }
                        else
                        {
                            MainMenu.NextUpdateDateTime = DateTime.MinValue;
                        }
                    }
                    if( upd_name != null)
                    {
                        MainMenu.NextUpdateName = upd_name.Value;
                    }
                    else
                    {
                        MainMenu.NextUpdateName = "next update";
                    }
                    // Cleared before any entries are added, so a repeated fetch replaces the list
                    // instead of adding duplicates.
                    MainMenu.ClearUpdates();
                    foreach (XmlNode node in doc.DocumentElement)
                    {
                        if (node.Name == "update")
                        {
                            XmlNode id = node.Attributes.GetNamedItem("id");
                            if (id != null)
                            {
                                // Each "update" element needs an "id". If AddUpdate returns null,
                                // that element's children are skipped. Feature and fix entries
                                // accumulate, while a later youtube or releaseNotesUrl child
                                // overwrites an earlier one.
                                UpdateData update = MainMenu.AddUpdate(id.Value);
                                if (update != null)
                                {
                                    foreach (XmlNode updateNode in node)
                                    {
                                        if (updateNode.Name == "feature")
                                        {
                                            update.Features.Add(updateNode.InnerText);
                                        }
                                        else if (updateNode.Name == "fix")
                                        {
                                            update.Fixes.Add(updateNode.InnerText);
                                        }
                                        else if (updateNode.Name == "youtube")
                                        {
                                            update.YouTubeURL = updateNode.InnerText;
                                        }
                                        else if (updateNode.Name == "releaseNotesUrl")
                                        {
                                            update.ReleaseNotesURL = updateNode.InnerText;
                                        }
                                    }
                                }
                            }
                        }
                        else if (node.Name == "vs")
                        {
                            XmlNode region = node.Attributes.GetNamedItem("region");
                            XmlNode ip = node.Attributes.GetNamedItem("ip");
                            XmlNode resID = node.Attributes.GetNamedItem("resID");
                            // All three attributes are required, or the "vs" element is ignored.
                            if (region != null && ip != null && resID != null)
                            {
                                VoiceChatServer serv = GetOrCreateVCSForRegion(region.InnerText);
                                serv.IP = ip.InnerText;
                                int resetCount = int.Parse(resID.InnerText);
                                if (serv.RestartCount == -1)
                                {
                                    // if we already loaded a reset counter from disk use that before overwriting
                                    serv.RestartCount = resetCount;
                                }
                                // A higher restart count from the feed marks the server for
                                // restart. For example, stored 3 and feed 4 set NeedsRestart and
                                // store 4. A new server at -1 just takes 4 and is not flagged.
                                if (serv.RestartCount < resetCount)
                                {
                                    serv.NeedsRestart = true;
                                }
                                serv.RestartCount = resetCount;
                            }
                        }
                    }
                }            
            }
        }
        // Cleared on every path that gets this far, so another update request can be sent.
        sentForUpdates = false;
    }

    /// <summary>
    /// Waits inDelay scaled seconds (default 1) before pushing a PLErrorMessageMenu onto the main
    /// menu through Instance.
    /// </summary>
    public IEnumerator AddErrorMsgMenu(string inMsg, float inDelay = 1f)
    {
        yield return new WaitForSeconds(inDelay);
        Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(inMsg));
    }

    // BEGIN DEBUGGING CHEAT FUNCTIONS

    // visit a random system owned by a certain faction ID
    private void WarpToRandomofFaction(int inFactionID)
    {
        // Does nothing unless the galaxy and the server exist.
        if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null)
        {
            const int kSuperBigNumberOfLoops = 8;
            int toIndex = -1;
            // Makes Count × 8 random draws of keys in [0, Count × 2), since sector keys need not
            // be contiguous. With 100 sectors, that is 800 draws over keys 0–199. It takes the
            // first sector of the wanted faction that is not the current hub. If no draw matches,
            // toIndex stays -1 and no warp is sent.
            for (int i = 0; i < PLGlobal.Instance.Galaxy.AllSectorInfos.Count * kSuperBigNumberOfLoops; i++)
            {
                int newToIndex = UnityEngine.Random.Range(0, (PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 2));
                if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(newToIndex))
                {
                    PLSectorInfo theSectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[newToIndex];
                    if (theSectorInfo != null)
                        if (theSectorInfo.MySPI.Faction == inFactionID)
                            if (theSectorInfo.ID != PLServer.Instance.GetCurrentHubID())
                            {
                                toIndex = newToIndex;
                                break;
                            }
                }
            }
            if (toIndex != -1)
            {
                // Tells every client to warp the player ship to the chosen sector. The arguments
                // are the ship ID, the target key, the estimated server time and -1.
                PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[] { PLEncounterManager.Instance.PlayerShip.ShipID, toIndex, PLServer.Instance.GetEstimatedServerMs(), -1 });
            }
        }
    }

    /// <summary>
    /// Returns a new list on each call. Factions 0–3 each add their own group of 4, 3, 2 and 9
    /// types; -1 adds all four groups in that order, 18 types in total. Any other faction ID
    /// returns an empty list.
    /// </summary>
    public static List<EShipType> GetBoardableShipTypesForFactionID(int faction = -1)
    {
        List<EShipType> shipTypes = new List<EShipType>();

        if (faction == -1 || faction == 0)
        {
            // player faction ship types
            shipTypes.Add(EShipType.E_INTREPID);
            shipTypes.Add(EShipType.E_INTREPID_SC);
            shipTypes.Add(EShipType.E_ROLAND);
            shipTypes.Add(EShipType.E_OUTRIDER);
        }
        if (faction == -1 || faction == 1)
        {
            // vanguard faction ship types
            shipTypes.Add(EShipType.E_CARRIER);
            shipTypes.Add(EShipType.E_ALCHEMIST);
            shipTypes.Add(EShipType.E_STARGAZER);
        }
        if (faction == -1 || faction == 2)
        {
            // marauders faction ship types
            shipTypes.Add(EShipType.E_WDCRUISER);
            shipTypes.Add(EShipType.E_DESTROYER);
        }
        if (faction == -1 || faction == 3)
        {
            // fluffy faction ship types
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL1);
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL2);
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL3);
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL4);
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL5);
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL6);
            shipTypes.Add(EShipType.E_FLUFFY_RIVAL_GENERIC);
            shipTypes.Add(EShipType.E_FLUFFY_DELIVERY);
            shipTypes.Add(EShipType.E_FLUFFY_TWO);
        }

        return shipTypes;
    }
}
