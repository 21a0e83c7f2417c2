/*
 * Drives an enemy drone that jumps to random nearby points. On the master client, Update makes a
 * try every 1.25 seconds while a target is set, and a try that passes sends the Phase RPC to every
 * client. Phase moves the exterior and stamps LastPhaseBeginTime. For the next second, Update on
 * each client hides the renderers and the collider, turns off detection and runs the warp sound
 * loop, while ShipFinalCalculateStats keeps all four signatures at zero.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPhaseDroneInfo : PLShipInfoBase
{
	/// <summary>
	/// Master-side time of the last jump try; Update waits until more than 1.25 seconds have passed
	/// since it.
	/// </summary>
	private float LastPhaseTryTime;

	/// <summary>
	/// Stamped by Phase on every client; the one-second window after it drives the hiding, the
	/// zeroed signatures and the sound loop.
	/// </summary>
	private float LastPhaseBeginTime;

	private Renderer[] exteriorRenderers;

	/// <summary>
	/// True between a posted play event and its stop, so Update posts each event once per change
	/// and OnDisable stops a loop that is still running.
	/// </summary>
	private bool IsPlayingPhaseSFXLoop;

	protected override void Start()
	{
		base.Start();
		if (Exterior != null)
		{
			// Cached once so Update can toggle visibility each frame; if Exterior is null the
			// array stays null and Update skips it.
			exteriorRenderers = Exterior.GetComponentsInChildren<Renderer>();
		}
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_PHASE_DRONE;
		IsDrone = true;
		CreditsLeftBehind = 1500;
		ShipExplosionID = 9;
		GX_ID = "Phase Drone";
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		// The ship-seeded generator repeats its rolls for the same persistent ship info, and each
		// Next() % 50 gives 0 to 49. Draw order matters: the extra turret draw above chaos 3
		// shifts every later roll, including the hull's.
		PLRand shipDeterministicRand = GetShipDeterministicRand(PersistantShipInfo);
		if ((bool)PhotonNetwork.isMasterClient)
		{
			MyStats.AddShipComponent(new PLSensor_EM(2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLPhaseTurret(2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			if ((float)PLServer.Instance.ChaosLevel > 3f)
			{
				MyStats.AddShipComponent(new PLPhaseTurret(2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			}
			MyStats.AddShipComponent(new PLHull(EHullType.E_PHASEDRONE_HULL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_HEAVY_TACTICAL_HOLOSCREEN, 2 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0));
			MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0));
			// Three fixed CPUs plus two, three or five random ones, so at most eight CPUs fill the
			// eight CPU slots.
			AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			if ((float)PLServer.Instance.ChaosLevel > 1.5f)
			{
				AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
			if ((float)PLServer.Instance.ChaosLevel > 4f)
			{
				AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
				AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
		}
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// Example: a phase at t=10 keeps the signatures at zero until t=11.
		if (Time.time - LastPhaseBeginTime < 1f)
		{
			inStats.EMSignature = 0f;
			inStats.QTSignature = 0f;
			inStats.RASignature = 0f;
			inStats.LFSignature = 0f;
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		if (IsPlayingPhaseSFXLoop && Exterior != null)
		{
			PLMusic.PostEvent("stop_sx_ship_enemy_phasedrone_warp", Exterior);
		}
	}

	public override void Update()
	{
		base.Update();
		if ((bool)PhotonNetwork.isMasterClient && !(Time.time - LastPhaseTryTime <= 1.25f) && Exterior != null && TargetShip != null && !HasVirusOfType(EVirusType.SITTING_DUCK))
		{
			// The time is stamped even when the roll below fails, so a failed try also waits 1.25
			// seconds.
			LastPhaseTryTime = Time.time;
			// The distance is 80 plus 400 times a cubed uniform value, so short hops dominate: 0.5
			// gives 80 + 0.125 × 400 = 130 units, and the maximum is 480.
			Vector3 vector = Exterior.transform.position + Random.onUnitSphere * (80f + Mathf.Pow(Random.Range(0f, 1f), 3f) * 400f);
			// Random.Range(0, 50) returns 0 to 49, so one try in five proceeds, and only when
			// nothing on layer 0 (mask 1) blocks the straight path.
			if (Random.Range(0, 50) < 10 && !Physics.Linecast(Exterior.transform.position, vector, 1))
			{
				photonView.RPC("Phase", PhotonTargets.All, vector);
			}
		}
		bool flag = Time.time - LastPhaseBeginTime > 1f;
		if (exteriorRenderers != null)
		{
			Renderer[] array = exteriorRenderers;
			foreach (Renderer renderer in array)
			{
				if (renderer != null)
				{
					renderer.enabled = flag;
				}
			}
		}
		if (ExteriorMeshCollider != null)
		{
			ExteriorMeshCollider.enabled = flag;
		}
		MyStats.CanBeDetected = flag;
		// Equal values mean the loop state is stale, because the loop should play only while the
		// drone is hidden. Example: right after a phase the flag is false and the loop is off, so
		// the loop switches on and play is posted.
		if (IsPlayingPhaseSFXLoop == flag)
		{
			IsPlayingPhaseSFXLoop = !flag;
			if (IsPlayingPhaseSFXLoop)
			{
				PLMusic.PostEvent("play_sx_ship_enemy_phasedrone_warp", Exterior);
			}
			else
			{
				PLMusic.PostEvent("stop_sx_ship_enemy_phasedrone_warp", Exterior);
			}
		}
		if (!flag)
		{
			MyStats.EMSignature = 0f;
			MyStats.QTSignature = 0f;
			MyStats.RASignature = 0f;
			MyStats.LFSignature = 0f;
		}
	}

	private IEnumerator DelayedEndPhasePS()
	{
		// The wait matches the hidden window, so the arrival effect appears at the new position.
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Instantiate(PLGlobal.Instance.PhasePS, Exterior.transform.position, Quaternion.identity);
	}

	[PunRPC]
	private void Phase(Vector3 targetLoc)
	{
		// The effects spawn before the move below, so they appear at the departure point; the
		// trail keeps that start and follows Exterior.transform to the destination.
		UnityEngine.Object.Instantiate(PLGlobal.Instance.PhasePS, Exterior.transform.position, Quaternion.identity);
		GameObject gameObject = UnityEngine.Object.Instantiate(PLGlobal.Instance.PhaseTrailPS, Exterior.transform.position, Quaternion.identity);
		if (gameObject != null)
		{
			PLPhaseTrail component = gameObject.GetComponent<PLPhaseTrail>();
			if (component != null)
			{
				component.StartPos = Exterior.transform.position;
				component.End = Exterior.transform;
			}
		}
		// Clears every ship's cached detection of this drone and zeroes the check time, so no
		// sensor keeps tracking it across the jump.
		foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
		{
			if (value != null && value.MySensorObjectShip != null)
			{
				PLSensorObjectCacheData pLSensorObjectCacheData = value.MySensorObjectShip.IsDetectedBy_CachedInfo(this, true);
				if (pLSensorObjectCacheData != null)
				{
					pLSensorObjectCacheData.LastDetectedCheckTime = 0f;
					pLSensorObjectCacheData.IsDetected = false;
				}
			}
		}
		StartCoroutine(DelayedEndPhasePS());
		MyStats.EMSignature = 0f;
		MyStats.QTSignature = 0f;
		MyStats.RASignature = 0f;
		MyStats.LFSignature = 0f;
		MyStats.CanBeDetected = false;
		LastPhaseBeginTime = Time.time;
		Exterior.transform.position = targetLoc;
	}
}
