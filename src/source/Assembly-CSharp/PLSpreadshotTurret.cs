/*
 * A three-barrel scatter turret. On the server, InnerCheckFire sends a TurretFire RPC to all
 * clients with the current server projectile ID, then advances that counter by ProjectilesPerShot.
 * Fire numbers its pellets from that ID upward and seeds PLRand with it. Each shot heats and
 * animates one barrel; after ShotsMax shots, Fire queues the reload animation and zeroes
 * ChargeAmount. Tick re-arms the turret once the charge climbs back above 0.99, and cools the
 * barrel heat values onto the glow materials built in OnTurretInstanceCreated.
 */
using System;
using UnityEngine;

public class PLSpreadshotTurret : PLTurret
{
	public PLSpreadshotTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Spreadshot Turret";
		this.Desc = "A turret designed for close range damage. It spews out several projectiles at a time and can cause serious damage to a nearby ship.";
		this.m_Damage = 32f;
		this.FireDelay = 6f;
		this.MinFireDelay = 1f;
		this.SubType = 3;
		this.m_MarketPrice = 3800;
		this.m_ProjSpeed = 700f;
		this.CalculatedMaxPowerUsage_Watts = 3600f;
		this.AutoAimPowerUsageRequest = 0.3f;
		this.TurretRange = 3400f;
		this.CargoVisualPrefabID = 3;
		this.Level = inLevel;
		this.HeatGeneratedOnFire = 0.5f;
	}

	protected override float GetDPS()
	{
		// DPS counts every pellet, so with 8 projectiles per shot the base figure is multiplied by
		// 8.
		return base.GetDPS() * (float)this.ProjectilesPerShot;
	}

	public override void Fire(int inProjID, Vector3 dir)
	{
		// The bound keeps the barrel index in 0..2 and the animation names in
		// Firebarrel1..Firebarrel3.
		if (this.TurretInstance != null && this.ShotsSinceReload < this.ShotsMax)
		{
			this.HeatLevelsPerBarrel[this.ShotsSinceReload] = 4f;
			this.TurretInstance.TurretAnimation.Play("Firebarrel" + (this.ShotsSinceReload + 1).ToString());
		}
		this.ShotsSinceReload++;
		// The third shot plays its own sound, queues Reload after the barrel animation and empties
		// the charge, so Tick can re-arm only after a full recharge.
		if (this.ShotsSinceReload >= this.ShotsMax)
		{
			PLMusic.PostEvent("play_ship_generic_external_weapon_scattergun_shoot_third", this.TurretInstance.gameObject);
			this.TurretInstance.TurretAnimation.PlayQueued("Reload");
			this.ChargeAmount = 0f;
		}
		else
		{
			PLMusic.PostEvent("play_ship_generic_external_weapon_scattergun_shoot_first_second", this.TurretInstance.gameObject);
		}
		this.LastFireTime = Time.time;
		this.Heat += this.HeatGeneratedOnFire;
		// Seeded with the projectile ID, so the spread comes from that ID and not from
		// UnityEngine.Random.
		PLRand plrand = new PLRand(inProjID);
		Collider[] array = new Collider[this.ProjectilesPerShot];
		for (int i = 0; i < this.ProjectilesPerShot; i++)
		{
			Vector3 normalized = new Vector3(plrand.Next(-1f, 1f), plrand.Next(-1f, 1f), plrand.Next(-1f, 1f)).normalized;
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.TurretInstance.Proj, this.TurretInstance.FiringLoc.transform.position, this.TurretInstance.FiringLoc.transform.rotation);
			// Velocity is ship velocity plus dir*speed plus jitter; at speed 700 the jitter is
			// 700*0.25*r1*clamp(r2,0.5,1), so at most 175 units.
			gameObject.GetComponent<Rigidbody>().velocity = this.ShipStats.Ship.Exterior.GetComponent<Rigidbody>().velocity + dir * this.m_ProjSpeed + normalized * this.m_ProjSpeed * 0.25f * (float)plrand.NextDouble() * Mathf.Clamp((float)plrand.NextDouble(), 0.5f, 1f);
			gameObject.GetComponent<PLProjectile>().ProjID = inProjID + i;
			// Per-pellet damage; the DPS figure above multiplies it by the pellet count.
			gameObject.GetComponent<PLProjectile>().Damage = this.m_Damage * this.LevelMultiplier(0.15f, 1f) * this.ShipStats.TurretDamageFactor;
			gameObject.GetComponent<PLProjectile>().MaxLifetime = 3f;
			gameObject.GetComponent<PLProjectile>().OwnerShipID = this.ShipStats.Ship.ShipID;
			gameObject.GetComponent<PLProjectile>().TurretID = this.TurretID;
			gameObject.GetComponent<PLProjectile>().ExplodeOnMaxLifetime = false;
			gameObject.GetComponent<PLProjectile>().MyDamageType = EDamageType.E_PHYSICAL;
			if (this.ShipStats.Ship.GetExteriorMeshCollider() != null)
			{
				Physics.IgnoreCollision(this.ShipStats.Ship.GetExteriorMeshCollider(), gameObject.GetComponent<Collider>());
			}
			array[i] = gameObject.GetComponent<Collider>();
			// Each pellet ignores collisions with every earlier pellet of the volley so they don't
			// hit each other; 8 pellets make 28 ignored pairs.
			for (int j = i - 1; j >= 0; j--)
			{
				Physics.IgnoreCollision(array[i], array[j]);
			}
			PLServer.Instance.m_ActiveProjectiles.Add(gameObject.GetComponent<PLProjectile>());
		}
		this.CurrentCameraShake++;
		// Firing switches cloaking off unless it was activated within the last 2 seconds.
		if (Time.time - this.ShipStats.Ship.LastCloakingSystemActivatedTime > 2f)
		{
			this.ShipStats.Ship.SetIsCloakingSystemActive(false);
		}
	}

	protected override void OnTurretInstanceCreated()
	{
		base.OnTurretInstanceCreated();
		// Assumes exactly three barrels in OptionalGameObjects[0..2]; Fire and Tick index these
		// arrays per barrel.
		this.HeatLevelsPerBarrel = new float[3];
		this.GlowingTurretBarrelMaterials = new Material[3];
		for (int i = 0; i < 3; i++)
		{
			this.GlowingTurretBarrelMaterials[i] = this.TurretInstance.OptionalGameObjects[i].GetComponent<Renderer>().material;
			this.HeatLevelsPerBarrel[i] = 0f;
		}
	}

	protected override string GetInfoString()
	{
		// Remaining shots over capacity; after one shot this reads "    2/3".
		return "    " + (this.ShotsMax - this.ShotsSinceReload).ToString() + "/" + this.ShotsMax.ToString();
	}

	public override void Tick()
	{
		if (PLEncounterManager.Instance == null || PLInput.Instance == null)
		{
			return;
		}
		base.Tick();
		if (this.HeatLevelsPerBarrel != null)
		{
			for (int i = 0; i < 3; i++)
			{
				// Lerp with deltaTime*0.2 decays heat roughly exponentially; at 60 fps a barrel
				// set to 4 falls to about 3.27 after one second.
				this.HeatLevelsPerBarrel[i] = Mathf.Lerp(this.HeatLevelsPerBarrel[i], 0f, Time.deltaTime * 0.2f);
				this.GlowingTurretBarrelMaterials[i].SetFloat("_Heat", this.HeatLevelsPerBarrel[i]);
			}
		}
		if (this.ChargeAmount > 0.99f && this.ShotsSinceReload >= this.ShotsMax)
		{
			this.ShotsSinceReload = 0;
		}
	}

	protected override void InnerCheckFire()
	{
		PLServer.Instance.photonView.RPC("TurretFire", PhotonTargets.All, new object[]
		{
			this.ShipStats.Ship.ShipID,
			this.TurretID,
			PLServer.Instance.ServerProjIDCounter,
			Vector3.zero
		});
		// Reserves one ID per pellet, matching the inProjID+i numbering in Fire, so the next
		// volley's IDs don't overlap this one.
		PLServer.Instance.ServerProjIDCounter += this.ProjectilesPerShot;
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/SpreadshotTurret";
	}

	private Material[] GlowingTurretBarrelMaterials;

	private float[] HeatLevelsPerBarrel;

	/// <summary>
	/// Starting at ShotsMax makes a new turret begin empty, so it must charge before Tick resets
	/// the count.
	/// </summary>
	protected int ShotsSinceReload = 3;

	protected int ShotsMax = 3;

	protected int ProjectilesPerShot = 8;
}
