/*
 * Simulates one fire on a ship. Each frame it finds its room once, then, while burning, grows or
 * fades with the ship's oxygen, fire talents and fire suppression, and burns oxygen (green fire
 * adds oxygen instead). The master client handles spreading, damage to nearby pawns and removal:
 * when the intensity reaches zero it unregisters the fire from the ship, tells other clients to
 * remove it and destroys the object after 3 s. Particle and light output follow the intensity but
 * only while the room is visible.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLFire : PLMonoBehaviour
{
	public bool GetFlamesActive()
	{
		return this.FlamesActive;
	}

	/// <summary>
	/// The 3 second delay in the caller lets the particles die out before the object goes away.
	/// </summary>
	private IEnumerator DestroyInTime(float inSec)
	{
		yield return new WaitForSeconds(inSec);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	private void OnDestroy()
	{
		// Skips the audio event while the network manager is missing or shutting down.
		if (PLNetworkManager.Instance != null && !PLNetworkManager.Instance.IsShuttingDown)
		{
			PLMusic.PostEvent("stop_ship_generic_internal_fire_burning", base.gameObject);
		}
	}

	/// <summary>
	/// Registers the fire in its ship under this ID; the same ID is later used to remove it locally
	/// and over RPC.
	/// </summary>
	public void InitFire(PLShipInfo inShip, int inFireID)
	{
		this.MyShip = inShip;
		this.FireID = inFireID;
		this.MyShip.AllFires[this.FireID] = this;
	}

	protected override void Update()
	{
		// The room is looked up only until one is found; a fire outside every room keeps searching
		// each frame.
		if (this.MyShip != null && this.MyRoomArea == null)
		{
			PLRoomArea closestRoomArea = null;
			float closestSqrDistance = float.MaxValue;
			foreach (PLRoomArea roomArea in this.MyShip.AllRoomAreas)
			{
				if (roomArea.Contains(this._transform.position, 1f))
				{
					// Among rooms that contain the fire within a margin of 1, picks the one whose
					// nearest bounding box is closest.
					float sqrDistance = Vector3.SqrMagnitude(roomArea.GetClosestAABB(this._transform.position).transform.position - base.transform.position);
					if (sqrDistance < closestSqrDistance)
					{
						closestRoomArea = roomArea;
						closestSqrDistance = sqrDistance;
					}
				}
			}
			this.MyRoomArea = closestRoomArea;
		}
		if (this.FlamesActive)
		{
			if (this.MyShip != null && PhotonNetwork.isMasterClient && !this.IsGreenFire && this.MyShip.MyStats.OxygenLevel > 0f)
			{
				float num = this.Intensity;
				num *= 1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_FIRE_SPREAD, this.MyShip.GetIsPlayerShip());
				// The spread chance is per frame: intensity 3 with no beacon bonus gives 0.006 * 3
				// = 1.8% each frame, and the ship's count of non-null fires caps spreading at 20.
				if (UnityEngine.Random.value < 0.006f * num && !this.HasSpread && this.MyShip.CountNonNullFires() < 20)
				{
					this.Spread();
				}
			}
			float num2 = 1f;
			if (PLServer.Instance != null && this.MyShip != null)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4, this.MyShip);
				if (cachedFriendlyPlayerOfClass != null)
				{
					// Each point in talent 19 of the class-4 player cuts the growth rate by 10%;
					// two points give 0.8.
					num2 -= (float)cachedFriendlyPlayerOfClass.Talents[19] * 0.1f;
				}
			}
			// Normal fire grows only while oxygen is at least 0.03, so between 0.02 and 0.03 it
			// neither grows nor takes the low-oxygen decay.
			if (this.IsGreenFire || this.MyShip.MyStats.OxygenLevel >= 0.03f)
			{
				this.Intensity += Time.deltaTime * 0.07f * num2;
			}
			// Intensity stays within 0 to 7, which also bounds the particle and light values
			// below.
			this.Intensity = Mathf.Clamp(this.Intensity, 0f, 7f);
			if (this.MyShip != null)
			{
				if (!this.IsGreenFire)
				{
					// Oxygen burns at 0.0005 per second per intensity point, so a fire at 7 uses
					// 0.0035 per second.
					this.MyShip.MyStats.OxygenLevel -= Time.deltaTime * 0.0005f * this.Intensity;
					if (this.MyShip.MyStats.OxygenLevel <= 0.02f)
					{
						this.Intensity -= Time.deltaTime * 0.1f;
					}
					// On the master client, a fire with no room fades at 0.1 per second.
					if (PhotonNetwork.isMasterClient && this.MyRoomArea == null)
					{
						this.Intensity -= Time.deltaTime * 0.1f;
					}
					if (this.MyShip.ShouldShipSuppressFires())
					{
						this.Intensity -= Time.deltaTime * 0.5f;
					}
				}
				else
				{
					this.MyShip.MyStats.OxygenLevel += Time.deltaTime * 0.001f * this.Intensity;
				}
			}
			// Damage is dealt at most once per second, to pawns on the same ship within a squared
			// distance of 3 (about 1.73 units).
			if (PhotonNetwork.isMasterClient && Time.time - this.LastDoneDamageTime > 1f && PLNetworkManager.Instance.CurrentGame != null)
			{
				this.LastDoneDamageTime = Time.time;
				foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
				{
					if (plpawn != null && plpawn.ShouldTakeDamage() && plpawn.CurrentShip == this.MyShip && (plpawn.transform.position - base.transform.position).sqrMagnitude < 3f)
					{
						plpawn.photonView.RPC("TakeFireDamage", PhotonTargets.All, new object[]
						{
							15f
						});
					}
				}
			}
			// Removal runs only on the master client; other clients drop the fire through the
			// RemoveFireWithID RPC.
			if (this.Intensity <= 0f && PhotonNetwork.isMasterClient)
			{
				if (this.FireID != -1)
				{
					this.MyShip.AllFires.Remove(this.FireID);
				}
				PLServer.Instance.photonView.RPC("RemoveFireWithID", PhotonTargets.Others, new object[]
				{
					this.MyShip.ShipID,
					this.FireID
				});
				// Clearing the flag stops all burning logic, so removal runs only once and the
				// intensity is then held at zero.
				this.FlamesActive = false;
				base.StartCoroutine(this.DestroyInTime(3f));
			}
		}
		else
		{
			this.Intensity = 0f;
		}
		if (this.FirePS != null)
		{
			this.FirePS.startLifetime = 0.7f + 0.1f * this.Intensity;
			this.FirePS.startSpeed = 1f + 0.5f * this.Intensity;
			// Emission is cut to zero when the room is unknown or not visible, but lifetime and
			// speed still follow the intensity.
			if (this.MyRoomArea != null && this.MyRoomArea.IsVisible())
			{
				this.FirePS.emissionRate = 5f * this.Intensity;
			}
			else
			{
				this.FirePS.emissionRate = 0f;
			}
		}
		if (this.FloorPS != null)
		{
			if (this.MyRoomArea != null && this.MyRoomArea.IsVisible())
			{
				this.FloorPS.emissionRate = Mathf.Clamp(8f * this.Intensity, 0f, 20f);
			}
			else
			{
				this.FloorPS.emissionRate = 0f;
			}
		}
		if (this.EmbersPS != null)
		{
			this.EmbersPS.startLifetime = 2.5f + 0.1f * this.Intensity;
			if (this.MyRoomArea != null && this.MyRoomArea.IsVisible())
			{
				this.EmbersPS.emissionRate = Mathf.Clamp(3f * this.Intensity, 0f, 20f);
			}
			else
			{
				this.EmbersPS.emissionRate = 0f;
			}
		}
		if (this.MyLight != null)
		{
			if (this.MyRoomArea != null && this.MyRoomArea.IsVisible())
			{
				// Light intensity is twice the fire intensity, so at most 14.
				this.MyLight.intensity = this.Intensity * 2f;
				return;
			}
			this.MyLight.intensity = 0f;
		}
	}

	private void Spread()
	{
		// The vector is scaled to length 2 and then flattened, so the new fire lands up to 2 units
		// away on the horizontal plane.
		Vector3 vector = UnityEngine.Random.onUnitSphere * 2f;
		vector.y = 0f;
		if (PLServer.Instance != null)
		{
			PLServer.Instance.CreateFireAtOffset(this, vector);
		}
	}

	public int FireID = -1;

	public float Intensity;

	public PLShipInfo MyShip;

	private float LastDoneDamageTime = float.MinValue;

	public ParticleSystem FirePS;

	public ParticleSystem FloorPS;

	public ParticleSystem EmbersPS;

	public ParticleSystem SmokePS;

	public bool HasSpread;

	public bool IsGreenFire;

	private bool FlamesActive = true;

	public Light MyLight;

	private PLRoomArea MyRoomArea;
}
