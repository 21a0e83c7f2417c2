/*
 * Runs an encounter in which a sphere made of many renderer pieces breaks apart as the guardian
 * loses hull and as time passes after the warp ends. InitGame finds the scene's particle systems
 * and the front and back sphere objects, sorts their renderers by z, and wraps each one in a
 * WarpBubblePart. A part's list index is the identity used in network updates. Update moves the
 * ship's warp objects into the scene once the ship is out of warp, sets shader globals, flings
 * back pieces away, and gives front pieces rigidbodies one per second; PlayerLeave reattaches the
 * warp objects to the ship. On the master client each rigid piece broadcasts its state, and other
 * clients steer their pieces toward the states they receive.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLWarpBattleEncounter : PLPersistantEncounterInstance {
	private GameObject WarpObject;
	private GameObject WarpBlocker;
	public GameObject WarpSphereFront;
	public GameObject WarpSphereBack;
	private Color Main_Default_Color;
	private bool WarpObj_InitComplete;
	private float GalaxyPS_LastSetupTime;
	private int GalaxyPS_LastSetupSectorCount;
	private ParticleSystem GalaxyPS_System;
	private ParticleSystem GalaxyPS_System_Dust;
	private ParticleSystem[] WormholePSs;
	private ParticleSystem.EmissionModule[] WormholePSs_Emm;
	public Material WarpBubbleBack_Opaque;
	private float LastRigidbodyCreatedTime;
	private List<Renderer> wdRenderers;
	private List<Renderer> wdRenderersBack;
	private bool PlayingReflectionTrack;
	private float GalaxyPS_Size = 1000f;
	/// <summary>
	/// After InitGame, entry i wraps renderer i of wdRenderers, so a piece index from
	/// GetWarpBubblePart or a network update refers to the same object in both lists.
	/// </summary>
	private List<PLWarpBattleEncounter.WarpBubblePart> WBParts = new List<PLWarpBattleEncounter.WarpBubblePart>();
	private List<PLWarpBattleEncounter.WarpBubblePart> WBPartsBack = new List<PLWarpBattleEncounter.WarpBubblePart>();

	public PLWarpBattleEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID) {
		this.LevelID = 126;
	}

	protected override void CreateAsteroids(int inHubID) {
	}

	/// <summary>
	/// An index outside the list, such as -1 or Count, returns null instead of throwing.
	/// </summary>
	public PLWarpBattleEncounter.WarpBubblePart GetWarpBubblePart(int id) {
		if (id < 0 || this.WBParts.Count <= id)
			return null;
		return this.WBParts[id];
	}

	public override bool ShouldSpawnDefaultFlare() {
		return false;
	}

	/// <summary>
	/// Uses the first mask once the player ship's WarpObjectAlpha is at least 0.99, and the second
	/// mask otherwise, including when there is no player ship.
	/// </summary>
	public override int MainCameraCullingLayerOverride() {
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.WarpObjectAlpha >= 0.99f)
			return 38277120;
		return -2109206399;
	}

	public override bool ShouldOverrideMainCameraCullingLayer() {
		return true;
	}

	public override void InitGame(int inHubID) {
		base.InitGame(inHubID);
		this.m_FogAmt = 2f;
		this.m_FogMaxAmt = 0.15f;
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[0];
		this.m_FogColor = PLGlobal.Instance.SkyboxColors[0];
		PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.black;
		// The scene lookups below run while GalaxyPS_System is null. If no GalaxyPS object is
		// found, the field stays null and the next call repeats them.
		if (this.GalaxyPS_System != null)
			return;
		GameObject gameObject1 = GameObject.Find("GalaxyPS");
		if (gameObject1) {
			this.GalaxyPS_System = gameObject1.GetComponent<ParticleSystem>();
		}
		GameObject gameObject2 = GameObject.Find("GalaxyPS_Dust");
		if (gameObject2) {
			this.GalaxyPS_System_Dust = gameObject2.GetComponent<ParticleSystem>();
		}
		// A found scene object replaces the inspector-assigned sphere field; if none is found, the
		// existing reference is kept.
		GameObject gameObject3 = GameObject.Find("WarpBubble_Front");
		if (gameObject3 != null) {
			this.WarpSphereFront = gameObject3;
		}
		GameObject gameObject4 = GameObject.Find("WarpBubble_Back");
		if (gameObject4 != null) {
			this.WarpSphereBack = gameObject4;
		}
		GameObject gameObject5 = GameObject.Find("WormholePSs");
		this.WormholePSs = gameObject5.GetComponentsInChildren<ParticleSystem>();
		// Caches each wormhole particle system's emission module at the same index as its system.
		this.WormholePSs_Emm = new ParticleSystem.EmissionModule[this.WormholePSs.Length];
		for (int index = 0; index < this.WormholePSs.Length; ++index) {
			this.WormholePSs_Emm[index] = this.WormholePSs[index].emission;
		}
		// Both lists are sorted by world z, largest first, so index 0 is the piece furthest along
		// +z; break-up in Update and FixedUpdate takes pieces in this index order.
		this.wdRenderers = new List<Renderer>(this.WarpSphereFront.GetComponentsInChildren<Renderer>());
		this.wdRenderersBack = new List<Renderer>(this.WarpSphereBack.GetComponentsInChildren<Renderer>());
		this.wdRenderers.Sort(delegate(Renderer a, Renderer b) {
			return b.transform.position.z.CompareTo(a.transform.position.z);
		});
		this.wdRenderersBack.Sort(delegate(Renderer a, Renderer b) {
			return b.transform.position.z.CompareTo(a.transform.position.z);
		});
		// Main_Default_Color comes from the first material of the first sorted front renderer that
		// has more than one material and a _Color property; if no renderer qualifies, it stays at
		// the default all-zero color.
		foreach (Renderer wdRenderer in this.wdRenderers) {
			if (wdRenderer.sharedMaterials.Length > 1) {
				Material[] sharedMaterials = wdRenderer.sharedMaterials;
				if (sharedMaterials[0].HasProperty("_Color")) {
					this.Main_Default_Color = sharedMaterials[0].GetColor("_Color");
					break;
				}
			}
		}
		// Clearing first keeps WBParts index-aligned with wdRenderers.
		this.WBParts.Clear();
		foreach (Renderer wdRenderer in this.wdRenderers) {
			this.WBParts.Add(new PLWarpBattleEncounter.WarpBubblePart(wdRenderer.gameObject));
			wdRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			// Enlarges each piece by 2.5%, so a local scale of 1 becomes 1.025.
			wdRenderer.transform.localScale *= 1.025f;
		}
		this.WBPartsBack.Clear();
		foreach (Renderer renderer in this.wdRenderersBack) {
			this.WBPartsBack.Add(new PLWarpBattleEncounter.WarpBubblePart(renderer.gameObject));
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.transform.localScale *= 1.025f;
			// If no opaque back material was assigned, it falls back to the first material of the
			// first back renderer in sorted order.
			if (this.WarpBubbleBack_Opaque == null)
				this.WarpBubbleBack_Opaque = renderer.sharedMaterials[0];
		}
	}

	public override void OnEndWarp() {
		base.OnEndWarp();
		PLMusic.Instance.PlayMusic("mx_warpguardian_theme_one", true, false, true, true);
		PLMusic.PostEvent("play_sx_ship_warpguardian_enter", PLWarpGuardian.Instance.transform.GetChild(0).gameObject);
		// Requires PLWarpGuardian.Instance with at least one child. The ambient sound is enabled
		// only if both the front sphere and its component exist.
		if (!(WarpSphereFront != null))
			return;
		PLWwiseAmbientSound component = this.WarpSphereFront.GetComponent<PLWwiseAmbientSound>();
		if (component == null)
			return;
		component.enabled = true;
	}

	public override void PlayerLeave() {
		base.PlayerLeave();
		// Reverses the detachment done in Update and does nothing unless both warp objects were
		// captured there and a player ship exists.
		if ((this.WarpObject == null || this.WarpBlocker == null) || PLEncounterManager.Instance.PlayerShip == null)
			return;
		PLEncounterManager.Instance.PlayerShip.WarpObject = WarpObject;
		PLEncounterManager.Instance.PlayerShip.WarpBlocker = WarpBlocker;
		// WarpObject keeps its local transform relative to the exterior, while WarpBlocker keeps
		// its world position.
		this.WarpObject.transform.SetParent(PLEncounterManager.Instance.PlayerShip.Exterior.transform, false);
		this.WarpBlocker.transform.SetParent(PLEncounterManager.Instance.PlayerShip.Exterior.transform, true);
		this.WarpObject.SetActive(true);
		this.WarpBlocker.SetActive(true);
		this.WarpObject.gameObject.layer = 29;
		this.WarpBlocker.gameObject.layer = 29;
		// Only direct children get the layer change and the sorting-order sign flip. Deeper
		// descendants are not touched.
		foreach (Transform child1 in this.WarpObject.transform) {
			Component child2 = child1;
			child2.gameObject.layer = 29;
			ParticleSystemRenderer component = child2.GetComponent<ParticleSystemRenderer>();
			if (component != null) {
				component.sortingOrder = -component.sortingOrder;
			}
		}
		foreach (Transform child in this.WarpBlocker.transform) {
			child.gameObject.layer = 29;
		}
		// Divides out the 3x and 100x scaling that Update applies when detaching.
		this.WarpObject.transform.localScale /= 3f;
		this.WarpBlocker.transform.localScale /= 100f;
	}

	private void UpdateGalaxyPS() {
	}

	/// <summary>
	/// From guardian phase 2 on, pushes front pieces that already have rigidbodies along +z with a
	/// small spin. The share pushed is 0.7 times the lost hull fraction: at 40% hull, 0.6 * 0.7 =
	/// 0.42, so 21 of 50 pieces.
	/// </summary>
	public override void FixedUpdate() {
		base.FixedUpdate();
		if (this.wdRenderers == null || (PLWarpGuardian.Instance == null || PLWarpGuardian.Instance.GetCurrentPhase() < 2))
			return;
		float num1 = Mathf.Clamp01(PLWarpGuardian.Instance.MyStats.HullCurrent / PLWarpGuardian.Instance.MyStats.HullMax);
		float num2 = (1f - num1) * 0.7f;
		int num3 = Mathf.RoundToInt(this.wdRenderers.Count * num2);
		// Reseeding with 0 each step makes the draws repeat from step to step while the same
		// pieces qualify.
		PLRand plRand = new PLRand(0);
		int index = 0;
		using (List<PLWarpBattleEncounter.WarpBubblePart>.Enumerator enumerator = this.WBParts.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				PLWarpBattleEncounter.WarpBubblePart current = enumerator.Current;
				if (index < num3 && current.Rigidbody != null) {
					Vector3 vector3 = Vector3.forward * plRand.Next(2f, 6f);
					Vector3 vector2 = plRand.OnUnitSphere() * plRand.Next(1f, 4f);
					// VelocityChange ignores the 400 mass. For example, a forward draw of 4 at a
					// 0.02 s step adds 4 * 0.02 * 0.6 = 0.048 units/s.
					current.Rigidbody.AddForce(vector3 * Time.fixedDeltaTime * 0.6f, ForceMode.VelocityChange);
					current.Rigidbody.AddTorque(vector2 * Time.fixedDeltaTime * 0.01f, ForceMode.VelocityChange);
				}
				++index;
			}
		}
	}

	public override void Update() {
		base.Update();
		if (!(bool)this.PlayerInEncounter || PLEncounterManager.Instance.PlayerShip == null)
			return;
		// Captures the ship's warp objects on the first frame in the encounter with the ship out
		// of warp; WarpObj_InitComplete stops later frames from reading them again.
		if (!PLEncounterManager.Instance.PlayerShip.InWarp && !this.WarpObj_InitComplete) {
			this.WarpObject = PLEncounterManager.Instance.PlayerShip.WarpObject;
			this.WarpBlocker = PLEncounterManager.Instance.PlayerShip.WarpBlocker;
			this.WarpObj_InitComplete = true;
		}
		if (this.WarpObj_InitComplete && !PLEncounterManager.Instance.PlayerShip.InWarp) {
			// A non-null parent means the objects still hang on the ship. They are detached into
			// the active scene, the ship's references are cleared, layers are set to 0, particle
			// sorting is flipped, the blocker is hidden and turned black, and scales are raised 3x
			// and 100x.
			if (this.WarpObject != null && this.WarpObject.transform.parent != null) {
				this.WarpObject.transform.SetParent(null, true);
				this.WarpBlocker.transform.SetParent(null, true);
				this.WarpObject.transform.localRotation = Quaternion.identity;
				this.WarpBlocker.transform.localRotation = Quaternion.identity;
				PLEncounterManager.Instance.PlayerShip.WarpObject = null;
				PLEncounterManager.Instance.PlayerShip.WarpBlocker = null;
				// Unity moves only root objects between scenes, which is why the objects are
				// unparented first.
				UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(this.WarpObject.gameObject, UnityEngine.SceneManagement.SceneManager.GetActiveScene());
				UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(this.WarpBlocker.gameObject, UnityEngine.SceneManagement.SceneManager.GetActiveScene());
				this.WarpObject.SetActive(true);
				this.WarpBlocker.SetActive(false);
				this.WarpObject.gameObject.layer = 0;
				this.WarpBlocker.gameObject.layer = 0;
				foreach (Transform child1 in this.WarpObject.transform) {
					Component child2 = child1;
					child2.gameObject.layer = 0;
					ParticleSystemRenderer component = child2.GetComponent<ParticleSystemRenderer>();
					if (component != null) {
						component.sortingOrder = -component.sortingOrder;
					}
				}
				foreach (Transform child in this.WarpBlocker.transform) {
					child.gameObject.layer = 0;
				}
				// .material gives this renderer its own material instance, so the shared asset
				// keeps its color.
				this.WarpBlocker.GetComponent<Renderer>().material.SetColor("_Color", Color.black);
				this.WarpObject.transform.localScale *= 3f;
				this.WarpBlocker.transform.localScale *= 100f;
				Shader.SetGlobalFloat("_WSTimingOffset", Time.timeSinceLevelLoad);
				Shader.SetGlobalFloat("_WSColorMultiplier", 1f);
			}
			// While the ship is out of warp, its warp alpha is held at 0, so the second culling
			// mask is used. Both objects follow the exterior's position each frame and keep their
			// own rotation.
			PLEncounterManager.Instance.PlayerShip.WarpObjectAlpha = 0.0f;
			if (this.WarpObject != null) {
				this.WarpObject.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
			}
			if (this.WarpBlocker != null) {
				this.WarpBlocker.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
			}
		}
		// Fades in over 5 s at 0.2 per second, so 2.5 s gives 0.5; negative time is clamped to 0.
		float a = Mathf.Clamp01(Mathf.Clamp(this.TimePlayerInEncounterAfterWarp, 0f, float.MaxValue) * 0.2f);
		Shader.SetGlobalFloat("_WSMinAlpha", a);
		Shader.SetGlobalColor("_WSFColor", this.Main_Default_Color * a);
		// Starts the second theme once, on the first frame the guardian is at phase 2 or later.
		if (!this.PlayingReflectionTrack && PLWarpGuardian.Instance != null && PLWarpGuardian.Instance.GetCurrentPhase() >= 2) {
			this.PlayingReflectionTrack = true;
			PLMusic.Instance.PlayMusic("mx_warpguardian_theme_two", true, false, true, true);
		}
		if (this.wdRenderersBack != null && PLWarpGuardian.Instance != null && (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)) {
			// Back pieces break away on an ease-out curve over 20 s: t = time * 0.05 and share = 1
			// - (1 - t)^5. At 4 s this is 1 - 0.8^5 ≈ 0.67, so 67 of 100 pieces move.
			float num1 = Mathf.Clamp01(this.TimePlayerInEncounterAfterWarp * 0.05f);
			float num2 = 1f - num1;
			float num3 = 1f - num2 * num2 * num2 * num2 * num2;
			int num4 = Mathf.RoundToInt(this.wdRenderersBack.Count * num3);
			PLRand plRand = new PLRand(0);
			int index = 0;
			using (List<PLWarpBattleEncounter.WarpBubblePart>.Enumerator enumerator = this.WBPartsBack.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					PLWarpBattleEncounter.WarpBubblePart current = enumerator.Current;
					if (index < num4) {
						// Moves back pieces by transform rather than physics. Because the
						// qualifying pieces always start at index 0, the 0-seeded draws give each
						// piece the same speed and spin every frame.
						current.Root.transform.position += Vector3.forward * Time.deltaTime * plRand.Next(160f, 680f);
						current.Root.transform.Rotate(plRand.OnUnitSphere() * Time.deltaTime * plRand.Next(12f, 25f));
						// Requires at least two shared materials. The material array is reassigned
						// only while the second slot is not yet the crack material.
						if (this.wdRenderersBack[index].sharedMaterials[1] != PLWarpGuardian.Instance.WarpBubbleCrack_NonEmmissive) {
							Material[] materialArray = new Material[2] { this.wdRenderersBack[index].sharedMaterials[0], PLWarpGuardian.Instance.WarpBubbleCrack_NonEmmissive };
							this.wdRenderersBack[index].sharedMaterials = materialArray;
						}
					}
					++index;
				}
			}
		}
		if (this.wdRenderers == null || PLWarpGuardian.Instance == null)
			return;
		// The front share is half the lost hull (counted only from phase 2), plus up to 0.1 over
		// 500 s, plus up to 0.1 over 20 s. At 50% hull and 30 s: 0.25 + 0.006 + 0.1 = 0.356, so
		// num8 is 36 of 100.
		float num5 = 1f;
		if (PLWarpGuardian.Instance.GetCurrentPhase() >= 2) {
			num5 = Mathf.Clamp01(PLWarpGuardian.Instance.MyStats.HullCurrent / PLWarpGuardian.Instance.MyStats.HullMax);
		}
		float num6 = (1f - num5) * 0.5f;
		float num7 = num6 + Mathf.Clamp01(this.TimePlayerInEncounterAfterWarp * 0.002f) * 0.1f + Mathf.Clamp01(TimePlayerInEncounterAfterWarp * 0.05f) * 0.1f;
		int num8 = Mathf.RoundToInt(this.wdRenderers.Count * num7);
		new PLRand(0);
		int index1 = 0;
		using (List<PLWarpBattleEncounter.WarpBubblePart>.Enumerator enumerator = this.WBParts.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				PLWarpBattleEncounter.WarpBubblePart current = enumerator.Current;
				// The num8 - 1 bound passes one piece fewer, so 35 pieces in the example above.
				if (index1 < num8 - 1) {
					// At most one new rigidbody is added per second across all pieces, so pieces
					// detach one at a time in index order even when the share jumps.
					if (current.Rigidbody == null && Time.time - this.LastRigidbodyCreatedTime > 1f) {
						this.LastRigidbodyCreatedTime = Time.time;
						current.SetupRigidbodyIfNotAlready();
						// The master sends a new piece's state right away, keyed by its list
						// index, instead of waiting for the one-second interval in
						// WarpBubblePart.Update.
						if (PhotonNetwork.isMasterClient && PLServer.Instance != null && PLWarpGuardian.Instance != null) {
							PLServer.Instance.SendUnreliableWarpBubblePieceUpdateToOthers(index1, current.Rigidbody.position, current.Rigidbody.rotation, current.Rigidbody.velocity, current.Rigidbody.angularVelocity);
						}
					}
					// The crack material is applied only after the piece has a rigidbody.
					if (current.Rigidbody != null && this.wdRenderers[index1].sharedMaterials[1] != PLWarpGuardian.Instance.WarpBubbleCrack_NonEmmissive) {
						Material[] materialArray = new Material[2] { this.wdRenderers[index1].sharedMaterials[0], PLWarpGuardian.Instance.WarpBubbleCrack_NonEmmissive };
						this.wdRenderers[index1].sharedMaterials = materialArray;
					}
					// Every piece in range is synced each frame; a part without a rigidbody
					// returns at once.
					current.Update(index1);
				}
				++index1;
			}
		}
		this.UpdateGalaxyPS();
	}

	/// <summary>
	/// Wraps one sphere piece. Once it has a rigidbody, the master sends its state periodically,
	/// and other clients steer its physics toward the Target fields while correcting for estimated
	/// lag.
	/// </summary>
	public class WarpBubblePart {
		public GameObject Root;
		private Quaternion RotationError = Quaternion.identity;
		private Quaternion RotationError_Smooth = Quaternion.identity;
		public Rigidbody Rigidbody;
		private float LastShortTermHistoryUpdateTime;
		private Vector3 RelativePositionError;
		private Vector3 RelativePositionError_Smooth;
		/// <summary>
		/// Holds int.MinValue until the first LogPositionHistory call.
		/// </summary>
		private int lastMsFromServerUpdateTime = int.MinValue;
		private int lastMsFromServerDiffTime;
		private float smoothErrorCorrectionRate = 1f;
		/// <summary>
		/// Rolling samples of estimated server time, position and rotation, taken every 0.1 s in
		/// Update and on each LogPositionHistory call.
		/// </summary>
		public PLNetworkManager.SyncLogEntry_Client ShortTermHistory = new PLNetworkManager.SyncLogEntry_Client();
		public Vector3 TargetPos;
		public Quaternion TargetRot;
		public Vector3 TargetVel;
		public Vector3 TargetAngVel;
		public Quaternion GetRotationErrorSmooth() {
			return this.RotationError_Smooth;
		}

		public Vector3 GetRelativePositionErrorSmooth() {
			return this.RelativePositionError_Smooth;
		}

		public WarpBubblePart(GameObject root) {
			this.Root = root;
		}

		/// <summary>
		/// Adds a gravity-free rigidbody of mass 400 only once. The mesh collider is made convex
		/// because Unity needs convex mesh colliders on non-kinematic rigidbodies.
		/// </summary>
		public void SetupRigidbodyIfNotAlready() {
			if (this.Rigidbody != null)
				return;
			this.Rigidbody = this.Root.AddComponent<Rigidbody>();
			this.Rigidbody.mass = 400f;
			this.Rigidbody.useGravity = false;
			this.Rigidbody.drag = 0.04f;
			this.Rigidbody.angularDrag = 0.04f;
			MeshCollider component = this.Root.GetComponent<MeshCollider>();
			if (!(component != null))
				return;
			component.convex = true;
		}

		public void Update(int wdRendererIndex) {
			if (this.Rigidbody == null) {
				return;
			}
			if (!PhotonNetwork.isMasterClient) {
				this.RelativePositionError_Smooth = Vector3.Lerp(this.RelativePositionError_Smooth, this.RelativePositionError, Time.deltaTime * 2f);
				this.RotationError_Smooth = Quaternion.Lerp(this.RotationError_Smooth, this.RotationError, Time.deltaTime * 2f);
				if (Time.time - this.LastShortTermHistoryUpdateTime > 0.1f) {
					this.LastShortTermHistoryUpdateTime = Time.time;
					this.UpdateShortTermHistory();
				}
				// Stored errors decay faster when updates are older: rate = 1 + clamp(diff *
				// 0.0025, 0, 3), so a 400 ms lag gives 2.
				float num1 = 1f + Mathf.Clamp(this.lastMsFromServerDiffTime * 0.0025f, 0f, 3f);
				this.RelativePositionError = Vector3.Lerp(this.RelativePositionError, Vector3.zero, Time.fixedDeltaTime * num1);
				this.RotationError = Quaternion.Lerp(this.RotationError, Quaternion.identity, Time.fixedDeltaTime * num1);
				// Weighs error correction down as lag grows: 1 - clamp(diff * 0.001, 0, 0.8). A
				// 300 ms lag gives 0.7, and the value never falls below 0.2.
				float num2 = 1f - Mathf.Clamp(this.lastMsFromServerDiffTime * 0.001f, 0f, 0.8f);
				Vector3 vector3 = this.TargetPos - this.Rigidbody.position;
				float num3 = vector3.magnitude;
				// Catch-up speed grows with the squared distance to the target and caps at 80 from
				// 20 units on; at 10 units it is 80 * 0.5^2 = 20.
				float num4 = 80f * Mathf.Pow(Mathf.Clamp01(num3 * 0.05f), 2f);
				this.LerpedVelScale = Mathf.Lerp(this.LerpedVelScale, num4, Time.fixedDeltaTime * 5f);
				Vector3 vector2 = vector3.normalized * this.LerpedVelScale;
				Vector3 vector2_1 = this.Rigidbody.rotation * this.RelativePositionError * 2f * num2;
				Quaternion targetRot = this.TargetRot;
				Quaternion inverse = Quaternion.Inverse(this.Root.transform.rotation);
				// Combines the rotation that turns the current rotation into TargetRot with the
				// rotation error scaled by 2 * num2. The result becomes an angular velocity in
				// radians, equal to axis times angle.
				Quaternion quaternion = Quaternion.LerpUnclamped(Quaternion.identity, this.RotationError, 2f * num2) * (targetRot * inverse);
				quaternion.Normalize();
				float angle;
				Vector3 axis;
				quaternion.ToAngleAxis(out angle, out axis);
				Vector3 vector2_2 = axis * angle * Mathf.Deg2Rad;
				this.smoothErrorCorrectionRate = Mathf.Lerp(this.smoothErrorCorrectionRate, num2, Time.fixedDeltaTime * 4f);
				// Blends toward the target velocities at 1 to 4 times fixedDeltaTime; a smoothed
				// weight of 0.7 gives 3.1.
				float num5 = 1f + this.smoothErrorCorrectionRate * 3f;
				this.Rigidbody.velocity = Vector3.Lerp(this.Rigidbody.velocity, this.TargetVel + vector2 + vector2_1, Time.fixedDeltaTime * num5);
				this.Rigidbody.angularVelocity = Vector3.Lerp(this.Rigidbody.angularVelocity, this.TargetAngVel + vector2_2, Time.fixedDeltaTime * num5);
			}
			else {
				// The master sends this piece's state at most once per second.
				if (Time.time - this.LastSentUpdateTime <= 1f)
					return;
				this.LastSentUpdateTime = Time.time;
				PLServer.Instance.SendUnreliableWarpBubblePieceUpdateToOthers(wdRendererIndex, this.Rigidbody.position, this.Rigidbody.rotation, this.Rigidbody.velocity, this.Rigidbody.angularVelocity);
			}
		}

		/// <summary>
		/// Appends the newest sample to all three lists and drops the oldest once a list holds more
		/// than 25, so the lists stay the same length.
		/// </summary>
		private void UpdateShortTermHistory() {
			this.ShortTermHistory.ms.Insert(this.ShortTermHistory.ms.Count, PLServer.Instance.GetEstimatedServerMs());
			this.ShortTermHistory.pos.Insert(this.ShortTermHistory.pos.Count, this.Root.transform.position);
			this.ShortTermHistory.rot.Insert(this.ShortTermHistory.rot.Count, this.Root.transform.rotation);
			if (this.ShortTermHistory.ms.Count <= 25)
				return;
			this.ShortTermHistory.ms.RemoveAt(0);
			this.ShortTermHistory.pos.RemoveAt(0);
			this.ShortTermHistory.rot.RemoveAt(0);
		}

		/// <summary>
		/// Compares the received target with where this piece was at server time msFromServer
		/// according to the history, in the target's local frame. With 4 or fewer samples the new
		/// error is zero. With t = clamp(diff * 0.0015, 0.3, 1), lag up to 200 ms keeps 70% new
		/// error, and 500 ms keeps 25%.
		/// </summary>
		public void LogPositionHistory(int msFromServer) {
			if (PLServer.Instance == null) {
				return;
			}
			this.UpdateShortTermHistory();
			Vector3 a = Vector3.zero;
			Quaternion b = Quaternion.identity;
			if (this.ShortTermHistory.ms.Count > 4) {
				a = this.TargetPos - this.ShortTermHistory.GetTimeCorrectedPosAtMs(msFromServer);
				b = this.TargetRot * Quaternion.Inverse(this.ShortTermHistory.GetTimeCorrectedRotAtMs(msFromServer));
				a = Quaternion.Inverse(this.TargetRot) * a;
			}
			this.lastMsFromServerUpdateTime = msFromServer;
			// This lag estimate is what Update uses to tune decay and correction strength.
			this.lastMsFromServerDiffTime = PLServer.Instance.GetEstimatedServerMs() - msFromServer;
			float t = Mathf.Clamp(this.lastMsFromServerDiffTime * 0.0015f, 0.3f, 1f);
			this.RelativePositionError = Vector3.Lerp(a, this.RelativePositionError, t);
			this.RotationError = Quaternion.Lerp(b, this.RotationError, t);
		}
		public float LastSentUpdateTime;
		private float LerpedVelScale;
	}
}
