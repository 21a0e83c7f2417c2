// Stand-in for the A* Pathfinding Project (Pathfinding): nearest-node queries (NNConstraint, NNInfo, NNInfoInternal).
using UnityEngine;

namespace Pathfinding
{
    public class NNConstraint
    {
        public int graphMask = -1;
        public bool constrainArea;
        public int area = -1;
        public bool constrainWalkability = true;
        public bool walkable = true;
        public bool constrainDistance = true;

        public static NNConstraint Default => new NNConstraint();

        public virtual bool SuitableGraph(int graphIndex, NavGraph graph) => ((graphMask >> graphIndex) & 1) != 0;
        public virtual bool Suitable(GraphNode node) =>
            (!constrainWalkability || node.Walkable == walkable) && (!constrainArea || area < 0 || node.Area == area);
    }

    public class PathNNConstraint : NNConstraint { }

    public struct NNInfoInternal
    {
        public GraphNode node;
        public Vector3 clampedPosition;
    }

    public struct NNInfo
    {
        public readonly GraphNode node;
        public readonly Vector3 position;

        public NNInfo(NNInfoInternal internalInfo) { node = internalInfo.node; position = internalInfo.clampedPosition; }
        public Vector3 clampedPosition => position;
    }
}
