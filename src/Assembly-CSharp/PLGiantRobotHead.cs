/*
 * Runs a networked boss head that stays dark until a pawn comes within 50 units or it is hit, then
 * glows, turns toward the nearest visible pawn and fires a beam. The photon owner picks the target
 * and sends the awaken RPC, while the master client starts each fire sequence and announces the
 * vent opening. BeginFireSequence stamps LastFireTime on every client, the owner's LateFire
 * raycasts half a second later, and Fire applies beam damage. That timestamp also sets the vent
 * window, the only time TakeDamage lets damage through. Remote clients steer toward the rotation
 * received in OnPhotonSerializeView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLGiantRobotHead : PLCombatTarget
{
	public override string GetName()
	{
		return "Downed Protector";
	}

	[PunRPC]
	public void OnAwaken()
	{
		// Guarded so the awaken sound plays once, even if the RPC arrives more than once.
		if (!HasAwakened)
		{
			PLMusic.PostEvent("play_sx_npc_giantrobot_awake", base.gameObject);
			HasAwakened = true;
		}
	}

	[PunRPC]
	public void BeginFireSequence(int targetCTID, bool resetValue)
	{
		// Runs on every client, so the shared LastFireTime pauses turning for 1 s, opens the vent
		// for 3 s when resetValue is true, and spaces shots at least 4 s apart.
		VentEnabled_ResetOnFire = resetValue;
		LastFireTime = Time.time;
		// Only the owner raycasts and sends Fire, so each shot is resolved once.
		if (photonView.isMine)
		{
			PLCombatTarget combatTargetWithID = PLServer.GetCombatTargetWithID(targetCTID);
			if (combatTargetWithID != null)
			{
				StartCoroutine(LateFire(combatTargetWithID, VentEnabled_ResetOnFire));
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		// renderer.materials yields per-renderer material instances, so the recoloring in Update
		// affects only this head; the default colors are saved so the awake glow can restore them.
		renderer = GetComponent<Renderer>();
		collider = GetComponent<Collider>();
		MyMaterials = new Material[renderer.materials.Length];
		MyMaterials_DefaultColor = new Color[renderer.materials.Length];
		MyMaterials_DefaultColor_Emission = new Color[renderer.materials.Length];
		for (int i = 0; i < MyMaterials.Length; i++)
		{
			MyMaterials[i] = renderer.materials[i];
			MyMaterials_DefaultColor[i] = renderer.materials[i].GetColor("_Color");
			MyMaterials_DefaultColor_Emission[i] = renderer.materials[i].GetColor("_EmissionColor");
		}
		// The vent's placed position is its closed pose; the open pose is this plus
		// VentDoorLoc_Open_Offset.
		VentDoorLoc_Closed_Position = VentDoor.transform.localPosition;
		Flare.GlobalBrightness = 0f;
	}

	protected override void Update()
	{
		base.Update();
		if (MyPEI != null)
		{
			// On the first frame with an encounter instance, the stored awake flag is loaded; if
			// it is missing or unparseable, it is seeded or repaired as the string form of false.
			if (!PEISetupComplete)
			{
				PEISetupComplete = true;
				if (!MyPEI.MyPersistantData.MiscPersistantData.ContainsKey("GiantRobotHead_HasAwakened"))
				{
					MyPEI.MyPersistantData.MiscPersistantData["GiantRobotHead_HasAwakened"] = false.ToString();
				}
				bool hasAwakened = false;
				if (bool.TryParse((string)MyPEI.MyPersistantData.MiscPersistantData["GiantRobotHead_HasAwakened"], out hasAwakened))
				{
					HasAwakened = hasAwakened;
				}
				else
				{
					MyPEI.MyPersistantData.MiscPersistantData["GiantRobotHead_HasAwakened"] = false.ToString();
					HasAwakened = false;
				}
			}
			// Written back every frame so the stored string tracks HasAwakened.
			MyPEI.MyPersistantData.MiscPersistantData["GiantRobotHead_HasAwakened"] = HasAwakened.ToString();
		}
		// The boss UI shows this head while it is awake and alive; the UI target is cleared only
		// if it still points here, so another boss's UI is left alone.
		if (HasAwakened && IsDead == false)
		{
			PLInGameUI.Instance.BossUI_Target = this;
		}
		else if (PLInGameUI.Instance.BossUI_Target == this)
		{
			PLInGameUI.Instance.BossUI_Target = null;
		}
		if (HasAwakened)
		{
			for (int i = 0; i < MyMaterials.Length; i++)
			{
				MyMaterials[i].SetColor("_Color", MyMaterials_DefaultColor[i]);
				// Emission pulses between black and the default: (sin(6t)+1)*0.5 spans 0..1 with a
				// period of about 1.05 s.
				MyMaterials[i].SetColor("_EmissionColor", MyMaterials_DefaultColor_Emission[i] * (Mathf.Sin(Time.time * 6f) + 1f) * 0.5f);
			}
		}
		else
		{
			for (int j = 0; j < MyMaterials.Length; j++)
			{
				MyMaterials[j].SetColor("_Color", Color.black);
				MyMaterials[j].SetColor("_EmissionColor", Color.black);
			}
		}
		// The flare eases toward 20 when awake or 0 when dormant; Fire bumps it to 100, which then
		// decays. At 60 fps, each frame closes about 1.7% of the gap.
		Flare.GlobalScale = Mathf.Lerp(Flare.GlobalScale, HasAwakened ? 20f : 0f, Mathf.Clamp01(Time.deltaTime));
		FlareLight.intensity = Flare.GlobalScale * 0.1f;
		SpotLight.enabled = HasAwakened;
		// Random walk for the turn-speed multiplier, kept in 0.75..3 and streamed to remote
		// clients.
		randomSmoothSpeedModifier = Mathf.Clamp(Mathf.Lerp(randomSmoothSpeedModifier, randomSmoothSpeedModifier + UnityEngine.Random.Range(-1f, 1f), Time.deltaTime * 3f), 0.75f, 3f);
		PLCombatTarget plcombatTarget = null;
		if (!photonView.isMine)
		{
			// Remote clients use the target ID received from the owner's stream.
			plcombatTarget = PLServer.GetCombatTargetWithID(TargetCombatTargetID);
		}
		else
		{
			if (plcombatTarget == null || plcombatTarget.IsDead || UnityEngine.Random.value < 0.01f)
			{
				plcombatTarget = GetTarget();
				if (plcombatTarget != null)
				{
					TargetCombatTargetID = plcombatTarget.CombatTargetID;
				}
				else
				{
					TargetCombatTargetID = -1;
				}
			}
			// 2500 is 50 squared, so a target within 50 units wakes the head on all clients.
			if (!HasAwakened && plcombatTarget != null && (plcombatTarget.transform.position - base.transform.position).sqrMagnitude < 2500f)
			{
				photonView.RPC("OnAwaken", PhotonTargets.All, Array.Empty<object>());
			}
		}
		if (HasAwakened)
		{
			if (plcombatTarget != null && IsDead == false)
			{
				Vector3 normalized = (plcombatTarget.transform.position - FireLoc.position).normalized;
				Quaternion b = Quaternion.LookRotation(normalized);
				// Turning pauses for 1 s after a fire sequence starts, which holds aim through
				// LateFire's 0.5 s delay before the raycast.
				if (Time.time - LastFireTime > 1f)
				{
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, b, Mathf.Clamp01(Time.deltaTime * 0.5f * randomSmoothSpeedModifier));
				}
				if (!photonView.isMine)
				{
					// The blend rate grows with the angle gap: a 10 degree gap at 60 fps gives t ≈
					// 0.0167*10*0.2 ≈ 0.033.
					float num = Quaternion.Angle(base.transform.rotation, TargetRot);
					base.transform.rotation = Quaternion.Lerp(base.transform.rotation, TargetRot, Mathf.Clamp01(Time.deltaTime * num * 0.2f));
				}
				// Cosine between the target direction and the muzzle: 0.999 is about 2.6 degrees
				// off aim, and 0.99 is about 8.1 degrees.
				float num2 = Vector3.Dot(normalized, FireLoc.forward);
				AkSoundEngine.SetRTPCValue("robot_distance", num2, base.gameObject);
				if (num2 < 0.999f && !playMoveSound)
				{
					PLMusic.PostEvent("play_sx_npc_giantrobot_movement_start", base.gameObject);
					playMoveSound = true;
				}
				if (num2 > 0.999f && playMoveSound)
				{
					PLMusic.PostEvent("stop_sx_npc_giantrobot_movement_stop", base.gameObject);
					playMoveSound = false;
				}
				// Master only. BeginFireSequence sets LastFireTime everywhere, so the 4 s check
				// blocks a repeat on the next frame. The random bool gives a 50% chance that the
				// vent opens.
				if (num2 > 0.99f && Time.time - LastFireTime > 4f && PhotonNetwork.isMasterClient)
				{
					photonView.RPC("BeginFireSequence", PhotonTargets.All, new object[]
					{
						plcombatTarget.CombatTargetID,
						UnityEngine.Random.value < 0.5f
					});
				}
			}
			else if (playMoveSound)
			{
				PLMusic.PostEvent("stop_sx_npc_giantrobot_movement_stop", base.gameObject);
				playMoveSound = false;
			}
		}
		if (ShouldVentBeOpen())
		{
			// The vent door slides open or shut, closing about 8% of the remaining gap per frame
			// at 60 fps.
			VentDoor.transform.localPosition = Vector3.Lerp(VentDoor.transform.localPosition, VentDoorLoc_Closed_Position + VentDoorLoc_Open_Offset, Mathf.Clamp01(Time.deltaTime * 5f));
			// VentIsOpen holds the previous frame's state, so the master announces the opening
			// only on the closed-to-open edge.
			if (!VentIsOpen && PhotonNetwork.isMasterClient)
			{
				photonView.RPC("OnVentOpened", PhotonTargets.All, Array.Empty<object>());
			}
		}
		else
		{
			VentDoor.transform.localPosition = Vector3.Lerp(VentDoor.transform.localPosition, VentDoorLoc_Closed_Position, Mathf.Clamp01(Time.deltaTime * 5f));
		}
		if (IsDead == false)
		{
			VentIsOpen = ShouldVentBeOpen();
		}
		// eulerAngles come back in 0..360, so each axis goes through ClampAngle to honor the
		// signed Min/Max_HeadRot limits.
		Vector3 eulerAngles = base.transform.rotation.eulerAngles;
		eulerAngles.x = PLGiantRobotHead.ClampAngle(eulerAngles.x, Min_HeadRot.x, Max_HeadRot.x);
		eulerAngles.y = PLGiantRobotHead.ClampAngle(eulerAngles.y, Min_HeadRot.y, Max_HeadRot.y);
		eulerAngles.z = PLGiantRobotHead.ClampAngle(eulerAngles.z, Min_HeadRot.z, Max_HeadRot.z);
		base.transform.rotation = Quaternion.Euler(eulerAngles);
		collider.enabled = !IsDead;
		renderer.enabled = !IsDead;
		// playedDeathPS makes the master send the death effect once.
		if (PhotonNetwork.isMasterClient && IsDead == true && !playedDeathPS)
		{
			playedDeathPS = true;
			photonView.RPC("OnServerDeath", PhotonTargets.All, Array.Empty<object>());
		}
		// After death the head becomes a pickup and the muzzle is hidden.
		HeadPickup.gameObject.SetActive(IsDead == true);
		FireLoc.gameObject.SetActive(!IsDead);
	}

	[PunRPC]
	public void OnServerDeath()
	{
		DeathPS.Play();
	}

	public override bool ShouldShowInHUD()
	{
		return false;
	}

	[PunRPC]
	private void OnVentOpened()
	{
		VentPS.Play();
		// Runs on every client but handles only pawns that client owns, so each pawn is pushed and
		// damaged once.
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (!(plpawn == null) && plpawn.GetPlayer() != null && plpawn.photonView != null && plpawn.photonView.isMine)
			{
				float num = 5f;
				// Pawns within 5 units and in front of the vent (positive dot) are shoved 8 units
				// horizontally away from it and take 80 damage credited to this head.
				if ((plpawn.transform.position - VentPS.transform.position).sqrMagnitude < num * num)
				{
					Vector3 normalized = (plpawn.transform.position - VentPS.transform.position).normalized;
					if (Vector3.Dot(normalized, VentPS.transform.forward) > 0f)
					{
						StartCoroutine(PLGiantRobotHead.MoveCombatTargetOverTime(plpawn, plpawn.transform.position, plpawn.transform.position + Vector3.ProjectOnPlane(normalized, Vector3.up).normalized * 8f));
						plpawn.TakeDamage(80f, true, CombatTargetID);
					}
				}
				// Every grenade in launcher items of a locally owned pawn, at any distance, gets
				// force 250 from a point 1 unit below the vent, with radius 12.
				foreach (PLPawnItem plpawnItem in plpawn.GetPlayer().MyInventory.AllItems)
				{
					if (plpawnItem != null)
					{
						PLPawnItem_LauncherBase plpawnItem_LauncherBase = plpawnItem as PLPawnItem_LauncherBase;
						if (plpawnItem_LauncherBase != null)
						{
							foreach (PLGrenadeInstance plgrenadeInstance in plpawnItem_LauncherBase.GetGrenades())
							{
								if (plgrenadeInstance != null)
								{
									plgrenadeInstance._rigidbody.AddExplosionForce(250f, VentPS.transform.position - Vector3.up, 12f);
								}
							}
						}
					}
				}
			}
		}
	}

	private bool ShouldVentBeOpen()
	{
		// True for 3 s after the last fire sequence, if that sequence chose the vent: fired at
		// t=10 with true, the vent is open until t=13.
		return Time.time - LastFireTime < 3f && VentEnabled_ResetOnFire;
	}

	/// <summary>
	/// Pushes ct from startPos toward endPos over 0.45 s and sets StunnedAmount to 2 each frame. It
	/// stops early if ct is destroyed or dead, or after 8 units of accumulated movement. Lerp
	/// clamps alpha, so an overshooting last frame lands on endPos, and yielding 0 waits one frame.
	/// </summary>
	private static IEnumerator MoveCombatTargetOverTime(PLCombatTarget ct, Vector3 startPos, Vector3 endPos)
	{
		float duration = 0.45f;
		// The 0.001 s offset makes alpha above zero on the first frame.
		float startTime = Time.time - 0.001f;
		float timeSinceStarted = 0f;
		float alpha = 0f;
		float distMoved = 0f;
		float maxDistToMove = 8f;
		Vector3 a = (endPos - startPos).normalized;
		Vector3 b = ct.transform.position + a * maxDistToMove;
		int endOfFrame = 0;
		while (!(ct == null) && !ct.IsDead && alpha < 1f)
		{
			timeSinceStarted = Time.time - startTime;
			alpha = timeSinceStarted / duration;
			Vector3 position2 = ct.transform.position;
			ct.transform.position = Vector3.Lerp(startPos, endPos, alpha);
			distMoved += Vector3.Distance(ct.transform.position, position2);
			if (distMoved > maxDistToMove)
			{
				break;
			}
			ct.StunnedAmount = 2f;
			yield return endOfFrame;
		}
		yield break;
	}

	/// <summary>
	/// Waits 0.5 s, then casts up to 120 units along the muzzle using the target's collision mask;
	/// a miss sends no Fire. The vent choice is forwarded so every client applies it.
	/// </summary>
	private IEnumerator LateFire(PLCombatTarget target, bool ventEnabled)
	{
		yield return new WaitForSeconds(0.5f);
		RaycastHit raycastHit;
		if (target != null && photonView.isMine && Physics.Raycast(new Ray(FireLoc.position, FireLoc.forward), out raycastHit, 120f, target.GetCurrentRaycastCollisionMask()))
		{
			photonView.RPC("Fire", PhotonTargets.All, new object[]
			{
				raycastHit.point,
				ventEnabled
			});
		}
		yield break;
	}

	/// <summary>
	/// Damage counts only while the vent is open, but any hit wakes the head.
	/// </summary>
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		if (ShouldVentBeOpen())
		{
			base.TakeDamage(inDmg, combat, attackerCombatTargetID);
			VentHitPS.Play();
		}
		HasAwakened = true;
	}

	/// <summary>
	/// Each client plays the effects, then damages only the combat targets it owns, sending
	/// TakeDamage to their owner.
	/// </summary>
	[PunRPC]
	private void Fire(Vector3 endLoc, bool ventEnabled)
	{
		BeamPS.Emit(5);
		FlarePS.Emit(500);
		Flare.GlobalScale = 100f;
		VentEnabled_ResetOnFire = ventEnabled;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(HitPSPrefab, endLoc, Quaternion.identity);
		PLMusic.PostEvent("play_sx_npc_giantrobot_shoot", base.gameObject);
		gameObject.SetActive(true);
		PLMusic.PostEvent("play_sx_npc_giantrobot_explode", gameObject);
		foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
		{
			if (!(plcombatTarget == null) && !(plcombatTarget.photonView == null) && plcombatTarget.photonView.isMine)
			{
				// Squared distance to the beam segment: under 1 (1 unit) deals 180, and under 6.25
				// (2.5 units) deals 100. Being within 4 units of the impact adds 40, so a target
				// 0.5 units off the beam and 3 from the impact takes 220.
				float num3 = PLGlobal.ClosestSqDistBetweenSegmentAndPoint(FireLoc.position, endLoc, plcombatTarget.transform.position);
				if (num3 < 1f)
				{
					plcombatTarget.photonView.RPC("TakeDamage", plcombatTarget.photonView.owner, new object[]
					{
						180f,
						true,
						CombatTargetID
					});
				}
				else if (num3 < 6.25f)
				{
					plcombatTarget.photonView.RPC("TakeDamage", plcombatTarget.photonView.owner, new object[]
					{
						100f,
						true,
						CombatTargetID
					});
				}
				if ((plcombatTarget.transform.position - endLoc).sqrMagnitude < 16f)
				{
					plcombatTarget.photonView.RPC("TakeDamage", plcombatTarget.photonView.owner, new object[]
					{
						40f,
						true,
						CombatTargetID
					});
				}
			}
		}
	}

	/// <summary>
	/// Clamps an Euler angle in 0..360 against limits that may be negative. With -30..30, 350
	/// becomes -10, while 200 becomes -160, is still outside, and goes to whichever limit is nearer
	/// on the circle, -30. With 10..50, 5 is tried as 365, then snaps to 10.
	/// </summary>
	private static float ClampAngle(float angle, float min, float max)
	{
		if (min < 0f && max > 0f && (angle > max || angle < min))
		{
			angle -= 360f;
			if (angle > max || angle < min)
			{
				if (Mathf.Abs(Mathf.DeltaAngle(angle, min)) < Mathf.Abs(Mathf.DeltaAngle(angle, max)))
				{
					return min;
				}
				return max;
			}
		}
		if (min > 0f && (angle > max || angle < min))
		{
			angle += 360f;
			if (angle > max || angle < min)
			{
				if (Mathf.Abs(Mathf.DeltaAngle(angle, min)) < Mathf.Abs(Mathf.DeltaAngle(angle, max)))
				{
					return min;
				}
				return max;
			}
		}
		if (angle < min)
		{
			return min;
		}
		if (angle > max)
		{
			return max;
		}
		return angle;
	}

	/// <summary>
	/// Returns the nearest non-preview pawn, by squared distance, that has a photon view and recent
	/// line of sight; returns null if none qualifies.
	/// </summary>
	private PLPawn GetTarget()
	{
		PLPawn result = null;
		float num = float.MaxValue;
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (!(plpawn == null) && HadRecentLOSSuccessToTarget(plpawn) && !(plpawn.photonView == null) && !plpawn.PreviewPawn)
			{
				float num2 = (plpawn.transform.position - base.transform.position).sqrMagnitude;
				if (num2 < num)
				{
					num = num2;
					result = plpawn;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Write and read orders must match: the awake flag comes first, then rotation, target ID and
	/// speed modifier only while awake. The received rotation goes into TargetRot, which Update
	/// blends toward.
	/// </summary>
	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(HasAwakened);
			if (HasAwakened)
			{
				stream.SendNext(base.transform.rotation);
				stream.SendNext(TargetCombatTargetID);
				stream.SendNext(randomSmoothSpeedModifier);
				return;
			}
		}
		else
		{
			HasAwakened = (bool)stream.ReceiveNext();
			if (HasAwakened)
			{
				TargetRot = (Quaternion)stream.ReceiveNext();
				TargetCombatTargetID = (int)stream.ReceiveNext();
				randomSmoothSpeedModifier = (float)stream.ReceiveNext();
			}
		}
	}

	public Transform FireLoc;

	/// <summary>
	/// Gates glow, targeting and firing; set by OnAwaken, TakeDamage, the stream or the stored
	/// encounter value.
	/// </summary>
	private bool HasAwakened;

	public PLPersistantEncounterInstance MyPEI;

	private bool PEISetupComplete;

	private Quaternion TargetRot;

	private Material[] MyMaterials;

	private Color[] MyMaterials_DefaultColor;

	private Color[] MyMaterials_DefaultColor_Emission;

	public ParticleSystem BeamPS;

	public ParticleSystem FlarePS;

	public ProFlare Flare;

	public Light FlareLight;

	public Light SpotLight;

	private Renderer renderer;

	private Collider collider;

	public GameObject VentDoor;

	private Vector3 VentDoorLoc_Closed_Position;

	public Vector3 VentDoorLoc_Open_Offset;

	public ParticleSystem DeathPS;

	private bool playedDeathPS;

	public PLPickupComponent HeadPickup;

	/// <summary>
	/// Per-axis degree limits passed to ClampAngle.
	/// </summary>
	public Vector3 Min_HeadRot;

	public Vector3 Max_HeadRot;

	public ParticleSystem VentPS;

	public ParticleSystem VentHitPS;

	public GameObject HitPSPrefab;

	/// <summary>
	/// -1 means no target.
	/// </summary>
	private int TargetCombatTargetID = -1;

	/// <summary>
	/// Whether the vent opens during the current fire sequence's 3 s window.
	/// </summary>
	private bool VentEnabled_ResetOnFire = true;

	private float randomSmoothSpeedModifier = 1f;

	private bool playMoveSound;

	/// <summary>
	/// Time of the latest BeginFireSequence.
	/// </summary>
	private float LastFireTime;

	/// <summary>
	/// Vent state from the previous frame while alive, used for edge detection in Update.
	/// </summary>
	private bool VentIsOpen;
}
