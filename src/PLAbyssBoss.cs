/*
 * A boss ship built from a chain of segment transforms stays inert and takes no damage until its
 * activator volume reports a trigger. Once triggered, the master client runs a timed loop that
 * randomly picks a fire charge, a sub-spawn phase, a beam or projectile volleys. It replicates the
 * attack mode and face-target flag through Photon serialization and mirrors beams and volleys on
 * other clients through RPCs. Update reads those same two values each frame to steer the orbit,
 * visuals, sub-spawns and beam damage, and OnCalculateStatsFinal uses them to scale thrust. Start
 * must run before Update, because it allocates the per-part arrays Update reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLAbyssBoss : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);

		// Slot caps must be set before components are added below, since AddShipComponent with
		// slot -1 places each part into an available slot of its type.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 3);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		// Drag and mass multipliers compound on whatever the base setup assigned, so a base drag
		// of 1 becomes 2.2.
		this.AngDragMultiplier *= 2.2f;
		this.DragMultiplier *= 2.2f;
		this.MyStats.Mass *= 2f;
		// Default components are created only on the master client, so the loadout exists once;
		// seven inertia thrusters fill 7 of the 12 inertia slots.
		if (this.ShouldCreateDefaultComponents && PhotonNetwork.isMasterClient)
		{
			this.MyStats.AddShipComponent(new PLSensor_EM(1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_DESTROYER_HULL, 17), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, 12), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Base data goes first on both sides, and the two values below must be read in exactly the
		// order written: an int mode, then a bool.
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext((int)this.AttackMode);
			stream.SendNext(this.FlagFlightAIToFaceTarget);
			return;
		}
		this.AttackMode = (EAbyssBossAttackMode)((int)stream.ReceiveNext());
		this.FlagFlightAIToFaceTarget = (bool)stream.ReceiveNext();
	}

	public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// A missing volume counts as untriggered, so the boss is immune and the base damage path
		// is never reached.
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			return 0f;
		}
		return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
	}

	private IEnumerator TimedRoutine()
	{
		// These wait objects are reused on every loop pass rather than allocated each time.
		WaitForSeconds normalWait = new WaitForSeconds(1f);
		WaitForSeconds longWait = new WaitForSeconds(3f);
		while (Application.isPlaying)
		{
			// The loop runs on every client, but only the master with a target chooses attacks;
			// the others just poll once a second.
			if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
			{
				yield return normalWait;
			}
			else if (PhotonNetwork.isMasterClient && this.TargetShip != null)
			{
				// Hull fraction gates the fire charge: at 50% hull a roll of 0.25 picks FIRE, but
				// at 90% hull the same roll falls through to SPAWNS. SPAWNS therefore covers rolls
				// 0 to 0.4 above 80% hull and 0.3 to 0.4 below it; 0.4 to 0.6 is beam, 0.6 to 0.8
				// is volley, and the rest idles.
				float owChance = this.MyStats.HullCurrent / this.MyStats.HullMax;
				float randomNum = UnityEngine.Random.value;
				if (randomNum < 0.3f && owChance < 0.8f)
				{
					this.FlagFlightAIToFaceTarget = true;
					this.AttackMode = EAbyssBossAttackMode.FIRE;
					yield return new WaitForSeconds(25f);
					this.AttackMode = EAbyssBossAttackMode.DEFAULT;
				}
				else if (randomNum < 0.4f)
				{
					this.AttackMode = EAbyssBossAttackMode.SPAWNS;
					yield return new WaitForSeconds(15f);
					this.AttackMode = EAbyssBossAttackMode.DEFAULT;
				}
				else if (randomNum < 0.6f)
				{
					this.FlagFlightAIToFaceTarget = true;
					// Others start the beam coroutine through the RPC while the master runs it
					// inline, so the windup plays everywhere and only the master decides on phase
					// two.
					this.photonView.RPC("ClientExecuteBeamAttack", PhotonTargets.Others, Array.Empty<object>());
					yield return this.ExecuteBeamAttack();
				}
				else if (randomNum < 0.8f)
				{
					this.FlagFlightAIToFaceTarget = true;
					yield return longWait;
					yield return normalWait;
					// The current counter is sent before it is advanced, so every client assigns
					// the same 12 projectile IDs.
					this.photonView.RPC("ClientProjAttackTimed", PhotonTargets.Others, new object[]
					{
						PLServer.Instance.ServerProjIDCounter
					});
					yield return base.StartCoroutine(this.ProjAttackTimed(PLServer.Instance.ServerProjIDCounter));
					// A volley consumes exactly 12 IDs (3 rounds of 4), so advancing by 12 keeps
					// the next volley from reusing them.
					PLServer.Instance.ServerProjIDCounter += 12;
					yield return normalWait;
				}
				else
				{
					yield return longWait;
				}
				// After any branch the face flag is cleared and 3 seconds pass before the next
				// roll.
				this.FlagFlightAIToFaceTarget = false;
				yield return longWait;
			}
			else
			{
				yield return normalWait;
			}
		}
		yield break;
	}

	public override void AboutToBeDestroyed()
	{
		base.AboutToBeDestroyed();
		// The explosion sound plays only when the hull is at or near zero at removal.
		if (this.MyStats.HullCurrent <= 0.01f)
		{
			PLMusic.PostEvent("play_abyss_boss_ship_explosion", null);
		}
	}

	[PunRPC]
	public void CancelledAttack()
	{
		PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, false);
		PLMusic.PostEvent("play_abyss_growl_dmg_2", this.Exterior);
	}

	[PunRPC]
	public void ClientExecuteBeamAttack()
	{
		base.StartCoroutine(this.ExecuteBeamAttack());
	}

	[PunRPC]
	public void WindupBeamAttack()
	{
		PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attacktwo_windup", this.Exterior);
	}

	[PunRPC]
	public void ClientProjAttackTimed(int currentEnergyProjCounter)
	{
		base.StartCoroutine(this.ProjAttackTimed(currentEnergyProjCounter));
	}

	public override string GetShipShortDesc()
	{
		return "The First Sentinel";
	}

	protected override void Start()
	{
		base.Start();
		this.ShipName = "The Warden";
		// Start assigns fixed identity and flight settings, builds the per-segment tables and
		// starts the attack loop.
		this.MyFlightAI.GoToTargetObject_MinDistToFly = 10f;
		this.FactionID = 6;
		this.OrbitTargetObject = new GameObject("OrbitTargetObject");
		this.m_ConsiderBoostActions = false;
		this.IsDrone = true;
		this.DropScrap = false;
		this.Flag_FlyToObjectPriorityInCombat = true;
		this.MinDistToActivate_FlyToObjectPriority = 0f;
		this.EmissiveMaterials_PerPart = new Material[this.EelParts.Length];
		this.EmissiveMaterials_PerPart_InitialEmissionColor = new Color[this.EelParts.Length];
		// These tables have one entry fewer than EelParts: entry i belongs to the link between
		// part i and part i+1, and the head EelParts[0] has no PLAbyssBossPart. EelParts therefore
		// needs at least one element, or these sizes go negative.
		this.EelParts_LocalOffsetFromPrev = new Vector3[this.EelParts.Length - 1];
		this.BossParts = new PLAbyssBossPart[this.EelParts.Length - 1];
		for (int i = 0; i < this.EelParts.Length - 1; i++)
		{
			// The next part's position is stored in this part's local space, so
			// GetTargetPosAndRotForPart can rebuild it later, however part i has moved.
			this.EelParts_LocalOffsetFromPrev[i] = this.EelParts[i].InverseTransformPoint(this.EelParts[i + 1].transform.position);
			this.BossParts[i] = this.EelParts[i + 1].gameObject.GetComponent<PLAbyssBossPart>();
			this.BossParts[i].MyBoss = this;
			this.BossParts[i].MyBossPartIndex = i;
		}
		for (int j = 0; j < this.EelParts.Length; j++)
		{
			// Parts 1, 3, 7 and 14 take their emissive material from slot 2, and all others from
			// slot 1.
			if (j != 1 && j != 3 && j != 7 && j != 14)
			{
				this.EmissiveMaterials_PerPart[j] = this.EelParts[j].GetComponent<Renderer>().materials[1];
			}
			else
			{
				this.EmissiveMaterials_PerPart[j] = this.EelParts[j].GetComponent<Renderer>().materials[2];
			}
			// The starting emission colour is cached as the base of the pulse applied in Update.
			this.EmissiveMaterials_PerPart_InitialEmissionColor[j] = this.EmissiveMaterials_PerPart[j].GetColor("_EmissionColor");
		}
		this.BeamStartEmm = this.BeamStart.emission;
		this.BeamEndEmm = this.BeamEnd.emission;
		base.StartCoroutine(this.TimedRoutine());
		this.FireModeVisuals_Emm = new ParticleSystem.EmissionModule[this.FireModeVisuals.Length];
		for (int k = 0; k < this.FireModeVisuals.Length; k++)
		{
			this.FireModeVisuals_Emm[k] = this.FireModeVisuals[k].emission;
			// Index 0 keeps its own shape setting, while later systems emit from their own mesh
			// renderer.
			if (k > 0)
			{
				ParticleSystem.ShapeModule shape = this.FireModeVisuals[k].shape;
				shape.meshRenderer = this.FireModeVisuals[k].GetComponent<MeshRenderer>();
			}
		}
		// Every ordered pair is passed, so each pair of segment colliders is told to ignore the
		// other twice, and segments never push against each other.
		for (int l = 0; l < this.EelParts.Length; l++)
		{
			for (int m = 0; m < this.EelParts.Length; m++)
			{
				if (l != m)
				{
					Physics.IgnoreCollision(this.EelParts[l].GetComponent<Collider>(), this.EelParts[m].GetComponent<Collider>());
				}
			}
		}
		this.BeamStartSFX = this.Exterior.AddComponent<PLSpaceSimpleFXControl>();
		this.BeamStartSFX.Event = "sx_ship_enemy_keeper_mainbeam";
		// Both beam start sound controls begin disabled.
		this.BeamStartSFX.SFXEnabled = false;
		this.BeamStartSFX2 = this.EelParts[0].gameObject.AddComponent<PLSpaceSimpleFXControl>();
		this.BeamStartSFX2.Event = "sx_ship_enemy_keeper_mainbeam";
		this.BeamStartSFX2.SFXEnabled = false;
	}

	public bool GetTargetPosAndRotForPart(int i, ref Vector3 TargetPos, ref Quaternion TargetRot)
	{
		// The target is where part i+1 should sit: the stored offset put back into world space
		// from part i's current transform. The rotation faces from that point back toward part i,
		// keeping part i's up. Valid i runs from 0 to EelParts.Length - 2, and the result is
		// always true.
		TargetPos = this.EelParts[i].TransformPoint(this.EelParts_LocalOffsetFromPrev[i]);
		TargetRot = Quaternion.LookRotation((this.EelParts[i].position - TargetPos).normalized, this.EelParts[i].up);
		return true;
	}

	protected override bool ShouldShowBossUI()
	{
		// The ship control's enabled state tracks activation in Update, so the boss bar shows only
		// once the boss is active and chasing the player ship.
		return this.MyShipControl.enabled && this.TargetShip == PLEncounterManager.Instance.PlayerShip;
	}

	private void CreateSubSpawn()
	{
		if (PLAbyssLevelManager.Instance == null)
		{
			return;
		}
		Transform transform = this.EelParts[UnityEngine.Random.Range(0, this.EelParts.Length)];
		// The fighter spawns at the level manager's fixed transform with a default rotation, and
		// it is tracked so Update can cap the live count at two.
		PLShipInfoBase playerShip = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_ABYSS_FIGHTER, null, PLAbyssLevelManager.Instance.AbyssBossSubSpawnTransform.position, default(Quaternion));
		this.SubSpawns.Add(playerShip);
	}

	public override void Update()
	{
		base.Update();
		// The beam sound toggles below run before the activation check, so an inactive boss still
		// silences its beam.
		this.MyShipControl.enabled = (this.MyActivatorVolume != null && this.MyActivatorVolume.GetHasBeenTriggered());
		this.BeamSFX.SFXEnabled = this.BeamAttackRoot.activeSelf;
		this.BeamSFXAlt.SFXEnabled = this.BeamAttackRoot.activeSelf;
		this.BeamSFX3.SFXEnabled = this.BeamAttackRoot.activeSelf;
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			return;
		}
		if (PLAbyssShipInfo.Instance != null)
		{
			PLAbyssShipInfo.Instance.LastTimeFlaggedForMaxPressure = Time.time;
		}
		if (this.OrbitTargetObject != null)
		{
			// The orbit point circles 40 units above the room centre at 15 degrees per second, a
			// full turn every 24 s. At t = 6 s the angle is 90 degrees, forward becomes +x, and
			// the point is centre + (140, 40, 0).
			Vector3 vector = this.RoomCenterPos + Vector3.up * 40f;
			vector += Quaternion.Euler(0f, Time.time * 15f, 0f) * Vector3.forward * this.RoomCenterOrbitRange;
			this.OrbitTargetObject.transform.position = vector;
		}
		if (PLAbyssShipInfo.EMPIsActive())
		{
			// EMP forces the default mode on every client each frame, which cancels fire mode
			// locally.
			this.AttackMode = EAbyssBossAttackMode.DEFAULT;
		}
		if (this.OrbitTargetObject != null && this.AttackMode != EAbyssBossAttackMode.FIRE && !this.FlagFlightAIToFaceTarget)
		{
			this.MyFlightAI.TargetObjectToFlyTo = this.OrbitTargetObject;
			this.Flag_FlyToObjectPriorityInCombat = true;
		}
		else
		{
			this.MyFlightAI.TargetObjectToFlyTo = null;
			this.Flag_FlyToObjectPriorityInCombat = false;
		}
		if (this.AttackMode == EAbyssBossAttackMode.FIRE)
		{
			this.MyShipControl.ResetCollisionAvoidanceVectorSmoothed();
		}
		for (int i = 0; i < this.FireModeVisuals_Emm.Length; i++)
		{
			// Fire emitters run only in FIRE mode, and their sound plays only on parts whose index
			// is a multiple of 15, bounded by the BossParts length.
			this.FireModeVisuals_Emm[i].enabled = (this.AttackMode == EAbyssBossAttackMode.FIRE);
			if (this.BossParts.Length > i)
			{
				this.BossParts[i].FireSFX.SFXEnabled = (i % 15 == 0 && this.FireModeVisuals_Emm[i].enabled);
			}
		}
		for (int j = 0; j < this.EmissiveMaterials_PerPart.Length; j++)
		{
			// t swings between 0 and 1 with a phase lag of 0.7 rad per part, so a glow wave runs
			// along the body, fading between the initial colour and 100 times it.
			float t = 0.5f + Mathf.Sin(4f * Time.time - (float)j * 0.7f) * 0.5f;
			if (this.EmissiveMaterials_PerPart[j] != null)
			{
				this.EmissiveMaterials_PerPart[j].SetColor("_EmissionColor", Color.Lerp(this.EmissiveMaterials_PerPart_InitialEmissionColor[j], this.EmissiveMaterials_PerPart_InitialEmissionColor[j] * 100f, t));
			}
		}
		// Every 7 seconds the master drops destroyed entries, adds at most one fighter while fewer
		// than two live in SPAWNS mode, and points every fighter at the player ship.
		if (PhotonNetwork.isMasterClient && Time.time - this.LastSubSpawnTime > 7f)
		{
			this.LastSubSpawnTime = Time.time;
			this.SubSpawns.RemoveAll((PLShipInfoBase item) => item == null);
			if (this.SubSpawns.Count < 2 && this.AttackMode == EAbyssBossAttackMode.SPAWNS)
			{
				this.CreateSubSpawn();
			}
			foreach (PLShipInfoBase plshipInfoBase in this.SubSpawns)
			{
				if (plshipInfoBase != null)
				{
					plshipInfoBase.TargetShip = PLEncounterManager.Instance.PlayerShip;
				}
			}
		}
		if (this.MyVolume != null)
		{
			// The fog volume's boost eases toward 1 in fire mode and back toward 0.2 otherwise,
			// with a lerp step that scales with frame time.
			if (this.AttackMode == EAbyssBossAttackMode.FIRE)
			{
				this.MyVolume.Temp_Boost = Mathf.Lerp(this.MyVolume.Temp_Boost, 1f, Time.deltaTime * 0.45f);
			}
			else
			{
				this.MyVolume.Temp_Boost = Mathf.Lerp(this.MyVolume.Temp_Boost, 0.2f, Time.deltaTime * 0.2f);
			}
		}
		if (this.BeamAttackRoot.activeSelf)
		{
			float num = 10000f;
			RaycastHit raycastHit;
			Ray ray = new Ray(this.BeamAttackRoot.transform.position, this.BeamAttackRoot.transform.forward);
			// The beam length is the distance to the first hit on layer mask 1 within 10000 units,
			// or 10000 when nothing is hit. The geometry sits at half that length with its y scale
			// equal to half the length, and the end effect sits at the hit point.
			if (Physics.Raycast(ray, out raycastHit, 10000f, 1))
			{
				num = Vector3.Distance(this.BeamAttackRoot.transform.position, raycastHit.point);
			}
			this.BeamSFX.MaxDist = num;
			this.BeamSFXAlt.MaxDist = num;
			this.BeamSFX3.MaxDist = num;
			this.BeamGeometryTransform.localPosition = Vector3.forward * num * 0.5f;
			this.BeamGeometryTransform.localScale = new Vector3(this.BeamGeometryTransform.localScale.x, num * 0.5f, this.BeamGeometryTransform.localScale.z);
			this.BeamEnd.transform.position = this.BeamAttackRoot.transform.position + this.BeamAttackRoot.transform.forward * num;
			// Damage is checked at most every 0.2 s, and only on the master, with a thin sphere
			// cast; 320 per tick gives at most 1600 damage a second to whatever ship is hit.
			if (PhotonNetwork.isMasterClient && Time.time - this.LastBeamDmgCalculatedTime > 0.2f)
			{
				this.LastBeamDmgCalculatedTime = Time.time;
				if (Physics.SphereCast(ray, 0.2f, out raycastHit, num, 524288))
				{
					PLShipInfoBase componentInParent = raycastHit.collider.GetComponentInParent<PLShipInfoBase>();
					if (componentInParent != null)
					{
						PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[]
						{
							componentInParent.ShipID,
							320f,
							false,
							4,
							1f,
							-1,
							this.ShipID,
							-1
						});
					}
				}
			}
		}
		this.BeamStartEmm.enabled = this.BeamAttackRoot.activeSelf;
		this.BeamEndEmm.enabled = this.BeamAttackRoot.activeSelf;
		this.BeamEndLight.enabled = this.BeamAttackRoot.activeSelf;
		this.BeamStartLight.enabled = this.BeamAttackRoot.activeSelf;
		// The head sways about its local y axis on a sine curve, with the sway scaled by throttle
		// clamped to 0.3 to 1.
		this.EelParts[0].transform.localRotation *= Quaternion.Euler(0f, Mathf.Sin(Time.time * 2f) * 16f * Time.deltaTime * Mathf.Clamp(Mathf.Abs(this.MyShipControl.Throttle), 0.3f, 1f), 0f);
	}

	private IEnumerator ExecuteBeamAttack()
	{
		// This coroutine runs on every client; a non-master stops after the windup and waits for
		// the master's Part2 or CancelledAttack RPC.
		this.LastAttackStartTime = Time.time;
		PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, true);
		PLGlobal.SafeGameObjectSetActive(this.BeamAttackRoot, false);
		PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attacktwo_windup", this.Exterior);
		yield return new WaitForSeconds(3.2f);
		if (PhotonNetwork.isMasterClient)
		{
			if (!PLAbyssShipInfo.EMPIsActive())
			{
				this.photonView.RPC("StartExecuteBeamAttack_Part2", PhotonTargets.Others, Array.Empty<object>());
				yield return this.ExecuteBeamAttack_Part2();
			}
			else
			{
				this.photonView.RPC("CancelledAttack", PhotonTargets.All, Array.Empty<object>());
			}
		}
		yield break;
	}

	[PunRPC]
	private void StartExecuteBeamAttack_Part2()
	{
		base.StartCoroutine(this.ExecuteBeamAttack_Part2());
	}

	private IEnumerator ExecuteBeamAttack_Part2()
	{
		// The beam stays live for 6 seconds, so a full beam attack lasts about 9.2 seconds from
		// the start of the windup.
		PLGlobal.SafeGameObjectSetActive(this.BeamAttackRoot, true);
		PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attackone_beam", this.Exterior);
		yield return new WaitForSeconds(6f);
		PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, false);
		PLGlobal.SafeGameObjectSetActive(this.BeamAttackRoot, false);
		yield break;
	}

	public override void OnCalculateStatsFinal(PLShipStats inStats)
	{
		base.OnCalculateStatsFinal(inStats);
		// EMP adjustment runs before the multipliers, which compound with each other. For example,
		// FIRE mode while facing the target gives thrust ×4 × 0.4 = 1.6 and inertia thrust ×4 ×
		// 1.25 = 5.
		PLAbyssShipInfo.UpdateShipStatsBasedOnEMP(inStats);
		inStats.HullArmor *= 2.5f;
		if (this.AttackMode == EAbyssBossAttackMode.FIRE)
		{
			inStats.ThrustOutputCurrent *= 4f;
			inStats.InertiaThrustOutputCurrent *= 4f;
		}
		else
		{
			inStats.ThrustOutputCurrent *= 2.5f;
			inStats.InertiaThrustOutputCurrent *= 1.5f;
		}
		if (this.FlagFlightAIToFaceTarget)
		{
			inStats.ManeuverThrustOutputCurrent *= 0.4f;
			inStats.ThrustOutputCurrent *= 0.4f;
			inStats.InertiaThrustOutputCurrent *= 1.25f;
		}
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			// Until the boss is triggered its EM signature is zeroed; once active it is cut to
			// 30%.
			inStats.EMSignature = 0f;
			return;
		}
		inStats.EMSignature *= 0.3f;
	}

	public override void OnCollisionWithAnotherShip(PLShipInfoBase otherShip)
	{
		base.OnCollisionWithAnotherShip(otherShip);
		// One timer covers all ships, so at most one 900-damage hit is sent every 0.2 s, and only
		// during FIRE mode.
		if (Time.time - this.LastCollisionDamageCausedTime > 0.2f && this.AttackMode == EAbyssBossAttackMode.FIRE)
		{
			this.LastCollisionDamageCausedTime = Time.time;
			PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[]
			{
				otherShip.ShipID,
				900f,
				false,
				10,
				1f,
				-1,
				this.ShipID,
				-1
			});
		}
	}

	private IEnumerator ProjAttackTimed(int currentEnergyProjCounter)
	{
		if (this.TargetShip != null)
		{
			// A single random spin is shared by every projectile in the volley.
			Vector3 vector = UnityEngine.Random.insideUnitSphere * 60f;
			Transform baseTransform = this.Exterior.transform;
			Vector3 forward = baseTransform.forward;
			Vector3[] array = new Vector3[]
			{
				Vector3.Cross(forward, baseTransform.up),
				Vector3.Cross(forward, -baseTransform.up),
				Vector3.Cross(forward, baseTransform.forward),
				Vector3.Cross(forward, -baseTransform.forward)
			};
			float num = 0f;
			// Three rounds of the four offset directions each spawn projectiles 8 units from the
			// hull, with the pattern turned 36 degrees about forward every 0.2 s. With a counter
			// of 100, the IDs run from 100 to 111.
			for (int i = 0; i < 3; i++)
			{
				foreach (Vector3 vector2 in array)
				{
					Vector3 vector3 = Quaternion.AngleAxis(num, forward) * vector2;
					GameObject projObject = UnityEngine.Object.Instantiate<GameObject>(this.EnergyProjPrefab, baseTransform.position + vector3 * 8f, baseTransform.rotation);
					projObject.SetActive(true);
					PLCurvedProjectile component = projObject.GetComponent<PLCurvedProjectile>();
					float num2 = 220f;
					// Projectiles leave at 220 forward plus a random scatter, wider when a bot
					// pilots the player ship: radius 25 instead of 16.
					Vector3 vector4 = UnityEngine.Random.insideUnitSphere * ((this.PlayerShip_IsPilotedByAI() ? 25f : 16f));
					component.GetComponent<Rigidbody>().velocity = forward * num2 + vector4;
					component.ProjID = currentEnergyProjCounter;
					int num3 = currentEnergyProjCounter;
					currentEnergyProjCounter = num3 + 1;
					component.Damage = 400f;
					component.MaxLifetime = 20f;
					component.OwnerShipID = this.ShipID;
					component.TurretID = -1;
					component.MyDamageType = EDamageType.E_ENERGY;
					component.ForwardForce *= 5f;
					component.AngVel = vector;
					PLServer.Instance.m_ActiveProjectiles.Add(component);
				}
				yield return new WaitForSeconds(0.2f);
				num += 36f;
			}
		}
		yield break;
	}

	private bool PlayerShip_IsPilotedByAI()
	{
		// The result is true only when a controller ID exists, resolves to a player, and that
		// player is a bot; every other case gives false.
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			int currentShipControllerPlayerID = PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID();
			if (currentShipControllerPlayerID != -1)
			{
				PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(currentShipControllerPlayerID);
				if (playerFromPlayerID != null)
				{
					return playerFromPlayerID.IsBot;
				}
			}
		}
		return false;
	}

	public PLAbyssBoss()
	{
	}

	/// <summary>
	/// Gates damage, control, stats and the attack loop; a null value is treated as never
	/// triggered.
	/// </summary>
	public PLGameObjectActivatorVolume MyActivatorVolume;

	public Transform[] EelParts;

	private PLAbyssBossPart[] BossParts;

	public GameObject EnergyProjPrefab;

	/// <summary>
	/// Chosen by the master in TimedRoutine and replicated through OnPhotonSerializeView.
	/// </summary>
	public EAbyssBossAttackMode AttackMode;

	public GameObject SpawnExplosionPrefab;

	public Transform BeamGeometryTransform;

	public MeshRenderer BeamRenderer;

	public GameObject BeamAttackRoot;

	public GameObject BeamWindUpRoot;

	public ParticleSystem BeamEnd;

	public ParticleSystem BeamStart;

	public Light BeamEndLight;

	public Light BeamStartLight;

	public PLBeamSFX BeamSFX;

	public PLBeamSFX BeamSFXAlt;

	public PLBeamSFX BeamSFX3;

	private float LastAttackStartTime;

	private ParticleSystem.EmissionModule BeamStartEmm;

	private ParticleSystem.EmissionModule BeamEndEmm;

	private float LastBeamDmgCalculatedTime;

	public GameObject SubSpawnPrefab;

	/// <summary>
	/// May still hold destroyed ships until the next 7-second prune in Update.
	/// </summary>
	private List<PLShipInfoBase> SubSpawns = new List<PLShipInfoBase>();

	public ParticleSystem[] FireModeVisuals;

	/// <summary>
	/// Parallel to FireModeVisuals and filled in Start.
	/// </summary>
	public ParticleSystem.EmissionModule[] FireModeVisuals_Emm;

	public PLAbyssFogVolume MyVolume;

	/// <summary>
	/// The world-space centre of the orbit that the boss circles while idle.
	/// </summary>
	private Vector3 RoomCenterPos = new Vector3(-77f, -1975f, -6f);

	private float RoomCenterOrbitRange = 140f;

	private PLSpaceSimpleFXControl BeamStartSFX;

	private PLSpaceSimpleFXControl BeamStartSFX2;

	private GameObject OrbitTargetObject;

	private Material[] EmissiveMaterials_PerPart;

	private Color[] EmissiveMaterials_PerPart_InitialEmissionColor;

	private float LastSubSpawnTime;

	/// <summary>
	/// Entry i holds part i+1's position in part i's local space, as captured in Start.
	/// </summary>
	private Vector3[] EelParts_LocalOffsetFromPrev;

	public float TEMP_PartForceMultiplier = 1f;

	public float TEMP_PartAngForceMultiplier = 1f;

	private float LastCollisionDamageCausedTime;
}
