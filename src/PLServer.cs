/*
 * Keeps shared game-session state and routes ship-log messages, dialogue-actor records, ID lookups
 * and data-fragment tracking between the master client and the other clients. Each AddToShipLog
 * variant either queues a message object on the master client or renders it at once on this
 * machine. The Client* RPCs localize the text, fill [STRn] placeholders and prepend color-tagged
 * lines to two parallel log strings. Dialogue actors are found or created in AllPDAs. A client
 * asks the master for a lookup by RPC, and the master answers only that client with the lines
 * already shown. Static helpers search the global collections by ID and return null when nothing
 * matches.
 */
using System;
using Photon;
using UnityEngine;
using System.Linq;
using System.Collections;
using Steamworks;
using System.Timers;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Random = System.Random;

public partial class PLServer : PLServerBase
{
	
	/// <summary>
	/// Single shared reference used by the static helpers below. GetPSIWithShipType reads it
	/// without a null check, while the other helpers return a default when it is null.
	/// </summary>
	public static PLServer Instance;
	
	private PLPersistantShipInfo psPSI;

	public int ServerFireIDCounter;
	public int ServerProjIDCounter;
	public int PawnInvItemIDCounter;
	public int TraderIDCounter;
	public int PawnBaseIDCounter;
	public int CrewIDCounter;

	/// <summary>
	/// On non-master clients these are written only by ClientRecieveVoiceChatPassword; the master
	/// keeps its own values.
	/// </summary>
	public ObscuredString VoiceChatChannelName;
	public ObscuredString VoiceChatPassword;

	public ObscuredFloat Playtime;
	public ObscuredBool NonExpertAtAnyTimeFlag = false;

	public ObscuredInt EnemyKills = 0;
	public ObscuredInt NumJumps = 0;

	public int RacesWonBitfield;
	public int RacesLostBitfield;
	public int RacesStartedBitfield;
	public float LocalCachedPlayerByClass_LastChangedTime = 0f;

	[PunRPC]
	public void RequestProtectionHash(int clientProtectionHash, PhotonMessageInfo pmi)
	{
	}

	[PunRPC]
	public void GetProtectionHash(int hash, int returnedClientHash, PhotonMessageInfo pmi)
	{
	}

	private bool ShowDebugInfo;

    /// <summary>
    /// Does a linear search of AllPDAs, and on a miss creates, registers and returns a new entry,
    /// so the result is never null. Two calls with the same ActorID and NPCName share one entry.
    /// </summary>
    public PLPersistantDialogueActorNPC GetPDAForNPC(string ActorID, string NPCName)
    {
        // Check for existing PDA
        foreach (PLPersistantDialogueActor pda in AllPDAs)
        {
            // A match needs both the actor ID and, below, the NPC name. The same ActorID with a
            // different NPCName gets its own entry.
            if (pda != null && pda.DialogueActorID == ActorID)
            {
                // An entry of another subtype with the same actor ID, such as a ship actor, is
                // skipped, and a separate NPC entry is created for it.
                if (pda is PLPersistantDialogueActorNPC)
                {
                    PLPersistantDialogueActorNPC pdaNPC = pda as PLPersistantDialogueActorNPC;
                    if (pdaNPC != null && pdaNPC.NPCName == NPCName)
                        return pdaNPC;
                }
            }
        }

        // Create a new PDA
        PLPersistantDialogueActorNPC persistantDialogueActorNpc = new PLPersistantDialogueActorNPC();
        persistantDialogueActorNpc.DialogueActorID = ActorID;
        persistantDialogueActorNpc.NPCName = NPCName;

        // Determine if pda actor is hostile by default
        ActorTypeData atd = PLCampaignIO.Instance.GetActorTypeData(ActorID);
        // If the campaign has no type data for this actor, Hostile keeps the value the new object
        // starts with.
        if (atd != null)
            persistantDialogueActorNpc.Hostile = atd.HostileByDefault;

        // Add to the list
        AllPDAs.Add(persistantDialogueActorNpc);

        // The entry is already in AllPDAs, so the next call with the same pair finds it instead of
        // adding a duplicate.
        return persistantDialogueActorNpc;
    }

