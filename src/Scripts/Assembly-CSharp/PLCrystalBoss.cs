/*
 * Drives a flying boss pawn whose movement, targeting and attack choice run only on the master
 * client, while every client plays the results. The master picks a target from nearby visible
 * pawns, weighted by the damage each has dealt, then steers toward a checked position near it and
 * streams its pose to the other clients about ten times a second. Attacks start as RPCs that set
 * animator triggers everywhere. The matching *_BeginFrame methods then run a master-only coroutine
 * that picks a clear arc and broadcasts a Client_DoAttack* RPC, so each client spawns the same
 * projectile with the same server-time schedule. Health sets a boss stage that speeds up attacks
 * and unlocks stronger ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLCrystalBoss : PLPawnBase
{
	/// <summary>
	/// Sets fixed boss stats and hides the four projectile templates. Clones made from them start
	/// inactive and are switched on only after they are set up in Client_DoAttack*. GoodTargetPos
	/// starts at the current position so the boss holds still until a target exists.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		this.MyAnim = base.GetComponent<Animator>();
		this.IsActivelyAttackingPlayers = true;
		this.Attack1_MainElementPrefab.SetActive(false);
		this.Attack1Alt_MainElementPrefab.SetActive(false);
		this.Attack2_MainElementPrefab.SetActive(false);
		this.Attack3_MainElementPrefab.SetActive(false);
		this.OriginalPosition = base.transform.position;
		this.OriginalRotation = base.transform.rotation;
		this.MaxHealth = 26000f;
		this.Health = this.MaxHealth;
		this.UIHudRangeModifier = 4f;
		this.UIScaleModifier = 1.5f;
		this.MyCollisionSpheres = base.gameObject.GetComponentsInChildren<PLPawnCollisionSphere>(true);
		this.DisplayTextHeight = 10f;
		this.CombatRangeModifier = 5f;
		this.Armor = 8f;
		this.GoodTargetPos = base.transform.position;
		this.PawnType = EPawnType.E_WASTED_WING_CRYSTAL_BOSS;
	}

	public override string GetName()
	{
		return "The Source";
	}

	/// <summary>
	/// Receives the master's streamed pose. Update only eases toward it on non-master clients, so
	/// the boss glides instead of snapping.
	/// </summary>
	public override void NetworkUpdate(Vector3 pos, Quaternion rot)
	{
		this.NetPos = pos;
		this.NetRot = rot;
	}

	/// <summary>
	/// Update order: the master simulates and throttles its pose broadcast, while other clients
	/// interpolate. Every client then refreshes effects, boss UI, music and cleanup from shared
	/// state.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient)
		{
			if (!this.IsDead)
			{
				this.UpdateAttacks();
			}
			// Sends at most one pose update per 0.1 s. LastSentUpdateTime starts at
			// float.MinValue, so the first frame sends at once.
			if (Time.time - this.LastSentUpdateTime > 0.1f)
			{
				this.LastSentUpdateTime = Time.time;
				PLServer.Instance.SendUnreliableCombatTargetUpdateToOthers(this.CombatTargetID, base.transform.position, base.transform.rotation);
			}
		}
		else if (!PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			// The factor is deltaTime * 0.5, about 0.008 per frame at 60 fps. The boss closes
			// under 1% of the gap each frame, which smooths out jitter from unreliable packets. It
			// is skipped while a cutscene owns the camera.
			base.transform.position = Vector3.Slerp(base.transform.position, this.NetPos, Mathf.Clamp01(Time.deltaTime * 0.5f));
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, this.NetRot, Mathf.Clamp01(Time.deltaTime * 0.5f));
		}
		if (PLCameraSystem.GetACamera() != null && this.BG_ParticleSystem != null)
		{
			ParticleSystem.EmissionModule emission = this.BG_ParticleSystem.emission;
			emission.enabled = !this.IsDead;
			// Places the background particles 2.5 units above the boss and 6.5 units toward the
			// viewer along the camera's forward axis, so they track whichever camera is active.
			this.BG_ParticleSystem.transform.position = base.transform.position + Vector3.up * 2.5f + PLCameraSystem.GetACamera().transform.forward * 6.5f;
		}
		if (this.BossStage1PS != null)
		{
			ParticleSystem.EmissionModule emission2 = this.BossStage1PS.emission;
			emission2.enabled = (!this.IsDead && this.GetBossStage() >= 1);
		}
		if (this.BossStage2PS != null)
		{
			ParticleSystem.EmissionModule emission3 = this.BossStage2PS.emission;
			emission3.enabled = (!this.IsDead && this.GetBossStage() >= 2);
		}
		if (this.BossStage2Flare != null)
		{
			this.BossStage2Flare.enabled = (!this.IsDead && this.GetBossStage() >= 2);
			if (this.BossStage2Flare.enabled && !this.BossStage2Flare.gameObject.activeSelf)
			{
				this.BossStage2Flare.gameObject.SetActive(true);
			}
		}
		if (this.Target != null)
		{
			PLInGameUI.Instance.BossUI_Target = this;
			if (PLMusic.Instance.CurrentPlayingMusicEventString != "mx_cu_commander")
			{
				PLMusic.Instance.PlayMusic("mx_cu_commander", true, true, true, false);
			}
		}
		// Removes the boss over the network only on the owning client, once it has been dead for
		// more than 10 seconds.
		if (this.timeDead > 10f && this.photonView != null && this.photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Adding Vector3.up to a random unit vector gives a direction whose vertical part is s.y + 1,
	/// which is never negative. Candidates therefore sit level with or above the target, 25 to 45
	/// units away. The parameter is not read; the position comes from this.Target.
	/// </summary>
	private Vector3 GetPossibleTargetPosFromTarget(GameObject target)
	{
		return this.Target.transform.position + (UnityEngine.Random.onUnitSphere + Vector3.up).normalized * UnityEngine.Random.Range(25f, 45f);
	}

	[PunRPC]
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		// Records the damage against the attacker's ID in the threat table. UpdateAttacks uses it
		// to favour attackers when choosing a target.
		this.threatTable.OnTakeDamage(inDmg, attackerCombatTargetID);
		AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_damaged", base.gameObject);
	}

	/// <summary>
	/// Maps the health fraction to a stage. Above 0.85 is stage 0, above 0.5 is stage 1, and
	/// anything else is stage 2. Example: 20000 / 26000 ≈ 0.77 gives stage 1. Exactly 0.85 (22100
	/// health) is not above 0.85, so it is also stage 1.
	/// </summary>
	public int GetBossStage()
	{
		float healthRatio = Mathf.Clamp01((float)this.Health / (float)this.MaxHealth);
		if (healthRatio > 0.85f)
		{
			return 0;
		}
		if (healthRatio > 0.5f)
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Adds the target's CombatTargetID after the base data, or -1 when there is none. The reader
	/// must take it in the same order.
	/// </summary>
	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			if (this.Target != null)
			{
				stream.SendNext(this.Target.CombatTargetID);
				return;
			}
			stream.SendNext(-1);
			return;
		}
		else
		{
			int combatTargetID = (int)stream.ReceiveNext();
			// The as cast gives null when the ID resolves to a pawn base that is not a PLPawn.
			this.Target = (PLServer.GetPawnBaseWithID(combatTargetID) as PLPawn);
		}
	}

	/// <summary>
	/// Master-only each frame. It retargets, validates a hover position, eases toward that position
	/// and the target's heading, and every 0.5 s may start one attack.
	/// </summary>
	private void UpdateAttacks()
	{
		if (Time.time - this.LastCheckTargetTime > 1f)
		{
			this.LastCheckTargetTime = Time.time;
			// Retargeting is checked once a second with a 1-in-3 chance, so on average every 3
			// seconds. Target is cleared first, so if no pawn qualifies the boss returns home.
			if (UnityEngine.Random.Range(0, 3) == 0)
			{
				this.Target = null;
				// 500000 is a squared distance, a radius of about 707 units. It is both the cutoff
				// and the starting best score.
				float maxSqrDist = 500000f;
				float bestScore = maxSqrDist;
				foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
				{
					if (pawn != null && !pawn.IsDead && pawn.TeamID == 0 && !pawn.Cloaked)
					{
						float score = Vector3.SqrMagnitude(pawn.transform.position - base.transform.position);
						if (score < maxSqrDist && this.HadRecentLOSSuccessToTarget(pawn))
						{
							// Lowers the squared distance by (damage * 0.1)². Example: a pawn 400
							// units away (160000) that has dealt 2000 damage scores 160000 - 200²
							// = 120000. It beats an idle pawn at 380 units (144400).
							score -= Mathf.Pow(this.threatTable.GetDmgFromPawnBaseID(pawn.CombatTargetID) * 0.1f, 2f);
							if (score < bestScore)
							{
								this.Target = pawn;
								bestScore = score;
							}
						}
					}
				}
			}
		}
		if (this.Target != null)
		{
			// Searches only while the latest candidate differs from the accepted position.
			// Accepting a candidate makes the two equal, which stops the search until TargetPos is
			// reassigned.
			if (this.GoodTargetPos != this.TargetPos)
			{
				for (int i = 0; i < 10; i++)
				{
					// A candidate is accepted when it lies within 65 units of the target (4225 =
					// 65²) and three line-of-sight tests pass. The tests are target to candidate,
					// and boss to candidate at two heights. It tests the current TargetPos before
					// drawing a new one.
					if (Vector3.SqrMagnitude(this.Target.transform.position - this.TargetPos) < 4225f && PLGlobal.LineOfSight(this.Target.transform.position + Vector3.up * 2f, this.TargetPos + Vector3.up * 4f, true, false, 0.16f) && PLGlobal.LineOfSight(base.transform.position + Vector3.up * 4f, this.TargetPos + Vector3.up * 4f, true, true, 5f) && PLGlobal.LineOfSight(base.transform.position, this.TargetPos, true, true, 5f))
					{
						this.GoodTargetPos = this.TargetPos;
						break;
					}
					// After ten failures GoodTargetPos keeps its old value, and the search resumes
					// next frame. New candidates are capped at MaxY_WorldPos in height.
					this.TargetPos = this.GetPossibleTargetPosFromTarget(this.Target.gameObject);
					this.TargetPos.y = Mathf.Clamp(this.TargetPos.y, float.MinValue, this.MaxY_WorldPos);
				}
			}
			// Keeps only the yaw toward the target, so the boss turns but never pitches.
			this.TargetRot = Quaternion.Euler(0f, Quaternion.LookRotation((this.Target.transform.position - base.transform.position).normalized).eulerAngles.y, 0f);
		}
		else
		{
			this.TargetPos = this.OriginalPosition;
			this.TargetRot = this.OriginalRotation;
			this.GoodTargetPos = this.OriginalPosition;
		}
		// With the jitter amount at 1, the speed factor swings between 0.7 and 1.7 around 1.2.
		// Lerping toward it at deltaTime per frame softens the swings.
		this.SmoothSpeedModifier_Target = 1.2f + Mathf.Sin((float)PhotonNetwork.time) * this.SmoothSpeedModifier_JitterAmount * 0.5f;
		this.SmoothedSpeedModifier = Mathf.Lerp(this.SmoothedSpeedModifier, this.SmoothSpeedModifier_Target, Mathf.Clamp01(Time.deltaTime));
		if (!PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			// At 60 fps with a factor of 1.2, the position moves about 0.17% of the remaining gap
			// per frame, and rotation about 0.5%.
			base.transform.position = Vector3.Slerp(base.transform.position, this.GoodTargetPos, Mathf.Clamp01(Time.deltaTime * 0.085f * this.SmoothedSpeedModifier));
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, this.TargetRot, Mathf.Clamp01(Time.deltaTime * 0.25f * this.SmoothedSpeedModifier));
		}
		if (Time.time - this.LastSlowTickTime > 0.5f && !PLCameraSystem.Instance.IsCameraControlledByCutscene() && !this.IsDead)
		{
			this.LastSlowTickTime = Time.time;
			if (this.Target != null && UnityEngine.Random.Range(0, 200) < 5)
			{
				// Each slow tick has a 5-in-200 (2.5%) chance to draw a new hover candidate, which
				// restarts the position search above.
				this.TargetPos = this.GetPossibleTargetPosFromTarget(this.Target.gameObject);
			}
			if (this.IsActivelyAttackingPlayers && this.Target != null)
			{
				AnimatorClipInfo[] currentAnimatorClipInfo = this.MyAnim.GetCurrentAnimatorClipInfo(0);
				// Minimum seconds between attack starts: 4 at stage 0, 3 at stage 1 and 1.5 at
				// stage 2.
				float attackInterval = 4f;
				int bossStage = this.GetBossStage();
				if (bossStage == 1)
				{
					attackInterval = 3f;
				}
				else if (bossStage == 2)
				{
					attackInterval = 1.5f;
				}
				// A new attack starts only when the base layer is idle, or has no clip, so attacks
				// never interrupt each other's animations.
				if (Time.time - this.LastAttackBeginTime > attackInterval && (currentAnimatorClipInfo.Length == 0 || currentAnimatorClipInfo[0].clip == null || currentAnimatorClipInfo[0].clip.name == "Idle"))
				{
					// Stage 1 and up: a 14% chance of the Attack1 family, allowed only while fewer
					// than 5 spawned children exist. Of those, 33% use the alternate variant and
					// also pick a new hover spot. The early return means at most one attack starts
					// per tick.
					if (bossStage >= 1 && UnityEngine.Random.Range(0f, 1f) < 0.14f && this.Children_I_Spawned.Count < 5)
					{
						this.LastAttackBeginTime = Time.time;
						if (UnityEngine.Random.Range(0f, 1f) < 0.33f)
						{
							base.photonView.RPC("Network_SetTrigger_Attack1Alt", PhotonTargets.All, Array.Empty<object>());
							this.TargetPos = this.GetPossibleTargetPosFromTarget(this.Target.gameObject);
						}
						else
						{
							base.photonView.RPC("Network_SetTrigger_Attack1", PhotonTargets.All, Array.Empty<object>());
						}
						AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack1_shoot", base.gameObject);
						return;
					}
					// Otherwise there is a 15% chance of the Attack2 family, available at any
					// stage. A third of those use the alternate trigger and reposition.
					if (UnityEngine.Random.Range(0f, 1f) < 0.15f)
					{
						this.LastAttackBeginTime = Time.time;
						if (UnityEngine.Random.Range(0f, 1f) < 0.33f)
						{
							base.photonView.RPC("Network_SetTrigger_Attack2Alt", PhotonTargets.All, Array.Empty<object>());
							this.TargetPos = this.GetPossibleTargetPosFromTarget(this.Target.gameObject);
						}
						else
						{
							base.photonView.RPC("Network_SetTrigger_Attack2", PhotonTargets.All, Array.Empty<object>());
						}
						AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack2_shoot", base.gameObject);
						return;
					}
					// The stage-2 area attack has a 10% chance. It also needs 2 s since the last
					// attack start, which is stricter than the 1.5 s stage-2 interval.
					if (bossStage >= 2 && Time.time - this.LastAttackBeginTime > 2f && UnityEngine.Random.Range(0f, 1f) < 0.1f)
					{
						this.LastAttackBeginTime = Time.time;
						base.photonView.RPC("Network_SetTrigger_Attack3", PhotonTargets.All, Array.Empty<object>());
						AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack3_shoot", base.gameObject);
					}
				}
			}
		}
	}

	[PunRPC]
	private void Network_SetTrigger_Attack1()
	{
		this.MyAnim.SetTrigger("Attack1");
	}

	[PunRPC]
	private void Network_SetTrigger_Attack1Alt()
	{
		this.MyAnim.SetTrigger("Attack1_Alt");
	}

	[PunRPC]
	private void Network_SetTrigger_Attack2Alt()
	{
		this.MyAnim.SetTrigger("Attack2_Alt");
	}

	[PunRPC]
	private void Network_SetTrigger_Attack2()
	{
		this.MyAnim.SetTrigger("Attack2");
	}

	[PunRPC]
	private void Network_SetTrigger_Attack3()
	{
		this.MyAnim.SetTrigger("Attack3");
	}

	/// <summary>
	/// Starts the arc search only on the master, so one client decides each launch and broadcasts
	/// it to everyone.
	/// </summary>
	private void Attack1_BeginFrame()
	{
		if (PhotonNetwork.isMasterClient)
		{
			base.StartCoroutine(this.Attack1_Coroutine());
		}
	}

	private IEnumerator Attack1_Coroutine()
	{
		if (this.Target != null)
		{
			Vector3 targetPosition_Attack = Vector3.zero;
			// A pawn that has been airborne under 0.1 s is aimed at directly. Otherwise the aim
			// snaps to the nearest point on the pathfinding graph, 0.66 units up, so the shot
			// lands on the ground below a jumping target.
			if (this.Target.GetTimeOffGround() < 0.1f)
			{
				targetPosition_Attack = this.Target.transform.position;
			}
			else
			{
				targetPosition_Attack = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(this.MyCurrentTLI, this.Target.transform.position).Graph.GetNearest(this.Target.transform.position).clampedPosition + Vector3.up * 0.66f;
			}
			float distToTarget = Vector3.Distance(targetPosition_Attack, base.transform.position);
			int attemptsToFindPath = 0;
			while (attemptsToFindPath < 10)
			{
				// The arc apex sits halfway along the boss's facing, nudged by a random unit
				// offset. It starts 20 units up and drops 2 units per failed try (attempt 9 is 2
				// units up), trying lower arcs when high ones are blocked.
				Vector3 midPointWorld = base.transform.position + base.transform.forward * distToTarget * 0.5f + UnityEngine.Random.onUnitSphere + Vector3.up * (20f - attemptsToFindPath * 2f);
				if (PLGlobal.LineOfSight(base.transform.position, midPointWorld, true, false, 0.16f) && PLGlobal.LineOfSight(midPointWorld, targetPosition_Attack, true, false, 0.16f))
				{
					// Flight runs from server time +2600 ms to +4500 ms, a 1.9 s flight after a
					// 2.6 s wind-up. It is shared by all clients through the RPC.
					this.photonView.RPC("Client_DoAttack1", PhotonTargets.All, new object[]
					{
						PLServer.Instance.GetEstimatedServerMs() + 2600,
						PLServer.Instance.GetEstimatedServerMs() + 4500,
						targetPosition_Attack,
						midPointWorld
					});
					break;
				}
				attemptsToFindPath++;
				// Each failed try waits a frame. After ten failures no projectile is fired.
				yield return new WaitForEndOfFrame();
			}
		}
		yield break;
	}

	[PunRPC]
	private void Client_DoAttack1(int startTravelTime, int endTravelTime, Vector3 endPos, Vector3 midPointWorld)
	{
		// Spawns the clone under the hand transform and resets its local transform, so it starts
		// at the hand. The template was deactivated in Start, so the clone must be switched on
		// explicitly.
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Attack1_MainElementPrefab, Vector3.zero, Quaternion.identity, this.LeftHandSpawnTransform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		gameObject.GetComponent<PLSimpleCreatureNetProjectile>().Setup(startTravelTime, endTravelTime, endPos, midPointWorld);
		AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack1_loop", gameObject);
	}

	[PunRPC]
	private void Client_DoAttack1Alt(int startTravelTime, int endTravelTime, Vector3 endPos, Vector3 midPointWorld)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Attack1Alt_MainElementPrefab, Vector3.zero, Quaternion.identity, this.LeftHandSpawnTransform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		gameObject.GetComponent<PLSimpleCreatureNetProjectile>().Setup(startTravelTime, endTravelTime, endPos, midPointWorld);
		AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack1_loop", gameObject);
	}

	private void Attack1Alt_BeginFrame()
	{
		if (PhotonNetwork.isMasterClient)
		{
			base.StartCoroutine(this.Attack1Alt_Coroutine());
		}
	}

	private IEnumerator Attack1Alt_Coroutine()
	{
		if (this.Target != null)
		{
			Vector3 targetPosition_Attack = Vector3.zero;
			if (this.Target.GetTimeOffGround() < 0.1f)
			{
				targetPosition_Attack = this.Target.transform.position;
			}
			else
			{
				targetPosition_Attack = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(this.MyCurrentTLI, this.Target.transform.position).Graph.GetNearest(this.Target.transform.position).clampedPosition + Vector3.up * 0.66f;
			}
			// Aims and schedules like Attack1_Coroutine, but broadcasts the alternate projectile
			// RPC.
			float distToTarget = Vector3.Distance(targetPosition_Attack, base.transform.position);
			int attemptsToFindPath = 0;
			while (attemptsToFindPath < 10)
			{
				Vector3 midPointWorld = base.transform.position + base.transform.forward * distToTarget * 0.5f + UnityEngine.Random.onUnitSphere + Vector3.up * (20f - attemptsToFindPath * 2f);
				if (PLGlobal.LineOfSight(base.transform.position, midPointWorld, true, false, 0.16f) && PLGlobal.LineOfSight(midPointWorld, targetPosition_Attack, true, false, 0.16f))
				{
					this.photonView.RPC("Client_DoAttack1Alt", PhotonTargets.All, new object[]
					{
						PLServer.Instance.GetEstimatedServerMs() + 2600,
						PLServer.Instance.GetEstimatedServerMs() + 4500,
						targetPosition_Attack,
						midPointWorld
					});
					break;
				}
				attemptsToFindPath++;
				yield return new WaitForEndOfFrame();
			}
		}
		yield break;
	}

	private void Attack2_BeginFrame()
	{
		if (PhotonNetwork.isMasterClient)
		{
			base.StartCoroutine(this.MultiShot_Attack2());
		}
	}

	/// <summary>
	/// Fires up to six shots, 0.2 s apart. A round with no target is skipped without waiting.
	/// </summary>
	private IEnumerator MultiShot_Attack2()
	{
		for (int i = 0; i < 6; i++)
		{
			if (this.Target != null)
			{
				int attemptsToFindPath = 0;
				while (attemptsToFindPath < 10)
				{
					if (this.Target != null)
					{
						// Leads the target by its recent movement scaled by 1.1 to 1.5.
						Vector3 endPos = this.Target.transform.position + this.Target.DeltaPositionSmoothFast * UnityEngine.Random.Range(1.1f, 1.5f);
						float distToTarget = Vector3.Distance(endPos, base.transform.position);
						// The random spread radius grows by 1 with each failed try, from 4 up to
						// 13 units.
						Vector3 forwardPoint = base.transform.position + base.transform.forward * distToTarget * 0.5f + UnityEngine.Random.onUnitSphere * (4f + (float)attemptsToFindPath);
						// The apex is the average of the boss–right-hand midpoint and the spread
						// forward point, so arcs leave near the right hand.
						Vector3 midPointWorld = Vector3.Lerp(Vector3.Lerp(this.RightHandSpawnTransform.position, base.transform.position, 0.5f), forwardPoint, 0.5f);
						if (PLGlobal.LineOfSight(base.transform.position, midPointWorld, true, false, 0.16f) && PLGlobal.LineOfSight(midPointWorld, endPos, true, false, 0.16f))
						{
							// Lower health means faster shots: 1800 ms normally, 1500 below 6000
							// health, and 1300 below 3000. Shots launch immediately at the current
							// server time.
							int travelTime = 1800;
							if ((float)this.Health < 3000f)
							{
								travelTime = 1300;
							}
							else if ((float)this.Health < 6000f)
							{
								travelTime = 1500;
							}
							this.photonView.RPC("Client_DoAttack2", PhotonTargets.All, new object[]
							{
								PLServer.Instance.GetEstimatedServerMs(),
								PLServer.Instance.GetEstimatedServerMs() + travelTime,
								endPos,
								midPointWorld
							});
							break;
						}
					}
					attemptsToFindPath++;
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.2f);
			}
		}
		yield break;
	}

	[PunRPC]
	private void Client_DoAttack2(int startTravelTime, int endTravelTime, Vector3 endPos, Vector3 midPointWorld)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Attack2_MainElementPrefab, Vector3.zero, Quaternion.identity, this.RightHandSpawnTransform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		gameObject.GetComponent<PLSimpleCreatureNetProjectile>().Setup(startTravelTime, endTravelTime, endPos, midPointWorld);
		AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack2_loop", gameObject);
	}

	/// <summary>
	/// Sends one projectile at each living team-0 pawn within 120 units, up to five pawns. Each
	/// pawn uses a straight midpoint and a single line-of-sight test. A pawn still counts toward
	/// the five even when all ten tries fail.
	/// </summary>
	private IEnumerator Attack3_Coroutine()
	{
		int attacksDealt = 0;
		foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
		{
			if (pawn != null && !pawn.IsDead && pawn.TeamID == 0 && Vector3.Distance(pawn.transform.position, base.transform.position) < 120f)
			{
				int attemptsToFindPath = 0;
				while (attemptsToFindPath < 10)
				{
					// Leads the pawn by 0.5 to 2 times its smoothed movement, so moving pawns must
					// keep dodging.
					Vector3 endPos = pawn.transform.position + pawn.DeltaPositionSmoothFast * UnityEngine.Random.Range(0.5f, 2f);
					Vector3 midPointWorld = Vector3.Lerp(base.transform.position, endPos, 0.5f);
					if (PLGlobal.LineOfSight(base.transform.position, endPos, true, false, 0.16f))
					{
						this.photonView.RPC("Client_DoAttack3", PhotonTargets.All, new object[]
						{
							PLServer.Instance.GetEstimatedServerMs() + 1350,
							PLServer.Instance.GetEstimatedServerMs() + 3600,
							endPos,
							midPointWorld
						});
						break;
					}
					attemptsToFindPath++;
					yield return new WaitForEndOfFrame();
				}
				attacksDealt++;
				if (attacksDealt >= 5)
				{
					break;
				}
				yield return new WaitForEndOfFrame();
			}
		}
		yield break;
	}

	[PunRPC]
	private void Client_DoAttack3(int startTravelTime, int endTravelTime, Vector3 endPos, Vector3 midPointWorld)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Attack3_MainElementPrefab, Vector3.zero, Quaternion.identity, this.CenterSpawnTransform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		gameObject.GetComponent<PLSimpleCreatureNetProjectile>().Setup(startTravelTime, endTravelTime, endPos, midPointWorld);
		AkSoundEngine.PostEvent("play_sx_enemy_crystalboss_attack3_loop", gameObject);
	}

	private void Attack3_BeginFrame()
	{
		if (PhotonNetwork.isMasterClient)
		{
			base.StartCoroutine(this.Attack3_Coroutine());
		}
	}

	/// <summary>
	/// Animator that the trigger RPCs drive on every client.
	/// </summary>
	private Animator MyAnim;

	public Transform LeftHandSpawnTransform;

	public Transform RightHandSpawnTransform;

	public Transform CenterSpawnTransform;

	public GameObject Attack1_MainElementPrefab;

	public GameObject Attack1Alt_MainElementPrefab;

	public GameObject Attack2_MainElementPrefab;

	public GameObject Attack3_MainElementPrefab;

	public ParticleSystem BG_ParticleSystem;

	public ParticleSystem BossStage1PS;

	public ParticleSystem BossStage2PS;

	public ProFlare BossStage2Flare;

	/// <summary>
	/// Starts at float.MinValue so the first attack is not held back by the interval.
	/// </summary>
	private float LastAttackBeginTime = float.MinValue;

	/// <summary>
	/// Height ceiling for hover candidates.
	/// </summary>
	public float MaxY_WorldPos;

	/// <summary>
	/// Latest hover candidate, which may not yet be validated.
	/// </summary>
	private Vector3 TargetPos;

	/// <summary>
	/// Validated hover position the boss actually moves toward.
	/// </summary>
	private Vector3 GoodTargetPos;

	private Quaternion TargetRot;

	private float SmoothedSpeedModifier = 1f;

	private float SmoothSpeedModifier_Target = 1f;

	private float SmoothSpeedModifier_JitterAmount = 1f;

	/// <summary>
	/// Home pose, used whenever there is no target.
	/// </summary>
	private Vector3 OriginalPosition;

	private Quaternion OriginalRotation;

	private Vector3 NetPos;

	private Quaternion NetRot;

	public PLPawn Target;

	private float LastSlowTickTime;

	private float LastCheckTargetTime;

	/// <summary>
	/// Accumulated damage per attacker ID, used when scoring targets.
	/// </summary>
	private PLThreatTable threatTable = new PLThreatTable();

	private bool IsActivelyAttackingPlayers;

	private float LastSentUpdateTime = float.MinValue;

	private bool hasPlayedFirstMusicEvent;
}
