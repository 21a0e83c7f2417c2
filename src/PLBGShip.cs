/*
 * Runs a background civilian ship. On the master client it picks random destinations around an
 * anchor, keeps only those with a clear path, steers toward them with torque, and thrusts when
 * nearly aligned. It also warps out and back in at random. Whether the renderer is enabled is the
 * ship's visibility, and it drives the collider and VisibleObjectRoot. State goes out through
 * OnPhotonSerializeView. The master switches that sync between unreliable and off to limit
 * traffic. Clients apply only packets newer than the last one processed, and snap the transform
 * only on large differences.
 */
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;

public class PLBGShip : PLSpaceTarget
{
	public float RotationSpeed = 1f;

	public float RotationAutoUpSpeed = 1f;

	public float ThrottleSpeed = 1f;

	public Transform[] Raycasters;

	public GameObject Explosion;

	public GameObject VisibleObjectRoot;

	public MeshRenderer ExteriorMeshRenderer;

	public MeshCollider ExteriorMeshCollider;

	public Transform TargetToBeAround;

	public float TargetToBeAround_MinRange = 300f;

	public float TargetToBeAround_MaxRange = 1000f;

	public ParticleSystem[] ThrusterParticles;

	public Light[] ThrusterLights;

	/// <summary>
	/// Captured in Start so that Throttle, from 0 to 1, can scale each emitter and light from its
	/// original value.
	/// </summary>
	private float[] ThrusterParticles_StartingEmissionRate;

	private float[] ThrusterLights_StartingIntensity;

	/// <summary>
	/// Time of the last destination check. Start may push it into the future to delay the first
	/// pick.
	/// </summary>
	[HideInInspector]
	public float LastCheckTargetLoc;

	private float Throttle;

	private Vector3 TargetLoc;

	private Rigidbody MyRigidbody;

	/// <summary>
	/// Set on damage and on each warp. Destinations are chosen only within 60 s of it, and warps
	/// wait more than 5 s after it.
	/// </summary>
	private float LastWarpTime;

	private float LastTargetPosAssignedTime;

	private float LastCheckPhotonViewSynchronizationTime;

	/// <summary>
	/// Cycles from 0 to 9. Only index 0 enables unreliable sync on the regular path.
	/// </summary>
	private int PhotonViewSynchronizationModeIndex;

	private PLAmbientSFXControl AmbientSFX;

	/// <summary>
	/// Server milliseconds of the newest packet applied. It starts at int.MinValue so the first
	/// real packet passes.
	/// </summary>
	private int lastProcessedTime = int.MinValue;

	/// <summary>
	/// Makes up to 50 tries at a spot with no layer-0 collider within 150 units. If every try fails
	/// the ship stays where it is. Otherwise it gets a near-level pose with a random heading.
	/// </summary>
	private void RepositionInEmptySpace()
	{
		for (int i = 0; i < 50; i++)
		{
			Vector3 candidatePos = GetRandomTargetPos();
			if (!Physics.CheckSphere(candidatePos, 150f, 1))
			{
				base.transform.position = candidatePos;
				base.transform.rotation = Quaternion.Euler(Random.Range(-5f, 5f), Random.Range(-180f, 180f), Random.Range(-5f, 5f));
				break;
			}
		}
	}

	/// <summary>
	/// Ignores the damage amount. It plays the explosion and hides the ship, and FixedUpdate then
	/// disables its collider and root. Resetting LastWarpTime makes the next warp-in wait more than
	/// 5 s.
	/// </summary>
	public override void TakeDamage(float damage)
	{
		if (Explosion != null)
		{
			Object.Instantiate(Explosion, base.transform.position, base.transform.rotation);
		}
		ExteriorMeshRenderer.enabled = false;
		LastWarpTime = Time.time;
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Projectiles still alive explode against this ship. Any other contact sets the
		// destination to the current spot, which stops thrusting.
		if (collision.collider.transform.CompareTag("Projectile"))
		{
			PLProjectile component = collision.collider.gameObject.GetComponent<PLProjectile>();
			if (component != null && component.GetLifeTime() > 0f)
			{
				component.Explode(this, collision.contacts[0].point, collision.contacts[0].normal);
			}
		}
		else
		{
			TargetLoc = base.transform.position;
		}
	}

