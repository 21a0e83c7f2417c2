// The special levels: the abyss, where an abyss crew starts (its level manager, the three bosses' locks on the main door
// and the spawners of the bosses it fights); the Lost Colony, where the captain's chair ends the game (its workstations,
// the door they lock, the chair's puzzle screen and the ending videos); the level an ending leaves the crew in; the
// desert hub's burrow arena; the racing sectors' races with their start screen and racers. The Lost Colony, the desert
// hub and the races' garages each have a teleporter screen by their teleporter target, which lists the crew's ship.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Player
{
    public static partial class Scenes
    {
        // The level ids the special encounters load (PLAbyssEncounter).
        // (PLAbyssEncounter, PLLCEncounter).
        const int AbyssLevelID = 136, LostColonyLevelID = 121, DesertHubLevelID = 95;
        // The racing sectors' levels by race (PLRacingTestEncounter, PLRace2Encounter, PLRace3Encounter): Dutain's Garage,
        // W.D. Mining Station 41X, the Ion Port.
        static readonly int[] RaceLevelIDs = { 104, 106, 107 };
        // A race's scene view; its checkpoints round its loop, the loop's radius; the racers' prefabs by type; the race's
        // station (its garage), whose sub-hub the crew teleports to.
        const int RaceViewID = 1, RaceCheckpoints = 6, RaceGarageSubHubID = 9100;
        const float RaceLoopRadius = 400f;
        static readonly EShipType[] Racers = { EShipType.E_RACER_01, EShipType.E_RACER_02, EShipType.E_RACER_03, EShipType.E_RACER_04, EShipType.E_RACER_05, EShipType.E_RACER_06 };
        // The Lost Colony's scene views: the chair, the door to it.
        const int ChairViewID = 1, ChairDoorViewID = 2;
        // The burrow arena's scene view (the desert hub's level); its spawn points around the ring, its ten waves ("defeat
        // 10 cycles") of bandits (human pawns), more each wave, and the ring's obstacle layouts, one rising per wave.
        const int ArenaViewID = 1, ArenaSpawnPoints = 4, ArenaWaves = 10, ArenaObstacleLayouts = 3;
        const string ArenaBandit = "PLPawnHuman";
        // The desert hub's walkable ground (its graph file, PLPlanetAStarConnection.DataPath).
        const string DesertHubGraph = "NavGraphs/DesertHub";
        // The chair's workstations (a quarter of them count down), the ones locking its door, the chair screen's puzzle
        // nodes per layer (friendly and enemy by turns) and its error clearing marks (one per crewman, up to five).
        const int ChairWorkstations = 8, DoorWorkstations = 3, ChairNodes = 10, ChairErrorMarks = 5;

        static void RegisterSpecial()
        {
            SceneRegistry.Register(AbyssLevelID, "Abyss", BuildAbyss);
            SceneRegistry.Register(LostColonyLevelID, "LostColony", BuildLostColony);
            SceneRegistry.Register(PLGlobal.PostGameLevelID, "PostGame", ActivateBuilt);
            SceneRegistry.Register(DesertHubLevelID, "DesertHub", BuildDesertHub);
            for (int race = 0; race < RaceLevelIDs.Length; race++)
            {
                int raceID = race;
                SceneRegistry.Register(RaceLevelIDs[race], "Race" + (race + 1), () => BuildRace(raceID));
            }
            // What a race spawns (PLRaceEncounterBase): the program recharges along its loop, drawn; the boarding bots the Ion
            // Port's race sends aboard the racers; the racers, crewed ships each of its racing type.
            Drawn(NetworkPrefab("NetworkPrefabs/ProgramRecharge", typeof(PLProgramRechargePickup)));
            NetworkPrefab("NetworkPrefabs/BoardingBot", typeof(Pathfinding.Seeker), typeof(PLBoardingBot));
            foreach (var type in Racers)
                Ship(NetworkPrefab("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type), typeof(PLShipInfo))).ShipTypeID = type;
        }

        // Scene 0's part of the special levels: the camera system's main camera orients the chair's puzzle screen as it
        // renders (PLVRPositionOverride.OnPreCull); the new-crew menu's custom galaxy settings, where a crew chooses its
        // galaxy (its seed).
        static void BuildSpecial()
        {
            var cameras = Built<PLCameraSystem>();
            var main = cameras.DefaultSubSystem.MainCameras[0].gameObject;
            Add(main, typeof(PLVRPositionOverride));
            main.GetComponent<PLVRPositionOverride>().MyCameraSystem = cameras;
            // The bolts the pawns' guns fire (the arena's bandits shoot as soon as they are out), and the decals of their hits.
            cameras.BulletDecals = Child(cameras.gameObject, "BulletDecals", typeof(PLBulletDecals)).GetComponent<PLBulletDecals>();
            cameras.SkinnedBulletDecals = Child(cameras.gameObject, "SkinnedBulletDecals", typeof(PLSkinnedBulletDecals)).GetComponent<PLSkinnedBulletDecals>();
            var global = Built<PLGlobal>();
            foreach (var bolt in new[] { global.LaserPistolBoltPrefab, global.PiercingLaserPistolBoltPrefab, global.HeavyBeamPistolBoltPrefab,
                global.HeavyPistolBoltPrefab, global.ShotgunPistolBoltPrefab, global.WDHeavyBoltPrefab })
                Add(bolt, typeof(PLBolt));
            // What a bolt hits: a pawn's body and head (PLBolt tests its path against the spheres a pawn finds among its
            // parts, PLPawnBase); the glow a gun's barrel shows while it is overheated.
            foreach (var race in new[] { "PLPawnHuman", "PLPawnSylvassi", "PLPawnAndroid" })
            {
                var pawn = (GameObject)Resources.Load("NetworkPrefabs/" + race);
                Child(pawn, "BodySphere", typeof(PLPawnCollisionSphere));
                var head = Child(pawn, "HeadSphere", typeof(PLPawnCollisionSphere));
                head.transform.localPosition = new Vector3(0f, 0.75f, 0f);
                head.GetComponent<PLPawnCollisionSphere>().Radius = 0.25f;
                head.GetComponent<PLPawnCollisionSphere>().IsHead = true;
            }
            Add(global.OverheatPSPrefab, typeof(ParticleSystem));
            BuildGalaxySettings();
        }

        // The abyss: a space level; the volume over its surface (found by name), its level manager with the main door, the
        // door (its body shuts the way while it is closed) with its three locks (drawn), the bosses' spawners with their activator volumes and the objectives of killing them.
        static void BuildAbyss()
        {
            Obj("Game", typeof(PLGameShip));
            Obj("AboveGroundVolume", typeof(PLAABB));
            var manager = Obj("AbyssLevelManager", typeof(PLAbyssLevelManager)).GetComponent<PLAbyssLevelManager>();
            var level = manager.gameObject;
            manager.MainDoor = Child(level, "MainDoor", typeof(Animator), typeof(PLSpaceShipDoor)).GetComponent<PLSpaceShipDoor>();
            Child(manager.MainDoor.gameObject, "DoorBody", typeof(BoxCollider));
            manager.MainDoorLocks = new Transform[3];
            for (int i = 0; i < 3; i++) manager.MainDoorLocks[i] = Drawn(Child(manager.MainDoor.gameObject, "MainDoorLock" + i)).transform;
            manager.LavaBossSpawner = Spawner(level, "LavaBossSpawner", EShipType.E_ABYSS_LAVA_BOSS);
            manager.WardenBossSpawner = Spawner(level, "WardenBossSpawner", EShipType.E_ABYSS_WARDEN_BOSS);
            manager.MatrixBossSpawner = Spawner(level, "MatrixBossSpawner", EShipType.E_ABYSS_SPHERE_BOSS);
            manager.BossSpawner = Spawner(level, "BossSpawner", EShipType.E_ABYSS_BOSS);
            manager.LavaActivatorVolume = Child(level, "LavaActivatorVolume", typeof(PLGameObjectActivatorVolume)).GetComponent<PLGameObjectActivatorVolume>();
            manager.WardenActivatorVolume = Child(level, "WardenActivatorVolume", typeof(PLGameObjectActivatorVolume)).GetComponent<PLGameObjectActivatorVolume>();
            manager.MatrixActivatorVolume = Child(level, "MatrixActivatorVolume", typeof(PLGameObjectActivatorVolume)).GetComponent<PLGameObjectActivatorVolume>();
            manager.BossActivatorVolume = Child(level, "BossActivatorVolume", typeof(PLGameObjectActivatorVolume)).GetComponent<PLGameObjectActivatorVolume>();
            manager.BossFogVolume = Child(level, "BossFogVolume", typeof(PLAbyssFogVolume)).GetComponent<PLAbyssFogVolume>();
            manager.KillLavaBoss = Objective(level, "KillLavaBoss", manager.LavaBossSpawner);
            manager.KillWardenBoss = Objective(level, "KillWardenBoss", manager.WardenBossSpawner);
            manager.KillMatrixBoss = Objective(level, "KillMatrixBoss", manager.MatrixBossSpawner);
            manager.KillAllThreeBosses = Objective(level, "KillAllThreeBosses", manager.BossSpawner);
            ActivateBuilt();
        }

        // The Lost Colony: a planet level (its surface a teleporter location, its teleporter screen left of the target) with the captain's chair in its lab. The chair's
        // workstations ring it; behind the door the three outer ones lock, the chair stands on its own (the crewman who comes
        // within reach of it triggers it). The chair shows its captain the puzzle screen.
        static void BuildLostColony()
        {
            var game = Obj("Game", typeof(PLGamePlanet), typeof(PLTeleportationLocationInstance));
            var tli = game.GetComponent<PLTeleportationLocationInstance>();
            Teleporter(tli, "Lost Colony");
            Floor(game, new Vector3(-10f, -StandHeight, -10f), new Vector3(10f, -StandHeight, 20f));
            TeleporterScreen(game, tli, -90f);
            var chair = Obj("LCChair", typeof(PhotonView), typeof(Animator), typeof(PLLCChair)).GetComponent<PLLCChair>();
            chair.photonView.viewID = ChairViewID;
            chair.transform.position = new Vector3(0f, 0f, 10f);
            var lab = chair.gameObject;
            chair.HeadConnectorAnims = Child(lab, "HeadConnector", typeof(Animator)).GetComponent<Animator>();
            chair.NonCaptainUICanvas = Child(lab, "NonCaptainUI", typeof(Canvas)).GetComponent<Canvas>();
            chair.NonCaptainInstructionsText = Child(chair.NonCaptainUICanvas.gameObject, "Instructions", typeof(Text)).GetComponent<Text>();
            chair.NonCaptainErrorCountText = Child(chair.NonCaptainUICanvas.gameObject, "ErrorCount", typeof(Text)).GetComponent<Text>();
            chair.AllEndWSRenderers = Enumerable.Range(0, ChairWorkstations).Select(i => Workstation(lab, "Workstation" + i,
                chair.transform.position + Quaternion.Euler(0f, 360f * i / ChairWorkstations, 0f) * Vector3.forward * 6f)).ToArray();
            chair.AllEndWSRenderers_PrePhase = Enumerable.Range(0, DoorWorkstations).Select(i => Workstation(lab, "DoorWorkstation" + i,
                new Vector3(4f * i - 4f, 0f, -4f))).ToArray();
            var door = Child(lab, "AccessDoor", typeof(PhotonView), typeof(BoxCollider), typeof(Animation), typeof(PLLockedSeamlessDoor));
            door.GetComponent<PhotonView>().viewID = ChairDoorViewID;
            door.GetComponent<Animation>().AddClip(new AnimationClip { name = "Open" }, "Open");
            chair.AccessDoor = door.GetComponent<PLLockedSeamlessDoor>();
            chair.AccessDoor.transform.position = new Vector3(0f, 0f, 1f);
            chair.FactionEndings = Placeholders.Many<VideoClip>(4, "FactionEnding");
            chair.FactionEndings_VP8 = Placeholders.Many<VideoClip>(4, "FactionEnding_VP8");
            BuildChairScreen();
            // The surface and the lab lie SurfaceDepth below the crew's ship's way into the level, as a planet's surface does.
            game.transform.position += SurfaceDepth;
            chair.transform.position += SurfaceDepth;
            ActivateBuilt();
        }

        // The desert hub (the Burrow): a planet level whose surface holds the burrow arena, a ring with its spawn points, the
        // platform the contestants start on, their exit, and the arena's screens on a screen hub beside it (the signup screen
        // where the captain pays to enter, the players', score, stats and status screens).
        static void BuildDesertHub()
        {
            var game = Obj("Game", typeof(PLGamePlanet), typeof(PLTeleportationLocationInstance));
            var tli = game.GetComponent<PLTeleportationLocationInstance>();
            Teleporter(tli, "The Burrow");
            var surface = game.GetComponent<PLGamePlanet>().PlanetRoot;
            var arena = Child(surface, "BurrowArena", typeof(PhotonView), typeof(PLBurrowArena)).GetComponent<PLBurrowArena>();
            arena.GetComponent<PhotonView>().viewID = ArenaViewID;
            arena.transform.position = new Vector3(0f, 0f, 40f);
            arena.SpawnLocs = Enumerable.Range(0, ArenaSpawnPoints).Select(i => Spot(arena.gameObject, "SpawnLoc" + i,
                arena.transform.position + Quaternion.Euler(0f, 360f * i / ArenaSpawnPoints, 0f) * Vector3.forward * 15f)).ToArray();
            arena.PlayerSpawnLoc = Spot(arena.gameObject, "PlayerSpawnLoc", arena.transform.position);
            arena.PlayerExitLoc = Spot(surface, "PlayerExitLoc", new Vector3(0f, StandHeight, 20f));
            arena.PlayerStartPlatform = Drawn(Child(arena.gameObject, "PlayerStartPlatform")).GetComponent<MeshRenderer>();
            // The obstacle layouts, of which a wave's rises out of the ground (PLBurrowArena): a block each, off the start and
            // the spawn points' ways to it.
            arena.ObstacleLayouts = Enumerable.Range(0, ArenaObstacleLayouts).Select(i => new PLBurrowArena.ObstacleLayout
                { Root = Child(arena.gameObject, "ObstacleLayout" + i, typeof(BoxCollider)).transform }).ToList();
            arena.ObstacleLayouts.ForEach(l => l.Root.position += Quaternion.Euler(0f, 45f, 0f) * Vector3.forward * 8f);
            var waves = Enumerable.Range(0, ArenaWaves).Select(i => new PLBurrowArena.Wave
            {
                ObstacleLayoutID = i % ArenaObstacleLayouts,
                Spawns = new List<PLBurrowArena.Spawn> { new PLBurrowArena.Spawn { Behavior = PLBurrowArena.BehaviorType.E_BANDIT, PrefabName = ArenaBandit,
                    VisibleName = "Arena Bandit", SpawnLoc = i % ArenaSpawnPoints, SpawnCount = 1 + i / 2 } },
            });
            arena.Arenas = new List<PLBurrowArena.Arena> { new PLBurrowArena.Arena { Waves = waves.ToList() } };
            // Where one walks on the surface (the town's ground: spots every two paces around the arena's ring and the way to
            // it, each joined to the next): the level's graph, which its A* connection loads, as the editor saves graph data.
            var astar = Placeholders.Part("AStarConnection", surface.transform).AddComponent<PLPlanetAStarConnection>();
            astar.TLI = tli;
            astar.DataPath = "Assets/Resources/" + DesertHubGraph + ".bytes";
            ResourceRegistry.Register(DesertHubGraph, new TextAsset(GroundGraph(-24, 24, -4, 64, 2)));
            // The ground itself, level with the graph (the arena puts a pawn a metre over the node nearest its spawn point,
            // PLBurrowArena), under the town and the ring; the spots a pawn is put on as they stand (the teleporter's
            // target, the arena's exit) are a pawn's height over it.
            Floor(surface, new Vector3(-26f, 0f, -6f), new Vector3(26f, 0f, 66f));
            tli.AllTTIs[0].transform.position = Vector3.up * StandHeight;
            TeleporterScreen(surface, tli, -90f);
            // The arena's screens: a row at eye height 5 m before the teleporter's target, facing it, 1.5 m apart, the signup
            // screen in the middle and the others by turns right and left of it.
            var hub = Child(surface, "ArenaScreenHub", typeof(PLScreenHubBase)).GetComponent<PLScreenHubBase>();
            hub.transform.position = new Vector3(0f, StandHeight, 5f);
            hub.OptionalTLI = tli;
            var types = new[] { typeof(PLBurrowArenaSignupScreen), typeof(PLBurrowArenaPlayersScreen), typeof(PLBurrowArenaScoreScreen),
                typeof(PLBurrowArenaStatsScreen), typeof(PLBurrowArenaStatusScreen) };
            for (int i = 0; i < types.Length; i++)
            {
                var screen = LevelScreen(hub, types[i], hub.transform.position + Vector3.right * ((i + 1) / 2 * (i % 2 == 1 ? 1.5f : -1.5f)));
                types[i].GetField("MyArena").SetValue(screen, arena);
            }
            ActivateBuilt();
        }

        // A race's level: a space level with the race (its checkpoints round a loop, three laps, the ring that marks a
        // checkpoint and the race's display of the racers' ranks and lap times) and the garage station beside the start,
        // a boardable station whose screen hub holds the race's start screen.
        static void BuildRace(int raceID)
        {
            Obj("Game", typeof(PLGameShip));
            var race = Obj("Race", typeof(PhotonView), typeof(PLRace)).GetComponent<PLRace>();
            race.GetComponent<PhotonView>().viewID = RaceViewID;
            race.RaceID = raceID;
            race.Loop = true;
            race.Locations = Enumerable.Range(0, RaceCheckpoints).Select(i => Spot(race.gameObject, "RacePosition" + i,
                Quaternion.Euler(0f, 360f * i / RaceCheckpoints, 0f) * Vector3.forward * RaceLoopRadius).gameObject).ToList();
            race.RingVisualObject = Drawn(Child(race.gameObject, "Ring"));
            race.RingVisualObject.SetActive(false);
            var display = Child(race.gameObject, "RaceDisplay", typeof(PLRaceDisplay)).GetComponent<PLRaceDisplay>();
            display.Race = race;
            var canvas = Child(display.gameObject, "Canvas", typeof(Canvas));
            display.LapTime = Child(canvas, "LapTime", typeof(Text)).GetComponent<Text>();
            display.LapCount = Child(canvas, "LapCount", typeof(Text)).GetComponent<Text>();
            display.RankPrefab = Child(canvas, "Rank", typeof(Image), typeof(Button));
            Child(display.RankPrefab, "Name", typeof(Text));
            Child(display.RankPrefab, "Image", typeof(Image));
            Child(display.RankPrefab, "Rank", typeof(Text));
            Child(display.RankPrefab, "Line", typeof(Image));
            display.PositionPrefab = Child(canvas, "Position", typeof(Image));
            Child(display.PositionPrefab, "LineEnd", typeof(Image));
            // The garage: a station beside the start line, its interior a teleporter location of its own.
            var garage = Obj("Garage", typeof(PLBoardableSpaceObject), typeof(PLTeleportationLocationInstance)).GetComponent<PLBoardableSpaceObject>();
            garage.transform.position = race.Locations[0].transform.position + new Vector3(300f, 0f, 0f);
            garage.MyTLI = garage.GetComponent<PLTeleportationLocationInstance>();
            garage.MyTLI.SubHubID = RaceGarageSubHubID;
            garage.MyTLI.MyBSO = garage;
            Teleporter(garage.MyTLI, "Garage");
            garage.MyTTI = garage.MyTLI.AllTTIs[0];
            // Its floor, a pawn's height under the target and the start screen, and its teleporter screen left of the target.
            Floor(garage.InteriorParent, garage.MyTTI.transform.position - new Vector3(5f, StandHeight, 5f), garage.MyTTI.transform.position + new Vector3(5f, -StandHeight, 5f));
            TeleporterScreen(garage.InteriorParent, garage.MyTLI, -90f).MyScreenHubBase.OptionalBSO = garage;
            var hub = Child(garage.InteriorParent, "ScreenHub", typeof(PLScreenHubBase)).GetComponent<PLScreenHubBase>();
            hub.OptionalBSO = garage;
            hub.OptionalTLI = garage.MyTLI;
            var screen = (PLRaceStartScreen)LevelScreen(hub, typeof(PLRaceStartScreen), garage.MyTTI.transform.position + new Vector3(0f, 0f, 3f));
            screen.MyRace = race;
            ActivateBuilt();
        }

        // A screen of a level's screen hub, as a ship's bridge has its screens (Screen): a square panel at pos facing the way
        // back (-z, where the crewman comes from), which his look hits (its mesh collider).
        static PLUIScreen LevelScreen(PLScreenHubBase hub, Type type, Vector3 pos)
        {
            var go = Child(hub.gameObject, type.Name, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), type);
            go.GetComponent<MeshFilter>().sharedMesh = go.GetComponent<MeshCollider>().sharedMesh = ScreenMesh;
            Drawn(go);
            go.transform.position = pos;
            go.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
            var screen = (PLUIScreen)go.GetComponent(type);
            screen.MyScreenHubBase = hub;
            return screen;
        }

        // A level's flat ground from x0..x1, z0..z1 as graph data (the A* stand-in's text): a node every step, each linked to
        // its neighbours across and along.
        static string GroundGraph(int x0, int x1, int z0, int z1, int step)
        {
            int nx = (x1 - x0) / step + 1, nz = (z1 - z0) / step + 1;
            var data = new System.Text.StringBuilder(FormattableString.Invariant(
                $"RecastGraph {(x0 + x1) / 2f} 0 {(z0 + z1) / 2f} {x1 - x0 + 2f * step} 4 {z1 - z0 + 2f * step} 0.5 2\n"));
            for (int i = 0; i < nx; i++)
                for (int j = 0; j < nz; j++) data.Append(FormattableString.Invariant($"node {x0 + i * step} 0 {z0 + j * step}\n"));
            for (int i = 0; i < nx; i++)
                for (int j = 0; j < nz; j++)
                {
                    if (i + 1 < nx) data.Append($"link {i * nz + j} {(i + 1) * nz + j}\n");
                    if (j + 1 < nz) data.Append($"link {i * nz + j} {i * nz + j + 1}\n");
                }
            return data.ToString();
        }

        // A spot in a level (a spawn point, an exit) at pos.
        static Transform Spot(GameObject parent, string name, Vector3 pos)
        {
            var spot = Child(parent, name).transform;
            spot.position = pos;
            return spot;
        }

        // A workstation of the chair, drawn, standing at pos.
        static MeshRenderer Workstation(GameObject lab, string name, Vector3 pos)
        {
            var ws = Drawn(Child(lab, name));
            ws.transform.position = pos;
            return ws.GetComponent<MeshRenderer>();
        }

        // The chair's puzzle screen: its puzzle nodes (buttons with their address labels) over the layers' grids, the progress
        // bar and countdown, and in its last phase the ending buttons, each choosing its ending when clicked.
        static void BuildChairScreen()
        {
            var ui = Obj("LCChairUI", typeof(Canvas), typeof(CanvasScaler), typeof(PLGraphicRaycaster), typeof(PLLCChairUI)).GetComponent<PLLCChairUI>();
            ui.MyCanvas = ui.GetComponent<Canvas>();
            ui.MainButtons = Enumerable.Range(0, ChairNodes).Select(i =>
            {
                var node = Child(ui.gameObject, "Node" + i, typeof(Image), typeof(Button));
                Child(node, "Label", typeof(Text));
                return node.GetComponent<Button>();
            }).ToArray();
            ui.ErrorClearProgress = Placeholders.Many<Image>(ChairErrorMarks, "ErrorClearProgress", ui);
            ui.ErrorClearProgressBG = Placeholders.Many<Image>(ChairErrorMarks, "ErrorClearProgressBG", ui);
            ui.FactionEndingButton.onClick.AddListener(ui.OnClick_FactionEnding);
            ui.KeepItEndingButton.onClick.AddListener(ui.OnClick_KeepItEnding);
            ui.SpecialCase_HealOrDestroy_EndingButton.onClick.AddListener(ui.OnClick_SpecialCaseEnding);
            foreach (var button in new[] { ui.FactionEndingButton, ui.KeepItEndingButton, ui.SpecialCase_HealOrDestroy_EndingButton })
                button.transform.SetParent(ui.PhaseThreeRoot.transform, false);
        }

        // A spawner of a ship of the type in a level.
        static PLShipSpawner Spawner(GameObject level, string name, EShipType type)
        {
            var spawner = Child(level, name, typeof(PLShipSpawner)).GetComponent<PLShipSpawner>();
            spawner.ShipType = type;
            return spawner;
        }

        // A space level's objective: killing what the spawners spawn.
        static PLSpaceLevelObjective Objective(GameObject level, string name, params PLShipSpawner[] spawners)
        {
            var objective = Child(level, name, typeof(PLSpaceLevelObjective)).GetComponent<PLSpaceLevelObjective>();
            objective.MySpawnersToKill = spawners;
            return objective;
        }
    }
}
