/*
 * Runs a networked grenade from spawn to explosion. Update counts lifetime and freezes physics
 * while the grenade is stuck. It streams the transform at a rate that slows over time and reads
 * the spawn data once. It explodes once MaxLifetime passes. The stuck flag travels from the owner
 * to the other clients through Photon serialization, and FixedUpdate adds extra downward force on
 * the owner only.
 */
using Photon;
using UnityEngine;

public class PLGrenadeInstance : PLMonoBehaviour
{
	public GameObject ExplosionPrefab;

	protected float MaxLifetime = 5f;

	protected float Lifetime;

	private float LastTransformInfoSentTime;

	private bool initDataCompleted;

	public PLTeleportationLocationInstance MyTLI;

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	public int LastTransformNetUpdate_ServerMsTime = int.MinValue;

	protected bool m_IsStuck;

	protected Collider m_Collider;

	protected int m_Launcher_NetID;

	protected PLPawnItem_LauncherBase MyLauncher;

	protected PLPlayer PlayerOwner;

	protected float m_UpdateTimingFactor = 1f;

	protected bool m_GrenadeGravityEnabled = true;

	/// <summary>
	/// Also callable as an RPC. The spawned explosion and its direct children take the grenade's
	/// layer before the grenade object is destroyed.
	/// </summary>
	[PunRPC]
	public virtual void Explode()
	{
		if (ExplosionPrefab != null)
		{
			GameObject gameObject = Object.Instantiate(ExplosionPrefab, base.transform.position, base.transform.rotation);
			gameObject.layer = base.gameObject.layer;
			foreach (Transform item in gameObject.transform)
			{
				item.gameObject.layer = base.gameObject.layer;
			}
		}
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Returns 0 here. Subclasses can override it to give a score.
	/// </summary>
	public virtual float CalculateDetonationScore()
	{
		return 0f;
	}

	protected override void Start()
	{
		base.Start();
		m_Collider = GetComponent<Collider>();
	}

	protected override void Update()
	{
		base.Update();
		Lifetime += Time.deltaTime;
		float num;
		// Sets the transform send interval in seconds: 0.5 when stuck, then 0.1, 0.2 and 0.3 as
		// lifetime passes 1.5 s and 3 s. All of these are scaled by m_UpdateTimingFactor.
		if (m_IsStuck)
		{
			num = 0.5f;
		}
		else if (Lifetime > 3f)
		{
			num = 0.3f;
		}
		else if (Lifetime > 1.5f)
		{
			num = 0.2f;
		}
		else
		{
			num = 0.1f;
		}
		if (m_Collider != null)
		{
			// A stuck grenade stops colliding and becomes kinematic. Its velocity and gravity are
			// cleared each frame so it stays in place.
			m_Collider.enabled = !m_IsStuck;
		}
		if (_rigidbody != null)
		{
			_rigidbody.isKinematic = m_IsStuck;
		}
		if (m_IsStuck)
		{
			_rigidbody.velocity = Vector3.zero;
			_rigidbody.useGravity = false;
		}
		// Only the owning client sends unreliable transform updates.
		if (photonView.isMine && Time.time - LastTransformInfoSentTime > num * m_UpdateTimingFactor)
		{
			LastTransformInfoSentTime = Time.time;
			PLServer.Instance.SendUnreliableGrenadeTransformUpdateToOthers(photonView, _rigidbody);
		}
		if (photonView != null)
		{
			// Reads instantiation data only once. The layout is [0] layer, [1] sub-hub ID, [2]
			// launcher net ID, [3] owning player ID. The launcher is looked up only when the
			// owning player is found.
			if (!initDataCompleted && photonView.instantiationData != null)
			{
				initDataCompleted = true;
				int num3 = (int)photonView.instantiationData[0];
				int subhubID = (int)photonView.instantiationData[1];
				m_Launcher_NetID = (int)photonView.instantiationData[2];
				int playerID = (int)photonView.instantiationData[3];
				base.gameObject.layer = num3;
				foreach (Transform item in base.transform)
				{
					item.gameObject.layer = num3;
				}
				MyTLI = PLTeleportationLocationInstance.GetTLIWIthSubHubID(subhubID);
				if (PLServer.Instance != null)
				{
					PlayerOwner = PLServer.Instance.GetPlayerFromPlayerID(playerID);
					if (PlayerOwner != null)
					{
						MyLauncher = PlayerOwner.MyInventory.GetItemAtNetID(m_Launcher_NetID) as PLPawnItem_LauncherBase;
					}
				}
			}
		}
		// Each running instance calls Explode locally once its lifetime exceeds MaxLifetime, which
		// is 5 s by default.
		if (Lifetime > MaxLifetime)
		{
			Explode();
		}
	}

	/// <summary>
	/// Only m_IsStuck is synchronized. The writer sends it and readers overwrite their local copy.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(m_IsStuck);
		}
		else
		{
			m_IsStuck = (bool)stream.ReceiveNext();
		}
	}

	protected virtual void FixedUpdate()
	{
		// Extra downward force is applied only by the owner, and only while gravity is enabled and
		// the grenade is not stuck.
		if (m_GrenadeGravityEnabled && photonView.isMine && !m_IsStuck)
		{
			_rigidbody.AddForce(-5f * Vector3.up);
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		// The bounce sound plays only for impacts above 3.5 relative speed. The collider's tag
		// picks the material switch and the impact speed drives the magnitude parameter.
		if (collision.relativeVelocity.magnitude > 3.5f)
		{
			PLMusic.SetSwitch("material", collision.collider.tag, base.gameObject);
			PLMusic.SetObjectRTPCValue("impact_magnitude", collision.relativeVelocity.magnitude, base.gameObject);
			PLMusic.PostEvent("play_sx_player_item_grenade_bounce", base.gameObject);
		}
	}
}
