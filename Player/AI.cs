// The AI's part of the scenes: a crew's ship's deck, where its crew and bots walk, in its interior: its rooms, and the
// navigation graph over what stands in them, which the ship loads through its A* connection as it would the graph its
// editor baked; the fire a damaged system catches.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pathfinding;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        // A crewman stands (his pawn's origin) this high over the deck, half his controller's height: PLBotController walks
        // a path with its pawn 0.9 m over it, PLCombatTarget looks for a pawn's graph area 0.9 m below it.
        const float StandHeight = 1f;
        // A room reaches this far beside and beyond the parts in it, and this high over the deck; the walkable ground
        // reaches this far around the graph's nodes and links.
        const float RoomMargin = 3f, RoomHeight = 3f, WalkableRadius = 1.5f;
        // Where a ship's graph data lies under Resources (PLShipAStarConnection.DataPath names it as the editor's asset path).
        const string NavMeshes = "NavMeshes/";

        static void BuildAI(PLGlobal global)
        {
            // The fire a ship's system catches (PLServer.ClientCreateFireAtSystem and the spreading fires), and the green fire.
            global.FireObject = Prefab("FireObject", typeof(PLFire));
            global.GreenFireObject = Prefab("GreenFireObject", typeof(PLFire));
            global.GreenFireObject.GetComponent<PLFire>().IsGreenFire = true;
            // The crews' ships: the starting ships and the ships met in space that have a crew aboard.
            foreach (var type in StartingShipClasses.Keys.Concat(MetShipClasses.Keys))
                if (ShipPrefab(type).GetComponent<PLShipInfo>() is PLShipInfo ship) Deck(ship);
        }

        // A crew's ship's deck: its interior (which the ship moves to a place of its own, PLShipInfo.SetupInteriorPosition)
        // holds the parts its crew walks among, in rooms in a row from aft to fore: the atrium; the bridge, where the crew
        // comes aboard (the classes' spawn points, the teleporter's target), with the startup switchboard, its levers,
        // the screens and the pilot's seat; the systems' terminals; the turret stations. The graph has a node at each part,
        // at each room's middle and at each doorway between two rooms, each part linked to its room's middle, each room's
        // middle to its doorways.
        static void Deck(PLShipInfo ship)
        {
            var interior = ship.InteriorStatic.transform;
            var rooms = new[]
            {
                ("Atrium", ship.GetComponentsInChildren<PLAtrium>(true).Select(a => a.transform).ToArray()),
                ("Bridge", ship.Spawners.Cast<GameObject>().Select(s => s.transform).Concat(ship.MyTLI.AllTTIs.Select(t => t.transform))
                    .Append(ship.StartupSwitchBoard.transform)
                    .Append(ship.PilotingSystem.ActivationPoint).ToArray()),
                ("Systems", ship.RepairableSystemInstances.Select(s => s.transform)
                    .Concat(ship.GetComponentsInChildren<PLCloakingSystemPanel>(true).Select(p => p.transform))
                    .Concat(ship.GetComponentsInChildren<PLNukeActivator>(true).Select(a => a.transform)).ToArray()),
                ("TurretStations", ship.WeaponsSystem.RegularTurretStationTransforms.Prepend(ship.WeaponsSystem.MainTurretStationTransform).ToArray()),
            }.Where(r => r.Item2.Length > 0).ToArray();
            // The screens and the switchboard's levers stand on the bridge.
            var bridge = ship.GetComponentsInChildren<PLUIScreen>(true).Cast<Component>().Concat(ship.GetComponentsInChildren<PLStartupSwitch>(true))
                .Concat(ship.GetComponentsInChildren<PLReactorSafetyPanel>(true)).Select(c => c.transform).ToArray();
            foreach (var part in rooms.SelectMany(r => r.Item2).Concat(bridge))
                part.SetParent(interior, true);

            float deck = ((GameObject)ship.Spawners[0]).transform.position.y - StandHeight;
            var graph = new RecastGraph { walkableRadius = WalkableRadius };
            var nodes = new Dictionary<Vector3, PointNode>();
            PointNode Node(Vector3 at)
            {
                at = new Vector3(at.x, deck, at.z);
                if (!nodes.TryGetValue(at, out var node)) nodes[at] = node = graph.AddNode(at);
                return node;
            }
            // Each room's extent: across, its parts' and the margin; along, to halfway to the next room's parts.
            var ordered = rooms.OrderBy(r => r.Item2.Average(p => p.position.z)).ToArray();
            var boxes = ordered.Select(r => (min: new Vector3(r.Item2.Min(p => p.position.x) - RoomMargin, deck, r.Item2.Min(p => p.position.z) - RoomMargin),
                max: new Vector3(r.Item2.Max(p => p.position.x) + RoomMargin, deck + RoomHeight, r.Item2.Max(p => p.position.z) + RoomMargin))).ToArray();
            for (int i = 0; i + 1 < boxes.Length; i++)
            {
                float wall = (ordered[i].Item2.Max(p => p.position.z) + ordered[i + 1].Item2.Min(p => p.position.z)) / 2f;
                boxes[i].max.z = boxes[i + 1].min.z = wall;
            }
            // The bridge's screens ring the spawn, open only aft (Screens.cs): its doorways are reached from a node two paces aft
            // of the ring's gap, a doorway fore of it round the ring's right side, two paces clear of it (within the bridge),
            // wide of the screens a walker cuts the corners past.
            var spawn = ((GameObject)ship.Spawners[0]).transform.position;
            float round = ScreenRange + 2f;
            var gap = Node(spawn + new Vector3(0f, 0f, -round));
            var side = Node(spawn + new Vector3(round, 0f, -round));
            graph.Connect(gap, side);
            int ring = ordered.TakeWhile(r => r.Item1 != "Bridge").Count();
            boxes[ring].max.x = Mathf.Max(boxes[ring].max.x, spawn.x + round + 1f);
            for (int i = 0; i < ordered.Length; i++)
            {
                var (name, parts) = ordered[i];
                var (min, max) = boxes[i];
                // The room (PLShipInfo.AllRoomAreas are its interior's), its area a box from just under the deck.
                var room = Child(interior.gameObject, name, typeof(PLRoomArea));
                var area = Child(room, name + "Area", typeof(PLAABB)).GetComponent<PLAABB>();
                area.transform.position = new Vector3((min.x + max.x) / 2f, deck + (RoomHeight - 0.5f) / 2f, (min.z + max.z) / 2f);
                area.Dimensions = new Vector3(max.x - min.x, RoomHeight + 0.5f, max.z - min.z);
                var middle = Node(area.transform.position);
                foreach (var part in parts) graph.Connect(Node(part.position), middle);
                if (i == ring) graph.Connect(middle, gap);
                if (i == 0) continue;
                // The doorway to the room aft of it, in the middle of the wall between them.
                var (aftMin, aftMax) = boxes[i - 1];
                var door = Node(new Vector3(i - 1 == ring ? spawn.x + round : (Mathf.Max(min.x, aftMin.x) + Mathf.Min(max.x, aftMax.x)) / 2f, deck, min.z));
                graph.Connect(door, i == ring ? gap : middle);
                graph.Connect(door, i - 1 == ring ? side : Node(new Vector3((aftMin.x + aftMax.x) / 2f, deck, (aftMin.z + aftMax.z) / 2f)));
            }
            var all = boxes.Aggregate((a, b) => (Vector3.Min(a.min, b.min), Vector3.Max(a.max, b.max)));
            graph.forcedBoundsCenter = (all.min + all.max) / 2f;
            graph.forcedBoundsSize = all.max - all.min;
            Floor(interior.gameObject, new Vector3(all.min.x, deck, all.min.z), new Vector3(all.max.x, deck, all.max.z));

            // The graph data, as the editor saves it among the ship's assets (one per ship), and the connection that loads
            // it for the ship (its Pathfinder field, the scene's A* object, nothing reads: a placeholder would be a second one).
            var data = new AstarData();
            data.AddGraph(graph);
            var path = NavMeshes + ship.gameObject.name;
            ResourceRegistry.Register(path, new TextAsset(Encoding.UTF8.GetString(data.SerializeGraphs())));
            var connection = Placeholders.Part("AStarConnection", interior).AddComponent<PLShipAStarConnection>();
            connection.ShipInfo = ship;
            connection.DataPath = "Assets/Resources/" + path + ".bytes";
            connection.SavedLoc = connection.transform.position;
        }
    }
}
