/*
 * Defines an enemy drone ship that sets fixed stats and slot limits and, on the master client, a
 * default loadout, then builds a sphere of matrix-point child objects around its exterior at
 * Start. Those points are made to ignore collisions with the hull and with each other. Every
 * client eases a smoothed direction toward the target each frame. Only the master client builds up
 * projectile charges and, when range, line of sight, cooldown and a random roll allow, sends a
 * seeded FireProj RPC to all clients along with a block of projectile IDs reserved from the server
 * counter. FireRateScalar scales the charge rate, charge cap, cooldown and projectile speed.
 */
using Photon;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLMatrixDroneInfo : PLShipInfoBase
{
	public GameObject MatrixPointPrefab;
	
	public GameObject EnergyProjPrefab;
	
	/// <summary>
	/// Gains one charge every 3/FireRateScalar seconds, up to 5*FireRateScalar (5 at a scalar of
	/// 1), and each volley spends one; only the master client changes it.
	/// </summary>
	private int ProjCharges;
	
	private float LastProjChargeTime;
	
	private float LastProjFireTime;
	
	/// <summary>
	/// A lagging aim direction that FireProj uses for the shot direction and for its facing check;
	/// each client updates its own copy.
	/// </summary>
	private Vector3 ToTargetSmoothed;
	
	/// <summary>
	/// Filled by CreateSphereOfPoints; projectiles are made to ignore every collider listed here.
	/// </summary>
	public List<PLMatrixPoint> MatrixPoints = new List<PLMatrixPoint>();
	
	protected float FireRateScalar = 1f;
	
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_MATRIX_DRONE;
		FactionID = 6;
		IsDrone = true;
		m_ConsiderBoostActions = false;
		ShouldUseExteriorRendererMeshAsHullMesh = false;
		MyStats.Mass = 400f;
		CreditsLeftBehind = 0;
		DropScrap = false;
		DragMultiplier *= 1.5f;
		SlowFlightAI = true;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 4);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		ShipNameValue = "Umbral Cultivator";
		// Draws from this generator are used in a fixed order (sensor boost first, reactor boost
		// second), so reordering the component lines changes which value each gets.
		PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo, 0);
		if (PhotonNetwork.isMasterClient && ShouldCreateDefaultComponents)
		{
			MyStats.AddShipComponent(new PLSensor_EM(2 + GetChaosBoost((int)(shipDeterministicRand.Next() % 50))), -1, ESlotType.E_COMP_NONE);
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0), -1, ESlotType.E_COMP_NONE);
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, GetChaosBoost((int)(shipDeterministicRand.Next() % 50))), -1, ESlotType.E_COMP_NONE);
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0), -1, ESlotType.E_COMP_NONE);
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
		}
	}
	
	public override void OnCalculateStatsFinal(PLShipStats inStats)
	{
		base.OnCalculateStatsFinal(inStats);
		// The EM signature is doubled after the EMP update, in both the fast and the slow value.
		PLAbyssShipInfo.UpdateShipStatsBasedOnEMP(inStats);
		inStats.EMSignature *= 2f;
		inStats.EMSignatureSlow *= 2f;
	}
	
	public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// The sound check uses the raw damage, so a 100-damage collision plays the sound and then
		// passes only 10 to the base method.
		if (dmg > 30f)
		{
			PLMusic.PostEvent("play_abyss_general_hit_texture_2", Exterior);
		}
		if (dmgType == EDamageType.E_COLLISION)
		{
			dmg *= 0.1f;
		}
		return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
	}
	
	protected override void Start()
	{
		base.Start();
		// The prefab is kept inactive as a template; each clone is activated on its own in
		// CreateSphereOfPoints.
		MatrixPointPrefab.SetActive(false);
		CreateSpheres();
		// Runs after all spheres exist, so points from different spheres are paired too; 32 points
		// means 992 ignore calls.
		for (int i = 0; i < MatrixPoints.Count; i++)
		{
			Physics.IgnoreCollision(MatrixPoints[i].GetCollider(), ExteriorMeshCollider);
			for (int j = 0; j < MatrixPoints.Count; j++)
			{
				if (i != j)
				{
					Physics.IgnoreCollision(MatrixPoints[i].GetCollider(), MatrixPoints[j].GetCollider());
				}
			}
			// Colliders become solid only once every pair has been told to ignore each other.
			MatrixPoints[i].GetCollider().isTrigger = false;
		}
		if (Exterior != null)
		{
			PLSpaceSimpleFXControl pLSpaceSimpleFXControl = Exterior.AddComponent<PLSpaceSimpleFXControl>();
			pLSpaceSimpleFXControl.Event = "abyss_general_amb_1";
			pLSpaceSimpleFXControl.SFXEnabled = true;
		}
	}
	
	protected virtual void CreateSpheres()
	{
		CreateSphereOfPoints(32, 0.3f, MatrixPointPrefab);
	}
	
	protected void CreateSphereOfPoints(int numPoints, float scale, GameObject matrixPointPrefab, List<PLMatrixPoint> referenceList = null)
	{
		// The y step is 2/N and the angle step is the golden angle (about 2.4 rad), which spreads
		// the points evenly; for N=32 the step is 0.0625 and the first y is -0.96875.
		float num = 2f / (float)numPoints;
		float num2 = (float)Math.PI * (3f - Mathf.Sqrt(5f));
		for (int i = 0; i < numPoints; i++)
		{
			// The first term is y in [-1+step/2, 1-step/2], the second is the ring radius at that
			// height.
			float num3 = (float)i * num - 1f + num / 2f;
			float num4 = Mathf.Sqrt(1f - Mathf.Pow(num3, 2f));
			// Because of the modulo, the last point uses angle 0.
			float f = (float)((i + 1) % numPoints) * num2;
			float num5 = Mathf.Cos(f) * num4;
			float num6 = Mathf.Sin(f) * num4;
			Vector3 vector = new Vector3(num5, num3, num6);
			GameObject obj = UnityEngine.Object.Instantiate(matrixPointPrefab, ExteriorTransformCached);
			// The distance from the center grows with the point count: 32 points at scale 0.3 sit
			// 38.4 units out.
			obj.transform.localPosition = vector.normalized * numPoints * scale * 4f;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			Physics.IgnoreCollision(obj.GetComponent<Collider>(), ExteriorMeshCollider);
			obj.SetActive(true);
			PLMatrixPoint component = obj.GetComponent<PLMatrixPoint>();
			component.Ship = this;
			MatrixPoints.Add(component);
			if (referenceList != null)
			{
				referenceList.Add(component);
			}
		}
	}
	
	/// <summary>
	/// Returns true only when the player ship exists, has a controlling player ID other than -1,
	/// and that player is a bot.
	/// </summary>
	private bool PlayerShip_IsPilotedByAI()
	{
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			int currentShipControllerPlayerID = PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID();
			if (currentShipControllerPlayerID != -1)
			{
				PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(currentShipControllerPlayerID);
				if (playerFromPlayerID != null)
				{
					return playerFromPlayerID.IsBot;
				}
			}
		}
		return false;
	}
	
	public void FlagProjectileToIgnoreShipCollision(Collider collider)
	{
		Physics.IgnoreCollision(collider, ExteriorMeshCollider);
		for (int i = 0; i < MatrixPoints.Count; i++)
		{
			Physics.IgnoreCollision(collider, MatrixPoints[i].GetCollider());
		}
	}
	
	[PunRPC]
	public void FireProj(int seed, int count, int projID)
	{
		if (TargetShip == null)
		{
			return;
		}
		Vector3 rhs = (TargetShip.Exterior.transform.position - Exterior.transform.position).normalized;
		// This is checked per client against its own smoothed direction; if it fails, that client
		// spawns nothing even though the IDs were already reserved.
		if (Vector3.Dot(ToTargetSmoothed, rhs) > 0.3f)
		{
			// Every client seeds from the same value, so the random draws below must stay in this
			// order for the bursts to match.
			PLRand pLRand = new PLRand(seed);
			PLMusic.PostEvent("play_abyss_simple_shot", Exterior);
			for (int i = 0; i < count; i++)
			{
				Vector3 angVel = pLRand.OnUnitSphere() * pLRand.NextFloat() * 0.5f;
				// The random velocity is five times larger when a bot flies the player ship.
				Vector3 a = pLRand.OnUnitSphere() * pLRand.NextFloat() * (PlayerShip_IsPilotedByAI() ? 5f : 1f);
				// Spawns within 25 units of the drone.
				GameObject obj = UnityEngine.Object.Instantiate(EnergyProjPrefab, Exterior.transform.position + pLRand.OnUnitSphere() * pLRand.NextFloat() * 25f, Quaternion.identity);
				FlagProjectileToIgnoreShipCollision(obj.GetComponent<Collider>());
				obj.SetActive(true);
				PLCurvedProjectile component = obj.GetComponent<PLCurvedProjectile>();
				// At a scalar of 1 the speed is 100.
				float num = 90f + FireRateScalar * 10f;
				if (PlayerShip_IsPilotedByAI())
				{
					PLDriftTowardPlayerShip component2 = obj.GetComponent<PLDriftTowardPlayerShip>();
					if (component2 != null)
					{
						component2.ForceScale *= 0.66f;
					}
				}
				// The direction is 80% smoothed aim and 20% a random unit vector.
				Vector3 direction = Vector3.Lerp(ToTargetSmoothed, pLRand.OnUnitSphere(), 0.2f);
				if (TargetShip != null)
				{
					component.GetComponent<Rigidbody>().velocity = direction * num + a;
				}
				// Takes consecutive IDs starting at projID, matching the block reserved by Update.
				component.ProjID = projID;
				projID++;
				component.Damage = 270f;
				component.MaxLifetime = 11f;
				component.OwnerShipID = ShipID;
				component.TurretID = -1;
				component.MyDamageType = EDamageType.E_ALL_SYSTEM_DMG;
				component.ForwardForce *= 5f;
				component.AngVel = angVel;
				PLServer.Instance.m_ActiveProjectiles.Add(component);
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		if (TargetShip != null)
		{
			Vector3 a = (TargetShip.Exterior.transform.position - Exterior.transform.position).normalized;
			// The blend factor is deltaTime*0.5, about 0.008 per frame at 60 fps, so the aim takes
			// seconds to swing round.
			ToTargetSmoothed = Vector3.Lerp(ToTargetSmoothed, a, Time.deltaTime * 0.5f);
		}
		if (!PhotonNetwork.isMasterClient || HasBeenDestroyed)
		{
			return;
		}
		if (Time.time - LastProjChargeTime > 3f / FireRateScalar && (float)ProjCharges < 5f * FireRateScalar)
		{
			LastProjChargeTime = Time.time;
			ProjCharges++;
		}
		// Fires only if there is a target, the 4/FireRateScalar-second cooldown has passed, a 10%
		// roll succeeds, a charge is left, the target is within 500 units (250000 is 500 squared),
		// and nothing on layer mask 1 blocks the line.
		if (!(TargetShip != null) || !(Time.time - LastProjFireTime > 4f / FireRateScalar) || !(UnityEngine.Random.value < 0.1f) || ProjCharges <= 0 || !(Vector3.SqrMagnitude(TargetShip.Exterior.transform.position - Exterior.transform.position) < 250000f) || Physics.Linecast(TargetShip.Exterior.transform.position, Exterior.transform.position, 1))
		{
			return;
		}
		LastProjFireTime = Time.time;
		ProjCharges--;
		// The seed falls between 0 and 1,000,000 and is sent so all clients rebuild the same
		// burst.
		int seed = Mathf.RoundToInt(UnityEngine.Random.value * 1E+06f);
		int num = 5;
		photonView.RPC("FireProj", PhotonTargets.All, seed, num, PLServer.Instance.ServerProjIDCounter);
		// The counter moves past the 5 IDs the volley will use, so the next volley starts on new
		// IDs.
		PLServer.Instance.ServerProjIDCounter += num;
	}
}
