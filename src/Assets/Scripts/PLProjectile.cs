/*
 * A base projectile. Its light fades in and its flare fades out over the first second, and it
 * expires after MaxLifetime. A qualifying collision explodes it and sends a damage request for the
 * target to the master client. Subclasses override Explode, ShouldExplodeOnContact, TakeDamage and
 * the update hooks. OnDisable stops the sound and removes the projectile from the server's active
 * list.
 */
using UnityEngine;
public class PLProjectile : PLMonoBehaviour
{
	public float MaxLifetime = 20f;
	public GameObject ExplosionPrefab;
	public float Speed = 620f;
	public float TrackingPower = 18.85f;
	public int OwnerShipID = -1;
	public int TurretID = -1;
	public int ProjID = -1;
	public EDamageType MyDamageType;
	public GameObject FlamesPrefab;
	public float Damage;
	protected float Lifetime;
	public Vector3 TargetVelocity;
	public PLShipInfoBase Target;
	public ETarget TargetSys;
	public LensFlare MyLensFlare;
	public float LockOnRange;
	public bool ExplodeOnMaxLifetime = true;
	private bool WasWithinLockOnRange;
	protected bool IsDestroyed;
	protected bool Exploded;
	public bool LaserCanCauseExplosion;
	private Light MyLight;
	protected Rigidbody MyRigidbody;
	public string SFXName;
	private int m_TargetShipSystemID = -1;
	protected bool m_MissileFlag;
	public int TargetShipSystemID
	{
		get
		{
			return m_TargetShipSystemID;
		}
		set
		{
			m_TargetShipSystemID = value;
		}
	}
	public bool MissileFlag
	{
		get
		{
			return m_MissileFlag;
		}
		set
		{
			m_MissileFlag = value;
		}
	}
	public bool IsExploded()
	{
		return Exploded || IsDestroyed;
	}
	protected override void Start()
	{
		base.Start();
		MyLensFlare = GetComponent<LensFlare>();
		MyLight = GetComponent<Light>();
		MyRigidbody = GetComponent<Rigidbody>();
		// The play_ and stop_ events share SFXName, so with an empty name no sound is started or
		// stopped.
		if (SFXName != "")
		{
			PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
			PLMusic.PostEvent("play_" + SFXName, base.gameObject);
		}
	}
	public virtual void Update()
	{
		Lifetime += Time.deltaTime;
		_ = Lifetime / MaxLifetime;
		if (MyLight != null)
		{
			// Both ramps finish at one second. At 0.25 s, the light is at 0.25 and the flare at
			// 0.75.
			MyLight.intensity = Mathf.Clamp01(Lifetime);
		}
		if (MyLensFlare != null)
		{
			MyLensFlare.brightness = Mathf.Clamp01(1f - Lifetime);
		}
		if (Lifetime > MaxLifetime)
		{
			// On expiry, the explosion effect appears only when ExplodeOnMaxLifetime is set. The
			// object is removed either way and no damage is sent.
			if (ExplodeOnMaxLifetime)
			{
				EmitExplostionParticleSystem(_transform.position);
			}
			Object.Destroy(base.gameObject);
		}
	}
	public virtual void FixedUpdate()
	{
	}
	public virtual void EmitExplostionParticleSystem(Vector3 pos, PLShipInfoBase ship = null)
	{
		if (!(ExplosionPrefab == null))
		{
			GameObject obj = Object.Instantiate(ExplosionPrefab, pos, _transform.rotation);
			obj.SetActive(value: true);
		}
	}
	private void OnDisable()
	{
		if (PLNetworkManager.Instance != null && !PLNetworkManager.Instance.IsShuttingDown && SFXName != "")
		{
			PLMusic.PostEvent("stop_" + SFXName, base.gameObject);
		}
		if (PLServer.Instance != null && PLServer.Instance.m_ActiveProjectiles.Contains(this))
		{
			PLServer.Instance.m_ActiveProjectiles.Remove(this);
		}
	}
	public virtual void TakeDamage(float dmg, Vector3 pos, Vector3 normal, PLPlayer instigator)
	{
		// Explodes with no target, so no damage request is sent. It then tells the other clients
		// to explode their copy by ProjID.
		Explode(null, pos, normal);
		PLServer.Instance.photonView.RPC("MissileExplode", PhotonTargets.Others, ProjID);
	}
	public virtual void Explode(PLSpaceTarget target, Vector3 pos, Vector3 norm)
	{
		bool isBackstab = false;
		PLShipInfoBase pLShipInfoBase = target as PLShipInfoBase;
		if (pLShipInfoBase != null)
		{
			Vector3 normalized = (base.transform.position - pLShipInfoBase.Exterior.transform.position).normalized;
			Vector3 lhs = -pLShipInfoBase.Exterior.transform.up;
			// Counts as a backstab when the projectile lies roughly on the side the ship's
			// negative up axis points to, that is, when the dot product is above -0.1.
			if (Vector3.Dot(normalized, lhs) > -0.1f)
			{
				isBackstab = true;
			}
			PLServer.Instance.photonView.RPC("ServerTakeDamageProjectile", PhotonTargets.MasterClient, pLShipInfoBase.ShipID, Damage, isBackstab, ProjID, (int)MyDamageType, TargetShipSystemID, OwnerShipID, TurretID);
			PLGlobal.Instance.CreateShieldEffectLight(pos, pLShipInfoBase.ExteriorTransformCached, 0.5f, pLShipInfoBase);
		}
		else if (target != null)
		{
			// A target that is not a ship is reported by SpaceTargetID and never counts as a
			// backstab.
			PLServer.Instance.photonView.RPC("ServerTakeDamageProjectile", PhotonTargets.MasterClient, target.SpaceTargetID, Damage, isBackstab, ProjID, (int)MyDamageType, TargetShipSystemID, OwnerShipID, TurretID);
		}
		EmitExplostionParticleSystem(pos);
		Object.Destroy(base.gameObject);
	}
	public virtual bool ShouldExplodeOnContact(Collision collision)
	{
		return true;
	}
	public float GetLifeTime()
	{
		return Lifetime;
	}
	public virtual float GetDamagePotential()
	{
		return Damage;
	}
	private void OnCollisionEnter(Collision collision)
	{
		// Only layers 0 and 19 count. It ignores its own collider, other projectiles and objects
		// tagged Ship, and runs only once. ShouldExplodeOnContact can still veto the explosion.
		if (collision.collider != GetComponent<Collider>() && ((collision.collider.gameObject.layer == 0 || collision.collider.gameObject.layer == 19) && collision.collider.gameObject.tag != "Projectile" && collision.collider.gameObject.tag != "Ship" && !Exploded && ShouldExplodeOnContact(collision)))
		{
			EmitExplostionParticleSystem(base.transform.position);
			PLSpaceTarget target = collision.gameObject.GetComponentInParent<PLSpaceTarget>();
			PLProximityMine componentInParent = collision.collider.GetComponentInParent<PLProximityMine>();
			if (componentInParent != null)
			{
				// Proximity mines explode on all clients through their encounter ID.
				PLServer.Instance.photonView.RPC("ProximityMineExplode", PhotonTargets.All, componentInParent.EncounterNetID);
			}
			else if (collision.collider.gameObject.name.StartsWith("MatrixPoint"))
			{
				PLMatrixPoint component = collision.collider.GetComponent<PLMatrixPoint>();
				if (component != null && component.IsActiveAndBlocking())
				{
					// An active, blocking matrix point absorbs the hit. It is told which ship
					// fired, and the target is cleared so no damage request is sent.
					component.OnHit(PLEncounterManager.Instance.GetShipFromID(OwnerShipID));
					target = null;
				}
			}
			Explode(target, base.transform.position, Vector3.zero);
			Object.Destroy(base.gameObject);
			Exploded = true;
		}
	}
}
