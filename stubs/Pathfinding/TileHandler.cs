// Stand-in for the A* Pathfinding Project (Pathfinding.Util): TileHandler, the navmesh-cutting helper of a graph.
namespace Pathfinding.Util
{
    public class TileHandler
    {
        public readonly RecastGraph graph;

        public TileHandler(RecastGraph graph) { this.graph = graph; }

        // Tile types are built from a navmesh's tiles; the stand-in's plain graphs have none.
        public void CreateTileTypesFromGraph() { }
    }
}
