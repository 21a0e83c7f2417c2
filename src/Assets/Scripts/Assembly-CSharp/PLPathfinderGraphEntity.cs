/*
 * Holds bookkeeping for one recast pathfinding graph; GetGraphIndex returns the graph's index, or
 * -1 when no graph is assigned.
 */
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

public class PLPathfinderGraphEntity
{
    public uint ID;
    public RecastGraph Graph;
    public TileHandler Handler;
    public int LastUsedFrame;
    public bool TerrainMode;
    public uint LargestAreaIndex;
    public Bounds GraphBounds;
    public PLTeleportationLocationInstance TLI;

    public int GetGraphIndex()
    {
        if (Graph != null)
            return (int)Graph.graphIndex;
        return -1;
    }
}
