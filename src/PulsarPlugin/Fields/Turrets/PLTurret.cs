/*
 * Runs one ship turret component. Each Tick cools Heat, builds ChargeAmount from power, creates
 * and mounts the turret model, and takes aim from the local player's input or from master-client
 * auto-aim. It then turns the joint toward targetWorldRot and calls CheckFire. Firing is decided
 * on the master client, which sends a TurretFire or AutoTurretFire RPC to all peers; Fire spawns
 * the projectile and resets charge. A pulse beam (UpdateQuickShowVisuals) and a tracking missile
 * lock (lock-on state in Tick, then ServerFireMissile) can run beside the main gun. Equip and
 * Unequip assign and release the turret IDs that index mount points and the ship's controller
 * table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.XR;
using UnityEngine.Rendering;

public partial class PLTurret : PLPoweredShipComponent
{
	/// <summary>
	/// True only on the client whose local player is the turret's current controller; Tick
	/// recomputes it every frame and it switches between manual input and auto-aim.
	/// </summary>
	public bool ControlEnabled;
	public bool IsFiring;
	/// <summary>
	/// Seconds the gun needs to charge at full power; Calculate_ChargeAmountDeltaBeforePower and
	/// the stat text both divide by it.
	/// </summary>
	protected float FireDelay = 1.5f;
	protected float LastFireTime;
	/// <summary>
	/// -1 means unassigned; the main turret gets 0 and regular turrets get 1..23, so mount arrays
	/// are indexed with TurretID - 1.
	/// </summary>
	public int TurretID = -1;
	public int AutoTurretID = -1;
	/// <summary>
	/// Yaw limits in degrees, applied to the Euler y angle; -360..360 leaves yaw effectively free.
	/// </summary>
	public float minimumX = -360f;
	public float maximumX = 360f;
	/// <summary>
	/// Pitch limits in degrees, applied to the Euler x angle. In Unity positive x tilts forward
	/// down, so -88.5..10 allows nearly straight up but only 10 degrees below the mount plane.
	/// </summary>
	public float minimumY = -88.5f;
	public float maximumY = 10f;
	public float ViewSpeed = 1f;
	/// <summary>
	/// World-space aim goal: manual input and auto-aim write it, and the joint is snapped or
	/// slerped to it at the end of Tick.
	/// </summary>
	public Quaternion targetWorldRot;
	public Vector3 targetLocalRotEuler;
	private bool abyssProjDisplay;
	private float LastTransformUpdateTime;
	/// <summary>
	/// Accumulated yaw (X) and pitch (Y) used only by the non-smoothed mouse mode, wrapped to
	/// -180..180 and then clamped.
	/// </summary>
	private float rotationLocalX;
	private float rotationLocalY;
	private Quaternion lastRot;

	/// <summary>
	/// Base per-shot damage before LevelMultiplier and the ship's TurretDamageFactor are applied.
	/// </summary>
	public float m_Damage;
	protected bool UseShipVelocityWhenFiringProj = true;
	protected float m_KickbackForceMultiplier = 1f;
	protected float OnFire_CameraShakeAmt = 1f;
	/// <summary>
	/// Projectile launch speed; Update multiplies it by 0.7 once, so the default 2400 becomes 1680
	/// in play.
	/// </summary>
	protected float m_ProjSpeed = 2400f;
	
	/// <summary>
	/// Minimum seconds between master-side shots checked in CheckFire, on top of the charge
	/// requirement.
	/// </summary>
	protected float MinFireDelay = 0.5f;
	/// <summary>
	/// Fraction of the weapons-system health ratio requested as power while idle auto-aim is
	/// tracking.
	/// </summary>
	protected float AutoAimPowerUsageRequest = 0.5f;
	public float TrackerMissileReloadTime = 30f;
	/// <summary>
	/// Per-second rate for slerping the joint toward targetWorldRot when not under local manual
	/// control.
	/// </summary>
	protected float TurretRotationLerpSpeed = 10f;

	public PLTurretInstance TurretInstance;
	private float TurretLastIsFiringUpdatedTime;
	/// <summary>
	/// Raw per-frame look input (mouse plus stick); it also drives the movement-SFX flag in Tick.
	/// </summary>
	public float viewXLerp;
	public float viewYLerp;
	private bool HasSetupListener;

	/// <summary>
	/// Shake accumulates OnFire_CameraShakeAmt per shot and decays in Tick; the fastLerp fields are
	/// its jittered outputs for the camera.
	/// </summary>
	protected float CurrentCameraShake;
	public float fastLerpCameraShake;
	public Vector3 fastLerpCameraShakeRot;
	/// <summary>
	/// 0..1 charge; CheckFire needs more than 0.99, and Fire resets it to 0.
	/// </summary>
	public float ChargeAmount;
	/// <summary>
	/// Charge gained per second at full power input, cached each Tick so other code can read the
	/// last rate.
	/// </summary>
	protected float LastCalculated_ChargeAmountDeltaBeforePower;
	private Quaternion lastWorldRot;
	protected float CoolingRateModifier = 1f;
	/// <summary>
	/// Heat added per shot; also the headroom ShouldAIFire keeps free below its thresholds.
	/// </summary>
	protected float HeatGeneratedOnFire = 0.3f;
	protected bool AutoAimEnabled = true;
	protected bool IsMainTurret;
	private float LastSnapTurnTime;
	public Quaternion VRViewRotationOffset;
	protected float TurretRange = 3000f;
	private bool AppliedProjSpeedTweak;
	/// <summary>
	/// 0..1.1 heat; reaching 1.1 sets IsOverheated, which stays set until heat drops to 0.25 or
	/// below.
	/// </summary>
	public float Heat;
	public bool IsOverheated;
	/// <summary>
	/// Minimum dot product between the barrel and the target direction for auto-fire; 0.95 is about
	/// an 18 degree cone.
	/// </summary>
	protected float m_AutoAimMinDotPrd = 0.95f;
	protected PLSpaceTarget Targeted_SpaceTarget;
	/// <summary>
	/// Smoothed estimate of the joint's angular velocity as Euler degrees per second, updated in
	/// Update.
	/// </summary>
	public Quaternion RotDiffAvg;

	private bool TurretMovementSFXIsPlaying;

	/// <summary>
	/// Shots per trigger; InnerCheckFire fires the first and schedules the rest m_BurstShotTiming
	/// seconds apart.
	/// </summary>
	protected int m_BurstShotCount = 1;
	protected float m_BurstShotTiming = 0.5f;

	protected string FireTurretSoundSFX = "";

	Quaternion LastShipRotLocal;
	/// <summary>
	/// Rotation since last LateUpdate, in the frame of the current rotation (Inverse(current) *
	/// last); the turret version does the same for the mount.
	/// </summary>
	public Quaternion RotShipDeltaLocal;
	
	Quaternion LastTurretRotLocal;
	public Quaternion RotTurretDeltaLocal;

	public PLShipInfoBase TargetedMissileLockShip;
	public PLTrackerMissile TargetedMissileLockShipMissle;
	/// <summary>
	/// Missile lock progress; a missile launches once it exceeds 1 while the fire button is held.
	/// </summary>
	public float LockedOnAmount;
	public float LastAttemptFireMissileTime;
	/// <summary>
	/// Starts at float.MinValue so the first reload check (time since last fire &gt; reload time)
	/// passes at once.
	/// </summary>
	public float LastFireMissileTime = float.MinValue;

    Transform LastTargetedTransform_ForRotationSpeed;
    float LastTargetedTransformChangedTime;

    protected bool AutoAim_CanTargetMissiles;
    protected bool CanHitMissiles;
    protected bool HasTrackingMissileCapability;
    protected bool ProcessedInput_FireTrackingMissileHeldDown;
    /// <summary>
    /// Set by Tick for one tick when the missile button is tapped and released within about 0.15 s;
    /// UpdateQuickShowVisuals treats it as a pulse-laser shot.
    /// </summary>
    protected bool ProcessedInput_FirePulseLaserFrame;
    protected float ProcessedInput_FirePulseLaserDownTime;
    GameObject QuickShow_Beam;
    Material QuickShow_BeamMat;
    /// <summary>
    /// Current visual and swarm-check length of the pulse beam; set from the last sphere-cast hit,
    /// or to 20000 when the beam passes through.
    /// </summary>
    float PulseLaserDist = 20000f;
    bool PulseLaser_IsBeamActive;
    float PulseLaser_LastDamageCheckTime;
    /// <summary>
    /// Damage ticks per second while the beam is held; 3 means at most one tick every 0.333 s.
    /// </summary>
    float PulseLaser_DamageChecksPerSecond = 3f;
    int PulseLaser_BeamTickCount;
    protected bool HasPulseLaser;
    int PulseLaser_laserTurretExplosionID;
    /// <summary>
    /// Scale factors applied to the beam cylinder's width (x, z) and length (y).
    /// </summary>
    float m_PulseLaser_xzScale = 0.1f;
    float m_PulseLaser_yScale = 1f;
    float PulseLaser_BeamVisualShowStartTime;


    /// <summary>
    /// Unique IDs of every space target this turret has aimed at; Tick only adds to it.
    /// </summary>
    public List<int> SpaceTargetIDsTargeted = new List<int>();    

	/// <summary>
	/// Builds a named turret with a given base damage in the regular turret slot.
	/// </summary>
	public PLTurret(string inName, string inDesc, float inDamage) : base(inName, inDesc, ESlotType.E_COMP_TURRET)
	{
		this.m_Damage = inDamage;
	}

    public bool GetHasTrackingMissileCapability()
    {
        return HasTrackingMissileCapability;
    }

    public PLTurret(ESlotType inSlotType) : base(inSlotType)
	{
		
	}

	/// <summary>
	/// Text shown on the "Dmg Type" stat line.
	/// </summary>
	protected virtual string GetDamageTypeString()
    {
		return "PHYSICAL";
    }

	/// <summary>
	/// Placeholder turret: name and description "-", 180 base damage, full power request, weapons
	/// icon.
	/// </summary>
	public PLTurret() : base(ESlotType.E_COMP_TURRET)
	{
		Name = "-";
		Desc = "-";
		m_Damage = 180f;
		SubType = 0;
		m_RequestPowerUsage_Percent = 1f;
		m_IconTexture = (Texture2D)Resources.Load("Icons/10_Weapons");
	}

    /// <summary>
    /// Caches the model's child lights so Tick can toggle them each frame without searching again.
    /// </summary>
    protected virtual void OnTurretInstanceCreated()
    {
        this.TurretInstance.TurretLights = this.TurretInstance.gameObject.GetComponentsInChildren<Light>();
    }

	/// <summary>
	/// Aims at a point 100000 units along the VR centre-eye forward, converts that into the mount's
	/// local space, and wraps and clamps it like the VR branch of Tick. Unity reports eulerAngles
	/// in 0..360, so values above 180 become negative, e.g. pitch 350 becomes -10. A local pitch of
	/// 30 is clamped to 10, and roll is forced to 0. The result is written to both targetWorldRot
	/// and the joint.
	/// </summary>
	public virtual void LockTurretToCameraSys()
	{
		Vector3 targetPoint = PLCameraSystem.GetCenterEyeAnchor().position + PLCameraSystem.GetCenterEyeAnchor().forward * 100000f;
		this.targetWorldRot = Quaternion.LookRotation((targetPoint - this.TurretInstance.FiringLoc.position).normalized);
		Quaternion localRot = Quaternion.Inverse(this.TurretInstance.RefJoint.parent.transform.rotation) * this.targetWorldRot;
		Vector3 eulerAngles = localRot.eulerAngles;
		if (eulerAngles.y < -180f)
		{
			eulerAngles.y += 360f;
		}
		if (eulerAngles.x < -180f)
		{
			eulerAngles.x += 360f;
		}
		if (eulerAngles.y > 180f)
		{
			eulerAngles.y -= 360f;
		}
		if (eulerAngles.x > 180f)
		{
			eulerAngles.x -= 360f;
		}
		eulerAngles.x = Mathf.Clamp(eulerAngles.x, this.minimumY, this.maximumY);
		eulerAngles.y = Mathf.Clamp(eulerAngles.y, this.minimumX, this.maximumX);
		eulerAngles.z = 0f;
		localRot = Quaternion.Euler(eulerAngles);
		this.targetWorldRot = this.TurretInstance.RefJoint.parent.transform.rotation * localRot;
		this.TurretInstance.RefJoint.rotation = this.targetWorldRot;
	}
	
	/// <summary>
	/// Resolves the controlling player through the ship's per-turret controller table; can be null
	/// when nobody controls it.
	/// </summary>
	public PLPlayer GetCurrentOperator()
	{
		return PLServer.Instance.GetPlayerFromPlayerID(this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID));
	}

    public override void Update()
    {
        base.Update();

        if (this.TurretInstance != null)
        {
            // Rotation between last frame and this one; dividing its Euler angles by unscaled
            // frame time gives degrees per second, and the Slerp at deltaTime * 8 smooths spikes.
            Quaternion deltaRot = lastRot * Quaternion.Inverse(this.TurretInstance.RefJoint.rotation);
            this.RotDiffAvg = Quaternion.Slerp(this.RotDiffAvg, Quaternion.Euler(deltaRot.eulerAngles / Time.unscaledDeltaTime), Time.deltaTime * 8f);
            lastRot = this.TurretInstance.RefJoint.rotation;

            // Registers the turret object with the audio system once, the first time an instance
            // exists.
            if (!HasSetupListener)
            {
                HasSetupListener = true;
                PLMusic.RegisterAkGameObjForExternalSpaceListener(this.TurretInstance.gameObject);
            }
        }

		// Regular equipped turrets use conduit 10 + TurretID (turret 2 → 12); subtype 7 shares
		// conduit 10.
		if (this.SlotType == ESlotType.E_COMP_TURRET && this.IsEquipped && this.TurretID != -1)
        {
			this.SysInstConduit = 10 + this.TurretID;
            if (this.SubType == 7)
            {
				this.SysInstConduit = 10;
            }
		}

        // One-time scaling applied on the first Update, after subclass constructors have set
        // m_ProjSpeed; values assigned later through ProjSpeed are not scaled again.
        if (!AppliedProjSpeedTweak)
        {
            AppliedProjSpeedTweak = true;
            m_ProjSpeed *= 0.7f;
        }
	}

    /// <summary>
    /// Wraps the Euler angles into about -180..180 using 359.99 rather than 360, so 350 becomes
    /// -9.99. It then clamps pitch (x) to minimumY..maximumY and yaw (y) to minimumX..maximumX and
    /// zeroes roll. Auto-aim uses it before rebuilding a local rotation.
    /// </summary>
    private Vector3 ClampTurretLocalRotEulerAngles(Vector3 localRotEuler)
    {
        if (localRotEuler.y < -180f)
        {
            localRotEuler.y += 359.99f;
        }
        if (localRotEuler.x < -180f)
        {
            localRotEuler.x += 359.99f;
        }
        if (localRotEuler.y > 180f)
        {
            localRotEuler.y -= 359.99f;
        }
        if (localRotEuler.x > 180f)
        {
            localRotEuler.x -= 359.99f;
        }
        localRotEuler.x = Mathf.Clamp(localRotEuler.x, this.minimumY, this.maximumY);
        localRotEuler.y = Mathf.Clamp(localRotEuler.y, this.minimumX, this.maximumX);
        localRotEuler.z = 0f;
        return localRotEuler;
    }

    /// <summary>
    /// Falls back to identity when the ship or its exterior is missing, so LateUpdate can still
    /// compute a delta.
    /// </summary>
    private Quaternion GetShipRot()
    {
        if (ShipStats.Ship != null && ShipStats.Ship.Exterior != null)
        {
            return ShipStats.Ship.Exterior.transform.rotation;
        }
        return Quaternion.identity;
    }

    private Quaternion GetTurretRot()
    {
        if(this.TurretInstance != null)
        {
            return this.TurretInstance.RefJoint.parent.rotation;
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// Both deltas compare this frame's rotation with the one stored last LateUpdate, so each holds
    /// one frame of motion. The stored value is updated right after it is used.
    /// </summary>
    public override void LateUpdate()
    {
        RotShipDeltaLocal = Quaternion.Inverse(GetShipRot()) * LastShipRotLocal;
        LastShipRotLocal = GetShipRot();

        RotTurretDeltaLocal = Quaternion.Inverse(GetTurretRot()) * LastTurretRotLocal;
        LastTurretRotLocal = GetTurretRot();

        base.LateUpdate();
    }

    public virtual bool ApplyCameraOffset()
    {
        return false;
    }

    /// <summary>
    /// When direction is more than maxAngle degrees from center, it normalises both vectors and
    /// scales their difference by maxAngle / angle before adding it back to center. For example, a
    /// 120 degree offset with maxAngle 90 has its difference shrunk by 0.75. Smaller angles return
    /// the direction untouched, including its length.
    /// </summary>
    private Vector3 ClampVector(Vector3 direction, Vector3 center, float maxAngle)
    {
        float num = Vector3.Angle(center, direction);
        if (num > maxAngle)
        {
            direction.Normalize();
            center.Normalize();
            return (direction - center) / num * maxAngle + center;
        }
        return direction;
    }

    /// <summary>
    /// Tests the beam segment, from 5 units ahead of the firing point out to laserDist, against
    /// every swarm collider sphere on every ship. It returns the collider with the nearest
    /// intersection, comparing squared distance from the firing point, and writes that point to
    /// hitLoc. numHit counts colliders crossed, not intersection points, so 3 colliders with 2
    /// crossings each give 3. With no hit it returns null with zero outputs.
    /// </summary>
    public static PLSwarmCollider GetHitSwarmCollider(float laserDist, out Vector3 hitLoc, out int numHit, PLTurretInstance TurretInstance)
    {
        PLSwarmCollider bestHit = null;
        Vector3 bestHitLocation = Vector3.zero;
        float bestHitDist = float.MaxValue;

        int numHit_inner = 0;
        foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
        {
            if (ship != null)
            {
                foreach (PLSwarmCollider swarmCol in ship.OptionalSwarmColliders)
                {
                    Vector3[] swarmIntersections = PLSwarmCollider.FindLineSphereIntersections(TurretInstance.FiringLoc.transform.position + TurretInstance.FiringLoc.transform.forward * 5f,
                        TurretInstance.FiringLoc.transform.position + TurretInstance.FiringLoc.transform.forward * laserDist, swarmCol.transform.position, swarmCol.ColliderRadius);

                    bool hitThisSwarmCollider = false;
                    foreach (Vector3 hit in swarmIntersections)
                    {
                        hitThisSwarmCollider = true;
                        float distToIntersection = Vector3.SqrMagnitude(TurretInstance.FiringLoc.transform.position - hit);
                        if (distToIntersection < bestHitDist)
                        {
                            bestHit = swarmCol;
                            bestHitDist = distToIntersection;
                            bestHitLocation = hit;
                        }
                    }

                    if(hitThisSwarmCollider)
                    {
                        numHit_inner++;
                    }
                }
            }
        }

        if (bestHit != null)
        {
            hitLoc = bestHitLocation;
            numHit = numHit_inner;
            return bestHit;
        }
        hitLoc = Vector3.zero;
        numHit = 0;
        return null;
    }

    public bool AbyssProjDisplay
	{
		get
		{
			return this.abyssProjDisplay;
		}
		set
		{
			this.abyssProjDisplay = value;
		}
	}

	public float ProjSpeed
	{
		get 
		{
			return this.m_ProjSpeed;
		}
		set
		{
			this.m_ProjSpeed = value;
		}
	}

    public bool GetHasPulseLaser()
    {
        return HasPulseLaser;
    }

    /// <summary>
    /// Handles the pulse beam each time it is called: works out whether the beam fires this call,
    /// then runs one damage tick by sphere-casting from the barrel. The first matching hit type is
    /// processed, then swarm colliders along the beam length. Manual input counts a button press or
    /// a missile-button tap; bots and AI ships on the master client decide from aim, heat and
    /// cloak. Each tick raises Heat by 0.2 and sends Turret_QuickBeam to all peers.
    /// </summary>
    void UpdateQuickShowVisuals(PLSpaceTarget targtedSpaceTarget = null, PLMissle targetedMissle = null, bool shouldFire = false)
    {
        if (this.TurretInstance != null)
        {
            float damage = 60f;
            int numTargets = 0;
            // Cleared every call so a held input or AI decision must re-establish the beam each
            // time; nothing carries over.
            PulseLaser_IsBeamActive = false; // It'll get set to true again soon if it should be active.

            bool pulseFireBegindThisFrame = false;

            if (ControlEnabled && HasPulseLaser && !PLStandaloneInputModule.MouseCursorInFreeMode && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive)
            {
                pulseFireBegindThisFrame = ProcessedInput_FirePulseLaserFrame || PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.fire_pulse_laser);
            }
            if(pulseFireBegindThisFrame)
            {
                PulseLaser_IsBeamActive = true;
            }

            PLPlayer playerController = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
            if (PhotonNetwork.isMasterClient)
            {
                // Only the master client decides for bot operators and AI ships, and its result
                // overrides any local input value above.
                if(playerController != null && playerController.IsBot || ShipStats.Ship.AIControlled)
                {
                    if (HasPulseLaser)
                    {
                        if (Targeted_SpaceTarget != null)
                        {
                            PulseLaser_IsBeamActive = AutoAimShouldFireUpon(Targeted_SpaceTarget);
                        }
                        else if (targetedMissle != null)
                        {
                            Vector3 toTarget = (targetedMissle.transform.position - TurretInstance.FiringLoc.transform.position).normalized;
                            Vector3 forward = TurretInstance.FiringLoc.transform.forward;
                            // Missiles need dot > 0.995 (about 5.7 degrees), tighter than the
                            // normal auto-aim cone.
                            PulseLaser_IsBeamActive = Vector3.Dot(toTarget, forward) > Mathf.Max(0.995f, this.m_AutoAimMinDotPrd);
                        }
                        else
                        {
                            PulseLaser_IsBeamActive = false;
                        }
                        
                        PulseLaser_IsBeamActive &= IsCurrentlyAbleToFire();
                        // ShouldAIFire is passed operatedByBot = true here. With the 0.5 offset
                        // and 0.2 heat, a ship target passes only while Heat < 0.3 (Heat + 0.5 <
                        // 0.8); with the -0.15 offset for missiles the limit is Heat < 0.95.
                        PulseLaser_IsBeamActive &= ShouldAIFire(true, targetedMissle != null ? -0.15f : 0.5f, 0.2f);
                        PulseLaser_IsBeamActive &= !ShipStats.Ship.GetIsCloakingSystemActive();
                    }
                }
            }

            // `|` binds tighter than `&&`, so this reads beam active AND instance AND not
            // overheated AND (interval elapsed | fire began this frame). A fresh press bypasses
            // only the 1/3 s throttle. At 0.2 heat per tick and 3 ticks a second, a held beam adds
            // 0.6 heat per second and overheats in about two seconds before cooling.
            if (PulseLaser_IsBeamActive && this.TurretInstance != null && !IsOverheated && ((Time.time - PulseLaser_LastDamageCheckTime) > (1f / PulseLaser_DamageChecksPerSecond)) | pulseFireBegindThisFrame)
            {
                PulseLaser_BeamTickCount++;
                PulseLaser_LastDamageCheckTime = Time.time;
                PLServer.Instance.photonView.RPC("Turret_QuickBeam", PhotonTargets.All, new object[] {ShipStats.Ship.ShipID, NetID});
                this.Heat += 0.2f;

                // 60 base damage scaled by component level and the ship's turret damage factor.
                float turretDamage = damage * LevelMultiplier(0.15f, 1f) * ShipStats.TurretDamageFactor;
                Ray ray2 = new Ray(this.TurretInstance.FiringLoc.position, this.TurretInstance.FiringLoc.forward);
                RaycastHit hit;
                // The own hull is moved to layer 31, which this mask does not include, so the cast
                // cannot hit the firing ship; the original layer is restored after the try block.
                int layerMask = 524288 + 1;
                int ColDis = 0;
                if (ShipStats.Ship.GetExteriorMeshCollider() != null)
                {
                    ColDis = ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer;
                    ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer = 31;
                }
                
                float fMaxLaserDist = 20000f;

                try
                {
                    if (Physics.SphereCast(ray2, 3f, out hit, fMaxLaserDist, layerMask))
                    {
                        PLShipInfoBase hitShip = null;
                        PLDamageableSpaceObject_Collider hitDSO = null;
                        if (hit.collider != null)
                        {
                            hitShip = hit.collider.GetComponentInParent<PLShipInfoBase>();
                            hitDSO = hit.collider.GetComponent<PLDamageableSpaceObject_Collider>();
                        }
                        bool hitReflectiveLayer = false;
                        // A cast that lands on a ship's outer collider but misses its virtual hull
                        // mesh, while the collision shield is down, is treated as passing through.
                        // The ship is dropped and the beam is drawn full length.
                        if(hitShip != null && hitShip.Hull_Virtual_MeshCollider != null && !hitShip.CollisionShieldShouldBeActive() && !hitShip.Hull_Virtual_MeshCollider.Raycast(ray2, out _, fMaxLaserDist))
                        {
                            hitReflectiveLayer = true;
                            hitShip = null;
                        }

                        PLProximityMine hitMine = null;
                        if(hitShip == null)
                        {
                            hitMine = hit.collider.GetComponentInParent<PLProximityMine>();
                        }

                        if(hit.collider.gameObject.name.StartsWith("MatrixPoint"))
                        {
                            PLMatrixPoint matrix = hit.collider.GetComponent<PLMatrixPoint>();
                            if (matrix != null && matrix.IsActiveAndBlocking())
                            {
                                matrix.OnHit(ShipStats.Ship);
                            }
                        }

                        PLSpaceTarget hitTarget = null;
                        if (hit.transform != null)
                        {
                            hitTarget = hit.transform.GetComponentInParent<PLSpaceTarget>();
                        }

                        // Only the first matching case gets the hit, in order: damageable object,
                        // proximity mine, another ship, other space target, enemy projectile, then
                        // plain scenery, which shows an explosion locally and on other clients.
                        if (hitDSO != null)
                        {
                            hitDSO.MyDSO.TakeDamage_Location(turretDamage, hit.point, hit.normal);
                        }
                        else if(hitMine != null)
                        {
                            PLServer.Instance.photonView.RPC("ProximityMineExplode", PhotonTargets.All, new object[] { hitMine.EncounterNetID});
                        }
                        else if (hitShip != null)
                        {
                            if (hitShip != ShipStats.Ship)
                            {
                                float randomValue = UnityEngine.Random.Range(0f, 1f);
                                PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[] { hitShip.ShipID, turretDamage, false, 4, randomValue, -1, ShipStats.Ship.ShipID, TurretID });
                                PLServer.Instance.photonView.RPC("LaserTurretExplosion", PhotonTargets.All, new object[] { hit.point, hitShip.ShipID, PulseLaser_laserTurretExplosionID });
                            }
                        }
                        else if(hitTarget != null)
                        {
                            if(hitTarget != ShipStats.Ship)
                            {
                                float randomValue = UnityEngine.Random.Range(0f, 1f);
                                PLServer.Instance.photonView.RPC("ClientSpaceTargetTakeDamage", PhotonTargets.All, new object[] { hitTarget.SpaceTargetID, turretDamage });
                                PLServer.Instance.photonView.RPC("LaserTurretExplosion", PhotonTargets.All, new object[] { hit.point, -1, PulseLaser_laserTurretExplosionID });
                            }
                        }
                        else if(hit.collider != null && hit.collider.CompareTag("Projectile"))
                        {
                            PLProjectile projComp = hit.collider.gameObject.GetComponent<PLProjectile>();
                            // Only projectiles that lasers can detonate and that belong to another
                            // ship take damage; any projectile hit still lets the beam show full
                            // length.
                            if (projComp != null && projComp.LaserCanCauseExplosion && projComp.OwnerShipID != -1 && projComp.OwnerShipID != this.ShipStats.Ship.ShipID)
                            {
                                projComp.TakeDamage(turretDamage, hit.point, hit.normal, GetCurrentOperator());
                            }
                            hitReflectiveLayer = true;
                        }
                        else if(!hitReflectiveLayer)
                        {
                            PLServer.Instance.photonView.RPC("LaserTurretExplosion", PhotonTargets.Others, new object[] { hit.point, -1, PulseLaser_laserTurretExplosionID });
                            PLServer.Instance.LaserTurretExplosion(hit.point, -1, PulseLaser_laserTurretExplosionID);
                        }

                        if(!hitReflectiveLayer)
                        {
                            PulseLaserDist = (hit.point - TurretInstance.FiringLoc.transform.position).magnitude;
                        }
                        else
                        {
                            PulseLaserDist = fMaxLaserDist;
                        }
                    }

                    // Swarm colliders.

                    int numHit;
                    Vector3 firstHitLocation;
                    // Uses the beam length just set by the cast (or the previous length if nothing
                    // was hit), so swarm colliders behind the first solid hit are skipped. Damage
                    // is multiplied by the number of swarm colliders crossed.
                    PLSwarmCollider firstSwarmColliderHit = GetHitSwarmCollider(PulseLaserDist, out firstHitLocation, out numHit, TurretInstance);
                    if (firstSwarmColliderHit != null)
                    {
                        float randomValue = UnityEngine.Random.Range(0f, 1f);
                        firstSwarmColliderHit.MyShipInfo.HandleSwarmColliderHitVisuals(firstSwarmColliderHit, firstHitLocation);
                        // Non-master clients forward the hit to the master, and every client also
                        // applies it locally through the same server method.
                        if (!PhotonNetwork.isMasterClient)
                        {
                            PLServer.Instance.photonView.RPC("LaserTurretDamage", PhotonTargets.MasterClient, new object[] { firstSwarmColliderHit.MyShipInfo.SpaceTargetID, this.ShipStats.Ship.ShipID, turretDamage * numHit, randomValue, firstHitLocation, this.TurretID, numTargets, PulseLaser_BeamTickCount, TurretID });
                        }
                        PLServer.Instance.LaserTurretDamage(firstSwarmColliderHit.MyShipInfo.SpaceTargetID, this.ShipStats.Ship.ShipID, turretDamage * numHit, randomValue, firstHitLocation, this.TurretID, numTargets, PulseLaser_BeamTickCount, TurretID);
                    }
                }
                catch
                {
                }
                if (ShipStats.Ship.GetExteriorMeshCollider() != null)
                {
                    ShipStats.Ship.GetExteriorMeshCollider().gameObject.layer = ColDis;
                }
            }
        }
    }

    /// <summary>
    /// Marks the start time read by Tick, which keeps the beam cylinder visible for 0.18 s
    /// afterwards.
    /// </summary>
    public void ShowQuickBeam()
    {
        PulseLaser_BeamVisualShowStartTime = Time.time; // This is the clientside version.
    }
	
	/// <summary>
	/// Charge per second at full power: 1 / FireDelay * boost * 2.65. With FireDelay 1.5 and boost
	/// 1 that is about 1.767, so 0 to 1 takes about 0.57 s.
	/// </summary>
	protected virtual float Calculate_ChargeAmountDeltaBeforePower(float chargeAmtBoost)
    {
		return 1f / FireDelay * chargeAmtBoost *2.65f;
    }

	/// <summary>
	/// Per-frame driver, in order: heat and overheat, beam visuals, lazy model creation, control
	/// ownership, camera shake, missile launcher hotkeys, charge, power request, missile tap
	/// detection and lock-on, view speed and lights, render layer, aiming (manual or auto), target
	/// bookkeeping, joint rotation, and finally CheckFire. Preview stats and missing input or
	/// encounter managers stop it early.
	/// </summary>
	public override void Tick()
	{
		if (PLEncounterManager.Instance == null || PLInput.Instance == null)
		{
			return;
		}

		base.Tick();
		if (this.ShipStats == null || this.ShipStats.isPreview)
		{
			return;
		}

		// Cooling multiplier: doubled at full charge, raised by the reactor pump state (+50% per
		// unit), the ship's turret cooling factor, and two talents at +5% per rank. For example,
		// full charge, pump 1 and no talents give 2 * 1.5 = 3.
		float fCoolingBuffs = 1f;
        if (this.ChargeAmount >= 1f)
        {
            fCoolingBuffs *= 2f;
        }
        if (this.ShipStats != null && this.ShipStats.Ship != null)
        {
			fCoolingBuffs *= 1f + this.ShipStats.Ship.ReactorCoolingPumpState * 0.5f;
			fCoolingBuffs *= (float)this.ShipStats.TurretCoolingSpeedFactor;
			PLPlayer engLeader = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4, ShipStats.Ship);
			if (engLeader != null)
			{
				fCoolingBuffs *= 1f + (int)engLeader.Talents[61] * 0.05f;
			}
			
			PLPlayer weaponsOfficer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(3);
			if (weaponsOfficer != null)
			{
				fCoolingBuffs *= 1f + (int)weaponsOfficer.Talents[62] * 0.05f;
			}
		}
		// Hysteresis: overheating starts at 1.1 and clears only at 0.25 or below, so a turret
		// cannot fire again right after crossing the cap.
		if (this.Heat >= 1.1f && !this.IsOverheated)
		{
			this.IsOverheated = true;
			if (this.SubType == 15) //Bio Hazard Turret
			{
				PLMusic.PostEvent("play_ship_generic_external_weapon_biohazard_overheat", this.TurretInstance.gameObject);
			}
			else
			{
				PLMusic.PostEvent("play_ship_generic_external_weapon_flamelance_overheat", this.TurretInstance.gameObject);
			}
		}
		if (this.Heat <= 0.25f)
        {
			this.IsOverheated = false;
        }
        // While overheated an extra 0.05 per second is removed. With power input 1 and cooling 1,
        // the total is 0.1075 per second, so 1.1 to 0.25 takes about 7.9 s.
        if (this.IsOverheated)
        {
			this.Heat -= Time.deltaTime * 0.05f;
        }
		this.Heat -= Time.deltaTime * 0.0575f * GetPowerPercentInput() * fCoolingBuffs * CoolingRateModifier;
		this.Heat = Mathf.Clamp(this.Heat, 0f, 1.1f);
		
		if(this.TurretInstance != null)
        {
            if (ControlEnabled && Mathf.Abs(this.viewXLerp) + Mathf.Abs(this.viewYLerp) > 0.05f)
            {
                if (!this.TurretMovementSFXIsPlaying)
                {
					this.TurretMovementSFXIsPlaying = true;
                }
				
            }
            else
            {
                if(this.TurretMovementSFXIsPlaying)
                {
					this.TurretMovementSFXIsPlaying = false;
                }
            }


            // The beam is a shadowless Unity cylinder with no collider, created once under the
            // turret joint and rotated -90 degrees on x so its long axis points along the barrel.
            if(QuickShow_Beam == null)
            {
                QuickShow_Beam = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                QuickShow_Beam.layer = TurretInstance.gameObject.layer;
                QuickShow_Beam.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.Off;
                GameObject.Destroy(QuickShow_Beam.GetComponent<Collider>());
                QuickShow_Beam.SetActive(false);
                QuickShow_Beam.transform.SetParent(this.TurretInstance.RefJoint, false);
                QuickShow_Beam.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
                QuickShow_BeamMat = PLGlobal.Instance.QuickShotLaserMat;
                QuickShow_Beam.GetComponent<Renderer>().material = QuickShow_BeamMat;
            }

            // Visible for 0.18 s after the last ShowQuickBeam call.
            bool beamActive = Time.time - PulseLaser_BeamVisualShowStartTime < 0.18f;
            if(beamActive)
            {
                Vector3 localOffsetFromCam = Vector3.right - Vector3.up * 0.15f;
                // Starts from a point just right of and below the turret camera, divided by the
                // model's lossy scale so world units stay correct under scaled parents. It is then
                // pushed half the beam length forward.
                Vector3 camPos = TurretInstance.MyCameraTransform.TransformPoint((localOffsetFromCam * (1f / this.TurretInstance.transform.lossyScale.x)) * 0.15f);

                QuickShow_Beam.transform.position = camPos;
                QuickShow_Beam.transform.localPosition += new Vector3(0f, 0f, PulseLaserDist * 0.5f) * (1f / this.TurretInstance.transform.lossyScale.x);
                
                float startWidth = 0.18f;
                float growWidth = 0.05f;
                // Width pulses between 0.18 and 0.23 at a fast sine rate. The default cylinder is
                // 2 units tall, so a y scale of half the distance spans the full PulseLaserDist;
                // the xz factor 0.1 thins it.
                float beamPulse = Mathf.Abs(Mathf.Sin((Time.time * 25f) % Mathf.PI * 2f));
                Vector3 targetScale = new Vector3(startWidth + growWidth * beamPulse, PulseLaserDist * 0.5f, startWidth + growWidth * beamPulse) * (1f / this.TurretInstance.transform.lossyScale.x);
                QuickShow_Beam.transform.localScale = new Vector3(targetScale.x * m_PulseLaser_xzScale, targetScale.y * m_PulseLaser_yScale, targetScale.z * m_PulseLaser_xzScale);
            }

            // Sound start and stop and the cloak break happen only on visibility changes, not
            // every frame.
            if(QuickShow_Beam.activeSelf != beamActive)
            {
                if(QuickShow_Beam.activeSelf && !beamActive)
                {
                    PLMusic.PostEvent("stop_ship_generic_external_weapon_laser_projectile", TurretInstance.gameObject);
                }
                else if(!QuickShow_Beam.activeSelf && beamActive)
                {
                    PLMusic.PostEvent("play_ship_generic_external_weapon_laser_projectile", TurretInstance.gameObject);
                }

                
                // Showing the beam drops the cloak, unless the cloak was switched on within the
                // last 3 seconds.
                if(beamActive && Time.time - ShipStats.Ship.LastCloakingSystemActivatedTime > 3f)
                {
                    ShipStats.Ship.SetIsCloakingSystemActive(false);
                }

                QuickShow_Beam.SetActive(beamActive);
            }
        }
        
		
		// The model is created only once a turret or auto-turret ID exists. Auto and regular IDs
		// index their mount arrays with ID - 1, and the main turret uses the main mount; a regular
		// ID beyond the array length leaves the model unparented.
		if (this.TurretInstance == null && this.ActualSlotType == this.VisualSlotType)
        {
            if (TurretID != -1 || AutoTurretID != -1)
            {
                this.TurretInstance = (UnityEngine.Object.Instantiate((GameObject)Resources.Load(GetTurretPrefabPath(), typeof(GameObject))) as GameObject).GetComponent<PLTurretInstance>();
                if (this.SlotType == ESlotType.E_COMP_AUTO_TURRET && this.AutoTurretID != -1)
                {
                    this.TurretInstance.transform.parent = this.ShipStats.Ship.AutoTurretPoints[this.AutoTurretID - 1].transform;
                    this.TurretInstance.transform.localPosition = Vector3.zero;
                    this.TurretInstance.transform.localRotation = Quaternion.identity;
                    this.TurretInstance.MyTurret = this;
                }
                else if (!IsMainTurret && this.TurretID != -1)
                {
                    if (this.ShipStats.Ship.RegularTurretPoints.Length > this.TurretID - 1)
                    {
                        this.TurretInstance.transform.parent = this.ShipStats.Ship.RegularTurretPoints[this.TurretID - 1].transform;
                        this.TurretInstance.transform.localPosition = Vector3.zero;
                        this.TurretInstance.transform.localRotation = Quaternion.identity;
                        this.TurretInstance.MyTurret = this;
                    }
                }
                else if (this.TurretID != -1)
                {
                    this.TurretInstance.transform.parent = this.ShipStats.Ship.MainTurretPoint.transform;
                    this.TurretInstance.transform.localPosition = Vector3.zero;
                    this.TurretInstance.transform.localRotation = Quaternion.identity;
                    this.TurretInstance.MyTurret = this;
                }

                if(ShipStats.Ship.ShouldResetTurretsToLocalScale)
                {
                    this.TurretInstance.transform.localScale = Vector3.one;
                }

                OnTurretInstanceCreated();
            }
        }
        if (PLNetworkManager.Instance == null || PLNetworkManager.Instance.MyLocalPawn == null)
        {
            this.ControlEnabled = false;
        }

        // Control belongs to the local player only when the ship's controller table lists them for
        // this TurretID; auto turrets are never manually controlled.
        if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET && (int)ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID) == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			this.ControlEnabled = true;
		}
		else
		{
			this.ControlEnabled = false;
		}
		if (this.ControlEnabled)
		{
			PLGlobal.Instance.SetBottomInfo(this.Name, Mathf.RoundToInt(this.ChargeAmount * 100f) + "%" + this.GetInfoString(), "", "");
		}
		// Shake decays toward 0 at 4x frame time. The jitter follow rate is the shake * 3 clamped
		// to 2..8, so strong shake follows its random targets faster.
		this.CurrentCameraShake = Mathf.Lerp(this.CurrentCameraShake, 0f, Time.deltaTime * 4f);
		float t = Mathf.Clamp(this.CurrentCameraShake * 3f, 2f, 8f);
		this.fastLerpCameraShakeRot = Vector3.Lerp(this.fastLerpCameraShakeRot, UnityEngine.Random.onUnitSphere, Time.deltaTime * t);
		this.fastLerpCameraShake = Mathf.Lerp(this.fastLerpCameraShake, UnityEngine.Random.Range(-0.2f, 0.2f) * this.CurrentCameraShake, Time.deltaTime * t);

		PLPlayer playerController = null;
		// Charge boost starts at the ship's turret charge factor and adds 5% per rank of the
		// operator's talent 15.
		float fPlayerChargeBuff = ShipStats.TurretChargeFactor;
		if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
		{
			if (this.ShipStats.Ship != null && PLServer.Instance != null)
			{
				playerController = PLServer.Instance.GetPlayerFromPlayerID(this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID));
				if (playerController != null)
				{
					fPlayerChargeBuff += (int)playerController.Talents[15] * 0.05f;
				}
			}
		}
        // Only the local controller's held keys choose the launcher index (0..2) and the target
        // system (0..3). Changes are applied locally and sent to other peers.
        if(GetHasTrackingMissileCapability() && playerController == PLNetworkManager.Instance.LocalPlayer)
        {
            int targetMissleLauncherIndex = -1;
            if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_missle_launcher_1))
            {
                targetMissleLauncherIndex = 0;
            }
            else if(PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_missle_launcher_2))
            {
                targetMissleLauncherIndex = 1;
            }
            else if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_missle_launcher_3))
            {
                targetMissleLauncherIndex = 2;
            }
            int targetSystemIndex = -1;
            if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_target_missle_dest_1))
            {
                targetSystemIndex = 0;
            }
            else if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_target_missle_dest_2))
            {
                targetSystemIndex = 1;
            }
            else if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_target_missle_dest_3))
            {
                targetSystemIndex = 2;
            }
            else if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.switch_target_missle_dest_4))
            {
                targetSystemIndex = 3;
            }

            if (targetSystemIndex != -1 && ShipStats.Ship.SelectedMissileLauncher != null && ShipStats.Ship.SelectedMissileLauncher.TargetedSystemID != targetSystemIndex)
            {
                ShipStats.Ship.SelectedMissileLauncher.TargetedSystemID = targetSystemIndex;
                PLServer.Instance.photonView.RPC("SetShipMissileLauncherTarget", PhotonTargets.Others, new object[] { ShipStats.Ship.ShipID, ShipStats.Ship.SelectedMissileLauncher.NetID, targetSystemIndex });
            }

            if (targetMissleLauncherIndex != -1)
            {
                List<PLShipComponent> missleLaunchers = ShipStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE);
                if (missleLaunchers.Count > targetMissleLauncherIndex)
                {
                    PLTrackerMissile newTargetedMissile = missleLaunchers[targetMissleLauncherIndex] as PLTrackerMissile;
                    if (ShipStats.Ship.SelectedMissileLauncher != newTargetedMissile)
                    {
                        ShipStats.Ship.SelectedMissileLauncher = newTargetedMissile;
                        PLServer.Instance.photonView.RPC("SetShipMissileLauncher", PhotonTargets.Others, new object[] { ShipStats.Ship.ShipID, ShipStats.Ship.SelectedMissileLauncher.NetID });
                    }
                }
            }
        }

        // Charge gained this frame is power input * rate * frame time, kept within 0..1.
        LastCalculated_ChargeAmountDeltaBeforePower = this.Calculate_ChargeAmountDeltaBeforePower(fPlayerChargeBuff);
        this.ChargeAmount += GetPowerPercentInput() * LastCalculated_ChargeAmountDeltaBeforePower * Time.deltaTime;
		this.ChargeAmount = Mathf.Clamp01(this.ChargeAmount);

		bool isOperatedByBot = false;
		if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
		{
			if (playerController != null)
			{
				isOperatedByBot = playerController.IsBot;
			}
		}

        UpdatePowerUsage(playerController);

        // The tap flag lasts only one Tick. A press records its time; a release within 0.15 s plus
        // one frame counts as a tap. A longer hold leaves the flag false and keeps the held state
        // used for missile lock-on.
        ProcessedInput_FirePulseLaserFrame = false;
        if(playerController == PLNetworkManager.Instance.LocalPlayer)
        {
            bool fireTrackingMissileHeldDown = PLInput.Instance.GetButton(PLInputBase.EInputActionName.fire_tracking_missile);
            if(ProcessedInput_FireTrackingMissileHeldDown != fireTrackingMissileHeldDown) // Catch when player isn't holding and it is timed with button press.
            {
                ProcessedInput_FireTrackingMissileHeldDown = fireTrackingMissileHeldDown;

                if (ProcessedInput_FireTrackingMissileHeldDown)
                {
                    ProcessedInput_FirePulseLaserDownTime = Time.time;
                }
                else 
                {
                    if (Time.time >= ProcessedInput_FirePulseLaserDownTime)
                    {
                        if (Time.time - ProcessedInput_FirePulseLaserDownTime <= 0.15f + Time.deltaTime) // NOTE: The deltaTime on top of normal logic is a workaround, Since the mouse up isn't polled within the same frame.
                        {
                            ProcessedInput_FirePulseLaserFrame = true;
                        }
                    }
                }
            }
        }
        else
        {
            ProcessedInput_FireTrackingMissileHeldDown = false;
        }

        if (HasTrackingMissileCapability)
        {
            // Bot and drone missile logic is attempted at most every 0.5 s and never while
            // cloaked.
            if (Time.time - LastAttemptFireMissileTime > 0.5f && !ShipStats.Ship.GetIsCloakingSystemActive())
            {
                this.LastAttemptFireMissileTime = Time.time;

                // First, let's swap ammo that the bot wants. This will disable switching in the UI, but won't require changes on the client it doesn't have to be accurate anyways.
                if (PhotonNetwork.isMasterClient && isOperatedByBot && playerController != null && UnityEngine.Random.value < 0.2f)
                {
                    List<PLShipComponent> availableMissiles = ShipStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE);
                    PLTrackerMissile chosenMissile = null;
                    float bestMissilePriorityLevel = float.MinValue;
                    foreach(PLShipComponent missileComponentGeneral in availableMissiles)
                    {
                        if(missileComponentGeneral != null && missileComponentGeneral.SubTypeData > 0)
                        {
                            PLTrackerMissile trackingMissileComponent = missileComponentGeneral as PLTrackerMissile;
                            if(trackingMissileComponent != null)
                            {
                                float missilePriorityLevel = playerController.GetMissilePriorityLevel(missileComponentGeneral.SubType);
                                missilePriorityLevel *= Mathf.Clamp((float)missileComponentGeneral.SubTypeData / (float)trackingMissileComponent.AmmoCapacity, 0.2f, 1f);
                                if(missilePriorityLevel > bestMissilePriorityLevel)
                                {
                                    chosenMissile = trackingMissileComponent;
                                    bestMissilePriorityLevel = missilePriorityLevel;
                                }
                            }
                        }
                    }

                    if(chosenMissile != null && chosenMissile != ShipStats.Ship.SelectedMissileLauncher)
                    {
                        ShipStats.Ship.SelectedMissileLauncher = chosenMissile;
                        PLServer.Instance.photonView.RPC("SetShipMissileLauncher", PhotonTargets.Others, new object[] { ShipStats.Ship.ShipID, ShipStats.Ship.SelectedMissileLauncher.NetID });
                    }
                }

                if(Time.time - LastFireMissileTime > TrackerMissileReloadTime && PhotonNetwork.isMasterClient)
                {
                    // After the reload time, bots and drones fire with chance 1 / randNum per
                    // attempt, since Random.Range(0, n) must return exactly 2. Drones use 15. Bots
                    // use 54 - 10 * true-scan priority (44 at 1, 34 at 2), and priority 0 gives
                    // Range(0, 0) = 0, which never fires.
                    if (isOperatedByBot || ShipStats.Ship.IsDrone) // Allows drones to fire at any time, as its not on a reload since it's soul is the missile.
                    {
                        if (ShipStats.Ship.SelectedMissileLauncher != null)
                        {
                            int randNum = 0;
                            if(ShipStats.Ship.IsDrone)
                            {
                                randNum = 15;
                            }

                            if (isOperatedByBot)
                            {
                                if (playerController.GetPriorityLevel((int)EAIPriorityList.TRUE_SCAN) == 0)
                                {
                                    randNum = 0; // Wait until we can true-scan to fire on drone, essentially.
                                }
                                else
                                {
                                    randNum = 54 - playerController.GetPriorityLevel((int)EAIPriorityList.TRUE_SCAN) * 10; // 54, 44, 34
                                }
                            }
                            PLShipInfoBase chosenShip = Targeted_SpaceTarget as PLShipInfoBase;

                            if (chosenShip != null && TurretInstance != null)
                            {
                                Vector3 toTarget = ((chosenShip.GetCurrentSensorPosition()) - TurretInstance.FiringLoc.position);
                                Vector3 forward = TurretInstance.FiringLoc.forward;
                                // The target must be within about 20 degrees of the barrel (dot
                                // 0.94), beyond the launcher's minimum range, and have a clear
                                // linecast on layer mask 1 with both ends pulled in by the edge
                                // extents.
                                if(Vector3.Dot(toTarget.normalized, forward) > 0.94f && toTarget.sqrMagnitude > ShipStats.Ship.SelectedMissileLauncher.AI_MinTargetingRange*ShipStats.Ship.SelectedMissileLauncher.AI_MinTargetingRange)
                                {
                                    if (UnityEngine.Random.Range(0, randNum) == 2 && ShipStats.Ship.SelectedMissileLauncher.SubTypeData > 0)
                                    {
                                        if(!UnityEngine.Physics.Linecast(ShipStats.Ship.Exterior.transform.position + forward * ShipStats.Ship.SelectedMissileLauncher.AI_Linecast_EdgeExtents, chosenShip.GetCurrentSensorPosition() - forward * ShipStats.Ship.SelectedMissileLauncher.AI_Linecast_EdgeExtents, 1))
                                        {
                                            PLServer.Instance.photonView.RPC("MegaTurret_MissileLaunch", PhotonTargets.MasterClient, new object[] { ShipStats.Ship.ShipID, NetID, ShipStats.Ship.SelectedMissileLauncher.NetID, chosenShip.ShipID });
                                            LastFireMissileTime = Time.time;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The lock candidate is the detected ship within TurretRange of this ship whose
            // direction best matches the barrel, above 0.97. A distance penalty of clamp01(0.00001
            // * dist) * 0.1 applies, e.g. -0.002 at 2000 m, so among equal angles nearer ships
            // win.
            PLShipInfoBase targedLockOnCandidate = null;
            if (TurretInstance != null)
            {
                float bestDot = 0.97f;
                foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
                {
                    if(ship != null && ship.MySensorObjectShip != null && ship.MySensorObjectShip.IsDetectedBy(ShipStats.Ship))
                    {
                        Vector3 toTarget = (ship.GetCurrentSensorPosition() - ShipStats.Ship.GetCurrentSensorPosition());
                        if (toTarget.sqrMagnitude < TurretRange * TurretRange)
                        {
                            if(ship != ShipStats.Ship)
                            {
                                float dot = Vector3.Dot(toTarget.normalized, TurretInstance.FiringLoc.transform.forward) - Mathf.Clamp01(0.00001f * toTarget.magnitude) * 0.1f;
                                if(dot > bestDot)
                                {
                                    bestDot = dot;
                                    targedLockOnCandidate = ship;
                                }
                            }
                        }
                    }
                }
            }

            // A lock is dropped once this ship can no longer detect the target.
            if(this.TargetedMissileLockShip != null && this.TargetedMissileLockShip.MySensorObjectShip != null && !TargetedMissileLockShip.MySensorObjectShip.IsDetectedBy(ShipStats.Ship))
            {
                TargetedMissileLockShip = null;
            }

            if(TargetedMissileLockShip == null)
            {
                LockedOnAmount = 0f;
                TargetedMissileLockShipMissle = null;
            }
            else
            {
                // Lock speed is 0.1 per second (10 s to lock), or 0.25 per second (4 s) when aux
                // system 7 is active. Each rank of talent 17 adds 25%, and a target with the
                // missile-defense modifier cuts the rate to 20% (50 s at the base rate).
                float lockOnSpeedPlayerBuffMult = 1f;
                float lockOnShieldCounterMult = 1f;
                if(playerController != null)
                {
                    lockOnSpeedPlayerBuffMult += 0.25f * (int)playerController.Talents[17]; // Sensor Specialist Talents
                }
                if (TargetedMissileLockShip.HasModifier(EShipModifierType.MISSILE_DEFENSE_SYSTEM))
                {
                    lockOnShieldCounterMult = 0.2f;
                }

                if (ShipStats.Ship.IsAuxSystemActive(7))
                {
                    LockedOnAmount += Time.deltaTime * 0.25f * lockOnSpeedPlayerBuffMult * lockOnShieldCounterMult;
                }
                else
                {
                    LockedOnAmount += Time.deltaTime * 0.1f * lockOnSpeedPlayerBuffMult * lockOnShieldCounterMult;
                }
            }

            // Holding the missile button starts a lock on the current candidate only when none is
            // held and the reload has elapsed. Releasing it cancels any lock, with a failure sound
            // if one was active.
            if (HasTrackingMissileCapability && PLInGameUI.Instance != null && ProcessedInput_FireTrackingMissileHeldDown)
            {
                if(ShipStats.Ship.SelectedMissileLauncher != null)
                {
                    if(targedLockOnCandidate != null && TargetedMissileLockShip == null && Time.time - LastFireMissileTime > TrackerMissileReloadTime)
                    {
                        TargetedMissileLockShip = targedLockOnCandidate;
                        TargetedMissileLockShipMissle = ShipStats.Ship.SelectedMissileLauncher;
                        LockedOnAmount = 0f;
                        PLInGameUI.Instance.MissileLockUI.gameObject.SetActive(false);
                    }

                    if (LockedOnAmount > 1f && TargetedMissileLockShipMissle != null)
                    {
                        PLServer.Instance.photonView.RPC("MegaTurret_MissileLaunch", PhotonTargets.MasterClient, new object[] { ShipStats.Ship.ShipID, NetID, TargetedMissileLockShipMissle.NetID, TargetedMissileLockShip.ShipID });
                        LastFireMissileTime = Time.time;
                        LockedOnAmount = 0f;
                        TargetedMissileLockShip = null;
                        TargetedMissileLockShipMissle = null;
                        PLMusic.PostEvent("play_sx_ship_generic_external_weapon_rocket_shoot", TurretInstance.gameObject);
                    }
                }                    
            }
            else
            {
                if(TargetedMissileLockShip != null)
                {
                    PLMusic.PostEvent("play_sx_ship_generic_external_weapon_rocket_failed", TurretInstance.gameObject);
                }
                LockedOnAmount = 0f;
                TargetedMissileLockShip = null;
                TargetedMissileLockShipMissle = null;
            }
        }

        if (TurretInstance != null)
        {
            // Turret sensitivity maps 0..1 to 0.025..0.8 and shrinks by up to 65% at full zoom;
            // 0.5 sensitivity at zoom 1 gives 0.4125 * 0.35 ≈ 0.144.
            this.ViewSpeed = Mathf.Lerp(0.025f, 0.8f, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("MouseSensitivity_Turret"));
            PLCameraMode_Turret currentCameraMode = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Turret;
            if (currentCameraMode != null)
            {
                ViewSpeed *= (1f - 0.65f * currentCameraMode.ZoomLevel);
            }
            if(TurretInstance.TurretLights != null)
            {
                bool playerIsOnPlanet = false;
                if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
                    playerIsOnPlanet = true;

                foreach (Light turretLight in TurretInstance.TurretLights)
                {
                    // Lights stay off while the viewed player is on a planet or the current
                    // encounter draws planet visuals, and also when aux system 3 is inactive or
                    // shadow quality is 1 or lower.
                    turretLight.enabled = !playerIsOnPlanet && ShipStats.Ship.IsAuxSystemActive(3) && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ShadowQuality") > 1 && PLEncounterManager.Instance.GetCPEI() != null && !PLEncounterManager.Instance.GetCPEI().HasPlanetVisualsInSpace;
                    turretLight.cullingMask = -4204801;
                }
            }
        }

		
        if (this.TurretInstance != null)
        {
            int layer;
            // The local non-VR controller gets layer 24, otherwise 25 or 26 depending on whether
            // exterior components should show; the layers are applied to all main renderers each
            // tick.
            if (this.ControlEnabled && !PLSteamVR_AllPlatforms.XRSettingsenabled)
            {
                layer = 24;
            }
            else if (this.ShipStats.Ship.ShouldShowExteriorComponents())
            {
                layer = 25;
            }
            else
            {
                layer = 26;
            }
            foreach (Renderer renderer in this.TurretInstance.MyMainRenderers)
            {
                renderer.gameObject.layer = layer;
            }
            // Stays identity, so the rotation sent to other clients is just targetWorldRot.
            Quaternion currentRotOffsetWorldSpace = Quaternion.identity;
            {
				bool smoothTurnEnabled = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TurretCameraSmoothing") == 1;
				if (this.ControlEnabled)
				{
                    // Look input is read only when no free cursor, menu, tab menu or starmap is
                    // open; otherwise the aim keeps its last target.
                    if (!PLStandaloneInputModule.MouseCursorInFreeMode && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive) // NOTE: PLStarmap prevents SteamVR issues.
					{
						// Stick axes are weighted 10x against raw mouse delta.
						this.viewXLerp = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.use_mouse_x, false) + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.use_analog_stick_x, false) * 10f;
						this.viewYLerp = PLInput.Instance.GetAxis(PLInputBase.EInputActionName.use_mouse_y, false) + PLInput.Instance.GetAxis(PLInputBase.EInputActionName.use_analog_stick_y, false) * 10f;
						float num = 0f;
						float num2 = 0f;
						// Pitch input is negated unless the invert option is "True" or "true". Yaw
						// is negated while the reflection flip is active locally.
						if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Turret") == "True" || PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InvertMouseY_Turret") == "true")
						{
							num = this.viewYLerp * this.ViewSpeed;
						}
						else
						{
							num = this.viewYLerp * -this.ViewSpeed;
						}
                        float rotationOffsetXModBecauseTheGameIsBuggedAndIHaveToDoThisOnMirroredExterior = 1f;
                        if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
                        {
                            rotationOffsetXModBecauseTheGameIsBuggedAndIHaveToDoThisOnMirroredExterior *= -1;
                        }

                        num2 = this.viewXLerp * this.ViewSpeed * rotationOffsetXModBecauseTheGameIsBuggedAndIHaveToDoThisOnMirroredExterior;

                        if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
						{
                            if (smoothTurnEnabled)
                            {
                                // Dot between the aim direction and the mount's up axis; it rises
                                // toward 1 as the barrel points straight up and is used to damp
                                // yaw and roll correction near the pole.
                                float angleFactorForReducingFlipping = Vector3.Dot((targetWorldRot * Vector3.forward).normalized, TurretInstance.RefJoint.parent.transform.up);
                                if (PLNetworkManager.Instance.UseOldSmoothTurretRotation_TEMP)
                                {
                                    Vector3 localRotationOffset = Vector3.zero;
                                    Quaternion currentLocalRot = Quaternion.Inverse(TurretInstance.RefJoint.parent.transform.rotation) * targetWorldRot;
                                    Vector3 eulerAngles = currentLocalRot.eulerAngles;
                                    // Pitch input may not push past minimumY. Yaw is scaled by
                                    // clamp(1 - dot², 0.05, 1), so at 60 degrees elevation (dot ≈
                                    // 0.866) yaw runs at about 25%, and the forward vector is held
                                    // within 90 degrees of mount up.
                                    float minUpAngle = Mathf.Min(0f, -Mathf.DeltaAngle(minimumY, eulerAngles.x));
                                    localRotationOffset.x += Mathf.Max(minUpAngle, num);
                                    localRotationOffset.y += num2 * Mathf.Clamp(1f - Mathf.Pow(angleFactorForReducingFlipping, 2f), 0.05f, 1f);
                                    Quaternion localUpdate = Quaternion.Euler(localRotationOffset);
                                    Quaternion currentTurretVisual = Quaternion.Inverse(TurretInstance.RefJoint.parent.transform.rotation) * targetWorldRot;
                                    currentTurretVisual *= localUpdate;
                                    Quaternion currentTurretVisualWithOffset = TurretInstance.RefJoint.parent.transform.rotation * currentTurretVisual;
                                    targetWorldRot = Quaternion.LookRotation(ClampVector((currentTurretVisualWithOffset * Vector3.forward).normalized, TurretInstance.RefJoint.parent.transform.up, 90f), TurretInstance.RefJoint.parent.transform.up);
                                }
                                else
                                {
                                    // Pitches about the aim's own x axis and yaws about the
                                    // average of mount-up and joint-up expressed in aim space. The
                                    // forward vector is then kept within 90 degrees of mount up.
                                    Vector3 averageNormal = (TurretInstance.RefJoint.parent.transform.up + TurretInstance.RefJoint.up) * 0.5f;
                                    Vector3 averageNormalLocalSpace = Quaternion.Inverse(targetWorldRot) * averageNormal;
                                    Vector3 localX = Vector3.right;

                                    Quaternion angleUpdate = targetWorldRot;
                                    angleUpdate *= Quaternion.AngleAxis(num, localX);
                                    angleUpdate *= Quaternion.AngleAxis(num2, averageNormalLocalSpace);

                                    targetWorldRot = Quaternion.LookRotation(ClampVector((angleUpdate * Vector3.forward).normalized, TurretInstance.RefJoint.parent.transform.up, 90f), (angleUpdate * Vector3.up).normalized);
                                    // Eases roll back toward the average up at rate frameTime * (5
                                    // - 4.8 * dot) * (1 + |2 * pitch input|): fast near
                                    // horizontal, slow near vertical, faster while pitching.
                                    targetWorldRot = Quaternion.Lerp(targetWorldRot, Quaternion.LookRotation((targetWorldRot * Vector3.forward).normalized, averageNormal), Time.deltaTime * (5f - angleFactorForReducingFlipping * 4.8f) * (1f + Mathf.Abs(num*2f)));
                                }
							}
                            else
                            {
                                // Plain mode adds input to stored angles, wraps each to -180..180,
                                // and clamps pitch to -88.5..10 with the defaults before composing
                                // the rotation in mount space.
                                rotationLocalY += num;
                                rotationLocalX += num2;

                                if (rotationLocalY < -180f)
                                {
                                    rotationLocalY += 360f;
                                }
                                if (rotationLocalX < -180f)
                                {
                                    rotationLocalX += 360f;
                                }
                                if (rotationLocalY > 180f)
                                {
                                    rotationLocalY -= 360f;
                                }
                                if (rotationLocalX > 180f)
                                {
                                    rotationLocalX -= 360f;
                                }
                                rotationLocalX = Mathf.Clamp(rotationLocalX, this.minimumX, this.maximumX);
                                rotationLocalY = Mathf.Clamp(rotationLocalY, this.minimumY, this.maximumY);

                                Quaternion localRotation = Quaternion.Euler(new Vector3(rotationLocalY, rotationLocalX, 0f));
                                targetWorldRot = TurretInstance.RefJoint.parent.rotation * localRotation;
                            }
                        }
                        else
						{
                            // Snap turning rotates the VR view by the configured angle once the
                            // yaw input passes half of ViewSpeed, at most every 0.4 s. Clearing
                            // LastSnapTurnTime on release lets the next push snap at once.
                            if(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("VRSnapTurning") == "True")
                            {
                                if (Mathf.Abs(num2) > ViewSpeed * 0.5f)
                                {
                                    if (Time.time - LastSnapTurnTime > 0.4f)
                                    {
                                        LastSnapTurnTime = Time.time;
                                        this.VRViewRotationOffset *= Quaternion.Euler(0f, PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRSnapTurnAngle") * Mathf.Sign(num2), 0f);
                                    }
                                }
                                else
                                {
                                    LastSnapTurnTime = 0f;
                                }
                            }
                            else
                            {
                                this.VRViewRotationOffset *= Quaternion.Euler(0f, num2, 0f);
								
							}

							// VR aim follows the controller ray to a point 20000 units out,
							// wrapped and clamped in mount space the same way as
							// LockTurretToCameraSys.
							Vector3 targetPoint = PLInput.Instance.OVRInputModule.rayTransform.position + PLInput.Instance.OVRInputModule.rayTransform.forward * 20000f;
							this.targetWorldRot = Quaternion.LookRotation((targetPoint - this.TurretInstance.FiringLoc.position).normalized);
							Quaternion localRot = Quaternion.Inverse(this.TurretInstance.RefJoint.parent.transform.rotation) * this.targetWorldRot;
							Vector3 eulerAngles = localRot.eulerAngles;
							if (eulerAngles.y < -180f)
							{
								eulerAngles.y += 360f;
							}
							if (eulerAngles.x < -180f)
							{
								eulerAngles.x += 360f;
							}
							if (eulerAngles.y > 180f)
							{
								eulerAngles.y -= 360f;
							}
							if (eulerAngles.x > 180f)
							{
								eulerAngles.x -= 360f;
							}
							eulerAngles.x = Mathf.Clamp(eulerAngles.x, this.minimumY, this.maximumY);
							eulerAngles.y = Mathf.Clamp(eulerAngles.y, this.minimumX, this.maximumX);
							eulerAngles.z = 0f;
							localRot = Quaternion.Euler(eulerAngles);
							this.targetWorldRot = this.TurretInstance.RefJoint.parent.transform.rotation * localRot;
						}
					}
					// Manual fire needs the button with no free cursor, starmap, abyss map, tab
					// menu or open menu, and IsCurrentlyAbleToFire (by default not overheated).
					bool isFiring = !PLStandaloneInputModule.MouseCursorInFreeMode && PLInput.Instance.GetButton(PLInputBase.EInputActionName.fire);
					isFiring &= !PLStarmap.Instance.IsActive;
                    if (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Map != null && PLAbyssShipInfo.Instance.Map.ShowOnScreen)
                        isFiring = false;

                    isFiring &= !PLTabMenu.Instance.TabMenuActive;
                    isFiring &= PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0;
                    isFiring &= this.IsCurrentlyAbleToFire();
                    
                    TurretLocalPlayerPostUpdate();
                    // Status is sent only on change. Starting to fire on the player ship at alert
                    // level 0 notifies the class-0 player with a localised message, throttled to
                    // once per 1.5 s per sender and not sent to oneself.
                    if (this.IsFiring != isFiring)
                    {
                        this.IsFiring = isFiring;
                        this.UpdatedFiringStatus();
                        if (this.IsFiring && this.ShipStats.Ship.AlertLevel == 0 && this.ShipStats.Ship.GetIsPlayerShip())
                        {
                            PLPlayer me = PLNetworkManager.Instance.LocalPlayer;
                            if (me != null && me.TeamID == 0 && !me.IsBot)
                            {
                                PLPlayer engLeader = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                                if (engLeader != null && me != engLeader)
                                {
                                    if (Time.time - me.lastServerOnSysInstValueChanged_NotificationSentTime > 1.5f)
                                    {
                                        me.lastServerOnSysInstValueChanged_NotificationSentTime = Time.time;
                                        PLServer.Instance.photonView.RPC("AddNotificationLocalize", engLeader.GetPhotonPlayer(), new object[] { "[PL] has fired a turret in green alert", me.GetPlayerID(), PLServer.Instance.GetEstimatedServerMs() + 6000, true });
                                    }
                                }
                            }
                        }
                    }
                    // Manual aim is sent unreliably to other peers at most 10 times a second.
                    if (Time.time - this.LastTransformUpdateTime > 0.1f)
                    {
                        PLServer.Instance.SendUnreliableTurretUpdateToOthers(this.ShipStats.Ship.ShipID, this.TurretID, currentRotOffsetWorldSpace * this.targetWorldRot);
                        this.LastTransformUpdateTime = Time.time;
                    }
                }
				else if (this.AutoAimEnabled)
				{
					// Only the master client auto-aims, and only for bot operators, drones, auto
					// turrets or regular turrets with no controller (ID -1); a human-held turret
					// just clears its target.
					if (PhotonNetwork.isMasterClient)
					{
						if (isOperatedByBot || ShipStats.Ship.IsDrone || this.SlotType == ESlotType.E_COMP_AUTO_TURRET || (this.SlotType != ESlotType.E_COMP_AUTO_TURRET && this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID) == -1))
						{
                            Targeted_SpaceTarget = this.ShipStats.Ship.TargetSpaceTarget;
							PLShipInfoBase chosenShip = Targeted_SpaceTarget as PLShipInfoBase;

							// Auto-aim lerp rate: 20, doubled for bots, and a further 1.5x (60)
							// for bot turrets on sector-commander ships.
							float fTurretAutoRotSpd = 20f;
							if (isOperatedByBot)
							{
								fTurretAutoRotSpd *= 2f;
								if (ShipStats.Ship.IsSectorCommander) // Defensive AI SC gets to auto-target things better.
								{
									fTurretAutoRotSpd *= 1.5f;
								}
							}

							PLProximityMine chosenMine = null;
							PLDamageableSpaceObject chosenDSO = null;
                            PLMissle chosenMissileToKill = null;
                            
                            if (Targeted_SpaceTarget != null)
                            {
                                bool playerHasntDetectedIt = chosenShip != null && !chosenShip.MySensorObjectShip.IsDetectedBy(ShipStats.Ship);
                                // The offset is scaled by 5 before squaring, so the target is
                                // dropped beyond one fifth of TurretRange (600 with the default
                                // 3000). It is also dropped when undetected or when a layer-1
                                // linecast is blocked.
                                bool tooFarAway = Vector3.SqrMagnitude((Targeted_SpaceTarget.GetCurrentSensorPosition() - TurretInstance.FiringLoc.position) * 5f) > this.TurretRange * this.TurretRange;
                                bool levelObstructed = Physics.Linecast(TurretInstance.FiringLoc.position, Targeted_SpaceTarget.GetCurrentSensorPosition(), 1);

                                if (tooFarAway || playerHasntDetectedIt || levelObstructed)
                                    Targeted_SpaceTarget = null;
                            }
                            if (chosenShip != null)
                            {
                                // Teamless or abandoned ships are ignored, except the academy ship
                                // type.
                                if (chosenShip.TeamID == -1 || chosenShip.IsAbandoned())
                                {
                                    if (chosenShip.ShipTypeID != EShipType.E_ACADEMY)
                                    {
                                        Targeted_SpaceTarget = null;
                                    }
                                }
                            }

                            if (Targeted_SpaceTarget != null && Targeted_SpaceTarget != this.ShipStats.Ship && AutoAimTrackingIsEnabled())
                            {
                                Vector3 toTarget = GetToTargetNormalized();

                                // A tiny random offset is added to the lead direction. The result
                                // is then clamped in mount space and lerped at clamp01(frameTime *
                                // speed), e.g. 20 at 60 fps moves a third of the way per frame.
                                Vector3 rndOffset = UnityEngine.Random.onUnitSphere * 0.0025f; // Gives the turret a more natural feel.
                                toTarget += rndOffset;

                                Quaternion localRot = Quaternion.Inverse(TurretInstance.RefJoint.parent.transform.rotation) * PLGlobal.SafeLookRotation(toTarget, Vector3.up);
                                Vector3 localRotEuler = ClampTurretLocalRotEulerAngles(localRot.eulerAngles);
                                targetWorldRot = Quaternion.Lerp(targetWorldRot, TurretInstance.RefJoint.parent.transform.rotation * Quaternion.Euler(localRotEuler), Mathf.Clamp01(Time.deltaTime * fTurretAutoRotSpd));
                            }
                            else
                            {
                                targetWorldRot = Quaternion.Lerp(targetWorldRot, TurretInstance.RefJoint.parent.transform.rotation, Mathf.Clamp01(Time.deltaTime * fTurretAutoRotSpd));
                            }

                            bool hitMissle = false;
                            // Missile defence runs whenever the turret can hit missiles and, in
                            // the base class, ShouldLookForMissilesToShoot is true. It also needs
                            // either missile auto-targeting or a bot operator.
                            if (this.CanHitMissiles && ShouldLookForMissilesToShoot() && (this.AutoAim_CanTargetMissiles || isOperatedByBot))
                            {
                                float bestMissileDistSq = float.MaxValue;
                                float shipToughness = this.ShipStats.HullMax + this.ShipStats.ShieldsCurrent;
                                // Threat threshold: a projectile counts only if its damage
                                // potential exceeds (hull max + current shields) * (1 - chance) *
                                // 0.5. With toughness 1000 and the default 0.8 that is 100. Bots
                                // use priority * 0.2, or 0.6 when no priority is set; priority 0
                                // disables the search.
                                float chanceFreeMissilePriority_0to1 = 0.8f;
                                if(isOperatedByBot && playerController != null)
                                {
                                    int freeMissilePriority = playerController.GetPriorityLevel((int)EAIPriorityList.MISSILE_1_FREE);
                                    if(freeMissilePriority != -1)
                                    {
                                        chanceFreeMissilePriority_0to1 = freeMissilePriority * 0.2f;
                                    }
                                    else
                                    {
                                        chanceFreeMissilePriority_0to1 = 0.6f;
                                    }
                                }
                                if(chanceFreeMissilePriority_0to1 > 0f)
                                {
                                    foreach (PLProjectile proj in PLServer.Instance.m_ActiveProjectiles)
                                    {
                                        // Candidates are live, laser-detonatable enemy projectiles
                                        // older than 0.5 s, within two thirds of TurretRange and
                                        // within EMDetection * 100. They must be missiles aimed at
                                        // this ship; the nearest one with a clear line from 4
                                        // units off the missile is chosen.
                                        if (proj != null && !proj.IsExploded() && proj.LaserCanCauseExplosion && proj.OwnerShipID != -1 && proj.OwnerShipID != this.ShipStats.Ship.ShipID && proj.GetLifeTime() > 0.5f && proj.GetDamagePotential() > shipToughness * (1f - chanceFreeMissilePriority_0to1) * 0.5f)
                                        {
                                            float distSq = Vector3.SqrMagnitude(proj.transform.position - ShipStats.Ship.Exterior.transform.position);
                                            float detectionRangeOfShip = ShipStats.EMDetection * 100f;
                                            float turretFiringRange = this.TurretRange * 0.66f;
                                            if (distSq < turretFiringRange * turretFiringRange && distSq < detectionRangeOfShip * detectionRangeOfShip)
                                            {
                                                PLMissle missileProj = proj as PLMissle;
                                                if (missileProj != null && missileProj.TargetShip == this.ShipStats.Ship)
                                                {
                                                    Vector3 turretOffset = proj.transform.position + (this.TurretInstance.FiringLoc.position - proj.transform.position).normalized * 4f;
                                                    if (distSq < bestMissileDistSq && !Physics.Linecast(turretOffset, this.TurretInstance.FiringLoc.position, 1))
                                                    {
                                                        bestMissileDistSq = distSq;
                                                        chosenMissileToKill = missileProj;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (chosenMissileToKill != null)
                                {
                                    Vector3 toMissile = (chosenMissileToKill.transform.position - TurretInstance.FiringLoc.position).normalized;
                                    Quaternion localRot = PLGlobal.SafeLookRotation(TurretInstance.RefJoint.parent.transform.InverseTransformDirection(toMissile), Vector3.up);
                                    Vector3 localRotEuler = ClampTurretLocalRotEulerAngles(localRot.eulerAngles);
                                    // Missile aim snaps straight to the clamped direction rather
                                    // than lerping, since missiles move fast.
                                    targetWorldRot = TurretInstance.RefJoint.parent.transform.rotation * Quaternion.Euler(localRotEuler);
                                    hitMissle = true;
                                }
                            }
                            

							if (Targeted_SpaceTarget == null && !hitMissle)
							{
                                // When there is no ship or missile target, the player ship at
                                // alert above 0 and outside warp takes the first unexploded
                                // proximity mine within 200 units with a clear line.
                                if (this.ShipStats.Ship.MyShipControl != null && this.ShipStats.Ship.MyShipControl.ProximityMines.Count > 0 && !this.ShipStats.Ship.InWarp && this.ShipStats.Ship.GetIsPlayerShip() && this.ShipStats.Ship.AlertLevel > 0)
								{
									foreach (PLProximityMine mine in this.ShipStats.Ship.MyShipControl.ProximityMines)
									{
										if (mine != null && !mine.Exploded)
										{
											if (Vector3.SqrMagnitude(mine.transform.position - ShipStats.Ship.Exterior.transform.position) < 200f * 200f)
											{
												if (!Physics.Linecast(mine.transform.position, this.TurretInstance.FiringLoc.position, 1))
												{
													chosenMine = mine;
													break;
												}
											}
										}
									}
									if (chosenMine != null)
									{
										Vector3 toMine = (chosenMine.transform.position - TurretInstance.FiringLoc.position).normalized;
										Quaternion localRot = PLGlobal.SafeLookRotation(TurretInstance.RefJoint.parent.transform.InverseTransformDirection(toMine), Vector3.up);
										Vector3 localRotEuler = ClampTurretLocalRotEulerAngles(localRot.eulerAngles);
										targetWorldRot = Quaternion.Lerp(targetWorldRot, TurretInstance.RefJoint.parent.transform.rotation * Quaternion.Euler(localRotEuler), Mathf.Clamp01(Time.deltaTime * fTurretAutoRotSpd));
										hitMissle = true;
									}
								}
							}

                            if (Targeted_SpaceTarget == null && !hitMissle)
							{
								Ray ray = new Ray();
								// Last fallback for the player ship or academy ship at alert above
								// 0: the first healthy damageable object whose ray within
								// TurretRange first strikes a damageable-object collider.
								if (this.ShipStats.Ship.GetIsPlayerShip() || this.ShipStats.Ship.ShipTypeID == EShipType.E_ACADEMY)
								{
									if (this.ShipStats.Ship.MyShipControl != null && PLDamageableSpaceObject.All.Count > 0 && !this.ShipStats.Ship.InWarp && this.ShipStats.Ship.AlertLevel > 0)
									{
										RaycastHit raycastHit;
										foreach (PLDamageableSpaceObject pldamageableSpaceObject in PLDamageableSpaceObject.All)
										{
											if (!(pldamageableSpaceObject == null) && pldamageableSpaceObject.Health > 0f && pldamageableSpaceObject.Damageable)
											{
												ray.origin = TurretInstance.FiringLoc.position;
												ray.direction = (pldamageableSpaceObject.transform.position - TurretInstance.FiringLoc.position).normalized;

												if (Physics.Raycast(ray, out raycastHit, this.TurretRange, 1)) //raycast to see whether the clear path is possible.
												{
													if (raycastHit.collider.GetComponent<PLDamageableSpaceObject_Collider>() != null)
													{
														chosenDSO = pldamageableSpaceObject;
														break;
													}
												}
											}
										}
										if (chosenDSO != null)
										{
											Vector3 toDSO = (chosenDSO.transform.position - TurretInstance.FiringLoc.position).normalized;
											Quaternion localRot = PLGlobal.SafeLookRotation(TurretInstance.RefJoint.parent.transform.InverseTransformDirection(toDSO), Vector3.up);
											Vector3 localRotEuler = ClampTurretLocalRotEulerAngles(localRot.eulerAngles);
											targetWorldRot = Quaternion.Lerp(targetWorldRot, TurretInstance.RefJoint.parent.transform.rotation * Quaternion.Euler(localRotEuler), Mathf.Clamp01(Time.deltaTime * fTurretAutoRotSpd));
											hitMissle = true;
										}
									}
                                }
                            }

							// Auto-aim rotation is sent every 0.5 s when idle and 0.2 s when
							// engaged, halved on the player ship (0.25 / 0.1 s).
							float fRotationDelayTime = 0.5f;    // Delay to update rotation for client.
							if (hitMissle || Targeted_SpaceTarget != null)
							{
								fRotationDelayTime = 0.2f;
							}
                            if (this.ShipStats.Ship.GetIsPlayerShip())
                            {
                                fRotationDelayTime *= 0.5f;
                            }
                            if (Time.time - this.LastTransformUpdateTime > fRotationDelayTime)
							{
                                if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
								{
                                    PLServer.Instance.SendUnreliableTurretUpdateToOthers(this.ShipStats.Ship.ShipID, this.TurretID, currentRotOffsetWorldSpace * this.targetWorldRot);
                                }
								else
								{
                                    PLServer.Instance.SendUnreliableAutoTurretUpdateToOthers(this.ShipStats.Ship.ShipID, this.AutoTurretID, currentRotOffsetWorldSpace * this.targetWorldRot);
                                }
								this.LastTransformUpdateTime = Time.time;
							}

							Transform newTargetedTransform = null;
                            bool shootAtThisObject = false;

                            // Fire decision follows the same priority as targeting. Mines and
                            // damageable objects use the 0.95 cone, and missiles the 0.995 cone.
                            // Ships must lie on the upper side of the mount plane (dot with mount
                            // up ≥ 0) before AutoAimShouldFireUpon is asked.
                            if(chosenMine != null)
                            {
                                Vector3 toTarget = (chosenMine.transform.position - TurretInstance.FiringLoc.position).normalized;
                                Vector3 forward = TurretInstance.FiringLoc.forward;
                                newTargetedTransform = chosenMine.transform;
                                if (Vector3.Dot(toTarget, forward) > this.m_AutoAimMinDotPrd)
                                {
                                    shootAtThisObject = true;
                                }
                            }
                            else if (chosenDSO != null)
							{
								Vector3 toTarget = (chosenDSO.transform.position - TurretInstance.FiringLoc.position).normalized;
								Vector3 forward = TurretInstance.FiringLoc.forward;
                                newTargetedTransform = chosenDSO.transform;
                                if (Vector3.Dot(toTarget, forward) > this.m_AutoAimMinDotPrd)
								{
									shootAtThisObject = true;
								}
							}
                            else if (chosenMissileToKill != null)
                            {
                                Vector3 toTarget = (chosenMissileToKill.transform.position - TurretInstance.FiringLoc.position).normalized;
                                Vector3 forward = TurretInstance.FiringLoc.forward;
                                newTargetedTransform = chosenMissileToKill.transform;

                                if (Vector3.Dot(toTarget, forward) > Mathf.Max(0.995f, this.m_AutoAimMinDotPrd))
                                {
                                    shootAtThisObject = true;
                                }
                            }
							else if (Targeted_SpaceTarget != null)
                            {
                                newTargetedTransform = Targeted_SpaceTarget.transform;
                                Vector3 toTarget = (Targeted_SpaceTarget.GetCurrentSensorPosition() - this.TurretInstance.transform.position).normalized;
								Vector3 toTurretRelativeShipSpace = this.ShipStats.Ship.Exterior.transform.InverseTransformDirection(this.TurretInstance.transform.forward);

								float dotFix = Vector3.Dot(this.TurretInstance.RefJoint.parent.transform.up, toTarget);
								if (dotFix < 0f)
								{
									shootAtThisObject = false;
								}
								else
								{
									if (AutoAimShouldFireUpon(Targeted_SpaceTarget))
									{
										shootAtThisObject = true;
									}
                                }
							}
							else
							{
								this.targetWorldRot = Quaternion.Lerp(this.targetWorldRot, this.TurretInstance.RefJoint.parent.transform.rotation, Mathf.Clamp01(Time.deltaTime * 1f));
							}

                            shootAtThisObject &= IsCurrentlyAbleToFire();
                            // With heat offset 0, a manned-by-AI turret fires only while Heat <
                            // 0.6 - HeatGeneratedOnFire (0.3 by default); bots and drones may also
                            // fire up to Heat < 0.7.
                            shootAtThisObject &= ShouldAIFire(isOperatedByBot || ShipStats.Ship.IsDrone, 0f, HeatGeneratedOnFire);

                            if(ShipStats.Ship.GetIsPlayerShip())
                            {
                                shootAtThisObject &= !ShipStats.Ship.GetIsCloakingSystemActive();
                            }

                            TurretAutoAimPostUpdate(Targeted_SpaceTarget, chosenMissileToKill, shootAtThisObject);

                            // Records when the focus object changes so the joint turn-rate ramp
                            // below restarts.
                            if (LastTargetedTransform_ForRotationSpeed != newTargetedTransform)
                            {
                                LastTargetedTransform_ForRotationSpeed = newTargetedTransform;
                                LastTargetedTransformChangedTime = Time.time;
                            }

                            // IsFiring changes, and the status RPC that goes with them, are
                            // limited to one every 0.1 s to avoid flapping.
                            if (Time.time - TurretLastIsFiringUpdatedTime > 0.1f)
                            {
                                if (shootAtThisObject != IsFiring)
                                {
                                    TurretLastIsFiringUpdatedTime = Time.time;
                                    IsFiring = shootAtThisObject;
                                    UpdatedFiringStatus();
                                }
                            }
						}
						else
						{
							Targeted_SpaceTarget = null;
							if (playerController == null)
							{
								if (PhotonNetwork.isMasterClient)
								{
									this.targetWorldRot = this.TurretInstance.RefJoint.parent.transform.rotation;
								}
							}
						}
					}
					else
					{
						Targeted_SpaceTarget = null;
					}
				}
				else
				{
					Targeted_SpaceTarget = null;
					if (playerController == null)
					{
						this.targetWorldRot = this.TurretInstance.RefJoint.parent.transform.rotation;
					}
				}

                // Only valid, new IDs are added, so the list holds each targeted ID once.
                if(Targeted_SpaceTarget != null && Targeted_SpaceTarget.SpaceTargetID != -1 && !SpaceTargetIDsTargeted.Contains(Targeted_SpaceTarget.SpaceTargetID))
                {
                    SpaceTargetIDsTargeted.Add(Targeted_SpaceTarget.SpaceTargetID);
                }

                // The local controller's joint snaps to the aim. Otherwise it slerps at frameTime
                // * 10 * ramp, where the ramp goes from 0.2 to 1 over the 2 s after a target
                // change (0.5 s in gives 0.25).
                if(ControlEnabled)
                {
                    this.TurretInstance.RefJoint.rotation = this.targetWorldRot;
                }
                else
                {
                    float fExtraRotSpeedTime = 1f;
                    const float defaultPauseTime = 2f;
                    if (Time.time - LastTargetedTransformChangedTime < defaultPauseTime)
                    {
                        fExtraRotSpeedTime = Mathf.Clamp((Time.time - LastTargetedTransformChangedTime) * (1f / defaultPauseTime), 0.2f, 1f);
                    }
                    this.TurretInstance.RefJoint.rotation = Quaternion.Slerp(this.TurretInstance.RefJoint.rotation, this.targetWorldRot, Time.deltaTime * this.TurretRotationLerpSpeed * fExtraRotSpeedTime);
                }

                CheckFire();
			}
		}
	}

    /// <summary>
    /// True only when a non-bot player holds this turret in the ship's controller table.
    /// </summary>
    public bool IsCurrentlyControlledByHuman()
    {
        PLPlayer playerController = null;
        if (this.ShipStats.Ship != null && PLServer.Instance != null)
        {
            playerController = PLServer.Instance.GetPlayerFromPlayerID(this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID));
        }
        return playerController != null && !playerController.IsBot;
    }

    /// <summary>
    /// Uses the lead prediction when the subclass enables it, otherwise the straight direction to
    /// the target's sensor position; Targeted_SpaceTarget must be non-null.
    /// </summary>
    Vector3 GetToTargetNormalized()
    {
        Vector3 toTarget = Vector3.zero;
        if (ApplyLeadingToAutoAimShot())
        {
            toTarget = CalculateLeadingHeading(Targeted_SpaceTarget);
        }
        else
        {
            toTarget = (Targeted_SpaceTarget.GetCurrentSensorPosition() - TurretInstance.FiringLoc.transform.position).normalized;
        }
        return toTarget;
    }

    /// <summary>
    /// Ships get a lead direction from CalculateTargetPredictionPosition with relative velocity;
    /// other targets get the plain direction.
    /// </summary>
    public virtual Vector3 CalculateLeadingHeading(PLSpaceTarget target)
    {
        PLShipInfoBase shipInfo = target as PLShipInfoBase;
        if (shipInfo != null)
        {
            float distToTarget;
            float timeToTarget;
            Vector3 adjToTarget = CalculateTargetPredictionPosition(shipInfo, out distToTarget, out timeToTarget, true) - (this.TurretInstance.FiringLoc.transform.position + Vector3.zero);
            return adjToTarget.normalized;
        }    
        else
        {
            return (target.GetCurrentSensorPosition() - TurretInstance.FiringLoc.transform.position).normalized;
        }
    }

    // For turrets.
    public virtual Vector3 CalculateTargetPredictionPosition(PLShipInfoBase targetShip, out float distToTarget, out float timeToTarget, bool useRelativeVel, Vector3 shipPosOffset = default(Vector3))
    {
        if (targetShip != null && TurretInstance != null && TurretInstance.FiringLoc != null && targetShip.ExteriorRigidbody != null)
        {
            Vector3 estimatedPos = targetShip.GetCurrentSensorPosition() + shipPosOffset;
            distToTarget = (estimatedPos - TurretInstance.FiringLoc.transform.position).magnitude;
            timeToTarget = distToTarget / m_ProjSpeed;

            Vector3 shipRelativeVel;
            if (useRelativeVel && this.ShipStats.Ship.ExteriorRigidbody != null)
            {
                shipRelativeVel = (targetShip.ExteriorRigidbody.velocity - this.ShipStats.Ship.ExteriorRigidbody.velocity);
            }
            else
            {
                shipRelativeVel = targetShip.ExteriorRigidbody.velocity;
            }

            return estimatedPos + shipRelativeVel * timeToTarget;
        }
        else
        {
            timeToTarget = 0f;
            distToTarget = 0f;
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Auto-aim tracking is off for ships without a team (TeamID -1).
    /// </summary>
    protected virtual bool AutoAimTrackingIsEnabled()
    {
        return ShipStats.Ship != null && ShipStats.Ship.TeamID != -1;
    }

    protected virtual string GetInfoString()
    {
        return "";
    }

    /// <summary>
    /// Uses the target's space location, not its sensor position, and the shared minimum-dot cone.
    /// </summary>
    protected virtual bool AutoAimShouldFireUpon(PLSpaceTarget ship)
    {
        Vector3 toTarget = (ship.GetSpaceLoc() - TurretInstance.FiringLoc.transform.position).normalized;
        Vector3 forward = TurretInstance.FiringLoc.transform.forward;
        return Vector3.Dot(toTarget, forward) > this.m_AutoAimMinDotPrd;
    }

    /// <summary>
    /// Only the master client fires, and only when IsFiring is set, charge is over 0.99, and
    /// MinFireDelay has passed since Fire last ran.
    /// </summary>
    protected virtual void CheckFire()
    {
        if (PhotonNetwork.isMasterClient && Time.time - this.LastFireTime > this.MinFireDelay && this.IsFiring && this.ChargeAmount > 0.99f)
        {
            InnerCheckFire();
        }
    }

    
    protected virtual void InnerCheckFire()
    {
        // Non-player ships outside the editor get up to 0.0025 units of random direction noise,
        // sent with the RPC so all peers spawn the same shot.
        Vector3 windNoise = Vector3.zero;
        if (!this.ShipStats.Ship.GetIsPlayerShip() && !Application.isEditor)
        {
            windNoise = UnityEngine.Random.onUnitSphere * 0.0025f * UnityEngine.Random.Range(0f, 1f);
        }
        PLPlayer playerController = PLServer.Instance.GetPlayerFromPlayerID(this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID));

        // Bots must aim within a cone from their metadata: clamp(0.4 + data * 0.01, 0, 0.995), or
        // 0.9 without metadata; e.g. data 30 needs dot above 0.7.
        if (playerController != null && playerController.IsBot && playerController.GetAIData() != null && PhotonNetwork.isMasterClient && Targeted_SpaceTarget != null)
        {
            PLPriorityMetadata_FloatRange metadata = playerController.GetPriorityMetadata<PLPriorityMetadata_FloatRange>(EAIPriorityListDisplayed.MAN_TURRET, (int)EManualTurretMetadata.GENERAL_DOTPRD);
            Vector3 toTarget = GetToTargetNormalized();
            if (Vector3.Dot(this.TurretInstance.FiringLoc.transform.forward, toTarget) <= Mathf.Clamp(0.4f + (metadata != null ? metadata.Data * 0.01f : 0.5f), 0f, 0.995f))
            {
                return;
            }
        }

        if (IsOverheated)
            return; // This covers the additional quickshow fire mode for pulse lasers.

        if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
        {
            // Each shot uses the current ServerProjIDCounter, which is then incremented, so
            // consecutive shots get distinct IDs.
            PLServer.Instance.photonView.RPC("TurretFire", PhotonTargets.All, new object[]
            {
                this.ShipStats.Ship.ShipID,
                this.TurretID,
                PLServer.Instance.ServerProjIDCounter,
                windNoise
            });
        }
        else
        {
            PLServer.Instance.photonView.RPC("AutoTurretFire", PhotonTargets.All, new object[]
            {
                this.ShipStats.Ship.ShipID,
                this.AutoTurretID,
                PLServer.Instance.ServerProjIDCounter,
                windNoise
            });
        }

        PLServer.Instance.ServerProjIDCounter++;

        // Extra burst shots are scheduled on PLServer at i * timing seconds, e.g. count 3 and
        // timing 0.5 give shots at 0.5 s and 1.0 s. They are not re-checked for heat or charge.
        for (int i = 1; i < m_BurstShotCount; i++)
        {
            PLServer.Instance.StartCoroutine(LateFire(i * m_BurstShotTiming));
        }
    }

    /// <summary>
    /// Sends one delayed burst shot with fresh noise and the next projectile ID; it rechecks only
    /// that the ship still exists before adding noise.
    /// </summary>
    IEnumerator LateFire(float inSecondsDelay)
	{
		yield return new WaitForSeconds(inSecondsDelay);

		Vector3 windNoise = Vector3.zero;
        if (this.ShipStats.Ship != null && !this.ShipStats.Ship.GetIsPlayerShip() && !Application.isEditor)
        {
            windNoise = UnityEngine.Random.onUnitSphere * 0.0025f * UnityEngine.Random.Range(0f, 1f);
        }

        if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
		{
			PLServer.Instance.photonView.RPC("TurretFire", PhotonTargets.All, new object[]
			{
				this.ShipStats.Ship.ShipID,
				this.TurretID,
				PLServer.Instance.ServerProjIDCounter,
				windNoise
			});
		}
		else
		{
			PLServer.Instance.photonView.RPC("AutoTurretFire", PhotonTargets.All, new object[]
			{
				this.ShipStats.Ship.ShipID,
				this.AutoTurretID,
				PLServer.Instance.ServerProjIDCounter,
				windNoise
			});
		}
		PLServer.Instance.ServerProjIDCounter++;
	}

    protected virtual bool ShouldLookForMissilesToShoot()
    {
        return true;
    }

    /// <summary>
    /// Tells other peers the new IsFiring value, using the auto-turret RPC and ID for auto turrets.
    /// </summary>
    protected virtual void UpdatedFiringStatus()
	{
		if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
		{
			PLServer.Instance.photonView.RPC("UpdateTurretStatus", PhotonTargets.Others, new object[]
			{
				this.ShipStats.Ship.ShipID,
				this.TurretID,
				this.IsFiring
			});
			return;
		} 
		PLServer.Instance.photonView.RPC("UpdateAutoTurretStatus", PhotonTargets.Others, new object[]
		{
			this.ShipStats.Ship.ShipID,
			this.AutoTurretID,
			this.IsFiring
		});
	}

	/// <summary>
	/// Charge, fire time and heat are updated before the instance checks, so a shot with no model
	/// still costs heat and resets charge. The projectile inherits ship velocity unless disabled,
	/// ignores the ship's own colliders, and is registered in the server's active list that
	/// auto-aim missile defence scans.
	/// </summary>
	public virtual void Fire(int inProjID, Vector3 dir)
	{
		this.ChargeAmount = 0f;
		this.LastFireTime = Time.time;
		this.Heat += this.HeatGeneratedOnFire;
        if (this.TurretInstance == null || this.TurretInstance.FiringLoc == null || this.TurretInstance.Proj == null)
        {
            return;
        }
        
		GameObject projObject = UnityEngine.Object.Instantiate(this.TurretInstance.Proj, this.TurretInstance.FiringLoc.transform.position, this.TurretInstance.FiringLoc.transform.rotation);
		if (projObject == null)
		{
			return;
		}
		if (this.UseShipVelocityWhenFiringProj && this.ShipStats.Ship.ExteriorRigidbody != null)
		{
			projObject.GetComponent<Rigidbody>().velocity = this.ShipStats.Ship.ExteriorRigidbody.velocity + dir * this.m_ProjSpeed;
		}
		else
		{
            projObject.GetComponent<Rigidbody>().velocity = dir * this.m_ProjSpeed;
        }
        projObject.GetComponent<PLProjectile>().ProjID = inProjID;
		projObject.GetComponent<PLProjectile>().OwnerShipID = this.ShipStats.Ship.ShipID;
		projObject.GetComponent<PLProjectile>().TurretID = this.TurretID;
		projObject.GetComponent<PLProjectile>().Damage = this.m_Damage * LevelMultiplier(0.15f, 1f) * ShipStats.TurretDamageFactor;
		projObject.GetComponent<PLProjectile>().MyDamageType = EDamageType.E_PHYSICAL;
        if (this.ShipStats.Ship.GetExteriorMeshCollider() != null)
		{
			Physics.IgnoreCollision(this.ShipStats.Ship.GetExteriorMeshCollider(), projObject.GetComponent<Collider>());
		}
		foreach (Collider collider in this.ShipStats.Ship.ExtraColliders)
		{
			if (collider != null)
			{
				Physics.IgnoreCollision(collider, projObject.GetComponent<Collider>());
			}
		}
		this.CurrentCameraShake += this.OnFire_CameraShakeAmt;
		if (this.FireTurretSoundSFX != "")
        {
            PLMusic.PostEvent(FireTurretSoundSFX, this.TurretInstance.gameObject);
        }
        // Firing drops the cloak unless it was switched on within the last 2 seconds.
        if (Time.time - ShipStats.Ship.LastCloakingSystemActivatedTime > 2f)
        {
            ShipStats.Ship.SetIsCloakingSystemActive(false);
        }
        
		PLServer.Instance.m_ActiveProjectiles.Add(projObject.GetComponent<PLProjectile>());
		if (this.TurretInstance != null && this.TurretInstance.GetComponent<Animation>() != null)
		{
			this.TurretInstance.GetComponent<Animation>().Play(this.TurretInstance.FireAnimationName);
		}
	}

	/// <summary>
	/// Hands the local pawn to this turret and switches the camera to turret mode, only on a
	/// PLShipInfo ship with a local pawn.
	/// </summary>
	public virtual void Activate()
	{
		PLPawn pawn = PLNetworkManager.Instance.MyLocalPawn;
		
		if (this.ShipStats.Ship as PLShipInfo != null && pawn != null)
		{
			pawn.MyController.IsControllingTurret = true;
			if (PLCameraSystem.Instance)
			{
				PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_Turret(this.TurretID, this.ShipStats.Ship));
			}
			if (this.TurretInstance.Targeting != null)
			{
				this.TurretInstance.Targeting.SetActive(false);
			}
			PLMusic.PostEvent("play_player_action_weapon_enter", PLNetworkManager.Instance.MyLocalPawn.gameObject);
		}
	}

	/// <summary>
	/// Clears control and returns the camera to the local pawn; it is also called from Unequip when
	/// the local player held the turret.
	/// </summary>
	public virtual void DeActivate()
	{
		if (this.TurretInstance != null && this.TurretInstance.Targeting != null)
		{
			this.TurretInstance.Targeting.SetActive(false);
		}

		this.ControlEnabled = false;
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			PLNetworkManager.Instance.MyLocalPawn.MyController.IsControllingTurret = false;
            if (PLCameraSystem.Instance)
            {
                PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
			}
			
			PLMusic.PostEvent("play_player_action_weapon_exit", PLNetworkManager.Instance.MyLocalPawn.gameObject);
		}
	}

	/// <summary>
	/// The master assigns IDs directly (auto: lowest free 1..23, main: 0, regular: lowest free
	/// 1..23); other clients ask the master through an RPC keyed by ship and component NetID.
	/// </summary>
	public override void Equip()
	{
		base.Equip();
		if (this.ShipStats.isPreview)
		{
			return;
		}

        this.VRViewRotationOffset = Quaternion.identity;

        if (PhotonNetwork.isMasterClient)
		{
			if (this.SlotType == ESlotType.E_COMP_AUTO_TURRET)
			{
				this.AutoTurretID = this.GetLowestAvailableAutoTurretID();
				return;
			}
			if (this.IsMainTurret)
			{
				this.TurretID = 0;
				return;
			}
			this.TurretID = this.GetLowestAvailableRegularTurretID();
			return;
		}
		else
		{
			if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET)
			{
				PLServer.Instance.photonView.RPC("ServerSendTurretID", PhotonTargets.MasterClient, new object[]
				{
					this.ShipStats.Ship.ShipID,
					this.NetID
				});
				return;
			}
			PLServer.Instance.photonView.RPC("ServerSendAutoTurretID", PhotonTargets.MasterClient, new object[]
			{
				this.ShipStats.Ship.ShipID,
				this.NetID
			});
		}
	}

	/// <summary>
	/// Scans 1..23 for the first ID no auto turret on the ship uses, e.g. with 1 and 2 taken it
	/// returns 3; with all 23 used it returns -1.
	/// </summary>
	private int GetLowestAvailableAutoTurretID()
	{
		List<PLShipComponent> components = this.ShipStats.GetComponentsOfType(ESlotType.E_COMP_AUTO_TURRET, false);
		for (int i = 1; i < 24; i++)
		{
			bool flag = false;
			using (List<PLShipComponent>.Enumerator enumerator = components.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLTurret plturret = enumerator.Current as PLTurret;
					if (plturret != null && plturret.AutoTurretID == i)
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same search for regular turrets; the main turret's ID 0 is outside the 1..23 range, so it
	/// never blocks a regular ID.
	/// </summary>
	private int GetLowestAvailableRegularTurretID()
	{
		List<PLShipComponent> components = this.ShipStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false);
		for (int i = 1; i < 24; i++)
		{
			bool flag = false;
			using (List<PLShipComponent>.Enumerator enumerator = components.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLTurret plturret = enumerator.Current as PLTurret;
					if (plturret != null && plturret.TurretID == i)
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// If the local player controls it, control is released (through the master when remote) and
	/// the view is restored. The model is then destroyed; IDs are reset to -1 only when a model
	/// existed.
	/// </summary>
	public override void Unequip()
	{
		base.Unequip();
		if (this.SlotType != ESlotType.E_COMP_AUTO_TURRET && PLServer.Instance != null && (int)PLNetworkManager.Instance.LocalPlayerID != -1 && (int)this.ShipStats.Ship.GetCurrentTurretControllerPlayerID(this.TurretID) == (int)PLNetworkManager.Instance.LocalPlayerID)
		{
			if (!PhotonNetwork.isMasterClient)
			{
				this.ShipStats.Ship.photonView.RPC("RequestTurretControl", PhotonTargets.MasterClient, new object[]
				{
					this.TurretID,
					-1
				});
			}
			else
			{
				this.ShipStats.Ship.RequestTurretControl(this.TurretID, -1);
			}
			this.DeActivate();
		}
        if (this.TurretInstance != null)
        {
            TurretID = -1;
            AutoTurretID = -1;
            GameObject.Destroy(this.TurretInstance.gameObject);
            this.TurretInstance = null;
        }
	}

	/// <summary>
	/// Maps a saved subtype to its turret class. Unlisted values, such as 2, 5 or 12, fall through
	/// to PLBasicTurret, and the two abyss types ignore inSubTypeData.
	/// </summary>
	public static PLShipComponent CreateTurretFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		switch (inSubType)
		{
		case 0: return new PLRailgunTurret(inLevel, inSubTypeData);
		case 1: return new PLLaserTurret(inLevel, inSubTypeData);
		case 3: return new PLSpreadshotTurret(inLevel, inSubTypeData);
		case 4: return new PLFocusLaserTurret(inLevel, inSubTypeData);
		case 6: return new PLBurstTurret(inLevel, inSubTypeData);
		case 7: return new PLCorruptedLaserTurret(inLevel, inSubTypeData);
		case 8: return new PLSporeTurret(inLevel, inSubTypeData);
		case 9: return new PLLightningTurret(inLevel, inSubTypeData);
		case 10: return new PLMissileTurret(inLevel, inSubTypeData);
		case 11: return new PLPhaseTurret(inLevel, inSubTypeData);
		case 13: return new PLDefenderTurret(inLevel, inSubTypeData);
		case 14: return new PLFlamelanceTurret(inLevel, inSubTypeData);
		case 15: return new PLBioHazardTurret(inLevel, inSubTypeData);
		case 16: return new PLScrapperTurret(inLevel, inSubTypeData);
		case 17: return new PLSylvassiTurret(inLevel, inSubTypeData);
		case 18: return new PLRailgunTurretAncient(inLevel, inSubTypeData);
		case 19: return new PLAbyssTurret(inLevel);
		case 20: return new PLAbyssWardenTurret(inLevel);
		default: return new PLBasicTurret(inLevel, inSubTypeData);
		}
	}

	public override string GetAdditionalLineLeft()
	{
		return "DPS\nPerf (DPS + Other)\nPerformance Total\nCost Ratio\nPower Ratio\nBalance Ratio";
	}

	/// <summary>
	/// Balance readout. gpc discounts weapons that heat up fast relative to their charge time:
	/// default 0.3 heat and 1.5 s give 1 - 0.44 = 0.56. At 120 DPS, dps = 120 * 0.01 * 0.56 =
	/// 0.672. Range adds 3000 * 0.00005 = 0.15, total 0.822, and cost and power ratios divide that
	/// by price and watts.
	/// </summary>
	public override string GetAdditionalLineRight()
    {
		float gpc = 1f - Mathf.Clamp01(this.HeatGeneratedOnFire * 2.2f / FireDelay); // Adjust glitchy/compressed performances to not be so overvalued.
        float dps = GetDPS() * 0.01f * gpc;
		float otherVal = this.TurretRange * 0.00005f;
		float perfIncOthers = dps + otherVal;
		float costLooksRight = perfIncOthers / this.GetScaledMarketPrice(true);
		float powerLooksRight = perfIncOthers / this.CalculatedMaxPowerUsage_Watts;
		costLooksRight *= 3000f;
		powerLooksRight *= 5000f;
		float totalRating = perfIncOthers + costLooksRight;

		return
$"{GetDPS():0.0} (adj {(GetDPS() * (gpc)):0.0})\n" +
$"({dps.ToString("0.0")} + {otherVal.ToString("0.0")})\n" +
$"{perfIncOthers:0.0}\n" +
$"{costLooksRight:0.0}\n" +
$"{powerLooksRight:0.0}\n" +
$"{totalRating:0.0}";
	}

	public override string GetExtraLineRight()
	{
		return base.GetExtraLineRight() + this.TurretRange.ToString("0") + " M\n";
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Range") + "\n";
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Damage") + "\n" + PLLocalize.Localize("Charge Time") + "\n" + PLLocalize.Localize("Dmg Type") + "\n";
	}

	/// <summary>
	/// Damage matches what a shot deals (base × level × ship factor); charge time is FireDelay
	/// divided by the ship's charge factor.
	/// </summary>
	public override string GetStatLineRight()
	{
		float baseDmg = this.m_Damage * LevelMultiplier(0.15f, 1f) * (this.ShipStats != null ? this.ShipStats.TurretDamageFactor : 1f);
		float chargeTime = this.FireDelay / (this.ShipStats != null ? this.ShipStats.TurretChargeFactor : 1f);
		return string.Concat(new string[]
		{
			baseDmg.ToString("0"),
			"\n",
			chargeTime.ToString("0.0"),
			"\n",
			this.GetDamageTypeString(),
			"\n"
		});
	}

	/// <summary>
	/// Damage per charge cycle; with 180 damage, multipliers 1 and FireDelay 1.5 this is 120.
	/// </summary>
	protected virtual float GetDPS()
	{
        float baseDmg = this.m_Damage * LevelMultiplier(0.15f, 1f) * (this.ShipStats != null ? this.ShipStats.TurretDamageFactor : 1f);
        float chargeTime = this.FireDelay / (this.ShipStats != null ? this.ShipStats.TurretChargeFactor : 1f);
        return baseDmg / chargeTime;
    }

	/// <summary>
	/// The ship's minimum turret range is the smallest range among equipped turrets.
	/// </summary>
	public override void AddStats(PLShipStats inStats)
	{
		base.AddStats(inStats);
		inStats.TurretRange_Min = Mathf.Min(this.TurretRange, inStats.TurretRange_Min);
	}

	public virtual bool ApplyLeadingToAutoAimShot()
    {
		return true;
    }

	protected virtual string GetTurretPrefabPath()
    {
		return "";
    }

    /// <summary>
    /// Seeded roll: base type 0..4 and level round(r^rarity * 4.51), so 0..5, with higher rarity
    /// favouring low levels. Then a chain of x/1361 rolls, each with a fresh draw, can override the
    /// type (14, 9, 11, 12, 10, 6); 12 and 2 both give a basic turret.
    /// </summary>
    public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		int num = plrand.Next() % 5;
		int inLevel = Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 4.51f);
		if (plrand.Next() % 1361 < 3)
		{
			num = 14;
		} 
        else if (plrand.Next() % 1361 < 7)
        {
            num = 9;
        }
        else if (plrand.Next() % 1361 < 3)
        {
            num = 11;
        }
        else if (plrand.Next() % 1361 < 30)
        {
            num = 12;
        }
        else if (plrand.Next() % 1361 < 30)
        {
            num = 10;
        }
        else if (plrand.Next() % 1361 < 9)
        {
            num = 6;
        }
        switch (num)
		{
		case 2:
        case 12:
            return new PLBasicTurret(inLevel, 0);
		case 0:
			return new PLRailgunTurret(inLevel, 0);
		case 1:
			return new PLLaserTurret(inLevel, 0);
		case 3:
			return new PLSpreadshotTurret(inLevel, 0);
		case 4:
			return new PLFocusLaserTurret(inLevel, 0);
        case 6:
			return new PLBurstTurret(inLevel, 0);
		case 10:
			return new PLMissileTurret(inLevel, 0);
        case 11:
			return new PLPhaseTurret(inLevel, 0);
        case 9:
			return new PLLightningTurret(inLevel, 0);
        case 14:
			return new PLFlamelanceTurret(inLevel, 0);
		}
		return null;
    }

    /// <summary>
    /// Spawns a networked tracker missile from the secondary firing point and spends one round. The
    /// missile gets launch velocity from ship velocity plus forward * 20 * speed, a target system,
    /// and a damage radius of 80 + damage * 0.1 (500 damage gives 130, lock-on range 52). Lock
    /// state is cleared and the full state is sent to other peers.
    /// </summary>
    public void ServerFireMissile(PLTrackerMissile inMissile, int inTargetShipID)
    {
        if (TurretInstance != null && inMissile.SubTypeData > 0)
        {
            GameObject obj = PhotonNetwork.Instantiate("NetworkPrefabs/SpecialObjects/Missiles/" + PLGlobal.Instance.TrackerMissilePrefabNames[inMissile.PrefabID], this.TurretInstance.OptionalSecondaryFiringLoc.transform.position, this.TurretInstance.OptionalSecondaryFiringLoc.transform.rotation, 0);
            obj.GetComponent<Rigidbody>().velocity = this.ShipStats.Ship.ExteriorRigidbody.velocity + this.TurretInstance.OptionalSecondaryFiringLoc.transform.forward * 20f * inMissile.Speed;
            PLMissle missile = obj.GetComponent<PLMissle>();
            missile.Speed = 30 * inMissile.Speed;
            missile.ProjID = PLServer.Instance.ServerProjIDCounter++;
            --inMissile.SubTypeData;
            missile.MaxDamage = inMissile.GetDamageAmount();
            missile.TargetShipID = inTargetShipID;
            missile.OwnerShipID = this.ShipStats.Ship.ShipID;
            missile.TurretID = this.TurretID;
            missile.TargetShipSystemID = inMissile.TargetedSystemID;
            missile.DmgRadius = 80 + inMissile.Damage * 0.1f;
            missile.LockOnRange = (missile.DmgRadius * 0.4f);
            missile.ExplodeRange *= 0.6f;
            missile.MaxLifetime *= 3f;
            missile.TrackingDelay = 0.5f;
            missile.AccelerationFactor *= 0.02f;
            missile.SetShouldLeadTargetShip(true);

            if(Time.time - this.ShipStats.Ship.LastCloakingSystemActivatedTime > 2f)
            {
                this.ShipStats.Ship.SetIsCloakingSystemActive(false);
            }

            LastFireMissileTime = Time.time;
            LockedOnAmount = 0f;
            TargetedMissileLockShip = null;
            TargetedMissileLockShipMissle = null;

            if(ShipStats.Ship.ExteriorRigidbody != null)
            {
                missile.SetLerpedSpeed(ShipStats.Ship.ExteriorRigidbody.velocity.magnitude * 1.5f);
            }

            missile.SendFullSyncToOthers();
        }
    }

    /// <summary>
    /// Missile HUD: ammo fraction, reload progress (0..1 over TrackerMissileReloadTime), and a
    /// label with launcher name, ammo count and targeted system; everything is zeroed without a
    /// launcher.
    /// </summary>
    public virtual void GetLeftUI2Info(out bool shouldShow, out float fillValue, out float fillValue2, out string labelText) {
        shouldShow = HasTrackingMissileCapability;
        if (shouldShow && ShipStats.Ship.SelectedMissileLauncher != null)
        {
            fillValue = Mathf.Clamp01((float)ShipStats.Ship.SelectedMissileLauncher.SubTypeData / (float)ShipStats.Ship.SelectedMissileLauncher.AmmoCapacity);
            fillValue2 = Mathf.Clamp01((Time.time - LastFireMissileTime) / TrackerMissileReloadTime);

            string targetedSystemStr;
            switch (ShipStats.Ship.SelectedMissileLauncher.TargetedSystemID)
            {
                case 0: targetedSystemStr = "ENGINEERING"; break;
                case 1: targetedSystemStr = "WEAPONS"; break;
                case 2: targetedSystemStr = "LIFE SUPPORT"; break;
                case 3: targetedSystemStr = "SCIENCE LAB"; break;
                default: targetedSystemStr = "N/A"; break;
            }

            labelText = ShipStats.Ship.SelectedMissileLauncher.Name.ToUpper() + " (" + ShipStats.Ship.SelectedMissileLauncher.SubTypeData + "/" + ShipStats.Ship.SelectedMissileLauncher.AmmoCapacity + ")" + "\n" + targetedSystemStr;
            
        }
        else
        {
            fillValue = 0f;
            fillValue2 = 0f;
            labelText = string.Empty;
        }
    }

    /// <summary>
    /// Full charge with no heat requests no power. Otherwise, in order: a controller gets the
    /// weapons-system health ratio, idle auto-aim gets that ratio times AutoAimPowerUsageRequest,
    /// leftover heat gets half the ratio to keep cooling, and anything else gets nothing.
    /// </summary>
    protected virtual void UpdatePowerUsage(PLPlayer currentOperator) {
        if(ChargeAmount >= 1f && Heat <= 0.001f)
        {
            this.m_RequestPowerUsage_Percent = 0f;
            IsPowerActive = false;
        }
        else if(currentOperator != null)
        {
            this.m_RequestPowerUsage_Percent = ShipStats.Ship.WeaponsSystem.GetHealthRatio();
            IsPowerActive = true;
        }
        else if(AutoAimEnabled && AutoAimTrackingIsEnabled())
        {
            this.m_RequestPowerUsage_Percent = AutoAimPowerUsageRequest * ShipStats.Ship.WeaponsSystem.GetHealthRatio();
            IsPowerActive = true;
        }
        else if(Heat > 0.001f)
        {
            this.m_RequestPowerUsage_Percent = ShipStats.Ship.WeaponsSystem.GetHealthRatio() * 0.5f;
            IsPowerActive = true;
        }
        else
        {
            this.m_RequestPowerUsage_Percent = 0f;
            IsPowerActive = false;
        }
    }

    protected virtual bool IsCurrentlyAbleToFire()
    {
        return !this.IsOverheated;
    }

    /// <summary>
    /// Auto-aim hook; the base version runs the pulse-beam logic with the current targets.
    /// </summary>
    protected virtual void TurretAutoAimPostUpdate(PLSpaceTarget targetedSpaceTarget = null, PLMissle targetedMissle = null, bool shouldFire = false)
    {
        UpdateQuickShowVisuals(targetedSpaceTarget, targetedMissle, shouldFire);
    }

    /// <summary>
    /// Manual-control hook; the base version runs the pulse-beam logic from local input only.
    /// </summary>
    protected virtual void TurretLocalPlayerPostUpdate()
    {
        UpdateQuickShowVisuals();
    }

    /// <summary>
    /// Projected heat (Heat + offset) must stay below 0.6 - heat per shot, or below 1 - heat per
    /// shot when bot-operated. With offset 0 and 0.3 per shot that is below 0.3, or below 0.7 for
    /// bots.
    /// </summary>
    protected virtual bool ShouldAIFire(bool operatedByBot, float heatOffset, float heatGeneratedOnFire)
    {
        float overHeatFix = Heat + heatOffset;
        return overHeatFix < 0.6f - heatGeneratedOnFire || (operatedByBot && overHeatFix < 1f - heatGeneratedOnFire);
    }
}