	protected override void Start()
	{
		base.Start();
		MyRigidbody = GetComponent<Rigidbody>();
		MyRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		AmbientSFX = base.gameObject.AddComponent<PLAmbientSFXControl>();
		AmbientSFX.Event = "sx_ship_civiliantransport_idle";
		m_VisibleToPlayersInUI = false;
		if (ExteriorMeshCollider == null)
		{
			ExteriorMeshCollider = GetComponent<MeshCollider>();
		}
		if (ExteriorMeshRenderer == null)
		{
			ExteriorMeshRenderer = GetComponent<MeshRenderer>();
		}
		// Layer 19 keeps the ship out of its own layer-0 clear-space and path checks.
		base.gameObject.layer = 19;
		if (PhotonNetwork.isMasterClient)
		{
			RepositionInEmptySpace();
			TargetLoc = base.transform.position;
			// Values 21 to 99 pass, so 79 ships in 100 wait an extra 1 to 60 s before their first
			// destination check.
			if (UnityEngine.Random.Range(0, 100) > 20)
			{
				LastCheckTargetLoc = Time.time + UnityEngine.Random.Range(1f, 60f);
			}
			SpaceTargetID = PLServer.ServerSpaceTargetIDCounter++;
			PLEncounterManager.Instance.AllSpaceTargets.Add(SpaceTargetID, this);
		}
		else
		{
			// Clients start hidden until a serialized visible state arrives.
			ExteriorMeshRenderer.enabled = false;
		}
		PLGameStatic.Instance.AllBGShips.Add(this);
		ThrusterParticles_StartingEmissionRate = new float[ThrusterParticles.Length];
		for (int i = 0; i < ThrusterParticles.Length; i++)
		{
			ThrusterParticles_StartingEmissionRate[i] = ThrusterParticles[i].emissionRate;
		}
		ThrusterLights_StartingIntensity = new float[ThrusterLights.Length];
		for (int j = 0; j < ThrusterLights.Length; j++)
		{
			ThrusterLights_StartingIntensity[j] = ThrusterLights[j].intensity;
		}
	}

	private IEnumerator SetVisibleIn(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		ExteriorMeshRenderer.enabled = true;
	}

	private Vector3 GetRandomTargetPos()
	{
		Vector3 result = Vector3.zero;
		if (TargetToBeAround == null)
		{
			// With no anchor, the position is taken around the world origin, 300 to 1000 units out
			// by default.
			result = Random.onUnitSphere * Random.Range(TargetToBeAround_MinRange, TargetToBeAround_MaxRange);
		}
		else
		{
			result = TargetToBeAround.position + Random.onUnitSphere * Random.Range(TargetToBeAround_MinRange, TargetToBeAround_MaxRange);
		}
		return result;
	}

