// Stand-in for the A* Pathfinding Project (Pathfinding): graphs (NavGraph, RecastGraph). No graph data is ever
// loaded, so a RecastGraph has no tiles and no nodes; the queries run over what the graph holds.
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

        public override void GetNodes(GraphNodeDelegateCancelable del) { } // no tiles loaded

        // With no tiles there is no start node: A* then reports the line as obstructed.
        public bool Linecast(Vector3 origin, Vector3 end) => true;

        // With no tiles no node contains the point.
        public GraphNode PointOnNavmesh(Vector3 position, NNConstraint constraint) => null;
    }
}
