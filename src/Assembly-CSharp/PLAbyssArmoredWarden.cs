/*
 * Boss drone ship that stays inert and takes no damage until its activator volume is triggered,
 * then takes real damage through a separate weak-point object whose health fraction is mirrored
 * into the hull. Update treats a weak-point drop of more than 200 as a hit, which opens a
 * 10-second window where the weak point is immune and the stat hooks boost inertia thrust and
 * minimum turret range. DestroySelf only sets a synced flag; Update then plays explosions for 12
 * seconds before the base destruction runs.
 */
using System;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLAbyssArmoredWarden : PLShipInfoBase
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.DragMultiplier *= 1.25f;
		this.AngDragMultiplier *= 1.25f;
		this.MyStats.Mass *= 2.5f;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 3);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 4);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		if (this.ShouldCreateDefaultComponents)
		{
			this.MyStats.AddShipComponent(new PLSensor_EM(1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_DESTROYER_HULL, 9), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, 12), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_PERF, 2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssWardenTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssWardenTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssWardenTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssWardenTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 4), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 4), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// Before activation every hit is ignored and reports zero damage dealt.
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			return 0f;
		}
		// The weak point takes 1.5% of incoming damage, e.g. a 1000-point hit removes 15
		// weak-point health; Update reads this drop to detect a hit.
		this.WeakPoint.Health -= dmg * 0.015f;
		return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		inStats.HullArmor *= 20f;
		PLShipStats plshipStats = inStats;
		plshipStats.TurretCoolingSpeedFactor = new ObscuredFloat(plshipStats.TurretCoolingSpeedFactor * 6f);
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			inStats.TurretChargeFactor = 0f;
		}
		// Bonuses follow the last weak-point hit: under 5 seconds thrust is 12x and minimum turret
		// range 3x, from 5 to 10 seconds 8x and 2x; the early return keeps the tiers from
		// stacking.
		if (Time.time - this.LastWeakpointDamagedTime < 5f)
		{
			inStats.InertiaThrustOutputCurrent *= 12f;
			inStats.InertiaThrustOutputMax *= 12f;
			inStats.TurretRange_Min *= 3f;
			return;
		}
		if (Time.time - this.LastWeakpointDamagedTime < 10f)
		{
			inStats.InertiaThrustOutputCurrent *= 8f;
			inStats.InertiaThrustOutputMax *= 8f;
			inStats.TurretRange_Min *= 2f;
		}
	}

	public override string GetShipShortDesc()
	{
		return "Armored Warden";
	}

	protected override void Start()
	{
		base.Start();
		this.ShipName = "The Bulwark";
		this.FactionID = 6;
		this.IsDrone = true;
		this.DropScrap = false;
		this.ThrustBrightnessMultiplier = 5f;
		this.CachedWeakpointHealth = this.WeakPoint.Health;
	}

	public override void OnCalculateStatsFinal(PLShipStats inStats)
	{
		base.OnCalculateStatsFinal(inStats);
		PLAbyssShipInfo.UpdateShipStatsBasedOnEMP(inStats);
		// A null activator skips this branch and falls through to the 0.1 factor, unlike the other
		// checks where a null activator counts as not triggered.
		if (this.MyActivatorVolume != null && !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			inStats.EMSignature = 0f;
			return;
		}
		inStats.EMSignature *= 0.1f;
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Writes and reads must stay in the same order after the base fields, so the destroyed
		// flag reaches other clients and they run the same death sequence.
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(this.HasBeenDestroyed);
			return;
		}
		this.HasBeenDestroyed = (bool)stream.ReceiveNext();
	}

	protected override bool ShouldShowBossUI()
	{
		return this.MyShipControl.enabled && this.TargetShip == PLEncounterManager.Instance.PlayerShip;
	}

	private void SpawnExplosionPart()
	{
		// Tries up to ten random points, stopping at the first hit: each start lies on a sphere
		// sized by the collider's largest bounds dimension, and a ray cast back toward its centre
		// finds a surface point for an explosion scaled 1 to 2.5 times.
		for (int i = 0; i < 10; i++)
		{
			if (this.ExteriorCollider.enabled)
			{
				Vector3 vector = this.ExteriorCollider.transform.position + Mathf.Max(new float[]
				{
					this.ExteriorCollider.bounds.size.x,
					this.ExteriorCollider.bounds.size.y,
					this.ExteriorCollider.bounds.size.z
				}) * UnityEngine.Random.onUnitSphere;
				if (this.ExteriorCollider != null)
				{
					RaycastHit raycastHit;
					if (this.ExteriorCollider.Raycast(new Ray(vector, (this.ExteriorCollider.transform.position - vector).normalized), out raycastHit, 2000f))
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Placeable_SmallExplosion, raycastHit.point, UnityEngine.Random.rotation);
						gameObject.transform.SetParent(this.ExteriorCollider.transform, true);
						gameObject.transform.localScale = this.Placeable_SmallExplosion.transform.localScale * UnityEngine.Random.Range(1f, 2.5f);
						gameObject.SetActive(true);
						break;
					}
				}
			}
		}
	}

	public override void DestroySelf(PLShipInfoBase attackingShip)
	{
		// Only flags the ship; Update runs the explosion sequence and calls the base destruction
		// later.
		this.HasBeenDestroyed = true;
	}

	public override void Update()
	{
		base.Update();
		this.MyShipControl.enabled = (!this.HasBeenDestroyed && this.MyActivatorVolume != null && this.MyActivatorVolume.GetHasBeenTriggered());
		if (this.HasBeenDestroyed)
		{
			if (Time.time - this.LastExplosionSpawnTime > 0.25f)
			{
				// Up to 0.05 s of jitter is added to the stored time, so explosions come roughly
				// every 0.25 to 0.3 seconds.
				this.LastExplosionSpawnTime = Time.time + UnityEngine.Random.value * 0.05f;
				this.SpawnExplosionPart();
			}
			this.TimeHasBeenDestroyed += Time.deltaTime;
			this.ExteriorRigidbody.useGravity = true;
			if (this.TimeHasBeenDestroyed > 12f)
			{
				// The flag is cleared before the base call so the sequence does not run again on
				// later frames.
				this.HasBeenDestroyed = false;
				base.DestroySelf(null);
				return;
			}
		}
		if (this.MyActivatorVolume == null || !this.MyActivatorVolume.GetHasBeenTriggered())
		{
			this.WeakPoint.Damageable = false;
			return;
		}
		// A hit counts only after more than 200 weak-point health is lost since the last counted
		// hit, e.g. cached 5000 and current 4790 triggers and resets the cache to 4790.
		if (this.CachedWeakpointHealth > this.WeakPoint.Health + 200f)
		{
			this.CachedWeakpointHealth = this.WeakPoint.Health;
			this.LastWeakpointDamagedTime = Time.time;
			this.WeakspotHitEffect.Play();
			if (UnityEngine.Random.value < 0.5f)
			{
				PLMusic.PostEvent("play_abyss_growl_dmg_1", this.Exterior);
			}
			else
			{
				PLMusic.PostEvent("play_abyss_growl_dmg_2", this.Exterior);
			}
		}
		// Matches the 10-second bonus window in ShipFinalCalculateStats: the weak point, its
		// lights and its emission glow stay off until it passes.
		this.WeakPoint.Damageable = (Time.time - this.LastWeakpointDamagedTime > 10f);
		this.WeakpointLight.enabled = this.WeakPoint.Damageable;
		this.WeakpointSpotLight.enabled = this.WeakPoint.Damageable;
		if (this.WeakspotExteriorMaterial == null)
		{
			// Cached once from material slot 7 of the exterior renderer, with its original
			// emission colour so the glow can be restored.
			this.WeakspotExteriorMaterial = this.Exterior.GetComponent<Renderer>().materials[7];
			this.OriginalWeakspotExteriorMaterialEmmColor = this.WeakspotExteriorMaterial.GetColor("_EmissionColor");
		}
		if (this.WeakPoint.Damageable)
		{
			this.WeakspotExteriorMaterial.SetColor("_EmissionColor", this.OriginalWeakspotExteriorMaterialEmmColor);
		}
		else
		{
			this.WeakspotExteriorMaterial.SetColor("_EmissionColor", Color.black);
		}
		// E.g. 250 of 1000 weak-point health with a 4000 hull max gives 1000 hull; reaching zero
		// triggers the death check.
		this.MyStats.HullCurrent = this.WeakPoint.Health / this.WeakPoint.MaxHealth * this.MyStats.HullMax;
		if (this.MyStats.HullCurrent == 0f)
		{
			this.DestroySelfIfDead(this.TargetShip);
		}
	}

	private Color OriginalWeakspotExteriorMaterialEmmColor;

	private float CachedWeakpointHealth;

	private float LastWeakpointDamagedTime;

	public PLGameObjectActivatorVolume MyActivatorVolume;

	public PLDamageableSpaceObject WeakPoint;

	public Material WeakspotExteriorMaterial;

	public ParticleSystem WeakspotHitEffect;

	public Light WeakpointLight;

	public Light WeakpointSpotLight;

	public GameObject Placeable_SmallExplosion;

	private float LastExplosionSpawnTime;

	private float TimeHasBeenDestroyed;
}
