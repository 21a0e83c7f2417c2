/*
 * A space turret that the master client aims and fires while other clients follow. On the master,
 * each frame asks the attached targeting component to choose ActiveTarget, checks line of sight
 * every half second, fires through an RPC to all clients, and broadcasts barrel rotation and
 * target every 0.4 seconds. Other clients receive those broadcasts through NetworkUpdate. Every
 * client then leads the barrel toward the target's predicted position, or eases it back to its
 * starting rotation.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLSpaceTurret : PLSpaceTarget
{
	protected override void Start()
	{
		base.Start();
		// The offset is converted to a rotation once, so Update can apply it to every aim rotation
		// without rebuilding it.
		this.BarrelOffsetAngles_Rot = Quaternion.Euler(this.BarrelOffsetAngles);
		this.StartingWorldRotation = base.transform.rotation;
		this.m_VisibleToPlayersInUI = false;
		this.FireLoc_Flare = this.FireLoc.GetComponentInChildren<ProFlare>();
		if (PhotonNetwork.isMasterClient)
		{
			// Only the master client hands out IDs and registers the turret; other clients learn
			// the ID from the serialized stream.
			this.SpaceTargetID = PLServer.ServerSpaceTargetIDCounter++;
			PLEncounterManager.Instance.AllSpaceTargets.Add(this.SpaceTargetID, this);
		}
	}

	[PunRPC]
	public virtual void Fire(int inProjID, Vector3 dir)
	{
		this.LastFireTime = Time.time;
		// This runs on every client, so each one spawns its own projectile, and each copy carries
		// the same ProjID issued by the master.
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ProjectilePrefab, this.FireLoc.position, this.BarrelRoot.transform.rotation);
		gameObject.GetComponent<Rigidbody>().velocity = dir * this.ProjSpeed;
		gameObject.GetComponent<PLProjectile>().ProjID = inProjID;
		gameObject.GetComponent<PLProjectile>().OwnerShipID = this.SpaceTargetID;
		gameObject.GetComponent<PLProjectile>().TurretID = -1;
		gameObject.GetComponent<PLProjectile>().Damage = this.ProjDamage;
		gameObject.GetComponent<PLProjectile>().MyDamageType = EDamageType.E_PHYSICAL;
		PLServer.Instance.m_ActiveProjectiles.Add(gameObject.GetComponent<PLProjectile>());
	}

	protected override void Update()
	{
		base.Update();
		if (this.FireLoc_Flare != null)
		{
			this.FireLoc_Flare.GlobalTintColor = Color.Lerp(this.FireLoc_Flare.GlobalTintColor, Color.white * ((Time.time - this.LastFireTime < 0.2f) ? 1f : 0f), Mathf.Clamp01(Time.deltaTime * 12f));
		}
		if (PhotonNetwork.isMasterClient)
		{
			if (Time.time - this.LastNetUpdate > 0.4f)
			{
				this.LastNetUpdate = Time.time;
				PLServer.Instance.SendUnreliableSpaceTurretUpdateToOthers(this.SpaceTargetID, this.BarrelRoot.transform.rotation, (this.ActiveTarget != null) ? this.ActiveTarget.SpaceTargetID : -1);
			}
			if (this.MyTargetingComponent != null)
			{
				this.MyTargetingComponent.UpdateTurretTargeting(this);
			}
			if (this.ActiveTarget != null && Time.time - this.LastTargetLOSCheck > 0.5f)
			{
				this.LastTargetLOSCheck = Time.time;
				bool flag = false;
				RaycastHit raycastHit;
				// Layer mask 1 limits the linecast to colliders on layer 0. Hitting nothing there
				// counts as clear sight.
				if (!Physics.Linecast(this.FireLoc.transform.position, this.ActiveTarget.GetSpaceLoc(), out raycastHit, 1))
				{
					this.LastTargetLOSSuccess = Time.time;
					flag = true;
				}
				if (!flag && this.MyTargetingComponent != null)
				{
					this.MyTargetingComponent.AddLOSFailureForTarget(this.ActiveTarget);
				}
			}
			// Sight is checked only every 0.5 seconds, so the 0.25-second window lets a successful
			// check allow shots for only about a quarter second afterward.
			if (this.ActiveTarget != null && Time.time - this.LastTargetLOSSuccess < 0.25f && this.ShouldFireOnActiveTarget && Time.time - this.LastFireTime > this.FireDelay)
			{
				base.photonView.RPC("Fire", PhotonTargets.All, new object[]
				{
					PLServer.Instance.ServerProjIDCounter++,
					this.FireLoc.forward
				});
				if (this.MyTargetingComponent != null)
				{
					this.MyTargetingComponent.FireOnTarget(this.ActiveTarget);
				}
			}
		}
		if (this.ActiveTarget != null)
		{
			// Lead time is distance divided by projectile speed. For example, a target 1000 units
			// away with ProjSpeed 500 is aimed at where it is expected to be in 2 seconds.
			float num = Vector3.Magnitude(this.ActiveTarget.GetSpaceLoc() - base.transform.position) / this.ProjSpeed;
			Vector3 normalized2 = (this.ActiveTarget.GetEstimatedSpaceLocInXSeconds(num) - this.FireLoc.position).normalized;
			this.BarrelRoot.transform.rotation = Quaternion.Lerp(this.BarrelRoot.transform.rotation, PLGlobal.SafeLookRotation(normalized2) * this.BarrelOffsetAngles_Rot, Mathf.Clamp01(Time.deltaTime * this.TurretLerpSpeed));
			return;
		}
		this.BarrelRoot.transform.rotation = Quaternion.Lerp(this.BarrelRoot.transform.rotation, this.StartingWorldRotation, Mathf.Clamp01(Time.deltaTime * this.TurretLerpSpeed * 0.5f));
	}

	public void NetworkUpdate(Quaternion rot, int spaceTargetID)
	{
		// Small differences are left for the local lerp to smooth; only a gap above 20 degrees
		// snaps the barrel.
		if (Quaternion.Angle(this.BarrelRoot.transform.rotation, rot) > 20f)
		{
			this.BarrelRoot.transform.rotation = rot;
		}
		this.ActiveTarget = PLEncounterManager.Instance.GetShipFromID(spaceTargetID);
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.SpaceTargetID);
			return;
		}
		// A changed ID replaces any existing registry entry for that ID, or adds a new entry.
		int num = (int)stream.ReceiveNext();
		if (num != this.SpaceTargetID)
		{
			this.SpaceTargetID = num;
			if (PLEncounterManager.Instance.AllSpaceTargets.ContainsKey(this.SpaceTargetID))
			{
				PLEncounterManager.Instance.AllSpaceTargets[this.SpaceTargetID] = this;
				return;
			}
			PLEncounterManager.Instance.AllSpaceTargets.Add(this.SpaceTargetID, this);
		}
	}

	public GameObject ProjectilePrefab;

	public Transform BarrelRoot;

	public Transform FireLoc;

	private float LastFireTime;

	private ProFlare FireLoc_Flare;

	public PLSpaceTurretTargeting MyTargetingComponent;

	public Vector3 BarrelOffsetAngles;

	private Quaternion BarrelOffsetAngles_Rot;

	public Quaternion StartingWorldRotation;

	public PLSpaceTarget ActiveTarget;

	public bool ShouldFireOnActiveTarget;

	private float LastTargetLOSSuccess;

	private float LastTargetLOSCheck;

	private float LastNetUpdate;

	public float ProjSpeed = 500f;

	public float ProjDamage = 200f;

	public float FireDelay = 1f;

	private float TurretLerpSpeed = 10f;
}
