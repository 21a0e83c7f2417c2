/*
 * Sets up and runs a repair drone. SetupShipStats fixes its slot limits, name and mass. On the
 * master client only, it also fills the drone with a loadout chosen by rolls from the ship's
 * PLRand, scaled by the server's ChaosLevel. At run time the master client's Update now and then
 * picks the nearest damaged ship of the same faction through GetRepairTarget, takes on that ship's
 * hostile list, and broadcasts the BeginRepair RPC at most every 12 seconds. Each client then runs
 * RepairSequenceWithShields, which asks for the target's shields to be disabled briefly, waits
 * three seconds and adds hull. The chosen target lives in MyDepot.TargetShip and reaches other
 * clients through OnPhotonSerializeView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLSelfDestructDrone : PLShipInfoBase
{
	/// <summary>
	/// Base setup runs first, so the slot limits, mass and name set here replace whatever it
	/// assigned.
	/// </summary>
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_SELF_DESTRUCT_DRONE;
		this.IsDrone = true;
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 5);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		base.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		base.MyStats.Mass = 480f;
		// The name prefix depends on FactionID; a faction other than 0, 1, 2 or 6 keeps the bare
		// name.
		this.ShipNameValue = "Engineer";
		switch (this.FactionID)
		{
		case 0:
			this.ShipNameValue = "C.U. " + this.ShipNameValue;
			break;
		case 1:
			this.ShipNameValue = "Neutral " + this.ShipNameValue;
			break;
		case 2:
			this.ShipNameValue = "W.D. " + this.ShipNameValue;
			break;
		case 6:
			this.ShipNameValue = "Bandit " + this.ShipNameValue;
			break;
		}
		// The depot component is switched off, but its repair lasers are still set up, because the
		// repair sequence later drives it through OnRepairTargetShip.
		this.MyDepot.enabled = false;
		this.MyDepot.SetupRepairLasers();
		// Every Next or NextFloat call below takes the next value from this generator, so adding,
		// removing or reordering a draw changes every later roll for the ship.
		PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
		// Only the master client adds components here; previewStats has no effect in this method,
		// so a preview on another client gets no loadout.
		if (PhotonNetwork.isMasterClient)
		{
			base.MyStats.AddShipComponent(new PLSensor_EM(3 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			// Each roll is half a NextFloat draw plus 0.12 per ChaosLevel, clamped to 0..1. For
			// example, at ChaosLevel 2 with a draw of 0.4 the roll is 0.2 + 0.24 = 0.44.
			float turretRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float hullRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float reactorRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float shieldRoll = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			// The roll picks the turret pair: below 0.01 two defender turrets, below 0.3 lasers,
			// below 0.6 railguns, below 0.8 basic plus railgun, below 0.95 focus lasers, else
			// railgun plus defender. The 0.44 example lands in the railgun pair, and the later
			// branches need the chaos term to lift the roll past 0.6.
			if (turretRoll < 0.01f)
			{
				base.MyStats.AddShipComponent(new PLDefenderTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLDefenderTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (turretRoll < 0.3f)
			{
				base.MyStats.AddShipComponent(new PLLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (turretRoll < 0.6f)
			{
				base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (turretRoll < 0.8f)
			{
				base.MyStats.AddShipComponent(new PLBasicTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (turretRoll < 0.95f)
			{
				base.MyStats.AddShipComponent(new PLFocusLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLFocusLaserTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				base.MyStats.AddShipComponent(new PLRailgunTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				base.MyStats.AddShipComponent(new PLDefenderTurret(base.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			// Hull, reactor and shield each take their second option when the roll reaches 0.5.
			// From ChaosLevel 5 the chaos term alone is 0.6, so the second option is then always
			// taken.
			if (hullRoll < 0.5f)
			{
				base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				base.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			if (reactorRoll < 0.5f)
			{
				base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				base.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			if (shieldRoll < 0.5f)
			{
				base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				base.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP, base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			base.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			// Thrusters get one level above the chaos-boosted value.
			base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1 + base.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_MINI, 0), -1, ESlotType.E_COMP_NONE);
			base.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
			// Two random CPUs are always added, a third when ChaosLevel exceeds 1.5, and two more
			// above 4. That makes up to five besides the fixed E_CPUTYPE_CYBER_DEF CPU, within the
			// CPU limit of 8.
			this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			if ((float)PLServer.Instance.ChaosLevel > 1.5f)
			{
				this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
			if ((float)PLServer.Instance.ChaosLevel > 4f)
			{
				this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
				this.AddRandomCPU(shipDeterministicRand.Next() % 50, 1);
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient)
		{
			// UnityEngine.Random.value is below 0.002 on about one frame in 500, so retargeting
			// happens only now and then; the result may be null when no ship qualifies.
			if (UnityEngine.Random.value < 0.002f)
			{
				this.MyDepot.TargetShip = this.GetRepairTarget(500f);
				if (this.MyDepot.TargetShip != null)
				{
					// The drone adopts each hostile ship ID of the ship it is healing and skips
					// IDs it already has. Because GetRepairTarget excludes ships in HostileShips,
					// those ships can then never become its repair targets.
					foreach (int item in this.MyDepot.TargetShip.HostileShips)
					{
						if (!this.HostileShips.Contains(item))
						{
							this.HostileShips.Add(item);
						}
					}
				}
			}
			// LastRepairTime starts at 0, so the first repair can fire once Time.time passes 12.
			// After that there is at most one repair every 12 seconds, and only while a target is
			// set.
			if (Time.time - this.LastRepairTime > 12f && this.MyDepot.TargetShip != null)
			{
				this.LastRepairTime = Time.time;
				// The RPC goes to all clients, this one included, so every client runs the same
				// repair sequence for the target's ShipID.
				base.photonView.RPC("BeginRepair", PhotonTargets.All, new object[]
				{
					this.MyDepot.TargetShip.ShipID
				});
			}
		}
	}

	[PunRPC]
	public void BeginRepair(int shipID)
	{
		// The ship is looked up on each receiving client; if the lookup gives null, the coroutine
		// skips both of its steps.
		base.StartCoroutine(this.RepairSequenceWithShields(PLEncounterManager.Instance.GetShipFromID(shipID)));
	}

	private IEnumerator RepairSequenceWithShields(PLShipInfoBase targetShip)
	{
		if (targetShip != null)
		{
			targetShip.RequestShieldsBeDisabledForShortTime();
		}
		// The target is checked again after the wait because it may be gone by then.
		yield return new WaitForSeconds(3f);
		if (targetShip != null)
		{
			// The repair amount is 180 plus 20 per ChaosLevel; for example, ChaosLevel 3 gives
			// 240.
			int repairAmount = Mathf.RoundToInt(180f + (float)PLServer.Instance.ChaosLevel * 20f);
			this.MyDepot.OnRepairTargetShip(repairAmount);
			if (PLServer.Instance != null)
			{
				// This runs on every client that received the RPC, each passing the same ShipID
				// and amount.
				PLServer.Instance.ClientRepairHull(targetShip.ShipID, repairAmount, 0);
			}
		}
		yield break;
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// The extra value comes after the base class data, so the writer and reader must keep this
		// order. A value of -1 is sent when there is no target.
		if (stream.isWriting)
		{
			if (this.MyDepot.TargetShip != null)
			{
				stream.SendNext(this.MyDepot.TargetShip.ShipID);
			}
			else
			{
				stream.SendNext(-1);
			}
		}
		else
		{
			// Each read replaces TargetShip with whatever the received ID resolves to.
			this.MyDepot.TargetShip = PLEncounterManager.Instance.GetShipFromID((int)stream.ReceiveNext());
		}
	}

	public PLShipInfoBase GetRepairTarget(float maxDist = 500f)
	{
		// Distances are compared squared, which avoids a square root; the default 500 gives a
		// limit of 250000.
		float closestSqrDist = maxDist * maxDist;
		PLShipInfoBase result = null;
		foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
		{
			// A candidate must be another ship of the same faction, with stats, and with hull
			// below its maximum.
			if (!(ship == null) && !(ship == this) && ship.MyStats != null && ship.MyStats.HullCurrent < ship.MyStats.HullMax && ship.FactionID == this.FactionID)
			{
				PLSensorObjectCacheData cacheData = ship.MySensorObjectShip.IsDetectedBy_CachedInfo(this, true);
				// Only ships this drone detected within the last 10 seconds count. The distance
				// uses the last detected position, not the ship's current transform.
				if (cacheData != null && Time.time - cacheData.LastDetectedTime < 10f)
				{
					float sqrDist = Vector3.SqrMagnitude(cacheData.LastDetectedPosition - this.Exterior.transform.position);
					// Hostile ships are skipped. Each closer match tightens the limit, so the
					// nearest ship wins and a tie keeps the first one found.
					if (sqrDist < closestSqrDist && !this.HostileShips.Contains(ship.ShipID))
					{
						closestSqrDist = sqrDist;
						result = ship;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Shows the repair and holds the current target. It must be non-null before SetupShipStats,
	/// Update or serialization run, since all of them use it.
	/// </summary>
	public PLRepairDepot MyDepot;

	/// <summary>
	/// Time.time of the last broadcast repair; only the master client's Update sets it.
	/// </summary>
	private float LastRepairTime;
}
