/*
 * Drives a large slime enemy built on the spider creature AI. It keeps the inherited movement and
 * melee logic, picks targets by distance minus a threat bonus, and regenerates health when left
 * alone. It adds a networked projectile attack and a timed beam attack. The master client decides
 * when attacks start and sends RPCs to all clients, so each client keeps its own attack timestamps
 * and drives the beam visuals and damage locally. Damage taken feeds a threat table that biases
 * later target choice, and the current target is synced through the Photon serialize stream.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class PLSlimeBoss : PLSpider
{
	/// <summary>
	/// Runs the spider setup first and then overwrites its stats, so MeleeRange and moveSpeed set
	/// by the base, multipliers included, are replaced here. Setting MoveFromOtherCreatures to
	/// false turns off the base separation push. Emission modules and the beam renderer are cached
	/// because Update toggles them every frame.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		this.MoveFromOtherCreatures = false;
		this.MaxHealth = 14500f;
		this.Health = this.MaxHealth;
		this.PawnType = EPawnType.E_SLIME_MINIBOSS;
		this.MeleeRange = 9f;
		this.MeleeAttackDelay = 2f;
		this.moveSpeed = 1.5f;
		this.rotationSpeedFactor = 0.15f;
		this.CombatRangeModifier = 5f;
		if (this.BeamPS != null)
		{
			this.BeamPSEmm = this.BeamPS.emission;
		}
		if (this.BeamPS2 != null)
		{
			this.BeamPS2Emm = this.BeamPS2.emission;
		}
		if (this.BeamEndPS != null)
		{
			this.BeamEndPSEmm = this.BeamEndPS.emission;
		}
		if (this.BeamEndPS_Flare != null)
		{
			this.BeamEndPS_FlareEmm = this.BeamEndPS_Flare.emission;
		}
		if (this.BeamMesh != null)
		{
			this.BeamMeshRenderer = this.BeamMesh.GetComponent<Renderer>();
		}
		this.DestroyWhenDead_Seconds = 20f;
		this.AttackSFX = "play_sx_creature_lava_slime_attack";
		this.DeathSFX = "play_sx_enemy_slimeboss_death";
		AkSoundEngine.PostEvent("play_sx_enemy_slimeBoss_wake", base.gameObject);
	}

	public override string GetName()
	{
		return "Experiment 72";
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (!this.PlayedDeathSFX)
		{
			this.PlayedDeathSFX = true;
			if (this.DeathSFX != "")
			{
				PLMusic.PostEvent(this.DeathSFX, base.gameObject);
			}
		}
	}

	/// <summary>
	/// Replaces the base scoring, and the value passed in is ignored. The threshold becomes 56000
	/// plus 600000 per unit of Alertness, in squared distance. Only pawns seen recently count, and
	/// the square of a tenth of the damage each pawn dealt is subtracted: a pawn 100 units away
	/// that dealt 500 damage scores 10000 - 2500 = 7500. The caller clears target first, so with no
	/// candidate it stays null.
	/// </summary>
	protected override void UpdateTargetSelection(ref float targetDist)
	{
		targetDist = 56000f + this.Alertness * 600000f;
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (plpawn != null && !plpawn.IsDead && !plpawn.PreviewPawn && !plpawn.Cloaked && base.HadRecentLOSSuccessToTarget(plpawn))
			{
				float num = Vector3.SqrMagnitude(base.transform.position - plpawn.transform.position);
				num -= Mathf.Pow(this.threatTable.GetDmgFromPawnBaseID(plpawn.CombatTargetID) * 0.1f, 2f);
				if (num < targetDist)
				{
					targetDist = num;
					this.target = plpawn;
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		// The movement sound posts at most once per second while last frame's move vector is
		// longer than 0.2.
		if (this.moveVecLastFrame.magnitude > 0.2f && Time.time - this.LastMovementPlayTime > 1f)
		{
			this.LastMovementPlayTime = Time.time;
			PLMusic.PostEvent("play_sx_creature_lava_slime_movement", base.gameObject);
		}
		// After 0.2 s without damage, health rises 15 per second. After 5 s both branches apply,
		// for 70 per second. The clamp keeps health within 0 to MaxHealth.
		if (!this.IsDead && !this.IsStunned())
		{
			if (Time.time - this.LastDamageTakenTime > 0.2f)
			{
				this.Health += Time.deltaTime * 15f;
			}
			if (Time.time - this.LastDamageTakenTime > 5f)
			{
				this.Health += Time.deltaTime * 55f;
			}
			this.Health = Mathf.Clamp(this.Health, 0f, this.MaxHealth);
		}
		if (this.IsDead)
		{
			// While dead, the controller centre shifts up 0.2 units per second, and SimpleMove
			// with zero still runs the controller each frame.
			this.MyCharacterController.center += Vector3.up * Time.deltaTime * 0.2f;
			this.MyCharacterController.SimpleMove(Vector3.zero);
		}
		// A beam lasts 2.5 s from BeamAttackStart. The first 0.5 s is a wind-up in which only
		// BeamPS2 emits and no damage is dealt. Each client damages only the pawns whose
		// photonView it owns.
		if (Time.time - this.LastBeamAttackStartedTime < 2.5f && PLServer.Instance != null && !PLCameraSystem.Instance.IsCameraControlledByCutscene())
		{
			// Damage ticks every 0.4 s. It reaches owned pawns in the same location instance whose
			// position lies within about 0.81 units (squared 0.66) of the beam line. At ChaosLevel
			// 3 a tick deals 60 + 12 = 72.
			if (Time.time - this.LastBeamAttackUpdateTime > 0.4f && Time.time - this.LastBeamAttackStartedTime > 0.5f)
			{
				this.LastBeamAttackUpdateTime = Time.time;
				foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
				{
					if (plpawn != null && plpawn.MyCurrentTLI == this.MyCurrentTLI && plpawn.photonView != null && plpawn.photonView.isMine && Vector3.SqrMagnitude(PLBeamSFX.NearestPointOnLine(this.MeleeDamageLoc.position, this.MeleeDamageLoc.forward, plpawn.transform.position) - plpawn.transform.position) < 0.66f)
					{
						plpawn.TakeDamage(60f + (float)PLServer.Instance.ChaosLevel * 4f, true, this.CombatTargetID);
					}
				}
			}
			RaycastHit raycastHit;
			// The beam ends at the first hit within 200 units, or otherwise at a point 400 units
			// ahead. The mesh is scaled and offset by a third of that length, and the end effect
			// sits at 99 percent of it.
			if (Physics.Raycast(new Ray(this.MeleeDamageLoc.position, this.MeleeDamageLoc.forward), out raycastHit, 200f, this.GetCurrentRaycastCollisionMask()))
			{
				this.BeamEndPos = raycastHit.point;
			}
			else
			{
				this.BeamEndPos = this.MeleeDamageLoc.position + this.MeleeDamageLoc.forward * 400f;
			}
			float num = Vector3.Distance(this.MeleeDamageLoc.position, this.BeamEndPos);
			this.BeamMesh.transform.localScale = new Vector3(0.1f, num * 0.33f, 0.1f);
			this.BeamMesh.transform.localPosition = new Vector3(0f, 0f, num * 0.33f);
			this.BeamEndPS.transform.position = Vector3.Lerp(this.MeleeDamageLoc.position, this.BeamEndPos, 0.99f);
			this.BeamMeshRenderer.enabled = (Time.time - this.LastBeamAttackStartedTime > 0.5f);
			this.BeamPSEmm.enabled = this.BeamMeshRenderer.enabled;
			this.BeamPS2Emm.enabled = true;
			this.BeamEndPSEmm.enabled = this.BeamMeshRenderer.enabled;
			this.BeamEndPS_FlareEmm.enabled = this.BeamMeshRenderer.enabled;
			this.BeamEndLight.enabled = this.BeamMeshRenderer.enabled;
		}
		else
		{
			// Outside the window every beam effect is off, and isFiringBeam lets the stop sound
			// post only once per beam.
			this.BeamMeshRenderer.enabled = false;
			this.BeamPSEmm.enabled = false;
			this.BeamPS2Emm.enabled = false;
			this.BeamEndPSEmm.enabled = false;
			this.BeamEndPS_FlareEmm.enabled = false;
			this.BeamEndLight.enabled = false;
			if (this.isFiringBeam)
			{
				AkSoundEngine.PostEvent("play_sx_enemy_slimeboss_beam_stop", base.gameObject);
				this.isFiringBeam = false;
			}
		}
		if (this.target != null && !this.IsDead && !this.IsStunned())
		{
			// Beyond 4 units (squared 16), the aim point eases toward the target at a rate of 3
			// per second. Closer in, it drifts to a point 500 units straight ahead.
			if ((this.target.transform.position - base.transform.position).sqrMagnitude > 16f)
			{
				this.IKAimTarget.transform.position = Vector3.Lerp(this.IKAimTarget.transform.position, this.target.transform.position, Mathf.Clamp01(3f * Time.deltaTime));
			}
			else
			{
				this.IKAimTarget.transform.position = Vector3.Lerp(this.IKAimTarget.transform.position, base.transform.position + base.transform.forward * 500f, Mathf.Clamp01(Time.deltaTime));
			}
			this.AimIK.solver.IKPositionWeight = Mathf.Lerp(this.AimIK.solver.IKPositionWeight, 1f, Mathf.Clamp01(Time.deltaTime));
			// Only the master client starts attacks: a projectile every 4 s and a beam every 8 s,
			// each needing recent line of sight. Sending to All makes every client record the
			// start times.
			if (PhotonNetwork.isMasterClient && !this.IsWeaponStunned())
			{
				if (Time.time - this.LastRangedAttackStartedTime > 4f && base.HadRecentLOSSuccessToTarget(this.target))
				{
					this.photonView.RPC("RangedAttackStart", PhotonTargets.All, new object[0]);
				}
				if (Time.time - this.LastBeamAttackStartedTime > 8f && base.HadRecentLOSSuccessToTarget(this.target))
				{
					this.photonView.RPC("BeamAttackStart", PhotonTargets.All, new object[0]);
				}
			}
			// The boss takes the boss UI slot only when it is empty, and starts its combat music
			// if that music is not already playing.
			if (PLInGameUI.Instance.BossUI_Target == null)
			{
				PLInGameUI.Instance.BossUI_Target = this;
			}
			if (PLMusic.Instance.CurrentPlayingMusicEventString != "mx_CUAttackAlt")
			{
				PLMusic.Instance.PlayMusic("mx_CUAttackAlt", true, true, true, false);
				return;
			}
		}
		else
		{
			// Without a living, unstunned target, the aim IK fades back to zero weight.
			this.AimIK.solver.IKPositionWeight = Mathf.Lerp(this.AimIK.solver.IKPositionWeight, 0f, Mathf.Clamp01(Time.deltaTime));
		}
	}

	/// <summary>
	/// Runs on every client. The timestamp opens the 2.5 s beam window that Update reads, and
	/// isFiringBeam arms the one-time stop sound.
	/// </summary>
	[PunRPC]
	public void BeamAttackStart()
	{
		this.LastBeamAttackStartedTime = Time.time;
		AkSoundEngine.PostEvent("play_sx_enemy_slimeboss_beam_shoot", base.gameObject);
		this.isFiringBeam = true;
	}

	/// <summary>
	/// Runs on every client, recording the time that the master's 4 s cooldown checks and
	/// triggering the animation. The projectile itself is sent by OnRangedAttackFrame.
	/// </summary>
	[PunRPC]
	public void RangedAttackStart()
	{
		this.LastRangedAttackStartedTime = Time.time;
		this.MyAnim.SetTrigger("RangedAttack");
		AkSoundEngine.PostEvent("play_sx_enemy_slimeboss_projectile_shoot", base.gameObject);
	}

	/// <summary>
	/// After the base handles the damage, the master client has a 13 in 180 chance (about 7
	/// percent) per hit to spawn a small slime, while fewer than five children are listed. The
	/// child is placed under the boss's parent at the boss's pose and passed to
	/// PLSpawner.SetupTarget with the boss. The threat table then credits this damage to the
	/// attacker for UpdateTargetSelection.
	/// </summary>
	[PunRPC]
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		if (this.ShouldSpawnOnDamage && PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 180) < 13 && this.Children_I_Spawned.Count < 5)
		{
			GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/SmallSlime", base.transform.position, base.transform.rotation, 0);
			gameObject.transform.parent = base.transform.parent;
			gameObject.transform.position = base.transform.position;
			gameObject.transform.rotation = base.transform.rotation;
			PLSpawner.SetupTarget(gameObject, base.transform, null, this.MyCurrentTLI, null, this);
		}
		this.threatTable.OnTakeDamage(inDmg, attackerCombatTargetID);
	}

	[PunRPC]
	public override void MeleeAttack()
	{
		base.MeleeAttack();
		if (this.PawnType == EPawnType.E_SLIME)
		{
			this.OnMeleeAttackFrame();
		}
	}

	protected virtual GameObject CreateBoltGO()
	{
		return UnityEngine.Object.Instantiate<GameObject>(this.BossProjPrefab);
	}

	/// <summary>
	/// Every client plays the attack particles, but only the master picks the landing point and
	/// timing. A target off the ground under 0.1 s is aimed 0.3 below its position; otherwise the
	/// aim is 0.66 above the nearest navgraph point. Travel time is 60 ms per unit, clamped to
	/// 2500, so 20 units gives 1200 ms. The arc midpoint lies halfway along the boss's forward,
	/// raised 8 units and jittered by a random unit vector.
	/// </summary>
	public void OnRangedAttackFrame()
	{
		if (this.target != null)
		{
			if (this.SlimeRangedAttackPS != null)
			{
				this.SlimeRangedAttackPS.Play(true);
			}
			if (PhotonNetwork.isMasterClient)
			{
				PLPathfinderGraphEntity pgeforTLIAndPosition = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(this.MyCurrentTLI, this.target.transform.position);
				Vector3 vector;
				if (this.target.GetTimeOffGround() < 0.1f)
				{
					vector = this.target.transform.position - Vector3.up * 0.3f;
				}
				else
				{
					vector = pgeforTLIAndPosition.Graph.GetNearest(this.target.transform.position).clampedPosition + Vector3.up * 0.66f;
				}
				float num = Vector3.Distance(vector, base.transform.position);
				Vector3 midPointWorld = base.transform.position + base.transform.forward * num * 0.5f + UnityEngine.Random.onUnitSphere + Vector3.up * 8f;
				int num2 = Mathf.Clamp((int)(num * 60f), 0, 2500);
				this.photonView.RPC("Client_DoAttack1", PhotonTargets.All, new object[]
				{
					PLServer.Instance.GetEstimatedServerMs(),
					PLServer.Instance.GetEstimatedServerMs() + num2,
					vector,
					midPointWorld
				});
			}
		}
	}

	[PunRPC]
	private void Client_DoAttack1(int startTravelTime, int endTravelTime, Vector3 endPos, Vector3 midPointWorld)
	{
		// Each client spawns its own projectile under MeleeDamageLoc, resets its local transform
		// and forces it and its renderers on. It then passes the shared server-clock start and end
		// times to Setup.
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.BossProjPrefab, Vector3.zero, Quaternion.identity, this.MeleeDamageLoc);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
		{
			if (renderer != null)
			{
				renderer.enabled = true;
			}
		}
		gameObject.GetComponent<PLSimpleCreatureNetProjectile>().Setup(startTravelTime, endTravelTime, endPos, midPointWorld);
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Runs after the base on both sides so reads match writes. The target travels as its
		// CombatTargetID, with -1 when there is none, and readers resolve it through
		// PLServer.GetPawnBaseWithID.
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			if (this.target != null)
			{
				stream.SendNext(this.target.CombatTargetID);
				return;
			}
			stream.SendNext(-1);
			return;
		}
		else
		{
			int num = (int)stream.ReceiveNext();
			this.target = (PLServer.GetPawnBaseWithID(num) as PLPawn);
		}
	}

	/// <summary>
	/// float.MinValue makes the first cooldown checks pass at once, so attacks can start as soon as
	/// a target is in sight.
	/// </summary>
	private float LastRangedAttackStartedTime = float.MinValue;

	private float LastBeamAttackStartedTime = float.MinValue;

	private float LastBeamAttackUpdateTime = float.MinValue;

	/// <summary>
	/// Per-attacker damage totals, filled by TakeDamage and read by UpdateTargetSelection.
	/// </summary>
	private PLThreatTable threatTable = new PLThreatTable();

	public bool ShouldSpawnOnDamage;

	public GameObject IKAimTarget;

	public RootMotion.FinalIK.AimIK AimIK;

	public ParticleSystem SlimeRangedAttackPS;

	public GameObject BossProjPrefab;

	protected int m_BoltIDCounter;

	public GameObject BeamMesh;

	private Renderer BeamMeshRenderer;

	public ParticleSystem BeamPS;

	private ParticleSystem.EmissionModule BeamPSEmm;

	public ParticleSystem BeamPS2;

	private ParticleSystem.EmissionModule BeamPS2Emm;

	public ParticleSystem BeamEndPS;

	private ParticleSystem.EmissionModule BeamEndPSEmm;

	public ParticleSystem BeamEndPS_Flare;

	private ParticleSystem.EmissionModule BeamEndPS_FlareEmm;

	public Light BeamEndLight;

	private Vector3 BeamEndPos;

	private float LastMovementPlayTime;

	private bool hasPlayedFirstMusicEvent;

	private bool isFiringBeam;
}
