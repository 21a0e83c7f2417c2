/*
 * Runs a melee mob that now and then picks the nearest visible, living, uncloaked pawn in its own
 * TLI, turns and walks toward it, and triggers its attack animation when close. OnMeleeAttack
 * deals the hit to locally owned pawns just in front of it, and every successful hit also slows
 * the victim. If it has had no target for 30 s, is older than 4 s and is alive, all of its
 * movement and animation handling is skipped.
 */
using UnityEngine;

public class PLInfectedCrewmember : PLPawnBase
{
	private float LastAttackTime;

	private PLLookAtPlayer MyLookAt;

	public float MeleeDamage = 50f;

	private PLPawn targetPawn;

	/// <summary>
	/// float.MinValue makes the first re-target check pass on the very first frame.
	/// </summary>
	private float LastTargetPawnUpdateTime = float.MinValue;

	private float LastHadValidTargetTime = float.MinValue;

	private bool HasPlayedDeathSFX;

	private float smoothForward;

	protected override void Start()
	{
		base.Start();
		FootstepEventName = "play_sx_enemy_crystalmob_fs";
		PawnType = EPawnType.INFECTED_CREWMEMBER;
		MyLookAt = GetComponent<PLLookAtPlayer>();
		RollNewRandomAnims();
		AkSoundEngine.PostEvent("play_sx_enemy_infectedcrew_vocal_repeating", base.gameObject);
	}

	private void RollNewRandomAnims()
	{
		if ((bool)MyAnim)
		{
			// Multiplying two uniform values leans the result toward 0, so the choice among the 6
			// animation blends is uneven.
			MyAnim.SetFloat("Random", PLGlobal.GetNearestAnimBlendForAnims(Random.value * Random.value, 6));
		}
	}

	public override string GetName()
	{
		return "Infected Crew";
	}

	public override void OnSuccessfulDamageToEnemy(PLCombatTarget enemy, float amt)
	{
		base.OnSuccessfulDamageToEnemy(enemy, amt);
		if ((bool)enemy)
		{
			// Each hit slows the enemy by 10% of its damage: a 50-damage hit adds 5.
			enemy.SlowedAmount += amt * 0.1f;
		}
	}

