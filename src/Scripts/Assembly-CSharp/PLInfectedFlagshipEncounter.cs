/*
 * Runs the infected flagship encounter. On load it sets an orange fog and a dark sky, then finds
 * the scene's fog, fighter spawners, fighter target and end-cinematic volume. Each frame it eases
 * the fog toward the viewed ship. On the master client, Update spawns at most two heavy infected
 * fighters per instance, seeded from a persisted count. Every 30 seconds it also tries to place an
 * infected crewmember near a crew pawn, out of the other crew's sight, up to 15 per instance.
 * Timeline events damage the player ship, teleport crew back aboard, or build a new sector and
 * warp the player ship into it; after the countdown starts, warping triggers the end cinematic
 * instead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Encounter for the infected flagship
/// 
/// </summary>
public class PLInfectedFlagshipEncounter : PLPersistantPlanetEncounterInstance
{
    /// <summary>
    /// Constructor
    /// </summary>
    public PLInfectedFlagshipEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 105;
        DisableShieldsInSector = false;

        SpaceAmbienceSFX = "sx_space_infected_ambience";
    }

    /// <summary>
    /// Increase visibility in here
    /// </summary>
    public override void InitGame(int inHubID)
    {
        base.InitGame(inHubID);

        RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
        m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[17];
        // Channels are given on a 0–255 scale and divided by 255, so 248/255 ≈ 0.97 red and
        // 126/255 ≈ 0.49 green.
        this.m_FogColor = new Color(248.0f / 255, 126.0f / 255, 0f / 255);
        this.m_FogColor2 = new Color(225.0f / 255, 70.0f / 255, 25.0f / 255);
        m_FogAmt = 3f;
        m_FogMaxAmt = 0.93f;
        m_FogMultiplier = 2f;
        m_DirFog1Scale = 1.09f;

        // The exterior light is tinted only when a current game and its exterior light both exist,
        // so a scene without one is left unchanged.
        if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
        {
            PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = m_FogColor;
        }
    }

    /// <summary>
    /// Create some objects
    /// </summary>
    public override void InitGameCustomLoadFunction(int data0, int data1)
    {
        base.InitGameCustomLoadFunction(data0, data1);

        // Update skips its whole fighter and fog block while this object is missing, so a scene
        // without it gets no fighters and no fog tracking.
        InfectedSpecialFog = UnityEngine.GameObject.Find("InfectedSpecialFog");
        InfectedFighterSpawner = UnityEngine.GameObject.Find("InfectedFighterSpawner");
        InfectedFighterSpawner2 = UnityEngine.GameObject.Find("InfectedFighterSpawner2");
        InfectedFighterTarget = UnityEngine.GameObject.Find("InfectedFighterTarget");

        // When EndCinematic is absent, EndCinematicVolume stays null.
        UnityEngine.GameObject endCinematic = UnityEngine.GameObject.Find("EndCinematic");
        if (endCinematic != null)
        {
            EndCinematicVolume = endCinematic.GetComponent<PLCinematicVolume>();
        }
    }

    /// <summary>
    /// Flies the players out of the encounter
    /// </summary>
    public void LoadExecute_JumpFromFlagship(int data0, int data1)
    {
        int destSector = -1;

        // Returns before any sector is created, so without a server nothing is added or sent.
        if (PLServer.Instance == null)
            return;

        // A result of -1 means no free number; destSector then stays -1 and the warp below is
        // skipped.
        int freeSectorNumber = PLGlobal.Instance.Galaxy.GetMinimumFreeSectorNumber();

        if (freeSectorNumber != -1)
        {
            PLSectorInfo sectorInfo = new PLSectorInfo();
            sectorInfo.Discovered = false;
            sectorInfo.Visited = false;
            sectorInfo.VisualIndication = ESectorVisualIndication.NONE;
            PLGlobal.Instance.Galaxy.AllSectorInfos.Add(freeSectorNumber, sectorInfo);
            sectorInfo.ID = freeSectorNumber;

            //Sectors by default are very far away
            sectorInfo.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref sectorInfo, sectorInfo.ID);
            sectorInfo.FactionStrength = 0.5f;
            // The distance argument is drawn uniformly from 1 to 3.
            sectorInfo.Position = PLServer.GetSectorPositionAtDistance(UnityEngine.Random.Range(1f, 3f));
            sectorInfo.MySPI.Faction = 2;
            sectorInfo.Name = freeSectorNumber.ToString();

            //Update for client
            PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[] { PLServer.StarmapDataFromSector(sectorInfo), sectorInfo.Position });
            PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[] { sectorInfo.ID, sectorInfo.Name });

            destSector = freeSectorNumber;
        }

        //Warp Players 
        if (destSector != -1 && PLEncounterManager.Instance.PlayerShip != null)
        {
            // Sent to All so the master's own ship warps through the same RPC path as the clients'
            // copies.
            PLServer.Instance.photonView.RPC("NetworkBeginWarp_NoPickupMissions", PhotonTargets.All, new object[] { PLEncounterManager.Instance.PlayerShip.ShipID, destSector, PLServer.Instance.GetEstimatedServerMs(), -1 });
        }
    }

    public override void HandleBasicTimelineEvent(string eventName)
    {
        base.HandleBasicTimelineEvent(eventName);

        // Events are compared as exact strings, and unknown names only reach the base handler.
        if (eventName == "WarpFromFlagship")
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Only the master queues the jump, so one new sector is built and one warp is
                // sent, not one per client.
                PLLoader.Instance.LoadThis(new PLLoadRequest(LoadExecute_JumpFromFlagship, 0, 0));
            }
        }
        else if (eventName == "HurtPlayershipIfNecessary")
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Damage applies only once the countdown has completed; if it is missing or still
                // running, the ship is untouched.
                if (PLForsakenFlagshipCountdown.Instance != null && PLForsakenFlagshipCountdown.Instance.IsCountdownCompleted())
                {
                    if (PLEncounterManager.Instance.PlayerShip.MyHull != null)
                    {
                        // Hull is cut to a quarter of its current value, e.g. 800 becomes 200;
                        // shields below are emptied outright.
                        PLEncounterManager.Instance.PlayerShip.MyHull.Current *= 0.25f;
                    }

                    if (PLEncounterManager.Instance.PlayerShip.MyShieldGenerator != null)
                    {
                        PLEncounterManager.Instance.PlayerShip.MyShieldGenerator.Current = 0f;
                    }
                }
            }
        }
        else if (eventName == "TeleportPlayersToShip")
        {
            if (PhotonNetwork.isMasterClient)
            {
                foreach (PLPlayer player in PLServer.Instance.AllPlayers)
                {
                    if (player != null && player.TeamID == 0 && player.MyCurrentTLI != null)
                    {
                        // Crew members whose location has no ship, or is not the player ship, are
                        // sent to the player ship's sub-hub; those already aboard stay put.
                        if (player.MyCurrentTLI.MyShipInfo == null || !player.MyCurrentTLI.MyShipInfo.GetIsPlayerShip())
                        {
                            player.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, new object[] { PLEncounterManager.Instance.PlayerShip.MyTLI.SubHubID,0 });
                            player.OnPlanet = false;
                        }
                    }
                }
            }
        }
    }

    public override void HandleActivateWarpDrive(int shipID, int warpTargetID, int playerID)
    {
        // Before the countdown starts, warping behaves normally. Afterwards every warp attempt is
        // redirected to the end cinematic.
        if (!PLForsakenFlagshipCountdown.Instance.HasCountdownBeenStarted())
        {
            base.HandleActivateWarpDrive(shipID, warpTargetID, playerID);
        }
        else
        {
            // The trigger RPC is sent only while the volume is untriggered, so repeated warp
            // attempts don't replay the cinematic.
            if (!EndCinematicVolume.GetIsTriggered())
            {
                EndCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
            }
        }
    }

    /// <summary>
    /// Update player ship FoW
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (InfectedSpecialFog != null && PlayerInEncounter)
        {
            PLShipInfoBase shipInfoBase = null;

            // Without a viewed pawn the fog follows the player ship; otherwise it follows the
            // pawn's current ship, which may be null and is checked before use.
            if (PLNetworkManager.Instance.ViewedPawn == null)
            {
                shipInfoBase = PLEncounterManager.Instance.PlayerShip;
            }
            else
            {
                shipInfoBase = PLNetworkManager.Instance.ViewedPawn.CurrentShip;
            }

            // Spawning waits until the player has been in the encounter for more than 2 seconds,
            // and runs only on the master.
            if (PhotonNetwork.isMasterClient && this.TimePlayerInEncounter > 2f)
            {
                // The persisted count is read once per instance. Later changes to the stored value
                // don't update SpawnedFighterCount, which only grows as fighters spawn.
                if (!setupSpawnedFighterCount)
                {
                    setupSpawnedFighterCount = true;

                    if (MyPersistantData.MiscPersistantData.ContainsKey("InfectedFlagshipEncounter_SpawnedFighterCount"))
                    {
                        // Persistent values are stored as strings, so the count is parsed back to
                        // an int.
                        SpawnedFighterCount = int.Parse((string)MyPersistantData.MiscPersistantData["InfectedFlagshipEncounter_SpawnedFighterCount"]);
                    }
                    else
                    {
                        MyPersistantData.MiscPersistantData.Add("InfectedFlagshipEncounter_SpawnedFighterCount", 0.ToString());
                    }
                }

                foreach (PLShipInfoBase shipInfo in CreatedShipInfos)
                {
                    // for clarity not finding the ship is enough to prove it's been destroyed
                    if (shipInfo == null || shipInfo.HasBeenDestroyed)
                    {
                        // Each null or destroyed fighter adds one to the stored count. Removing
                        // them right after keeps each loss from being counted twice. On a later
                        // visit, two stored losses mean no new fighters.
                        MyPersistantData.MiscPersistantData["InfectedFlagshipEncounter_SpawnedFighterCount"] = (int.Parse((string)MyPersistantData.MiscPersistantData["InfectedFlagshipEncounter_SpawnedFighterCount"]) + 1).ToString();
                    }
                }

                CreatedShipInfos.RemoveAll(item => item == null || item.HasBeenDestroyed);

                // Attempts happen at most every 2 seconds while fewer than two fighters have
                // spawned.
                if (this.SpawnedFighterCount < 2 && UnityEngine.Time.time - this.LastSpawnedFighterTimeAttempt > 2f)
                {
                    this.LastSpawnedFighterTimeAttempt = UnityEngine.Time.time;

                    // The first fighter spawns on the first attempt; the second spawns with 8%
                    // chance per attempt, about 12.5 attempts (≈25 s) on average.
                    if (UnityEngine.Random.value < 0.08f || this.SpawnedFighterCount < 1)
                    {
                        UnityEngine.GameObject newFighter;

                        // Range(0, 20) yields 0–19, so values 0–9 pick the first spawner: an even
                        // split.
                        if (UnityEngine.Random.Range(0, 20) < 10)
                        {
                            newFighter = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedFighter_Heavy", this.InfectedFighterSpawner.transform.position + UnityEngine.Random.onUnitSphere * 50f, UnityEngine.Quaternion.identity, 0);
                        }
                        else
                        {
                            // Same prefab as the other branch; only the spawner position differs,
                            // each jittered by a random point up to 50 units away.
                            newFighter = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedFighter_Heavy", this.InfectedFighterSpawner2.transform.position + UnityEngine.Random.onUnitSphere * 50f, UnityEngine.Quaternion.identity, 0);
                        }

                        newFighter.GetComponent<PLFlightAI>().TargetObjectToFlyTo = this.InfectedFighterTarget;

                        PLShipInfoBase spawnedShipInfo = newFighter.GetComponent<PLShipInfoBase>();
                        // The ship takes the next server space target ID, and the shared counter
                        // advances.
                        spawnedShipInfo.SetShipID(PLServer.ServerSpaceTargetIDCounter++);
                        spawnedShipInfo.TeamID = 1;
                        this.SpawnedFighterCount++;
                        CreatedShipInfos.Add(spawnedShipInfo);
                    }
                }
            }

            if (shipInfoBase != null && shipInfoBase.Exterior != null)
            {
                // Lerp by deltaTime closes that fraction of the gap each frame, e.g. about 1/60 at
                // 60 fps, so the fog trails the ship smoothly.
                this.InfectedSpecialFog.transform.position = UnityEngine.Vector3.Lerp(this.InfectedSpecialFog.transform.position, shipInfoBase.Exterior.transform.position, UnityEngine.Time.deltaTime);
            }
        }

        if (PlayerInEncounter && PhotonNetwork.isMasterClient)
        {
            // The timestamp is refreshed only while the total is under 15, so after the cap the
            // check is skipped with no further spawn attempts.
            if (UnityEngine.Time.time - this.LastAttemptedSpawnExtraInfectedTime > 30f)
            {
                if (NumberOfSpawnedExtraEnemiesTotal < 15)
                {
                    this.LastAttemptedSpawnExtraInfectedTime = UnityEngine.Time.time;

                    if (PLNetworkManager.Instance.CurrentGame != null)
                    {
                        // Only crew whose current location is this component are candidates;
                        // without it no one spawns.
                        PLTeleportationLocationInstance location = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();

                        if (location != null)
                        {
                            PLPawn playerToUse = null;

                            foreach (PLPlayer player in PLServer.Instance.AllPlayers)
                            {
                                if (player != null && player.TeamID == 0 && player.MyCurrentTLI == location)
                                {
                                    if (player.GetPawn() != null)
                                    {
                                        if (playerToUse == null)
                                        {
                                            playerToUse = player.GetPawn();
                                        }
                                        else
                                        {
                                            // Each later candidate replaces the current one with
                                            // 50% chance, so later players are favoured. With
                                            // three players the odds are 25%, 25% and 50%.
                                            if (UnityEngine.Random.value < 0.5f)
                                            {
                                                playerToUse = player.GetPawn();
                                            }
                                        }
                                    }
                                }
                            }

                            if (playerToUse != null)
                            {
                                // Projecting onto the horizontal plane gives a flat random
                                // direction, possibly shorter than 1. Scaled by 10–30, that is a
                                // sideways offset of at most 30 units from the pawn.
                                UnityEngine.Vector3 spawnLocation = playerToUse.transform.position + UnityEngine.Vector3.ProjectOnPlane(UnityEngine.Random.onUnitSphere, UnityEngine.Vector3.up) * UnityEngine.Random.Range(10f, 30f);

                                // The offset point is snapped to the nearest position on the
                                // chosen player's pathfinding graph, so the spawn lands on
                                // walkable ground.
                                Pathfinding.NNInfoInternal closestPoint = ((Pathfinding.NavGraph)PLPathfinder.GetInstance().GetPGEforPlayer(playerToUse.GetPlayer(), false).Graph).GetNearest(spawnLocation);

                                bool canSeeThem = false;

                                // Check they're not visible to anyone else
                                foreach (PLPlayer player in PLServer.Instance.AllPlayers)
                                {
                                    if (player != null && player.TeamID == 0 && player.MyCurrentTLI == location)
                                    {
                                        // The chosen pawn itself is excluded, so only other crew
                                        // can block the spawn.
                                        if (player.GetPawn() != null && player.GetPawn() != playerToUse)
                                        {
                                            // A positive dot product means the spawn point lies in
                                            // the front half of that player's view direction.
                                            if (UnityEngine.Vector3.Dot(player.GetPawn().VerticalMouseLook.transform.forward, (spawnLocation - player.GetPawn().transform.position).normalized) > 0f)
                                            {
                                                // Line of sight is tested from one unit above the
                                                // snapped point to the chosen pawn's position.
                                                if (PLGlobal.LineOfSight(closestPoint.clampedPosition + UnityEngine.Vector3.up, playerToUse.transform.position, true, false, 0.16f))
                                                {
                                                    canSeeThem = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (!canSeeThem)
                                {
                                    if (this.spawnTransformForExtraInfected == null)
                                    {
                                        // A single transform is created on first use and reused
                                        // for every later spawn.
                                        this.spawnTransformForExtraInfected = new UnityEngine.GameObject("SpawnTransform").transform;
                                    }

                                    this.spawnTransformForExtraInfected.transform.position = closestPoint.clampedPosition + UnityEngine.Vector3.up;

                                    PLSpawner.DoSpawnStatic(PLEncounterManager.Instance.GetCPEI(), "InfectedCrewmember", this.spawnTransformForExtraInfected, null, location, playerToUse.MyInterior, null);
                                    // Counted only when a spawn was actually requested; blocked
                                    // attempts still wait the next 30 seconds.
                                    NumberOfSpawnedExtraEnemiesTotal++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private UnityEngine.GameObject InfectedSpecialFog;
    private UnityEngine.GameObject InfectedFighterSpawner;
    private UnityEngine.GameObject InfectedFighterSpawner2;
    private UnityEngine.GameObject InfectedFighterTarget;
    /// <summary>
    /// Time of the last fighter spawn attempt, used for the 2-second spacing.
    /// </summary>
    private float LastSpawnedFighterTimeAttempt;
    /// <summary>
    /// Fighters spawned in this instance, seeded once from persistent data; spawning stops at 2.
    /// </summary>
    private int SpawnedFighterCount = 0;
    private bool WarpDriveActivationInProgress = false;
    private PLCinematicVolume EndCinematicVolume;
    private float LastAttemptedSpawnExtraInfectedTime;
    private UnityEngine.Transform spawnTransformForExtraInfected;
    /// <summary>
    /// Extra crewmembers spawned in this instance, capped at 15; it is not persisted.
    /// </summary>
    private int NumberOfSpawnedExtraEnemiesTotal;
    private bool setupSpawnedFighterCount;
    /// <summary>
    /// Live fighters spawned here. Entries are removed once null or destroyed, after their loss is
    /// added to the stored count.
    /// </summary>
    private List<PLShipInfoBase> CreatedShipInfos = new List<PLShipInfoBase>();
}
