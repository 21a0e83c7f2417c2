/*
 * Runs a networked ground turret. On start it registers itself and finds its location and ship.
 * While it has a valid target, the master client aims and fires it. When it has none, a pluggable
 * targeting component picks a new target. Each client shows the muzzle flare, smoke, spotlight and
 * barrel rotation. Barrel rotation and target go out every 0.4 s through NetworkUpdate, and shots
 * through FireShot.
 */
using System.Collections;
using Photon;
using UnityEngine;

public class PLGroundTurret : PLCombatTarget
{
	public Transform Barrel;

	public Transform Base;

	public Transform FireLoc;

	public Light Spotlight;

	public Vector3 BarrelOffset_Off;

	public PLPawnBase Target;

	public PLCombatTarget Owner;

	private float LastFireTime;

	private float LastNetUpdate;

	public float TargetLockOnRange = 60f;

	public float FireRatePerSecond = 12f;

	public PLGroundTurretTargeting MyTargetingComponent;

	public ParticleSystem[] FlarePSs;

	public ParticleSystem SmokePSs;

	public ProFlare MyProFlare;

	private Color DefaultTintColor;

	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	public int[] FactionsToAttack;

	public bool InvertFactionMask;

	public GameObject BoltPrefab;

	private bool PlayTargetSFX;

	protected override void Start()
	{
		base.Start();
		PLGameStatic.Instance.AllGroundTurrets.Add(this);
		photonView.synchronization = ViewSynchronization.Unreliable;
		Object.DontDestroyOnLoad(base.gameObject);
		if (MyProFlare != null)
		{
			DefaultTintColor = MyProFlare.GlobalTintColor;
		}
		// Resolves the location in this order: the parent's location, then the current game's
		// location. A parent ship connection overrides both with its ship's location.
		PLTeleportationLocationInstance pLTeleportationLocationInstance = GetComponentInParent<PLTeleportationLocationInstance>();
		if (PLNetworkManager.Instance.CurrentGame != null && pLTeleportationLocationInstance == null)
		{
			pLTeleportationLocationInstance = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
		}
		MyCurrentTLI = pLTeleportationLocationInstance;
		PLShipConnection componentInParent = GetComponentInParent<PLShipConnection>();
		if (componentInParent == null)
		{
			CurrentShip = null;
			return;
		}
		CurrentShip = componentInParent.MyShip;
		MyCurrentTLI = componentInParent.MyShip.MyTLI;
	}