	protected override void Update()
	{
		base.Update();
		// After 1 s, each frame has a 10% chance to re-target, so targets refresh at varying
		// intervals rather than on a fixed tick.
		if (Time.time - LastTargetPawnUpdateTime > 1f && Random.value < 0.1f)
		{
			LastTargetPawnUpdateTime = Time.time;
			float num = 6000f;
			targetPawn = null;
			var allPawns = PLGameStatic.Instance.AllPawns;
			foreach (PLPawn pLPawn in allPawns)
			{
				if (!(pLPawn != null) || pLPawn.IsDead || pLPawn.Cloaked || !(pLPawn.MyCurrentTLI == MyCurrentTLI))
				{
					continue;
				}
				float num2 = Vector3.SqrMagnitude(pLPawn.transform.position - base.transform.position);
				if (num2 < num && HadRecentLOSSuccessToTarget(pLPawn))
				{
					num = num2;
					targetPawn = pLPawn;
				}
			}
		}
		Vector3 vector = base.transform.position;
		if ((bool)targetPawn)
		{
			LastHadValidTargetTime = Time.time;
			vector = targetPawn.transform.position;
		}
		// Behaviour runs early in life, within 30 s of last having a target, while a target
		// exists, or once dead.
		if (Lifetime <= 4f || Time.time - LastHadValidTargetTime <= 30f || targetPawn != null || IsDead)
		{
			HandleNormalBehaviour(vector);
		}
		if (IsDead && timeDead > 10f && (bool)photonView && photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	private void HandleNormalBehaviour(Vector3 currentTargetPos)
	{
		Vector3 vector = currentTargetPos - base.transform.position;
		vector.y = 0f;
		vector.Normalize();
		Quaternion quaternion = base.transform.rotation;
		float num = 0f;
		float num2 = 90f;
		if (vector != Vector3.zero)
		{
			quaternion = Quaternion.LookRotation(vector);
			num = Vector3.Dot(base.transform.forward, vector);
			num2 = (currentTargetPos - base.transform.position).magnitude;
			// Gap left after a 1.8-unit reach. Inside 0.5 of it the mob stops turning, so it does
			// not spin on top of its target.
			num2 = Mathf.Clamp(num2 - 1.8f, 0f, float.MaxValue);
			Mathf.Sign(num);
			if (num2 < 0.5f)
			{
				quaternion = base.transform.rotation;
			}
		}
		if ((float)Health <= 0.01f)
		{
			if (!HasPlayedDeathSFX)
			{
				AkSoundEngine.PostEvent("play_sx_enemy_infectedcrew_death", base.gameObject);
				HasPlayedDeathSFX = true;
			}
			IsDead = true;
		}
		if ((bool)MyLookAt)
		{
			MyLookAt.ShouldBeActivelyLooking = !IsDead;
		}
		MyAnim.SetBool("IsDead", IsDead);
		if (IsDead || IsStunned() || targetPawn == null)
		{
			smoothForward = Mathf.Lerp(smoothForward, 0f, Mathf.Clamp01(Time.deltaTime * 3f));
			MyAnim.SetFloat("Forward", smoothForward);
		}
		else
		{
			// Walking speed follows the slowed-movement multiplier, so slows on this mob reduce
			// its pace.
			smoothForward = Mathf.Lerp(smoothForward, GetSlowedMovementMultiplier(), Mathf.Clamp01(Time.deltaTime * 3f));
			MyAnim.SetFloat("Forward", smoothForward);
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, quaternion, Mathf.Clamp01(Time.deltaTime * 7f));
			// Attacks when facing the target (dot above 0.3), within 2.8 units of its centre (gap
			// under 1), and at least 1.25 s after the last attack.
			if (targetPawn != null && num > 0.3f && num2 < 1f && Time.time - LastAttackTime > 1.25f)
			{
				MyAnim.SetTrigger("Attack");
				LastAttackTime = Time.time;
			}
		}
		Vector3 vector2 = Vector3.zero;
		if (!IsDead)
		{
			var allPawnBases = PLGameStatic.Instance.AllPawnBases;
			foreach (PLPawnBase pLPawnBase in allPawnBases)
			{
				if (!(pLPawnBase != null) || !(pLPawnBase != this))
				{
					continue;
				}
				float num3 = Vector3.SqrMagnitude(base.transform.position - pLPawnBase.transform.position);
				if (!(num3 < 1f))
				{
					continue;
				}
				Vector3 vector3 = Vector3.ProjectOnPlane(base.transform.position - pLPawnBase.transform.position, Vector3.up).normalized;
				if (PLGlobal.IsVector3Valid(vector3))
				{
					vector2 += vector3 * 3f * Mathf.Clamp(1f - num3, 0f, 1f);
				}
				else
				{
					Debug.Log("Invalid Vector: PLInfectedScientist.Update() - spread algo");
				}
			}
		}
		if ((bool)MyCharacterController)
		{
			// SimpleMove adds gravity itself, so only the push away from pawn bases within 1 unit
			// is passed.
			MyCharacterController.SimpleMove(vector2);
		}
	}

	public void OnMeleeAttack()
	{
		AkSoundEngine.PostEvent("play_sx_enemy_infectedcrew_attack", base.gameObject);
		// The hit point is 1.4 units ahead; a sphere centre within about 0.87 units of it (squared
		// 0.75) counts as hit.
		Vector3 p = base.transform.position + base.transform.forward * 1.4f;
		var allPawns = PLGameStatic.Instance.AllPawns;
		foreach (PLPawn pLPawn in allPawns)
		{
			if (!(pLPawn != null) || !(pLPawn.MyCurrentTLI == MyCurrentTLI) || !(pLPawn.MyInterior == MyInterior) || !(pLPawn.photonView != null) || !pLPawn.photonView.isMine)
			{
				continue;
			}
			PLPawnCollisionSphere[] myCollisionSpheres = pLPawn.MyCollisionSpheres;
			foreach (PLPawnCollisionSphere pLPawnCollisionSphere in myCollisionSpheres)
			{
				if (Vector3.SqrMagnitude(p - pLPawnCollisionSphere.transform.position) < 0.75f)
				{
					pLPawn.TakeDamage(MeleeDamage + (float)PLServer.Instance.ChaosLevel * 4f, combat: true, CombatTargetID);
					break;
				}
			}
		}
	}

	public void PlayFootstepSFX()
	{
		AkSoundEngine.PostEvent("play_sx_enemy_crystalMob_fs", base.gameObject);
	}
}
