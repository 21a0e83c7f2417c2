/*
 * Drives one networked character pawn in a Unity scene using Photon: it owns the camera,
 * flashlight, jetpack, animator choice and status-effect visuals, and advances all of them each
 * frame in Update. Damage arrives through RPC overrides and a private atmosphere path. These
 * adjust Health and the lerped vignette, saturation and exposure values, which Update then eases
 * back toward defaults. Update also rebuilds armor and maximum health every frame, gathers team
 * effects from nearby teammates and drives radiation, oxygen and atmosphere exposure. When Health
 * reaches zero it calls OnDeath, which may consume a REVIVE effect or else send NetworkDestroy to
 * all clients. OnPhotonSerializeView writes and reads five values in one fixed order, and both
 * sides must keep that order.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using System.Collections.Generic;
using Pathfinding;
using CodeStage.AntiCheat.ObscuredTypes;
using Behave.Runtime;
using RootMotion.FinalIK;

/*
 *  Base Player Pawn.
 */ 

public partial class PLPawn : PLPawnBase 
{
	/// <summary>
	/// -1 until SetPlayerID runs. Comparing this against the network manager's LocalPlayerID
	/// decides whether the pawn takes the local-player branches in Update.
	/// </summary>
	public int PlayerID = -1;
	/// <summary>
	/// Update keeps RepairPS active while less than 0.5 s has passed since this time. The MinValue
	/// start keeps the particles hidden until the first repair.
	/// </summary>
	[HideInInspector] public float LastRepairActiveTime = float.MinValue;
	public Transform PawnCamera;
	public Transform PawnCustomAppearanceCamera;
	public AudioSource HealingBeamAudioSource;
	/// <summary>
	/// Update lowers this by 2 per second, eases it toward 0 and clamps it to 0..4 times the
	/// CameraShake option. The camera's offset and tilt grow with its square.
	/// </summary>
	public float CameraShake = 0;
	/// <summary>
	/// One instance for the whole pawn. GetAtmoSettings(true) overwrites it in place, so every
	/// reference a caller holds sees the next refresh.
	/// </summary>
	private AtmoSettings AtmoSettings = new AtmoSettings();

	/// <summary>
	/// Non-empty means a sprint sound event is running. OnDestroy posts "stop_" plus this name and
	/// then clears it.
	/// </summary>
	public string SprintSPXEventName_CurrentlyPlaying = "";

	/// <summary>
	/// Captured from PawnCamera in Start. Each frame Update lerps the camera toward this pose plus
	/// LocalCameraOffsetForAnimation plus shake.
	/// </summary>
	public Vector3 OriginalCameraLocalPosition;
	public Quaternion OriginalCameraLocalRotation;
	/// <summary>
	/// Start sets this to 0.2 forward. Update eases it toward a running or item-specific offset,
	/// faster on the local pawn.
	/// </summary>
	public Vector3 LocalCameraOffsetForAnimation;

    /// <summary>
    /// Rebuilt in roughly one frame in five, and only on the viewed pawn. Entries are sorted so the
    /// highest alpha at the pawn's position comes first.
    /// </summary>
    [HideInInspector] public List<PLFogControlVolume> FogControlVolumes = new List<PLFogControlVolume>();

	bool m_HasBeenMovedInThePast = false;

	/// <summary>
	/// Effects applied to this pawn. Expired or null entries are removed at the end of every Update
	/// by comparing EndTime with the estimated server ms.
	/// </summary>
	[HideInInspector] public List<PawnStatusEffect> MyStatusEffects = new List<PawnStatusEffect>();
	/// <summary>
	/// Cleared and rebuilt in about one frame in ten. It holds only the SPICY_TEAM and HEAL_TEAM
	/// effects of living teammates in range.
	/// </summary>
	[HideInInspector] public List<PawnStatusEffect> MyStatusEffects_FromTeammates = new List<PawnStatusEffect>();

	public Vector3 LastPositionOutOfLiarsDiceGame = Vector3.zero;

	/// <summary>
	/// FixedUpdate clears this each physics step and refills it only for the local pawn aboard a
	/// ship.
	/// </summary>
	public PLUIScreen MyActiveScreen;

	/// <summary>
	/// Flicker lasts 2.5 s after the last request and disabling lasts 0.5 s. Update checks
	/// disabling first, so a disable request overrides a flicker.
	/// </summary>
	float LastShouldFlashlightFlickerRequestedTime = float.MinValue;
	float LastShouldFlashlightDisabledRequestedTime = float.MinValue;

    //call this when our player touches a lighting effect
	public void FlashlightShouldFlickerRequest()
    {
        // Each call restarts the 2.5 s flicker window and posts the flicker sound again, so a
        // caller that requests every frame posts the event every frame.
        LastShouldFlashlightFlickerRequestedTime = Time.time;
        PLMusic.PostEvent("play_sx_player_flashlight_flicker", this.gameObject);
    }

	public void FlashlightShouldDisableRequest()
    {
		// The flashlight stays dark only while calls keep coming at least every 0.5 s.
		LastShouldFlashlightDisabledRequestedTime = Time.time;
    }

	/// <summary>
	/// Sent through OnPhotonSerializeView. It narrows vertical look limits, doubles radiation
	/// decay, blocks atmosphere and oxygen damage and selects the exosuit mesh.
	/// </summary>
	private bool ExosuitIsActive = false;

	/// <summary>
	/// Overwritten each Update from MyPlayer.TeamID whenever a player is attached.
	/// </summary>
	public int TeamID = -1;
	public bool TEMP_UseGravity = true;

	public GameObject RepairPS;

	/// <summary>
	/// Multiplies the vertical mouse-look angle before it is applied to CameraRotationPoint.
	/// </summary>
	public float CameraRotationScale = 1f;

	/// <summary>
	/// TakeDamage, TakeFireDamage and TakeBoltDamage ignore hits for 1.5 s after this time. Oxygen,
	/// radiation and atmosphere damage do not check it.
	/// </summary>
	[HideInInspector]
	public float LastTeleportTime = float.MinValue;

	/// <summary>
	/// Fed to the animator's IdleAnimType. It eases toward the target at 0.1 times deltaTime, so a
	/// full change takes many seconds.
	/// </summary>
	float Idle_Anim_Type_Alpha = 0f;
	float Idle_Anim_Type_Alpha_Target = 0f;

	//We need to be able to access the current Room this pawn is in, in a convenient manner.
	public PLRoomArea MyRoomArea;

	public AudioClip[] Footsteps;

	private float LastCheckIfStuckTime = float.MinValue;

	public float HeadMinY = 0.42f;
	public float HeadMaxY = 0.55f;
	public float HeadSize = 0.08f;

	private float LastAtmoDmgTime = float.MinValue;

	/// <summary>
	/// Raised by sector and atmosphere radiation and decayed in Update, then clamped to 0..1 each
	/// frame. Above 0.1 it deals damage every 3 s.
	/// </summary>
	public float Radiation = 0f;
	/// <summary>
	/// Saved after the clamp so the next frame can tell whether radiation is rising, which keeps
	/// the radiation loop sound running.
	/// </summary>
	public float Radiation_LastFrame = 0f;

	public float LastGunFireTime = 0f;

	public Renderer[] HeadRenderers;

	[HideInInspector]
	public PlayableDirector CurrentControllingDirector = null;
	[HideInInspector]
	public Transform CurrentControllingDirector_Transform = null;

	public Light Flashlight;

	/// <summary>
	/// Read from the flashlight in Start. Update restores it whenever no flicker or disable request
	/// is active.
	/// </summary>
	float FlashlightIntensityOriginal;
	Material InvisibleShadowCasterMat;
	/// <summary>
	/// One entry per head renderer, holding that renderer's material as read in Start.
	/// </summary>
	Material[] OriginalHeadMats;

	public PLController MyController;
	public PLMouseLook[] MyMouseLooks;
	public PLMouseLook VerticalMouseLook;
	public PLMouseLook HorizontalMouseLook;

	public Transform AltBase;
	public Transform RiftCamera;

	bool bInit = false;

	/// <summary>
	/// Set true after every OnPhotonSerializeView call that finishes without a cast error.
	/// </summary>
	bool m_RecievedUpdate = false;

	public float TEMP_Dist = 0;
	public Vector3 TEMP_Dir = Vector3.zero;
	public Vector3 TEMP_Origin = Vector3.zero;
	public Vector3 TEMP_HitPoint = Vector3.zero;

	public float TEMP_BCPDiff = 0;

	/// <summary>
	/// GetAtmoSettings(true) runs at most every 0.5 s. Reads in between get the cached values.
	/// </summary>
	private float LastAtmoUpdateTime = 0f;

	public PLCustomPawn CustomPawn;

	public PLCustomPawn_Male CustomPawnMale;
	public PLCustomPawn_Female CustomPawnFemale;

	public AimIK LeftAimIK;
	public AimIK RightAimIK;
	public GameObject AimAtTarget;
	public ParticleSystem FireExtinguisherPS;

	/// <summary>
	/// When true, the local pawn skips the local-view branch near the end of Update and uses the
	/// branch for other pawns, which turns off mouse-look input.
	/// </summary>
	public bool FreeCameraEnabled = false;
	
	public MeshRenderer PawnLightMeshRenderer;
	public LensFlare PawnLightLensFlare;
	public Light PawnLightLensFlare_Light;
	float FlashlightLensFlareBrightness;
	Material PawnLightGlowMaterial;


	/// <summary>
	/// Decays by 0.01 per second and is clamped to 0..1. For example, 1.0 stays at or above 0.95,
	/// the achievement threshold for the local pawn, for about 5 seconds.
	/// </summary>
	public float BiscuitMadnessAmt = 0;

    public PLPawnIK MyIK;

	public Transform[] ItemRootTransforms;
	public Transform CurrentItemRootTransform;

	public bool IsAimingGun = false;

	/// <summary>
	/// Recomputed in Update from smoothed movement speed plus a BAC term.
	/// </summary>
	public float CurrentAccuracyRating = 0f;
	/// <summary>
	/// Accepts only stamps strictly newer than the last accepted one, so late or repeated
	/// unreliable packets cannot move the hands or head backward. An equal serverMs is ignored.
	/// </summary>
	public void VRNetUpdate(Vector3 left, Vector3 right, Vector3 head, Quaternion leftRot, Quaternion rightRot, Quaternion headRot, int serverMs)
	{
		if (LastestVRUpdateServerMs < serverMs)
		{
			LastestVRUpdateServerMs = serverMs;
            NetVRLeftHandPos = left;
			NetVRRightHandPos = right;
			NetVRHeadPos = head;
			NetVRHeadRot = headRot;
			NetVRLeftHandRot = leftRot;
			NetVRRightHandRot = rightRot;
			LastVRNetUpdateTime = Time.time;
		}
	}

	/// <summary>
	/// -10 means no VR update yet. Start resets it so a reused pawn does not look freshly updated.
	/// </summary>
	public float LastVRNetUpdateTime = -10f;

	/// <summary>
	/// Starts at int.MinValue so the first VRNetUpdate always passes the newer-stamp check.
	/// </summary>
	private int LastestVRUpdateServerMs = int.MinValue;

	public Vector3 NetVRLeftHandPos = Vector3.zero;
	public Vector3 NetVRRightHandPos = Vector3.zero;
	public Vector3 NetVRHeadPos = Vector3.zero;
	public Quaternion NetVRHeadRot;
	public Quaternion NetVRLeftHandRot;
	public Quaternion NetVRRightHandRot;

	/// <summary>
	/// Time of the last oxygen damage. The air-recycler block compares it with a talent- and
	/// effect-scaled interval.
	/// </summary>
	private float OxygenTakeDamageTime = 0f;
	/// <summary>
	/// Time of the last radiation damage. Update waits 3 s between radiation RPCs.
	/// </summary>
	private float RadTakeDamageTime = 0f;

	/// <summary>
	/// Post-processing drivers. Damage, heal and oxygen paths push these up or down, and the end of
	/// Update eases each back toward its rest value.
	/// </summary>
	public float LerpedExposureBoost = 0f;
	public float LerpedSaturationAmount = 0f;
	public float LerpedVignetteAmount = 0f;
	public float LerpedVignetteSize = 0f;
	public Color LerpedVignetteColor;

	public float LastAnimRPCTime = 0;
	public bool SpawnedInArena = false;

	public Transform CameraRotationPoint;
	public Vector3 CameraRotationPoint_ThirdPersonOffsetRotation;

	/// <summary>
	/// Counts seconds on the master client while no player is attached. Past 1 s the owned pawn is
	/// network-destroyed, and it resets to 0 as soon as a player exists.
	/// </summary>
	private float ServerTimeWithoutPlayer = 0f;

	/// <summary>
	/// Update adds deltaTime while the character controller is airborne and clamps the total to
	/// 0..10. On a grounded frame LastJumpTime takes the total, which holds the air time only on
	/// the landing frame and is 0 on later grounded frames.
	/// </summary>
	float LastJumpTime = 0;
	float TimeOffGround = 0;
	bool TimeOff_IsGroundCached = false;
	public float GetTimeOffGround()
	{
		return TimeOffGround;
	}

	public bool GetExosuitIsActive()
	{
		return ExosuitIsActive;
	}

	private bool m_IsSprinting = false;
	public bool IsSprinting
	{
		get
		{
			return m_IsSprinting;
		}
		set
		{
			m_IsSprinting = value;
		}
	}

	/// <summary>
	/// One entry per material across all head renderers, in renderer-then-material order. Materials
	/// without _EmissionColor hold black so indices stay aligned.
	/// </summary>
	Color[] HeadMaterialEmissiveColorsOriginal;

	/// <summary>
	/// Every child rigidbody, including inactive ones. Start makes each one kinematic.
	/// </summary>
	Rigidbody[] RagdollRigidbodies;

	public float FactionID = 0;

	public Transform JetpackSocket;
	public bool ShowJetpackVisuals = false;
	/// <summary>
	/// Created once in Update after the socket and the global prefab both exist. Its particle
	/// systems and lights are cached for per-frame toggling.
	/// </summary>
	private GameObject JetpackObj;
	private ParticleSystem[] JetpackPSs;
	private Light[] JetpackLights;

	/// <summary>
	/// Makes sure the jetpack play and stop events are posted only on a change of state, not every
	/// frame.
	/// </summary>
	private bool PlayingJetpackSFX = false;
	/// <summary>
	/// Set after the first death sound, so repeated OnDeath calls while Health stays at zero post
	/// it only once.
	/// </summary>
	private bool DeathSFXPlayed = false;

