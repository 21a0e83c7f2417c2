/*
 * Controls a ground creature whose slow path planning runs in a coroutine and whose steering runs
 * in Update. Every 0.9–1.6 seconds, MainPathRoutine finds the graph area under the raptor and
 * requests a path. The path leads toward lastTarget when health allows, or to a distant node when
 * fleeing or when the target is unreachable after recent damage. OnPathComplete stores the result
 * and clears pathRequestInProgress, so at most one request is outstanding. On the owner, Update
 * picks a target, melees through an RPC, follows the stored path or steers straight, and applies
 * gravity and smoothing. Health regenerates after 5 seconds without damage, which is what lets the
 * flee state end.
 */
using System.Collections;
using Pathfinding;
using UnityEngine;

public class PLRaptor : PLCreature
{
    protected string AttackSFX;

    /// <summary>
    /// Starts at MinValue so the first attack is never blocked by the one-second cooldown.
    /// </summary>
    private float LastAttackTime = float.MinValue;

    /// <summary>
    /// Per-instance value in 0–10 that sets the phase and frequency of the speed oscillation in
    /// Update.
    /// </summary>
    private float randOffset;

    protected Vector3 AddedVel = Vector3.zero;

    private float yVel;

    /// <summary>
    /// The last non-null target chosen in Update; the path routine keeps planning against it after
    /// the raptor loses the target.
    /// </summary>
    private PLPawn lastTarget;

    private Seeker seeker;

    private Path currentPath;

    /// <summary>
    /// Reset to 0 by OnPathComplete and advanced in Update as each waypoint comes within 1 unit.
    /// </summary>
    public int currentPathIndex;

    /// <summary>
    /// Set when StartPath is called and cleared in OnPathComplete; while set, no new request is
    /// sent.
    /// </summary>
    private bool pathRequestInProgress;

    /// <summary>
    /// Connected-area id of the node under the raptor; chase and flee nodes must share it, so
    /// requested paths stay reachable.
    /// </summary>
    private uint AreaIndex;

    /// <summary>
    /// Entered when health falls to 45% or below, or when fleeing damage; left only once health is
    /// above 90%.
    /// </summary>
    private bool inRunAwayState;

    protected Vector3 moveVecLastFrame = Vector3.zero;

    protected float moveSpeed = 4f;

    private Vector3 smoothMoveVel = Vector3.zero;

    /// <summary>
    /// Reused by every query; constrainArea is turned on only around the target lookup and then
    /// turned off again.
    /// </summary>
    private NNConstraint myPGEConstraint = new NNConstraint();

    public string DebugMsg = "";

    protected override void Start()
    {
        base.Start();
        // The coroutine starts before seeker is assigned, but its first step is a wait, so seeker
        // is set before it is used.
        StartCoroutine(MainPathRoutine());
        seeker = GetComponent<Seeker>();
        MaxHealth = 180f;
        Health = MaxHealth;
        MeleeRange = 9f;
        MeleeDamage = 30f;
        MeleeMinAngle = 0.8f;
        DisplayTextHeight = 1.5f;
        PawnType = EPawnType.E_RAPTOR;
        randOffset = Random.Range(0f, 10f);
        AttackSFX = "play_sx_creature_raptor_attack";
        DeathSFX = "play_sx_creature_raptor_die";
    }

