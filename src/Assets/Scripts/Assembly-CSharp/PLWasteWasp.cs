/*
 * Waste Wasp creature. On the owning client, after its first second alive, it targets the nearest
 * pawn, chases it, keeps apart from other creatures, applies its own gravity and moves by
 * character controller; attacks go to every client through the MeleeAttack RPC.
 */
using Pathfinding;
using UnityEngine;

public class PLWasteWasp : PLCreature
{
	private float yVel;

	private PLAmbientSFXControl AmbientIdle;

	private float LastPlayedForwardTime;

	protected Vector3 AddedVel = Vector3.zero;

	private float LastAttackTime = float.MinValue;

	public float MeleeDamageMultiplier = 1f;

	public float MoveSpeedMultiplier = 1f;

	/// <summary>
	/// Sent to all clients, sender included, from Update.
	/// </summary>
	[PunRPC]
	public void MeleeAttack()
	{
		MyAnim.SetTrigger("Attack");
		PLMusic.PostEvent("play_sx_creature_wasp_attack", base.gameObject);
	}

	public override string GetName()
	{
		if (PawnType == EPawnType.E_FROZEN_MONSTER)
		{
			return "Unknown Creature";
		}
		return "Waste Wasp";
	}

	protected override void Start()
	{
		base.Start();
		MeleeRange = 9f;
		MeleeDamage = 30f * MeleeDamageMultiplier;
		// Update clamps this to 0–0.93, so the effective facing test is dot > 0.
		MeleeMinAngle = -0.5f;
		if (PawnType == EPawnType.E_FROZEN_MONSTER)
		{
			DisplayTextHeight = 3f;
		}
		else
		{
			DisplayTextHeight = 4f;
		}
		DeathSFX = "play_sx_creature_wastewasp_death";
		AmbientIdle = base.gameObject.AddComponent<PLAmbientSFXControl>();
		AmbientIdle.Event = "sx_creature_wastewasp_flying_idle";
	}

	protected override void Update()
	{
		base.Update();
		if (PLServer.Instance != null)
		{
			// Chaos level 3 gives armour 8.
			m_Armor = 2f + (float)PLServer.Instance.ChaosLevel * 2f;
		}
		PLPawn closestPawn = null;
		// The base squared detection radius grows by 3600 per unit of Alertness.
		float closestDistSqr = 700f + Alertness * 3600f;
		Vector3 moveVel = AddedVel;
		// The flight sound plays only within 1.8 s of an attack, at most about every 2 s with
		// jitter.
		if (Time.time - LastPlayedForwardTime > 2f && Time.time - LastAttackTime < 1.8f)
		{
			LastPlayedForwardTime = Time.time + Random.Range(-0.2f, 0.3f);
			PLMusic.PostEvent("play_sx_creature_wastewasp_flying_forward", base.gameObject);
		}
		if (!((float)Lifetime > 1f))
		{
			return;
		}
		if (photonView.isMine && !IsDead)
		{
			// Creatures within squared distance 4 push horizontally by up to 28; the wasp's own
			// zero offset normalizes to zero.
			for (int i = 0; i < PLGameStatic.Instance.AllCreatures.Count; i++)
			{
				if (!(PLGameStatic.Instance.AllCreatures[i] != null) || PLGameStatic.Instance.AllCreatures[i].IsDead)
				{
					continue;
				}
				float distSqr = Vector3.SqrMagnitude(base.transform.position - PLGameStatic.Instance.AllCreatures[i].transform.position);
				if (distSqr < 4f)
				{
					moveVel += Vector3.ProjectOnPlane(base.transform.position - PLGameStatic.Instance.AllCreatures[i].transform.position, Vector3.up).normalized * 7f * Mathf.Clamp(4f - distSqr, 0f, 4f);
				}
			}
			for (int j = 0; j < PLGameStatic.Instance.AllPawns.Count; j++)
			{
				if (PLGameStatic.Instance.AllPawns[j] != null && !PLGameStatic.Instance.AllPawns[j].IsDead && !PLGameStatic.Instance.AllPawns[j].PreviewPawn && !PLGameStatic.Instance.AllPawns[j].Cloaked)
				{
					float pawnDistSqr = Vector3.SqrMagnitude(base.transform.position - PLGameStatic.Instance.AllPawns[j].transform.position);
					if (HadRecentLOSSuccessToTarget(PLGameStatic.Instance.AllPawns[j]))
					{
						// Recent line of sight makes a pawn count ten times closer: squared 5000
						// becomes 500, inside the base 700.
						pawnDistSqr *= 0.1f;
					}
					if (pawnDistSqr < closestDistSqr)
					{
						closestDistSqr = pawnDistSqr;
						closestPawn = PLGameStatic.Instance.AllPawns[j];
					}
				}
			}
			if (closestPawn != null)
			{
				Vector3 toTarget = (closestPawn.transform.position - MeleeDamageLoc.position).normalized;
				Quaternion lookRotation = PLGlobal.SafeLookRotation(toTarget, Vector3.up);
				float targetDistSqr = Vector3.SqrMagnitude(MeleeDamageLoc.position - closestPawn.transform.position);
				// Attacks need squared distance under 8.1, the target ahead and no damage in the
				// last 0.1 s.
				if (targetDistSqr < MeleeRange * 0.9f && Time.time - LastDamageTakenTime > 0.1f && Vector3.Dot(toTarget, base.transform.forward) > Mathf.Clamp(MeleeMinAngle, 0f, 0.93f))
				{
					if (Time.time - LastAttackTime > 1f && !IsWeaponStunned())
					{
						LastAttackTime = Time.time;
						photonView.RPC("MeleeAttack", PhotonTargets.All);
					}
					base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f)), Time.deltaTime);
				}
				else if (targetDistSqr > MeleeRange * 0.3f)
				{
					// Beyond squared distance 2.7 it chases and turns four times faster; nearer it
					// only turns.
					moveVel += Vector3.ProjectOnPlane(toTarget, Vector3.up) * 8f * MoveSpeedMultiplier * GetSlowedMovementMultiplier();
					base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f)), Time.deltaTime * 4f);
				}
				else
				{
					base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRotation.eulerAngles.y, 0f)), Time.deltaTime);
				}
			}
			// Gravity 16 per second squared, step capped at 0.05 s; grounded resets to -1.
			yVel -= 16f * Mathf.Clamp(Time.deltaTime, 0f, 0.05f);
			moveVel.y += yVel;
			MyCharacterController.Move(moveVel * Time.deltaTime);
			if (MyCharacterController.isGrounded)
			{
				yVel = -1f;
			}
			// Added velocity decays toward zero at rate 4 per second.
			AddedVel = Vector3.Lerp(AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
		}
	}
}