	//because our player rotation can reset itself for non-contiguous asynchronous packets, we have to use local values to get delta euler angles
	Vector3 LastEulerAngle = Vector3.zero;
	/// <summary>
	/// Per-frame signed degree changes from SignedAngleDiff against LastEulerAngle.
	/// DeltaEulerAngleSmooth turns them into degrees per second and eases toward that.
	/// </summary>
	public Vector3 DeltaEulerAngle = Vector3.zero;
	public Vector3 DeltaEulerAngleSmooth = Vector3.zero;

	public bool RecievedUpdate
	{
		get
		{
            return m_RecievedUpdate;
		}
		set
		{
            m_RecievedUpdate = value;
		}
	}

	/// <summary>
	/// The gender the current CustomPawn was chosen for. UpdateCustomPawn swaps pawns when
	/// MyPlayer's gender differs from it.
	/// </summary>
	bool CurrentGender_IsMale = false;
	/// <summary>
	/// The locomotion controller. currentAnimatorController records what Update last assigned, so
	/// MyAnim is reassigned only when the wanted controller changes.
	/// </summary>
	private RuntimeAnimatorController defaultAnimatorController;
	private RuntimeAnimatorController currentAnimatorController;

	public RuntimeAnimatorController DefaultAnimatorController
	{
		get 
		{
			return defaultAnimatorController;
		}
		set 
		{
			defaultAnimatorController = value;
		}
	}

	/// <summary>
	/// Alternate controllers that Update picks in the order dice game, then captain's chair, then
	/// default. With DeathAnimatorController null, NetworkDestroy destroys the owned pawn at once.
	/// </summary>
	public RuntimeAnimatorController CaptainsChairSittingAnimatorController;
	public RuntimeAnimatorController DiceGameSittingController;
	public RuntimeAnimatorController DeathAnimatorController;

	public bool HasBeenMovedInThePast
	{
		get
		{
            return m_HasBeenMovedInThePast;
		}
		set
		{
            m_HasBeenMovedInThePast = value;
		}
    }
	
	[PunRPC]
	public void Anim_PullLever()
	{
		// Plays only when the pawn is nearly still (smoothed squared delta below 2) and the slow
		// hand IK weight is above 0.97. Zeroing the weight then blocks this and the other Anim_
		// RPCs until the weight climbs past 0.97 again.
		if (DeltaPositionSmooth.sqrMagnitude < 2f && MyIK.TargetSlowHandIKWeight > 0.97f)
		{
			MyAnim.SetTrigger("PullLever");
			MyIK.TargetSlowHandIKWeight = 0f;
		}
	}

	[PunRPC]
	public void Anim_Pickup()
	{
		// Same stillness and IK-weight gate as Anim_PullLever. Zeroing the weight also drops
		// ItemAnimID to -1 in Update while the weight is at or below 0.5.
		if (DeltaPositionSmooth.sqrMagnitude < 2f && MyIK.TargetSlowHandIKWeight > 0.97f)
		{
			MyAnim.SetTrigger("Pickup");
			MyIK.TargetSlowHandIKWeight = 0f;
		}
	}

	[PunRPC]
	public void Anim_DropItem()
	{
		// Same gate and weight reset as the other Anim_ RPCs.
		if (DeltaPositionSmooth.sqrMagnitude < 2f && MyIK.TargetSlowHandIKWeight > 0.97f)
		{
			MyAnim.SetTrigger("DropItem");
			MyIK.TargetSlowHandIKWeight = 0f;
		}
	}
	
