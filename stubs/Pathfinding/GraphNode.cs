// Stand-in for the A* Pathfinding Project (Pathfinding): graph nodes (GraphNode, PointNode, TriangleMeshNode).
using System;
using UnityEngine;

namespace Pathfinding
{
    public delegate bool GraphNodeDelegateCancelable(GraphNode node);

    public abstract class GraphNode
    {
        public Int3 position;
        public bool Walkable { get; set; } = true;
        public uint Area { get; set; }
        public uint GraphIndex { get; set; }
        public uint Penalty { get; set; }

        public abstract void GetConnections(Action<GraphNode> action);
        public virtual Vector3 RandomPointOnSurface() => (Vector3)position;
    }

    // A node at a point, joined to its neighbours (the nodes of the stand-in's RecastGraph).
    public class PointNode : GraphNode
    {
        public GraphNode[] connections = new GraphNode[0];

        public override void GetConnections(Action<GraphNode> action) { foreach (var n in connections) action(n); }
    }

    public class TriangleMeshNode : GraphNode
    {
        public GraphNode[] connections = new GraphNode[0];
        public Int3[] vertices = new Int3[3];

        public override void GetConnections(Action<GraphNode> action) { foreach (var n in connections) action(n); }

        public override Vector3 RandomPointOnSurface()
        {
            float r1 = UnityEngine.Random.value, r2 = UnityEngine.Random.value;
            if (r1 + r2 > 1) { r1 = 1 - r1; r2 = 1 - r2; }
            Vector3 a = (Vector3)vertices[0];
            return a + ((Vector3)vertices[1] - a) * r1 + ((Vector3)vertices[2] - a) * r2;
        }

        // Closest point on the triangle to p (Ericson, Real-Time Collision Detection 5.1.5).
        public Vector3 ClosestPointOnNode(Vector3 p)
        {
            Vector3 a = (Vector3)vertices[0], b = (Vector3)vertices[1], c = (Vector3)vertices[2];
            Vector3 ab = b - a, ac = c - a;
            float d1 = Vector3.Dot(ab, p - a), d2 = Vector3.Dot(ac, p - a);
            if (d1 <= 0 && d2 <= 0) return a;
            float d3 = Vector3.Dot(ab, p - b), d4 = Vector3.Dot(ac, p - b);
            if (d3 >= 0 && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
            float d5 = Vector3.Dot(ab, p - c), d6 = Vector3.Dot(ac, p - c);
            if (d6 >= 0 && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / (d4 - d3 + (d5 - d6)));
            float denom = 1f / (va + vb + vc);
            return a + ab * (vb * denom) + ac * (vc * denom);
        }
    }
}
