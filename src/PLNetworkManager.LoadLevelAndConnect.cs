/*
 * Brings a crew session from lobby to a playable sector, with a master-client side and a client
 * side. The master runs ServerWaitForHubIDAndLoadLevel: it creates or reuses the networked server
 * objects, fills them from a save or with fresh values, builds the galaxy, picks a starting hub
 * through MasterClientPickStartingSpotFromShipType, spawns the ship, and rebuilds saved missions.
 * Clients run ClientWaitForHubIDAndLoadLevel, which asks the master over RPCs for the sector, the
 * starmap and the warp destination, in that order. Both sides finish by calling OnEndWarp and
 * EnterNewGame, or give up through OnLeaveGame. The Photon failure callbacks and Steam ticket
 * getters handle the connection around this flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public partial class PLNetworkManager : MonoBehaviour
{
    /// <summary>
    /// Maps a ship type to the sector ID the crew starts in. Types 1, 5 and 9 use the faction-2
    /// start, types 2, 6 and 12 the faction-1 hub, and type 8 the faction-3 factory. Type 13 builds
    /// a new set of sectors and can return -1, and type 15 adds a new sector. Every other value,
    /// including those outside 0 to 15, gives sector 0.
    /// </summary>
    public int MasterClientPickStartingSpotFromShipType(int inShipType)
    {
        switch (inShipType)
        {
            case 0:
                break;
            case 1:
            case 5:
            case 9:
                return GetStartingPointForFaction(2, ESectorVisualIndication.WD_START);
            case 2:
            case 6:
            case 12:
                return GetStartingPointForFaction(1, ESectorVisualIndication.AOG_HUB);
            case 3:
                break;
            case 4:
                break;
            case 7:
                break;
            case 8:
                return GetStartingPointForFaction(3, ESectorVisualIndication.FLUFFY_FACTORY_01);
            case 10:
                break;
            case 11:
                break;
            case 13:
                return CreateStartingPointForPT();
            case 14:
                return 0;
            case 15:
                return this.CreateStartingPointForAbyss();
        }
        return 0;
    }

    private int CreateStartingPointForAbyss()
    {
        // Builds a sector that generation did not produce. It takes the lowest free sector number
        // as its ID, so it cannot collide with an existing key in AllSectorInfos.
        PLSectorInfo plsectorInfo = new PLSectorInfo();
        plsectorInfo.ID = PLGlobal.Instance.Galaxy.GetMinimumFreeSectorNumber();
        plsectorInfo.Discovered = false;
        plsectorInfo.Visited = false;
        plsectorInfo.VisualIndication = ESectorVisualIndication.ABYSS;
        // Places the sector one unit up from the origin. It starts undiscovered and unvisited with
        // faction 0.
        plsectorInfo.Position = Vector3.up;
        plsectorInfo.Name = "Abyss";
        plsectorInfo.MySPI = new SectorProceduralInfo();
        plsectorInfo.MySPI.Faction = 0;
        PLGlobal.Instance.Galaxy.AllSectorInfos.Add(plsectorInfo.ID, plsectorInfo);
        return plsectorInfo.ID;
    }

    private int CreateStartingPointForPT()
    {
        // Each of the three searches below draws up to 16000 random sectors and stops at the first
        // one that fits. If a search finds nothing, its sector is simply not created.
        int num = 16000;
        // Sets the spacing unit for the searches, which scales with the galaxy. At GenGalaxyScale
        // 1 it is 0.045, so the gate below is placed 0.0675 to 0.1125 from the hub and must stay
        // 0.01485 clear of other sectors.
        float mincellsize = 0.045f * PLGlobal.Instance.Galaxy.GenGalaxyScale;
        for (int i = 0; i < num; i++)
        {
            PLSectorInfo randomSectorInfo = PLGlobal.Instance.Galaxy.GetRandomSectorInfo(UnityEngine.Random.Range(0, 1000000));
            // A candidate must be plain (no visual indication), must not belong to faction 4, and
            // must be at least mincellsize from any non-default sector in 2D.
            if (randomSectorInfo.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo.MySPI.Faction != 4 && PLGlobal.Instance.Galaxy.IsNonDefaultSectorNOTWithinRange2D(randomSectorInfo.Position, mincellsize))
            {
                // The sector found here becomes the faction-1 mothership. It is moved to a fixed
                // spot and its persistent encounter instances are cleared so the old encounters do
                // not stay in the converted sector. Its ID is not returned.
                randomSectorInfo.Position = new Vector2(1f, 1f);
                randomSectorInfo.VisualIndication = ESectorVisualIndication.UNSEEN_MS;
                randomSectorInfo.MySPI.Faction = 1;
                randomSectorInfo.Name = "Unseen Mothership";
                PLPersistantEncounterInstance.ClearPSIs(randomSectorInfo);
                break;
            }
        }
        // Stays null if no hub candidate turns up. The method then returns -1 instead of a sector
        // ID.
        PLSectorInfo plsectorInfo = null;
        for (int i = 0; i < num; i++)
        {
            PLSectorInfo randomSectorInfo2 = PLGlobal.Instance.Galaxy.GetRandomSectorInfo(UnityEngine.Random.Range(0, 1000000));
            if (randomSectorInfo2.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo2.MySPI.Faction != 4 && PLGlobal.Instance.Galaxy.IsNonDefaultSectorNOTWithinRange2D(randomSectorInfo2.Position, mincellsize))
            {
                // The sector found here becomes the faction-5 home hub. Its ID is what the method
                // returns as the starting point.
                randomSectorInfo2.VisualIndication = ESectorVisualIndication.PT_HUB;
                randomSectorInfo2.MySPI.Faction = 5;
                randomSectorInfo2.Name = "Polytechnic Homeworld";
                PLPersistantEncounterInstance.ClearPSIs(randomSectorInfo2);
                plsectorInfo = randomSectorInfo2;
                break;
            }
        }
        for (int i = 0; i < num; i++)
        {
            PLSectorInfo randomSectorInfo3 = PLGlobal.Instance.Galaxy.GetRandomSectorInfo(UnityEngine.Random.Range(0, 1000000));
            // The gate search uses the plain and non-faction-4 tests only, with no spacing check,
            // because the position is chosen afresh below.
            if (randomSectorInfo3.VisualIndication == ESectorVisualIndication.NONE && randomSectorInfo3.MySPI.Faction != 4)
            {
                Vector3 position = Vector3.zero;
                int num2 = 0;
                bool flag = false;
                // Makes up to 1000 attempts to find a spot 1.5 to 2.5 times mincellsize from the
                // hub, in a random direction on the XZ plane, with no sector within a third of
                // mincellsize. If every attempt fails, the gate keeps its original position.
                while (num2 < 1000)
                {
                    position = plsectorInfo.Position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)).normalized * mincellsize * UnityEngine.Random.Range(1.5f, 2.5f);
                    if (!PLGlobal.Instance.Galaxy.IsSectorWithinRange2D(position, mincellsize * 0.33f))
                    {
                        flag = true;
                        break;
                    }
                    num2++;
                }
                if (flag)
                {
                    randomSectorInfo3.Position = position;
                }
                // The grid cell is cleared whether or not the position moved. The gate is tagged
                // with a fixed mission-specific ID and gets faction 5, like the hub.
                randomSectorInfo3.GridCell = null;
                randomSectorInfo3.VisualIndication = ESectorVisualIndication.PT_WARP_GATE;
                randomSectorInfo3.MySPI.Faction = 5;
                randomSectorInfo3.Name = "Horizon Bridge";
                randomSectorInfo3.MissionSpecificID = 114896;
                PLPersistantEncounterInstance.ClearPSIs(randomSectorInfo3);
                break;
            }
        }
        if (plsectorInfo != null)
        {
            return plsectorInfo.ID;
        }
        return -1;
    }

    private IEnumerator SafeAddAtomizerContents(SaveGameData inData)
    {
        // The locker inventory may not exist yet while the server object is still being set up.
        // The method polls once per frame end until it does, with no time limit.
        while (PLServer.Instance.ResearchLockerInventory == null)
        {
            yield return new WaitForEndOfFrame();
        }
        foreach (PawnItemDataBlock pawnItemDataBlock in inData.AtomizerItems)
        {
            // Each saved item gets a fresh ID from the shared PawnInvItemIDCounter
            // (post-increment), so IDs never repeat across lockers. An empty AtomizerItems adds
            // nothing.
            PLServer.Instance.ResearchLockerInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)pawnItemDataBlock.ItemType, (int)pawnItemDataBlock.SubType, (int)pawnItemDataBlock.Level, -1);
        }
        yield break;
    }

    private IEnumerator LateSetupFactionData(SaveGameData inData)
    {
        // Waits in three stages, once per frame end each: for the galaxy object, then for at least
        // one sector, then for at least one faction. Only then do faction objects exist to receive
        // the saved values.
        while (PLGlobal.Instance.Galaxy == null)
        {
            yield return new WaitForEndOfFrame();
        }
        while (PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        while (PLGlobal.Instance.Galaxy.AllFactions.Count == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        using (List<PLFactionInfo>.Enumerator enumerator = PLGlobal.Instance.Galaxy.AllFactions.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                PLFactionInfo plfactionInfo = enumerator.Current;
                // Null entries in AllFactions are skipped.
                if (!(plfactionInfo == null))
                {
                    int j = 0;
                    // Scans the whole saved FactionData array for this faction's ID. If the ID
                    // appears more than once, the last match wins. A faction with no saved entry
                    // keeps its generated spread settings.
                    while (j < inData.FactionData.Length)
                    {
                        if ((int)inData.FactionData[j].ID == plfactionInfo.FactionID)
                        {
                            plfactionInfo.FactionAI_Continuous_GalaxySpreadFactor = inData.FactionData[j].Continuous_GalaxySpreadFactor;
                            plfactionInfo.FactionAI_Continuous_GalaxySpreadLimit = inData.FactionData[j].Continuous_GalaxySpreadLimit;
                        }
                        j++;
                    }
                }
            }
            yield break;
        }
    }

    private IEnumerator LateSetupServerResearchSettings(SaveGameData inData)
    {
        // Two frame-end waits give the newly created server a chance to finish its own setup.
        // Otherwise it could overwrite the research values written below.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        PLServer.Instance.TalentLockedStatus = inData.TalentLockedStatus;
        PLServer.Instance.JumpsNeededToResearchTalent = inData.JumpsNeededToResearchTalent;
        PLServer.Instance.TalentToResearch = inData.TalentToResearch;
        // Copies six research material counts, indices 0 to 5. The saved array must hold at least
        // six entries.
        PLServer.Instance.ResearchMaterials[0] = inData.ResearchMaterials[0];
        PLServer.Instance.ResearchMaterials[1] = inData.ResearchMaterials[1];
        PLServer.Instance.ResearchMaterials[2] = inData.ResearchMaterials[2];
        PLServer.Instance.ResearchMaterials[3] = inData.ResearchMaterials[3];
        PLServer.Instance.ResearchMaterials[4] = inData.ResearchMaterials[4];
        PLServer.Instance.ResearchMaterials[5] = inData.ResearchMaterials[5];
        // Talent 33 is unlocked on every save load, whatever TalentLockedStatus says.
        PLServer.Instance.SetTalentAsUnlocked(33);
        yield break;
    }

    /// <summary>
    /// Collects the photon views of the server, each non-null class info, and every player except
    /// bots without a class. If no server exists, the list is empty.
    /// </summary>
    private List<PhotonView> GetPhotonViewsToKeepEnabledDuringReset()
    {
        List<PhotonView> list = new List<PhotonView>();
        if (PLServer.Instance != null)
        {
            list.Add(PLServer.Instance.photonView);
            using (List<PLServerClassInfo>.Enumerator enumerator = PLServer.Instance.ClassInfos.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLServerClassInfo plserverClassInfo = enumerator.Current;
                    if (plserverClassInfo != null)
                    {
                        list.Add(plserverClassInfo.photonView);
                    }
                }
            }
            using (List<PLPlayer>.Enumerator enumerator2 = PLServer.Instance.AllPlayers.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    PLPlayer plplayer = enumerator2.Current;
                    // A player is kept if it has a class or is not a bot. Only classless bots drop
                    // out.
                    if (!(plplayer == null) && (plplayer.GetClassID() != -1 || !plplayer.IsBot))
                    {
                        list.Add(plplayer.photonView);
                    }
                }
            }
        }
        return list;
    }

    public IEnumerator ServerWaitForHubIDAndLoadLevel(bool isReset, bool notFromSaveFile, SaveGameData inData, bool ironmanMode, bool reflect, bool academy = false, bool combatTrainingMode = false, PLGalaxy_GenerationSettings galaxySettings = null)
    {
        // Marks the loader as waiting before the first delay. The flag is set again on every pass
        // because other code may clear it.
        PLLoader.Instance.IsWaitingOnNetwork = true;
        yield return new WaitForSeconds(0.6f);
        int loops = 0;
        // Allows at most 45 passes at 0.5 s, plus any waits inside the setup pass. The loop also
        // ends at once if Photon disconnects.
        int maxLoops = 45;
        bool startedAsyncLevelLoad = false;
        Debug.Log("ServerWaitForHubIDAndLoadLevel");
        while (loops < maxLoops && PhotonNetwork.connected)
        {
            PLLoader.Instance.IsWaitingOnNetwork = true;
            if (PhotonNetwork.isMasterClient)
            {
                // The whole setup block runs only once, on the first pass where this client is
                // master. Later passes only check whether the level is ready.
                if (!startedAsyncLevelLoad)
                {
                    startedAsyncLevelLoad = true;
                    if (!isReset)
                    {
                        // On a fresh start the networked server and five class infos (ClassIDs 0
                        // to 4) are created and kept across scene loads. On a reset the existing
                        // ones are reused.
                        PLServer.Instance = PhotonNetwork.Instantiate("NetworkPrefabs/PLServer", Vector3.zero, Quaternion.identity, 0, null).GetComponent<PLServer>();
                        UnityEngine.Object.DontDestroyOnLoad(PLServer.Instance.gameObject);
                        for (int i = 0; i < 5; i++)
                        {
                            PLServerClassInfo component = PhotonNetwork.Instantiate("NetworkPrefabs/ServerClassInfo", Vector3.zero, Quaternion.identity, 0, null).GetComponent<PLServerClassInfo>();
                            component.ClassID = i;
                            PLServer.Instance.ClassInfos.Add(component);
                            UnityEngine.Object.DontDestroyOnLoad(component.gameObject);
                        }
                    }
                    PLServer.Instance.IronmanModeIsActive = ironmanMode;
                    // Dialogue actors are cleared here so that a save load rebuilds them from
                    // scratch and a new game starts with none.
                    PLServer.Instance.AllPDAs.Clear();
                    if (notFromSaveFile)
                    {
                        PLGlobal.Instance.LastLoadedFromMainSaveFileAIData = null;
                        // A new game draws a seed from 0 to 49,999,999. It also drops the stored
                        // AI data and the five saved AI priority slots.
                        PLServer.Instance.GalaxySeed = UnityEngine.Random.Range(0, 50000000);
                        for (int j = 0; j < 5; j++)
                        {
                            PLServer.Instance.PreviouslySetupAIPriorities[j] = null;
                        }
                        // Crew purchase limits are on only in public games.
                        PLServer.Instance.CrewPurchaseLimitsEnabled = !Instance.IsPrivateGame;
                        PLServer.Instance.IsReflection = reflect;
                        PLServer.Instance.PTCountdown_JumpCountMode = Instance.PTTimerDisabled;
                    }
                    else
                    {
                        PLGlobal.Instance.LastLoadedFromMainSaveFileAIData = inData.AIData;
                        PLServer.Instance.GalaxySeed = inData.GalaxySeed;
                        PLServer.Instance.CurrentCrewCredits = (int)inData.CrewCredits;
                        PLServer.Instance.CurrentCrewLevel = (int)inData.CrewLevel;
                        PLServer.Instance.CurrentCrewXP = (int)inData.CrewXP;
                        // Jump and kill counts are written to both this manager and the server.
                        Instance.NumJumps = inData.NumJumps;
                        Instance.NumEnemiesDestroyed = inData.EnemyKills;
                        PLServer.Instance.Playtime = inData.Playtime;
                        PLServer.Instance.EnemyKills = inData.EnemyKills;
                        PLServer.Instance.NumJumps = inData.NumJumps;
                        PLServer.Instance.NonExpertAtAnyTimeFlag = inData.FlaggedNonExpertAtAnyTime;
                        PLServer.Instance.ChaosLevel = inData.ChaosLevel;
                        PLServer.Instance.ActiveChaosEvents = (long)inData.ActiveChaosEvents;
                        PLServer.Instance.SetProcessedChaosLevel((float)inData.ChaosLevel);
                        PLServer.Instance.AlreadyAttemptedToStartPickupMissionID.Clear();
                        PLServer.Instance.AlreadyAttemptedToStartPickupMissionID.AddRange(inData.AlreadyAttemptedToStartPickupMissionID);
                        // Rebuilds each saved dialogue actor. Type 0 becomes an NPC actor, type 1
                        // a ship actor with its line percentages, and any other type is dropped.
                        foreach (PDADataBlock pdadataBlock in inData.PDAs)
                        {
                            PLPersistantDialogueActor plpersistantDialogueActor = null;
                            int pdaType = (int)pdadataBlock.Type;
                            if (pdaType == 0)
                            {
                                plpersistantDialogueActor = new PLPersistantDialogueActorNPC
                                {
                                    DialogueActorID = pdadataBlock.ActorID,
                                    NPCName = pdadataBlock.NPCName
                                };
                            }
                            else if (pdaType == 1)
                            {
                                plpersistantDialogueActor = new PLPersistantDialogueActorShip
                                {
                                    DialogueActorID = pdadataBlock.ActorID,
                                    ShipName = pdadataBlock.ShipName,
                                    SpecialActionCompleted = pdadataBlock.SpecialActionCompleted
                                };
                                PLPersistantDialogueActorShip plpersistantDialogueActorShip = plpersistantDialogueActor as PLPersistantDialogueActorShip;
                                plpersistantDialogueActorShip.LinesToShowPercent.Clear();
                                plpersistantDialogueActorShip.LinesToShowPercent.AddRange(pdadataBlock.LinesToShowPercent);
                            }
                            if (plpersistantDialogueActor != null)
                            {
                                plpersistantDialogueActor.Hostile = pdadataBlock.Hostile;
                                plpersistantDialogueActor.LinesAleradyDisplayed.Clear();
                                plpersistantDialogueActor.LinesAleradyDisplayed.AddRange(pdadataBlock.LinesAlreadyDisplayed);
                                PLServer.Instance.AllPDAs.Add(plpersistantDialogueActor);
                            }
                        }
                        // These three coroutines wait on their own for the objects they fill. They
                        // finish after this coroutine has moved on.
                        base.StartCoroutine(this.LateSetupServerResearchSettings(inData));
                        base.StartCoroutine(this.LateSetupFactionData(inData));
                        base.StartCoroutine(this.SafeAddAtomizerContents(inData));
                        // Restores the lockers of the first five classes that exist. They are
                        // marked as already having starting items, and each saved item gets a
                        // fresh counter ID. Slots beyond ClassInfos.Count are skipped.
                        for (int k = 0; k < 5; k++)
                        {
                            if (PLServer.Instance.ClassInfos.Count > k)
                            {
                                PLServer.Instance.ClassInfos[k].SetCreatedStartingItems(true);
                                foreach (PawnItemDataBlock pawnItemDataBlock in inData.LockerInventories[k])
                                {
                                    PLPawnInventoryBase classLockerInventory = PLServer.Instance.ClassInfos[k].ClassLockerInventory;
                                    PLServer instance = PLServer.Instance;
                                    int pawnInvItemIDCounter = instance.PawnInvItemIDCounter;
                                    instance.PawnInvItemIDCounter = pawnInvItemIDCounter + 1;
                                    classLockerInventory.UpdateItem(pawnInvItemIDCounter, (int)pawnItemDataBlock.ItemType, (int)pawnItemDataBlock.SubType, (int)pawnItemDataBlock.Level, -1);
                                }
                            }
                        }
                    }
                    // The login broadcast is sent only on a fresh, non-academy start. A reset or
                    // academy session stays silent.
                    if (!isReset && !academy)
                    {
                        PLServer.Instance.photonView.RPC("LoginMessage", PhotonTargets.All, new object[]
                        {
                            PhotonNetwork.player,
                            PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName")
                        });
                    }
                    // Holds the save data for later use. This is null for a new game.
                    PLServer.Instance.LatestSaveGameData = inData;
                    if (academy)
                    {
                        // The academy uses a fixed seed 0 with default settings. Sector 0 is
                        // retagged as the combat-training or academy location.
                        PLGlobal.Instance.Galaxy.Setup(0, true, new PLGalaxy_GenerationSettings());
                        if (combatTrainingMode)
                        {
                            PLGlobal.Instance.Galaxy.AllSectorInfos[0].VisualIndication = ESectorVisualIndication.COMBAT_TRAINING;
                        }
                        else
                        {
                            PLGlobal.Instance.Galaxy.AllSectorInfos[0].VisualIndication = ESectorVisualIndication.ACADEMY;
                        }
                    }
                    else
                    {
                        PLServer.Instance.ServerSetGalaxyFromFile((int)PLServer.Instance.GalaxySeed, inData, PLXMLOptionsIO.Instance.CurrentOptions.GetCurrentGalaxySettings());
                    }
                    // Sends the generation settings and seed to the other clients so they can
                    // generate the same galaxy locally.
                    PLServer.Instance.photonView.RPC("SetGalaxyGenData", PhotonTargets.Others, new object[]
                    {
                        PLGlobal.Instance.Galaxy.GenerationSettings.CreateDataString()
                    });
                    PLServer.Instance.photonView.RPC("SetGalaxySeed", PhotonTargets.Others, new object[]
                    {
                        (int)PLServer.Instance.GalaxySeed
                    });
                    WaitForSeconds waitForShortTime = new WaitForSeconds(0.1f);
                    int loopsGalaxy = 0;
                    // Polls every 0.1 s for up to 1200 ticks (about 120 s) while the galaxy
                    // builds, feeding its percentage to the loading bar. The code continues even
                    // if setup never completes.
                    while (!PLGlobal.Instance.Galaxy.IsFullySetup && loopsGalaxy < 1200)
                    {
                        PLLoader.Instance.IsWaitingOnNetwork = true;
                        PLLoader.Instance.SetProgress(PLGlobal.Instance.Galaxy.PercentSetupCompleted);
                        yield return waitForShortTime;
                        loopsGalaxy++;
                    }
                    PLLoader.Instance.ResetProgress();
                    int newHubID;
                    // Picks the start sector in this order: sector 0 for the academy, the saved
                    // sector when data is present, otherwise the ship-type rule. The middle case
                    // tests inData, not notFromSaveFile.
                    if (academy)
                    {
                        newHubID = 0;
                    }
                    else if (inData != null)
                    {
                        newHubID = (int)inData.CurrentSectorID;
                    }
                    else
                    {
                        newHubID = this.MasterClientPickStartingSpotFromShipType(Instance.SelectedShipTypeID);
                    }
                    // Resets the loaded hub on a reset, so the wait below needs a fresh load of
                    // the new hub instead of matching the old one.
                    if (isReset && this.LocalPlayer != null)
                    {
                        this.LocalPlayer.LoadedHubID = -1;
                    }
                    if (PLSaveGameIO.Instance != null)
                    {
                        PLSaveGameIO.Instance.OnNewGameStarted();
                    }
                    // Sets the hub and triggers the sector change. The wait then allows up to 100
                    // ticks of 0.1 s (about 10 s) for an encounter instance, a local player, and a
                    // matching loaded hub, and goes on even if they never arrive.
                    PLServer.Instance.SetCurrentHubID(newHubID);
                    PLEncounterManager.Instance.OnNewSector(newHubID, true);
                    int loopsCPEI = 0;
                    while ((PLEncounterManager.Instance.GetCPEI() == null || this.LocalPlayer == null || this.LocalPlayer.LoadedHubID != newHubID) && loopsCPEI < 100)
                    {
                        yield return waitForShortTime;
                        loopsCPEI++;
                    }
                    if (!academy)
                    {
                        if (notFromSaveFile)
                        {
                            // Outside the academy, a new game spawns a default ship and a save
                            // load spawns the saved ship. The academy spawns no ship here.
                            PLServer.Instance.SpawnPlayerShip();
                        }
                        else
                        {
                            PLServer.Instance.SpawnPlayerShipFromSaveData(inData);
                        }
                    }
                    // Clears the recent-move flag and the ship's IsFlagged, but only when both a
                    // ship and that flag are present.
                    if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.MovedPlayerShipToNewSectorRecently)
                    {
                        PLEncounterManager.Instance.MovedPlayerShipToNewSectorRecently = false;
                        PLEncounterManager.Instance.PlayerShip.IsFlagged = false;
                    }
                    if (PLEncounterManager.Instance.PlayerShip != null)
                    {
                        // Every team-0 player gets the spawned ship as its starting ship.
                        foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
                        {
                            if (plplayer != null && (int)plplayer.TeamID == 0)
                            {
                                plplayer.StartingShip = PLEncounterManager.Instance.PlayerShip;
                            }
                        }
                    }
                    yield return new WaitForSeconds(1f);
                    // The one-second pause comes first. The "TheTransmission" actor is then
                    // created only for new games whose ship is not faction 5, the faction
                    // CreateStartingPointForPT gives its hub.
                    if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.FactionID != 5)
                    {
                        if (notFromSaveFile)
                        {
                            PLServer.CreateBasicLongRangeDialogueActor("TheTransmission", "Unknown");
                        }
                    }
                    if (!notFromSaveFile && inData != null)
                    {
                        // Recreates one networked mission object per saved block. Pickup missions
                        // use their own prefab, get a dialogue actor if the first matching mission
                        // data is neither ended nor abandoned, and keep their start-reward flag.
                        foreach (MissionDataBlock missionDataBlock in inData.MissionDataBlocks)
                        {
                            GameObject gameObject;
                            if (missionDataBlock.IsPickupMission)
                            {
                                gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/Missions/PickupMission", Vector3.zero, Quaternion.identity, 0, null);
                                foreach (PickupMissionData pickupMissionData in PLCampaignIO.Instance.GetAllPickupMissionData())
                                {
                                    if (pickupMissionData.MissionID == (int)missionDataBlock.MissionID && !missionDataBlock.Ended && !missionDataBlock.Abandoned)
                                    {
                                        PLServer.CreatePickupMissionDialogueIfNecessary(pickupMissionData.LongRangeDialogueActorID, pickupMissionData.MissionID);
                                        break;
                                    }
                                }
                                gameObject.GetComponent<PLPickupMissionBase>().RanStartRewards = missionDataBlock.RanStartRewards;
                            }
                            else
                            {
                                gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/Missions/BasicMission", Vector3.zero, Quaternion.identity, 0, null);
                            }
                            PLMissionBase component2 = gameObject.GetComponent<PLMissionBase>();
                            component2.MissionTypeID = (int)missionDataBlock.MissionID;
                            component2.Abandoned = missionDataBlock.Abandoned;
                            component2.Ended = missionDataBlock.Ended;
                            // Objectives count as completed exactly when the mission ended.
                            component2.m_ObjectivesAreCompleted = missionDataBlock.Ended;
                            component2.MyData = missionDataBlock;
                            UnityEngine.Object.DontDestroyOnLoad(gameObject);
                        }
                    }
                }
                // Checked on every pass, including the setup pass. Entry needs the local player to
                // have loaded the current hub and an encounter instance to exist. One frame is
                // then yielded before warp-end handling, the waiting flag is cleared, and the loop
                // exits.
                if (startedAsyncLevelLoad && Instance.LocalPlayer != null && Instance.LocalPlayer.LoadedHubID == PLServer.Instance.GetCurrentHubID() && PLEncounterManager.Instance.GetCPEI() != null)
                {
                    yield return null;
                    PLEncounterManager.Instance.GetCPEI().OnEndWarp();
                    PLLoader.Instance.IsWaitingOnNetwork = false;
                    PLGlobal.Instance.EnterNewGame();
                    break;
                }
            }
            else
            {
                // Runs whenever this client is not master. It logs which of master,
                // connected-and-ready and in-room is missing.
                if (!PhotonNetwork.isMasterClient)
                {
                    Debug.Log("890fV: Not masterclient!");
                }
                if (!PhotonNetwork.connectedAndReady)
                {
                    Debug.Log("890fV: Not connectedAndReady!");
                }
                if (!PhotonNetwork.inRoom)
                {
                    Debug.Log("890fV: Not inRoom!");
                }
                // Together with the increment after the wait, each non-master pass costs 3. The
                // budget of 45 then lasts 15 passes, about 7.5 s.
                loops++;
                loops++;
            }
            yield return new WaitForSeconds(0.5f);
            loops++;
        }
        // Leaves the game only if the counter ends exactly on maxLoops while still in a room.
        // Success breaks early and a disconnect ends the loop below the limit, and neither of
        // these leaves.
        if (loops == maxLoops && PhotonNetwork.inRoom)
        {
            this.OnLeaveGame(true);
        }
        yield break;
    }

    public IEnumerator ServerWaitForNetwork()
    {
        // Waits in 0.5 s steps for up to 10 steps (about 5 s). It stops early once this client is
        // master and the loader is not yet loaded. Either way, the waiting flag is cleared at the
        // end.
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.5f);
            if (PhotonNetwork.isMasterClient && !PLLoader.Instance.IsLoaded)
            {
                break;
            }
        }
        PLLoader.Instance.IsWaitingOnNetwork = false;
        yield break;
    }

    private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        try
        {
            // Expects the error code at index 0 and the message at index 1. If either cast or
            // index fails, a generic error menu is shown instead.
            ErrorCode errorCode = (ErrorCode)codeAndMsg[0];
            string text = (string)codeAndMsg[1];
            Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Failed to join crew!\nError: ", false) + errorCode.ToString() + "    " + text));
        }
        catch (Exception)
        {
            Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Failed to join crew!", false)));
        }
        // Puts the encounter manager back into pre-game after a failed join, and likewise after a
        // failed create below.
        PLEncounterManager.Instance.IsInPreGame = true;
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("OnFailedToConnectToPhoton: " + cause.ToString());
        // Offline mode shows no reconnect menu, and a second menu is never stacked on an open one.
        if (!PhotonNetwork.offlineMode && !Instance.MainMenu.ContainsActiveMenuOfType(typeof(PLPhotonReconnectMenu)))
        {
            Instance.MainMenu.AddActiveMenu(new PLPhotonReconnectMenu());
        }
    }

    private void OnPhotonCreateRoomFailed()
    {
        Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Failed to create crew! Name was probably already taken!", false)));
        PLEncounterManager.Instance.IsInPreGame = true;
    }

    /// <summary>
    /// Counts team-0 players other than the local one whose player ID is lower than the local
    /// player's. Five or more means the local player should leave. For example, local ID 7 and
    /// team-0 IDs 1, 2, 3, 5 and 6 give 5, so the result is true. With no local player the result
    /// is false.
    /// </summary>
    private bool ShouldDisconnectDueToFullGame()
    {
        if (Instance.LocalPlayer != null)
        {
            int num = 0;
            if (PLServer.Instance != null)
            {
                foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
                {
                    if (plplayer != null && plplayer != Instance.LocalPlayer && (int)plplayer.TeamID == 0 && plplayer.GetPlayerID() < Instance.LocalPlayer.GetPlayerID())
                    {
                        num++;
                    }
                }
            }
            if (num >= 5)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasSteamServerAndAuthTicket()
    {
        // Needs both a set server Steam ID and an OK auth response. Either one alone gives false.
        return this.AuthServerSteamID != CSteamID.Nil && this.AuthTicket_GotOKResponse;
    }

    public byte[] GetSteamAuthTicketData()
    {
        return this.AuthTicketData;
    }

    public uint GetSteamAuthTicketLen()
    {
        return this.AuthTicketLen;
    }

    public CSteamID GetAuthServerSteamID()
    {
        return this.AuthServerSteamID;
    }

    public HAuthTicket GetAuthTicket()
    {
        return this.AuthTicket;
    }

    public IEnumerator ClientWaitForHubIDAndLoadLevel(bool isReset)
    {
        Debug.Log("starting ClientWaitForHubIDAndLoadLevel");
        int loops = 0;
        // Allows 750 passes at 0.1 s, about 75 s. The flags below make each request go out only
        // once.
        int maxLoops = 750;
        bool askedForCurrentHubID = false;
        bool sentLoginMessage = false;
        bool sentStarmapRequest = false;
        bool startedToASyncLoadLevel = false;
        while (loops < maxLoops)
        {
            PLLoader.Instance.IsWaitingOnNetwork = true;
            if (PLServer.Instance != null)
            {
                // Requests the current sector once the local Photon player is verified. The hub is
                // first set to -1, so the check below waits for the master's reply instead of a
                // stale value.
                if (!askedForCurrentHubID && PhotonNetwork.player != null && PhotonNetwork.player.Verified)
                {
                    askedForCurrentHubID = true;
                    PLServer.Instance.SetCurrentHubID(-1);
                    PLServer.Instance.photonView.RPC("ServerSendClientCurrentSectorID", PhotonTargets.MasterClient, new object[0]);
                }
                // Continues only when the hub and seed are both known and the player ship and its
                // stats exist.
                if (askedForCurrentHubID && PLServer.Instance.GetCurrentHubID() != -1 && PLServer.Instance.GalaxySeed != -1 && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyStats != null)
                {
                    if (!sentLoginMessage)
                    {
                        sentLoginMessage = true;
                        if (!isReset)
                        {
                            PLServer.Instance.photonView.RPC("LoginMessage", PhotonTargets.All, new object[]
                            {
                                PhotonNetwork.player,
                                PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName")
                            });
                        }
                    }
                    // The starmap is requested only after the ship's components have updated. The
                    // warp destination is requested only after the starmap has arrived and the
                    // galaxy exists.
                    if (PLEncounterManager.Instance.PlayerShip.MyStats.HasUpdatedComponents)
                    {
                        if (!sentStarmapRequest)
                        {
                            sentStarmapRequest = true;
                            PLServer.Instance.photonView.RPC("ServerSendClientStarmap", PhotonTargets.MasterClient, new object[0]);
                        }
                        if (!startedToASyncLoadLevel && PLServer.Instance.ClientHasStarmap && PLGlobal.Instance.Galaxy != null && PLServer.Instance.GetCurrentHubID() != -1)
                        {
                            startedToASyncLoadLevel = true;
                            PLServer.Instance.photonView.RPC("ServerSendClientWarpDestination", PhotonTargets.MasterClient, new object[0]);
                        }
                        // Waits until the local player has loaded a hub, meaning LoadedHubID is
                        // not -1.
                        if (startedToASyncLoadLevel && Instance.LocalPlayer != null && Instance.LocalPlayer.LoadedHubID != -1)
                        {
                            if (PLEncounterManager.Instance.GetCPEI() != null)
                            {
                                // If the ship is still warping, the client asks the master for the
                                // warp status and leaves the loop. It does not enter the game
                                // here, and it leaves the waiting flag set.
                                if (PLEncounterManager.Instance.PlayerShip.InWarp)
                                {
                                    if (Instance.IsInternalBuild)
                                    {
                                        Debug.Log("SendClientCurrentWarpStatus");
                                    }
                                    PLServer.Instance.photonView.RPC("SendClientCurrentWarpStatus", PhotonTargets.MasterClient, new object[0]);
                                    break;
                                }
                                if (Instance.IsInternalBuild)
                                {
                                    Debug.Log("EnterNewGame");
                                }
                                // Otherwise the client ends the warp on the current encounter
                                // instance, clears the waiting flag, and enters the game.
                                PLEncounterManager.Instance.GetCPEI().OnEndWarp();
                                PLLoader.Instance.IsWaitingOnNetwork = false;
                                PLGlobal.Instance.EnterNewGame();
                                break;
                            }
                            else if (Instance.IsInternalBuild)
                            {
                                Debug.Log("PLEncounterManager.Instance.GetCPEI() == null");
                            }
                        }
                    }
                }
            }
            // After 50 passes (about 5 s), missing the room or being outside it forces the counter
            // to maxLoops, so the failure path below runs at once.
            if (loops > 50 && (PhotonNetwork.room == null || !PhotonNetwork.room.isLocalClientInside))
            {
                Debug.Log("ClientWaitForHubIDAndLoadLevel failed! room is NULL or localClientIsntInRoom");
                loops = maxLoops;
                break;
            }
            yield return new WaitForSeconds(0.1f);
            loops++;
        }
        // Reached by timeout or by losing the room. The log records each step flag and the
        // player's verification. The waiting flag is then cleared and the game is left.
        if (loops >= maxLoops)
        {
            Debug.Log("ClientWaitForHubIDAndLoadLevel failed! Calling OnLeaveGame   \n askedForCurrentHubID:" + askedForCurrentHubID.ToString() + "\n startedToASyncLoadLevel" + startedToASyncLoadLevel.ToString() + "\n sentLoginMessage" + sentLoginMessage.ToString() + "\n sentStarmapRequest" + sentStarmapRequest.ToString());
            if (PhotonNetwork.player != null)
            {
                Debug.Log("PhotonNetwork.player.Verified: " + PhotonNetwork.player.Verified.ToString());
                Debug.Log("PhotonNetwork.player.SteamID: " + PhotonNetwork.player.SteamID.ToString());
            }
            PLLoader.Instance.IsWaitingOnNetwork = false;
            this.OnLeaveGame(true);
        }
        yield break;
    }
}