    /// <summary>
    /// Writes one log line for each non-null parameter whose runtime type equals one of the listed
    /// obscured types. Other types and null entries produce no output, and the array itself is not
    /// changed.
    /// </summary>
    public static void DebugLog_DetectObscuredVariables(ref object[] parameters)
    {
        foreach (var param in parameters)
        {
            if (param != null)
            {
                Type pT = param.GetType();

                // The comparison uses exact type equality, so the branch order does not affect
                // which message is printed.
                if (pT == typeof(ObscuredBool))
                    Debug.Log("ObscuredBool RPC Sent");
                else if (pT == typeof(ObscuredByte))
                    Debug.Log("ObscuredByte RPC Sent");
                else if (pT == typeof(ObscuredChar))
                    Debug.Log("ObscuredChar RPC Sent");
                else if (pT == typeof(ObscuredDecimal))
                    Debug.Log("ObscuredDecimal RPC Sent");
                else if (pT == typeof(ObscuredDouble))
                    Debug.Log("ObscuredDouble RPC Sent");
                else if (pT == typeof(ObscuredFloat))
                    Debug.Log("ObscuredFloat RPC Sent");
                else if (pT == typeof(ObscuredInt))
                    Debug.Log("ObscuredInt RPC Sent");
                else if (pT == typeof(ObscuredLong))
                    Debug.Log("ObscuredLong RPC Sent");
                else if (pT == typeof(ObscuredQuaternion))
                    Debug.Log("ObscuredQuaternion RPC Sent");
                else if (pT == typeof(ObscuredSByte))
                    Debug.Log("ObscuredSByte RPC Sent");
                else if (pT == typeof(ObscuredShort))
                    Debug.Log("ObscuredShort RPC Sent");
                else if (pT == typeof(ObscuredString))
                    Debug.Log("ObscuredString RPC Sent");
                else if (pT == typeof(ObscuredUInt))
                    Debug.Log("ObscuredUInt RPC Sent");
                else if (pT == typeof(ObscuredULong))
                    Debug.Log("ObscuredULong RPC Sent");
                else if (pT == typeof(ObscuredUShort))
                    Debug.Log("ObscuredUShort RPC Sent");
                else if (pT == typeof(ObscuredVector2))
                    Debug.Log("ObscuredVector2 RPC Sent");
                else if (pT == typeof(ObscuredVector2Int))
                    Debug.Log("ObscuredVector2Int RPC Sent");
                else if (pT == typeof(ObscuredVector3))
                    Debug.Log("ObscuredVector3 RPC Sent");
                else if (pT == typeof(ObscuredVector3Int))
                    Debug.Log("ObscuredVector3Int RPC Sent");
            }
        }
    }

    /// <summary>
    /// On the non-local path only the master client builds and queues an entry, so a non-master
    /// call with addOnlyLocally false does nothing. On the local path the text is rendered at once.
    /// Source, dest, turretID and dmg are then dropped, because the client renderer takes only text
    /// and color.
    /// </summary>
    public void AddToShipLog_ThreeString(string type, string msg, Color color, bool addOnlyLocally = false, string inString0 = "", string inString1 = "", string inString2 = "", 
        PLShipInfoBase source = null, 
        PLShipInfoBase dest = null, 
        int turretID = -1, 
        int dmg = 0)
    {
        if (!addOnlyLocally)
        {
            // This is the only check that stops non-master clients from filling the queue.
            if (PhotonNetwork.isMasterClient)
            {
                PLServer.ShipLogQueueMsg_ThreeString shipLogQueueMsgThreeString = new PLServer.ShipLogQueueMsg_ThreeString();
                shipLogQueueMsgThreeString.Type = type;
                shipLogQueueMsgThreeString.Msg = msg;
                shipLogQueueMsgThreeString.Color = color;
                shipLogQueueMsgThreeString.Optional_Source = source;
                shipLogQueueMsgThreeString.Optional_Dest = dest;
                shipLogQueueMsgThreeString.Optional_TurretID = turretID;
                shipLogQueueMsgThreeString.Optional_Damage = dmg;
                shipLogQueueMsgThreeString.String0 = inString0;
                shipLogQueueMsgThreeString.String1 = inString1;
                shipLogQueueMsgThreeString.String2 = inString2;
                this.ShipLogThreeStringQueue.Add(shipLogQueueMsgThreeString);
            }
        }
        else
        {
            // The placeholders are filled with the raw strings. Only msg is localized.
            this.ClientAddToShipLog_ThreeString(type, msg, color, inString0, inString1, inString2);
        }
	}

