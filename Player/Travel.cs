// Travel: the level of a sector in open space and what it is strewn with; the ship's screens (a screen hub, as a ship
// interior holds it, with the warp drive screen the crew charges and engages the warp drive on) and the NGUI root each
// screen hub draws its screens under.
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        // A sector in open space a crew warps to (the level of a sector with no encounter of its own, such as a graveyard).
        const int SpaceLevelID = 2;

        static void RegisterTravel() => SceneRegistry.Register(SpaceLevelID, "Space", BuildSpace);

        static void BuildSpace()
        {
            Obj("Game", typeof(PLGameShip));
            ActivateBuilt();
        }

        // The UI root a screen hub instantiates (PLUIScreen.InitScreen): its camera and its root panel; the asteroids an
        // asteroid field sector is strewn with (PLPersistantEncounterInstance.CreateAsteroids picks among them) and the
        // wrecks of a ship graveyard (generated from the sector's seed, PLGraveyardEncounter.InitGame).
        static void BuildTravel(PLGlobal global)
        {
            global.AsteroidPrefabs = new[] { Drawn(Prefab("Asteroid0", typeof(MeshCollider))), Drawn(Prefab("Asteroid1", typeof(MeshCollider))), Drawn(Prefab("Asteroid2", typeof(MeshCollider))) };
            global.GraveyardPrefab = Prefab("GraveyardPrefab", typeof(PLRandomChildItem));
            global.UIRootPrefab = Prefab("UIRootPrefab", typeof(UIRoot));
            Child(global.UIRootPrefab, "Camera", typeof(Camera), typeof(UICamera));
            Child(global.UIRootPrefab, "Panel", typeof(UIPanel));
            BuildScreens(global);
        }

        // A ship is the root of its parts (kept across the levels it warps through), with a screen hub and its warp drive
        // screen (a drawn screen of the hub).
        static void ShipScreens(PLShipInfo ship)
        {
            ship.ShipRoot = ship.gameObject;
            var hub = Child(ship.gameObject, "ScreenHub", typeof(PLScreenHubBase)).GetComponent<PLScreenHubBase>();
            hub.OptionalShipInfo = ship;
            hub.OptionalTLI = ship.MyTLI;
            ship.MyScreenBase = hub;
            Screen<PLWarpDriveScreen>(ship);
        }
    }
}