    private IEnumerator MainPathRoutine()
    {
        bool setupAreaIndex = false;
        while (Application.isPlaying)
        {
            // The random wait staggers path requests between raptors.
            yield return new WaitForSeconds(Random.Range(0.9f, 1.6f));
            PLPathfinderGraphEntity entityForTLIAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
            if (entityForTLIAndTransform != null)
            {
                myPGEConstraint.constrainWalkability = true;
                myPGEConstraint.walkable = true;
                myPGEConstraint.graphMask = PLBot.GetContraintForPGE(ref myPGEConstraint, entityForTLIAndTransform).graphMask;
                NNInfoInternal nearest = entityForTLIAndTransform.Graph.GetNearest(base.transform.position, myPGEConstraint);
                if (nearest.node != null)
                {
                    // If no node is found, AreaIndex keeps its last value and setupAreaIndex keeps
                    // its last state.
                    AreaIndex = nearest.node.Area;
                    setupAreaIndex = true;
                }
            }
            bool fleeFromDamage = false;
            if (setupAreaIndex && lastTarget != null && entityForTLIAndTransform != null)
            {
                float distToTarget = Vector3.Distance(lastTarget.transform.position, base.transform.position);
                // With MaxHealth 180, it chases above 81 health; once fleeing, it resumes only
                // above 162.
                bool chaseTarget = (float)Health > (float)MaxHealth * 0.45f;
                if (inRunAwayState)
                {
                    chaseTarget = false;
                    if ((float)Health > (float)MaxHealth * 0.9f)
                    {
                        inRunAwayState = false;
                        chaseTarget = true;
                    }
                }
                if (chaseTarget)
                {
                    myPGEConstraint.constrainArea = true;
                    myPGEConstraint.area = (int)AreaIndex;
                    NNInfoInternal nearestToTarget = entityForTLIAndTransform.Graph.GetNearest(lastTarget.transform.position, myPGEConstraint);
                    myPGEConstraint.constrainArea = false;
                    Vector3 offsetToTarget = nearestToTarget.node != null ? (Vector3)nearestToTarget.node.position - lastTarget.transform.position : Vector3.zero;
                    // The target counts as reachable only if its nearest walkable node is in the
                    // raptor's area and within about 7.07 units (squared 50).
                    if (nearestToTarget.node != null && Vector3.SqrMagnitude(offsetToTarget) < 50f && nearestToTarget.node.Area == AreaIndex)
                    {
                        // No path is requested when already within 1 unit of the target.
                        if (distToTarget > 1f)
                        {
                            GraphNode targetNode = nearestToTarget.node;
                            if (!pathRequestInProgress)
                            {
                                AreaIndex = targetNode.Area;
                                pathRequestInProgress = true;
                                seeker.StartPath(base.transform.position, (Vector3)targetNode.position, OnPathComplete, myPGEConstraint.graphMask);
                            }
                        }
                    }
                    else if (Time.time - LastDamageTakenTime < 10f)
                    {
                        fleeFromDamage = true;
                    }
                }
                // Picks the node farthest from the target, within about 39 units (squared 1525) of
                // the raptor. The random 80% sampling makes repeated picks vary.
                if (!chaseTarget)
                {
                    inRunAwayState = true;
                    GraphNode closestValidNode = null;
                    float distClosestValidNode = float.MinValue;
                    entityForTLIAndTransform.Graph.GetNodes((GraphNode node) =>
                    {
                        if (node.Area == AreaIndex && Random.Range(0f, 1f) < 0.8f)
                        {
                            float nodeDist = Vector3.SqrMagnitude((Vector3)node.position - lastTarget.transform.position);
                            if (nodeDist > distClosestValidNode && Vector3.SqrMagnitude((Vector3)node.position - base.transform.position) < 1525f)
                            {
                                distClosestValidNode = nodeDist;
                                closestValidNode = node;
                            }
                        }
                        return true;
                    });
                    if (!pathRequestInProgress && closestValidNode != null)
                    {
                        pathRequestInProgress = true;
                        seeker.StartPath(base.transform.position, (Vector3)closestValidNode.position, OnPathComplete, myPGEConstraint.graphMask);
                    }
                }
            }
            // Only set inside the branch where entityForTLIAndTransform was non-null. Here the
            // farthest sampled node from the raptor itself, within the same 39-unit radius, is
            // chosen.
            if (fleeFromDamage)
            {
                inRunAwayState = true;
                GraphNode closestValidNode = null;
                float distClosestValidNode = float.MinValue;
                entityForTLIAndTransform.Graph.GetNodes((GraphNode node) =>
                {
                    if (node.Area == AreaIndex && Random.Range(0f, 1f) < 0.8f)
                    {
                        float nodeDist = Vector3.SqrMagnitude((Vector3)node.position - base.transform.position);
                        if (nodeDist > distClosestValidNode && Vector3.SqrMagnitude((Vector3)node.position - base.transform.position) < 1525f)
                        {
                            distClosestValidNode = nodeDist;
                            closestValidNode = node;
                        }
                    }
                    return true;
                });
                if (!pathRequestInProgress && closestValidNode != null)
                {
                    pathRequestInProgress = true;
                    seeker.StartPath(base.transform.position, (Vector3)closestValidNode.position, OnPathComplete, myPGEConstraint.graphMask);
                }
            }
        }
    }

