/*
 * Drives a large drone ship that sweeps a damaging beam ahead of it and flies along a fixed
 * heading. Start caches each thruster's particle systems, flares and lights in multi-maps keyed by
 * the thruster's instance ID. Update reads those maps every frame to scale exhaust effects by the
 * AI's maneuver vector. Update also runs a beam tick four times a second, and its hits set
 * lastTargetDamageTime and HitAlpha. Those two fields then drive the impact sound, the hit light
 * and flare, and the thrust multiplier in ShipFinalCalculateStats. SetupShipStats fixes the slot
 * limits and installs the loadout on the master client.
 */
using UnityEngine;

public class PLSwarmKeeperShipInfo : PLShipInfoBase
{
	public Transform BeamFireLoc;

	public Transform Beam;

	public GameObject[] KeeperThrusters;

	/// <summary>
	/// Time.time of the last beam sweep; Update compares against it so the beam sweeps at most once
	/// per 0.25 s.
	/// </summary>
	public float BeamTickTimeLast;

	private Vector3[] InitThrusterLocalPos;

	/// <summary>
	/// Set once the hull has been turned toward the swarm-commander sector; from then on Update
	/// keeps steering to MyRot.
	/// </summary>
	public bool InitRotationSet;

	private Quaternion MyRot;

	public ParticleSystem HitPS;

	public ProFlare HitFlare;

	public Light HitLight;

	/// <summary>
	/// Hit glow strength in 0..1, set to 1 on each beam hit and decayed by Update every frame.
	/// </summary>
	private float HitAlpha;

	private float lastTargetDistLessThan5ToDamageTime;

	/// <summary>
	/// Time of the last beam hit. It starts at 0, so before any hit the thrust boost in
	/// ShipFinalCalculateStats is computed as if the last hit was at game start.
	/// </summary>
	private float lastTargetDamageTime;

	/// <summary>
	/// Tracks whether the looping impact sound has been started, so the play and stop events are
	/// each posted once per transition.
	/// </summary>
	private bool IsPlayingHitPSImpactSFX;

	/// <summary>
	/// Thruster effect components keyed by the owning thruster's instance ID; one key can hold
	/// several components.
	/// </summary>
	private PLMultiMap<ParticleSystem> ThrusterToPS = new PLMultiMap<ParticleSystem>();

	private PLMultiMap<ProFlare> ThrusterToFlare = new PLMultiMap<ProFlare>();

	private PLMultiMap<Light> ThrusterToLight = new PLMultiMap<Light>();

