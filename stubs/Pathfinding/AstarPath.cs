// Stand-in for the A* Pathfinding Project: AstarPath (global namespace), its AstarData and work items. Work items
// and path requests are processed in Update, one frame after they are queued, as A* returns them. Graph data is the
// stand-in's own plain text (SerializeGraphs writes it, DeserializeGraphsAdditive reads it), one graph after another:
//   RecastGraph <bounds centre x y z> <bounds size x y z> <walkableRadius> <walkableHeight>
//   node <x> <y> <z>        (a node at a point, world units)
//   link <i> <j>            (nodes i and j of the graph, counted from 0, joined)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData data = new AstarData();
    public float maxNearestNodeDistance = 100;

    readonly Queue<AstarWorkItem> workItems = new Queue<AstarWorkItem>();
    bool workItemStarted;
    readonly Queue<Path> paths = new Queue<Path>();

    public AstarData astarData => data;
    public NavGraph[] graphs => data.graphs;
    public float maxNearestNodeDistanceSqr => maxNearestNodeDistance * maxNearestNodeDistance;

    void Awake() { active = this; }

    void OnDestroy() { if (active == this) active = null; }

    public void AddWorkItem(AstarWorkItem item) => workItems.Enqueue(item);

    public static void StartPath(Path p)
    {
        if (active == null) { Debug.LogError("There is no AstarPath object in the scene or it has not been initialized yet"); return; }
        active.paths.Enqueue(p);
    }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        var best = new NNInfoInternal();
        float bestDist = float.PositiveInfinity;
        for (int i = 0; i < graphs.Length; i++)
        {
            if (graphs[i] == null || (constraint != null && !constraint.SuitableGraph(i, graphs[i]))) continue;
            NNInfoInternal nn = graphs[i].GetNearest(position, constraint);
            if (nn.node == null) continue;
            float d = (nn.clampedPosition - position).sqrMagnitude;
            if (d < bestDist) { bestDist = d; best = nn; }
        }
        return new NNInfo(best);
    }

    void Update()
    {
        while (workItems.Count > 0)
        {
            AstarWorkItem w = workItems.Peek();
            if (!workItemStarted) { w.init?.Invoke(); workItemStarted = true; }
            if (w.update != null && !w.update(false)) break;
            workItems.Dequeue();
            workItemStarted = false;
        }
        while (paths.Count > 0)
        {
            Path p = paths.Dequeue();
            p.Calculate(this);
            p.callback?.Invoke(p);
        }
    }
}

namespace Pathfinding
{
    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];
        // The next area id: a graph's nodes that reach each other share an area, each area's id is new (from 1).
        uint nextArea = 1;

        // Adds the graphs in the data to the loaded ones (into a freed place, else after them).
        public void DeserializeGraphsAdditive(byte[] bytes)
        {
            RecastGraph graph = null;
            var lines = Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"));
            foreach (string line in lines)
            {
                string[] w = line.Split(' ');
                float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
                switch (w[0])
                {
                    case "RecastGraph":
                        if (graph != null) AddGraph(graph);
                        graph = new RecastGraph
                        {
                            forcedBoundsCenter = new Vector3(F(1), F(2), F(3)), forcedBoundsSize = new Vector3(F(4), F(5), F(6)),
                            walkableRadius = F(7), walkableHeight = F(8),
                        };
                        break;
                    case "node": graph.AddNode(new Vector3(F(1), F(2), F(3))); break;
                    case "link": graph.Connect(graph.Nodes[int.Parse(w[1])], graph.Nodes[int.Parse(w[2])]); break;
                    default: throw new FormatException("not graph data: " + line);
                }
            }
            if (graph != null) AddGraph(graph);
        }

        // The loaded graphs as graph data.
        public byte[] SerializeGraphs()
        {
            var text = new StringBuilder();
            string N(float f) => f.ToString("R", CultureInfo.InvariantCulture);
            string V(Vector3 v) => N(v.x) + " " + N(v.y) + " " + N(v.z);
            foreach (RecastGraph graph in graphs.OfType<RecastGraph>())
            {
                text.Append("RecastGraph ").Append(V(graph.forcedBoundsCenter)).Append(' ').Append(V(graph.forcedBoundsSize)).Append(' ')
                    .Append(N(graph.walkableRadius)).Append(' ').Append(N(graph.walkableHeight)).Append('\n');
                foreach (PointNode node in graph.Nodes) text.Append("node ").Append(V((Vector3)node.position)).Append('\n');
                foreach (var (a, b) in graph.Links) text.Append("link ").Append(graph.Nodes.IndexOf(a)).Append(' ').Append(graph.Nodes.IndexOf(b)).Append('\n');
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        public void AddGraph(NavGraph graph)
        {
            int i = Array.IndexOf(graphs, null);
            if (i == -1)
            {
                i = graphs.Length;
                Array.Resize(ref graphs, i + 1);
            }
            graphs[i] = graph;
            graph.graphIndex = (uint)i;
            graph.GetNodes(node => { node.GraphIndex = (uint)i; node.Area = 0; return true; });
            graph.GetNodes(node =>
            {
                if (node.Area == 0)
                {
                    uint area = nextArea++;
                    foreach (GraphNode n in PathUtilities.Flood(node).Keys) n.Area = area;
                }
                return true;
            });
        }

        public bool RemoveGraph(NavGraph graph)
        {
            int i = Array.IndexOf(graphs, graph);
            if (i != -1) graphs[i] = null;
            return i != -1;
        }
    }

    public struct AstarWorkItem
    {
        public Action init;
        public Func<bool, bool> update;

        public AstarWorkItem(Action init, Func<bool, bool> update = null) { this.init = init; this.update = update; }
    }
}
