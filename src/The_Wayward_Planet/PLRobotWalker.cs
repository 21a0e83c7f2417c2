/*
 * Drives a walking combat robot that stays dormant until its owning client spots an enemy pawn,
 * then wakes it on every client through the Startup RPC and also streams that flag along with the
 * chosen target ID. The owner picks the nearest visible hostile pawn and turns and walks toward
 * it. Only the master client spawns the mounted turrets, fires the beam and applies damage. Other
 * clients drive the same animator from the synced target ID and the networked target position and
 * rotation, snapping when they drift too far. Spawned turrets are kept in a list so they can be
 * destroyed with the robot.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Rendering;

public class PLRobotWalker : PLCreature
{
	protected override void Start()
	{
		base.Start();
		// Stats are set after base.Start so they overwrite whatever the base applied, and Health
		// is reset after MaxHealth so the robot starts at full health.
		this.MaxHealth = 400;
		this.Health = this.MaxHealth;
		this.BeamBaseDamage = 60f;
		this.m_Armor = 13;
		this.DestroyWhenDead_Seconds = 30f;
		this.DisplayTextHeight = 3f;
	}

	public override bool ChildTurretsShouldBeActive()
	{
		// Mounted turrets stay inactive until the robot has been woken, either by the Startup RPC
		// or by the synced flag.
		return this.HasStartupBeenHandled;
	}

	public override void OnTurretAttach(PLGroundTurret turret, int inAttachID)
	{
		base.OnTurretAttach(turret, inAttachID);
		// inAttachID indexes TurretLocs, so it must lie within that array; the turret is snapped
		// exactly onto that mount point with zero offset and unit scale.
		turret.transform.parent = this.TurretLocs[inAttachID];
		turret.transform.localPosition = Vector3.zero;
		turret.transform.localRotation = Quaternion.identity;
		turret.transform.localScale = Vector3.one;
		turret.Owner = this;
		turret.gameObject.AddComponent<PLGroundTurretTargeting_Owner>();
	}

	public override string GetName()
	{
		return "Paladin";
	}

	protected override void OnDeath()
	{
		base.OnDeath();
		// Only the turrets tracked here are network-destroyed, and null entries are skipped; the
		// list is cleared so nothing is destroyed twice.
		for (int i = 0; i < this.MyTurrets.Count; i++)
		{
			if (this.MyTurrets[i] != null)
			{
				PhotonNetwork.Destroy(this.MyTurrets[i].gameObject);
			}
		}
		this.MyTurrets.Clear();
	}

	protected override void HandleMoveToTargetPos()
	{
		// Only the owning client sends position updates: every 0.05 s for a non-bot player,
		// otherwise every 0.1 s.
		if (this.photonView != null && this.photonView.isMine)
		{
			float sendInterval = 0.1f;
			if (this.MyPlayer != null && !this.MyPlayer.IsBot)
			{
				sendInterval = 0.05f;
			}
			if (Time.time - this.LastSendUpdateTime > sendInterval)
			{
				this.LastSendUpdateTime = Time.time;
				this.SendNetUpdate();
			}
		}
	}

	protected override void SendNetUpdate()
	{
		Vector3 position = base.transform.position;
		Quaternion rotation = base.transform.rotation;
		// Sends only when the robot has moved more than about 0.32 units (squared 0.1) or turned
		// more than 5 degrees. A 1-in-30 random roll (Range over 0..29) also sends, so an idle
		// robot still refreshes now and then.
		if (Vector3.SqrMagnitude(this.LastSentNetPos - position) > 0.1f || Quaternion.Angle(this.LastSentNetRot, rotation) > 5f || UnityEngine.Random.Range(0, 30) == 0)
		{
			this.LastSentNetPos = position;
			this.LastSentNetRot = rotation;
			PLServer.Instance.SendUnreliablePawnBasePositionUpdateToOthers(this.CombatTargetID, this.LastSentNetPos, this.LastSentNetRot);
		}
	}

	[PunRPC]
	public virtual void Startup()
	{
		// Setting this flag starts the awake timer and enables aim IK, turret activation and the
		// idle flare in Update.
		this.HasStartupBeenHandled = true;
	}

	[PunRPC]
	protected virtual void Fire(Vector3 endLoc)
	{
		// Runs on every client for the visuals; damage is worked out only on the master client
		// below.
		if (this.FireLoc == null)
		{
			return;
		}
		if (this.BeamPS != null)
		{
			this.BeamPS.Emit(5);
		}
		if (this.Fire_Flare != null)
		{
			// Flashes the muzzle flare; Update then eases it back toward 8.
			this.Fire_Flare.GlobalScale = 100f;
		}
		PLMusic.PostEvent("play_sx_npc_paladin_maincannon_fire", base.gameObject);
		GameObject hitEffect = UnityEngine.Object.Instantiate<GameObject>(this.HitPSPrefab, endLoc, Quaternion.identity);
		if (hitEffect != null)
		{
			hitEffect.SetActive(true);
		}
		if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
		{
			foreach (PLCombatTarget combatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				if (combatTarget != null && combatTarget != this && combatTarget.photonView != null)
				{
					Vector3 toTarget = (combatTarget.transform.position - this.FireLoc.position).normalized;
					Quaternion lookRotation = Quaternion.LookRotation(toTarget);
					float alignment = Vector3.Dot(toTarget, this.FireLoc.forward);
					float sqrDistToHit = Vector3.SqrMagnitude(combatTarget.transform.position - endLoc);
					// A target is hit if it lies within about 8 degrees of the muzzle's forward
					// axis (dot above 0.99) or within 4 units of the beam's end point (squared
					// 16). Example: with BeamBaseDamage 60 and ChaosLevel 2, each hit deals 60 +
					// 2*3 = 66.
					if (alignment > 0.99f || sqrDistToHit < 16f)
					{
						combatTarget.TakeDamage(this.BeamBaseDamage + (float)PLServer.Instance.ChaosLevel * 3f, true, this.CombatTargetID);
						PLGlobal.SendNetworkMessageIfNotLocal("TakeDamage", combatTarget.photonView, new object[]
						{
							this.BeamBaseDamage + (float)PLServer.Instance.ChaosLevel * 3f,
							true,
							this.CombatTargetID
						});
					}
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		// Turrets are spawned once, by the master client, one per TurretLocs entry. The
		// instantiation data carries this robot's CombatTargetID and the mount index in TurretLocs
		// order.
		if (PhotonNetwork.isMasterClient && !this.createdTurrets)
		{
			this.createdTurrets = true;
			int turretIndex = 0;
			foreach (Transform turretLoc in this.TurretLocs)
			{
				object[] data = new object[]
				{
					this.CombatTargetID,
					turretIndex
				};
				GameObject turretObject = PhotonNetwork.Instantiate("NetworkPrefabs/GroundTurret_BanditLandDrone", turretLoc.position, turretLoc.rotation, 0, data);
				turretIndex++;
				this.MyTurrets.Add(turretObject.GetComponent<PLGroundTurret>());
			}
		}
		// TimeAwakened counts seconds since startup and is held at zero until then; firing needs
		// more than 5 s of it.
		if (this.HasStartupBeenHandled)
		{
			this.TimeAwakened += Time.deltaTime;
		}
		else
		{
			this.TimeAwakened = 0f;
		}
		// The flare eases toward 8 while the robot is awake and alive, otherwise toward 0. The
		// light follows at a tenth of the flare's scale, and both are disabled below 0.6, so a
		// flash of 100 from Fire fades out smoothly.
		this.Fire_Flare.GlobalScale = Mathf.Lerp(this.Fire_Flare.GlobalScale, (this.HasStartupBeenHandled && !this.IsDead) ? 8f : 0f, Mathf.Clamp01(Time.deltaTime));
		this.Fire_LightPoint.intensity = this.Fire_Flare.GlobalScale * 0.1f;
		this.Fire_Flare.enabled = (this.Fire_Flare.GlobalScale > 0.6f);
		this.Fire_LightPoint.enabled = (this.Fire_Flare.GlobalScale > 0.6f);
		this.MyAimIK.enabled = (this.HasStartupBeenHandled && !this.IsDead && !this.IsStunned());
		PLPawn closestPawn = null;
		// Detection range grows with Alertness: the squared radius is 950 + 16000 * Alertness, so
		// Alertness 0.5 gives 8950, about 94.6 units.
		float closestSqrDist = 950f + this.Alertness * 16000f;
		this.MyAnim.SetBool("IsDead", this.IsDead);
		// Nothing but the IsDead animator flag is driven during the first second of life or once
		// the robot is dead.
		if (this.Lifetime > 1f && !this.IsDead)
		{
			// A stunned robot stops its movement animation and the owner drops its target; the
			// early return skips all targeting and walking for this frame.
			if (this.IsStunned())
			{
				this.MyAnim.SetFloat("Forward", 0f);
				this.MyAnim.SetFloat("Turning", 0f);
				if (this.photonView.isMine)
				{
					this.TargetPawnBaseID = -1;
				}
				this.MyCharacterController.SimpleMove(Vector3.zero);
				return;
			}
			if (this.photonView.isMine)
			{
				foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
				{
					// A candidate pawn must be hostile, alive, in the same TLI and interior, not a
					// preview, not cloaked and recently seen; the nearest one inside the detection
					// range wins.
					if (pawn != null && pawn.GetIsFriendly() != this.GetIsFriendly() && !pawn.IsDead && this.MyCurrentTLI == pawn.MyCurrentTLI && this.MyInterior == pawn.MyInterior && !pawn.PreviewPawn && !pawn.Cloaked && this.HadRecentLOSSuccessToTarget(pawn))
					{
						float sqrDist = Vector3.SqrMagnitude(base.transform.position - pawn.transform.position);
						if (sqrDist < closestSqrDist)
						{
							closestSqrDist = sqrDist;
							closestPawn = pawn;
						}
					}
				}
				// Targets are acted on only after 3 s of life, and the first such frame sends
				// Startup to all clients.
				if (closestPawn != null && this.Lifetime > 3f)
				{
					if (!this.HasStartupBeenHandled)
					{
						this.photonView.RPC("Startup", PhotonTargets.All, Array.Empty<object>());
					}
					Vector3 fireDirFlat = Vector3.ProjectOnPlane(this.FireLoc.forward, Vector3.up).normalized;
					Vector3 toTargetFlat = Vector3.ProjectOnPlane(closestPawn.transform.position - base.transform.position, Vector3.up).normalized;
					Vector3.Dot(toTargetFlat, fireDirFlat);
					float sqrDistToTarget = Vector3.SqrMagnitude(closestPawn.transform.position - base.transform.position);
					float forwardAmount = 0f;
					float turnAmount = 0f;
					float angleToTarget = Vector3.Angle(Vector3.ProjectOnPlane(base.transform.forward, Vector3.up).normalized, toTargetFlat);
					// The robot fires and moves forward only when facing within 5 degrees of the
					// target on the horizontal plane; otherwise it just turns.
					if (angleToTarget < 5f)
					{
						// Firing also needs the master client, 5 s since LastFireTime and more
						// than 5 s awake. The cooldown is used up even if the 120-unit raycast
						// misses, and only a hit sends Fire to all clients.
						if (PhotonNetwork.isMasterClient && Time.time - this.LastFireTime > 5f && this.HadRecentLOSSuccessToTarget(closestPawn) && this.TimeAwakened > 5f)
						{
							this.LastFireTime = Time.time;
							RaycastHit raycastHit;
							if (Physics.Raycast(new Ray(this.FireLoc.position, this.FireLoc.forward), out raycastHit, 120f, closestPawn.GetCurrentRaycastCollisionMask()))
							{
								this.photonView.RPC("Fire", PhotonTargets.All, new object[]
								{
									raycastHit.point
								});
							}
						}
						// Forward speed is the distance minus 4: at 10 units it is 6, and inside 4
						// units it becomes negative.
						forwardAmount = Mathf.Sqrt(sqrDistToTarget) - 4f;
					}
					Quaternion targetRotation = Quaternion.LookRotation((closestPawn.transform.position - base.transform.position).normalized);
					Quaternion currentRotation = base.transform.rotation;
					// The negated signed yaw difference, in -180..180, drives the turning
					// parameter.
					turnAmount = -Mathf.DeltaAngle(currentRotation.eulerAngles.y, targetRotation.eulerAngles.y);
					// IK weight eases toward (180 - angle) / 180, which gives 0.5 when the target
					// is 90 degrees off.
					this.MyAimIK.solver.IKPositionWeight = Mathf.Lerp(this.MyAimIK.solver.IKPositionWeight, Mathf.Clamp01((180f - angleToTarget) / 180f), Mathf.Clamp01(Time.deltaTime * 2f));
					this.MyAimIK.solver.target = closestPawn.transform;
					this.MyAnim.SetFloat("Forward", forwardAmount);
					this.MyAnim.SetFloat("Turning", turnAmount);
					this.MyAnim.SetBool("StartedUp", this.HasStartupBeenHandled);
					this.TargetPawnBaseID = closestPawn.CombatTargetID;
				}
				else
				{
					this.MyAnim.SetFloat("Forward", 0f);
					this.MyAnim.SetFloat("Turning", 0f);
					this.MyAnim.SetBool("StartedUp", this.HasStartupBeenHandled);
					this.TargetPawnBaseID = -1;
				}
				// Horizontal motion is not driven here, but SimpleMove still applies gravity.
				this.MyCharacterController.SimpleMove(Vector3.zero);
				return;
			}
			// Non-owner path: mirrors the owner using the synced TargetPawnBaseID and the
			// networked TargetPos and TargetRot.
			PLPawnBase targetPawnBase = PLServer.GetPawnBaseWithID(this.TargetPawnBaseID);
			Vector3 lookDir = (this.TargetPos - base.transform.position).normalized;
			float sqrDistToTargetPos = Vector3.SqrMagnitude(base.transform.position - this.TargetPos);
			float flatSqrDistToTargetPos = Vector3.SqrMagnitude(Vector3.ProjectOnPlane(base.transform.position - this.TargetPos, Vector3.up));
			if (targetPawnBase != null)
			{
				lookDir = (targetPawnBase.transform.position - base.transform.position).normalized;
				Vector3 toPawnBaseFlat = Vector3.ProjectOnPlane(targetPawnBase.transform.position - base.transform.position, Vector3.up).normalized;
				// Aim weight follows the dot of forward with the flat direction to the target, so
				// it fades as the target moves behind.
				this.MyAimIK.solver.IKPositionWeight = Mathf.Lerp(this.MyAimIK.solver.IKPositionWeight, Vector3.Dot(base.transform.forward, toPawnBaseFlat), Mathf.Clamp01(Time.deltaTime));
				this.MyAimIK.solver.target = targetPawnBase.transform;
			}
			else
			{
				lookDir = (this.TargetRot * Vector3.forward).normalized;
				this.MyAimIK.solver.IKPositionWeight = Mathf.Lerp(this.MyAimIK.solver.IKPositionWeight, 0f, Mathf.Clamp01(Time.deltaTime));
				// Rotation snaps when it is more than 60 degrees off; position snaps below when it
				// is more than 5 units away (squared 25).
				if (Quaternion.Angle(base.transform.rotation, this.TargetRot) > 60f)
				{
					base.transform.rotation = this.TargetRot;
				}
			}
			Vector3.Dot(base.transform.forward, lookDir);
			if (sqrDistToTargetPos > 25f)
			{
				base.transform.position = this.TargetPos;
			}
			float walkForward = 0f;
			float walkTurn = 0f;
			Quaternion lookRotation = Quaternion.LookRotation(lookDir);
			Quaternion myRotation = base.transform.rotation;
			float deltaAngle = Mathf.DeltaAngle(myRotation.eulerAngles.y, lookRotation.eulerAngles.y);
			// The robot walks at speed 5 only when more than about 1.41 units away horizontally
			// (squared 2) and facing within 5 degrees; otherwise it only turns toward lookDir.
			if (flatSqrDistToTargetPos > 2f)
			{
				if (Mathf.Abs(deltaAngle) < 5f)
				{
					walkForward = 5f;
				}
				else
				{
					walkTurn = -deltaAngle;
				}
			}
			else
			{
				walkTurn = -deltaAngle;
			}
			this.MyAnim.SetFloat("Forward", walkForward);
			this.MyAnim.SetFloat("Turning", walkTurn);
			this.MyAnim.SetFloat("WalkSpeed", 1.1f);
			this.MyAnim.SetFloat("RotateSpeed", 1.1f);
			this.MyAnim.SetBool("StartedUp", this.HasStartupBeenHandled);
			this.MyCharacterController.SimpleMove(Vector3.zero);
		}
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// Write and read order must match: the target ID first, then the startup flag.
		if (stream.isWriting)
		{
			stream.SendNext(this.TargetPawnBaseID);
			stream.SendNext(this.HasStartupBeenHandled);
			return;
		}
		this.TargetPawnBaseID = (int)stream.ReceiveNext();
		this.HasStartupBeenHandled = (bool)stream.ReceiveNext();
	}

	public ParticleSystem BeamPS;

	public ProFlare Fire_Flare;

	public Light Fire_LightPoint;

	public Transform FireLoc;

	public GameObject HitPSPrefab;

	private float LastFireTime;

	public AimIK MyAimIK;

	public Transform[] TurretLocs;

	private bool createdTurrets;

	private List<PLGroundTurret> MyTurrets = new List<PLGroundTurret>();

	private int TargetPawnBaseID = -1;

	protected float BeamBaseDamage = 60f;

	private Vector3 NetPos;

	private Vector3 NetRot;

	private float TimeAwakened;

	private bool HasStartupBeenHandled;
}