	private void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		if (photonView.instantiationData != null && photonView.instantiationData.Length != 0)
		{
			StartCoroutine(SafeInit((int)photonView.instantiationData[0], (int)photonView.instantiationData[1]));
		}
	}

	/// <summary>
	/// Retries the pawn lookup up to 50 times, 0.25 s apart (about 12.5 s in total). It then
	/// attaches this turret to the pawn with attachID. If the pawn is never found, it does nothing.
	/// </summary>
	private IEnumerator SafeInit(int pawnBaseID, int attachID)
	{
		PLPawnBase plpawnBase = null;
		int num = 0;
		while (plpawnBase == null && num < 50)
		{
			plpawnBase = PLServer.GetPawnBaseWithID(pawnBaseID);
			int num2 = num;
			num = num2 + 1;
			if (plpawnBase == null)
			{
				yield return new WaitForSeconds(0.25f);
			}
		}
		if (plpawnBase != null)
		{
			plpawnBase.OnTurretAttach(this, attachID);
		}
	}

	protected override void OnDeath()
	{
		Object.Destroy(base.gameObject);
	}

	protected override void OnSuccessfulBoltDamage(float inDmg, int pawnBaseID)
	{
		base.OnSuccessfulBoltDamage(inDmg, pawnBaseID);
		if (MyTargetingComponent != null)
		{
			MyTargetingComponent.OnSuccessfulBoltDamage(pawnBaseID);
		}
	}

	/// <summary>
	/// Spawns a bolt from FireLoc towards aimAtPoint and credits it to Owner if one is set,
	/// otherwise to this turret. It also updates LastFireTime, which drives the smoke and flare
	/// effects.
	/// </summary>
	public void FireShot(int boltID, Vector3 aimAtPoint)
	{
		LastFireTime = Time.time;
		GameObject gameObject = Object.Instantiate(BoltPrefab);
		gameObject.GetComponent<PLBolt>().Setup(FireLoc.position, aimAtPoint, Vector3.up, Vector3.zero, null, (Owner != null) ? Owner : this, boltID, null);
		Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			// Bolt objects go on layer 10 when the turret's location has neither ship info nor a
			// BSO. They go on layer 11 otherwise, and also when there is no location.
			if (MyCurrentTLI != null && MyCurrentTLI.MyShipInfo == null && MyCurrentTLI.MyBSO == null)
			{
				transform.gameObject.layer = 10;
			}
			else
			{
				transform.gameObject.layer = 11;
			}
		}
		PLMusic.PostEvent("play_player_item_blaster_shoot", base.gameObject);
		ParticleSystem[] flarePSs = FlarePSs;
		foreach (ParticleSystem particleSystem in flarePSs)
		{
			particleSystem.Emit(10);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyTargetingComponent == null)
		{
			MyTargetingComponent = GetComponent<PLGroundTurretTargeting>();
		}
		if (SmokePSs != null)
		{
			// Smoke emits for 1 s after the last shot, and the flare tint doubles for 0.05 s.
			SmokePSs.enableEmission = Time.time - LastFireTime < 1f;
		}
		if (MyProFlare != null)
		{
			if (Time.time - LastFireTime < 0.05f)
			{
				MyProFlare.GlobalTintColor = DefaultTintColor * 2f;
			}
			else
			{
				MyProFlare.GlobalTintColor = DefaultTintColor;
			}
		}
		if (Target != null)
		{
			Spotlight.enabled = true;
			if (MyProFlare != null)
			{
				MyProFlare.enabled = true;
			}
			// The targeting sound plays once each time a target is gained. It resets when the
			// target is lost.
			if (!PlayTargetSFX)
			{
				PLMusic.PostEvent("play_npc_groundturret_targetting", base.gameObject);
				PlayTargetSFX = true;
			}
		}
		else
		{
			Spotlight.enabled = false;
			if (MyProFlare != null)
			{
				MyProFlare.enabled = false;
			}
			PlayTargetSFX = false;
		}
		if (PhotonNetwork.isMasterClient)
		{
			// The master client sends barrel rotation and target ID, or -1 for no target, every
			// 0.4 s.
			if (Time.time - LastNetUpdate > 0.4f)
			{
				LastNetUpdate = Time.time;
				PLServer.Instance.SendUnreliableGroundTurretUpdateToOthers(CombatTargetID, Barrel.rotation, (Target != null) ? Target.CombatTargetID : -1);
			}
			// Keeps the current target only while it is valid, visible, cloak-free and within
			// TargetLockOnRange. The check compares squared distances to avoid a square root. If
			// it fails, the else branch asks the targeting component for a new target.
			if (Target != null && !Target.PreviewPawn && !Target.IsDead && !Target.Cloaked && HadRecentLOSSuccessToTarget(Target) && Vector3.SqrMagnitude(Target.transform.position - base.transform.position) < TargetLockOnRange * TargetLockOnRange)
			{
				// Requires 1/FireRatePerSecond seconds between shots (about 0.083 s at 12). The
				// target must also lie within the firing cone, where a dot product above 0.9 means
				// roughly 25.8° from FireLoc.forward.
				if (Time.time - LastFireTime > 1f / FireRatePerSecond && Vector3.Dot((Target.transform.position - FireLoc.position).normalized, FireLoc.forward) > 0.9f)
				{
					LastFireTime = Time.time;
					float a = Random.Range(0.001f, 0.03f);
					Vector3 vector = Random.onUnitSphere;
					// Adds a random offset of length 0.001 to 0.03 to the unit forward vector to
					// give the shot a small spread.
					vector = (FireLoc.forward + vector * a).normalized;
					Ray ray = new Ray(FireLoc.position, vector);
					RaycastHit hitInfo = default(RaycastHit);
					Vector3 zero = Vector3.zero;
					Collider collider = null;
					if (Physics.Raycast(ray, out hitInfo, 5000f, 0x8002 | GetCurrentRaycastCollisionMask()))
					{
						zero = hitInfo.point;
						collider = hitInfo.collider;
					}
					else
					{
						// A miss uses a point 100 units ahead. No shot is fired in that case, but
						// LastFireTime is already set, so the next attempt still waits a full
						// interval.
						zero = ray.origin + ray.direction * 100f;
					}
					if (collider != null)
					{
						// Takes a fresh bolt ID from the shared counter. The same ID is used for
						// the local shot and the network message, so all clients agree on it.
						int num = BoltIDCounter++;
						FireShot(num, zero);
						PLServer.Instance.SendConfigurableGroundTurretFire(CombatTargetID, num, zero, FireRatePerSecond < 4f);
					}
				}
			}
			else if (MyTargetingComponent != null)
			{
				MyTargetingComponent.UpdateTurretTargeting(this);
			}
		}
		if (Target != null)
		{
			// Turns towards the target at rate 5 × deltaTime. With no target it drifts back to
			// BarrelOffset_Off at the slower rate of deltaTime.
			Barrel.rotation = Quaternion.Slerp(Barrel.rotation, Quaternion.LookRotation(Target.GetPositionToShootMe() - FireLoc.position), Mathf.Clamp01(Time.deltaTime * 5f));
		}
		else
		{
			Barrel.rotation = Quaternion.Slerp(Barrel.rotation, Quaternion.Euler(BarrelOffset_Off), Mathf.Clamp01(Time.deltaTime));
		}
	}

	/// <summary>
	/// Snaps the barrel only when it is more than 10° off the sent rotation. Smaller differences
	/// are left for the local Slerp to close. The target is replaced with the lookup of the sent
	/// ID.
	/// </summary>
	public void NetworkUpdate(Quaternion rot, int combatTargetID)
	{
		if (Quaternion.Angle(Barrel.rotation, rot) > 10f)
		{
			Barrel.rotation = rot;
		}
		Target = PLServer.GetPawnBaseWithID(combatTargetID);
	}
}
