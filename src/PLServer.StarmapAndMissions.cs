/*
 * Keeps the server's mission, talent and chaos-event state and replicates the galaxy starmap to
 * clients over Photon RPCs. Start seeds the state and launches long-running coroutines; talent
 * locks and active chaos events are each kept as one 64-bit mask. The mission queries scan
 * AllMissions by mission ID. Sector data travels as a packed int built by StarmapDataFromSector
 * and unpacked by ClientInitialGetSectorData and ClientUpdateSectorData. Per-player coroutines
 * first send a pass of sector fields, then resend them on a slower, throttled cycle, and apply the
 * updates through the ClientUpdate* RPCs.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class PLServer : PLServerBase
{
    /// <summary>
    /// Rebuilds the default talent mask, where a set bit means locked and a clear bit means
    /// unlocked, as IsTalentUnlocked reads it. It also clears the pending research target and its
    /// jump count.
    /// </summary>
    private void ResetTalentLockedStatus()
    {
        this.TalentToResearch = ETalents.MAX;
        this.JumpsNeededToResearchTalent = 0;
        this.TalentLockedStatus = 0L;
        // Every one of the 64 bits is written explicitly. After the loop exactly the 27 indices
        // listed in the condition are set. For example, index 10 sets bit value 1024, so
        // IsTalentUnlocked for talent 10 returns false until SetTalentAsUnlocked(10) clears that
        // bit.
        for (int i = 0; i < 64; i++)
        {
            if (i != 10 && i != 22 && i != 23 && i != 24 && i != 25 && i != 27 && i != 28 && i != 29 && i != 30 && i != 31 && i != 32 && i != 34 && i != 35 && i != 36 && i != 37 && i != 38 && i != 39 && i != 40 && i != 41 && i != 45 && i != 46 && i != 47 && i != 48 && i != 49 && i != 50 && i != 52 && i != 53)
            {
                long bit = 1L << i;
                this.TalentLockedStatus = (this.TalentLockedStatus & ~bit);
            }
            else
            {
                long bit2 = 1L << i;
                this.TalentLockedStatus = (this.TalentLockedStatus | bit2);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        // A blank persistent ship record, so the field is never null before real ship data is
        // assigned.
        this.psPSI = new PLPersistantShipInfo(EShipType.E_NONE, 3, null, 0, false, false, false, -1, -1);
        for (int i = 0; i < this.CustomCaptainOrders.Length; i++)
        {
            this.CustomCaptainOrders[i] = "";
        }
        // The research locker inventory is a component added to this object at runtime, so it
        // lives and is destroyed with the server object.
        this.ResearchLockerInventory = base.gameObject.AddComponent<PLPawnInventoryBase>();

        TextAsset textAsset = (TextAsset)Resources.Load("approved_npc_names");
        string str = textAsset.text;
        // If the asset's text comes back empty, the raw bytes are decoded with the platform
        // default encoding instead.
        if (str == "")
        {
            str = Encoding.Default.GetString(textAsset.bytes);
        }
        // Splitting only on '\n' keeps any '\r' on each name, and a trailing newline adds an empty
        // entry to NPCNames.
        string[] array = str.Split(new char[]
        {
            '\n'
        });
        foreach (string item in array)
        {
            this.NPCNames.Add(item);
        }

        // These coroutines run for the server object's whole lifetime. Most of them first wait
        // until the galaxy has sector infos.
        base.StartCoroutine(ChaosUpdate());
        base.StartCoroutine(GalaxyPathingBuilder());
        base.StartCoroutine(UpdateSectorInfoFromPEI());
        base.StartCoroutine(UpdateNewPlayerTalentsAndInventoryFromSaveData());
        for (int n = 0; n < 6; n++)
        {
            this.ResearchMaterials[n] = 0;
        }
        // Talents and chaos events are reset after the coroutines are started, but still in the
        // same Start call, before any coroutine can resume past its first yield.
        this.ResetTalentLockedStatus();
        this.ActiveChaosEvents = 0L;

        // Only the master client generates the voice chat credentials. 12 random bytes give a
        // 16-character Base64 password, and 10 bytes give a 16-character channel name ending in
        // "==". Other clients start with empty strings.
        if (PhotonNetwork.isMasterClient)
        {
            byte[] inData = new byte[12];
            byte[] inData2 = new byte[10];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(inData);
                rng.GetBytes(inData2);
            }
            this.VoiceChatPassword = Convert.ToBase64String(inData);
            this.VoiceChatChannelName = Convert.ToBase64String(inData2);
        }
        else
        {
            this.VoiceChatPassword = string.Empty;
            this.VoiceChatChannelName = string.Empty;
        }
    }

    /// <summary>
    /// Active chaos events are a bit mask indexed by the enum value. C# uses only the low 6 bits of
    /// a long shift count, so values outside 0..63 land on a lower bit.
    /// </summary>
    public bool IsChaosEventActive(EChaosEvent inChaosEvent)
    {
        long num = (int)inChaosEvent;
        long num2 = 1L << (int)num;
        return (this.ActiveChaosEvents & num2) != 0L;
    }

    /// <summary>
    /// Sets the event's bit. No call in this class clears a single event; Start zeroes the whole
    /// mask.
    /// </summary>
    public void SetChaosEventAsActive(int inChaosEvent)
    {
        long num = inChaosEvent;
        long num2 = 1L << (int)num;
        this.ActiveChaosEvents |= num2;
    }

    /// <summary>
    /// A talent counts as unlocked when its bit is clear. This is the inverse of the chaos-event
    /// convention.
    /// </summary>
    public bool IsTalentUnlocked(ETalents inTalent)
    {
        long num = (int)inTalent;
        long num2 = 1L << (int)num;
        return (this.TalentLockedStatus & num2) == 0L;
    }

    /// <summary>
    /// Clearing the bit unlocks the talent. Calling it again on an already unlocked talent changes
    /// nothing.
    /// </summary>
    public void SetTalentAsUnlocked(int inTalentID)
    {
        long num = inTalentID;
        long num2 = 1L << (int)num;
        this.TalentLockedStatus = (this.TalentLockedStatus & ~num2);
    }

    /// <summary>
    /// True only when no mission with this ID exists in AllMissions in any state, whether active,
    /// ended or abandoned.
    /// </summary>
    public bool HasYetToStartMissionWithID(int inID)
    {
        return !HasMissionWithID(inID);
    }

    /// <summary>
    /// Returns the first matching mission that is neither ended nor abandoned. An ended entry
    /// earlier in the list is skipped, so a later active entry with the same ID can still be found.
    /// </summary>
    public PLMissionBase GetActiveMissionWithID(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID && !m.Ended && !m.Abandoned)
            {
                return m;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry with this ID regardless of state, so with duplicate IDs the list
    /// order decides which one comes back.
    /// </summary>
    public PLMissionBase GetMissionWithID(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID)
            {
                return m;
            }
        }
        return null;
    }

    /// <summary>
    /// True if any entry with this ID has ended, even if another entry with the same ID is still
    /// active.
    /// </summary>
    public bool HasCompletedMissionWithID(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID && m.Ended)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasFailedMissionWithID(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID && m.Abandoned)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks only the objectives flag, so a mission whose objectives were completed still reports
    /// ready after it has ended.
    /// </summary>
    public bool IsMissionWithIDReadyToTurnIn(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID && m.m_ObjectivesAreCompleted)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasActiveMissionWithID(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID && !m.Ended && !m.Abandoned)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasMissionWithID(int inID)
    {
        foreach (PLMissionBase m in AllMissions)
        {
            if (m != null && m.MyMissionData != null && m.MyMissionData.MissionID == inID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A client calls this on the server to receive the random component choices; the reply is sent
    /// only to the sender.
    /// </summary>
    [PunRPC]
    public void RequestRandomCompInfo(PhotonMessageInfo pmi)
    {
        base.StartCoroutine(this.SafeSendClientAllRandomCompInfo(pmi.sender));
    }

    /// <summary>
    /// The first loop waits until the pickup list exists and is non-empty. The second polls every
    /// 0.1 s until at least one pickup has both a real PickupID and a chosen component. Then each
    /// set-up pickup is sent to the one player, spaced by 0.1 s plus the network instability delay.
    /// </summary>
    private System.Collections.IEnumerator SafeSendClientAllRandomCompInfo(PhotonPlayer inPlayer)
    {
        while (Application.isPlaying && (PLGameStatic.Instance == null || PLGameStatic.Instance.m_AllPickupRandomComponents == null || PLGameStatic.Instance.m_AllPickupRandomComponents.Count == 0))
        {
            yield return new WaitForSeconds(0.1f);
        }
        bool randomCompsHaveHashes = false;
        while (Application.isPlaying && randomCompsHaveHashes == false)
        {
            yield return new WaitForSeconds(0.1f);
            foreach (PLPickupRandomComponent i in PLGameStatic.Instance.m_AllPickupRandomComponents)
            {
                if (i != null && i.PickupID != -1 && i.RandCompSetup)
                {
                    randomCompsHaveHashes = true;
                }
            }
        }
        foreach (PLPickupRandomComponent j in PLGameStatic.Instance.m_AllPickupRandomComponents)
        {
            if (j != null && j.RandCompSetup)
            {
                // Pickups still without a chosen component at this point are not sent.
                base.photonView.RPC("UpdateRandomComp", inPlayer, new object[]
                {
                    j.PickupID,
                    j.RandComp
                });
                yield return new WaitForSeconds(0.1f + PLNetworkManager.Instance.Instability);
            }
        }
        yield break;
    }

    /// <summary>
    /// Answers with the warp destination while the player ship is warping to a known target,
    /// otherwise with the current hub. The sender can then load the sector it will end up in.
    /// </summary>
    [PunRPC]
    public void ServerSendClientWarpDestination(PhotonMessageInfo pmi)
    {
        if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1)
        {
            base.photonView.RPC("ClientLoadHubID", pmi.sender, new object[]
            {
                PLEncounterManager.Instance.PlayerShip.WarpTargetID
            });
            return;
        }
        base.photonView.RPC("ClientLoadHubID", pmi.sender, new object[]
        {
            Instance.GetCurrentHubID()
        });
    }

    [PunRPC]
    public void ClientLoadHubID(int inHubID)
    {
        // Runs on the requesting client, which switches to the reported sector.
        PLEncounterManager.Instance.OnNewSector(inHubID, true);
    }

    [PunRPC]
    public void UpdateRandomComp(int inID, int inCompHash)
    {
        base.StartCoroutine(this.SafeUpdateRandomComp(inID, inCompHash));
    }

    /// <summary>
    /// Waits for the pickup list to exist, then updates every pickup with the matching ID,
    /// including duplicates. If no pickup with that ID is in the list yet, the update is dropped.
    /// </summary>
    private System.Collections.IEnumerator SafeUpdateRandomComp(int inID, int inCompHash)
    {
        while (Application.isPlaying && (PLGameStatic.Instance == null || PLGameStatic.Instance.m_AllPickupRandomComponents == null || PLGameStatic.Instance.m_AllPickupRandomComponents.Count == 0))
        {
            yield return new WaitForSeconds(0.1f);
        }

        using (List<PLPickupRandomComponent>.Enumerator enumerator = PLGameStatic.Instance.m_AllPickupRandomComponents.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                PLPickupRandomComponent plpickupRandomComponent = enumerator.Current;
                if (plpickupRandomComponent != null && plpickupRandomComponent.PickupID == inID)
                {
                    plpickupRandomComponent.RandComp = inCompHash;
                    plpickupRandomComponent.RandCompSetup = true;
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Caches the sector lookup in static fields. The cache is refreshed when CurrentHubID differs
    /// from the last cached ID, and also on roughly 0.1% of calls at random, so a sector object
    /// replaced under the same ID is eventually picked up.
    /// </summary>
    public static PLSectorInfo GetCurrentSector()
    {
        if (Instance == null)
        {
            return null;
        }
        if (GetCurrentSector_LastID != Instance.CurrentHubID || UnityEngine.Random.value < 0.001f)
        {
            // When the lookup fails, the last cached ID is left unchanged, so each later call
            // retries until the sector appears.
            if (PLGlobal.Instance != null && PLGlobal.Instance.Galaxy != null && Instance != null && Instance.CurrentHubID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(Instance.CurrentHubID))
            {
                GetCurrentSector_LastID = Instance.CurrentHubID;
                PLSectorInfo_CachedSector = PLGlobal.Instance.Galaxy.AllSectorInfos[Instance.CurrentHubID];
            }
            else
            {
                PLSectorInfo_CachedSector = null;
            }
        }
        // A hub ID of -1 always returns null, even if a stale cached sector is still stored.
        if (Instance.CurrentHubID == -1)
        {
            return null;
        }
        return PLSectorInfo_CachedSector;
    }

    /// <summary>
    /// Prefers the warp target while the ship is warping to a known sector, and falls back to the
    /// current hub. Returns null when neither resolves or the globals are missing.
    /// </summary>
    public static PLSectorInfo GetTargetWarpSector()
    {
        if (PLGlobal.Instance != null && PLGlobal.Instance.Galaxy != null && Instance != null)
        {
            if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
            {
                return PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
            }
            else if (Instance.CurrentHubID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(Instance.CurrentHubID))
            {
                return PLGlobal.Instance.Galaxy.AllSectorInfos[Instance.CurrentHubID];
            }
        }
        return null;
    }

    [PunRPC]
    private void SetClientAsStarmapReady()
    {
        ClientHasStarmap = true;
    }

    [PunRPC]
    private void SetClientAsFullStarmapReady()
    {
        ClientHasFullStarmap = true;
    }

    /// <summary>
    /// Batches four sectors into one RPC to cut message count. Each one is handled on its own, so
    /// an already-known sector in the batch does not stop the rest.
    /// </summary>
    [PunRPC]
    private void ClientInitialGetSectorDataQuad(int inSectorData, Vector3 inPosition, int inSectorData2, Vector3 inPosition2, int inSectorData3, Vector3 inPosition3, int inSectorData4, Vector3 inPosition4)
    {
        this.ClientInitialGetSectorData(inSectorData, inPosition);
        this.ClientInitialGetSectorData(inSectorData2, inPosition2);
        this.ClientInitialGetSectorData(inSectorData3, inPosition3);
        this.ClientInitialGetSectorData(inSectorData4, inPosition4);
    }

    /// <summary>
    /// Decodes the layout written by StarmapDataFromSector: bits 0–13 hold the ID, 14–21 the visual
    /// indication, 22 the long-range warp flag, 23 visited, and 24–27 the faction. A sector already
    /// present is left untouched, so this only ever adds sectors.
    /// </summary>
    [PunRPC]
    private void ClientInitialGetSectorData(int inSectorData, Vector3 inPosition)
    {
        uint num = (uint)(inSectorData & 16383);
        if (!PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey((int)num))
        {
            uint num2 = (uint)(inSectorData >> 14 & 255);
            uint num3 = (uint)(inSectorData >> 22 & 1);
            uint num4 = (uint)(inSectorData >> 23 & 1);
            uint num5 = (uint)(inSectorData >> 24 & 15);
            PLSectorInfo plsectorInfo = new PLSectorInfo();
            plsectorInfo.ID = (int)num;
            plsectorInfo.Position = inPosition;
            plsectorInfo.Visited = (num4 == 1u);
            plsectorInfo.VisualIndication = (ESectorVisualIndication)((int)num2);
            plsectorInfo.IsPartOfLongRangeWarpNetwork = (num3 == 1u);
            // The sector is added to the galaxy before its procedural info is created. The faction
            // from the packed data is then written over whatever Create produced.
            PLGlobal.Instance.Galaxy.AllSectorInfos.Add((int)num, plsectorInfo);
            plsectorInfo.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref plsectorInfo, plsectorInfo.ID);
            plsectorInfo.MySPI.Faction = (int)num5;
            // Registers the new sector in the galaxy's spatial grid, so later lookups by position
            // can find it.
            PLGlobal.Instance.Galaxy.GetGridCellForSector(plsectorInfo, true);
        }
    }

    /// <summary>
    /// Sectors not yet known on this client are ignored; the same applies to every ClientUpdate*
    /// handler below.
    /// </summary>
    [PunRPC]
    private void ClientUpdateMiscInfo(int ID, bool hasPlanet)
    {
        PLSectorInfo sectorWithID = GetSectorWithID(ID);
        if (sectorWithID != null)
        {
            sectorWithID.MySPI.HasPlanet = hasPlanet;
        }
    }

    [PunRPC]
    private void ClientUpdateSectorName(int ID, string inSectorName)
    {
        PLSectorInfo sectorWithID = GetSectorWithID(ID);
        if (sectorWithID != null)
        {
            sectorWithID.Name = inSectorName;
        }
    }

    /// <summary>
    /// Used when a sector's name equals its ID string. Only the ID is sent and the name is rebuilt
    /// locally.
    /// </summary>
    [PunRPC]
    private void ClientUpdateSectorName_ToID(int ID)
    {
        PLSectorInfo sectorWithID = GetSectorWithID(ID);
        if (sectorWithID != null)
        {
            sectorWithID.Name = ID.ToString();
        }
    }

    [PunRPC]
    private void ClientUpdateSectorBiscuitSoldCount(int ID, int numSold)
    {
        PLSectorInfo sectorWithID = GetSectorWithID(ID);
        if (sectorWithID != null)
        {
            sectorWithID.BiscuitsSoldCounter = numSold;
        }
    }

    [PunRPC]
    private void ClientUpdateSectorDistressSignal(int ID, bool inDistressSignal)
    {
        PLSectorInfo sectorWithID = GetSectorWithID(ID);
        if (sectorWithID != null)
        {
            sectorWithID.DistressSignalActive = inDistressSignal;
        }
    }

    [PunRPC]
    private void ClientUpdateMissionID(int ID, int inMissionID)
    {
        PLSectorInfo sectorWithID = GetSectorWithID(ID);
        if (sectorWithID != null)
        {
            sectorWithID.MissionSpecificID = inMissionID;
        }
    }

    [PunRPC]
    private void ClientUpdateSectorPosition(short id, Vector3 newPos)
    {
        PLSectorInfo sectorWithID = GetSectorWithID((int)id);
        if (sectorWithID != null)
        {
            sectorWithID.Position = newPos;
        }
    }

    /// <summary>
    /// Unlike ClientInitialGetSectorData, this only updates existing sectors and never creates one.
    /// </summary>
    [PunRPC]
    private void ClientUpdateSectorData(int inSectorData)
    {
        int inID = inSectorData & 16383;
        uint num = (uint)(inSectorData >> 14 & 255);
        uint num2 = (uint)(inSectorData >> 22 & 1);
        uint num3 = (uint)(inSectorData >> 23 & 1);
        uint num4 = (uint)(inSectorData >> 24 & 15);
        PLSectorInfo sectorWithID = GetSectorWithID(inID);
        if (sectorWithID != null)
        {
            sectorWithID.Visited = (num3 == 1u);
            sectorWithID.IsPartOfLongRangeWarpNetwork = (num2 == 1u);
            // The comparison must run before the new values are assigned. When the visual
            // indication or faction changes, the sector's persistent encounter instance is
            // cleared, so the encounter is rebuilt for the new state.
            if (sectorWithID.VisualIndication != (ESectorVisualIndication)num || sectorWithID.MySPI.Faction != (int)num4)
            {
                PLEncounterManager.Instance.ClearPersistantEncounterInstanceForSector(sectorWithID.ID);
            }
            sectorWithID.VisualIndication = (ESectorVisualIndication)((int)num);
            sectorWithID.MySPI.Faction = (int)num4;
        }
    }

    /// <summary>
    /// Packs a sector into one int. Example: ID 5, visual 2, long-range true, visited false,
    /// faction 3 gives 5 + 2&lt;&lt;14 (32768) + 1&lt;&lt;22 (4194304) + 3&lt;&lt;24 (50331648) =
    /// 54558725. IDs above 16383 and factions above 15 are cut to their low bits, and bits 28–31
    /// stay zero, so the result is never negative.
    /// </summary>
    public static int StarmapDataFromSector(PLSectorInfo inSector)
    {
        int num = inSector.ID & 16383;
        uint num2 = ((uint)inSector.VisualIndication & 255u) << 14;
        uint num3 = (uint)((Convert.ToInt32(inSector.IsPartOfLongRangeWarpNetwork) & 1) << 22);
        uint num4 = (uint)((Convert.ToInt32(inSector.Visited) & 1) << 23);
        uint num5 = (uint)((inSector.MySPI.Faction & 15) << 24);
        return num | (int)num2 | (int)num3 | (int)num4 | (int)num5;
    }

    /// <summary>
    /// Sends planet flags to one player. The first pass sends only sectors that have a planet,
    /// pausing 0.6 s plus instability after every 2 messages. The values are copied to a list
    /// first, so the dictionary can change while the coroutine is suspended mid-loop without
    /// breaking the enumeration.
    /// </summary>
    private System.Collections.IEnumerator StarmapNamesNetworkUpdatePlanetAndMiscInfo(PhotonPlayer inPlayer)
    {
        while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
        {
            yield return new WaitForEndOfFrame();
        }
        int msgCount = 0;
        int loops = 0;
        int num;
        List<PLSectorInfo> epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
        foreach (PLSectorInfo plsi in epLSI)
        {
            if (plsi != null && plsi.MySPI.HasPlanet)
            {
                base.photonView.RPC("ClientUpdateMiscInfo", inPlayer, new object[]
                {
                    plsi.ID,
                    plsi.MySPI.HasPlanet
                });
                num = msgCount;
                msgCount = num + 1;
                if (msgCount >= 2)
                {
                    msgCount = 0;
                    yield return new WaitForSeconds(0.6f + PLNetworkManager.Instance.Instability);
                }
            }
        }
        // The counter is never reset, so after about 11 waits of 0.1 s every iteration resends the
        // flag for all sectors, including false ones. The pace is 10 s plus instability per 2
        // messages.
        while (Application.isPlaying)
        {
            if (loops > 10)
            {
                epLSI = null;
                epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
                foreach (PLSectorInfo plsi2 in epLSI)
                {
                    if (plsi2 != null)
                    {
                        base.photonView.RPC("ClientUpdateMiscInfo", inPlayer, new object[]
                        {
                            plsi2.ID,
                            plsi2.MySPI.HasPlanet
                        });
                        num = msgCount;
                        msgCount = num + 1;
                        if (msgCount >= 2)
                        {
                            msgCount = 0;
                            yield return new WaitForSeconds(10f + PLNetworkManager.Instance.Instability);
                        }
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
            num = loops;
            loops = num + 1;
        }
    }

    /// <summary>
    /// Sends sector names to one player. In the first pass only custom names go out, but the
    /// counter counts every non-null sector, so the coroutine pauses 1 s plus instability after
    /// every 3 sectors whether or not a message was sent.
    /// </summary>
    private System.Collections.IEnumerator StarmapNamesNetworkUpdatePlayer(PhotonPlayer inPlayer)
    {
        while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
        {
            yield return new WaitForEndOfFrame();
        }
        int msgCount = 0;
        int loops = 0;
        int num;
        List<PLSectorInfo> epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
        foreach (PLSectorInfo plsi in epLSI)
        {
            if (plsi != null)
            {
                if (plsi.Name != plsi.ID.ToString())
                {
                    photonView.RPC("ClientUpdateSectorName", inPlayer, new object[]
                    {
                        plsi.ID,
                        plsi.Name
                    });
                }
                num = msgCount;
                msgCount = num + 1;
                if (msgCount >= 3)
                {
                    msgCount = 0;
                    yield return new WaitForSeconds(1f + PLNetworkManager.Instance.Instability);
                }
            }
        }
        // After about 11 one-second waits, each pass resends every sector. Default names go as the
        // ID-only RPC and custom names in full, at 3 s plus instability per 2 messages.
        while (Application.isPlaying)
        {
            if (loops > 10)
            {
                epLSI = null;
                epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
                foreach (PLSectorInfo plsi2 in epLSI)
                {
                    if (plsi2 != null)
                    {
                        if (plsi2.Name == plsi2.ID.ToString())
                        {
                            photonView.RPC("ClientUpdateSectorName_ToID", inPlayer, new object[]
                            {
                                plsi2.ID
                            });
                        }
                        else
                        {
                            photonView.RPC("ClientUpdateSectorName", inPlayer, new object[]
                            {
                                plsi2.ID,
                                plsi2.Name
                            });
                        }
                        num = msgCount;
                        msgCount = num + 1;
                        if (msgCount >= 2)
                        {
                            msgCount = 0;
                            yield return new WaitForSeconds(3f + PLNetworkManager.Instance.Instability);
                        }
                    }
                }
            }
            yield return new WaitForSeconds(1f);
            num = loops;
            loops = num + 1;
        }
        yield break;
    }

    /// <summary>
    /// Sends biscuit sales counts only while the crew faction is FLUFFY_BISCUIT. After the galaxy
    /// appears and a fixed 8 s wait, it yields one frame at a time until that faction is set,
    /// possibly forever.
    /// </summary>
    private System.Collections.IEnumerator StarmapNetworkUpdate_BiscuitSoldCount(PhotonPlayer inPlayer)
    {
        while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(8f);
        while (CrewFactionID != ServerCrewManager.ECrewFactionID.FLUFFY_BISCUIT)
        {
            yield return 0;
        }
        int msgCount = 0;
        int loops = 0;
        // Tracks the last value sent for each sector, so later passes send only changes.
        Dictionary<int, int> lastSentValuesToPlayer = new Dictionary<int, int>();
        List<PLSectorInfo> epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
        if (CrewFactionID == ServerCrewManager.ECrewFactionID.FLUFFY_BISCUIT)
        {
            foreach (PLSectorInfo plsi in epLSI)
            {
                if (plsi != null)
                {
                    // Every sector's current count is recorded as sent, but only non-zero counts
                    // are actually sent, because the client's default is assumed to be zero. The
                    // pause fires after every 5 messages sent, 2 s plus instability.
                    lastSentValuesToPlayer.Add(plsi.ID, plsi.BiscuitsSoldCounter);
                    if (plsi.BiscuitsSoldCounter != 0)
                    {
                        photonView.RPC("ClientUpdateSectorBiscuitSoldCount", inPlayer, new object[]
                        {
                            plsi.ID,
                            plsi.BiscuitsSoldCounter
                        });
                        int num = msgCount;
                        msgCount = num + 1;
                    }
                    if (msgCount >= 5)
                    {
                        msgCount = 0;
                        yield return new WaitForSeconds(2f + PLNetworkManager.Instance.Instability);
                    }
                }
            }
        }
        while (Application.isPlaying)
        {
            // The periodic pass also stops sending if the faction changes away from
            // FLUFFY_BISCUIT.
            if (loops > 10 && CrewFactionID == ServerCrewManager.ECrewFactionID.FLUFFY_BISCUIT)
            {
                epLSI = null;
                epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
                foreach (PLSectorInfo plsi2 in epLSI)
                {
                    if (plsi2 != null && plsi2.ID != -1)
                    {
                        bool flag = false;
                        // Sectors added after the first pass are recorded as 0 and flagged, so
                        // their count is sent once even if it is zero.
                        if (!lastSentValuesToPlayer.ContainsKey(plsi2.ID))
                        {
                            flag = true;
                            lastSentValuesToPlayer.Add(plsi2.ID, 0);
                        }
                        int valueBefore = lastSentValuesToPlayer[plsi2.ID];
                        if (plsi2.BiscuitsSoldCounter != valueBefore || flag)
                        {
                            lastSentValuesToPlayer[plsi2.ID] = plsi2.BiscuitsSoldCounter;
                            photonView.RPC("ClientUpdateSectorBiscuitSoldCount", inPlayer, new object[]
                            {
                                plsi2.ID,
                                plsi2.BiscuitsSoldCounter
                            });
                            // Each changed sector costs a 2 s plus instability wait, so many
                            // changes in one pass are spread out over time.
                            yield return new WaitForSeconds(2f + PLNetworkManager.Instance.Instability);
                        }
                    }
                }
            }
            yield return new WaitForSeconds(1f);
            int num = loops;
            loops = num + 1;
        }
        yield break;
    }

    /// <summary>
    /// Runs on every peer, but only the master client copies each persistent encounter's distress
    /// flag onto its sector every 2 s. Encounters whose sector ID is not in the galaxy are skipped.
    /// </summary>
    private System.Collections.IEnumerator UpdateSectorInfoFromPEI()
    {
        while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
        {
            yield return new WaitForEndOfFrame();
        }
        while (Application.isPlaying)
        {
            if (PhotonNetwork.isMasterClient)
            {
                List<PLPersistantEncounterInstance> epLSI = new List<PLPersistantEncounterInstance>(PLEncounterManager.Instance.GetAllPersistantEncounterInstances().Values);
                foreach (PLPersistantEncounterInstance pei in epLSI)
                {
                    if (pei != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(pei.GetSectorID()))
                    {
                        PLSectorInfo plsecInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[pei.GetSectorID()];
                        if (plsecInfo != null)
                        {
                            plsecInfo.DistressSignalActive = pei.DistressSignalActive;
                        }
                    }
                }
            }
            yield return new WaitForSeconds(2f);
        }
        yield break;
    }

    /// <summary>
    /// Sends distress flags to one player, only when they differ from the last value sent. Unseen
    /// sectors count as false, so initially only active signals go out, at one message per frame.
    /// The whole scan repeats every 5 s.
    /// </summary>
    private System.Collections.IEnumerator StarmapDistressSignalsNetworkUpdatePlayer(PhotonPlayer inPlayer)
    {
        while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
        {
            yield return new WaitForEndOfFrame();
        }
        Dictionary<int, bool> sentDistressSignalValues = new Dictionary<int, bool>();
        while (Application.isPlaying)
        {
            List<PLSectorInfo> epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
            foreach (PLSectorInfo plsi in epLSI)
            {
                if (!sentDistressSignalValues.ContainsKey(plsi.ID))
                {
                    sentDistressSignalValues.Add(plsi.ID, false);
                }
                bool bDis = sentDistressSignalValues[plsi.ID];
                if (plsi != null && plsi.DistressSignalActive != bDis)
                {
                    sentDistressSignalValues[plsi.ID] = plsi.DistressSignalActive;
                    base.photonView.RPC("ClientUpdateSectorDistressSignal", inPlayer, new object[]
                    {
                        plsi.ID,
                        plsi.DistressSignalActive
                    });
                    yield return new WaitForEndOfFrame();
                }
            }
            yield return new WaitForSeconds(5f);
        }
        yield break;
    }

    /// <summary>
    /// Sends mission-specific IDs to one player. Only sectors with an ID other than -1 are sent,
    /// pausing 1 s plus instability after every 5 messages.
    /// </summary>
    private System.Collections.IEnumerator StarmapMissionIDsNetworkUpdatePlayer(PhotonPlayer inPlayer)
    {
        while (Application.isPlaying && (PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0))
        {
            yield return new WaitForEndOfFrame();
        }
        int msgCount = 0;
        int loops = 0;
        int num;
        List<PLSectorInfo> epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
        foreach (PLSectorInfo plsi in epLSI)
        {
            if (plsi != null && plsi.MissionSpecificID != -1)
            {
                base.photonView.RPC("ClientUpdateMissionID", inPlayer, new object[]
                {
                    plsi.ID,
                    plsi.MissionSpecificID
                });
                num = msgCount;
                msgCount = num + 1;
                if (msgCount >= 5)
                {
                    msgCount = 0;
                    yield return new WaitForSeconds(1f + PLNetworkManager.Instance.Instability);
                }
            }
        }
        // After about 11 waits of 0.1 s, every iteration resends all sectors with a mission ID, at
        // 10 s plus instability per 5 messages.
        while (Application.isPlaying)
        {
            if (loops > 10)
            {
                epLSI = null;
                epLSI = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
                foreach (PLSectorInfo plsi2 in epLSI)
                {
                    if (plsi2 != null && plsi2.MissionSpecificID != -1)
                    {
                        base.photonView.RPC("ClientUpdateMissionID", inPlayer, new object[]
                        {
                            plsi2.ID,
                            plsi2.MissionSpecificID
                        });
                        num = msgCount;
                        msgCount = num + 1;
                        if (msgCount >= 5)
                        {
                            msgCount = 0;
                            yield return new WaitForSeconds(10f + PLNetworkManager.Instance.Instability);
                        }
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
            num = loops;
            loops = num + 1;
        }
        yield break;
    }
}
