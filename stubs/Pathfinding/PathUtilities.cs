// Stand-in for the A* Pathfinding Project (Pathfinding): PathUtilities (flood fill over node connections).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    public static class PathUtilities
    {
        // Breadth-first flood over walkable connections; maps each reached node to the node it was reached from.
        internal static Dictionary<GraphNode, GraphNode> Flood(GraphNode seed)
        {
            var from = new Dictionary<GraphNode, GraphNode> { [seed] = null };
            var open = new Queue<GraphNode>();
            open.Enqueue(seed);
            while (open.Count > 0)
            {
                GraphNode n = open.Dequeue();
                n.GetConnections(c => { if (c.Walkable && !from.ContainsKey(c)) { from[c] = n; open.Enqueue(c); } });
            }
            return from;
        }

        public static List<GraphNode> GetReachableNodes(GraphNode seed) => Flood(seed).Keys.ToList();

        public static List<Vector3> GetPointsOnNodes(List<GraphNode> nodes, int count)
        {
            var points = new List<Vector3>();
            if (nodes.Count == 0) return points;
            for (int i = 0; i < count; i++) points.Add(nodes[Random.Range(0, nodes.Count)].RandomPointOnSurface());
            return points;
        }
    }
}
