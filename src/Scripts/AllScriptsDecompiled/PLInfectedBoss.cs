/*
 * Moves a large ground boss that chases the nearest pawn and retreats along navigation-graph paths
 * when hurt. MainPathRoutine runs on a randomized timer and requests paths from the Seeker.
 * OnPathComplete stores each path, and Update walks it waypoint by waypoint, or heads straight at
 * the target when there is no path. inRunAwayState and pathRequestInProgress are shared between
 * the coroutine and Update and keep only one path request in flight. Run-away state starts below
 * 45 percent health and holds until health is back above 90 percent.
 */
using System;
using System.Collections;
using Pathfinding;
using UnityEngine;

public class PLInfectedBoss : PLPawnBase
{
	private Pathfinding.Seeker seeker;

	private Pathfinding.Path currentPath;

	/// <summary>
	/// Index of the next waypoint in currentPath; it is reset to 0 whenever a new path arrives.
	/// </summary>
	public int currentPathIndex;

	private NNConstraint myPGEConstraint = new NNConstraint();

	private bool pathRequestInProgress;

	private bool inRunAwayState;

	private PLPawn lastTarget;

	private float yVel;

	protected Vector3 AddedVel = Vector3.zero;

	protected Vector3 moveVecLastFrame = Vector3.zero;

	protected float moveSpeed = 4f;

	private Vector3 smoothMoveVel = Vector3.zero;

	protected override void Start()
	{
		base.Start();
		// The coroutine waits 0.9 to 1.6 s before its first use of seeker, so seeker is assigned
		// by the time it is needed.
		StartCoroutine(MainPathRoutine());
		seeker = GetComponent<Pathfinding.Seeker>();
		MaxHealth = 18000f;
		Health = MaxHealth;
		DisplayTextHeight = 1.5f;
	}

