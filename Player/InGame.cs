// The game once a crew starts: the prefabs the game instantiates over the network (PhotonNetwork.Instantiate by
// their Resources path) as placeholders carrying the real components, and the level scenes the game loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // Lengths of inspector arrays the code indexes: starting ships (PLUICreateGameMenu.Enter lists 15), skyboxes
        // (PLGlobal.GetSkyboxIndex picks up to 19), factions (as many as the crew's reputation levels), research materials.
        const int StartingShips = 15, Skyboxes = 20, Factions = 6, ResearchMaterials = 6;
        // The starting ships' classes (PLUICreateGameMenu.CreateShipInfoFromType).
        static readonly Dictionary<EShipType, Type> StartingShipClasses = new Dictionary<EShipType, Type>
        {
            { EShipType.E_INTREPID, typeof(PLIntrepidInfo) }, { EShipType.E_WDCRUISER, typeof(PLCruiserInfo) }, { EShipType.E_STARGAZER, typeof(PLStarGazerInfo) },
            { EShipType.E_ROLAND, typeof(PLRolandInfo) }, { EShipType.E_DESTROYER, typeof(PLWDDestroyerInfo) }, { EShipType.E_CARRIER, typeof(PLCarrierInfo) },
            { EShipType.E_OUTRIDER, typeof(PLOutriderInfo) }, { EShipType.E_FLUFFY_DELIVERY, typeof(PLFluffyShipInfo) }, { EShipType.E_ANNIHILATOR, typeof(PLWDAnnihilatorInfo) },
            { EShipType.E_CIVILIAN_STARTING_SHIP, typeof(PLCivilianStartingShipInfo) }, { EShipType.OLDWARS_HUMAN, typeof(PLOldWarsShip_Human) },
            { EShipType.OLDWARS_SYLVASSI, typeof(PLOldWarsShip_Sylvassi) }, { EShipType.E_POLYTECH_SHIP, typeof(PLPolytechShipInfo) },
            { EShipType.E_FLUFFY_TWO, typeof(PLFluffyShipInfo2) }, { EShipType.E_ABYSS_PLAYERSHIP, typeof(PLAbyssShipInfo) },
        };
        // The turret prefabs by name (PLTurret.GetTurretPrefabPath of each turret kind).
        static readonly string[] Turrets = { "AbyssMegaTurret", "AbyssTurret", "AbyssWardenTurret", "BioHazardTurret", "CorruptedLaserTurret",
            "DefenderTurret", "FlamelanceTurret", "FocusLaserTurret", "LaserTurret", "LightningTurret", "MegaTurret", "MegaTurret2", "MegaTurret3",
            "MegaTurret_Proj", "MegaTurret_RF", "MegaTurret_WDExperiment", "MissileTurret", "PhaseTurret", "RailgunTurret", "RailgunTurretAncient",
            "ScrapperTurret", "SporeTurret", "SpreadshotTurret", "SylvassiTurret", "Turret" };
        // The level scenes by the ids the game loads them with (PLEncounterManager.ASyncLoadLevel).
        const int ColonialHubLevelID = 3, AcademyLevelID = 120, CombatTrainingLevelID = 127;

        static void RegisterGame()
        {
            SceneRegistry.Register(ColonialHubLevelID, "ColonialHub", BuildColonialHub);
            SceneRegistry.Register(AcademyLevelID, "Academy", BuildAcademy);
            SceneRegistry.Register(CombatTrainingLevelID, "CombatTraining", BuildAcademy);
            RegisterEconomy();
            RegisterTravel();
            RegisterLevels();
            RegisterSpecial();

            // The moons a planet level adds around its planet, drawn.
            foreach (var moon in new[] { "Prefabs/Moon", "Prefabs/Moon2", "Prefabs/Moon3" })
                ResourceRegistry.Register(moon, Drawn(Prefab(moon.Substring(8))));
            // The path finder the game instantiates once (PLPathfinder.GetInstance), with its A* object.
            ResourceRegistry.Register("Pathfinder", Prefab("Pathfinder", typeof(PLPathfinder)));
            // The captain's chairs a ship shows by chair type (PLCaptainsChair.Tick).
            for (int i = 0; i < (int)ECaptainsChairType.E_MAX; i++)
                ResourceRegistry.Register("NetworkPrefabs/Component_Prefabs/CaptainsChair_" + i, Prefab("CaptainsChair_" + i, typeof(PLCaptainsChairInstance)));
            // The turrets a ship shows.
            foreach (var turret in Turrets)
                ResourceRegistry.Register("NetworkPrefabs/Component_Prefabs/" + turret, Prefab(turret, typeof(PLTurretInstance)));
            // The crews' starting ships (PLUICreateGameMenu's list) by their prefab names.
            foreach (var ship in StartingShipClasses)
                Ship(NetworkPrefab("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(ship.Key), ship.Value));
            NetworkPrefab("NetworkPrefabs/PlayerVoice", typeof(AudioSource), typeof(PhotonVoiceRecorder), typeof(PhotonVoiceSpeaker), typeof(PLPhotonVoice));
            NetworkPrefab("NetworkPrefabs/PLServer", typeof(PLServer));
            var classInfo = NetworkPrefab("NetworkPrefabs/ServerClassInfo", typeof(PLServerClassInfo), typeof(PLPawnInventoryBase)).GetComponent<PLServerClassInfo>();
            classInfo.ClassLockerInventory = classInfo.GetComponent<PLPawnInventoryBase>();
            CrewPlayer(NetworkPrefab("NetworkPrefabs/PLPlayer"));
            NetworkPrefab("NetworkPrefabs/BasicLongRangeDialogueActor", typeof(PLHailTarget_BasicLongRangeActor));
            // The dice game a crew plays aboard (PLShipInfo.CreateDiceGame).
            var dice = NetworkPrefab("NetworkPrefabs/LiarsDiceGame", typeof(PLLiarsDiceGame)).GetComponent<PLLiarsDiceGame>();
            Add(dice.Canvas.gameObject, typeof(PLGraphicRaycaster));
            InPersonAboard(dice);
            // The crew's pawns by race (PLPlayer.GetPawnPrefabName), which the appearance menu previews too.
            foreach (var race in new[] { "PLPawnHuman", "PLPawnSylvassi", "PLPawnAndroid" })
                Customizable(Pawn(NetworkPrefab("NetworkPrefabs/" + race)));
            RegisterShips();
        }

        // Scene 0's managers and UI parts that only a running game uses.
        static void BuildIntroForGame()
        {
            var global = Built<PLGlobal>();
            var tab = Built<PLTabMenu>();
            var classMenu = Built<PLUIClassSelectionMenu>();
            BuildCombat(global);
            BuildShips(global);
            BuildSpecial();
            // The classes' names (as the game names them) and descriptions, and the class menu's player name labels.
            global.ClassNames = Enumerable.Range(0, Classes).Select(PLPlayer.GetClassNameFromID).ToArray();
            global.ClassDesc = Placeholders.Many<string>(Classes, "ClassDesc");
            classMenu.Class_PlayerName = Placeholders.Many<Text>(Classes, "ClassPlayerName", classMenu);
            // The skyboxes by index.
            global.SkyboxMats = Placeholders.Many<Material>(Skyboxes, "SkyboxMat");
            global.SkyboxColors = new Color[Skyboxes];
            // The factions' colours by faction id.
            global.Galaxy.FactionColors = new Color[Factions];
            // The player ships' prefab names by ship type (the starting ship a new crew spawns with).
            global.PlayerShipNetworkPrefabNames = Enumerable.Range(0, (int)EShipType.E_ABYSS_PLAYERSHIP + 1).Select(t => PLPersistantEncounterInstance.GetPrefabNameForShipType((EShipType)t)).ToArray();
            global.ResearchMaterialTypeSprites = Placeholders.Many<Sprite>(ResearchMaterials, "ResearchMaterialTypeSprite");
            BuildTravel(global);
            BuildLevels(global);
            Obj("PLSaveGameIO", typeof(PLSaveGameIO), typeof(PLDontDestroyOnLoad));
            Obj("PLCampaignIO", typeof(PLCampaignIO), typeof(PLDontDestroyOnLoad));
            Obj("PLReadableStringManager", typeof(PLReadableStringManager), typeof(PLDontDestroyOnLoad));
            Obj("PLGameStatic", typeof(PLGameStatic), typeof(PLDontDestroyOnLoad));
            Obj("PLVoiceChatManager", typeof(PLVoiceChatManager), typeof(PLDontDestroyOnLoad));
            // Starting a crew: the new-crew menu with a button per starting ship.
            var create = Menu<PLUICreateGameMenu>();
            create.ShipSelectionButtons = Placeholders.Many<Button>(StartingShips, "ShipSelectionButton", create);
            // The campaigns' pictures, each with its caption.
            foreach (var campaign in new[] { create.LCCampaignImageRoot, create.PTCampaignImageRoot, create.AbyssCampaignImageRoot })
            {
                Add(campaign.gameObject, typeof(Image));
                Child(campaign.gameObject, "Caption", typeof(Text));
            }
            // In game, the escape menu; continuing a saved voyage, the load menu listing the saves, a row per save
            // (a button with its name, time, cloud icon and delete button).
            Menu<PLUIEscapeMenu>();
            var load = Menu<PLUILoadMenu>();
            load.LoadGamePrefab = Prefab("LoadGamePrefab", typeof(RectTransform), typeof(Image), typeof(Button));
            Child(load.LoadGamePrefab, "Text", typeof(RectTransform), typeof(Text));
            Child(load.LoadGamePrefab, "Time", typeof(RectTransform), typeof(Text));
            Child(load.LoadGamePrefab, "SteamCloudIcon", typeof(RectTransform), typeof(Image));
            Child(load.LoadGamePrefab, "DeleteSave", typeof(RectTransform), typeof(Image), typeof(Button));
            tab.ItemShopMenu = Child(tab.gameObject, "ItemShopMenu", typeof(PLItemShopMenu)).GetComponent<PLItemShopMenu>();
            tab.DialogueMenu = Child(tab.gameObject, "DialogueMenu", typeof(PLDialogueMenu)).GetComponent<PLDialogueMenu>();
            DialogueChoices(tab.DialogueMenu);
            tab.BotInvBtns = Placeholders.Many<Button>(4, "BotInvBtn", tab);
            tab.BotInvLabels = Placeholders.Many<Text>(4, "BotInvLabel", tab);
            BuildShip(tab);
            BuildCrew(tab);
            CloakingPanels();
            BuildAI(global);
        }

        // The colonial hub, where a Colonial Union crew starts: a planet level.
        static void BuildColonialHub()
        {
            Obj("Game", typeof(PLGamePlanet));
            BuildShipHub();
            BuildTradingStation();
            HubResident();
            ActivateBuilt();
        }

        // The academy: a planet level (its teleporter location is the surface, sub-hub 9001) with the academy's training
        // ship and the academy itself, whose own crewman and pawn the player plays (scene views 1-3). Combat training is
        // started the same way (no crewman logs in, PLNetworkManager.ServerWaitForHubIDAndLoadLevel), so its level holds
        // the academy's too.
        static void BuildAcademy()
        {
            var game = Obj("Game", typeof(PLGamePlanet), typeof(PLTeleportationLocationInstance));
            Teleporter(game.GetComponent<PLTeleportationLocationInstance>());
            var academy = Obj("Academy", typeof(PLAcademy)).GetComponent<PLAcademy>();
            academy.Ship = Ship(Obj("AcademyShip", typeof(PhotonView), typeof(PLAcademyShipInfo)), 1);
            academy.Ship.TeamID = 0;
            academy.Player = CrewPlayer(Obj("AcademyPlayer"), 2);
            academy.Pawn = Pawn(Obj("AcademyPawn"), 3);
            // The rooms of the training ship the pawn walks through, the levers of its simulations, the scrap the pilot
            // collects.
            foreach (var f in typeof(PLAcademy).GetFields().Where(f => f.FieldType == typeof(PLAABB)))
                f.SetValue(academy, Child(academy.gameObject, f.Name, typeof(PLAABB)).GetComponent<PLAABB>());
            academy.EngReacSimulation = Child(academy.gameObject, "EngReacSimulation", typeof(PLAcademyLever)).GetComponent<PLAcademyLever>();
            academy.SciWarpSimulation = Child(academy.gameObject, "SciWarpSimulation", typeof(PLAcademyLever)).GetComponent<PLAcademyLever>();
            academy.PilotingGoalScrap = Child(academy.gameObject, "PilotingGoalScrap", typeof(PLSpaceScrap)).GetComponent<PLSpaceScrap>();
            BuildAcademyCombat(academy);
            ActivateBuilt();
        }

        // A crewman (PLPlayer) who carries his inventory; a scene one has its scene view id.
        static PLPlayer CrewPlayer(GameObject go, int sceneViewID = 0)
        {
            Add(go, typeof(PhotonView), typeof(PLPlayer), typeof(PLPawnInventory));
            var player = go.GetComponent<PLPlayer>();
            player.MyInventory = go.GetComponent<PLPawnInventory>();
            if (sceneViewID != 0) go.GetComponent<PhotonView>().viewID = sceneViewID;
            return player;
        }

        // A crewman's pawn: the body turns with the horizontal mouse look, the camera point with the vertical one; it walks
        // by its own character controller.
        static PLPawn Pawn(GameObject go, int sceneViewID = 0)
        {
            Add(go, typeof(PhotonView), typeof(CharacterController));
            go.AddComponent<PLPawn>().MyCharacterController = go.GetComponent<CharacterController>();
            Add(go, typeof(PLPawn), typeof(PLMouseLook));
            go.layer = InteriorLayer;
            go.tag = "Pawn";   // what a trigger volume tells a pawn by (PLBaseTransformVolume)
            var pawn = go.GetComponent<PLPawn>();
            pawn.HorizontalMouseLook = go.GetComponent<PLMouseLook>();
            pawn.VerticalMouseLook = Child(pawn.CameraRotationPoint.gameObject, "VerticalMouseLook", typeof(PLMouseLook)).GetComponent<PLMouseLook>();
            pawn.VerticalMouseLook.IsVerticalMouseLook = true;
            pawn.MyMouseLooks = new[] { pawn.HorizontalMouseLook, pawn.VerticalMouseLook };
            pawn.PawnCamera.SetParent(pawn.CameraRotationPoint, false);
            if (sceneViewID != 0) go.GetComponent<PhotonView>().viewID = sceneViewID;
            return pawn;
        }

        // A teleporter location with its one target.
        static void Teleporter(PLTeleportationLocationInstance tli) =>
            tli.AllTTIs = new[] { Child(tli.gameObject, "TeleporterTarget", typeof(PLTeleportationTargetInstance)).GetComponent<PLTeleportationTargetInstance>() };

        // A ship with the parts the code works through; a scene ship's view has the scene view id it is given.
        static PLShipInfo Ship(GameObject go, int sceneViewID = 0)
        {
            var ship = (PLShipInfo)Flying(go.GetComponent<PLShipInfo>());
            // Its interior is a teleporter location of its own.
            Add(go, typeof(PLTeleportationLocationInstance));
            ship.MyTLI = go.GetComponent<PLTeleportationLocationInstance>();
            ship.MyTLI.MyShipInfo = ship;
            Teleporter(ship.MyTLI);
            // Where each class's pawn starts aboard.
            ship.Spawners = Placeholders.Many<GameObject>(Classes, "Spawner", ship);
            ShipScreens(ship);
            if (sceneViewID != 0) go.GetComponent<PhotonView>().viewID = sceneViewID;
            return ship;
        }

        // A ship (a crew's or a drone) as a flying body: the exterior (rigidbody and controls) with the shield bubble drawn
        // around it, its sensor object, its flight AI that flies it when nobody pilots it, and its five systems (engineering, weapons,
        // computer, life support, piloting) as parts of it.
        static PLShipInfoBase Flying(PLShipInfoBase ship)
        {
            Add(ship.Exterior, typeof(Rigidbody), typeof(PLShipControl));
            ship.MyShipControl = ship.Exterior.GetComponent<PLShipControl>();
            ship.MyShipControl.ShipInfo = ship;
            // What other ships' sensors detect, scan and target of it.
            Add(ship.gameObject, typeof(PLSensorObjectShip));
            ship.MySensorObjectShip = ship.GetComponent<PLSensorObjectShip>();
            ship.MySensorObjectShip.MyShipInfo = ship;
            Drawn(ship.Shield);
            Body(ship);
            Add(ship.gameObject, typeof(PLFlightAI));
            ship.MyFlightAI = ship.GetComponent<PLFlightAI>();
            ship.MyFlightAI.MyShipInfo = ship;
            ship.MyFlightAI.TargetObjectToFlyTo = null;   // an object to fly to is the game's to give (none in the scene)
            ship.EngineeringSystem = System<PLEngineeringSystem>(ship);
            ship.WeaponsSystem = System<PLWeaponsSystem>(ship);
            ship.ComputerSystem = System<PLComputerSystem>(ship);
            ship.LifeSupportSystem = System<PLLifeSupportSystem>(ship);
            ship.PilotingSystem = System<PLPilotingSystem>(ship);
            return ship;
        }

        // One of a ship's systems, a part of it.
        static T System<T>(PLShipInfoBase ship) where T : PLMainSystem
        {
            var system = Child(ship.gameObject, typeof(T).Name, typeof(T)).GetComponent<T>();
            system.MyShipInfo = ship;
            return system;
        }

        // The component T of a root built for the scene being built.
        static T Built<T>() where T : Component => s_Built.Select(go => go.GetComponent<T>()).First(c => c != null);

        // A prefab under Resources/path: a PhotonView and the components, filled as the prefab asset holds them.
        static GameObject NetworkPrefab(string path, params Type[] components)
        {
            var go = Prefab(path.Substring(path.LastIndexOf('/') + 1), typeof(PhotonView));
            Add(go, components);
            ResourceRegistry.Register(path, go);
            return go;
        }
    }
}
