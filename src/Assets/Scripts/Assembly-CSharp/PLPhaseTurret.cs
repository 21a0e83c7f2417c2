/*
 * Implements a hitscan phase beam turret. Tick lazily caches the turret instance's particle
 * systems and drives one flare's emission from the last fire time, which Fire sets. Fire plays
 * effects, adds heat and may drop the ship's cloak. It then sphere-casts from the firing point and
 * sends damage for the first valid hit to the master client through ServerTakeDamageProjectile
 * RPCs. The distance to that hit also bounds the swarm collider check that follows.
 */
using UnityEngine;

public class PLPhaseTurret : PLTurret
{
	private ParticleSystem beamPS;

	private ParticleSystem flarePS;

	private ParticleSystem flarePS2;

	private ParticleSystem flarePS3;

	private ParticleSystem beamPS2;

	private ParticleSystem beamPS3;

	private ParticleSystem.EmissionModule flarePS2_emmModule;

	/// <summary>
	/// Power usage depends on level, so it is computed here and again on every Tick.
	/// </summary>
	public PLPhaseTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		Name = "Phase Turret";
		Desc = "Fires a beam that pierces through hull and armor to damage internal ship systems. It is not particularly effective at dealing damage to hull or shields.";
		m_Damage = 220f;
		base.SubType = 11;
		m_MarketPrice = 9500;
		m_ProjSpeed = 550f;
		FireDelay = 3f;
		TurretRange = 6000f;
		CargoVisualPrefabID = 3;
		Level = inLevel;
		FireTurretSoundSFX = "play_ship_generic_external_weapon_phaseturret_shoot";
		CanHitMissiles = true;
		UpdateMaxPowerUsageWatts();
	}

	/// <summary>
	/// Writes through the CalculatedMaxPowerUsage_Watts setter, which stores the raw wattage;
	/// reading the property back applies the slot's beacon efficiency multiplier.
	/// </summary>
	public void UpdateMaxPowerUsageWatts()
	{
		CalculatedMaxPowerUsage_Watts = 14000f * LevelMultiplier(0.2f);
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/PhaseTurret";
	}

	protected override string GetDamageTypeString()
	{
		return "ENERGY (PHASE)";
	}

	/// <summary>
	/// No lead is applied, because Fire resolves its hit with an instant sphere cast along
	/// FiringLoc.forward rather than a travelling projectile.
	/// </summary>
	public override bool ApplyLeadingToAutoAimShot()
	{
		return false;
	}

	public override void Tick()
	{
		base.Tick();
		if (TurretInstance != null)
		{
			UpdateMaxPowerUsageWatts();
			// The cache is refilled only while beamPS or beamPS2 is null. It reads
			// OptionalGameObjects indices 0 to 4 in a fixed order that the prefab must match.
			if (beamPS == null || beamPS2 == null)
			{
				beamPS = TurretInstance.BeamObject.GetComponent<ParticleSystem>();
				flarePS = TurretInstance.OptionalGameObjects[0].GetComponent<ParticleSystem>();
				flarePS2 = TurretInstance.OptionalGameObjects[1].GetComponent<ParticleSystem>();
				beamPS2 = TurretInstance.OptionalGameObjects[2].GetComponent<ParticleSystem>();
				flarePS3 = TurretInstance.OptionalGameObjects[3].GetComponent<ParticleSystem>();
				beamPS3 = TurretInstance.OptionalGameObjects[4].GetComponent<ParticleSystem>();
				flarePS2_emmModule = flarePS2.emission;
			}
			if (flarePS2 != null)
			{
				// For 0.3 s after a shot, the second flare emits at QualityLevel times 200
				// particles per second (600 at quality 3); otherwise it emits nothing.
				float num = (float)PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") * 200f;
				flarePS2_emmModule.rateOverTime = ((!(Time.time - base.LastFireTime < 0.3f)) ? ((ParticleSystem.MinMaxCurve)0) : ((ParticleSystem.MinMaxCurve)num));
			}
		}
	}

	public override void Fire(int inProjID, Vector3 dir)
	{
		base.ChargeAmount = 0f;
		base.LastFireTime = Time.time;
		if (FireTurretSoundSFX != "")
		{
			PLMusic.PostEvent(FireTurretSoundSFX, TurretInstance.gameObject);
		}
		if (beamPS != null)
		{
			beamPS.Emit(40);
		}
		if (flarePS != null)
		{
			flarePS.Emit(2);
		}
		if (beamPS2 != null)
		{
			beamPS2.Emit(8);
		}
		if (beamPS3 != null)
		{
			beamPS3.Emit(8);
		}
		if (flarePS3 != null)
		{
			flarePS3.Emit(12);
		}
		base.Heat += HeatGeneratedOnFire;
		// Firing turns the cloak off unless the cloak was activated within the last 2 seconds.
		if (Time.time - ShipStats.Ship.LastCloakingSystemActivatedTime > 2f)
		{
			ShipStats.Ship.SetIsCloakingSystemActive(false);
		}
		// Base damage scaled by level and by the ship-wide TurretDamageFactor, which the Polytech
		// damage module multiplies.
		float num = base.m_Damage * LevelMultiplier(0.15f) * ShipStats.TurretDamageFactor;
		Ray ray = new Ray(TurretInstance.FiringLoc.position, TurretInstance.FiringLoc.forward);
		RaycastHit hitInfo;
		int mask = 524289;
		int layer = 0;
		// The firing ship's exterior collider is moved to another layer for the cast. Its original
		// layer is saved and restored after the try block, and that restore also runs after a
		// caught exception.
		if (ShipStats.Ship.GetExteriorMeshCollider() != null)
		{
			layer = ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer;
			ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer = 31;
		}
		// num2 is the beam length passed to the swarm check. It stays 0 when the cast hits
		// nothing, becomes the hit distance on a normal hit, or becomes the full 20000 when the
		// hit is treated as passing through.
		float num2 = 0f;
		float num3 = 20000f;
		try
		{
			if (Physics.SphereCast(ray, 3f, out hitInfo, 20000f, mask))
			{
				PLMusic.PostEvent("play_ship_generic_external_weapon_phaseturret_impact", hitInfo.collider.gameObject);
				PLShipInfoBase pLShipInfoBase = null;
				if (hitInfo.collider != null)
				{
					pLShipInfoBase = hitInfo.collider.GetComponentInParent<PLShipInfoBase>();
				}
				bool flag = false;
				// A ship hit counts as a miss when three things hold: the ship has a virtual hull
				// collider, its collision shield should not be active, and the ray does not meet
				// that virtual hull within 20000. The beam then continues at full length.
				if (pLShipInfoBase != null && pLShipInfoBase.Hull_Virtual_MeshCollider != null && !pLShipInfoBase.CollisionShieldShouldBeActive() && !pLShipInfoBase.Hull_Virtual_MeshCollider.Raycast(ray, out var _, num3))
				{
					flag = true;
					pLShipInfoBase = null;
				}
				PLProximityMine pLProximityMine = null;
				if (pLShipInfoBase == null)
				{
					pLProximityMine = hitInfo.collider.GetComponentInParent<PLProximityMine>();
				}
				if (hitInfo.collider.gameObject.name.StartsWith("MatrixPoint"))
				{
					PLMatrixPoint component = hitInfo.collider.GetComponent<PLMatrixPoint>();
					if (component != null && component.IsActiveAndBlocking())
					{
						component.OnHit(ShipStats.Ship);
					}
				}
				PLSpaceTarget pLSpaceTarget = null;
				if (hitInfo.transform != null)
				{
					pLSpaceTarget = hitInfo.transform.GetComponentInParent<PLSpaceTarget>();
				}
				// Only one target is damaged, chosen in this order: proximity mine, ship, space
				// target, projectile. Hits on the firing ship itself send nothing.
				if (pLProximityMine != null)
				{
					PLServer.Instance.photonView.RPC("ProximityMineExplode", PhotonTargets.All, pLProximityMine.EncounterNetID);
				}
				else if (pLShipInfoBase != null)
				{
					if (pLShipInfoBase != ShipStats.Ship)
					{
						PLServer.Instance.photonView.RPC("ServerTakeDamageProjectile", PhotonTargets.MasterClient, pLShipInfoBase.SpaceTargetID, num, false, inProjID, 9, -1, ShipStats.Ship.ShipID, base.TurretID);
					}
				}
				else if (pLSpaceTarget != null)
				{
					if (pLSpaceTarget != ShipStats.Ship)
					{
						PLServer.Instance.photonView.RPC("ServerTakeDamageProjectile", PhotonTargets.MasterClient, pLSpaceTarget.SpaceTargetID, num, false, inProjID, 9, -1, ShipStats.Ship.ShipID, base.TurretID);
					}
				}
				else if (hitInfo.collider != null && hitInfo.collider.CompareTag("Projectile"))
				{
					PLProjectile component2 = hitInfo.collider.gameObject.GetComponent<PLProjectile>();
					// A projectile is damaged only if lasers can make it explode and it belongs to
					// a known ship other than this one. Either way, the beam is treated as passing
					// through it.
					if (component2 != null && component2.LaserCanCauseExplosion && component2.OwnerShipID != -1 && component2.OwnerShipID != ShipStats.Ship.ShipID)
					{
						PLPlayer currentOperator = GetCurrentOperator();
						component2.TakeDamage(num, hitInfo.point, hitInfo.normal, currentOperator);
					}
					flag = true;
				}
				if (!flag)
				{
					num2 = (hitInfo.point - TurretInstance.FiringLoc.position).magnitude;
				}
				else
				{
					num2 = num3;
				}
			}
			// Swarm colliders are checked along the beam length found above and damaged
			// separately, in addition to any target the sphere cast hit.
			PLSwarmCollider hitSwarmCollider = PLTurret.GetHitSwarmCollider(num2, out var hitLoc, out var _, TurretInstance);
			if (hitSwarmCollider != null)
			{
				UnityEngine.Random.Range(0f, 1f);
				PLMusic.PostEvent("play_ship_generic_external_weapon_phaseturret_impact", hitSwarmCollider.gameObject);
				hitSwarmCollider.MyShipInfo.HandleSwarmColliderHitVisuals(hitSwarmCollider, hitLoc);
				PLServer.Instance.photonView.RPC("ServerTakeDamageProjectile", PhotonTargets.MasterClient, hitSwarmCollider.MyShipInfo.SpaceTargetID, num, false, inProjID, 9, -1, ShipStats.Ship.ShipID, base.TurretID);
			}
		}
		catch
		{
		}
		if (ShipStats.Ship.GetExteriorMeshCollider() != null)
		{
			ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer = layer;
		}
	}
}
