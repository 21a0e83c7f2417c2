/*
 * Implements the melee AI of a ground creature that the slime boss builds on. Start sets stats
 * from base values scaled by the public multipliers. Each frame the owning client pushes away from
 * nearby creatures when that is enabled, reselects a target, then turns, walks or attacks, and
 * moves its CharacterController under gravity. A playing director instead pins the creature to the
 * director's transform. Knockback from bolt hits collects in AddedVel, is added to movement, and
 * decays.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLSpider : PLCreature
{
	protected override void Start()
	{
		base.Start();
		// The multipliers are read only here. For example, MeleeRangeMuliplier 1.5 gives
		// MeleeRange 6, and MeleeDamageMuliplier 2 gives 80 damage.
		this.MeleeRange = 4f * this.MeleeRangeMuliplier;
		this.MeleeDamage = 40f * this.MeleeDamageMuliplier;
		this.MeleeMinAngle = 0.8f;
		this.moveSpeed *= this.MoveSpeedMuliplier;
		this.DisplayTextHeight = 1.5f;
		this.PawnType = EPawnType.E_SPIDER;
		this.DeathSFX = "play_sx_creature_spider_death";
		this.idleSFX = "play_sx_creature_spider_idle";
		this.AttackSFX = "play_sx_creature_spider_attack";
	}

	public override string GetName()
	{
		return "Crawler";
	}

	[PunRPC]
	public virtual void MeleeAttack()
	{
		this.MyAnim.SetTrigger("Attack");
	}

	protected override void OnSuccessfulBoltDamage(float inDmg, int pawnBaseID)
	{
		// Pushes the spider away from the shooter by a tenth of the damage, so a 50-damage hit
		// adds 5 units per second of velocity.
		base.OnSuccessfulBoltDamage(inDmg, pawnBaseID);
		PLPawnBase pawnBaseWithID = PLServer.GetPawnBaseWithID(pawnBaseID);
		if (pawnBaseWithID != null)
		{
			this.AddedVel += (base.transform.position - pawnBaseWithID.transform.position).normalized * inDmg * 0.1f;
		}
	}

	/// <summary>
	/// Picks the nearest live, uncloaked, non-preview pawn by squared distance, with pawns seen
	/// recently scoring a tenth of that. A pawn 30 units away without sight scores 900 and loses to
	/// one 80 units away with sight, which scores 640. Only scores under targetDist count.
	/// </summary>
	protected virtual void UpdateTargetSelection(ref float targetDist)
	{
		using (List<PLPawn>.Enumerator enumerator = PLGameStatic.Instance.AllPawns.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPawn plpawn = enumerator.Current;
				if (plpawn != null && !plpawn.IsDead && !plpawn.PreviewPawn && !plpawn.Cloaked)
				{
					float num = Vector3.SqrMagnitude(base.transform.position - plpawn.transform.position);
					if (base.HadRecentLOSSuccessToTarget(plpawn))
					{
						num *= 0.1f;
					}
					if (num < targetDist)
					{
						targetDist = num;
						this.target = plpawn;
					}
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (PLServer.Instance != null)
		{
			// Armor is recomputed each frame as 2 plus 2 per chaos level.
			this.m_Armor = 2f + (float)PLServer.Instance.ChaosLevel * 2f;
		}
		// This is the squared-distance threshold for targeting. At Alertness 0 a pawn needs a
		// score under 150, so it must be within about 12.2 units without sight or 38.7 units with
		// it.
		float num = 150f + this.Alertness * 600f;
		Vector3 vector = this.AddedVel;
		if (this.IsDead && !this.PlayedDeathSFX)
		{
			this.PlayedDeathSFX = true;
			if (this.DeathSFX != "")
			{
				PLMusic.PostEvent(this.DeathSFX, base.gameObject);
			}
		}
		if (this.Lifetime > 1f && !this.IsDead)
		{
			if (this.photonView.isMine)
			{
				// Each other creature within 2 units (squared 4) pushes horizontally with a
				// strength of 7 times (4 minus the squared distance), so one 1 unit away adds 21.
				// Directions that fail the validity check are logged and skipped.
				if (this.MoveFromOtherCreatures)
				{
					using (List<PLCreature>.Enumerator enumerator = PLGameStatic.Instance.AllCreatures.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							PLCreature plcreature = enumerator.Current;
							if (plcreature != null && plcreature != this)
							{
								float num2 = Vector3.SqrMagnitude(base.transform.position - plcreature.transform.position);
								if (num2 < 4f)
								{
									Vector3 vector2 = Vector3.ProjectOnPlane(base.transform.position - plcreature.transform.position, Vector3.up).normalized;
									if (PLGlobal.IsVector3Valid(vector2))
									{
										vector += vector2 * 7f * Mathf.Clamp(4f - num2, 0f, 4f);
									}
									else
									{
										Debug.Log("Invalid Vector: PLSpider.Update() - creature spread algo");
									}
								}
							}
						}
					}
				}
				// Clearing the target first means it stays null when no pawn beats the threshold.
				this.target = null;
				this.UpdateTargetSelection(ref num);
			}
			// While a director is playing, its transform overrides all steering and movement.
			// Invalid values are only logged.
			if (this.CurrentControllingDirector != null && this.CurrentControllingDirector.state == UnityEngine.Playables.PlayState.Playing && this.CurrentControllingDirector_Transform != null)
			{
				if (!PLGlobal.IsVector3Valid(this.CurrentControllingDirector_Transform.position))
				{
					Debug.Log("Invalid Vector: CurrentControllingDirector_Transform.position");
				}
				if (!PLGlobal.IsQuaternionValid(this.CurrentControllingDirector_Transform.rotation))
				{
					Debug.Log("Invalid Quaternion: CurrentControllingDirector_Transform.rotation");
				}
				base.transform.position = this.CurrentControllingDirector_Transform.position;
				base.transform.rotation = this.CurrentControllingDirector_Transform.rotation;
			}
			else if (this.photonView.isMine)
			{
				if (this.target != null)
				{
					Vector3 normalized = (this.target.transform.position - this.MeleeDamageLoc.position).normalized;
					Quaternion to = PLGlobal.SafeLookRotation(normalized, Vector3.up);
					// num3 is a squared distance compared with MeleeRange. With MeleeRange 4, the
					// attack branch needs num3 under 3.6 (about 1.9 units), a facing dot product
					// above MeleeMinAngle capped at 0.93, and no damage in the last 0.1 s.
					float num3 = Vector3.SqrMagnitude(this.MeleeDamageLoc.position - this.target.transform.position);
					if (num3 < this.MeleeRange * 0.9f && Time.time - this.LastDamageTakenTime > 0.1f && Vector3.Dot(normalized, base.transform.forward) > Mathf.Clamp(this.MeleeMinAngle, 0f, 0.93f))
					{
						if (Time.time - this.LastAttackTime > this.MeleeAttackDelay && !this.IsWeaponStunned())
						{
							this.LastAttackTime = Time.time;
							this.photonView.RPC("MeleeAttack", PhotonTargets.All, new object[0]);
						}
						base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, to.eulerAngles.y, 0f)), Mathf.Clamp01(this.rotationSpeedFactor * Time.deltaTime));
					}
					else if (num3 > this.MeleeRange * 0.3f)
					{
						vector += Vector3.ProjectOnPlane(normalized, Vector3.up) * this.moveSpeed;
						base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, to.eulerAngles.y, 0f)), Mathf.Clamp01(this.rotationSpeedFactor * Time.deltaTime * 4f));
					}
					else
					{
						base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, to.eulerAngles.y, 0f)), Mathf.Clamp01(this.rotationSpeedFactor * Time.deltaTime));
					}
				}
				if (this.photonView.isMine)
				{
					// Gravity builds at 16 per second squared and resets to -1 whenever the
					// controller reports it is grounded after the move.
					this.yVel -= 16f * Time.deltaTime;
					vector.y += this.yVel;
					// Holds the full velocity, knockback and gravity included; the slime boss
					// reads it for its movement sound.
					this.moveVecLastFrame = vector;
					if (this.IsStunned())
					{
						this.MyCharacterController.SimpleMove(Vector3.zero);
					}
					else
					{
						// A stunned creature still calls SimpleMove with zero. Otherwise the
						// velocity is scaled by frame time and the slow multiplier.
						this.MyCharacterController.Move(vector * Time.deltaTime * this.GetSlowedMovementMultiplier());
					}
					if (this.MyCharacterController.isGrounded)
					{
						this.yVel = -1f;
					}
				}
			}
			// Knockback fades toward zero by 4 times deltaTime per frame.
			this.AddedVel = Vector3.Lerp(this.AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
		}
	}

	public override void FootstepInternal()
	{
		PLMusic.PostEvent("play_sx_creature_spider_walk", base.gameObject);
	}

	private float LastAttackTime = float.MinValue;

	/// <summary>
	/// Extra velocity from bolt hits, added to movement each frame while it decays.
	/// </summary>
	protected Vector3 AddedVel = Vector3.zero;

	protected Vector3 moveVecLastFrame = Vector3.zero;

	protected float moveSpeed = 12f;

	protected float rotationSpeedFactor = 1f;

	public float MoveSpeedMuliplier = 1f;

	public float MeleeRangeMuliplier = 1f;

	public float MeleeDamageMuliplier = 1f;

	private float yVel;

	protected PLPawn target;
}
