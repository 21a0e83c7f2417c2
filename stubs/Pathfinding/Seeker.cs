// Stand-in for the A* Pathfinding Project (Pathfinding): Seeker, Path and OnPathDelegate. A path looks up the
// nearest start and end nodes and searches the node connections between them; with no graph it fails as A* does.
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
            GraphNode start = astar.GetNearest(startPoint, nnConstraint).node, end = astar.GetNearest(endPoint, nnConstraint).node;
            if (start == null) { Fail("Couldn't find a node close to the start point"); return; }
            if (end == null) { Fail("Couldn't find a node close to the end point"); return; }
            Dictionary<GraphNode, GraphNode> from = PathUtilities.Flood(start);
            if (!from.ContainsKey(end)) { Fail("Searched all reachable nodes, but could not find target"); return; }
            for (GraphNode n = end; n != null; n = from[n]) path.Insert(0, n);
            foreach (GraphNode n in path) vectorPath.Add((Vector3)n.position);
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
