/*
 * Defines a graph node that links itself to nearby visible nodes over time and keeps per-node
 * scores for bot AI. PLPathNetwork's coroutine drives the three AI_Update methods. Each scores
 * only when the network has finished building and GetNumBotPlayersForShip finds a bot on the
 * network's ship. Fire and enemy-presence scores rise while their conditions hold and decay back,
 * and NonFriendlyTarget entries keep one decaying value per team key. Neighbor links are added one
 * candidate per UpdateBuildOverTime call, which Update makes at random once the node has lived two
 * seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a team key with a presence score that AI_Update_NonFriendlyPawnsNearby raises and decays.
/// </summary>
public class NonFriendlyTarget
{
    public float iValue;
    public int iKey;

    public NonFriendlyTarget(int key, float v)
    {
        this.iKey = key;
        this.iValue = v;
    }
}

public class PLPathNode : PLMonoBehaviour
{
    public PLPathNetwork MyPathNetwork;
    public List<PLPathNode> Neighbors = new List<PLPathNode>();
    public float FCost;
    public float GCost;
    public float HCost;
    public NodeCategory Category;
    public NodeDestType DestType;
    /// <summary>
    /// Written by PLPathNetwork's search; following these links back from the goal yields the path.
    /// </summary>
    public PLPathNode SearchParentNode;
    /// <summary>
    /// Nodes never linked to this one, checked in both directions while linking; must be non-null
    /// because its Length is read.
    /// </summary>
    public PLPathNode[] IgnoreNodes;
    private float LifeTime;
    private bool HasSetupNeighbors;
    private bool m_DoneBuilding;

    private List<NonFriendlyTarget> m_AI_NonFriendlyTargetsNearby = new List<NonFriendlyTarget>();
    private List<PLSystemInstance> SysInstInSight = new List<PLSystemInstance>();

    public float AI_PresentFactor;
    public float AI_CanFightFireHere;
    public float AI_ShouldBeHereFactor;

    /// <summary>
    /// Index into the network's AllPathNodes of the next candidate UpdateBuildOverTime tests.
    /// </summary>
    private int buildOverTimeNodeLoopCount;
    private Renderer[] BoxRenderers;

    public List<NonFriendlyTarget> AI_NonFriendlyTargetsNearby
    {
        get
        {
            return this.m_AI_NonFriendlyTargetsNearby;
        }
        set
        {
            this.m_AI_NonFriendlyTargetsNearby = value;
        }
    }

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
    public int BuildOverTimeNodeLoopCount
    {
        get
        {
            return buildOverTimeNodeLoopCount;
        }

        set
        {
            buildOverTimeNodeLoopCount = value;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Rebuilds SysInstInSight from the ship's repairable systems that have health above 0.001, lie
    /// within 8 units (squared 64) and are in line of sight from half a unit above the node.
    /// </summary>
    public void AI_Update_SetupSysInst()
    {
        if (!(this.MyPathNetwork != (UnityEngine.Object)null) || !(this.MyPathNetwork.OptionalShipInfo != (UnityEngine.Object)null) || (!this.MyPathNetwork.DoneBuilding || this.GetNumBotPlayersForShip(this.MyPathNetwork.OptionalShipInfo) <= 0))
            return;
        this.SysInstInSight.Clear();
        for (int index = 0; index < this.MyPathNetwork.OptionalShipInfo.RepairableSystemInstances.Length; ++index)
        {
            PLSystemInstance repairableSystemInstance = this.MyPathNetwork.OptionalShipInfo.RepairableSystemInstances[index];
            if (repairableSystemInstance != null && repairableSystemInstance.MySystem != null && ((double)repairableSystemInstance.MySystem.GetHealthRatio() > 0.00100000004749745 && (double)Vector3.SqrMagnitude(repairableSystemInstance.transform.position - base.transform.position) < 64.0))
            {
                int layer = repairableSystemInstance.gameObject.layer;
                // The system's object is put on layer 0 for the line-of-sight test and its own
                // layer is restored right after.
                repairableSystemInstance.gameObject.layer = 0;
                bool flag = PLGlobal.LineOfSight(repairableSystemInstance.transform.position, base.transform.position + new Vector3(0.0f, 0.5f, 0.0f), this.MyPathNetwork.IsPlanetPathNetwork, false, 0.1f);
                repairableSystemInstance.gameObject.layer = layer;
                if (flag)
                    this.SysInstInSight.Add(repairableSystemInstance);
            }
        }
    }

    /// <summary>
    /// Linear search by key; returns null when no entry has that key.
    /// </summary>
    public NonFriendlyTarget GetNFTAtID(int inID)
    {
        for (int index = 0; index < this.AI_NonFriendlyTargetsNearby.Count; ++index)
        {
            NonFriendlyTarget nonFriendlyTarget = this.AI_NonFriendlyTargetsNearby[index];
            if (nonFriendlyTarget.iKey == inID)
                return nonFriendlyTarget;
        }
        return (NonFriendlyTarget)null;
    }

    public void AI_Update_NonFriendlyPawnsNearby()
    {
        // Runs before the gate, so entries decay on every call: lerp with t 0.6 keeps 40%, turning
        // 1.0 into 0.4.
        for (int index = 0; index < this.AI_NonFriendlyTargetsNearby.Count; ++index)
        {
            NonFriendlyTarget nonFriendlyTarget = this.AI_NonFriendlyTargetsNearby[index];
            nonFriendlyTarget.iValue = Mathf.Lerp(nonFriendlyTarget.iValue, 0.0f, 0.6f);
        }
        if (!(this.MyPathNetwork != (UnityEngine.Object)null) || !(PLNetworkManager.Instance.CurrentGame != (UnityEngine.Object)null) || (!this.MyPathNetwork.DoneBuilding || this.GetNumBotPlayersForShip(this.MyPathNetwork.OptionalShipInfo) <= 0))
            return;
        for (int index = 0; index < PLGameStatic.Instance.AllPawns.Count; ++index)
        {
            PLPawn allPawn = PLGameStatic.Instance.AllPawns[index];
            // Counts only pawns with a player and a team, within 4 units (squared 16).
            if (!(allPawn == (UnityEngine.Object)null) && allPawn.GetPlayer() != (UnityEngine.Object)null && (allPawn.TeamID != -1 && (double)Vector3.SqrMagnitude(allPawn.transform.position - base.transform.position) < 16.0))
            {
                // Maps team 0 to key 1 and team 1 to key 0, so a pawn scores under the opposing
                // team's key.
                int key = 1 - allPawn.TeamID;
                NonFriendlyTarget nonFriendlyTarget = this.GetNFTAtID(key);
                if (nonFriendlyTarget == null)
                {
                    nonFriendlyTarget = new NonFriendlyTarget(key, 0.0f);
                    this.AI_NonFriendlyTargetsNearby.Add(nonFriendlyTarget);
                }
                nonFriendlyTarget.iValue += 2f * Time.deltaTime;
            }
        }
        if (!(this.MyPathNetwork.OptionalShipInfo != (UnityEngine.Object)null) || this.MyPathNetwork.OptionalShipInfo.TeamID == -1)
            return;
        // Each visible, still-healthy system adds to the key opposite the ship's team, at half the
        // rate a nearby pawn adds.
        for (int index = 0; index < this.SysInstInSight.Count; ++index)
        {
            PLSystemInstance plSystemInstance = this.SysInstInSight[index];
            if (plSystemInstance != null && plSystemInstance.MySystem != null && (double)plSystemInstance.MySystem.GetHealthRatio() > 0.00100000004749745)
            {
                int key = 1 - this.MyPathNetwork.OptionalShipInfo.TeamID;
                NonFriendlyTarget nonFriendlyTarget = this.GetNFTAtID(key);
                if (nonFriendlyTarget == null)
                {
                    nonFriendlyTarget = new NonFriendlyTarget(key, 0.0f);
                    this.AI_NonFriendlyTargetsNearby.Add(nonFriendlyTarget);
                }
                nonFriendlyTarget.iValue += 1f * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// A fire within about 2.12 units (squared 4.5) zeroes both factors and ends the scan.
    /// </summary>
    public void AI_Update_Fire()
    {
        if (!(this.MyPathNetwork != (UnityEngine.Object)null) || !(this.MyPathNetwork.OptionalShipInfo != (UnityEngine.Object)null) || (!this.MyPathNetwork.DoneBuilding || this.GetNumBotPlayersForShip(this.MyPathNetwork.OptionalShipInfo) <= 0))
            return;
        foreach (PLFire plFire in this.MyPathNetwork.OptionalShipInfo.AllFires.Values)
        {
            if (!(plFire == (UnityEngine.Object)null))
            {
                float sqrMagnitude = Vector3.SqrMagnitude(plFire.transform.position - base.transform.position);
                if ((double)sqrMagnitude < 4.5)
                {
                    this.AI_CanFightFireHere = 0.0f;
                    this.AI_ShouldBeHereFactor = 0.0f;
                    break;
                }
                // Fires within 6 units and in view add more the closer they are: at 5 units
                // (squared 25) the gain is 0.25 * deltaTime * 0.75.
                if ((double)sqrMagnitude < 36.0 && PLGlobal.LineOfSight(plFire.transform.position, base.transform.position + new Vector3(0.0f, 0.5f, 0.0f), this.MyPathNetwork.IsPlanetPathNetwork, false, 0.1f))
                    this.AI_CanFightFireHere += 0.25f * Time.deltaTime * (1f - sqrMagnitude * 0.01f);
            }
        }
    }

    /// <summary>
    /// Tests one candidate per call, then advances the counter; AllPathNodes must hold an entry at
    /// that index while building is unfinished.
    /// </summary>
    public void UpdateBuildOverTime()
    {
        if (!DoneBuilding)
        {
            PLPathNode otherPathNode = MyPathNetwork.AllPathNodes[buildOverTimeNodeLoopCount];
            if (otherPathNode != null)
            {
                bool fNodeIsIgnored = false;
                for (int index = 0; index < otherPathNode.IgnoreNodes.Length; ++index)
                {
                    PLPathNode ignoreNode = otherPathNode.IgnoreNodes[index];
                    if (this == ignoreNode)
                        fNodeIsIgnored = true;
                }
                for (int index = 0; index < this.IgnoreNodes.Length; ++index)
                {
                    PLPathNode ignoreNode = this.IgnoreNodes[index];
                    if (otherPathNode == ignoreNode)
                        fNodeIsIgnored = true;
                }
                // Links only nodes that neither side ignores, that pass both line-of-sight checks,
                // that are not this node, whose squared distance is under NodeMaxRange and whose
                // height differs by under 3 units.
                if (!fNodeIsIgnored && PLGlobal.LineOfSight(base.transform.position, otherPathNode.transform.position, MyPathNetwork.IsPlanetPathNetwork, true, 0.05f) && (PLGlobal.LineOfSight(base.transform.position, otherPathNode.transform.position, MyPathNetwork.IsPlanetPathNetwork, true, 0.3f) && otherPathNode != this && (((double)(this.transform.position - otherPathNode.transform.position).sqrMagnitude < (double)MyPathNetwork.NodeMaxRange && Mathf.Abs((this.transform.position - otherPathNode.transform.position).y) < 3.0))))
                {
                    Neighbors.Add(otherPathNode);
                    // The reverse link is guarded against duplicates so two nodes testing each
                    // other create one link per side.
                    if (!otherPathNode.Neighbors.Contains(this))
                        otherPathNode.Neighbors.Add(this);
                }
            }
            ++this.buildOverTimeNodeLoopCount;
        }
        // Reaching the node count marks this node built, which stops further linking.
        if (this.buildOverTimeNodeLoopCount >= this.MyPathNetwork.AllPathNodes.Count)
            this.DoneBuilding = true;
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Counts bots whose pawn is on the given ship; the AI updates use a count above zero as their
    /// gate.
    /// </summary>
    private int GetNumBotPlayersForShip(PLShipInfo shipInfo)
    {
        int num = 0;
        foreach (PLPlayer plPlayer in PLServer.Instance.AllPlayers)
        {
            if (plPlayer != null && plPlayer.IsBot && (plPlayer.GetPawn() != null && plPlayer.GetPawn().CurrentShip == shipInfo))
                ++num;
        }
        return num;
    }

    private void Update()
    {
        // Clamping deltaTime to 0.001 to 0.05 means a long frame adds at most 0.05 seconds to the
        // two-second warm-up.
        LifeTime += Mathf.Clamp(Time.deltaTime, 0.001f, 0.05f);
        AI_CanFightFireHere = Mathf.Lerp(AI_CanFightFireHere, 0.0f, Time.deltaTime * 0.5f);
        AI_ShouldBeHereFactor = Mathf.Lerp(AI_ShouldBeHereFactor, 1f, Time.deltaTime * 0.5f);

        // Needs a non-static network that is itself marked built, at least 2 seconds of clamped
        // lifetime, and a 2-in-60 roll, so linking runs about once every 30 frames.
        if (MyPathNetwork != (UnityEngine.Object)null && !MyPathNetwork.StaticBuild && (MyPathNetwork.DoneBuilding && (double)LifeTime > 2.0 && (UnityEngine.Random.Range(0, 60) < 2)))
        {
            UpdateBuildOverTime();
        }
    }
}
