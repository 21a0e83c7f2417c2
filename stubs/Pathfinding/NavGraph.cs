// Stand-in for the A* Pathfinding Project (Pathfinding): graphs (NavGraph, RecastGraph). A RecastGraph here is a plain
// graph, not a navmesh baked from geometry: point nodes joined by links, and the walkable ground they stand for, which
// reaches walkableRadius (horizontally) around each link between two nodes and around each node without links, at
// their heights. Its nodes come from graph data (AstarData.DeserializeGraphsAdditive) or are added as an editor bakes
// them (AddNode, Connect); the nearest-node, on-navmesh and line queries run over that ground.
using System.Collections.Generic;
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

        // The greatest distance a nearest node may be at under a constraint that limits it (none without a constraint).
        protected static float MaxNearestSqr(NNConstraint constraint) =>
            constraint == null || !constraint.constrainDistance || AstarPath.active == null ? float.PositiveInfinity : AstarPath.active.maxNearestNodeDistanceSqr;

        public virtual NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            float best = MaxNearestSqr(constraint);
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
        // How far the walkable ground reaches around the links and lone nodes (horizontally), and how far above or below
        // it a point still stands on it.
        public float walkableRadius = 1.5f;
        public float walkableHeight = 2f;

        readonly List<PointNode> nodes = new List<PointNode>();
        readonly List<(PointNode a, PointNode b)> links = new List<(PointNode, PointNode)>();

        public Bounds forcedBounds => new Bounds(forcedBoundsCenter, forcedBoundsSize);

        internal List<PointNode> Nodes => nodes;
        internal List<(PointNode a, PointNode b)> Links => links;

        public PointNode AddNode(Vector3 position)
        {
            var node = new PointNode { position = (Int3)position, GraphIndex = graphIndex };
            nodes.Add(node);
            return node;
        }

        // Joins two nodes both ways (the ground between them becomes walkable).
        public void Connect(PointNode a, PointNode b)
        {
            if (a == b || System.Array.IndexOf(a.connections, b) != -1) return;
            a.connections = Append(a.connections, b);
            b.connections = Append(b.connections, a);
            links.Add((a, b));
        }

        static GraphNode[] Append(GraphNode[] array, GraphNode node)
        {
            var longer = new GraphNode[array.Length + 1];
            array.CopyTo(longer, 0);
            longer[array.Length] = node;
            return longer;
        }

        public override void GetNodes(GraphNodeDelegateCancelable del)
        {
            foreach (PointNode node in nodes)
                if (!del(node)) return;
        }

        // The pieces of ground: each link's stretch between its nodes, and the spot of each node without links.
        IEnumerable<(PointNode a, PointNode b)> Ground()
        {
            foreach (var link in links) yield return link;
            foreach (PointNode node in nodes)
                if (node.connections.Length == 0) yield return (node, node);
        }

        // The point of the piece's middle line (a to b) nearest to p horizontally, at the line's height there, and how far
        // along the line it is (0 at a, 1 at b).
        static Vector3 OnLine(Vector3 a, Vector3 b, Vector3 p, out float t)
        {
            Vector3 ab = b - a, ap = p - a;
            float len = ab.x * ab.x + ab.z * ab.z;
            t = len > 0f ? Mathf.Clamp01((ap.x * ab.x + ap.z * ab.z) / len) : 0f;
            return a + ab * t;
        }

        // The piece's node that owns a point of it (the end nearer to it) if the constraint allows it, else the other end's.
        static GraphNode Owner(PointNode a, PointNode b, float t, NNConstraint constraint)
        {
            PointNode near = t <= 0.5f ? a : b, far = t <= 0.5f ? b : a;
            if (constraint == null || constraint.Suitable(near)) return near;
            return constraint.Suitable(far) ? far : null;
        }

        // The nearest point of the walkable ground to position, and the node owning it.
        public override NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            float best = MaxNearestSqr(constraint);
            var nn = new NNInfoInternal();
            foreach (var (a, b) in Ground())
            {
                Vector3 line = OnLine((Vector3)a.position, (Vector3)b.position, position, out float t);
                Vector3 off = position - line;
                off.y = 0f;
                if (off.magnitude > walkableRadius) off = off.normalized * walkableRadius;
                Vector3 ground = line + off;
                float d = (ground - position).sqrMagnitude;
                if (d >= best) continue;
                GraphNode owner = Owner(a, b, t, constraint);
                if (owner == null) continue;
                best = d;
                nn.node = owner;
                nn.clampedPosition = ground;
            }
            return nn;
        }

        // The node whose ground the point stands on (within walkableRadius of it horizontally, walkableHeight of it
        // vertically); null off the ground.
        public GraphNode PointOnNavmesh(Vector3 position, NNConstraint constraint)
        {
            foreach (var (a, b) in Ground())
            {
                Vector3 line = OnLine((Vector3)a.position, (Vector3)b.position, position, out float t);
                Vector3 off = position - line;
                if (Mathf.Abs(off.y) > walkableHeight) continue;
                off.y = 0f;
                if (off.magnitude > walkableRadius) continue;
                GraphNode owner = Owner(a, b, t, constraint);
                if (owner != null) return owner;
            }
            return null;
        }

        // Whether the straight line from origin to end leaves the walkable ground (true: the way is obstructed).
        public bool Linecast(Vector3 origin, Vector3 end)
        {
            const float step = 0.25f;
            int steps = Mathf.CeilToInt((end - origin).magnitude / step);
            for (int i = 0; i <= steps; i++)
                if (PointOnNavmesh(Vector3.Lerp(origin, end, steps == 0 ? 0f : (float)i / steps), null) == null) return true;
            return false;
        }
    }
}
