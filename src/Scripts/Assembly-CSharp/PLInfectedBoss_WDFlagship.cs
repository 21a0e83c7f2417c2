/*
 * Runs a boss pawn that chases, faces and attacks one target pawn while staying near the spot
 * where it first stood on the ground. Only the master client picks the target and the attack; it
 * sends each attack to every client by RPC, so all of them play the same animation. The public
 * frame methods then deal the damage and effects. They only hurt pawns whose photonView is local,
 * so each client applies hits to its own pawns. Damage taken feeds a threat table that pulls
 * targeting toward attackers, and the target's id is sent in the Photon stream so other clients
 * can resolve the same pawn.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using RootMotion.FinalIK;
using UnityEngine;

public class PLInfectedBoss_WDFlagship : PLPawnBase
{
	private float LastAttackTime;

	private float LastJumpTime;

	public Transform SpitFirePos;

	public GameObject SpitPrefab;

	public Transform MeleeAttackPos;

	public Transform MeleeAttack2Pos;

	public Transform MeleeAttack3Pos;

	public ParticleSystem SpitFirePS;

	public ParticleSystem JumpEndPS;

	private PLPawn targetPawn;

	private float LastJumpBeginTime;

	private float LastIsGroundedTime;

	private float LastSentUpdateTime;

	private Vector3 NetPos;

	private Quaternion NetRot;

	private float yVel;

	private PLLookAtPlayer MyLookAt;

	private bool HasPlayedDeathSFX;

	private float smoothForward;

	private PLThreatTable threatTable = new PLThreatTable();

	/// <summary>
	/// Vector3.zero means "not yet recorded". Update stores the boss's position on the first
	/// grounded frame. That point is then the fallback facing target, the 25-unit leash for leaping
	/// at a target, and the landing spot when the boss is stuck in the air.
	/// </summary>
	private Vector3 FirstGroundedPos = Vector3.zero;

	protected override void Start()
	{
		base.Start();
		FootstepEventName = "sx_enemy_mindslaver_fs";
		PawnType = EPawnType.E_CRYSTAL_SCIENTIST;
		MyLookAt = GetComponent<PLLookAtPlayer>();
	}

	public void OnSpitFrame()
	{
		if ((bool)targetPawn)
		{
			SpitFirePS.Play();
			GameObject gameObject = (GameObject)Object.Instantiate(SpitPrefab, SpitFirePos.position, SpitFirePos.rotation);
			gameObject.SetActive(value: true);
			// Leads the shot by a random fraction, from 0 to 1, of the target's smoothed movement
			// delta, so spits land spread along the target's path.
			Vector3 targetPos = targetPawn.transform.position + targetPawn.DeltaPositionSmooth * Random.value;
			// Sets a 1200 ms flight window in estimated server time. The last argument is a point
			// 3 units in front of the spit origin and raised 4.5 units.
			gameObject.GetComponent<PLSimpleCreatureNetProjectile>().Setup(PLServer.Instance.GetEstimatedServerMs(), PLServer.Instance.GetEstimatedServerMs() + 1200, targetPos, SpitFirePos.TransformPoint(Vector3.forward * 3f) + Vector3.up * 4.5f);
		}
	}

	public void OnAttackFrame()
	{
		// Damage grows with chaos: at ChaosLevel 2 this passes 58, and OnMeleeAttack deals a tenth
		// of it, 5.8, to each pawn it reaches.
		OnMeleeAttack(50f + (float)PLServer.Instance.ChaosLevel * 4f);
	}

	public void OnAttack2Frame()
	{
		OnMeleeAttack(65f + (float)PLServer.Instance.ChaosLevel * 5f);
	}

	public override string GetName()
	{
		return "Mindslaver";
	}

	[PunRPC]
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		threatTable.OnTakeDamage(inDmg, attackerCombatTargetID);
		AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_vocal", base.gameObject);
	}

	private void OnAnimatorMove()
	{
		// Root motion moves the boss only while grounded, or while LastIsGroundedTime is still 0
		// because Update has not tracked grounding yet. Once airborne, the jump coroutine and
		// gravity own the position.
		if ((bool)MyCharacterController && MyCharacterController.isGrounded)
		{
			ApplyRootMotion(MyAnim);
		}
		else if (LastIsGroundedTime == 0f)
		{
			ApplyRootMotion(MyAnim);
		}
	}

	public PLPawn GetTargetPawn()
	{
		return targetPawn;
	}

	[PunRPC]
	private void JumpToPos(Vector3 pos)
	{
		MyAnim.SetTrigger("Jump");
		LastJumpTime = Time.time;
		LastAttackTime = Time.time;
		Vector3 end = pos;
		// The control point of the arc sits halfway between start and landing, raised 6 units.
		Vector3 mid = Vector3.Lerp(base.transform.position, pos, 0.5f) + Vector3.up * 6f;
		StartCoroutine(JumpOverTime(mid, end));
	}

	[PunRPC]
	private void DoAttack1()
	{
		MyAnim.SetTrigger("Attack");
		LastAttackTime = Time.time;
		AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_attack1", base.gameObject);
	}

	[PunRPC]
	private void DoAttack2()
	{
		MyAnim.SetTrigger("Attack2");
		LastAttackTime = Time.time;
		AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_attack2", base.gameObject);
	}

	[PunRPC]
	private void DoSpitAttack()
	{
		MyAnim.SetTrigger("Spit");
		LastAttackTime = Time.time;
		AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_spit", base.gameObject);
	}

	private void UpdateAttacks(float dist, Vector3 toTargetPosDir)
	{
		// Squared-distance cap: pawns beyond about 77.5 units (the square root of 6000) are never
		// chosen.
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
			// A pawn closer than about 2.45 units is skipped 1% of the time, which now and then
			// lets the boss switch away from whoever is in its face.
			if (num2 < 6f && Random.value < 0.01f)
			{
				continue;
			}
			// Threat lowers the score by (damage × 0.1)². A pawn 25 units away (625) that dealt
			// 200 damage scores 625 − 400 = 225, so it beats an undamaged pawn 20 units away
			// (400).
			num2 -= Mathf.Pow(threatTable.GetDmgFromPawnBaseID(pLPawn.CombatTargetID) * 0.1f, 2f);
			if (num2 < num && HadRecentLOSSuccessToTarget(pLPawn))
			{
				num = num2;
				targetPawn = pLPawn;
			}
		}
		if (!IsDead && !IsStunned() && (bool)MyCharacterController.isGrounded && (bool)targetPawn)
		{
			// Compares where the spine points with the flat direction to the target; 1 means
			// facing it exactly.
			float num3 = Vector3.Dot(MyLookAt.LookAtIK.solver.spine[0].transform.forward, toTargetPosDir);
			// dist is Update's signed distance to a point 5 units short of the target. Melee needs
			// the boss within 3 of that point, facing it, 2 s after the last attack and 4 s after
			// the last jump. When Update has no direction, dist is 90, so neither melee nor the
			// jump fires.
			if (dist < 3f && Time.time - LastAttackTime > 2f && num3 > 0.3f && Time.time - LastJumpTime > 4f)
			{
				if (Random.value < 0.8f && Mathf.Abs(dist) < 2f)
				{
					photonView.RPC("DoAttack1", PhotonTargets.All);
				}
				else if (dist > 0f && num3 > 0.5f)
				{
					photonView.RPC("DoAttack2", PhotonTargets.All);
				}
			}
			// Leaps only at a grounded player 6 to 18 units from the standoff point, and only if
			// that player stands within 25 units (625 squared) of FirstGroundedPos, so the boss
			// stays in its arena.
			if (dist > 6f && dist < 18f && Time.time - LastAttackTime > 2f && (bool)targetPawn.MyCharacterController && (bool)targetPawn.MyCharacterController.isGrounded && Time.time - LastJumpTime > 9f && (bool)targetPawn.GetPlayer() && (FirstGroundedPos - targetPawn.transform.position).sqrMagnitude < 625f)
			{
				photonView.RPC("JumpToPos", PhotonTargets.All, targetPawn.transform.position);
			}
			// Spit is the fallback ranged attack, checked after 3.5 s without an attack and 4 s
			// after a jump.
			if (Time.time - LastAttackTime > 3.5f && Time.time - LastJumpTime > 4f)
			{
				photonView.RPC("DoSpitAttack", PhotonTargets.All);
			}
		}
		// Builds this frame's motion: vertical speed from gravity, plus a horizontal push away
		// from every other pawn base within 1 unit.
		Vector3 vector = new Vector3(0f, yVel, 0f);
		if (!IsDead)
		{
			var allPawnBases = PLGameStatic.Instance.AllPawnBases;
			foreach (PLPawnBase pLPawnBase in allPawnBases)
			{
				if (!(pLPawnBase != null) || !(pLPawnBase != this))
				{
					continue;
				}
				float num4 = Vector3.SqrMagnitude(base.transform.position - pLPawnBase.transform.position);
				if (!(num4 < 1f))
				{
					continue;
				}
				Vector3 vector2 = Vector3.ProjectOnPlane(base.transform.position - pLPawnBase.transform.position, Vector3.up).normalized;
				if (PLGlobal.IsVector3Valid(vector2))
				{
					// The push fades with squared distance. At 0.25 it adds 3 × 0.75 = 2.25 units
					// per second; at 1 or more it adds nothing.
					vector += vector2 * 3f * Mathf.Clamp(1f - num4, 0f, 1f);
				}
				else
				{
					Debug.Log("Invalid Vector: PLInfectedScientist.Update() - spread algo");
				}
			}
		}
		if ((bool)MyCharacterController)
		{
			// On the master, gravity and the push are applied here; other clients apply only
			// gravity in Update.
			MyCharacterController.Move(vector * Time.deltaTime);
		}
	}

	public override void NetworkUpdate(Vector3 pos, Quaternion rot)
	{
		NetPos = pos;
		NetRot = rot;
	}

	protected override void Update()
	{
		base.Update();
		// Records the home point once, on the first grounded frame; until then the stuck-in-air
		// check below is skipped.
		if (FirstGroundedPos == Vector3.zero)
		{
			if ((bool)MyCharacterController && MyCharacterController.isGrounded)
			{
				FirstGroundedPos = base.transform.position;
			}
		}
		else
		{
			// The master recovers a boss that has been airborne over 5 s and has not begun a jump
			// in the last 3 s by leaping it back home. Resetting LastIsGroundedTime first stops
			// this from firing again on the next frames.
			if (PhotonNetwork.isMasterClient && !MyCharacterController.isGrounded && Time.time - LastIsGroundedTime > 5f && Time.time - LastJumpBeginTime > 3f)
			{
				LastIsGroundedTime = Time.time;
				photonView.RPC("JumpToPos", PhotonTargets.All, FirstGroundedPos + Vector3.up * 0.2f);
			}
			if (MyCharacterController.isGrounded)
			{
				LastIsGroundedTime = Time.time;
			}
		}
		Vector3 position = base.transform.position;
		if ((bool)targetPawn)
		{
			position = targetPawn.transform.position;
			// Aims ahead of the target using both its smoothed and its fast-smoothed movement
			// deltas.
			position += targetPawn.DeltaPositionSmooth * 0.75f + targetPawn.DeltaPositionSmoothFast * 0.5f;
		}
		else if (FirstGroundedPos != Vector3.zero)
		{
			position = FirstGroundedPos;
		}
		float value = 0f;
		Vector3 vector = position - base.transform.position;
		vector.y = 0f;
		vector.Normalize();
		Quaternion quaternion = base.transform.rotation;
		float num = 0f;
		float num2 = 90f;
		if (vector != Vector3.zero)
		{
			quaternion = Quaternion.LookRotation(vector);
			num = Vector3.Dot(base.transform.forward, vector);
			// The standoff point is 5 units short of the aim point, on the flat line toward the
			// boss.
			Vector3 vector2 = position - vector * 5f;
			Vector3 normalized = (position - vector2).normalized;
			// Distance to the standoff point, negative when that point is behind the boss's
			// forward direction; the clamp keeps backing-off at most −6.
			num2 = (base.transform.position - vector2).magnitude * Mathf.Sign(Vector3.Dot(base.transform.forward, (vector2 - base.transform.position).normalized));
			num2 = Mathf.Clamp(num2, -6f, float.MaxValue);
			// Forward blend = distance × 0.35 × facing. At 10 units while facing directly that is
			// 3.5; it drops toward 0 as the boss turns away.
			value = num2 * 0.35f * num;
		}
		else
		{
			value = 0f;
		}
		if ((float)Health <= 0.01f)
		{
			if (!HasPlayedDeathSFX)
			{
				AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_die", base.gameObject);
				HasPlayedDeathSFX = true;
			}
			IsDead = true;
		}
		if ((bool)MyLookAt)
		{
			MyLookAt.ShouldBeActivelyLooking = !(bool)IsDead && MyCharacterController.isGrounded;
		}
		MyAnim.SetBool("IsDead", IsDead);
		MyAnim.SetBool("IsGrounded", MyCharacterController.isGrounded);
		if (MyCharacterController.isGrounded)
		{
			// A small constant downward speed keeps the CharacterController reporting grounded. In
			// the air, speed falls by 48 units per second each second.
			yVel = -4f;
		}
		else
		{
			yVel -= Time.deltaTime * 48f;
		}
		// Only the master runs targeting and attacks. UpdateAttacks also does the master's Move,
		// so each client moves the boss exactly once per frame.
		if (PhotonNetwork.isMasterClient && !IsDead)
		{
			UpdateAttacks(num2, vector);
		}
		else
		{
			MyCharacterController.Move(Vector3.up * yVel * Time.deltaTime);
		}
		if (IsDead || IsStunned())
		{
			smoothForward = Mathf.Lerp(smoothForward, 0f, Mathf.Clamp01(Time.deltaTime));
			MyAnim.SetFloat("Forward", smoothForward);
		}
		else
		{
			smoothForward = Mathf.Lerp(smoothForward, value, Mathf.Clamp01(Time.deltaTime * 1.4f));
			MyAnim.SetFloat("Forward", smoothForward);
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, quaternion, Mathf.Clamp01(Time.deltaTime * 0.55f));
		}
		// Ten seconds after death, the owning client removes the boss over the network.
		if (timeDead > 10f && (bool)photonView && photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	private IEnumerator JumpOverTime(Vector3 mid, Vector3 end)
	{
		float t = 0f;
		float duration = 0.75f;
		float delay = 0.8f;
		yield return new WaitForSeconds(delay);
		// Goes on only if JumpBegin was called within the last 1.2 s (delay × 1.5). A jump whose
		// begin was not signalled leaves the boss where it is.
		if (!(Time.time - LastJumpBeginTime < delay * 1.5f))
		{
			yield break;
		}
		AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_jump", base.gameObject);
		Vector3 start = base.transform.position;
		while (t < 1f)
		{
			// t climbs from 0 to 1 over 0.75 s of frame time, moving the boss along the
			// start–mid–end curve.
			t += Time.deltaTime / duration;
			base.transform.position = PLBot.CalculatePositionOnQuadraticCurve(start, end, mid, t);
			yield return new WaitForEndOfFrame();
		}
		AkSoundEngine.PostEvent("play_sx_enemy_mindslaver_land", base.gameObject);
	}

	public void JumpBegin()
	{
		LastJumpBeginTime = Time.time;
	}

	public void JumpEnd_PlayPS()
	{
		JumpEndPS.Play();
		float radius = 45f;
		var allPawns = PLGameStatic.Instance.AllPawns;
		foreach (PLPawn pLPawn in allPawns)
		{
			// Like melee, landing only affects locally owned pawns in the same TLI and interior.
			if (!(pLPawn != null) || !(pLPawn.MyCurrentTLI == MyCurrentTLI) || !(pLPawn.MyInterior == MyInterior) || !(pLPawn.photonView != null) || !pLPawn.photonView.isMine)
			{
				continue;
			}
			// Shake adds up: +3 within 30 units, and another +5 within about 14.1 units (the
			// square root of 200), for 8 up close.
			if (Vector3.SqrMagnitude(base.transform.position - pLPawn.transform.position) < 900f)
			{
				pLPawn.CameraShake += 3f;
			}
			if (Vector3.SqrMagnitude(base.transform.position - pLPawn.transform.position) < 200f)
			{
				pLPawn.CameraShake += 5f;
			}
			float num = float.MaxValue;
			PLPawnCollisionSphere pLPawnCollisionSphere = null;
			PLPawnCollisionSphere[] myCollisionSpheres = pLPawn.MyCollisionSpheres;
			// Keeps the last sphere, in array order, that lies within 45 units plus its radius;
			// num is its squared distance.
			foreach (PLPawnCollisionSphere pLPawnCollisionSphere2 in myCollisionSpheres)
			{
				float num2 = Vector3.SqrMagnitude(base.transform.position - pLPawnCollisionSphere2.transform.position);
				if (num2 < (radius + pLPawnCollisionSphere2.Radius) * (radius + pLPawnCollisionSphere2.Radius))
				{
					num = num2;
					pLPawnCollisionSphere = pLPawnCollisionSphere2;
				}
			}
			if ((bool)pLPawnCollisionSphere)
			{
				// Damage tiers use the kept sphere's distance: under 10 units deals 120 + 8 ×
				// chaos, under 20 units deals 60 + 4 × chaos, and farther away deals none.
				if (num < 100f)
				{
					pLPawn.TakeDamage(120f + (float)PLServer.Instance.ChaosLevel * 8f, combat: true, CombatTargetID);
				}
				else if (num < 400f)
				{
					pLPawn.TakeDamage(60f + (float)PLServer.Instance.ChaosLevel * 4f, combat: true, CombatTargetID);
				}
			}
		}
	}

	public void OnMeleeAttack(float dmg)
	{
		Vector3 vector = MeleeAttackPos.position;
		Vector3 vector2 = MeleeAttack2Pos.position;
		Vector3 vector3 = MeleeAttack3Pos.position;
		// Reach scales with frame time: at 60 fps (deltaTime 1/60) it is 3 units, and it grows on
		// slower frames.
		float num = Time.deltaTime * 60f * 3f;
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
				// Uses whichever of the three attack points is nearest to the sphere.
				float num2 = Mathf.Min(Vector3.SqrMagnitude(vector - pLPawnCollisionSphere.transform.position), Vector3.SqrMagnitude(vector2 - pLPawnCollisionSphere.transform.position), Vector3.SqrMagnitude(vector3 - pLPawnCollisionSphere.transform.position));
				if (num2 < (num + pLPawnCollisionSphere.Radius) * (num + pLPawnCollisionSphere.Radius))
				{
					// Applies a tenth of dmg, and only once per pawn per call, because break
					// leaves the sphere loop after the first hit.
					pLPawn.TakeDamage(dmg * 0.1f, combat: true, CombatTargetID);
					break;
				}
			}
		}
	}

	public void PlayFootstepSFX()
	{
		PLMusic.PostEvent("sx_enemy_mindslaver_fs", base.gameObject);
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// The writer sends the target's CombatTargetID, or −1 when there is none. The reader looks
		// the pawn up again only when the id differs from the current target.
		if (stream.isWriting)
		{
			if ((bool)targetPawn)
			{
				stream.SendNext(targetPawn.CombatTargetID);
			}
			else
			{
				stream.SendNext(-1);
			}
		}
		else
		{
			int combatTargetIDToCheck = (int)stream.ReceiveNext();
			if (targetPawn == null || targetPawn.CombatTargetID != combatTargetIDToCheck)
			{
				targetPawn = PLServer.GetCombatTargetWithID(combatTargetIDToCheck) as PLPawn;
			}
		}
	}
}
