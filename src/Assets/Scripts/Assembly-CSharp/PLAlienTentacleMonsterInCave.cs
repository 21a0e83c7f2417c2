/*
 * Drives a cave tentacle creature that comes alive while its PLAlienTentacleCreatureInfo ship
 * entry exists and is not destroyed, and fades to black otherwise. Each frame Update fades the
 * materials and lights toward their live or dark targets, keeps the Idle animation aligned to
 * estimated server time, and on the master client decides whether to watch and shoot the player
 * ship. Firing goes through the StartFiringProcess RPC to all clients, which charge until the
 * shared FireTimeMs, then call FireBeam and play beam effects. LateUpdate blends AimIK toward the
 * ship, and OnPhotonSerializeView shares the look decision and animation time.
 */
using RootMotion.FinalIK;
using System;
using UnityEngine;
public class PLAlienTentacleMonsterInCave : PLMonoBehaviour {
	private Animation MyAnim;
	private AimIK MyAimIK;
	public Transform EyeBJ;
	public Transform ShipSpawn;
	public Collider EyeCollider;
	public ParticleSystem AlienSpaceCaveParticles;
	private ParticleSystem.EmissionModule AlienSpaceCaveParticles_Emm;
	public Light[] TentacleLights;
	private float lastSetAnimTime;
	/// <summary>
	/// Starts at 3 seconds, then is re-rolled to 5–9 seconds after each animation resync.
	/// </summary>
	private float lastSetAnimTime_Delay = 3f;
	private bool shouldLookAtPlayerShip;
	private float lookAtAlpha;
	public Light ChargingLight;
	public ParticleSystem ChargingPS1;
	private ParticleSystem.EmissionModule ChargingPS1_Emm;
	public Light EyeLight;
	private float EyeLightDefaultIntensity;
	public Light EyeLightSpot;
	private float EyeLightSpotDefaultIntensity;
	public Light BeamLight;
	public ProFlare BeamFlare;
	public ParticleSystem BeamPS1;
	[HideInInspector]
	public int FireTimeMs;
	[HideInInspector]
	public bool FiringProcessActive;
	/// <summary>
	/// Length of the charge window in ms, used both to schedule FireTimeMs and to compute the
	/// charge fraction.
	/// </summary>
	private int TotalChargeTimeMs = 6000;
	[HideInInspector]
	public PLAlienTentacleCreatureInfo MyShipInfo;
	/// <summary>
	/// Idle clip time last seen while alive; serialized to other clients, who snap to it while
	/// dormant.
	/// </summary>
	private float lastSyncedTime;
	private bool ClearLOSToTarget;
	private Material SkinMaterial;
	private Color DefaultSkinColor;
	private Color DefaultSkinEmissiveColor;
	private Material EyeMaterial;
	private Color DefaultEyeColor;
	private Color DefaultEyeEmissiveColor;
	protected override void Start () {
		base.Start();
		this.MyAnim = base.GetComponent<Animation>();
		this.MyAimIK = base.GetComponent<AimIK>();
		this.ChargingPS1_Emm = this.ChargingPS1.emission;
		this.AlienSpaceCaveParticles_Emm = this.AlienSpaceCaveParticles.emission;
		// Material slot 0 of the first child skinned mesh is the eye and slot 1 the skin; defaults
		// are saved before blackening so Update can fade back to them.
		this.lastSyncedTime = this.MyAnim["Idle"].time;
		this.EyeMaterial = base.GetComponentInChildren<SkinnedMeshRenderer>().materials[0];
		this.DefaultEyeColor = this.EyeMaterial.color;
		this.DefaultEyeEmissiveColor = this.EyeMaterial.GetColor("_EmissionColor");
		this.EyeMaterial.color = Color.black;
		this.EyeMaterial.SetColor("_EmissionColor", Color.black);
		this.SkinMaterial = base.GetComponentInChildren<SkinnedMeshRenderer>().materials[1];
		this.DefaultSkinColor = this.SkinMaterial.color;
		this.DefaultSkinEmissiveColor = this.SkinMaterial.GetColor("_EmissionColor");
		this.SkinMaterial.color = Color.black;
		this.SkinMaterial.SetColor("_EmissionColor", Color.black);
		// Default intensities are captured before all lights are zeroed, so the creature starts
		// dark and Update lerps up to these values.
		this.EyeLightDefaultIntensity = this.EyeLight.intensity;
		this.EyeLightSpotDefaultIntensity = this.EyeLightSpot.intensity;
		Light[] tentacleLights = this.TentacleLights;
		for (int i = 0; i < tentacleLights.Length; i++) {
			Light light = tentacleLights[i];
			light.intensity = 0f;
		}
		this.EyeLight.intensity = 0f;
		this.EyeLightSpot.intensity = 0f;
		this.MyAimIK.enabled = false;
	}
	/// <summary>
	/// Sphere-casts with radius 3 along the eye bone's forward axis up to 20000 units; true only
	/// when the nearest hit is the player ship's exterior, false when there is no player ship.
	/// </summary>
	private bool CheckLOSToTargetClear () {
		if (PLEncounterManager.Instance.PlayerShip != null) {
			Ray ray = new Ray(this.EyeBJ.transform.position, this.EyeBJ.transform.forward);
			RaycastHit raycastHit;
			int layerMask = 524289;
			if (Physics.SphereCast(ray, 3f, out raycastHit, 20000f, layerMask) && raycastHit.transform == PLEncounterManager.Instance.PlayerShip.Exterior.transform) {
				return true;
			}
		}
		return false;
	}
	protected override void Update () {
		base.Update();
		// Range(0, 50) returns 0–49, so line of sight is retested on roughly one frame in fifty
		// and ClearLOSToTarget can lag behind.
		if (UnityEngine.Random.Range(0, 50) == 0) {
			this.ClearLOSToTarget = this.CheckLOSToTargetClear();
		}
		// Takes the first ship entry of type E_ALIEN_TENTACLE_EYE and keeps it after destruction;
		// HasBeenDestroyed then routes Update into the dark branch.
		if (this.MyShipInfo == null) {
			foreach (PLShipInfoBase shipInfo in PLEncounterManager.Instance.AllShips.Values) {
				if (shipInfo != null && shipInfo.ShipTypeID == EShipType.E_ALIEN_TENTACLE_EYE) {
					this.MyShipInfo = (shipInfo as PLAlienTentacleCreatureInfo);
					break;
				}
			}
		}
		// The beam light decays toward zero every frame and the flare scale follows at 8x, so
		// right after StartBeamEffects the flare starts at 16 × 8 = 128.
		this.BeamLight.intensity = Mathf.Lerp(this.BeamLight.intensity, 0f, Mathf.Clamp01(Time.deltaTime * 3f));
		this.BeamFlare.GlobalScale = this.BeamLight.intensity * 8f;
		if (this.MyShipInfo != null && !this.MyShipInfo.HasBeenDestroyed) {
			if (Time.time - this.lastSetAnimTime > this.lastSetAnimTime_Delay && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null) {
				this.lastSetAnimTime_Delay = UnityEngine.Random.Range(5f, 9f);
				this.MyAimIK.solver.target = PLEncounterManager.Instance.PlayerShip.Exterior.transform;
				if (PhotonNetwork.isMasterClient) {
					float distance = Vector3.Distance(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, this.EyeBJ.position);
					// Only the master decides; outside warp the ship is always watched within 600
					// units, otherwise with chance 50 / (distance × 0.1): at 1000 units 50%, at
					// 2000 units 25%.
					this.shouldLookAtPlayerShip = (!PLEncounterManager.Instance.PlayerShip.InWarp && (distance < 600f || UnityEngine.Random.Range(0f, distance * 0.1f) < 50f));
				}
				this.lastSetAnimTime = Time.time;
				float animSpeed = 0.12f;
				// Animation time is server ms × 0.001 × 0.12, so clients with the same server
				// estimate show the same pose; 100000 ms gives 12 seconds into Idle.
				float animTime = (float)PLServer.Instance.GetEstimatedServerMs() * 0.001f * animSpeed;
				this.MyAnim["Idle"].time = animTime;
				this.MyAnim["Idle"].speed = animSpeed;
			}
			// Recorded every frame so serialization sends the current pose time.
			this.lastSyncedTime = this.MyAnim["Idle"].time;
			if (this.FiringProcessActive) {
				if (PLServer.Instance.GetEstimatedServerMs() < this.FireTimeMs) {
					// Charge fraction example: with 1500 ms left of 6000 it is 1 − 0.25 = 0.75, so
					// the light pulses up to 5.25 and particles emit at 4 per second.
					float chargeFraction = 1f - Mathf.Clamp01((float)(this.FireTimeMs - PLServer.Instance.GetEstimatedServerMs()) / (float)this.TotalChargeTimeMs);
					this.ChargingLight.intensity = chargeFraction * Mathf.Abs(Mathf.Sin(Time.time * 3f)) * 7f;
					this.ChargingPS1_Emm.rateOverTimeMultiplier = (1f - chargeFraction) * 16f;
				} else {
					// Once server time reaches FireTimeMs, each client fires locally and clears
					// the flag, so this branch runs once per shot.
					this.ChargingPS1_Emm.rateOverTimeMultiplier = 0f;
					this.MyShipInfo.FireBeam(this);
					this.StartBeamEffects();
					this.FiringProcessActive = false;
				}
			} else {
				// The master needs a watched target, clear line of sight and a 1-in-100 roll per
				// frame; the fire time is now plus 6000 ms, so all clients charge toward the same
				// moment.
				if (PhotonNetwork.isMasterClient && this.shouldLookAtPlayerShip && this.ClearLOSToTarget && UnityEngine.Random.Range(0, 100) == 1) {
					this.photonView.RPC("StartFiringProcess", PhotonTargets.All, new object[]
					{
						PLServer.Instance.GetEstimatedServerMs() + this.TotalChargeTimeMs
					});
				}
				this.ChargingPS1_Emm.rateOverTimeMultiplier = 0f;
				if (this.ChargingLight.intensity > 0f) {
					this.ChargingLight.intensity = Mathf.Lerp(this.ChargingLight.intensity, 0f, Mathf.Clamp01(Time.deltaTime));
				}
			}
			// Colors fade at rate deltaTime, emission at 0.3x and eye lights at 0.2x, so the
			// lights come back slowest.
			this.SkinMaterial.color = Color.Lerp(this.SkinMaterial.color, this.DefaultSkinColor, Mathf.Clamp01(Time.deltaTime));
			this.SkinMaterial.SetColor("_EmissionColor", Color.Lerp(this.SkinMaterial.GetColor("_EmissionColor"), this.DefaultSkinEmissiveColor, Mathf.Clamp01(Time.deltaTime * 0.3f)));
			this.EyeMaterial.color = Color.Lerp(this.EyeMaterial.color, this.DefaultEyeColor, Mathf.Clamp01(Time.deltaTime));
			this.EyeMaterial.SetColor("_EmissionColor", Color.Lerp(this.EyeMaterial.GetColor("_EmissionColor"), this.DefaultEyeEmissiveColor, Mathf.Clamp01(Time.deltaTime * 0.3f)));
			this.EyeLight.intensity = Mathf.Lerp(this.EyeLight.intensity, this.EyeLightDefaultIntensity, Mathf.Clamp01(Time.deltaTime * 0.2f));
			this.EyeLightSpot.intensity = Mathf.Lerp(this.EyeLightSpot.intensity, this.EyeLightSpotDefaultIntensity, Mathf.Clamp01(Time.deltaTime * 0.2f));
			int lightIndex = 0;
			Light[] tentacleLights = this.TentacleLights;
			for (int i = 0; i < tentacleLights.Length; i++) {
				Light light = tentacleLights[i];
				// Each tentacle light's target swings between 2 and 6, offset in phase by its
				// index so the lights pulse out of step.
				light.intensity = Mathf.Lerp(light.intensity, 4f + Mathf.Sin(Time.time * 2f + (float)lightIndex) * 2f, Mathf.Clamp01(Time.deltaTime * 0.2f));
				lightIndex++;
			}
			// The eye collider is off while the creature is alive and on only in the dark branch.
			this.EyeCollider.enabled = false;
			this.AlienSpaceCaveParticles_Emm.enabled = true;
		} else {
			this.SkinMaterial.color = Color.Lerp(this.SkinMaterial.color, Color.black, Mathf.Clamp01(Time.deltaTime));
			this.SkinMaterial.SetColor("_EmissionColor", Color.Lerp(this.SkinMaterial.GetColor("_EmissionColor"), Color.black, Mathf.Clamp01(Time.deltaTime * 0.3f)));
			this.EyeMaterial.color = Color.Lerp(this.EyeMaterial.color, Color.black, Mathf.Clamp01(Time.deltaTime));
			this.EyeMaterial.SetColor("_EmissionColor", Color.Lerp(this.EyeMaterial.GetColor("_EmissionColor"), Color.black, Mathf.Clamp01(Time.deltaTime * 0.3f)));
			this.EyeLight.intensity = Mathf.Lerp(this.EyeLight.intensity, 0f, Mathf.Clamp01(Time.deltaTime * 0.2f));
			this.EyeLightSpot.intensity = Mathf.Lerp(this.EyeLightSpot.intensity, 0f, Mathf.Clamp01(Time.deltaTime * 0.2f));
			Light[] tentacleLights2 = this.TentacleLights;
			for (int j = 0; j < tentacleLights2.Length; j++) {
				Light light2 = tentacleLights2[j];
				light2.intensity = Mathf.Lerp(light2.intensity, 0f, Mathf.Clamp01(Time.deltaTime * 0.2f));
			}
			// Non-master clients freeze the Idle clip at the last synced time; speed 0 holds that
			// pose.
			if (!PhotonNetwork.isMasterClient && this.MyAnim["Idle"].time != this.lastSyncedTime) {
				this.MyAnim["Idle"].time = this.lastSyncedTime;
			}
			this.MyAnim["Idle"].speed = 0f;
			this.ChargingPS1_Emm.rateOverTimeMultiplier = 0f;
			this.ChargingLight.intensity = 0f;
			this.EyeCollider.enabled = true;
			this.AlienSpaceCaveParticles_Emm.enabled = false;
		}
	}
	/// <summary>
	/// Emits a 20-particle burst and sets the beam light to 16, which Update then decays.
	/// </summary>
	private void StartBeamEffects () {
		this.BeamPS1.Emit(20);
		this.BeamLight.intensity = 16f;
	}
	/// <summary>
	/// Sent by the master to all clients with the absolute fire time, so the charge display and
	/// FireBeam line up on every client.
	/// </summary>
	[PunRPC]
	public void StartFiringProcess (int inFireTimeMs) {
		this.FireTimeMs = inFireTimeMs;
		this.FiringProcessActive = true;
	}
	/// <summary>
	/// True only during the first second after FireTimeMs, with elapsed time strictly between 0 and
	/// 1000 ms.
	/// </summary>
	private bool RecentlyFired () {
		return PLServer.Instance.GetEstimatedServerMs() - this.FireTimeMs < 1000 && PLServer.Instance.GetEstimatedServerMs() - this.FireTimeMs > 0;
	}
	/// <summary>
	/// lookAtAlpha ramps between 0 and 1 over one second in either direction and drives the IK
	/// weight; the AimIK component was disabled in Start, so its solver is updated explicitly here
	/// after animation.
	/// </summary>
	private void LateUpdate () {
		if (this.MyAimIK.solver.target != null && (this.shouldLookAtPlayerShip || this.FiringProcessActive || this.RecentlyFired())) {
			this.lookAtAlpha += Time.deltaTime;
		} else {
			this.lookAtAlpha -= Time.deltaTime;
		}
		this.lookAtAlpha = Mathf.Clamp01(this.lookAtAlpha);
		this.MyAimIK.solver.IKPositionWeight = this.lookAtAlpha;
		this.MyAimIK.solver.Update();
	}
	/// <summary>
	/// Write and read order must match: the look flag (bool) first, then the animation time
	/// (float).
	/// </summary>
	private void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(this.shouldLookAtPlayerShip);
			stream.SendNext(this.lastSyncedTime);
		} else {
			this.shouldLookAtPlayerShip = (bool)stream.ReceiveNext();
			this.lastSyncedTime = (float)stream.ReceiveNext();
		}
	}
}
