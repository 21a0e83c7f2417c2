/*
 * Runs a stationary lava boss that stays dormant and takes no damage until its activator volume
 * triggers, then fires expanding shockwave rings aimed at the player ship. The master client's
 * TimedAttacks coroutine picks attack patterns, sets the source-ring spin speeds and sends the
 * TriggerShockwave RPC to every client. Those speeds reach other clients through
 * OnPhotonSerializeView. Update on each client steers the two source rings, grows every live ring
 * and lets one chosen client report ring hits through server RPCs. Destruction is delayed:
 * DestroySelf only raises a flag, and Update plays explosions for 12 seconds before calling the
 * base destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLAbyssLavaBoss : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		// Slot limits must be set before the default components below are added, so each one has a
		// slot to go into.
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
		this.DragMultiplier *= 2f;

		// Only the master client adds the default loadout, so the components are not created once
		// per client.
		if (this.ShouldCreateDefaultComponents && PhotonNetwork.isMasterClient)
		{
			this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_DESTROYER_HULL, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, 12), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 8), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override string GetShipShortDesc()
	{
		return "Ruined Machine";
	}

	protected override void Start()
	{
		base.Start();
		this.ShipName = "The Excavator";
		this.FactionID = 6;
		this.IsDrone = true;
		this.DropScrap = false;
		// Every Start step below runs on each client, so each machine runs its own TimedAttacks
		// coroutine and builds its own emitter lights.
		this.m_Collider = this.Exterior.GetComponentInChildren<SphereCollider>();
		StartCoroutine(this.TimedAttacks());

		// Each ring gets 24 red point lights laid on a circle of radius 13 in the ring's local XY
		// plane; TriggerShockwave flashes them and Update fades them.
		int lightFidelity = 24;
		Emitter1Lights = new Light[lightFidelity];
		Emitter2Lights = new Light[lightFidelity];
		for (int i = 0; i < this.Emitter1Lights.Length; i++)
		{
			GameObject lightObj = new GameObject("EmmLight", typeof(Light));
			this.Emitter1Lights[i] = lightObj.GetComponent<Light>();
			Light light = this.Emitter1Lights[i];
			light.type = LightType.Point;
			light.range = 30.0f;
			light.color = Color.red;
			this.Emitter1Lights[i].transform.SetParent(this.ShockwaveSourceRing1.transform, false);

			// The angle step divides by Length + 1, i.e. by 25: light 5 sits at 5/25 * 360 = 72
			// degrees and the last light, 23, at 331.2 degrees.
			float distAlongRing = ((float)i / (float)(this.Emitter1Lights.Length + 1));
			this.Emitter1Lights[i].transform.localPosition = Quaternion.Euler(0.0f, 0.0f, distAlongRing * 360.0f) * Vector3.up * 13.0f;
		}
		for (int i = 0; i < this.Emitter2Lights.Length; i++)
		{
			GameObject lightObj = new GameObject("EmmLight", typeof(Light));
			this.Emitter2Lights[i] = lightObj.GetComponent<Light>();
			Light light = this.Emitter2Lights[i];
			light.type = LightType.Point;
			light.range = 30.0f;
			light.color = Color.red;
			this.Emitter2Lights[i].transform.SetParent(this.ShockwaveSourceRing2.transform, false);

			float distAlongRing = ((float)i / (float)(this.Emitter2Lights.Length + 1));
			this.Emitter2Lights[i].transform.localPosition = Quaternion.Euler(0.0f, 0.0f, distAlongRing * 360.0f) * Vector3.up * 13.0f;
		}
	}

	private Quaternion GetCurrentShockwaveRotation()
	{
		// The 90-degree yaw offset is the same one Update adds to its aim rotation.
		return this.ShockwaveAttackPS.transform.rotation * Quaternion.Euler(0, 90, 0);
	}

	protected override bool ShouldShowBossUI()
	{
		return this.MyShipControl.enabled && this.TargetShip == PLEncounterManager.Instance.PlayerShip;
	}

	/// <summary>
	/// Master-only attack loop; every shockwave is sent as an RPC so all clients spawn it, and the
	/// ring speeds set here are streamed to the other clients.
	/// </summary>
	private IEnumerator TimedAttacks()
	{
		WaitForSeconds VerySmallTiming = new WaitForSeconds(0.6f);
		WaitForSeconds SmallTiming = new WaitForSeconds(1.2f);

		WaitForSeconds VerySmallTimingEnhanced = new WaitForSeconds(0.8f);
		WaitForSeconds SmallTimingEnhanced = new WaitForSeconds(1.0f);

		bool enhancedAttacks = false;

		while (Application.isPlaying)
		{
			// While dormant, missing its activator or already destroyed, the loop only polls once
			// a second.
			if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered() || this.HasBeenDestroyed)
			{
				yield return SmallTimingEnhanced;
				continue;
			}

			if (this.MyStats.HullMax > 0.0f)
			{
				// Below 66% hull the boss enters the enhanced phase, e.g. 600 of 1000 hull gives
				// 0.6 and turns it on.
				enhancedAttacks = ((this.MyStats.HullCurrent / this.MyStats.HullMax) < 0.66f);
			}

			// The comparison is by reference, so the swap happens once; after that SmallTiming is
			// 1.0 s and VerySmallTiming 0.8 s, even if hull later rises back above 66%.
			if (enhancedAttacks && SmallTiming != SmallTimingEnhanced)
			{
				SmallTiming = SmallTimingEnhanced;
				VerySmallTiming = VerySmallTimingEnhanced;
			}

			// Patterns by roll: below 0.33, three shots; 0.33 to 0.45 in the enhanced phase, seven
			// rapid shots; otherwise below 0.6, 0.75 and 0.9, two shots each with different ring
			// spins; anything higher, three shots with the first one immediate. Outside the
			// enhanced phase, rolls from 0.33 to 0.45 fall through to the 0.6 branch.
			if (PhotonNetwork.isMasterClient && TargetShip != null)
			{
				float rnd = UnityEngine.Random.value;
				if (rnd < 0.33f)
				{
					this.SourceRingSpeedX = 10.0f;
					this.SourceRingSpeedZ = 10.0f;
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
				}
				else if (rnd < 0.45f && enhancedAttacks)
				{
					this.SourceRingSpeedX = 50.0f;
					this.SourceRingSpeedY = 50.0f;
					this.SourceRingSpeedZ = 50.0f;
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
				}
				else if (rnd < 0.6f)
				{
					this.SourceRingSpeedX = 50.0f;
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
				}
				else if (rnd < 0.75f)
				{
					this.SourceRingSpeedY = 50.0f;
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
				}
				else if (rnd < 0.9f)
				{
					this.SourceRingSpeedX = 20.0f;
					this.SourceRingSpeedZ = 30.0f;
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return SmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
				}
				else
				{
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
					yield return VerySmallTiming;
					base.photonView.RPC("TriggerShockwave", PhotonTargets.All, new object[] { enhancedAttacks });
				}
			}
			// Back to idle spin: no X/Y wobble and a slow Z drift; SourceRingSpeedZ starts at the
			// same value of 1.
			this.SourceRingSpeedX = 0.0f;
			this.SourceRingSpeedY = 0.0f;
			this.SourceRingSpeedZ = 1.0f;
			yield return (UnityEngine.Random.value < 0.5f ? SmallTiming : VerySmallTiming);
		}
		yield break;
	}

	public void SetShockwaveStartRotation(Quaternion startRotation)
	{
		// Both particle systems get the same start rotation so their particles stay aligned.
		var main1 = this.ShockwaveAttackPS.main;
		var main2 = this.ShockwaveAttackPSMesh.main;
		var euler = startRotation.eulerAngles;
		main1.startRotationXMultiplier = 1.0f;
		main1.startRotationYMultiplier = 1.0f;
		main1.startRotationZMultiplier = 1.0f;
		// Particle start rotation is given in radians, so the Euler degrees are converted; e.g. 90
		// degrees becomes about 1.571.
		main1.startRotationX = euler.x * Mathf.Deg2Rad;
		main1.startRotationY = euler.y * Mathf.Deg2Rad;
		main1.startRotationZ = euler.z * Mathf.Deg2Rad;

		main2.startRotationXMultiplier = 1.0f;
		main2.startRotationYMultiplier = 1.0f;
		main2.startRotationZMultiplier = 1.0f;
		main2.startRotationX = euler.x * Mathf.Deg2Rad;
		main2.startRotationY = euler.y * Mathf.Deg2Rad;
		main2.startRotationZ = euler.z * Mathf.Deg2Rad;
	}

	public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// Before the activator triggers, or without an activator, all damage is ignored and 0 is
		// returned.
		if (this.MyActivatorVolume == null || this.MyActivatorVolume.GetHasBeenTriggered() == false)
		{
			return 0.0f;
		}
		return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
	}

	public override void AboutToBeDestroyed()
	{
		base.AboutToBeDestroyed();
		// Every live shockwave and its sound object is destroyed here, because Update only cleans
		// up rings while an attack was recent.
		foreach (ShockwaveFX fx in ShockwaveSFXs)
		{
			GameObject.Destroy(fx.Root.gameObject);
			GameObject.Destroy(fx.SFXRoot.gameObject);
		}
		ShockwaveSFXs.Clear();
	}

	/// <summary>
	/// Runs on every client; the stamp below keeps Update's ring processing going for 12 seconds
	/// after each shot.
	/// </summary>
	[PunRPC]
	private void TriggerShockwave(bool strong)
	{
		LastShockwaveAttackTime = Time.time;
		
		GameObject shockwave;
		shockwave = GameObject.Instantiate(this.ShockwavePrefab, this.Exterior.transform.position, this.ShockwaveSourceRing1.rotation);
		shockwave.SetActive(true);

		GameObject sfxRoot = new GameObject("SFXRoot");
		PLMusic.PostEvent("play_lava_ring_ambient", sfxRoot);
		PLMusic.RegisterAkGameObjForExternalSpaceListener(sfxRoot);
		// Position and rotation are saved at spawn, so a ring keeps its own plane after the source
		// ring turns away.
		ShockwaveSFXs.Add(new ShockwaveFX()
		{
			Root = shockwave.transform,
			Position = Exterior.transform.position,
			Rotation = ShockwaveSourceRing1.rotation,
			SFXRoot = sfxRoot.transform
		});

		for (int i = 0; i < this.Emitter1Lights.Length; i++)
		{
			this.Emitter1Lights[i].intensity = 80.0f;
		}

		// Strong shots, sent during the enhanced phase, add a second ring from
		// ShockwaveSourceRing2 and flash its lights as well.
		if (strong)
		{
			shockwave = GameObject.Instantiate(this.ShockwavePrefab, this.Exterior.transform.position, this.ShockwaveSourceRing2.rotation);
			shockwave.SetActive(true); 

			sfxRoot = new GameObject("SFXRoot");
			PLMusic.PostEvent("play_lava_ring_ambient", sfxRoot);
			PLMusic.RegisterAkGameObjForExternalSpaceListener(sfxRoot);
			ShockwaveSFXs.Add(new ShockwaveFX()
			{
				Root = shockwave.transform,
				Position = Exterior.transform.position,
				Rotation = ShockwaveSourceRing2.rotation,
				SFXRoot = sfxRoot.transform
			});

			for (int i = 0; i < this.Emitter2Lights.Length; i++)
			{
				this.Emitter2Lights[i].intensity = 80.0f;
			}
		}
		
		// Play shockwave SFX.
		PLMusic.PostEvent("play_lava_ring_fire", this.Exterior.gameObject);
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// Armor is multiplied 100 times on top of the base stats.
		inStats.HullArmor *= 100.0f;

		// While dormant the boss is invisible to EM sensors and cannot detect anything; once
		// triggered, or without an activator, only its signature is cut to a tenth.
		if (this.MyActivatorVolume != null && this.MyActivatorVolume.GetHasBeenTriggered() == false)
		{
			inStats.EMSignature = 0.0f;
			inStats.EMDetection = 0.0f;
		}
		else
		{
			inStats.EMSignature *= 0.1f;
		}
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);

		// The reads must follow the order of the writes: three ring speeds, then the destroyed
		// flag.
		if (stream.isWriting)
		{
			stream.SendNext(SourceRingSpeedX);
			stream.SendNext(SourceRingSpeedY);
			stream.SendNext(SourceRingSpeedZ);
			stream.SendNext(HasBeenDestroyed);
		}
		else
		{
			this.SourceRingSpeedX = (float)stream.ReceiveNext();
			this.SourceRingSpeedY = (float)stream.ReceiveNext();
			this.SourceRingSpeedZ = (float)stream.ReceiveNext();
			this.HasBeenDestroyed = (bool)stream.ReceiveNext();
		}
	}

	private void SpawnExplosionPart()
	{
		// Up to 10 tries: each picks a point on a sphere around the collider, with radius equal to
		// its largest bounds size, and casts a ray back toward the centre. The first hit spawns
		// one explosion there, parented to the hull and scaled 1 to 2.5 times, and stops the loop.
		for (int i = 0; i < 10; i++)
		{
			if (this.ExteriorCollider.enabled)
			{
				RaycastHit hit;
				Vector3 origin = this.ExteriorCollider.transform.position + (Mathf.Max(this.ExteriorCollider.bounds.size.x, this.ExteriorCollider.bounds.size.y, this.ExteriorCollider.bounds.size.z) * UnityEngine.Random.onUnitSphere);
				if (this.ExteriorCollider != null && this.ExteriorCollider.Raycast(new Ray(origin, (this.ExteriorCollider.transform.position - origin).normalized), out hit, 2000.0f))
				{
					GameObject misTraceMarker = UnityEngine.Object.Instantiate<GameObject>(Placeable_SmallExplosion, hit.point, UnityEngine.Random.rotation);
					misTraceMarker.transform.SetParent(this.ExteriorCollider.transform, true);
					misTraceMarker.transform.localScale = this.Placeable_SmallExplosion.transform.localScale * UnityEngine.Random.Range(1.0f, 2.5f);
					misTraceMarker.SetActive(true);
					break;
				}
			}
		}
	}

	public override void DestroySelf(PLShipInfoBase attackingShip)
	{
		// Destruction is only flagged here; Update plays the explosion sequence and calls the base
		// DestroySelf after 12 seconds.
		this.HasBeenDestroyed = true;
	}

	public override void Update()
	{
		base.Update();

		// Ship control, and through it the boss UI check, is on only while the boss is alive and
		// its activator has triggered.
		this.MyShipControl.enabled = !this.HasBeenDestroyed && (this.MyActivatorVolume != null ? this.MyActivatorVolume.GetHasBeenTriggered() : false);

		if (this.HasBeenDestroyed)
		{
			if (UnityEngine.Time.time - this.LastExplosionSpawnTime > 0.25f)
			{
				// The stamp is pushed up to 0.05 s into the future, so explosions come about every
				// 0.25 to 0.30 seconds.
				this.LastExplosionSpawnTime = UnityEngine.Time.time + (UnityEngine.Random.value * 0.05f * 1.0f);
				this.SpawnExplosionPart();
			}

			this.TimeHasBeenDestroyed += Time.deltaTime;

			this.ExteriorRigidbody.useGravity = true;

			// Destroy self after time passes.
			if (this.TimeHasBeenDestroyed > 12.0f)
			{
				// The flag is cleared before the base destruction runs, and the early return skips
				// the rest of this frame.
				this.HasBeenDestroyed = false;
				base.DestroySelf(null);
				return;
			}
		}

		// Nothing below runs while the boss is dormant, so rings do not move and shockwaves
		// neither grow nor deal damage.
		if (this.MyActivatorVolume == null || this.MyActivatorVolume.GetHasBeenTriggered() == false)
		{
			return;
		}

		var main = this.ShockwaveAttackPS.main;
		Quaternion targetRotation = Quaternion.identity;
		if (PLEncounterManager.Instance.PlayerShip != null && !this.HasBeenDestroyed)
		{
			Vector3 targetPos = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
			// Aim leads the player's motion: at distance 3000 with a start lifetime of 10,
			// travelTime is 300, so the aim point is the player's position plus velocity times
			// 300.
			float travelTime = (targetPos - this.Exterior.transform.position).magnitude / main.startLifetime.constant;
			targetRotation = Quaternion.LookRotation((targetPos + (PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity * travelTime) - this.Exterior.transform.position).normalized) * Quaternion.Euler(0, 90, 0);
		}
		
		// Move source rings around.
		this.SourceRingOffset.x = Mathf.Lerp(this.SourceRingOffset.x, 0, Time.deltaTime * 1.5f);
		// X and Y of the offset ease back toward 0 while the sine terms push them out by the ring
		// speeds; Z has no decay, so it grows by 5 * SourceRingSpeedZ every second.
		this.SourceRingOffset.y = Mathf.Lerp(this.SourceRingOffset.y, 0, Time.deltaTime * 1.5f);
		this.SourceRingOffset += new Vector3(Time.deltaTime * Mathf.Sin(Time.time) * SourceRingSpeedX * 2.0f, Time.deltaTime * Mathf.Sin(Time.time) * SourceRingSpeedY * 2.0f, Time.deltaTime * 5.0f * SourceRingSpeedZ);

		// Ring 1 eases toward the lead aim, bent by a fifth of the offset; the shockwaves take
		// their rotation from this ring.
		this.ShockwaveSourceRing1.rotation = Quaternion.Lerp(this.ShockwaveSourceRing1.rotation, targetRotation * Quaternion.Euler(this.SourceRingOffset * 0.2f), Time.deltaTime);

		// Phase 2 condition (second shockwave).
		if (this.MyStats.HullCurrent < this.MyStats.HullMax * 0.66f)
		{
			// In phase two, ring 2 follows at three times the rate with the full offset, so the
			// second ring of a strong shot points elsewhere; above 66% hull it stays locked to
			// ring 1.
			this.ShockwaveSourceRing2.rotation = Quaternion.Lerp(this.ShockwaveSourceRing2.rotation, this.ShockwaveSourceRing1.rotation * targetRotation * Quaternion.Euler(this.SourceRingOffset), Time.deltaTime * 3.0f);
		}
		else
		{
			this.ShockwaveSourceRing2.rotation = this.ShockwaveSourceRing1.rotation;
		}

		// Fade shockwave light emitter lights.
		for (int i = 0; i < this.Emitter1Lights.Length; i++)
		{
			// Lights set to 80 by TriggerShockwave lose a share of 4 * deltaTime of their
			// intensity each frame, e.g. about 6.7% per frame at 60 fps.
			this.Emitter1Lights[i].intensity = Mathf.Lerp(this.Emitter1Lights[i].intensity, 0.0f, Time.deltaTime * 4.0f);
		}
		for (int i = 0; i < this.Emitter2Lights.Length; i++)
		{
			this.Emitter2Lights[i].intensity = Mathf.Lerp(this.Emitter2Lights[i].intensity, 0.0f, Time.deltaTime * 4.0f);
		}
		
		// Only one client reports ring hits: the human piloting the player ship, or the master
		// client when the pilot is a bot or an unknown player, when no one pilots, when there is
		// no server, or when there is no player ship.
		bool shouldDamageClient = false;
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			if (PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID() != -1 && PLServer.Instance != null)
			{
				PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID());
				if (playerFromPlayerID == null || playerFromPlayerID.IsBot)
				{
					if (PhotonNetwork.isMasterClient)
					{
						shouldDamageClient = true;
					}
				}
				else if (PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					shouldDamageClient = true;
				}
			}
			else if (PhotonNetwork.isMasterClient)
			{
				shouldDamageClient = true;
			}
		}
		else if (PhotonNetwork.isMasterClient)
		{
			shouldDamageClient = true;
		}

		// Rings grow and age only inside the 12 seconds after the last shot.
		if (Time.time - this.LastShockwaveAttackTime < 12.0f)
		{
			foreach (ShockwaveFX fx in ShockwaveSFXs)
			{
				fx.Lifetime += Time.deltaTime;

				// Cleanup shockwaves.
				if (fx.Lifetime > 20.0f)
				{
					// Only one expired ring is removed per frame; the break is needed because
					// removing from a list during foreach throws.
					GameObject.Destroy(fx.Root.gameObject);
					GameObject.Destroy(fx.SFXRoot.gameObject);
					ShockwaveSFXs.Remove(fx);
					break;
				}
			}

			foreach (ShockwaveFX fx in ShockwaveSFXs)
			{
				Vector3 sfxNorm = (fx.Rotation * Vector3.forward).normalized;
				float time = 20.0f;
				// Rings reach full size in 20 seconds, or 15 below 66% hull; e.g. at Lifetime 10
				// of 20 the scale is 15500, and Lerp holds it at 30000 after that.
				if (MyStats.HullCurrent / MyStats.HullMax < 0.66f)
				{
					time = 15.0f;
				}
				float scale = Mathf.Lerp(1000.0f, 30000.0f, fx.Lifetime / time);
				fx.Root.localScale = Vector3.one * scale;

				// Distances are measured from the main camera unless the abyss player ship exists,
				// in which case its space location is used.
				Vector3 listenerPos = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
				PLAbyssShipInfo ai = PLAbyssShipInfo.Instance;
				if (ai != null)
				{
					listenerPos = ai.GetSpaceLoc();
				}
				Vector3 sfxToListener = listenerPos - fx.Position;
				float sfxDist = sfxToListener.magnitude;

				float particleScaleFactor = scale * ParticleToWorldDistScalar;

				// The direction to the listener is projected onto the ring's plane and scaled by
				// the ring radius, scale * ParticleToWorldDistScalar, giving the point on the ring
				// edge nearest the listener; at scale 1000 that radius is 420.
				Vector3 dynSfxPos = fx.Position + (Vector3.ProjectOnPlane((listenerPos - fx.Position).normalized, sfxNorm) * particleScaleFactor);
				fx.SFXRoot.position = dynSfxPos;

				// A hit needs the listener within about 5.7 degrees of the ring's plane (|cos| <
				// 0.1), and the ship's bounds within 1 unit of that edge point.
				if (!this.HasBeenDestroyed && ai != null && shouldDamageClient && Mathf.Abs(Vector3.Dot(sfxToListener.normalized, sfxNorm)) < 0.1f) // Debounce so there's no weird sounds.
				{
					Vector3 closestToShockwave = ai.ClosestPointOnBounds(dynSfxPos);
					float distToShockwave = (closestToShockwave - dynSfxPos).magnitude;

					if (distToShockwave < 1.0f)
					{
						PLShipInfoBase attackerShipInfo = ai as PLShipInfoBase;
						float dmg = 250.0f;

						// Apply damage on server.
						if (attackerShipInfo != null)
						{
							// Damage of 250 goes to all clients through the server's RPC and is
							// sent again on every frame that this check passes.
							PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[] { attackerShipInfo.ShipID, dmg, false, 2, 0.0f, -1, this.ShipID, -1 });
						}
						else
						{
							PLServer.Instance.photonView.RPC("ClientSpaceTargetTakeDamage", PhotonTargets.All, new object[] { ai.SpaceTargetID, dmg });
						}
					}
				}
			}
		}
	}

	public override void OnCalculateStatsFinal(PLShipStats inStats)
	{
		base.OnCalculateStatsFinal(inStats);
		// EMP effects from the abyss ship are applied after the base final stats.
		PLAbyssShipInfo.UpdateShipStatsBasedOnEMP(inStats);
	}

	/// <summary>
	/// Converts a ring's localScale into its radius in world units for the sound and hit point.
	/// </summary>
	public float ParticleToWorldDistScalar = 0.42f;
	private float SourceRingSpeedZ = 1.0f;
	public PLGameObjectActivatorVolume MyActivatorVolume;
	public PLAbyssBomb[] Bombs;
	public ParticleSystem ShockwaveAttackPS;
	public ParticleSystem ShockwaveAttackPSMesh;
	public Transform ShockwaveSourceRing1;
	public Transform ShockwaveSourceRing2;
	private SphereCollider m_Collider;
	private ParticleSystem.Particle[] ShockwaveParticles;
	private float SourceRingSpeedX;
	private float SourceRingSpeedY;
	private Vector3 SourceRingOffset;
	private Light[] Emitter1Lights;
	private Light[] Emitter2Lights;

	private float LastShockwaveAttackTime;
	private float LastShockwaveDamageCalculatedTime;

	public GameObject ShockwavePrefab;
	public GameObject Placeable_SmallExplosion;
	private float LastExplosionSpawnTime;
	private float TimeHasBeenDestroyed;

	/// <summary>
	/// Live shockwave rings, each owning its spawned object and sound object; only the Update
	/// cleanup and AboutToBeDestroyed destroy them.
	/// </summary>
	private List<ShockwaveFX> ShockwaveSFXs = new List<ShockwaveFX>();
	/// <summary>
	/// Per-ring record: the spawned objects, the spawn pose that fixes the ring's plane, and the
	/// age that drives its growth and removal.
	/// </summary>
	class ShockwaveFX
	{
		public Transform Root;
		public Transform SFXRoot;
		public Vector3 Position;
		public Quaternion Rotation;
		public float Lifetime;
	}
}
