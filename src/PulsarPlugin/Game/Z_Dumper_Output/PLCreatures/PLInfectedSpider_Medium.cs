/*
 * Runs a larger crawler that dims nearby ship interior lights every frame. After five seconds of
 * life, and only while EnableSpiderBehavior is set, it picks a target once per second and chases
 * it, using an A* Seeker path when it is beyond melee reach. Targeting covers every live,
 * uncloaked, non-preview pawn within 20 units, and the measured distance is quartered for pawns
 * with recent line of sight. Path requests are asynchronous: StartPath sets pathRequestInProgress,
 * and OnPathComplete stores the path and clears the flag. Subclasses can clear
 * EnableSpiderBehavior to stop targeting and movement while the light dimming keeps running.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Pathfinding;
using UnityEngine;

public class PLInfectedSpider_Medium : PLCreature
{
	protected override void Start()
	{
		base.Start();
		this.seeker = base.GetComponent<Seeker>();
		this.MeleeRange = 5.5f;
		this.MeleeDamage = 80f;
		this.PawnType = EPawnType.E_SPIDER;
	}

	public override string GetName()
	{
		return "Infected Crawler";
	}

	protected override void OnSuccessfulBoltDamage(float inDmg, int pawnBaseID)
	{
		base.OnSuccessfulBoltDamage(inDmg, pawnBaseID);
		PLPawnBase pawnBaseWithID = PLServer.GetPawnBaseWithID(pawnBaseID);
		if (pawnBaseWithID != null)
		{
			this.AddedVel += (base.transform.position - pawnBaseWithID.transform.position).normalized * inDmg * 0.1f;
		}
	}

	[PunRPC]
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		// A quarter of each hit goes into StunnedAmount; steering is skipped in Update while
		// base.IsStunned() is true.
		this.StunnedAmount += inDmg * 0.25f;
	}

	[PunRPC]
	public void MeleeAttack()
	{
		this.LastAttackTime = Time.time;
		this.MyAnim.SetTrigger("Attack");
		PLMusic.PostEvent("play_sx_enemy_infectedcrawler_attack", base.gameObject);
	}

	/// <summary>
	/// A failed path keeps the previous path, but the flag is always cleared so a later request can
	/// go out.
	/// </summary>
	public void OnPathComplete(Path p)
	{
		if (!p.error)
		{
			this.currentPath = p;
			this.currentPathIndex = 0;
		}
		this.pathRequestInProgress = false;
	}

	protected override void Update()
	{
		base.Update();
		// Caps targeting at 20 units; pawns farther than that (in squared distance, after any
		// line-of-sight discount) are never chosen.
		float closestSqrDist = 20f * 20f;
		if (this.MyCurrentTLI != null && this.MyCurrentTLI.MyShipInfo != null && this.MyCurrentTLI.MyShipInfo.InteriorShipLights != null && !this.IsDead)
		{
			// lightIndex also advances for null lights, so it keeps matching the index of
			// AllInteriorShipLightModIntensities.
			int lightIndex = 0;
			foreach (Light light in this.MyCurrentTLI.MyShipInfo.InteriorShipLights)
			{
				if (light != null)
				{
					float lightSqrDist = Vector3.SqrMagnitude(light.transform.position - base.transform.position);
					if (lightSqrDist < 30f)
					{
						// Within √30 ≈ 5.5 units, subtracts the square of a random value in [0,1]
						// (average 1/3) each frame.
						this.MyCurrentTLI.MyShipInfo.AllInteriorShipLightModIntensities[lightIndex] -= Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 2f);
					}
					else if (lightSqrDist < 90f)
					{
						// Between about 5.5 and 9.5 units, subtracts the cube of a product of two
						// random values, which gives a much weaker flicker.
						this.MyCurrentTLI.MyShipInfo.AllInteriorShipLightModIntensities[lightIndex] -= Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 3f);
					}
				}
				lightIndex++;
			}
		}
		if (this.Lifetime <= 4f)
		{
			return;
		}
		if (!this.EnableSpiderBehavior)
		{
			return;
		}
		if (this.Lifetime <= 5f || this.IsDead)
		{
			return;
		}
		Vector3 moveVel = this.AddedVel;
		// Targets are rescanned once per second; between scans only the stored target's true
		// distance is updated, without the line-of-sight discount.
		if (Time.time - this.LastCheckTargetTime > 1f)
		{
			this.LastCheckTargetTime = Time.time;
			// Cleared first, so the target stays null when no pawn qualifies and Update returns
			// before moving.
			this.target = null;
			List<PLPawn> allPawns = PLGameStatic.Instance.AllPawns;
			foreach (PLPawn plpawn in allPawns)
			{
				if (plpawn != null && !plpawn.IsDead && !plpawn.PreviewPawn && !plpawn.Cloaked && plpawn.photonView != null)
				{
					float pawnSqrDist = Vector3.SqrMagnitude(base.transform.position - plpawn.transform.position);
					if (this.HadRecentLOSSuccessToTarget(plpawn))
					{
						pawnSqrDist *= 0.25f;
					}
					if (pawnSqrDist < closestSqrDist)
					{
						closestSqrDist = pawnSqrDist;
						this.target = plpawn;
					}
					// Flat 10 damage per scan, so at most once per second, to locally owned pawns.
					// The distance used is the discounted one, so a pawn in line of sight is hit
					// out to √32 ≈ 5.7 units.
					if (plpawn.photonView.isMine && pawnSqrDist < 8f)
					{
						plpawn.TakeDamage(10f, true, this.CombatTargetID);
					}
				}
			}
		}
		else if (this.target != null)
		{
			closestSqrDist = Vector3.SqrMagnitude(base.transform.position - this.target.transform.position);
		}
		if (this.target == null)
		{
			return;
		}
		List<PLCreature> allCreatures = PLGameStatic.Instance.AllCreatures;
		foreach (PLCreature plcreature in allCreatures)
		{
			if (plcreature != null)
			{
				float creatureSqrDist = Vector3.SqrMagnitude(base.transform.position - plcreature.transform.position);
				if (creatureSqrDist < 4f)
				{
					// Same separation rule as the small crawler, but with a factor of 3 instead of
					// 7.
					moveVel += Vector3.ProjectOnPlane(base.transform.position - plcreature.transform.position, Vector3.up).normalized * 3f * Mathf.Clamp(4f - creatureSqrDist, 0f, 4f);
				}
			}
		}
		Vector3 toTarget = (this.target.transform.position - base.transform.position).normalized;
		Quaternion lookRotation = PLGlobal.SafeLookRotation(toTarget, Vector3.up);
		// While stunned there is no attack or steering, but gravity, knockback and turning still
		// apply.
		if (!base.IsStunned())
		{
			if (closestSqrDist < this.MeleeRange * 0.9f)
			{
				if (Time.time - this.LastAttackTime > 1f && this.photonView.isMine && !base.IsWeaponStunned())
				{
					this.photonView.RPC("MeleeAttack", PhotonTargets.All, new object[0]);
				}
			}
			else if (this.seeker != null)
			{
				if (Time.time - this.LastPathToTarget > 2f && !this.pathRequestInProgress)
				{
					// The random offset makes the next request wait between 2 and 3 seconds, which
					// staggers requests across crawlers.
					this.LastPathToTarget = Time.time + UnityEngine.Random.value;
					GraphNode closestValidNode = null;
					float distClosestValidNode = float.MaxValue;
					PLPathfinderGraphEntity pgeforTLIAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform);
					if (pgeforTLIAndTransform != null)
					{
						// Walks every node, skipping about 20% at random, and keeps the node in
						// this creature's AreaIndex that is nearest the target; returning true
						// continues the walk.
						pgeforTLIAndTransform.Graph.GetNodes(delegate(GraphNode node)
						{
							if (node.Area == this.AreaIndex && UnityEngine.Random.Range(0f, 1f) < 0.8f)
							{
								float nodeSqrDist = Vector3.SqrMagnitude((Vector3)node.position - this.target.transform.position);
								if (nodeSqrDist < distClosestValidNode)
								{
									distClosestValidNode = nodeSqrDist;
									closestValidNode = node;
								}
							}
							return true;
						});
						// When no node in the area is found, no path is requested and the current
						// path is kept.
						if (closestValidNode != null)
						{
							this.pathRequestInProgress = true;
							this.myPGEConstraint.constrainArea = true;
							this.myPGEConstraint.area = (int)this.AreaIndex;
							this.myPGEConstraint.graphMask = PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforTLIAndTransform).graphMask;
							this.seeker.StartPath(base.transform.position, (Vector3)closestValidNode.position, new OnPathDelegate(this.OnPathComplete), this.myPGEConstraint.graphMask);
						}
					}
				}
				// Once the index runs past the last waypoint, the crawler falls back to heading
				// straight at the target.
				if (this.currentPath != null && this.currentPathIndex < this.currentPath.vectorPath.Count && this.currentPathIndex >= 0)
				{
					Vector3 pathDir = Vector3.zero;
					// The waypoint is raised by 0.5 units to sit above the graph surface.
					Vector3 waypoint = this.currentPath.vectorPath[this.currentPathIndex] + Vector3.up * 0.5f;
					// Advances when within √(scale.x × 0.05), about 0.22 units at scale 1; this
					// frame still steers at the old waypoint.
					if (Vector3.SqrMagnitude(waypoint - base.transform.position) < base.transform.localScale.x * 0.05f)
					{
						this.currentPathIndex++;
					}
					// Beyond 0.5 units it steers horizontally toward the waypoint; closer than
					// that it heads at the target.
					if ((waypoint - base.transform.position).sqrMagnitude > 0.25f)
					{
						pathDir = Vector3.ProjectOnPlane((waypoint - base.transform.position).normalized, Vector3.up);
					}
					else if (this.target != null)
					{
						pathDir = toTarget;
					}
					moveVel += pathDir * 4.5f * base.GetSlowedMovementMultiplier();
					// Faces along the path instead of toward the target while following waypoints.
					lookRotation = PLGlobal.SafeLookRotation(pathDir, Vector3.up);
				}
				else
				{
					moveVel += toTarget * 4.5f * base.GetSlowedMovementMultiplier();
				}
			}
			else
			{
				moveVel += toTarget * 4.5f * base.GetSlowedMovementMultiplier();
			}
		}
		this.yVel -= 16f * Mathf.Clamp(Time.deltaTime, 0f, 0.05f);
		moveVel.y += this.yVel;
		this.MyCharacterController.Move(moveVel * Time.deltaTime);
		if (this.MyCharacterController.isGrounded)
		{
			this.yVel = -1f;
		}
		// Knockback decays twice as fast as in the small crawler (a factor of 8 instead of 4).
		this.AddedVel = Vector3.Lerp(this.AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 8f));
		base.transform.rotation = Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f));
	}

	public override void FootstepInternal()
	{
		PLMusic.PostEvent("play_sx_enemy_infectedcrawler_fs", base.gameObject);
	}

	private int NumberOfFramesNotMoving;

	private float LastAttackTime = float.MinValue;

	private float LastJumpTime = float.MinValue;

	public ParticleSystem EmergePS;

	private bool HasEmerged;

	protected Vector3 AddedVel = Vector3.zero;

	/// <summary>
	/// Checked in Update after the light dimming; clearing it stops all targeting and movement.
	/// </summary>
	protected bool EnableSpiderBehavior = true;

	private float yVel;

	private bool PlayedLandSFX;

	private PLPawn target;

	private float LastCheckTargetTime;

	/// <summary>
	/// Can hold a time up to one second in the future because of the random offset.
	/// </summary>
	private float LastPathToTarget;

	private Path currentPath;

	private Seeker seeker;

	private int currentPathIndex;

	private bool pathRequestInProgress;

	private NNConstraint myPGEConstraint = new NNConstraint();
}
