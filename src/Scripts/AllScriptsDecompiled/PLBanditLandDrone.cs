/*
 * Drives a heavy ground drone that stays idle until an enemy pawn is near, then patrols around its
 * spawn point and lobs arcing missiles at the nearest target. Update is the hub: on the master
 * client it spawns the turrets once, and on the owning client it picks a target, sends the Startup
 * RPC, chooses walking or turning, and starts BurstShot. BurstShot checks a curved flight path
 * with sphere casts before it sends the FireProj RPC, which every client runs to build the bolt
 * locally. Startup must arrive before any shot, since both the target weighting and the firing
 * gate test HasStartupBeenHandled and TimeStartupHandled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLBanditLandDrone : PLCreature
{
	public Transform[] TurretLocs;

	public Transform MoveDir;

	/// <summary>
	/// Guards the turret spawn in Update so it happens only once on the master client.
	/// </summary>
	private bool createdTurrets;

	public GameObject ProjPrefab;

	private bool HasStartupBeenHandled;

	/// <summary>
	/// Starts at float.MinValue, so the five-second wait after startup counts from the moment the
	/// Startup RPC arrives.
	/// </summary>
	protected float TimeStartupHandled = float.MinValue;

	private float LastFireProjTime;

	public Transform FireLoc;

	private Vector3 startPosition;

	private float yAngVel;

	private float LastUpdateTurningTime;

	private float LastUpdateAITime;

	/// <summary>
	/// Holds the turrets this drone spawned, so OnDeath can destroy them across the network.
	/// </summary>
	private List<PLGroundTurret> MyTurrets = new List<PLGroundTurret>();

	public float AnimSpeed = 1f;

	private float m_RangedDamage = 15f;

	private float SmoothForward;

	private float RandomTargetYRot;

	public override string GetName()
	{
		return "Bandit Land Drone";
	}

	protected override void Start()
	{
		base.Start();
		MaxHealth = 1400f;
		Health = MaxHealth;
		m_Armor = 13f;
		DestroyWhenDead_Seconds = 20f;
		DisplayTextHeight = 5f;
		// The spawn position anchors the patrol: Update keeps the drone within about 10 units of
		// this point.
		startPosition = base.transform.position;
	}

	public override void OnTurretAttach(PLGroundTurret turret, int inAttachID)
	{
		base.OnTurretAttach(turret, inAttachID);
		// Parents the turret to the mount whose index matches the attach ID passed at spawn, then
		// zeroes its local pose so it sits exactly on that mount.
		turret.transform.parent = TurretLocs[inAttachID];
		turret.transform.localPosition = Vector3.zero;
		turret.transform.localRotation = Quaternion.identity;
		turret.transform.localScale = Vector3.one;
		turret.Owner = this;
		turret.gameObject.AddComponent<PLGroundTurretTargeting_AllPlayers>();
	}

	protected override void OnDeath()
	{
		base.OnDeath();
		// Null entries are skipped because a turret may already be gone before the drone dies.
		for (int i = 0; i < MyTurrets.Count; i++)
		{
			if (MyTurrets[i] != null)
			{
				PhotonNetwork.Destroy(MyTurrets[i].gameObject);
			}
		}
		MyTurrets.Clear();
	}

	protected override void SetupTargetRot()
	{
	}

	protected override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient && !createdTurrets)
		{
			createdTurrets = true;
			// The attach ID is the mount index, and it goes into the spawn data so OnTurretAttach
			// can find the right mount; index 0 gets the Reversed prefab and every other index
			// gets the normal one.
			int inAttachID = 0;
			Transform[] turretLocs = TurretLocs;
			foreach (Transform transform in turretLocs)
			{
				GameObject gameObject = PhotonNetwork.Instantiate((inAttachID != 0) ? "NetworkPrefabs/GroundTurret_BanditLandDrone" : "NetworkPrefabs/GroundTurret_BanditLandDrone_Reversed", transform.position, transform.rotation, 0, new object[2] { CombatTargetID, inAttachID });
				inAttachID++;
				MyTurrets.Add(gameObject.GetComponent<PLGroundTurret>());
			}
		}
		// Removes pitch and roll so the drone stays upright whatever its yaw.
		base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, 0f);
		PLPawn closestPawn = null;
		// With Alertness 0 the search radius is sqrt(450), about 21 units; more alertness widens
		// it.
		float closestDistSqr = 450f + Alertness * 16000f;
		if (Lifetime > 1f && !IsDead)
		{
			float targetYRot = 0f;
			SmoothForward = Mathf.Lerp(SmoothForward, DeltaPositionSmooth.magnitude, Mathf.Clamp01(Time.deltaTime * 10f));
			bool moveForward = false;
			if (photonView.isMine)
			{
				List<PLPawn> allPawns = PLGameStatic.Instance.AllPawns;
				foreach (PLPawn item in allPawns)
				{
					if (!(item != null) || !(item.GetIsFriendly() != GetIsFriendly()) || item.IsDead || item.PreviewPawn || item.Cloaked)
					{
						continue;
					}
					float distSqr = Vector3.SqrMagnitude(base.transform.position - item.transform.position);
					// Once startup is done, a recent line of sight cuts the squared distance to a
					// tenth: a pawn 60 units away scores 360, under the base 450, so it can still
					// be picked.
					if (HasStartupBeenHandled && HadRecentLOSSuccessToTarget(item))
					{
						distSqr *= 0.1f;
					}
					if (distSqr < closestDistSqr)
					{
						closestDistSqr = distSqr;
						closestPawn = item;
					}
				}
				if (closestPawn != null)
				{
					if (!HasStartupBeenHandled)
					{
						photonView.RPC("Startup", PhotonTargets.All);
					}
					float distFromStartSqr = Vector3.SqrMagnitude(startPosition - base.transform.position);
					Vector3 dirToStart = Vector3.ProjectOnPlane(startPosition - base.transform.position, Vector3.up).normalized;
					Vector3 moveForwardDir = Vector3.ProjectOnPlane(MoveDir.forward, Vector3.up).normalized;
					// A dot product above 0.85 means the walking direction is within about 32
					// degrees of the way back to the start.
					float alignment = Vector3.Dot(dirToStart, moveForwardDir);
					if (distFromStartSqr < 100f)
					{
						moveForward = true;
					}
					else if (alignment > 0.85f)
					{
						moveForward = true;
					}
					if (moveForward)
					{
						targetYRot = MoveDir.rotation.eulerAngles.y;
					}
					else if (distFromStartSqr < 100f)
					{
						targetYRot = RandomTargetYRot;
					}
					else
					{
						targetYRot = PLGlobal.SafeLookRotation(dirToStart).eulerAngles.y;
						RandomTargetYRot = UnityEngine.Random.value * 360f;
					}
					// Fires a burst of four shots 0.7 s apart, at most once every 7 s, and only
					// once 5 s have passed since startup.
					if (Time.time - TimeStartupHandled > 5f && HasStartupBeenHandled && Time.time - LastFireProjTime > 7f)
					{
						LastFireProjTime = Time.time;
						StartCoroutine(BurstShot(4, 0.7f, closestPawn));
					}
				}
				else
				{
					MyAnim.SetFloat("Forward", 0f);
					MyCharacterController.SimpleMove(Vector3.zero);
					targetYRot = MoveDir.rotation.eulerAngles.y;
				}
			}
			else
			{
				// Clients that do not own the drone take their turn target from the synced
				// TargetRot, offset by 45 degrees.
				targetYRot = TargetRot.eulerAngles.y - 45f;
			}
			// The turn direction is re-evaluated only every 0.5 s, which keeps the animator from
			// flipping between left and right each frame.
			if (Time.time - LastUpdateTurningTime > 0.5f)
			{
				LastUpdateTurningTime = Time.time;
				if (Mathf.Abs(targetYRot - MoveDir.rotation.eulerAngles.y) > 1f)
				{
					MyAnim.SetFloat("Turning", (targetYRot < MoveDir.rotation.eulerAngles.y) ? (-1f) : 1f);
				}
				else
				{
					MyAnim.SetFloat("Turning", 0f);
				}
			}
			// The drone walks only when it isn't turning, so turning and moving forward never
			// happen in the same frame.
			if (MyAnim.GetFloat("Turning") == 0f)
			{
				if (moveForward)
				{
					MyCharacterController.SimpleMove(MoveDir.forward * 3.2f);
					MyAnim.SetFloat("Forward", AnimSpeed);
				}
				else
				{
					MyCharacterController.SimpleMove(Vector3.zero);
					MyAnim.SetFloat("Forward", 0f);
				}
			}
			else
			{
				MyCharacterController.SimpleMove(Vector3.zero);
				MyAnim.SetFloat("Forward", 0f);
			}
		}
		if (IsDead)
		{
			MyAnim.SetFloat("Forward", 0f);
			MyAnim.SetFloat("Turning", 0f);
		}
	}

	private IEnumerator BurstShot(int numberOfShots, float inDelay, PLPawnBase target)
	{
		for (int shot = 0; shot < numberOfShots; shot++)
		{
			if (target != null)
			{
				Vector3 start = FireLoc.position;
				Vector3 end = target.transform.position;
				// The control point sits halfway between shooter and target, raised a random 5 to
				// 30 units, which makes each shot's arc different.
				Vector3 mid = (start + end) * 0.5f + Vector3.up * UnityEngine.Random.Range(5f, 30f);
				Vector3 prevPos = start;
				Vector3 curPos = start;
				float totalLen = 0f;
				float tValid = 0f;
				int curveResolution = 10;
				for (int i = 0; i <= curveResolution; i++)
				{
					float t = (float)i / (float)curveResolution;
					curPos = PLBot.CalculatePositionOnQuadraticCurve(start, end, mid, t);
					float segmentLen = (curPos - prevPos).magnitude;
					totalLen += segmentLen;
					// The cast radius grows from 0.05 at both ends to 0.55 at the apex, so the
					// check is tightest near the muzzle and the target.
					float radius = 0.05f + (0.5f - Mathf.Abs(0.5f - t));
					if (Physics.SphereCast(new Ray(prevPos, (curPos - prevPos).normalized), radius, segmentLen, GetCurrentRaycastCollisionMask()))
					{
						break;
					}
					tValid = t;
					prevPos = curPos;
					// One sample per frame, so checking a shot takes about 11 frames over t = 0,
					// 0.1, ... 1.
					yield return new WaitForEndOfFrame();
				}
				// Fires only if at least 90 percent of the curve is clear and the arc is longer
				// than 4 units.
				if (tValid >= 0.9f && totalLen > 4f)
				{
					photonView.RPC("FireProj", PhotonTargets.All, FireLoc.position, end, mid, BoltIDCounter++);
				}
			}
			yield return new WaitForSeconds(inDelay);
		}
	}

	[PunRPC]
	public void Startup()
	{
		HasStartupBeenHandled = true;
		MyAnim.SetTrigger("Startup");
		TimeStartupHandled = Time.time;
	}

	[PunRPC]
	protected virtual void FireProj(Vector3 start, Vector3 end, Vector3 mid, int newBoltID)
	{
		GameObject gameObject = CreateBoltGO();
		PLBolt_MissileCurve component = gameObject.GetComponent<PLBolt_MissileCurve>();
		component.DamageDone = m_RangedDamage;
		component.Setup(start, end, Vector3.zero, Vector3.zero, null, this, newBoltID, null);
		component.MidPoint = mid;
		Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			// Picks the bolt's physics layer by whether the drone's current location has ship
			// info; the same layer is applied to every child transform.
			if (MyCurrentTLI != null && MyCurrentTLI.MyShipInfo == null)
			{
				transform.gameObject.layer = 10;
			}
			else
			{
				transform.gameObject.layer = 11;
			}
		}
	}

	protected virtual GameObject CreateBoltGO()
	{
		return UnityEngine.Object.Instantiate(ProjPrefab);
	}
}
