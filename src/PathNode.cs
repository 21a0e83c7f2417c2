/*
 * A node in a path graph that links itself, in both directions, to other static nodes that are in
 * range and have a clear line between them, storing A* search costs and a parent for later use.
 */
using UnityEngine;
using System.Collections.Generic;

//	Represents a node in the path network
public class PathNode {
  public Vector3 Position = Vector3.zero;
  public List<PathNode> Neighbors = new List<PathNode>();
  public float FCost = 0;
  public float GCost = 0;
  public float HCost = 0;
  public NodeCategory Category;
  public PathNode SearchParentNode = null;
  public bool HasSetupNeighbors = false;

  //	Desc:	Build my list of valid neighbors
  public int BuildStaticNeighbors(PathNetwork inNetwork) {
    int i;
    float sphereCastRadius = 1;
    float connectionDist = 900;
    float sphereCastDobuleSideOffset = 7;
    // When an abyss ship instance exists, the range drops to 400 and casts use radius 0.1, and the
    // enclosed-space test is skipped.
    if (PLAbyssShipInfo.Instance != null) {
      connectionDist = 400;
      sphereCastDobuleSideOffset = 0.1f;
      sphereCastRadius = 0;
    }

    int testsDone = 0;
    if ((sphereCastRadius == 0) || PLGlobal.CheckNow_IsNotEnclosedSpacePosition(this.Position, sphereCastRadius)) {
      for (i = 0; i < inNetwork.AllStaticPathNodes.Count; i++) {
        PathNode checkNode = inNetwork.AllStaticPathNodes[i];
        if (this == checkNode) {
          continue;
        }

        float distSqr = (this.Position - checkNode.Position).sqrMagnitude;
        if (distSqr < (connectionDist * connectionDist) && !this.Neighbors.Contains(checkNode)) {
          Ray fwdRay = new Ray(this.Position, (checkNode.Position - this.Position).normalized);
          Ray backRay = new Ray(checkNode.Position, (this.Position - checkNode.Position).normalized);
          float dist = (this.Position - checkNode.Position).magnitude;
          testsDone += 1;
          // A link needs both the forward and backward sphere casts against layer mask 1 to hit
          // nothing; testsDone counts one per tested pair plus one per reverse link added.
          if (!Physics.SphereCast(fwdRay, sphereCastDobuleSideOffset, dist, 1) &&
              !Physics.SphereCast(backRay, sphereCastDobuleSideOffset, dist, 1)) {
            this.Neighbors.Add(checkNode);
            //	Add ourselves to this connected node

            if (!checkNode.Neighbors.Contains(this)) {
              checkNode.Neighbors.Add(this);
              testsDone += 1;
            }
          }
        }
      }

      this.HasSetupNeighbors = true;
    } else {
      // A node inside an enclosed space gets no new neighbors and is marked as not set up.
      this.HasSetupNeighbors = false;
    }

    return testsDone;
  }
}
