/*
 * Drives a networked energy sphere tied to an owner ship's reactor state. The owning client
 * reports the sphere's position and the others ease toward it, or snap to it when far off. Each
 * frame the sphere compares the estimated server time with the owner's meltdown and core-eject
 * times: it shows a pulsing visual soon after an eject and detonates once the meltdown window has
 * passed. On detonation every client spawns the explosion effect, and the master client alone
 * deals distance-scaled damage and schedules the network destroy. Live spheres are tracked in the
 * static All list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PLEnergySphere : Photon.MonoBehaviour
{
	public int ShipOwnerID
	{
		get
		{
			return this.m_ShipOwnerID;
		}
		set
		{
			this.m_ShipOwnerID = value;
		}
	}

	/// <summary>
	/// Resolves the owner ship from ShipOwnerID, so the ID must be set first; remote copies get it
	/// from the first serialized packet. The sphere is detached to world space and made kinematic,
	/// so later position updates move it directly.
	/// </summary>
	public void InitSphere()
	{
		this.m_Initialized = true;
		this.MyOwner = PLEncounterManager.Instance.GetShipFromID(this.ShipOwnerID);
		base.transform.parent = null;
		base.transform.localPosition = Vector3.zero;
		base.transform.localRotation = Quaternion.identity;
		base.GetComponent<Rigidbody>().isKinematic = true;
		PLEnergySphere.All.Add(this);
		// The collider and renderers are turned on only at the end of the frame, after the reset
		// transform has taken effect.
		base.StartCoroutine("DelayedInitSphere");
	}

	private IEnumerator DelayedInitSphere()
	{
		yield return new WaitForEndOfFrame();
		base.GetComponent<Collider>().enabled = true;
		Transform[] componentsInChildren = this.Mesh.GetComponentsInChildren<Transform>();
		foreach (Transform child in componentsInChildren)
		{
			if (child.GetComponent<Renderer>() != null)
			{
				child.GetComponent<Renderer>().enabled = true;
			}
		}
		yield break;
	}

	private void OnDestroy()
	{
		PLEnergySphere.All.Remove(this);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		try
		{
			if (stream.isWriting)
			{
				stream.SendNext(this.m_ShipOwnerID);
				// Sends the position projected 0.2 s ahead along the current velocity, to offset
				// network delay.
				stream.SendNext(this.m_SyncedWorldPosition + base.GetComponent<Rigidbody>().velocity * 0.2f);
				stream.SendNext(this.DisableSelfDetonation);
			}
			else
			{
				this.m_ShipOwnerID = (int)stream.ReceiveNext();
				this.m_SyncedWorldPosition = (Vector3)stream.ReceiveNext();
				this.DisableSelfDetonation = (bool)stream.ReceiveNext();
				// The first received packet starts the sphere on remote clients, after the owner
				// ID has been stored.
				if (!this.m_Initialized)
				{
					this.InitSphere();
				}
			}
		}
		catch (InvalidCastException)
		{
		}
	}

	private void Update()
	{
		this.FlightTime += Time.deltaTime;
		if (base.photonView.isMine)
		{
			this.m_SyncedWorldPosition = base.GetComponent<Rigidbody>().position;
		}
		else if (this.m_SyncedWorldPosition != Vector3.zero)
		{
			// Under 5 units the body moves 25% of the gap per second; a 4 unit gap with 0.02 s
			// frames moves 0.02 units. At 5 units or more it snaps straight to the synced
			// position.
			float magnitude = (this.m_SyncedWorldPosition - base.GetComponent<Rigidbody>().position).magnitude;
			if (magnitude < 5f)
			{
				Vector3 a = (this.m_SyncedWorldPosition - base.GetComponent<Rigidbody>().position).normalized * magnitude;
				Vector3 b = a * 0.25f;
				Rigidbody component = base.GetComponent<Rigidbody>();
				component.position += b * Time.deltaTime;
			}
			else
			{
				base.GetComponent<Rigidbody>().position = this.m_SyncedWorldPosition;
			}
		}
		if (this.MyOwner != null && !this.HasExploded)
		{
			// Fires once the estimated server time is no longer within 30000 ms of the owner's
			// meltdown start and the sphere has flown over 0.5 s.
			if (!PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.MyOwner.LastReactorMeltdownBeginTime, 30000) && this.FlightTime > 0.5f)
			{
				// Resetting both owner timestamps to int.MinValue ends the meltdown and eject
				// windows for the owner ship.
				this.MyOwner.LastReactorMeltdownBeginTime = int.MinValue;
				this.MyOwner.ReactorLastCoreEjectServerTime = int.MinValue;
				if (!this.DisableSelfDetonation)
				{
					this.Detonate();
					return;
				}
				// With self-detonation off, the sphere is only marked as exploded; no explosion or
				// damage happens.
				this.HasExploded = true;
				return;
			}
			else
			{
				// Outside 3000 ms of the last core eject the visual is shown and pulses; inside
				// that window the mesh stays hidden.
				if (!PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.MyOwner.ReactorLastCoreEjectServerTime, 3000))
				{
					if (!this.VisibleMesh.gameObject.activeSelf)
					{
						this.VisibleMesh.SetActive(true);
					}
					// The brightness ends up between 0.9 and 2.1 each frame, which gives the
					// flicker.
					this.MyLensFlare.brightness = Mathf.Clamp01(this.MyLensFlare.brightness - Time.fixedDeltaTime * 8f) + UnityEngine.Random.RandomRange(-0.1f, 0.1f) + 1f;
					// The clamp always returns 7, so the scale jitters between 6.7 and 7.3.
					this.m_CurrentScale = Mathf.Clamp(25f, 1f, 7f) + UnityEngine.Random.RandomRange(-0.3f, 0.3f);
					this.Mesh.transform.localScale = new Vector3(this.m_CurrentScale, this.m_CurrentScale, this.m_CurrentScale);
					this.CoreLensFlarePS.startSize = 250f;
					this.CoreLensFlareAltPS.startSize = 200f;
					this.RingPS.startSize = 120.23f;
					this.RingAltPS.startSize = 60f;
					this.EnergySphereLight.range = 2500f;
					this.EnergySphereLight.intensity = 2.5f + UnityEngine.Random.RandomRange(-0.1f, 0.2f);
					return;
				}
				if (this.VisibleMesh.gameObject.activeSelf)
				{
					this.VisibleMesh.SetActive(false);
					return;
				}
			}
		}
		else if (this.VisibleMesh.gameObject.activeSelf)
		{
			this.VisibleMesh.SetActive(false);
		}
	}

	/// <summary>
	/// HasExploded makes this run at most once per sphere. With no owner ship, nothing is spawned
	/// and the mesh is not hidden.
	/// </summary>
	private void Detonate()
	{
		if (!this.HasExploded)
		{
			this.HasExploded = true;
			if (this.MyOwner != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.EnergySphereExplosionPrefab, base.transform.position, base.transform.rotation);
				PLEnergySphereExplosion component = gameObject.GetComponent<PLEnergySphereExplosion>();
				if (component != null)
				{
					component.Init(8f, this.MaxRange);
				}
				// Only the master client applies damage and destroys the object, so each hit
				// happens once across the session.
				if (PhotonNetwork.isMasterClient)
				{
					PLNetworkManager.Instance.WaitForNetworkDestroy(base.gameObject, 2f);
					// Every ship in range is hit, including the owner's own ship if it is close
					// enough.
					foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
					{
						if (plshipInfoBase != null)
						{
							float num = (plshipInfoBase.Exterior.transform.position - base.transform.position).magnitude;
							if (num < this.MaxRange)
							{
								// Damage is (1 - (d / 2000 + 0.001)) * 1800: at 500 units, t =
								// 0.251 and damage is about 1348; at 0 units it is about 1798.
								float t = Mathf.Clamp01(num / this.MaxRange);
								t += 0.001f;
								float d = Mathf.Clamp01(1f - t) * 1800f;
								plshipInfoBase.TakeDamage(d, false, EDamageType.E_ENERGY, UnityEngine.Random.Range(0f, 1f), -1, this.MyOwner, -1);
							}
						}
					}
				}
				this.VisibleMesh.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Kept in step by InitSphere adding and OnDestroy removing.
	/// </summary>
	public static List<PLEnergySphere> All = new List<PLEnergySphere>();

	private int m_ShipOwnerID = -1;

	public GameObject Mesh;

	public LensFlare MyLensFlare;

	private Vector3 m_SyncedWorldPosition;

	private float m_CurrentScale = 1f;

	private float m_ScaleFactor = 1f;

	public float DamageMultiplier = 1f;

	private bool m_Initialized;

	private PLShipInfoBase MyOwner;

	public ParticleSystem CoreLensFlarePS;

	public ParticleSystem CoreLensFlareAltPS;

	public ParticleSystem RingPS;

	public ParticleSystem RingAltPS;

	[HideInInspector]
	public bool DisableSelfDetonation;

	/// <summary>
	/// Used both as the explosion radius passed to the effect and as the damage cutoff.
	/// </summary>
	private float MaxRange = 2000f;

	public Light EnergySphereLight;

	public GameObject VisibleMesh;

	private float FlightTime;

	private bool HasExploded;
}
