/*
 * Runs a small drone enemy ship. It sets the drone's stats and starting parts, then each frame the
 * master client may start a charged "tri" attack, and while that attack's main phase is active it
 * fires curved energy projectiles at the target. Photon RPCs split the attack between master and
 * clients: StartTriAttack runs the wind-up on every client, only the master decides after four
 * seconds whether to go on or cancel, and the main phase then runs everywhere. Whether
 * TriAttackWindUp and TriAttackMain are active is the shared state that blocks new attacks, allows
 * firing and cuts thrust in ShipFinalCalculateStats.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLAbyssFighterInfo : PLShipInfoBase
{
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        // The base call runs first because it fills in defaults that the assignments below
        // overwrite.
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.m_ConsiderBoostActions = false;
        this.CanFireProbes = false;
        this.ShipTypeID = EShipType.E_ABYSS_FIGHTER;
        this.IsDrone = true;
        this.GX_ID = "Umbral Dredger";
        this.MyStats.Mass = 400f;
        this.DisengageTargetShipRandomCheckTime = 10f;
        this.DisengageTargetShipRandomMax = 10;
        this.FactionID = 6;
        this.DropScrap = false;
        this.EngineeringSystem.Health = 5f;
        this.EngineeringSystem.MaxHealth = 5f;
        this.WeaponsSystem.Health = 5f;
        this.WeaponsSystem.MaxHealth = 5f;
        this.ComputerSystem.Health = 5f;
        this.ComputerSystem.MaxHealth = 5f;
        this.SlowFlightAI = true;
        // These multiply whatever the base setup left, so drag ends up 1.25 times the base value
        // rather than a fixed number.
        this.DragMultiplier *= 1.25f;
        this.AngDragMultiplier *= 1.25f;
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
        // A shield slot limit of zero means this ship can carry no shield.
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 0);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
        this.CreditsLeftBehind = 0;
        PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
        // Default parts are added only on the master and only when ShouldCreateDefaultComponents
        // is set. The heavy subclass clears that flag around its base call so these parts are not
        // added to its hull.
        if (PhotonNetwork.isMasterClient && this.ShouldCreateDefaultComponents)
        {
            float num = UnityEngine.Random.Range(0f, 1f);
            this.MyStats.AddShipComponent(new PLSensor_EM(4), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_OBSOLETE_HULL, 4), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.ANCIENT_REACTOR, 16), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
        }
    }

    /// <summary>
    /// Called from Update every frame. On the master, once 15 s have passed since the last attack
    /// start, each frame has a 0.5% chance to try an attack, so the wait depends on frame rate: at
    /// 60 fps that averages about 200 frames, roughly 3.3 s. The target must be within 500 units
    /// (sqrt of 250000), within about 53 degrees of the nose (dot above 0.6), with nothing on layer
    /// mask 1 in between.
    /// </summary>
    protected virtual void HandleAttacks()
    {
        if (this.TargetShip != null && !this.TriAttackWindUp.activeSelf && PhotonNetwork.isMasterClient && Time.time - this.LastAttackStartTime > 15f && UnityEngine.Random.value < 0.005f)
        {
            Vector3 vector = this.TargetShip.Exterior.transform.position - this.Exterior.transform.position;
            if (Vector3.SqrMagnitude(vector) < 250000f && Vector3.Dot(vector.normalized, this.Exterior.transform.forward) > 0.6f && !Physics.Linecast(this.TargetShip.Exterior.transform.position, this.Exterior.transform.position, 1))
            {
                // The RPC is sent to All, which includes the master, so every client, the master
                // too, starts the wind-up coroutine through StartTriAttack.
                this.photonView.RPC("StartTriAttack", PhotonTargets.All, new object[0]);
            }
        }
    }

    public override void Update()
    {
        base.Update();
        this.HandleAttacks();
        // Plays one growl per ship. Once the ship is over 3 s old and has a target in clear line
        // of sight, each frame has a 10% chance, and the flag stops it from playing again.
        if (!this.PlayedTargetedSFX && Lifetime > 3f && this.TargetShip != null && UnityEngine.Random.value < 0.1f && !Physics.Linecast(this.TargetShip.Exterior.transform.position, this.Exterior.transform.position, 1))
        {
            if (UnityEngine.Random.value < 0.5f)
            {
                PLMusic.PostEvent("play_abyss_growl_intro_1", this.Exterior);
            }
            else
            {
                PLMusic.PostEvent("play_abyss_growl_intro_2", this.Exterior);
            }
            this.PlayedTargetedSFX = true;
        }
        // Only the master fires, at most once per 0.33 s, and only while the main phase is active.
        // A 1.4 s main phase gives up to five shots, depending on frame timing.
        if (PhotonNetwork.isMasterClient && this.TargetShip != null && this.TriAttackMain.activeSelf && Time.time - this.LastFireProjTime > 0.33f)
        {
            this.LastFireProjTime = Time.time;
            // The random vectors are rolled on the master and sent as arguments so every client
            // builds the same projectile. The counter is incremented before it is passed, so each
            // shot gets a new ID.
            this.photonView.RPC("FireSingleProj", PhotonTargets.All, new object[]
            {
                UnityEngine.Random.insideUnitSphere,
                UnityEngine.Random.insideUnitSphere,
                PLServer.Instance.ServerProjIDCounter += 1
            });
        }
    }

    /// <summary>
    /// Runs on every client, and each one spawns its own copy of the projectile from the shared
    /// arguments.
    /// </summary>
    [PunRPC]
    public void FireSingleProj(Vector3 random1UnitSphere, Vector3 random2UnitSphere, int projID)
    {
        // The first random vector, scaled up to length 150, later becomes the projectile's spin
        // (AngVel).
        Vector3 vector = random1UnitSphere * 150f;
        AkSoundEngine.PostEvent("play_abyss_simple_shot", this.Exterior);
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.EnergyProjPrefab, this.BeamFireLoc.position, this.BeamFireLoc.rotation);
        gameObject.SetActive(true);
        PLCurvedProjectile component = gameObject.GetComponent<PLCurvedProjectile>();
        float num = 60f;
        // Random spread is up to 12.5 units per second when the player's ship is flown by a bot,
        // otherwise up to 8. Each client decides this for itself.
        Vector3 b = random2UnitSphere * (this.PlayerShip_IsPilotedByAI() ? 25f : 16f) * 0.5f;
        if (this.PlayerShip_IsPilotedByAI())
        {
            PLDriftTowardPlayerShip component2 = gameObject.GetComponent<PLDriftTowardPlayerShip>();
            if (component2 != null)
            {
                // Projectiles fired while the player's ship is bot-flown drift toward it with only
                // 40% of the prefab's force.
                component2.ForceScale *= 0.4f;
            }
        }
        if (this.TargetShip != null)
        {
            Vector3 normalized = (this.TargetShip.Exterior.transform.position - this.BeamFireLoc.position).normalized;
            // The blend factor is t = 1 - clamp(angle/8 - 5, 0, 0.85). At 40 degrees or less, t =
            // 1 and the shot aims straight at the target. At 44 degrees, t = 0.5. From about 46.8
            // degrees up, t = 0.15, so the shot mostly keeps the muzzle direction.
            Vector3 vector2 = Vector3.Lerp(this.BeamFireLoc.forward, normalized, 1f - Mathf.Clamp(Vector3.Angle(this.BeamFireLoc.forward, normalized) * 0.125f - 5f, 0f, 0.85f));
            // The speed is 60 along the blended direction, plus the spread. With no target, the
            // velocity is not set here.
            component.GetComponent<Rigidbody>().velocity = vector2 * num + b;
        }
        component.ProjID = projID;
        // Damage is 500 at FirePower 1 and 1000 for the heavy subclass.
        component.Damage = 500f * this.FirePower;
        component.MaxLifetime = 11f;
        component.OwnerShipID = this.ShipID;
        component.TurretID = -1;
        component.MyDamageType = EDamageType.E_ENERGY;
        component.ForwardForce *= 5f;
        component.AngVel = vector;
        PLServer.Instance.m_ActiveProjectiles.Add(component);
    }

    /// <summary>
    /// The EMP adjustment applies first. Thrust and maneuver output are cut to 0.35 during the
    /// wind-up or the main phase, and inertia output only during the main phase. After that, both
    /// thrusts are halved within 275 units of the player ship (sqrt of 75625) and raised 1.5 times
    /// outside it. Example: attacking from far away gives 0.35 × 1.5 = 0.525 of the base thrust.
    /// </summary>
    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);
        PLAbyssShipInfo.UpdateShipStatsBasedOnEMP(inStats);
        if (this.TriAttackWindUp.activeSelf || this.TriAttackMain.activeSelf)
        {
            inStats.ThrustOutputCurrent *= 0.35f;
            inStats.ManeuverThrustOutputCurrent *= 0.35f;
        }
        if (this.TriAttackMain.activeSelf)
        {
            inStats.InertiaThrustOutputCurrent *= 0.35f;
        }
        if (PLEncounterManager.Instance.PlayerShip != null && Vector3.SqrMagnitude(this.Exterior.transform.position - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position) < 75625f)
        {
            inStats.ThrustOutputCurrent *= 0.5f;
            inStats.ManeuverThrustOutputCurrent *= 0.5f;
            return;
        }
        inStats.ThrustOutputCurrent *= 1.5f;
        inStats.ManeuverThrustOutputCurrent *= 1.5f;
    }

    /// <summary>
    /// Returns true only when a player ship exists, its controller ID is not -1, and that ID
    /// resolves to a player who is a bot. Every other case returns false.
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

    [PunRPC]
    public void StartTriAttack()
    {
        base.StartCoroutine(this.ExecuteTriAttack());
    }

    /// <summary>
    /// The first hit above 30 sets the flag. It stays set until the next ExecuteTriAttack clears
    /// it, and it hides the wind-up on this instance. The growl sound plays on every hit above 30,
    /// and the damage is passed to the base unchanged.
    /// </summary>
    public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
    {
        if (!this.FlagChecked_ProjAttack_TookMediumDamage)
        {
            this.FlagChecked_ProjAttack_TookMediumDamage = (dmg > 30f);
            if (this.FlagChecked_ProjAttack_TookMediumDamage)
            {
                PLGlobal.SafeGameObjectSetActive(this.TriAttackWindUp, false);
            }
        }
        if (dmg > 30f)
        {
            PLMusic.PostEvent("play_abyss_general_hit_texture", this.Exterior);
        }
        return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
    }

    private IEnumerator ExecuteTriAttack()
    {
        this.LastAttackStartTime = Time.time;
        // The flag is cleared at the start so that only hits taken during this wind-up can cancel
        // it.
        this.FlagChecked_ProjAttack_TookMediumDamage = false;
        PLGlobal.SafeGameObjectSetActive(this.TriAttackWindUp, true);
        PLGlobal.SafeGameObjectSetActive(this.TriAttackMain, false);
        yield return new WaitForSeconds(4f);
        if (PhotonNetwork.isMasterClient)
        {
            if (!this.FlagChecked_ProjAttack_TookMediumDamage)
            {
                // Part 2 goes only to Others, and the master runs it inline with yield return, so
                // the main phase starts exactly once on each client.
                this.photonView.RPC("StartExecuteTriAttack_Part2", PhotonTargets.Others, new object[0]);
                yield return this.ExecuteTriAttack_Part2();
            }
            else
            {
                // A cancel goes to All so every client hides the wind-up and plays the hurt growl.
                this.photonView.RPC("CancelledAttack", PhotonTargets.All, new object[0]);
            }
        }
        yield break;
    }

    [PunRPC]
    public void CancelledAttack()
    {
        PLGlobal.SafeGameObjectSetActive(this.TriAttackWindUp, false);
        PLMusic.PostEvent("play_abyss_growl_dmg_2", this.Exterior);
    }

    [PunRPC]
    private void StartExecuteTriAttack_Part2()
    {
        base.StartCoroutine(this.ExecuteTriAttack_Part2());
    }

    /// <summary>
    /// The main phase lasts 1.4 × FirePower seconds (1.4 s here, 2.8 s for the heavy). Turning both
    /// objects off afterward ends firing and the thrust cuts, and lets HandleAttacks roll again.
    /// </summary>
    private IEnumerator ExecuteTriAttack_Part2()
    {
        PLGlobal.SafeGameObjectSetActive(this.TriAttackMain, true);
        yield return new WaitForSeconds(1.4f * this.FirePower);
        PLGlobal.SafeGameObjectSetActive(this.TriAttackWindUp, false);
        PLGlobal.SafeGameObjectSetActive(this.TriAttackMain, false);
        yield break;
    }

    public GameObject TriAttackWindUp;

    public GameObject TriAttackMain;

    public GameObject EnergyProjPrefab;

    public Transform BeamFireLoc;

    private float LastFireProjTime;

    /// <summary>
    /// This is set at the start of every attack. It is protected so the subclass's beam attack
    /// shares the same cooldown clock.
    /// </summary>
    protected float LastAttackStartTime;

    /// <summary>
    /// Scales projectile damage and the main-phase length. It is 1 here and set to 2 by the heavy
    /// subclass.
    /// </summary>
    protected float FirePower = 1f;

    /// <summary>
    /// Latched by TakeDamage, cleared by ExecuteTriAttack, and read by the master after the
    /// wind-up.
    /// </summary>
    private bool FlagChecked_ProjAttack_TookMediumDamage;

    private PLSpaceSimpleFXControl IdleSFX;

    private bool PlayedTargetedSFX;
}
