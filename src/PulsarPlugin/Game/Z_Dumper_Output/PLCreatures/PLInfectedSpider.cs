/*
 * Runs a small crawler that stays idle for its first four seconds, then emerges once and, from
 * five seconds on, moves each frame through its CharacterController. Each client steers it toward
 * the nearest live, uncloaked, non-preview pawn owned by that client, and pushes it away from
 * nearby creatures. Bolt hits build up knockback in AddedVel, which seeds each frame's velocity
 * and then decays toward zero. Melee attacks are sent as a PunRPC to all clients, only by the
 * photonView owner and at most once per second. Once per second a navgraph check runs, and the
 * creature dies after more than ten seconds off the largest area of its ship's graph.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLInfectedSpider : PLCreature
{
	protected override void Start()
	{
		base.Start();
		// Assigned after base.Start() returns, so these values replace any that the base class
		// sets there.
		this.MaxHealth = 40f;
		this.Health = 40f;
		this.MeleeRange = 4f;
		this.MeleeDamage = 20f;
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
			// Pushes the crawler away from the shooter at 0.1 units/s per damage point, so a
			// 20-damage bolt adds 2 units/s; Update later folds this into movement and decays it.
			this.AddedVel += (base.transform.position - pawnBaseWithID.transform.position).normalized * inDmg * 0.1f;
		}
	}

	[PunRPC]
	public void MeleeAttack()
	{
		// Runs on every client through the RPC, and records LastAttackTime so the one-second
		// cooldown in Update holds; the method itself deals no damage.
		this.LastAttackTime = Time.time;
		this.MyAnim.SetTrigger("Attack");
		PLMusic.PostEvent("play_sx_enemy_infectedcrawler_attack", base.gameObject);
	}

	protected override void Update()
	{
		base.Update();
		PLPawn closestPawn = null;
		float closestSqrDist = float.MaxValue;
		if (this.Lifetime > 4f)
		{
			// Runs once; resetting LastTimeOnGoodNavgraph makes the ten-second off-graph timeout
			// count from emergence rather than from spawn.
			if (!this.HasEmerged)
			{
				this.LastTimeOnGoodNavgraph = Time.time;
				this.HasEmerged = true;
				this.MyAnim.SetTrigger("Emerge");
				this.EmergePS.enableEmission = false;
				PLMusic.PostEvent("play_sx_creature_infected_crawler_emerge_ceiling", base.gameObject);
			}
			// Limited to one check per second by LastCheckTime_OnGoodNavgraph.
			if (this.HasEmerged && this.CurrentShip != null && Time.time - this.LastCheckTime_OnGoodNavgraph > 1f)
			{
				this.LastCheckTime_OnGoodNavgraph = Time.time;
				PLPathfinderGraphEntity pgeforShip = PLPathfinder.GetInstance().GetPGEforShip(this.CurrentShip);
				if (pgeforShip != null)
				{
					// Limits the nearest-node search to the graph's largest connected area.
					this.myPGEConstraint.area = (int)pgeforShip.LargestAreaIndex;
					Pathfinding.NNInfoInternal nninfoInternal = pgeforShip.Graph.GetNearest(base.transform.position, this.myPGEConstraint);
					// Counts as a good position only when the nearest node is in that area and the
					// clamped point lies within 1 unit (squared distance under 1).
					if (nninfoInternal.node.Area == pgeforShip.LargestAreaIndex && (nninfoInternal.clampedPosition - base.transform.position).sqrMagnitude < 1f)
					{
						this.LastTimeOnGoodNavgraph = Time.time;
					}
				}
				// For example, after ten one-second checks that all fail in a row, OnDeath is
				// called.
				if (Time.time - this.LastTimeOnGoodNavgraph > 10f)
				{
					this.OnDeath();
				}
			}
			if (this.Lifetime > 5f && !this.IsDead)
			{
				Vector3 moveVel = this.AddedVel;
				// PlayedLandSFX keeps the landing sound to the first grounded frame.
				if (this.MyCharacterController.isGrounded && !this.PlayedLandSFX)
				{
					this.PlayedLandSFX = true;
					PLMusic.PostEvent("play_sx_creature_infected_crawler_land", base.gameObject);
				}
				List<PLCreature> allCreatures = PLGameStatic.Instance.AllCreatures;
				foreach (PLCreature plcreature in allCreatures)
				{
					if (plcreature != null)
					{
						float creatureSqrDist = Vector3.SqrMagnitude(base.transform.position - plcreature.transform.position);
						if (creatureSqrDist < 4f)
						{
							// Horizontal separation from any creature within 2 units, scaled by 7
							// × (4 − squared distance); at a squared distance of 1 this adds 21
							// units/s directly away.
							moveVel += Vector3.ProjectOnPlane(base.transform.position - plcreature.transform.position, Vector3.up).normalized * 7f * Mathf.Clamp(4f - creatureSqrDist, 0f, 4f);
						}
					}
				}
				List<PLPawn> allPawns = PLGameStatic.Instance.AllPawns;
				foreach (PLPawn plpawn in allPawns)
				{
					// Only pawns this client owns are tracked and damaged, so each client handles
					// its own players.
					if (plpawn != null && !plpawn.IsDead && !plpawn.PreviewPawn && !plpawn.Cloaked && plpawn.photonView != null && plpawn.photonView.isMine)
					{
						float pawnSqrDist = Vector3.SqrMagnitude(base.transform.position - plpawn.transform.position);
						if (pawnSqrDist < closestSqrDist)
						{
							closestSqrDist = pawnSqrDist;
							closestPawn = plpawn;
						}
						if (pawnSqrDist < 8f)
						{
							// Contact damage of 10 per second within √8 ≈ 2.83 units, spread
							// across frames by deltaTime.
							plpawn.TakeDamage(10f * Time.deltaTime, true, this.CombatTargetID);
						}
					}
				}
				if (closestPawn != null)
				{
					Vector3 toTarget = (closestPawn.transform.position - base.transform.position).normalized;
					Quaternion lookRotation = PLGlobal.SafeLookRotation(toTarget, Vector3.up);
					if (closestSqrDist < this.MeleeRange * 0.9f)
					{
						// Only the owner sends the RPC, which keeps a single attack from being
						// broadcast by every client.
						if (Time.time - this.LastAttackTime > 1f && this.photonView.isMine && !base.IsWeaponStunned())
						{
							this.photonView.RPC("MeleeAttack", PhotonTargets.All, new object[0]);
						}
					}
					else
					{
						moveVel += toTarget * 4f * base.GetSlowedMovementMultiplier();
					}
					// Keeps only the yaw, so the crawler turns to face its target without tilting.
					base.transform.rotation = Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f));
				}
				// Gravity is 16 units/s²; clamping deltaTime to 0.05 means a 0.2 s hitch adds only
				// 0.8 to the fall speed.
				this.yVel -= 16f * Mathf.Clamp(Time.deltaTime, 0f, 0.05f);
				moveVel.y += this.yVel;
				this.MyCharacterController.Move(moveVel * Time.deltaTime);
				if (this.MyCharacterController.isGrounded)
				{
					// Resetting to −1 instead of 0 keeps pressing into the ground, so the next
					// Move still makes contact.
					this.yVel = -1f;
				}
				// For example, at deltaTime 0.02 about 92% of the knockback remains after each
				// frame.
				this.AddedVel = Vector3.Lerp(this.AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
			}
		}
	}

	public override void FootstepInternal()
	{
		PLMusic.PostEvent("play_sx_enemy_infectedcrawler_fs", base.gameObject);
	}

	private int NumberOfFramesNotMoving;

	/// <summary>
	/// MinValue lets the first attack pass the cooldown check at once.
	/// </summary>
	private float LastAttackTime = float.MinValue;

	private float LastJumpTime = float.MinValue;

	public ParticleSystem EmergePS;

	private bool HasEmerged;

	protected Vector3 AddedVel = Vector3.zero;

	private float yVel;

	private bool PlayedLandSFX;

	/// <summary>
	/// Reused on every navgraph check; only its area is changed.
	/// </summary>
	private Pathfinding.NNConstraint myPGEConstraint = new Pathfinding.NNConstraint();

	private float LastCheckTime_OnGoodNavgraph;

	private float LastTimeOnGoodNavgraph;
}
