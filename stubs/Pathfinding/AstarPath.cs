// Stand-in for the A* Pathfinding Project: AstarPath (global namespace), its AstarData and work items. Work items
// and path requests are processed in Update, one frame after they are queued, as A* returns them.
using System;
using System.Collections.Generic;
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

        // Serialized graph files are not read: no graph is added.
        public void DeserializeGraphsAdditive(byte[] bytes) { }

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