	protected override void Start()
	{
		base.Start();
		FactionID = 6;
		DragMultiplier = 2.4f;
		AngDragMultiplier = 300000f;
		if (EngineeringSystem != null)
		{
			EngineeringSystem.MaxHealth = 60f;
			EngineeringSystem.Health = 60f;
		}
		// Thruster maps are only filled when an exterior exists; with none they stay empty and the
		// Update loops over them do nothing.
		if (Exterior != null)
		{
			InitThrusterLocalPos = new Vector3[KeeperThrusters.Length];
			int index = 0;
			foreach (GameObject thruster in KeeperThrusters)
			{
				ParticleSystem[] particleSystems = thruster.GetComponentsInChildren<ParticleSystem>();
				ProFlare[] flares = thruster.GetComponentsInChildren<ProFlare>();
				Light[] lights = thruster.GetComponentsInChildren<Light>();
				foreach (ParticleSystem particleSystem in particleSystems)
				{
					ThrusterToPS.Add(thruster.GetInstanceID(), particleSystem);
				}
				foreach (ProFlare flare in flares)
				{
					ThrusterToFlare.Add(thruster.GetInstanceID(), flare);
				}
				foreach (Light light in lights)
				{
					ThrusterToLight.Add(thruster.GetInstanceID(), light);
				}
				InitThrusterLocalPos[index] = thruster.transform.localPosition;
				index++;
			}
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		// Stops the looping impact sound if it was still playing when the ship is disabled.
		if (IsPlayingHitPSImpactSFX)
		{
			IsPlayingHitPSImpactSFX = false;
			PLMusic.PostEvent("stop_sx_ship_enemy_keeper_mainbeam_impact", HitPS.gameObject);
		}
	}

	public override void Update()
	{
		base.Update();
		// Beam tick: a sphere cast of radius 4 out to 10000 units along the muzzle. Each tick that
		// hits a ship deals 105 beam plus 65 lightning damage, 170 in all, so a target held in the
		// beam takes up to about 680 per second.
		if (Time.time - BeamTickTimeLast > 0.25f)
		{
			BeamTickTimeLast = Time.time;
			RaycastHit hitInfo = default(RaycastHit);
			int layerMask = 524289;
			Ray ray = new Ray(BeamFireLoc.position, BeamFireLoc.forward);
			if (Physics.SphereCast(ray, 4f, out hitInfo, 10000f, layerMask))
			{
				PLShipInfoBase hitShip = null;
				if (hitInfo.collider != null)
				{
					hitShip = hitInfo.collider.GetComponentInParent<PLShipInfoBase>();
				}
				// Only hits whose collider sits under a PLShipInfoBase deal damage and trigger the
				// hit effects; other hits are ignored.
				if (hitShip != null)
				{
					hitShip.TakeDamage(105f, false, EDamageType.E_BEAM, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
					hitShip.TakeDamage(65f, false, EDamageType.E_LIGHTNING, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
					HitPS.transform.position = hitInfo.point;
					HitPS.Emit(25);
					HitAlpha = 1f;
					lastTargetDamageTime = Time.time;
				}
			}
		}
		// The muzzle turns toward the target only while the target lies within 45 degrees of the
		// hull's forward; otherwise it eases back to local forward. The direction is converted
		// into hull-local space because it is applied to localRotation.
		Vector3 aimDir = Vector3.forward;
		if (TargetShip != null)
		{
			Vector3 normalized = Vector3.Normalize(TargetShip.Exterior.transform.position - BeamFireLoc.position);
			if (Vector3.Angle(Exterior.transform.forward, normalized) < 45f)
			{
				aimDir = Exterior.transform.InverseTransformDirection(normalized);
			}
		}
		// A lerp weight of deltaTime*0.5 makes the beam swing slowly, about 0.8% of the remaining
		// angle per frame at 60 fps.
		BeamFireLoc.localRotation = Quaternion.Lerp(BeamFireLoc.localRotation, Quaternion.LookRotation(aimDir), Time.deltaTime * 0.5f);
		// Ticks come every 0.25 s and the window is 0.5 s, so the impact sound keeps playing
		// across consecutive hits and stops about half a second after the last one.
		if (Time.time - lastTargetDamageTime < 0.5f)
		{
			if (!IsPlayingHitPSImpactSFX)
			{
				IsPlayingHitPSImpactSFX = true;
				PLMusic.PostEvent("play_sx_ship_enemy_keeper_mainbeam_impact", HitPS.gameObject);
			}
		}
		else if (IsPlayingHitPSImpactSFX)
		{
			IsPlayingHitPSImpactSFX = false;
			PLMusic.PostEvent("stop_sx_ship_enemy_keeper_mainbeam_impact", HitPS.gameObject);
		}
		HitLight.intensity = HitAlpha * 10f;
		HitFlare.GlobalScale = HitAlpha * 500f;
		// Decays at 3 per second, so after a hit the light (x10) and flare (x500) fade from full
		// to zero in about a third of a second.
		HitAlpha -= Time.deltaTime * 3f;
		HitAlpha = Mathf.Clamp01(HitAlpha);
		// Thrusters turn to face opposite the AI's maneuver vector, so their exhaust points away
		// from the direction of travel.
		Quaternion thrusterRot = PLGlobal.SafeLookRotation(-MyShipControl.AI_Manuever.normalized);
		foreach (GameObject thruster in KeeperThrusters)
		{
			thruster.transform.rotation = Quaternion.Lerp(thruster.transform.rotation, thrusterRot, Mathf.Clamp01(Time.deltaTime * 4f));
		}
		// Maneuver magnitude scales the exhaust: flares and particles switch on above 0.1 and
		// lights above 0. For example, thrust 0.5 gives flare scale 5, light intensity 5 and 20
		// particles per second.
		float thrust = MyShipControl.AI_Manuever.magnitude;
		foreach (int key in ThrusterToFlare.Keys)
		{
			foreach (ProFlare proFlare in ThrusterToFlare[key])
			{
				proFlare.enabled = thrust > 0.1f;
				proFlare.GlobalScale = 10f * thrust;
			}
		}
		foreach (int key in ThrusterToLight.Keys)
		{
			foreach (Light light in ThrusterToLight[key])
			{
				light.enabled = thrust > 0f;
				light.intensity = 10f * thrust;
			}
		}
		foreach (int key in ThrusterToPS.Keys)
		{
			foreach (ParticleSystem particleSystem in ThrusterToPS[key])
			{
				particleSystem.enableEmission = thrust > 0.1f;
				particleSystem.emissionRate = 40f * thrust;
			}
		}
		// One-time heading setup, done only while this ship is among the ships created by the
		// encounter from GetCPEI and the current sector is that encounter's sector. Every sector
		// marked SWARM_CMDR overwrites the rotation, so if several exist the last one enumerated
		// wins.
		if (!InitRotationSet && Exterior != null && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().MyCreatedShipInfos.Contains(this) && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().ID == PLEncounterManager.Instance.GetCPEI().GetSectorID())
		{
			foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				if (sector != null && sector.VisualIndication == ESectorVisualIndication.SWARM_CMDR)
				{
					InitRotationSet = true;
					Vector3 relPos_PlayerToSector = PLGlobal.GetRelPos_PlayerToSector(sector, PLServer.GetCurrentSector());
					Quaternion lookRot = PLGlobal.SafeLookRotation(relPos_PlayerToSector.normalized);
					Exterior.transform.rotation = lookRot;
					MyRot = lookRot;
				}
			}
		}
		// Once the heading is set, the AI is held to it at full inertia throttle every frame.
		if (InitRotationSet)
		{
			MyShipControl.AI_TargetRot = MyRot;
			MyShipControl.InertiaThrottle = 1f;
		}
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		// The maneuver thrust multiplier grows with time since the last hit: 0 s gives x20, 100 s
		// gives 20 + 0.5*90 = x65, and 200 s or more caps at x110. Inertia thrust gets a flat x20.
		inStats.ManeuverThrustOutputCurrent *= 20f + Mathf.Clamp01((Time.time - lastTargetDamageTime) * 0.005f) * 90f;
		inStats.ManeuverThrustOutputMax *= 20f + Mathf.Clamp01((Time.time - lastTargetDamageTime) * 0.005f) * 90f;
		inStats.InertiaThrustOutputCurrent *= 20f;
		inStats.InertiaThrustOutputMax *= 20f;
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_SWARM_KEEPER;
		IsDrone = true;
		ShipNameValue = "Keeper";
		MyStats.Mass = 2000f;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 3);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 2);
		// Level draws come from a generator obtained from PersistantShipInfo and are consumed in
		// call order, so reordering the AddShipComponent lines changes which part gets which
		// level.
		PLRand pLRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo);
		// Components are only added on the master client.
		if (PhotonNetwork.isMasterClient)
		{
			MyStats.AddShipComponent(new PLSensor_EM(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLRailgunTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLRailgunTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLRailgunTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, 1 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 4 + this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, this.GetChaosBoost(pLRand.Next() % 50)));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 3));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 3));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF));
		}
		MyShipControl.EnableBoostAI = false;
	}
}