    /// <summary>
    /// Works like AddToShipLog_ThreeString, with one more substitution string. It uses
    /// ShipLogFourStringQueue, and the local path also replaces [STR3].
    /// </summary>
    public void AddToShipLog_FourString(string type, string msg, Color color, bool addOnlyLocally = false, string inString0 = "", string inString1 = "", string inString2 = "", string inString3 = "",
        PLShipInfoBase source = null,
        PLShipInfoBase dest = null,
        int turretID = -1,
        int dmg = 0)
    {
        if (!addOnlyLocally)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PLServer.ShipLogQueueMsg_FourString shipLogQueueMsgFourString = new PLServer.ShipLogQueueMsg_FourString();
                shipLogQueueMsgFourString.Type = type;
                shipLogQueueMsgFourString.Msg = msg;
                shipLogQueueMsgFourString.Color = color;
                shipLogQueueMsgFourString.Optional_Source = source;
                shipLogQueueMsgFourString.Optional_Dest = dest;
                shipLogQueueMsgFourString.Optional_TurretID = turretID;
                shipLogQueueMsgFourString.Optional_Damage = dmg;
                shipLogQueueMsgFourString.String0 = inString0;
                shipLogQueueMsgFourString.String1 = inString1;
                shipLogQueueMsgFourString.String2 = inString2;
                shipLogQueueMsgFourString.String3 = inString3;
                this.ShipLogFourStringQueue.Add(shipLogQueueMsgFourString);
            }
        }
        else
        {
            this.ClientAddToShipLog_FourString(type, msg, color, inString0, inString1, inString2, inString3);
        }
	}

    /// <summary>
    /// Takes the same arguments as AddToShipLog_ThreeString but uses a separate queue. On the local
    /// path inString0 is localized as well as msg, while inString1 and inString2 stay as given.
    /// </summary>
    public void AddToShipLog_ThreeString_LocalizeStringOne(string type, string msg, Color color, bool addOnlyLocally = false, string inString0 = "", string inString1 = "", string inString2 = "",
        PLShipInfoBase source = null,
        PLShipInfoBase dest = null,
        int turretID = -1,
        int dmg = 0)
    {
        if (!addOnlyLocally)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PLServer.ShipLogQueueMsg_ThreeString shipLogQueueMsgThreeString = new PLServer.ShipLogQueueMsg_ThreeString();
                shipLogQueueMsgThreeString.Type = type;
                shipLogQueueMsgThreeString.Msg = msg;
                shipLogQueueMsgThreeString.Color = color;
                shipLogQueueMsgThreeString.Optional_Source = source;
                shipLogQueueMsgThreeString.Optional_Dest = dest;
                shipLogQueueMsgThreeString.Optional_TurretID = turretID;
                shipLogQueueMsgThreeString.Optional_Damage = dmg;
                shipLogQueueMsgThreeString.String0 = inString0;
                shipLogQueueMsgThreeString.String1 = inString1;
                shipLogQueueMsgThreeString.String2 = inString2;
                this.ShipLogThreeStringOneLocalizedQueue.Add(shipLogQueueMsgThreeString);
            }
        }
        else
        {
            this.ClientAddToShipLog_ThreeString_OneStringLocalized(type, msg, color, inString0, inString1, inString2);
        }
    }

    /// <summary>
    /// Single-substitution form whose local path localizes the inserted string as well as the
    /// message.
    /// </summary>
    public void AddToShipLog_OneStringLocalized(string type, string msg, Color color, bool addOnlyLocally = false, string inString0 = "",
        PLShipInfoBase source = null,
        PLShipInfoBase dest = null,
        int turretID = -1,
        int dmg = 0)
    {
        if (!addOnlyLocally)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PLServer.ShipLogQueueMsg_OneString shipLogQueueMsgOneString = new PLServer.ShipLogQueueMsg_OneString();
                shipLogQueueMsgOneString.Type = type;
                shipLogQueueMsgOneString.Msg = msg;
                shipLogQueueMsgOneString.Color = color;
                shipLogQueueMsgOneString.Optional_Source = source;
                shipLogQueueMsgOneString.Optional_Dest = dest;
                shipLogQueueMsgOneString.Optional_TurretID = turretID;
                shipLogQueueMsgOneString.Optional_Damage = dmg;
                shipLogQueueMsgOneString.String0 = inString0;
                this.ShipLogOneStringLocalizedQueue.Add(shipLogQueueMsgOneString);
            }
        }
        else
        {
            this.ClientAddToShipLog_OneStringLocalized(type, msg, color, inString0);
        }
    }

    /// <summary>
    /// Single-substitution form that inserts inString0 without localizing it.
    /// </summary>
    public void AddToShipLog_OneString(string type, string msg, Color color, bool addOnlyLocally = false, string inString0 = "", 
		PLShipInfoBase source = null,
		PLShipInfoBase dest = null,
		int turretID = -1,
		int dmg = 0)
	{
        if (!addOnlyLocally)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PLServer.ShipLogQueueMsg_OneString shipLogQueueMsgOneString = new PLServer.ShipLogQueueMsg_OneString();
                shipLogQueueMsgOneString.Type = type;
                shipLogQueueMsgOneString.Msg = msg;
                shipLogQueueMsgOneString.Color = color;
                shipLogQueueMsgOneString.Optional_Source = source;
                shipLogQueueMsgOneString.Optional_Dest = dest;
                shipLogQueueMsgOneString.Optional_TurretID = turretID;
                shipLogQueueMsgOneString.Optional_Damage = dmg;
                shipLogQueueMsgOneString.String0 = inString0;
                this.ShipLogOneStringQueue.Add(shipLogQueueMsgOneString);
            }
        }
        else
            this.ClientAddToShipLog_OneString(type, msg, color, inString0);
	}

    /// <summary>
    /// Entry point with no substitution strings. The local path localizes msg and renders it with
    /// no [STRn] replacement.
    /// </summary>
    public void AddToShipLog(string type, string msg, Color color, bool addOnlyLocally = false,
		PLShipInfoBase source = null,
		PLShipInfoBase dest = null,
		int turretID = -1,
		int dmg = 0)
	{
        if (!addOnlyLocally)
        {
            if (PhotonNetwork.isMasterClient)
            {
                PLServer.ShipLogQueueMsg shipLogQueueMsg = new PLServer.ShipLogQueueMsg();
                shipLogQueueMsg.Type = type;
                shipLogQueueMsg.Msg = msg;
                shipLogQueueMsg.Color = color;
                shipLogQueueMsg.Optional_Source = source;
                shipLogQueueMsg.Optional_Dest = dest;
                shipLogQueueMsg.Optional_TurretID = turretID;
                shipLogQueueMsg.Optional_Damage = dmg;
                this.ShipLogQueue.Add(shipLogQueueMsg);
            }
        }
        else
        {
            this.ClientAddToShipLogLocalize(type, msg, color);
        }
    }

    /// <summary>
    /// The template is localized before substitution, so the localized text must itself contain
    /// [STR0] to [STR3]. For example, a localized "[STR0] hit [STR1]" with "Alpha" and "Beta" gives
    /// "Alpha hit Beta". Substituted values are inserted as given.
    /// </summary>
    [PunRPC]
    public virtual void ClientAddToShipLog_FourString(string type, string msg, Color color, string inString0, string inString1, string inString2, string inString3)
    {
        msg = PLLocalize.Localize(msg);
        // Each Replace swaps every occurrence of its placeholder, so a tag used twice is filled
        // twice. A placeholder missing from the localized text is simply ignored.
        this.ClientAddToShipLog(type, msg.Replace("[STR0]", inString0).Replace("[STR1]", inString1).Replace("[STR2]", inString2).Replace("[STR3]", inString3), color);
    }

    [PunRPC]
    public virtual void ClientAddToShipLog_ThreeString(string type, string msg, Color color, string inString0, string inString1, string inString2)
    {
        msg = PLLocalize.Localize(msg);
        this.ClientAddToShipLog(type, msg.Replace("[STR0]", inString0).Replace("[STR1]", inString1).Replace("[STR2]", inString2), color);
    }

    [PunRPC]
    public virtual void ClientAddToShipLog_ThreeString_OneStringLocalized(string type, string msg, Color color, string inString0, string inString1, string inString2)
    {
        msg = PLLocalize.Localize(msg);
        // Only the first substitution string goes through localization. The second and third are
        // inserted verbatim.
        inString0 = PLLocalize.Localize(inString0);
        this.ClientAddToShipLog(type, msg.Replace("[STR0]", inString0).Replace("[STR1]", inString1).Replace("[STR2]", inString2), color);
    }

    [PunRPC]
    public virtual void ClientAddToShipLog_OneString(string type, string msg, Color color, string inString)
    {
        msg = PLLocalize.Localize(msg);
        this.ClientAddToShipLog(type, msg.Replace("[STR0]", inString), color);
    }

    [PunRPC]
    public virtual void ClientAddToShipLog_OneStringLocalized(string type, string msg, Color color, string inString)
    {
        msg = PLLocalize.Localize(msg);
        // Both the template and the single inserted value are localized before substitution.
        inString = PLLocalize.Localize(inString);
        this.ClientAddToShipLog(type, msg.Replace("[STR0]", inString), color);
    }

	[PunRPC]
	public virtual void ClientAddToShipLogLocalize(string type, string msg, Color color)
	{
        msg = PLLocalize.Localize(msg);
        this.ClientAddToShipLog(type, msg, color);
	}

	/// <summary>
	/// Builds two aligned columns: ShipLog holds the colored [type] tags and ShipLogRight the
	/// colored message text. Each entry adds one newline to each column, so line i of one matches
	/// line i of the other, provided msg holds no newline of its own.
	/// </summary>
	[PunRPC]
	public virtual void ClientAddToShipLog(string type, string msg, Color color)
	{
		string text = string.Empty;
		text = string.Concat(new string[]
		{
			"<color='#",
			PLPlayer.ColorToHex(color),
			"'>[",
			type,
			"]</color>\n"
		});
		string text2 = string.Empty;
		text2 = string.Concat(new string[]
		{
			"<color='#",
			PLPlayer.ColorToHex(color),
			"'>",
			msg,
			" </color>\n"
		});
        // Prepending keeps the newest entry at the top of both columns.
        ShipLog = text + ShipLog;
        ShipLogRight = text2 + ShipLogRight;
        // Every line ends with '\n', so Split returns one extra empty element. With 249 entries
        // there are 250 elements and no trim. With 250 entries there are 251 elements, and the log
        // is rebuilt from the first 250, which loses nothing. After that each new entry trims the
        // oldest, holding the log at 250 entries.
        string[] array = ShipLog.Split(new char[] { '\n' });
        if (array.Length > 250)
        {
            // Indexing array2 with the same i relies on ShipLogRight having at least as many lines
            // as ShipLog. The one-newline-per-entry rule keeps that true.
            string[] array2 = ShipLogRight.Split(new char[] { '\n' });
            ShipLog = "";
            ShipLogRight = "";
            for (int i = 0; i < 250; i++)
            {
                ShipLog += array[i] + "\n";
                ShipLogRight += array2[i] + "\n";
            }
        }
        // Entries typed "REP" are also put at the front of the network manager's console text.
        // They use the localized, substituted message without color markup.
        if (type == "REP")
        {
            PLNetworkManager.Instance.ConsoleText.Insert(0, msg);
        }
	}

	public int ServerTagIDCounter;
	public int MsOffsetDueToPause = 0;

	public const int FBCampaign_ContestTargetBiscuitCount = 5000;
	public ObscuredInt CurrentUpgradeMats;
	public ObscuredInt TotalSectorCount;
	public PLRand GalaxyRandomGen;

    public void SetProcessedChaosLevel(float inChaosLevel)
        {
            ProcessedChaosLevel = inChaosLevel;
        }

	/// <summary>
	/// Returns one more than the highest SubHubID among the other ships that have a MyTLI, ignoring
	/// inShip's own value. For example, if other ships use 0 and 3 the result is 4, not the gap at
	/// 1. With no other ships the result is 0. The result is -1 when there is no encounter manager.
	/// </summary>
	public int GetLowestAvailableSubhubIDForShip(PLShipInfo inShip)
	{
		if (PLEncounterManager.Instance != null)
		{
			int num = -1;
			foreach (var pair in PLEncounterManager.Instance.AllShips)
			{
				var si = pair.Value;
				PLShipInfo plShipInfo = si as PLShipInfo;
				if (plShipInfo != null && plShipInfo.MyTLI != null && !(plShipInfo == inShip) && plShipInfo.MyTLI.SubHubID > num)
				{
					num = plShipInfo.MyTLI.SubHubID;
				}
			}
			return num + 1;
		}
		return -1;
	}

    /// <summary>
    /// Linear search that returns the first crew with the matching CrewID. It returns null when
    /// there is no Instance or no match.
    /// </summary>
    public static PLCrew GetCrewWithID(int inID)
    {
        if (Instance != null)
        {
            foreach (PLCrew target in Instance.AllCrews)
            {
                if (target != null && target.CrewID == inID)
                {
                    return target;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// An ID of -1 never matches. The search also needs a current game and a pawn-base list, and
    /// compares against CombatTargetID.
    /// </summary>
    public static PLPawnBase GetPawnBaseWithID(int inID)
    {
        if (inID != -1 && PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null && PLGameStatic.Instance.AllPawnBases != null)
        {
            foreach (PLPawnBase target in PLGameStatic.Instance.AllPawnBases)
            {
                if (target != null && target.CombatTargetID == inID)
                {
                    return target;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first persistent ship info of the given type in AllPSIs order, or null if none
    /// matches.
    /// </summary>
    public static PLPersistantShipInfo GetPSIWithShipType(EShipType type)
    {
        foreach (PLPersistantShipInfo psi in Instance.AllPSIs)
        {
            if (psi != null && psi.Type == type)
                return psi;
        }
        return null;
    }

    /// <summary>
    /// Walks the encounter instances, resolves each one's sector, and returns Visited for the first
    /// sector whose VisualIndication matches. The search stops there, so if that sector is
    /// unvisited the result is false even when a later matching sector was visited. It also returns
    /// false when no sector matches.
    /// </summary>
    public static bool DoesPEIOfTypeExist_AndBeenVisited(ESectorVisualIndication type)
    {
        foreach (var pair in PLEncounterManager.Instance.AllPersistantEncounterInstances)
        {
            if (pair.Value != null)
            {
                int id = pair.Value.GetSectorID();
                if (PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(id))
                {
                    PLSectorInfo si = PLGlobal.Instance.Galaxy.AllSectorInfos[id];
                    if (si != null)
                    {
                        if (si.VisualIndication == type)
                        {
                            return si.Visited;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The master client ignores this so its own channel and password are not overwritten. Other
    /// clients store what they receive.
    /// </summary>
    [PunRPC]
	public void ClientRecieveVoiceChatPassword(string vsChannel, string vsPass)
	{
		if (PhotonNetwork.isMasterClient)
			return;
		VoiceChatChannelName = vsChannel;
		VoiceChatPassword = vsPass;
    }

    /// <summary>
    /// Returns the first combat target in AllCombatTargets with the matching ID. An ID of -1
    /// returns null immediately.
    /// </summary>
    public static PLCombatTarget GetCombatTargetWithID(int inID)
    {
        if (inID == -1)
        {
            return null;
        }

        if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null && PLGameStatic.Instance.AllPawnBases != null)
        {
            foreach (var AllCombatTarget in PLGameStatic.Instance.AllCombatTargets)
            {
                if (AllCombatTarget != null && AllCombatTarget.CombatTargetID == inID)
                {
                    return AllCombatTarget;
                }
            }
        }
        return null;
    }

    public static PLSectorInfo GetSectorWithID(int inID)
    {
        if (inID == -1)
        {
            return null;
        }

        // Checking ContainsKey first returns null for an unknown ID instead of letting the indexer
        // throw.
        if (!PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(inID))
            return null;

        return PLGlobal.Instance.Galaxy.AllSectorInfos[inID];
    }

    public List<string> NPCNames
    {
        get
        {
            return m_NPCNames;
        }
        set
        {
            m_NPCNames = value;
        }
    }


    private PLMarkovStringGenerator m_CUShipNameGenerator;
    public PLMarkovStringGenerator CUShipNameGenerator
    {
        get
        {
            return m_CUShipNameGenerator;
        }
        set
        {
            m_CUShipNameGenerator = value;
        }
    }

    private PLMarkovStringGenerator m_WDShipNameGenerator;
    public PLMarkovStringGenerator WDShipNameGenerator
    {
        get
        {
            return m_WDShipNameGenerator;
        }
        set
        {
            m_WDShipNameGenerator = value;
        }
    }
    private PLMarkovStringGenerator m_AOGShipNameGenerator;
    public PLMarkovStringGenerator AOGShipNameGenerator
    {
        get
        {
            return m_AOGShipNameGenerator;
        }
        set
        {
            m_AOGShipNameGenerator = value;
        }
    }

    private float TimeLastHeartbeat;
    private const float HeartbeatTimer = 0.33f;
    public float LobbyPropertiesUpdateLastTime;
    private const float LobbyPropertiesUpdateTimer = 1.0f;

    private float LastQueueRPCUpdateTime;

    public float lifetime;
    public SaveGameData LatestSaveGameData;
    private int playerIDCounter;
    private int droppedPlayerItemIDCounter;
    public int BountyHuntersSpawned;
    public ObscuredInt CaptainsOrdersID;
    public PLPawnInventoryBase ResearchLockerInventory;

    #region Query Management

    /// <summary>
    /// Captures the sender from the message info so the coroutine can answer only the client that
    /// asked.
    /// </summary>
    [PunRPC]
    private void ClientAskForPDAInitialSetup_NPC(string inActorName, string inDisplayName, PhotonMessageInfo pmi)
    {
        base.StartCoroutine(this.Safe_ClientAskForPDAInitialSetup_NPC(inActorName, inDisplayName, pmi.sender));
    }

    /// <summary>
    /// Runs on the machine that received the request. It resolves, or creates, the NPC dialogue
    /// entry and sends its shown-line indices back to the sender.
    /// </summary>
    private IEnumerator Safe_ClientAskForPDAInitialSetup_NPC(string inActorName, string inDisplayName, PhotonPlayer inSender)
    {
        PLPersistantDialogueActorNPC pdaNPC = null;

        // GetPDAForNPC always returns an object, so this loop body runs once and the reply goes
        // out after a single 0.2 s wait.
        while (pdaNPC == null)
        {
            pdaNPC = GetPDAForNPC(inActorName, inDisplayName);
            yield return new WaitForSeconds(0.2f);
        }

        // The ObscuredInt list is converted to a plain int array for the RPC payload. The reply is
        // handled by GetPDAInitialSetup_NPC on the asking client.
        photonView.RPC("GetPDAInitialSetup_NPC", inSender, inActorName, inDisplayName, ObscuredIntListToIntArray(pdaNPC.LinesAleradyDisplayed));
        
    }

    /// <summary>
    /// Returns the custom order text for a valid index. A negative index, an index past the end or
    /// a missing Instance gives an empty string.
    /// </summary>
    public static string CustomCaptainsOrderText(int index)
    {
        if (Instance != null && index >= 0 && Instance.CustomCaptainOrders.Length > index)
        {
            return Instance.CustomCaptainOrders[index];
        }
        return "";
    }

    [PunRPC]
    private void ClientAskForPDAInitialSetup_Ship(string inActorName, string inShipName, PhotonMessageInfo pmi)
    {
        base.StartCoroutine(this.Safe_ClientAskForPDAInitialSetup_Ship(inActorName, inShipName, pmi.sender));
    }

    [PunRPC]
    private void Captain_SetCrewAllowanceEnabled(bool enabled)
    {
        CrewPurchaseLimitsEnabled = enabled;
    }

    /// <summary>
    /// Copies each element through its implicit conversion to int. An empty list gives an empty
    /// array, and the result has the same length and order as the list.
    /// </summary>
    public static int[] ObscuredIntListToIntArray(List<ObscuredInt> oInts)
    {
        int count = oInts.Count();
        int[] ints = new int[count];
        for (int i = 0; i < count; i++)
            ints[i] = oInts[i];

        return ints;
    }

    /// <summary>
    /// Returns a plain byte array of the same length and order, with each element converted
    /// implicitly.
    /// </summary>
    public static byte[] ObscuredByteArrayToByteArray(ObscuredByte[] oBytes)
    {
        int count = oBytes.Length;
        byte[] bytes = new byte[count];
        for (int i = 0; i < count; i++)
            bytes[i] = oBytes[i];

        return bytes;
    }

    /// <summary>
    /// Loads the prefab by resource path, places it at the given pose and attaches the warp-in
    /// sound event to the new object.
    /// </summary>
    [PunRPC]
    public void WarpInEffect(Vector3 pos, Quaternion rot)
    {
        GameObject warpOutObj = Instantiate(Resources.Load<GameObject>("Prefabs/WarpInEffect"), pos, rot) as GameObject;
        PLMusic.PostEvent("play_sx_ship_civiliantransport_warpin", warpOutObj);
    }

    /// <summary>
    /// Same as WarpInEffect, but with the warp-out prefab and sound.
    /// </summary>
    [PunRPC]
    public void WarpOutEffect(Vector3 pos, Quaternion rot)
    {
        GameObject warpOutObj = Instantiate(Resources.Load<GameObject>("Prefabs/WarpOutEffect"), pos, rot) as GameObject;
        PLMusic.PostEvent("play_sx_ship_civiliantransport_warpout", warpOutObj);
    }

    /// <summary>
    /// Reverse of ObscuredByteArrayToByteArray: each byte is wrapped into an ObscuredByte at the
    /// same index.
    /// </summary>
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredByte[] ByteArrayToObscuredByteArray(byte[] oBytes)
    {
        int count = oBytes.Length;
        ObscuredByte[] bytes = new ObscuredByte[count];
        for (int i = 0; i < count; i++)
            bytes[i] = oBytes[i];

        return bytes;
    }

    /// <summary>
    /// Ship counterpart of Safe_ClientAskForPDAInitialSetup_NPC. Because GetPDAForShip never
    /// returns null, it also replies after one 0.2 s wait.
    /// </summary>
    private IEnumerator Safe_ClientAskForPDAInitialSetup_Ship(string inActorName, string inShipName, PhotonPlayer inSender)
    {
        PLPersistantDialogueActorShip pdaShip = null;

        while (pdaShip == null)
        {
            pdaShip = GetPDAForShip(inActorName, inShipName);
            yield return new WaitForSeconds(0.2f);
        }

        photonView.RPC("GetPDAInitialSetup_Ship", inSender, inActorName, inShipName, ObscuredIntListToIntArray(pdaShip.LinesAleradyDisplayed));
    }

    /// <summary>
    /// Client side of the NPC setup exchange. It finds or creates the local entry, replaces its
    /// shown-line list with the indices sent by the master and marks setup complete.
    /// </summary>
    [PunRPC]
    public void GetPDAInitialSetup_NPC(string inActorName, string inDisplayName, int[] linesAlreadyDisplayed)
    {
        PLPersistantDialogueActorNPC pdaNPC = GetPDAForNPC(inActorName, inDisplayName);
        if (pdaNPC != null)
        {
            // The list is cleared first so the local entry ends up as an exact copy of the
            // master's list, with no duplicates from earlier local state.
            pdaNPC.LinesAleradyDisplayed.Clear();
            foreach (int index in linesAlreadyDisplayed)
                pdaNPC.LinesAleradyDisplayed.Add(index);

            pdaNPC.InitialSetupComplete = true;
        }
    }

    /// <summary>
    /// Ship counterpart of GetPDAInitialSetup_NPC. It overwrites the local shown-line list and sets
    /// InitialSetupComplete.
    /// </summary>
    [PunRPC]
    public void GetPDAInitialSetup_Ship(string inActorName, string inShipName, int[] linesAlreadyDisplayed)
    {
        PLPersistantDialogueActorShip pdaShip = GetPDAForShip(inActorName, inShipName);
        if (pdaShip != null)
        {
            pdaShip.LinesAleradyDisplayed.Clear();
            foreach (int index in linesAlreadyDisplayed)
                pdaShip.LinesAleradyDisplayed.Add(index);

            pdaShip.InitialSetupComplete = true;
        }
    }

    /// <summary>
    /// Same find-or-create rule as GetPDAForNPC, keyed by actor ID and ship name. It also reads
    /// default hostility from the actor type data.
    /// </summary>
    public PLPersistantDialogueActorShip GetPDAForShip(string ActorID, string ShipName)
    {
        // Check for existing PDA
        foreach (PLPersistantDialogueActor pda in AllPDAs)
        {
            if (pda != null && pda.DialogueActorID == ActorID)
            {
                if (pda is PLPersistantDialogueActorShip)
                {
                    PLPersistantDialogueActorShip pdaShip = pda as PLPersistantDialogueActorShip;

                    if (pdaShip != null && pdaShip.ShipName == ShipName)
                        return pdaShip;
                }
            }
        }

        // Create a new PDA
        PLPersistantDialogueActorShip persistantDialogueActorShip = new PLPersistantDialogueActorShip();
        persistantDialogueActorShip.DialogueActorID = ActorID;
        persistantDialogueActorShip.ShipName = ShipName;

        ActorTypeData atd = PLCampaignIO.Instance.GetActorTypeData(ActorID);
        if (atd != null)
            persistantDialogueActorShip.Hostile = atd.HostileByDefault;

        // Add to the list
        AllPDAs.Add(persistantDialogueActorShip);

        return persistantDialogueActorShip;
    }

    #endregion

    #region Fragment Management

    /// <summary>
    /// Counts only bits 0 through 15 of FragmentsCollected, so higher bits are not included. For
    /// example, a bitfield of 0b1011 gives 3.
    /// </summary>
    public int GetNumFragmentsCollected()
    {
        int numFrag = 0;
        for (int i = 0; i < 16; i++)
        {
            if (IsFragmentCollected(i))
                numFrag += 1;
        }
        return numFrag;
    }

    /// <summary>
    /// Each fragment ID maps to one bit. C# masks an int shift count to its low five bits, so an ID
    /// of 32 tests bit 0, the same bit as ID 0.
    /// </summary>
    public bool IsFragmentCollected(int id)
    {
        return (FragmentsCollected & (1 << id)) != 0;
    }

    /// <summary>
    /// Runs on every machine the RPC reaches and sets the fragment's bit locally. The early return
    /// keeps a repeated ID from sending the warning and log entry again.
    /// </summary>
    [PunRPC]
    public void CollectFragment(int id)
    {
        if (IsFragmentCollected(id))
            return;

        FragmentsCollected |= (1 << id);

        string title;
        string description;
        PLTabMenu.GetFragmentInfo(id, out title, out description);

        // Only the master broadcasts the crew warning and writes the log line. Because the caller
        // is the master, AddToShipLog queues the entry instead of rendering it locally.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("AddCrewWarningMeta", PhotonTargets.All, "DATA FRAGMENT COLLECTED", Color.white, 6, "FRG", id);
            AddToShipLog("FRG", "Gained " + title, Color.white);
        }
    }
    #endregion

    /// <summary>
    /// Runs the same setup as Unity's Awake when Photon initializes this object.
    /// </summary>
    private void OnPhotonInitialize()
    {
        this.Awake();
    }


    public ObscuredInt CrewFactionID;

    public ObscuredBool IsCrewRepRevealed;
    private bool localCaptainHasBeenSetup;

    private ObscuredBool longRangeCommsDisabled = false;

    private float LastNetworkStatDeltaUpdateTime;
    private float LastNetworkSendWarpDestTime;

    private bool SentVerificationMessage;

    private bool SentSteamAuthRequest;

    private static PLSectorInfo PLSectorInfo_CachedSector;

    public PLSpawner MyHunterSpawner;

    public SpawnParameter MyHunterSpawner_FactionParameter;

    public SpawnParameter MyHunterSpawner_RaceParameter;

    public SpawnParameter MyHunterSpawner_GenderParameter;

    public PLPersistantShipInfo BountyHunterInfo;

    public PLEncounterManager.ShipLayout BountyHunterLayout;

    [HideInInspector]
    public bool DrawNetworkStats;

    public bool GalaxyPathing_InProgress;

    private PhotonPlayer m_AIPriorityInfo_RequestingPlayer;
    private int m_AIPriorityInfo_TargetPlayerID;
    private float m_AIPriorityInfo_TimeRequested;

    private bool m_PlayerIDToAmmoTakenSinceWarpMap_NotificationSent;

    private byte m_Mode;

    public ObscuredBool BiscuitBombAvailable = false;
    public ObscuredBool IsReflection = false;
    public ObscuredBool IsReflection_FlipIsActiveLocal = false;

    public long ActiveChaosEvents;

    private float lastSendShipLogMsg;

    /// <summary>
    /// Checks every player's inventory, then every class locker, and returns true at the first item
    /// whose display name or Name equals inItemName. Player items are compared with
    /// GetItemName(true), and locker items with GetItemName(false). It returns false when there is
    /// no Instance.
    /// </summary>
    public static bool AnyPlayerHasItemOfName(string inItemName)
    {
        if (Instance == null)
            return false;

        foreach (PLPlayer player in Instance.AllPlayers)
        {
            if (player != null && player.MyInventory != null)
            {
                // GetAllItems returns a list of item lists, so two nested loops visit every item.
                // Null slots are skipped.
                List<List<PLPawnItem>> allItms = player.MyInventory.GetAllItems(false);
                foreach (List<PLPawnItem> itms in allItms)
                {
                    foreach (PLPawnItem itm in itms)
                    {
                        if (itm != null)
                        {
                            if (itm.GetItemName(true) == inItemName || itm.Name == inItemName)
                                return true;
                        }
                    }
                }
            }
        }

        foreach (PLServerClassInfo cInfo in Instance.ClassInfos)
        {
            if (cInfo != null)
            {
                List<List<PLPawnItem>> allClassItms = cInfo.ClassLockerInventory.GetAllItems(false);
                foreach (List<PLPawnItem> itms in allClassItms)
                {
                    foreach (PLPawnItem itm in itms)
                    {
                        if (itm != null)
                        {
                            if (itm.GetItemName(false) == inItemName || itm.Name == inItemName)
                                return true;
                        }
                    }
                }
            }
        }

        return false;
    }


    #region Researching Talents

    /// <summary>
    /// Pairs with JumpsNeededToResearchTalent, which holds the jump count tied to the talent
    /// selected here.
    /// </summary>
    public ETalents TalentToResearch;
    public ObscuredInt JumpsNeededToResearchTalent;

    #endregion

	public bool ClientHasStarmap;
	
	
	public bool ClientHasFullStarmap;

    private int m_ServerMs;
}
