/*
 * Sets up a small drone ship that finds and heals damaged ships of its own faction. SetupShipStats
 * sets slot limits and the name on every client, but only the master client rolls the loadout from
 * a deterministic generator and the chaos level. On the master, Update now and then picks the
 * nearest detected damaged ally through GetRepairTarget and takes on that ally's hostile list,
 * then broadcasts BeginRepair every twelve seconds. Each client then runs a coroutine that drops
 * the target's shields, waits three seconds and repairs its hull, while OnPhotonSerializeView
 * keeps the depot's target in step across clients.
 */
using System.Collections;
using UnityEngine;

public class PLRepairDroneInfo : PLShipInfoBase
{
	public PLRepairDepot MyDepot;

	/// <summary>
	/// Time.time of the last broadcast repair; it starts at 0, so the first repair can fire once
	/// game time passes 12 seconds and a target exists.
	/// </summary>
	private float LastRepairTime;

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_REPAIR_DRONE;
		IsDrone = true;
		GX_ID = "Overseer Drone";
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		MyStats.Mass = 480f;
		ShipNameValue = "Drone Overseer";
		// Factions 0, 1, 2 and 6 get a prefix before the name, and any other FactionID keeps plain
		// "Drone Overseer", so FactionID has to be set before this runs.
		switch (FactionID)
		{
		case 0:
			ShipNameValue = "C.U. " + ShipNameValue;
			break;
		case 1:
			ShipNameValue = "Neutral " + ShipNameValue;
			break;
		case 2:
			ShipNameValue = "W.D. " + ShipNameValue;
			break;
		case 6:
			ShipNameValue = "Bandit " + ShipNameValue;
			break;
		}
		// These depot steps run on every client, before the master-only return, so clients that
		// never roll components still have the depot ready when BeginRepair arrives.
		MyDepot.enabled = false;
		MyDepot.SetupRepairLasers();
		PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo);
		// Only the master adds components. The generator's draws are used in a fixed order, so
		// inserting or moving a draw shifts every later roll.
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		MyStats.AddShipComponent(new PLSensor_EM(3 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
		// Each roll is half a random fraction plus 0.12 per chaos level, clamped to 0..1. num
		// picks the turrets, num3 the reactor and num4 the shield. At chaos 2 a roll lies between
		// 0.24 and 0.74, so the defender pair (below 0.01) appears only at chaos 0 with a fraction
		// under 0.02.
		float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
		float num2 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
		float num3 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
		float num4 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
		if (num < 0.01f)
		{
			MyStats.AddShipComponent(new PLDefenderTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLDefenderTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else if (num < 0.3f)
		{
			MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else if (num < 0.6f)
		{
			MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else if (num < 0.8f)
		{
			MyStats.AddShipComponent(new PLBasicTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else if (num < 0.95f)
		{
			MyStats.AddShipComponent(new PLFocusLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLFocusLaserTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else
		{
			MyStats.AddShipComponent(new PLRailgunTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
			MyStats.AddShipComponent(new PLDefenderTurret(GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		MyStats.AddShipComponent(new PLHull(EHullType.E_OBSOLETE_HULL, GetChaosBoost(shipDeterministicRand.Next() % 50)));
		if (num3 < 0.5f)
		{
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else
		{
			MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		if (num4 < 0.5f)
		{
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		else
		{
			MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP, GetChaosBoost(shipDeterministicRand.Next() % 50)));
		}
		MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE));
		MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
		MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1 + GetChaosBoost(shipDeterministicRand.Next() % 50)));
		MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL));
		MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI));
		MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF));
		AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
		AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
		// At ChaosLevel 5 both checks pass, giving five random CPUs plus the cyber-defense CPU,
		// which fills six of the eight CPU slots.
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

	public override void Update()
	{
		base.Update();
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		// A new target is chosen with chance 0.002 per frame, about once every 500 frames. The
		// target's hostile ship IDs are copied into this drone's list without duplicates, and
		// GetRepairTarget then never picks those ships.
		if (Random.value < 0.002f)
		{
			MyDepot.TargetShip = GetRepairTarget();
			if (MyDepot.TargetShip != null)
			{
				foreach (int hostileShip in MyDepot.TargetShip.HostileShips)
				{
					if (!HostileShips.Contains(hostileShip))
					{
						HostileShips.Add(hostileShip);
					}
				}
			}
		}
		// Goes on only when more than 12 seconds have passed since the last repair and a target is
		// set. The target is sent as its ShipID and looked up again on each receiver.
		if (!(Time.time - LastRepairTime > 12f) || !(MyDepot.TargetShip != null))
		{
			return;
		}
		LastRepairTime = Time.time;
		photonView.RPC("BeginRepair", PhotonTargets.All, MyDepot.TargetShip.ShipID);
	}

	[PunRPC]
	public void BeginRepair(int shipID)
	{
		// Runs on every client, the master included. A failed ID lookup still starts the
		// coroutine, which then skips both steps.
		StartCoroutine(RepairSequenceWithShields(PLEncounterManager.Instance.GetShipFromID(shipID)));
	}

	private IEnumerator RepairSequenceWithShields(PLShipInfoBase targetShip)
	{
		if (targetShip != null)
		{
			// The target's shields are dropped first, and the repair follows 3 seconds later; the
			// target is checked again after the wait.
			targetShip.RequestShieldsBeDisabledForShortTime();
		}
		yield return new WaitForSeconds(3f);
		if (targetShip != null)
		{
			// The amount grows by 20 per chaos level, so chaos 3 gives 280 + 60 = 340.
			int num = Mathf.RoundToInt(280f + (float)PLServer.Instance.ChaosLevel * 20f);
			MyDepot.OnRepairTargetShip(num);
			if ((bool)PLServer.Instance)
			{
				PLServer.Instance.ClientRepairHull(targetShip.ShipID, num);
			}
		}
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// This value is written after the base class data, so the writer and reader must keep the
		// same order. -1 means no target and is looked up on read like any other ID.
		if (stream.isWriting)
		{
			if (MyDepot.TargetShip != null)
			{
				stream.SendNext(MyDepot.TargetShip.ShipID);
			}
			else
			{
				stream.SendNext(-1);
			}
		}
		else
		{
			MyDepot.TargetShip = PLEncounterManager.Instance.GetShipFromID((int)stream.ReceiveNext());
		}
	}

	public PLShipInfoBase GetRepairTarget(float maxDist = 500f)
	{
		// Squared distances are compared, so the default 500 becomes 250000. num shrinks to each
		// closer candidate, so the nearest one wins, and null is returned when nothing qualifies.
		float num = maxDist * maxDist;
		PLShipInfoBase result = null;
		foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
		{
			// Skips null entries, the drone itself, ships without stats, ships at full hull, other
			// factions, and entries whose IsShipInfoBase is false.
			if (!(value != null) || !(value != this) || value.MyStats == null || !(value.MyStats.HullCurrent < value.MyStats.HullMax) || value.FactionID != FactionID || !value.IsShipInfoBase)
			{
				continue;
			}
			// Uses this drone's cached detection of the ship. Only sightings from the last 10
			// seconds count, and distance is measured from the last detected position, not the
			// ship's current one.
			PLSensorObjectCacheData pLSensorObjectCacheData = value.MySensorObjectShip.IsDetectedBy_CachedInfo(this, true);
			if (pLSensorObjectCacheData != null && Time.time - pLSensorObjectCacheData.LastDetectedTime < 10f)
			{
				float num2 = Vector3.SqrMagnitude(pLSensorObjectCacheData.LastDetectedPosition - Exterior.transform.position);
				// A ship in this drone's hostile list is never chosen, even if it is the closest.
				if (num2 < num && !HostileShips.Contains(value.ShipID))
				{
					num = num2;
					result = value;
				}
			}
		}
		return result;
	}
}
