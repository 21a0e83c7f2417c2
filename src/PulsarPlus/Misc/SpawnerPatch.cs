/*
 * Spawns enemies, bot players, mines and turrets at scene points, and keeps track of one spawned
 * enemy per spawner so it can be respawned after a delay. Each PLSpawner adds itself to the static
 * All list while enabled. On the master client, its Update makes the first spawn once players are
 * in its volume, then times how long the enemy has been gone and respawns it. Every spawn runs
 * through DoSpawnStatic, which picks a branch by spawn type, creates the object and links it back
 * through MySpawnedEnemy or the spawning combat target. Creature branches share SetupTarget, while
 * bot branches configure a PLPlayer by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A scene component: Unity drives OnEnable, OnDisable and Update, while DoSpawnStatic, SetupTarget
/// and the parameter lookups can also be called by other code, with or without a spawner instance.
/// </summary>
public class PLSpawner : MonoBehaviour
{
    /// <summary>
    /// Spawn type key that DoSpawn hands to DoSpawnStatic. It is compared case-insensitively
    /// against each branch name there. A value matching no branch spawns nothing beyond the
    /// teleport effect.
    /// </summary>
    public string Spawn;
    /// <summary>
    /// Only the "Bandit" branch reads this. It becomes that bot's display name unless it equals the
    /// empty string, in which case the bot is named "Bandit".
    /// </summary>
    public string VisibleName_Override;
    /// <summary>
    /// When false, Update returns right after the first-spawn step, so a destroyed enemy is never
    /// replaced.
    /// </summary>
    public bool ShouldRespawnEnemy;
    /// <summary>
    /// Optional trigger volume. When set, Update makes the first spawn only after a living team-0
    /// player is inside it, and every respawn also needs someone inside. When null, Update never
    /// makes the first spawn itself, and ShouldSpawnAtLevelLoad returns true.
    /// </summary>
    public PLAABB SpawnOnlyWhenPlayersInVolume;
    /// <summary>
    /// Fallback location for SetupTarget, used when no explicit location is passed in. Only
    /// SetupTarget reads it; bot and mine branches ignore it.
    /// </summary>
    public PLTeleportationLocationInstance OptionalTLI;
    /// <summary>
    /// Transform of the enemy this spawner currently owns, assigned by DoSpawnStatic or SetupTarget
    /// after a spawn. Unity's overloaded null check reports it as null once the object is
    /// destroyed, and Update's respawn timer depends on that.
    /// </summary>
    [HideInInspector]
    public Transform MySpawnedEnemy;
    /// <summary>
    /// Seconds counted on the master client while the setup flag is set and the enemy is missing.
    /// It resets to zero whenever the enemy exists and after each respawn attempt.
    /// </summary>
    private float TimeWithoutSpawnedEnemy;
    /// <summary>
    /// Turns true the first time Update sees a non-null MySpawnedEnemy and is never cleared here.
    /// Respawn timing only starts once a first spawn has really produced something.
    /// </summary>
    private bool HasSpawnedEnemyBeenSetup;

    /// <summary>
    /// Name/value pairs that tune single branches: gender, faction, race, elite, turret targeting,
    /// fire rate and melee damage. GetParameterValue matches names exactly, while the Bandit and
    /// infected branches lower-case names before comparing.
    /// </summary>
    [SerializeField]
    public List<SpawnParameter> Parameters = new List<SpawnParameter>();
    /// <summary>
    /// Base respawn delay in seconds. Update scales it down by chaos level and divides it by the
    /// galaxy respawn scalar before comparing it with TimeWithoutSpawnedEnemy.
    /// </summary>
    public float SpawnedEnemyRespawnTime_Seconds = 180f;
    /// <summary>
    /// A respawn is blocked while any team-0 pawn with a player is closer than this. Update
    /// compares squared distances, so 10 m becomes 100.
    /// </summary>
    public float SpawnedEnemyRespawn_NoPlayersWithinMeters = 10f;
    /// <summary>
    /// Shared registry of enabled spawners, kept in step with enable state by OnEnable and
    /// OnDisable.
    /// </summary>
    public static List<PLSpawner> All = new List<PLSpawner>();

    public bool GetHasSpawnedEnemyBeenSetup()
    {
        return HasSpawnedEnemyBeenSetup;
    }

    /// <summary>
    /// Returns true exactly when no trigger volume is assigned. Those are the spawners whose first
    /// spawn Update never performs.
    /// </summary>
    public bool ShouldSpawnAtLevelLoad()
    {
        return (UnityEngine.Object) SpawnOnlyWhenPlayersInVolume == (UnityEngine.Object) null;
    }

    private void OnEnable()
    {
        // While enabled, a spawner is listed in All; disabling it removes it, and re-enabling adds
        // it back.
        All.Add(this);
    }

    private void OnDisable()
    {
        All.Remove(this);
    }

    /// <summary>
    /// Scans every pawn and returns true at the first one that is non-null, not dead, owned by a
    /// player on team 0 and inside the volume. It returns false for an empty pawn list. The volume
    /// is used without a null check, so callers must make sure it is set, as both call sites in
    /// Update do.
    /// </summary>
    public bool IsAPlayerInsideSpawnVolume()
    {
        foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
        {
            if ((UnityEngine.Object) pawn != (UnityEngine.Object) null && !(bool) pawn.IsDead && (UnityEngine.Object) pawn.GetPlayer() != (UnityEngine.Object) null && (int) pawn.GetPlayer().TeamID == 0 && SpawnOnlyWhenPlayersInVolume.Contains(((Component) pawn).transform.position, 1f))
                return true;
        }
        return false;
    }

    private void Update()
    {
        // Other clients return at once, so spawning and respawn timing happen only on the master
        // client.
        if (!PhotonNetwork.isMasterClient)
            return;
        // First-spawn step. The flag turns true as soon as MySpawnedEnemy is non-null, whether
        // this call or another path set it.
        if (!HasSpawnedEnemyBeenSetup)
        {
            // Needs a volume, an active encounter instance, more than 5 seconds of player time in
            // that encounter, and someone inside the volume. If the spawn leaves MySpawnedEnemy
            // null, the flag stays false and the attempt repeats on the next frame while these
            // conditions still hold.
            if ((UnityEngine.Object) SpawnOnlyWhenPlayersInVolume != (UnityEngine.Object) null && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().GetTimePlayerInEncounter() > 5f && IsAPlayerInsideSpawnVolume())
                DoSpawn(PLEncounterManager.Instance.GetCPEI());
            if ((UnityEngine.Object) MySpawnedEnemy != (UnityEngine.Object) null)
                HasSpawnedEnemyBeenSetup = true;
        }
        // With respawning off, the timer and respawn logic below never run.
        if (!ShouldRespawnEnemy)
            return;
        // The timer only grows after the first spawn and while the enemy reads as null, which
        // includes an enemy that has been destroyed. Any frame where the enemy exists resets it,
        // so only an unbroken stretch without the enemy counts.
        if (HasSpawnedEnemyBeenSetup && (UnityEngine.Object) MySpawnedEnemy == (UnityEngine.Object) null)
            TimeWithoutSpawnedEnemy += Time.deltaTime;
        else
            TimeWithoutSpawnedEnemy = 0f;
        // Respawn checks start only after 20 seconds of encounter time. Random.Range(0, 20) with
        // ints returns 0 to 19, so each frame has a 1 in 20 chance; at 60 frames per second that
        // is about three checks per second on average.
        if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().GetTimePlayerInEncounter() > 20f && UnityEngine.Random.Range(0, 20) == 3)
        {
            // Delay worked example: ChaosLevel 4 gives 180 × (1 − 0.2) = 144 s, and an
            // EnemyRespawnTimerScalar of 2 then halves that to 72 s. The chaos term reaches zero
            // at ChaosLevel 20.
            float respawnTime = SpawnedEnemyRespawnTime_Seconds;
            if ((UnityEngine.Object) PLServer.Instance != (UnityEngine.Object) null)
                respawnTime *= 1f - (float) PLServer.Instance.ChaosLevel * 0.05f;
            // Dividing by the galaxy scalar means values above 1 shorten the delay and values
            // below 1 lengthen it.
            respawnTime /= PLGlobal.Instance.Galaxy.GenerationSettings.EnemyRespawnTimerScalar;
            if (TimeWithoutSpawnedEnemy > respawnTime)
            {
                // Starts at float.MaxValue, so with no qualifying pawns the distance test below
                // always passes.
                float closestSqrDistance = float.MaxValue;
                foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
                {
                    // Dead pawns are not filtered out here, unlike in IsAPlayerInsideSpawnVolume;
                    // only null pawns, non-zero teams and pawns without a player are skipped.
                    if ((UnityEngine.Object) pawn != (UnityEngine.Object) null && pawn.TeamID == 0 && (UnityEngine.Object) pawn.MyPlayer != (UnityEngine.Object) null)
                    {
                        // Squared magnitude avoids a square root; the comparison below squares the
                        // radius to match.
                        float sqrDistance = Vector3.SqrMagnitude(((Component) pawn).transform.position - transform.position);
                        if (sqrDistance < closestSqrDistance)
                            closestSqrDistance = sqrDistance;
                    }
                }
                // With the default 10 m radius the threshold is 100. A pawn 8 m away gives 64 and
                // blocks the respawn; one at 12 m gives 144 and lets it go ahead.
                if (closestSqrDistance > SpawnedEnemyRespawn_NoPlayersWithinMeters * SpawnedEnemyRespawn_NoPlayersWithinMeters)
                {
                    // Spawners with a volume also need someone inside it; spawners without one
                    // skip this test.
                    if ((UnityEngine.Object) SpawnOnlyWhenPlayersInVolume == (UnityEngine.Object) null || IsAPlayerInsideSpawnVolume())
                    {
                        DoSpawn(PLEncounterManager.Instance.GetCPEI());
                        // The reset also covers a spawn that produced nothing. In that case
                        // MySpawnedEnemy stays null and the timer has to build up a full delay
                        // again before the next attempt.
                        TimeWithoutSpawnedEnemy = 0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates one object of the named type at childTransform and links it back. spawner may be
    /// null, for spawns started by a combat target; several branches then report through
    /// combatTargetWhoSpawnedMe instead. pei receives created bot players and initialises mines.
    /// The two mine branches run on any client, while every other branch requires the master
    /// client. Some infected types call this method again with a more specific type name.
    /// </summary>
    public static void DoSpawnStatic(PLPersistantEncounterInstance pei, string spawnType, Transform childTransform, PLSpawner spawner, PLTeleportationLocationInstance optionalTLI = null, PLInterior optionalInterior = null, PLCombatTarget combatTargetWhoSpawnedMe = null)
    {
        GameObject gameObject = null;
        // The teleport effect appears only when there is a spawner. It is a local
        // Object.Instantiate at the spawner's own position, even when childTransform is elsewhere.
        if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
            gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.TeleportEffect, ((Component) spawner).transform.position, ((Component) spawner).transform.rotation);
    
        if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
        {
            // Layer 14 is used when there is no location or the location has no ship info, and
            // layer 13 otherwise.
            if ((UnityEngine.Object) optionalTLI == (UnityEngine.Object) null || (UnityEngine.Object) optionalTLI.MyShipInfo == (UnityEngine.Object) null)
            {
                gameObject.layer = 14;
            }
            else
            {
                gameObject.layer = 13;
            }
            // Replaces the spawner rotation given at instantiation with a fixed −90° turn about X.
            gameObject.transform.rotation = Quaternion.Euler(-90f, 0.0f, 0.0f);
        }
        // Branches are tried from top to bottom with OrdinalIgnoreCase, so "planetmine" matches
        // here and the first matching branch wins.
        if (string.Equals(spawnType, "PlanetMine", StringComparison.OrdinalIgnoreCase))
        {
            // Mines use local Object.Instantiate rather than PhotonNetwork.Instantiate. The
            // encounter instance is handed over only when the prefab carries a PLPlanetMine.
            GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.PlanetMinePrefab, childTransform.position, childTransform.rotation);
            PLPlanetMine component = gameObject2.GetComponent<PLPlanetMine>();
            if ((UnityEngine.Object) component != (UnityEngine.Object) null)
                PLSpecialEncounterNetObject.InitNewObject((PLSpecialEncounterNetObject) component, pei);
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = gameObject2.transform;
        }
        else if (string.Equals(spawnType, "PlanetSandMine", StringComparison.OrdinalIgnoreCase))
        {
            // Same as the PlanetMine branch, but with the sand mine prefab.
            GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.PlanetSandMinePrefab, childTransform.position, childTransform.rotation);
            PLPlanetMine component = gameObject2.GetComponent<PLPlanetMine>();
            if ((UnityEngine.Object) component != (UnityEngine.Object) null)
                PLSpecialEncounterNetObject.InitNewObject((PLSpecialEncounterNetObject) component, pei);
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = gameObject2.transform;
        }
        else if (string.Equals(spawnType, "HeavyBanditSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Bot-player pattern shared by the bandit, guard and robot branches. A networked
            // PLPlayer is made with the lowest free bot ID, given a location, team, interior and
            // PLBanditBot, registered with pei and given a pawn. Its inventory is then rolled and
            // the pawn is linked back.
            int playerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            // The player object is created at the origin; the pawn's position comes later from
            // SpawnSimpleCombatBotAtTransformForPlayer.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, (byte)0, (object[]) null);
            PLPlayer component1 = gameObject3.GetComponent<PLPlayer>();
            // The location comes from the nearest parent PLTeleportationLocationInstance of the
            // spawn point, falling back to the one on the current game object.
            PLTeleportationLocationInstance component2 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) component2 == (UnityEngine.Object) null)
                component2 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            component1.SetPlayerID(playerID);
            ((UnityEngine.Object) ((Component) component1).gameObject).name = "Simple Combat Bot Player";
            component1.IsBot = true;
            // Every bot branch passes the resolved location's SubHubID with 0 as the second value.
            component1.SetSubHubAndTTIID(component2.SubHubID, 0);
            // Bots are put on team 1, while the player checks in this class look for team 0.
            component1.TeamID = 1;
            // Takes the explicit interior if one is given, otherwise the nearest parent PLInterior
            // of the spawn point, which may be null.
            component1.CurrentInterior = !((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null) ? childTransform.GetComponentInParent<PLInterior>() : optionalInterior;
            // Adds the bot behaviour to the player object and points it back at its owner, with an
            // attack range of 20.
            component1.MyBot = ((Component) component1).gameObject.AddComponent<PLBanditBot>();
            component1.MyBot.PlayerOwner = component1;
            component1.MyBot.AttackRange = 20f;
            // Records the player object in the encounter instance. pei must be non-null here, and
            // Update only calls after confirming an active encounter instance.
            pei.MyCreatedPlayers.Add(gameObject3);
            // Creates the pawn at the spawn point with the given pawn prefab name. GetPawn is read
            // only after this call.
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(childTransform.position, component1, "PLRoboticPawn_HeavyMetalBandit");
            component1.SetPlayerName("Heavy Metal Bandit");
            // True when the resolved location is the current game's own component, which is the
            // fallback used when the spawn point has no parent location.
            component1.OnPlanet = (UnityEngine.Object) component2 == (UnityEngine.Object) ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            // Random.Range(0, 140) gives 0 to 139. Below 90 is 90/140 ≈ 64%, 90 to 119 is ≈ 21%,
            // and 120 to 139 is ≈ 14%.
            int num = UnityEngine.Random.Range(0, 140);
            if (num < 90)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 9, 0, 2, 1);
            else if (num < 120)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 1, 1);
            else if (num < 140)
            {
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 11, 0, 1, 1);
            }
            else
            {
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 4, 1);
            }
            // These two items are added to every bot of this kind, whatever the roll.
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, 2);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, 3);
            // Links the pawn to the spawner if there is one. Otherwise the combat target that
            // asked for the spawn is told about the new pawn.
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = ((Component) component1.GetPawn()).transform;
            else if ((UnityEngine.Object) combatTargetWhoSpawnedMe != (UnityEngine.Object) null)
                combatTargetWhoSpawnedMe.Spawned((PLPawn) component1.GetPawn());
        }
        else if (string.Equals(spawnType, "BanditSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Same bot setup as HeavyBanditSpawn, but with the standard bandit pawn prefab and
            // name.
            int playerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, (byte)0, (object[]) null);
            PLPlayer component1 = gameObject3.GetComponent<PLPlayer>();
            PLTeleportationLocationInstance teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            component1.SetPlayerID(playerID);
            ((UnityEngine.Object) ((Component) component1).gameObject).name = "Simple Combat Bot Player";
            component1.IsBot = true;
            component1.SetSubHubAndTTIID(teleportationLocationInstance1.SubHubID, 0);
            component1.TeamID = 1;
            component1.CurrentInterior = !((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null) ? childTransform.GetComponentInParent<PLInterior>() : optionalInterior;
            component1.MyBot = ((Component) component1).gameObject.AddComponent<PLBanditBot>();
            component1.MyBot.AttackRange = 20f;
            component1.MyBot.PlayerOwner = component1;
            pei.MyCreatedPlayers.Add(gameObject3);
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(childTransform.position, component1, "PLRoboticPawn_MetalBandit");
            component1.SetPlayerName("Metal Bandit");
            component1.OnPlanet = (UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            // Range(0, 500): values below 30 are 6%, 30 to 59 are 6%, 60 to 99 are 8%, and the
            // other 80% fall to the last item.
            int num = UnityEngine.Random.Range(0, 500);
            if (num < 30)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 7, 0, 0, 1);
            else if (num < 60)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 0, 1);
            else if (num < 100)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 11, 0, 0, 1);
            else
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 1, 1);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, 2);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, 3);
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = ((Component) component1.GetPawn()).transform;
            else if ((UnityEngine.Object) combatTargetWhoSpawnedMe != (UnityEngine.Object) null)
                combatTargetWhoSpawnedMe.Spawned((PLPawn) component1.GetPawn());
        }
        else if (string.Equals(spawnType, "EliteBanditSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Elite bandit: the location is resolved before the networked player is created, but
            // the result matches the other bot branches.
            int playerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            PLTeleportationLocationInstance teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, (byte)0, (object[]) null);
            PLPlayer component1 = gameObject3.GetComponent<PLPlayer>();
            component1.SetPlayerID(playerID);
            ((UnityEngine.Object) ((Component) component1).gameObject).name = "Simple Combat Bot Player";
            component1.IsBot = true;
            component1.SetSubHubAndTTIID(teleportationLocationInstance1.SubHubID, 0);
            component1.TeamID = 1;
            component1.CurrentInterior = !((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null) ? childTransform.GetComponentInParent<PLInterior>() : optionalInterior;
            component1.MyBot = ((Component) component1).gameObject.AddComponent<PLBanditBot>();
            component1.MyBot.AttackRange = 20f;
            component1.MyBot.PlayerOwner = component1;
            pei.MyCreatedPlayers.Add(gameObject3);
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(childTransform.position, component1, "PLRoboticPawn_EliteMetalBandit");
            component1.SetPlayerName("Elite Metal Bandit");
            component1.OnPlanet = (UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            // Split over 500: below 90 is 18%, 90 to 119 is 6%, 120 to 139 is 4%, and the
            // remaining 72% go to the last item.
            int num = UnityEngine.Random.Range(0, 500);
            if (num < 90)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 7, 0, 0, 1);
            else if (num < 120)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 0, 1);
            else if (num < 140)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 11, 0, 0, 1);
            else
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 1, 1);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, 2);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, 3);
            // Links to the spawner first; the combat target is notified only when no spawner was
            // given.
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = ((Component) component1.GetPawn()).transform;
            else if ((UnityEngine.Object) combatTargetWhoSpawnedMe != (UnityEngine.Object) null)
                combatTargetWhoSpawnedMe.Spawned((PLPawn) component1.GetPawn());
        }
        else if (string.Equals(spawnType, "Stalker", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Networked creature created at the spawn point. It passes null as the combat target
            // to SetupTarget, so no Spawned callback happens even when spawner is null.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Stalker", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, (PLCombatTarget) null);
        }
        else if (string.Equals(spawnType, "ShopGuardSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Guard bot: faction 0, a human guard pawn and a randomized appearance, with the same
            // 18/6/4/72% inventory split as the elite bandit.
            int playerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            PLTeleportationLocationInstance teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, (byte)0, (object[]) null);
            PLPlayer component1 = gameObject3.GetComponent<PLPlayer>();
            component1.SetPlayerID(playerID);
            ((UnityEngine.Object) ((Component) component1).gameObject).name = "Simple Combat Bot Player";
            component1.IsBot = true;
            component1.SetSubHubAndTTIID(teleportationLocationInstance1.SubHubID, 0);
            component1.TeamID = 1;
            component1.CurrentInterior = !((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null) ? childTransform.GetComponentInParent<PLInterior>() : optionalInterior;
            component1.FactionID = 0;
            component1.MyBot = ((Component) component1).gameObject.AddComponent<PLBanditBot>();
            component1.MyBot.PlayerOwner = component1;
            pei.MyCreatedPlayers.Add(gameObject3);
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(childTransform.position, component1, "PLHumanPawn_Guard");
            component1.SetPlayerName("Guard");
            component1.OnPlanet = (UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            // The coroutine runs on the bot player's own component, so Unity stops it if that
            // object is destroyed or disabled.
            component1.StartCoroutine(PLNetworkManager.Instance.DelayedRandomizeAppearance_SimpleBotPlayer(component1, true));
            int num = UnityEngine.Random.Range(0, 500);
            if (num < 90)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 7, 0, 0, 1);
            else if (num < 120)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 0, 1);
            else if (num < 140)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 11, 0, 0, 1);
            else
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 1, 1);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, 2);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, 3);
            // Only the spawner is linked here; combatTargetWhoSpawnedMe is not called by this
            // branch.
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = ((Component) component1.GetPawn()).transform;
        }
        else if (string.Equals(spawnType, "Bandit", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Bandit bot whose gender, faction, race, elite status and name can be set through
            // spawner parameters; anything not set is randomized.
            int playerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            // Location priority: the explicit optionalTLI, then the spawn point's parent location,
            // then the current game's own.
            PLTeleportationLocationInstance teleportationLocationInstance1 = optionalTLI;
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, (byte)0, (object[]) null);
            PLPlayer plPlayer = gameObject3.GetComponent<PLPlayer>();
            plPlayer.SetPlayerID(playerID);
            // The only bot branch here that also registers the new player with PLServer.
            PLServer.Instance.AddPlayer(plPlayer);
            ((UnityEngine.Object) ((Component) plPlayer).gameObject).name = "Simple Combat Bot Player";
            plPlayer.IsBot = true;
            plPlayer.SetSubHubAndTTIID(teleportationLocationInstance1.SubHubID, 0);
            plPlayer.TeamID = 1;
            plPlayer.RaceAndGenderHaveBeenSet = true;
            // Gender starts as a 50/50 coin flip that a parameter may override.
            plPlayer.Gender_IsMale = UnityEngine.Random.value < 0.5f;
            if ((UnityEngine.Object)spawner != (UnityEngine.Object)null)
            {
                // The loop does not stop at the first match, so the last "gender" entry whose
                // value lower-cases to male or female wins. Other values leave the random choice
                // in place.
                foreach(var x in spawner.Parameters)
                {
                    if(x != null && x.Name.ToLower() == "gender")
                    {
                        if(x.Value.ToLower() == "male")
                        {
                            plPlayer.Gender_IsMale = true;
                        }
                        else if(x.Value.ToLower() == "female")
                        {
                            plPlayer.Gender_IsMale = false;
                        }
                    }
                }
            }
            plPlayer.CurrentInterior = !((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null) ? childTransform.GetComponentInParent<PLInterior>() : optionalInterior;
            // The int overload of Random.Range excludes 2, so the default faction is 0 or 1.
            plPlayer.FactionID = (ObscuredTypes.ObscuredInt) UnityEngine.Random.Range(0, 2);
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
            {
                // Each "faction" entry whose value parses as an int replaces the faction, so the
                // last valid one wins. For example, "3" sets 3 and "abc" is ignored.
                foreach(var x in spawner.Parameters)
                {
                    if(x != null && x.Name.ToLower() == "faction")
                    {
                        int factionValue = 0;
                        if(Int32.TryParse(x.Value, out factionValue))
                        {
                            plPlayer.FactionID = (ObscuredTypes.ObscuredInt) factionValue;
                        }
                    }
                }
            }
            plPlayer.MyBot = ((Component) plPlayer).gameObject.AddComponent<PLBanditBot>();
            plPlayer.MyBot.PlayerOwner = plPlayer;
            pei.MyCreatedPlayers.Add(gameObject3);
            // Random race: below 0.33 is human (RaceID 0), below 0.66 is android (RaceID 2), and
            // the remaining 34% is Sylvassi (RaceID 1). visualsName holds the pawn prefab to
            // match.
            float num1 = UnityEngine.Random.value;
            string visualsName;
            if (num1 < 0.33f)
            {
                visualsName = "PLPawnHuman";
                plPlayer.RaceID = (ObscuredTypes.ObscuredInt) 0;
            }
            else if (num1 < 0.66f)
            {
                visualsName = "PLPawnAndroid";
                plPlayer.RaceID = (ObscuredTypes.ObscuredInt) 2;
            }
            else
            {
                visualsName = "PLPawnSylvassi";
                plPlayer.RaceID = (ObscuredTypes.ObscuredInt) 1;
            }
            // Random class from 0 to 4, since the int overload excludes 5.
            plPlayer.SetClassID(UnityEngine.Random.Range(0, 5));
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
            {
                foreach(var x in spawner.Parameters)
                {
                    // A "race" entry accepts either a name or the matching numeric RaceID. It is
                    // lower-cased, so "Human" works too. Unknown values keep the random race, and
                    // later entries override earlier ones.
                    if ((x != null && x.Name.ToLower() == "race"))
                    {
                        switch(x.Value.ToLower())
                        {
                            case "human":
                            case "0":
                                visualsName ="PLPawnHuman";
                                plPlayer.RaceID = (ObscuredTypes.ObscuredInt) 0;
                                break;
                            case "robot":
                            case "2":
                                visualsName = "PLPawnAndroid";
                                plPlayer.RaceID = (ObscuredTypes.ObscuredInt) 2;
                                break;
                            case "sylvassi":
                            case "1":
                                visualsName = "PLPawnSylvassi";
                                plPlayer.RaceID = (ObscuredTypes.ObscuredInt) 1;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Race has to be settled before this call, because visualsName picks the pawn prefab
            // that gets created.
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(childTransform.position, plPlayer, visualsName);
            // The display name is the spawner's override when one is set, otherwise "Bandit".
            if (spawner != null && spawner.VisibleName_Override != "")
            plPlayer.SetPlayerName(spawner.VisibleName_Override);
            else
            plPlayer.SetPlayerName("Bandit");
            plPlayer.OnPlanet = (UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            plPlayer.StartCoroutine(PLNetworkManager.Instance.DelayedRandomizeAppearance_SimpleBotPlayer(plPlayer, false));
            // The roll's upper bound shrinks with chaos. For example, ChaosLevel 5 with a random
            // value of 0.5 gives 500 − 150 = 350, so the seven special bands under 70 cover 70/350
            // = 20% instead of the 14% they have at chaos 0.
            int num3 = UnityEngine.Random.Range(0, 500 - Mathf.RoundToInt((float) PLServer.Instance.ChaosLevel * 60f * UnityEngine.Random.value));
            // The same value goes as the fourth argument to all three UpdateItem calls below.
            // Worked example: ChaosLevel 4 with a random value of 0.6 gives round(1.2) = 1.
            int num2 = Mathf.RoundToInt((float) PLServer.Instance.ChaosLevel * 0.5f * UnityEngine.Random.value);
            
            //Set talents
            plPlayer.Talents[0] = Mathf.RoundToInt((float) PLServer.Instance.ChaosLevel * 0.8f * UnityEngine.Random.value);
            // Each of these two talents gets its own random value of up to 0.8 × chaos; for
            // example, ChaosLevel 5 with a random value of 1 gives 4.
            plPlayer.Talents[56] = Mathf.RoundToInt((float) PLServer.Instance.ChaosLevel * 0.8f * UnityEngine.Random.value);
            // Only the parameter name matters. The first "elite" entry, whatever its value,
            // rerolls the item over 0 to 199, so 70/200 = 35% land in the special bands. It also
            // adds 1 to num2 and fixes four talents at 5; the break stops further entries from
            // stacking.
            if((UnityEngine.Object)spawner != (UnityEngine.Object)null)
            {
                foreach(var x in spawner.Parameters)
                {
                    if(x != null && x.Name.ToLower() == "elite")
                    {
                        num3 = UnityEngine.Random.Range(0, 200);
                        num2 += 1;
                        plPlayer.Talents[0] = 5;
                        plPlayer.Talents[56] = 5;
                        plPlayer.Talents[57] = 5;
                        plPlayer.Talents[58] = 5;
                        break;
                    }
                }
            }

            
            // Each band of ten values picks a different first item. For example, num3 = 37 falls
            // in the fourth band (under 40), and anything from 70 up takes the last item.
            if (num3 < 10)
            plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 9, 0, (int)num2, 1);
            else if (num3 < 20)
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 25, 0, (int)num2, 1);
            else if (num3 < 30)
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 12, 0, (int)num2, 1);
            else if (num3 < 40)
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 8, 0, (int)num2, 1);
            else if (num3 < 50)
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 7, 0, (int)num2, 1);
            else if (num3 < 60)
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 10, 0, (int)num2, 1);
            else if (num3 < 70)
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 11, 0, (int)num2, 1);
            else
                plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 2, 0, (int)num2, 1);
            // The second and third items are always added, with the same num2 as the first.
            plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 3, 0, (int)num2, 2);
            plPlayer.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 4, 0, (int)num2, 3);
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = ((Component) plPlayer.GetPawn()).transform;
        }
        else if (string.Equals(spawnType, "RobotGuard", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Robot guard: uses the elite bandit pawn prefab, sets faction 0, sets no attack
            // range, and has the same 18/6/4/72% inventory split.
            int playerID = PLServer.Instance.GetLowestAvailableBotPlayerID();
            PLTeleportationLocationInstance teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, (byte)0, (object[]) null);
            PLPlayer component1 = gameObject3.GetComponent<PLPlayer>();
            component1.SetPlayerID(playerID);
            ((UnityEngine.Object) ((Component) component1).gameObject).name = "Simple Combat Bot Player";
            component1.IsBot = true;
            component1.SetSubHubAndTTIID(teleportationLocationInstance1.SubHubID, 0);
            component1.TeamID = 1;
            component1.CurrentInterior = !((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null) ? childTransform.GetComponentInParent<PLInterior>() : optionalInterior;
            component1.FactionID = 0;
            component1.MyBot = ((Component) component1).gameObject.AddComponent<PLBanditBot>();
            component1.MyBot.PlayerOwner = component1;
            pei.MyCreatedPlayers.Add(gameObject3);
            PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(childTransform.position, component1, "PLRoboticPawn_EliteMetalBandit");
            component1.SetPlayerName("Robot Guard");
            component1.OnPlanet = (UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            int num = UnityEngine.Random.Range(0, 500);
            if (num < 90)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 7, 0, 0, 1);
            else if (num < 120)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 10, 0, 0, 1);
            else if (num < 140)
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 11, 0, 0, 1);
            else
                component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 2, 0, 1, 1);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 3, 0, 0, 2);
            component1.MyInventory.UpdateItem((int) PLServer.Instance.PawnInvItemIDCounter++, 4, 0, 0, 3);
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
                spawner.MySpawnedEnemy = ((Component) component1.GetPawn()).transform;
        }
        else if (string.Equals(spawnType, "WasteWaspSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Creature pattern used by the remaining branches. The networked prefab is created at
            // the spawn point and parented to the spawn point's parent. Position and rotation are
            // then set again so the world pose equals the spawn point, and SetupTarget does the
            // wiring and linking.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/WasteWasp_01", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "FrozenMonster", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/FrozenMonster", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "Impossibility", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Impossiblility", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "BrainCreatureSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/BrainCreature_01", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "AntDroneSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Ant_Drone", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "AntDroneRavagerSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Ant_Ravager", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "AntDroneGlowingSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Ant_Drone_Glowing", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "AntDroneToxicSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Ant_Drone_Toxic", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "LargeSlimeSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/SmallSlime", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "LargeSlimeLavaSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/LargeSlime_Lava", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "SpiderSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Spider", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "RatSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/LargeRat", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "InfectedCrewmember", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Picks male or female at 50/50 and calls this method again with the concrete type.
            // That call then applies the elite check and the spawn itself.
            if ((double) UnityEngine.Random.value < 0.5)
                DoSpawnStatic(pei, "InfectedCrewmember_Male", childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
            else
                DoSpawnStatic(pei, "InfectedCrewmember_Female", childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "InfectedCrewmember_Male", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Any parameter whose lower-cased name is "elite" redirects to the elite variant with
            // the same spawner. The return stops the base creature from also being spawned.
            if ((UnityEngine.Object)spawner != (UnityEngine.Object)null)
            {
                foreach(var x in spawner.Parameters)
                {
                    if(x.Name.ToLower() == "elite")
                    {
                        DoSpawnStatic(pei, "InfectedCrewmember_Male_Elite", childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
                        return;
                    }
                }
            }
            // Created with identity rotation and placed 3 units above the spawn point after
            // parenting; the spawn point's facing is ignored.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedWDCrewmember_Male", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position + Vector3.up * 3f;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "InfectedCrewmember_Male_Elite", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // The elite variant has no further redirect, so the recursion ends here.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedWDCrewmember_Male_Elite", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position + Vector3.up * 3f;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "InfectedCrewmember_Female", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            if ((UnityEngine.Object)spawner != (UnityEngine.Object)null)
            {
                foreach(var x in spawner.Parameters)
                {
                    if(x.Name.ToLower() == "elite")
                    {
                        // Female counterpart of the elite redirect above: the same spawner is
                        // passed on, and the return prevents a second creature.
                        DoSpawnStatic(pei, "InfectedCrewmember_Female_Elite", childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
                        return;
                    }
                }
            }
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedWDCrewmember_Female", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position + Vector3.up * 3f;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "InfectedCrewmember_Female_Elite", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedWDCrewmember_Female_Elite", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position + Vector3.up * 3f;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "Mindslaver", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Unlike most creature branches, both instantiation and the later reset use identity
            // rotation instead of the spawn point's rotation.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Mindslaver", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "InfectedScientist_Male", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedScientist_Male", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
            // Runs after SetupTarget so the general wiring is done before melee damage is
            // adjusted.
            SetupInfectedScientist(gameObject3, spawner, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "InfectedScientist_Female", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/InfectedScientist_Female", childTransform.position, Quaternion.identity, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = Quaternion.identity;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
            SetupInfectedScientist(gameObject3, spawner, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "RaptorSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Standard creature pattern: spawn-point position and rotation, then SetupTarget.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Raptor", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "RadRatSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/LargeRat_Rad", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "SpiderBlueSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Spider_Blue", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "Twister", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // The four twister branches differ only in their prefab path; each keeps the spawn
            // point's pose.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Twister", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "SnowTwister", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/SnowTwister", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "FireTwister", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/FireTwister", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "SandTwister", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/SandTwister", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "SandTwisterSmall", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/SandTwisterSmall", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "RobotWalker", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/RobotWalker", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "BoardingBot", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Through SetupTarget, a spawn point under a PLShipConnection attaches the creature to
            // that ship instead of an interior.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/BoardingBot", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "RoamingSecurityGuardRobot", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/RoamingSecurityGuardRobot", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "AssassinBot", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/AssassinBot", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "RobotWalkerLarge", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/RobotWalkerLarge", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "BanditLandDrone", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/BanditLandDrone", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "InfectedCrawlerSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Infected_Spider_01", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "InfectedLargeCrawlerWGSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Infected_Spider_WG", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "InfectedLargeCrawlerSpawn", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Same elite redirect as the infected crewmembers: an "elite" parameter in any case
            // switches to the elite crawler type and returns.
            if ((UnityEngine.Object)spawner != (UnityEngine.Object)null)
            {
                foreach(var x in spawner.Parameters)
                {
                    if(x.Name.ToLower() == "elite")
                    {
                        DoSpawnStatic(pei, "InfectedLargeCrawlerSpawnElite", childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
                        return;
                    }
                }
            }
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Infected_Spider_02", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
         else if (string.Equals(spawnType, "InfectedLargeCrawlerSpawnElite", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/Infected_Spider_02_Elite", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, optionalTLI, optionalInterior, combatTargetWhoSpawnedMe);
        }
        else if (string.Equals(spawnType, "GroundTurret", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/GroundTurret", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            // Targeting stays null unless the TargetingType parameter is exactly "FactionGuardian"
            // or "AllPlayers". The comparison is case-sensitive.
            PLGroundTurretTargeting component1 = (PLGroundTurretTargeting) null;
            PLGroundTurret component2 = gameObject3.GetComponent<PLGroundTurret>();
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
            {
                if (spawner.GetParameterValue("TargetingType") == "FactionGuardian")
                {
                    PLGroundTurretTargeting_FactionGuardian turretTargetingFactionGuardian = gameObject3.AddComponent<PLGroundTurretTargeting_FactionGuardian>();
                    component1 = (PLGroundTurretTargeting) turretTargetingFactionGuardian;
                    // Both values default to 0 and are replaced only by parameters that parse as
                    // ints. A missing parameter comes back as "", fails TryParse and keeps the 0.
                    turretTargetingFactionGuardian.FactionID = 0;
                    turretTargetingFactionGuardian.FactionIDMinValueForPeace = 0;
                    int result;
                    if (int.TryParse(spawner.GetParameterValue("FactionID"), out result))
                        turretTargetingFactionGuardian.FactionID = result;
                    int factionValue;
                    if (int.TryParse(spawner.GetParameterValue("MinRepValueForPeace"), out factionValue))
                        turretTargetingFactionGuardian.FactionIDMinValueForPeace = factionValue;
                }
                else if (spawner.GetParameterValue("TargetingType") == "AllPlayers")
                        component1 = gameObject3.AddComponent<PLGroundTurretTargeting_AllPlayers>();
            
                // "Slow" is the only fire-rate value recognised here and sets one shot per second;
                // otherwise the prefab's rate stays. The floor turret branch has no such option.
                if (spawner.GetParameterValue("FireRate") == "Slow")
                    component2.FireRatePerSecond = 1f;
                    
            }
            // Always assigned, even when null, so it replaces whatever targeting the prefab
            // carried. The prefab must have a PLGroundTurret, since component2 is used without a
            // null check.
            component2.MyTargetingComponent = component1;
            PLTeleportationLocationInstance teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            // SetupTarget gets no explicit location. The MyCurrentTLI set right after overwrites
            // whatever it chose, including a ship's location when the spawn point is under a ship
            // connection.
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, (PLTeleportationLocationInstance) null, optionalInterior, combatTargetWhoSpawnedMe);
            PLCombatTarget component3 = gameObject3.GetComponent<PLCombatTarget>();
            if ((UnityEngine.Object) component3 != (UnityEngine.Object) null)
                component3.MyCurrentTLI = teleportationLocationInstance1;
        }
        else if (string.Equals(spawnType, "GroundTurretFloor", StringComparison.OrdinalIgnoreCase) && PhotonNetwork.isMasterClient)
        {
            // Same as GroundTurret, but without the FireRate parameter.
            GameObject gameObject3 = PhotonNetwork.Instantiate("NetworkPrefabs/GroundTurretFloor", childTransform.position, childTransform.rotation, (byte)0, (object[]) null);
            gameObject3.transform.parent = childTransform.parent;
            gameObject3.transform.position = childTransform.position;
            gameObject3.transform.rotation = childTransform.rotation;
            PLGroundTurretTargeting turretTargeting = (PLGroundTurretTargeting) null;
            PLGroundTurret component2 = gameObject3.GetComponent<PLGroundTurret>();
            if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
            {
                if (spawner.GetParameterValue("TargetingType") == "FactionGuardian")
                {
                    PLGroundTurretTargeting_FactionGuardian turretTargetingFactionGuardian = gameObject3.AddComponent<PLGroundTurretTargeting_FactionGuardian>();
                    turretTargeting = (PLGroundTurretTargeting) turretTargetingFactionGuardian;
                    turretTargetingFactionGuardian.FactionID = 0;
                    turretTargetingFactionGuardian.FactionIDMinValueForPeace = 0;
                    int result;
                    if (int.TryParse(spawner.GetParameterValue("FactionID"), out result))
                        turretTargetingFactionGuardian.FactionID = result;
                    int factionValue;
                    if (int.TryParse(spawner.GetParameterValue("MinRepValueForPeace"), out factionValue))
                        turretTargetingFactionGuardian.FactionIDMinValueForPeace = factionValue;
                    
                }
                else if (spawner.GetParameterValue("TargetingType") == "AllPlayers")
                        turretTargeting = gameObject3.AddComponent<PLGroundTurretTargeting_AllPlayers>();
            }
            // Assigned unconditionally, so the floor turret also ends up with null targeting when
            // no recognised TargetingType is set.
            component2.MyTargetingComponent = turretTargeting;
            PLTeleportationLocationInstance teleportationLocationInstance1 = childTransform.GetComponentInParent<PLTeleportationLocationInstance>();
            if ((UnityEngine.Object) teleportationLocationInstance1 == (UnityEngine.Object) null)
                teleportationLocationInstance1 = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            // As with GroundTurret, the location resolved above overwrites the one SetupTarget
            // picks.
            PLSpawner.SetupTarget(gameObject3, childTransform, spawner, (PLTeleportationLocationInstance) null, optionalInterior, combatTargetWhoSpawnedMe);
            PLCombatTarget component3 = gameObject3.GetComponent<PLCombatTarget>();
            if ((UnityEngine.Object) component3 != (UnityEngine.Object) null)
                component3.MyCurrentTLI = teleportationLocationInstance1;
        }
    }

    /// <summary>
    /// Spawns this spawner's type at its own transform, passing itself as spawner and no explicit
    /// location, interior or combat target, so results always link into MySpawnedEnemy.
    /// </summary>
    public void DoSpawn(PLPersistantEncounterInstance pei)
    {
        DoSpawnStatic(pei, Spawn, transform, this, null, null, null);
    }

    /// <summary>
    /// Returns the value of the first parameter whose Name matches exactly, using ordinal,
    /// case-sensitive comparison. It returns "" when nothing matches, so callers cannot tell a
    /// missing parameter from an empty value.
    /// </summary>
    public string GetParameterValue(string name)
    {
        foreach (SpawnParameter parameter in Parameters)
        {
            if (parameter.Name == name)
                return parameter.Value;
        }
        return "";
    }

    /// <summary>
    /// Uses the same exact-name match as GetParameterValue, so it can tell a missing parameter
    /// apart from one whose value is empty.
    /// </summary>
    public bool HasParameterValue(string name)
    {
        foreach (SpawnParameter parameter in Parameters)
        {
            if (parameter.Name == name)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Adjusts melee damage on a freshly spawned infected scientist and does nothing if the object
    /// has no PLInfectedScientist. A spawner takes precedence over the combat target path, which
    /// runs only when there is no spawner.
    /// </summary>
    private static void SetupInfectedScientist(GameObject newCreature, PLSpawner spawner, PLCombatTarget combatTargetWhoSpawnedMe)
    {
        PLInfectedScientist scientist = newCreature.GetComponent<PLInfectedScientist>();
        if ((UnityEngine.Object) scientist == (UnityEngine.Object) null)
            return;
        if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
        {
            // Parses with the invariant culture, so "12.5" becomes 12.5 whatever the machine
            // locale. float.Parse throws a FormatException on text that is not a number.
            if (spawner.HasParameterValue("MeleeDamage"))
                scientist.MeleeDamage = float.Parse(spawner.GetParameterValue("MeleeDamage"), System.Globalization.CultureInfo.InvariantCulture);
        }
        else if ((UnityEngine.Object) combatTargetWhoSpawnedMe != (UnityEngine.Object) null)
        {
            // The as-cast yields null when the combat target is not a PLPawnBase, so only pawn
            // spawners reach the type check.
            PLPawnBase pawnBase = (object) combatTargetWhoSpawnedMe as PLPawnBase;
            if ((UnityEngine.Object) pawnBase != (UnityEngine.Object) null && pawnBase.PawnType == EPawnType.E_WASTED_WING_CRYSTAL_BOSS)
                scientist.MeleeDamage *= 1.66f;
        }
    }

    /// <summary>
    /// Gives a spawned creature its ship or interior and its current location, records the current
    /// encounter as its owner, and links it back. Creatures without a PLCombatTarget skip the
    /// wiring but can still be linked to a spawner.
    /// </summary>
    public static void SetupTarget(GameObject newCreature, Transform spawnTransform, PLSpawner spawner, PLTeleportationLocationInstance optionalTLI, PLInterior optionalInterior, PLCombatTarget combatTargetWhoSpawnedMe = null)
    {
        PLCombatTarget combatTarget = newCreature.GetComponent<PLCombatTarget>();
        if ((UnityEngine.Object) combatTarget != (UnityEngine.Object) null)
        {
            // A PLShipConnection above the spawn point switches to ship mode; otherwise the
            // creature is placed in an interior and a location.
            PLShipConnection shipConnection = spawnTransform.GetComponentInParent<PLShipConnection>();
            if ((UnityEngine.Object) shipConnection == (UnityEngine.Object) null)
            {
                combatTarget.CurrentShip = null;
                // Interior priority: the explicit interior, then the spawner's parent interior,
                // then the spawn point's. An interior already set on the prefab survives unless an
                // explicit one is passed in.
                if ((UnityEngine.Object) optionalInterior != (UnityEngine.Object) null)
                    combatTarget.MyInterior = optionalInterior;
                if ((UnityEngine.Object) combatTarget.MyInterior == (UnityEngine.Object) null && (UnityEngine.Object) spawner != (UnityEngine.Object) null)
                    combatTarget.MyInterior = spawner.GetComponentInParent<PLInterior>();
                if ((UnityEngine.Object) combatTarget.MyInterior == (UnityEngine.Object) null && (UnityEngine.Object) spawnTransform != (UnityEngine.Object) null)
                    combatTarget.MyInterior = spawnTransform.GetComponentInParent<PLInterior>();
                // Location priority: the explicit one, then the spawner's OptionalTLI, then the
                // current game's own. If none applies, the prefab's value stays.
                if ((UnityEngine.Object) optionalTLI != (UnityEngine.Object) null)
                    combatTarget.MyCurrentTLI = optionalTLI;
                else if ((UnityEngine.Object) spawner != (UnityEngine.Object) null && (UnityEngine.Object) spawner.OptionalTLI != (UnityEngine.Object) null)
                    combatTarget.MyCurrentTLI = spawner.OptionalTLI;
                else if ((UnityEngine.Object) PLNetworkManager.Instance.CurrentGame != (UnityEngine.Object) null)
                    combatTarget.MyCurrentTLI = ((Component) PLNetworkManager.Instance.CurrentGame).GetComponent<PLTeleportationLocationInstance>();
            }
            else
            {
                // In ship mode the creature takes the ship and its location and has no interior.
                combatTarget.CurrentShip = shipConnection.MyShip;
                combatTarget.MyCurrentTLI = shipConnection.MyShip.MyTLI;
                combatTarget.MyInterior = null;
            }
            // The owner is the current encounter instance from PLEncounterManager, because no pei
            // is passed to this method.
            combatTarget.OwnerPEI = PLEncounterManager.Instance.GetCPEI();
        }
        // Links to the spawner when there is one. Otherwise the combat target's Spawned call needs
        // both that target and a PLCombatTarget on the new creature.
        if ((UnityEngine.Object) spawner != (UnityEngine.Object) null)
            spawner.MySpawnedEnemy = newCreature.transform;
        else if ((UnityEngine.Object) combatTargetWhoSpawnedMe != (UnityEngine.Object) null && (UnityEngine.Object) combatTarget != (UnityEngine.Object) null)
            combatTargetWhoSpawnedMe.Spawned(combatTarget);
    }
}
