/*
 * Extends the drone with a second attack, a beam, and sets FirePower to 2, which doubles
 * projectile damage and the length of both attacks' main phases. The master rolls for the beam
 * only while no attack phase is active. It runs a 3.2 s wind-up, then either cancels or tells the
 * other clients to fire while firing itself. While BeamAttackRoot is active, Update sizes the
 * beam's visuals and sound to the first obstacle on every client, and on the master it damages a
 * ship in the beam's path every 0.15 s. Start must cache the particle emission modules before
 * Update toggles them.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLAbyssHeavyFighterInfo : PLAbyssFighterInfo
{
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        // The flag is saved and cleared so the base setup skips the lighter ship's default parts.
        // It is then restored so the block below uses the caller's original setting.
        bool shouldCreateDefaultComponents = this.ShouldCreateDefaultComponents;
        this.ShouldCreateDefaultComponents = false;
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShouldCreateDefaultComponents = shouldCreateDefaultComponents;
        this.m_ConsiderBoostActions = false;
        this.CanFireProbes = false;
        this.ShipTypeID = EShipType.E_ABYSS_HEAVY_FIGHTER;
        this.IsDrone = true;
        // Doubling FirePower doubles projectile and beam damage and both main-phase lengths.
        this.FirePower = 2f;
        this.GX_ID = "Heavy Umbral Dredger";
        this.MyStats.Mass = 400f;
        this.EngineeringSystem.Health = 10f;
        this.EngineeringSystem.MaxHealth = 10f;
        this.WeaponsSystem.Health = 10f;
        this.WeaponsSystem.MaxHealth = 10f;
        this.ComputerSystem.Health = 10f;
        this.ComputerSystem.MaxHealth = 10f;
        this.FactionID = 6;
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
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
        if (PhotonNetwork.isMasterClient && this.ShouldCreateDefaultComponents)
        {
            float num = UnityEngine.Random.Range(0f, 1f);
            this.MyStats.AddShipComponent(new PLSensor_EM(4), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 1), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.ANCIENT_REACTOR, 16), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
        }
    }

    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);
        if (this.BeamAttackRoot.activeSelf)
        {
            inStats.InertiaThrustOutputCurrent *= 0.5f;
        }
    }

    /// <summary>
    /// A beam is tried only when all four phase objects are inactive, on the master, 12 s after the
    /// last attack start (the same clock the tri attack uses), with a 0.5% chance per frame. The
    /// target must be within 1000 units and within about 37 degrees of the nose (dot above 0.8),
    /// with a clear line of sight.
    /// </summary>
    protected override void HandleAttacks()
    {
        if (this.TargetShip != null && !this.TriAttackMain.activeSelf && !this.TriAttackWindUp.activeSelf && !this.BeamAttackRoot.activeSelf && !this.BeamWindUpRoot.activeSelf && PhotonNetwork.isMasterClient && Time.time - this.LastAttackStartTime > 12f && UnityEngine.Random.value < 0.005f)
        {
            Vector3 vector = this.TargetShip.Exterior.transform.position - this.Exterior.transform.position;
            if (Vector3.SqrMagnitude(vector) < 1000000f && Vector3.Dot(vector.normalized, this.Exterior.transform.forward) > 0.8f && !Physics.Linecast(this.TargetShip.Exterior.transform.position, this.Exterior.transform.position, 1))
            {
                // The coroutine starts directly, not through an RPC, so the wind-up runs only on
                // this master instance. Other clients join at part 2.
                base.StartCoroutine(this.ExecuteBeamAttack());
            }
        }
        // The tri attack is considered only when no beam phase is active, and the base still
        // applies its own 15 s cooldown on the shared timestamp.
        if (!this.BeamAttackRoot.activeSelf && !this.BeamWindUpRoot.activeSelf)
        {
            base.HandleAttacks();
        }
    }

    /// <summary>
    /// Start caches the emission modules so Update can toggle the particle emission each frame.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.BeamStartEmm = this.BeamStart.emission;
        this.BeamEndEmm = this.BeamEnd.emission;
    }

    private IEnumerator ExecuteBeamAttack()
    {
        this.LastAttackStartTime = Time.time;
        this.FlagChecked_BeamAttack_TookMediumDamage = false;
        PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, true);
        PLGlobal.SafeGameObjectSetActive(this.BeamAttackRoot, false);
        PLMusic.PostEvent("play_sx_abyssheavyfighter_windup", this.Exterior);
        yield return new WaitForSeconds(3.2f);
        if (PhotonNetwork.isMasterClient)
        {
            // The beam is cancelled if a hit above 40 landed during the wind-up or if an EMP is
            // active.
            if (!this.FlagChecked_BeamAttack_TookMediumDamage && !PLAbyssShipInfo.EMPIsActive())
            {
                this.photonView.RPC("StartExecuteBeamAttack_Part2", PhotonTargets.Others, new object[0]);
                // Same pattern as the tri attack: Others start part 2 through the RPC, and the
                // master runs it inline.
                yield return this.ExecuteBeamAttack_Part2();
            }
            else
            {
                // CancelledAttack hides only TriAttackWindUp, so the beam wind-up is switched off
                // here.
                PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, false);
                this.photonView.RPC("CancelledAttack", PhotonTargets.All, new object[0]);
            }
        }
        yield break;
    }

    [PunRPC]
    private void StartExecuteBeamAttack_Part2()
    {
        base.StartCoroutine(this.ExecuteBeamAttack_Part2());
    }

    /// <summary>
    /// The beam fires for 1.7 × FirePower seconds, which is 3.4 s here.
    /// </summary>
    private IEnumerator ExecuteBeamAttack_Part2()
    {
        PLGlobal.SafeGameObjectSetActive(this.BeamAttackRoot, true);
        PLMusic.PostEvent("play_sx_abyssheavyfighter_beam", this.Exterior);
        yield return new WaitForSeconds(1.7f * this.FirePower);
        PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, false);
        PLGlobal.SafeGameObjectSetActive(this.BeamAttackRoot, false);
        yield break;
    }

    public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
    {
        // The threshold is 40 here. The base TakeDamage then runs its own check above 30, so a
        // single hit of 50 marks both attacks as interrupted.
        if (!this.FlagChecked_BeamAttack_TookMediumDamage)
        {
            this.FlagChecked_BeamAttack_TookMediumDamage = (dmg > 40f);
            if (this.FlagChecked_BeamAttack_TookMediumDamage)
            {
                PLGlobal.SafeGameObjectSetActive(this.BeamWindUpRoot, false);
            }
        }
        return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
    }

    public override void Update()
    {
        base.Update();
        // The beam sounds follow the beam's active state every frame.
        this.BeamSFX.SFXEnabled = this.BeamAttackRoot.activeSelf;
        this.BeamSFXAlt.SFXEnabled = this.BeamAttackRoot.activeSelf;
        this.BeamSFX3.SFXEnabled = this.BeamAttackRoot.activeSelf;
        if (this.BeamAttackRoot.activeSelf)
        {
            float num = 10000f;
            Ray ray = new Ray(this.BeamAttackRoot.transform.position, this.BeamAttackRoot.transform.forward);
            RaycastHit raycastHit;
            // The beam length is the distance to the first hit on layer mask 1 within 10000 units,
            // or 10000 if nothing is hit.
            if (Physics.Raycast(ray, out raycastHit, 10000f, 1))
            {
                num = Vector3.Distance(this.BeamAttackRoot.transform.position, raycastHit.point);
            }
            this.BeamSFX.MaxDist = num;
            this.BeamSFXAlt.MaxDist = num;
            this.BeamSFX3.MaxDist = num;
            // The geometry sits at the beam's midpoint with its y scale at half the length.
            // Example: a hit at 800 gives a local position 400 forward and a y scale of 400, and
            // the end particles sit at 800.
            this.BeamGeometryTransform.localPosition = Vector3.forward * num * 0.5f;
            this.BeamGeometryTransform.localScale = new Vector3(this.BeamGeometryTransform.localScale.x, num * 0.5f, this.BeamGeometryTransform.localScale.z);
            this.BeamEnd.transform.position = this.BeamAttackRoot.transform.position + this.BeamAttackRoot.transform.forward * num;
            // Damage is dealt only on the master, at most once per 0.15 s. A 3.4 s beam gives up
            // to about 23 ticks, depending on frame timing.
            if (PhotonNetwork.isMasterClient && Time.time - this.LastBeamDmgCalculatedTime > 0.15f)
            {
                this.LastBeamDmgCalculatedTime = Time.time;
                // A 0.2-radius sphere cast along the same ray, limited to the beam length and
                // using a different layer mask. Only the first collider it hits can take damage.
                if (Physics.SphereCast(ray, 0.2f, out raycastHit, num, 524288))
                {
                    PLShipInfoBase componentInParent = raycastHit.collider.GetComponentInParent<PLShipInfoBase>();
                    if (componentInParent != null)
                    {
                        // Sent to All. The second argument is 90 × FirePower, which is 180 here,
                        // and this ship's ID is passed as the attacker.
                        PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[]
                        {
                            componentInParent.ShipID,
                            90f * this.FirePower,
                            false,
                            4,
                            1f,
                            -1,
                            this.ShipID,
                            -1
                        });
                    }
                }
            }
        }
        // These run outside the active check, so emission and lights switch off on the first frame
        // after the beam ends.
        this.BeamStartEmm.enabled = this.BeamAttackRoot.activeSelf;
        this.BeamEndEmm.enabled = this.BeamAttackRoot.activeSelf;
        this.BeamEndLight.enabled = this.BeamAttackRoot.activeSelf;
        this.BeamStartLight.enabled = this.BeamAttackRoot.activeSelf;
    }

    public Transform BeamGeometryTransform;

    public MeshRenderer BeamRenderer;

    public GameObject BeamAttackRoot;

    public GameObject BeamWindUpRoot;

    public ParticleSystem BeamEnd;

    public ParticleSystem BeamStart;

    public Light BeamEndLight;

    public Light BeamStartLight;

    public PLBeamSFX BeamSFX;

    public PLBeamSFX BeamSFXAlt;

    public PLBeamSFX BeamSFX3;

    /// <summary>
    /// Cached in Start so Update can set the enabled state without looking the module up each
    /// frame.
    /// </summary>
    private ParticleSystem.EmissionModule BeamStartEmm;

    private ParticleSystem.EmissionModule BeamEndEmm;

    private bool FlagChecked_BeamAttack_TookMediumDamage;

    /// <summary>
    /// The time of the last beam damage tick, used to space ticks 0.15 s apart.
    /// </summary>
    private float LastBeamDmgCalculatedTime;
}