    public override string GetName()
    {
        return "Xenoraptor";
    }

    [PunRPC]
    public virtual void MeleeAttack()
    {
        MyAnim.SetTrigger("Attack");
        if (AttackSFX != "")
        {
            PLMusic.PostEvent(AttackSFX, base.gameObject);
        }
    }

    /// <summary>
    /// A failed path keeps the previous path and index, but always releases the request flag.
    /// </summary>
    public void OnPathComplete(Path p)
    {
        if (!p.error)
        {
            currentPath = p;
            currentPathIndex = 0;
        }
        pathRequestInProgress = false;
    }

    /// <summary>
    /// Shifts to along from − to by a clamped amount when it is closer than minDist. For from at
    /// the origin, to at (0.5,0,0) and minDist 2, Mathf.Clamp(1.5, 2, 0.5) returns 2, giving
    /// (−1.5,0,0).
    /// </summary>
    public static Vector3 EnsureMinDist(Vector3 from, Vector3 to, float minDist)
    {
        Vector3 result = to;
        float magnitude = (to - from).magnitude;
        if (magnitude < minDist)
        {
            result += (from - to).normalized * Mathf.Clamp(minDist - magnitude, minDist, magnitude);
        }
        return result;
    }

    protected override void Update()
    {
        base.Update();
        if (PLServer.Instance != null)
        {
            // Armor is 2 plus 3 per chaos level, for example 11 at ChaosLevel 3.
            m_Armor = 2f + (float)PLServer.Instance.ChaosLevel * 3f;
        }
        // Regenerates 5 health per second after 5 seconds without damage; going from 81 to 162
        // takes about 16 seconds.
        if (Time.time - LastDamageTakenTime > 5f)
        {
            Health += Time.deltaTime * 5f;
            Health = Mathf.Clamp(Health, 0f, MaxHealth);
        }
        PLPawn target = null;
        // A squared-distance threshold like the swarm's: at Alertness 0, a pawn qualifies within
        // about 12 units, or about 39 with recent line of sight.
        float targetDist = 150f + Alertness * 600f;
        Vector3 moveVec = AddedVel;
        if (IsDead && !PlayedDeathSFX)
        {
            PlayedDeathSFX = true;
            if (DeathSFX != "")
            {
                PLMusic.PostEvent(DeathSFX, base.gameObject);
            }
        }
        // Only the owner simulates movement and attacks, and only after the first second of life.
        if (Lifetime > 1f && photonView.isMine && !IsDead)
        {
            var allCreatures = PLGameStatic.Instance.AllCreatures;
            foreach (PLCreature creature in allCreatures)
            {
                if (!(creature == null) && creature != this)
                {
                    float creatureDist = Vector3.SqrMagnitude(base.transform.position - creature.transform.position);
                    if (creatureDist < 4f)
                    {
                        // Separation push: within 2 units, creatures push apart horizontally,
                        // scaled by 7 times (4 − squared distance).
                        moveVec += Vector3.ProjectOnPlane(base.transform.position - creature.transform.position, Vector3.up).normalized * 7f * Mathf.Clamp(4f - creatureDist, 0f, 4f);
                    }
                }
            }
            var allPawns = PLGameStatic.Instance.AllPawns;
            foreach (PLPawn pawn in allPawns)
            {
                if (!(pawn == null) && !pawn.IsDead && !pawn.PreviewPawn && !pawn.Cloaked)
                {
                    float pawnDist = Vector3.SqrMagnitude(base.transform.position - pawn.transform.position);
                    if (HadRecentLOSSuccessToTarget(pawn))
                    {
                        pawnDist *= 0.1f;
                    }
                    if (pawnDist < targetDist)
                    {
                        targetDist = pawnDist;
                        target = pawn;
                    }
                }
            }
            Vector3 toTarget = Vector3.zero;
            Quaternion lookRotation = Quaternion.identity;
            float approachDistSqr = 0f;
            if (target != null)
            {
                // The approach point is the target's position, moved by EnsureMinDist when the
                // target is within 2 units.
                Vector3 approachPos = EnsureMinDist(base.transform.position, target.transform.position, 2f);
                toTarget = (approachPos - base.transform.position).normalized;
                lookRotation = PLGlobal.SafeLookRotation((target.transform.position - base.transform.position).normalized, Vector3.up);
                approachDistSqr = Vector3.SqrMagnitude(base.transform.position - approachPos);
            }
            // The squared distance is compared with 0.9 × MeleeRange, so with MeleeRange 9 the
            // raptor attacks within about 2.85 units. It must also not have been hit in the last
            // 0.1 seconds, be facing within the clamped angle and wait 1 second between attacks.
            if (target != null && approachDistSqr < MeleeRange * 0.9f && Time.time - LastDamageTakenTime > 0.1f && Vector3.Dot(toTarget, base.transform.forward) > Mathf.Clamp(MeleeMinAngle, 0f, 0.93f) && Time.time - LastAttackTime > 1f && !IsWeaponStunned())
            {
                LastAttackTime = Time.time;
                photonView.RPC("MeleeAttack", PhotonTargets.All);
            }
            // Speed swings between 4 and 12 along a squared sine, with phase and rate set by
            // randOffset.
            moveSpeed = 4f + Mathf.Pow(Mathf.Sin((Time.time + randOffset) * (0.5f + randOffset * 0.1f)), 2f) * 8f;
            bool followedPath = false;
            if (currentPath != null && currentPathIndex < currentPath.vectorPath.Count && currentPathIndex >= 0)
            {
                // The stored path is followed only while fleeing or without recent line of sight;
                // otherwise the raptor steers straight at the target.
                if (inRunAwayState || !HadRecentLOSSuccessToTarget(target))
                {
                    Vector3 pathDir = Vector3.zero;
                    Vector3 waypoint = currentPath.vectorPath[currentPathIndex] + Vector3.up * 0.5f;
                    // Advancing the index takes effect next frame; this frame falls back to
                    // steering toward the target when the waypoint is within 1 unit.
                    if (Vector3.SqrMagnitude(waypoint - base.transform.position) < 1f)
                    {
                        currentPathIndex++;
                    }
                    if ((waypoint - base.transform.position).sqrMagnitude > 1f)
                    {
                        pathDir = Vector3.ProjectOnPlane((waypoint - base.transform.position).normalized, Vector3.up);
                    }
                    else if (target != null)
                    {
                        pathDir = toTarget;
                    }
                    moveVec += pathDir * moveSpeed;
                    lookRotation = PLGlobal.SafeLookRotation(pathDir, Vector3.up);
                    // Turns only around the vertical axis, toward the path direction.
                    base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f)), Mathf.Clamp01(Time.deltaTime * 8f));
                    followedPath = true;
                }
            }
            if (!followedPath && target != null)
            {
                moveVec += Vector3.ProjectOnPlane(toTarget, Vector3.up) * moveSpeed;
                base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f)), Mathf.Clamp01(Time.deltaTime * moveSpeed * 0.5f));
            }
            yVel -= 16f * Time.deltaTime;
            moveVec.y += yVel;
            // Stores the unsmoothed vector, gravity included.
            moveVecLastFrame = moveVec;
            // Movement eases toward the desired vector at a rate of 5 per second, so sharp turns
            // and knockback take a few frames to show.
            smoothMoveVel = Vector3.Lerp(smoothMoveVel, moveVec, Mathf.Clamp01(Time.deltaTime * 5f));
            MyCharacterController.Move(smoothMoveVel * Time.deltaTime);
            if (MyCharacterController.isGrounded)
            {
                yVel = -1f;
            }
            AddedVel = Vector3.Lerp(AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
            if (target != null)
            {
                // Keeps the previous lastTarget when no pawn qualifies this frame.
                lastTarget = target;
            }
        }
    }
}
