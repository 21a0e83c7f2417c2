/*
 * Builds a navigation graph of PathNode points and runs A* searches over it. The CreateNodes
 * coroutine fills AllStaticPathNodes from a fixed cubic grid (only when PLAbyssShipInfo.Instance
 * is null) plus every object tagged "SpaceNode", then hands the network to PLSpaceNodePathBuilder.
 * GetClosestNodeToPoint picks an entry node, and GetPathToNode searches from it using OpenList as
 * a 1-based binary min-heap on FCost, kept ordered by SortPriorityHeap and SortOpenList. Search
 * state lives on the nodes themselves, so searches must not overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathNetwork
{
    public System.Collections.IEnumerator CreateNodes()
    {
        // Nothing is added until the end of the frame in which the coroutine starts, so the list
        // is still empty right after StartCoroutine returns.
        yield return new WaitForEndOfFrame();
        if (PLAbyssShipInfo.Instance == null)
        {
            // With 11 steps, num / 2 is 5, so each axis runs from -5 to 5 times 500, giving 1331
            // nodes spanning -2500 to 2500 on every axis.
            int num = 11;
            float num2 = 500f;
            for (int i = 0; i < num; i++)
            {
                for (int j = 0; j < num; j++)
                {
                    for (int k = 0; k < num; k++)
                    {
                        AllStaticPathNodes.Add(new PathNode
                        {
                            Position = new Vector3((float)(i - num / 2), (float)(j - num / 2), (float)(k - num / 2)) * num2
                        });
                    }
                }
            }
        }
        foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("SpaceNode"))
        {
            AllStaticPathNodes.Add(new PathNode
            {
                Position = gameObject.transform.position
            });
        }
        // Called only after both the grid and the tagged nodes are in AllStaticPathNodes.
        PLSpaceNodePathBuilder.AddNodes(this);
        yield break;
    }

    public PathNode GetClosestNodeToPoint(Vector3 point, float minRangeSq, bool lineOfSightOn)
    {
        float num = float.MaxValue;
        PathNode result = null;
        foreach (PathNode pathNode in AllStaticPathNodes)
        {
            float sqrMagnitude = (pathNode.Position - point).sqrMagnitude;
            // A node qualifies only if it lies strictly beyond minRangeSq, has at least one
            // neighbor with HasSetupNeighbors set, and, when lineOfSightOn, no collider on layer
            // mask 1 blocks the segment to it.
            if (sqrMagnitude < num && sqrMagnitude > minRangeSq && pathNode.Neighbors.Count > 0 && pathNode.HasSetupNeighbors && (!lineOfSightOn || !Physics.Linecast(point, pathNode.Position, 1)))
            {
                num = sqrMagnitude;
                result = pathNode;
            }
        }
        // Null when no node passes the filter.
        return result;
    }

    public List<PathNode> GetPathToNode(PathNode StartNode, PathNode GoalNode)
    {
        this.FoundGoal = false;
        List<PathNode> list = new List<PathNode>();
        foreach (PathNode pathNode in this.AllStaticPathNodes)
        {
            // Every node's category is reset because closed and open marks from the previous
            // search would otherwise block nodes.
            pathNode.Category = NodeCategory.NODE_DEF;
        }
        this.OpenList.Clear();
        // Index 0 holds null so the heap root sits at index 1 and node i has children 2i and 2i+1.
        this.OpenList.Add(null);
        this.OpenList.Add(StartNode);
        StartNode.FCost = 0f;
        StartNode.SearchParentNode = null;
        PathNode pathNode2 = null;
        while (this.OpenList.Count > 1 && !this.FoundGoal)
        {
            pathNode2 = this.OpenList[1];
            pathNode2.Category = NodeCategory.NODE_CLOSED;
            // Pops the root by moving the last entry into slot 1 and sifting it down.
            this.OpenList[1] = this.OpenList[this.OpenList.Count - 1];
            this.OpenList.RemoveAt(this.OpenList.Count - 1);
            this.SortPriorityHeap();
            if (pathNode2 == GoalNode)
            {
                this.FoundGoal = true;
                break;
            }
            foreach (PathNode pathNode3 in pathNode2.Neighbors)
            {
                if (pathNode3.Category != NodeCategory.NODE_CLOSED && pathNode3.HasSetupNeighbors)
                {
                    float g = this.Heuristic(pathNode3, pathNode2);
                    if (pathNode3.Category == NodeCategory.NODE_DEF)
                    {
                        if (!this.OpenList.Contains(pathNode3))
                        {
                            this.OpenList.Add(pathNode3);
                        }
                        pathNode3.Category = NodeCategory.NODE_OPEN;
                        pathNode3.SearchParentNode = pathNode2;
                        float num = this.Heuristic(pathNode3, GoalNode);
                        // With HWeight 0.5, a step of 10 and a goal distance of 20 give GCost =
                        // parent GCost + 5, HCost = 10 and FCost = GCost + 5.
                        pathNode3.GCost = pathNode2.GCost + g * this.HWeight;
                        pathNode3.HCost = num * this.HWeight;
                        pathNode3.FCost = pathNode3.GCost + pathNode3.HCost * this.HWeight;
                        this.SortOpenList();
                    }
                    else if (pathNode3.GCost > pathNode2.GCost + g)
                    {
                        pathNode3.GCost = pathNode2.GCost + g * this.HWeight;
                        pathNode3.FCost = pathNode3.GCost + pathNode3.HCost * this.HWeight;
                        pathNode3.SearchParentNode = pathNode2;
                        this.SortOpenList();
                    }
                }
            }
        }
        // Without reaching the goal the returned list stays empty; when start equals goal it holds
        // only the start node.
        if (this.FoundGoal)
        {
            this.PrepareSolution(list, pathNode2);
            // PrepareSolution collects goal first, so reversing yields start-to-goal order.
            list.Reverse();
        }
        return list;
    }

    private void PrepareSolution(List<PathNode> ReturnSolution, PathNode FromNode)
    {
        PathNode pathNode = FromNode;
        ReturnSolution.Clear();
        if (pathNode == null)
        {
            return;
        }
        // Follows SearchParentNode links back to the start, whose parent was set to null, drawing
        // each hop in green in the scene view.
        while (pathNode.SearchParentNode != null)
        {
            ReturnSolution.Add(pathNode);
            Debug.DrawLine(pathNode.Position, pathNode.SearchParentNode.Position, Color.green);
            pathNode = pathNode.SearchParentNode;
        }
        ReturnSolution.Add(pathNode);
    }

    private float Heuristic(PathNode a, PathNode b)
    {
        return (a.Position - b.Position).magnitude;
    }

    private void SortPriorityHeap()
    {
        // Sifts the entry at the root down, swapping it with a child whose FCost is not greater
        // until neither child is smaller.
        int i = 1;
        while (true)
        {
            int num = i;
            if (2 * num + 1 <= this.OpenList.Count - 1)
            {
                if (this.OpenList[num].FCost >= this.OpenList[2 * num].FCost)
                {
                    i = 2 * num;
                }
                if (this.OpenList[i].FCost >= this.OpenList[2 * num + 1].FCost)
                {
                    i = 2 * num + 1;
                }
            }
            else if (2 * num <= this.OpenList.Count - 1 && this.OpenList[num].FCost >= this.OpenList[2 * num].FCost)
            {
                i = 2 * num;
            }
            if (num == i)
            {
                break;
            }
            PathNode value = this.OpenList[num];
            this.OpenList[num] = this.OpenList[i];
            this.OpenList[i] = value;
        }
    }

    private void SortOpenList()
    {
        // Sifts the last entry up toward the root while its FCost is not above its parent's,
        // stopping at index 1.
        for (int num = this.OpenList.Count - 1; num != 1; num /= 2)
        {
            if (this.OpenList[num].FCost > this.OpenList[num / 2].FCost)
            {
                break;
            }
            PathNode value = this.OpenList[num];
            this.OpenList[num] = this.OpenList[num / 2];
            this.OpenList[num / 2] = value;
        }
    }

    public List<PathNode> AllStaticPathNodes = new List<PathNode>();

    private List<PathNode> OpenList = new List<PathNode>();

    /// <summary>
    /// Scales step costs, the heuristic and its share of FCost alike.
    /// </summary>
    private float HWeight = 0.5f;

    private bool FoundGoal;
}
