/*
 * Runs the charge-and-fire main turret. A shot charges until a server-timed moment, then fires one
 * sphere-cast beam whose damage depends on how close the player let go of fire to a 0.97 charge
 * mark. Fire starts a charge and broadcasts a charge-begin time. Tick grows the charge levels,
 * calls ChargeComplete once the ship's MainTurretActivationTimeServerMilliseconds has passed, and
 * drives the beam visuals. ChargeComplete resolves what the beam hit, sends damage or explosion
 * RPCs and clears the charge state. CreateMainTurretFromHash builds the matching main-turret class
 * from a sub type number.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLMegaTurret : PLTurret
{
	/// <summary>
	/// Grows in Tick while IsCharging and is cleared after each shot. It is kept apart from
	/// m_VisibleChargeLevel, which stops growing when the controller lets go of fire and is the
	/// value the damage timing reads.
	/// </summary>
	private float m_ChargeLevel;

	private float m_VisibleChargeLevel;

	/// <summary>
	/// Set for the whole server-timed charge; while it is set, Tick calls ChargeComplete once the
	/// activation time passes.
	/// </summary>
	private bool m_IsCharging;

	/// <summary>
	/// While true the visible level keeps rising and the turret skips missile targeting; Tick
	/// clears it when the controlling player releases fire.
	/// </summary>
	private bool m_IsVisiblyCharging;

	/// <summary>
	/// Base beam tint. Charging uses it at 0.1 for _Color with full emission, and the post-fire
	/// flash uses 14 times it for both.
	/// </summary>
	protected Color BeamColor;

	private PLBottomRightMenuSubItemTwoLines EBombCooldownSubMenuItem;

	protected int MegaTurretExplosionID;

	/// <summary>
	/// Projectile IDs already accepted by ShouldProcessProj, so each ID is accepted once.
	/// </summary>
	private List<int> ProcessedProjs = new List<int>();

	/// <summary>
	/// Beam length in world units. It is 20000 while charging or on a miss, and otherwise the
	/// distance to the sphere-cast hit. It also caps the swarm-collider test and sizes the beam
	/// flash.
	/// </summary>
	protected float LaserDist = 20000f;

	/// <summary>
	/// Target beam thickness: 0.2 while charging, 0.4 during the flash.
	/// </summary>
	protected float LaserBaseRadius = 1f;

	/// <summary>
	/// Projectile ID handed to Fire and kept until the charge completes, so the damage RPCs can
	/// carry it; it is -1 before the first Fire.
	/// </summary>
	private int m_StoredProjID = -1;

	public EDamageType DamageType = EDamageType.E_BEAM;

	/// <summary>
	/// Ties the network charge delay to the local charge rate: Fire multiplies the delay by it and
	/// Tick divides the rate by it.
	/// </summary>
	private float turretChargeSpeed_ToVisualChargeSpeed = 0.75f;

	public float ChargeLevel
	{
		get
		{
			return m_ChargeLevel;
		}
		set
		{
			m_ChargeLevel = value;
		}
	}

	public bool IsCharging
	{
		get
		{
			return m_IsCharging;
		}
		set
		{
			m_IsCharging = value;
		}
	}

	public float VisibleChargeLevel
	{
		get
		{
			return m_VisibleChargeLevel;
		}
		set
		{
			m_VisibleChargeLevel = value;
		}
	}

	public bool IsVisiblyCharging
	{
		get
		{
			return m_IsVisiblyCharging;
		}
		set
		{
			m_IsVisiblyCharging = value;
		}
	}

	/// <summary>
	/// Stats for the basic main turret, with the slot fixed to main turret. Variant classes call
	/// this constructor and then overwrite the fields they change.
	/// </summary>
	public PLMegaTurret(int inLevel = 0)
		: base(ESlotType.E_COMP_MAINTURRET)
	{
		Name = "Main Turret";
		Desc = "A common but powerful beam weapon for ships outfitted with advanced weaponry. It has a max range of 8 km.";
		m_IconTexture = (Texture2D)Resources.Load("Icons/8_Weapons");
		m_Damage = 350f;
		SubType = 0;
		m_MarketPrice = (ObscuredInt)6200;
		FireDelay = 12f;
		m_MaxPowerUsage_Watts = 8200f;
		CargoVisualPrefabID = 5;
		TurretRange = 8000f;
		BeamColor = new Color(1f, 0.05f, 0.05f);
		MegaTurretExplosionID = 0;
		Level = inLevel;
		CoolingRateModifier = 0.8f;
		m_AutoAimMinDotPrd = 0.93f;
		HeatGeneratedOnFire = 0.7f;
		AutoAimEnabled = true;
		IsMainTurret = true;
		SysInstConduit = 10;
		HasTrackingMissileCapability = true;
		TrackerMissileReloadTime = 11f;
		CanHitMissiles = true;
		HasPulseLaser = true;
	}

	/// <summary>
	/// Missile interception is switched off while the player is holding a charge.
	/// </summary>
	protected override bool ShouldLookForMissilesToShoot()
	{
		return !m_IsVisiblyCharging;
	}

	/// <summary>
	/// Maps a sub type number to a main-turret class; any unknown number falls into the default
	/// case and gives the basic turret. The variant constructors run with their default level, so
	/// the level is applied here afterwards. Case 2 builds a laser-turret class, which is why the
	/// result is typed as the shared component base.
	/// </summary>
	public static PLShipComponent CreateMainTurretFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		PLShipComponent component = null;
		switch (inSubType)
		{
		case 0:
		default:
			component = new PLMegaTurret();
			break;
		case 1:
			component = new PLMegaTurretCU();
			break;
		case 2:
			component = new PLMegaTurret_KeeperBeam();
			break;
		case 3:
			component = new PLMegaTurret_RapidFire();
			break;
		case 4:
			component = new PLMegaTurret_WDExperiment();
			break;
		case 5:
			component = new PLMegaTurretCU_2();
			break;
		case 6:
			component = new PLMegaTurret_Proj();
			break;
		case 7:
			component = new PLAbyssMegaTurret();
			break;
		}
		component.Level = inLevel;
		return component;
	}

	public override void Equip()
	{
		base.Equip();
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/MegaTurret";
	}

	public override void Fire(int inProjID, Vector3 dir)
	{
		// A Fire call during an active charge is ignored. Otherwise the projectile ID is kept for
		// ChargeComplete.
		if (!m_IsCharging)
		{
			ChargeAmount = 0f;
			m_StoredProjID = inProjID;
			PLPlayer controller = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
			bool isBot = false;
			if (controller != null)
			{
				isBot = controller.IsBot;
			}
			// Only the client controlling the turret, or the master client when a bot or drone
			// controls it, starts the networked charge.
			if ((PhotonNetwork.isMasterClient && (isBot || ShipStats.Ship.IsDrone)) || PLNetworkManager.Instance.LocalPlayerID == ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID))
			{
				if (PLNetworkManager.Instance.LocalPlayerID != -1)
				{
					// Delay in ms is 1000 / LastCalculated_ChargeAmountDeltaBeforePower * 0.75; a
					// delta of 0.5 gives 1500 ms.
					int chargeDelayMs = Mathf.RoundToInt(1f / LastCalculated_ChargeAmountDeltaBeforePower * 1000f * turretChargeSpeed_ToVisualChargeSpeed);
					// Other clients get the charge start by RPC and this client calls the same
					// method directly. Both receive the same estimated server time plus the delay.
					PLServer.Instance.photonView.RPC("ClientMainTurretChargeBegin", PhotonTargets.Others, ShipStats.Ship.ShipID, PLServer.Instance.GetEstimatedServerMs() + chargeDelayMs);
					PLServer.Instance.ClientMainTurretChargeBegin(ShipStats.Ship.ShipID, PLServer.Instance.GetEstimatedServerMs() + chargeDelayMs);
				}
			}
		}
	}

	protected override bool AutoAimTrackingIsEnabled()
	{
		// Tracking is on only for bot controllers or drone ships; a missing controller counts as
		// not a bot.
		PLPlayer controller = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
		bool isBot = false;
		if (controller != null && controller.IsBot)
		{
			isBot = true;
		}
		return isBot || ShipStats.Ship.IsDrone;
	}

	public override void AddStats(PLShipStats inStats)
	{
		base.AddStats(inStats);
		// For one second after a shot the EM signature rises by the time left in that second, so
		// 0.25 s after firing adds 0.75.
		if (Time.time - LastFireTime < 1f)
		{
			inStats.EMSignature += 1f - Mathf.Clamp01(Time.time - LastFireTime);
		}
	}

	protected override string GetDamageTypeString()
	{
		return "ENERGY (BEAM)";
	}

	/// <summary>
	/// Tests the beam segment against every swarm collider sphere on all ships; the segment starts
	/// 5 units ahead of the muzzle and ends laserDist ahead. It returns the collider whose
	/// intersection is nearest the muzzle by squared distance, puts that point in hitLoc, and puts
	/// in numHit the count of colliders crossed at least once. With no intersection it returns
	/// null, a zero point and 0.
	/// </summary>
	private PLSwarmCollider GetHitSwarmCollider(float laserDist, out Vector3 hitLoc, out int numHit)
	{
		PLSwarmCollider closestCollider = null;
		Vector3 closestPoint = Vector3.zero;
		float closestSqrDist = float.MaxValue;
		int hitCount = 0;
		foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
		{
			if (ship != null)
			{
				foreach (PLSwarmCollider swarmCollider in ship.OptionalSwarmColliders)
				{
					bool intersected = false;
					Vector3[] intersections = PLSwarmCollider.FindLineSphereIntersections(TurretInstance.FiringLoc.transform.position + TurretInstance.FiringLoc.transform.forward * 5f, TurretInstance.FiringLoc.transform.position + TurretInstance.FiringLoc.transform.forward * laserDist, swarmCollider.transform.position, swarmCollider.ColliderRadius);
					foreach (Vector3 intersection in intersections)
					{
						intersected = true;
						float sqrDist = Vector3.SqrMagnitude(TurretInstance.FiringLoc.transform.position - intersection);
						if (sqrDist < closestSqrDist)
						{
							closestCollider = swarmCollider;
							closestSqrDist = sqrDist;
							closestPoint = intersection;
						}
					}
					if (intersected)
					{
						hitCount++;
					}
				}
			}
		}
		if (closestCollider != null)
		{
			hitLoc = closestPoint;
			numHit = hitCount;
			return closestCollider;
		}
		hitLoc = Vector3.zero;
		numHit = 0;
		return null;
	}

	/// <summary>
	/// Returns true the first time an ID is seen and records it; later calls with that ID return
	/// false.
	/// </summary>
	public bool ShouldProcessProj(int ProjID)
	{
		if (!ProcessedProjs.Contains(ProjID))
		{
			ProcessedProjs.Add(ProjID);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs when the charge deadline passes. LastFireTime is set before the instance check, so the
	/// EM bump in AddStats applies even without a turret object. Recoil, heat, camera shake and
	/// sound apply on every client that runs this. Hit resolution and damage RPCs run only on the
	/// controlling client, or on the master for bots and drones. Charge state is cleared at the end
	/// in every case.
	/// </summary>
	protected virtual void ChargeComplete(int inProjID, Vector3 dir)
	{
		LastFireTime = Time.time;
		if (TurretInstance == null)
		{
			return;
		}
		// Recoil impulse opposite the beam direction, applied at the turret's position rather than
		// the ship's centre.
		ShipStats.Ship.Exterior.GetComponent<Rigidbody>().AddForceAtPosition(-1200f * dir * m_KickbackForceMultiplier, TurretInstance.transform.position, ForceMode.Impulse);
		CurrentCameraShake += 2f;
		Heat += HeatGeneratedOnFire;
		PLMusic.PostEvent("play_ship_generic_external_weapon_maingun_shoot", TurretInstance.gameObject);
		PLPlayer controller = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
		bool isBot = false;
		if (controller != null)
		{
			isBot = controller.IsBot;
		}
		if ((PhotonNetwork.isMasterClient && (isBot || ShipStats.Ship.IsDrone)) || PLNetworkManager.Instance.LocalPlayerID == ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID))
		{
			if (PLNetworkManager.Instance.LocalPlayerID != -1)
			{
				Ray ray = new Ray(TurretInstance.FiringLoc.position, TurretInstance.FiringLoc.forward);
				RaycastHit hitInfo = default(RaycastHit);
				int layerMask = 524289;
				int previousLayer = 0;
				// The ship's own exterior collider is moved to layer 31 for the cast, and its
				// earlier layer is put back after the try block.
				if (ShipStats.Ship.GetExteriorMeshCollider() != null)
				{
					previousLayer = ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer;
					ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer = 31;
				}
				try
				{
					// Sphere cast of radius 4 out to 10600 units.
					if (Physics.SphereCast(ray, 4f, out hitInfo, 10600f, layerMask))
					{
						// The ship is found in the hit object's parents and the damageable-object
						// collider on the hit object itself. A mine is only looked for when no
						// ship is found, and a space target only when no mine is.
						PLShipInfoBase hitShip = null;
						PLDamageableSpaceObject_Collider dsoCollider = null;
						bool projectileHit = false;
						if (hitInfo.collider != null)
						{
							hitShip = hitInfo.collider.GetComponentInParent<PLShipInfoBase>();
							dsoCollider = hitInfo.collider.GetComponent<PLDamageableSpaceObject_Collider>();
						}
						PLProximityMine hitMine = null;
						if (hitShip == null)
						{
							hitMine = hitInfo.collider.GetComponentInParent<PLProximityMine>();
						}
						PLSpaceTarget hitTarget = null;
						if (hitMine == null)
						{
							hitTarget = hitInfo.collider.GetComponentInParent<PLSpaceTarget>();
						}
						// Order of precedence: damageable object, then mine, then another ship,
						// then a hostile projectile, then space target; anything else only gets an
						// explosion effect. A damageable object without a photonView takes damage
						// locally only.
						if (dsoCollider != null && dsoCollider.MyDSO != null)
						{
							if (dsoCollider.MyDSO.photonView != null)
							{
								dsoCollider.MyDSO.photonView.RPC("TakeDamage_Location", PhotonTargets.All, GetDamageDoneWithTiming(m_VisibleChargeLevel, isBot), hitInfo.point, hitInfo.normal);
							}
							else
							{
								dsoCollider.MyDSO.TakeDamage_Location(GetDamageDoneWithTiming(m_VisibleChargeLevel, isBot), hitInfo.point, hitInfo.normal);
							}
						}
						else if (hitMine != null)
						{
							// A hit mine is detonated on all clients instead of taking damage.
							PLServer.Instance.photonView.RPC("ProximityMineExplode", PhotonTargets.All, hitMine.EncounterNetID);
						}
						else if (hitShip != null)
						{
							// A beam that hits its own ship does nothing.
							if (hitShip != ShipStats.Ship)
							{
								PLServer.Instance.photonView.RPC("MegaTurretExplosion", PhotonTargets.Others, hitInfo.point, hitShip.ShipID, MegaTurretExplosionID);
								PLServer.Instance.MegaTurretExplosion(hitInfo.point, hitShip.ShipID, MegaTurretExplosionID);
								TriggerMegaTurretDamage(hitShip, isBot, hitInfo, m_VisibleChargeLevel);
							}
						}
						else if (hitInfo.collider != null && hitInfo.collider.CompareTag("Projectile"))
						{
							PLProjectile projectile = hitInfo.collider.gameObject.GetComponent<PLProjectile>();
							// Only projectiles that allow laser explosions, have a known owner
							// (not -1) and belong to another ship are damaged. Any other
							// projectile is left untouched.
							if (projectile != null && projectile.LaserCanCauseExplosion && projectile.OwnerShipID != -1 && projectile.OwnerShipID != ShipStats.Ship.ShipID)
							{
								projectile.TakeDamage(GetDamageDoneWithTiming(m_VisibleChargeLevel, isBot), hitInfo.point, hitInfo.normal, controller);
								projectileHit = true;
							}
						}
						else if (hitTarget != null)
						{
							hitTarget.photonView.RPC("NetTakeDamage", PhotonTargets.All, GetDamageDoneWithTiming(m_VisibleChargeLevel, isBot));
							PLServer.Instance.photonView.RPC("MegaTurretExplosion", PhotonTargets.Others, hitInfo.point, -1, MegaTurretExplosionID);
							PLServer.Instance.MegaTurretExplosion(hitInfo.point, -1, MegaTurretExplosionID);
						}
						else
						{
							PLServer.Instance.photonView.RPC("MegaTurretExplosion", PhotonTargets.Others, hitInfo.point, -1, MegaTurretExplosionID);
							PLServer.Instance.MegaTurretExplosion(hitInfo.point, -1, MegaTurretExplosionID);
						}
						// The beam stops at the hit point. After hitting a projectile it keeps the
						// full 20000 length, which lets the swarm test below reach past it.
						if (!projectileHit)
						{
							LaserDist = (hitInfo.point - TurretInstance.FiringLoc.position).magnitude;
						}
						else
						{
							LaserDist = 20000f;
						}
					}
					else
					{
						LaserDist = 20000f;
					}
					int numHit;
					Vector3 hitLoc;
					// Swarm colliders are tested separately along the same beam, so one shot can
					// damage both a hit ship and a swarm.
					PLSwarmCollider hitSwarmCollider = GetHitSwarmCollider(LaserDist, out hitLoc, out numHit);
					if (hitSwarmCollider != null)
					{
						float hitDir = UnityEngine.Random.Range(0f, 1f);
						hitSwarmCollider.MyShipInfo.HandleSwarmColliderHitVisuals(hitSwarmCollider, hitLoc);
						float timeDiff = GetBaseTimeDiff();
						// Bots and drones on the master use a random timing error of 0.01 to 0.1
						// instead of the visible charge level.
						if (PhotonNetwork.isMasterClient && (isBot || ShipStats.Ship.IsDrone))
						{
							timeDiff = UnityEngine.Random.Range(0.01f, 0.1f);
						}
						// Same formula as GetDamageDoneWithTiming, then scaled by a quarter per
						// collider crossed: 4 colliders give full damage and 2 give half.
						float damage = (150f + GetDmgPercentBasedOnTiming(timeDiff) * (m_Damage - 150f)) * LevelMultiplier(0.15f, 1f) * ShipStats.TurretDamageFactor;
						damage *= (float)numHit * 0.25f;
						PLServer.Instance.photonView.RPC("MegaTurretDamage", PhotonTargets.Others, hitSwarmCollider.MyShipInfo.ShipID, damage, hitDir, hitSwarmCollider.MyShipInfo.Exterior.transform.InverseTransformPoint(hitLoc), ShipStats.Ship.ShipID, TurretID, m_StoredProjID);
						PLServer.Instance.MegaTurretDamage(hitSwarmCollider.MyShipInfo.ShipID, damage, hitDir, hitSwarmCollider.MyShipInfo.Exterior.transform.InverseTransformPoint(hitLoc), ShipStats.Ship.ShipID, TurretID, m_StoredProjID);
					}
				}
				catch
				{
				}
				// The catch above takes any exception from the hit code, so this restore of the
				// hull layer still runs.
				if (ShipStats.Ship.GetExteriorMeshCollider() != null)
				{
					ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer = previousLayer;
				}
			}
		}
		// Firing turns cloaking off unless it was activated less than 2 seconds ago.
		if (Time.time - ShipStats.Ship.LastCloakingSystemActivatedTime > 2f)
		{
			ShipStats.Ship.SetIsCloakingSystemActive(false);
		}
		// Reset so the next Fire can start a new charge.
		m_IsCharging = false;
		m_IsVisiblyCharging = false;
		m_ChargeLevel = 0f;
		m_VisibleChargeLevel = 0f;
	}

	/// <summary>
	/// Distance of the visible charge from the 0.97 mark, clamped to 0..1; a level of 0.87 gives
	/// 0.1.
	/// </summary>
	public float GetBaseTimeDiff()
	{
		float perfectTiming = 0.97f;
		return Mathf.Clamp01(Mathf.Abs(m_VisibleChargeLevel - perfectTiming));
	}

	public float GetBaseTimeDiff(float visibleChargeLevel)
	{
		float perfectTiming = 0.97f;
		return Mathf.Clamp01(Mathf.Abs(visibleChargeLevel - perfectTiming));
	}

	/// <summary>
	/// Damage fraction is 1 - clamp01(4 * timeDiff^2). A timeDiff of 0 gives 1, 0.1 gives 0.96,
	/// 0.25 gives 0.75, and 0.5 or more gives 0.
	/// </summary>
	public float GetDmgPercentBasedOnTiming(float timeDiff)
	{
		return 1f - Mathf.Clamp01(Mathf.Abs(Mathf.Pow(timeDiff * 200f, 2f) / 10000f));
	}

	/// <summary>
	/// Uses a random hitDir in 0..1 and the hit point in the target's exterior local space. Both go
	/// to other clients by RPC, and the same call runs locally.
	/// </summary>
	public void TriggerMegaTurretDamage(PLShipInfoBase hitShip, bool operatedByBot, RaycastHit hitInfo, float visibleChargeLevel)
	{
		if (hitShip != null)
		{
			float hitDir = UnityEngine.Random.Range(0f, 1f);
			float damage = GetDamageDoneWithTiming(visibleChargeLevel, operatedByBot);
			PLServer.Instance.photonView.RPC("MegaTurretDamage", PhotonTargets.Others, hitShip.ShipID, damage, hitDir, hitShip.Exterior.transform.InverseTransformPoint(hitInfo.point), ShipStats.Ship.ShipID, TurretID, m_StoredProjID);
			PLServer.Instance.MegaTurretDamage(hitShip.ShipID, damage, hitDir, hitShip.Exterior.transform.InverseTransformPoint(hitInfo.point), ShipStats.Ship.ShipID, TurretID, m_StoredProjID);
		}
	}

	/// <summary>
	/// Damage runs from 150 at the worst timing up to m_Damage at perfect timing, then is
	/// multiplied by the level and ship damage factors. For the basic 350 turret, a timeDiff of
	/// 0.25 gives 150 + 0.75 * 200 = 300 before those factors. Bots and drones on the master roll
	/// timeDiff in 0..0.1, which gives 96 to 100 percent.
	/// </summary>
	private float GetDamageDoneWithTiming(float visibleChargeLevel, bool operatedByBot)
	{
		float timeDiff = GetBaseTimeDiff(visibleChargeLevel);
		if (PhotonNetwork.isMasterClient && (operatedByBot || ShipStats.Ship.IsDrone))
		{
			timeDiff = UnityEngine.Random.Range(0f, 0.1f);
		}
		return (150f + GetDmgPercentBasedOnTiming(timeDiff) * (m_Damage - 150f)) * LevelMultiplier(0.15f, 1f) * ShipStats.TurretDamageFactor;
	}

	/// <summary>
	/// Auto-aim points straight at the target with no lead.
	/// </summary>
	public override bool ApplyLeadingToAutoAimShot()
	{
		return false;
	}

	/// <summary>
	/// Only bots fire on their own, and only while heat after the shot stays under 0.85. With 0.7
	/// heat per shot, heat plus the offset must be under 0.15.
	/// </summary>
	protected override bool ShouldAIFire(bool operatedByBot, float heatOffset, float heatGeneratedOnFire)
	{
		float heat = Heat + heatOffset;
		return operatedByBot && heat < 0.85f - heatGeneratedOnFire;
	}

	public override void Tick()
	{
		if (ShipStats == null || ShipStats.isPreview)
		{
			return;
		}
		// A charge finishes once the ship's main-turret activation time is earlier than the
		// estimated server time. The flags are cleared first, then ChargeComplete fires along the
		// turret joint's forward axis.
		if (m_IsCharging && PLServer.Instance != null && ShipStats.Ship.MainTurretActivationTimeServerMilliseconds - PLServer.Instance.GetEstimatedServerMs() < 0)
		{
			m_IsCharging = false;
			m_IsVisiblyCharging = false;
			ChargeComplete(m_StoredProjID, TurretInstance.RefJoint.transform.forward);
		}
		base.Tick();
		PLPlayer controller = null;
		// Auto-turret slots skip the controller lookup, so they never count as bot-controlled.
		if (SlotType != ESlotType.E_COMP_AUTO_TURRET && ShipStats.Ship != null && PLServer.Instance != null)
		{
			controller = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
		}
		bool isBot = false;
		if (SlotType != ESlotType.E_COMP_AUTO_TURRET && controller != null)
		{
			isBot = controller.IsBot;
		}
		if (PhotonNetwork.isMasterClient && (isBot || ShipStats.Ship.IsDrone) || ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID) == PLNetworkManager.Instance.LocalPlayerID)
		{
			if (PLNetworkManager.Instance.LocalPlayerID != -1)
			{
				// Rate per second is delta * 3 / 0.75 = 4 * delta. With delta 0.5 the rate is 2,
				// so the visible level reaches the 0.97 mark after about 0.49 s. Over the 1500 ms
				// delay from Fire it would reach 3 if fire stayed held.
				float chargeRate = LastCalculated_ChargeAmountDeltaBeforePower * 3f * (1f / turretChargeSpeed_ToVisualChargeSpeed);
				if (m_IsCharging)
				{
					m_ChargeLevel += Time.deltaTime * chargeRate;
				}
				if (m_IsVisiblyCharging)
				{
					m_VisibleChargeLevel += Time.deltaTime * chargeRate;
				}
				// Letting go of fire freezes the visible level, and that frozen value sets the
				// shot's damage.
				if (PLNetworkManager.Instance.LocalPlayerID == ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID) && !PLInput.Instance.GetButton(PLInputBase.EInputActionName.fire1))
				{
					m_IsVisiblyCharging = false;
				}
			}
		}
		// The visual part runs only when both the turret instance and its beam object exist.
		if (!(TurretInstance != null) || !(TurretInstance.BeamObject != null))
		{
			return;
		}
		if (TurretInstance.BeamObjectRenderer == null)
		{
			TurretInstance.BeamObjectRenderer = TurretInstance.BeamObject.GetComponent<Renderer>();
		}
		if (m_IsCharging)
		{
			LaserDist = 20000f;
			LaserBaseRadius = 0.2f;
			// The beam object is centred at half the beam length and given a y scale of half the
			// length. Both are divided by the turret's world scale, so the beam spans LaserDist in
			// world units.
			TurretInstance.BeamObject.transform.localPosition = new Vector3(0f, 0f, LaserDist * 0.5f) * (1f / TurretInstance.transform.lossyScale.x);
			TurretInstance.BeamObject.transform.localScale = Vector3.Lerp(TurretInstance.BeamObject.transform.localScale, new Vector3(LaserBaseRadius, LaserDist * 0.5f, LaserBaseRadius) * (1f / TurretInstance.transform.lossyScale.x), Mathf.Clamp01(30f * Time.deltaTime));
			// The lerp eases only the width; this line sets y to the exact length every frame.
			TurretInstance.BeamObject.transform.localScale = new Vector3(TurretInstance.BeamObject.transform.localScale.x, LaserDist * 0.5f * (1f / TurretInstance.transform.lossyScale.x), TurretInstance.BeamObject.transform.localScale.z);
			// Optional object 0 is shown while charging, and object 1 is hidden.
			if (TurretInstance.OptionalGameObjects.Length != 0 && TurretInstance.OptionalGameObjects[0] != null && !TurretInstance.OptionalGameObjects[0].activeSelf)
			{
				TurretInstance.OptionalGameObjects[0].SetActive(true);
			}
			if (TurretInstance.OptionalGameObjects.Length > 1 && TurretInstance.OptionalGameObjects[1] != null && TurretInstance.OptionalGameObjects[1].activeSelf)
			{
				TurretInstance.OptionalGameObjects[1].SetActive(false);
			}
			TurretInstance.BeamObjectRenderer.material.EnableKeyword("_EMISSION");
			TurretInstance.BeamObjectRenderer.material.SetColor("_Color", BeamColor * 0.1f);
			TurretInstance.BeamObjectRenderer.material.SetColor("_EmissionColor", BeamColor);
			TurretInstance.BeamObjectRenderer.enabled = true;
		}
		else if (Time.time - LastFireTime > 0f && Time.time - LastFireTime < 0.66f)
		{
			// For 0.66 s after firing the beam is drawn thicker and brighter. A fast sine adds a
			// width pulse of up to 0.05, and the width eases toward its target at a rate of
			// deltaTime.
			LaserBaseRadius = 0.4f;
			TurretInstance.BeamObject.transform.localPosition = new Vector3(0f, 0f, LaserDist * 0.5f) * (1f / TurretInstance.transform.lossyScale.x);
			float pulse = Mathf.Abs(Mathf.Sin(Time.time * 500f % 3.1415927f * 2f));
			TurretInstance.BeamObject.transform.localScale = Vector3.Lerp(TurretInstance.BeamObject.transform.localScale, new Vector3(LaserBaseRadius + 0.05f * pulse, LaserDist * 0.5f, LaserBaseRadius + 0.05f * pulse) * (1f / TurretInstance.transform.lossyScale.x), Mathf.Clamp01(Time.deltaTime));
			TurretInstance.BeamObject.transform.localScale = new Vector3(TurretInstance.BeamObject.transform.localScale.x, LaserDist * 0.5f * (1f / TurretInstance.transform.lossyScale.x), TurretInstance.BeamObject.transform.localScale.z);
			if (TurretInstance.OptionalGameObjects.Length != 0 && TurretInstance.OptionalGameObjects[0] != null && !TurretInstance.OptionalGameObjects[0].activeSelf)
			{
				TurretInstance.OptionalGameObjects[0].SetActive(false);
			}
			// Optional object 1 is shown during the flash.
			if (TurretInstance.OptionalGameObjects.Length > 1 && TurretInstance.OptionalGameObjects[1] != null && !TurretInstance.OptionalGameObjects[1].activeSelf)
			{
				TurretInstance.OptionalGameObjects[1].SetActive(true);
			}
			TurretInstance.BeamObjectRenderer.material.EnableKeyword("_EMISSION");
			TurretInstance.BeamObjectRenderer.material.SetColor("_Color", BeamColor * 14f);
			TurretInstance.BeamObjectRenderer.material.SetColor("_EmissionColor", BeamColor * 14f);
			TurretInstance.BeamObjectRenderer.enabled = true;
		}
		else
		{
			// Outside the charge and the flash, both optional objects and the beam renderer are
			// hidden.
			if (TurretInstance.OptionalGameObjects.Length != 0 && TurretInstance.OptionalGameObjects[0] != null && TurretInstance.OptionalGameObjects[0].activeSelf)
			{
				TurretInstance.OptionalGameObjects[0].SetActive(false);
			}
			if (TurretInstance.OptionalGameObjects.Length > 1 && TurretInstance.OptionalGameObjects[1] != null && TurretInstance.OptionalGameObjects[1].activeSelf)
			{
				TurretInstance.OptionalGameObjects[1].SetActive(false);
			}
			TurretInstance.BeamObjectRenderer.enabled = false;
		}
	}
}
