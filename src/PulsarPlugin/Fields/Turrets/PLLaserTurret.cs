/*
 * Turns each Fire call into a beam that stays on for BeamActiveTime seconds. Fire resets the beam
 * state and posts the start sounds. Every Tick then ends an expired beam, runs damage checks at
 * DamageChecksPerSecond while it lasts, and sizes the beam object from LaserDist. Checks run only
 * on the human operator's client, or on the master client for a bot or no operator. Each check
 * sphere-casts from the firing point and applies or broadcasts a share of the beam's damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLLaserTurret : PLTurret
{
	public class BeamTickCounter
	{
		private HashSet<int> ProcessedBeamTicks = new HashSet<int>();

		/// <summary>
		/// HashSet.Add returns false for a value it already holds, so the first call with a count
		/// records it and returns false, and any repeat returns true.
		/// </summary>
		public bool HasProcessedBeamTickCounter(int inBeamTickCount)
		{
			return !ProcessedBeamTicks.Add(inBeamTickCount);
		}
	}

	public int laserTurretExplosionID;

	public EDamageType LaserDamageType = EDamageType.E_BEAM;

	public bool IsBeamActive;

	protected float LaserDist = 20000f;

	protected float BeamActiveTime = 1f;

	/// <summary>
	/// With BeamActiveTime 1, a beam gets at most four checks, since checks must be more than 0.25
	/// s apart and the beam ends once more than 1 s has passed.
	/// </summary>
	protected float DamageChecksPerSecond = 4f;

	protected float m_Laser_xzScale = 1f;

	protected float m_Laser_yScale = 1f;

	protected string PlayShootSFX = "play_ship_generic_external_weapon_laser_shoot";

	protected string StopShootSFX = "";

	protected string PlayProjSFX = "play_ship_generic_external_weapon_laser_projectile";

	protected string StopProjSFX = "stop_ship_generic_external_weapon_laser_projectile";

	private int BeamProjID = -1;

	/// <summary>
	/// Reset to 0 by Fire and raised before each check, so the first damage RPC of a beam carries
	/// 1.
	/// </summary>
	private int BeamTickCount;

	/// <summary>
	/// float.MinValue makes the first Tick after Fire pass the interval test at once.
	/// </summary>
	private float LastDamageCheckTime = float.MinValue;

	private Dictionary<int, BeamTickCounter> CountersByProjID = new Dictionary<int, BeamTickCounter>();

	public PLLaserTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Laser Turret";
		this.Desc = "A turret that fires a sustained laser beam. It is effective against shields and can shoot down some missiles.";
		this.m_Damage = 90f;
		this.SubType = 1;
		this.FireDelay = 4f;
		this.m_MarketPrice = 3600;
		this.TurretRange = 6000f;
		this.CargoVisualPrefabID = 3;
		this.CanHitMissiles = true;
		this.Level = inLevel;
		this.SubTypeData = (short)inSubTypeData;
		this.UpdateMaxPowerUsageWatts();
	}

	public virtual void UpdateMaxPowerUsageWatts()
	{
		this.m_MaxPowerUsage_Watts = 6000f * this.LevelMultiplier(0.2f, 1f);
	}

	public BeamTickCounter GetCounterForProjID(int inProjID)
	{
		BeamTickCounter counter;
		if (!this.CountersByProjID.TryGetValue(inProjID, out counter))
		{
			// An unknown ID gets a fresh counter; when more than 32 are already kept, all are
			// cleared first, so at most 33 remain and ticks of a cleared beam count as new again.
			if (this.CountersByProjID.Count > 32)
			{
				this.CountersByProjID.Clear();
			}
			counter = new BeamTickCounter();
			this.CountersByProjID[inProjID] = counter;
		}
		return counter;
	}

	protected override string GetDamageTypeString()
	{
		return "ENERGY (BEAM)";
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/LaserTurret";
	}

	public override void Fire(int inProjID, Vector3 dir)
	{
		this.ChargeAmount = 0f;
		this.LastFireTime = Time.time;
		this.Heat += this.HeatGeneratedOnFire;
		this.BeamProjID = inProjID;
		this.BeamTickCount = 0;
		this.LastDamageCheckTime = float.MinValue;
		this.IsBeamActive = true;
		this.CurrentCameraShake += this.OnFire_CameraShakeAmt;
		if (this.TurretInstance != null)
		{
			if (this.PlayShootSFX != "")
			{
				PLMusic.PostEvent(this.PlayShootSFX, this.TurretInstance.gameObject);
			}
			if (this.PlayProjSFX != "")
			{
				PLMusic.PostEvent(this.PlayProjSFX, this.TurretInstance.gameObject);
			}
		}
		// Firing ends the ship's cloak unless it was switched on within the last 2 seconds.
		if (Time.time - this.ShipStats.Ship.LastCloakingSystemActivatedTime > 2f)
		{
			this.ShipStats.Ship.SetIsCloakingSystemActive(false);
		}
	}

	public override void Tick()
	{
		base.Tick();
		if (this.ShipStats == null || this.ShipStats.isPreview)
		{
			return;
		}
		this.UpdateMaxPowerUsageWatts();
		// Ending the beam comes before the TurretInstance check, so a beam still times out when no
		// turret object exists.
		if (this.IsBeamActive && Time.time - this.LastFireTime > this.BeamActiveTime)
		{
			this.IsBeamActive = false;
			if (this.TurretInstance != null)
			{
				if (this.StopShootSFX != "")
				{
					PLMusic.PostEvent(this.StopShootSFX, this.TurretInstance.gameObject);
				}
				if (this.StopProjSFX != "")
				{
					PLMusic.PostEvent(this.StopProjSFX, this.TurretInstance.gameObject);
				}
			}
		}
		if (this.TurretInstance == null)
		{
			return;
		}
		// BeamTickCount rises on every client that reaches this point, but only the client picked
		// by ShouldProcessBeamLocally casts and sends damage.
		if (this.IsBeamActive && Time.time - this.LastDamageCheckTime > 1f / this.DamageChecksPerSecond)
		{
			this.LastDamageCheckTime = Time.time;
			this.BeamTickCount++;
			if (this.ShouldProcessBeamLocally())
			{
				this.BeamDamageCheck();
			}
		}
		this.UpdateBeamVisuals();
	}

	private bool ShouldProcessBeamLocally()
	{
		PLPlayer controller = this.GetCurrentOperator();
		if (controller != null && !controller.IsBot)
		{
			return controller == PLNetworkManager.Instance.LocalPlayer;
		}
		return PhotonNetwork.isMasterClient;
	}

	private void BeamDamageCheck()
	{
		// Splits the beam's damage across the expected checks: with both factors at 1, 90 / max(1,
		// 1 × 4) gives 22.5 per check, and Max keeps the divisor from going below 1.
		float damage = this.m_Damage * this.LevelMultiplier(0.15f, 1f) * this.ShipStats.TurretDamageFactor / Mathf.Max(1f, this.BeamActiveTime * this.DamageChecksPerSecond);
		Ray ray = new Ray(this.TurretInstance.FiringLoc.position, this.TurretInstance.FiringLoc.forward);
		int previousLayer = 0;
		// The ship's exterior collider is put on layer 31 for the cast and given its old layer
		// back after it, on hit and miss alike.
		Collider ownCollider = this.ShipStats.Ship.GetExteriorMeshCollider();
		if (ownCollider != null)
		{
			previousLayer = ownCollider.gameObject.layer;
			ownCollider.gameObject.layer = 31;
		}
		RaycastHit hitInfo;
		this.LaserDist = 20000f;
		if (Physics.SphereCast(ray, 3f, out hitInfo, 20000f, 524289))
		{
			this.LaserDist = (hitInfo.point - this.TurretInstance.FiringLoc.position).magnitude;
			PLShipInfoBase hitShip = hitInfo.collider.GetComponentInParent<PLShipInfoBase>();
			PLDamageableSpaceObject_Collider hitDSO = hitInfo.collider.GetComponent<PLDamageableSpaceObject_Collider>();
			PLSpaceTarget hitTarget = hitInfo.collider.GetComponentInParent<PLSpaceTarget>();
			PLProjectile hitProj = hitInfo.collider.GetComponent<PLProjectile>();
			// The first matching case wins: damageable space object, then ship, then space target,
			// then missile. A hit on the firing ship lands in the ship branch and does nothing.
			// Anything else, including a projectile that fails the missile tests, gets only the
			// explosion RPC.
			if (hitDSO != null && hitDSO.MyDSO != null)
			{
				hitDSO.MyDSO.TakeDamage_Location(damage, hitInfo.point, hitInfo.normal);
			}
			else if (hitShip != null)
			{
				if (hitShip != this.ShipStats.Ship)
				{
					this.SendBeamDamage(hitShip.ShipID, damage, hitShip.Exterior.transform.InverseTransformPoint(hitInfo.point));
				}
			}
			else if (hitTarget != null)
			{
				this.SendBeamDamage(hitTarget.SpaceTargetID, damage, hitInfo.point);
			}
			else if (hitProj != null && this.CanHitMissiles && hitProj.LaserCanCauseExplosion && hitProj.OwnerShipID != -1 && hitProj.OwnerShipID != this.ShipStats.Ship.ShipID)
			{
				hitProj.TakeDamage(damage, hitInfo.point, hitInfo.normal, this.GetCurrentOperator());
			}
			else
			{
				PLServer.Instance.photonView.RPC("LaserTurretExplosion", PhotonTargets.All, new object[] { hitInfo.point, -1, this.laserTurretExplosionID });
			}
		}
		if (ownCollider != null)
		{
			ownCollider.gameObject.layer = previousLayer;
		}
	}

	private void SendBeamDamage(int inTargetID, float inDamage, Vector3 inLocalPosition)
	{
		// Sent to every client. The argument order must match the LaserTurretDamage handler, which
		// receives TurretID twice and a fresh random value in [0, 1].
		PLServer.Instance.photonView.RPC("LaserTurretDamage", PhotonTargets.All, new object[]
		{
			inTargetID,
			this.ShipStats.Ship.ShipID,
			inDamage,
			Random.Range(0f, 1f),
			inLocalPosition,
			this.TurretID,
			this.BeamProjID,
			this.BeamTickCount,
			this.TurretID
		});
	}

	private void UpdateBeamVisuals()
	{
		if (this.TurretInstance.BeamObject == null)
		{
			return;
		}
		if (this.TurretInstance.BeamObjectRenderer == null)
		{
			this.TurretInstance.BeamObjectRenderer = this.TurretInstance.BeamObject.GetComponent<Renderer>();
		}
		if (this.TurretInstance.BeamObject.activeSelf != this.IsBeamActive)
		{
			this.TurretInstance.BeamObject.SetActive(this.IsBeamActive);
		}
		if (this.IsBeamActive)
		{
			float invScale = 1f / this.TurretInstance.transform.lossyScale.x;
			// Parses as sin((t·25 mod π)·2), taken absolute. At t = 0.1 this is 2.5 × 2 = 5 and
			// |sin 5| ≈ 0.96, so the width below is about 0.348 times m_Laser_xzScale.
			float pulse = Mathf.Abs(Mathf.Sin(Time.time * 25f % Mathf.PI * 2f));
			// The object sits halfway along the beam and its y scale is half the length, so
			// LaserDist 1000 gives z 500 and y scale 500 at unit scales.
			this.TurretInstance.BeamObject.transform.localPosition = new Vector3(0f, 0f, this.LaserDist * 0.5f) * invScale;
			this.TurretInstance.BeamObject.transform.localScale = new Vector3((0.3f + 0.05f * pulse) * this.m_Laser_xzScale, this.LaserDist * 0.5f * this.m_Laser_yScale, (0.3f + 0.05f * pulse) * this.m_Laser_xzScale) * invScale;
		}
	}
}
