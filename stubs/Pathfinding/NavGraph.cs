// Stand-in for the A* Pathfinding Project (Pathfinding): graphs (NavGraph, RecastGraph). No navmesh data is ever
// loaded, so a RecastGraph has no tiles; a level's graph file gives it the level's walkable spots as nodes (see
// AstarData.DeserializeGraphsAdditive); the queries run over what the graph holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    public abstract class NavGraph
    {
        public uint graphIndex;

        public abstract void GetNodes(GraphNodeDelegateCancelable del);

        public int CountNodes()
        {
            int n = 0;
            GetNodes(_ => { n++; return true; });
            return n;
        }

        public virtual NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            float best = constraint == null || !constraint.constrainDistance ? float.PositiveInfinity : AstarPath.active.maxNearestNodeDistanceSqr;
            var nn = new NNInfoInternal();
            GetNodes(node =>
            {
                float d = (position - (Vector3)node.position).sqrMagnitude;
                if (d < best && (constraint == null || constraint.Suitable(node))) { best = d; nn.node = node; }
                return true;
            });
            if (nn.node != null)
                nn.clampedPosition = nn.node is TriangleMeshNode t ? t.ClosestPointOnNode(position) : (Vector3)nn.node.position;
            return nn;
        }

        public virtual void RelocateNodes(Matrix4x4 oldMatrix, Matrix4x4 newMatrix)
        {
            Matrix4x4 m = newMatrix * oldMatrix.inverse;
            GetNodes(node => { node.position = (Int3)m.MultiplyPoint((Vector3)node.position); return true; });
        }
    }

    public class RecastGraph : NavGraph
    {
        public Vector3 forcedBoundsCenter;
        public Vector3 forcedBoundsSize = new Vector3(100, 40, 100);

        public Bounds forcedBounds => new Bounds(forcedBoundsCenter, forcedBoundsSize);

        // The walkable spots of a level (no tiles): nodes, one area, each linked to the spots within reach.
        const float Reach = 20f;
        readonly List<GraphNode> m_Spots = new List<GraphNode>();

        internal static RecastGraph FromSpots(string spots)
        {
            var graph = new RecastGraph();
            foreach (var line in spots.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var xyz = line.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                graph.m_Spots.Add(new PointNode { position = (Int3)new Vector3(xyz[0], xyz[1], xyz[2]), Area = 1 });
            }
            foreach (PointNode a in graph.m_Spots)
                a.connections = graph.m_Spots.Where(b => b != a && ((Vector3)b.position - (Vector3)a.position).sqrMagnitude < Reach * Reach).ToArray();
            if (graph.m_Spots.Count > 0)
            {
                var bounds = new Bounds((Vector3)graph.m_Spots[0].position, Vector3.zero);
                foreach (var node in graph.m_Spots) bounds.Encapsulate((Vector3)node.position);
                graph.forcedBoundsCenter = bounds.center;
                graph.forcedBoundsSize = bounds.size + new Vector3(Reach, Reach, Reach);
            }
            return graph;
        }

        public override void GetNodes(GraphNodeDelegateCancelable del)
        {
            foreach (var node in m_Spots.ToArray())
            {
                node.GraphIndex = graphIndex;
                if (!del(node)) return;
            }
        }

        // With no tiles there is no start node: A* then reports the line as obstructed.
        public bool Linecast(Vector3 origin, Vector3 end) => true;

        // With no tiles no node contains the point.
        public GraphNode PointOnNavmesh(Vector3 position, NNConstraint constraint) => null;
    }
}
