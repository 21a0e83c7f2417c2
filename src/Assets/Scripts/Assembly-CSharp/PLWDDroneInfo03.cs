/*
 * Sets up a larger drone and, once in combat, has it launch a single random virus. SetupShipStats
 * works like the other drone setups: slot limits and faction name first, then master-only
 * component picks driven by four chaos-biased rolls on a per-ship generator. Update watches for
 * the ship becoming alert with a target. At that point it rolls one virus type once and broadcasts
 * it through the server's AddToSendQueue RPC. HasSentVirus is the state that keeps the send to one
 * attempt per instance.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLWDDroneInfo03 : PLShipInfoBase
{
	/// <summary>
	/// This is set to true by the first qualifying Update, before the roll, and is never cleared in
	/// this class. A roll that yields no virus therefore still uses up the attempt.
	/// </summary>
	private bool HasSentVirus;

	protected override void Start()
	{
		base.Start();
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// The faction adjustment is applied after the base stat calculation.
		this.DefaultDrone_StatsBasedOnFaction(ref inStats);
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// Assignments after the base call override its values.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_WDDRONE3;
		this.IsDrone = true;
		this.GX_ID = "Tier 1 Drone";
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		// Only one sensor slot is allowed, matching the single sensor added below.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		// Unlisted factions keep the base name. Faction 1 prepends "Neutral " to it.
		switch (this.FactionID)
		{
		case 0:
			this.ShipNameValue = "C.U. Arbiter";
			break;
		case 1:
			this.ShipNameValue = "Neutral " + this.ShipNameValue;
			break;
		case 2:
			this.ShipNameValue = "W.D. Vindicator";
			break;
		case 6:
			this.ShipNameValue = "Bandit Marauder";
			break;
		}
		if (PhotonNetwork.isMasterClient)
		{
			// Every Next and NextFloat call advances this one generator in order. Inserting or
			// removing a draw shifts the values every later component receives.
			PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
			// Each roll is clamp01(raw * 0.5 + chaos * 0.12). In this ship, num picks the turrets,
			// num2 the reactor, num3 the shield and num4 the hull.
			float num = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num2 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num3 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			float num4 = Mathf.Clamp01(shipDeterministicRand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
			// The turret thresholds are 0.3, 0.4, 0.5, 0.7, 0.9 and 0.95. Example: chaos 1 with a
			// raw roll of 0.4 gives 0.2 + 0.12 = 0.32, which selects the focus laser plus laser
			// pair.
			if (num < 0.3f)
			{
				this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.4f)
			{
				this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLRailgunTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.7f)
			{
				this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.9f)
			{
				this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else if (num < 0.95f)
			{
				this.MyStats.AddShipComponent(new PLPhaseTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLFocusLaserTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLDefenderTurret(this.GetChaosBoost(shipDeterministicRand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
			}
			// The sensor level is 3 plus the chaos boost, and the fixed CPU's level is 2 plus the
			// boost. Each draws one value after the two turret draws.
			this.MyStats.AddShipComponent(new PLSensor_EM(3 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2 + this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			if (num4 < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			// Reactor example at chaos 2 (term 0.24): a raw roll of 0.5 gives 0.49, which picks
			// null point A. A roll of 0.8 gives 0.64, which picks B. A roll of 1 gives 0.74, which
			// is still B. The antimatter reactor needs num2 of at least 0.8.
			if (num2 < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else if (num2 < 0.8f)
			{
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			// The shield has three tiers, split at 0.5 and 0.9.
			if (num3 < 0.5f)
			{
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else if (num3 < 0.9f)
			{
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD, this.GetChaosBoost(shipDeterministicRand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
			}
			// These fixed parts use no random draws.
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_STANDARD_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			// Two random CPUs are always added, plus one above chaos 1.5 and two more above chaos
			// 4. Together with the fixed CPU that is at most six of the eight slots.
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
		// Only the master client decides and sends the virus. It does so once, when the alert
		// level is above 1 and a target exists.
		if (PhotonNetwork.isMasterClient && !this.HasSentVirus && this.AlertLevel > 1 && this.TargetShip != null)
		{
			// The flag is set before the roll, so a roll that yields NONE is not retried on later
			// frames.
			this.HasSentVirus = true;
			// This roll uses UnityEngine.Random, not the ship's generator, so the virus choice
			// differs between runs. The integer range is 0 to 99.
			int num = global::UnityEngine.Random.Range(0, 100);
			EVirusType evirusType = EVirusType.NONE;
			// Each branch covers ten values, except the first, which covers 81 to 99. Values 0 to
			// 10 leave the type as NONE. Example: 65 is above 60 but not above 70, so it picks
			// TROJAN_HORSE.
			if (num > 80)
			{
				evirusType = EVirusType.PHALANX;
			}
			else if (num > 70)
			{
				evirusType = EVirusType.BREATHLESS;
			}
			else if (num > 60)
			{
				evirusType = EVirusType.TROJAN_HORSE;
			}
			else if (num > 50)
			{
				evirusType = EVirusType.ARMOR_FLAW;
			}
			else if (num > 40)
			{
				evirusType = EVirusType.SITTING_DUCK;
			}
			else if (num > 30)
			{
				evirusType = EVirusType.SHUTDOWN_DEFENSES;
			}
			else if (num > 20)
			{
				evirusType = EVirusType.SYBER_SHIELD;
			}
			else if (num > 10)
			{
				evirusType = EVirusType.WARP_DISABLE;
			}
			if (evirusType != EVirusType.NONE)
			{
				// The RPC goes to all clients with the ship ID, the queue counter, the virus type
				// as an int and the estimated server time. The counter is post-incremented, so the
				// current value is sent and the next send uses the next one.
				PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
				{
					this.ShipID,
					this.VirusSendQueueCounter++,
					(int)evirusType,
					PLServer.Instance.GetEstimatedServerMs()
				});
			}
		}
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Serialization only defers to the base class. HasSentVirus is not written to the stream
		// here.
		base.OnPhotonSerializeView(stream, info);
	}
}