	protected override void Update()
	{
		base.Update();
		// Ambient sound plays only while the viewed pawn is aboard a ship.
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null)
		{
			AmbientSFX.SFXEnabled = true;
		}
		else
		{
			AmbientSFX.SFXEnabled = false;
		}
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		// Sync stays unreliable for 8 s after a player connects and for 3 s after a warp or a new
		// destination, so clients catch up quickly.
		if (Time.time - PLNetworkManager.Instance.LastPlayerConnectedTime < 8f || Time.time - LastWarpTime < 3f || Time.time - LastTargetPosAssignedTime < 3f)
		{
			photonView.synchronization = ViewSynchronization.Unreliable;
			PhotonViewSynchronizationModeIndex = 0;
		}
		else if (Time.time - LastCheckPhotonViewSynchronizationTime > UnityEngine.Random.Range(0.3f, 1.2f))
		{
			LastCheckPhotonViewSynchronizationTime = Time.time;
			if (Throttle > 0.25f && UnityEngine.Random.Range(0, 8) == 0)
			{
				photonView.synchronization = ViewSynchronization.Unreliable;
			}
			else
			{
				// Otherwise only one check in ten, at index 0, enables sync. A check runs every
				// 0.3 to 1.2 s.
				photonView.synchronization = ((PhotonViewSynchronizationModeIndex == 0) ? ViewSynchronization.Unreliable : ViewSynchronization.Off);
			}
			PhotonViewSynchronizationModeIndex++;
			PhotonViewSynchronizationModeIndex %= 10;
		}
	}

	[PunRPC]
	private void WarpIn()
	{
		// Relocates before broadcasting the effect, so the effect plays at the new position.
		if (PhotonNetwork.isMasterClient)
		{
			RepositionInEmptySpace();
		}
		if (PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.photonView.RPC("WarpInEffect", PhotonTargets.All, base.transform.position, base.transform.rotation);
		}
		// Every client shows the mesh half a second after the warp-in effect.
		StartCoroutine(SetVisibleIn(0.5f));
		LastWarpTime = Time.time;
		PLMusic.PostEvent("play_sx_ship_civiliantransport_warpin", base.gameObject);
	}

	[PunRPC]
	private void WarpOut()
	{
		if (PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.photonView.RPC("WarpOutEffect", PhotonTargets.All, base.transform.position, base.transform.rotation);
		}
		ExteriorMeshRenderer.enabled = false;
		LastWarpTime = Time.time;
		PLMusic.PostEvent("play_sx_ship_civiliantransport_warpout", base.gameObject);
	}

	private void FixedUpdate()
	{
		if (photonView == null || ExteriorMeshCollider == null || ExteriorMeshRenderer == null || Raycasters == null)
		{
			return;
		}
		if (PhotonNetwork.isMasterClient)
		{
			// The destination is re-picked only within 60 s of the last warp, and only after more
			// than 20 s (or 2 s while TargetLoc is zero). Even then there is a 1-in-10 chance per
			// physics step.
			if (Time.fixedTime - LastWarpTime < 60f && (Time.fixedTime - LastCheckTargetLoc > 20f || (TargetLoc == Vector3.zero && Time.fixedTime - LastCheckTargetLoc > 2f)) && UnityEngine.Random.Range(0, 10) == 0)
			{
				LastCheckTargetLoc = Time.fixedTime;
				if (Raycasters.Length != 0)
				{
					Transform raycaster = Raycasters[UnityEngine.Random.Range(0, Raycasters.Length)];
					if (raycaster != null)
					{
						Vector3 randomTargetPos = GetRandomTargetPos();
						Vector3 normalized = (randomTargetPos - raycaster.position).normalized;
						float magnitude = (randomTargetPos - raycaster.position).magnitude;
						// The own collider is off during the casts so it cannot block its own
						// path. Casting from both ends also catches obstacles overlapping either
						// endpoint, which a single cast starting inside them would miss.
						ExteriorMeshCollider.enabled = false;
						if (!Physics.SphereCast(new Ray(raycaster.position, normalized), 50f, magnitude, 1) && !Physics.SphereCast(new Ray(randomTargetPos, -normalized), 50f, magnitude, 1))
						{
							TargetLoc = randomTargetPos;
							LastTargetPosAssignedTime = Time.fixedTime;
						}
						ExteriorMeshCollider.enabled = true;
					}
				}
			}
			// Warp-out has a 3-in-40000 chance per step and warp-in 3-in-30000. At 50 steps a
			// second that is roughly 267 s and 200 s on average.
			if (UnityEngine.Random.Range(0, 40000) < 3 && ExteriorMeshRenderer.enabled && Time.fixedTime - LastWarpTime > 5f)
			{
				photonView.RPC("WarpOut", PhotonTargets.All);
			}
			if (UnityEngine.Random.Range(0, 30000) < 3 && !ExteriorMeshRenderer.enabled && Time.fixedTime - LastWarpTime > 5f)
			{
				photonView.RPC("WarpIn", PhotonTargets.All);
			}
		}
		ExteriorMeshCollider.enabled = ExteriorMeshRenderer.enabled;
		PLGlobal.SafeGameObjectSetActive(VisibleObjectRoot, ExteriorMeshCollider.enabled);
		Vector3 toTarget = (TargetLoc - base.transform.position).normalized;
		// 1 when facing the target, 0 when perpendicular or facing away.
		float alignment = Mathf.Clamp01(Vector3.Dot(base.transform.forward, toTarget));
		bool thrusting = false;
		if (MyRigidbody != null)
		{
			// Moves only while more than 100 units away (10000 is 100 squared) and visible. Thrust
			// needs alignment above 0.99, roughly 8 degrees. Turning torque grows with alignment.
			if (Vector3.SqrMagnitude(TargetLoc - base.transform.position) > 10000f && ExteriorMeshRenderer.enabled)
			{
				if (alignment > 0.99f)
				{
					MyRigidbody.AddForce(base.transform.forward * 2650f * Throttle * ThrottleSpeed * alignment * alignment);
					thrusting = true;
				}
				PLGlobal.RotateRigidbodyWithTorque(MyRigidbody, PLGlobal.SafeLookRotation(toTarget), (3000f + alignment * 1500f) * RotationSpeed);
			}
			else
			{
				// Near the destination, or while hidden, the ship rights itself and keeps only its
				// heading.
				PLGlobal.RotateRigidbodyWithTorque(MyRigidbody, Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, 0f), 1300f * RotationAutoUpSpeed);
			}
		}
		if (ThrusterParticles != null)
		{
			for (int i = 0; i < ThrusterParticles.Length; i++)
			{
				if (ThrusterParticles[i] != null)
				{
					ThrusterParticles[i].emissionRate = Throttle * ThrusterParticles_StartingEmissionRate[i];
				}
			}
		}
		if (ThrusterLights != null)
		{
			for (int j = 0; j < ThrusterLights.Length; j++)
			{
				if (ThrusterLights[j] != null)
				{
					ThrusterLights[j].intensity = Throttle * ThrusterLights_StartingIntensity[j];
				}
			}
		}
		if (thrusting)
		{
			// At full alignment Throttle rises 0.2 per second, taking about 5 s from 0 to 1. Any
			// step without thrust drops it to 0.
			Throttle += alignment * alignment * Time.fixedDeltaTime * 0.2f;
		}
		else
		{
			Throttle = 0f;
		}
		Throttle = Mathf.Clamp01(Throttle);
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawSphere(TargetLoc, 5f);
		Gizmos.DrawLine(base.transform.position, TargetLoc);
	}

	private void HandleUnreliableData(ExitGames.Client.Photon.Hashtable hashtable)
	{
	}

	/// <summary>
	/// The write and read order must match: ID, destination, position, rotation, visibility, server
	/// milliseconds.
	/// </summary>
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(SpaceTargetID);
			stream.SendNext(TargetLoc);
			stream.SendNext(base.transform.position);
			stream.SendNext(base.transform.rotation);
			if (ExteriorMeshRenderer != null)
			{
				stream.SendNext(ExteriorMeshRenderer.enabled);
			}
			else
			{
				stream.SendNext(false);
			}
			if (PLServer.Instance != null)
			{
				stream.SendNext(PLServer.Instance.GetEstimatedServerMs());
			}
			else
			{
				// int.MinValue never exceeds lastProcessedTime, so packets carrying it leave the
				// state unchanged.
				stream.SendNext(int.MinValue);
			}
			return;
		}
		int spaceTargetID = (int)stream.ReceiveNext();
		Vector3 targetLoc = (Vector3)stream.ReceiveNext();
		Vector3 position = (Vector3)stream.ReceiveNext();
		Quaternion rotation = (Quaternion)stream.ReceiveNext();
		bool visible = (bool)stream.ReceiveNext();
		int serverMs = (int)stream.ReceiveNext();
		if (serverMs > lastProcessedTime)
		{
			lastProcessedTime = serverMs;
			TargetLoc = targetLoc;
			ExteriorMeshRenderer.enabled = visible;
			// Snaps only when more than about 35.4 units off (1250 squared) or more than 10
			// degrees off. Smaller drift is left to interpolation and local physics.
			if (Vector3.SqrMagnitude(position - base.transform.position) > 1250f)
			{
				base.transform.position = position;
			}
			if (Quaternion.Angle(rotation, base.transform.rotation) > 10f)
			{
				base.transform.rotation = rotation;
			}
		}
		// The ID is adopted even from packets skipped as stale, and registered under the received
		// key.
		if (spaceTargetID != SpaceTargetID)
		{
			SpaceTargetID = spaceTargetID;
			PLEncounterManager.Instance.AllSpaceTargets[SpaceTargetID] = this;
		}
	}
}
