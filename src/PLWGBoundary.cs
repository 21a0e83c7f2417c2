/*
 * Keeps ships near the world origin. When a ship's collider leaves this trigger, that ship is
 * recorded. Each physics step it is then pushed back toward the origin with a force that grows
 * over time, and a particle effect and sound are shown at its position. If it stays outside for
 * more than 10 seconds while a PLWarpGuardian exists, a damage RPC is sent to all clients.
 * Re-entering the trigger clears the record, which fades the particles and stops the sound.
 */
using UnityEngine;

public class PLWGBoundary : MonoBehaviour
{
	private void Start()
	{
		// One emission module is cached per child particle system, using the same
		// GetComponentsInChildren order, so index i always refers to the same system.
		this.BoundaryForceVisualPS_Emm = new ParticleSystem.EmissionModule[this.BoundaryForceVisual.GetComponentsInChildren<ParticleSystem>().Length];
		for (int i = 0; i < this.BoundaryForceVisualPS_Emm.Length; i++)
		{
			this.BoundaryForceVisualPS_Emm[i] = this.BoundaryForceVisual.GetComponentsInChildren<ParticleSystem>()[i].emission;
		}
		this.MyCollider = base.GetComponent<Collider>();
		// The trigger starts off and is only switched on by Update once lifetime passes 2 seconds,
		// so no enter/exit callbacks fire before then.
		this.MyCollider.enabled = false;
		PLMusic.RegisterAkGameObjForExternalSpaceListener(this.BoundaryForceVisual.gameObject);
	}

	private void FixedUpdate()
	{
		if (this.ShipExitingBoundary != null && this.ShipExitingBoundary.ExteriorRigidbody != null)
		{
			// The push direction is from the origin to the ship, so the negated vector points back
			// at the world origin.
			Vector3 normalized = this.ShipExitingBoundary.ExteriorRigidbody.position.normalized;
			// The force grows with time outside. At 0 s it is 25000 × 3 = 75,000, and at 5 s it is
			// 25000 × 13 = 325,000.
			this.ShipExitingBoundary.ExteriorRigidbody.AddForce(-normalized * 25000f * (3f + this.outsideOfBubbleTime * 2f));
			this.BoundaryForceVisual.transform.rotation = Quaternion.LookRotation(-normalized);
			this.BoundaryForceVisual.transform.position = this.ShipExitingBoundary.ExteriorRigidbody.position;
		}
	}

	private void Update()
	{
		if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			// Time only accumulates while the player ship exists and is not in warp, so the
			// 2-second arming delay is counted in non-warp time.
			this.lifetime += Time.deltaTime;
		}
		this.MyCollider.enabled = (this.lifetime > 2f);
		if (this.ShipExitingBoundary != null)
		{
			this.outsideOfBubbleTime += Time.deltaTime;
			PLGlobal.SafeGameObjectSetActive(this.BoundaryForceVisual, true);
			for (int i = 0; i < this.BoundaryForceVisualPS_Emm.Length; i++)
			{
				ParticleSystem.EmissionModule boundaryForceVisualPS_Emm = this.BoundaryForceVisualPS_Emm[i];
				// EmissionModule is a struct interface onto the particle system, so writing to the
				// local copy still changes the system. Lerping with t = deltaTime × 2 eases each
				// rate toward 300 per frame.
				boundaryForceVisualPS_Emm.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Lerp(this.BoundaryForceVisualPS_Emm[i].rateOverTime.constant, 300f, Time.deltaTime * 2f));
			}
			if (!this.BoundaryBubbleSFXPlaying)
			{
				this.BoundaryBubbleSFXPlaying = true;
				PLMusic.PostEvent("play_sx_ship_warpguardian_bubble", this.BoundaryForceVisual.gameObject);
			}
			if (PLWarpGuardian.Instance != null && this.outsideOfBubbleTime > 10f)
			{
				// The damage of 10,000,000 is credited to the warp guardian's ship and sent to
				// every client.
				PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[]
				{
					this.ShipExitingBoundary.ShipID,
					10000000f,
					false,
					7,
					0f,
					-1,
					PLWarpGuardian.Instance.ShipID,
					-1
				});
				return;
			}
		}
		else
		{
			this.outsideOfBubbleTime = 0f;
			PLGlobal.SafeGameObjectSetActive(this.BoundaryForceVisual, false);
			for (int j = 0; j < this.BoundaryForceVisualPS_Emm.Length; j++)
			{
				ParticleSystem.EmissionModule boundaryForceVisualPS_Emm2 = this.BoundaryForceVisualPS_Emm[j];
				boundaryForceVisualPS_Emm2.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Lerp(this.BoundaryForceVisualPS_Emm[j].rateOverTime.constant, 0f, Time.deltaTime * 4f));
				// Once a rate eases below 30 it is snapped to 0, so the fade ends instead of
				// approaching zero forever.
				if (this.BoundaryForceVisualPS_Emm[j].rateOverTime.constant < 30f)
				{
					this.BoundaryForceVisualPS_Emm[j].rateOverTime = new ParticleSystem.MinMaxCurve(0f);
				}
			}
			if (this.BoundaryBubbleSFXPlaying)
			{
				this.BoundaryBubbleSFXPlaying = false;
				PLMusic.PostEvent("stop_sx_ship_warpguardian_bubble", this.BoundaryForceVisual.gameObject);
				return;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		PLShipInfo componentInParent = other.GetComponentInParent<PLShipInfo>();
		// Only the ship currently being tracked is cleared; other ships entering the trigger are
		// ignored.
		if (componentInParent != null && this.ShipExitingBoundary == componentInParent)
		{
			this.ShipExitingBoundary = null;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		PLShipInfo componentInParent = other.GetComponentInParent<PLShipInfo>();
		if (componentInParent != null)
		{
			// Only one ship is tracked at a time, so the most recent ship to leave replaces any
			// earlier one.
			this.ShipExitingBoundary = componentInParent;
		}
	}

	private PLShipInfo ShipExitingBoundary;

	private Collider MyCollider;

	private float lifetime;

	public GameObject BoundaryForceVisual;

	private ParticleSystem.EmissionModule[] BoundaryForceVisualPS_Emm;

	private bool BoundaryBubbleSFXPlaying;

	private float outsideOfBubbleTime;
}
