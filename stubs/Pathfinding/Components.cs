// Stand-in for the A* Pathfinding Project (Pathfinding): scene components the game only adds, finds or toggles
// (NavmeshCut, NavmeshAdd, FunnelModifier, TileHandlerHelper); with no navmesh tiles they have nothing to act on.
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour { }

    public class NavmeshAdd : MonoBehaviour { }

    public class FunnelModifier : MonoBehaviour { }

    public class TileHandlerHelper : MonoBehaviour { }
}
