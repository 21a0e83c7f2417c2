/*
 * Runs a wave-based combat arena. Crew pawns are placed at a start point, and the master client
 * steps through the waves of one Arena entry, spawning creatures or bandit bot players at spawn
 * points and moving on once every spawned enemy is dead. Each wave raises one obstacle layout out
 * of the ground and sinks the others, switching their colliders and navmesh pieces on only once
 * they are in place. Update runs every frame on every client, but wave advance, arena end and bot
 * cleanup happen only on the master, which streams the arena state to clients through
 * OnPhotonSerializeView. Finishing the last wave records the cleared arena in persistent encounter
 * data, plays win particles for 20 seconds and moves surviving participants to the exit point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLBurrowArena : PLMonoBehaviour
{
    /// <summary>
    /// Seconds since the current wave began, or since the arena started before its first wave;
    /// StartArena_NoCredits, NextWave, arena end and CompleteArena reset it to 0.
    /// </summary>
    public float GetWaveTimer()
    {
        return this.WaveLifetime;
    }

    /// <summary>
    /// Highest arena index recorded as cleared, -1 until one is cleared; Update restores it from
    /// persistent data and writes it back.
    /// </summary>
    public int GetArenaIDCleared()
    {
        return this.ArenaIDCleared;
    }

    /// <summary>
    /// Obstacle layouts start sunk and inert; Update later raises the one tied to the current wave
    /// and moves the others back down.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.WaveID = -1;
        foreach (PLBurrowArena.ObstacleLayout obstacleLayout in this.ObstacleLayouts)
        {
            // DefaultPos is the raised, in-play position; every other target Update uses for this
            // layout is 50 units below it.
            obstacleLayout.DefaultPos = obstacleLayout.Root.transform.position;
            obstacleLayout.Root.transform.position -= new Vector3(0f, 50f, 0f);
            obstacleLayout.Colliders = obstacleLayout.Root.GetComponentsInChildren<Collider>();
            obstacleLayout.Cuts = obstacleLayout.Root.GetComponentsInChildren<Pathfinding.NavmeshCut>();
            obstacleLayout.Adds = obstacleLayout.Root.GetComponentsInChildren<Pathfinding.NavmeshAdd>();
            // The root stays active while hidden below ground; its colliders are switched off
            // instead, so the sunk obstacles block nothing.
            obstacleLayout.Root.gameObject.SetActive(true);
            foreach (Collider collider in obstacleLayout.Colliders)
            {
                collider.enabled = false;
            }
        }
        // Emission modules are cached once so Update can switch emission on and off each frame.
        this.WinPSs_Emms = new ParticleSystem.EmissionModule[this.WinPSs.Length];
        for (int i = 0; i < this.WinPSs.Length; i++)
        {
            this.WinPSs_Emms[i] = this.WinPSs[i].emission;
        }
        if (this.PlayerLockedPS != null)
        {
            this.PlayerLockedPS_Emm = this.PlayerLockedPS.emission;
        }
        // The platform's starting color is the rest color that the pulse in Update fades back to.
        this.DefaultPlatformColor = this.PlayerStartPlatform.material.color;
        this.StartPlatformColor = this.DefaultPlatformColor;
    }

    /// <summary>
    /// On the master the win effect is timed locally: true for 20 seconds after CompleteArena sets
    /// Server_TimeWinPSStarted, and false before any win because that field starts at
    /// float.MinValue. Clients use the flag received in OnPhotonSerializeView.
    /// </summary>
    private bool IsWinPSActive()
    {
        if (PhotonNetwork.isMasterClient)
        {
            return Time.time - this.Server_TimeWinPSStarted < 20f;
        }
        return this.Client_IsWinPSActive;
    }

    /// <summary>
    /// Paid entry: runs only when the crew holds at least 100 credits and does nothing otherwise;
    /// the credit change happens before StartArena_NoCredits places the players.
    /// </summary>
    [PunRPC]
    public void StartArena(int inArenaID)
    {
        if (PLServer.Instance.CurrentCrewCredits >= 100)
        {
            PLServer.Instance.SpentCredits(100);
            PLServer instance = PLServer.Instance;
            int currentCrewCredits = instance.CurrentCrewCredits;
            instance.CurrentCrewCredits = currentCrewCredits - 100;
            this.StartArena_NoCredits(inArenaID);
        }
    }

    /// <summary>
    /// Resets wave state with WaveID -1, so the first NextWave call from Update makes it 0; Update
    /// starts that wave once more than 5 seconds pass with no spawned enemies and no spawning in
    /// progress. Each crew (team 0) player with a pawn is flagged SpawnedInArena, which Update and
    /// CompleteArena use to tell participants apart, and is moved to the start point.
    /// </summary>
    [PunRPC]
    public void StartArena_NoCredits(int inArenaID)
    {
        this.WaveID = -1;
        this.ArenaID = inArenaID;
        this.WaveLifetime = 0f;
        this.ArenaIsActive = true;
        using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                PLPlayer plplayer = enumerator.Current;
                if (plplayer != null && plplayer.TeamID == 0 && plplayer.GetPawn() != null)
                {
                    plplayer.GetPawn().SpawnedInArena = true;
                    this.MovePlayerPawnToArenaStart(plplayer.GetPawn());
                }
            }
        }
        // Only the master broadcasts the welcome warning, so it appears once even when this RPC
        // runs on every client.
        if (PhotonNetwork.isMasterClient)
        {
            PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[] { "WELCOME TO THE ARENA!", Color.red, 0, "ARENA" });
        }
    }

    /// <summary>
    /// Finds a free spot near PlayerSpawnLoc and moves the pawn there, teleporting it to the
    /// arena's sub-hub first when it is elsewhere. The spot is searched on the pathfinding graph of
    /// the spawn point's teleport location, falling back to the current game's own location when
    /// the spawn point sits under none.
    /// </summary>
    private void MovePlayerPawnToArenaStart(PLPawn pawn)
    {
        Transform playerSpawnLoc = this.PlayerSpawnLoc;
        bool flag = false;
        Vector3 insidePos = playerSpawnLoc.position;
        PLTeleportationLocationInstance targetTLI = playerSpawnLoc.GetComponentInParent<PLTeleportationLocationInstance>();
        if (targetTLI == null)
        {
            targetTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
        }
        PLPathfinderGraphEntity pathfinderGraphForTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(targetTLI, playerSpawnLoc);
        // Shared constraint: only walkable nodes count as nearest-node results.
        this.myPGEConstraint.constrainWalkability = true;
        this.myPGEConstraint.walkable = true;
        // Up to 200 tries with a growing radius: try i samples a distance between 0.8 and 0.8 +
        // i*0.035, so try 0 is exactly 0.8 units out and try 199 can reach about 7.77 units.
        for (int i = 0; i < 200; i++)
        {
            Vector3 randomDirXZ = UnityEngine.Random.onUnitSphere;
            // Scaling y by 0.2 before normalizing keeps the offset mostly horizontal.
            randomDirXZ.Scale(new Vector3(1f, 0.2f, 1f));
            randomDirXZ.Normalize();
            insidePos = playerSpawnLoc.position + randomDirXZ * (0.8f + UnityEngine.Random.Range(0f, (float)i * 0.035f));
            this.myPGEConstraint.constrainDistance = true;
            // Snaps the sample onto the nearest walkable graph node; the added unit of height
            // lifts the pawn above the floor.
            insidePos = pathfinderGraphForTransform.Graph.GetNearest(insidePos, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pathfinderGraphForTransform)).clampedPosition;
            insidePos += Vector3.up * 1f;
            bool flag2 = true;
            using (List<PLPawnBase>.Enumerator enumerator = PLGameStatic.Instance.AllPawnBases.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLPawnBase plpawnBase = enumerator.Current;
                    // The spot is rejected if any other living pawn in the same teleport location
                    // stands within 2 units (squared distance under 4); the pawn being moved is
                    // ignored.
                    if (plpawnBase != null && plpawnBase.MyCurrentTLI == targetTLI && !plpawnBase.IsDead && plpawnBase != pawn && Vector3.SqrMagnitude(plpawnBase.transform.position - insidePos) < 4f)
                    {
                        flag2 = false;
                        break;
                    }
                }
            }
            if (flag2)
            {
                flag = true;
                break;
            }
        }
        // When all 200 tries are blocked, the pawn stays where it is and no interior is set.
        if (!flag)
        {
            Debug.Log("MovePlayerPawnToArenaStart failed!");
            return;
        }
        // The teleport is sent by RPC to the other clients and also called locally, so it runs on
        // this client as well.
        if (pawn.GetPlayer().MyCurrentTLI != targetTLI)
        {
            pawn.GetPlayer().photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.Others, new object[]
            {
                targetTLI.SubHubID,
                0
            });
            pawn.GetPlayer().NetworkTeleportToSubHub(targetTLI.SubHubID, 0);
        }
        // Pawns already in the arena location and within 5 units of the spot are left alone. Human
        // players are moved by their owning client through the ClientMovePawnToLoc RPC; bots, and
        // players with no Photon player, are moved here directly.
        if (pawn.GetPlayer().MyCurrentTLI != targetTLI || Vector3.Distance(pawn.transform.position, insidePos) > 5f)
        {
            if (!pawn.GetPlayer().IsBot && pawn.GetPlayer().GetPhotonPlayer() != null)
            {
                this.photonView.RPC("ClientMovePawnToLoc", pawn.GetPlayer().GetPhotonPlayer(), new object[] { pawn.CombatTargetID, insidePos });
            }
            else
            {
                this.DelayedMovePos(pawn.CombatTargetID, insidePos);
            }
        }
        // Every client is told the pawn's interior, -1 when ArenaInterior is unset.
        pawn.GetPlayer().photonView.RPC("SetInterior", PhotonTargets.All, new object[] { (this.ArenaInterior != null) ? this.ArenaInterior.InteriorID : -1 });
    }

    /// <summary>
    /// Runs on the owning client and queues the move through PLLoader rather than moving the pawn
    /// at once.
    /// </summary>
    [PunRPC]
    public void ClientMovePawnToLoc(int pawnBaseID, Vector3 pos)
    {
        PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion2(this.DelayedMovePos), pawnBaseID, pos));
    }

    /// <summary>
    /// Moves the pawn found by its combat ID to pos; unknown IDs are ignored. CurrentShip is
    /// cleared before the move.
    /// </summary>
    private void DelayedMovePos(int pawnBaseID, Vector3 pos)
    {
        PLPawnBase pawnBaseWithID = PLServer.GetPawnBaseWithID(pawnBaseID);
        if (pawnBaseWithID != null)
        {
            pawnBaseWithID.CurrentShip = null;
            PLPawn plpawn = pawnBaseWithID as PLPawn;
            if (plpawn != null)
            {
                plpawn.transform.position = pos;
                plpawn.OnTeleport();
                // For a pawn whose player has a bot, the bot's AI target is set to the new spot
                // and its teleport location reset, so the bot works from where it now stands.
                if (plpawn.GetPlayer() != null && plpawn.GetPlayer().MyBot != null)
                {
                    plpawn.GetPlayer().MyBot.AI_TargetPos = pos;
                    plpawn.GetPlayer().MyBot.AI_TargetPos_Raw = plpawn.GetPlayer().MyBot.AI_TargetPos;
                    plpawn.GetPlayer().MyBot.ResetTLI();
                    return;
                }
            }
            else
            {
                // Pawn bases that are not PLPawn only get their position set.
                pawnBaseWithID.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Per frame on every client: persistent data sync, win effects, wave flow on the master,
    /// participant list and movement lock, platform color, bot player cleanup on the master, then
    /// obstacle motion.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (this.MyPEI != null)
        {
            // On the first frame with a persistent encounter, the stored cleared index is read
            // once; the key is created as -1 when absent and reset to -1 when its value does not
            // parse as an integer.
            if (!this.initCompletedPEI)
            {
                this.initCompletedPEI = true;
                if (!this.MyPEI.MyPersistantData.MiscPersistantData.ContainsKey("BurrowArena_ArenaIDCleared"))
                {
                    this.MyPEI.MyPersistantData.MiscPersistantData["BurrowArena_ArenaIDCleared"] = (-1).ToString();
                }
                int arenaIDCleared;
                if (int.TryParse(this.MyPEI.MyPersistantData.MiscPersistantData["BurrowArena_ArenaIDCleared"], out arenaIDCleared))
                {
                    this.ArenaIDCleared = arenaIDCleared;
                }
                else
                {
                    this.MyPEI.MyPersistantData.MiscPersistantData["BurrowArena_ArenaIDCleared"] = (-1).ToString();
                    this.ArenaIDCleared = -1;
                }
            }
            // Written back every frame, so a new ArenaIDCleared from CompleteArena is persisted.
            // ArenaID is raised to at least the cleared index, e.g. cleared 1 with ArenaID 0 gives
            // ArenaID 1.
            this.MyPEI.MyPersistantData.MiscPersistantData["BurrowArena_ArenaIDCleared"] = this.ArenaIDCleared.ToString();
            this.ArenaID = Mathf.Max(this.ArenaIDCleared, this.ArenaID);
        }
        bool flag = this.IsWinPSActive();
        if (this.WinPSs_Emms != null)
        {
            for (int i = 0; i < this.WinPSs_Emms.Length; i++)
            {
                this.WinPSs_Emms[i].enabled = flag;
            }
        }
        // successSFX acts as an edge detector: it turns true on any frame the win effect is off,
        // so the confetti sound plays once each time the effect switches on, not every frame.
        if (flag && this.successSFX)
        {
            PLMusic.PostEvent("play_sx_planet_theburrow_arena_confetti_win", base.gameObject);
            this.successSFX = false;
        }
        else if (!flag)
        {
            this.successSFX = true;
        }
        if (this.ArenaIsActive)
        {
            this.WaveLifetime += Time.deltaTime;
            if (PhotonNetwork.isMasterClient)
            {
                // Dead or destroyed enemies drop out, so the count reaches zero once the wave is
                // beaten.
                this.SpawnedPawns.RemoveAll((PLPawnBase pawn) => pawn == null || pawn.IsDead);
                bool flag2 = true;
                // For the first second of a wave the arena is kept alive unconditionally; after
                // that it needs at least one living crew pawn flagged SpawnedInArena.
                if (this.WaveLifetime > 1f)
                {
                    flag2 = false;
                    using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            PLPlayer plplayer = enumerator.Current;
                            if (plplayer != null && plplayer.TeamID == 0 && plplayer.GetPawn() != null && plplayer.GetPawn().SpawnedInArena && !plplayer.GetPawn().IsDead)
                            {
                                flag2 = true;
                                break;
                            }
                        }
                    }
                }
                // No living participant is left: the arena ends without a win, with WaveID and
                // prevID back at -1.
                if (!flag2)
                {
                    this.ArenaIsActive = false;
                    this.WaveID = -1;
                    this.WaveLifetime = 0f;
                    this.prevID = -1;
                }
                else if (this.SpawnedPawns.Count == 0 && this.WaveLifetime > 5f && !this.WaveIsActivelySpawning)
                {
                    // Advancing requires no live enemies, more than 5 seconds since the wave
                    // started and a finished spawn coroutine. With 3 waves, WaveID goes -1, 0, 1,
                    // 2; at 2 the check 3 < 3 fails and the arena completes.
                    if (this.WaveID + 1 < this.Arenas[this.ArenaID].Waves.Count)
                    {
                        this.NextWave();
                    }
                    else
                    {
                        this.CompleteArena();
                    }
                }
            }
        }
        // Participants are collected from every crew player while the arena runs, and the list is
        // cleared once it stops.
        if (PLServer.Instance != null && this.ArenaIsActive)
        {
            using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLPlayer item = enumerator.Current;
                    if (item != null && item.TeamID == 0 && !this.ParticipantsSortedByScore.Contains(item))
                    {
                        this.ParticipantsSortedByScore.Add(item);
                    }
                }
            }
            // About one frame in a hundred, every spawned creature has its Alertness set to 2.
            if (UnityEngine.Random.Range(0, 100) == 0)
            {
                foreach (PLPawnBase plpawnBase in this.SpawnedPawns)
                {
                    if (plpawnBase != null)
                    {
                        PLCreature plcreature = plpawnBase as PLCreature;
                        if (plcreature != null)
                        {
                            plcreature.Alertness = 2f;
                        }
                    }
                }
            }
            // Players who left or changed team are pruned before sorting by score.
            this.ParticipantsSortedByScore.RemoveAll((PLPlayer player) => player == null || player.TeamID != 0);
            this.ParticipantsSortedByScore.Sort(new Comparison<PLPlayer>(PLBurrowArena.SortPlayersByScore));
            // During the first 7 seconds of each wave, arena pawns owned by this client are
            // flagged for no movement every frame, and the locked particle effect plays.
            bool flag3 = this.WaveLifetime < 7f;
            using (List<PLPlayer>.Enumerator enumerator = this.ParticipantsSortedByScore.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLPlayer plplayer2 = enumerator.Current;
                    if (plplayer2 != null && flag3 && plplayer2.GetPawn() != null && plplayer2.GetPawn().MyController != null && plplayer2.GetPawn().photonView.isMine && plplayer2.GetPawn().SpawnedInArena)
                    {
                        plplayer2.GetPawn().MyController.FlagNoMovementForShortTime();
                    }
                }
            }
            this.PlayerLockedPS_Emm.enabled = flag3;
        }
        else
        {
            this.PlayerLockedPS_Emm.enabled = false;
            if (this.ParticipantsSortedByScore.Count > 0)
            {
                this.ParticipantsSortedByScore.Clear();
            }
        }
        if (this.PlayerLockedPS_Emm.enabled)
        {
            // The cyan target swings between zero and full strength with Sin(Time.time*3); the
            // lerp factor is deltaTime clamped to 1, so the color eases toward the target instead
            // of jumping.
            this.StartPlatformColor = Color.Lerp(this.StartPlatformColor, Color.cyan * (0.5f + Mathf.Sin(Time.time * 3f) * 0.5f), Mathf.Clamp01(Time.deltaTime));
        }
        else
        {
            this.StartPlatformColor = Color.Lerp(this.StartPlatformColor, this.DefaultPlatformColor, Mathf.Clamp01(Time.deltaTime));
        }
        this.PlayerStartPlatform.material.SetColor("_Color", this.StartPlatformColor);
        // Once a second on the master, bandit bot players spawned here are destroyed when they are
        // older than 5 seconds and have no pawn. They are gathered first and removed afterwards so
        // SpawnedPlayers is not changed while it is being iterated.
        if (PhotonNetwork.isMasterClient && Time.time - this.LastPlayerDestroyCheckTime > 1f)
        {
            this.LastPlayerDestroyCheckTime = Time.time;
            List<PLPlayer> list = new List<PLPlayer>();
            foreach (PLPlayer plplayer3 in this.SpawnedPlayers)
            {
                if (plplayer3 != null && plplayer3.PlayerLifeTime > 5f && plplayer3.GetPawn() == null)
                {
                    list.Add(plplayer3);
                }
            }
            foreach (PLPlayer plplayer4 in list)
            {
                if (plplayer4 != null)
                {
                    PhotonNetwork.Destroy(plplayer4.gameObject);
                    this.SpawnedPlayers.Remove(plplayer4);
                }
            }
            list.Clear();
        }
        // Only the current wave's layout targets its DefaultPos, and every other layout targets 50
        // units below it; no layout is raised before the first wave or while the arena is
        // inactive.
        for (int j = 0; j < this.ObstacleLayouts.Count; j++)
        {
            bool flag4 = false;
            // Range checks keep ArenaID and WaveID inside the lists before indexing.
            if (this.ArenaIsActive && this.Arenas.Count > this.ArenaID && this.Arenas[this.ArenaID].Waves.Count > this.WaveID && this.WaveID != -1)
            {
                flag4 = (j == this.Arenas[this.ArenaID].Waves[this.WaveID].ObstacleLayoutID);
            }
            Vector3 target;
            if (flag4)
            {
                target = this.ObstacleLayouts[j].DefaultPos;
            }
            else
            {
                target = this.ObstacleLayouts[j].DefaultPos + new Vector3(0f, -50f, 0f);
            }
            float num = Vector3.SqrMagnitude(this.ObstacleLayouts[j].Root.transform.position - this.ObstacleLayouts[j].DefaultPos);
            float num2 = Vector3.SqrMagnitude(this.ObstacleLayouts[j].Root.transform.position - target);
            bool flag5 = false;
            // Colliders and navmesh cuts and adds come on only when this is the wave's layout and
            // it is within 1 unit of its raised position, so a rising obstacle blocks nothing
            // mid-motion and a sinking one stops blocking at once.
            if (flag4 && num < 1f)
            {
                flag5 = true;
            }
            foreach (Collider collider in this.ObstacleLayouts[j].Colliders)
            {
                collider.enabled = flag5;
            }
            foreach (Pathfinding.NavmeshCut navmeshCut in this.ObstacleLayouts[j].Cuts)
            {
                navmeshCut.enabled = flag5;
            }
            foreach (Pathfinding.NavmeshAdd navmeshAdd in this.ObstacleLayouts[j].Adds)
            {
                navmeshAdd.enabled = flag5;
            }
            float num3 = Mathf.Abs(this.ObstacleLayouts[j].Root.transform.position.y - target.y);
            // Speed scales with the remaining height: 0.2 of the gap, clamped to 0.1..1, times 8
            // units per second. A 50-unit gap moves at 8 u/s, a 2-unit gap at 3.2 u/s, anything
            // under half a unit at 0.8 u/s; the step is capped at the gap so it never overshoots.
            if (num3 > 0.01f)
            {
                float num4 = Mathf.Clamp(num3 * 0.2f, 0.1f, 1f);
                if (this.ObstacleLayouts[j].Root.transform.position.y > target.y)
                {
                    this.ObstacleLayouts[j].Root.transform.position -= Vector3.up * Mathf.Clamp(Time.deltaTime * 8f * num4, 0f, num3);
                }
                else
                {
                    this.ObstacleLayouts[j].Root.transform.position += Vector3.up * Mathf.Clamp(Time.deltaTime * 8f * num4, 0f, num3);
                }
            }
        }
    }

    /// <summary>
    /// Restarting the wave clock also restarts the 7-second movement lock in Update.
    /// WaveIsActivelySpawning stays true until RunWaveRoutine finishes, so Update cannot advance
    /// again mid-spawn. Every crew pawn still flagged SpawnedInArena is placed back at the start
    /// point.
    /// </summary>
    public void NextWave()
    {
        this.WaveID++;
        this.WaveLifetime = 0f;
        this.WaveIsActivelySpawning = true;
        base.StartCoroutine(this.RunWaveRoutine(this.Arenas[this.ArenaID].Waves[this.WaveID]));
        foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
        {
            if (plplayer != null && plplayer.TeamID == 0 && plplayer.GetPawn() != null && plplayer.GetPawn().SpawnedInArena)
            {
                this.MovePlayerPawnToArenaStart(plplayer.GetPawn());
            }
        }
    }

    /// <summary>
    /// Ends the arena as a win: ArenaID becomes the cleared index (persisted by Update), the
    /// 20-second win effect timer starts on this client, and living participants are moved out.
    /// </summary>
    public void CompleteArena()
    {
        this.ArenaIsActive = false;
        this.WaveID = 0;
        this.WaveLifetime = 0f;
        this.ArenaIDCleared = this.ArenaID;
        this.prevID = 0;
        this.Server_TimeWinPSStarted = Time.time;
        // Master-only rewards: in the desert hub sector, achievement 22 is unlocked for everyone
        // and a warning is broadcast. If WinObjective_OptionalScriptID is set, every mission
        // objective with that script name has its completed amount raised by one.
        if (PhotonNetwork.isMasterClient)
        {
            if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.DESERT_HUB)
            {
                PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 22 });
                PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[] { "YOU SURVIVED THE ARENA!", Color.red, 0, "ARENA" });
            }
            if (!string.IsNullOrEmpty(this.WinObjective_OptionalScriptID))
            {
                foreach (PLMissionBase plmissionBase in PLServer.Instance.AllMissions)
                {
                    if (plmissionBase != null)
                    {
                        foreach (PLMissionObjective plmissionObjective in plmissionBase.Objectives)
                        {
                            if (plmissionObjective != null && plmissionObjective.ScriptName == this.WinObjective_OptionalScriptID)
                            {
                                plmissionObjective.AmountCompleted++;
                            }
                        }
                    }
                }
            }
        }
        // Clearing arena 0 in the desert hub also adds 50000 crew credits.
        if (this.ArenaID == 0 && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.DESERT_HUB)
        {
            PLServer.Instance.CurrentCrewCredits += 50000;
        }
        // Living participants lose their SpawnedInArena flag and go to PlayerExitLoc with the same
        // sub-hub teleport and move routing as MovePlayerPawnToArenaStart, but with no search for
        // a free spot.
        foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
        {
            if (plplayer != null && plplayer.TeamID == 0 && plplayer.GetPawn() != null && plplayer.GetPawn().SpawnedInArena && !plplayer.GetPawn().IsDead)
            {
                plplayer.GetPawn().SpawnedInArena = false;
                PLTeleportationLocationInstance targetTLI = this.PlayerExitLoc.GetComponentInParent<PLTeleportationLocationInstance>();
                if (targetTLI == null)
                {
                    targetTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
                }
                if (plplayer.MyCurrentTLI != targetTLI)
                {
                    plplayer.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.Others, new object[]
                    {
                        targetTLI.SubHubID,
                        0
                    });
                    plplayer.NetworkTeleportToSubHub(targetTLI.SubHubID, 0);
                }
                if (plplayer.MyCurrentTLI != targetTLI || Vector3.Distance(plplayer.GetPawn().transform.position, this.PlayerExitLoc.position) > 5f)
                {
                    if (!plplayer.IsBot && plplayer.GetPhotonPlayer() != null)
                    {
                        this.photonView.RPC("ClientMovePawnToLoc", plplayer.GetPhotonPlayer(), new object[]
                        {
                            plplayer.GetPawn().CombatTargetID,
                            this.PlayerExitLoc.position
                        });
                    }
                    else
                    {
                        this.DelayedMovePos(plplayer.GetPawn().CombatTargetID, this.PlayerExitLoc.position);
                    }
                }
                // Sends -1 when PlayerExitInterior is unset.
                plplayer.photonView.RPC("SetInterior", PhotonTargets.All, new object[] { (this.PlayerExitInterior != null) ? this.PlayerExitInterior.InteriorID : -1 });
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort: higher ArenaScore first, and on equal scores the higher player ID
    /// first, so ties always sort the same way.
    /// </summary>
    public static int SortPlayersByScore(PLPlayer a, PLPlayer b)
    {
        if (a.ArenaScore != b.ArenaScore)
        {
            return b.ArenaScore.CompareTo(a.ArenaScore);
        }
        return b.GetPlayerID().CompareTo(a.GetPlayerID());
    }

    /// <summary>
    /// Spawns one enemy for a wave Spawn entry at a free spot near SpawnLocs[spawn.SpawnLoc], and
    /// returns without spawning when the arena is no longer active or no spot is found. Spawned
    /// pawns go into SpawnedPawns, which Update watches to decide when the wave is beaten.
    /// </summary>
    private void ImmediatelyHandleSpawnOperation(PLBurrowArena.Spawn spawn)
    {
        if (!this.ArenaIsActive)
        {
            return;
        }
        Transform transform = this.SpawnLocs[spawn.SpawnLoc];
        bool flag = false;
        Vector3 vector = transform.position;
        PLTeleportationLocationInstance targetTLI = transform.GetComponentInParent<PLTeleportationLocationInstance>();
        if (targetTLI == null)
        {
            targetTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
        }
        PLPathfinderGraphEntity pathfinderGraphForTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(targetTLI, transform);
        this.myPGEConstraint.constrainWalkability = true;
        this.myPGEConstraint.walkable = true;
        // Same search as the player placement but with 100 tries starting 1 unit out: try i
        // reaches up to 1 + i*0.035, about 4.47 units at try 99, and no pawn is exempt from the
        // 2-unit clearance check.
        for (int i = 0; i < 100; i++)
        {
            Vector3 randomDirXZ = UnityEngine.Random.onUnitSphere;
            randomDirXZ.Scale(new Vector3(1f, 0.2f, 1f));
            randomDirXZ.Normalize();
            vector = transform.position + randomDirXZ * (1f + UnityEngine.Random.Range(0f, (float)i * 0.035f));
            this.myPGEConstraint.constrainDistance = true;
            vector = pathfinderGraphForTransform.Graph.GetNearest(vector, PLBot.GetContraintForPGE(ref this.myPGEConstraint, pathfinderGraphForTransform)).clampedPosition;
            vector += Vector3.up * 1f;
            bool flag2 = true;
            using (List<PLPawnBase>.Enumerator enumerator = PLGameStatic.Instance.AllPawnBases.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLPawnBase plpawnBase = enumerator.Current;
                    if (plpawnBase != null && plpawnBase.MyCurrentTLI == targetTLI && !plpawnBase.IsDead && Vector3.SqrMagnitude(plpawnBase.transform.position - vector) < 4f)
                    {
                        flag2 = false;
                        break;
                    }
                }
            }
            if (flag2)
            {
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            return;
        }
        // Behavior types other than creature and bandit spawn nothing.
        PLBurrowArena.BehaviorType behavior = spawn.Behavior;
        if (behavior != PLBurrowArena.BehaviorType.E_CREATURE)
        {
            if (behavior != PLBurrowArena.BehaviorType.E_BANDIT)
            {
                return;
            }
            // Bandit path: a new networked bot player on team 1 is created with the lowest free
            // bot player ID, placed in the spawn point's sub-hub and interior, and given a
            // PLBanditBot with an attack range of 90. It is tracked in SpawnedPlayers for later
            // cleanup and in the current encounter instance's created players.
            int lowestAvailableBotPlayerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, 0, null);
            PLPlayer component = gameObject.GetComponent<PLPlayer>();
            this.SpawnedPlayers.Add(component);
            component.SetPlayerID(lowestAvailableBotPlayerID);
            component.gameObject.name = "Simple Combat Bot Player";
            component.IsBot = true;
            component.SetSubHubAndTTIID(targetTLI.SubHubID, 0);
            component.TeamID = 1;
            component.CurrentInterior = transform.GetComponentInParent<PLInterior>();
            component.MyBot = component.gameObject.AddComponent<PLBanditBot>();
            component.MyBot.AttackRange = 90f;
            component.MyBot.PlayerOwner = component;
            PLEncounterManager.Instance.GetCPEI().MyCreatedPlayers.Add(gameObject);
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(vector, component, spawn.PrefabName);
            // An empty VisibleName falls back to the name "Enemy".
            if (spawn.VisibleName == "")
            {
                component.SetPlayerName("Enemy");
            }
            else
            {
                component.SetPlayerName(spawn.VisibleName);
            }
            // OnPlanet is true only when the spawn point belongs to the game's own teleport
            // location.
            component.OnPlanet = (targetTLI == PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>());
            // One roll in 0..499 picks a single item: below 90 (18%), 90 to 119 (6%), 120 to 139
            // (4%), otherwise (72%). Each call takes a fresh ID from PawnInvItemIDCounter.
            int num = UnityEngine.Random.Range(0, 500);
            if (num < 90)
            {
                component.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 7, 0, 0, 1);
            }
            else if (num < 120)
            {
                component.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 0, 1);
            }
            else if (num < 140)
            {
                component.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 11, 0, 0, 1);
            }
            else
            {
                component.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 1, 1);
            }
            // Every bandit also receives these two items, whatever the roll.
            component.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, 2);
            component.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, 3);
            this.SpawnedPawns.Add(component.GetPawn());
            return;
        }
        // Creature path: the listed ant prefabs are swapped for their emerged variants. The swap
        // writes into the Spawn entry itself, so later spawns from the same entry already carry
        // the emerged name.
        if (spawn.PrefabName == "Ant_Drone")
        {
            spawn.PrefabName = "Ant_Drone_Emerged";
        }
        else if (spawn.PrefabName == "Ant_Drone_Glowing")
        {
            spawn.PrefabName = "Ant_Drone_Glowing_Emerged";
        }
        else if (spawn.PrefabName == "Ant_Ravager")
        {
            spawn.PrefabName = "Ant_Ravager_Emerged";
        }
        // The creature is created over the network, then reparented under the spawn point's
        // parent, with its position and rotation set again.
        GameObject gameObject2 = PhotonNetwork.Instantiate("NetworkPrefabs/" + spawn.PrefabName, vector, transform.rotation, 0, null);
        gameObject2.transform.parent = transform.parent;
        gameObject2.transform.position = vector;
        gameObject2.transform.rotation = transform.rotation;
        PLSpawner.SetupTarget(gameObject2, transform, null, targetTLI, null, null);
        this.SpawnedPawns.Add(gameObject2.GetComponent<PLPawnBase>());
    }

    /// <summary>
    /// Plays wave i's obstacle sounds only when WaveID has moved past prevID, then records WaveID,
    /// so each wave's sounds play once. Waves past 9 play nothing but still update prevID.
    /// </summary>
    private void playObstacleSFX(int i)
    {
        if (this.prevID < this.WaveID)
        {
            switch (i)
            {
                case 0:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_thornsrise", base.gameObject);
                    break;
                case 1:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_thornsrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_castlerising", base.gameObject);
                    break;
                case 2:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_stonewallrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_rocksrise", base.gameObject);
                    break;
                case 3:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_rocksrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_thornsrise", base.gameObject);
                    break;
                case 4:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_thornsrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_castlerising", base.gameObject);
                    break;
                case 5:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_stonewallrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_stonesrise", base.gameObject);
                    break;
                case 6:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_stonesrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_crystalspikesrise", base.gameObject);
                    break;
                case 7:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_crystalspikesrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_thornsrise", base.gameObject);
                    break;
                case 8:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_thornsrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_castlerising", base.gameObject);
                    break;
                case 9:
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_stonewallrecede", base.gameObject);
                    PLMusic.PostEvent("play_sx_planet_theburrow_arena_castlerising", base.gameObject);
                    break;
            }
            this.prevID = this.WaveID;
        }
    }

    /// <summary>
    /// Coroutine started by NextWave: after the obstacle sounds it waits 8 seconds in the desert
    /// hub sector and 3 elsewhere, then runs each Spawn entry in order. It ends by clearing
    /// WaveIsActivelySpawning, which Update requires before it advances.
    /// </summary>
    private IEnumerator RunWaveRoutine(PLBurrowArena.Wave inWave)
    {
        if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.DESERT_HUB)
        {
            this.playObstacleSFX(this.WaveID);
            yield return new WaitForSeconds(8f);
        }
        else
        {
            this.playObstacleSFX(this.WaveID);
            yield return new WaitForSeconds(3f);
        }
        foreach (PLBurrowArena.Spawn spawn in inWave.Spawns)
        {
            // The arena index is checked again for each entry because the coroutine spans many
            // frames.
            if (spawn != null && this.Arenas != null && this.Arenas.Count > this.ArenaID && this.ArenaID >= 0)
            {
                // SpeedMultiplier shortens timings: SpawnDelay 4 with a multiplier of 2 waits 2
                // seconds. A wait happens only when the effective time is above 0 and below 30
                // seconds, so 45 seconds at multiplier 1 gives no wait at all.
                float effDelay = spawn.SpawnDelay / this.Arenas[this.ArenaID].SpeedMultiplier;
                float effInterval = spawn.SpawnInterval / this.Arenas[this.ArenaID].SpeedMultiplier;
                if (effDelay > 0f && effDelay < 30f)
                {
                    yield return new WaitForSeconds(effDelay);
                }
                // The interval wait also follows the last spawn of an entry, before the next
                // entry's delay.
                for (int i = 0; i < spawn.SpawnCount; i++)
                {
                    this.ImmediatelyHandleSpawnOperation(spawn);
                    if (effInterval > 0f && effInterval < 30f)
                    {
                        yield return new WaitForSeconds(effInterval);
                    }
                }
            }
        }
        this.WaveIsActivelySpawning = false;
    }

    /// <summary>
    /// Photon state sync: the writer and the readers must use the same order, so any added field
    /// has to be sent and received at the same position. The participant list goes as a count
    /// followed by one player ID and SpawnedInArena flag per entry; null entries send -1 and false
    /// so the count still matches.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(this.ArenaIsActive);
            stream.SendNext(this.WaveID);
            stream.SendNext(this.ArenaID);
            stream.SendNext(this.WaveLifetime);
            stream.SendNext(this.WaveIsActivelySpawning);
            stream.SendNext(this.ArenaIDCleared);
            stream.SendNext(this.SpawnedPawns.Count);
            stream.SendNext(this.IsWinPSActive());
            stream.SendNext(this.ParticipantsSortedByScore.Count);
            using (List<PLPlayer>.Enumerator enumerator = this.ParticipantsSortedByScore.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLPlayer plplayer = enumerator.Current;
                    if (plplayer != null)
                    {
                        stream.SendNext(plplayer.GetPlayerID());
                        if (plplayer.GetPawn() != null)
                        {
                            stream.SendNext(plplayer.GetPawn().SpawnedInArena);
                        }
                        else
                        {
                            stream.SendNext(false);
                        }
                    }
                    else
                    {
                        stream.SendNext(-1);
                        stream.SendNext(false);
                    }
                }
                return;
            }
        }
        // Readers apply SpawnedInArena to the participants they find by ID; an entry whose player
        // is not found still consumes both values, which keeps the stream aligned.
        this.ArenaIsActive = (bool)stream.ReceiveNext();
        this.WaveID = (int)stream.ReceiveNext();
        this.ArenaID = (int)stream.ReceiveNext();
        this.WaveLifetime = (float)stream.ReceiveNext();
        this.WaveIsActivelySpawning = (bool)stream.ReceiveNext();
        this.ArenaIDCleared = (int)stream.ReceiveNext();
        // Clients receive the master's enemy count here rather than in SpawnedPawns.
        this.Client_SpawnedPawnsCount = (int)stream.ReceiveNext();
        this.Client_IsWinPSActive = (bool)stream.ReceiveNext();
        int num = (int)stream.ReceiveNext();
        for (int i = 0; i < num; i++)
        {
            int playerID = (int)stream.ReceiveNext();
            PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
            bool spawnedInArena = (bool)stream.ReceiveNext();
            if (playerFromPlayerID != null && playerFromPlayerID.GetPawn() != null)
            {
                playerFromPlayerID.GetPawn().SpawnedInArena = spawnedInArena;
            }
        }
    }

    /// <summary>
    /// Persistent encounter instance that stores the cleared arena index under
    /// BurrowArena_ArenaIDCleared; while it is null, nothing is loaded or saved.
    /// </summary>
    public PLPersistantEncounterInstance MyPEI;

    /// <summary>
    /// Set after the first load from MyPEI, so the stored value is parsed only once.
    /// </summary>
    private bool initCompletedPEI;

    /// <summary>
    /// True while the win effect is off; cleared when the confetti sound plays as the effect turns
    /// on.
    /// </summary>
    private bool successSFX;

    /// <summary>
    /// Enemy spawn points, indexed by Spawn.SpawnLoc.
    /// </summary>
    public Transform[] SpawnLocs;

    /// <summary>
    /// Same 50-unit depth that Start and Update use when sinking obstacle layouts.
    /// </summary>
    private const float Obstacle_yOffset = 50f;

    public Transform PlayerSpawnLoc;

    public Transform PlayerExitLoc;

    public PLInterior ArenaInterior;

    public PLInterior PlayerExitInterior;

    public string WinObjective_OptionalScriptID;

    /// <summary>
    /// Last wave whose obstacle sounds were played; -1 before any.
    /// </summary>
    private int prevID = -1;

    [HideInInspector]
    public int Client_SpawnedPawnsCount;

    [HideInInspector]
    public bool Client_IsWinPSActive;

    /// <summary>
    /// Arena configurations, indexed by ArenaID.
    /// </summary>
    public List<PLBurrowArena.Arena> Arenas = new List<PLBurrowArena.Arena>();

    /// <summary>
    /// Indexed by Wave.ObstacleLayoutID.
    /// </summary>
    public List<PLBurrowArena.ObstacleLayout> ObstacleLayouts = new List<PLBurrowArena.ObstacleLayout>();

    private int ArenaIDCleared = -1;

    private float LastPlayerDestroyCheckTime;

    /// <summary>
    /// Live enemies of the current wave on the master; Update prunes null and dead entries.
    /// </summary>
    [HideInInspector]
    public List<PLPawnBase> SpawnedPawns = new List<PLPawnBase>();

    /// <summary>
    /// Bandit bot players created by the master; Update destroys them once their pawn is gone.
    /// </summary>
    public List<PLPlayer> SpawnedPlayers = new List<PLPlayer>();

    /// <summary>
    /// Crew players in the arena, sorted each frame by SortPlayersByScore and streamed to clients.
    /// </summary>
    public List<PLPlayer> ParticipantsSortedByScore = new List<PLPlayer>();

    private Color StartPlatformColor;

    private Color DefaultPlatformColor;

    public MeshRenderer PlayerStartPlatform;

    public ParticleSystem PlayerLockedPS;

    private ParticleSystem.EmissionModule PlayerLockedPS_Emm;

    public ParticleSystem[] WinPSs;

    private ParticleSystem.EmissionModule[] WinPSs_Emms;

    /// <summary>
    /// Index into the current arena's Waves; -1 before the first wave.
    /// </summary>
    public int WaveID;

    public int ArenaID;

    /// <summary>
    /// True from NextWave until RunWaveRoutine has run every spawn.
    /// </summary>
    public bool WaveIsActivelySpawning;

    private float WaveLifetime;

    public bool ArenaIsActive;

    /// <summary>
    /// Time the last win began; the minimum start value keeps the win effect off until a first win.
    /// </summary>
    private float Server_TimeWinPSStarted = float.MinValue;

    /// <summary>
    /// Nearest-node constraint shared by both placement searches.
    /// </summary>
    private Pathfinding.NNConstraint myPGEConstraint = new Pathfinding.NNConstraint();

    /// <summary>
    /// Waves run in list order; SpeedMultiplier divides spawn delays and intervals, so a value of 2
    /// halves them.
    /// </summary>
    [Serializable]
    public class Arena
    {
        public Arena()
        {
        }

        public List<PLBurrowArena.Wave> Waves = new List<PLBurrowArena.Wave>();

        public float SpeedMultiplier = 1f;
    }

    [Serializable]
    public class Wave
    {
        public Wave()
        {
        }

        /// <summary>
        /// Index into ObstacleLayouts of the layout raised during this wave.
        /// </summary>
        public int ObstacleLayoutID;

        public List<PLBurrowArena.Spawn> Spawns = new List<PLBurrowArena.Spawn>();
    }

    /// <summary>
    /// A group of obstacles under Root that is raised for waves naming it; the hidden fields are
    /// filled in Start.
    /// </summary>
    [Serializable]
    public class ObstacleLayout
    {
        public ObstacleLayout()
        {
        }

        public Transform Root;

        [HideInInspector]
        public Vector3 DefaultPos;

        [HideInInspector]
        public Collider[] Colliders;

        [HideInInspector]
        public Pathfinding.NavmeshCut[] Cuts;

        [HideInInspector]
        public Pathfinding.NavmeshAdd[] Adds;
    }

    /// <summary>
    /// Selects the spawn path in ImmediatelyHandleSpawnOperation: a creature prefab or a bandit bot
    /// player.
    /// </summary>
    public enum BehaviorType
    {
        E_CREATURE,
        E_BANDIT
    }

    [Serializable]
    public class Spawn
    {
        public Spawn()
        {
        }

        public PLBurrowArena.BehaviorType Behavior;

        /// <summary>
        /// For creatures, the prefab name under NetworkPrefabs; for bandits, passed to
        /// SpawnSimpleCombatBotAtTransformForPlayer.
        /// </summary>
        public string PrefabName = "Ant_Drone";

        public string VisibleName = "";

        /// <summary>
        /// Index into SpawnLocs.
        /// </summary>
        public int SpawnLoc;

        /// <summary>
        /// Number of enemies this entry spawns in RunWaveRoutine.
        /// </summary>
        public int SpawnCount = 1;

        /// <summary>
        /// Seconds waited before this entry's first spawn, divided by the arena's SpeedMultiplier.
        /// </summary>
        public float SpawnDelay = 1f;

        /// <summary>
        /// Seconds waited after each spawn of this entry, divided by the arena's SpeedMultiplier.
        /// </summary>
        public float SpawnInterval = 1f;
    }
}
