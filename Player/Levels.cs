// The levels of the galaxy's sectors and of the crews' starts: PLEncounterManager.CreatePersistantEncounterInstanceOfID
// gives each sector kind its encounter, whose LevelID (or its encounter's, from encounters.xml) is the scene it loads,
// and PLNetworkManager.MasterClientPickStartingSpotFromShipType starts each starting ship in one of those sectors. By
// kind: a level in space (its game a PLGameShip), a planet (its game a PLGamePlanet, whose surface is a teleporter
// location, sub-hub 9001, the crew beams down to and back from by its teleporter screen) and a station (a shop, warp
// gate or factory the crew hails from the comms, in space or on a planet). Each holds what its encounter's code finds
// or reads: objects by name, by tag or by type, and the prefabs its encounter instantiates. The levels other parts
// build stand apart: 2 (Travel), 3, 120, 127 (InGame); 95, 104, 106, 107, 121, 133 and 136 are special levels of their
// own (Special).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // Levels in space with nothing of their encounter's own: nebulae (32; green, 68), the Gentlemen's start (9), infected
        // and molten asteroid caves (39, 41), the alien tentacle creature's cave (94), the comet (130) and the sectors of
        // PLSpaceLevelEncounter (91, 92, 112, 131).
        static readonly int[] OpenSpaceLevels = { 9, 32, 39, 41, 68, 91, 92, 94, 112, 130, 131 };
        // Planets with nothing of their encounter's own (PLPlanetLevelEncounter's and the plain planet encounters' levels),
        // the W.D. start (10), where the Destroyer and the Cruiser start, and the Polytech hub (132), the Polytech ship's.
        static readonly int[] PlanetLevels = { 10, 11, 12, 13, 15, 16, 18, 19, 20, 21, 23, 24, 25, 26, 28, 29, 30, 31, 34, 40, 42, 43, 44, 45, 46,
            47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 60, 62, 63, 64, 65, 69, 70, 71, 72, 73, 74, 76, 77, 78, 80, 81, 83, 84, 85, 86, 87,
            88, 89, 90, 93, 96, 97, 98, 102, 103, 108, 111, 113, 115, 117, 118, 119, 128, 129, 132, 135 };
        // Points a level is strewn with, found by their tag: the mines a mine field lays (PLPersistantEncounterInstance.
        // LateSetupMinesAndScraps) and the scrap a space cave holds (PLSpaceCaveEncounter.InitGame).
        const int MinePoints = 6, ScrapPoints = 3;
        // The bars of the wasted wing info box's readout.
        const int WastedWingReadoutBars = 8;
        // The pieces of each side of the warp guardian's bubble and the particle systems of its wormhole.
        const int WarpBubblePieces = 6, WormholeSystems = 3;
        // The health of each of the warp guardian's modules (four times that at most once the battle begins; its first
        // phase starts with its parts worn): the bottom armor falls to two shots of a crew's main turret.
        const float WarpGuardianModuleHealth = 400f;
        // What a point of the guardian's lightning takes off the ship it strikes, and how hard it steers toward it: its way
        // turns a quarter toward the ship each fixed step (PLDriftTowardPlayerShip: by 4 steps' time times this over 1250).
        const float LightningDamage = 200f, LightningSteering = 3900f;

        // The lightning point's projectile id, drawn from the server's counter as each point is made.
        class LightningPointID : MonoBehaviour
        {
            void Awake() => GetComponent<PLProjectile>().ProjID = PLServer.Instance.ServerProjIDCounter++;
        }

        static readonly Vector3 SurfaceDepth = new Vector3(0f, -1000f, 0f);
        // The scene view id the next object of the level being built gets.
        static int s_LevelViewID;

        static void RegisterLevels()
        {
            foreach (var id in OpenSpaceLevels) Level(id, "Space", null);
            foreach (var id in PlanetLevels) Level(id, "Planet", null);
            // Shops in space, each with the hail target that browses its wares.
            Level(4, "Space", () => Shop<PLShop_Exotic1, PLHailTarget_ExoticShop>());
            Level(5, "Space", () => Shop<PLShop_Exotic2, PLHailTarget_ExoticShop>());
            Level(6, "Space", () => Shop<PLShop_Exotic3, PLHailTarget_ExoticShop>());
            Level(7, "Space", () => Shop<PLShop_General, PLHailTarget_CustomGeneralShop>());
            Level(114, "Space", () => Shop<PLShop_Scrapyard, PLHailTarget_CustomGeneralShop>());
            Level(122, "Space", () => Shop<PLShop_Sylvassi, PLHailTarget_ExoticShop>());
            Level(123, "Space", () => Shop<PLShop_Processors, PLHailTarget_ExoticShop>());
            Level(124, "Space", () => Shop<PLShop_Virus, PLHailTarget_ExoticShop>());
            Level(125, "Space", () => Shop<PLShop_Programs, PLHailTarget_ExoticShop>());
            // The warp network station: its gate, aligned to the sector the crew pays for on the comms.
            Level(17, "Space", WarpStation);
            // Sectors strewn with points: mines (35), scrap in space caves (36, 37; 38 the elder ore cave and the whiteout).
            Level(35, "Space", () => Points("Mines", MinePoints));
            foreach (var id in new[] { 36, 37, 38 }) Level(id, "Space", () => Points("Scraps", ScrapPoints));
            // Infected space: the fog that follows the ship (PLInfectedEncounter).
            Level(22, "Space", () => Obj("InfectedSpecialFog"));
            // Too close to a star: the star, whose random child item the encounter generates from the sector's seed.
            Level(59, "Space", () => Obj("Space", typeof(PLRandomChildItem)));
            // The strange object with radiation, which the sector's light shines from.
            Level(61, "Space", () => Obj("RadSource"));
            // The black hole off the arrival point (BlackHoles.cs).
            Level(33, "Space", BlackHole);
            // The CU contraband station: its encounter sends an investigator drone aboard the crew's ship.
            Level(75, "Space", null);
            // The swarm keeper's fog.
            Level(79, "Space", () => Obj("SpecialFog_Keeper"));
            // The warp guardian's battle (PLWarpBattleEncounter): the galaxy and its dust, the warp bubble's front and back,
            // the wormhole's particle systems and the guardian.
            Level(126, "Space", WarpBattle);
            // What the guardian sends out: its cannon's nukes (projectiles, which its own parts let through), the crawlers its
            // boarding system sends aboard the crew's ship, the points of its lightning.
            Missile("NetworkPrefabs/Nuke_WG", typeof(PLNuke));
            ((GameObject)Resources.Load("NetworkPrefabs/Nuke_WG")).tag = "Projectile";
            NetworkPrefab("NetworkPrefabs/Infected_Spider_WG", typeof(Pathfinding.Seeker), typeof(PLInfectedSpider_WG));
            // A point of its lightning is flung off the guardian by the force it is sent with and drifts to the crew's ship,
            // steering its way toward it (PLDriftTowardPlayerShip); a projectile of lightning, it strikes what it meets
            // (PLShipControl.OnCollisionEnter explodes it on the ship).
            var lightning = NetworkPrefab("NetworkPrefabs/LightningPoint", typeof(Rigidbody), typeof(SphereCollider), typeof(PLProjectile), typeof(PLDriftTowardPlayerShip));
            lightning.tag = "Projectile";
            lightning.GetComponent<Rigidbody>().useGravity = false;
            lightning.GetComponent<PLProjectile>().MyDamageType = EDamageType.E_LIGHTNING;
            lightning.GetComponent<PLProjectile>().Damage = LightningDamage;
            lightning.GetComponent<PLDriftTowardPlayerShip>().MaintainVelocity = true;
            lightning.GetComponent<PLDriftTowardPlayerShip>().ForceScale = LightningSteering;
            // Each point strikes with a projectile id of its own (the server takes an id's damage once), drawn as it is made
            // as the missiles the game sends draw theirs (PLTurret.ServerFireMissile): the guardian gives the points none.
            lightning.AddComponent<LightningPointID>();
            // The unseen mothership's battlefield (PLUnseenMSEncounter): the debris kept ahead of the ship and the ambience.
            Level(134, "Space", () =>
            {
                Obj("BattlefieldDebrisPS", typeof(ParticleSystem));
                Obj("SpaceAmb_SFX", typeof(PLSpaceSimpleFXControl));
            });
            // The asteroid to stop (PLStopAsteroidEncounter): the planet it falls on and its moon, the asteroid, the timer
            // view and its UI text, the burning light, the fire around the player's ship with its light, the win and loss cutscenes.
            Level(110, "Space", StopAsteroid);
            // The Cornelia station hub (27) and the AOG hub (67, where the Stargazer and the Carrier start): their fog.
            foreach (var id in new[] { 27, 67 }) Level(id, "Planet", () => Obj("SpecialFog"));
            // The snow train, the far camera's anchor at its start.
            Level(82, "Planet", () => { Obj("TrainStart"); Obj("TrainRoot"); });
            // The Fluffy Biscuit factories (99, where the Fluffy delivery ship starts; 100, 101).
            foreach (var id in new[] { 99, 100, 101 }) Level(id, "Planet", FluffyFactory);
            // The infected flagship: fog, the fighters' spawn points and target, the end cutscene and the self-destruct
            // countdown that ends in it (PLForsakenFlagshipCountdown.Instance, asked when the crew engages the warp drive).
            Level(105, "Planet", () =>
            {
                Obj("InfectedSpecialFog");
                Obj("InfectedFighterSpawner");
                Obj("InfectedFighterSpawner2");
                Obj("InfectedFighterTarget");
                var countdown = Obj("ForsakenFlagshipCountdown", typeof(Canvas), typeof(PhotonView), typeof(PLForsakenFlagshipCountdown)).GetComponent<PLForsakenFlagshipCountdown>();
                countdown.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
                countdown.EndCinematic = Cinematic("EndCinematic");
            });
            // The wasted wing: the source (the crystal boss), its info box (the bars of its readout), the win and loss
            // cutscenes.
            Level(109, "Planet", () =>
            {
                var infoBox = Obj("WastedWingInfoBox", typeof(Canvas), typeof(PhotonView), typeof(PLWastedWingInfoBox)).GetComponent<PLWastedWingInfoBox>();
                infoBox.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
                infoBox.BarImages = Placeholders.Many<Image>(WastedWingReadoutBars, "BarImage", infoBox);
                infoBox.Boss = Obj("TheSource", typeof(PLCrystalBoss)).GetComponent<PLCrystalBoss>();
                Cinematic("Source_PlayerWin_Cinematic");
                Cinematic("Source_PlayerLoss_Cinematic");
            });
            // The prison break: the security drones' spawn points, the alarm's ambience, the end cutscene.
            Level(116, "Planet", () =>
            {
                for (int i = 1; i <= 3; i++) Obj("DroneSpawn" + i);
                Obj("AlarmAmbientSFX_PrisonBreak", typeof(PLAmbientSFXControl));
                Cinematic("EndCinematic");
            });
            NetworkPrefab("NetworkPrefabs/Investigator", typeof(PLCUInvestigatorDrone));
        }

        // The prefabs of PLGlobal that levels' encounters instantiate: a mine field's proximity mine (its idle light is its
        // third material) and the small infected mines, each the component its encounter looks up; a ship's warp blocker;
        // the main camera's reflection; the outside view's marker on what a level holds.
        static void BuildLevels(PLGlobal global)
        {
            Add(global.ProximityMinePrefab, typeof(PLProximityMine), typeof(SphereCollider));
            var mine = Drawn(global.ProximityMinePrefab).GetComponent<MeshRenderer>();
            mine.sharedMaterials = Placeholders.Many<Material>(3, "ProximityMineMaterial");
            Add(Drawn(global.InfectedMineSmallPrefab), typeof(PLInfectedMine));
            // The blocker a ship's warp draws around it (the warp battle's encounter takes it over and blackens it on arrival).
            Drawn(global.ShipWarpBlockerEffectGO);
            // The main camera's reflection (the camera sub-system's post-process), whose flip the warp guardian's second phase
            // waits for.
            var cameras = Built<PLCameraSystem>().DefaultSubSystem;
            Add(cameras.MainCameras[0].gameObject, typeof(PLPostProcessReflection));
            cameras.ReflectionPostProcess = cameras.MainCameras[0].GetComponent<PLPostProcessReflection>();
            // The marker the outside view puts on a level's damageable objects and objective (and, for a keen-eyed pilot or
            // on the sensor dish, on its mines and scrap); PLUIOutsideWorldUI.RequestKeenUIElement finds its parts by name:
            // its frame, its label and a nuke's health bars.
            var outside = Built<PLUIOutsideWorldUI>();
            foreach (var part in new[] { "Corners", "NukeHP", "NukeHPSlow", "NukeHPBG" }) Child(outside.KeenUIElement_Prefab, part, typeof(Image));
            Child(outside.KeenUIElement_Prefab, "ShipName", typeof(Text));
        }

        // A level of a kind (Space or Planet), holding what holds adds; a planet's surface is the ground round its
        // teleporter target, a pawn's height under it, with the surface's teleporter screen behind the target, SurfaceDepth
        // below the level's origin, where the crew's ship comes into the level (PLPersistantEncounterInstance.GetPlayerStartLoc),
        // as the colonial hub's station is.
        static void Level(int id, string kind, Action holds) => SceneRegistry.Register(id, kind + id, () =>
        {
            s_LevelViewID = 0;
            if (kind == "Planet")
            {
                var game = Obj("Game", typeof(PLGamePlanet), typeof(PLTeleportationLocationInstance));
                game.transform.position = SurfaceDepth;
                var tli = game.GetComponent<PLTeleportationLocationInstance>();
                Teleporter(tli, "Planet Surface");
                Floor(game, SurfaceDepth - new Vector3(10f, StandHeight, 10f), SurfaceDepth + new Vector3(10f, -StandHeight, 10f));
                TeleporterScreen(game, tli, 180f);
            }
            else Obj("Game", typeof(PLGameShip));
            holds?.Invoke();
            ActivateBuilt();
        });

        // A station that sells: the shop seen by the sensors under its name, and the hail target the crew browses it from.
        static GameObject Shop<TShop, THail>() where TShop : PLShop where THail : PLHailTarget
        {
            var station = Obj(typeof(TShop).Name, typeof(PhotonView), typeof(PLSensorObject), typeof(TShop), typeof(THail));
            station.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
            var shop = station.GetComponent<TShop>();
            shop.MySensorObject = station.GetComponent<PLSensorObject>();
            var hail = station.GetComponent<THail>();
            hail.SensorObject = shop.MySensorObject;
            switch ((PLHailTarget)hail)
            {
                case PLHailTarget_ExoticShop exotic: exotic.MyShop = shop; break;
                case PLHailTarget_CustomGeneralShop general: general.MyShop = shop; break;
                case PLHailTarget_FBFactory factory: factory.MyShop = shop; break;
            }
            return station;
        }

        static void WarpStation()
        {
            var gate = Obj("WarpStation", typeof(PhotonView), typeof(PLSensorObject), typeof(PLWarpStation), typeof(PLHailTarget_WarpStation));
            gate.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
            var hail = gate.GetComponent<PLHailTarget_WarpStation>();
            hail.MyStation = gate.GetComponent<PLWarpStation>();
            hail.SensorObject = gate.GetComponent<PLSensorObject>();
        }

        // A Fluffy Biscuit factory: seen by the sensors, it sells recipe modules, repairs hulls and refills biscuit bombs
        // (PLHailTarget_FBFactory: its shop, its repair depot, the factory's own RPC).
        static void FluffyFactory()
        {
            var go = Shop<PLShop_FBFactory, PLHailTarget_FBFactory>();
            Add(go, typeof(PLFluffyFactory), typeof(PLRepairDepot));
            var factory = go.GetComponent<PLFluffyFactory>();
            factory.MySensorObject = go.GetComponent<PLSensorObject>();
            factory.MyRepairDepot = go.GetComponent<PLRepairDepot>();
            factory.MyRepairDepot.MySensorObject = factory.MySensorObject;
            go.GetComponent<PLHailTarget_FBFactory>().MyFactory = factory;
        }

        // n points of the level tagged tag, spread around its middle.
        static void Points(string tag, int n)
        {
            for (int i = 0; i < n; i++)
            {
                var point = Obj(tag + i);
                point.tag = tag;
                point.transform.position = Quaternion.Euler(0f, i * 360f / n, 0f) * new Vector3(0f, 0f, 600f + 100f * i);
            }
        }

        // A cutscene the encounter triggers (PLCinematicVolume: its director and its volume) by its scene view.
        static PLCinematicVolume Cinematic(string name)
        {
            var cinematic = Obj(name, typeof(PhotonView), typeof(PlayableDirector), typeof(PLAABB), typeof(PLCinematicVolume));
            cinematic.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
            return cinematic.GetComponent<PLCinematicVolume>();
        }

        // The warp bubble's sides are pieces (each of two materials: its own and the crack's the guardian gives it as it
        // breaks), which the encounter sorts by depth and sets loose one by one.
        static void WarpBattle()
        {
            Obj("GalaxyPS", typeof(ParticleSystem));
            Obj("GalaxyPS_Dust", typeof(ParticleSystem));
            foreach (var side in new[] { "WarpBubble_Front", "WarpBubble_Back" })
            {
                var bubble = Obj(side);
                for (int i = 0; i < WarpBubblePieces; i++)
                {
                    var piece = Drawn(Child(bubble, side + "_Piece" + i, typeof(MeshCollider)));
                    piece.transform.localPosition = new Vector3(0f, 0f, 40f * i);
                    piece.GetComponent<MeshRenderer>().sharedMaterials = Placeholders.Many<Material>(2, piece.name + "_Material");
                }
            }
            var wormhole = Obj("WormholePSs");
            for (int i = 0; i < WormholeSystems; i++) Child(wormhole, "WormholePS" + i, typeof(ParticleSystem));
            WarpGuardian();
        }

        // The warp guardian (PLWarpGuardian), a ship of the level's own with its scene view: a drone's flying body whose
        // hull is clad in its eight modules, each a damageable part of it drawn with the clean material (which turns dirty
        // and back between its phases) and hit on its collider, which finds its part. Destroyed, a module stays visible and
        // breaks off (PLWGVisualPart); the guardian's attacks are fired ahead of it from the front of their modules: the face
        // beam from its head, the energy projectiles (tagged as projectiles) from its right side weapon, the cannon's missiles
        // from its left; its lightning from a row over its back, which it turns up toward the ship for it
        // (PLWarpGuardian.LightningRotOffset). The bubble's boundary is a sphere around the sector's middle, which the guardian's colliders pass
        // through. The guardian waits 500 m ahead of where the crew's ship comes out of its warp (the level's origin), as far
        // as it keeps from the ship (PLWarpGuardian.FixedUpdate: 400 to 500 m), clear of the ship's way in.
        static void WarpGuardian()
        {
            var go = Obj("WarpGuardian", typeof(PhotonView), typeof(PLWarpGuardian));
            go.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
            var guardian = (PLWarpGuardian)Drone(go);
            var body = guardian.Exterior;
            foreach (var (field, pos, size) in WarpGuardianModules)
            {
                var module = Child(body, field, typeof(PhotonView), typeof(PLDamageableSpaceObject)).GetComponent<PLDamageableSpaceObject>();
                module.GetComponent<PhotonView>().viewID = ++s_LevelViewID;
                module.transform.localPosition = pos;
                module.Destroyable = module.StayVisibleWhenDestroyed = true;
                module.MaxHealth = module.Health = module.SlowHealth = WarpGuardianModuleHealth;
                var visual = Drawn(Child(module.gameObject, "Visual", typeof(BoxCollider)));
                visual.layer = ExteriorLayer;
                visual.GetComponent<MeshRenderer>().sharedMaterial = guardian.CleanMat;
                visual.GetComponent<BoxCollider>().size = size;
                Add(visual, typeof(PLDamageableSpaceObject_Collider));
                module.Visuals = new[] { visual };
                typeof(PLWarpGuardian).GetField(field).SetValue(guardian, module);
            }
            guardian.BeamFireLoc = Spot(guardian.HeadBeamWeapon.gameObject, "BeamFireLoc", new Vector3(0f, 10f, 60f));
            guardian.BeamObjects = Placeholders.Many<GameObject>(2, "BeamObject", guardian.FaceBeamActiveGO.transform);
            guardian.SideEnergyProjFireLoc = Spot(guardian.SideEnergyProjWeapon.gameObject, "SideEnergyProjFireLoc", new Vector3(45f, 3f, 26f));
            guardian.SideCannonFireLoc = Spot(guardian.SideCannonModule.gameObject, "SideCannonFireLoc", new Vector3(-45f, 3f, 26f));
            guardian.LightningSpawnPoints = Enumerable.Range(0, 4).Select(i => Spot(body, "LightningSpawnPoint" + i, new Vector3(24f * i - 36f, 35f, -55f))).ToArray();
            guardian.StunnedPS = Placeholders.Many<ParticleSystem>(2, "StunnedPS", guardian);
            guardian.EnergyProjPrefab = Prefab("EnergyProjPrefab", typeof(Rigidbody), typeof(SphereCollider), typeof(PLCurvedProjectile));
            guardian.EnergyProjPrefab.GetComponent<Rigidbody>().useGravity = false;
            guardian.EnergyProjPrefab.tag = "Projectile";
            var boundary = Obj("WarpBubble_Boundary", typeof(SphereCollider)).GetComponent<SphereCollider>();
            boundary.isTrigger = true;
            boundary.radius = 3000f;
            guardian.IgnoredBoundaryCollider = boundary;
            // Built at the origin, its spots set where they stand on its body; then it is moved out, they with it.
            go.transform.position = new Vector3(0f, 0f, 500f);
        }

        // The guardian's modules (its fields) where they sit on its hull and the size of each: the head ahead, the weapons at
        // the sides, the boost module behind, the boarding system and the module repair module on its back, the bottom armor
        // cladding its underside from tail to chin, over the core.
        static readonly (string field, Vector3 pos, Vector3 size)[] WarpGuardianModules =
        {
            ("HeadBeamWeapon", new Vector3(0f, 10f, 45f), new Vector3(24f, 20f, 24f)),
            ("SideEnergyProjWeapon", new Vector3(45f, 3f, 8f), new Vector3(24f, 15f, 30f)),
            ("SideCannonModule", new Vector3(-45f, 3f, 8f), new Vector3(24f, 15f, 30f)),
            ("BoostModule", new Vector3(0f, 3f, -45f), new Vector3(30f, 21f, 24f)),
            ("BoardingSystem", new Vector3(0f, 21f, -15f), new Vector3(21f, 12f, 21f)),
            ("ModuleRepairModule", new Vector3(0f, 21f, 15f), new Vector3(21f, 12f, 21f)),
            ("BottomArmor", new Vector3(0f, -15f, 12f), new Vector3(60f, 12f, 96f)),
            ("Core", new Vector3(0f, -5f, 0f), new Vector3(12f, 6f, 12f)),
        };

        static void StopAsteroid()
        {
            Drawn(Obj("AsteroidSetup_Planet"));
            Drawn(Obj("AsteroidSetup_Moon"));
            Drawn(Obj("AsteroidSetup_Asteroid"));
            Drawn(Obj("Mission_Asteroid_01"));
            Obj("PLTimingView", typeof(PhotonView), typeof(PLTimingView)).GetComponent<PhotonView>().viewID = ++s_LevelViewID;
            Obj("AsteroidSetup_UI_Timer", typeof(Canvas), typeof(Text));
            Obj("AsteroidSetup_BurningLight", typeof(Light));
            Obj("PlayerShip_ParticleSystem_Burning", typeof(ParticleSystem), typeof(Light));
            Cinematic("WinCutscene");
            Cinematic("LossCutscene");
        }
    }
}
