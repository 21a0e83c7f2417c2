/*
 * Runs a small drone fighter with a periodic attack. The master client randomly triggers an RPC on
 * all clients that runs a 10-second sequence: 5 s of wind-up, then 5 s in which Update fires
 * energy projectiles at the target every 0.4 s, with thrust zeroed throughout. When the player
 * ship is bot-piloted, the projectiles get wider spread and a weaker drift force. SetupShipStats
 * sets the stats and loadout, with the turret type picked at random on the master client.
 */
using System.Collections;
using UnityEngine;

public class PLUnseenFighterShipInfo : PLShipInfoBase
{
	public GameObject TriAttackWindUp;

	public GameObject TriAttackMain;

	public GameObject EnergyProjPrefab;

	public Transform BeamFireLoc;

	private int energyProjCounter;

	private float LastFireProjTime;

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		ShipTypeID = EShipType.E_UNSEEN_FIGHTER;
		IsDrone = true;
		GX_ID = "Unseen Fighter";
		MyStats.Mass = 700f;
		AngDragMultiplier = 1.5f;
		FactionID = 6;
		MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 0);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 8);
		MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		CreditsLeftBehind = 0;
		PLRand pLRand = PLShipInfoBase.GetShipDeterministicRand(PersistantShipInfo);
		if (PhotonNetwork.isMasterClient)
		{
			// Turret type uses Unity's Random rather than pLRand, so it is not tied to the
			// per-ship draws; each type has about a one-in-three chance. The level still takes one
			// pLRand draw whichever type is picked.
			float turretRoll = Random.Range(0f, 1f);
			if (turretRoll < 0.33f)
			{
				MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			}
			else if (turretRoll < 0.66f)
			{
				MyStats.AddShipComponent(new PLFocusLaserTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			}
			else
			{
				MyStats.AddShipComponent(new PLLaserTurret(2 + this.GetChaosBoost(pLRand.Next() % 50)));
			}
			MyStats.AddShipComponent(new PLSensor_EM(6));
			MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL));
			MyStats.AddShipComponent(new PLReactor(EReactorType.ANCIENT_REACTOR, 10));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_RACING, 4));
			MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_RACING, 4));
			MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 1));
			MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_SUPER, 1));
		}
	}

	public override void Update()
	{
		base.Update();
		// Only the master client rolls. With the target within 1000 units (squared distance under
		// 1,000,000) and no wind-up active, there is a 0.1% chance per frame, about one start
		// every 17 s at 60 fps.
		if (TargetShip != null && !TriAttackWindUp.activeSelf && PhotonNetwork.isMasterClient && Vector3.SqrMagnitude(TargetShip.Exterior.transform.position - Exterior.transform.position) < 1000000f && Random.value < 0.001f)
		{
			photonView.RPC("StartTriAttack", PhotonTargets.All);
		}
		// Firing runs on every client while the main phase is active, at most once per 0.4 s, so a
		// 5 s main phase yields about 12 to 13 shots.
		if (TargetShip == null || !TriAttackMain.activeSelf || !(Time.time - LastFireProjTime > 0.4f))
		{
			return;
		}
		LastFireProjTime = Time.time;
		Vector3 angVel = Random.insideUnitSphere * 150f;
		GameObject projectileObj = Object.Instantiate(EnergyProjPrefab, BeamFireLoc.position, BeamFireLoc.rotation);
		projectileObj.SetActive(true);
		PLCurvedProjectile projectile = projectileObj.GetComponent<PLCurvedProjectile>();
		float speed = 750f;
		// Random spread of up to 12.5 units/s when the player ship is bot-piloted, 8 otherwise.
		Vector3 spread = Random.insideUnitSphere * (PlayerShip_IsPilotedByAI() ? 25f : 16f) * 0.5f;
		if (PlayerShip_IsPilotedByAI())
		{
			PLDriftTowardPlayerShip drift = projectileObj.GetComponent<PLDriftTowardPlayerShip>();
			if (drift != null)
			{
				drift.ForceScale *= 0.66f;
			}
		}
		Vector3 toTarget = (TargetShip.Exterior.transform.position - BeamFireLoc.position).normalized;
		// Lerp weight is 1 - clamp(angle/8 - 5, 0, 0.85). Within 40 degrees shots go straight at
		// the target; at 44 degrees they go halfway between muzzle forward and target; from about
		// 46.8 degrees on they go only 15% toward the target.
		Vector3 fireDir = Vector3.Lerp(BeamFireLoc.forward, toTarget, 1f - Mathf.Clamp(Vector3.Angle(BeamFireLoc.forward, toTarget) * 0.125f - 5f, 0f, 0.85f));
		if (TargetShip != null)
		{
			projectile.GetComponent<Rigidbody>().velocity = fireDir * speed + spread;
		}
		// Negative IDs counting down from -40000 keep each shot of this ship distinct; the counter
		// is per instance.
		projectile.ProjID = -40000 - energyProjCounter;
		energyProjCounter++;
		projectile.Damage = 400f;
		projectile.MaxLifetime = 11f;
		projectile.OwnerShipID = ShipID;
		projectile.TurretID = -1;
		projectile.MyDamageType = EDamageType.E_ENERGY;
		projectile.ForwardForce *= 5f;
		projectile.AngVel = angVel;
		// Registered in the server's active projectile list.
		PLServer.Instance.m_ActiveProjectiles.Add(projectile);
	}

	/// <summary>
	/// Thrust and maneuver thrust are zeroed while the wind-up object is active, which spans both 5
	/// s phases. The EM signature is multiplied by 25 at all times.
	/// </summary>
	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		if (TriAttackWindUp.activeSelf)
		{
			inStats.ThrustOutputCurrent = 0f;
			inStats.ManeuverThrustOutputCurrent = 0f;
		}
		inStats.EMSignature *= 25f;
	}

	/// <summary>
	/// True only when the player ship exists, has a controller ID other than -1, and that player is
	/// found and is a bot; every other case returns false.
	/// </summary>
	private bool PlayerShip_IsPilotedByAI()
	{
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			int controllerPlayerID = PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID();
			if (controllerPlayerID != -1)
			{
				PLPlayer controller = PLServer.Instance.GetPlayerFromPlayerID(controllerPlayerID);
				if (controller != null)
				{
					return controller.IsBot;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sent to all clients by the master, so each client runs the same sequence locally.
	/// </summary>
	[PunRPC]
	public void StartTriAttack()
	{
		StartCoroutine(ExecuteTriAttack());
	}

	/// <summary>
	/// Wind-up stays on for both phases, which blocks new rolls in Update and zeroes thrust. Main
	/// turns on only for the second 5 s, and both end off.
	/// </summary>
	private IEnumerator ExecuteTriAttack()
	{
		PLGlobal.SafeGameObjectSetActive(TriAttackWindUp, true);
		PLGlobal.SafeGameObjectSetActive(TriAttackMain, false);
		yield return new WaitForSeconds(5f);
		PLGlobal.SafeGameObjectSetActive(TriAttackMain, true);
		yield return new WaitForSeconds(5f);
		PLGlobal.SafeGameObjectSetActive(TriAttackWindUp, false);
		PLGlobal.SafeGameObjectSetActive(TriAttackMain, false);
	}
}
