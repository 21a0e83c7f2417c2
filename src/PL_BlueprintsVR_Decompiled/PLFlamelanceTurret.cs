/*
 * Implements a flame-stream turret that deals damage from its own particle system rather than from
 * fired projectiles. Each Tick caches the prefab's emitters and light once, then turns them on or
 * off with IsFiring. While firing it builds heat and starts a looping sound; when not firing it
 * stops the sound. At most every half second it counts live damage particles near each space
 * target and applies fire damage scaled by that count, sometimes placing a hit effect on the hull.
 * Power is drawn while any heat remains, and the AI firing check uses heat thresholds with a gap
 * between stopping and restarting.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLFlamelanceTurret : PLTurret
{
	/// <summary>
	/// SubType 14 selects the flamelance sound events in PlayFireSFX, which also has events for
	/// subtype 15.
	/// </summary>
	public PLFlamelanceTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Flamelance Turret";
		this.Desc = "An unusual weapon that uses a custom fuel mix to project a stream of fire into space. The heat applied to a target ship can start onboard fires and overheat its reactor.";
		this.m_Damage = 110f;
		base.SubType = 14;
		this.m_MarketPrice = 22800;
		this.m_MaxPowerUsage_Watts = 10000f;
		this.m_ProjSpeed = 360f;
		this.FireDelay = 4f;
		this.TurretRange = 2200f;
		this.CargoVisualPrefabID = 3;
		this.Level = inLevel;
		this.FireTurretSoundSFX = "play_ship_generic_external_weapon_flamelance_fire";
		this.CreateFlameHitObjects = true;
		this.MyDamageType = EDamageType.E_FIRE;
	}

	/// <summary>
	/// ID 1 starts the loop and ID 2 stops it. playFireLoop makes each event post only on a change
	/// of state, so calling this every tick does not restart the sound. For a subtype other than 14
	/// or 15, nothing is posted and the flag is left as it was.
	/// </summary>
	private void PlayFireSFX(int ID, GameObject target)
	{
		switch (ID)
		{
		case 1:
			if (!this.playFireLoop)
			{
				if (base.SubType == 14)
				{
					PLMusic.PostEvent("play_ship_generic_external_weapon_flamelance_fire", target);
					this.playFireLoop = true;
				}
				if (base.SubType == 15)
				{
					PLMusic.PostEvent("play_ship_generic_external_weapon_biohazardturret_fire", target);
					this.playFireLoop = true;
				}
			}
			break;
		case 2:
			if (this.playFireLoop)
			{
				if (base.SubType == 14)
				{
					PLMusic.PostEvent("stop_ship_generic_external_weapon_flamelance_fire", target);
					this.playFireLoop = false;
				}
				if (base.SubType == 15)
				{
					PLMusic.PostEvent("stop_ship_generic_external_weapon_biohazardturret_fire", target);
					this.playFireLoop = false;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Left empty: damage comes from the particle scan in Tick.
	/// </summary>
	protected override void InnerCheckFire()
	{
	}

	/// <summary>
	/// Full power is requested for as long as Heat is above zero, even after firing stops. Power is
	/// released only once heat reaches exactly zero or below.
	/// </summary>
	protected override void UpdatePowerUsage(PLPlayer currentOperator)
	{
		if (this.Heat > 0f)
		{
			this.m_RequestPowerUsage_Percent = 1f;
			this.IsPowerActive = true;
			return;
		}
		this.m_RequestPowerUsage_Percent = 0f;
		this.IsPowerActive = false;
	}

	public override void Tick()
	{
		base.Tick();
		if (this.TurretInstance != null && this.ShipStats != null && this.ShipStats.Ship != null)
		{
			// This runs once, on the first tick that has a turret instance. Indices 0 to 4 and 6
			// of OptionalGameObjects must hold these components. Index 5 is the hit-effect prefab
			// spawned later. The buffer is sized to maxParticles so GetParticles can copy every
			// live particle.
			if (this.FlameBeamSmoke == null)
			{
				this.FlameBeamSmoke = this.TurretInstance.OptionalGameObjects[0].GetComponent<ParticleSystem>();
				this.FlameBeam1 = this.TurretInstance.OptionalGameObjects[1].GetComponent<ParticleSystem>();
				this.FlameBeam2 = this.TurretInstance.OptionalGameObjects[2].GetComponent<ParticleSystem>();
				this.FlameBeam3_Damage = this.TurretInstance.OptionalGameObjects[3].GetComponent<ParticleSystem>();
				this.FlameBeam4_CloseStretch = this.TurretInstance.OptionalGameObjects[4].GetComponent<ParticleSystem>();
				this.FlameBeam6 = this.TurretInstance.OptionalGameObjects[6].GetComponent<Light>();
				this.FlameBeamSmoke_Emm = this.FlameBeamSmoke.emission;
				this.FlameBeam1_Emm = this.FlameBeam1.emission;
				this.FlameBeam2_Emm = this.FlameBeam2.emission;
				this.FlameBeam3_Emm = this.FlameBeam3_Damage.emission;
				this.FlameBeam4_Emm = this.FlameBeam4_CloseStretch.emission;
				this.damageParticles = new ParticleSystem.Particle[this.FlameBeam3_Damage.maxParticles];
			}
			if (this.FlameBeamSmoke != null)
			{
				this.FlameBeamSmoke_Emm.enabled = this.IsFiring;
			}
			if (this.FlameBeam1 != null)
			{
				this.FlameBeam1_Emm.enabled = this.IsFiring;
			}
			if (this.FlameBeam2 != null)
			{
				this.FlameBeam2_Emm.enabled = this.IsFiring;
			}
			if (this.FlameBeam3_Damage != null)
			{
				this.FlameBeam3_Emm.enabled = this.IsFiring;
			}
			if (this.FlameBeam4_CloseStretch != null)
			{
				this.FlameBeam4_Emm.enabled = this.IsFiring;
			}
			if (this.FlameBeam6 != null)
			{
				this.FlameBeam6.enabled = this.IsFiring;
				// For example, at Heat 0.5 the base is 4 + 1.5 = 5.5, and the random flicker
				// factor makes it 4.95 to 5.775.
				this.FlameBeam6.intensity = (4f + this.Heat * 3f) * UnityEngine.Random.Range(0.9f, 1.05f);
			}
			if (this.IsFiring)
			{
				// Heat rises by 0.25 per second of firing, so it goes from 0 to 1 in four seconds.
				this.Heat += Time.deltaTime * 0.25f;
				this.PlayFireSFX(1, this.TurretInstance.gameObject);
			}
			else if (this.IsOverheated)
			{
				// When not firing, both the overheated and the normal branch stop the loop.
				this.PlayFireSFX(2, this.TurretInstance.gameObject);
			}
			else
			{
				this.PlayFireSFX(2, this.TurretInstance.gameObject);
			}
			int currentTurretControllerPlayerID = this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID);
			// Damage ticks at most every 0.5 seconds and only while the turret is equipped. The
			// check does not test IsFiring, so it depends on which damage particles are still
			// alive.
			if (Time.time - this.LastDamageTickTime > 0.5f && this.IsEquipped)
			{
				this.LastDamageTickTime = Time.time;
				// GetParticles returns how many live particles it copied. Entries past that count
				// are stale, which is why the inner loop stops at it.
				int particles = this.FlameBeam3_Damage.GetParticles(this.damageParticles);
				foreach (PLSpaceTarget plspaceTarget in PLEncounterManager.Instance.AllSpaceTargets.Values)
				{
					if (plspaceTarget != null && plspaceTarget != this.ShipStats.Ship)
					{
						// Half the squared extent of the target's collider is subtracted from each
						// particle's squared distance, which widens the hit radius for large
						// targets. For extents of (10,10,10), the squared magnitude is 300, so num
						// is 150. A particle then counts within sqrt(1750), about 41.8 units,
						// instead of 40.
						float num = 0f;
						if (plspaceTarget.GetRelevantCollider() != null)
						{
							num += plspaceTarget.GetRelevantCollider().bounds.extents.sqrMagnitude * 0.5f;
						}
						float num2 = 0f;
						// Only targets within 2000 units of the turret are scanned (4,000,000 is
						// 2000 squared).
						if ((this.TurretInstance.transform.position - plspaceTarget.GetSpaceLoc()).sqrMagnitude < 4000000f)
						{
							int num3 = 0;
							foreach (ParticleSystem.Particle particle in this.damageParticles)
							{
								if (num3 >= particles)
								{
									break;
								}
								if ((particle.position - plspaceTarget.GetSpaceLoc()).sqrMagnitude - num < 1600f)
								{
									num2 += 1f;
								}
								num3++;
							}
						}
						// At least two particles must count before any damage is dealt. Damage
						// grows linearly with the count: for example, 5 particles at 110 damage
						// give 5 × 110 × 0.1 = 55, before the level multiplier and the ship's
						// turret damage factor.
						if (num2 >= 2f)
						{
							PLShipInfoBase plshipInfoBase = plspaceTarget as PLShipInfoBase;
							if (plshipInfoBase != null)
							{
								// Ships also receive the damage type, a random value, the
								// attacking ship and the turret ID. Other targets take the bare
								// amount.
								plshipInfoBase.TakeDamage(num2 * this.m_Damage * 0.1f * this.LevelMultiplier(0.15f, 1f) * this.ShipStats.TurretDamageFactor, false, this.MyDamageType, UnityEngine.Random.Range(0f, 1f), -1, this.ShipStats.Ship, this.TurretID);
							}
							else
							{
								plspaceTarget.TakeDamage(num2 * this.m_Damage * 0.1f * this.LevelMultiplier(0.15f, 1f) * this.ShipStats.TurretDamageFactor);
							}
							// Range(0, 8) with ints excludes 8, so a hit effect is tried on one in
							// eight damage ticks, and only on ships whose shield is not active.
							if (UnityEngine.Random.Range(0, 8) == 0 && plshipInfoBase != null && !plshipInfoBase.ShieldIsActive)
							{
								// The effect is parented to the exterior, then placed by casting a
								// ray from 200 units out in a random direction back toward the
								// ship's centre. On a hit, the effect sits on the hull facing
								// along the surface normal. On a miss, the spawned object is
								// destroyed.
								GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.TurretInstance.OptionalGameObjects[5], plshipInfoBase.Exterior.transform, false);
								Vector3 vector = UnityEngine.Random.onUnitSphere;
								Vector3 vector2 = plshipInfoBase.Exterior.transform.position + vector * 200f;
								RaycastHit raycastHit;
								if (plshipInfoBase.GetExteriorMeshCollider() != null && plshipInfoBase.GetExteriorMeshCollider().Raycast(new Ray(vector2, -vector), out raycastHit, 200f))
								{
									gameObject.transform.localScale = Vector3.one;
									gameObject.transform.position = raycastHit.point;
									gameObject.transform.rotation = Quaternion.LookRotation(raycastHit.normal);
									gameObject.SetActive(true);
								}
								else
								{
									UnityEngine.Object.Destroy(gameObject);
								}
							}
						}
					}
				}
			}
		}
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/FlamelanceTurret";
	}

	protected override string GetDamageTypeString()
	{
		return "PHYSICAL (FIRE)";
	}

	/// <summary>
	/// The thresholds give a gap between stopping and restarting. A bot keeps firing until Heat
	/// reaches 1 and starts again once it is below 0.6. Otherwise the turret stops at 0.7 and
	/// restarts below 0.3.
	/// </summary>
	protected override bool ShouldAIFire(bool operatedByBot, float heatOffset, float heatGenOnFire)
	{
		if (operatedByBot)
		{
			return (this.IsFiring && this.Heat < 1f) || (!this.IsFiring && this.Heat < 0.6f);
		}
		return (this.IsFiring && this.Heat < 0.7f) || (!this.IsFiring && this.Heat < 0.3f);
	}

	private ParticleSystem FlameBeamSmoke;

	private ParticleSystem FlameBeam1;

	private ParticleSystem FlameBeam2;

	private ParticleSystem FlameBeam3_Damage;

	private ParticleSystem FlameBeam4_CloseStretch;

	/// <summary>
	/// This light's intensity follows Heat in Tick, and it is enabled only while firing.
	/// </summary>
	private Light FlameBeam6;

	private ParticleSystem.EmissionModule FlameBeamSmoke_Emm;

	private ParticleSystem.EmissionModule FlameBeam1_Emm;

	private ParticleSystem.EmissionModule FlameBeam2_Emm;

	private ParticleSystem.EmissionModule FlameBeam3_Emm;

	private ParticleSystem.EmissionModule FlameBeam4_Emm;

	/// <summary>
	/// This buffer is reused on every damage tick so the scan does not allocate.
	/// </summary>
	private ParticleSystem.Particle[] damageParticles;

	private float LastDamageTickTime;

	/// <summary>
	/// This is set to fire in the constructor and is passed to ship targets in TakeDamage.
	/// </summary>
	protected EDamageType MyDamageType;

	/// <summary>
	/// This tracks whether the fire loop event has been posted, so start and stop are each posted
	/// once.
	/// </summary>
	private bool playFireLoop;

	private bool playFireImpactLoop;

	protected bool CreateFlameHitObjects = true;
}
