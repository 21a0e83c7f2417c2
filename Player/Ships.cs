// Ships: the parts of the ships' prefabs that their classes' code reads beyond what every ship has — the barrels and
// beams of the turrets, the auto-turret points of the hulls that carry auto turrets, the biscuit bomb a Fluffy ship
// carries, the research materials an Outrider shows and the flood, map and missile bay of the abyss submersible.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        // The research materials' kinds (PLOutriderInfo's pickups show one of them), the pickups the Outrider's lab holds.
        const int ResearchPickups = 3;
        // The auto turrets a hull carries (its E_COMP_AUTO_TURRET slots: the Destroyer's two, the Roland's four).
        static readonly (EShipType type, int points)[] AutoTurretHulls = { (EShipType.E_DESTROYER, 2), (EShipType.E_ROLAND, 4) };

        static void RegisterShips()
        {
            TurretParts();
            foreach (var (type, points) in AutoTurretHulls)
            {
                var ship = ShipPrefab(type).GetComponent<PLShipInfoBase>();
                ship.AutoTurretPoints = Enumerable.Range(1, points).Select(i => Child(ship.Exterior, "AutoTurretPoint" + i).transform).ToArray();
            }
            // The biscuit bomb a Fluffy ship shows at its attach point while it carries one (PLFluffyShipInfo.Update): a
            // drawn missile.
            Drawn(NetworkPrefab("NetworkPrefabs/BiscuitBomb_01", typeof(Rigidbody), typeof(BoxCollider), typeof(PLBiscuitBomb)));
            // The Outrider's lab: the research material pickups and the racks that rise as materials are collected.
            var outrider = ShipPrefab(EShipType.E_OUTRIDER).GetComponent<PLOutriderInfo>();
            outrider.ResearchItemPickups = Enumerable.Range(0, ResearchPickups).Select(i => Child(outrider.gameObject, "ResearchItemPickup" + i, typeof(PLPickupObject)).GetComponent<PLPickupObject>()).ToArray();
            outrider.ResearchMaterialTransforms = Placeholders.Many<Transform>(ResearchMaterials, "ResearchMaterialRack", outrider);
            AbyssSubmersible(ShipPrefab(EShipType.E_ABYSS_PLAYERSHIP).GetComponent<PLAbyssShipInfo>());
        }

        // Scene 0's ship parts: the research materials as they show lying about (an Outrider's pickups).
        static void BuildShips(PLGlobal global) =>
            global.ResearchMaterialsVisualPrefabs = Enumerable.Range(0, ResearchMaterials).Select(i => Drawn(Prefab("ResearchMaterialVisual" + i, typeof(BoxCollider)))).ToArray();

        // The registered prefab of a ship type.
        static GameObject ShipPrefab(EShipType type) => (GameObject)Resources.Load("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type));

        // The turrets' optional parts their code works through: the spreadshot's three glowing barrels, the lightning
        // turret's spark and drawn bolt, the phase turret's flares and beams, the flamelance's flames, the scorch it leaves
        // on a ship and its light.
        static void TurretParts()
        {
            Optional("SpreadshotTurret", i => Drawn(Child(Turret("SpreadshotTurret"), "Barrel" + i)), 3);
            Optional("LightningTurret", i => i == 0 ? Child(Turret("LightningTurret"), "Spark", typeof(ParticleSystem)) : Drawn(Child(Turret("LightningTurret"), "Bolt")), 2);
            Optional("PhaseTurret", i => Child(Turret("PhaseTurret"), "PhaseEffect" + i, typeof(ParticleSystem)), 5);
            Optional("FlamelanceTurret", i => i < 5 ? Child(Turret("FlamelanceTurret"), "Flame" + i, typeof(ParticleSystem))
                : i == 5 ? Prefab("FlamelanceScorch") : Child(Turret("FlamelanceTurret"), "FlameLight", typeof(Light)), 7);
        }
        static GameObject Turret(string name) => (GameObject)Resources.Load("NetworkPrefabs/Component_Prefabs/" + name);
        static void Optional(string turret, System.Func<int, GameObject> part, int n) =>
            Turret(turret).GetComponent<PLTurretInstance>().OptionalGameObjects = Enumerable.Range(0, n).Select(part).ToArray();

        // The abyss submersible: the flood water inside (a drawn plane under a holder, rising as the ship floods), the map
        // of the abyss on its bridge, its missile bay and its exterior drawn with its hull and its thrusters' glow.
        static void AbyssSubmersible(PLAbyssShipInfo ship)
        {
            Drawn(Child(ship.FloodObject, "FloodPlane"));
            ship.Map = Child(ship.gameObject, "AbyssMap", typeof(PLAbyssMap)).GetComponent<PLAbyssMap>();
            var mapPoints = ship.Map.MainPS.gameObject.AddComponent<ParticleSystemRenderer>();   // the mapped points, drawn
            mapPoints.sharedMaterial = (Material)Placeholders.Make(typeof(Material), "MapPoints");
            ship.MissileRefillModule = Child(ship.gameObject, "MissileRefillModule", typeof(PLAbyssMissileRefillModule)).GetComponent<PLAbyssMissileRefillModule>();
            ship.ExteriorMeshRenderer.sharedMaterials = new[] { (Material)Placeholders.Make(typeof(Material), "Hull"), (Material)Placeholders.Make(typeof(Material), "ThrusterGlow") };
        }
    }
}
