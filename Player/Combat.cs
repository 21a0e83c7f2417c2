// Ship combat: the enemy drone the game spawns (PLPersistantEncounterInstance.SpawnEnemyShip by its prefab name), what a
// destroyed ship leaves (explosion, scrap), the parts of a crew's ship that fighting works through (startup switchboard,
// main turret station, atrium, the turrets' HUD, the outside view's ship and sector markers) and combat training's: the
// drone spawn points (a drone comes out once the player takes the training ship's main turret) and the startup screen
// that powers the training ship.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The number of ship explosions (PLShipInfoBase.ShipExplosionID runs up to the abyss boss's, 20).
        const int ShipExplosions = 21;

        static void BuildCombat(PLGlobal global)
        {
            // A destroyed ship's explosion, and the hull hits it throws around.
            global.ShipExplosions = Enumerable.Range(0, ShipExplosions).Select(i => Prefab("ShipExplosion" + i)).ToArray();
            ShotEffects(global);
            Grenades();
            ResourceRegistry.Register("HullHit", Prefab("HullHit"));
            ResourceRegistry.Register("AbyssHullHit", Prefab("AbyssHullHit"));
            // The scrap a destroyed ship leaves in space, for a ship to fly by and collect.
            Add(global.ScrapPrefab, typeof(Rigidbody), typeof(PLSpaceScrap));
            global.ScrapPrefab.GetComponent<Rigidbody>().useGravity = false;
            // The probe a powered ship's sensor dish fires now and then, unmanned.
            ResourceRegistry.Register("Probe", Prefab("Probe", typeof(PLProbeInstance)));
            // The security drone (E_WDDRONE1) the academy's weapons test and the sectors' drone patrols spawn.
            Drone(NetworkPrefab("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(EShipType.E_WDDRONE1), typeof(PLWDDroneInfo)));
            // A crew's ship's bridge has the startup switchboard (its first switch powers the ship's stations).
            foreach (var type in StartingShipClasses.Keys)
            {
                var ship = (GameObject)Resources.Load("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type));
                Switchboard(ship);
                MainTurretStation(ship.GetComponent<PLShipInfo>());
                // Its atrium, in a room of its own, respawns the crew who died.
                var atrium = Child(ship, "Atrium", typeof(PLAtrium));
                atrium.transform.localPosition = new Vector3(0f, 0f, -10f);
                atrium.GetComponent<PLAtrium>().MyShipInfo = ship.GetComponent<PLShipInfo>();
                SystemTerminals(ship.GetComponent<PLShipInfo>());
            }
            // The marker the outside view shows on a detected ship (PLUIOutsideWorldUI.GetShipUIElementForShip finds its parts
            // by name): its name, frame, hull and shield bars, lock, warp and distress icons, the lock-on icons of its systems.
            var outside = Built<PLUIOutsideWorldUI>();
            foreach (var part in new[] { "Corners", "HullValue", "ShldValue", "Shld", "Hull" }) Child(outside.ShipUIElement_Prefab, part, typeof(Image));
            foreach (var part in new[] { "ShipName", "WarpCharge" }) Child(outside.ShipUIElement_Prefab, part, typeof(Text));
            foreach (var part in new[] { "LockIcon", "Distress1", "Distress2", "Distress3", "WarpIcon" }) Child(outside.ShipUIElement_Prefab, part, typeof(RawImage));
            for (int i = 0; i < 4; i++) Child(Child(outside.ShipUIElement_Prefab, "SystemLockOnIcon" + i, typeof(Image)), "Text", typeof(Text));
            // The marker it shows on each sector in warp range while the pilot's sectors are shown (GetSectorUIElementForSector
            // finds its parts by name): the sector's name, its icon and the backdrop.
            Child(outside.SectorUIElement_Prefab, "Label", typeof(Text));
            foreach (var part in new[] { "Image", "BG" }) Child(outside.SectorUIElement_Prefab, part, typeof(Image));
            // A turret shows its gunner the turret HUD.
            foreach (var turret in Turrets)
            {
                var instance = ((GameObject)Resources.Load("NetworkPrefabs/Component_Prefabs/" + turret)).GetComponent<PLTurretInstance>();
                instance.TurretHUD = Child(instance.gameObject, "TurretHUD", typeof(PLTurretHUD)).GetComponent<PLTurretHUD>();
                Barrel(instance);
            }
        }

        // The academy's spawn points of the drones its weapons and science tests fight; its training ship's switchboard,
        // main turret station and the startup screen on its screen hub (which counts the ship's startup steps: with none
        // done its reactor powers nothing).
        static void BuildAcademyCombat(PLAcademy academy)
        {
            academy.DroneSpawnTransforms = Placeholders.Many<Transform>(3, "DroneSpawn", academy);
            academy.ScienceDroneSpawnTransforms = Placeholders.Many<Transform>(3, "ScienceDroneSpawn", academy);
            TrainingShipInFlight(academy);
            var ship = academy.Ship;
            Switchboard(ship.gameObject);
            MainTurretStation(ship);
            Screen<PLStartupScreen>(ship);
            // The floor the crewman walks from his spawn to the main turret station, and where he respawns after a death
            // (PLAcademy.RespawnPawn; no tip volume moves him on to a later point).
            Vector3 spawn = academy.Pawn.transform.position, station = ship.WeaponsSystem.MainTurretStationTransform.position;
            Floor(academy.gameObject, Vector3.Min(spawn, station) - new Vector3(5f, StandHeight, 5f), Vector3.Max(spawn, station) + new Vector3(5f, -StandHeight, 5f));
            academy.RespawnTransforms = Placeholders.Many<Transform>(1, "RespawnTransform", academy);
            academy.RespawnTransforms[0].position = spawn;
        }

        // A drone: a ship without crew or interior, a flying body of its own that flies itself.
        static PLShipInfoBase Drone(GameObject go)
        {
            var ship = go.GetComponent<PLShipInfoBase>();
            ship.ShipRoot = go;
            ship.AIControlled = true;   // nobody aboard: its flight AI flies it
            return Flying(ship);
        }

        // A ship's main turret station stands apart from the pilot's seat, the stations of its regular turrets beside it.
        static void MainTurretStation(PLShipInfo ship)
        {
            var weapons = ship.WeaponsSystem;
            weapons.MainTurretStationTransform.localPosition = new Vector3(0f, 0f, 20f);
            weapons.RegularTurretStationTransforms = Placeholders.Many<Transform>(ship.RegularTurretPoints.Length, "RegularTurretStation", weapons);
            for (int i = 0; i < weapons.RegularTurretStationTransforms.Length; i++)
                weapons.RegularTurretStationTransforms[i].localPosition = new Vector3((i % 2 == 0 ? -4f : 4f) * (i / 2 + 1), 0f, 20f);
        }

        // A crew's ship's five systems each have a terminal aboard, in a row ahead of the crew's spawn, that a repair gun
        // fixes (PLShipInfo's repairable system instances).
        static void SystemTerminals(PLShipInfo ship)
        {
            var systems = new PLMainSystem[] { ship.EngineeringSystem, ship.WeaponsSystem, ship.ComputerSystem, ship.LifeSupportSystem, ship.PilotingSystem };
            ship.RepairableSystemInstances = systems.Select((system, i) =>
            {
                var terminal = Child(ship.gameObject, system.name + "Terminal", typeof(PLSystemInstance));
                terminal.transform.localPosition = new Vector3(4f * i - 8f, 0f, 8f);
                terminal.GetComponent<PLSystemInstance>().MySystem = system;
                return terminal.GetComponent<PLSystemInstance>();
            }).ToArray();
        }

        // The startup switchboard on a ship's bridge.
        static void Switchboard(GameObject ship) =>
            ship.GetComponent<PLShipInfo>().StartupSwitchBoard = Child(ship, "StartupSwitchBoard", typeof(PLStartupSwitchBoard)).GetComponent<PLStartupSwitchBoard>();
    }
}
