/*
 * Keeps a list of path nodes and answers path queries over their neighbor links with an A* search.
 * GetPath picks a start node near the start point and a goal node near the destination.
 * GetPathToNode then searches using OpenList as a one-based binary min-heap ordered by FCost, and
 * writes categories and parent links onto the nodes themselves. A coroutine started on the first
 * Update visits one node per frame and runs that node's fire, nearby-pawn and system-visibility
 * updates, which stay idle until DoneBuilding is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PLPathNetwork : PLMonoBehaviour
{
    private bool firstFrame = true;
    public List<PLPathNode> AllPathNodes = new List<PLPathNode>();
    /// <summary>
    /// Heap storage: slot 0 holds a null placeholder, so the node at index i has children at 2i and
    /// 2i+1 and its parent at i/2.
    /// </summary>
    private List<PLPathNode> OpenList = new List<PLPathNode>();
    /// <summary>
    /// Scales both the step cost and the remaining-distance estimate; GetPathToNode applies it a
    /// second time to HCost.
    /// </summary>
    private float HWeight = 0.5f;
    public PLShipInfo OptionalShipInfo;
    /// <summary>
    /// PLPathNode compares this against a squared distance when linking, so the default 200 allows
    /// links up to about 14.1 units.
    /// </summary>
    public float NodeMaxRange = 200f;
    public bool IsPlanetPathNetwork;
    private bool FoundGoal;
    private bool m_DoneBuilding;

    public bool StaticBuild;

    public bool DoneBuilding
    {
        get
        {
            return this.m_DoneBuilding;
        }
        set
        {
            this.m_DoneBuilding = value;
        }
    }

    private void Update()
    {
        if (this.firstFrame)
        {
            this.firstFrame = false;
            // Started once; the coroutine keeps looping only while the application is playing.
            base.StartCoroutine(this.SlowUpdatePathNodes());
        }
    }

    private IEnumerator SlowUpdatePathNodes()
    {
        while (Application.isPlaying)
        {
            // Each node takes one frame, including null or inactive ones, and each full pass adds
            // one more frame; AllPathNodes must not change while a pass is underway, because the
            // foreach enumerator throws on its next step after a change.
            foreach (PLPathNode node in this.AllPathNodes)
            {
                if (node != null && node.gameObject.activeSelf)
                {
                    node.AI_Update_Fire();
                    // The SysInstInSight list this reads is rebuilt by the next call, so each node
                    // scores against the systems it saw on its previous pass.
                    node.AI_Update_NonFriendlyPawnsNearby();
                    node.AI_Update_SetupSysInst();
                }
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnDrawGizmos()
    {
    }

    public void Build()
    {
    }

    /// <summary>
    /// DoneBuilding is set either way, which opens the gate checked by the node AI updates and by
    /// PLPathNode.Update.
    /// </summary>
    public void BuildIfNecessary()
    {
        if (!this.StaticBuild)
            this.Build();
        this.DoneBuilding = true;
    }

    /// <summary>
    /// Matches by GameObject and returns the list index of the first match, or -1; GetNodeFromID
    /// maps that index back to the node.
    /// </summary>
    public int GetIDFromNode(PLPathNode inNode)
    {
        int num = 0;
        using (List<PLPathNode>.Enumerator enumerator = this.AllPathNodes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.gameObject == inNode.gameObject)
                    return num;
                ++num;
            }
        }
        return -1;
    }

    /// <summary>
    /// Out-of-range IDs, including the -1 from a failed lookup, give null instead of throwing.
    /// </summary>
    public PLPathNode GetNodeFromID(int inID)
    {
        if (this.AllPathNodes.Count > inID && inID >= 0)
            return this.AllPathNodes[inID];
        return (PLPathNode)null;
    }

    public PLPathNode GetRandomNode()
    {
        return this.AllPathNodes[Random.Range(0, this.AllPathNodes.Count - 1)];
    }

    /// <summary>
    /// Scores nodes by squared distance and keeps the lowest score above minRangeSq; returns null
    /// when the list is empty or holds only nulls.
    /// </summary>
    public PLPathNode GetClosestNodeToPoint(Vector3 point, float minRangeSq = float.MinValue, bool lineOfSightOn = true)
    {
        float num1 = float.MaxValue;
        PLPathNode pathNode1 = (PLPathNode)null;
        foreach (PLPathNode pathNode2 in this.AllPathNodes)
        {
            if (pathNode2 != null)
            {
                float num2 = (pathNode2.transform.position - point).sqrMagnitude;
                // Visible nodes have their score cut to 1%, so a visible node 20 units away (400
                // to 4) beats a hidden one 3 units away (9).
                if (lineOfSightOn && PLGlobal.LineOfSight(point, pathNode2.transform.position, this.IsPlanetPathNetwork, false, 0.16f))
                    num2 *= 0.01f;
                // minRangeSq is an exclusive floor: with 0 a node sitting exactly on the point is
                // skipped, while float.MinValue admits every node.
                if ((double)num2 < (double)num1 && (double)num2 > (double)minRangeSq)
                {
                    num1 = num2;
                    pathNode1 = pathNode2;
                }
            }
        }
        return pathNode1;
    }

    public PLPathNode GetStartingNodeToPoint(Vector3 point, Vector3 dest)
    {
        return this.GetClosestNodeToPoint(point, 0f, true);
    }

    public List<PLPathNode> GetPath(Vector3 startPoint, Vector3 destPoint)
    {
        return this.GetPathToNode(this.GetStartingNodeToPoint(startPoint, destPoint), this.GetClosestNodeToPoint(destPoint, float.MinValue));
    }

    /// <summary>
    /// Returns the node list from StartNode to GoalNode inclusive, or an empty list when the goal
    /// is unreachable; StartNode must not be null because its fields are written directly.
    /// </summary>
    public List<PLPathNode> GetPathToNode(PLPathNode StartNode, PLPathNode GoalNode)
    {
        this.FoundGoal = false;
        List<PLPathNode> ReturnSolution = new List<PLPathNode>();
        // Every node starts unvisited, so results from an earlier search cannot leak into this
        // one.
        foreach (PLPathNode pathNode in this.AllPathNodes)
            pathNode.Category = NodeCategory.NODE_DEF;
        this.OpenList.Clear();
        this.OpenList.Add((PLPathNode)null);
        this.OpenList.Add(StartNode);
        StartNode.FCost = 0.0f;
        StartNode.SearchParentNode = (PLPathNode)null;
        PLPathNode node1 = (PLPathNode)null;
        while (this.OpenList.Count > 1 && !this.FoundGoal)
        {
            // Pops the heap root: the last element moves into slot 1 and SortPriorityHeap sifts it
            // down.
            node1 = this.OpenList[1];
            node1.Category = NodeCategory.NODE_CLOSED;
            this.OpenList[1] = this.OpenList[this.OpenList.Count - 1];
            this.OpenList.RemoveAt(this.OpenList.Count - 1);
            this.SortPriorityHeap();
            // The goal is tested when it is popped, not when it is discovered; if start equals
            // goal, the result is just that node.
            if ((Object) node1 == (Object) GoalNode)
            {
                this.FoundGoal = true;
                break;
            }
            foreach (PLPathNode node2 in node1.Neighbors)
            {
                if (node2.Category != NodeCategory.NODE_CLOSED)
                {
                    float num1 = this.Heuristic(node2, node1);
                    if (node2.Category == NodeCategory.NODE_DEF)
                    {
                        if (!this.OpenList.Contains(node2))
                            this.OpenList.Add(node2);
                        node2.Category = NodeCategory.NODE_OPEN;
                        node2.SearchParentNode = node1;
                        float num2 = this.Heuristic(node2, GoalNode);
                        // Example: parent GCost 0, step 4 and goal distance 10 give GCost 2, HCost
                        // 5 and FCost 2 + 5*0.5 = 4.5.
                        node2.GCost = node1.GCost + num1 * this.HWeight;
                        node2.HCost = num2 * this.HWeight;
                        node2.FCost = node2.GCost + node2.HCost * this.HWeight;
                        this.SortOpenList();
                    }
                    else if ((double)node2.GCost > (double)node1.GCost + (double)num1)
                    {
                        // Reached when an already-open node gets a lower GCost through node1,
                        // compared against the unscaled step; the heap is re-sifted from its last
                        // slot.
                        node2.GCost = node1.GCost + num1 * this.HWeight;
                        node2.FCost = node2.GCost + node2.HCost * this.HWeight;
                        node2.SearchParentNode = node1;
                        this.SortOpenList();
                    }
                }
            }
        }
        if (this.FoundGoal)
        {
            // PrepareSolution collects nodes goal-first, so the list is reversed to run from start
            // to goal.
            this.PrepareSolution(ReturnSolution, node1);
            ReturnSolution.Reverse();
        }
        return ReturnSolution;
    }

    /// <summary>
    /// Walks SearchParentNode links back from FromNode, drawing each hop as a green debug line, and
    /// stops at the node with no parent, which is the start.
    /// </summary>
    private void PrepareSolution(List<PLPathNode> ReturnSolution, PLPathNode FromNode)
    {
        PLPathNode fromNode = FromNode;
        ReturnSolution.Clear();
        if ((Object) fromNode == (Object) null)
            return;
        while ((Object) fromNode.SearchParentNode != (Object) null)
        {
            ReturnSolution.Add(fromNode);
            Debug.DrawLine(fromNode._transform.position, fromNode.SearchParentNode._transform.position, Color.green);
            fromNode = fromNode.SearchParentNode;
        }
        ReturnSolution.Add(fromNode);
    }

    /// <summary>
    /// Straight-line distance, used both as the step cost between neighbors and as the estimate to
    /// the goal.
    /// </summary>
    private float Heuristic(PLPathNode a, PLPathNode b)
    {
        return (a._transform.position - b._transform.position).magnitude;
    }

    /// <summary>
    /// Sifts the element in slot 1 down, swapping it with its smaller child until neither child is
    /// smaller or it reaches the last slot.
    /// </summary>
    private void SortPriorityHeap()
    {
        int num1 = 1;
        do
        {
            int index = num1;
            if (2 * index + 1 <= this.OpenList.Count - 1)
            {
                // Uses >=, so on ties the parent still moves down; the second test picks whichever
                // child is smaller.
                if ((double)this.OpenList[index].FCost >= (double)this.OpenList[2 * index].FCost)
                    num1 = 2 * index;
                if ((double)this.OpenList[num1].FCost >= (double)this.OpenList[2 * index + 1].FCost)
                    num1 = 2 * index + 1;
            }
            else if (2 * index <= this.OpenList.Count - 1 && (double)this.OpenList[index].FCost >= (double)this.OpenList[2 * index].FCost)
                num1 = 2 * index;
            if (index != num1)
            {
                PLPathNode openList = this.OpenList[index];
                this.OpenList[index] = this.OpenList[num1];
                this.OpenList[num1] = openList;
            }
            else
                break;
        }
        while (num1 != this.OpenList.Count - 1);
    }

    /// <summary>
    /// Sifts the last element up toward slot 1 while it is no greater than its parent.
    /// </summary>
    private void SortOpenList()
    {
        for (int index = this.OpenList.Count - 1; index != 1; index /= 2)
        {
            if ((double)this.OpenList[index].FCost <= (double)this.OpenList[index / 2].FCost)
            {
                PLPathNode openList = this.OpenList[index];
                this.OpenList[index] = this.OpenList[index / 2];
                this.OpenList[index / 2] = openList;
            }
            else
                break;
        }
    }
}