	[PunRPC]
	public void Anim_PushButton()
	{
		if (DeltaPositionSmooth.sqrMagnitude < 2f && MyIK.TargetSlowHandIKWeight > 0.97f)
		{
			// Range(0, 2) on ints returns 0 or 1, so each push animation is picked half the time.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				MyAnim.SetTrigger("PushButton");
			}
			else
			{
				MyAnim.SetTrigger("PushButton2");
			}
			MyIK.TargetSlowHandIKWeight = 0f;
		}
	}

	bool ShouldPlaySound = false;

	bool isRadiationSFXSoundPlaying = false;

	protected override void Start()
	{
		base.Start();

		// Starting values for the post-processing drivers. Update eases saturation back to 1 and
		// exposure boost down to 0.
		LerpedSaturationAmount = 1f;
		LerpedExposureBoost = 2f;

		CameraRotationPoint_ThirdPersonOffsetRotation = new Vector3(5.26f, 0, 0f);

		LastVRNetUpdateTime = -10f;

		// Registering in AllPawns lets other pawns find this one when gathering teammate effects.
		PLGameStatic.Instance.AllPawns.Add(this);
	
		// The pawn survives scene loads, so it goes away only through the explicit
		// PhotonNetwork.Destroy paths.
		DontDestroyOnLoad(gameObject);

		// Sets LastTeleportTime, which gives 1.5 s of immunity to the teleport-gated damage right
		// after spawning. It also sets LastFramePosition so the first PositionDelta is not
		// measured from an old position.
		OnTeleport();
		
		if (PawnCamera != null)
		{
			OriginalCameraLocalPosition = PawnCamera.transform.localPosition;
			OriginalCameraLocalRotation = PawnCamera.transform.localRotation;
		}

		LocalCameraOffsetForAnimation = Vector3.forward * 0.2f;
		
		InvisibleShadowCasterMat = Resources.Load("InvisibleShadowCaster") as Material;

		RagdollRigidbodies = GetComponentsInChildren<Rigidbody>(true);

		// Kinematic bodies are moved only by the animation, so the ragdoll does not fall while the
		// pawn is alive.
		foreach(Rigidbody rb in RagdollRigidbodies)
		{
			rb.isKinematic = true;
		}

		if (Flashlight != null)
		{
			FlashlightIntensityOriginal = Flashlight.intensity;

			Flashlight.shadowNearPlane = 1.34f;
		}

		// An empty array lets the loops below run zero times when no head renderers are assigned.
		if (HeadRenderers == null)
		{
			HeadRenderers = new Renderer[0];
		}

        int iter = 0;

		OriginalHeadMats = new Material[HeadRenderers.Length];

		// Counts every material first so the emissive array can be sized. For example, renderers
		// with 3 and 1 materials give 4 entries.
		int numMats = 0;
		foreach(Renderer ren in HeadRenderers)
		{
			foreach (Material mat in ren.materials)
			{
				numMats++;
			}
		}

        if (MyAnim != null)
        {
            DefaultAnimatorController = MyAnim.runtimeAnimatorController;
            currentAnimatorController = DefaultAnimatorController;
        }
		

		HeadMaterialEmissiveColorsOriginal = new Color[numMats];

		iter = 0;
		foreach(Renderer ren in HeadRenderers)
		{
			foreach (Material mat in ren.materials)
			{
				if (mat.HasProperty("_EmissionColor"))
				{
					HeadMaterialEmissiveColorsOriginal[iter] = mat.GetColor("_EmissionColor");
				}
				else
				{
					HeadMaterialEmissiveColorsOriginal[iter] = Color.black;
				}	
				iter++;
			}
		}

		iter = 0;
		foreach (Renderer ren in HeadRenderers)
		{
			OriginalHeadMats[iter] = ren.material;
			iter++;
		}

		if (PawnLightMeshRenderer != null)
        {
            AddCustomLightingMaterial(PawnLightMeshRenderer);
        }

		// Empty here. It is also called from OnPhotonInitialize, so a derived pawn's setup runs
		// both at Start and at network initialisation.
		SetupAnimator();

		if (PawnLightLensFlare != null)
		{
			 PawnLightLensFlare_Light = PawnLightLensFlare.GetComponent<Light>();
		}
	}
	
	/// <summary>
	/// Preview pawns never take damage. Every other pawn follows the base rule.
	/// </summary>
	public override bool ShouldTakeDamage()
	{
		if (base.ShouldTakeDamage())
		{
			if (PreviewPawn == true)
			{
				return false;
			}

			return true;
		}

		return false;
	}

	protected virtual void SetupAnimator()
	{
	}

	/// <summary>
	/// Returns -1 without a player or TLI. The teammate scan in Update compares these values, so
	/// two pawns that both lack a TLI count as being in the same sub hub.
	/// </summary>
	public int GetSubHub()
	{
		if (MyPlayer != null)
		{
			if (MyPlayer.MyCurrentTLI != null)
			{
				return MyPlayer.MyCurrentTLI.SubHubID;
			}
		}

		return -1;
	}

	//Returns:  Direction to Target Position, and the distance away that direction is from this Pawn.
	public void GetDistAndDirToTargetPos(Vector3 inTargetPos, out Vector3 outDir, out float outDist)
	{
		if (MyCharacterController != null)
		{
			Vector3 sphereCastSphereStartPos = transform.position - ((MyCharacterController.height * 0.5f) + MyCharacterController.radius) * transform.up;
			
			outDir = PLGlobal.GetDirPointToLine(sphereCastSphereStartPos, transform.up, inTargetPos);
			outDist = PLGlobal.GetDistPointToLine(sphereCastSphereStartPos, transform.up, inTargetPos);
		}
		else
		{
			outDir = Vector3.zero;
			outDist = 0f;

			Debug.Log("error: MyCharacterController is null!");
		}
	}

	/// <summary>
	/// Also registers this pawn as MyLocalPawn when the ID matches the local player. Nothing here
	/// clears that registration.
	/// </summary>
	public void SetPlayerID(int inID)
	{
		PlayerID = inID;

        if (PlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
        {
			PLNetworkManager.Instance.MyLocalPawn = this;
        }
    }

    void OnPhotonInitialize()
	{
		SetupAnimator();
	}

	/// <summary>
	/// Write order: PlayerID, sprinting, jetpack visuals, exosuit, CanBeRevived. The reader casts
	/// in the same order, and false is sent for CanBeRevived when no player is attached.
	/// </summary>
	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);

        try
        {
			if (stream.isWriting)
			{
				stream.SendNext(PlayerID);

				stream.SendNext(m_IsSprinting);
				stream.SendNext(ShowJetpackVisuals);
				stream.SendNext(ExosuitIsActive);

				if (GetPlayer() != null)
                {
					stream.SendNext(GetPlayer().CanBeRevived);

				}
				else
                {
					stream.SendNext(false);
				}
			}
			else
			{
				// Runs SetPlayerID on every received frame, so the local-pawn registration is
				// checked again each time.
				SetPlayerID((int)stream.ReceiveNext());
				
				m_IsSprinting = (bool)stream.ReceiveNext();
				ShowJetpackVisuals = (bool)stream.ReceiveNext();
				ExosuitIsActive = (bool)stream.ReceiveNext();
				bool CanBeRevived = (bool)stream.ReceiveNext();

				if (GetPlayer() != null)
                {
					GetPlayer().CanBeRevived = CanBeRevived;
				}
			}
			// An InvalidCastException from a mismatched cast skips this line. Fields read before
			// the failure keep their new values.
			RecievedUpdate = true;
		}
		catch (InvalidCastException)
		{

		}
	}
	
	public int GetTeamID()
	{
		return TeamID;
	}

	public override string GetName()
	{
		if (MyPlayer != null)
		{
			return MyPlayer.GetPlayerName(false);
		}

		return "";
	}

	/// <summary>
	/// True when dead, during a cutscene, or when the camera mode's exact type is
	/// PLCameraMode_Scripted. GetType equality means subclasses of that mode do not count.
	/// </summary>
	public bool ExteriorViewActive()
	{
		bool IsInCameraModePiloted = PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.GetType() == typeof(PLCameraMode_Scripted);

		return (IsDead || IsInCameraModePiloted || PLCameraSystem.Instance.IsCameraControlledByCutscene());
	}

	/// <summary>
	/// The viewed pawn in first person keeps only the shadows of its head renderers, so the head is
	/// not drawn in front of the camera. Every other case renders the head normally and copies the
	/// body's layer onto each head renderer.
	/// </summary>
	void UpdateClothingMaterial()
	{
		if (this == PLNetworkManager.Instance.ViewedPawn && PLNetworkManager.Instance != null && ExteriorViewActive() == false)
		{
			foreach(Renderer ren in HeadRenderers)
			{
				ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
			}
		}
		else
		{
			foreach(Renderer ren in HeadRenderers)
			{
				ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			}
		}

		if (MySkinnedMeshRenderer != null)
		{
			foreach (Renderer headRenderer in HeadRenderers)
			{
				headRenderer.gameObject.layer = MySkinnedMeshRenderer.gameObject.layer;
			}
		}
	}

	/// <summary>
	/// Runs after the Update calls, so PositionDelta and ForwardDelta cover a whole frame's
	/// movement. SendNetUpdate and the accuracy rating read PositionDelta.
	/// </summary>
	protected override void LateUpdate()
	{
        PositionDelta = transform.position - LastFramePosition;

        LastFramePosition = transform.position;

		if (HorizontalMouseLook != null)
		{
			ForwardDelta = HorizontalMouseLook.transform.forward - LastFrameForward;
			LastFrameForward = HorizontalMouseLook.transform.forward;
		}
	}

	/// <summary>
	/// Each LIFESTEAL effect adds 10% of the damage times its strength, and effects stack. For
	/// example, 40 damage with strength 2 heals 8, capped at MaxHealth.
	/// </summary>
	public override void OnSuccessfulDamageToEnemy(PLCombatTarget enemy, float amt)
	{
		base.OnSuccessfulDamageToEnemy(enemy, amt);

		// HEALING SIPHON
		foreach (PawnStatusEffect se in MyStatusEffects)
		{
            if (se != null && se.Type == EPawnStatusEffectType.LIFESTEAL)
            {
                Health += amt * 0.1f * se.Strength;
                Health = Mathf.Clamp(Health, 0, MaxHealth);
            }
        }
	}

	/// <summary>
	/// Clearing CanBeRevived first means a second revive RPC finds the flag false and does nothing.
	/// The revived pawn returns at half MaxHealth and copies the reviver's SpawnedInArena.
	/// </summary>
	[PunRPC]
	public void Revive(int playerIDThatRevivedYou)
	{
		if (PLServer.Instance != null && GetPlayer() != null)
        {
            PLPlayer PlayerThatRevivedYou = PLServer.Instance.GetPlayerFromPlayerID(playerIDThatRevivedYou);

            if (IsDead && GetPlayer().CanBeRevived)
            {
				GetPlayer().CanBeRevived = false;

                IsDead = false;
				Health = ((float)MaxHealth * 0.5f);

                MyPlayer.SetPawn(this);

                if (PlayerThatRevivedYou != null && PlayerThatRevivedYou.GetPawn() != null)
                {
                    SpawnedInArena = PlayerThatRevivedYou.GetPawn().SpawnedInArena;
                }

                // Only the revived player's own client resets the camera, closes menus and shows
                // the green crew message naming the reviver.
                if (GetPlayer() == PLNetworkManager.Instance.LocalPlayer)
                {
                    PLNetworkManager.Instance.MyLocalPawn = this;

                    PLNetworkManager.Instance.MainMenu.CloseAllActiveMenus();

                    PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());

                    if (PlayerThatRevivedYou != null)
                    {
                        string text = "[STR0] revived you!";
                        Color color = Color.green;
                        int priority = 0;
                        string prefix = "CRW";
                        string inputstr = PLReadableStringManager.Instance.GetFormattedResultFromInputString(PlayerThatRevivedYou.GetPlayerName(false));

                        PLServer.Instance.AddCrewWarning_OneString(text, color, priority, prefix, inputstr);
                    }
                }
            }
        }
	}
	
    [PunRPC]
    public override void Heal(float inDmg)
    {
        // The green vignette pulse happens only when FloatEquality, called with 10 as its third
        // argument, reports Health and MaxHealth as unequal after the heal.
        base.Heal(inDmg);

        if (PLGlobal.FloatEquality(MaxHealth, Health, 10f) == false)
		{
			LerpedVignetteAmount += 1f;
			LerpedVignetteAmount = Mathf.Clamp(LerpedVignetteAmount, 0, 5f);
			LerpedVignetteSize = 1f;
			LerpedVignetteColor = new Color(0f, 0.75f, 0f, 0.75f);
		}
	}

    /// <summary>
    /// Hits of 5 or less, and pawns outside the local player's TLI and interior, make no sound. The
    /// ice cue also needs an atmosphere temperature below -0.25 and a photonView owned by this
    /// client.
    /// </summary>
    private void PlayDamageEmoteSFX(float inDamage)
    {
        //emote sfx
        if (inDamage > 5f && ShouldPlaySound)
        {
            switch (PawnType)
            {
                case EPawnType.E_CREWMAN:

                    switch (MyPlayer.RaceID)
                    {
                        case EPlayerRace.HUMAN:

                            if (CurrentGender_IsMale)
                            {
                                PLMusic.PostEvent("play_sx_player_emote_takedamage", this.gameObject);
                            }
                            else
                            {
                                PLMusic.PostEvent("play_sx_player_emote_takedamage_f", this.gameObject);
                            }

                            break;

                        case EPlayerRace.SYLVASSI:

                            PLMusic.PostEvent("play_sx_player_sylvassi_takedamage", this.gameObject);

                            break;

                        case EPlayerRace.ROBOT:

                            PLMusic.PostEvent("play_sx_player_robot_takedamage", this.gameObject);

                            break;

                    }

                    break;

                case EPawnType.E_METAL_BANDIT:
                case EPawnType.E_HEAVY_METAL_BANDIT:

                    PLMusic.PostEvent("play_sx_npc_metalbandit_takedamage", this.gameObject);

                    break;

                case EPawnType.E_CRYSTAL:

                    break;
            }

            //ice reaction 
            AtmoSettings atmoSet = GetAtmoSettings(false);

            if (atmoSet != null && atmoSet.Temperature < -0.25f && photonView.isMine)
            {
                PLMusic.PostEvent("play_sx_player_takedamage_ice", this.gameObject);
            }
        }
    }

    /// <summary>
    /// Unlike the damage cue, this has no damage threshold and no ShouldPlaySound check. Human crew
    /// reuse the take-damage events, while metal bandits get a separate destroyed event.
    /// </summary>
    private void PlayDeathEmoteSFX()
    {
        //death emote sfx
        if (MyPlayer == null)
        {
            return;
        }

        switch (PawnType)
        {
            case EPawnType.E_CREWMAN:

                switch (MyPlayer.RaceID)
                {
                    case EPlayerRace.HUMAN:

                        if (CurrentGender_IsMale)
                        {
                            PLMusic.PostEvent("play_sx_player_emote_takedamage", this.gameObject);
                        }
                        else
                        {
                            PLMusic.PostEvent("play_sx_player_emote_takedamage_f", this.gameObject);
                        }

                        break;

                    case EPlayerRace.SYLVASSI:

                        PLMusic.PostEvent("play_sx_player_sylvassi_takedamage", this.gameObject);

                        break;

                    case EPlayerRace.ROBOT:

                        PLMusic.PostEvent("play_sx_player_robot_takedamage", this.gameObject);

                        break;

                }

                break;

            case EPawnType.E_METAL_BANDIT:
            case EPawnType.E_HEAVY_METAL_BANDIT:

                PLMusic.PostEvent("play_sx_npc_metalbandit_destroyed", this.gameObject);

                break;

            case EPawnType.E_CRYSTAL:

                break;
        }

        //ice reaction 
        AtmoSettings atmoSet = GetAtmoSettings(false);

        if (atmoSet != null && atmoSet.Temperature < -0.25f && photonView.isMine)
        {
            PLMusic.PostEvent("play_sx_player_takedamage_ice", this.gameObject);
        }
    }
	
	[PunRPC]
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
        // Order: god mode, death, the 1.5 s teleport grace, then the sound with the unreduced
        // damage. A player whose class ID is 3 then has damage cut by 10% per point of talent 25,
        // so 30 damage with 3 points becomes 21.
        if (GetPlayer() != null && GetPlayer().IsGodModeActive == true)
        {
			return;
        }

		if ((bool)IsDead)
		{
			return;
		}

		if (TimeSinceLastTeleport() < 1.5f)
		{
			return;
		}
        
        PlayDamageEmoteSFX(inDmg);

		if (GetPlayer() != null && GetPlayer().GetClassID() == 3)
        {
			inDmg *= 1f - (int)GetPlayer().Talents[25] * 0.1f;
		}

		base.TakeDamage(inDmg, combat, attackerCombatTargetID);

		// The vignette grows by a fifth of the damage and is capped at 5, so 30 damage adds 6 and
		// hits the cap.
		LerpedVignetteAmount += inDmg * 0.2f;
		LerpedVignetteAmount = Mathf.Clamp(LerpedVignetteAmount, 0, 5f);
		LerpedVignetteSize = 1f;
		LerpedVignetteColor = new Color(0.75f, 0f, 0f, 0.75f);
	}

	/// <summary>
	/// Called only from the owner's atmosphere block in Update. It has no teleport grace and does
	/// not call OnDeath, because the Health check later in the same Update does that.
	/// </summary>
	void TakeAtmoDmg(float inDmg)
	{
        if (GetPlayer() != null && GetPlayer().IsGodModeActive == true)
        {
			return;
        }

        if ((bool)IsDead)
		{
			return;
		}

        PlayDamageEmoteSFX(inDmg);

		Health -= inDmg;
		Health = Mathf.Clamp(Health, 0, MaxHealth);
		LastDamageTakenTime = Time.time;
		LastHit_PlayerID = -1;
		LastHit_CombatTargetID = -1;
		LastHit_String = "Environment";

		// Adds the full damage to the vignette. With the 5-point minimum for atmosphere damage,
		// one tick often reaches the cap of 5.
		LerpedVignetteAmount += inDmg;
		LerpedVignetteAmount = Mathf.Clamp(LerpedVignetteAmount, 0, 5f);
		LerpedVignetteSize = 1f;
		LerpedVignetteColor = new Color(0.75f, 0f, 0f, 0.75f);
    }
	
	[PunRPC]
	public override void TakeOxygenDamage(float inDmg)
	{
        if (GetPlayer() != null && GetPlayer().IsGodModeActive == true)
        {
			return;
        }

        if ((bool)IsDead)
		{
			return;
		}

		// Each EMERGENCY effect multiplies the damage by (1 - 0.1 × strength). For example, the
		// usual 15 with strength 2 becomes 12.
		foreach (PawnStatusEffect se in MyStatusEffects)
		{
			if (se != null && se.Type == EPawnStatusEffectType.EMERGENCY)
			{
				inDmg *= 1 - se.Strength * 0.1f;
			}
		}

		Health -= inDmg;
		Health = Mathf.Clamp(Health, 0, MaxHealth);
		LastDamageTakenTime = Time.time;
		PlayDamageEmoteSFX(inDmg);
		LastHit_PlayerID = -1;
		LastHit_CombatTargetID = -1;
		LastHit_String = "No Oxygen";
		// Drains colour completely. The end of Update restores it toward 1 at 0.1 times deltaTime,
		// so the recovery is slow.
		LerpedSaturationAmount = 0f;
		LerpedVignetteAmount += inDmg * 0.1f;

		LerpedVignetteAmount = Mathf.Clamp(LerpedVignetteAmount, 0, 5f);
		LerpedVignetteSize = 1f;
		LerpedVignetteColor = new Color(0.75f, 0f, 0f, 0.75f);

		// Oxygen damage ends the pawn right away instead of waiting for Update's health check.
		if (Health <= 0f)
		{
			OnDeath();
		}
    }

	[PunRPC]
	public override void TakeFireDamage(float inDmg)
	{
        if (GetPlayer() != null && GetPlayer().IsGodModeActive == true)
        {
			return;
        }

        if ((bool)IsDead)
		{
			return;
		}

		if (TimeSinceLastTeleport() < 1.5f)
		{
			return;
		}

		// Race SYLVASSI triples fire damage before EMERGENCY subtracts 10 × strength. For example,
		// 8 becomes 24, then 14 with strength 1.
		if (GetPlayer() != null && GetPlayer().RaceID == EPlayerRace.SYLVASSI)
        {
			inDmg *= 3f;
		}

		foreach (PawnStatusEffect se in MyStatusEffects)
		{
			if (se != null && se.Type == EPawnStatusEffectType.EMERGENCY)
			{
				inDmg -= 10f * se.Strength;
			}
		}
		PlayDamageEmoteSFX(inDmg);

		// When EMERGENCY reduces the damage to zero or less, Health and the vignette stay
		// unchanged. The last-hit cause is still set to Fire and the death check still runs.
		if (inDmg > 0)
		{
            Health -= inDmg;
            Health = Mathf.Clamp(Health, 0, MaxHealth);
            LastDamageTakenTime = Time.time;
            LerpedVignetteAmount += inDmg;
			LerpedVignetteAmount = Mathf.Clamp(LerpedVignetteAmount, 0, 5f);
			LerpedVignetteSize = 1f;
			LerpedVignetteColor = new Color(0.75f, 0f, 0f, 0.75f);
		}
		
		LastHit_PlayerID = -1;
		LastHit_CombatTargetID = -1;
		LastHit_String = "Fire";

		if (Health <= 0f)
		{
			OnDeath();
		}
    }
	
	[PunRPC]
	public override void TakeRadiationDamage(float inDmg)
	{
        if (GetPlayer() != null && GetPlayer().IsGodModeActive == true)
        {
			return;
        }

        if ((bool)IsDead)
		{
			return;
		}

        PlayDamageEmoteSFX(inDmg);
		float dmgMultiplier = 1f;

		if (GetPlayer() != null)
        {
			// Each point of talent 40 cuts radiation damage by 8%, so 3 points apply 76%.
			// AvgDamageOverTime still adds the unreduced amount.
			dmgMultiplier = 1f - (int)GetPlayer().Talents[40] * 0.08f;
        }

		Health -= inDmg * dmgMultiplier;
		Health = Mathf.Clamp(Health, 0, MaxHealth);
		LastDamageTakenTime = Time.time;
		AvgDamageOverTime += inDmg;

		// Saturation drops by 0.05 per point of damage. The usual 15 from Radiation 0.5 removes
		// 0.75.
		LerpedSaturationAmount -= 0.05f * inDmg;
		LerpedSaturationAmount = Mathf.Clamp01(LerpedSaturationAmount);

		LerpedVignetteAmount += inDmg * 0.1f;

		LerpedVignetteAmount = Mathf.Clamp(LerpedVignetteAmount, 0, 5f);
		LerpedVignetteSize = 1f;
		LerpedVignetteColor = new Color(0.75f, 0f, 0f, 0.75f);
		
		LastHit_PlayerID = -1;
		LastHit_CombatTargetID = -1;
		LastHit_String = "Radiation";

		if (Health <= 0f)
		{
			OnDeath();
		}
    }

	[PunRPC]
	public override void TakeBoltDamage(float inDmg, int inBoltID, int pawnBaseID, bool isHeadshot)
	{
		// No death check here. It is left to the base, after god mode and the teleport grace.
		if (GetPlayer() != null && GetPlayer().IsGodModeActive == true)
		{
			return;
		}

		if (TimeSinceLastTeleport() < 1.5f)
		{
			return;
		}

		base.TakeBoltDamage(inDmg, inBoltID, pawnBaseID, isHeadshot);
    }

    void OnGUI()
	{
		if (PLNetworkManager.Instance != null)
		{
			if (this == PLNetworkManager.Instance.MyLocalPawn)
			{
                // Only the local pawn draws its active item's GUI, and nothing is drawn while a
                // cutscene controls the camera.
                if (MyPlayer != null && MyPlayer.MyInventory != null && MyPlayer.MyInventory.ActiveItem != null && PLCameraSystem.Instance.IsCameraControlledByCutscene() == false)
                {
					MyPlayer.MyInventory.ActiveItem.DrawGUI();
				}
			}
		}
	}

	
	public Vector3 GetFloorPos()
	{
		// The character controller's centre is moved into world space, then half the height is
		// subtracted along world Y rather than the pawn's up axis.
		return transform.TransformPoint(MyCharacterController.center) - new Vector3(0f, MyCharacterController.height * 0.5f, 0f);
	}

	public int GetCurrentRaycastCollisionMask()
	{
        if (GetPlayer() != null && GetPlayer().OnPlanet)
        {
			// The mask returned depends only on whether the player is on a planet. With no player
			// the second mask is used.
			return -2147482624;
        }

		return 2050;
	}

	//Sends position and rotation from this pawn on the network.
	protected override void SendNetUpdate()
	{
		// Pitch comes from the vertical look's negated RotationY and yaw from the horizontal
		// look's RotationX. The local VR player sends the actual transform angles instead, and
		// bots send the transform's yaw.
		Quaternion finalSendRot;

		if (VerticalMouseLook == null || HorizontalMouseLook == null)
        {
			finalSendRot = transform.rotation;
        }
        else
        {
		    finalSendRot = Quaternion.Euler(-VerticalMouseLook.RotationY, HorizontalMouseLook.RotationX, 0f);

            if (GetPlayer() != null)
            {
                if (PLSteamVR_AllPlatforms.XRSettingsenabled && GetPlayer() == PLNetworkManager.Instance.LocalPlayer)
                {
                    finalSendRot = Quaternion.Euler(new Vector3(VerticalMouseLook.transform.eulerAngles.x, HorizontalMouseLook.transform.eulerAngles.y, 0f));
                }
                else if (GetPlayer().IsBot)
                {
                    finalSendRot = Quaternion.Euler(new Vector3(-VerticalMouseLook.RotationY, HorizontalMouseLook.transform.eulerAngles.y, 0f));
                }
            }
        }

		// Extrapolates 0.1 s ahead from the last frame's velocity. For example, moving 0.05 units
		// in a 1/60 s frame is 3 units per second and adds 0.3 units.
		Vector3 finalSendPos = transform.position + 0.1f * PositionDelta / Time.unscaledDeltaTime;

		// In VR the local player sends the headset camera's horizontal position while it is within
		// 5 units and the starmap is closed, keeping the pawn's own height.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && GetPlayer() == PLNetworkManager.Instance.LocalPlayer)
		{
			if (PLStarmap.Instance.IsActive == false)
			{
				if (Vector3.SqrMagnitude(PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position - transform.position) < 5f * 5f)
				{
					finalSendPos = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position;

					finalSendPos = new Vector3(finalSendPos.x, transform.position.y, finalSendPos.z);
				}
			}
		}
		

		if (PLServer.Instance != null)
        {
            // Sends when the pawn moves fast, turns more than 2 degrees, drifts more than 0.2
            // squared units from the last sent position, or on a random 2-in-20 chance. The random
            // sends keep idle pawns refreshed, and the LastSent values change only when a packet
            // goes out.
            if (DeltaPositionSmoothFast.sqrMagnitude > 0.05f || Quaternion.Angle(LastSentNetRot, finalSendRot) > 2.0f || UnityEngine.Random.Range(0, 20) < 2 || Vector3.SqrMagnitude(LastSentNetPos - finalSendPos) > 0.2f)
            {
                LastSentNetPos = finalSendPos;
                LastSentNetRot = finalSendRot;

                if (MyController != null)
                {
                    PLServer.Instance.SendUnreliablePawnPositionUpdateToOthers(CombatTargetID, LastSentNetPos, LastSentNetRot, MyController.JetpackActive);
                }
                else
                {
                    PLServer.Instance.SendUnreliablePawnBasePositionUpdateToOthers(CombatTargetID, LastSentNetPos, LastSentNetRot);
                }
            }
        }
	}

	//Handles networked position and rotation updates.
	public override void NetworkUpdate(Vector3 inPos, Quaternion inRot)
	{
		base.NetworkUpdate(inPos, inRot);

        // For bots, the received rotation also becomes the controller's TargetRot so a bot's
        // turning follows the network.
        if (GetPlayer() != null && GetPlayer().IsBot)
        {
			if (MyController != null)
            {
				MyController.TargetRot = inRot;
			}
        }
	}

	protected override void SetupTargetRot()
	{

	}

    /// <summary>
    /// Returns the shortest angular separation in 0..180 with a sign. For a=10 and b=350, the
    /// difference -340 gives separation 20, and since -340 lies in -360..-180 the result is +20.
    /// For a=350 and b=10 the result is -20.
    /// </summary>
    public static float SignedAngleDiff(float a, float b)
    {
        float num = Mathf.Abs(a - b) % 360f;

        float num2 = (num > 180f) ? (360f - num) : num;

        int num3 = (a - b >= 0f && a - b <= 180f) || (a - b <= -180f && a - b >= -360f) ? 1 : -1;

        return num2 * num3;
    }

	/// <summary>
	/// Swaps the custom pawn when the gender changes or none is set, disabling the old one first. A
	/// change to DefaultAnimatorController reaches MyAnim on the next Update, because the
	/// controller switch runs before this call.
	/// </summary>
	void UpdateCustomPawn()
	{
        if (CurrentGender_IsMale != (bool)MyPlayer.Gender_IsMale || CustomPawn == null)
        {
            CurrentGender_IsMale = (bool)MyPlayer.Gender_IsMale;

            if (CustomPawn != null)
            {
                CustomPawn.DisableCustomPawn();
            }

            if (CurrentGender_IsMale)
            {
                CustomPawn = CustomPawnMale;
            }
            else
            {
                CustomPawn = CustomPawnFemale;
            }
        }

        if (HumanMale_Anims != null)
        {
			bool useMaleMesh = false;
			if (GetPlayer() != null && (bool)GetPlayer().Gender_IsMale)
            {
				useMaleMesh = true;
			}
			if (GetPlayer() != null && GetPlayer().RaceID != EPlayerRace.HUMAN)
            {
				useMaleMesh = true;
			}

			// Mesh priority: exosuit, then a uniform, then the faction default. SelectedUniformID
			// is 1-based with 0 meaning none, so ID 2 uses UniformMeshes[1] and needs at least two
			// entries.
			if (GetExosuitIsActive())
            {
				if (MySkinnedMeshRenderer.sharedMesh != Exosuit_SkinnedMesh)
				{
					MySkinnedMeshRenderer.sharedMesh = Exosuit_SkinnedMesh;
				}
            }
			else if (CustomPawn != null && CustomPawn.SelectedUniformID > 0 && CustomPawn.UniformMeshes.Length > (CustomPawn.SelectedUniformID - 1))
			{
				if (MySkinnedMeshRenderer.sharedMesh != CustomPawn.UniformMeshes[CustomPawn.SelectedUniformID - 1])
				{
					MySkinnedMeshRenderer.sharedMesh = CustomPawn.UniformMeshes[CustomPawn.SelectedUniformID - 1];
				}
            }
            else
            {
				Mesh mesh = GetSkinnedMesh_NoUnlocks(useMaleMesh);

				if (MySkinnedMeshRenderer.sharedMesh != mesh)
                {
					MySkinnedMeshRenderer.sharedMesh = mesh;
                }
            }

            // Non-human races and male humans get the male mesh and animations, and only female
            // humans use the female set.
            if (useMaleMesh)
            {
                if (DefaultAnimatorController != HumanMale_Anims)
                {
                    DefaultAnimatorController = HumanMale_Anims;
                }
            }
            else
            {
                if (DefaultAnimatorController != HumanFemale_Anims)
                {
                    DefaultAnimatorController = HumanFemale_Anims;
                }
            }
        }

        if (CustomPawn != null && MyPlayer.GetCurrentCustomPawnData() != null)
        {
            CustomPawn.MyPawn = this;

            CustomPawn.MyCustomPawnData = MyPlayer.GetCurrentCustomPawnData();
        }
	}

	public Mesh GetSkinnedMesh_NoUnlocks(bool useMaleMesh)
    {
		// Checks factions in the order WHITEDEVILS, CIVILIANS (first array entry, and only when
		// the array is non-empty), FREEBORN. Any other faction gets the CU mesh. A player must be
		// attached.
		if (useMaleMesh)
        {
			if (GetPlayer().FactionID == EPlayerFaction.WHITEDEVILS)
            {
				return HumanMaleWD_SkinnedMesh;
            }

			if (GetPlayer().FactionID == EPlayerFaction.CIVILIANS && HumanMaleCivilian_SkinnedMesh.Length > 0)
			{
				return HumanMaleCivilian_SkinnedMesh[0];
			}

			if (GetPlayer().FactionID == EPlayerFaction.FREEBORN)
			{
				return HumanMaleFB_SkinnedMesh;
			}

			return HumanMaleCU_SkinnedMesh;
        }
		else
        {
			//female
			if (GetPlayer().FactionID == EPlayerFaction.WHITEDEVILS)
			{
				return HumanFemaleWD_SkinnedMesh;
			}

			if (GetPlayer().FactionID == EPlayerFaction.CIVILIANS && HumanFemaleCivilian_SkinnedMesh.Length > 0)
			{
				return HumanFemaleCivilian_SkinnedMesh[0];
			}

			if (GetPlayer().FactionID == EPlayerFaction.FREEBORN)
			{
				return HumanFemaleFB_SkinnedMesh;
			}

			return HumanFemaleCU_SkinnedMesh;
		}
    }

	public void SetExosuitIsActive(bool inExosuit)
    {
        ExosuitIsActive = inExosuit;
    }

	/// <summary>
	/// Linear search by type. A miss returns false with a fresh instance, which the caller fills in
	/// and adds to the list.
	/// </summary>
	bool GetDisplayFromPawnStatusType(EPawnStatusEffectType type, out PawnStatusTypeDisplay display)
	{
		foreach (var d in statusTypeDisplays)
		{
			if (d.Type == type)
			{
				display = d;
				return true;
			}
		}
		display = new PawnStatusTypeDisplay();
		return false;
	}

	/// <summary>
	/// Holds at most one visual per effect type, shared when the pawn's own effects and a
	/// teammate's effects have the same type.
	/// </summary>
	List<PawnStatusTypeDisplay> statusTypeDisplays = new List<PawnStatusTypeDisplay>();

	/// <summary>
	/// Own effects and teammate effects are merged, so a nearby teammate's aura shows a visual on
	/// this pawn too.
	/// </summary>
	void UpdatePawnEffects()
	{
		List<PawnStatusEffect> filteredEffects = new List<PawnStatusEffect>();
		
		{
			foreach (PawnStatusEffect pse in MyStatusEffects)
			{
				filteredEffects.Add(pse);
			}
		}

		{
			foreach (PawnStatusEffect pse in MyStatusEffects_FromTeammates)
			{
				filteredEffects.Add(pse);
			}
		}

		// The layer depends only on whether the player's current TLI has a MyShipInfo. It is
		// reapplied only when it differs from the layer cached on the display.
		int layerToUse = 10;

		if (GetPlayer() != null && GetPlayer().MyCurrentTLI != null && GetPlayer().MyCurrentTLI.MyShipInfo != null)
		{
			layerToUse = 11;
		}

		foreach (PawnStatusEffect pse in filteredEffects)
		{
			if (pse != null && pse.PawnEffectPrefabName != "")
			{
				PawnStatusTypeDisplay display;

				if (!GetDisplayFromPawnStatusType(pse.Type, out display))
				{
					display.Type = pse.Type;
					display.Visual = Instantiate((Resources.Load(pse.PawnEffectPrefabName) as GameObject), transform) as GameObject;
					display.Visual.transform.localPosition = pse.PawnEffectPrefab_Offset;
					display.Visual.transform.localRotation = Quaternion.identity;
					display.CurrentGameobjectLayer = -1;

					statusTypeDisplays.Add(display);
				}

				// Stamps the display as used this frame. Displays that were not stamped are
				// destroyed below.
				display.LastActivationFrame = Time.frameCount;

				if (display.Visual != null)
				{
					if (layerToUse != display.CurrentGameobjectLayer)
					{
						display.CurrentGameobjectLayer = layerToUse;

						display.Visual.layer = display.CurrentGameobjectLayer;

						// Iterating a Transform visits only its direct children, so deeper
						// descendants keep their original layer.
						foreach (Transform t in display.Visual.transform)
						{
							t.gameObject.layer = display.CurrentGameobjectLayer;
						}
					}
				}
			}			
		}

		foreach (PawnStatusTypeDisplay d in statusTypeDisplays)
		{
			if (Time.frameCount != d.LastActivationFrame)
            {
				// Unity runs Destroy at the end of the frame, so the Visual compares equal to
				// null, and the RemoveAll below drops the entry, only on a later call.
				Destroy(d.Visual);
			}
		}

		statusTypeDisplays.RemoveAll(item => item.Visual == null);

    }

	/// <summary>
	/// A class, so changes made through the display variable above update the instance stored in
	/// the list.
	/// </summary>
	private class PawnStatusTypeDisplay
	{
		public EPawnStatusEffectType Type;
		public GameObject Visual;
		public int LastActivationFrame;
		public int CurrentGameobjectLayer;
	}

	public void VRLastMinuteUpdate()
    {
		if (CustomPawn != null)
        {
			CustomPawn.VRLastMinuteUpdate();
        }

		if (Flashlight != null)
        {
			// Moves the flashlight onto the VR centre-eye anchor so the beam follows the head.
			Flashlight.transform.position = PLCameraSystem.GetCenterEyeAnchor().position;
			Flashlight.transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
		}
    }

    public static void CalculateRootMotion_AnimParameters(ref RootMotionTarget target, Vector3 targetPosition, Vector3 currentPosition, Transform rotationRootTransform, float lerpSpeed, float PawnSpeedModifier, float animScale = 1f)
    {
        // Uses only the horizontal offset, expressed in the rotation root's local space. For
        // example, a target 0.5 units ahead with animScale 2 and modifier 1 gives speed 1.1, and
        // from 0 with lerpSpeed 9 at 1/60 s it reaches 0.165 in one frame.
        Vector3 motionVec = targetPosition - (currentPosition);
        motionVec.y = 0;

        Vector3 localMotionVec = rotationRootTransform.InverseTransformVector(motionVec);

        // Forward speed may reach 2 but only -1 backward. Strafing is limited to -1..1 and scaled
        // more steeply (1.4 against 1.1).
        float targetSpeedValue = Mathf.Clamp(localMotionVec.z * animScale * 1.1f * PawnSpeedModifier, -1f, 2f);
        float targetDirValue = Mathf.Clamp(localMotionVec.x * animScale * 1.4f * PawnSpeedModifier, -1f, 1f);

        target.AnimSpeed = Mathf.Lerp(target.AnimSpeed, targetSpeedValue, Mathf.Clamp01(Time.deltaTime * lerpSpeed));
        target.AnimDir = Mathf.Lerp(target.AnimDir, targetDirValue, Mathf.Clamp01(Time.deltaTime * lerpSpeed));
    }

    protected override void HandleMoveForOtherPlayerNetworkedMovement()
    {
        if (MyController != null)
        {
            //alt movement
            if (MyAnim != null && MyAnim.runtimeAnimatorController == DefaultAnimatorController)
            {
                if (float.IsNaN(transform.position.x) || float.IsNaN(transform.position.y) || float.IsNaN(transform.position.z))
                {
                    transform.position = TargetPos;

                    Debug.Log("transform.position was NaN! (HandleMoveForOtherPlayerNetworkedMovement 1) - Set to TargetPos: " + TargetPos.ToString());
                }

                CalculateRootMotion_AnimParameters(ref MyController.RootMotionTargetData, TargetPos, transform.position, HorizontalMouseLook.transform, 9f, MyController.PawnSpeedModifier, 2f);
                
                Vector3 velBasedAlign = Vector3.zero;

                // While airborne, the pawn drifts along its facing using the animation speed and
                // direction, because root motion does not carry it off the ground.
                if (MyCharacterController.isGrounded == false)
                {
                    velBasedAlign += HorizontalMouseLook.transform.forward * MyController.RootMotionTargetData.AnimSpeed * Time.deltaTime * 3.3f;
                    velBasedAlign += HorizontalMouseLook.transform.right * MyController.RootMotionTargetData.AnimDir * Time.deltaTime * 3.3f;
                }

                if (CombatTargetID != -1 && TargetPos != Vector3.zero && MyCharacterController != null && MyCharacterController.enabled)
                {
                    Vector3 worldDiff = TargetPos - transform.position;
                    // Vertical error is scaled by 0.01 for the snap test, so a 100-unit height gap
                    // counts as 1 unit.
                    worldDiff.y *= 0.01f;

                    float distY = Mathf.Abs((transform.position - TargetPos).y);
                    // Vertical correction is 14 × dy × clamp(|dy| - 0.01, 0, 3) per second. For
                    // example, dy = 0.5 gives 14 × 0.5 × 0.49 = 3.43 units per second, and gaps of
                    // 0.01 or less are left alone.
                    Vector3 alignVec = (Vector3.up * (TargetPos - transform.position).y * 14f) * Mathf.Clamp(Mathf.Clamp(distY - 0.01f, 0f, float.MaxValue), 0f, 3f) * Time.deltaTime;
                    
                    if (float.IsNaN(alignVec.x) || float.IsNaN(alignVec.y) || float.IsNaN(alignVec.z))
                    {
                        Debug.Log("alignVec was NaN! (HandleMoveForOtherPlayerNetworkedMovement)      distY: " + distY.ToString() + "     worldDiff:" + worldDiff.ToString());

                        MyCharacterController.Move(Vector3.zero);
                    }
                    else
                    {
                        MyCharacterController.Move(alignVec + velBasedAlign);
                    }

                    // A squared mainly horizontal gap above 16, more than 4 units, snaps the pawn
                    // straight to TargetPos.
                    if (worldDiff.sqrMagnitude > 16f)
                    {
                        transform.position = TargetPos;

                        if (MyPlayer != null)
                        {
                            Debug.Log("resetting position to TargetPos! (HandleMoveForOtherPlayerNetworkedMovement)   " + MyPlayer.GetPlayerName(false));
                        }
                    }

                    if (float.IsNaN(transform.position.x) || float.IsNaN(transform.position.y) || float.IsNaN(transform.position.z))
                    {
                        transform.position = TargetPos;

                        Debug.Log("transform.position was NaN! (HandleMoveForOtherPlayerNetworkedMovement 2) - Set to TargetPos: " + TargetPos.ToString() + "     alignVec: " + alignVec.ToString());
                    }
                }

                SetupTargetRot();
            }
            else
            {
                MyController.GetRootMotionTarget().AnimSpeed = 0f;
                MyController.GetRootMotionTarget().AnimDir = 0f;

                base.HandleMoveForOtherPlayerNetworkedMovement();
            }
        }
    }

    /// <summary>
    /// The 120 s cooldown only decides whether LastCloakedActivatedTime is restamped. Every call
    /// sets Cloaked, plays the cloak sound and sets CloakEndTime 15000 ms ahead of the estimated
    /// server time.
    /// </summary>
    public void AttemptToCloak()
    {
        if (Cloaked == false && MyController != null && (Time.time - MyController.LastCloakedActivatedTime > 120f))
        {
            MyController.LastCloakedActivatedTime = Time.time;
            Cloaked = true;
            CloakEndTime = PLServer.Instance.GetEstimatedServerMs() + 15000;

        }
        else
        {
            Cloaked = true;
        }

        PLMusic.PostEvent("play_sx_player_sylvassi_skill_cloak", this.gameObject);

        CloakEndTime = PLServer.Instance.GetEstimatedServerMs() + 15000; 
    }

	float LastProcessedMoltenEffectTime = 0f;
    private void DamageNearbyEnemies_MoltenEffect(PawnStatusEffect se)
    {
        // A single timer serves all MOLTEN effects, so only the first effect processed each second
        // deals damage.
        if (Time.time - LastProcessedMoltenEffectTime > 1f)
        {
            LastProcessedMoltenEffectTime = Time.time;

            foreach (PLCombatTarget enemy in PLGameStatic.Instance.AllCombatTargets)
            {
                // Only targets this client owns are damaged, so each target is hit once, by its
                // owner, with no duplicate hits from other clients.
                if (enemy != null && enemy.photonView != null && enemy.photonView.isMine)
                {
                    if (enemy.GetIsFriendly() != GetIsFriendly() && enemy.ShouldTakeDamage() && enemy.ShouldShowInHUD())
                    {
                        Vector3 rel = enemy.transform.position - transform.position;
                        // Vertical distance counts at 30%. For example, an enemy 4 units across
                        // and 5 up gives 16 + 2.25 = 18.25, inside 25, so it takes 10 × strength.
                        rel.y = rel.y * 0.3f;
                        float sqrDist = rel.sqrMagnitude;

						if (sqrDist < 3f * 3f)
                        {
							enemy.TakeDamage(20f * se.Strength, true, CombatTargetID);
                        }
						else if (sqrDist < 5f * 5f)
                        {
							enemy.TakeDamage(10f * se.Strength, true, CombatTargetID);
                        }
                    }
                }
            }
        }
    }

	protected override void HandleRotationRootMotion(Quaternion deltaRotation)
    {
		if (HorizontalMouseLook != null)
        {
			// Only the yaw of the root-motion rotation is applied, through the horizontal mouse
			// look, so animation turns keep look and body aligned.
			HorizontalMouseLook.RotationX += deltaRotation.eulerAngles.y;
        }
	}

	private void AttemptToStopJetpackSFX()
	{
        if (PlayingJetpackSFX == true)
        {
            PlayingJetpackSFX = false;
            PLMusic.PostEvent("stop_sx_player_jetpack", this.gameObject);
        }
    }

	private void FixedUpdate()
	{
		MyActiveScreen = null;
		if (this == PLNetworkManager.Instance.MyLocalPawn && CurrentShip != null && CurrentShip.MyScreenBase != null)
		{
			// Picks the first screen on the current ship that is capturing the mouse. It stays
			// null for remote pawns and off-ship.
			MyActiveScreen = CurrentShip.MyScreenBase.AllScreens.Find(screen => screen.IsCapturingMouse);
		}
	}

     protected override void Update()
	{
        // Any missing singleton ends the frame early, which happens while a scene is being torn
        // down.
        if (PLNetworkManager.Instance == null || PLInput.Instance == null || PLCameraSystem.Instance == null || PLGlobal.Instance == null) { return; } // For when scene is being destroyed

		if (MyPlayer != null)
		{
			// Refreshes the race-specific footstep and landing events on about 5% of frames rather
			// than every frame.
			if (UnityEngine.Random.value < 0.05f)
			{
				if (MyController != null)
				{
                    if (MyPlayer != null)
                    {
                        switch (MyPlayer.RaceID)
                        {
                            case EPlayerRace.HUMAN:

                                FootstepEventName = "play_player_footstep";
                                MyController.LandSFXEvent = "play_sx_player_foley_land";

                                break;

                            case EPlayerRace.SYLVASSI:

                                FootstepEventName = "play_sx_player_sylvassi_run";
                                MyController.LandSFXEvent = "play_sx_player_sylvassi_land";

                                break;

                            case EPlayerRace.ROBOT:

                                FootstepEventName = "play_sx_player_robot_run";
                                MyController.LandSFXEvent = "play_sx_player_robot_land";

                                break;
                        }
                    }
                }
			}
		}

		//flashlight
		if (Flashlight != null)
        {
            // Disable beats flicker. A flicker frame picks off (10%), 0.1 intensity (10%) or full
            // intensity (80%), rolled again each frame.
            if (Time.time - LastShouldFlashlightDisabledRequestedTime < 0.5f)
            {
                Flashlight.intensity = 0f;
            }
            else if (Time.time - LastShouldFlashlightFlickerRequestedTime < 2.5f)
            {
                float r = UnityEngine.Random.value;

                if (r < 0.1f)
                {
                    Flashlight.intensity = 0f;
                }
                else if (r < 0.2f)
                {
                    Flashlight.intensity = 0.1f;
                }
                else
                {
                    Flashlight.intensity = FlashlightIntensityOriginal;
                }
            }
            else
            {
                 Flashlight.intensity = FlashlightIntensityOriginal;
            }

			// Removes layer 4 from the flashlight's culling mask every frame.
			Flashlight.cullingMask &= ~(1 << 4);
        }
		

		//FOG PARAMS TEST
		if (PLNetworkManager.Instance.ViewedPawn == this && UnityEngine.Random.Range(0,5) < 1)
        {
			if (FogControlVolumes.Count > 0)
            {
				FogControlVolumes.Clear();
            }

			{
                //add a volume if we should
                foreach (PLFogControlVolume fcv in PLFogControlVolume.AllFCVs)
                {
                    if (fcv != null)
                    {
                        if (fcv.GetAlphaFromPos(transform.position) > 0f)
                        {
                            FogControlVolumes.Add(fcv);
                        }
                    }
                }

                //this is here so that FogControlVolumes will always have the highest alpha at the top of the list
                FogControlVolumes.Sort((a, b) => b.GetAlphaFromPos(transform.position).CompareTo(a.GetAlphaFromPos(transform.position)));
            }
        }
        

        //idle anim
        if (UnityEngine.Random.Range(0,1000) < 2)
        {
            if (UnityEngine.Random.Range(0,500) < 400)
            {
                Idle_Anim_Type_Alpha_Target = 0f;
            }
            else
            {
                Idle_Anim_Type_Alpha_Target = UnityEngine.Random.Range(0f, 1f);
            }
        }

        Idle_Anim_Type_Alpha = Mathf.Lerp(Idle_Anim_Type_Alpha, Idle_Anim_Type_Alpha_Target, Mathf.Clamp01(Time.deltaTime * 0.1f));
        

		//VR Repair Tool Particle effects
		if (RepairPS != null)
        {
			PLGlobal.SafeGameObjectSetActive(RepairPS, Time.time - LastRepairActiveTime < 0.5f);

			if (RepairPS.activeSelf)
            {
				if (MySkinnedMeshRenderer != null)
                {
					RepairPS.layer = MySkinnedMeshRenderer.gameObject.layer;
                }
            }
        }

        //bisc
        if (BiscuitMadnessAmt > 0f)
        {
            if (this == PLNetworkManager.Instance.MyLocalPawn)
            {
                if (BiscuitMadnessAmt >= 0.95f)
                {
                    PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.BISCUIT_MADNESS);
                }
            }

            BiscuitMadnessAmt -= Time.deltaTime * 0.01f;
			BiscuitMadnessAmt = Mathf.Clamp01(BiscuitMadnessAmt);
        }


		//check if time dead greater than 16, if so destroy this pawn
		if (timeDead > 16f && photonView.isMine)
		{
			PhotonNetwork.Destroy(this.gameObject);
			return;
		}

		UpdatePawnEffects();

		// On about one frame in ten, teammates must share team, sub hub and interior, be alive and
		// be within 2 units vertically. Each effect then checks its own Range horizontally and
		// vertically, so Range 5 at 4 units (16 < 25) applies.
		if (UnityEngine.Random.Range(0, 10) == 0)
        {
			MyStatusEffects_FromTeammates.Clear();

			foreach (PLPawn pw in PLGameStatic.Instance.AllPawns)
			{
				if (pw != null && pw != this && pw.TeamID == this.TeamID && pw.IsDead == false && pw.GetSubHub() == this.GetSubHub() && pw.MyInterior == this.MyInterior)
				{
                    float sqrDist = Vector3.SqrMagnitude(pw.transform.position - transform.position);

                    if (Mathf.Abs(pw.transform.position.y - transform.position.y) < 2f)
                    {
                        foreach (PawnStatusEffect se in pw.MyStatusEffects)
                        {
                            if (se != null && sqrDist < se.Range * se.Range)
                            {
                                EPawnStatusEffectType seType = se.Type;

                                if (seType == EPawnStatusEffectType.SPICY_TEAM || seType == EPawnStatusEffectType.HEAL_TEAM)
                                {
                                    MyStatusEffects_FromTeammates.Add(se);
                                }
                            }
                        }
                    }
                }
			}
		}


		//molten reaction MyStatusEffects
		if (MyStatusEffects != null)
        {
			foreach(PawnStatusEffect se in MyStatusEffects)
			{
				if (se != null && se.Type == EPawnStatusEffectType.MOLTEN)
				{
                    DamageNearbyEnemies_MoltenEffect(se);
                }
			}
        }

		//ShouldPlaySound
		if (PLNetworkManager.Instance.LocalPlayer != null && MyCurrentTLI != null)
		{
			ShouldPlaySound = PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI == MyCurrentTLI;
			ShouldPlaySound &= PLNetworkManager.Instance.LocalPlayer.CurrentInterior == MyInterior;
		}
		else
        {
			ShouldPlaySound = false;
        }

		base.Update();

		if (Time.time - LastAtmoUpdateTime > 0.5f)
        {
			LastAtmoUpdateTime = Time.time;

			GetAtmoSettings(true);

		}

		// Decay is 0.2 per second, doubled for exosuit or ROBOT, and increased by 8% per point of
		// talent 40. For example, a ROBOT with 2 points loses 0.4 × 1.16 = 0.464 per second.
		if (Radiation > 0f)
		{
			float playerTalentMultiplier = 1f;

			if (GetPlayer() != null)
			{
				playerTalentMultiplier = 1f + (int)GetPlayer().Talents[40] * 0.08f;
			}

			if (ExosuitIsActive || (GetPlayer() != null && GetPlayer().RaceID == EPlayerRace.ROBOT))
			{
				Radiation -= Time.deltaTime * 0.4f * playerTalentMultiplier;
			}
			else
			{
				Radiation -= Time.deltaTime * 0.2f * playerTalentMultiplier;
			}
		}

		// The loop runs only on the local pawn while radiation is above 0.5 or rose since the last
		// frame. Play and stop are posted only when that state changes.
		bool shouldRadSFXPlay = (PLNetworkManager.Instance.MyLocalPawn == this && (Radiation > 0.5f || Radiation_LastFrame < Radiation));

        if (shouldRadSFXPlay != isRadiationSFXSoundPlaying)
        {
			if (shouldRadSFXPlay)
            {
				PLMusic.PostEvent("play_sx_player_radiation_loop", this.gameObject);
			}
			else
            {
				PLMusic.PostEvent("stop_sx_player_radiation_loop", this.gameObject);

			}
			isRadiationSFXSoundPlaying = shouldRadSFXPlay;
        }

		Radiation = Mathf.Clamp01(Radiation);
		Radiation_LastFrame = Radiation;
		
		// Without a player none of these branches runs, and the controller last assigned stays in
		// place.
		if (GetPlayer() != null)
        {
			if (GetPlayer().CurrentlyInLiarsDiceGame != null && DiceGameSittingController != null)
            {
				if (currentAnimatorController != DiceGameSittingController)
				{
					currentAnimatorController = DiceGameSittingController;
					MyAnim.runtimeAnimatorController = DiceGameSittingController;
				}
			}
            else if (GetPlayer().IsSittingInCaptainsChair() && CaptainsChairSittingAnimatorController != null)
            {
                if (currentAnimatorController != CaptainsChairSittingAnimatorController)
				{
                    currentAnimatorController = CaptainsChairSittingAnimatorController;
                    MyAnim.runtimeAnimatorController = CaptainsChairSittingAnimatorController;
                }
            }
            else
            {
				if (currentAnimatorController != DefaultAnimatorController)
				{
					currentAnimatorController = DefaultAnimatorController;
					MyAnim.runtimeAnimatorController = DefaultAnimatorController;
				}
			}
        }

		if (PawnLightMeshRenderer != null)
		{
            //turn off light around the local player in VR
            PawnLightMeshRenderer.enabled = ((this != PLNetworkManager.Instance.MyLocalPawn) || PLSteamVR_AllPlatforms.XRSettingsenabled == false);
		}

        MyRoomArea = null;

		if (CurrentShip != null)
		{
			float minDist = float.MaxValue;

			for (int i = 0; i < CurrentShip.AllRoomAreas.Length; i++)
			{
				PLRoomArea area = CurrentShip.AllRoomAreas[i];

				// Among the areas that contain the pawn, the one whose closest box transform is
				// nearest wins. Squared distances are compared.
				if (area.Contains(_transform.position, 1f))
				{
					Vector3 diff = area.GetClosestAABB(_transform.position).transform.position - _transform.position;

					float dist = diff.sqrMagnitude;

					if (dist < minDist)
					{
						minDist = dist;
						MyRoomArea = area;
					}
				}
			}
		}

		if (VerticalMouseLook != null)
		{
			// The exosuit narrows vertical look from -80..60 to -60..40 degrees.
			if (GetExosuitIsActive())
			{
				VerticalMouseLook.maximumY = 40f;
				VerticalMouseLook.minimumY = -60f;
			}
			else
			{
				VerticalMouseLook.maximumY = 60f;
				VerticalMouseLook.minimumY = -80f;
			}
		}

		if (MyPlayer != null)
		{
			TeamID = (int)MyPlayer.TeamID;

			// Only the local player's interior is copied here, so remote pawns keep whatever
			// MyInterior was last set elsewhere.
			if (MyPlayer == PLNetworkManager.Instance.LocalPlayer)
            {
				MyInterior = MyPlayer.CurrentInterior;
			}

			UpdateCustomPawn();
		}

		if (HorizontalMouseLook != null && VerticalMouseLook != null)
		{
            // Pitch is read from the vertical look and yaw and roll from the horizontal one.
            // LastEulerAngle is rebuilt the same way, so each axis is compared with its own
            // source.
            DeltaEulerAngle.x = SignedAngleDiff(VerticalMouseLook.transform.rotation.eulerAngles.x, LastEulerAngle.x);
            DeltaEulerAngle.y = SignedAngleDiff(HorizontalMouseLook.transform.rotation.eulerAngles.y, LastEulerAngle.y);
            DeltaEulerAngle.z = SignedAngleDiff(HorizontalMouseLook.transform.rotation.eulerAngles.z, LastEulerAngle.z);

            // A frame time floor of 0.001 s keeps the division finite. For example, 3 degrees in a
            // 1/60 s frame targets 180 degrees per second.
            float TimeDelt = Mathf.Clamp(Time.deltaTime, 0.001f, float.MaxValue);

			DeltaEulerAngleSmooth = Vector3.Lerp(DeltaEulerAngleSmooth, DeltaEulerAngle / TimeDelt, Mathf.Clamp01(Time.deltaTime * 8f));

            LastEulerAngle = HorizontalMouseLook.transform.rotation.eulerAngles;
            LastEulerAngle.x = VerticalMouseLook.transform.rotation.eulerAngles.x;
		}

		if (JetpackObj == null && PLGlobal.Instance != null && JetpackSocket != null)
		{
			JetpackObj = Instantiate(PLGlobal.Instance.JetpackPrefab);
			JetpackObj.transform.parent = JetpackSocket;
			JetpackObj.transform.localPosition = Vector3.zero;
			JetpackObj.transform.localRotation = Quaternion.identity;

			JetpackPSs = JetpackObj.GetComponentsInChildren<ParticleSystem>(true);
			JetpackLights = JetpackObj.GetComponentsInChildren<Light>(true);
			AddCustomLightingMaterial(JetpackObj.GetComponent<Renderer>());
		}
		
		// The jetpack sound needs both visible thrust and an audible pawn, and anything else stops
		// it.
		if (ShowJetpackVisuals && ShouldPlaySound)
		{
			if (PlayingJetpackSFX == false)
			{
				PlayingJetpackSFX = true;
				PLMusic.PostEvent("play_sx_player_jetpack", this.gameObject);
			}
		}
		else
		{
			AttemptToStopJetpackSFX();
        }

		if (MySkinnedMeshRenderer != null)
		{
			if (JetpackPSs != null)
			{
				// Lights and particles follow ShowJetpackVisuals and the body's layer. Assignments
				// are skipped when the value already matches.
				foreach (Light l in JetpackLights)
				{
					if (l != null)
					{
						l.enabled = ShowJetpackVisuals;

						if (l.gameObject.layer != MySkinnedMeshRenderer.gameObject.layer)
						{
							l.gameObject.layer = MySkinnedMeshRenderer.gameObject.layer;
						}
					}
				}

				foreach (ParticleSystem p in JetpackPSs)
				{
					if (p != null)
					{
						if (p.emission.enabled != ShowJetpackVisuals)
						{
							var em = p.emission;
							em.enabled = ShowJetpackVisuals;
						}

                        if (p.gameObject.layer != MySkinnedMeshRenderer.gameObject.layer)
                        {
                            p.gameObject.layer = MySkinnedMeshRenderer.gameObject.layer;
                        }
                    }
				}
			}

			if (JetpackObj != null)
			{
                if (JetpackObj.layer != MySkinnedMeshRenderer.gameObject.layer)
                {
                    JetpackObj.layer = MySkinnedMeshRenderer.gameObject.layer;
                }

                // Hidden for the local VR player and whenever the body renderer is missing or
                // disabled.
                PLGlobal.SafeGameObjectSetActive(JetpackObj, (this != PLNetworkManager.Instance.MyLocalPawn || PLSteamVR_AllPlatforms.XRSettingsenabled == false) && MySkinnedMeshRenderer != null && MySkinnedMeshRenderer.enabled);
			}
		}

		//Fix for the inability to climb high slanted hills
		if (MyCharacterController != null)
		{
            // Non-bot players get 48 degrees and a 0.3 step. Bots, and pawns with no player, get
            // 56 degrees and 0.42 for steeper ground.
            if (MyPlayer != null && MyPlayer.IsBot == false)
            {
                if (MyCharacterController.slopeLimit != 48f)
                {
                    MyCharacterController.slopeLimit = 48f;
                }

                if (MyCharacterController.stepOffset != 0.3f)
                {
                    MyCharacterController.stepOffset = 0.3f;
                }
            }
            else
            {
                if (MyCharacterController.slopeLimit != 56f)
                {
                    MyCharacterController.slopeLimit = 56f;
                }

                if (MyCharacterController.stepOffset != 0.42f)
                {
                    MyCharacterController.stepOffset = 0.42f;
                }
            }
        }

		UpdateClothingMaterial();

		if (CameraRotationPoint != null)
		{
			if (this != PLNetworkManager.Instance.MyLocalPawn)
			{	
				// Remote pawns add the third-person offset from Start, 5.26 degrees of pitch, on
				// top of the vertical look.
				CameraRotationPoint.transform.localRotation = Quaternion.Euler(-1f * CameraRotationScale * VerticalMouseLook.RotationY, 0f, 0f) * Quaternion.Euler(CameraRotationPoint_ThirdPersonOffsetRotation);
			}
			else
			{
				CameraRotationPoint.transform.localRotation = Quaternion.Euler(-1f * CameraRotationScale * VerticalMouseLook.RotationY, 0f, 0f);
			}
		}

		if (ItemRootTransforms.Length > 0)
		{
			CurrentItemRootTransform = ItemRootTransforms[0];
		}

		//auto equip certain default items to NPCS
        if (Lifetime > 2f && PhotonNetwork.isMasterClient && PLServer.Instance != null && MyPlayer != null && MyPlayer.MyInventory != null && MyPlayer.AttemptedToMoveDefaultItemsFromLocker == false && MyPlayer.MyInventory.InventoryID != -1 && (int)MyPlayer.TeamID == 0 && MyPlayer.GetClassID() != -1)
		{
			MyPlayer.AttemptedToMoveDefaultItemsFromLocker = true;

			// Only with no loaded save data, or with at most one item in the player's inventory.
			if (PLServer.Instance.LatestSaveGameData == null || MyPlayer.MyInventory.AllItems.Count <= 1)
			{
				PLPawnInventoryBase ClassLockerInventory = PLServer.Instance.ClassInfos[MyPlayer.GetClassID()].ClassLockerInventory;

				if (ClassLockerInventory != null && ClassLockerInventory.InventoryID != -1)
				{
					// Each item found is moved from the class locker by RPC and equipped into the
					// next slot, starting at 1.
					int EquipIndex = 1;

					PLPawnItem_PhasePistol PhasePistol = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_PhasePistol>();

					if (PhasePistol != null)
					{
						PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
						ClassLockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, MyPlayer.MyInventory.InventoryID, PhasePistol.NetID);
						MyPlayer.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, PhasePistol.NetID, EquipIndex++);
					}

					PLPawnItem_Gun FirearmType = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_Gun>();

					// Skips the firearm when it is the same item as the phase pistol, which avoids
					// moving and equipping one item twice.
					if (FirearmType != null && FirearmType != PhasePistol)
					{
						PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
						ClassLockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, MyPlayer.MyInventory.InventoryID, FirearmType.NetID);
						MyPlayer.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, FirearmType.NetID, EquipIndex++);
					}

                    //repair tool and sell tool
                    PLPawnItem_RepairGun RepairTool = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_FBSellTool>();

                    if (RepairTool == null)
                    {
                        RepairTool = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_RepairGun>();
                    }

					if (RepairTool != null)
					{
						PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
						ClassLockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, MyPlayer.MyInventory.InventoryID, RepairTool.NetID);
						MyPlayer.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, RepairTool.NetID, EquipIndex++);
                    }

					PLPawnItem_FireGun WeldGunContainingToxin = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_FireGun>();

					if (WeldGunContainingToxin != null)
					{
						PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
						ClassLockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, MyPlayer.MyInventory.InventoryID, WeldGunContainingToxin.NetID);
						MyPlayer.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, WeldGunContainingToxin.NetID, EquipIndex++);
					}

					PLPawnItem_Scanner Scanner = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_Scanner>();

					if (Scanner != null)
					{
						PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
						ClassLockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, MyPlayer.MyInventory.InventoryID, Scanner.NetID);
						MyPlayer.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, Scanner.NetID, EquipIndex++);
					}

					// Five earlier picks can raise the index from 1 to at most 6, so this extra
					// firearm is tried unless all five were found.
					if (EquipIndex < 6)
					{
						PLPawnItem_Gun SecondaryFirearmType = ClassLockerInventory.GetPawnItemOfType_MostExpensive<PLPawnItem_Gun>();

						if (SecondaryFirearmType != null)
						{
							PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
							ClassLockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, MyPlayer.MyInventory.InventoryID, SecondaryFirearmType.NetID);
							MyPlayer.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, SecondaryFirearmType.NetID, EquipIndex++);
						}
					}
				}
			}
		}

		//getting shish kabobbed
		if (FootstepSurfaceType == EFootstepSurfaceType.LAVA && photonView.isMine)
        {
			// Lava deals 20 per second through TakeDamage on the owner, so god mode and the
			// teleport grace still apply.
			TakeDamage(Time.deltaTime * 20f, false, -1);
		}

		if (GetPlayer() != null) 
		{
			MyCurrentTLI = GetPlayer().MyCurrentTLI;
		}

        if (photonView != null && photonView.isMine && GetPlayer() != null && PawnType == EPawnType.E_CREWMAN)
        {
			//ATMO DAMAGE

			AtmoSettings atmoSet = GetAtmoSettings(false);

			if (atmoSet != null)
			{
                if (PLServer.GetCurrentSector() != null)
                {
					if (CurrentShip != null && CurrentShip.InWarp == false)
                    {
						if (PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.STRANGE_OBJECT_RAD)
                        {
							// Strange-object sectors add 0.35 per second, reduced with the ship
							// exterior's distance from the origin by up to 80%. For example, 1000
							// units gives 0.35 × 0.7 = 0.245 per second.
							Radiation += UnityEngine.Time.deltaTime * 0.35f * (1f - UnityEngine.Mathf.Clamp(CurrentShip.Exterior.transform.position.magnitude * 0.0003f, 0f, 0.8f));
						}
					}
                }
				
				//extra radiation field
				if (atmoSet.Radiation > 0f && photonView.isMine)
				{
					Radiation += atmoSet.Radiation * Time.deltaTime * 0.35f;
				}

                // Damage is checked every 2 s. Exosuits and ROBOT are immune, acid adds 20, cold
                // adds 25 per degree below 0 except for SYLVASSI, and heat adds 40 per degree
                // above 2. A total of 5 or less deals nothing, so temperature 2.1 (4) is harmless
                // while -0.5 (12.5) hurts.
                if (Time.time - LastAtmoDmgTime > 2)
                {
                    LastAtmoDmgTime = Time.time;
                    float atmoDmgMul = 0f;

					if (GetExosuitIsActive() == false && PLLoader.Instance.IsLoaded)
					{
						bool acidic = atmoSet.Acidic;

						if (GetPlayer() != null && GetPlayer().RaceID != EPlayerRace.ROBOT)
						{
							if (acidic == true)
							{
								atmoDmgMul += 20f;
							}

							float temp = atmoSet.Temperature;

							if (temp < 0f && GetPlayer().RaceID != EPlayerRace.SYLVASSI)
							{
								atmoDmgMul += (-temp) * 25f;
							}

							if (temp > 2f)
							{
								atmoDmgMul += (temp - 2f) * 40f;
							}
						}
					}

					if (atmoDmgMul > 5f)
					{
						TakeAtmoDmg(atmoDmgMul);
					}
				}
			}
		}

		if (HorizontalMouseLook != null)
        {
			if(float.IsNaN(HorizontalMouseLook.transform.forward.x) || float.IsNaN(HorizontalMouseLook.transform.forward.y) || float.IsNaN(HorizontalMouseLook.transform.forward.z))
            {
				// A NaN forward vector resets the horizontal look's local rotation so later
				// direction maths stays finite.
				HorizontalMouseLook.transform.localRotation = Quaternion.identity;

				Debug.Log("HorizontalMouseLook.transform.forward is NaN!");
            }
        }



        Vector3 d;
        // Turns the smoothed world velocity into the look direction's local axes. The 0.24 scale
        // gives the speed values passed to the animator.
        if (HorizontalMouseLook != null) { d = Quaternion.Inverse(HorizontalMouseLook.transform.rotation) * DeltaPositionSmooth; }
        else { d = transform.rotation * DeltaPositionSmooth; }

        float speedBasedVelocityZ = d.z * 0.24f;

        if (MyAnim != null)
        {
            float speedBasedVelocityX = d.x * 0.24f;

            // While the player is in the captain's chair, none of the locomotion parameters below
            // are written.
            bool passed_CanModify_Animator = true;

            if (MyPlayer != null)
            {
                if (MyPlayer.IsSittingInCaptainsChair())
                {
                    passed_CanModify_Animator = false;
                }
            }

            if (passed_CanModify_Animator)
            {
                if (MyAnim.runtimeAnimatorController == DefaultAnimatorController && DefaultAnimatorController != null && MyController != null)
                {
                    // With root motion the controller's targets drive Speed and Direction. A
                    // jetpack without root motion pins Falling to 1. Otherwise Speed and Direction
                    // ease toward measured velocity at 4 × deltaTime.
                    if (MyAnim.applyRootMotion)
                    {
                        // Falling is downward speed times (0.2 + LastHeight), clamped to 0..5.
                        MyAnim.SetFloat("Falling", -DeltaPositionSmoothFast.y * Mathf.Clamp(0.2f + LastHeight, 0f, 5f));
                        MyAnim.SetFloat("Direction", MyController.GetRootMotionTarget().AnimDir);
                        MyAnim.SetFloat("Speed", MyController.GetRootMotionTarget().AnimSpeed);
                    }
                    else if (ShowJetpackVisuals == true)
                    {
                        MyAnim.SetFloat("Falling", 1f);
                        MyAnim.SetFloat("Direction", 0f);
                        MyAnim.SetFloat("Speed", 0f);
                    }
                    else
                    {
                        MyAnim.SetFloat("Falling", -DeltaPositionSmoothFast.y * Mathf.Clamp(0.2f + LastHeight, 0f, 5f));
                        MyAnim.SetFloat("Direction", Mathf.Lerp(MyAnim.GetFloat("Direction"), speedBasedVelocityX, Mathf.Clamp01(Time.deltaTime * 4f)));
                        MyAnim.SetFloat("Speed", Mathf.Lerp(MyAnim.GetFloat("Speed"), speedBasedVelocityZ, Mathf.Clamp01(Time.deltaTime * 4f)));
                    }

                    MyAnim.SetBool("JetpackActive", ShowJetpackVisuals);

                    MyAnim.SetFloat("AngularVel", DeltaEulerAngleSmooth.y * 0.01f);

                    MyAnim.SetBool("ExosuitActive", ExosuitIsActive);
                    MyAnim.SetBool("IsDead", IsDead);

                    MyAnim.SetFloat("IdleAnimType", Idle_Anim_Type_Alpha);

                    MyAnim.SetBool("LCChairIsSeated", PLLCChair.Instance != null && GetPlayer() != null && PLLCChair.Instance.PlayerIDInChair == GetPlayer().GetPlayerID());

                    // Item poses play only while the slow hand IK weight is above 0.5, so the
                    // Anim_ RPCs, which zero that weight, drop the pose for a while.
                    if (GetPlayer() != null && GetPlayer().MyInventory != null && GetPlayer().MyInventory.ActiveItem != null && MyIK.TargetSlowHandIKWeight > 0.5f)
                    {
                        MyAnim.SetInteger("ItemAnimID", GetPlayer().MyInventory.ActiveItem.AnimID);
                    }
                    else
                    {
                        MyAnim.SetInteger("ItemAnimID", -1);
                    }
                }
            }
        }

		if (MyPlayer != null && MyPlayer.MyInventory != null)
		{
			// Armor is rebuilt from zero every frame. Team 0 crew get 10 (SYLVASSI) or 12, other
			// crew get 4 plus 2.5 per chaos level (9 at level 2), and non-crew start at 0. Then
			// talents and each armor item's CalcArmor are added.
			m_Armor = 0f;

			if (PawnType == EPawnType.E_CREWMAN)
			{
				if((int)MyPlayer.TeamID == 0)
				{
					if (MyPlayer.RaceID == EPlayerRace.SYLVASSI)
					{
						m_Armor = 10f;
					}
					else
					{
						m_Armor = 12f;
					}
				}
				else
				{
					m_Armor = 4f + (PLServer.Instance != null ? PLServer.Instance.ChaosLevel * 2.5f : 0);
				}
			}

			PLPlayer ClassZeroPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0, MyPlayer.StartingShip);

			if (ClassZeroPlayer != null)
			{
				m_Armor += (int)ClassZeroPlayer.Talents[27];
			}

			m_Armor += (int)MyPlayer.Talents[56];
			m_Armor += (int)MyPlayer.Talents[58];

			for (int i = 0; i < MyPlayer.MyInventory.AllItems.Count; i++)
			{
				PLPawnItem item = MyPlayer.MyInventory.AllItems[i];

				if (item != null && item.PawnItemType == EPawnItemType.E_ARMOR)
				{
					PLPawnItem_Armor armor = item as PLPawnItem_Armor;

					if (armor != null)
					{
						m_Armor += armor.CalcArmor();
					}
				}
			}
		}



		if (MyCharacterController != null)
		{

			// LastJumpTime takes the air time when the pawn lands, and on later grounded frames it
			// takes 0.
			if (MyCharacterController.isGrounded == false)
			{
				TimeOffGround += Time.deltaTime;
			}
			else
			{
				LastJumpTime = TimeOffGround;
				TimeOffGround = 0;

                if (MyPlayer != null && MyAnim.runtimeAnimatorController == defaultAnimatorController)
                {
					MyAnim.SetFloat("Falling", 0f);
				}
			}

			if (TimeOffGround == 0)
			{
				if (TimeOff_IsGroundCached == false)
				{
					TimeOff_IsGroundCached = true;
				}
			}
			else
			{
				TimeOff_IsGroundCached = false;
			}

			TimeOffGround = Mathf.Clamp(TimeOffGround, 0, 10);
		}

        //out of atmo
        if (MyPlayer != null && MyPlayer.OnPlanet == false && CurrentShip != null)
        {
            // Every client running this drains its ship's oxygen by 0.002 per second for each
            // human pawn aboard while off-planet.
            if (MyPlayer.RaceID == EPlayerRace.HUMAN)
            {
                CurrentShip.MyStats.OxygenLevel -= Time.deltaTime * 0.002f;
            }
        }

		//recalc % damage
		LerpedVignetteAmount = Mathf.Lerp(LerpedVignetteAmount, Mathf.Pow(Mathf.Clamp01((1f - Health / MaxHealth) * 2f), 1.75f), Time.deltaTime * 2f * (1f - (Mathf.Clamp(LerpedVignetteAmount * 0.1f, 0f, 0.5f))));
		LerpedVignetteSize = Mathf.Lerp(LerpedVignetteSize, 1.3f, Time.deltaTime * 0.75f);
		LerpedVignetteColor = Color.Lerp(LerpedVignetteColor, Color.black, Time.deltaTime * (1f - (Mathf.Clamp(LerpedVignetteAmount * 0.1f, 0f, 0.5f))));
		LerpedSaturationAmount = Mathf.Lerp(LerpedSaturationAmount, 1f, Time.deltaTime * 0.1f);

		LerpedExposureBoost = Mathf.Lerp(LerpedExposureBoost, 0f, Time.deltaTime * 2f);


        if (MyController != null && GetPlayer() != null)
		{
			if (Time.timeScale != 0)
            {
                // Each ACCURACY effect cuts the measured movement to 20%.
                float modifiedDeltaPosMagnitude = PositionDelta.magnitude;

                foreach (PawnStatusEffect se in MyStatusEffects)
                {
                    if (se != null && se.Type == EPawnStatusEffectType.ACCURACY)
                    {
                        modifiedDeltaPosMagnitude *= 0.2f;
                    }
                }

                float pdiv = modifiedDeltaPosMagnitude / Time.smoothDeltaTime;

                // Speed in units per second is clamped to 0..4 and eased at 7 × deltaTime. The BAC
                // term is added after the lerp, so it also becomes part of the next frame's
                // starting value.
                CurrentAccuracyRating = Mathf.Lerp(CurrentAccuracyRating, Mathf.Clamp(pdiv, 0f, 4f), Mathf.Clamp01(7f * Time.deltaTime)) + GetPlayer().BAC * 2f;

                if (float.IsNaN(CurrentAccuracyRating) || float.IsInfinity(CurrentAccuracyRating))
                {
                    CurrentAccuracyRating = 0f;
                }
            }
		}

		Vector3 shakeDirection = UnityEngine.Random.insideUnitSphere;

		//AIR RECYCLER
		if (MyPlayer != null && MyPlayer.OnPlanet == false && PawnType == EPawnType.E_CREWMAN && MyPlayer.RaceID == EPlayerRace.HUMAN && PhotonNetwork.isMasterClient)
        {
			// The master client sets the interval to 3 s, plus 20% per point of talent 1, plus 4 s
			// per OXYGEN effect strength. For example, 2 talent points give 4.2 s between
			// 15-damage RPCs.
			float secondsTillEffect = 3f * (1f + (int)MyPlayer.Talents[1] * 0.2f);

			foreach (PawnStatusEffect se in MyStatusEffects)
			{
				if (se != null && se.Type == EPawnStatusEffectType.OXYGEN)
				{
					secondsTillEffect += 4f * se.Strength;
				}
			}

			if (ExosuitIsActive == false)
			{
				bool ShouldDoOxygenDamage = false;

				// Aboard a ship, an oxygen level of zero triggers damage. Without a ship, an
				// atmosphere with Oxygen false triggers it.
				if (CurrentShip != null)
                {
					if (CurrentShip.MyStats.OxygenLevel <= 0f)
					{
						ShouldDoOxygenDamage = true;
					}

				}
				else
                {
					AtmoSettings atmoSet = GetAtmoSettings(false);

					if (atmoSet != null && atmoSet.Oxygen == false)
					{
						ShouldDoOxygenDamage= true;
					}
                }

				if (ShouldDoOxygenDamage && Time.time - OxygenTakeDamageTime > secondsTillEffect)
				{
					OxygenTakeDamageTime = Time.time;

					photonView.RPC("TakeOxygenDamage", PhotonTargets.All, 15f);
				}
			}
		}

		// Only the owner sends radiation damage, every 3 s while above 0.1, as Radiation × 30. For
		// example, 0.5 sends 15 to all clients.
		if (MyPlayer != null && PawnType == EPawnType.E_CREWMAN && photonView != null && photonView.isMine && Radiation > 0.1f && Time.time - RadTakeDamageTime > 3f)
        {
			//radiation taking damage over time!
			RadTakeDamageTime = Time.time;

			photonView.RPC("TakeRadiationDamage", PhotonTargets.All, Radiation * 30f);
		}

		if (PhotonNetwork.isMasterClient)
        {
			if (GetPlayer() == null)
            {
				ServerTimeWithoutPlayer += Time.deltaTime;

				if (ServerTimeWithoutPlayer > 1f)
                {
					if (photonView != null && photonView.isMine)
                    {
						PhotonNetwork.Destroy(this.gameObject);
					}
				}
			}
			else
            {
				ServerTimeWithoutPlayer = 0;
			}
		}

		Vector3 FinaleCameraOffsetForAnimation = Vector3.zero;

		// speedBasedVelocityZ above 0.8 means a local forward speed above about 3.3 units per
		// second, which pushes the local camera 0.2 forward.
		if (speedBasedVelocityZ > 0.8f)
        {		
			if (this == PLNetworkManager.Instance.MyLocalPawn)
            {
				FinaleCameraOffsetForAnimation = new Vector3(0f, 0f, 0.2f);
			}
			else
            {
				FinaleCameraOffsetForAnimation = Vector3.zero;
			}
		}
		else if (this == PLNetworkManager.Instance.MyLocalPawn && MyPlayer != null && MyPlayer.MyInventory != null && MyPlayer.MyInventory.ActiveItem != null && MyPlayer.MyInventory.ActiveItem.AnimID == 3)
        {
			// With an item whose AnimID is 3, the camera pulls back by up to 0.1, less the higher
			// the view is raised. For example, RotationY 30 of a maximum 60 gives -0.05, and
			// looking down gives the full -0.1.
			float mul = 1f - Mathf.Clamp01(VerticalMouseLook.RotationY / VerticalMouseLook.maximumY);
			FinaleCameraOffsetForAnimation = new Vector3(0f, 0f, -0.1f * mul);
		}
        else
        {
			FinaleCameraOffsetForAnimation = Vector3.zero;
		}

		if (this == PLNetworkManager.Instance.MyLocalPawn)
		{
			LocalCameraOffsetForAnimation = Vector3.Lerp(LocalCameraOffsetForAnimation, FinaleCameraOffsetForAnimation, Time.deltaTime * 4f);
		}
		else
		{
			LocalCameraOffsetForAnimation = Vector3.Lerp(LocalCameraOffsetForAnimation, FinaleCameraOffsetForAnimation, Time.deltaTime * 0.5f);
		}

		float CameraShakeMulti = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("CameraShake");

		// Decay is a steady 2 per second plus an eased pull toward 0, clamped to 0..4 times the
		// option.
		CameraShake -= Time.deltaTime * 2f;
		CameraShake = Mathf.Lerp(CameraShake, 0, Mathf.Clamp01(Time.deltaTime));
		CameraShake = Mathf.Clamp(CameraShake, 0f, 4f * CameraShakeMulti);

		if (PawnCamera != null)
		{
			// The position offset is shake² × 0.04 × option, capped at 0.35 units, and the tilt is
			// shake² × option degrees, capped at 5. For example, shake 2 with option 1 gives 0.16
			// units and 4 degrees along a random direction chosen each frame.
			PawnCamera.transform.localPosition = Vector3.Lerp(PawnCamera.transform.localPosition, LocalCameraOffsetForAnimation + OriginalCameraLocalPosition + shakeDirection * Mathf.Clamp(CameraShake * CameraShake * 0.04f * CameraShakeMulti, 0f, 0.35f), Mathf.Clamp01(Time.deltaTime * 16f));
			PawnCamera.transform.localRotation = Quaternion.Lerp(PawnCamera.transform.localRotation, OriginalCameraLocalRotation * Quaternion.Euler(shakeDirection * Mathf.Clamp(CameraShake * CameraShake * CameraShakeMulti, 0f, 5f)), Mathf.Clamp01(Time.deltaTime * 6f));
		}

		if (GetPlayer() != null)
		{
			// Base 100, or 60 for ROBOT, plus 20 per point of talents 0 and 57 and 20 per
			// HEALTH_REGEN effect. RealMax leaves out the class survival bonus.
			float MaxHealthBase = 100f;

			if (GetPlayer().RaceID == EPlayerRace.ROBOT)
			{
				MaxHealthBase = 60f;
			}

			float CoreStrengthVal = MaxHealthBase + (int)GetPlayer().Talents[0] * 20f;
			CoreStrengthVal += (int)GetPlayer().Talents[57] * 20f;

			foreach (PawnStatusEffect se in MyStatusEffects)
			{
				if (se != null && se.Type == EPawnStatusEffectType.HEALTH_REGEN)
				{
					CoreStrengthVal += 20f;
				}
			}

			float RealMax = CoreStrengthVal;

			// Classes 0..4 on team 0 add 5 per survival counter point. NetworkDestroy clamps that
			// counter to -5..20, so the bonus ranges from -25 to +100.
			if (GetPlayer().GetClassID() != -1 && GetPlayer().GetClassID() < 5 && (int)GetPlayer().TeamID == 0)
			{
				PLServerClassInfo inf = PLServer.Instance.ClassInfos[GetPlayer().GetClassID()];

				CoreStrengthVal += inf.SurvivalBonusCounter * 5f;
			}

			if (MaxHealth != CoreStrengthVal)
			{
				// Health is rescaled to keep its fraction. For example, 50 of 100 becomes 60 of
				// 120.
				Health = (Health / MaxHealth) * CoreStrengthVal;
				MaxHealth = (ObscuredFloat)CoreStrengthVal;
				MaxHealth_Normal = (ObscuredFloat)RealMax;
			}
		}

		// This frame-by-frame check catches deaths from paths that do not call OnDeath themselves,
		// such as atmosphere damage.
		if (Health <= 0f)
		{
			OnDeath();
		}

        bool IsInquisitorDisguised = false;

        if (PLSteamVR_AllPlatforms.XRSettingsenabled && PLCameraSystem.Instance.GetModeString() == "Pilot")
        {
            PLCameraMode_Pilot pilotMode = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Pilot;

            if (pilotMode != null)
            {
                IsInquisitorDisguised = pilotMode.CameraMode == 3;
            }
        }

        // The local branch needs the local player's ID, a surviving player ship, no free camera, a
        // closed tab menu and no dialogue. The body is hidden in the dice game, and in VR outside
        // exterior views unless this is a preview pawn.
        if (PlayerID == (int)PLNetworkManager.Instance.LocalPlayerID && PLServer.Instance != null && !((bool)PLServer.Instance.PlayerShipIsDestroyed) && !FreeCameraEnabled && PLTabMenu.Instance.TabMenuActive == false && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null)
        {
			if (MySkinnedMeshRenderer != null)
			{
				MySkinnedMeshRenderer.enabled = (CustomPawn == null || CustomPawn.ShouldShowBody()) && ((GetPlayer() == null || GetPlayer().CurrentlyInLiarsDiceGame == null) && (ExteriorViewActive() || PLSteamVR_AllPlatforms.XRSettingsenabled == false || PreviewPawn == true));
			}
			

			foreach (PLMouseLook ml in MyMouseLooks)
			{
				if (ml != null)
				{
					ml.LocalInputEnabled = PreviewPawn == false && ExteriorViewActive() == false;
					// The vertical look always stays active. The horizontal look is disabled while
					// the VR pilot camera reports mode 3.
					ml.Active = ml.IsVerticalMouseLook || IsInquisitorDisguised == false;
				}
			}
		}
        else
        {
			if (MySkinnedMeshRenderer != null)
			{
				MySkinnedMeshRenderer.enabled = (CustomPawn == null || CustomPawn.ShouldShowBody()) && (PlayerID != (int)PLNetworkManager.Instance.LocalPlayerID || PLSteamVR_AllPlatforms.XRSettingsenabled == false || ExteriorViewActive() || PreviewPawn == true);
			}
                 
            foreach (PLMouseLook ml in MyMouseLooks)
			{
				if (ml != null)
				{
					ml.LocalInputEnabled = false;

					// Other pawns take no local input. Their horizontal look is active only when
					// they have a player who is not in the dice game.
					ml.Active = ml.IsVerticalMouseLook || (GetPlayer() != null && GetPlayer().CurrentlyInLiarsDiceGame == null);
				}
			}
		}
		
		// Dead pawns skip armor bonuses and healing, but expired effects are still removed below.
		if (!IsDead)
		{
			foreach (PawnStatusEffect se in MyStatusEffects)
			{
                if (se != null)
                {
                    EPawnStatusEffectType seType = se.Type;

                    //hearty
                    if (seType == EPawnStatusEffectType.HEARTY)
                    {
                        // HEARTY adds 5 armor and SUPER_FULL 10 armor per point of strength.
                        // HEALTH_REGEN and HEAL_TEAM each heal strength points per second.
                        Armor += 5 * se.Strength;
                    }

                    //regen
                    if (seType == EPawnStatusEffectType.HEALTH_REGEN)
                    {
                        Health += Time.deltaTime * se.Strength;
                        Health = Mathf.Clamp(Health, 0, MaxHealth);
                    }

                    //super full
                    if (seType == EPawnStatusEffectType.SUPER_FULL)
                    {
                        Armor += 10 * se.Strength;
                    }

                    //heal team
                    if (seType == EPawnStatusEffectType.HEAL_TEAM)
                    {
                        Health += Time.deltaTime * se.Strength;
                        Health = Mathf.Clamp(Health, 0, MaxHealth);
                    }
                }
			}

			//closeness only regen
			foreach(PawnStatusEffect se in MyStatusEffects_FromTeammates)
			{
				if (se != null && se.Type == EPawnStatusEffectType.HEAL_TEAM)
				{
					Health += Time.deltaTime * se.Strength;
					Health = Mathf.Clamp(Health, 0, MaxHealth);
				}
			}
		}


		// Expiry compares EndTime with the estimated server milliseconds, so all clients drop an
		// effect at about the same moment.
		MyStatusEffects.RemoveAll(pse => pse == null || pse.EndTime < PLServer.Instance.GetEstimatedServerMs());

	}
	
	public override void FootstepInternal()
	{
		// Footsteps play only for pawns in the local player's TLI and interior.
		if (ShouldPlaySound)
		{
			base.FootstepInternal();
		}
	}

	public override void OnDestroy()
    {
		base.OnDestroy();

		// The player is told its pawn is gone. The sound stops are skipped during network
		// shutdown.
		if (MyPlayer != null)
		{
			MyPlayer.OnPawnDestroyed();
		}

		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.IsShuttingDown == false)
		{
            PLMusic.PostEvent("stop_player_item_fireextinguisher", this.gameObject);

            if (isRadiationSFXSoundPlaying) {
				PLMusic.PostEvent("stop_sx_player_radiation_loop", this.gameObject);
			}

			if (SprintSPXEventName_CurrentlyPlaying != "")
			{
				PLMusic.PostEvent("stop_" + SprintSPXEventName_CurrentlyPlaying, this.gameObject);
				SprintSPXEventName_CurrentlyPlaying = "";
            }
		}
	}

    /// <summary>
    /// Update calls this every frame while Health is at or below zero. The steps past the REVIVE
    /// check are guarded by IsDead or DeathSFXPlayed, except the extinguisher stop.
    /// </summary>
    protected override void OnDeath()
    {
        if (!IsDead)
        {
            PlayDeathEmoteSFX();
        }

        // In the academy, death restores full health, loads the respawn request and ends before
        // revive effects or network destruction.
        if (!IsDead && PLAcademy.Instance != null)
        {
            //relax I got you, you should have spawned at last check point!
            Health = MaxHealth;
            PLLoader.Instance.LoadThis(new PLLoadRequest(PLAcademy.Instance.RespawnPawn, 0, 0));
            return;
        }

        //check for revive effects
        if (!IsDead)
        {
            PawnStatusEffect reviveEffect = null;

            foreach (PawnStatusEffect se in MyStatusEffects)
            {
                if (se != null && se.Type == EPawnStatusEffectType.REVIVE)
                {
                    reviveEffect = se;
                    break;
                }
            }

            // The first REVIVE effect is used up and adds 50 × strength. From 0 health, strength 1
            // leaves the pawn at 50.
            if (reviveEffect != null)
            {
                Health += 50f * reviveEffect.Strength;
                MyStatusEffects.Remove(reviveEffect);
                return;
            }
        }

		if (photonView != null && photonView.isMine && !DeathSFXPlayed && PLNetworkManager.Instance.MyLocalPawn == this)
		{
			PLMusic.PostEvent("play_sx_player_death", gameObject);
            DeathSFXPlayed = true;
        }

        PLMusic.PostEvent("stop_player_item_fireextinguisher", this.gameObject);

        if (IsDead == false)
        {
			if (PLNetworkManager.Instance.IsInternalBuild)
			{
                Debug.Log("OnDeath  " + (GetPlayer() != null ? GetPlayer().GetPlayerName(false) : string.Empty) + " LastHit_String " + LastHit_String + " LastHit_PlayerID " + LastHit_PlayerID + " LastHit_CombatTargetID " + LastHit_CombatTargetID + "   Health " + Health, gameObject);
            }
			
            if (photonView != null && photonView.isMine)
            {
                if (PLServer.Instance != null)
                {
                    PLPlayer ClassZeroPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);

                    // The class 0 player, when it is another team 0 player, gets a notification
                    // for 6000 ms, with the last-hit cause in parentheses when one is set.
                    if (MyPlayer != null && (int)MyPlayer.TeamID == 0 && ClassZeroPlayer != null && MyPlayer != ClassZeroPlayer)
                    {
						string PostFixString = string.Empty;

						if (LastHit_String != string.Empty)
						{
							PostFixString = "(" + LastHit_String + ")";
						}
						
						PLServer.Instance.photonView.RPC("AddNotification_OneString", ClassZeroPlayer.GetPhotonPlayer(), "[PL] has died [STR0]", MyPlayer.GetPlayerID(), PLServer.Instance.GetEstimatedServerMs() + 6000, true, PostFixString);
                    }

                    if (PLNetworkManager.Instance.LocalPlayer == GetPlayer())
                    {
                        PLGameProgressManager.Instance.OnPawnDeath();
                    }
                }

                // Only the owner sends NetworkDestroy, and every client then runs it.
                photonView.RPC("NetworkDestroy", PhotonTargets.All);
            }
        }
    }

    [PunRPC]
	public override void NetworkDestroy()
    {
        base.NetworkDestroy();

		// Set after the base runs, so every later check in this method already sees the pawn as
		// dead.
		IsDead = true;

		// The master client lowers the class's survival counter by 5, within -5..20, which lowers
		// every class member's maximum health by 25 at the next Update.
		if (PhotonNetwork.isMasterClient && GetPlayer().GetClassID() != -1 && GetPlayer().GetClassID() < 5 && (int)GetPlayer().TeamID == 0)
		{
			PLServerClassInfo inf = PLServer.Instance.ClassInfos[GetPlayer().GetClassID()];

			inf.SurvivalBonusCounter -= 5;

			inf.SurvivalBonusCounter = Mathf.Clamp(inf.SurvivalBonusCounter, -5, 20);
		}

		PLMusic.PostEvent("stop_player_item_fireextinguisher", this.gameObject);

		if (PhotonNetwork.isMasterClient && PLServer.Instance != null && GetPlayer() != null && GetPlayer().GetPlayerID() != -1 && CurrentShip != null)
		{
			//check all turretcontrollers for myself
			for (int i = 0; i < CurrentShip.GetCurrentTurretControllerMaxTurretIndex(); i++)
			{
				if (CurrentShip.GetCurrentTurretControllerPlayerID(i) == GetPlayer().GetPlayerID())
				{
					CurrentShip.photonView.RPC("NewTurretController", PhotonTargets.All, i, -1);
				}
			}

			//was this player the pilot
			if (CurrentShip.GetCurrentShipControllerPlayerID() == GetPlayer().GetPlayerID())
			{
				CurrentShip.photonView.RPC("NewShipController", PhotonTargets.All, -1);
			}
		}



        if (photonView != null && photonView.isMine)
        {
			if (PlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
			{
				PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
			}

			// Without a death animator controller the owned pawn is destroyed at once. Otherwise
			// it stays until Update's 16 s timeDead check.
			if (DeathAnimatorController == null)
            {
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
	}

	public void OnTeleport()
    {
        if (MyController != null)
        {
            MyController.OnTeleport();
        }

        if (MyPlayer != null)
        {
            MyPlayer.OnTeleport();
        }

        // Restarts the 1.5 s damage grace. Resetting LastFramePosition keeps the jump out of
        // PositionDelta, which would otherwise inflate the extrapolated network position and the
        // accuracy rating.
        LastTeleportTime = Time.time;

		LastFramePosition = this.transform.position;

        UpdateGraphAndAreaIndex(true);

		PLMusic.PostEvent("play_sx_player_teleport", this.gameObject);
    }

	public float TimeSinceLastTeleport()
    {
		return Time.time - LastTeleportTime;
    }

	/// <summary>
	/// With update false it returns the cached settings as they are. With true, the player's
	/// interior takes priority over its TLI as the source, and Temperature is then replaced by
	/// CalculateTempAtPosition on the same instance.
	/// </summary>
	public AtmoSettings GetAtmoSettings(bool update)
    {
		if (update)
        {
            if (GetPlayer() != null && PLLoader.Instance.IsLoaded)
            {
                if (GetPlayer().CurrentInterior != null)
                {
                    AtmoSettings.CopyFrom(GetPlayer().CurrentInterior.AtmoSettings);
                }
                else if (GetPlayer().MyCurrentTLI != null)
                {
                    AtmoSettings.CopyFrom(GetPlayer().MyCurrentTLI.AtmoSettings);
                }
            }
            else
            {
                AtmoSettings.Temperature = 1f;
            }

            AtmoSettings.Temperature = AtmoSettings.CalculateTempAtPosition(transform.position, GetPlayer());

			// Sector effects apply only aboard a ship outside warp. Being too close to a star adds
			// one degree, and an acidic boost above 1 sets Acidic. Nothing here sets Acidic back
			// to false, so it changes back only through the next CopyFrom.
			if (CurrentShip != null && CurrentShip.InWarp == false)
            {
                if (PLServer.GetCurrentSector() != null)
                {
                    if (PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOO_CLOSE_TO_STAR)
                    {
                        AtmoSettings.Temperature += 1f;
                    }

                    if (CurrentShip.AcidicAtmoBoostAlpha > 1f)
                    {
                        AtmoSettings.Acidic = true;
                    }
                }
            }
		}

		return AtmoSettings;
	}
}
