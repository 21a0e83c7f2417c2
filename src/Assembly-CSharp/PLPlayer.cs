/*
 * Represents one networked participant, human or bot, in a Photon room. It holds that
 * participant's identity, class, race, talents, inventory link and pawn, spawns and respawns the
 * pawn, and runs the bot AI priority system. State reaches other peers three ways:
 * OnPhotonSerializeView streams core fields from the owner, PunRPC methods carry one-off requests
 * and updates, and coroutines send priorities, overrides, metadata, talents and appearance in
 * paced batches. Receiving coroutines wait and retry, because an RPC can arrive before the AI
 * data, priority, game or pickup it refers to exists locally. Update drives everything else each
 * frame, and grants of credits, XP, game over and removal check PhotonNetwork.isMasterClient.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class PLPlayer : PLMonoBehaviour
{
    /// <summary>
    /// Becomes true the first time OnPhotonSerializeView runs on this object, whether sending or
    /// receiving. Update uses the backing field to gate pawn discovery and the one-time late-info
    /// request, so a client does not act on fields that have not arrived yet.
    /// </summary>
    public bool RecievedUpdate
    {
        get
        {
            return this.m_RecievedUpdate;
        }
        set
        {
            this.m_RecievedUpdate = value;
        }
    }

    /// <summary>
    /// Resets per-session counters and fills all four appearance slots with fresh CustomPawnData
    /// objects, indexed by the value GetPawnCosmeticType returns. DontDestroyOnLoad keeps this
    /// player object, and everything it holds, alive across scene loads.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Reset whenever Start runs, including the second run through OnPhotonInitialize.
        LocalWarpsCompleted = 0;

        for (int i = 0; i < MyCustomPawnData.Length; i++)
        {
            MyCustomPawnData[i] = new CustomPawnData();
        }

        // PlayerLifeTime drives the grace periods in Update and GetAIData (1, 2, 3, 4, 8, 10 and
        // 12 seconds), so resetting it restarts all of them.
        PlayerLifeTime = 0f;
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }

    /// <summary>
    /// Runs Start again, which reallocates the four appearance slots and resets the lifetime and
    /// warp counters for this instance.
    /// </summary>
    private void OnPhotonInitialize()
    {
        this.Start();
    }

    /// <summary>
    /// Picks the appearance slot for the current race and gender. Example: a female human (RaceID
    /// 0, Gender_IsMale false) gives cosmetic type 1, so slot 1 is returned.
    /// </summary>
    public CustomPawnData GetCurrentCustomPawnData()
    {
        return MyCustomPawnData[GetPawnCosmeticType()];
    }

    /// <summary>
    /// Spawns a networked pawn for this bot and points both the bot's AI target and the
    /// controller's target at the spawn position, so the first AI tick starts from where the pawn
    /// stands.
    /// </summary>
    public void SpawnLocalPawnForBotPlayer(Transform inTransform)
    {
        MyPawn = SpawnPawnForPlayer(this, inTransform);
        // Bots without a PLBot keep the controller unbound. The cast relies on SpawnPawnForPlayer
        // having attached a PLBotController, which it does when IsBot is true.
        if (MyBot != null)
        {
            ((PLBotController)MyPawn.MyController).MyBot = this.MyBot;
            this.MyBot.AI_TargetPos = inTransform.position;
            this.MyBot.AI_TargetPos_Raw = this.MyBot.AI_TargetPos;
            ((PLBotController)MyPawn.MyController).TargetPos = inTransform.position;
        }
    }

    /// <summary>
    /// Stores the ID and, when it equals the network manager's local player ID, registers this
    /// object as the local player. An ID of -1 means unassigned and never registers, even if the
    /// manager's local ID is also -1.
    /// </summary>
    public void SetPlayerID(int inID)
    {
        this.PlayerID = inID;

        if (this.PlayerID != -1 && this.PlayerID.GetDecrypted() == PLNetworkManager.Instance.LocalPlayerID)
        {
            PLNetworkManager.Instance.LocalPlayer = this;
        }
    }

    public void SetClassID(int inID)
    {
        this.ClassID = inID;
    }

    public void SetHasStarted(bool inStarted)
    {
        this.HasStarted = inStarted;
    }

    public void SetPlayerName(string inName)
    {
        this.PlayerName = inName;
    }

    /// <summary>
    /// RPC form of SetPlayerName. Update sends it to the master client when the saved player name
    /// changes, and on a captain's peer when a bot's AI name changes.
    /// </summary>
    [PunRPC]
    public void SetServerPlayerName(string inName)
    {
        this.PlayerName = inName;
    }

    public void SetPhotonPlayer(PhotonPlayer inPlayer)
    {
        this.PhotonPlayer = inPlayer;
    }

    public int GetPlayerID()
    {
        return this.PlayerID;
    }

    /// <summary>
    /// Internal builds show a bot's active main priority after its name. For main, class-main and
    /// tweak types the TypeData is printed as an EAIPriorityListDisplayed name; for other types it
    /// is printed as the raw number. Outside that case, includeTalking appends a talking marker
    /// while TS_IsTalking is set.
    /// </summary>
    public string GetPlayerName(bool includeTalking = false)
    {
        if (IsBot && PLNetworkManager.Instance.IsInternalBuild && this.ActiveMainPriority != null)
        {
            if (this.ActiveMainPriority.Type == AIPriorityType.E_MAIN || this.ActiveMainPriority.Type == AIPriorityType.E_CLASS_MAIN || this.ActiveMainPriority.Type == AIPriorityType.E_TWEAK)
            {
                return this.PlayerName + "   (" + ((EAIPriorityListDisplayed)this.ActiveMainPriority.TypeData).ToString() + ")";
            }
            else
            {
                return this.PlayerName + "   (" + this.ActiveMainPriority.TypeData.ToString() + ")";
            }
        }
        else if (this.TS_IsTalking && includeTalking)
            return this.PlayerName + " ( TALKING )";
        else
            return this.PlayerName;
    }

    public int GetClassID()
    {
        return this.ClassID;
    }

    public string GetClassName()
    {
        return GetClassNameFromID(this.ClassID);
    }

    public PhotonPlayer GetPhotonPlayer()
    {
        return this.PhotonPlayer;
    }

    /// <summary>
    /// Brings a late joiner up to date: the inventory sends its own state first, then a coroutine
    /// sends this player's AI priorities and talents once AI data is available.
    /// </summary>
    public void SendLateInfoTo(PhotonPlayer inPlayer)
    {
        if (this.MyInventory != null)
        {
            this.MyInventory.OnLateJoin(inPlayer);
        }
        // A coroutine is used so the send can wait for AI data without blocking the RPC that
        // triggered it.
        StartCoroutine(this.SafeSendLateAIInfoTo(inPlayer));
    }

    /// <summary>
    /// Polls up to 50 times at 0.5 s, about 25 s in all, while GetAIData is null. That is the case
    /// during a client's first second and for players that are not bots, so the sends below run
    /// after the wait in either case.
    /// </summary>
    IEnumerator SafeSendLateAIInfoTo(PhotonPlayer inPlayer)
    {
        for (int loops = 0; this.GetAIData() == null && loops < 50; loops++)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // A joiner whose class is 0 receives talents only; any other joiner also receives the full
        // priority list. Because inPlayer is non-null, the send coroutines address that player
        // directly and the MasterClient target is not used.
        PLPlayer p = PLServer.GetPlayerForPhotonPlayer(inPlayer);
        if (p != null && p.GetClassID() == 0)
        {
            StartCoroutine(this.SendTalentsToPhotonTargets(this.GetClassID(), PhotonTargets.MasterClient, true, inPlayer));
        }
        else
        {
            StartCoroutine(this.SendPrioritiesToPhotonTargets(this.GetClassID(), PhotonTargets.MasterClient, true, inPlayer));
            StartCoroutine(this.SendTalentsToPhotonTargets(this.GetClassID(), PhotonTargets.MasterClient, true, inPlayer));
        }
    }

    /// <summary>
    /// Class IDs 0 to 4 map to names; anything else, including the unassigned -1, returns "N/A".
    /// </summary>
    public static string GetClassNameFromID(int inID)
    {
        if (inID == 0)
        {
            return "Captain";
        }
        else if (inID == 1)
        {
            return "Pilot";
        }
        else if (inID == 2)
        {
            return "Scientist";
        }
        else if (inID == 3)
        {
            return "Weapons Specialist";
        }
        else if (inID == 4)
        {
            return "Engineer";
        }
        return "N/A";
    }

    /// <summary>
    /// Uses the same ID mapping as GetClassNameFromID; unknown IDs, including -1, get an opaque mid
    /// grey.
    /// </summary>
    public static Color GetClassColorFromID(int inID)
    {
        if (inID == 0)
        {
            return new Color(0f, 0.4f, 1f, 1f);
        }
        else if (inID == 1)
        {
            return new Color(1f, 1f, 1f, 1f);
        }
        else if (inID == 2)
        {
            return new Color(0f, 1f, 0f, 1f);
        }
        else if (inID == 3)
        {
            return new Color(1f, 0f, 0f, 1f);
        }
        else if (inID == 4)
        {
            return new Color(1f, 0.4f, 0f, 1f);
        }

        return new Color(0.4f, 0.4f, 0.4f, 1f);
    }

    /// <summary>
    /// Builds an RRGGBBAA string by flooring each 0–1 channel times 255. Example: class 0 is (0,
    /// 0.4, 1) with alpha 1, giving 0, 102, 255 and 255, which ColorToHex turns into "0066ffff".
    /// </summary>
    public static string GetClassHexColorFromID(int inID, float alpha = 1f)
    {
        Color c = GetClassColorFromID(inID);
        return ColorToHex(new Color32((byte)Mathf.FloorToInt(c.r * 255f), (byte)Mathf.FloorToInt(c.g * 255f), (byte)Mathf.FloorToInt(c.b * 255f), (byte)Mathf.FloorToInt(alpha * 255f)));
    }

    /// <summary>
    /// Each byte becomes exactly two uppercase hex digits, so the result is always eight
    /// characters; the whole string is then lowercased.
    /// </summary>
    public static string ColorToHex(Color32 color)
    {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
        return hex.ToLower();
    }

    /// <summary>
    /// Stops looping item sounds that were started on the pawn's GameObject and clears their flags,
    /// so Update starts them again only on a new rising edge. With no pawn there is no object to
    /// post the stop events on, and nothing happens.
    /// </summary>
    public void OnPawnDestroyed()
    {
        if (MyPawn == null)
            return;
        if (FireSFXActive == true)
        {
            FireSFXActive = false;
            PLMusic.PostEvent("stop_player_item_fireextinguisher", MyPawn.gameObject);
        }
        if (RepairGunSFXActive == true)
        {
            RepairGunSFXActive = false;
            PLMusic.PostEvent("stop_sx_player_item_repairgun_use", MyPawn.gameObject);
        }
    }

    /// <summary>
    /// Skipped while the network manager shuts down. Otherwise posts stop events for every looping
    /// sound this player may have started, clearing each flag as it goes.
    /// </summary>
    private void OnDestroy()
    {
        if (PLNetworkManager.Instance != null && !PLNetworkManager.Instance.IsShuttingDown)
        {
            if (this.ExosuitSFXActive)
            {
                this.ExosuitSFXActive = false;

                PLMusic.PostEvent("set_state_exosuit_off", this.gameObject);
            }
            OnPawnDestroyed();

            if (WarpSoundPlaying)
            {
                WarpSoundPlaying = false;
                PLMusic.PostEvent("stop_sx_ship_generic_warpspeed", gameObject);
            }

            if (WarpChargeSoundPlaying)
            {
                WarpChargeSoundPlaying = false;
                PLMusic.PostEvent("stop_ship_generic_warpdrive_charging", gameObject);
            }

            if (AlarmsArePlayingSFX)
            {
                AlarmsArePlayingSFX = false;

                PLMusic.PostEvent("stop_ship_generic_internal_alarm", gameObject);
            }

            // The master client ends the Steam auth session it holds for the departing player.
            // Players without a PhotonPlayer or with a Nil Steam ID are skipped.
            if (PhotonNetwork.isMasterClient && PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() && GetPhotonPlayer() != null && GetPhotonPlayer().SteamID != CSteamID.Nil)
            {
                Debug.Log("Ending auth session due to PLPlayer destruction: " + this.PlayerName);
                SteamUser.EndAuthSession(GetPhotonPlayer().SteamID);
            }

            // Re-runs the main turret sound edge checks once more for this player.
            UpdateMegaTurretSFX();
        }
    }

    /// <summary>
    /// Parses the first six characters as RR, GG and BB hex pairs; alpha is always 255 and any
    /// characters after the sixth are ignored. A string shorter than six characters makes Substring
    /// throw.
    /// </summary>
    private Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    public bool GetHasStarted()
    {
        return this.HasStarted;
    }

    /// <summary>
    /// Maps RaceID to a prefab name under NetworkPrefabs: 0 human, 1 Sylvassi, 2 android, and any
    /// other value falls back to human. SpawnPawnForPlayer records the result so Update can detect
    /// a race change.
    /// </summary>
    public string GetPawnPrefabName()
    {
        switch (RaceID)
        {
            case 0:
                return string.Intern("PLPawnHuman");
            case 1:
                return string.Intern("PLPawnSylvassi");
            case 2:
                return string.Intern("PLPawnAndroid");
        }
        return string.Intern("PLPawnHuman");
    }

    //0 = male, 1 = female, 2 = sylvassi, 3 = android
    public int GetPawnCosmeticType()
    {
        // Human (race 0) splits by gender into 0 or 1, Sylvassi (1) gives 2 and android (2) gives
        // 3 regardless of gender, and any other race follows the human rule. The result indexes
        // MyCustomPawnData.
        switch (RaceID)
        {
            case 0:
                if (this.Gender_IsMale)
                    return 0;
                else
                    return 1;
            case 1:
                return 2;
            case 2:
                return 3;
        }
        if (this.Gender_IsMale)
            return 0;
        else
            return 1;
    }

    /// <summary>
    /// Network-instantiates the race's pawn prefab at the spawn point, or at the world origin when
    /// none is given, binds it to inPlayer's ID, and attaches a player or bot controller depending
    /// on inPlayer.IsBot. Returns the PLPawn component.
    /// </summary>
    private PLPawn SpawnPawnForPlayer(PLPlayer inPlayer, Transform spawnTransform)
    {
        System.Object instantiatedObject;
        if (spawnTransform != null)
        {
            // Interest group 0 and Quaternion.identity, so every new pawn starts unrotated.
            instantiatedObject = PhotonNetwork.Instantiate("NetworkPrefabs/" + this.GetPawnPrefabName(), spawnTransform.position, Quaternion.identity, 0);
        }
        else
        {
            instantiatedObject = PhotonNetwork.Instantiate("NetworkPrefabs/" + this.GetPawnPrefabName(), Vector3.zero, Quaternion.identity, 0);
        }

        GameObject localPawn = instantiatedObject as GameObject;

        // The PLPawn may sit on a child of the instantiated root, so the search includes children.
        PLPawn p = (PLPawn)localPawn.GetComponentInChildren(typeof(PLPawn));

        p.SetPlayerID(inPlayer.GetPlayerID());
        // Update compares this recorded name with GetPawnPrefabName each frame and respawns the
        // pawn when they differ.
        inPlayer.SpawnedPrefabName = inPlayer.GetPawnPrefabName();

        if (!inPlayer.IsBot)
        {
            // The controller is added to the instantiated root object, which may differ from the
            // object holding the PLPawn.
            p.MyController = localPawn.AddComponent<PLPlayerController>();
        }
        else
        {
            p.MyController = localPawn.AddComponent<PLBotController>();
        }
        p.MyController.MyPawn = p;

        // AllBuffered also delivers NotifyPlayerStart to peers that join later, as Photon buffers
        // such calls in the room.
        PLServer.Instance.photonView.RPC("NotifyPlayerStart", PhotonTargets.AllBuffered, new object[]
        {
            inPlayer.GetPlayerID()
        });

        return p;
    }

    /// <summary>
    /// Destroys at most one existing owned, non-preview pawn of this player, then spawns a new pawn
    /// and makes it the network manager's local and viewed pawn as well as this player's pawn.
    /// </summary>
    public void SpawnLocalPlayerPawn(Transform spawnTransform)
    {
        foreach (PLPawn lp in PLGameStatic.Instance.AllPawns)
        {
            // Only pawns this peer owns can go through PhotonNetwork.Destroy; preview pawns and
            // pawns of other players are left alone.
            if (lp != null && lp.MyPlayer == this && lp.photonView != null && lp.photonView.isMine && !lp.PreviewPawn)
            {
                PhotonNetwork.Destroy(lp.photonView);
                break;
            }
        }
        // The pawn is built for PLNetworkManager.Instance.LocalPlayer rather than for this; Update
        // calls this method only when this object's PlayerID equals the local player ID.
        PLNetworkManager.Instance.ViewedPawn = PLNetworkManager.Instance.MyLocalPawn = SpawnPawnForPlayer(PLNetworkManager.Instance.LocalPlayer, spawnTransform);
        this.MyPawn = PLNetworkManager.Instance.MyLocalPawn;

        // Switches the camera to the new local pawn and plays the spawn sound on the player
        // object.
        PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
        PLMusic.PostEvent("play_sx_player_spawn", gameObject);
    }

    /// <summary>
    /// Sends each main priority and subpriority that is dirty, forced by sendAll, or picked by a
    /// random refresh, pausing 0.05 s plus 0.3 × Instability after each message. NetDirty is
    /// cleared before the send, so an edit made during a pause marks the item dirty again for the
    /// next run. inClassID is not read.
    /// </summary>
    private IEnumerator SendPrioritiesToPhotonTargets(int inClassID, PhotonTargets inTargets, bool sendAll = false, PhotonPlayer inPlayer = null)
    {
        AIDataIndividual aiData = this.GetAIData();

        if (aiData != null)
        {
            // Snapshot copies: the coroutine yields in the middle of the loop while incoming
            // priority RPCs can add to these lists, and enumerating a List that changed would
            // throw.
            List<AIPriority> priorities = new List<AIPriority>(aiData.Priorities);
            List<AIPriority> subPriorities = null;

            foreach (AIPriority pri in priorities)
            {
                // Random.Range with ints excludes the upper bound, so this refresh fires with
                // chance 1/150 per item per pass even when nothing changed.
                if (pri.NetDirty || sendAll || (UnityEngine.Random.Range(0, 150) == 5))
                {
                    pri.NetDirty = false;
                    // A specific player, used for late joiners, takes precedence over the target
                    // group.
                    if (inPlayer != null)
                    {
                        this.photonView.RPC("GetUpdatedPriority", inPlayer, new object[]
                        {
                        pri.PriID,
                        pri.BasePriority,
                        (int)pri.Type,
                        pri.TypeData
                        });
                    }
                    else
                    {
                        this.photonView.RPC("GetUpdatedPriority", inTargets, new object[]
                        {
                        pri.PriID,
                        pri.BasePriority,
                        (int)pri.Type,
                        pri.TypeData
                        });
                    }
                    yield return new WaitForSeconds(0.05f + PLNetworkManager.Instance.Instability * 0.3f);
                }

                // Subpriorities are checked on every pass whether or not their parent was sent.
                subPriorities = new List<AIPriority>(pri.Subpriorities);
                foreach (AIPriority sub in subPriorities)
                {
                    if (sub.NetDirty || sendAll || (UnityEngine.Random.Range(0, 150) == 5))
                    {
                        sub.NetDirty = false;
                        if (inPlayer != null)
                        {
                            // Subpriority messages carry the parent's PriID first, so the receiver
                            // can attach a new entry to the right parent.
                            this.photonView.RPC("GetUpdatedSubPriority", inPlayer, new object[]
                            {
                            pri.PriID,
                            sub.PriID,
                            sub.BasePriority,
                            (int)sub.Type,
                            sub.TypeData
                            });
                        }
                        else
                        {
                            this.photonView.RPC("GetUpdatedSubPriority", inTargets, new object[]
                            {
                            pri.PriID,
                            sub.PriID,
                            sub.BasePriority,
                            (int)sub.Type,
                            sub.TypeData
                            });
                        }
                        yield return new WaitForSeconds(0.05f + PLNetworkManager.Instance.Instability * 0.3f);
                    }
                }
            }
        }
        // Clears the in-progress flag that Update checks before scheduling another run, and
        // records when this run ended.
        this.CurrentlySendingPrioritiesToOthers = false;
        this.EndSyncPriorityTime = Time.time;
    }

    /// <summary>
    /// Gathers the metadata of every priority and subpriority into a multimap keyed by PriID, then
    /// sends each live entry that is dirty, forced by sendAll, or picked by the 1/150 random
    /// refresh, waiting 0.1 s plus Instability after each. Each entry serializes itself into a
    /// Photon Hashtable through NetworkData_Init.
    /// </summary>
    private IEnumerator SendPriorityMetadataToPhotonTargets(int inClassID, PhotonTargets inTargets, bool sendAll = false, PhotonPlayer inPlayer = null)
    {
        AIDataIndividual aiData = this.GetAIData();

        if (aiData != null)
        {
            PLMultiMap<PLPriorityMetadata> metadatas = new PLMultiMap<PLPriorityMetadata>();

            foreach (AIPriority priority in aiData.Priorities)
            {
                foreach (PLPriorityMetadata md in priority.Metadata)
                {
                    metadatas.Add(priority.PriID, md);
                }

                //Subs
                foreach (AIPriority sub in priority.Subpriorities)
                {
                    foreach (PLPriorityMetadata md in sub.Metadata)
                    {
                        metadatas.Add(sub.PriID, md);
                    }
                }
            }

            foreach (int priorityID in metadatas.Keys)
            {
                // Counts only non-null, non-deleted entries, so the index sent is the entry's
                // position among live metadata of that PriID. Example: entries A, a deleted B and
                // C are sent as A at 0 and C at 1.
                int metadatOrderIndex = 0;

                foreach (PLPriorityMetadata metadata in metadatas[priorityID])
                {
                    if (metadata != null && !metadata.Deleted)
                    {
                        if (metadata.NetDirty || sendAll || UnityEngine.Random.Range(0, 150) == 5)
                        {
                            metadata.NetDirty = false;

                            Hashtable metadataHashTable = null;
                            // Key 0 of the produced table holds the metadata type, which
                            // SafeGetUpdatedMetadata compares with the stored entry's type.
                            metadata.NetworkData_Init(PLServer.Instance, out metadataHashTable);

                            if (metadataHashTable != null)
                            {
                                if (inPlayer != null)
                                {
                                    this.photonView.RPC("GetUpdatedMetadata", inPlayer, new object[] { priorityID, metadatOrderIndex, metadataHashTable });
                                }
                                else
                                {
                                    this.photonView.RPC("GetUpdatedMetadata", inTargets, new object[] { priorityID, metadatOrderIndex, metadataHashTable });
                                }
                            }

                            // The pause happens even when the table came back null and nothing was
                            // sent.
                            yield return new WaitForSeconds(0.1f + PLNetworkManager.Instance.Instability);
                        }
                        metadatOrderIndex++;
                    }
                }
            }
        }
        // Lets Update schedule the next metadata run.
        this.CurrentlySendingMetadataToOthers = false;
        this.EndSyncMetadataTime = Time.time;
    }

    /// <summary>
    /// Marks every override of one priority dirty, so the next SendPriorityOverridesToPhotonTargets
    /// run resends all of them. Unknown priority IDs and missing AI data are ignored.
    /// </summary>
    public void SetAllOverridesForPriorityToNetDirty(int inPriID)
    {
        AIDataIndividual aiData = this.GetAIData();

        if (aiData != null)
        {
            AIPriority pri = aiData.GetPriorityWithPriID(inPriID);
            if (pri != null)
            {
                foreach (PLAIPriorityOverride f in pri.Overrides)
                {
                    if (f != null)
                        f.NetDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Same gathering as the metadata sender, but for overrides, waiting 0.2 s plus Instability
    /// after each message. The random refresh here tests Range(0, 150) &lt; 5, so about 1 in 30
    /// clean overrides is resent per pass.
    /// </summary>
    private IEnumerator SendPriorityOverridesToPhotonTargets(int inClassID, PhotonTargets inTargets, bool sendAll = false, PhotonPlayer inPlayer = null)
    {
        AIDataIndividual aiData = this.GetAIData();

        if (aiData != null)
        {
            PLMultiMap<PLAIPriorityOverride> overrides = new PLMultiMap<PLAIPriorityOverride>();

            foreach (AIPriority priority in aiData.Priorities)
            {
                foreach (PLAIPriorityOverride f in priority.Overrides)
                {
                    overrides.Add(priority.PriID, f);
                }

                //Subs
                foreach (AIPriority sub in priority.Subpriorities)
                {
                    foreach (PLAIPriorityOverride f in sub.Overrides)
                    {
                        overrides.Add(sub.PriID, f);
                    }
                }
            }

            foreach (int priorityID in overrides.Keys)
            {
                // The index counts live overrides only and is sent as a byte, which the receiver
                // stores as MasterClient_SortID; above 255 the byte cast wraps to 0.
                int index = 0;
                foreach (PLAIPriorityOverride ov in overrides[priorityID])
                {
                    if (ov != null && !ov.Deleted)
                    {
                        if (ov.NetDirty || sendAll || UnityEngine.Random.Range(0, 150) < 5)
                        {
                            // Overrides sent only because of sendAll or the random refresh keep
                            // NetDirty false.
                            if (ov.NetDirty)
                            {
                                ov.NetDirty = false;
                            }

                            // An override without a unique ID takes the next value of the static
                            // counter before its first send, so receivers can later match it in
                            // SafeGetUpdatedOverride and SafeDeletePriorityOverride.
                            if (ov.MasterClient_UniqueID == -1)
                            {
                                ov.MasterClient_UniqueID = PLAIPriorityOverride.UniqueIDCounter++;
                            }

                            if (inPlayer != null)
                            {
                                // The hash carries the override's type and subtype; the receiver
                                // decodes them with GetTypeFromHash and GetSubTypeFromHash.
                                this.photonView.RPC("GetUpdatedOverride", inPlayer, new object[] {
                                    priorityID,
                                    ov.Hash(),
                                    (byte)index,
                                    ov.Priority,
                                    ov.Data,
                                    ov.Inverted, 
                                    ov.MasterClient_UniqueID });
                            }
                            else
                            {
                                this.photonView.RPC("GetUpdatedOverride", inTargets, new object[] {
                                    priorityID,
                                    ov.Hash(),
                                    (byte)index,
                                    ov.Priority,
                                    ov.Data,
                                    ov.Inverted,
                                    ov.MasterClient_UniqueID});
                            }

                            yield return new WaitForSeconds(0.2f + PLNetworkManager.Instance.Instability);
                        }
                        index++;
                    }
                }
            }
        }
        // Lets Update schedule the next override run.
        this.CurrentlySendingOverridesToOthers = false;
        this.EndSyncOverrideTime = Time.time;
    }

    /// <summary>
    /// Walks talent IDs 0 to 62 (the loop stops before 63 and Talents has 64 slots) and considers
    /// only talents in inClassID's talent list. A talent is sent when edited near or after the last
    /// sync end, on the 1/150 random refresh, or when sendAll is set; each message waits 0.5 s, or
    /// 1 s for bots, plus Instability.
    /// </summary>
    private IEnumerator SendTalentsToPhotonTargets(int inClassID, PhotonTargets inTargets, bool sendAll = false, PhotonPlayer inPlayer = null)
    {
        int talentID = 0;
        int maxTalentID = 63;

        // Talents outside the class list are skipped without any pause.
        List<ETalents> TalentList = PLGlobal.TalentsForClass(inClassID);

        while (talentID < maxTalentID && talentID < this.Talents.Length)
        {
            if (TalentList.Contains((ETalents)talentID))
            {
                // Edit check example with TalentsSendTimer_MinTime 1.5: a talent edited at 10.0 is
                // resent when the previous run ended at 11.5 or earlier, so an edit made shortly
                // before a run finished is still covered by the next one.
                if ((this.TalentsLocalEditTime[talentID] + this.TalentsSendTimer_MinTime >= this.EndSyncTalentsTime || UnityEngine.Random.Range(0, 150) == 5) || sendAll)
                {
                    if (inPlayer != null)
                    {
                        this.photonView.RPC("GetUpdatedTalent", inPlayer, new object[]
                        {
                            talentID,
                            Talents[talentID].GetDecrypted()
                        });
                    }
                    else
                    {
                        this.photonView.RPC("GetUpdatedTalent", inTargets, new object[]
                        {
                            talentID,
                            Talents[talentID].GetDecrypted()
                        });
                    }
                    // Bots wait twice as long between talent messages as humans.
                    float timeToWait = 0.5f;
                    if (this.IsBot)
                    {
                        timeToWait = 1f;
                    }
                    yield return new WaitForSeconds(timeToWait + PLNetworkManager.Instance.Instability);
                }
            }

            talentID++;
        }

        // Clears the in-progress flag and records the end time that the edit check above compares
        // against.
        this.CurrentlySendingTalentsToOthers = false;
        this.EndSyncTalentsTime = Time.time;
    }

    /// <summary>
    /// The priority RPCs hand their data to a coroutine because the AI data, or the parent
    /// priority, may not exist yet. A parent ID of -1 marks a top-level priority.
    /// </summary>
    [PunRPC]
    public void GetUpdatedPriority(int inPriID, int inBasePriority, int priType, int priTypeData)
    {
        base.StartCoroutine(this.SafeGetUpdatedPriority(inPriID, inBasePriority, priType, priTypeData, -1));
    }

    [PunRPC]
    public void GetUpdatedSubPriority(int inParentPriID, int inPriID, int inBasePriority, int priType, int priTypeData)
    {
        base.StartCoroutine(this.SafeGetUpdatedPriority(inPriID, inBasePriority, priType, priTypeData, inParentPriID));
    }

    /// <summary>
    /// Waits up to ten 1 s polls for AI data. An existing priority only has its BasePriority
    /// replaced and its edit time recorded; priType and priTypeData are used only when the priority
    /// is new. A new subpriority waits up to ten more seconds for its parent and is dropped if the
    /// parent never appears.
    /// </summary>
    IEnumerator SafeGetUpdatedPriority(int inPriID, int inBasePriority, int priType, int priTypeData, int inParentPriID)
    {
        int loops = 0;
        while (this.GetAIData() == null && loops < 10)
        {
            yield return new WaitForSeconds(1f);
            loops++;
        }

        // Negative PriIDs are ignored, as is the update when AI data never arrived.
        if (inPriID >= 0 && this.GetAIData() != null)
        {
            AIPriority currentPri = this.GetAIData().GetPriorityWithPriID(inPriID);

            if (currentPri != null)
            {
                currentPri.BasePriority = inBasePriority;
                // The dictionary indexer adds or overwrites, so repeated updates for the same ID
                // are accepted.
                this.m_PriorityLevelsLocalEditTime[inPriID] = Time.time;
            }
            else
            {
                // A new priority takes its PriID from the sender, so later updates and
                // subpriorities match it.
                AIPriority newPri = new AIPriority((AIPriorityType)priType, priTypeData, inBasePriority);
                newPri.PriID = inPriID;

                if (inParentPriID == -1)
                {
                    this.GetAIData().Priorities.Add(newPri);
                }
                else
                {
                    AIPriority parentPri = this.GetAIData().GetPriorityWithPriID(inParentPriID);
                    loops = 0;
                    while (parentPri == null && loops < 10)
                    {
                        yield return new WaitForSeconds(1f);
                        parentPri = this.GetAIData().GetPriorityWithPriID(inParentPriID);
                        loops++;
                    }

                    if (parentPri != null)
                    {
                        parentPri.Subpriorities.Add(newPri);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the live list from the AI data, or null when there is none, which is the case for
    /// players that are not bots and during a client's first second.
    /// </summary>
    public List<AIPriority> GetPriorities()
    {
        if (GetAIData() != null)
        {
            return GetAIData().Priorities;
        }
        return null;
    }

    /// <summary>
    /// Removal arrives as an RPC keyed by the override's unique ID and is applied by a coroutine
    /// that can wait for the data to appear.
    /// </summary>
    [PunRPC]
    void DeletePriorityOverride(int inPriID, int overrideUniqueID)
    {
        base.StartCoroutine(this.SafeDeletePriorityOverride(inPriID, overrideUniqueID));
    }

    /// <summary>
    /// Records the unique ID first, so a GetUpdatedOverride for it arriving later is ignored, then
    /// waits up to 25 × 0.5 s for AI data and scans the priority's overrides up to 20 times, 0.5 s
    /// apart. A found override is removed and flagged Deleted, which also stops the senders from
    /// sending it. An ID of -1 is rejected, since overrides carry -1 until their first send.
    /// </summary>
    IEnumerator SafeDeletePriorityOverride(int inPriID, int overrideUniqueID)
    {
        if (overrideUniqueID == -1)
        {
            // The -1 case is logged only; nothing is recorded.
            Debug.Log("SafeDeletePriorityOverride Failed!    overrideUniqueID == -1");
        }
        else
        {
            // Update trims this list to 50 entries, dropping the oldest first.
            this.RecentlyDeletedOverrideUniqueIDs.Add(overrideUniqueID);

            int loops = 0;
            AIDataIndividual aiData = this.GetAIData();
            while (aiData == null && loops < 25)
            {
                yield return new WaitForSeconds(0.5f);
                aiData = this.GetAIData();
                loops++;
            }

            PLAIPriorityOverride targetPO = null;

            if (aiData != null)
            {
                AIPriority pri = aiData.GetPriorityWithPriID(inPriID);
                if (pri != null)
                {
                    targetPO = null;
                    loops = 0;
                    while (targetPO == null && loops < 20)
                    {
                        foreach (PLAIPriorityOverride ov in pri.Overrides)
                        {
                            if (ov.MasterClient_UniqueID == overrideUniqueID)
                            {
                                targetPO = ov;
                                break;
                            }
                        }
                        // The pause follows every scan, including the one that found the override,
                        // so removal comes at least 0.5 s after the search starts.
                        loops++;
                        yield return new WaitForSeconds(0.5f);
                    }
                    if (targetPO != null)
                    {
                        pri.Overrides.Remove(targetPO);
                        targetPO.Deleted = true;
                        Debug.Log("SafeDeletePriorityOverride Success!    overrideUniqueID: " + overrideUniqueID.ToString());
                    }
                    else
                    {
                        Debug.Log("SafeDeletePriorityOverride Failed!    targetPO == null");
                    }
                }
                else
                {
                    Debug.Log("SafeDeletePriorityOverride Failed!    !aiData.PriorityOverrides.ContainsKey(inPriID)");
                }
            }
            else
            {
                Debug.Log("SafeDeletePriorityOverride Failed!    aiData == null");
            }
        }
    }

    [PunRPC]
    void GetUpdatedOverride(int inPriID, int overrideHash, byte overrideIndex, int inPriValue, int inData, bool inInverted, int inUniqueID)
    {
        base.StartCoroutine(this.SafeGetUpdatedOverride(inPriID, overrideHash, overrideIndex, inPriValue, inData, inInverted, inUniqueID));
    }

    /// <summary>
    /// Ignores unique IDs deleted recently. Otherwise it waits up to 12.5 s for AI data, then
    /// updates the override whose MasterClient_UniqueID matches, taking the last match in the list,
    /// or builds a new one from the hash. Nothing happens when the priority ID is unknown; this
    /// receiver does not wait for the priority.
    /// </summary>
    IEnumerator SafeGetUpdatedOverride(int inPriID, int overrideHash, byte overrideIndex, int inPriValue, int inData, bool inInverted, int inUniqueID)
    {
        if (!this.RecentlyDeletedOverrideUniqueIDs.Contains(inUniqueID))
        {
            int loops = 0;
            AIDataIndividual aiData = this.GetAIData();
            while (aiData == null && loops < 25)
            {
                yield return new WaitForSeconds(0.5f);
                aiData = this.GetAIData();
                loops++;
            }

            if (aiData != null)
            {
                PLAIPriorityOverride overrideToSet = null;

                AIPriority pri = aiData.GetPriorityWithPriID(inPriID);
                if (pri != null)
                {
                    foreach (PLAIPriorityOverride ov in pri.Overrides)
                    {
                        if (ov != null && ov.MasterClient_UniqueID == inUniqueID)
                        {
                            overrideToSet = ov;
                        }
                    }
                    if (overrideToSet != null)
                    {
                        // Type and subtype are decoded from the hash, and the byte index becomes
                        // the sort ID that UpdateAIPriority compares.
                        overrideToSet.OverrideType = (EPriorityOverrideType)PLAIPriorityOverride.GetTypeFromHash(overrideHash);
                        overrideToSet.OverrideSubID = (int)PLAIPriorityOverride.GetSubTypeFromHash(overrideHash);
                        overrideToSet.Priority = inPriValue;
                        overrideToSet.Data = inData;
                        overrideToSet.Inverted = inInverted;
                        overrideToSet.MasterClient_UniqueID = inUniqueID;
                        overrideToSet.MasterClient_SortID = overrideIndex;
                    }
                    else
                    {
                        PLAIPriorityOverride newOverride = PLAIPriorityOverride.FromHash(overrideHash, inPriValue, inData, inInverted);
                        newOverride.MasterClient_UniqueID = inUniqueID;
                        newOverride.MasterClient_SortID = overrideIndex;
                        pri.Overrides.Add(newOverride);
                    }
                }
            }
        }
    }

    [PunRPC]
    void GetUpdatedMetadata(int inPriID, int metadataIndex, Hashtable data)
    {
        base.StartCoroutine(this.SafeGetUpdatedMetadata(inPriID, metadataIndex, data));
    }

    /// <summary>
    /// Waits up to 25 × 0.2 s for AI data and up to 25 × 0.4 s for the priority. For an index
    /// already in range, the entry is replaced when its type differs from key 0 of the table, or
    /// updated in place when it matches; a null entry reads as type -1 and is always replaced. An
    /// index past the end is padded with nulls so the new entry lands at exactly metadataIndex.
    /// </summary>
    IEnumerator SafeGetUpdatedMetadata(int inPriID, int metadataIndex, Hashtable data)
    {
        int loops = 0;
        AIDataIndividual aiData = this.GetAIData();
        while (aiData == null && loops < 25)
        {
            yield return new WaitForSeconds(0.2f);
            aiData = this.GetAIData();
            loops++;
        }

        if (aiData != null)
        {
            AIPriority pri = aiData.GetPriorityWithPriID(inPriID);

            loops = 0;
            while (pri == null && loops < 25)
            {
                pri = aiData.GetPriorityWithPriID(inPriID);
                // The lookup comes before the pause, so even a priority found on the first retry
                // costs one 0.4 s wait.
                yield return new WaitForSeconds(0.4f);
                loops++;
            }

            if (pri != null)
            {
                if (pri.Metadata.Count > metadataIndex)
                {
                    int oldMetadataType = -1;
                    if (pri.Metadata[metadataIndex] != null)
                    {
                        oldMetadataType = pri.Metadata[metadataIndex].MetadataType;
                    }

                    if (data != null)
                    {
                        // Key 0 of the table holds the metadata type, written by NetworkData_Init
                        // on the sending side.
                        if (oldMetadataType != (int)data[(byte)0])
                        {
                            pri.Metadata[metadataIndex] = PLPriorityMetadata.CreateFromHashTable(data);
                        }
                        else
                        {
                            pri.Metadata[metadataIndex].CopyFromHashTable(data);
                        }
                    }
                    else
                    {
                        Debug.Log("SafeGetUpdatedMetadata: data (Hashtable) is NULL!    " + inPriID.ToString());
                    }
                }
                else
                {
                    if (data != null)
                    {
                        // Example: with Count 2 and index 4, nulls fill slots 2 and 3 and the new
                        // entry is appended at 4. A null table is only logged.
                        while (pri.Metadata.Count < metadataIndex)
                        {
                            pri.Metadata.Add(null);
                        }
                        pri.Metadata.Add(PLPriorityMetadata.CreateFromHashTable(data));
                    }
                    else
                    {
                        Debug.Log("SafeGetUpdatedMetadata: data (Hashtable) is NULL!    " + inPriID.ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range IDs are ignored. No rank or point checks are made here, unlike
    /// ServerRankTalent.
    /// </summary>
    [PunRPC]
    void GetUpdatedTalent(int inTalentID, int inTalentValue)
    {
        if (inTalentID >= 0 && inTalentID < this.Talents.Length)
        {
            this.Talents[inTalentID] = inTalentValue;
        }
    }

    /// <summary>
    /// Spends one talent point to raise a talent by one rank. Unknown talents, talents already at
    /// MaxRank and an empty point pool are refused without any message. The new rank and point
    /// total are then pushed to the other peers through ClientGetUpdatedTalent.
    /// </summary>
    [PunRPC]
    void ServerRankTalent(int inTalentID)
    {
        if (inTalentID >= 0 && inTalentID < this.Talents.Length)
        {
            TalentInfo tInfo = PLGlobal.GetTalentInfoForTalentType((ETalents)inTalentID);
            // A null TalentInfo means the ID has no talent definition.
            if (tInfo != null && this.Talents[inTalentID] < tInfo.MaxRank && this.TalentPointsAvailable > 0)
            {
                this.TalentPointsAvailable--;
                if (inTalentID >= 0 && inTalentID < this.Talents.Length)
                {
                    this.Talents[inTalentID]++;
                }

                // The running peer applied the change above; Others excludes it from the
                // broadcast.
                this.photonView.RPC("ClientGetUpdatedTalent", PhotonTargets.Others, new object[]
                {
                    inTalentID,
                    Talents[inTalentID].GetDecrypted(),
                    TalentPointsAvailable.GetDecrypted()
                });
            }
        }
    }

    /// <summary>
    /// The point total is applied even when the talent ID is out of range.
    /// </summary>
    [PunRPC]
    void ClientGetUpdatedTalent(int inTalentID, int inTalentValue, int inNewAvailableTalentPoints)
    {
        TalentPointsAvailable = inNewAvailableTalentPoints;
        if (inTalentID >= 0 && inTalentID < this.Talents.Length)
        {
            this.Talents[inTalentID] = inTalentValue;
        }
    }

    [PunRPC]
    public void SetGender(bool inGender)
    {
        this.Gender_IsMale = inGender;
    }

    public bool CanBeRevived
    {
        get
        {
            return m_CanBeRevived;
        }
        set
        {
            m_CanBeRevived = value;
        }
    }

    [PunRPC]
    public void SetRace(int inRace)
    {
        this.RaceID = inRace;
    }

    /// <summary>
    /// Also writes into the AI data, which every friendly bot of the same class shares. Update on a
    /// captain's peer copies the value back from the AI data each frame, so the AI data is the
    /// value that lasts there.
    /// </summary>
    [PunRPC]
    public void SetAIGender(bool inGender)
    {
        Gender_IsMale = inGender;
        if (this.GetAIData() != null)
        {
            this.GetAIData().Gender_IsMale = inGender;
        }
    }

    [PunRPC]
    public void SetAIRace(int inRace)
    {
        RaceID = inRace;
        if (this.GetAIData() != null)
        {
            this.GetAIData().RaceID = inRace;
        }
    }

    /// <summary>
    /// Resets per-game flags and the ship-component readiness map, clears the sell attempts and
    /// schedules a talent reset one second later.
    /// </summary>
    public void OnGameOver()
    {
        this.AttemptedToMoveDefaultItemsFromLocker = false;
        this.m_ReadyForShipComponentUpdates.Clear();
        StartCoroutine(LateResetTalentPoints());
        FBSellAttemptsLeft = 0;
    }

    IEnumerator LateResetTalentPoints()
    {
        yield return new WaitForSeconds(1f); ;
        ResetTalentPoints();
    }

    /// <summary>
    /// Grants two points per crew level above 1: at level 4, (4 − 1) × 2 = 6 points, and level 1
    /// gives 0. Points are left as they are when there is no server. All 64 ranks are set to 0;
    /// Update then restores the class's free starting talents to rank 1.
    /// </summary>
    public void ResetTalentPoints()
    {
        if (PLServer.Instance != null)
        {
            TalentPointsAvailable = (PLServer.Instance.CurrentCrewLevel - 1) * 2;
        }

        for (int i = 0; i < this.Talents.Length; i++)
        {
            this.Talents[i] = 0;
        }
    }

    [PunRPC]
    public void ServerResetTalents()
    {
        this.ResetTalentPoints();
    }

    /// <summary>
    /// Handshake run where the client's request arrives: the flag records that this player can
    /// receive pickup-component state, and PLGameStatic sends this player a full initial sync.
    /// </summary>
    [PunRPC]
    public void TellServerIAmReadyForPickupComponentUpdates()
    {
        m_ReadyForPickupComponentUpdates = true;
        Debug.Log("TellServerIAmReadyForPickupComponentUpdates");
        if (PLGameStatic.Instance != null)
        {
            PLGameStatic.Instance.SendInitialPickupComponentSyncForPlayer(this);
        }
        else
        {
            Debug.Log("CurrentGame is NULL in TellServerIAmReadyForPickupComponentUpdates()");
        }
    }

    /// <summary>
    /// Same handshake for random-component pickups.
    /// </summary>
    [PunRPC]
    public void TellServerIAmReadyForPickupRandomComponentUpdates()
    {
        m_ReadyForPickupRandomComponentUpdates = true;
        Debug.Log("TellServerIAmReadyForPickupRandomComponentUpdates");
        if (PLGameStatic.Instance != null)
        {
            PLGameStatic.Instance.SendInitialPickupRandomComponentSyncForPlayer(this);
        }
        else
        {
            Debug.Log("CurrentGame is NULL in TellServerIAmReadyForRandomPickupComponentUpdates()");
        }
    }

    /// <summary>
    /// Same handshake for probe pickups.
    /// </summary>
    [PunRPC]
    public void TellServerIAmReadyForProbePickupUpdates()
    {
        m_ReadyForProbePickupUpdates = true;
        Debug.Log("TellServerIAmReadyForProbePickupUpdates");
        if (PLGameStatic.Instance != null)
        {
            PLGameStatic.Instance.SendInitialProbePickupSyncForPlayer(this);
        }
        else
        {
            Debug.Log("CurrentGame is NULL in TellServerIAmReadyForProbePickupUpdates()");
        }
    }

    /// <summary>
    /// Same handshake for pickup objects.
    /// </summary>
    [PunRPC]
    public void TellServerIAmReadyForPickupObjectUpdates()
    {
        m_ReadyForPickupObjectUpdates = true;
        Debug.Log("TellServerIAmReadyForPickupObjectUpdates");
        if (PLGameStatic.Instance != null)
        {
            PLGameStatic.Instance.SendInitialPickupObjectSyncForPlayer(this);
        }
        else
        {
            Debug.Log("CurrentGame is NULL in TellServerIAmReadyForPickupObjectUpdates()");
        }
    }

    /// <summary>
    /// The state is applied through a coroutine because the game and the pickup may not exist yet
    /// when the RPC arrives.
    /// </summary>
    [PunRPC]
    public void UpdatePickupObject(int inPickupObjectID, bool isPickedUp)
    {
        base.StartCoroutine(this.SafeUpdatePickupObject(inPickupObjectID, isPickedUp));
    }

    [PunRPC]
    public void UpdateProbePickupObject(int inPickupObjectID, bool isPickedUp)
    {
        base.StartCoroutine(this.SafeUpdateProbePickupObject(inPickupObjectID, isPickedUp));
    }

    /// <summary>
    /// Both waiting phases share one counter, so the whole budget is 100 polls of 0.1 s, about 10
    /// s, spent first on waiting for the game and then on finding the pickup. When it runs out the
    /// update is dropped.
    /// </summary>
    private IEnumerator SafeUpdateProbePickupObject(int inPickupObjectID, bool isPickedUp)
    {
        int loops = 0;
        while (PLNetworkManager.Instance.CurrentGame == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
        }

        PLProbePickup pickupObj = null;
        while (pickupObj == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
            if (PLNetworkManager.Instance.CurrentGame != null)
            {
                pickupObj = PLGameStatic.Instance.GetProbePickupObjectAtID(inPickupObjectID);
            }
        }
        if (pickupObj != null)
        {
            pickupObj.PickedUp = isPickedUp;
        }
    }

    /// <summary>
    /// Same shared 10 s budget as SafeUpdateProbePickupObject, for pickup objects.
    /// </summary>
    private IEnumerator SafeUpdatePickupObject(int inPickupObjectID, bool isPickedUp)
    {
        int loops = 0;
        while (PLNetworkManager.Instance.CurrentGame == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
        }

        PLPickupObject pickupObj = null;
        while (pickupObj == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
            if (PLNetworkManager.Instance.CurrentGame != null)
            {
                pickupObj = PLGameStatic.Instance.GetPickupObjectAtID(inPickupObjectID);
            }
        }
        if (pickupObj != null)
        {
            pickupObj.PickedUp = isPickedUp;
        }
    }

    [PunRPC]
    public void UpdatePickupComponent(int inPickupObjectID, bool isPickedUp)
    {
        base.StartCoroutine(this.SafeUpdatePickupComponent(inPickupObjectID, isPickedUp));
    }

    /// <summary>
    /// Same shared 10 s budget, for pickup components.
    /// </summary>
    private IEnumerator SafeUpdatePickupComponent(int inPickupObjectID, bool isPickedUp)
    {
        int loops = 0;
        while (PLNetworkManager.Instance.CurrentGame == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
        }

        PLPickupComponent pickupComp = null;
        while (pickupComp == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
            if (PLNetworkManager.Instance.CurrentGame != null)
            {
                pickupComp = PLGameStatic.Instance.GetPickupComponentAtID(inPickupObjectID);
            }
        }
        if (pickupComp != null)
        {
            pickupComp.PickedUp = isPickedUp;
        }
    }

    [PunRPC]
    public void UpdatePickupRandomComponent(int inPickupObjectID, bool isPickedUp)
    {
        base.StartCoroutine(this.SafeUpdatePickupRandomComponent(inPickupObjectID, isPickedUp));
    }

    /// <summary>
    /// Same shared 10 s budget, for random-component pickups.
    /// </summary>
    private IEnumerator SafeUpdatePickupRandomComponent(int inPickupObjectID, bool isPickedUp)
    {
        int loops = 0;
        while (PLNetworkManager.Instance.CurrentGame == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
        }

        PLPickupRandomComponent pickupComp = null;
        while (pickupComp == null && loops < 100)
        {
            yield return new WaitForSeconds(0.1f);
            loops++;
            if (PLNetworkManager.Instance.CurrentGame != null)
            {
                pickupComp = PLGameStatic.Instance.GetPickupRandomComponentAtID(inPickupObjectID);
            }
        }
        if (pickupComp != null)
        {
            pickupComp.PickedUp = isPickedUp;
        }
    }

    /// <summary>
    /// Grants the pickup once: the PickedUp check turns later requests for the same ID into no-ops.
    /// A ship component is built from a hash of the pickup's type, subtype and level and placed in
    /// the player ship's cargo, then the other peers are told to mark the pickup taken.
    /// </summary>
    [PunRPC]
    public void AttemptToPickupComponentAtID(int inPickupComponentID)
    {
        if (PLNetworkManager.Instance.CurrentGame != null)
        {
            PLPickupComponent pickupComp = PLGameStatic.Instance.GetPickupComponentAtID(inPickupComponentID);
            if (pickupComp != null)
            {
                if (!pickupComp.PickedUp)
                {
                    pickupComp.PickedUp = true;

                    PLShipComponent newComp = PLWare.CreateFromHash(1, (int)PLShipComponent.createHashFromInfo((int)pickupComp.ItemType, pickupComp.SubItemType, pickupComp.ItemLevel, 0, 12)) as PLShipComponent;
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(newComp, -1, ESlotType.E_COMP_CARGO);

                    this.photonView.RPC("UpdatePickupComponent", PhotonTargets.Others, new object[]
                    {
                        inPickupComponentID,
                        true
                    });
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as AttemptToPickupComponentAtID, but the component is built straight from the
    /// hash stored on the pickup.
    /// </summary>
    [PunRPC]
    public void AttemptToPickupRandomComponentAtID(int inPickupComponentID)
    {
        if (PLNetworkManager.Instance.CurrentGame != null)
        {
            PLPickupRandomComponent pickupComp = PLGameStatic.Instance.GetPickupRandomComponentAtID(inPickupComponentID);
            if (pickupComp != null)
            {
                if (!pickupComp.PickedUp)
                {
                    pickupComp.PickedUp = true;

                    PLShipComponent newComp = PLWare.CreateFromHash(1, pickupComp.RandComp) as PLShipComponent;
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(newComp, -1, ESlotType.E_COMP_CARGO);

                    this.photonView.RPC("UpdatePickupRandomComponent", PhotonTargets.Others, new object[]
                    {
                        inPickupComponentID,
                        true
                    });
                }

            }
        }
    }

    /// <summary>
    /// Moves a component into the player ship's cargo by rebuilding it from its slot type, subtype
    /// and level, then removes the original from the source ship by net ID. Only those three values
    /// are carried into the new hash. Unknown ships or net IDs change nothing.
    /// </summary>
    [PunRPC]
    public void AttemptToTransferNeutralCargo(int inCurrentShipID, int inNetID)
    {
        if (PLEncounterManager.Instance != null)
        {
            PLShipInfo ship = PLEncounterManager.Instance.GetShipFromID(inCurrentShipID) as PLShipInfo;
            if (ship != null)
            {
                PLShipComponent inShipComp = ship.MyStats.GetComponentFromNetID(inNetID);
                if (inShipComp != null)
                {
                    PLShipComponent newComp = PLWare.CreateFromHash(1, (int)PLShipComponent.createHashFromInfo((int)inShipComp.ActualSlotType, inShipComp.SubType, inShipComp.Level, 0, 12)) as PLShipComponent;
                    PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(newComp, -1, ESlotType.E_COMP_CARGO);
                    ship.MyStats.RemoveShipComponentByNetID(inNetID);
                }
            }
        }
    }

    /// <summary>
    /// Removing the component yields Level + 1 upgrade materials; a level 2 scrap gives 3. When a
    /// team-0 player other than the captain processes it, the captain receives a notification timed
    /// 6000 ms past the current server time estimate.
    /// </summary>
    [PunRPC]
    public void AttemptToProcessScrapCargo(int inCurrentShipID, int inNetID)
    {
        if (PLEncounterManager.Instance != null)
        {
            PLShipInfo ship = PLEncounterManager.Instance.GetShipFromID(inCurrentShipID) as PLShipInfo;

            if (ship != null)
            {
                PLShipComponent inShipComp = ship.MyStats.GetComponentFromNetID(inNetID);

                if (inShipComp != null)
                {
                    ship.MyStats.RemoveShipComponentByNetID(inNetID);
                    if (PLServer.Instance != null)
                    {
                        PLServer.Instance.CurrentUpgradeMats += inShipComp.Level + 1;
                    }

                    if (TeamID == 0)
                    {
                        PLPlayer captainPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                        if (captainPlayer != null && this != captainPlayer)
                        {
                            PLServer.Instance.photonView.RPC("AddNotification_OneString",
                                    captainPlayer.GetPhotonPlayer(),
                                    new object[]{
                                        "[PL] has processed some scrap (+[STR0])",
                                        GetPlayerID(),
                                        PLServer.Instance.GetEstimatedServerMs() + 6000,
                                        true,
                                        (inShipComp.Level + 1).ToString()});
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The inventory item goes to this player on whichever peer runs this, using the next value of
    /// the server's item ID counter. Credits, fuel capsules and XP are added only on the master
    /// client, XP as one AddOneCrewXP call per point. The local inventory view is flagged for
    /// rebuild and other peers mark the object taken.
    /// </summary>
    [PunRPC]
    public void AttemptToPickupObjectAtID(int inPickupObjectID)
    {
        if (PLNetworkManager.Instance.CurrentGame != null)
        {
            PLPickupObject pickupObj = PLGameStatic.Instance.GetPickupObjectAtID(inPickupObjectID);
            if (pickupObj != null)
            {
                if (!pickupObj.PickedUp)
                {
                    pickupObj.PickedUp = true;

                    if (pickupObj.DropItem)
                    {
                        this.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)pickupObj.ItemType, pickupObj.SubItemType, pickupObj.ItemLevel);
                    }

                    if (PhotonNetwork.isMasterClient)
                    {
                        if (pickupObj.PickupAmount_Credits != 0)
                        {
                            PLServer.Instance.CurrentCrewCredits += pickupObj.PickupAmount_Credits;
                        }

                        // Fuel is added only when a player ship exists; zero amounts are skipped.
                        if (pickupObj.PickupAmount_Fuel != 0 && PLEncounterManager.Instance.PlayerShip != null)
                        {
                            PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules += pickupObj.PickupAmount_Fuel;
                        }

                        if (pickupObj.PickupAmount_XP > 0)
                        {
                            for (int i = 0; i < pickupObj.PickupAmount_XP; i++)
                            {
                                PLServer.Instance.AddOneCrewXP();
                            }
                        }
                    }

                    PLTabMenu.Instance.ShouldRecreateLocalInventory = true;

                    this.photonView.RPC("UpdatePickupObject", PhotonTargets.Others, new object[]
                    {
                        inPickupObjectID,
                        true
                    });
                }
            }
        }
    }

    /// <summary>
    /// Local player only. Finds the first tracking-missile-capable turret this player controls,
    /// checking regular turrets before the main turret, and keeps the missile lock widget on that
    /// turret's target with launcher name, ammo, target system icon and lock percentage.
    /// </summary>
    private void UpdateMissileTurretHUD()
    {
        if (PLInGameUI.Instance != null && this == PLNetworkManager.Instance.LocalPlayer && this.GetPawn() != null && this.GetPawn().CurrentShip != null)
        {
            PLTurret foundTurret = null;
            foreach (PLShipComponent inComp in this.GetPawn().CurrentShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET))
            {
                PLTurret t = inComp as PLTurret;
                if (t != null)
                {
                    if (t.GetHasTrackingMissileCapability())
                    {
                        if (this.GetPawn().CurrentShip.GetCurrentTurretControllerPlayerID(t.TurretID) == this.GetPlayerID())
                        {
                            foundTurret = t;
                            break;
                        }
                    }
                }
            }

            // The main turret slot is searched only when no regular turret matched.
            if (foundTurret == null)
            {
                foreach (PLShipComponent inComp in this.GetPawn().CurrentShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET))
                {
                    PLTurret t = inComp as PLTurret;
                    if (t != null)
                    {
                        if (t.GetHasTrackingMissileCapability())
                        {
                            if (this.GetPawn().CurrentShip.GetCurrentTurretControllerPlayerID(t.TurretID) == this.GetPlayerID())
                            {
                                foundTurret = t;
                                break;
                            }
                        }
                    }
                }
            }

            if (foundTurret != null)
            {
                // Lock amounts of 0.01 or less count as no lock, and the widget is hidden.
                if (foundTurret.TargetedMissileLockShip != null && foundTurret.LockedOnAmount > 0.01f)
                {
                    if (!PLInGameUI.Instance.MissileLockUI.gameObject.activeSelf)
                    {
                        PLInGameUI.Instance.MissileLockUI.gameObject.SetActive(true);
                    }
                    PLInGameUI.Instance.MissileLockUI.transform.position = foundTurret.TargetedMissileLockShip.GetCurrentSensorPosition();
                    // The widget faces the first main camera while keeping that camera's up
                    // direction.
                    PLInGameUI.Instance.MissileLockUI.transform.LookAt(PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform, PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.up);
                    float s = 1f;
                    // Scale follows camera distance times 0.001, clamped to 0.1–8: at 2000 units
                    // it is 2, at 50 units 0.05 is raised to 0.1. The x axis is then negated.
                    s = Mathf.Clamp((PLInGameUI.Instance.MissileLockUI.transform.position - PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position).magnitude * 0.001f, 0.1f, 8f);
                    PLInGameUI.Instance.MissileLockUI.transform.localScale = new Vector3(-1f, 1f, 1f) * s;

                    if (foundTurret.ShipStats.Ship.SelectedMissileLauncher != null)
                    {
                        PLInGameUI.Instance.MissileInfoLabel.text = foundTurret.ShipStats.Ship.SelectedMissileLauncher.Name.ToUpper();

                        PLInGameUI.Instance.MissileAmmoLabel.text =
                            foundTurret.ShipStats.Ship.SelectedMissileLauncher.SubTypeData.ToString() +
                            "/" +
                            foundTurret.ShipStats.Ship.SelectedMissileLauncher.AmmoCapacity.ToString();

                        // The icon is swapped only for a non-negative system ID and only when the
                        // sprite differs.
                        if (foundTurret.ShipStats.Ship.SelectedMissileLauncher.TargetedSystemID >= 0 && PLInGameUI.Instance.MissileLockOnSystemIcon.sprite != PLInGameUI.Instance.SystemIconSprites[foundTurret.ShipStats.Ship.SelectedMissileLauncher.TargetedSystemID])
                        {
                            PLInGameUI.Instance.MissileLockOnSystemIcon.sprite = PLInGameUI.Instance.SystemIconSprites[foundTurret.ShipStats.Ship.SelectedMissileLauncher.TargetedSystemID];
                        }
                    }
                    else
                    {
                        // Without a selected launcher the system icon is made fully transparent.
                        PLInGameUI.Instance.MissileLockOnSystemIcon.color = PLInGameUI.FromAlpha(PLInGameUI.Instance.MissileLockOnSystemIcon.color, 0f);
                    }
                    // The lock amount becomes a whole percentage: 0.734 shows as "73%".
                    PLInGameUI.Instance.MissileLockTimer.text = (foundTurret.LockedOnAmount * 100f).ToString("0") + "%";


                    // The lock sprite scale follows the lock amount, clamped to 0.1–0.9.
                    PLInGameUI.Instance.MissileLockOnSprite.transform.localScale = Vector3.one * Mathf.Clamp(foundTurret.LockedOnAmount, 0.1f, 0.9f);
                }
                else
                {
                    //Turn off UI stuff
                    if (PLInGameUI.Instance.MissileLockUI != null && PLInGameUI.Instance.MissileLockUI.gameObject.activeSelf)
                    {
                        PLInGameUI.Instance.MissileLockUI.gameObject.SetActive(false);
                    }
                }

            }
        }
    }

    [PunRPC]
    private void SendLoadedHubID(int inHubID)
    {
        this.LoadedHubID = inHubID;
        Debug.Log(PLServer.Instance.GetEstimatedServerMs().ToString() + " - Recieved LoadedHubID: " + inHubID.ToString());
    }

    /// <summary>
    /// Runs at most every 0.5–1.5 s; the threshold is drawn again on every call. Each sign of life
    /// found—an academy sector, a player that has not started, an existing player ship, or an
    /// undestroyed same-team ship with an atrium—records the current server milliseconds in
    /// LastGameOverCondCheckTimeSucceed. A living same-team pawn also rules out an empty crew but
    /// does not record the time.
    /// </summary>
    private void UpdateGameOverCond()
    {
        if (Time.time - this.LastGameOverCheckTime < UnityEngine.Random.Range(0.5f, 1.5f))
        {
            return;
        }

        this.LastGameOverCheckTime = Time.time;
        if (PLServer.Instance != null && this.TeamID == 0 && !PLServer.Instance.PlayerShipIsDestroyed)
        {
            bool seemsToBeEmpty = true;
            // Academy sectors count as alive.
            if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ACADEMY)
            {
                this.LastGameOverCondCheckTimeSucceed = PLServer.Instance.GetEstimatedServerMs();
                seemsToBeEmpty = false;
            }

            if (!this.GetHasStarted())
            {
                this.LastGameOverCondCheckTimeSucceed = PLServer.Instance.GetEstimatedServerMs();
                seemsToBeEmpty = false;
            }

            if (seemsToBeEmpty)
            {
                // An existing player ship counts as alive; the atrium scan below runs only when
                // there is none.
                if (PLEncounterManager.Instance.PlayerShip != null)
                {
                    this.LastGameOverCondCheckTimeSucceed = PLServer.Instance.GetEstimatedServerMs();
                    seemsToBeEmpty = false;
                }
            }

            if (seemsToBeEmpty)
            {
                // Any undestroyed same-team PLShipInfo with an atrium counts as alive and stops
                // the scan.
                foreach (PLShipInfoBase all in PLEncounterManager.Instance.AllShips.Values)
                {
                    PLShipInfo allShip = all as PLShipInfo;
                    if (allShip != null)
                    {
                        if (allShip.MyAtrium != null)
                        {
                            if (allShip.TeamID == this.TeamID)
                            {
                                if (!allShip.HasBeenDestroyed)
                                {
                                    this.LastGameOverCondCheckTimeSucceed = PLServer.Instance.GetEstimatedServerMs();
                                    seemsToBeEmpty = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (seemsToBeEmpty)
            {
                // A living pawn on the team prevents the empty verdict, but because no time is
                // recorded the 120 s limit below keeps running.
                foreach (PLPlayer player in PLServer.Instance.AllPlayers)
                {
                    if (player != null)
                    {
                        if (player.TeamID == this.TeamID)
                        {
                            if (player.GetPawn() != null)
                            {
                                if (player.GetPawn().IsDead == false)
                                {
                                    seemsToBeEmpty = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            
            if (TeamID == 0)
            {
                // The master ends the game for team 0 only after 10 s of lifetime and more than 4
                // s without a recorded sign of life, and then either when nothing alive was found
                // or once 120 s have passed. Example: no ship but a living pawn, last record at
                // 1000 ms: game over once the server estimate passes 121000 ms.
                if (this.PlayerLifeTime > 10f && PhotonNetwork.isMasterClient && (PLServer.Instance.GetEstimatedServerMs() - LastGameOverCondCheckTimeSucceed > 4000L) && (seemsToBeEmpty || (PLServer.Instance.GetEstimatedServerMs() - LastGameOverCondCheckTimeSucceed > 120000L)))
                {
                    PLServer.Instance.PlayerShipIsDestroyed = true;
                    PLNetworkManager.Instance.Stats_GameEndTime = Time.realtimeSinceStartup - PLNetworkManager.Instance.Stats_GameStartTime;
                    PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameOverScreen());
                }
            }
            else
            {
                if (TeamID != 0 && seemsToBeEmpty && PhotonNetwork.isMasterClient)
                {
                    PhotonNetwork.Destroy(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Receiver for one appearance field. An out-of-range slot index or an empty slot is only
    /// logged.
    /// </summary>
    [PunRPC]
    public void UpdateCustomPawnData(int customPawnDataIndex, int inData, int inDataIndex)
    {
        if (MyCustomPawnData.Length > customPawnDataIndex && MyCustomPawnData[customPawnDataIndex] != null)
        {
            MyCustomPawnData[customPawnDataIndex].SetData(inData, inDataIndex);
        }
        else
        {
            Debug.Log("UpdateCustomPawnData: MyCustomPawnData not found!");
        }
    }

    /// <summary>
    /// Keeps, per recipient and per field, the time each of the 35 fields was last sent, and
    /// resends a field when its LastUpdatedTime is newer or it was never sent to that recipient.
    /// After every fourth message it pauses 0.5 s, or 0.8 s for bots, plus Instability. With loop
    /// set it rescans every 0.1 s for as long as the coroutine runs.
    /// </summary>
    public IEnumerator SendCustomPawnDataToOtherPlayers(CustomPawnData inData, int customPawnDataIndex, bool loop)
    {
        yield return new WaitForSeconds(0.1f);
        Dictionary<int, Dictionary<int, float>> playerIDToLastUpdatedTime = new Dictionary<int, Dictionary<int, float>>();
        int msgCount = 0;
        bool shouldContinue = true;
        while (shouldContinue)
        {
            if (PLServer.Instance != null)
            {
                // Snapshot, because AllPlayers may change during the pauses.
                List<PLPlayer> players = new List<PLPlayer>();
                players.AddRange(PLServer.Instance.AllPlayers);
                foreach (PLPlayer player in players)
                {
                    // Recipients need a valid ID and PhotonPlayer, must not be this player, and
                    // must have announced readiness through SetAsReadyForCustomPawnDataUpdates.
                    if (player != null && player.PlayerID != -1 && player.GetPhotonPlayer() != null && player != this && player.ReadyForCustomPawnDataUpdates)
                    {
                        int msgPerBatch = 4;

                        int customPawnDataID = 0;
                        while (customPawnDataID < 35)
                        {
                            float lastUpdatedTime = float.MinValue;
                            if (playerIDToLastUpdatedTime.ContainsKey(player.PlayerID) && playerIDToLastUpdatedTime[player.PlayerID].ContainsKey(customPawnDataID))
                            {
                                lastUpdatedTime = playerIDToLastUpdatedTime[player.PlayerID][customPawnDataID];
                            }

                            // Example: a field edited at 30 s and last sent to this recipient at
                            // 25 s is resent and recorded at the current time, after which it
                            // stays quiet until edited again.
                            if (inData.LastUpdatedTime[customPawnDataID] - lastUpdatedTime > 0f || lastUpdatedTime == float.MinValue)
                            {
                                this.photonView.RPC("UpdateCustomPawnData", player.GetPhotonPlayer(), new object[]{
                                        customPawnDataIndex,
                                        inData.GetData(customPawnDataID),
                                        customPawnDataID});

                                if (!playerIDToLastUpdatedTime.ContainsKey(player.PlayerID))
                                {
                                    playerIDToLastUpdatedTime[player.PlayerID] = new Dictionary<int, float>();
                                }
                                playerIDToLastUpdatedTime[player.PlayerID][customPawnDataID] = Time.time;
                                // msgCount is not reset per recipient or per pass, so one batch of
                                // four can span several players.
                                msgCount++;
                                if (msgCount >= msgPerBatch)
                                {
                                    msgCount = 0;
                                    float timeToWait = 0.5f;
                                    if (this.IsBot)
                                    {
                                        timeToWait = 0.8f;
                                    }
                                    yield return new WaitForSeconds(timeToWait + PLNetworkManager.Instance.Instability);
                                }
                            }
                            customPawnDataID++;
                        }
                    }
                }
            }

            if (loop)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                shouldContinue = false;
            }
        }
    }

    /// <summary>
    /// Reads keys "CPD_&lt;slot&gt;_&lt;field&gt;" for fields 0–34; a missing key leaves that field
    /// unchanged. Example: slot 1, field 13 is read from "CPD_1_13".
    /// </summary>
    public void LoadCustomPawnValuesFromXML(CustomPawnData inData, int inIndex)
    {
        for (int i = 0; i < 35; i++)
        {
            string IndexName = "CPD_" + inIndex.ToString() + "_" + i.ToString();
            if (PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue(IndexName))
            {
                int intVal = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt(IndexName);
                inData.SetData(intVal, i, true);
            }
        }
    }

    /// <summary>
    /// Writes all 35 fields of one slot under the same key scheme, overwriting earlier values.
    /// </summary>
    private void SaveCustomPawnValuesToXML(CustomPawnData inData, int inIndex)
    {
        for (int i = 0; i < 35; i++)
        {
            string IndexName = "CPD_" + inIndex.ToString() + "_" + i.ToString();
            PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue(IndexName, inData.GetData(i).ToString());
        }
    }

    [PunRPC]
    public void SetAsReadyForCustomPawnDataUpdates()
    {
        this.ReadyForCustomPawnDataUpdates = true;
    }

    /// <summary>
    /// Fills appearance fields with random values: fields 2, 4 and 5 up to the pawn's tattoo, scar
    /// and eye-colour maxima, and fields 6–11, 20–25 and 29–34 with 0–254, since the int Range
    /// excludes 255. Hair, tech accessory, face and facial hair are drawn again until an unlocked
    /// choice appears when enforceUnlocks is set, giving up after 100 tries and leaving that field
    /// unchanged. Nothing happens for a null pawn or data.
    /// </summary>
    public void RandomizeCustomPawnData(PLCustomPawn inPawn, CustomPawnData inData, bool enforceUnlocks = true)
    {
        if (inData != null)
        {
            if (inPawn != null)
            {
                inData.SetData(UnityEngine.Random.Range(0, inPawn.MaxTattooID), 2, true);
                inData.SetData(UnityEngine.Random.Range(0, inPawn.MaxScarID), 4, true);
                inData.SetData(UnityEngine.Random.Range(0, inPawn.MaxEyeColor), 5, true);

                inData.SetData(UnityEngine.Random.Range(0, 255), 6, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 7, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 8, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 9, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 10, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 11, true);

                inData.SetData(UnityEngine.Random.Range(0, 255), 20, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 21, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 22, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 23, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 24, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 25, true);

                inData.SetData(UnityEngine.Random.Range(0, 255), 29, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 30, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 31, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 32, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 33, true);
                inData.SetData(UnityEngine.Random.Range(0, 255), 34, true);

                int tries = 0;
                bool successfulRandomSelection = false;
                while (successfulRandomSelection == false && tries < 100)
                {
                    tries++;
                    // The draw includes -1 as well as every hair prefab index.
                    int randomHair = UnityEngine.Random.Range(-1, inPawn.HairPrefabs.Length);
                    if (enforceUnlocks)
                    {
                        UnlockDataForCosmetic uD = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockDataForCosmetic(GetPawnCosmeticType(), (int)CosmeticType.E_CT_HAIR, randomHair);
                        if (PLGameProgressManager.Instance.IsCosmeticItemOpened(GetPawnCosmeticType(), (int)CosmeticType.E_CT_HAIR, randomHair) && uD.IsAvailable)
                        {
                            successfulRandomSelection = true;
                            inData.SetData(randomHair, 13, true);
                        }
                    }
                    else
                    {
                        successfulRandomSelection = true;
                        inData.SetData(randomHair, 13, true);
                    }
                }

                // Tech accessories, like facial hair below, are drawn from the first face's item
                // list; with no faces listed the field is left alone.
                if (inPawn.TechAccessoryPrefabsPerFace.Length > 0)
                {
                    tries = 0;
                    successfulRandomSelection = false;
                    while (successfulRandomSelection == false && tries < 100)
                    {
                        tries++;
                        int randomTechAcc = UnityEngine.Random.Range(-1, inPawn.TechAccessoryPrefabsPerFace[0].Items.Length);
                        if (enforceUnlocks)
                        {
                            UnlockDataForCosmetic uD = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockDataForCosmetic(GetPawnCosmeticType(), (int)CosmeticType.E_CT_TECH, randomTechAcc);
                            if (PLGameProgressManager.Instance.IsCosmeticItemOpened(GetPawnCosmeticType(), (int)CosmeticType.E_CT_TECH, randomTechAcc) && uD.IsAvailable)
                            {
                                successfulRandomSelection = true;
                                inData.SetData(randomTechAcc, 16, true);
                            }
                        }
                        else
                        {
                            successfulRandomSelection = true;
                            inData.SetData(randomTechAcc, 16, true);
                        }
                    }
                }

                tries = 0;
                successfulRandomSelection = false;
                while (successfulRandomSelection == false && tries < 100)
                {
                    tries++;
                    int randomFace = UnityEngine.Random.Range(0, inPawn.FaceMeshes.Length);
                    if (enforceUnlocks)
                    {
                        UnlockDataForCosmetic uD = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockDataForCosmetic(GetPawnCosmeticType(), (int)CosmeticType.E_CT_FACE, randomFace);
                        if (PLGameProgressManager.Instance.IsCosmeticItemOpened(GetPawnCosmeticType(), (int)CosmeticType.E_CT_FACE, randomFace) && uD.IsAvailable)
                        {
                            successfulRandomSelection = true;
                            inData.SetData(randomFace, 26, true);
                        }
                    }
                    else
                    {
                        successfulRandomSelection = true;
                        inData.SetData(randomFace, 26, true);
                    }
                }
                // Field 27 takes a value from 0 to 9.
                inData.SetData(UnityEngine.Random.Range(0, 10), 27, true);

                // Facial hair (field 15) applies only to male custom pawns, and fields 17–19 only
                // to female ones.
                PLCustomPawn_Male maleP = inPawn as PLCustomPawn_Male;
                PLCustomPawn_Female femaleP = inPawn as PLCustomPawn_Female;

                if (maleP != null && maleP.FacialHairPrefabsPerFace.Length > 0)
                {
                    tries = 0;
                    successfulRandomSelection = false;
                    while (successfulRandomSelection == false && tries < 100)
                    {
                        tries++;
                        int randomHair = UnityEngine.Random.Range(-1, maleP.FacialHairPrefabsPerFace[0].Items.Length);
                        if (enforceUnlocks)
                        {
                            UnlockDataForCosmetic uD = PLUIPawnAppearanceMenu.Instance.UnlockCosmeticManager.GetUnlockDataForCosmetic(GetPawnCosmeticType(), (int)CosmeticType.E_CT_FACIALHAIR, randomHair);
                            if (PLGameProgressManager.Instance.IsCosmeticItemOpened(GetPawnCosmeticType(), (int)CosmeticType.E_CT_FACIALHAIR, randomHair) && uD.IsAvailable)
                            {
                                successfulRandomSelection = true;
                                inData.SetData(randomHair, 15, true);
                            }
                        }
                        else
                        {
                            successfulRandomSelection = true;
                            inData.SetData(randomHair, 15, true);
                        }
                    }
                }
                if (femaleP != null)
                {
                    inData.SetData(UnityEngine.Random.Range(0, 255), 17, true);
                    inData.SetData(UnityEngine.Random.Range(0, 255), 18, true);
                    inData.SetData(UnityEngine.Random.Range(0, 255), 19, true);
                }
            }
        }
    }

    /// <summary>
    /// Accepted only when the sender is this player's own PhotonPlayer, so one client cannot set
    /// another player's flag.
    /// </summary>
    [PunRPC]
    void SetTSValidClientID(bool validClientID, PhotonMessageInfo pmi)
    {
        if (pmi.sender == this.GetPhotonPlayer())
        {
            this.TS_ValidClientID = validClientID;
        }
    }

    /// <summary>
    /// A pawn with no current ship is checked against the academy ship instead; without a pawn the
    /// answer is false.
    /// </summary>
    public bool IsSittingInCaptainsChair()
    {
        if (GetPawn() == null)
            return false;

        PLShipInfo pilotedShip = GetPawn().CurrentShip;

        if (pilotedShip == null)
            pilotedShip = PLAcademyShipInfo.Instance;

        if (pilotedShip != null && pilotedShip.CaptainsChairPlayerID == GetPlayerID())
            return true;
        return false;
    }

    /// <summary>
    /// Local player only. Derives three wanted states from the player ship's main mega turret and
    /// posts a sound event only when a state changes; charging is split into A or B by whether the
    /// charge is visible.
    /// </summary>
    private void UpdateMegaTurretSFX()
    {
        if (PlayerID != -1 && PLNetworkManager.Instance.LocalPlayerID == PlayerID)
        {
            bool playA = false;
            bool playB = false;
            bool playMissileLockSound = false;

            PLMegaTurret playerMainTurret = null;
            if (PLEncounterManager.Instance.PlayerShip != null)
            {
                playerMainTurret = PLEncounterManager.Instance.PlayerShip.MyStats.GetShipComponent<PLMegaTurret>(ESlotType.E_COMP_MAINTURRET);
                if (playerMainTurret != null && playerMainTurret.TurretInstance != null)
                {
                    playA = playerMainTurret.IsCharging && playerMainTurret.IsVisiblyCharging;
                    playB = playerMainTurret.IsCharging && !playerMainTurret.IsVisiblyCharging;
                    playMissileLockSound = playerMainTurret.TargetedMissileLockShip != null;
                }
            }

            if (this.PlayingMegaTurretTargetingA_SFX != playA)
            {
                PlayingMegaTurretTargetingA_SFX = playA;

                if (this.PlayingMegaTurretTargetingA_SFX == true)
                {
                    PLMusic.PostEvent("play_ship_generic_external_weapon_maingun_targeting_a", playerMainTurret.TurretInstance.gameObject);
                }
            }

            if (this.PlayingMegaTurretTargetingB_SFX != playB)
            {
                PlayingMegaTurretTargetingB_SFX = playB;

                if (this.PlayingMegaTurretTargetingB_SFX == true)
                {
                    PLMusic.PostEvent("play_ship_generic_external_weapon_maingun_targeting_b", playerMainTurret.TurretInstance.gameObject);
                }
            }

            if (this.PlayingMegaTurretMissileLocking_SFX != playMissileLockSound)
            {
                PlayingMegaTurretMissileLocking_SFX = playMissileLockSound;

                if (this.PlayingMegaTurretMissileLocking_SFX == true)
                {
                    PLMusic.PostEvent("play_sx_ship_generic_external_weapon_rocket_locking", playerMainTurret.TurretInstance.gameObject);
                }
                else if (playerMainTurret != null && playerMainTurret.TurretInstance != null)
                {
                    PLMusic.PostEvent("stop_sx_ship_generic_external_weapon_rocket_locking", playerMainTurret.TurretInstance.gameObject);
                }
            }

        }
    }

    /// <summary>
    /// Returns the entry at index in the main priority of the given type, or null for an
    /// out-of-range index or a missing priority. GetAIData is dereferenced directly, so it must
    /// return data here.
    /// </summary>
    public PLPriorityMetadata GetPriorityMetadata(EAIPriorityListDisplayed type, int index)
    {
        AIPriority pri = GetAIData().GetMainPriority(type);
        if (pri != null)
        {
            if (pri.Metadata.Count > index && index >= 0)
            {
                return pri.Metadata[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Typed variant of GetPriorityMetadata; it also returns null when the entry is not a T.
    /// </summary>
    public T GetPriorityMetadata<T>(EAIPriorityListDisplayed type, int index = 0) where T : PLPriorityMetadata
    {
        AIPriority pri = GetAIData().GetMainPriority(type);
        if (pri != null)
        {
            if (pri.Metadata.Count > index && index >= 0)
            {
                return pri.Metadata[index] as T;
            }
        }
        return null;
    }

    private void SetupBotPriorityMetaData()
    {
        AIDataIndividual d = GetAIData();
    }

    /// <summary>
    /// Vector3.zero means no valid target, which Update sends when the cursor misses the nav graph,
    /// so such orders are ignored. Otherwise the order is stored together with the current interior
    /// and TLI.
    /// </summary>
    [PunRPC]
    void IssueMoveOrder(Vector3 loc)
    {
        if (loc == Vector3.zero)
            return;
        MovementOrder_Time = Time.time;
        MovementOrderLoc = loc;
        this.MovementOrderInterior = this.CurrentInterior;
        this.MovementOrderTLI = this.MyCurrentTLI;

        //Reset path for all PLBotControllers in level
        foreach (PLPlayer player in PLServer.Instance.AllPlayers)
        {
            // Only friendly bots with a PLBot and a pawn are touched; their controller's current
            // path is cleared.
            if (player != null && player.TeamID == 0 && player.IsBot && player.MyBot != null && player.GetPawn() != null)
            {
                PLBotController bc = player.GetPawn().MyController as PLBotController;
                if (bc != null)
                {
                    bc.Path = null;
                }
            }
        }
    }

    /// <summary>
    /// Update keeps a dead bot for 4 s after this time instead of counting toward its removal.
    /// </summary>
    public void FlagAsRespawning()
    {
        this.LastAtriumFlaggedAsRespawningUsTime = Time.time;
    }

    /// <summary>
    /// Saves all four appearance slots plus the race and gender strings, which
    /// LoadCustomPawnValuesFromXML and Update read back.
    /// </summary>
    public void SaveCustomPawnDataToXML()
    {
        for (int i = 0; i < MyCustomPawnData.Length; i++)
        {
            SaveCustomPawnValuesToXML(MyCustomPawnData[i], i);
        }

        PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Race", this.RaceID.ToString());
        if (Gender_IsMale == true)
        {
            PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Gender", "Male");
        }
        else
        {
            PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Gender", "Female");
        }
    }

    /// <summary>
    /// Counts the dice in this player's hand that show the given face.
    /// </summary>
    public int LiarsDice_DieCountOfFace(int face)
    {
        int value = 0;
        foreach (byte die in LocalGame_MyDice)
        {
            if (die == face)
            {
                value++;
            }
        }
        return value;
    }

    /// <summary>
    /// Internal builds only: the local captain releasing the 8 key asks the master client for a
    /// recall, at most once per CalcRecallCooldown seconds (4 s).
    /// </summary>
    private void ManageRecallAbility()
    {
        if (!PLNetworkManager.Instance.IsInternalBuild)
            return;

        if (this == PLNetworkManager.Instance.LocalPlayer &&
            this.GetClassID() == 0 &&
            Time.time - (float)LastRecallRequestedTime > CalcRecallCooldown() &&
            Input.GetKeyUp(KeyCode.Alpha8))
        {
            LastRecallRequestedTime = Time.time;
            this.photonView.RPC("RequestRecallToMe", PhotonTargets.MasterClient);
            
        }
    }

    private float CalcRecallCooldown()
    {
        return 4f;
    }

    /// <summary>
    /// On the peer receiving the request, and after its own 4 s cooldown, each other team-0 player
    /// is sent to a point about 2 units from this player's pawn. Humans get a sub-hub teleport to
    /// all plus a position RPC to their own client; bots are moved directly when this peer is the
    /// master. This player's pawn and current TLI must exist.
    /// </summary>
    [PunRPC]
    public void RequestRecallToMe()
    {
        if (PLServer.Instance == null)
            return;

        PLPathfinderGraphEntity pge = PLPathfinder.GetInstance().GetPGEforPlayer(this, true);
        NNConstraint nnc = new NNConstraint();
        // The nav query is limited to the area of this player's pawn and to walkable nodes.
        nnc.area = (int)this.MyPawn.AreaIndex;
        nnc.constrainArea = true;
        nnc.constrainWalkability = true;
        // The cooldown is checked again here, separately from the requesting side.
        if (pge != null && Time.time - (float)this.LastRecallTime > CalcRecallCooldown())
        {
            LastRecallTime = Time.time;
            foreach (PLPlayer player in PLServer.Instance.AllPlayers)
            {
                if (player != null && player != this && player.TeamID == 0)
                {
                    // Flattening y to 0.2 before normalizing keeps the offset mostly horizontal: a
                    // direction near (0.6, 0.5, 0.6) becomes (0.6, 0.1, 0.6), about (0.70, 0.12,
                    // 0.70) after normalizing, then twice that; the result is snapped to the graph
                    // and lifted 0.6.
                    Vector3 recallPos = this.MyPawn.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 0.2f, 1f)).normalized * 2f;
                    recallPos = pge.Graph.GetNearest(recallPos, nnc).clampedPosition + Vector3.up * 0.6f;

                    if (player.GetPhotonPlayer() != null)
                    {
                        // TTI index 0 on the sub-hub; the position RPC goes only to the owning
                        // client, which moves its own pawn.
                        player.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, this.MyCurrentTLI.SubHubID, 0);
                        player.photonView.RPC("RecallPawnToPos", player.GetPhotonPlayer(), recallPos);
                    }
                    else if (player.IsBot && PhotonNetwork.isMasterClient)
                    {
                        player.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, this.MyCurrentTLI.SubHubID, 0);
                        player.RecallPawnToPos(recallPos);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves this player's pawn next to the friendly player of classID, using the same
    /// graph-snapped offset as RequestRecallToMe. Skipped for oneself, for targets not on team 0,
    /// and for a target dead inside an arena. The pawn takes the target's arena flag and ship
    /// before the teleport RPCs go to all peers.
    /// </summary>
    [PunRPC]
    void TeleportToClass(int classID)
    {
        if (PLServer.Instance == null)
            return;

        PLPlayer targetPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(classID);
        if (targetPlayer == null || targetPlayer.GetPawn() == null)
            return;

        PLPathfinderGraphEntity pge = PLPathfinder.GetInstance().GetPGEforPlayer(targetPlayer, true);
        NNConstraint nnc = new NNConstraint();
        nnc.area = (int)targetPlayer.GetPawn().AreaIndex;
        nnc.constrainArea = true;
        nnc.constrainWalkability = true;
        if (pge != null && this != targetPlayer && targetPlayer.TeamID == 0)
        {
            if (targetPlayer.GetPawn().SpawnedInArena == false || targetPlayer.GetPawn().IsDead == false)
            {
                GetPawn().SpawnedInArena = targetPlayer.GetPawn().SpawnedInArena;
                GetPawn().CurrentShip = targetPlayer.GetPawn().CurrentShip;

                Vector3 recallPos = targetPlayer.GetPawn().transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 0.2f, 1f)).normalized * 2f;
                recallPos = pge.Graph.GetNearest(recallPos, nnc).clampedPosition + Vector3.up * 0.6f;

                photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, targetPlayer.MyCurrentTLI.SubHubID, 0);
                photonView.RPC("RecallPawnToPos", PhotonTargets.All, recallPos);
            }
        }
    }

    /// <summary>
    /// The local pawn moves through the loader with a load request; any other pawn is moved at
    /// once.
    /// </summary>
    [PunRPC]
    public void RecallPawnToPos(Vector3 pos)
    {
        if (this.MyPawn == PLNetworkManager.Instance.MyLocalPawn)
        {
            PLLoader.Instance.LoadThis(new PLLoadRequest(PerformRecallPawnToPos, 0, pos));
        }
        else
        {
            PerformRecallPawnToPos(0, pos);
        }
    }

    /// <summary>
    /// data0 is not read. A bot's AI target and TLI are reset to the new spot so its AI starts from
    /// there.
    /// </summary>
    void PerformRecallPawnToPos(int data0, Vector3 pos)
    {
        PLPawnBase p = this.MyPawn;
        if (p != null)
        {
            PLPawn pawn = p as PLPawn;
            if (pawn != null)
            {
                pawn.transform.position = pos;
                pawn.OnTeleport();

                if (pawn.GetPlayer() != null && pawn.GetPlayer().MyBot != null)
                {
                    pawn.GetPlayer().MyBot.AI_TargetPos = pos;
                    pawn.GetPlayer().MyBot.AI_TargetPos_Raw = pawn.GetPlayer().MyBot.AI_TargetPos;
                    pawn.GetPlayer().MyBot.ResetTLI();
                }
            }
            else
            {
                p.transform.position = pos;
            }
        }
    }

    [PunRPC]
    public void SetServerSteamIDVisibility(bool inVis)
    {
        this.m_SteamIDIsVisible = inVis;
    }


    /// <summary>
    /// Spawns a friendly drone ship 80 units from the player ship in a random direction, sets it
    /// up, and one second later asks all peers to make this player its controller.
    /// </summary>
    [PunRPC]
    public void SpawnDroneSimpleTest()
    {
        string prefabName = PLPersistantEncounterInstance.GetPrefabNameForShipType(EShipType.E_WDDRONE1);
        // Position is the player ship exterior plus a random unit vector times 80.
        PLShipInfoBase loadedShip = (PhotonNetwork.Instantiate("NetworkPrefabs/" + prefabName, PLEncounterManager.Instance.PlayerShip.Exterior.transform.position + UnityEngine.Random.onUnitSphere * 80f, Quaternion.identity, 0, null) as GameObject).GetComponent<PLShipInfoBase>();
        // The post-increment hands out the counter's current value and advances it.
        loadedShip.SetShipID(PLServer.ServerSpaceTargetIDCounter++);
        loadedShip.TeamID = 0;
        loadedShip.SetupShipStats(false, false);
        StartCoroutine(this.SetupDroneSimpleTest_NewShipController_Late(loadedShip, PlayerID));
    }

    /// <summary>
    /// Skipped when the ship no longer exists after the one-second wait.
    /// </summary>
    IEnumerator SetupDroneSimpleTest_NewShipController_Late(PLShipInfoBase loadedShip, int PlayerID)
    {
        yield return new WaitForSeconds(1f);
        if (loadedShip != null)
        {
            loadedShip.photonView.RPC("NewShipController", PhotonTargets.All, new object[]
            {
            PlayerID
            });
        }
    }

    /// <summary>
    /// Consumes one battery from this player's inventory to switch on an inactive battery input
    /// found by its view ID. An unknown view, a missing battery or an input already on changes
    /// nothing.
    /// </summary>
    [PunRPC]
    public void Request_UseBatteryInput(int batteryInput_viewID)
    {
        PhotonView batteryInputView = PhotonView.Find(batteryInput_viewID);
        if (batteryInputView == null)
            return;

        PLBatteryInput batteryInput = batteryInputView.GetComponent<PLBatteryInput>();
        PLPawnItem_Battery battery = this.MyInventory.GetPawnItemOfType<PLPawnItem_Battery>();

        // One battery is used per request, and only when the input is off.
        if (battery != null && batteryInput != null && batteryInput.CurrentStatus == false)
        {
            this.MyInventory.RemoveItem(battery);
            batteryInput.CurrentStatus = true;
        }
    }

    /// <summary>
    /// Per-frame driver, run on every peer for every player object; each section gates itself on
    /// master client, local player, bot or class checks. The race-change respawn runs before
    /// PlayerLifeTime advances, GetAIData reads PlayerLifeTime, and pawn discovery at the end fills
    /// MyPawn for the sections above on the next frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (PhotonNetwork.isMasterClient)
        {
            // Master only: a bot with no living pawn, not flagged as respawning in the last 4 s
            // and older than 4 s accumulates DestroySelfCounter; after more than 2 s it is removed
            // from AllPlayers and network-destroyed. A living pawn or a recent flag resets the
            // counter.
            if (IsBot)
            {
                float timeSinceFlag = Time.time - LastAtriumFlaggedAsRespawningUsTime;
                if (GetPawn() != null && GetPawn().IsDead == false)
                {
                    this.DestroySelfCounter = 0f;
                }
                else if (timeSinceFlag < 4f)
                {
                    this.DestroySelfCounter = 0f;
                }
                else if (this.PlayerLifeTime > 4f)
                {
                    this.DestroySelfCounter += Time.deltaTime;

                    if (DestroySelfCounter > 2f)
                    {
                        if (PLServer.Instance != null)
                        {
                            PLServer.Instance.AllPlayers.Remove(this);
                        }
                        PhotonNetwork.Destroy(this.photonView);
                        // Returning stops the rest of Update from running for a destroyed object.
                        return;
                    }
                }
            }
        }

        // Only in Steam-validated rooms, for a player that is not the master.
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey("SteamServerID") &&
            this.GetPhotonPlayer() != null && !this.GetPhotonPlayer().isMasterClient)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // The master drops a client whose Steam ID is still invalid after 12 s or was
                // blocked before, ending its auth session first when Steam is initialized.
                if ((this.PlayerLifeTime > 12f && this.GetPhotonPlayer().SteamID.IsValid() == false) ||
                    PLXMLOptionsIO.Instance.CurrentOptions.IsSteamIDBlockedInPast(this.GetPhotonPlayer().SteamID.m_SteamID))
                {
                    Debug.Log("PLPlayer::Update() - closing remote connection due to steamworks desync: " + this.PlayerName);
                    if (SteamManager.Initialized && this.GetPhotonPlayer().SteamID != CSteamID.Nil)
                    {
                        SteamUser.EndAuthSession(GetPhotonPlayer().SteamID);
                    }
                    PhotonNetwork.CloseConnection(this.GetPhotonPlayer());
                }
            }
            else if (this == PLNetworkManager.Instance.LocalPlayer)
            {
                // The local client leaves on its own after 8 s if the Steam login, Steam ID, auth
                // ticket or server ticket is missing.
                if (this.PlayerLifeTime > 8f &&
                    (!SteamUser.BLoggedOn() ||
                    !SteamUser.GetSteamID().IsValid() ||
                    PLNetworkManager.Instance.GetAuthTicket() == HAuthTicket.Invalid ||
                    !PLNetworkManager.Instance.HasSteamServerAndAuthTicket()))
                {
                    //backout
                    Debug.Log("PLPlayer::Update() - self-closing connection due to steamworks desync");
                    PLNetworkManager.Instance.OnLeaveGame(true);
                }
            }
        }

        // Dealt-in cannot outlast the dice game reference.
        if (this.DiceGame_DealtIn == true && this.CurrentlyInLiarsDiceGame == null)
        {
            this.DiceGame_DealtIn = false;
        }

        // A local player without a living pawn leaves any dice game: the pawn is moved to a safe
        // spot, the master is told -1, and the local edit time is recorded so streamed data does
        // not restore the game for 2 s.
        if (PlayerID == PLNetworkManager.Instance.LocalPlayerID)
        {
            if (this.GetPawn() == null || this.GetPawn().IsDead == true)
            {
                if (CurrentlyInLiarsDiceGame != null)
                {
                    CurrentlyInLiarsDiceGame.MovePlayerToSafeSpot(this);
                    this.photonView.RPC("TellServerIAmPlayingLiarsDiceGame", PhotonTargets.MasterClient, new object[] { -1 });
                    this.CurrentlyInLiarsDiceGame = null;
                    this.LocalEditTime_CurrentlyInLiarsDiceGame = Time.time;
                }
            }
        }

        // Race-change respawn: when the owned crew pawn was spawned from a different prefab than
        // the race now needs, outside the academy and with a class, the pawn is destroyed and a
        // new one spawned with the same position, look angles, ship, TLI and interior.
        if (this.MyPawn != null && this.MyPawn.photonView != null && this.MyPawn.photonView.isMine && 
            PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.ACADEMY && 
            this.SpawnedPrefabName != this.GetPawnPrefabName() && !MyPawn.PreviewPawn && this.ClassID != -1 && this.MyPawn.PawnType == EPawnType.E_CREWMAN)
        {
            Vector3 pos = this.MyPawn.transform.position;
            Quaternion rotation;
            float rotH;
            float rotV;
            // The mouse-look components hold the view angles; without them the transform's Euler
            // angles are used instead.
            if (MyPawn.HorizontalMouseLook != null && MyPawn.VerticalMouseLook != null)
            {
                rotation = MyPawn.HorizontalMouseLook.transform.rotation;
                rotH = MyPawn.HorizontalMouseLook.RotationX;
                rotV = MyPawn.VerticalMouseLook.RotationY;
            }
            else
            {
                rotation = MyPawn.transform.rotation;
                rotH = MyPawn.transform.eulerAngles.y;
                rotV = MyPawn.transform.eulerAngles.x;
            }

            PLTeleportationLocationInstance tli = MyPawn.MyCurrentTLI;
            PLShipInfo shipI = this.MyPawn.CurrentShip;
            PLInterior i = this.MyPawn.MyInterior;

            PhotonNetwork.Destroy(MyPawn.gameObject);
            MyPawn = null;

            MyPawn = SpawnPawnForPlayer(this, null);
            if (this == PLNetworkManager.Instance.LocalPlayer)
            {
                PLNetworkManager.Instance.MyLocalPawn = MyPawn;
                PLNetworkManager.Instance.ViewedPawn = MyPawn;
            }

            MyPawn.transform.position = pos;
            // SyncTransforms pushes the new position to physics before any later query this frame.
            Physics.SyncTransforms();
            MyPawn.HorizontalMouseLook.transform.rotation = rotation;
            MyPawn.CurrentShip = shipI;
            MyPawn.MyCurrentTLI = tli;
            MyPawn.MyInterior = i;

            MyPawn.HorizontalMouseLook.RotationX = rotH;
            MyPawn.VerticalMouseLook.RotationY = rotV;
        }

        // Reset every frame so the scientist heal below can reach all pawns in range only within
        // the frame its timer fires.
        sciHealPawnFrame = false;
        PlayerLifeTime += Time.deltaTime;
        UpdateGameOverCond();

        // Decays by 0.0015 per second and stays in 0–1, so a full 1 takes about 667 s to reach 0.
        BAC -= Time.deltaTime * 0.0015f;
        BAC = Mathf.Clamp(BAC, 0f, 1f);
        
        bool pilotingMyShip = false;
        UpdateAIPriorities();
        ManageRecallAbility();

        // Keeps the recent-deletion list at 50 entries by dropping the oldest one.
        if (this.RecentlyDeletedOverrideUniqueIDs.Count > 50)
        {
            this.RecentlyDeletedOverrideUniqueIDs.RemoveAt(0);
        }

        // On a captain's peer, friendly players with AI data (bots) take name, gender and race
        // from that data, which the captain edits. A player ship of faction 5 forces android, and
        // any race other than human forces male in both the player and the AI data.
        if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && this.TeamID == 0 && this.GetAIData() != null)
        {
            pilotingMyShip = true;

            if (this.GetAIData() != null && this.GetPlayerName(false) != this.GetAIData().PlayerName)
            {
                SetPlayerName(this.GetAIData().PlayerName);
            }

            if (this.GetAIData() != null && this.Gender_IsMale != this.GetAIData().Gender_IsMale)
            {
                this.Gender_IsMale = this.GetAIData().Gender_IsMale;
            }

            if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.FactionID == 5) //TOB
            {
                RaceID = (int)PLPawnBase.ERaceID.E_RID_ANDROID;
            }
            else if (this.GetAIData() != null && this.RaceID != this.GetAIData().RaceID)
            {
                this.RaceID = this.GetAIData().RaceID;
            }

            
            if (this.RaceID > (int)PLPawnBase.ERaceID.E_RID_HUMAN)
            {
                this.Gender_IsMale = true;
                if(this.GetAIData() != null)
                {
                    this.GetAIData().Gender_IsMale = true;
                }
            }

            if (this.GetAIData() != null)
            {
                // Marks that race and gender came from AI data, which makes the appearance setup
                // below skip random assignment.
                this.RaceAndGenderHaveBeenSet = true;
            }

            // Changes are forwarded to the master from non-master peers; the one-second gate is
            // measured from the last name change, and name, gender and race each go out only when
            // different from the last sent value.
            if (Time.time - this.LastSendAIName_Time > 1f)
            {
                if (this.GetPlayerName(false) != this.LastSentAIName_String)
                {
                    LastSentAIName_String = this.GetPlayerName(false);
                    LastSendAIName_Time = Time.time;
                    if (!PhotonNetwork.isMasterClient)
                    {
                        photonView.RPC("SetServerPlayerName", PhotonTargets.MasterClient, LastSentAIName_String);
                    }
                }

                if (this.Gender_IsMale != this.LastSentAIGender_IsMale)
                {
                    LastSentAIGender_IsMale = this.Gender_IsMale;
                    LastSendAIGender_Time = Time.time;
                    if (!PhotonNetwork.isMasterClient)
                    {
                        photonView.RPC("SetGender", PhotonTargets.MasterClient, LastSentAIGender_IsMale);
                    }
                }

                if (this.RaceID != this.LastSentAIRaceID)
                {
                    LastSentAIRaceID = this.RaceID;
                    LastSentAIRaceID_Time = Time.time;
                    if (!PhotonNetwork.isMasterClient)
                    {
                        photonView.RPC("SetRace", PhotonTargets.MasterClient, LastSentAIRaceID);
                    }
                }

            }
        }
        else if (PhotonNetwork.isMasterClient && this.TeamID != 0)
        {
            pilotingMyShip = true;
        }

        if (pilotingMyShip && IsBot && this.PlayerLifeTime > 2f && this.GetAIData() != null && !m_HasSetupPriorityMetadata)
        {
            m_HasSetupPriorityMetadata = true;
        }

        // Friendly bots' appearance slots point at the AI data's objects. When a reference
        // changes, all 35 field times are set to now so SendCustomPawnDataToOtherPlayers resends
        // every field.
        if (this.GetAIData() != null && this.TeamID == 0)
        {
            if (this.MyCustomPawnData[0] != this.GetAIData().CustomPawnAppearanceData_Male)
            {
                this.MyCustomPawnData[0] = this.GetAIData().CustomPawnAppearanceData_Male;
                for (int i = 0; i < 35; i++)
                {
                    this.MyCustomPawnData[0].LastUpdatedTime[i] = Time.time;
                }
            }

            if (this.MyCustomPawnData[1] != this.GetAIData().CustomPawnAppearanceData_Female)
            {
                this.MyCustomPawnData[1] = this.GetAIData().CustomPawnAppearanceData_Female;
                for (int i = 0; i < 35; i++)
                {
                    this.MyCustomPawnData[1].LastUpdatedTime[i] = Time.time;
                }
            }

            if (this.MyCustomPawnData[2] != this.GetAIData().CustomPawnAppearanceData_Sylvassi)
            {
                this.MyCustomPawnData[2] = this.GetAIData().CustomPawnAppearanceData_Sylvassi;
                for (int i = 0; i < 35; i++)
                {
                    this.MyCustomPawnData[2].LastUpdatedTime[i] = Time.time;
                }
            }

            if (this.MyCustomPawnData[3] != this.GetAIData().CustomPawnAppearanceData_Robot)
            {
                this.MyCustomPawnData[3] = this.GetAIData().CustomPawnAppearanceData_Robot;
                for (int i = 0; i < 35; i++)
                {
                    this.MyCustomPawnData[3].LastUpdatedTime[i] = Time.time;
                }
            }
        }

        // Captain's move-order marker: shown while the order key is held (preview refreshed within
        // 0.1 s) or for 20 s after an order, as long as the location is not zero; it is hidden
        // otherwise.
        if (this.GetClassID() == 0 && TeamID == 0)
        {
            bool showingMoveOrderPreview = false;
            if (this.MyPawn != null)
            {
                if (Time.time - LastMoveOrderPreviewTime < 0.1f ||
                    Time.time - MovementOrder_Time < 20f)
                {
                    if (this.MovementOrderLoc != Vector3.zero)
                    {
                        showingMoveOrderPreview = true;
                        if (MoveOrderPreviewObject == null)
                        {
                            // The marker is instantiated once, inactive, and activated below.
                            MoveOrderPreviewObject = GameObject.Instantiate(PLGlobal.Instance.MoveOrderPreviewPrefab);
                            MoveOrderPreviewObject.SetActive(false);
                        }
                        PLGlobal.SafeGameObjectSetActive(MoveOrderPreviewObject, true);

                        // While the key is held the live preview point is shown; after that, the
                        // issued order location.
                        if (Time.time - LastMoveOrderPreviewTime < 0.1f)
                        {
                            MoveOrderPreviewObject.transform.position = LastMoveOrderPreviewLoc;
                        }
                        else
                        {
                            MoveOrderPreviewObject.transform.position = this.MovementOrderLoc;
                        }

                        // The marker copies the pawn's layer, with 24 remapped to 10, and applies
                        // it to its direct children too.
                        int layer = this.MyPawn.gameObject.layer;
                        if (layer == 24)
                            layer = 10;

                        if (MoveOrderPreviewObject.layer != layer)
                        {
                            MoveOrderPreviewObject.layer = layer;
                            foreach (Transform t in MoveOrderPreviewObject.transform)
                            {
                                t.gameObject.layer = layer;
                            }
                        }
                    }
                }
            }

            if (!showingMoveOrderPreview && MoveOrderPreviewObject != null)
            {
                PLGlobal.SafeGameObjectSetActive(MoveOrderPreviewObject, false);
            }
        }

        // Carry capacity: base 10, 20 for RaceID 1 and 30 for RaceID 2, plus 10 per rank of talent
        // 26. Example: an android with rank 2 gets 30 + 20 = 50.
        float playerMass = 10f;

        if (RaceID == 1)
        {
            playerMass = 20f;
        }
        else if (RaceID == 2)
        {
            playerMass = 30f;
        }

        if (MyInventory != null)
        {
            MyInventory.WeightCapacity = playerMass + (this.Talents[26] * 10f);
        }

        if (PLNetworkManager.Instance.LocalPlayer == this)
        {
            // The piloting HUD follows the chair state only when that state changes.
            if (this.internalCaptainIsSittingDown != this.IsSittingInCaptainsChair())
            {
                this.internalCaptainIsSittingDown = this.IsSittingInCaptainsChair();
                if (this.MyPawn != null && MyPawn.CurrentShip != null)
                {
                    // Falls back to the TLI's ship when the pawn has no ship.
                    MyPawn.CurrentShip.PilotingHUD.enabled = this.internalCaptainIsSittingDown;
                }
                else if (MyCurrentTLI != null && MyCurrentTLI.MyShipInfo != null)
                {
                    MyCurrentTLI.MyShipInfo.PilotingHUD.enabled = this.internalCaptainIsSittingDown;
                }
            }

            if (IsSittingInCaptainsChair())
            {
                // The sector list toggles only outside pilot camera mode.
                if (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "Pilot" && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.E_IN_Pilot_ToggleSectorList) && this.MyPawn != null && this.MyPawn.CurrentShip != null)
                {
                    MyPawn.CurrentShip.MyShipControl.ShowSectorsPilot = !MyPawn.CurrentShip.MyShipControl.ShowSectorsPilot;
                }

                // The external camera toggle does nothing while the academy ship exists, and
                // leaving the chair always returns to the pawn camera.
                if (PLAcademyShipInfo.Instance == null && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.E_IN_Pilot_ExternalCameraToggle))
                {
                    if (this.internalCaptainsChairExternalCameraActive == false)
                    {
                        this.internalCaptainsChairExternalCameraActive = true;

                        if (PLCameraSystem.Instance != null)
                        {                            
                            PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_Pilot(MyPawn.CurrentShip));
                        }
                    }
                    else
                    {
                        this.internalCaptainsChairExternalCameraActive = false;

                        if (PLCameraSystem.Instance != null)
                        {
                            PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
                        }
                    }
                }
            }
            else
            {
                if(this.internalCaptainsChairExternalCameraActive == true)
                {
                    this.internalCaptainsChairExternalCameraActive = false;

                    if (PLCameraSystem.Instance != null)
                    {
                        PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
                    }
                }
            }

            // Pushes the saved player name and friend-visibility option to the master only when
            // they change from the last sent value.
            if (PLXMLOptionsIO.Instance.HasLoadedFromFile)
            {
                if (this.LastSentToServer_PlayerName != PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName"))
                {
                    this.LastSentToServer_PlayerName = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName");
                    photonView.RPC("SetServerPlayerName", PhotonTargets.MasterClient, this.LastSentToServer_PlayerName);
                }

                // The option is stored as a string and compared with bool.TrueString, "True".
                bool am_I_visibleToPeopleToAdd = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("AvailableToAddAsFriend") == bool.TrueString);
                if (this.LastSentToServer_SteamIDIsVisible != am_I_visibleToPeopleToAdd)
                {
                    this.LastSentToServer_SteamIDIsVisible = am_I_visibleToPeopleToAdd;
                    photonView.RPC("SetServerSteamIDVisibility", PhotonTargets.MasterClient, am_I_visibleToPeopleToAdd);
                }
            }

            // Sensor dish exit: after 0.2 s from the last local controller change, the dish camera
            // is left if the ship or dish is gone, another player controls the dish, the ship is
            // neither the player ship nor the academy, the pawn is missing or dead, or the back
            // key is released. Control is handed back to the master first when this player held
            // it.
            if (PLCameraSystem.Instance.GetModeString() == "SensorDish")
            {
                PLCameraMode_SensorDish sensorCamMode = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_SensorDish;
                if (sensorCamMode != null)
                {
                    if (sensorCamMode.MyShipInfo == null || Time.unscaledTime - sensorCamMode.MyShipInfo.SensorDish_ControllerLocalChangeTime > 0.2f)
                    {
                        if (sensorCamMode.MyShipInfo == null ||
                            sensorCamMode.MyShipInfo.HasBeenDestroyed ||
                            sensorCamMode.MyShipInfo.MySensorDish == null ||
                            sensorCamMode.MyShipInfo.SensorDishControllerPlayerID != PLNetworkManager.Instance.LocalPlayerID ||
                            (((sensorCamMode.MyShipInfo.GetIsPlayerShip() == false) && (sensorCamMode.MyShipInfo.ShipTypeID != EShipType.E_ACADEMY))) ||
                            this.MyPawn == null || this.MyPawn.IsDead == true ||
                            PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.E_IN_Nav_LastCamMode))
                        {
                            if (sensorCamMode.MyShipInfo != null && sensorCamMode.MyShipInfo.SensorDishControllerPlayerID == PLNetworkManager.Instance.LocalPlayerID)
                            {
                                sensorCamMode.MyShipInfo.SensorDishControllerPlayerID = -1;
                                sensorCamMode.MyShipInfo.photonView.RPC("RequestSensorDishController", PhotonTargets.MasterClient, new object[] { -1 });
                                sensorCamMode.MyShipInfo.SensorDish_ControllerLocalChangeTime = Time.unscaledTime;
                            }
                            PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
                        }
                    }
                }
            }

            // Captain alert hotkeys send levels 0, 1 and 2 for the player ship to the master.
            if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.E_IN_Captain_LowAlert))
                {
                    PLServer.Instance.photonView.RPC("MasterClientShipSetAlertLevel", PhotonTargets.MasterClient, PLEncounterManager.Instance.PlayerShip.ShipID, 0);
                }

                if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.E_IN_Captain_MedAlert))
                {
                    PLServer.Instance.photonView.RPC("MasterClientShipSetAlertLevel", PhotonTargets.MasterClient, PLEncounterManager.Instance.PlayerShip.ShipID, 1);
                }

                if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.E_IN_Captain_HighAlert) && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
                {
                    PLServer.Instance.photonView.RPC("MasterClientShipSetAlertLevel", PhotonTargets.MasterClient, PLEncounterManager.Instance.PlayerShip.ShipID, 2);
                }
            }
        }

        UpdateMegaTurretSFX();

        // Human players rebroadcast their voice client flag every 5 s; for the local player the
        // flag follows whether voice chat has fully started.
        if (Time.time - LastValidClientIDSendTime > 5 && !IsBot)
        {
            this.LastValidClientIDSendTime = Time.time;
            photonView.RPC("SetTSValidClientID", PhotonTargets.Others, this.TS_ValidClientID);
        }

		if ( PLNetworkManager.Instance.LocalPlayer == this )
    	{
	        this.TS_ValidClientID = PLVoiceChatManager.Instance.GetIsFullyStarted();
    	}

        // Captain move order: while the key is held, the cursor ray (200 units) is snapped to the
        // nearest node of this player's graph and accepted only within 1 unit (squared distance
        // below 1); on release the stored point, possibly zero, is sent to all peers.
        if (PLNetworkManager.Instance.LocalPlayer == this && GetClassID() == 0 && !IsBot)
        {
            if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.E_IN_Captain_MoveOrder))
            {
                Ray mouseRay = PLCameraSystem.GetACamera().ScreenPointToRay(UnityEngine.EventSystems.PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true));
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(mouseRay, out hit, 200f))
                {
                    LastMoveOrderPreviewTime = Time.time;
                    this.MyPGE = PLPathfinder.GetInstance().GetPGEforPlayer(this);
                    if (PLNetworkManager.Instance.IsInternalBuild && this.MyPGE != null)
                        Debug.Log("MoveOrder   graphindex:" + MyPGE.GetGraphIndex().ToString() + "    " + MyPGE.Graph.forcedBoundsCenter.ToString());

                    if (MyPGE != null)
                    {
                        NNInfoInternal nearestInfo = MyPGE.Graph.GetNearest(hit.point);
                        // A hit more than 1 unit from the graph stores zero, which IssueMoveOrder
                        // ignores.
                        if (Vector3.SqrMagnitude(hit.point - nearestInfo.clampedPosition) < 1f)
                        {
                            LastMoveOrderPreviewLoc = nearestInfo.clampedPosition;
                        }
                        else
                        {
                            LastMoveOrderPreviewLoc = Vector3.zero;
                        }
                    }
                }
                else
                {
                    LastMoveOrderPreviewLoc = Vector3.zero;
                }
            }

            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.E_IN_Captain_MoveOrder))
            {
                // Sent to all peers, this one included.
                photonView.RPC("IssueMoveOrder", PhotonTargets.All, LastMoveOrderPreviewLoc);
            }
        }

        // Non-preview players are passed to AddPlayer every frame; preview players never are.
        if (PLServer.Instance != null && this.PreviewPlayer == false)
        {
            PLServer.Instance.AddPlayer(this);
        }

        // The faction is taken from the pawn's ship once, and only while it is still -1.
        if (SetupFactionIDFromShip == false && FactionID == -1 && GetPawn() != null && GetPawn().CurrentShip != null)
        {
            FactionID = GetPawn().CurrentShip.FactionID;
            SetupFactionIDFromShip = true;
        }

        bool amCaptain = false;
        if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
        {
            amCaptain = true;
        }

        // One-time appearance setup, 2 s into the session once a player ship exists, for the local
        // player or, on a captain's peer, for friendly bots with a pawn and a class.
        if (PLEncounterManager.Instance.PlayerShip != null && PlayerLifeTime > 2f)
        {
            if (PLNetworkManager.Instance.LocalPlayer == this || (amCaptain && this.IsBot && GetPawn() != null && this.GetClassID() != -1))
            {
                if (!StartedLocalUpdatesForCustomPawnData)
                {
                    // Humans load saved appearance for every slot. Outside the academy, the saved
                    // gender and race are applied with edit times, so streamed values cannot
                    // revert them for 2 s, and sent to the master.
                    if (!IsBot)
                    {
                        for (int i = 0; i < this.MyCustomPawnData.Length; i++)
                        {
                            LoadCustomPawnValuesFromXML(this.MyCustomPawnData[i], i);
                        }

                        if (PLAcademy.Instance == null)
                        {
                            if (PLEncounterManager.Instance.PlayerShip.FactionID == 5)
                            {
                                // Written before reading, so a faction 5 player ship always loads
                                // as male with race 2.
                                PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Gender", "Male");
                                PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("Race", "2");
                            }

                            if (PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue("Gender"))
                            {
                                this.Gender_IsMale = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Gender") == "Male");
                                this.LocalEditGenderTime = Time.time;
                                this.photonView.RPC("SetGender", PhotonTargets.MasterClient, this.Gender_IsMale.GetDecrypted());
                            }

                            if (PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue("Race"))
                            {
                                this.RaceID = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("Race");
                                this.LocalEditRaceTime = Time.time;
                                this.photonView.RPC("SetRace", PhotonTargets.MasterClient, this.RaceID.GetDecrypted());
                            }
                        }
                    }
                    else
                    {
                        // Bots get race and gender once: on a faction 5 player ship, friendly bots
                        // become male androids; others are random, with any race other than human
                        // forced male.
                        if (!RaceAndGenderHaveBeenSet)
                        {
                            if (this.TeamID == 0 && PLEncounterManager.Instance.PlayerShip.FactionID == 5)
                            {
                                //TOB
                                Gender_IsMale = true;
                                RaceID = (int)PLPawnBase.ERaceID.E_RID_ANDROID;
                            }
                            else
                            {
                                // Range(0, 2) gives 0 or 1, so half are male; Range(0, 3) gives
                                // race 0, 1 or 2.
                                Gender_IsMale = (UnityEngine.Random.Range(0, 2) == 0);
                                RaceID = UnityEngine.Random.Range(0, 3);
                                if (RaceID > (int)PLPawnBase.ERaceID.E_RID_HUMAN)
                                {
                                    this.Gender_IsMale = true;
                                }
                            }
                        }

                        if (!RaceAndGenderHaveBeenSet)
                        {
                            if (GetPawn() != null)
                            {
                                if (GetPawn().CustomPawnMale != null)
                                {
                                    // Both custom pawn kinds randomize into the same slot, chosen
                                    // by the current cosmetic type.
                                    RandomizeCustomPawnData(GetPawn().CustomPawnMale, this.MyCustomPawnData[GetPawnCosmeticType()]);
                                }
                                if (GetPawn().CustomPawnFemale != null)
                                {
                                    RandomizeCustomPawnData(GetPawn().CustomPawnFemale, this.MyCustomPawnData[GetPawnCosmeticType()]);
                                }
                            }
                        }
                        if (!PhotonNetwork.isMasterClient)
                        {
                            photonView.RPC("SetAIGender", PhotonTargets.MasterClient, Gender_IsMale.GetDecrypted());
                            photonView.RPC("SetAIRace", PhotonTargets.MasterClient, RaceID.GetDecrypted());
                        }
                        RaceAndGenderHaveBeenSet = true;
                    }

                    // Starts one looping sender per appearance slot; the flag keeps this to once.
                    StartedLocalUpdatesForCustomPawnData = true;
                    for (int customPawnDataIndex = 0; customPawnDataIndex < this.MyCustomPawnData.Length; customPawnDataIndex++)
                    {
                        StartCoroutine(this.SendCustomPawnDataToOtherPlayers(this.MyCustomPawnData[customPawnDataIndex], customPawnDataIndex, true));
                    }
                }
                else
                {
                    // After setup, the local human saves appearance with a 1/50 chance per frame.
                    if (UnityEngine.Random.Range(0, 50) == 1)
                    {
                        if (!IsBot)
                        {
                            if (PLNetworkManager.Instance.LocalPlayer == this)
                            {
                                SaveCustomPawnDataToXML();
                            }
                        }
                    }
                }
            }
            else
            {
                // For other player objects, once this peer is the master or verified, the object
                // is marked ready and SetAsReadyForCustomPawnDataUpdates is sent to the other
                // peers.
                if (!this.ReadyForCustomPawnDataUpdates && PhotonNetwork.player != null)
                {
                    if (PhotonNetwork.player.IsMasterClient || PhotonNetwork.player.Verified)
                    {
                        this.ReadyForCustomPawnDataUpdates = true;
                        this.photonView.RPC("SetAsReadyForCustomPawnDataUpdates", PhotonTargets.Others);
                    }
                }
            }
        }

        bool inLCWBattle = (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.LCWBATTLE);
        inLCWBattle = false;

        // The warp sound plays while the local player's current ship is in warp and is toggled
        // only on changes.
        if (PLNetworkManager.Instance.LocalPlayer == this && this.MyCurrentTLI != null && this.MyCurrentTLI.MyShipInfo != null && this.MyCurrentTLI.MyShipInfo.InWarp || inLCWBattle)
        {
            if (this.WarpSoundPlaying == false)
            {
                this.WarpSoundPlaying = true;

                PLMusic.PostEvent("play_sx_ship_generic_warpspeed", this.gameObject);
            }
        }
        else
        {
            if (this.WarpSoundPlaying == true)
            {
                this.WarpSoundPlaying = false;

                PLMusic.PostEvent("stop_sx_ship_generic_warpspeed", this.gameObject);
            }
        }

        // Looping tool sounds follow whether any fire gun is actively putting out fire or any
        // repair tool is actively repairing a damaged system; events are posted only on changes.
        if (this.MyPawn != null && this.MyInventory != null)
        {
            bool foundPuttingOutFire = false;
            bool foundRepairingSystem = false;

            foreach (List<PLPawnItem> invList in this.MyInventory.GetAllItems(true))
            {
                foreach (PLPawnItem pi in invList)
                {
                    if (pi.PawnItemType == EPawnItemType.E_FIREGUN)
                    {
                        PLPawnItem_FireGun fg = pi as PLPawnItem_FireGun;
                        if (fg != null)
                        {
                            if (fg.IsPuttingOutFire && fg.Active)
                            {
                                foundPuttingOutFire = true;
                            }
                        }
                    }
                    else if (pi.PawnItemType == EPawnItemType.E_REPAIRGUN || pi.PawnItemType == EPawnItemType.E_FB_SELL_TOOL)
                    {
                        PLPawnItem_RepairGun rg = pi as PLPawnItem_RepairGun;
                        if (rg != null)
                        {
                            // Repair tools count only while the targeted system's health is below
                            // its maximum.
                            if (rg.IsRepairingSystem && rg.Active && rg.TargetedSysInst != null && rg.TargetedSysInst.MySystem != null && (float)rg.TargetedSysInst.MySystem.Health < (float)rg.TargetedSysInst.MySystem.MaxHealth)
                            {
                                foundRepairingSystem = true;
                            }
                        }
                    }
                }
            }

            if (this.FireSFXActive != foundPuttingOutFire)
            {
                this.FireSFXActive = foundPuttingOutFire;
                if (this.FireSFXActive == true)
                {
                    PLMusic.PostEvent("play_player_item_fireextinquisher", MyPawn.gameObject);
                }
                else
                {
                    PLMusic.PostEvent("stop_player_item_fireextinguisher", MyPawn.gameObject);
                }
            }

            if (this.RepairGunSFXActive != foundRepairingSystem)
            {
                this.RepairGunSFXActive = foundRepairingSystem;
                if (this.RepairGunSFXActive == true)
                {
                    PLMusic.PostEvent("play_sx_player_item_repairgun_use", MyPawn.gameObject);
                }
                else
                {
                    PLMusic.PostEvent("stop_sx_player_item_repairgun_use", MyPawn.gameObject);
                }
            }
        }


        if (this.MyPawn != null && PLNetworkManager.Instance.LocalPlayer == this)
        {
            if (MyPawn.GetExosuitIsActive())
            {
                if (!ExosuitSFXActive)
                {
                    this.ExosuitSFXActive = true;

                    PLMusic.PostEvent("set_state_exosuit_on", this.gameObject);
                }
            }
            else
            {
                if (ExosuitSFXActive)
                {
                    this.ExosuitSFXActive = false;

                    PLMusic.PostEvent("set_state_exosuit_off", this.gameObject);
                }
            }
        }

        PLShipInfo ship = null;
        if (this.GetPawn() != null)
        {
            ship = this.GetPawn().CurrentShip;
        }
        else
        {
            ship = PLEncounterManager.Instance.PlayerShip;
        }

        // Alarm for the local player: alert level above 1, hull under 20 % and shields under 30 %
        // or switched off. Example: hull 150 of 1000 (15 %) and shields 200 of 1000 (20 %) at
        // alert level 2 start it; it stops when any part fails.
        if (PLNetworkManager.Instance.LocalPlayer == this &&
            ship != null && 
            !ship.HasBeenDestroyed && 
            ship.AlertLevel > 1 && 
                (ship.MyStats.HullCurrent < ship.MyStats.HullMax * 0.2f) && 
                (ship.MyStats.ShieldsCurrent < ship.MyStats.ShieldsMax * 0.3f || (ship.StartupSwitchBoard != null && ship.StartupSwitchBoard.GetLateStatus((int)PLStartupSwitchBoard.EStatusID.E_SSID_SHIELDS) == false)))
        {
            if (!AlarmsArePlayingSFX)
            {
                AlarmsArePlayingSFX = true;

                PLMusic.PostEvent("play_ship_generic_internal_alarm", this.gameObject);
            }
        }
        else
        {
            if (AlarmsArePlayingSFX)
            {
                AlarmsArePlayingSFX = false;

                PLMusic.PostEvent("stop_ship_generic_internal_alarm", this.gameObject);
            }
        }

        if (PLNetworkManager.Instance.LocalPlayer == this && this.MyCurrentTLI != null && this.MyCurrentTLI.MyShipInfo != null && this.MyCurrentTLI.MyShipInfo.WarpChargeStage == EWarpChargeStage.E_WCS_PREPPING)
        {
            if (this.WarpChargeSoundPlaying == false)
            {
                this.WarpChargeSoundPlaying = true;

                PLMusic.PostEvent("play_ship_generic_warpdrive_charging", this.gameObject);
            }
        }
        else
        {
            if (this.WarpChargeSoundPlaying == true)
            {
                this.WarpChargeSoundPlaying = false;

                PLMusic.PostEvent("stop_ship_generic_warpdrive_charging", this.gameObject);
            }
        }

        // On a non-master captain's peer, friendly bot settings are pushed to the master. Each
        // kind runs one coroutine at a time, at least 1.5 s apart; the first run of each kind
        // sends everything through sendAll, and later runs send dirty or randomly refreshed items
        // only.
        if (!PhotonNetwork.isMasterClient && this.PlayerLifeTime > 4f)
        {
            if (PLNetworkManager.Instance.LocalPlayer != null &&
                PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 &&
                this.IsBot == true &&
                this.TeamID == 0)
            {
                if (!this.CurrentlySendingPrioritiesToOthers && Time.time - this.PrioritySendTimer_LastStartTime > this.PrioritySendTimer_MinTime)
                {
                    // Bots of class 0 are never sent.
                    if (this.GetClassID() != 0)
                    {
                        this.PrioritySendTimer_LastStartTime = Time.time;
                        this.CurrentlySendingPrioritiesToOthers = true;

                        StartCoroutine(this.SendPrioritiesToPhotonTargets(this.GetClassID(), PhotonTargets.MasterClient, this.IsFirstTimeSendingPriorities, null));
                        this.IsFirstTimeSendingPriorities = false;
                    }
                }
            }

            if (PLNetworkManager.Instance.LocalPlayer != null &&
                PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 &&
                this.IsBot == true &&
                this.TeamID == 0)
            {
                if (!this.CurrentlySendingOverridesToOthers && Time.time - this.OverrideSendTimer_LastStartTime > this.OverrideSendTimer_MinTime)
                {
                    if (this.GetClassID() != 0)
                    {
                        this.OverrideSendTimer_LastStartTime = Time.time;
                        this.CurrentlySendingOverridesToOthers = true;

                        StartCoroutine(this.SendPriorityOverridesToPhotonTargets(this.GetClassID(), PhotonTargets.MasterClient, this.IsFirstTimeSendingOverrides, null));
                        this.IsFirstTimeSendingOverrides = false;
                    }
                }
            }

            // Metadata goes only for bots, and only when pilotingMyShip was set above.
            if (pilotingMyShip && !PhotonNetwork.isMasterClient)
            {
                if (!this.CurrentlySendingMetadataToOthers && Time.time - this.MetadataSendTimer_LastStartTime > this.MetadataSendTimer_MinTime)
                {
                    if (this.GetClassID() != 0)
                    {
                        if (this.IsBot)
                        {
                            this.MetadataSendTimer_LastStartTime = Time.time;
                            this.CurrentlySendingMetadataToOthers = true;

                            StartCoroutine(this.SendPriorityMetadataToPhotonTargets(this.GetClassID(), PhotonTargets.MasterClient, this.IsFirstTimeSendingMetadata, null));
                            this.IsFirstTimeSendingMetadata = false;
                        }
                    }
                }
            }
        }

        if (this.GetHasStarted())
        {
            UpdateMissileTurretHUD();
        }

        if (this.MyInventory != null)
        {
            this.MyInventory.PlayerOwner = this;
        }

        if (this.MyInventory != null)
        {
            if (this.ClassID != -1)
            {
                // The inventory name is rebuilt when empty or with a 1 % chance per frame, which
                // picks up renames.
                if (this.MyInventory.Name == "" || UnityEngine.Random.value < 0.01f)
                {
                    this.MyInventory.Name = PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.GetPlayerName(false)) + " (" + PLGlobal.Instance.ClassNames[(int)this.ClassID] + ")";
                }
                this.MyInventory.Color = PLGlobal.Instance.ClassColors[(int)this.ClassID];
            }
            else
            {
                this.MyInventory.Name = PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.GetPlayerName(false)) + "'s Stuff";
                this.MyInventory.Color = Color.grey;
            }
        }

        // Free starting talents at rank 1, once started or for bots: class 0 gets 4, 51, 54 and
        // 55; class 2 gets 51; class 3 gets 4 and 54; class 4 gets 55; class 1 gets none.
        // ResetTalentPoints zeroes them and this block restores them on the next frame.
        if (GetClassID() == 0)
        {
            if (this.GetHasStarted() || IsBot)
            {
                if (this.Talents[4] == 0)
                    this.Talents[4] = 1;

                if (this.Talents[51] == 0)
                    this.Talents[51] = 1;

                if (this.Talents[54] == 0)
                    this.Talents[54] = 1;

                if (this.Talents[55] == 0)
                    this.Talents[55] = 1;
            }
        }
        else if (this.GetClassID() == 2) //SCI
        {
            if (this.GetHasStarted() || IsBot)
            {
                if (this.Talents[51] == 0)
                    this.Talents[51] = 1;
            }
        }
        else if (this.GetClassID() == 3)
        {
            if (this.GetHasStarted() || IsBot)
            {
                if (this.Talents[4] == 0)
                    this.Talents[4] = 1;

                if (this.Talents[54] == 0)
                    this.Talents[54] = 1;
            }
        }
        else if (this.GetClassID() == 4)
        {
            if (this.GetHasStarted() || IsBot)
            {                
                if (this.Talents[55] == 0)
                    this.Talents[55] = 1;
            }
        }

        // Captain auto-target: when the current target is missing or, with an objective active,
        // not spawned by it, the nearest detected hostile ship (objective-spawned if an objective
        // exists) is picked, else the nearest damageable space object shown in the UI. The choice
        // is applied locally and sent to the master.
        if ((this.GetClassID() == 0) && this.GetHasStarted() &&
            this.TeamID == 0 &&
            PLEncounterManager.Instance != null &&
            PLEncounterManager.Instance.PlayerShip != null)
        {
            if (PLEncounterManager.Instance.PlayerShip.AutoTarget)
            {
                if (PLEncounterManager.Instance.GetCPEI() != null)
                {
                    PLSpaceTarget t = PLEncounterManager.Instance.GetSpaceTargetFromID(PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID);
                    PLShipInfoBase probablyShip = t as PLShipInfoBase;
                    // With an objective active, a target the objective did not spawn is dropped.
                    if (probablyShip != null && PLSpaceLevelObjective.CurrentObjective != null)
                    {
                        if (PLSpaceLevelObjective.CurrentObjective.HaveISpawnedShip(probablyShip) == false)
                        {
                            t = null;
                        }
                    }

                    if (t == null)
                    {
                        int closestHostileSpaceTargetID = -1;
                        float closestHostileSpaceTargetIDDistance = float.MaxValue;
                        foreach (PLShipInfoBase otherShip in PLEncounterManager.Instance.AllShips.Values)
                        {
                            if (otherShip != null && otherShip.Exterior != null && otherShip.GetIsPlayerShip() == false && otherShip.TargetChildDSOOnly == false)
                            {
                                // Squared distances are enough for comparing and avoid a square
                                // root.
                                float dist = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - otherShip.GetCurrentSensorPosition()).sqrMagnitude;
                                if (otherShip != PLEncounterManager.Instance.PlayerShip && dist < closestHostileSpaceTargetIDDistance && PLEncounterManager.Instance.PlayerShip.ShouldBeHostileToShip(otherShip, true, true, true))
                                {
                                    if (otherShip.MySensorObjectShip != null && otherShip.MySensorObjectShip.IsDetectedBy(PLEncounterManager.Instance.PlayerShip))
                                    {
                                        if (PLSpaceLevelObjective.CurrentObjective == null || PLSpaceLevelObjective.CurrentObjective.HaveISpawnedShip(otherShip))
                                        {
                                            closestHostileSpaceTargetID = otherShip.ShipID;
                                            closestHostileSpaceTargetIDDistance = dist;
                                        }
                                    }
                                }
                            }
                        }
                        // Damageable space objects are searched only when no ship qualified.
                        if (closestHostileSpaceTargetID == -1)
                        {
                            closestHostileSpaceTargetIDDistance = float.MaxValue;

                            foreach (PLDamageableSpaceObject dso in PLDamageableSpaceObject.All)
                            {
                                if (dso != null)
                                {
                                    if (dso.SpaceTarget_ShowOnRightSide() && dso.IsVisibleToPlayersInUI())
                                    {
                                        float dist = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - dso.GetCurrentSensorPosition()).sqrMagnitude;
                                        if (dist < closestHostileSpaceTargetIDDistance)
                                        {
                                            closestHostileSpaceTargetID = dso.SpaceTargetID;
                                            closestHostileSpaceTargetIDDistance = dist;
                                        }
                                    }
                                }
                            }
                        }

                        if (closestHostileSpaceTargetID != -1)
                        {
                            PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID = closestHostileSpaceTargetID;
                            PLEncounterManager.Instance.PlayerShip.LastCaptainTargetedShipIDLocallyChangedTime = Time.time;
                            PLEncounterManager.Instance.PlayerShip.photonView.RPC("Captain_SetTargetShip", PhotonTargets.MasterClient, new object[] { closestHostileSpaceTargetID });
                        }
                    }
                }
            }
        }

        // Every 0.25 s rebuilds the inventories this player may move items into, per class:
        // another friendly player's inventory when one exists that is not the local player,
        // otherwise that class's locker while this pawn is aboard the player ship.
        if (Time.time - m_LastPTICheckTime > 0.25f)
        {
            m_LastPTICheckTime = Time.time;
            m_PossibleTargetInventorys.Clear();

            if (PLServer.Instance != null && PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.LocalPlayer != null && this.GetPawn() != null)
            {
                foreach (PLServerClassInfo i in PLServer.Instance.ClassInfos)
                {
                    if (i != null)
                    {

                        PLPlayer classOUC = PLServer.Instance.GetCachedFriendlyPlayerOfClass(i.ClassID);
                        if (classOUC != null && classOUC != PLNetworkManager.Instance.LocalPlayer)
                        {
                            m_PossibleTargetInventorys.Add(classOUC.MyInventory);
                        }
                        else if (GetPawn().CurrentShip == PLEncounterManager.Instance.PlayerShip)
                        {
                            m_PossibleTargetInventorys.Add(i.ClassLockerInventory);
                        }
                    }
                }
            }
        }

        // A non-master client asks the master once for late-join info, after the hub, galaxy seed,
        // a stream update, an ID, the player ship and Photon verification are all in place.
        if (!PhotonNetwork.isMasterClient && !SentLateInfoRequest && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() != -1 && PLServer.Instance.GalaxySeed != -1 && m_RecievedUpdate && PlayerID != -1 && PLEncounterManager.Instance.PlayerShip != null && PhotonNetwork.player != null && PhotonNetwork.player.Verified)
        {
            SentLateInfoRequest = true;
            PLServer.Instance.photonView.RPC("SendPlayerLateInfo", PhotonTargets.MasterClient, new object[] { PlayerID.GetDecrypted() });
        }

        // The local human's first pawn spawns once, 3 s into the session, at the class spawn point
        // on the player ship, after that ship's transform has arrived; the master does not wait
        // for it.
        if (this.PlayerLifeTime > 3f && !IsBot && !SpawnedStartPawn && ((PLNetworkManager.Instance.MyLocalPawn == null) && PLNetworkManager.Instance.LocalPlayerID == PlayerID && PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.CurrentGame != null && this.GetHasStarted() && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != -1))
        {
            if (PLEncounterManager.Instance.PlayerShip.HasShipTransformBeenSet || PhotonNetwork.isMasterClient)
            {
                SpawnedStartPawn = true;

                // CurrentGame supplies the spawn transform for the local player's class.
                this.SpawnLocalPlayerPawn(PLNetworkManager.Instance.CurrentGame.GetSpawnTransformForClass(PLNetworkManager.Instance.LocalPlayer.GetClassID(), PLEncounterManager.Instance.PlayerShip));
                this.GetPawn().CurrentShip = PLEncounterManager.Instance.PlayerShip;
                photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, PLEncounterManager.Instance.PlayerShip.MyTLI.SubHubID, 0);
            }
        }

        if (PLNetworkManager.Instance.LocalPlayerID == PlayerID)
        {
            HandleRoomAreaVisibility();
        }
        
        // Pawn discovery: a living pawn with this PlayerID that is locally owned or has received
        // stream data becomes MyPawn; when several match, the last one in the list wins.
        if (m_RecievedUpdate || PhotonNetwork.isMasterClient)
        {
            if (this.MyPawn == null && PLNetworkManager.Instance.CurrentGame != null)
            {
                foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
                {
                    if (pawn != null && pawn.PlayerID == PlayerID && pawn.photonView != null)
                    {
                        if (pawn.photonView.isMine || pawn.RecievedUpdate)
                        {
                            if (pawn.IsDead != true)
                            {
                                this.MyPawn = pawn;
                            }
                        }
                    }
                }
            }

            if (this.MyPawn != null)
            {
                this.MyPawn.MyPlayer = this;

                if (PLNetworkManager.Instance.CurrentGame != null)
                {
                    // Scientist talent 13 heals living same-team pawns within 3 units (squared 9)
                    // by the talent rank, at most once per 2 s; sciHealPawnFrame lets every pawn
                    // in range be healed in the frame the timer fires. Example: rank 3 gives each
                    // nearby pawn 3 health every 2 s, clamped to MaxHealth.
                    if (GetClassID() == 2)
                    {
                        if (this.Talents[13] > 0)
                        {
                            foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
                            {
                                if (pawn != null)
                                {
                                    PLPlayer ownerOfPawnCheck = pawn.GetPlayer();
                                    if (ownerOfPawnCheck != null && ownerOfPawnCheck.TeamID == this.TeamID && pawn.IsDead != true)
                                    {
                                        float dist = (pawn.transform.position - this.MyPawn.transform.position).sqrMagnitude;
                                        if (dist < 3f * 3f)
                                        {
                                            if (Time.time - LastSciHealPawnFrame > 2f || sciHealPawnFrame)
                                            {
                                                sciHealPawnFrame = true;
                                                // The green vignette is shown only when health is
                                                // not within FloatEquality's 10 of maximum.
                                                if (!PLGlobal.FloatEquality(pawn.MaxHealth, pawn.Health, 10f))
                                                {
                                                    pawn.LerpedVignetteAmount++;
                                                    pawn.LerpedVignetteAmount = Mathf.Clamp(pawn.LerpedVignetteAmount, 0f, 5f);
                                                    pawn.LerpedVignetteSize = 1f;
                                                    pawn.LerpedVignetteColor = new Color(0f, 0.75f, 0f, 0.75f);
                                                }
                                                float healAmount = this.Talents[13] * 1f;
                                                // Progress is counted only for heals the local pawn
                                                // gives to others.
                                                if (this.MyPawn == PLNetworkManager.Instance.MyLocalPawn && pawn != this.MyPawn)
                                                {
                                                    PLGameProgressManager.Instance.OnPawnHealed(healAmount);
                                                }
                                                pawn.Health += healAmount;
                                                pawn.Health = Mathf.Clamp(pawn.Health, 0f, pawn.MaxHealth);
                                                this.LastSciHealPawnFrame = Time.time;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                // The TLI follows the streamed sub-hub ID.
                if (this.MyCurrentTLI == null || this.MyCurrentTLI.SubHubID != m_SubHubID)
                {
                    this.MyCurrentTLI = PLTeleportationLocationInstance.GetTLIWIthSubHubID(m_SubHubID);
                }

                // Outside the academy the pawn's ship follows the TLI; on a change the pawn is
                // placed 0.2 units above TTI m_TTIID. Without a TLI the pawn has no ship.
                if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.ACADEMY)
                {
                    if (this.MyCurrentTLI != null)
                    {
                        if (this.MyPawn.CurrentShip != this.MyCurrentTLI.MyShipInfo)
                        {
                            this.MyPawn.CurrentShip = this.MyCurrentTLI.MyShipInfo;
                            this.MyPawn.transform.position = MyCurrentTLI.AllTTIs[m_TTIID].transform.position + Vector3.up * 0.2f;
                            Physics.SyncTransforms();
                        }
                    }
                    else
                    {
                        this.MyPawn.CurrentShip = null;
                    }
                }

                if (Time.time - LastDistressBeepTime > 5f && PLNetworkManager.Instance.LocalPlayerID == PlayerID)
                {
                    this.LastDistressBeepTime = Time.time;
                }

                // A pawn found without a controller gets one matching IsBot.
                if (this.MyPawn.MyController == null)
                {
                    if (this.IsBot)
                    {
                        this.MyPawn.MyController = this.MyPawn.gameObject.AddComponent<PLBotController>();
                    }
                    else
                    {
                        this.MyPawn.MyController = this.MyPawn.gameObject.AddComponent<PLPlayerController>();
                    }
                    this.MyPawn.MyController.MyPawn = this.MyPawn;
                }
            }
        }
    }

    /// <summary>
    /// Local player on a ship only. The current room comes from the viewed pawn or, failing that,
    /// the nearest room centre among rooms containing the camera with margin 1. That room is shown;
    /// other rooms are hidden when on a different ship connection or listed in its RoomsToHide, and
    /// shown otherwise. With no room found, every room is shown.
    /// </summary>
    private void HandleRoomAreaVisibility()
    {
        PLRoomArea myPosRoomArea = null;
        if (this.MyCurrentTLI != null && this.MyCurrentTLI.MyShipInfo != null)
        {
            if (PLNetworkManager.Instance.ViewedPawn != null)
            {
                myPosRoomArea = PLNetworkManager.Instance.ViewedPawn.MyRoomArea;
            }
            else if (PLCameraSystem.GetACamera() != null)
            {
                float closestDist = float.MaxValue;

                foreach (PLRoomArea ra in this.MyCurrentTLI.MyShipInfo.AllRoomAreas)
                {
                    if (ra.Contains(PLCameraSystem.GetACamera().transform.position, 1f))
                    {
                        float dist = (ra.transform.position - PLCameraSystem.GetACamera().transform.position).sqrMagnitude;
                        if (dist < closestDist)
                        {
                            closestDist = dist;
                            myPosRoomArea = ra;
                        }
                    }
                }
            }

            // Destroyed rooms are removed first so the loops below see only live objects.
            PLRoomArea.All.RemoveAll(item => item == null);

            if (myPosRoomArea != null)
            {
                foreach (PLRoomArea ra in PLRoomArea.All)
                {
                    if (ra == myPosRoomArea)
                    {
                        ra.Show();
                        foreach (PLRoomArea otherRA in PLRoomArea.All)
                        {
                            if (otherRA != myPosRoomArea && otherRA != null)
                            {
                                bool shouldHide = (otherRA.MyShipConnection != myPosRoomArea.MyShipConnection);

                                foreach (PLRoomArea ignoreCheckRA in (ra.RoomsToHide))
                                {
                                    if (ignoreCheckRA == otherRA)
                                    {
                                        shouldHide = true;
                                    }
                                }

                                if (shouldHide)
                                {
                                    otherRA.Hide();
                                }
                                else
                                {
                                    otherRA.Show();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (PLRoomArea ra in PLRoomArea.All)
                {
                    if (ra != null)
                        ra.Show();
                }
            }
        }
    }

    /// <summary>
    /// Honoured only when sent from the captain's client: shows the kick message, holds the loader
    /// on the network and leaves the game after 0.5 s.
    /// </summary>
    [PunRPC]
    private void KickSelf(PhotonMessageInfo pmi)
    {
        PLPlayer captain = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
        if (captain != null && pmi.sender == captain.GetPhotonPlayer())
        {
            PLNetworkManager.Instance.StartCoroutine(PLNetworkManager.Instance.AddErrorMsgMenu("You have been kicked from the game!", 1f));
            PLLoader.Instance.IsWaitingOnNetwork = true;
            PLNetworkManager.Instance.StartCoroutine("DelayedLeaveGame", 0.5f);
        }
    }

    /// <summary>
    /// MyPGE is cleared so the graph is looked up again for the new position.
    /// </summary>
    [PunRPC]
    public void NetworkTeleportToPos(Vector3 pos)
    {
        if (this.MyPawn != null)
        {
            this.MyPawn.transform.position = pos;
        }
        Physics.SyncTransforms();
        this.MyPGE = null;
    }

    [PunRPC]
    public void NetworkTeleportToSubHub(int newSubHubID, int newTTIID)
    {
        SetSubHubAndTTIID(newSubHubID, newTTIID);
    }

    [PunRPC]
    public void SetInterior(int interiorID)
    {
        this.CurrentInterior = PLGameStatic.Instance.GetInteriorAtID(interiorID);
    }

    /// <summary>
    /// Writes and reads the same fixed field order, so any change on one side must be mirrored on
    /// the other. The dice block varies: -1 alone when not in a game, otherwise view ID, wins,
    /// dealt-in, offset, a byte count and that many dice. The Steam block is a flag followed by a
    /// 64-bit ID only when the flag is true.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Set on both sending and receiving sides.
        this.m_RecievedUpdate = true;
        if (stream.isWriting)
        {
            stream.SendNext((int)PlayerID);
            stream.SendNext((int)ClassID);
            stream.SendNext((int)FactionID);
            stream.SendNext((int)TalentPointsAvailable);
            stream.SendNext(this.PlayerName);
            stream.SendNext(this.GetHasStarted());
            stream.SendNext(this.IsGodModeActive);
            stream.SendNext(this.PhotonPlayer);
            stream.SendNext(this.IsBot);
            stream.SendNext((int)TeamID);
            stream.SendNext((bool)m_OnPlanet);
            stream.SendNext((int)m_SubHubID);
            stream.SendNext((int)m_TTIID);
            // Vector3.zero is written when there is no controller.
            if (MyPawn != null && MyPawn.MyController != null)
            {
                stream.SendNext(this.MyPawn.MyController.TargetPos);
            }
            else
            {
                stream.SendNext(Vector3.zero);
            }
            if (this.MyInventory != null)
            {
                stream.SendNext(this.MyInventory.ActiveItemEquipID);
            }
            else
            {
                stream.SendNext((int)0);
            }

            stream.SendNext((bool)Gender_IsMale);
            stream.SendNext((int)RaceID);

            if (StartingShip != null)
            {
                stream.SendNext(StartingShip.ShipID);
            }
            else
            {
                stream.SendNext((int)-1);
            }

            if (CurrentlyInLiarsDiceGame != null && CurrentlyInLiarsDiceGame.photonView != null)
            {
                stream.SendNext(CurrentlyInLiarsDiceGame.photonView.viewID);
                stream.SendNext((int)DiceGameWins);
                stream.SendNext((bool)DiceGame_DealtIn);
                stream.SendNext((int)TurnOrderRandomOffset);

                // The dice count is a byte, so at most 255 dice go out.
                stream.SendNext((byte)LocalGame_MyDice.Count);
                for (int i = 0; i < LocalGame_MyDice.Count; i++)
                {
                    stream.SendNext((byte)LocalGame_MyDice[i]);
                }
            }
            else
            {
                // -1 alone tells the reader there is no dice block.
                stream.SendNext(-1);
            }
            if (SteamManager.Initialized && GetPhotonPlayer() != null && m_SteamIDIsVisible && PhotonNetwork.room.customProperties.ContainsKey("SteamServerID"))
            {
                stream.SendNext(true);
                // The master reports its own Steam ID from SteamUser; other players report the ID
                // stored on their PhotonPlayer.
                if (GetPhotonPlayer().isMasterClient)
                {
                    stream.SendNext((long)SteamUser.GetSteamID().m_SteamID);
                }
                else
                {
                    stream.SendNext((long)GetPhotonPlayer().SteamID.m_SteamID);
                }
            }
            else
            {
                stream.SendNext(false);
            }
        }
        else
        {
            // An unexpected type ends the read; fields already read stay applied.
            try
            {
                this.SetPlayerID((int)stream.ReceiveNext());
                this.SetClassID((int)stream.ReceiveNext());
                FactionID = (int)stream.ReceiveNext();
                TalentPointsAvailable = (int)stream.ReceiveNext();

                string inName = (string)stream.ReceiveNext();

                // On a captain's peer, friendly bots keep the names that come from AI data.
                if (!this.IsBot || this.TeamID != 0 || PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0)
                {
                    this.SetPlayerName(inName);
                }

                this.SetHasStarted((bool)stream.ReceiveNext());
                this.IsGodModeActive = (bool)stream.ReceiveNext();
                this.SetPhotonPlayer((PhotonPlayer)stream.ReceiveNext());
                this.IsBot = (bool)stream.ReceiveNext();
                this.TeamID = (int)stream.ReceiveNext();
                bool newOnPlanet = (bool)stream.ReceiveNext(); ;
                int newSubHubID = (int)stream.ReceiveNext();
                int newTTIID = (int)stream.ReceiveNext();
                // The target position is read even with no controller to apply it to, keeping the
                // read order intact.
                Vector3 targetPos = (Vector3)stream.ReceiveNext();
                if (MyPawn != null && MyPawn.MyController != null)
                {
                    this.MyPawn.MyController.TargetPos = targetPos;
                }

                // The local player's own sub-hub and planet state are not overwritten from the
                // stream.
                if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayerID != this.PlayerID)
                {
                    SetSubHubAndTTIID(newSubHubID, newTTIID);
                    m_OnPlanet = newOnPlanet;
                }

                int inActiveItemEquipID = (int)stream.ReceiveNext();
                // The active item is matched by EquipID among the inventory's items; unknown IDs
                // are ignored.
                if (this.MyInventory != null && PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayerID != this.PlayerID && MyInventory.ActiveItemEquipID != inActiveItemEquipID)
                {
                    foreach (PLPawnItem pi in MyInventory.AllItems)
                    {
                        if (pi != null)
                        {
                            if (pi.EquipID == inActiveItemEquipID)
                            {
                                MyInventory.ActiveItemEquipID = inActiveItemEquipID;
                                MyInventory.ActiveItem = pi;
                                break;
                            }
                        }
                    }
                }

                bool inGenderMale = (bool)stream.ReceiveNext();
                // Within 2 s of a local gender or race edit the streamed value is ignored, so it
                // cannot revert the edit before the master applies it.
                if (Time.time - this.LocalEditGenderTime > 2f)
                {
                    this.Gender_IsMale = inGenderMale;
                }

                int newRace = (int)stream.ReceiveNext();
                if (Time.time - this.LocalEditRaceTime > 2f)
                {
                    this.RaceID = newRace;
                }

                int inStartingShipID = (int)stream.ReceiveNext();

                // The ship is looked up only when the ID changes; -1 clears it.
                if (StartingShip == null || StartingShip.ShipID != inStartingShipID)
                {
                    if (inStartingShipID != -1)
                    {
                        StartingShip = PLEncounterManager.Instance.GetShipFromID(inStartingShipID) as PLShipInfo;
                    }
                    else
                    {
                        StartingShip = null;
                    }
                }

                int ldpID = (int)stream.ReceiveNext();
                if (ldpID != -1)
                {
                    int inDiceGameWins = (int)stream.ReceiveNext();
                    // A higher win count records the time of the new point.
                    if (inDiceGameWins > DiceGameWins)
                    {
                        LastDiceGameWinPointTime = Time.time;
                    }
                    DiceGameWins = inDiceGameWins;
                    DiceGame_DealtIn = (bool)stream.ReceiveNext();
                    TurnOrderRandomOffset = (int)stream.ReceiveNext();

                    PhotonView ldpPhotonView = PhotonView.Find(ldpID);
                    if (ldpPhotonView != null)
                    {
                        // Same 2 s protection for the dice game reference, except that bots always
                        // follow the stream.
                        if (IsBot || Time.time - LocalEditTime_CurrentlyInLiarsDiceGame > 2f)
                        {
                            CurrentlyInLiarsDiceGame = ldpPhotonView.GetComponent<PLLiarsDiceGame>();
                        }
                        LocalGame_MyDice.Clear();
                        byte count = (byte)stream.ReceiveNext();
                        for (int i = 0; i < count; i++)
                        {
                            LocalGame_MyDice.Add((byte)stream.ReceiveNext());
                        }
                    }
                    else
                    {
                        if (IsBot || Time.time - LocalEditTime_CurrentlyInLiarsDiceGame > 2f)
                        {
                            this.CurrentlyInLiarsDiceGame = null;
                        }
                    }
                }
                else
                {
                    if (IsBot || Time.time - LocalEditTime_CurrentlyInLiarsDiceGame > 2f)
                    {
                        this.CurrentlyInLiarsDiceGame = null;
                    }
                }

                bool isVisible = (bool)stream.ReceiveNext();

                this.SteamIDIsVisible = isVisible;
                if (isVisible)
                {
                    // The cast from long to ulong keeps all 64 bits.
                    ulong id = (ulong)((long)stream.ReceiveNext());
                    if (GetPhotonPlayer() != null)
                    {
                        GetPhotonPlayer().SteamID = new CSteamID(id);
                    }
                }
                else
                {
                    if (GetPhotonPlayer() != null)
                    {
                        GetPhotonPlayer().SteamID = CSteamID.Nil;
                    }
                }
            }
            catch (System.InvalidCastException)
            {

            }
        }
    }

    /// <summary>
    /// The list is rebuilt every 0.25 s in Update.
    /// </summary>
    public List<PLPawnInventoryBase> GetAllPossibleTargetInventorys()
    {
        return this.m_PossibleTargetInventorys;
    }

    public void SetSubHubID(int newID)
    {
        this.m_SubHubID = (int)newID;
    }

    public void OnTeleport()
    {
        MyPGE = null;
    }

    /// <summary>
    /// Acts only when the sub-hub changes to one with a known TLI. Spawns teleport effects at the
    /// old and new spots, updates the IDs and TLI, clears MyPGE, sets OnPlanet when the TLI has
    /// neither ship nor BSO, and tells the pawn and bot about the teleport.
    /// </summary>
    public void SetSubHubAndTTIID(int newID, int ttiid)
    {
        PLTeleportationLocationInstance t = PLTeleportationLocationInstance.GetTLIWIthSubHubID(newID);

        if (newID != (int)m_SubHubID && t != null)
        {
            if (GetPawn() != null)
            {
                GetPawn().LerpedExposureBoost = 2f;

                GameObject effect1 = GameObject.Instantiate(PLGlobal.Instance.TeleportEffect, GetPawn().transform.position, Quaternion.identity);
                // ttiid indexes the new TLI's AllTTIs and must be in range.
                GameObject effect2 = GameObject.Instantiate(PLGlobal.Instance.TeleportEffect, t.AllTTIs[ttiid].transform.position, Quaternion.identity);
                if (OnPlanet)
                {
                    // The two effects take swapped layers depending on whether the player was on a
                    // planet before the move.
                    effect1.layer = 14;
                    effect2.layer = 13;
                }
                else
                {
                    effect1.layer = 13;
                    effect2.layer = 14;
                }
                effect1.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
                effect2.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            }

            m_SubHubID = newID;
            m_TTIID = ttiid;
            MyCurrentTLI = t;
            MyPGE = null;

            if (PLNetworkManager.Instance.IsInternalBuild)
            {
                Debug.Log("SetSubHubAndTTIID    " + GetPlayerName(false) + "    m_SubHubID: " + m_SubHubID.ToString() + "         m_TTIID:" + m_TTIID.ToString());
            }

            if (MyCurrentTLI != null)
            {
                // OnPlanet is left unchanged when the TLI is null.
                if (MyCurrentTLI.MyShipInfo == null && MyCurrentTLI.MyBSO == null)
                {
                    OnPlanet = true;
                }
                else
                {
                    OnPlanet = false;
                }
            }

            if (GetPawn() != null)
            {
                GetPawn().OnTeleport();
            }

            if (MyBot != null && GetPawn() != null)
            {
                this.MyBot.AI_TargetPos = this.GetPawn().transform.position;
                this.MyBot.AI_TargetPos_Raw = this.MyBot.AI_TargetPos;
                this.MyBot.ResetTLI();
            }
        }
    }

    /// <summary>
    /// -1 means not yet assigned for team, player, class and faction.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TeamID = -1;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt PlayerID = -1;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ClassID = -1;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt FactionID = -1;

    public bool IsBot
    {
        get
        {
            return this.m_IsBot;
        }
        set
        {
            this.m_IsBot = value;
        }
    }

    public bool IsGodModeActive
    {
        get
        {
            return this.m_IsGodModeActive;
        }
        set
        {
            this.m_IsGodModeActive = value;
        }
    }

    public bool OnPlanet
    {
        get
        {
            return this.m_OnPlanet;
        }
        set
        {
            this.m_OnPlanet = value;
        }
    }

    /// <summary>
    /// Read-only; SetSubHubAndTTIID and SetSubHubID change the value.
    /// </summary>
    public int SubHubID
    {
        get
        {
            return (int)m_SubHubID;
        }
    }

    public PLPawn GetPawn()
    {
        return this.MyPawn;
    }

    public void SetPawn(PLPawn inPawn)
    {
        this.MyPawn = inPawn;
    }

    /// <summary>
    /// Cleared in OnGameOver.
    /// </summary>
    public Dictionary<int, bool> ReadyForShipComponentUpdates
    {
        get
        {
            return m_ReadyForShipComponentUpdates;
        }
        set
        {
            m_ReadyForShipComponentUpdates = value;
        }
    }

    public int TTIID
    {
        get
        {
            return (int)m_TTIID;
        }
        set
        {
            m_TTIID = value;
        }
    }

    public bool AttemptedToMoveDefaultItemsFromLocker
    {
        get
        {
            return m_AttemptedToMoveDefaultItemsFromLocker;
        }
        set
        {
            m_AttemptedToMoveDefaultItemsFromLocker = value;
        }
    }

    public int ScrapProcessingAttemptsLeft
    {
        get
        {
            return m_ScrapProcessingAttemptsLeft;
        }
        set
        {
            m_ScrapProcessingAttemptsLeft = value;
        }
    }

    public CargoObjectDisplay ScrapProcessing_COD_InProgress
    {
        get
        {
            return m_ScrapProcessing_COD_InProgress;
        }
        set
        {
            m_ScrapProcessing_COD_InProgress = value;
        }
    }

    public bool SteamIDIsVisible
    {
        get
        {
            return m_SteamIDIsVisible;
        }
        set
        {
            m_SteamIDIsVisible = value;
        }
    }

    Dictionary<int, bool> m_ReadyForShipComponentUpdates = new Dictionary<int, bool>();
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt FBSellAttemptsLeft = 0;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt FBBiscuitsSoldSinceWarp = 0;
    /// <summary>
    /// Compared by Update with GetPawnPrefabName; empty until the first spawn.
    /// </summary>
    public string SpawnedPrefabName = "";
    public PLPawnInventory MyInventory;
    /// <summary>
    /// Four slots indexed by GetPawnCosmeticType: 0 male, 1 female, 2 Sylvassi, 3 android. Start
    /// fills them; for friendly bots Update points them at AI data objects.
    /// </summary>
    [System.NonSerialized]
    public CustomPawnData[] MyCustomPawnData = new CustomPawnData[4];
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool Gender_IsMale = true;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RaceID = 0;
    /// <summary>
    /// Times of local edits; OnPhotonSerializeView ignores streamed gender and race for 2 s after
    /// them. MinValue lets the first stream apply.
    /// </summary>
    public float LocalEditGenderTime = float.MinValue;
    public float LocalEditRaceTime = float.MinValue;
    private string PlayerName;
    private PhotonPlayer PhotonPlayer;
    private PLPawn MyPawn;
    public PLBot MyBot;
    /// <summary>
    /// Last name sent to the master; starts empty so the first saved name is always sent.
    /// </summary>
    private string LastSentToServer_PlayerName = "";

    /// <summary>
    /// Unique IDs of overrides deleted recently, capped at 50 by Update.
    /// </summary>
    public List<int> RecentlyDeletedOverrideUniqueIDs = new List<int>();

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_OnPlanet = false;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_SubHubID = -1;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_TTIID = -1;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_IsBot = false;
    private bool m_RecievedUpdate = false;
    private bool m_ReadyForPickupObjectUpdates = false;
    private bool m_ReadyForPickupComponentUpdates = false;

    private bool m_ReadyForPickupRandomComponentUpdates = false;

    private bool m_ReadyForProbePickupUpdates = false;
    public PLInterior CurrentInterior;
    public PLShipInfo StartingShip;
    public bool PreviewPlayer = false;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool HasStarted = false;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_IsGodModeActive = false;
    private bool m_SteamIDIsVisible = false;
    private int m_ScrapProcessingAttemptsLeft = 0;
    private CargoObjectDisplay m_ScrapProcessing_COD_InProgress = null;

    /// <summary>
    /// Per-PriID time of the last received base priority.
    /// </summary>
    Dictionary<int, float> m_PriorityLevelsLocalEditTime = new Dictionary<int, float>();
    /// <summary>
    /// Minimum spacing between send runs, 1.5 s for overrides, priorities and metadata alike.
    /// </summary>
    private float OverrideSendTimer_LastStartTime = float.MinValue;
    private float OverrideSendTimer_MinTime = 1.5f;
    private float PrioritySendTimer_LastStartTime = float.MinValue;
    private float PrioritySendTimer_MinTime = 1.5f;
    private float MetadataSendTimer_LastStartTime = float.MinValue;
    private float MetadataSendTimer_MinTime = 1.5f;

    private bool m_CanBeRevived = false;

    private bool m_AttemptedToMoveDefaultItemsFromLocker = false;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TalentPointsAvailable = 0;
    /// <summary>
    /// 64 talent ranks indexed by ETalents value.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] Talents = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[64];
    /// <summary>
    /// Per-talent edit times read by SendTalentsToPhotonTargets.
    /// </summary>
    public float[] TalentsLocalEditTime = new float[64];

    private float TalentsSendTimer_LastStartTime = float.MinValue;
    private float TalentsSendTimer_MinTime = 1.5f;
    public float lastServerOnSysInstValueChanged_NotificationSentTime;
    public int ArenaScore;
    public ClassDataBlock ClassDataBlock_Server;
    /// <summary>
    /// Decays in Update and stays within 0–1.
    /// </summary>
    public float BAC;
    /// <summary>
    /// Voice chat readiness: set locally each frame, rebroadcast every 5 s, and accepted only from
    /// the owner.
    /// </summary>
    public bool TS_ValidClientID = false;
    private float LastValidClientIDSendTime = float.MinValue;
    private ushort TS_ClientID_LastSentToHost = 0;
    public bool TS_IsTalking = false;
    public bool TS_IsMuted = false;

    private bool LastSentToServer_SteamIDIsVisible = false;

    private float LastSciHealPawnFrame = float.MinValue;

    /// <summary>
    /// Cached pathfinding graph; cleared on teleports and sub-hub changes and refreshed by the
    /// move-order code.
    /// </summary>
    public PLPathfinderGraphEntity MyPGE;

    private List<PLPawnInventoryBase> m_PossibleTargetInventorys = new List<PLPawnInventoryBase>();
    private float m_LastPTICheckTime = float.MinValue;


    private bool AlarmsArePlayingSFX = false;
    [HideInInspector]
    public AIPriority ActiveMainPriority;
    [HideInInspector]
    public AIPriority ActiveSubPriority;
    private bool m_HasSetupPriorityMetadata = false;

    public int LoadedHubID = -1;

    /// <summary>
    /// Guards the one-time first pawn spawn in Update.
    /// </summary>
    public bool SpawnedStartPawn = false;
    private bool SentLateInfoRequest = false;

    /// <summary>
    /// Seconds since Start; many Update and GetAIData checks wait on it.
    /// </summary>
    public float PlayerLifeTime;
    public float LastKickAttemptTime;
    private float LastDistressBeepTime;
    /// <summary>
    /// Game-over throttle, and the server-ms time of the last sign of life (int.MinValue before
    /// any).
    /// </summary>
    public float LastGameOverCheckTime = float.MinValue;
    public int LastGameOverCondCheckTimeSucceed = int.MinValue;


    /// <summary>
    /// The first run of each send kind uses sendAll.
    /// </summary>
    private bool IsFirstTimeSendingPriorities = true;
    private bool IsFirstTimeSendingOverrides = true;
    private bool IsFirstTimeSendingMetadata = true;


    public int m_PlayerLocationUpdateCounter = 0;

    public PLTeleportationLocationInstance MyCurrentTLI;
    /// <summary>
    /// In-progress flags and end times of the send coroutines; each flag stops a second run of its
    /// kind from starting.
    /// </summary>
    private bool CurrentlySendingOverridesToOthers = false;
    private float EndSyncOverrideTime = 0f;
    private bool CurrentlySendingPrioritiesToOthers = false;
    private float EndSyncPriorityTime = 0f;
    private bool CurrentlySendingMetadataToOthers = false;
    private float EndSyncMetadataTime = 0f;

    private bool CurrentlySendingTalentsToOthers = false;
    private float EndSyncTalentsTime = 0f;
    private bool sciHealPawnFrame = false;

    private bool WarpSoundPlaying = false;
    private bool WarpChargeSoundPlaying = false;

    private bool StartedLocalUpdatesForCustomPawnData = false;

    private bool SetupFactionIDFromShip = false;

    public bool ReadyForCustomPawnDataUpdates = false;

    /// <summary>
    /// Dice in this player's hand, streamed as bytes.
    /// </summary>
    public List<ObscuredByte> LocalGame_MyDice = new List<ObscuredByte>();

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt DiceGameWins = 0;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LastDiceGameWinPointTime = 0f;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool DiceGame_DealtIn = false;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TurnOrderRandomOffset = 0;

    

    private bool ExosuitSFXActive = false;
    private bool FireSFXActive = false;
    private bool RepairGunSFXActive = false;

    private bool internalCaptainIsSittingDown = false;
    private bool internalCaptainsChairExternalCameraActive = false;
    private bool PlayingMegaTurretTargetingA_SFX;
    private bool PlayingMegaTurretTargetingB_SFX;
    private bool PlayingMegaTurretMissileLocking_SFX;

    public PLLiarsDiceGame CurrentlyInLiarsDiceGame;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LocalEditTime_CurrentlyInLiarsDiceGame = 0f;

    /// <summary>
    /// Set once race and gender came from AI data or random assignment, so both happen once.
    /// </summary>
    public bool RaceAndGenderHaveBeenSet = false;

    #region Priority Metadata

    [HideInInspector]
    public PLPriorityMetadata_Float priorityMetadata_StayCloseToCaptain_Range;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_ManTurret_Patience;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_ManTurret_Aggressiveness;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_BoardEnemyShip_DestroySystemsPriority;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_BoardEnemyShip_ClaimShipPriority;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_BoardEnemyShip_FightEnemyCrewPriority;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_RepelInvaders_Aggressiveness;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_RepairSystems_Engineering;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_RepairSystems_Weapons;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_RepairSystems_Science;
    [HideInInspector]
    public PLPriorityMetadata_FloatRange priorityMetadata_RepairSystems_LifeSupport;
    [HideInInspector]
    public PLPriorityMetadata_ProgramPriorityArray priorityMetadata_ScientistPrograms;

    #endregion

    public PLTeleportationLocationInstance MovementOrderTLI;
    public PLInterior MovementOrderInterior;
    /// <summary>
    /// Vector3.zero means no order.
    /// </summary>
    public Vector3 MovementOrderLoc = Vector3.zero;
    public float MovementOrder_Time = 0f;
    public int LocalWarpsCompleted;
    private float LastMoveOrderPreviewTime = 0f;
    private GameObject MoveOrderPreviewObject;
    private Vector3 LastMoveOrderPreviewLoc = Vector3.zero;

    /// <summary>
    /// Last AI name, gender and race forwarded to the master, with their times; LastTickAITime
    /// schedules UpdateAIPriorities.
    /// </summary>
    string LastSentAIName_String = "";
    bool LastSentAIGender_IsMale;
    int LastSentAIRaceID;
    float LastSendAIName_Time;
    float LastSendAIGender_Time;
    float LastSentAIRaceID_Time;
    float LastTickAITime;


    /// <summary>
    /// Cooldown stamps for the recall request and its execution.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LastRecallTime = 0f;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LastRecallRequestedTime = 0f;

    /// <summary>
    /// Respawn flag time and the dead-bot removal counter used by Update.
    /// </summary>
    private float LastAtriumFlaggedAsRespawningUsTime = 0f;
    private float DestroySelfCounter = 0f;
    /// <summary>
    /// Enemy bot AI data built once per player and reused by GetAIData.
    /// </summary>
    private AIDataIndividual cachedBasicEnemyAIData = null;
    private AIDataIndividual cachedAIData = null;
    private float lastCheckedCurrentProgramTime = 0;

    /// <summary>
    /// At most every 5 s on a captain's peer in a started game, team 0 only: class 3 gets a missile
    /// priority (base 2) for each tracker-missile subtype installed on the player ship that lacks
    /// one, and class 2 gets a program priority for each warp-drive program subtype, with per-type
    /// base values and overrides. Existing entries are never removed here.
    /// </summary>
    private void ManageAIPriorities_PreSort()
    {
        if (Time.time - lastCheckedCurrentProgramTime > 5f && //Continue early out
            //Can continue
            PLNetworkManager.Instance.LocalPlayer != null && 
            PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 &&
            PLEncounterManager.Instance.PlayerShip != null &&
            PLServer.Instance != null &&
            PLServer.Instance.GameHasStarted &&
            TeamID == 0)
        {
            lastCheckedCurrentProgramTime = Time.time;

            if (GetClassID() == 3 && GetAIData() != null)
            {
                List<PLShipComponent> missiles = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false);
                List<int> foundMissileTypes = new List<int> { };

                //Collect
                for (int i = 0; i < missiles.Count; i++)
                {
                    PLTrackerMissile pt = missiles[i] as PLTrackerMissile;
                    if (pt != null)
                    {
                        if (!foundMissileTypes.Contains(pt.SubType))
                        {
                            foundMissileTypes.Add(pt.SubType);
                        }
                    }
                }

                //Give
                for (int i = 0; i < foundMissileTypes.Count; i++)
                {
                    int subType = foundMissileTypes[i];
                    bool foundThisMissileTypeInPriority = false;
                    foreach (AIPriority ai in GetAIData().Priorities)
                    {
                        if (ai.Type == AIPriorityType.E_MISSILE && ai.TypeData == subType)
                        {
                            foundThisMissileTypeInPriority = true;
                            break;
                        }
                    }

                    if (!foundThisMissileTypeInPriority)
                    {
                        GetAIData().Priorities.Add(new AIPriority(AIPriorityType.E_MISSILE, subType, 2));
                    }

                }
            }

            if (GetClassID() == 2 && GetAIData() != null)
            {
                List<PLShipComponent> programs = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false);
                List<int> foundProgramTypes = new List<int> { };

                //Collect
                for (int i = 0; i < programs.Count; i++)
                {
                    PLWarpDriveProgram pp = programs[i] as PLWarpDriveProgram;
                    if (pp != null)
                    {
                        if (!foundProgramTypes.Contains(pp.SubType))
                        {
                            foundProgramTypes.Add(pp.SubType);
                        }
                    }
                }

                //Give
                for (int i = 0; i < foundProgramTypes.Count; i++)
                {
                    int subType = foundProgramTypes[i];
                    bool foundThisProgramTypeInPriority = false;
                    foreach (AIPriority ai in GetAIData().Priorities)
                    {
                        if (ai.Type == AIPriorityType.E_PROGRAM && ai.TypeData == subType)
                        {
                            foundThisProgramTypeInPriority = true;
                            break;
                        }
                    }

                    if (!foundThisProgramTypeInPriority)
                    {
                        AIPriority newProgPri = new AIPriority(AIPriorityType.E_PROGRAM, subType, 2);
                        GetAIData().Priorities.Add(newProgPri);

                        // Subtypes not listed keep base 2 and no overrides.
                        switch ((EWarpDriveProgramType)subType)
                        {
                            case EWarpDriveProgramType.COOLDOWN_RESET:
                                newProgPri.BasePriority = 0;
                                break;
                            case EWarpDriveProgramType.EMP:
                                newProgPri.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
                                newProgPri.BasePriority = 0;
                                break;
                            case EWarpDriveProgramType.DRAIN:
                                newProgPri.BasePriority = 5;
                                newProgPri.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 100, 0, true, 1));
                                newProgPri.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 101, 0, true, 90));
                                break;
                            case EWarpDriveProgramType.PRESSURE:
                                newProgPri.BasePriority = 0;
                                newProgPri.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 102, 5, false, 90));
                                break;
                            case EWarpDriveProgramType.FIX:
                                newProgPri.BasePriority = 0;
                                newProgPri.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 100, 5, false, 3));
                                newProgPri.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 100, 2, false, 2));
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bots only, about once a second. Bots that are not simple combat bots recompute values, sort
    /// highest first and clear the active selection. On the master, with a living pawn and time
    /// running, one behaviour then runs: simple bots look for invaders, arena bots hunt, the chair
    /// mini-game phases take over, and otherwise the first main or class-main priority in sorted
    /// order runs.
    /// </summary>
    private void UpdateAIPriorities()
    {
        if (MyBot != null)
        {
            if (GetAIData() != null && Time.unscaledTime - LastTickAITime > 1f)
            {
                // Jitter pushes the next tick into the future: at time 100 with value 0.3 this
                // stores 100.3, so the next tick needs time above 101.3.
                LastTickAITime = Time.unscaledTime + UnityEngine.Random.value * 0.5f;

                //Do a roundup to throw each priority into one of the main enums
                if (!MyBot.GetIsSimpleCombatBot())
                {
                    ManageAIPriorities_PreSort();
                    foreach (AIPriority ai in GetAIData().Priorities)
                    {
                        UpdateAIPriority(ai);
                    }
                    SortAIPriorities();
                    
                    ActiveMainPriority = null;
                    ActiveSubPriority = null;
                }

                //Clear
                MyBot.ClearTargetedPawn();
                MyBot.AI_TargetTLI = MyCurrentTLI;

                if (MyPawn != null)
                {
                    MyBot.AI_TargetInterior = MyPawn.MyInterior;
                }
                else
                {
                    MyBot.AI_TargetInterior = CurrentInterior;
                }

                if (PhotonNetwork.isMasterClient && MyPawn != null && !MyPawn.IsDead && Time.timeScale != 0f)
                {
                    if (MyPawn.MyController != null)
                    {
                        MyPawn.MyController.PreAIPriorityTick();
                    }

                    if (MyBot.GetIsSimpleCombatBot())
                    {
                        MyBot.TickFindInvaderAction(null);
                    }
                    else
                    {
                        if (MyPawn.SpawnedInArena)
                        {
                            MyBot.TickHuntEnemies();
                        }
                        else if (PLLCChair.Instance != null && PLLCChair.Instance.Triggered_LevelTwo == true && PLLCChair.Instance.Triggered_LevelThree == false)
                        {
                            //crappy early out
                            MyBot.Tick_HelpWithChairSyncMiniGame(false);
                            LastTickAITime = Time.time + 0.4f + UnityEngine.Random.value * 0.2f;
                            return;

                        }
                        else if (PLLCChair.Instance != null && PLLCChair.Instance.Triggered == false && PLLCChair.Instance.AnyPrePhaseErrorHasBeenCleared && PLLCChair.Instance.GetNumErrors(true) > 0)
                        {
                            MyBot.Tick_HelpWithChairSyncMiniGame(true);
                            //bot shouldn't do anything else at this point
                        }
                        else
                        {
                            foreach (AIPriority ai in GetAIData().Priorities)
                            {
                                //When I wasn't doing anything that had a non-0 priority, set cooldown up to 10
                                if (ai.Type == AIPriorityType.E_MAIN || ai.Type == AIPriorityType.E_CLASS_MAIN)
                                {
                                    // Main priorities with value below 1 that ran in the last 10 s
                                    // keep their execute time; every other main priority is
                                    // stamped now.
                                    if (ai.LastCalculated_PriorityValue < 1 && Time.time - ai.LastExecuteTime < 10f)
                                    {

                                    }
                                    else
                                    {
                                        ai.LastExecuteTime = Time.time;
                                    }
                                }
                            }

                            // Only the first main or class-main priority is used: the loop breaks
                            // after handling it, and most cases return straight after their tick.
                            foreach (AIPriority ai in GetAIData().Priorities)
                            {
                                if (ai.Type == AIPriorityType.E_MAIN || ai.Type == AIPriorityType.E_CLASS_MAIN)
                                {                                    
                                    if (this.ActiveMainPriority != ai)
                                    {
                                        ai.LastExecuteTime = Time.time;
                                    }
                                    this.ActiveMainPriority = ai;

                                    if (this.ActiveMainPriority != null && this.ActiveMainPriority.Subpriorities.Count > 0)
                                    {
                                        if (this.ActiveSubPriority != this.ActiveMainPriority.Subpriorities[0])
                                        {
                                            this.ActiveMainPriority.Subpriorities[0].LastExecuteTime = Time.time;
                                        }
                                        this.ActiveSubPriority = this.ActiveMainPriority.Subpriorities[0];
                                    }
                                    else
                                    {
                                        this.ActiveSubPriority = null;
                                    }

                                    if (this.ActiveMainPriority == null)
                                        break;

                                    switch (ActiveMainPriority.Type)
                                    {
                                        case AIPriorityType.E_TWEAK:
                                        case AIPriorityType.E_MAIN:
                                        case AIPriorityType.E_CLASS_MAIN:
                                            {
                                                EAIPriorityListDisplayed ePriority = (EAIPriorityListDisplayed)ActiveMainPriority.TypeData;

                                                switch (ePriority)
                                                {
                                                    case EAIPriorityListDisplayed.MAN_STATION:
                                                    case EAIPriorityListDisplayed.PIL_FLY_SHIP:
                                                        MyBot.TickOptimizeStationAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.FIRE_PATROL:
                                                        MyBot.TickGoToFireAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.REPAIR_SYSTEM:
                                                        MyBot.TickRepairNearbySystemAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.MAN_TURRET:
                                                        MyBot.TickManTurretAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.CLOSE_TO_CAPTAIN:
                                                        MyBot.TickGoCloseToCaptainAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.STARTUP_SHIP:
                                                        MyBot.TickStartupShipAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.MANUAL_PRG_CRG:
                                                        MyBot.TickManualProgramCharge();
                                                        return;
                                                    case EAIPriorityListDisplayed.LAUNCH_NUKE:
                                                        MyBot.TickLaunchNuke();
                                                        return;
                                                    case EAIPriorityListDisplayed.REPEL_INVADERS:
                                                    case EAIPriorityListDisplayed.DEFEND_SELF:
                                                        MyBot.TickFindInvaderAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.HEAL_SELF:
                                                        MyBot.TickFindAtriumAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.GETAMMO:
                                                        MyBot.TickGoToNearestAmmoSupply();
                                                        return;
                                                    case EAIPriorityListDisplayed.SELL_BISCUITS:
                                                        MyBot.TickSellBiscuits();
                                                        return;
                                                    case EAIPriorityListDisplayed.MANAGE_CLOAKING_SYS:
                                                        MyBot.TickManageCloakingSys();
                                                        return;
                                                    case EAIPriorityListDisplayed.REPAIR_CREWMATES:
                                                        MyBot.TickRepairCrewmates();
                                                        return;
                                                    case EAIPriorityListDisplayed.HEAL_CREW:
                                                        MyBot.TickHealCrewmates();
                                                        return;
                                                    case EAIPriorityListDisplayed.REVIVE_CREWMATE:
                                                        MyBot.TickReviveCrewmate();
                                                        return;
                                                    case EAIPriorityListDisplayed.AT_EASE:
                                                        MyBot.TickAtEase();
                                                        return;
                                                    case EAIPriorityListDisplayed.SCI_SHUTDOWN_SHIP:
                                                        MyBot.TickStartupShipAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.ENG_LOWER_SHIELDS_IN_DEPOT:
                                                        MyBot.TickStartupShipAction(null);
                                                        return;
                                                    case EAIPriorityListDisplayed.ENG_EJECT_CORE:
                                                        MyBot.TickEjectReactor();
                                                        return;
                                                    case EAIPriorityListDisplayed.BOARD_ENEMY_SHIP:
                                                        // Boarding dispatches on the first subpriority,
                                                        // which the sort placed highest; without one nothing
                                                        // runs.
                                                        if (ActiveSubPriority != null)
                                                        {
                                                            switch ((EAIPriorityListDisplayed)this.ActiveSubPriority.TypeData)
                                                            {
                                                                case EAIPriorityListDisplayed.NEUTRALIZE_CREW:
                                                                    MyBot.TickHuntEnemies();
                                                                    return;
                                                                case EAIPriorityListDisplayed.DESTROY_SHIP_SYSTEMS:
                                                                    MyBot.TickHuntShipSystems();
                                                                    return;
                                                                case EAIPriorityListDisplayed.STAY_TOGETHER:
                                                                    MyBot.TickFormHuntingParty();
                                                                    return;
                                                                case EAIPriorityListDisplayed.TAKE_OVER_SCREENS:
                                                                case EAIPriorityListDisplayed.CAPTURE_SCREENS:
                                                                    MyBot.TickFindAndCaptureScreensAction(null);
                                                                    return;
                                                                case EAIPriorityListDisplayed.GOTO_ENEMY_SHIP:
                                                                    MyBot.TickGoToEnemyShipAction(null);
                                                                    return;
                                                            }
                                                        }
                                                        break;
                                                }

                                                break;
                                            }
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void RunMainPriority(AIPriority pri)
    {

    }

    /// <summary>
    /// For systems 0–3 of the starting ship, need is 1 − health ratio, raised by up to double by
    /// that system's REPAIR_SYSTEM metadata (Data × 0.01, clamped 0–1); the lowest resulting
    /// strength decides. Example: 60 % health with metadata 50 gives need 0.4 × 1.5 = 0.6, strength
    /// 0.4, importance 0.6. Without a starting ship the result is 0.
    /// </summary>
    public float GetRepairSystemImportance()
    {
        int systemCheckCount = 0;
        float healthAverage = 1f;
        if (this.StartingShip != null)
        {
            for (int i = 0; i < 4; i++)
            {
                PLMainSystem mSys = StartingShip.GetSystemFromID(i);
                if (mSys != null)
                {
                    float tempRepairValue = 1f - mSys.GetHealthRatio();

                    PLPriorityMetadata_FloatRange fr = this.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.REPAIR_SYSTEM, i);
                    if (fr != null)
                    {
                        tempRepairValue *= (1f + Mathf.Clamp01(fr.Data * 0.01f));
                    }

                    float finalRepairStrength = Mathf.Clamp01(1f - tempRepairValue);
                    healthAverage = Mathf.Min(healthAverage, finalRepairStrength);
                    systemCheckCount++;
                }
            }

            // With the abyss ship present, each hull breach subtracts 0.08, and when any breach
            // exists the flood level is also subtracted at weight 0.5 for class 4 and 0.2
            // otherwise.
            if (PLAbyssShipInfo.Instance != null)
            {
                int numCounted = 0;
                foreach (PLHullBreach pi in PLHullBreach.AllBreaches)
                {
                    if (pi != null)
                    {
                        healthAverage -= 0.08f;
                        numCounted++;
                    }
                }

                if (numCounted > 0)
                {
                    if (this.GetClassID() == 4)
                    {
                        healthAverage -= PLAbyssShipInfo.Instance.FloodLevel * 0.5f;
                    }
                    else
                    {
                        healthAverage -= PLAbyssShipInfo.Instance.FloodLevel * 0.2f;
                    }
                }
            }
        }
        return 1f - Mathf.Clamp01(healthAverage);
    }

    /// <summary>
    /// Returns the current ship's target unless it has a quantum shield, is a base ship info or is
    /// in warp; null also when the target is not a PLShipInfo.
    /// </summary>
    public PLShipInfo GetShipToBoard()
    {
        PLShipInfoBase checkForShip = null;

        if (this.GetPawn() != null && this.GetPawn().CurrentShip != null)
        {
            checkForShip = this.GetPawn().CurrentShip.TargetShip;
        }

        if (checkForShip != null)
        {
            if (checkForShip.IsQuantumShieldActive || checkForShip.IsShipInfoBase || checkForShip.InWarp)
            {
                checkForShip = null;
            }
        }

        if (checkForShip != null)
        {
            return checkForShip as PLShipInfo;
        }
        return null;
    }

    /// <summary>
    /// The value comes from the first override in list order that is active and has a sort ID below
    /// int.MaxValue; the loop stops there. With none, the base priority is used. Subpriorities are
    /// updated recursively.
    /// </summary>
    private void UpdateAIPriority(AIPriority pri)
    {
        PLAIPriorityOverride priOverride = null;

        int highestPriVal = int.MaxValue;
        foreach (PLAIPriorityOverride po in pri.Overrides)
        {
            if (po.MasterClient_SortID < highestPriVal && po.IsActive(this, pri))
            {
                priOverride = po;
                highestPriVal = po.MasterClient_SortID;
                break;
            }
        }

        if (priOverride != null)
        {
            pri.LastCalculated_PriorityValue = priOverride.Priority;
        }
        else
        {
            pri.LastCalculated_PriorityValue = pri.BasePriority;
        }

        foreach (AIPriority sub in pri.Subpriorities)
        {
            UpdateAIPriority(sub);
        }
    }

    /// <summary>
    /// Forces every player's next GetAIData call to look up its data again.
    /// </summary>
    public static void ClearCachedAIData()
    {
        if (PLServer.Instance != null)
        {
            foreach (PLPlayer player in PLServer.Instance.AllPlayers)
            {
                if (player != null)
                {
                    player.cachedAIData = null;
                }
            }
        }
    }

    /// <summary>
    /// Mean ammo fraction over guns that use ammo, each clamped to 0–1; 1 when there are none.
    /// Example: 10/20 and 30/30 give (0.5 + 1) / 2 = 0.75.
    /// </summary>
    public float GetAverageAmmoSupply()
    {
        float count = 0f;
        float totalRatio = 0f;
        foreach (PLPawnItem pp in this.MyInventory.AllItems)
        {
            if (pp != null)
            {
                PLPawnItem_Gun gun = pp as PLPawnItem_Gun;
                if (gun != null)
                {
                    if (gun.UsesAmmo)
                    {
                        float ratio = Mathf.Clamp01((float)gun.AmmoCurrent / (float)gun.AmmoMax);
                        totalRatio += ratio;
                        count++;
                    }
                }
            }
        }

        if (count != 0f)
        {
            return totalRatio / count;
        }
        return 1f;
    }

    /// <summary>
    /// Each warp refills FBSellAttemptsLeft to 5; OnGameOver sets it to 0.
    /// </summary>
    public void OnWarp()
    {
        this.FBSellAttemptsLeft = 5;
    }

    /// <summary>
    /// -1 leaves the game. A different, known game view is joined, dealt-in is cleared and the
    /// master resets wins through OnJoinDiceGame; the same game or an unknown view changes nothing.
    /// </summary>
    [PunRPC]
    public void TellServerIAmPlayingLiarsDiceGame(int liarsDicePhotonViewID)
    {
        if (liarsDicePhotonViewID == -1)
        {
            this.CurrentlyInLiarsDiceGame = null;
            this.DiceGame_DealtIn = false;
        }
        else
        {
            PhotonView ldpPhotonView = PhotonView.Find(liarsDicePhotonViewID);
            if (ldpPhotonView != null)
            {
                PLLiarsDiceGame ldpGame = ldpPhotonView.GetComponent<PLLiarsDiceGame>();
                if (ldpGame != CurrentlyInLiarsDiceGame)
                {
                    CurrentlyInLiarsDiceGame = ldpGame;
                    this.DiceGame_DealtIn = false;
                    this.photonView.RPC("OnJoinDiceGame", PhotonTargets.MasterClient);
                }
            }
        }
    }

    [PunRPC]
    public void OnJoinDiceGame()
    {
        this.DiceGameWins = 0;
        this.DiceGame_DealtIn = false;
    }

    public int GetMaxScrapProcessingAttempts()
    {
        return 3;
    }

    /// <summary>
    /// False when any displayed dropped item, by its stored position or its visual, lies within
    /// squared distance 0.15 (about 0.39 units) of pos.
    /// </summary>
    private bool OverlapItemDropCheck(Vector3 pos)
    {
        foreach (DroppedItemVisual item in PLGameStatic.Instance.Displayed_DroppedItemVisuals)
        {
            if (item != null)
            {
                if (item.Visual != null)
                {
                    if (item.DroppedItem != null)
                    {
                        if (Mathf.Min(Vector3.SqrMagnitude((Vector3)(item.DroppedItem.Position - pos)), Vector3.SqrMagnitude(item.Visual.transform.position - pos)) < 0.15f)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// msg and str0 are localized before substitution; str1 is inserted as given.
    /// </summary>
    [PunRPC]
    public void RecieveTimedMsg(string msg, string str0, string str1)
    {
        str0 = PLLocalize.Localize(str0);
        PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize(msg).Replace("[STR0]", str0).Replace("[STR1]", str1);
    }

    /// <summary>
    /// Master only. Tries up to 100 candidate points for a free walkable spot within 4 units of the
    /// pawn, limited to the graph's largest area when not on a planet; each miss moves the
    /// candidate 0.02 units further out, reaching 2 units. The item is then recorded on the current
    /// ship or, off-ship, in the current sector, removed everywhere, and the captain is told when a
    /// human crew member other than the captain dropped it.
    /// </summary>
    [PunRPC]
    public void TellServerToDropItem(int pawnItemNetID, PhotonMessageInfo pmi)
    {
        if (PLServer.Instance == null || !PhotonNetwork.isMasterClient)
        {
            Debug.Log("TellServerToDropItem: PLServer.Instance == null || !PhotonNetwork.isMasterClient");
            return;
        }
        if (MyPawn == null)
        {
            Debug.Log("TellServerToDropItem: MyPawn == null");
        }
        if (MyPawn != null)
        {
            PLPawnItem item = this.MyInventory.GetItemAtNetID(pawnItemNetID);
            if (item == null)
            {
                Debug.Log("TellServerToDropItem: item == null");
            }
            Vector3 spawnPos = MyPawn.transform.position;
            float radiusIterator = 0f;
            bool matchFound = false;

            NNConstraint nnc = new NNConstraint();
            PLPathfinderGraphEntity pge = PLPathfinder.GetInstance().GetPGEforPlayer(this, true);

            nnc.constrainDistance = false;
            nnc.constrainWalkability = true;
            nnc.constrainArea = !this.OnPlanet;
            if (nnc.constrainArea && pge != null)
            {
                nnc.area = (int)pge.LargestAreaIndex;
            }

            if (pge != null && pge.Graph != null)
            {
                for (int i = 0; i < 100; i++)
                {
                    NNInfoInternal info = pge.Graph.GetNearest(spawnPos, nnc);
                    if (!nnc.constrainArea || info.node.Area == (int)pge.LargestAreaIndex)
                    {
                        if (Vector3.SqrMagnitude(info.clampedPosition - MyPawn.transform.position) < 4f * 4f)
                        {
                            spawnPos = info.clampedPosition;
                            matchFound = OverlapItemDropCheck(spawnPos);
                        }
                    }

                    radiusIterator += 0.02f;
                    if (matchFound)
                        break;
                    // A direction derived from the try number and radius spreads the candidates
                    // around the pawn.
                    float angle = (((i * 113) % 7) + i * 711f + (radiusIterator * 1121f)) % (360f);
                    spawnPos = MyPawn.transform.position + new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)).normalized * radiusIterator;
                }
            }
            else
            {
                Debug.Log("TellServerToDropItem: pge == null || pge.Graph == null");
            }

            if (matchFound)
            {
                bool modifiedItem = false;

                if (item != null)
                {
                    // The drop is raised half a unit above the graph point.
                    spawnPos += Vector3.up * 0.5f;

                    if (MyPawn.CurrentShip != null)
                    {
                        PLPlayerDroppedItem newInfo = new PLPlayerDroppedItem(item.getHash(), spawnPos, PLServer.Instance.GetNew_DroppedPlayerItemID());
                        MyPawn.CurrentShip.AllPlayerDroppedItems.Add(newInfo);

                        MyPawn.CurrentShip.photonView.RPC("NewDroppedItem", PhotonTargets.Others, new object[]{
                            newInfo.DroppedItemID.GetDecrypted(),
                            newInfo.Position.GetDecrypted(),
                            (int)newInfo.ItemHash.GetDecrypted()});
                        modifiedItem = true;
                    }
                    else if (PLEncounterManager.Instance.GetCPEI() != null && MyPawn.MyCurrentTLI != null)
                    {
                        PLPlayerDroppedItem_WithTLIData newInfo = new PLPlayerDroppedItem_WithTLIData(item.getHash(), spawnPos, PLServer.Instance.GetNew_DroppedPlayerItemID(), 
                            MyPawn.MyCurrentTLI.SubHubID, (MyPawn.MyInterior != null)? MyPawn.MyInterior.InteriorID : -1);

                        if (MyPawn.MyInterior != null)
                        {
                            PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems.Add(newInfo);
                            PLServer.Instance.photonView.RPC("UpdateCPEI_PlayerDroppedItemInfo",
                                PhotonTargets.Others,
                                new object[]{
                                    newInfo.DroppedItemID.GetDecrypted(),
                                    (int)newInfo.ItemHash.GetDecrypted(),
                                    newInfo.Position.GetDecrypted(),
                                    PLEncounterManager.Instance.GetCPEI().GetSectorID(),
                                    newInfo.SubHubID.GetDecrypted(),
                                    newInfo.InteriorID.GetDecrypted()});
                            modifiedItem = true;
                        }
                        else
                        {
                            PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems.Add(newInfo);
                            PLServer.Instance.photonView.RPC("UpdateCPEI_PlayerDroppedItemInfo",
                                PhotonTargets.Others,
                                new object[]{
                                    newInfo.DroppedItemID.GetDecrypted(),
                                    (int)newInfo.ItemHash.GetDecrypted(),
                                    newInfo.Position.GetDecrypted(),
                                    PLEncounterManager.Instance.GetCPEI().GetSectorID(),
                                    newInfo.SubHubID.GetDecrypted(),
                                    newInfo.InteriorID.GetDecrypted()});
                            modifiedItem = true;
                        }
                    }

                    // Nothing is removed unless a ship or sector record was made.
                    if (modifiedItem)
                    {
                        this.MyInventory.photonView.RPC("RemoveItemByNetID", PhotonTargets.Others, new object[] {
                            pawnItemNetID
                        });
                        this.MyInventory.RemoveItem(item);

                        //Notify the captain that a crew member has dropped an item
                        PLPlayer player = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
                        if (player != null)
                        {
                            if (player.TeamID == 0 && player.IsBot == false)
                            {
                                PLPlayer captainPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                                if (captainPlayer != null && player != captainPlayer)
                                {
                                    PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString",
                                        captainPlayer.GetPhotonPlayer(),
                                        new object[] {
                                            "[PL] has dropped an item: [STR0]",
                                            player.GetPlayerID(),
                                            PLServer.Instance.GetEstimatedServerMs() + 3000,
                                            true,
                                            item.GetItemName(true)
                                        });
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up the dropped item on the current ship, or in the current sector's list off-ship. The
    /// first match is decoded from its hash into a new inventory item with a fresh ID, removed, and
    /// the removal sent to other peers. Unknown IDs and a missing TLI do nothing.
    /// </summary>
    [PunRPC]
    public void AttemptToPickupDroppedPlayerPawnItem(int droppedPlayerItemID)
    {
        if (this.MyCurrentTLI == null)
            return;

        uint itemType, itemSubType, itemLevel;
        if (MyCurrentTLI.MyShipInfo != null)
        {
            PLPlayerDroppedItem found = null;
            foreach (PLPlayerDroppedItem item in MyCurrentTLI.MyShipInfo.AllPlayerDroppedItems)
            {
                if (item != null)
                {
                    if ((int)item.DroppedItemID == droppedPlayerItemID)
                    {
                        PLPawnItem.GetPawnInfoFromHash((int)item.ItemHash.GetDecrypted(), out itemType, out itemSubType, out itemLevel);
                        this.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)itemType, (int)itemSubType, (int)itemLevel);
                        found = item;
                        break;
                    }
                }
            }

            if (found != null)
            {
                MyCurrentTLI.MyShipInfo.AllPlayerDroppedItems.Remove(found);
                MyCurrentTLI.MyShipInfo.photonView.RPC("RemoveDroppedItem", PhotonTargets.Others, new object[]
                {
                    droppedPlayerItemID
                });
            }
        }
        else if (PLEncounterManager.Instance.GetCPEI() != null)
        {
            PLPlayerDroppedItem_WithTLIData found = null;
            foreach (PLPlayerDroppedItem_WithTLIData item in PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems)
            {
                if (item != null)
                {
                    if ((int)item.DroppedItemID == droppedPlayerItemID)
                    {
                        PLPawnItem.GetPawnInfoFromHash((int)item.ItemHash.GetDecrypted(), out itemType, out itemSubType, out itemLevel);
                        this.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)itemType, (int)itemSubType, (int)itemLevel);
                        found = item;
                        break;
                    }
                }
            }

            if (found != null)
            {
                PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems.Remove(found);
                PLServer.Instance.photonView.RPC("RemoveCPEI_PlayerDroppedItemInfo", PhotonTargets.Others, new object[] {
                     droppedPlayerItemID,
                     PLEncounterManager.Instance.GetCPEI().GetSectorID()});
            }
        }
    }

    /// <summary>
    /// Sorts top-level priorities and each subpriority list by calculated value, highest first,
    /// breaking ties by higher TypeData. Example: 5/TypeData 1, 3/TypeData 4 and 5/TypeData 2 order
    /// as 5/2, 5/1, 3/4.
    /// </summary>
    void SortAIPriorities()
    {
        GetAIData().Priorities.Sort(delegate (AIPriority a, AIPriority b)
        {
            int compVal = (b.LastCalculated_PriorityValue.CompareTo(a.LastCalculated_PriorityValue));
            if (compVal == 0)
            {
                return b.TypeData.CompareTo(a.TypeData);
            }
            else
            {
                return compVal;
            }
        });

        foreach (AIPriority pri in GetAIData().Priorities)
        {
            pri.Subpriorities.Sort(delegate (AIPriority a, AIPriority b)
            {
                int compVal = (b.LastCalculated_PriorityValue.CompareTo(a.LastCalculated_PriorityValue));
                if (compVal == 0)
                {
                    return b.TypeData.CompareTo(a.TypeData);
                }
                else
                {
                    return compVal;
                }
            });
        }
    }

    /// <summary>
    /// Last calculated value of the main, class-main or tweak priority whose TypeData equals index,
    /// or -1 when there is none or no AI data.
    /// </summary>
    public int GetPriorityLevel(int index)
    {
        if (this.GetAIData() != null)
        {
            foreach (AIPriority p in this.GetAIData().Priorities)
            {
                if (p.Type == AIPriorityType.E_MAIN || p.Type == AIPriorityType.E_CLASS_MAIN || p.Type == AIPriorityType.E_TWEAK)
                {
                    if (p.TypeData == index)
                    {
                        return p.LastCalculated_PriorityValue;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Same lookup for program priorities by subtype.
    /// </summary>
    public int GetProgramPriorityLevel(int index)
    {
        if (this.GetAIData() != null)
        {
            foreach (AIPriority p in this.GetAIData().Priorities)
            {
                if (p.Type == AIPriorityType.E_PROGRAM && p.TypeData == index)
                {
                    return p.LastCalculated_PriorityValue;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Same lookup for missile priorities by subtype.
    /// </summary>
    public int GetMissilePriorityLevel(int index)
    {
        if (this.GetAIData() != null)
        {
            foreach (AIPriority p in this.GetAIData().Priorities)
            {
                if (p.Type == AIPriorityType.E_MISSILE && p.TypeData == index)
                {
                    return p.LastCalculated_PriorityValue;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Clients return null during their first second in a room. The cache is refreshed when empty
    /// or with a 1/1000 chance per call. Friendly bots with class above 0 share one object per
    /// class from LoadedAIData.ClassData[class − 1], created on demand; team-1 bots use
    /// DefaultENEMYAIData the same way, and enemy class 0 or lower gets a per-player object. A
    /// player that never matched a branch gets null.
    /// </summary>
    public AIDataIndividual GetAIData()
    {
        if (PlayerLifeTime < 1f && PhotonNetwork.isMasterClient == false && PhotonNetwork.room != null)
            return null;

        if (cachedAIData == null || UnityEngine.Random.Range(0, 1000) == 3)
        {
            if (this.GetClassID() > 0 && this.IsBot && TeamID == 0)
            {
                // Example: a class 4 bot reads ClassData[3].
                int targetClassIndex = this.GetClassID() - 1;
                if (PLGlobal.Instance.LoadedAIData != null && PLGlobal.Instance.LoadedAIData.ClassData.Length > targetClassIndex)
                {
                    if (PLGlobal.Instance.LoadedAIData.ClassData[targetClassIndex] == null)
                    {
                        PLGlobal.Instance.LoadedAIData.ClassData[targetClassIndex] = new AIDataIndividual();
                    }
                    cachedAIData = PLGlobal.Instance.LoadedAIData.ClassData[targetClassIndex];
                    return cachedAIData;
                }
            }
            else if (this.TeamID == 1 && this.IsBot)
            {
                if (this.GetClassID() > 0)
                {
                    int targetClassIndex = this.GetClassID() - 1;
                    if (PLGlobal.Instance.DefaultENEMYAIData != null && PLGlobal.Instance.DefaultENEMYAIData.ClassData.Length > targetClassIndex)
                    {
                        if (PLGlobal.Instance.DefaultENEMYAIData.ClassData[targetClassIndex] == null)
                        {
                            PLGlobal.Instance.DefaultENEMYAIData.ClassData[targetClassIndex] = new AIDataIndividual();
                        }
                        cachedAIData = PLGlobal.Instance.DefaultENEMYAIData.ClassData[targetClassIndex];
                        return cachedAIData;
                    }
                }
                else
                {
                    if (this.GetClassID() == 0)
                    {
                        if (cachedBasicEnemyAIData == null)
                        {
                            cachedBasicEnemyAIData = new AIDataIndividual();
                            PLGlobal.Instance.SetupClassDefaultData(ref cachedBasicEnemyAIData, 0, true);
                        }

                        cachedAIData = cachedBasicEnemyAIData;
                        return cachedAIData;
                    }
                    else
                    {
                        if (cachedBasicEnemyAIData == null)
                        {
                            cachedBasicEnemyAIData = new AIDataIndividual();

                            // Class IDs below 0, such as the unassigned -1, get a single main
                            // priority here.
                            AIPriority attackPri = new AIPriority(AIPriorityType.E_MAIN, 2, 2);
                            cachedBasicEnemyAIData.Priorities.Add(attackPri);
                        }

                        cachedAIData = cachedBasicEnemyAIData;
                        return cachedAIData;
                    }
                }
            }
        }

        return cachedAIData;
    }
}
