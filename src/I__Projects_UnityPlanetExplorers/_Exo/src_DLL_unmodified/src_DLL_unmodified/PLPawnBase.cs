/*
 * Base behaviour for networked characters: each pawn adds itself to a global pawn list on Start
 * and removes itself when destroyed. Every frame Update tracks time dead, ends an expired cloak,
 * swaps renderer materials between normal and cloaked copies, tints emission colours for damage or
 * slowing, probes the ground for the footstep surface, and either sends its own position or chases
 * one received from the network. LateUpdate records this frame's position and facing changes; the
 * next Update smooths them into velocity estimates, and SendNetUpdate uses them to extrapolate.
 * The owner sends throttled unreliable updates, and other clients store them through NetworkUpdate
 * and move toward TargetPos and TargetRot. OnDeath, NetworkDestroy and OnDestroy share one flag so
 * that kill-objective notifications fire at most once per pawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class PLPawnBase : PLCombatTarget
{
	public virtual void OnDestroy()
	{
		if (PLGameStatic.Instance.AllPawnBases.Contains(this))
		{
			PLGameStatic.Instance.AllPawnBases.Remove(this);
		}
		// A pawn destroyed while still alive never reports. The flag stops a second report when
		// OnDeath or NetworkDestroy has already sent one.
		if (!registeredKEOTAlready && IsDead)
		{
			registeredKEOTAlready = true;
			PLMissionObjective_KillEnemyOfType.OnPawnDeath(this);
			PLMissionObjective_KillEnemyOfName.OnPawnDeath(this);
		}
		// Destroys the material copies this pawn created for cloaking and lighting, so they are
		// freed along with the pawn.
		UnloadCustomLightingMatCache();
	}

	/// <summary>
	/// TargetPos is the network-received position that remote copies move toward. It is also the
	/// fallback whenever the transform position becomes NaN.
	/// </summary>
	public Vector3 GetTargetPos()
	{
		return this.TargetPos;
	}

	/// <summary>
	/// Empty hook that subclasses override to react to being attached to a ground turret.
	/// </summary>
	public virtual void OnTurretAttach(PLGroundTurret turret, int inAttachID)
	{
	}

	/// <summary>
	/// Checks for NaN both before and after applying root motion. A NaN position stays NaN after
	/// +=, and the animator deltas could also introduce one, so either case falls back to
	/// TargetPos.
	/// </summary>
	public virtual void ApplyRootMotion(Animator anim)
	{
		if (float.IsNaN(base.transform.position.x) || float.IsNaN(base.transform.position.y) || float.IsNaN(base.transform.position.z))
		{
			base.transform.position = this.TargetPos;
			Debug.Log("transform.position was NaN! (ApplyRootMotion 1) - Set to TargetPos: " + this.TargetPos.ToString());
		}
		base.transform.position += anim.deltaPosition;
		this.HandleRotationRootMotion(anim.deltaRotation);
		if (float.IsNaN(base.transform.position.x) || float.IsNaN(base.transform.position.y) || float.IsNaN(base.transform.position.z))
		{
			base.transform.position = this.TargetPos;
			Debug.Log("transform.position was NaN! (ApplyRootMotion 2) - Set to TargetPos: " + this.TargetPos.ToString());
		}
	}

	/// <summary>
	/// Post-multiplying applies the animator's delta in the pawn's local space. The method is
	/// virtual so subclasses can change how root rotation is applied.
	/// </summary>
	protected virtual void HandleRotationRootMotion(Quaternion deltaRotation)
	{
		base.transform.rotation = base.transform.rotation * deltaRotation;
	}

	/// <summary>
	/// Slot i of each flag array records whether material i has an _AmbientBoost property or a name
	/// starting with "Glass". Update uses these flags to pick a cloak replacement for each slot.
	/// Calling this twice with the same renderer adds two entries, and GetCLMIForRenderer then
	/// returns the first one.
	/// </summary>
	public void AddCustomLightingMaterial(Renderer renderer)
	{
		if (renderer == null)
		{
			return;
		}
		CustomLightingMaterial_Info customLightingMaterial_Info = new CustomLightingMaterial_Info();
		customLightingMaterial_Info.Renderer = renderer;
		Material[] sharedMaterials = renderer.sharedMaterials;
		customLightingMaterial_Info.UsingCustomLightingMaterial = new bool[sharedMaterials.Length];
		customLightingMaterial_Info.UsingGlassMaterial = new bool[sharedMaterials.Length];
		for (int i = 0; i < sharedMaterials.Length; i++)
		{
			customLightingMaterial_Info.UsingCustomLightingMaterial[i] = sharedMaterials[i].HasProperty("_AmbientBoost");
			customLightingMaterial_Info.UsingGlassMaterial[i] = sharedMaterials[i].name.StartsWith("Glass");
		}
		this.CustomLightingMaterial_Infos.Add(customLightingMaterial_Info);
	}

	public virtual void FootstepInternal()
	{
		// This timestamp is set even when no sound ends up playing.
		this.LastFootstepPlayTime = Time.time;
		bool flag = false;
		// Footsteps play only when the viewed pawn is on the same ship. Two pawns that are both
		// off-ship have null ships, which compare equal.
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == base.CurrentShip)
		{
			flag = true;
		}
		// The flood check uses the viewed pawn's ship, not this pawn's. If the flood surface is at
		// y=1.0 and this pawn is at y=1.5, then 1.5-0.64=0.86 is below the surface and a deep
		// splash plays. At y=1.8, 1.16 is not below but 0.94 is, so a small splash plays. At y=2.0
		// neither test passes and a normal footstep plays. Each splash returns before the surface
		// footstep.
		if (PLAbyssShipInfo.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == PLAbyssShipInfo.Instance && PLAbyssShipInfo.Instance.FloodLevel > 0.01f)
		{
			if (base.transform.position.y - 0.64f < PLAbyssShipInfo.Instance.FloodObject.transform.position.y)
			{
				PLMusic.PostEvent("play_abyss_deep_splash", base.gameObject);
				return;
			}
			if (base.transform.position.y - 0.86f < PLAbyssShipInfo.Instance.FloodObject.transform.position.y)
			{
				PLMusic.PostEvent("play_abyss_small_splash", base.gameObject);
				return;
			}
		}
		if (PLServer.Instance != null & flag)
		{
			// Sets the audio "material" switch before posting the footstep event, so the event
			// picks the matching surface variant. Unknown values fall back to metal, and lava
			// shares the rock sound.
			switch (this.FootstepSurfaceType)
			{
			case EFootstepSurfaceType.WOOD:
				PLMusic.SetSwitch("material", "wood", base.gameObject);
				break;
			case EFootstepSurfaceType.SAND:
				PLMusic.SetSwitch("material", "sand", base.gameObject);
				break;
			case EFootstepSurfaceType.METAL:
			default:
				PLMusic.SetSwitch("material", "metal", base.gameObject);
				break;
			case EFootstepSurfaceType.CARPET:
				PLMusic.SetSwitch("material", "carpet", base.gameObject);
				break;
			case EFootstepSurfaceType.SNOW:
				PLMusic.SetSwitch("material", "snow", base.gameObject);
				break;
			case EFootstepSurfaceType.MUD:
				PLMusic.SetSwitch("material", "mud", base.gameObject);
				break;
			case EFootstepSurfaceType.ROCK:
			case EFootstepSurfaceType.LAVA:
				PLMusic.SetSwitch("material", "rock", base.gameObject);
				break;
			case EFootstepSurfaceType.DIRT:
				PLMusic.SetSwitch("material", "dirt", base.gameObject);
				break;
			}
			PLMusic.PostEvent(this.FootstepEventName, base.gameObject);
		}
	}

	protected override void Start()
	{
		base.Start();
		PLGameStatic.Instance.AllPawnBases.Add(this);
		// Collects only MeshRenderers and SkinnedMeshRenderers on active children. Update later
		// tints emission on these.
		List<Renderer> list = new List<Renderer>();
		list.AddRange(base.gameObject.GetComponentsInChildren<MeshRenderer>());
		list.AddRange(base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>());
		this.AllRenderers = list.ToArray();
		this.LastJetpackDisabledTime = 0f;
		this.LastHeight = float.MaxValue;
		// Unlike the renderer searches, this one passes true, so collision spheres on inactive
		// children are included.
		this.MyCollisionSpheres = base.gameObject.GetComponentsInChildren<PLPawnCollisionSphere>(true);
		this.MyRenderers = base.gameObject.GetComponentsInChildren<Renderer>();
		// Each cloak material is created only if its shader is found. Otherwise the field stays
		// null.
		Shader shader = Shader.Find("Custom/CustomLighting_Cloaked");
		if (shader != null)
		{
			this.CloakedCustomLightingMaterial = new Material(shader);
		}
		Shader shader2 = Shader.Find("Transparent/Invisible");
		if (shader2 != null)
		{
			this.InvisibleMaterial = new Material(shader2);
		}
		if (this.MySkinnedMeshRenderer != null && this.CloakedCustomLightingMaterial != null)
		{
			// Reading .material gives the skinned renderer its own material instance. The cloaked
			// material then reuses that instance's texture.
			this.CloakedCustomLightingMaterial.mainTexture = this.MySkinnedMeshRenderer.material.mainTexture;
		}
		// The pawn survives scene loads, so it leaves AllPawnBases only when it is destroyed
		// explicitly.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.Lifetime = 0f;
		// Falls back to a CharacterController on the same GameObject when none was assigned.
		if (this.MyCharacterController == null)
		{
			this.MyCharacterController = base.GetComponent<CharacterController>();
		}
	}

	/// <summary>
	/// Only stores the target. Movement toward it happens in Update through HandleMoveToTargetPos
	/// on clients that do not own the pawn.
	/// </summary>
	public virtual void NetworkUpdate(Vector3 inPos, Quaternion inRot)
	{
		this.TargetPos = inPos;
		this.TargetRot = inRot;
	}

	/// <summary>
	/// Runs after all Update movement, so the deltas cover this frame's full motion. The next
	/// Update and SendNetUpdate read them.
	/// </summary>
	protected virtual void LateUpdate()
	{
		this.PositionDelta = base.transform.position - this.LastFramePosition;
		this.LastFramePosition = base.transform.position;
		this.ForwardDelta = base.transform.forward - this.LastFrameForward;
		this.LastFrameForward = base.transform.forward;
	}

	protected virtual void SendNetUpdate()
	{
		// Extrapolates 0.1 s ahead using velocity = delta / unscaled frame time. For example,
		// moving 0.05 units in 1/60 s gives 3 units/s, so the sent position is 0.3 units ahead.
		Vector3 pos = base.transform.position + 0.1f * this.PositionDelta / Time.unscaledDeltaTime;
		Quaternion quaternion = base.transform.rotation;
		// Sends when the extrapolated position differs from the last sent one by more than 0.1
		// squared (about 0.32 units), or the rotation by more than 5 degrees. It also sends with a
		// 1-in-30 random chance, because Range(0,30) yields 0..29. The last-sent values change
		// only when a send happens.
		if (Vector3.SqrMagnitude(this.LastSentNetPos - pos) > 0.1f || Quaternion.Angle(this.LastSentNetRot, quaternion) > 5f || UnityEngine.Random.Range(0, 30) == 0)
		{
			this.LastSentNetPos = pos;
			this.LastSentNetRot = quaternion;
			PLServer.Instance.SendUnreliablePawnBasePositionUpdateToOthers(this.CombatTargetID, this.LastSentNetPos, this.LastSentNetRot);
		}
	}

	protected virtual void SetupTargetRot()
	{
		// d is 0 when the forward vectors are parallel. Because of the absolute value, that
		// includes facing exactly opposite.
		float d = 1f - Mathf.Abs(Vector3.Dot(base.transform.forward, (this.TargetRot * Vector3.forward).normalized));
		// Small differences slerp at a rate of clamp(d*100, 2, 20) per second. For example, d=0.05
		// gives a rate of 5, about 0.083 per frame at 60 fps. Once d reaches 0.2 (roughly 37
		// degrees apart) the rotation snaps instead.
		if (d < 0.2f)
		{
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, this.TargetRot, Mathf.Clamp01(Time.deltaTime * Mathf.Clamp(d * 100f, 2f, 20f)));
			return;
		}
		base.transform.rotation = this.TargetRot;
	}

	protected virtual void HandleMoveForOtherPlayerNetworkedMovement()
	{
		// A TargetPos of zero is treated as "nothing received yet". A disabled controller is
		// skipped because Move would not apply.
		if (this.CombatTargetID == -1 || !(this.TargetPos != Vector3.zero) || this.MyCharacterController == null || !this.MyCharacterController.enabled)
		{
			return;
		}
		float num = Vector3.Magnitude(base.transform.position - this.TargetPos);
		// Under 0.2 units it stands still but still calls Move. Between 0.2 and 5 units, speed is
		// 12 * clamp((dist-0.2)*0.5, 0, 3) units/s: 1.2 units away gives 6 units/s, and 5 units
		// gives 28.8. At 5 units or more the pawn teleports.
		if (num < 0.2f)
		{
			this.MyCharacterController.Move(Vector3.zero);
		}
		else if (num < 5f)
		{
			this.MyCharacterController.Move((this.TargetPos - base.transform.position).normalized * 12f * Mathf.Clamp(Mathf.Clamp(num - 0.2f, 0f, float.MaxValue) * 0.5f, 0f, 3f) * Time.deltaTime);
		}
		else
		{
			base.transform.position = this.TargetPos;
		}
		// Rotation is corrected in every case, including after a teleport.
		this.SetupTargetRot();
	}

	protected virtual void HandleMoveToTargetPos()
	{
		// A pawn with no network view is treated as locally owned and sends updates. Human players
		// send every 0.075 s, while bots and pawns without a player send every 0.15 s.
		if (this.photonView == null || this.photonView.isMine)
		{
			float num = 0.15f;
			if (this.MyPlayer != null && !this.MyPlayer.IsBot)
			{
				num = 0.075f;
			}
			if (Time.time - this.LastSendUpdateTime > num)
			{
				this.LastSendUpdateTime = Time.time;
				this.SendNetUpdate();
				return;
			}
		}
		else if (this.CombatTargetID != -1 && this.TargetPos != Vector3.zero && this.MyCharacterController != null && this.MyCharacterController.enabled)
		{
			this.HandleMoveForOtherPlayerNetworkedMovement();
		}
	}

	protected override void OnDeath()
	{
		base.OnDeath();
		// Same at-most-once kill-objective report as in OnDestroy.
		if (!registeredKEOTAlready && IsDead)
		{
			registeredKEOTAlready = true;
			PLMissionObjective_KillEnemyOfType.OnPawnDeath(this);
			PLMissionObjective_KillEnemyOfName.OnPawnDeath(this);
		}
	}

	[PunRPC]
	public override void NetworkDestroy()
	{
		base.NetworkDestroy();
		// Same at-most-once kill-objective report, for destruction requested over the network.
		if (!registeredKEOTAlready && IsDead)
		{
			registeredKEOTAlready = true;
			PLMissionObjective_KillEnemyOfType.OnPawnDeath(this);
			PLMissionObjective_KillEnemyOfName.OnPawnDeath(this);
		}
	}

	private void UnloadCustomLightingMatCache()
	{
		// Destroys only materials this pawn owns alone, per MaterialSeemsToBeMemoryUnique. It
		// nulls each array so that a later Update would rebuild it.
		foreach (CustomLightingMaterial_Info customLightingMaterial_Info in this.CustomLightingMaterial_Infos)
		{
			if (customLightingMaterial_Info.MyCachedMaterials != null)
			{
				for (int i = 0; i < customLightingMaterial_Info.MyCachedMaterials.Length; i++)
				{
					if (this.MaterialSeemsToBeMemoryUnique(customLightingMaterial_Info, customLightingMaterial_Info.MyCachedMaterials[i], i))
					{
						UnityEngine.Object.Destroy(customLightingMaterial_Info.MyCachedMaterials[i]);
					}
				}
				customLightingMaterial_Info.MyCachedMaterials = null;
			}
			if (customLightingMaterial_Info.CustomCloakedLightingMaterial != null)
			{
				for (int j = 0; j < customLightingMaterial_Info.CustomCloakedLightingMaterial.Length; j++)
				{
					if (this.MaterialSeemsToBeMemoryUnique(customLightingMaterial_Info, customLightingMaterial_Info.CustomCloakedLightingMaterial[j], j))
					{
						UnityEngine.Object.Destroy(customLightingMaterial_Info.CustomCloakedLightingMaterial[j]);
					}
				}
				customLightingMaterial_Info.CustomCloakedLightingMaterial = null;
			}
		}
		// These two pawn-wide materials were created in Start and are shared across slots, which
		// is why the per-slot loops skip them.
		UnityEngine.Object.Destroy(this.CloakedCustomLightingMaterial);
		UnityEngine.Object.Destroy(this.InvisibleMaterial);
	}

	private bool MaterialSeemsToBeMemoryUnique(CustomLightingMaterial_Info clmi, Material mat, int index)
	{
		// The index is a slot in both the cached and cloaked arrays. A slot whose material is the
		// same object as the uncloaked copy in CustomLightingMaterial is not destroyed.
		return mat != null && mat != this.CloakedCustomLightingMaterial && mat != this.InvisibleMaterial && clmi.CustomLightingMaterial[index] != mat;
	}

	public CustomLightingMaterial_Info GetCLMIForRenderer(Renderer renderer)
	{
		// Hits are memoized. Misses are not, so an unregistered renderer causes a full list scan
		// on every call.
		if (this.ReferenceMap_RendererToCLMI.ContainsKey(renderer))
		{
			return this.ReferenceMap_RendererToCLMI[renderer];
		}
		foreach (CustomLightingMaterial_Info customLightingMaterial_Info in this.CustomLightingMaterial_Infos)
		{
			if (customLightingMaterial_Info.Renderer == renderer)
			{
				this.ReferenceMap_RendererToCLMI.Add(renderer, customLightingMaterial_Info);
				return customLightingMaterial_Info;
			}
		}
		return null;
	}

	public bool LocalPlayerInSameLocation()
	{
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			// Two null TLIs or two null ships compare equal. Any two pawns off-ship therefore
			// count as being in the same location.
			return PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI == this.MyCurrentTLI || PLNetworkManager.Instance.ViewedPawn.CurrentShip == base.CurrentShip;
		}
		return !(PLNetworkManager.Instance.LocalPlayer == null) && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI == this.MyCurrentTLI;
	}

	protected override void Update()
	{
		base.Update();
		if (this.IsDead)
		{
			this.timeDead += Time.deltaTime;
		}
		else
		{
			this.timeDead = 0f;
		}
		// Only the owner clears the cloak, either when the estimated server time passes
		// CloakEndTime or on death. Other clients get the change through OnPhotonSerializeView.
		if (this.photonView != null && this.photonView.isMine && this.Cloaked && PLServer.Instance != null && (PLServer.Instance.GetEstimatedServerMs() > (int)this.CloakEndTime || this.IsDead))
		{
			this.Cloaked = false;
		}
		// On the academy ship the pawn keeps its previous TLI instead of taking the ship's.
		if (base.CurrentShip != null && base.CurrentShip.ShipTypeID != EShipType.E_ACADEMY)
		{
			this.MyCurrentTLI = base.CurrentShip.MyTLI;
		}
		if (base.CurrentShip != null)
		{
			this.AmbientBoost = 0.1f;
		}
		else
		{
			// Outdoors the boost follows the scene's ambient light. For example, grayscale 0.5
			// gives 0.1+0.2=0.3, and the range is 0.1 to 0.5.
			this.AmbientBoost = 0.1f + RenderSettings.ambientLight.grayscale * 0.4f;
		}
		if (this.m_EnableAutoMaterialUpdatesAndCaching)
		{
			foreach (CustomLightingMaterial_Info customLightingMaterial_Info in this.CustomLightingMaterial_Infos)
			{
				// Each info is processed on about 10% of frames at random, which spreads the
				// material work over time.
				if (UnityEngine.Random.value < 0.1f && customLightingMaterial_Info.Renderer != null)
				{
					bool flag = false;
					// The first pass reads .materials twice, giving two instanced sets.
					// CustomLightingMaterial keeps the uncloaked originals, and MyCachedMaterials
					// is the working set assigned to the renderer, whose slots get swapped.
					// Preview pawns get LIGHTING_OFF and all others LIGHTING_ON.
					if (customLightingMaterial_Info.MyCachedMaterials == null)
					{
						customLightingMaterial_Info.CustomLightingMaterial = customLightingMaterial_Info.Renderer.materials;
						foreach (Material material in customLightingMaterial_Info.CustomLightingMaterial)
						{
							if (this.PreviewPawn)
							{
								material.DisableKeyword("LIGHTING_ON");
								material.EnableKeyword("LIGHTING_OFF");
							}
							else
							{
								material.DisableKeyword("LIGHTING_OFF");
								material.EnableKeyword("LIGHTING_ON");
							}
						}
						customLightingMaterial_Info.MyCachedMaterials = customLightingMaterial_Info.Renderer.materials;
						customLightingMaterial_Info.Renderer.materials = customLightingMaterial_Info.MyCachedMaterials;
						foreach (Material material2 in customLightingMaterial_Info.MyCachedMaterials)
						{
							if (this.PreviewPawn)
							{
								material2.DisableKeyword("LIGHTING_ON");
								material2.EnableKeyword("LIGHTING_OFF");
							}
							else
							{
								material2.DisableKeyword("LIGHTING_OFF");
								material2.EnableKeyword("LIGHTING_ON");
							}
						}
						customLightingMaterial_Info.Renderer.sharedMaterials = customLightingMaterial_Info.MyCachedMaterials;
					}
					for (int k = 0; k < customLightingMaterial_Info.MyCachedMaterials.Length; k++)
					{
						// Below 0.99 transparency each slot uses a cloak variant. Custom-lighting
						// slots get the shared cloaked material, glass slots get the invisible
						// material, and other slots get a lazily built cloaked copy carrying their
						// texture and colour. Shader comparisons detect swaps already made, and
						// flag marks the renderer for reassignment.
						if (this.Cloaked_Transparency < 0.99f)
						{
							if (customLightingMaterial_Info.UsingCustomLightingMaterial[k])
							{
								if (customLightingMaterial_Info.MyCachedMaterials[k].shader != this.CloakedCustomLightingMaterial.shader)
								{
									customLightingMaterial_Info.MyCachedMaterials[k] = this.CloakedCustomLightingMaterial;
									flag = true;
								}
							}
							else if (customLightingMaterial_Info.UsingGlassMaterial[k])
							{
								if (customLightingMaterial_Info.MyCachedMaterials[k].shader != this.InvisibleMaterial.shader)
								{
									customLightingMaterial_Info.MyCachedMaterials[k] = this.InvisibleMaterial;
									flag = true;
								}
							}
							else
							{
								if (customLightingMaterial_Info.CustomCloakedLightingMaterial == null)
								{
									customLightingMaterial_Info.CustomCloakedLightingMaterial = new Material[customLightingMaterial_Info.MyCachedMaterials.Length];
								}
								if (customLightingMaterial_Info.CustomCloakedLightingMaterial[k] == null)
								{
									customLightingMaterial_Info.CustomCloakedLightingMaterial[k] = new Material(Shader.Find("Custom/CustomLightingShader_Cloaked"));
									customLightingMaterial_Info.CustomCloakedLightingMaterial[k].mainTexture = customLightingMaterial_Info.MyCachedMaterials[k].mainTexture;
									customLightingMaterial_Info.CustomCloakedLightingMaterial[k].color = customLightingMaterial_Info.MyCachedMaterials[k].color;
								}
								if (customLightingMaterial_Info.MyCachedMaterials[k].shader != customLightingMaterial_Info.CustomCloakedLightingMaterial[k].shader)
								{
									customLightingMaterial_Info.MyCachedMaterials[k] = customLightingMaterial_Info.CustomCloakedLightingMaterial[k];
									flag = true;
								}
							}
							// Cloak parameters are written every processed frame, because
							// transparency fades continuously and the shader takes the pawn's
							// position.
							customLightingMaterial_Info.MyCachedMaterials[k].SetFloat("_Transparency", this.Cloaked_Transparency);
							customLightingMaterial_Info.MyCachedMaterials[k].SetVector("_OffsetPosition", base.transform.position);
						}
						else if (customLightingMaterial_Info.MyCachedMaterials[k].shader != customLightingMaterial_Info.CustomLightingMaterial[k].shader)
						{
							// Once nearly opaque again, the slot returns to its uncloaked copy.
							customLightingMaterial_Info.MyCachedMaterials[k] = customLightingMaterial_Info.CustomLightingMaterial[k];
							flag = true;
						}
						if (customLightingMaterial_Info.MyCachedMaterials_LastSetAmbientBoost == null)
						{
							customLightingMaterial_Info.MyCachedMaterials_LastSetAmbientBoost = new float[customLightingMaterial_Info.MyCachedMaterials.Length];
						}
						// The boost is written only when it changed, plus a 0.5% random refresh
						// per slot.
						if (customLightingMaterial_Info.MyCachedMaterials_LastSetAmbientBoost[k] != this.AmbientBoost || UnityEngine.Random.value < 0.005f)
						{
							customLightingMaterial_Info.MyCachedMaterials_LastSetAmbientBoost[k] = this.AmbientBoost;
							customLightingMaterial_Info.MyCachedMaterials[k].SetFloat("_AmbientBoost", this.AmbientBoost);
						}
					}
					if (flag)
					{
						// Reassigns the array only when a slot's material object changed. Property
						// edits apply to the materials directly.
						customLightingMaterial_Info.Renderer.sharedMaterials = customLightingMaterial_Info.MyCachedMaterials;
					}
				}
			}
		}
		if (this.Cloaked)
		{
			// Fades at 1 unit per second, so going fully in or out of cloak takes about one
			// second.
			this.Cloaked_Transparency -= Time.deltaTime;
		}
		else
		{
			this.Cloaked_Transparency += Time.deltaTime;
		}
		if (base.GetPlayer() != null && base.GetPlayer().TeamID == 0)
		{
			// Team 0 pawns never drop below 0.1 transparency. Other pawns can reach 0.
			this.Cloaked_Transparency = Mathf.Clamp(this.Cloaked_Transparency, 0.1f, 1f);
		}
		else
		{
			this.Cloaked_Transparency = Mathf.Clamp(this.Cloaked_Transparency, 0f, 1f);
		}
		if (UnityEngine.Random.Range(0, 4000) < 2)
		{
			// About 2 in 4000 frames prune entries that are null, were never cached, or whose
			// renderer was destroyed.
			this.CustomLightingMaterial_Infos.RemoveAll((CustomLightingMaterial_Info item) => item == null || item.CustomLightingMaterial == null || item.Renderer == null);
		}
		// Average damage decays exponentially toward zero at about twice the frame time per frame.
		this.AvgDamageOverTime = Mathf.Lerp(this.AvgDamageOverTime, 0f, Mathf.Clamp01(Time.deltaTime * 2f));
		// The floor avoids dividing by zero. Each estimate converts the frame delta into a
		// per-second rate and smooths it at rate 9 or 16.
		float num = Mathf.Clamp(Time.smoothDeltaTime, 0.0001f, float.MaxValue);
		this.DeltaPositionSmooth = Vector3.Lerp(this.DeltaPositionSmooth, this.PositionDelta / num, Mathf.Clamp01(Time.deltaTime * 9f));
		this.DeltaPositionSmoothFast = Vector3.Lerp(this.DeltaPositionSmoothFast, this.PositionDelta / Time.unscaledDeltaTime, Mathf.Clamp01(Time.deltaTime * 16f));
		this.DeltaForwardSmooth = Vector3.Lerp(this.DeltaForwardSmooth, this.ForwardDelta / Time.unscaledDeltaTime, Mathf.Clamp01(Time.deltaTime * 9f));
		// The ground is probed about three times a second rather than every frame.
		if (Time.time - this.LastFootstepCheckTime > 0.33f)
		{
			this.LastFootstepCheckTime = Time.time;
			this.UpdateFootstepSurfaceType();
		}
		this.HandleMoveToTargetPos();
		// NaN recovery runs after movement, so a bad move is reset to the network target within
		// the same frame.
		if (float.IsNaN(base.transform.position.x) || float.IsNaN(base.transform.position.y) || float.IsNaN(base.transform.position.z))
		{
			base.transform.position = this.TargetPos;
			Debug.Log("transform.position was NaN!");
		}
		Vector3 eulerAngles = base.transform.rotation.eulerAngles;
		if (float.IsNaN(eulerAngles.x) || float.IsNaN(eulerAngles.y) || float.IsNaN(eulerAngles.z))
		{
			base.transform.rotation = this.TargetRot;
			Debug.Log("transform.rotation was NaN!");
		}
		// Emission is tinted only when the local view shares this pawn's location. Otherwise a
		// 0.1% random chance refreshes it.
		if (this.AllRenderers != null && (this.LocalPlayerInSameLocation() || UnityEngine.Random.value < 0.001f))
		{
			// The hit flash falls linearly to zero over 0.5 s. For example, 0.2 s after a hit t =
			// 1-0.4 = 0.6.
			float t = Mathf.Clamp01(1f - 2f * Mathf.Abs(Time.time - LastBodyDamageTakenTime));
			foreach (Renderer renderer in this.AllRenderers)
			{
				if (!(renderer == null))
				{
					// On first sight of a renderer, records its original emission colours and
					// enables _EMISSION on each instanced material.
					if (!this.AllMaterialEmissiveColorsOriginal.ContainsKey(renderer))
					{
						Material[] sharedMaterials = renderer.sharedMaterials;
						this.CreateMaterialEntryForDefaultColors(renderer);
						for (int k = 0; k < sharedMaterials.Length; k++)
						{
							Material material3 = renderer.materials[k];
							if (!material3.IsKeywordEnabled("_EMISSION"))
							{
								material3.EnableKeyword("_EMISSION");
							}
						}
					}
					CustomLightingMaterial_Info clmiforRenderer = this.GetCLMIForRenderer(renderer);
					List<Color> list = this.AllMaterialEmissiveColorsOriginal[renderer];
					List<Color> list2 = this.AllMaterialEmissiveColorsOriginal_LastColorSent[renderer];
					if (clmiforRenderer != null && clmiforRenderer.MyCachedMaterials != null)
					{
						// Rebuilds the colour lists if the renderer's slot count no longer matches
						// the cache.
						if (list.Count != clmiforRenderer.MyCachedMaterials.Length)
						{
							this.CreateMaterialEntryForDefaultColors(renderer);
							list = this.AllMaterialEmissiveColorsOriginal[renderer];
							list2 = this.AllMaterialEmissiveColorsOriginal_LastColorSent[renderer];
						}
						int num2 = 0;
						for (int i = 0; i < clmiforRenderer.MyCachedMaterials.Length; i++)
						{
							// Heavier average damage strengthens the flash: 0.1 +
							// 0.9*clamp01(avg*0.005). With t=0.6 and avg=100, t2 = 0.6*0.55 =
							// 0.33. Whichever of damage or slowing is stronger picks the red or
							// blue tint.
							float t2 = t * (0.1f + 0.9f * Mathf.Clamp01(this.AvgDamageOverTime * 0.005f));
							float num3 = this.GetSlowedAmount_Smoothed() * 0.2f;
							Color color;
							if (t2 > num3)
							{
								color = Color.Lerp(list[num2], this.DamageEmissionColor, t2);
							}
							else
							{
								color = Color.Lerp(list[num2], this.SlowedEmissionColor, num3 * 0.75f);
							}
							Color color2 = list2[num2];
							// Alpha is ignored. A colour is written only when a channel moves by
							// more than 0.01 from the last value written.
							if (Mathf.Abs(color.r - color2.r) > 0.01f || Mathf.Abs(color.g - color2.g) > 0.01f || Mathf.Abs(color.b - color2.b) > 0.01f)
							{
								Material material4 = clmiforRenderer.MyCachedMaterials[i];
								list2[num2] = color;
								material4.SetColor("_EmissiveColor", color);
								// Lets subclasses push the new colour to any extra material
								// properties.
								this.UpdateMaterialColor_Virtual(material4);
							}
							num2++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Empty by default. It is called after each emissive colour change.
	/// </summary>
	protected virtual void UpdateMaterialColor_Virtual(Material mat)
	{
	}

	private void CreateMaterialEntryForDefaultColors(Renderer renderer)
	{
		// Materials without _EmissionColor record black, so the lists stay index-aligned with the
		// slots.
		List<Color> list = new List<Color>();
		Material[] sharedMaterials = renderer.sharedMaterials;
		for (int i = 0; i < sharedMaterials.Length; i++)
		{
			if (sharedMaterials[i].HasProperty("_EmissionColor"))
			{
				list.Add(sharedMaterials[i].GetColor("_EmissionColor"));
			}
			else
			{
				list.Add(Color.black);
			}
		}
		// The last-sent list is a separate copy, so later writes to it never change the stored
		// originals.
		if (this.AllMaterialEmissiveColorsOriginal.ContainsKey(renderer))
		{
			this.AllMaterialEmissiveColorsOriginal[renderer] = list;
			this.AllMaterialEmissiveColorsOriginal_LastColorSent[renderer] = new List<Color>(list);
			return;
		}
		this.AllMaterialEmissiveColorsOriginal.Add(renderer, list);
		this.AllMaterialEmissiveColorsOriginal_LastColorSent.Add(renderer, new List<Color>(list));
	}

	private void UpdateFootstepSurfaceType()
	{
		if (this.MyCharacterController == null)
		{
			return;
		}
		// Casts 3 units straight down from the pawn origin. LastHeight measures from the capsule
		// bottom, at (height/2 + radius) below the origin along its up axis. For example, with
		// height 2 and radius 0.5 the bottom is 1.5 below, so an origin at y=1.6 over ground at
		// y=0 gives 0.1.
		RaycastHit raycastHit = default(RaycastHit);
		Ray ray = new Ray(base.transform.position, -Vector3.up);
		Vector3 vector = base.transform.position - (this.MyCharacterController.height * 0.5f + this.MyCharacterController.radius) * base.transform.up;
		if (Physics.Raycast(ray, out raycastHit, 3f, this.GetCurrentRaycastCollisionMask()))
		{
			this.LastHeight = vector.y - raycastHit.point.y;
			if (raycastHit.collider != null)
			{
				if (raycastHit.collider.CompareTag("wood"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.WOOD;
				}
				else if (raycastHit.collider.CompareTag("sand"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.SAND;
				}
				else if (raycastHit.collider.CompareTag("metal"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.METAL;
				}
				else if (raycastHit.collider.CompareTag("carpet"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.CARPET;
				}
				else if (raycastHit.collider.CompareTag("snow"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.SNOW;
				}
				else if (raycastHit.collider.CompareTag("mud"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.MUD;
				}
				else if (raycastHit.collider.CompareTag("rock"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.ROCK;
				}
				else if (raycastHit.collider.CompareTag("lava"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.LAVA;
				}
				else if (raycastHit.collider.CompareTag("dirt"))
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.DIRT;
				}
				else
				{
					this.FootstepSurfaceType = EFootstepSurfaceType.METAL;
				}
			}
			else
			{
				this.FootstepSurfaceType = EFootstepSurfaceType.METAL;
			}
		}
		else
		{
			// On a miss the surface type keeps its previous value, and the height reads as 10.
			this.LastHeight = 10f;
		}
	}

	public override PLPlayer GetPlayer()
	{
		return this.m_MyPlayer;
	}

	public override bool GetIsFriendly()
	{
		// Team 0 is the friendly team; a pawn without a player is never friendly.
		return this.m_MyPlayer != null && this.m_MyPlayer.TeamID == 0;
	}

	public PLPlayer MyPlayer
	{
		get
		{
			return this.m_MyPlayer;
		}
		set
		{
			this.m_MyPlayer = value;
		}
	}

	public float TimeDead
	{
		get
		{
			return this.timeDead;
		}
		set
		{
			this.timeDead = value;
		}
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Writes and reads must follow the same order: the base class data first, then the cloak
		// flag.
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext((bool)this.Cloaked);
			return;
		}
		this.Cloaked = (bool)stream.ReceiveNext();
	}

	public PLPawnBase()
	{
	}

	private PLPlayer m_MyPlayer;

	public EPawnType PawnType;

	public Animator MyAnim;

	public SkinnedMeshRenderer MySkinnedMeshRenderer;

	public Renderer[] MyRenderers;

	public CharacterController MyCharacterController;

	public Mesh HumanMaleCU_SkinnedMesh;

	public Mesh HumanFemaleCU_SkinnedMesh;

	public Mesh HumanMaleWD_SkinnedMesh;

	public Mesh HumanFemaleWD_SkinnedMesh;

	public Mesh[] HumanMaleCivilian_SkinnedMesh;

	public Mesh[] HumanFemaleCivilian_SkinnedMesh;

	public Mesh HumanMaleFB_SkinnedMesh;

	public Mesh HumanFemaleFB_SkinnedMesh;

	public Mesh Exosuit_SkinnedMesh;

	public RuntimeAnimatorController HumanMale_Anims;

	public RuntimeAnimatorController HumanFemale_Anims;

	public Mesh HumanMale_FaceMesh;

	public Mesh HumanFemale_FaceMesh;

	private Material CloakedCustomLightingMaterial;

	private Material InvisibleMaterial;

	private Renderer[] AllRenderers;

	public float LastJetpackDisabledTime;

	public Vector3 PositionDelta;

	protected Vector3 LastFramePosition;

	public Vector3 ForwardDelta;

	protected Vector3 LastFrameForward;

	public Vector3 DeltaPositionSmooth;

	public Vector3 DeltaPositionSmoothFast;

	public Vector3 DeltaForwardSmooth;

	public EFootstepSurfaceType FootstepSurfaceType;

	/// <summary>
	/// Red emission blended in after taking damage.
	/// </summary>
	private Color DamageEmissionColor = new Color(1f, 0f, 0f, 1f);

	/// <summary>
	/// Blue emission blended in while slowed.
	/// </summary>
	private Color SlowedEmissionColor = new Color(0.4f, 0.4f, 1f, 1f);

	protected float timeDead;

	/// <summary>
	/// One entry per registered renderer, filled by AddCustomLightingMaterial and pruned at random
	/// in Update.
	/// </summary>
	private List<CustomLightingMaterial_Info> CustomLightingMaterial_Infos = new List<CustomLightingMaterial_Info>();

	/// <summary>
	/// Memo cache used by GetCLMIForRenderer.
	/// </summary>
	private Dictionary<Renderer, CustomLightingMaterial_Info> ReferenceMap_RendererToCLMI = new Dictionary<Renderer, CustomLightingMaterial_Info>();

	/// <summary>
	/// Starts at 1, fully visible. Update moves it toward 0 while cloaked.
	/// </summary>
	private float Cloaked_Transparency = 1f;

	[HideInInspector]
	public float AmbientBoost = 0.5f;

	/// <summary>
	/// Guards the single kill-objective report.
	/// </summary>
	private bool registeredKEOTAlready;

	public bool PreviewPawn;

	/// <summary>
	/// Zero means no network target has arrived yet.
	/// </summary>
	protected Vector3 TargetPos;

	public Quaternion TargetRot;

	[HideInInspector]
	public Vector3 LastSentNetPos;

	[HideInInspector]
	public Quaternion LastSentNetRot;

	/// <summary>
	/// float.MinValue makes the first throttle check pass immediately.
	/// </summary>
	protected float LastSendUpdateTime = float.MinValue;

	public float LastHeight = float.MaxValue;

	public float LastFootstepPlayTime = float.MinValue;

	protected string FootstepEventName = "play_player_footstep";

	/// <summary>
	/// Original emission colours per renderer, in slot order.
	/// </summary>
	private Dictionary<Renderer, List<Color>> AllMaterialEmissiveColorsOriginal = new Dictionary<Renderer, List<Color>>();

	/// <summary>
	/// The colour last written to each slot, used to skip unchanged writes.
	/// </summary>
	private Dictionary<Renderer, List<Color>> AllMaterialEmissiveColorsOriginal_LastColorSent = new Dictionary<Renderer, List<Color>>();

	/// <summary>
	/// Synced to other clients through OnPhotonSerializeView.
	/// </summary>
	[HideInInspector]
	public ObscuredBool Cloaked = false;

	/// <summary>
	/// Estimated server time in ms at which the owner ends the cloak.
	/// </summary>
	[HideInInspector]
	public ObscuredInt CloakEndTime = int.MinValue;

	private float LastFootstepCheckTime = float.MinValue;

	public Vector3 LastBoltHit_Pos;

	public float LastBoltHit_Time;

	/// <summary>
	/// Subclasses can set this to false to stop Update from instancing and swapping materials.
	/// </summary>
	protected bool m_EnableAutoMaterialUpdatesAndCaching = true;
}
