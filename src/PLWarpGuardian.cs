/*
 * Runs a multi-phase boss ship built from eight damageable modules. Start wires the modules to the
 * ship and scales their health, and SetupShipStats fixes the ship's stats. On the master client a
 * coroutine chain (TimedRoutine, SetupMajorBeat, PlayBeats, PlayBeat) plays randomized attack
 * beats in 30-second rounds and mirrors each beat to other clients through the ClientPlayBeat RPC.
 * PlayBeat only stamps timestamps and toggles effect objects; Update and FixedUpdate read those
 * stamps to fire the face beam and lightning, boost movement and aim. Update also ties hull points
 * to summed module health, advances CurrentPhase (streamed by OnPhotonSerializeView) and runs each
 * phase's one-time setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;
using Pathfinding;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLWarpGuardian : PLShipInfoBase
{
    /// <summary>
    /// Returns the player ship's forward direction, which FixedUpdate copies on every step before
    /// the first placement; until then it holds the default zero vector.
    /// </summary>
    public Vector3 GetWarpFieldForward()
    {
        return this.warpFieldForward;
    }

    public int GetCurrentPhase()
    {
        return this.CurrentPhase;
    }

    /// <summary>
    /// Only records the highest phase above 1 seen so far. Update passes CurrentPhase every frame,
    /// so lastPhase rises from 1 to 2 to 3 and never falls.
    /// </summary>
    private void PlaySoundOnPhaseChange(int currentPhase)
    {
        if (currentPhase > 1 && currentPhase > this.lastPhase)
        {
            this.lastPhase = currentPhase;
        }
    }

    /// <summary>
    /// Scales damage and module health by the player ship's combat level. Levels up to 100 give 1,
    /// each level above that adds 1%, and the result is capped at 2 from level 200. Example: level
    /// 150 gives 1 + 50 × 0.01 = 1.5. With no player ship it returns 1.
    /// </summary>
    public static float GetPlayerBasedDifficultyMultiplier()
    {
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            float value = (float)PLEncounterManager.Instance.PlayerShip.GetCombatLevel();
            return 1f + Mathf.Clamp(value - 100f, 0f, 100f) * 0.01f;
        }
        return 1f;
    }

    protected override void Start()
    {
        base.Start();
        // Only the master client draws an ID from the server counter, so the counter advances in
        // one place.
        if (PhotonNetwork.isMasterClient)
        {
            base.SetShipID(PLServer.ServerSpaceTargetIDCounter++);
        }
        // Keeps only renderers that are enabled at start, so parts that begin hidden are left out
        // of exteriorRenderers.
        if (this.Exterior != null)
        {
            foreach (Renderer renderer in this.Exterior.GetComponentsInChildren<Renderer>())
            {
                if (renderer.enabled)
                {
                    this.exteriorRenderers.Add(renderer);
                }
            }
        }
        // The coroutine starts on every client, but only the master schedules beats; the other
        // clients idle until ClientPlayBeat arrives.
        base.StartCoroutine(this.TimedRoutine());
        // Caches one emission module per stun particle system, so Update can switch stun emission
        // on and off each frame without fetching them again.
        this.StunnedPS_Emm = new ParticleSystem.EmissionModule[this.StunnedPS.Length];
        for (int j = 0; j < this.StunnedPS_Emm.Length; j++)
        {
            this.StunnedPS_Emm[j] = this.StunnedPS[j].emission;
        }
        // Every module gets its Ship link before being listed. The AllModules order set here (the
        // same order as the fields) is the order used for health sums, damage spreading and
        // renderer lookup.
        this.BoardingSystem.Ship = this;
        this.HeadBeamWeapon.Ship = this;
        this.SideEnergyProjWeapon.Ship = this;
        this.BoostModule.Ship = this;
        this.SideCannonModule.Ship = this;
        this.ModuleRepairModule.Ship = this;
        this.BottomArmor.Ship = this;
        this.Core.Ship = this;
        this.AllModules.Add(this.BoardingSystem);
        this.AllModules.Add(this.HeadBeamWeapon);
        this.AllModules.Add(this.SideEnergyProjWeapon);
        this.AllModules.Add(this.BoostModule);
        this.AllModules.Add(this.SideCannonModule);
        this.AllModules.Add(this.ModuleRepairModule);
        this.AllModules.Add(this.BottomArmor);
        this.AllModules.Add(this.Core);
        // Modules get four times their authored MaxHealth, further scaled by the combat-level
        // multiplier. Example: a multiplier of 1.5 gives 6× MaxHealth.
        float healthScale = 4f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier();
        foreach (PLDamageableSpaceObject module in this.AllModules)
        {
            module.MaxHealth *= healthScale;
        }
        PLMusic.RegisterAkGameObjForExternalSpaceListener(this.BeamHitPS.gameObject);
        this.FaceBeamPreFireGO.SetActive(false);
        this.FaceBeamActiveGO.SetActive(false);
        this.LightningActiveGO.SetActive(false);
        this.LightningPreFireGO.SetActive(false);
        // The boss's exterior colliders are set to ignore the boundary collider, so the two never
        // collide.
        this.ExtraColliders.AddRange(this.Exterior.GetComponentsInChildren<Collider>());
        foreach (Collider collider in this.ExtraColliders)
        {
            Physics.IgnoreCollision(collider, this.IgnoredBoundaryCollider);
        }
        // Adds one visual-part component per module, so AllParts lines up index for index with
        // AllModules. Phase-2 setup resets them all.
        foreach (PLDamageableSpaceObject module in this.AllModules)
        {
            this.AllParts.Add(module.gameObject.AddComponent<PLWGVisualPart>());
        }
        // The projectile template stays inactive because FireEnergyProj clones it and activates
        // only the clones. The other effect templates are likewise hidden at start.
        this.EnergyProjPrefab.SetActive(false);
        this.ExplosionPart.SetActive(false);
        this.ExplosionProj.SetActive(false);
        this.SmokePart.SetActive(false);
    }

    /// <summary>
    /// Marks the ship as a drone of faction 6 on team 1 that targets child objects only, and
    /// registers it as the static Instance. Slot limits are set on every client.
    /// </summary>
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        PLWarpGuardian.Instance = this;
        this.ShipTypeID = EShipType.E_GUARDIAN;
        this.IsDrone = true;
        this.FactionID = 6;
        this.CanFireProbes = false;
        this.TargetChildDSOOnly = true;
        this.TeamID = 1;
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 20);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
        // Only the master adds the hull, reactor, sensor and three turrets, so each is created
        // once.
        if (PhotonNetwork.isMasterClient)
        {
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_WARP_GUARDIAN_HULL, 3), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.ANCIENT_REACTOR, 3), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLSensor_EM(5), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLRailgunTurretAncient(3, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLRailgunTurretAncient(3, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLRailgunTurretAncient(3, 0), -1, ESlotType.E_COMP_NONE);
        }
        this.MyStats.Mass = 3600f;
        this.AngDragMultiplier = 1f;
        this.DragMultiplier = 1.5f;
        // The three main systems start at 200 HP. Update regenerates systems 0–3 by 5 HP per
        // second, up to this cap.
        this.EngineeringSystem.MaxHealth = 200f;
        this.EngineeringSystem.Health = 200f;
        this.WeaponsSystem.MaxHealth = 200f;
        this.WeaponsSystem.Health = 200f;
        this.ComputerSystem.MaxHealth = 200f;
        this.ComputerSystem.Health = 200f;
    }

    /// <summary>
    /// Fires eight energy projectiles spread evenly over the beat, one every time/8 seconds; a 4 s
    /// beat spaces them 0.5 s apart. A shot is skipped whenever the target or its exterior is
    /// missing, but its wait still happens. All eight share one random angular velocity.
    /// </summary>
    private IEnumerator FireEnergyProj(float time)
    {
        Vector3 angVel = UnityEngine.Random.insideUnitSphere * 150f;
        for (int i = 0; i < 8; i++)
        {
            if (this.TargetShip != null && this.TargetShip.Exterior != null)
            {
                GameObject projObj = UnityEngine.Object.Instantiate<GameObject>(this.EnergyProjPrefab, this.SideEnergyProjFireLoc.position, this.SideEnergyProjFireLoc.rotation);
                projObj.SetActive(true);
                PLCurvedProjectile proj = projObj.GetComponent<PLCurvedProjectile>();
                float forceAmount = 380f;
                // The spread radius is 25 when the player ship is bot-piloted and 16 otherwise.
                // Against a bot, the projectile's drift toward the player is also cut to 66%.
                Vector3 spread = UnityEngine.Random.insideUnitSphere * (this.PlayerShip_IsPilotedByAI() ? 25f : 16f);
                if (this.PlayerShip_IsPilotedByAI())
                {
                    PLDriftTowardPlayerShip drift = projObj.GetComponent<PLDriftTowardPlayerShip>();
                    if (drift != null)
                    {
                        drift.ForceScale *= 0.66f;
                    }
                }
                Vector3 toTarget = (this.TargetShip.Exterior.transform.position - this.SideEnergyProjFireLoc.position).normalized;
                // Blends the muzzle's forward direction with the direction to the target, using
                // the factor 1 − clamp(angle × 0.125 − 5, 0, 0.85). Up to 40° off-axis the shot
                // aims straight at the target; from about 46.8° it turns only 15% of the way.
                // Example: at 43°, 5.375 − 5 = 0.375, giving a factor of 0.625.
                Vector3 fireDir = Vector3.Lerp(this.SideEnergyProjFireLoc.forward, toTarget, 1f - Mathf.Clamp(Vector3.Angle(this.SideEnergyProjFireLoc.forward, toTarget) * 0.125f - 5f, 0f, 0.85f));
                if (this.TargetShip != null)
                {
                    // The launch velocity is the boss's own velocity, plus 380 along the blended
                    // direction, plus the random spread.
                    proj.GetComponent<Rigidbody>().velocity = this.Exterior.GetComponent<Rigidbody>().velocity + fireDir * forceAmount + spread;
                }
                // IDs count down from −40000, one per shot, so each projectile this boss fires
                // gets a distinct negative ID.
                proj.ProjID = -40000 - this.energyProjCounter;
                this.energyProjCounter++;
                proj.Damage = 400f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier();
                proj.MaxLifetime = 4f;
                proj.OwnerShipID = this.ShipID;
                proj.TurretID = -1;
                proj.ExplodeOnMaxLifetime = false;
                proj.MyDamageType = EDamageType.E_ENERGY;
                proj.ForwardForce *= 2f;
                proj.AngVel = angVel;
                PLServer.Instance.m_ActiveProjectiles.Add(proj);
            }
            yield return new WaitForSeconds(time / 8f);
        }
    }

    /// <summary>
    /// Destruction is allowed only after more than 5 seconds in phase 2 or later. In phase 1, and
    /// during the first 5 s of phase 2, the base check is never reached, even at zero hull.
    /// </summary>
    public override void DestroySelfIfDead(PLShipInfoBase attackingShip)
    {
        if (this.TimeInPhase2 > 5f)
        {
            base.DestroySelfIfDead(attackingShip);
        }
    }

    /// <summary>
    /// Every hit turns the face against its idle drift. For example, 100 damage subtracts 5 from
    /// FaceRotation, which Update then clamps to the range −30 to 30.
    /// </summary>
    public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
    {
        this.FaceRotation -= dmg * 0.05f;
        return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
    }

    /// <summary>
    /// On the master, when the hull is effectively gone (0.1 or less) and the ship is not already
    /// destroyed, all clients are told to begin the player ship's warp to the TOPSEC sector. The
    /// call carries the estimated server time and the local player's ID. It is sent before the base
    /// teardown. After the teardown, each client that has a player ship flags it for the end-game
    /// sequence.
    /// </summary>
    public override void AboutToBeDestroyed()
    {
        if (!this.HasBeenDestroyed && PhotonNetwork.isMasterClient && this.MyStats.HullCurrent <= 0.1f)
        {
            int sectorOfVisualIndication = PLGlobal.Instance.Galaxy.GetSectorOfVisualIndication(ESectorVisualIndication.TOPSEC).ID;
            if (PLNetworkManager.Instance.LocalPlayer != null)
            {
                PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
                {
                    PLEncounterManager.Instance.PlayerShip.ShipID,
                    sectorOfVisualIndication,
                    PLServer.Instance.GetEstimatedServerMs(),
                    PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
                });
            }
        }
        base.AboutToBeDestroyed();
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            PLEncounterManager.Instance.PlayerShip.EndGameSequenceActive = true;
        }
    }

    /// <summary>
    /// Beat scheduler that acts on the master only. Each round builds a fresh set of beat groups
    /// and plays them back to back, giving each group an equal share of BeatMajorTimer (30 s);
    /// three groups get 10 s each. Other clients, and the master during the first 5 s of phase 2,
    /// just wait a frame and check again, so no beats run then.
    /// </summary>
    private IEnumerator TimedRoutine()
    {
        int beatIndex = 0;
        float BeatMajorTimer = 30f;
        List<List<PLWarpGuardian.BeatAction>> Actions = new List<List<PLWarpGuardian.BeatAction>>();
        while (!this.HasBeenDestroyed)
        {
            if (PhotonNetwork.isMasterClient)
            {
                beatIndex = Mathf.FloorToInt(Time.time / BeatMajorTimer);
                if (this.CurrentPhase >= 2 && this.TimeInPhase2 < 5f)
                {
                    yield return 0;
                }
                else
                {
                    this.SetupMajorBeat(ref Actions);
                    foreach (List<PLWarpGuardian.BeatAction> beatActions in Actions)
                    {
                        // Yielding the nested coroutine makes the loop wait until every beat in
                        // the group has finished before it starts the next group.
                        yield return this.PlayBeats(beatActions, BeatMajorTimer / (float)Actions.Count);
                    }
                }
            }
            else
            {
                yield return 0;
            }
        }
        yield break;
    }

    /// <summary>
    /// Splits the group's time evenly: 10 s over two beats gives 5 s each. Each beat is sent to the
    /// other clients first and then played locally, so every client runs the same beat for the same
    /// duration.
    /// </summary>
    private IEnumerator PlayBeats(List<PLWarpGuardian.BeatAction> playList, float time)
    {
        float timePerBeat = time / (float)playList.Count;
        foreach (PLWarpGuardian.BeatAction beatAction in playList)
        {
            this.photonView.RPC("ClientPlayBeat", PhotonTargets.Others, new object[]
            {
                (int)beatAction,
                timePerBeat
            });
            yield return this.PlayBeat(beatAction, timePerBeat);
        }
        yield break;
    }

    /// <summary>
    /// Entry point on non-master clients. It runs the same PlayBeat coroutine, so effect objects
    /// and timestamps follow the master's.
    /// </summary>
    [PunRPC]
    private void ClientPlayBeat(int action, float time)
    {
        base.StartCoroutine(this.PlayBeat((PLWarpGuardian.BeatAction)action, time));
    }

    /// <summary>
    /// Stamps the chosen action and toggles effect objects over the beat's time; Update and
    /// FixedUpdate read CurrentBeat and the Last… timestamps to do the actual firing and moving. An
    /// invalid beat only sets CurrentBeat to MAX and returns at once, so PlayBeats moves on without
    /// using that slot's time.
    /// </summary>
    private IEnumerator PlayBeat(PLWarpGuardian.BeatAction action, float time)
    {
        if (this.ValidTimeToPlayBeatAction(action))
        {
            this.CurrentBeat = action;
            // Every valid beat restarts the 3 s movement boost, which FixedUpdate ramps up to +4
            // speed.
            this.LastMovementBoostStart = Time.fixedTime;
            switch (action)
            {
                case PLWarpGuardian.BeatAction.FACE:
                    {
                        // Face beam timing: 20% pre-fire glow, then 70% active beam (Update deals
                        // damage while FaceBeamActiveGO is on), then 10% rest. A 5 s beat splits
                        // into 1 s, 3.5 s and 0.5 s.
                        this.HeadBeamWeapon.HighlightStartTime = Time.time;
                        this.FaceBeamPreFireGO.SetActive(true);
                        yield return new WaitForSeconds(time * 0.2f);
                        this.FaceBeamPreFireGO.SetActive(false);
                        this.FaceBeamActiveGO.SetActive(true);
                        yield return new WaitForSeconds(time * 0.7f);
                        this.FaceBeamActiveGO.SetActive(false);
                        yield return new WaitForSeconds(time * 0.1f);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.ENERGY_PROJ:
                    {
                        this.SideEnergyProjWeapon.HighlightStartTime = Time.time;
                        // Waits for all eight shots, which together take the whole beat.
                        yield return this.FireEnergyProj(time);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.MISSILE:
                    {
                        // The missile launches 40% into the beat. FireSideMissile returns at once
                        // on non-master clients, so only the master's call launches one.
                        this.SideCannonModule.HighlightStartTime = Time.time;
                        yield return new WaitForSeconds(time * 0.4f);
                        this.FireSideMissile();
                        yield return new WaitForSeconds(time * 0.6f);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.LIGHTNING:
                    {
                        // Only stamps times. The burst movement starts at once, and Update opens
                        // the lightning window 7 s after LastStartLightningAttack.
                        this.LastMovementBurstStart = Time.fixedTime;
                        this.LastStartLightningAttack = Time.time;
                        yield return new WaitForSeconds(time);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.PHASE:
                    {
                        // The superburst stamp is set 10% into the beat. SetupMajorBeat never puts
                        // PHASE in the pool, because ValidTimeToConsiderBeatAction rejects it.
                        this.BoostModule.HighlightStartTime = Time.time;
                        yield return new WaitForSeconds(time * 0.1f);
                        this.LastMovementSuperBurstStart = Time.fixedTime;
                        yield return new WaitForSeconds(time * 0.9f);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.BURST_SPEED:
                    {
                        this.LastMovementBurstStart = Time.fixedTime;
                        yield return new WaitForSeconds(time);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.FIRE_TURRETS:
                    {
                        // While CurrentBeat holds this value, OnCalculateStatsFinal lets the
                        // turrets charge and cool; in any other beat their factors are zero.
                        this.LastTurretFireStart = Time.time;
                        yield return new WaitForSeconds(time);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.BOARDING_MODULE:
                    {
                        // Spawns a crawler at the start of the beat; ServerSpawnWGCrawler returns
                        // early on clients that are not the master.
                        this.BoardingSystem.HighlightStartTime = Time.time;
                        this.ServerSpawnWGCrawler();
                        yield return new WaitForSeconds(time);
                        yield break;
                    }
                case PLWarpGuardian.BeatAction.INITIAL_BEAM:
                    {
                        // The beam stays active for the whole beat with no pre-fire.
                        // SetupMajorBeat's loop over values 0–7 never produces this value.
                        this.FaceBeamActiveGO.SetActive(true);
                        yield return new WaitForSeconds(time);
                        this.FaceBeamActiveGO.SetActive(false);
                        yield break;
                    }
            }
            // Reached only by actions without a case, in practice MAX, the pool filler, which
            // becomes an idle beat lasting its full slot.
            yield return new WaitForSeconds(time);
        }
        else
        {
            // A beat that fails the check sets CurrentBeat to MAX, so movement and turret logic
            // fall back to their default behaviour.
            this.CurrentBeat = PLWarpGuardian.BeatAction.MAX;
        }
    }

    /// <summary>
    /// Decides which actions may enter the pool. Weapon beats need a target and their module
    /// present, not destroyed and not hidden; FIRE_TURRETS needs only a target. LIGHTNING, PHASE
    /// and BURST_SPEED always return false here, while MAX and INITIAL_BEAM fall through to true.
    /// </summary>
    private bool ValidTimeToConsiderBeatAction(PLWarpGuardian.BeatAction beatAction)
    {
        switch (beatAction)
        {
            case PLWarpGuardian.BeatAction.FACE:
                {
                    return this.TargetShip != null && this.HeadBeamWeapon != null && !this.HeadBeamWeapon.Destroyed && !this.HeadBeamWeapon.HideVisuals;
                }
            case PLWarpGuardian.BeatAction.ENERGY_PROJ:
                {
                    return this.TargetShip != null && this.SideEnergyProjWeapon != null && !this.SideEnergyProjWeapon.Destroyed && !this.SideEnergyProjWeapon.HideVisuals;
                }
            case PLWarpGuardian.BeatAction.MISSILE:
                {
                    return this.TargetShip != null && this.SideCannonModule != null && !this.SideCannonModule.Destroyed && !this.SideCannonModule.HideVisuals;
                }
            case PLWarpGuardian.BeatAction.LIGHTNING:
                {
                    return false;
                }
            case PLWarpGuardian.BeatAction.PHASE:
                {
                    return false;
                }
            case PLWarpGuardian.BeatAction.BURST_SPEED:
                {
                    return false;
                }
            case PLWarpGuardian.BeatAction.FIRE_TURRETS:
                {
                    return this.TargetShip != null;
                }
            case PLWarpGuardian.BeatAction.BOARDING_MODULE:
                {
                    return this.TargetShip != null && this.BoardingSystem != null && !this.BoardingSystem.Destroyed && !this.BoardingSystem.HideVisuals;
                }
        }
        return true;
    }

    /// <summary>
    /// Play-time check. Everything is blocked during the first 5 s of phase 2. LIGHTNING skips the
    /// consider check, which lets the phase-3 lightning group play even though lightning is never
    /// in the pool. A MISSILE beat drawn earlier fails here if the cannon module has died since.
    /// </summary>
    private bool ValidTimeToPlayBeatAction(PLWarpGuardian.BeatAction beatAction)
    {
        return (this.CurrentPhase < 2 || this.TimeInPhase2 >= 5f) && (beatAction == PLWarpGuardian.BeatAction.LIGHTNING || this.ValidTimeToConsiderBeatAction(beatAction));
    }

    /// <summary>
    /// Builds a weighted pool from the actions 0–7 that pass the consider check: FACE, ENERGY_PROJ
    /// and FIRE_TURRETS get 6 entries each, BOARDING_MODULE 3 and MISSILE 1. With every module
    /// alive and a target, that makes 22 entries.
    /// </summary>
    private void SetupMajorBeat(ref List<List<PLWarpGuardian.BeatAction>> Actions)
    {
        List<PLWarpGuardian.BeatAction> beatPool = new List<PLWarpGuardian.BeatAction>();
        for (int i = 0; i < 8; i++)
        {
            PLWarpGuardian.BeatAction beatAction = (PLWarpGuardian.BeatAction)i;
            if (this.ValidTimeToConsiderBeatAction(beatAction))
            {
                int weight = 6;
                if (beatAction == PLWarpGuardian.BeatAction.MISSILE)
                {
                    weight = 1;
                }
                else if (beatAction == PLWarpGuardian.BeatAction.BOARDING_MODULE)
                {
                    weight = 3;
                }
                for (int j = 0; j < weight; j++)
                {
                    beatPool.Add(beatAction);
                }
            }
        }
        // Pads the pool to at least six entries with MAX (idle), since indices 0–5 are read below.
        // With no target every action fails, and the pool is six MAX beats.
        while (beatPool.Count < 6)
        {
            beatPool.Add(PLWarpGuardian.BeatAction.MAX);
        }
        // Fisher–Yates shuffle: each index k swaps with a random index in 0…k, which gives a
        // uniform order, so the weights act as odds for each slot.
        int k = beatPool.Count;
        while (k > 1)
        {
            k--;
            int index = UnityEngine.Random.Range(0, k + 1);
            PLWarpGuardian.BeatAction value = beatPool[index];
            beatPool[index] = beatPool[k];
            beatPool[k] = value;
        }
        Actions.Clear();
        // In phase 3 with a target, half the rounds are two groups: a lone LIGHTNING beat, then
        // three pool beats. Each group gets 15 s of the 30 s, so each of those three beats gets 5
        // s.
        if (this.CurrentPhase == 3 && UnityEngine.Random.value < 0.5f && this.TargetShip != null)
        {
            Actions.Add(new List<PLWarpGuardian.BeatAction>
            {
                PLWarpGuardian.BeatAction.LIGHTNING
            });
            Actions.Add(new List<PLWarpGuardian.BeatAction>
            {
                beatPool[0],
                beatPool[1],
                beatPool[2]
            });
            return;
        }
        // Otherwise a round is three groups of 10 s each. In phases 2 and 3 the first group holds
        // pool indices 0, 4 and 5 instead of index 0 alone, so a round plays eight beats instead
        // of six, and pool entries 4 and 5 appear twice. In phase 1 the first beat lasts 10 s, the
        // next two 5 s each and the last three about 3.33 s each.
        if (this.CurrentPhase >= 2)
        {
            Actions.Add(new List<PLWarpGuardian.BeatAction>
            {
                beatPool[0],
                beatPool[4],
                beatPool[5]
            });
        }
        else
        {
            Actions.Add(new List<PLWarpGuardian.BeatAction>
            {
                beatPool[0]
            });
        }
        Actions.Add(new List<PLWarpGuardian.BeatAction>
        {
            beatPool[1],
            beatPool[2]
        });
        Actions.Add(new List<PLWarpGuardian.BeatAction>
        {
            beatPool[3],
            beatPool[4],
            beatPool[5]
        });
    }

    /// <summary>
    /// Turrets work only during a FIRE_TURRETS beat. Their charge and cooling factors are 6 while
    /// the boost module is shown and has an HP fraction of at least 0.01, 3 if not, and 0 in any
    /// other beat.
    /// </summary>
    public override void OnCalculateStatsFinal(PLShipStats inStats)
    {
        base.OnCalculateStatsFinal(inStats);
        if (this.CurrentBeat == PLWarpGuardian.BeatAction.FIRE_TURRETS)
        {
            if (this.BoostModule != null && !this.BoostModule.HideVisuals && this.BoostModule.GetHPAlphaCurrent() >= 0.01f)
            {
                inStats.TurretChargeFactor = 6f;
                inStats.TurretCoolingSpeedFactor = 6f;
                return;
            }
            inStats.TurretChargeFactor = 3f;
            inStats.TurretCoolingSpeedFactor = 3f;
            return;
        }
        else
        {
            inStats.TurretChargeFactor = 0f;
            inStats.TurretCoolingSpeedFactor = 0f;
        }
    }

    /// <summary>
    /// Adds the phase and the idle look rotation after the base data. Reads must follow the same
    /// order as the writes, CurrentPhase then randomLookRot, and this is how clients follow the
    /// master's phase and idle facing.
    /// </summary>
    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        base.OnPhotonSerializeView(stream, info);
        if (stream.isWriting)
        {
            stream.SendNext(this.CurrentPhase);
            stream.SendNext(this.randomLookRot);
            return;
        }
        this.CurrentPhase = (int)stream.ReceiveNext();
        this.randomLookRot = (Quaternion)stream.ReceiveNext();
    }

    /// <summary>
    /// Returns the first module in AllModules that owns the renderer, or null; on null the caller
    /// skips the colour update.
    /// </summary>
    private PLDamageableSpaceObject FindDSOWithRenderer(Renderer renderer)
    {
        foreach (PLDamageableSpaceObject module in this.AllModules)
        {
            if (module.ContainsRenderer(renderer))
            {
                return module;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the player ship exists, its controlling player ID is not −1, and that ID
    /// resolves to a bot. Every other case counts as human-piloted.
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

    /// <summary>
    /// Feeds a networked snapshot of one warp-bubble fragment into its interpolation targets. The
    /// snapshot is ignored until Update has found the encounter, and when the ID matches no
    /// fragment. ms is logged with the position history.
    /// </summary>
    public void SyncWarpBubblePiece(int id, Vector3 pos, Quaternion rot, Vector3 vel, Vector3 angVel, int ms)
    {
        if (this.warpBattleEncounter != null)
        {
            PLWarpBattleEncounter.WarpBubblePart warpBubblePart = this.warpBattleEncounter.GetWarpBubblePart(id);
            if (warpBubblePart != null)
            {
                warpBubblePart.SetupRigidbodyIfNotAlready();
                warpBubblePart.TargetPos = pos;
                warpBubblePart.TargetRot = rot;
                warpBubblePart.TargetVel = vel;
                warpBubblePart.TargetAngVel = angVel;
                warpBubblePart.LogPositionHistory(ms);
            }
        }
    }

    /// <summary>
    /// Acts on the master only, and only while a player ship exists. It picks the player ship's
    /// repairable system whose nearest creature is farthest away, then looks for a walkable node
    /// near that system to spawn a crawler on.
    /// </summary>
    public void ServerSpawnWGCrawler()
    {
        if (!PhotonNetwork.isMasterClient || PLEncounterManager.Instance.PlayerShip == null)
        {
            return;
        }
        PLSystemInstance bestSystem = null;
        float bestCreatureDist = float.MinValue;
        List<PLSystemInstance> systems = new List<PLSystemInstance>(PLEncounterManager.Instance.PlayerShip.RepairableSystemInstances);
        // Shuffles first so that ties, which the strict comparison below settles in favour of the
        // earliest system, are broken at random. With no creatures, every system scores MaxValue
        // and the first non-null system in shuffled order wins.
        int i = systems.Count;
        while (i > 1)
        {
            i--;
            int index = UnityEngine.Random.Range(0, i + 1);
            PLSystemInstance value = systems[index];
            systems[index] = systems[i];
            systems[i] = value;
        }
        foreach (PLSystemInstance system in systems)
        {
            if (system != null)
            {
                float closestCreatureDist = float.MaxValue;
                foreach (PLCreature creature in PLGameStatic.Instance.AllCreatures)
                {
                    if (creature != null)
                    {
                        // Squared distances are enough for comparing, so no square root is taken.
                        float sqrDist = Vector3.SqrMagnitude(creature.transform.position - system.transform.position);
                        if (sqrDist < closestCreatureDist)
                        {
                            closestCreatureDist = sqrDist;
                        }
                    }
                }
                if (closestCreatureDist > bestCreatureDist)
                {
                    bestSystem = system;
                    bestCreatureDist = closestCreatureDist;
                }
            }
        }
        // Limits the node search to walkable nodes in the largest connected area of the ship's
        // graph; a node in any other area is rejected below.
        PLPathfinderGraphEntity pge = PLPathfinder.GetInstance().GetPGEforShip(PLEncounterManager.Instance.PlayerShip);
        NNConstraint constraint = new NNConstraint();
        constraint.constrainWalkability = true;
        constraint.walkable = true;
        constraint.graphMask = PLBot.GetContraintForPGE(ref constraint, pge).graphMask;
        constraint.area = (int)pge.LargestAreaIndex;
        constraint.constrainArea = true;
        // Makes up to 10 tries with a widening radius. Try j takes a random direction on a sphere
        // flattened to 20% along z and scales it by (2 + 0.5j) times a random fraction; try 4
        // reaches at most 4 units. The first hit spawns the crawler and returns, and if all ten
        // fail nothing spawns.
        for (int j = 0; j < 10; j++)
        {
            Vector3 position = bestSystem.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(1f, 1f, 0.2f)) * (2f + (float)j * 0.5f) * UnityEngine.Random.value;
            NNInfoInternal nearest = pge.Graph.GetNearest(position, constraint);
            if (nearest.node != null && nearest.node.Area == pge.LargestAreaIndex)
            {
                // One helper transform is created on first use and then reused as the placement
                // for every spawn.
                if (this.newSpawnerTransform == null)
                {
                    this.newSpawnerTransform = new GameObject("TempTransfom").transform;
                }
                this.newSpawnerTransform.position = (Vector3)nearest.node.position;
                this.newSpawnerTransform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
                this.LastBoardingSystemActivateTime = Time.time;
                PLSpawner.DoSpawnStatic(PLEncounterManager.Instance.GetCPEI(), "InfectedLargeCrawlerWGSpawn", this.newSpawnerTransform, null, PLEncounterManager.Instance.PlayerShip.MyTLI, null, null);
                return;
            }
        }
    }

    /// <summary>
    /// Runs on all clients: it flips the server's reflection flag and plays the charge effect and
    /// the bubble sound. Update watches the local flip flag during phase 1 to know when to enter
    /// phase 2.
    /// </summary>
    [PunRPC]
    public void ActivateReflection()
    {
        PLServer.Instance.IsReflection = (ObscuredBool)(!PLServer.Instance.IsReflection);
        this.ReflectionCharge.Play(true);
        PLMusic.PostEvent("play_sx_ship_warpguardian_bubble", this.Exterior);
    }

    public override void Update()
    {
        base.Update();
        // Looks the encounter up each frame until the current encounter is a warp-battle
        // encounter; SyncWarpBubblePiece depends on it.
        if (this.warpBattleEncounter == null)
        {
            this.warpBattleEncounter = (PLEncounterManager.Instance.GetCPEI() as PLWarpBattleEncounter);
        }
        // Idle face twitch: during the first second of each 5, 7 and 9 second cycle the face turns
        // at 15 per second, and overlapping cycles add up (near t = 35 s the 5 and 7 cycles both
        // apply, giving 30). The face then eases back toward 0 at 5 per second.
        if (Time.time % 5f < 1f)
        {
            this.FaceRotation += Time.deltaTime * 15f;
        }
        if (Time.time % 7f < 1f)
        {
            this.FaceRotation += Time.deltaTime * 15f;
        }
        if (Time.time % 9f < 1f)
        {
            this.FaceRotation += Time.deltaTime * 15f;
        }
        if (this.FaceRotation > 0f)
        {
            this.FaceRotation -= Time.deltaTime * 5f;
        }
        else if (this.FaceRotation < 0f)
        {
            this.FaceRotation += Time.deltaTime * 5f;
        }
        if (this.CurrentPhase >= 2)
        {
            this.TimeInPhase2 += Time.deltaTime;
        }
        else
        {
            this.TimeInPhase2 = 0f;
        }
        // Clamped to ±30 and then tripled, so the head beam module rolls up to ±90°.
        this.FaceRotation = Mathf.Clamp(this.FaceRotation, -30f, 30f);
        if (this.HeadBeamWeapon != null)
        {
            this.HeadBeamWeapon.transform.localRotation = Quaternion.Euler(0f, 0f, this.FaceRotation * 3f);
        }
        // Stun particles emit for 15 s after LastMovementStunnedStart, the same window in which
        // FixedUpdate sets movement speed to zero.
        for (int i = 0; i < this.StunnedPS_Emm.Length; i++)
        {
            this.StunnedPS_Emm[i].enabled = (Time.fixedTime - this.LastMovementStunnedStart < 15f);
        }
        // Phase setup catches up one step per frame: if CurrentPhase jumps from 1 to 3, the setup
        // for phases 2 and 3 runs on consecutive frames. Setup 1 runs on the first frame, because
        // InternalPhaseSetup starts at 0 and CurrentPhase at 1.
        if (this.CurrentPhase > this.InternalPhaseSetup)
        {
            this.InternalPhaseSetup++;
            if (this.InternalPhaseSetup == 1)
            {
                // Phase 1 opening state: armor, beam and energy modules start below full health,
                // four modules are hidden, and the clean material is swapped for the dirty one.
                // Hidden modules count as dead in the hull and phase checks below.
                this.BottomArmor.Health = this.BottomArmor.MaxHealth * 0.35f;
                this.HeadBeamWeapon.Health = this.HeadBeamWeapon.MaxHealth * 0.8f;
                this.SideEnergyProjWeapon.Health = this.SideEnergyProjWeapon.MaxHealth * 0.65f;
                this.SideCannonModule.HideVisuals = true;
                this.BoardingSystem.HideVisuals = true;
                this.ModuleRepairModule.HideVisuals = true;
                this.BoostModule.HideVisuals = true;
                Renderer[] componentsInChildren = this.Exterior.GetComponentsInChildren<MeshRenderer>(true);
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    Renderer renderer = componentsInChildren[i];
                    // Matches by name prefix, so material instances whose names begin with the
                    // clean material's name are swapped too. The owning module's stored original
                    // colour is updated to match the new material.
                    if (renderer.sharedMaterial.name.StartsWith(this.CleanMat.name))
                    {
                        renderer.sharedMaterial = this.DirtyMat;
                        PLDamageableSpaceObject dso = this.FindDSOWithRenderer(renderer);
                        if (dso != null)
                        {
                            dso.Set_OriginalMaterialColor_ForRenderer(renderer, this.DirtyMat.color, 0);
                        }
                    }
                }
            }
            else if (this.InternalPhaseSetup == 2)
            {
                // Phase 2 setup: every module is revived at full health and shown again, the
                // visual parts are reset, and dirty materials are swapped back to clean.
                foreach (PLDamageableSpaceObject module in this.AllModules)
                {
                    module.Health = module.MaxHealth;
                    module.Destroyed = false;
                    module.HideVisuals = false;
                }
                foreach (PLWGVisualPart visualPart in this.AllParts)
                {
                    visualPart.ResetPartVisuals();
                }
                if (this.Exterior != null)
                {
                    Renderer[] componentsInChildren2 = this.Exterior.GetComponentsInChildren<MeshRenderer>(true);
                    for (int i = 0; i < componentsInChildren2.Length; i++)
                    {
                        Renderer renderer2 = componentsInChildren2[i];
                        if (renderer2.sharedMaterial.name.StartsWith(this.DirtyMat.name))
                        {
                            renderer2.sharedMaterial = this.CleanMat;
                            PLDamageableSpaceObject dso2 = this.FindDSOWithRenderer(renderer2);
                            if (dso2 != null)
                            {
                                dso2.Set_OriginalMaterialColor_ForRenderer(renderer2, this.CleanMat.color, 0);
                            }
                        }
                    }
                }
            }
        }
        // The hull mirrors module health: the target hull is live module health divided by the
        // total MaxHealth of all modules (hidden ones included), times HullMax.
        int aliveModuleCount = 0;
        float aliveHealth = 0f;
        float totalMaxHealth = 0f;
        float aliveMaxHealth = 0f;
        foreach (PLDamageableSpaceObject module in this.AllModules)
        {
            if (!module.HideVisuals && module.Health > 0.01f)
            {
                aliveModuleCount++;
                aliveHealth += module.Health;
                aliveMaxHealth += module.MaxHealth;
            }
            totalMaxHealth += module.MaxHealth;
        }
        if (this.MyHull != null && this.MyStats != null)
        {
            float targetHull = aliveHealth / totalMaxHealth * this.MyStats.HullMax;
            float hullDifference = targetHull - this.MyHull.Current;
            // If the hull was hit directly within the last two frames and is now more than 1 below
            // that target, the gap is converted to module units and shared among live modules in
            // proportion to their MaxHealth. Example: total max 8000, HullMax 10000, target 5000
            // and hull 4900 give 100 × 0.8 = 80 module damage.
            if (Time.time - this.LastTookDamageTime() < Time.deltaTime * 2f && hullDifference > 1f && aliveModuleCount > 0)
            {
                float damageToSpread = hullDifference;
                damageToSpread *= totalMaxHealth / this.MyStats.HullMax;
                foreach (PLDamageableSpaceObject module in this.AllModules)
                {
                    if (!module.HideVisuals && module.Health > 0.01f)
                    {
                        // LastDamageTakenTime is restored after the spread, so this bookkeeping
                        // damage does not register as a new hit on the module.
                        float lastDamageTakenTime = module.LastDamageTakenTime;
                        module.TakeDamage(damageToSpread * (module.MaxHealth / aliveMaxHealth));
                        module.LastDamageTakenTime = lastDamageTakenTime;
                    }
                }
            }
            // The hull is overwritten with the target every frame; the damage spread above lowers
            // the next frame's target instead.
            this.MyHull.Current = targetHull;
        }
        // Phases advance on the master only and reach clients through OnPhotonSerializeView. In
        // phase 1, once at most one module is alive, the reflection RPC is sent with a 1% chance
        // per frame, and only once. Phase 2 begins when the local flip flag differs from the value
        // recorded before that RPC. Phase 2 moves to phase 3 at six or fewer live modules, again
        // with a 1% chance per frame.
        if (PhotonNetwork.isMasterClient && PLServer.Instance != null)
        {
            if (this.CurrentPhase == 1)
            {
                if (aliveModuleCount <= 1 && UnityEngine.Random.value < 0.01f && !this.InitiatedReflection)
                {
                    this.InitiatedReflection = true;
                    this.InitialReflectionState = PLServer.Instance.IsReflection_FlipIsActiveLocal;
                    base.photonView.RPC("ActivateReflection", PhotonTargets.All, Array.Empty<object>());
                }
                if (this.InitiatedReflection && this.InitialReflectionState != PLServer.Instance.IsReflection_FlipIsActiveLocal)
                {
                    this.CurrentPhase = 2;
                }
            }
            else if (this.CurrentPhase == 2 && aliveModuleCount <= 6 && UnityEngine.Random.value < 0.01f)
            {
                this.CurrentPhase = 3;
            }
            // Called every frame, but DestroySelfIfDead itself holds off destruction until 5 s
            // into phase 2.
            this.DestroySelfIfDead(PLEncounterManager.Instance.PlayerShip);
        }
        this.AlertLevel = 2;
        // The boss health bar and the achievement wait until the boss has a target and has existed
        // for more than 18 s. AttemptedAchievement makes the unlock call happen once per instance.
        if (this.TargetShip != null && this.Lifetime > 18f)
        {
            PLInGameUI.Instance.BossUI_SpaceTarget = this;
            if (!this.AttemptedAchievement && PLServer.Instance != null)
            {
                this.AttemptedAchievement = true;
                PLServer.Instance.ClientUnlockAchievement(36);
            }
        }
        // Warp watchdog on the master: if the player ship has been in warp for more than 13 s of
        // estimated server time, all clients are told to skip the warp 2 s ahead. Retries are
        // spaced at least 10 s apart. Abs keeps the check working if the estimate lags the
        // recorded start time.
        if (PhotonNetwork.isMasterClient && PLNetworkManager.Instance.LocalPlayer != null && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && Time.time - this.LastSkipWarpAttemptTime > 10f && PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded())
        {
            float msSinceWarpBegan = Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime));
            if (msSinceWarpBegan > 13000f)
            {
                PLEncounterManager.Instance.PlayerShip.photonView.RPC("SkipWarpAt", PhotonTargets.All, new object[]
                {
                    PLServer.Instance.GetEstimatedServerMs() + 2000
                });
                this.LastSkipWarpAttemptTime = Time.time;
            }
        }
        // The first four systems regenerate 5 HP per second, capped at their MaxHealth (200 from
        // SetupShipStats).
        for (int id = 0; id < 4; id++)
        {
            PLMainSystem systemFromID = base.GetSystemFromID(id);
            if (systemFromID != null)
            {
                systemFromID.Health += Time.deltaTime * 5f;
                systemFromID.Health = Mathf.Clamp(systemFromID.Health, 0f, systemFromID.MaxHealth);
            }
        }
        // While the repair module is alive and shown, the master queues a virus from this ship
        // through the server RPC at most every 220 s, and not while one of type CORRUPTION is
        // already in the send queue. The third RPC argument is passed as is, and the counter gives
        // each queued entry its own number.
        if (this.ModuleRepairModule != null && this.ModuleRepairModule.GetHPAlphaCurrent() > 0.01f && !this.ModuleRepairModule.HideVisuals && PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && !this.SendQueueContainsVirusOfType(EVirusType.CORRUPTION) && Time.time - this.LastServerTime_SentCorruptionVirus > 220f)
        {
            this.LastServerTime_SentCorruptionVirus = Time.time;
            if (PLServer.Instance != null)
            {
                PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
                {
                    this.ShipID,
                    this.VirusSendQueueCounter++,
                    13,
                    PLServer.Instance.GetEstimatedServerMs()
                });
            }
        }
        // The core is undamageable and hidden from players while the bottom armor still has HP and
        // is shown. Once the armor is gone the core is exposed, but it stays undamageable during
        // the first 5 s of phase 2.
        if (this.Core != null)
        {
            if (this.BottomArmor != null && this.BottomArmor.GetHPAlphaCurrent() > 0.01f && !this.BottomArmor.HideVisuals)
            {
                this.Core.Damageable = false;
                this.Core.VisibleToPlayers = false;
            }
            else
            {
                this.Core.Damageable = true;
                if (this.CurrentPhase >= 2 && this.TimeInPhase2 < 5f)
                {
                    this.Core.Damageable = false;
                }
                this.Core.VisibleToPlayers = true;
            }
        }
        // The lightning window runs from 7 to 15 s after LastStartLightningAttack. The pre-fire
        // effect shows for the first second (7–8 s), the active effect whenever the face beam is
        // not pre-firing, and the master spawns strikes until 14 s.
        if (this.LightningPreFireGO != null && this.LightningActiveGO != null)
        {
            if (Time.time - this.LastStartLightningAttack > 7f && Time.time - this.LastStartLightningAttack < 15f)
            {
                this.LightningPreFireGO.SetActive(Time.time - this.LastStartLightningAttack < 8f);
                this.LightningActiveGO.SetActive(!this.FaceBeamPreFireGO.activeSelf);
                // The master spawns a networked lightning point every 0.5 s. Its position lies on
                // the line through two different spawn points, between −0.5 and 1.5 along it, so
                // it can land beyond either end. The instantiation data is a vector pointing out
                // from the hull centre with a length of 25000–100000.
                if (this.LightningActiveGO.activeSelf && PhotonNetwork.isMasterClient && Time.time - this.LastStartLightningAttack < 14f && Time.time - this.LastSpawnedLightningPoint > 0.5f)
                {
                    this.LastSpawnedLightningPoint = Time.time;
                    int startIndex = UnityEngine.Random.Range(0, this.LightningSpawnPoints.Length);
                    int endIndex = UnityEngine.Random.Range(0, this.LightningSpawnPoints.Length);
                    while (endIndex == startIndex)
                    {
                        endIndex = UnityEngine.Random.Range(0, this.LightningSpawnPoints.Length);
                    }
                    Vector3 startPos = this.LightningSpawnPoints[startIndex].position;
                    Vector3 endPos = this.LightningSpawnPoints[endIndex].position;
                    Vector3 spawnPos = Vector3.Lerp(startPos, endPos, UnityEngine.Random.Range(-0.5f, 1.5f));
                    PhotonNetwork.Instantiate("NetworkPrefabs/LightningPoint", spawnPos, Quaternion.identity, 0, new object[]
                    {
                            (spawnPos - this.Exterior.transform.position).normalized * UnityEngine.Random.Range(25000f, 100000f)
                    });
                }
            }
            else
            {
                this.LightningPreFireGO.SetActive(false);
                this.LightningActiveGO.SetActive(false);
            }
        }
        // beamLength defaults to 10000 and is shortened to the first hit on the first layer; the
        // dodge registration below uses it even when the beam is off.
        float beamLength = 10000f;
        if (this.FaceBeamActiveGO != null && this.FaceBeamActiveGO.activeSelf)
        {
            RaycastHit raycastHit;
            Ray ray = new Ray(this.BeamFireLoc.position, this.BeamFireLoc.forward);
            // Radius 7 matches the radius registered with PLDodgeableBeamInfo below.
            if (Physics.SphereCast(ray, 7f, out raycastHit, beamLength, 1))
            {
                beamLength = Vector3.Distance(ray.origin, raycastHit.point);
                this.BeamEndObj.transform.position = raycastHit.point;
                this.BeamEndObj.transform.up = raycastHit.normal;
                PLGlobal.SafeGameObjectSetActive(this.BeamEndObj, true);
            }
            else
            {
                PLGlobal.SafeGameObjectSetActive(this.BeamEndObj, false);
            }
            // Damage ticks at most every 0.1 s. Each tick deals 400 × the difficulty multiplier to
            // the ship owning the hit collider and pushes it 8 units/s along the beam, so at
            // multiplier 1 the beam deals up to 4000 per second. The second cast stops at
            // beamLength, so it never reaches past the obstacle found above.
            if (Time.time - this.BeamTickTimeLast > 0.1f)
            {
                this.BeamTickTimeLast = Time.time;
                int layerMask = 524289;
                if (Physics.SphereCast(ray, 7f, out raycastHit, beamLength, layerMask))
                {
                    PLShipInfoBase hitShip = null;
                    if (raycastHit.collider != null)
                    {
                        hitShip = raycastHit.collider.GetComponentInParent<PLShipInfoBase>();
                    }
                    if (hitShip != null)
                    {
                        hitShip.TakeDamage(400f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier(), false, EDamageType.E_BEAM, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
                        this.BeamHitPS.transform.position = raycastHit.point;
                        this.BeamHitPS.Emit(25);
                        hitShip.ExteriorRigidbody.AddForce(ray.direction * 8f, ForceMode.VelocityChange);
                        this.HitAlpha = 1f;
                        this.lastTargetDamageTime = Time.time;
                    }
                }
            }
            float beamWidth = 4f;
            float widthScale = 1f;
            float lengthScale = 1f;
            GameObject[] beamObjects = this.BeamObjects;
            for (int i = 0; i < beamObjects.Length; i++)
            {
                GameObject gameObject = beamObjects[i];
                // Each beam mesh is placed at half the beam length and stretched by half the
                // length, with both divided by the parent's world X scale to turn world units into
                // local ones. The sine pulse adds at most 0.01 to the width.
                gameObject.transform.localPosition = new Vector3(0f, beamLength * 0.5f, 0f) * (1f / gameObject.transform.parent.lossyScale.x);
                float pulse = Mathf.Abs(Mathf.Sin(Time.time * 5f % 3.14159274f * 2f));
                Vector3 scale = new Vector3(beamWidth + 0.01f * pulse, beamLength * 0.5f, beamWidth + 0.01f * pulse) * (1f / gameObject.transform.parent.lossyScale.x);
                gameObject.transform.localScale = new Vector3(scale.x * widthScale, scale.y * lengthScale, scale.z * widthScale);
            }
        }
        else
        {
            PLGlobal.SafeGameObjectSetActive(this.BeamEndObj, false);
        }
        // Registered every frame together with the beam's active flag, so the registration is kept
        // current whether the beam is on or off.
        PLDodgeableBeamInfo.RegisterInfo(this.BeamFireLoc, 7f, beamLength, this.TeamID, 5000f, this.FaceBeamActiveGO != null && this.FaceBeamActiveGO.activeSelf);
        // The impact sound starts once when the beam has damaged something in the last 0.5 s and
        // stops once after that window passes; the flag prevents posting the event every frame.
        if (Time.time - this.lastTargetDamageTime < 0.5f)
        {
            if (!this.IsPlayingHitPSImpactSFX)
            {
                this.IsPlayingHitPSImpactSFX = true;
                PLMusic.PostEvent("play_sx_ship_enemy_keeper_mainbeam_impact", this.BeamHitPS.gameObject);
            }
        }
        else if (this.IsPlayingHitPSImpactSFX)
        {
            this.IsPlayingHitPSImpactSFX = false;
            PLMusic.PostEvent("stop_sx_ship_enemy_keeper_mainbeam_impact", this.BeamHitPS.gameObject);
        }
        // HitAlpha jumps to 1 on each damaging tick and fades at 3 per second (about 0.33 s). It
        // drives the light intensity up to 10 and the flare scale up to 500.
        if (this.HitLight != null)
        {
            this.HitLight.intensity = this.HitAlpha * 10f;
        }
        if (this.HitFlare != null)
        {
            this.HitFlare.GlobalScale = this.HitAlpha * 500f;
        }
        this.HitAlpha -= Time.deltaTime * 3f;
        this.HitAlpha = Mathf.Clamp01(this.HitAlpha);
        this.PlaySoundOnPhaseChange(this.CurrentPhase);
    }

    /// <summary>
    /// Acts on the master only: it launches a networked nuke at the current target with range 5000,
    /// damage 1500 × the difficulty multiplier and a third of its default health, then sends a full
    /// sync so other clients receive these values.
    /// </summary>
    public void FireSideMissile()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (this.TargetShip != null)
        {
            GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/Nuke_WG", this.SideCannonFireLoc.position, this.SideCannonFireLoc.rotation, 0);
            gameObject.transform.rotation = this.SideCannonFireLoc.rotation;
            gameObject.GetComponent<PLNuke>().TargetShipID = this.TargetShip.ShipID;
            gameObject.GetComponent<PLNuke>().OwnerShipID = this.ShipID;
            gameObject.GetComponent<PLNuke>().Range = 5000f;
            gameObject.GetComponent<PLNuke>().MaxDamage = 1500f * PLWarpGuardian.GetPlayerBasedDifficultyMultiplier();
            gameObject.GetComponent<PLNuke>().SetLerpedSpeed(gameObject.GetComponent<PLNuke>().Speed);
            gameObject.GetComponent<PLNuke>().Health *= 0.33f;
            gameObject.GetComponent<PLNuke>().SlowHealth *= 0.33f;
            gameObject.GetComponent<PLNuke>().MaxHealth *= 0.33f;
            gameObject.GetComponent<PLNuke>().SendFullSyncToOthers();
            PLMusic.PostEvent("play_ship_generic_weapon_nuke_shoot", gameObject);
        }
    }

    /// <summary>
    /// After 20 s of lifetime the boss's EM signature is ten times stronger; its own EM detection
    /// is always multiplied by 50.
    /// </summary>
    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);
        if (this.Lifetime > 20f)
        {
            inStats.EMSignature *= 10f;
        }
        inStats.EMDetection *= 50f;
    }

    /// <summary>
    /// Losing any module starts the slowed timer. Losing the core also stuns the boss for 15 s (no
    /// movement, stun particles on) and costs every live, shown module a third of its MaxHealth.
    /// </summary>
    public override void OnChildDSODestroyed(PLDamageableSpaceObject dso)
    {
        base.OnChildDSODestroyed(dso);
        this.LastMovementSlowedStart = Time.fixedTime;
        if (dso == this.Core)
        {
            this.LastMovementStunnedStart = Time.fixedTime;
            foreach (PLDamageableSpaceObject module in this.AllModules)
            {
                if (module != null && !module.HideVisuals && module.Health > 0.01f)
                {
                    module.TakeDamage(module.MaxHealth * 0.33f);
                }
            }
        }
    }

    /// <summary>
    /// Each module hit records the hull-damage time and turns the face 3 units toward the negative.
    /// </summary>
    public override void OnChildDSODamage(PLDamageableSpaceObject dso, Vector3 hitPoint, Vector3 hitNormal)
    {
        base.OnChildDSODamage(dso, hitPoint, hitNormal);
        this.LastHullDamageRecievedTime = Time.time;
        this.FaceRotation -= 3f;
    }

    /// <summary>
    /// Moves and turns the boss on every physics step, on each client. It heads for a point near
    /// the player ship and faces the target from whichever part the current beat uses.
    /// </summary>
    private void FixedUpdate()
    {
        if (PLEncounterManager.Instance.PlayerShip == null)
        {
            return;
        }
        if (!PLEncounterManager.Instance.PlayerShip.GetIsCloakingSystemActive())
        {
            Vector3 position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
            // The direction from the player toward the world origin is smoothed at 0.5 per second.
            // It holds still while the player is within about 3.16 units of the origin (squared
            // distance 10) and is forced to world forward during warp.
            Vector3 dirToCenter = Vector3.Normalize(-position);
            if (PLEncounterManager.Instance.PlayerShip.InWarp)
            {
                this.smoothPsToCenter = Vector3.forward;
            }
            else if (position.sqrMagnitude > 10f)
            {
                this.smoothPsToCenter = Vector3.Lerp(this.smoothPsToCenter, dirToCenter, Time.fixedDeltaTime * 0.5f);
            }
            // A new target point is chosen every 45–60 s (the timestamp is pushed up to 15 s into
            // the future), and on every step during the first 10 s after first placement. Distance
            // uses hysteresis: under 350 picks 500, over 550 picks 400, and anything in between
            // keeps the old value.
            if (Time.time - this.LastTargetPosSetTime > 45f || this.fixedLifetimeWithInfoCompleted < 10f)
            {
                this.LastTargetPosSetTime = Time.time + UnityEngine.Random.Range(0f, 15f);
                float distToPlayer = Vector3.Magnitude(position - this.Exterior.transform.position);
                if (distToPlayer < 350f)
                {
                    this.TargetDist = 500f;
                }
                else if (distToPlayer > 550f)
                {
                    this.TargetDist = 400f;
                }
                Vector3 newTargetPos = position + this.smoothPsToCenter * this.TargetDist;
                if (this.PlayerShip_IsPilotedByAI())
                {
                    // Against a bot pilot, the point is pulled 66% of the way toward 600 units
                    // ahead of the origin.
                    newTargetPos = Vector3.Lerp(newTargetPos, Vector3.forward * 600f, 0.66f);
                }
                // Entry offset: 3000 units forward, shrinking linearly to 0 by about 6.67 s after
                // first placement (0.15 per second). Example: at 2 s, 3000 × 0.7 = 2100.
                newTargetPos += Vector3.forward * 3000f * (1f - Mathf.Clamp01(this.fixedLifetimeWithInfoCompleted * 0.15f));
                this.TargetPos = newTargetPos;
            }
        }
        else
        {
            // While the player is cloaked, the boss stops tracking the player and heads for the
            // entry point measured from the origin.
            this.TargetPos = Vector3.forward * 3000f * (1f - Mathf.Clamp01(this.fixedLifetimeWithInfoCompleted * 0.15f));
        }
        Vector3 movePos = this.TargetPos;
        bool isEnergyProjBeat = this.CurrentBeat == PLWarpGuardian.BeatAction.ENERGY_PROJ;
        bool isFaceBeat = this.CurrentBeat == PLWarpGuardian.BeatAction.FACE || this.CurrentBeat == PLWarpGuardian.BeatAction.INITIAL_BEAM;
        bool isMissileBeat = this.CurrentBeat == PLWarpGuardian.BeatAction.MISSILE;
        bool isLightningBeat = this.CurrentBeat == PLWarpGuardian.BeatAction.LIGHTNING;
        // For weapon beats the goal is shifted by the weapon module's offset from the hull centre,
        // so that module, not the centre, ends up on the target point.
        if (!isLightningBeat)
        {
            if (isFaceBeat)
            {
                movePos -= this.HeadBeamWeapon.transform.position - this.Exterior.transform.position;
            }
            else if (isEnergyProjBeat)
            {
                movePos -= this.SideEnergyProjWeapon.transform.position - this.Exterior.transform.position;
            }
            else if (isMissileBeat)
            {
                movePos -= this.SideCannonModule.transform.position - this.Exterior.transform.position;
            }
        }
        // Until the first placement, the warp-field frame copies the player ship's orientation,
        // and the alignment rotation faces the opposite way.
        if (!this.initialFixedUpdateWithInfoCompleted)
        {
            this.warpFieldForward = PLEncounterManager.Instance.PlayerShip.Exterior.transform.forward;
            this.warpFieldUp = PLEncounterManager.Instance.PlayerShip.Exterior.transform.up;
            this.warpFieldRot_GuardianAlignment = Quaternion.LookRotation(-this.warpFieldForward, this.warpFieldUp);
        }
        // The master picks a new random idle facing every 18–22 s, and clients receive it through
        // OnPhotonSerializeView.
        if (PhotonNetwork.isMasterClient && Time.time - this.randomLookRot_LastUpdateTime > 18f)
        {
            this.randomLookRot_LastUpdateTime = Time.time + UnityEngine.Random.Range(0f, 4f);
            this.randomLookRot = Quaternion.LookRotation(UnityEngine.Random.onUnitSphere, Vector3.up);
        }
        Quaternion targetRot = this.randomLookRot;
        // A visible target overrides the idle facing. Lightning aims the hull with a fixed offset
        // rotation, weapon beats aim from the weapon module's position, and all other beats aim
        // from the hull centre.
        if (this.TargetShip != null && !this.TargetShip.GetIsCloakingSystemActive())
        {
            if (isLightningBeat)
            {
                targetRot = Quaternion.LookRotation((this.TargetShip.Exterior.transform.position - this.Exterior.transform.position).normalized) * Quaternion.Euler(this.LightningRotOffset);
            }
            else if (isFaceBeat)
            {
                targetRot = Quaternion.LookRotation((this.TargetShip.Exterior.transform.position - this.HeadBeamWeapon.transform.position).normalized);
            }
            else if (isEnergyProjBeat)
            {
                targetRot = Quaternion.LookRotation((this.TargetShip.Exterior.transform.position - this.SideEnergyProjWeapon.transform.position).normalized);
            }
            else if (isMissileBeat)
            {
                targetRot = Quaternion.LookRotation((this.TargetShip.Exterior.transform.position - this.SideCannonModule.transform.position).normalized);
            }
            else
            {
                targetRot = Quaternion.LookRotation((this.TargetShip.Exterior.transform.position - this.Exterior.transform.position).normalized);
            }
        }
        float speedMultiplier = 1f;
        float burstDuration = 9f;
        float halfBurstDuration = burstDuration * 0.5f;
        float boostDuration = 3f;
        float halfBoostDuration = boostDuration * 0.5f;
        // Speed bumps are triangle ramps. A burst adds up to +3, peaking 4.5 s into its 9 s
        // window; a beat boost adds up to +4, peaking 1.5 s into its 3 s window. Example: 0.75 s
        // into a boost, ramp = 1 − 0.75/1.5 = 0.5, which adds 2.
        if (Time.fixedTime - this.LastMovementBurstStart < burstDuration)
        {
            float ramp = 1f - Mathf.Clamp01(Mathf.Abs(Time.fixedTime - this.LastMovementBurstStart - halfBurstDuration) / halfBurstDuration);
            speedMultiplier += ramp * 3f;
        }
        if (Time.fixedTime - this.LastMovementBoostStart < boostDuration)
        {
            float ramp = 1f - Mathf.Clamp01(Mathf.Abs(Time.fixedTime - this.LastMovementBoostStart - halfBoostDuration) / halfBoostDuration);
            speedMultiplier += ramp * 4f;
        }
        // Minimum speeds per beat: 4 for lightning and face beams, 2 for energy shots.
        if (this.CurrentBeat == PLWarpGuardian.BeatAction.LIGHTNING)
        {
            speedMultiplier = Mathf.Clamp(speedMultiplier, 4f, float.MaxValue);
        }
        else if (this.CurrentBeat == PLWarpGuardian.BeatAction.FACE || this.CurrentBeat == PLWarpGuardian.BeatAction.INITIAL_BEAM)
        {
            speedMultiplier = Mathf.Clamp(speedMultiplier, 4f, float.MaxValue);
        }
        else if (this.CurrentBeat == PLWarpGuardian.BeatAction.ENERGY_PROJ)
        {
            speedMultiplier = Mathf.Clamp(speedMultiplier, 2f, float.MaxValue);
        }
        // A stun overrides all of this with zero for 15 s after the core falls.
        if (Time.fixedTime - this.LastMovementStunnedStart < 15f)
        {
            speedMultiplier = 0f;
        }
        // Then scaled down: ×0.66 against a bot pilot, ×0.92 if the target lacks reverse thrust
        // and ×0.9 against the E_ROLAND ship type.
        speedMultiplier *= (this.PlayerShip_IsPilotedByAI() ? 0.66f : 1f);
        if (this.TargetShip != null)
        {
            if (!this.TargetShip.ReverseThrustEnabled)
            {
                speedMultiplier *= 0.92f;
            }
            if (this.TargetShip.ShipTypeID == EShipType.E_ROLAND)
            {
                speedMultiplier *= 0.9f;
            }
        }
        // The first placement waits until the player ship is out of warp and moves and rotates the
        // boss straight to the goal. After that the boss is steered by forces only.
        if (!this.initialFixedUpdateWithInfoCompleted && !PLEncounterManager.Instance.PlayerShip.InWarp)
        {
            this.initialFixedUpdateWithInfoCompleted = true;
            this.ExteriorRigidbody.MovePosition(movePos);
            this.ExteriorRigidbody.MoveRotation(targetRot);
        }
        else
        {
            // The position error is smoothed at 5 per second. Translation input reaches full
            // strength at 20 units of error (× 0.05), and a direct acceleration of 3% of the error
            // is added; both are scaled by speedMultiplier.
            this.SmoothPosDifference = Vector3.Lerp(this.SmoothPosDifference, movePos - this.Exterior.transform.position, Time.fixedDeltaTime * 5f);
            this.MyShipControl.InputManueverTranslation = this.SmoothPosDifference.normalized * Mathf.Clamp01(this.SmoothPosDifference.magnitude * 0.05f) * speedMultiplier;
            this.ExteriorRigidbody.AddForce(this.SmoothPosDifference * 0.03f * speedMultiplier, ForceMode.Acceleration);
        }
        // The helper computes the torque needed to reach targetRot, and each axis is clamped to
        // the ±1 input range.
        Vector3 torque = PLGlobal.RotateRigidbodyWithTorque(this.ExteriorRigidbody, targetRot, 2200000f * speedMultiplier);
        this.MyShipControl.InputTorque = new Vector3(Mathf.Clamp(torque.x, -1f, 1f), Mathf.Clamp(torque.y, -1f, 1f), Mathf.Clamp(torque.z, -1f, 1f));
        // Lifetime starts counting only after the first placement, so the entry offset and the
        // early retargeting run from that moment.
        if (this.initialFixedUpdateWithInfoCompleted)
        {
            this.fixedLifetimeWithInfoCompleted += Time.fixedDeltaTime;
        }
        // isAlive makes the final explosion sound play only once.
        if (this.GetHPAlphaCurrent() <= 0f && this.isAlive)
        {
            PLMusic.PostEvent("play_sx_ship_warpguardian_finalexplosion", base.gameObject);
            this.isAlive = false;
        }
    }

    /// <summary>
    /// Copied from the player ship's forward on each step until the first placement;
    /// GetWarpFieldForward returns it.
    /// </summary>
    private Vector3 warpFieldForward = default(Vector3);

    private Vector3 warpFieldUp = default(Vector3);

    private Quaternion warpFieldRot_GuardianAlignment = default(Quaternion);

    /// <summary>
    /// Seconds of physics time since the first placement; it drives the entry offset and the early
    /// retargeting.
    /// </summary>
    private float fixedLifetimeWithInfoCompleted;

    /// <summary>
    /// Set once, on the first physics step after the player ship leaves warp.
    /// </summary>
    private bool initialFixedUpdateWithInfoCompleted;

    /// <summary>
    /// The eight module references are wired in Start and added to AllModules in this field order.
    /// </summary>
    public PLDamageableSpaceObject BoardingSystem;

    public PLDamageableSpaceObject HeadBeamWeapon;

    public PLDamageableSpaceObject SideEnergyProjWeapon;

    public PLDamageableSpaceObject BoostModule;

    public PLDamageableSpaceObject SideCannonModule;

    public PLDamageableSpaceObject ModuleRepairModule;

    public PLDamageableSpaceObject BottomArmor;

    public PLDamageableSpaceObject Core;

    public ParticleSystem[] StunnedPS;

    /// <summary>
    /// Parallel to StunnedPS, with one emission module per particle system.
    /// </summary>
    private ParticleSystem.EmissionModule[] StunnedPS_Emm;

    /// <summary>
    /// Head roll, kept between −30 and 30 by Update; the idle cycles raise it and hits lower it.
    /// </summary>
    private float FaceRotation;

    public GameObject EnergyProjPrefab;

    public GameObject ExplosionPart;

    public GameObject ExplosionProj;

    public GameObject SmokePart;

    /// <summary>
    /// Time of the last skip-warp RPC; a retry waits at least 10 s.
    /// </summary>
    private float LastSkipWarpAttemptTime;

    /// <summary>
    /// Time.time of the last virus send; the next send needs 220 s more.
    /// </summary>
    private float LastServerTime_SentCorruptionVirus;

    public Material WarpBubbleCrack_NonEmmissive;

    public ParticleSystem ReflectionCharge;

    /// <summary>
    /// Found in Update; it stays null while the current encounter is of another type.
    /// </summary>
    private PLWarpBattleEncounter warpBattleEncounter;

    /// <summary>
    /// Swapped by name prefix during phase setup: dirty for phase 1, clean from phase 2.
    /// </summary>
    public Material CleanMat;

    public Material DirtyMat;

    public GameObject WarpField;

    /// <summary>
    /// Created on first use and reused as the crawler spawn placement.
    /// </summary>
    private Transform newSpawnerTransform;

    public GameObject SideBeamActiveGO;

    public GameObject SideBeamPreFireGO;

    public GameObject FaceBeamActiveGO;

    public GameObject FaceBeamPreFireGO;

    public GameObject BeamEndObj;

    public GameObject[] BeamObjects;

    /// <summary>
    /// Lightning strikes pick two different entries, so the array needs at least two.
    /// </summary>
    public Transform[] LightningSpawnPoints;

    public GameObject LightningActiveGO;

    public GameObject LightningPreFireGO;

    public Transform SideCannonFireLoc;

    public Transform SideEnergyProjFireLoc;

    private Vector3 smoothPsToCenter;

    private float LastMissileTime;

    private bool InitialBeamAttackPerformed;

    private float LastStartFireEnergyProjWeaponTime;

    private bool SideBeamPrimed;

    private float LastStartFireMissileWeaponTime;

    private bool MissilePrimed;

    /// <summary>
    /// Time.time stamp of the last lightning beat; it starts the 7–15 s lightning window in Update.
    /// </summary>
    private float LastStartLightningAttack;

    private float LastSpawnedLightningPoint;

    private float LastStartFireFaceBeamWeaponTime;

    private float LastTimeFiredFaceBeamWeapon;

    private bool FaceBeamPrimed;

    private float LastBoardingSystemActivateTime;

    /// <summary>
    /// Ranges from 1 to 3; it is set only on the master and streamed to clients.
    /// </summary>
    private int CurrentPhase = 1;

    /// <summary>
    /// Last phase whose one-time setup has run; it catches up with CurrentPhase by one step per
    /// frame.
    /// </summary>
    private int InternalPhaseSetup;

    /// <summary>
    /// Set once the reflection RPC has been sent, so it is sent only once.
    /// </summary>
    private bool InitiatedReflection;

    /// <summary>
    /// Flip flag recorded before the reflection RPC; phase 2 starts once the live flag differs from
    /// it.
    /// </summary>
    private bool InitialReflectionState;

    private float LastMovementSuperBurstStart;

    /// <summary>
    /// Time.fixedTime stamp; it starts the 9 s burst ramp in FixedUpdate.
    /// </summary>
    private float LastMovementBurstStart;

    /// <summary>
    /// Time.fixedTime stamp reset by every valid beat; it starts the 3 s boost ramp.
    /// </summary>
    private float LastMovementBoostStart;

    private float LastMovementSlowedStart;

    /// <summary>
    /// Time.fixedTime stamp set when the core dies; for 15 s afterwards speed is zero and stun
    /// particles emit.
    /// </summary>
    private float LastMovementStunnedStart;

    private float LastTurretFireStart;

    /// <summary>
    /// Euler offset applied to the boss's facing during the lightning beat.
    /// </summary>
    private Vector3 LightningRotOffset = new Vector3(-35f, 180f, 0f);

    /// <summary>
    /// Order fixed in Start; health sums, damage spreading and renderer lookups all iterate this
    /// list.
    /// </summary>
    private List<PLDamageableSpaceObject> AllModules = new List<PLDamageableSpaceObject>();

    /// <summary>
    /// Index-parallel to AllModules, one visual part per module.
    /// </summary>
    private List<PLWGVisualPart> AllParts = new List<PLWGVisualPart>();

    public bool Bubble_InTransparentMode = true;

    public Transform BeamFireLoc;

    /// <summary>
    /// Seconds spent in phase 2 or later, reset to 0 in phase 1. Its 5 s threshold gates beats,
    /// core damage and destruction.
    /// </summary>
    private float TimeInPhase2;

    /// <summary>
    /// Time of the last face-beam damage tick; ticks are at least 0.1 s apart.
    /// </summary>
    private float BeamTickTimeLast;

    public ParticleSystem BeamHitPS;

    public Light HitLight;

    public ProFlare HitFlare;

    private List<Renderer> exteriorRenderers = new List<Renderer>();

    private float lastTargetDamageTime;

    /// <summary>
    /// Flash strength between 0 and 1; it decays at 3 per second.
    /// </summary>
    private float HitAlpha;

    private bool IsPlayingHitPSImpactSFX;

    /// <summary>
    /// Smoothed error between the goal and the current position, used for steering.
    /// </summary>
    private Vector3 SmoothPosDifference = Vector3.zero;

    public Collider IgnoredBoundaryCollider;

    /// <summary>
    /// Set in SetupShipStats; the most recently set up instance is the one kept.
    /// </summary>
    public static PLWarpGuardian Instance;

    /// <summary>
    /// Beat in progress, with MAX meaning idle. It starts as FACE, the enum's zero value, until the
    /// first beat sets it.
    /// </summary>
    private PLWarpGuardian.BeatAction CurrentBeat;

    /// <summary>
    /// Idle facing; the master picks it and clients receive it through the stream.
    /// </summary>
    private Quaternion randomLookRot;

    private float randomLookRot_LastUpdateTime;

    private int lastPhase = 1;

    /// <summary>
    /// Grows by one per energy projectile to make distinct negative projectile IDs.
    /// </summary>
    private int energyProjCounter;

    public string DataString;

    private bool AttemptedAchievement;

    private bool isAlive = true;

    /// <summary>
    /// May hold a time up to 15 s in the future, which spreads retargeting over 45–60 s.
    /// </summary>
    private float LastTargetPosSetTime;

    private Vector3 TargetPos;

    /// <summary>
    /// Keeps its last value while the distance to the player is between 350 and 550.
    /// </summary>
    private float TargetDist = 400f;

    /// <summary>
    /// Values 0–7 are the candidates for the beat pool. MAX serves as both the idle pool filler and
    /// the no-beat marker, and INITIAL_BEAM lies past MAX, outside the pool loop.
    /// </summary>
    public enum BeatAction
    {
        FACE,
        ENERGY_PROJ,
        MISSILE,
        LIGHTNING,
        PHASE,
        BURST_SPEED,
        FIRE_TURRETS,
        BOARDING_MODULE,
        MAX,
        INITIAL_BEAM
    }
}
