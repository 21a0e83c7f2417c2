/*
 * Implements a ground-targeted ice spike weapon. Holding tertiary fire enters preview mode, where
 * a ray from the view, or from the VR hand, places a preview effect on surfaces that face mostly
 * upward. Releasing the button spends one ammo and asks the master client, by RPC, to spawn the
 * spikes through Activate. Bots skip the button and fire through the same ray when their
 * controller requests damage and a pawn is near the aim point. Preview start and end sounds are
 * posted whenever the preview state changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLPawnItem_IceSpikes : PLPawnItem_Gun
{
	/// <summary>
	/// Created lazily, only for the local player's pawn, and then reused.
	/// </summary>
	private GameObject preview;

	private bool IsPreviewing;

	private bool IsPreviewingSFXPlaying;

	private bool hasFiredSFX;

	private ParticleSystem[] Preview_PSs;

	/// <summary>
	/// Cached parallel to Preview_PSs, so emission can be switched on and off each frame by whether
	/// the aim point is valid.
	/// </summary>
	private ParticleSystem.EmissionModule[] Preview_PSs_Emms;

	public PLPawnItem_IceSpikes(int inLevel)
		: base(EPawnItemType.E_ICE_SPIKES)
	{
		Level = inLevel;
		Name = "S.P.I.K.E.R. Prototype";
		m_MarketPrice = 4500;
		m_AnimID = 4;
		Desc = "Generates a field of ice spikes on the ground that harms and slows enemies. Also known as the \"Sporadic Point Industrial Kinetic Energy Reducer\".";
		UsesAmmo = true;
		AmmoMax = 8;
		// Starts full, with eight charges.
		AmmoCurrent = AmmoMax;
		Unstable = true;
		invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.IceSpikesPrefab;
	}

	public override string GetItemName(bool skipLocalization)
	{
		return PLLocalize.Localize("S.P.I.K.E.R. Prototype", skipLocalization) + GetItemEnd();
	}

	public void Activate(int inPlayerID, int inNetID, Vector3 position, Vector3 destNormal, int inBoltID)
	{
		// The first element is 11 when the pawn is on a ship or its current TLI has a MyBSO, and
		// 10 otherwise; the sub hub and the item NetID follow.
		object[] data = ((!MySetupPawn.CurrentShip && (!MySetupPawn.MyCurrentTLI || !MySetupPawn.MyCurrentTLI.MyBSO)) ? new object[3] { 10, MySetupPawn.GetSubHub(), NetID } : new object[3] { 11, MySetupPawn.GetSubHub(), NetID });
		GameObject spikesObject = PhotonNetwork.Instantiate("IceSpikes", position, Quaternion.LookRotation(destNormal), 0, data);
		// The spawned instance keeps the requesting player's ID.
		spikesObject.GetComponent<PLIceSpikesInstance>().PlayerOwnerID = inPlayerID;
	}

	public bool AreValidTargetsInTargetAreaForSpikes(Vector3 aimAtPoint)
	{
		// Counts every pawn in the same TLI whose squared distance to the point is under 25 (5
		// units); one such pawn is enough.
		int count = 0;
		float radius = 5f;
		foreach (PLPawnBase pawn in PLGameStatic.Instance.AllPawnBases)
		{
			if ((bool)pawn && pawn.MyCurrentTLI == MySetupPawn.MyCurrentTLI && Vector3.SqrMagnitude(pawn.transform.position - aimAtPoint) < radius * radius)
			{
				count++;
			}
		}
		return count > 0;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// Multiplying by zero removes any spread, so the ray follows the aim exactly.
		Vector3 spread = UnityEngine.Random.onUnitSphere;
		spread *= 0f;
		// Preview starts only when tertiary fire is held with no menu, dialogue, keyboard or
		// starmap in the way.
		if (this == MyInventory.ActiveItem && MySetupPawn != null && MySetupPawn == PLNetworkManager.Instance.MyLocalPawn && !IsPreviewing && (!PLStandaloneInputModule.MouseCursorInFreeMode || MySetupPawn.ShowJetpackVisuals) && !MySetupPawn.IsDead && MySetupPawn == PLNetworkManager.Instance.MyLocalPawn && !MySetupPawn.IsSprinting && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && (bool)PLCameraSystem.Instance && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && (bool)PLTabMenu.Instance && !PLTabMenu.Instance.TabMenuActive && (bool)PLTabMenu.Instance.DialogueMenu && !PLTabMenu.Instance.DialogueMenu.CurrentActorInstance && !PLTabMenu.Instance.TargetContainer && !PLTabMenu.Instance.IsDisplayingOrderMenu() && !PLVirtualKeyboard.Instance.Visuals.activeSelf && !PLStarmap.Instance.IsActive && PLInput.Instance.GetButton(PLInputBase.EInputActionName.Tertiary_Fire))
		{
			IsPreviewing = true;
		}
		// Switching to another item cancels the preview.
		if (this != MyInventory.ActiveItem)
		{
			IsPreviewing = false;
		}
		bool hasValidTarget = false;
		// Bots run the targeting every frame without a preview, so the aim point is ready when
		// their controller asks to fire.
		if (MySetupPawn != null && (IsPreviewing || ((bool)MySetupPawn.GetPlayer() && MySetupPawn.GetPlayer().IsBot)))
		{
			if (MySetupPawn == PLNetworkManager.Instance.MyLocalPawn && preview == null)
			{
				preview = UnityEngine.Object.Instantiate(Resources.Load("IceSpikesPreview") as GameObject);
				PLGlobal.SafeGameObjectSetActive(preview, true);
				Preview_PSs = preview.GetComponentsInChildren<ParticleSystem>();
				Preview_PSs_Emms = new ParticleSystem.EmissionModule[Preview_PSs.Length];
				for (int i = 0; i < Preview_PSs.Length; i++)
				{
					Preview_PSs_Emms[i] = Preview_PSs[i].emission;
				}
			}
			if (preview != null && MySetupPawn.MySkinnedMeshRenderer != null && preview.layer != MySetupPawn.MySkinnedMeshRenderer.gameObject.layer)
			{
				preview.layer = MySetupPawn.MySkinnedMeshRenderer.gameObject.layer;
				foreach (Transform child in preview.transform)
				{
					child.gameObject.layer = preview.layer;
				}
			}
			// Ray source: the local VR player uses the muzzle, or the centre eye if the right-hand
			// position reads zero; a bot with a target uses its vertical look transform; anyone
			// else uses the pawn camera.
			Ray ray = ((!PLSteamVR_AllPlatforms.XRSettingsenabled || !(MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)) ? ((!(bool)MySetupPawn.GetPlayer() || !MySetupPawn.GetPlayer().IsBot || !MySetupPawn.MyController.AI_Item_Target) ? new Ray(MySetupPawn.PawnCamera.position, (MySetupPawn.PawnCamera.forward + spread).normalized) : new Ray(MySetupPawn.VerticalMouseLook.transform.position, (MySetupPawn.PawnCamera.forward + spread).normalized)) : ((!(PLInput.Instance.GetRightHandPositionVRMotion() == Vector3.zero)) ? new Ray(MyGunInstance.ProjSpawn.position, (MyGunInstance.ProjSpawn.forward + spread).normalized) : new Ray(PLCameraSystem.GetCenterEyeAnchor().position, (PLCameraSystem.GetCenterEyeAnchor().forward + spread).normalized)));
			RaycastHit hitInfo = default(RaycastHit);
			Vector3 point;
			Vector3 normal;
			// Layers 1 and 15 (2 and 0x8000) are added to the pawn's own collision mask.
			if (Physics.Raycast(ray, out hitInfo, 5000f, 2 | MySetupPawn.GetCurrentRaycastCollisionMask() | 0x8000))
			{
				point = hitInfo.point;
				normal = hitInfo.normal;
				hasValidTarget = true;
			}
			else
			{
				point = ray.origin + ray.direction * 100f;
				normal = -ray.direction;
			}
			// Rejects surfaces tilted more than about 41 degrees from level (normal dot up below
			// 0.75), so spikes only form on floor-like ground.
			if (hasValidTarget && Vector3.Dot(normal, Vector3.up) < 0.75f)
			{
				hasValidTarget = false;
			}
			if (hasValidTarget && (bool)preview)
			{
				preview.transform.rotation = Quaternion.LookRotation(normal);
				preview.transform.position = point;
			}
			// The shot triggers on release of the button that started the preview.
			bool shouldFire = PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.Tertiary_Fire);
			if (MySetupPawn.MyPlayer.IsBot)
			{
				shouldFire = false;
				PLBotController botController = MySetupPawn.MyController as PLBotController;
				if ((bool)botController)
				{
					// Bots fire only for damage requests on the master client, and only when a
					// pawn is within 5 units of the aim point.
					shouldFire = !MySetupPawn.IsDead && botController.AI_ItemUtilityRequest == EItemUtilityType.E_DAMAGE && botController.AI_ShouldUseActiveItem && PhotonNetwork.isMasterClient && !MySetupPawn.IsWeaponStunned();
					if (shouldFire)
					{
						shouldFire &= AreValidTargetsInTargetAreaForSpikes(point);
					}
				}
			}
			if (shouldFire)
			{
				// Release always ends the preview, even when no shot follows.
				IsPreviewing = false;
				// At most one shot per second, and only onto a valid surface with ammo left.
				if (hasValidTarget && Time.time - LastFireTime > 1f && AmmoCurrent > 0)
				{
					LastFireTime = Time.time;
					AmmoCurrent--;
					MySetupPawn.Cloaked = false;
					PLServer.Instance.photonView.RPC("IceSpikesRifle_Activate", PhotonTargets.MasterClient, MySetupPawn.GetPlayer().GetPlayerID(), NetID, point, normal, MySetupPawn.BoltIDCounter++);
				}
			}
		}
		// Emission follows hasValidTarget, which stays false whenever the targeting block is
		// skipped, so the preview effect goes dark outside preview.
		if (Preview_PSs_Emms != null)
		{
			for (int j = 0; j < Preview_PSs_Emms.Length; j++)
			{
				if ((bool)Preview_PSs[j])
				{
					Preview_PSs_Emms[j].enabled = hasValidTarget;
				}
			}
		}
		// The sound is posted once per change of preview state, not every frame.
		if (IsPreviewingSFXPlaying != IsPreviewing)
		{
			IsPreviewingSFXPlaying = IsPreviewing;
			if (IsPreviewing)
			{
				PLMusic.PostEvent("play_sx_player_item_weapon_spiker_fire", MyGunInstance.gameObject);
			}
			else
			{
				PLMusic.PostEvent("play_sx_player_item_weapon_spiker_end", MyGunInstance.gameObject);
			}
		}
	}
}
