// Stand-in for the A* Pathfinding Project (Pathfinding): Seeker, Path and OnPathDelegate. A path looks up the nodes
// nearest its start and end points (under its nnConstraint) and searches the walkable node connections between them
// for the cheapest way (A*: each step costs its length plus the penalty of the node stepped on, 1000 to the metre);
// its vectorPath runs from the start point, clamped to the graph, through the nodes to the end point, clamped, as the
// seeker's start and end modifier leaves it. With no graph, or no way, it fails as A* does.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public string errorLog = "";
        public List<GraphNode> path = new List<GraphNode>();
        public List<Vector3> vectorPath = new List<Vector3>();
        public NNConstraint nnConstraint = new PathNNConstraint();
        public OnPathDelegate callback;
        readonly Vector3 startPoint, endPoint;

        internal Path(Vector3 start, Vector3 end) { startPoint = start; endPoint = end; }

        void Fail(string msg) { error = true; errorLog += msg; }

        internal void Calculate(AstarPath astar)
        {
            NNInfo start = astar.GetNearest(startPoint, nnConstraint), end = astar.GetNearest(endPoint, nnConstraint);
            if (start.node == null) { Fail("Couldn't find a node close to the start point"); return; }
            if (end.node == null) { Fail("Couldn't find a node close to the end point"); return; }
            Dictionary<GraphNode, GraphNode> from = Search(start.node, end.node);
            if (from == null) { Fail("Searched all reachable nodes, but could not find target"); return; }
            for (GraphNode n = end.node; n != null; n = from[n]) path.Insert(0, n);
            foreach (GraphNode n in path) vectorPath.Add((Vector3)n.position);
            if (vectorPath.Count == 1) vectorPath.Add(vectorPath[0]);
            vectorPath[0] = start.position;
            vectorPath[vectorPath.Count - 1] = end.position;
        }

        // A* over the walkable connections from start; maps each node on the cheapest way to end to the node before it
        // (null if end can't be reached).
        static Dictionary<GraphNode, GraphNode> Search(GraphNode start, GraphNode end)
        {
            var from = new Dictionary<GraphNode, GraphNode> { [start] = null };
            var cost = new Dictionary<GraphNode, float> { [start] = 0f };
            var closed = new HashSet<GraphNode>();
            var open = new List<GraphNode> { start };
            float Estimate(GraphNode n) => cost[n] + ((Vector3)n.position - (Vector3)end.position).magnitude;
            while (open.Count > 0)
            {
                GraphNode n = open[0];
                foreach (GraphNode o in open) if (Estimate(o) < Estimate(n)) n = o;
                if (n == end) return from;
                open.Remove(n);
                closed.Add(n);
                n.GetConnections(c =>
                {
                    if (!c.Walkable || closed.Contains(c)) return;
                    float g = cost[n] + ((Vector3)c.position - (Vector3)n.position).magnitude + c.Penalty * 0.001f;
                    if (cost.TryGetValue(c, out float known) && known <= g) return;
                    cost[c] = g;
                    from[c] = n;
                    if (!open.Contains(c)) open.Add(c);
                });
            }
            return null;
        }
    }

    public class Seeker : MonoBehaviour
    {
        Path current;

        // A newer request supersedes an older one: the older path's callback is not called.
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask = -1)
        {
            var p = new Path(start, end);
            p.nnConstraint.graphMask = graphMask;
            p.callback = q => { if (q == current && this != null) callback?.Invoke(q); };
            current = p;
            AstarPath.StartPath(p);
            return p;
        }
    }
}