	protected override void Update()
	{
		base.Update();
		PLPawn closestPawn = null;
		// A fixed search radius of sqrt(1500), about 38.7 units; a recent line of sight cuts the
		// squared distance to a tenth.
		float closestDistSqr = 1500f;
		foreach (PLPawn allPawn in PLGameStatic.Instance.AllPawns)
		{
			if (!(allPawn != null) || allPawn.IsDead || allPawn.PreviewPawn || allPawn.Cloaked)
			{
				continue;
			}
			float distSqr = Vector3.SqrMagnitude(base.transform.position - allPawn.transform.position);
			if (HadRecentLOSSuccessToTarget(allPawn))
			{
				distSqr *= 0.1f;
			}
			if (distSqr < closestDistSqr)
			{
				closestDistSqr = distSqr;
				closestPawn = allPawn;
			}
		}
		Vector3 inMoveVec = AddedVel;
		Vector3 dirToTarget = Vector3.zero;
		Quaternion lookRot = Quaternion.identity;
		if (closestPawn != null)
		{
			// Shapes the chase direction with EnsureMinDist and a 2-unit minimum, while the look
			// rotation still aims at the pawn itself.
			Vector3 target = PLRaptor.EnsureMinDist(base.transform.position, closestPawn.transform.position, 2f);
			dirToTarget = (target - base.transform.position).normalized;
			lookRot = PLGlobal.SafeLookRotation((closestPawn.transform.position - base.transform.position).normalized, Vector3.up);
		}
		moveSpeed = 4f;
		// The path is followed while running away, or when there is no recent line of sight;
		// otherwise the boss goes straight for the target.
		if (currentPath != null && currentPathIndex < currentPath.vectorPath.Count && currentPathIndex >= 0 && (inRunAwayState || !HadRecentLOSSuccessToTarget(closestPawn)))
		{
			Vector3 pathDir = Vector3.zero;
			// Waypoints are raised 0.5 units, and the index moves on once the boss is within 1
			// unit of one.
			Vector3 waypoint = currentPath.vectorPath[currentPathIndex] + Vector3.up * 0.5f;
			if (Vector3.SqrMagnitude(waypoint - base.transform.position) < 1f)
			{
				currentPathIndex++;
			}
			if ((waypoint - base.transform.position).sqrMagnitude > 1f)
			{
				pathDir = Vector3.ProjectOnPlane((waypoint - base.transform.position).normalized, Vector3.up);
			}
			else if (closestPawn != null)
			{
				pathDir = dirToTarget;
			}
			inMoveVec += pathDir * moveSpeed;
			lookRot = PLGlobal.SafeLookRotation(pathDir, Vector3.up);
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRot.eulerAngles.y, 0f)), Mathf.Clamp01(Time.deltaTime * 8f));
		}
		else if (closestPawn != null)
		{
			inMoveVec += Vector3.ProjectOnPlane(dirToTarget, Vector3.up) * moveSpeed;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRot.eulerAngles.y, 0f)), Mathf.Clamp01(Time.deltaTime * moveSpeed * 0.5f));
		}
		yVel -= 16f * Time.deltaTime;
		inMoveVec.y += yVel;
		moveVecLastFrame = inMoveVec;
		// Smoothing the velocity at a rate of 5 per second softens sudden changes of direction and
		// speed.
		smoothMoveVel = Vector3.Lerp(smoothMoveVel, inMoveVec, Mathf.Clamp01(Time.deltaTime * 5f));
		MyCharacterController.Move(smoothMoveVel * Time.deltaTime);
		if (MyCharacterController.isGrounded)
		{
			yVel = -1f;
		}
		AddedVel = Vector3.Lerp(AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
		if (closestPawn != null)
		{
			lastTarget = closestPawn;
		}
	}

	public void OnPathComplete(Pathfinding.Path p)
	{
		// A failed path is dropped and the old path is kept, but the request flag is still cleared
		// so a new one can be made.
		if (!p.error)
		{
			currentPath = p;
			currentPathIndex = 0;
		}
		pathRequestInProgress = false;
	}

	private IEnumerator MainPathRoutine()
	{
		bool setupAreaIndex = false;
		while (Application.isPlaying)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.9f, 1.6f));
			PLPathfinderGraphEntity graphEntity = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(MyCurrentTLI, base.transform);
			if (graphEntity != null)
			{
				// Updates AreaIndex from the nearest walkable node, so later searches stay in the
				// connected region the boss is standing in.
				myPGEConstraint.constrainWalkability = true;
				myPGEConstraint.walkable = true;
				myPGEConstraint.graphMask = PLBot.GetContraintForPGE(ref myPGEConstraint, graphEntity).graphMask;
				NNInfoInternal nearestToSelf = graphEntity.Graph.GetNearest(base.transform.position, myPGEConstraint);
				if (nearestToSelf.node != null)
				{
					AreaIndex = nearestToSelf.node.Area;
					setupAreaIndex = true;
				}
			}
			bool moveToward = false;
			if (setupAreaIndex && lastTarget != null && graphEntity != null)
			{
				float distToTarget = Vector3.Distance(lastTarget.transform.position, base.transform.position);
				// Example: with 18000 max health the boss chases above 8100. Once it is running
				// away, it keeps running until health is above 16200.
				bool chaseTarget = Health > (float)MaxHealth * 0.45f;
				if (inRunAwayState)
				{
					chaseTarget = false;
					if (Health > (float)MaxHealth * 0.9f)
					{
						inRunAwayState = false;
						chaseTarget = true;
					}
				}
				if (chaseTarget)
				{
					myPGEConstraint.constrainArea = true;
					myPGEConstraint.area = (int)AreaIndex;
					NNInfoInternal nearestToTarget = graphEntity.Graph.GetNearest(lastTarget.transform.position, myPGEConstraint);
					// The area constraint is cleared right after this query, so the other queries
					// that share this object are not limited by area.
					myPGEConstraint.constrainArea = false;
					// Chases only if the target's nearest node is in the same area and within
					// about 7 units of it.
					if (nearestToTarget.node != null && Vector3.SqrMagnitude((Vector3)nearestToTarget.node.position - lastTarget.transform.position) < 50f && nearestToTarget.node.Area == AreaIndex)
					{
						if (distToTarget > 1f)
						{
							GraphNode node = nearestToTarget.node;
							if (!pathRequestInProgress)
							{
								AreaIndex = node.Area;
								pathRequestInProgress = true;
								seeker.StartPath(base.transform.position, (Vector3)node.position, OnPathComplete, myPGEConstraint.graphMask);
							}
						}
					}
					else if (Time.time - LastDamageTakenTime < 10f)
					{
						moveToward = true;
					}
				}
				if (!chaseTarget)
				{
					inRunAwayState = true;
					GraphNode closestValidNode = null;
					float distClosestValidNode = float.MinValue;
					// Looks for the node in its own area that is farthest from the target and
					// within about 39 units of the boss. Each node has an 80 percent chance of
					// being looked at, so the choice varies between runs.
					graphEntity.Graph.GetNodes(delegate(GraphNode node)
					{
						if (node.Area == AreaIndex && UnityEngine.Random.Range(0f, 1f) < 0.8f)
						{
							float nodeDistSqr = Vector3.SqrMagnitude((Vector3)node.position - lastTarget.transform.position);
							if (nodeDistSqr > distClosestValidNode && Vector3.SqrMagnitude((Vector3)node.position - base.transform.position) < 1525f)
							{
								distClosestValidNode = nodeDistSqr;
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
			if (moveToward)
			{
				inRunAwayState = true;
				GraphNode closestValidNode = null;
				float distClosestValidNode = float.MinValue;
				// Like the retreat search, except it measures distance from the boss itself, so it
				// picks the farthest reachable node within about 39 units.
				graphEntity.Graph.GetNodes(delegate(GraphNode node)
				{
					if (node.Area == AreaIndex && UnityEngine.Random.Range(0f, 1f) < 0.8f)
					{
						float nodeDistSqr = Vector3.SqrMagnitude((Vector3)node.position - base.transform.position);
						if (nodeDistSqr > distClosestValidNode && Vector3.SqrMagnitude((Vector3)node.position - base.transform.position) < 1525f)
						{
							distClosestValidNode = nodeDistSqr;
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
}
