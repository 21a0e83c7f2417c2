/*
 * A shared base for handheld guns. Setup spawns the gun model under the pawn's item anchor,
 * OnActive and OnInActive show or hide it, and UnSetup destroys it. All of these share
 * MyGunInstance as their one handle to the model. Setup must run first: the other methods check
 * MyGunInstance for null and leave the model alone without it. Each frame, OnUpdate cools Heat,
 * keeps the model attached to its anchor and copies the pawn mesh's layer onto it. Subclasses pick
 * the model through GetGunPrefab and can call OnFire_ChanceForAmmo when they fire.
 */
using System.Collections;
using UnityEngine;

public class PLPawnItem_Gun : PLPawnItem
{
	protected EAimFireState AimFireState;

	protected PLPawnItemInstance MyGunInstance;

	private Transform[] gunChildTransforms;

	protected float LastFireTime = float.MinValue;

	protected float LastGiveAmmoTime = float.MinValue;

	protected float HeatToGive = 10f;

	public PLPawnItem_Gun(EPawnItemType inType)
		: base(inType)
	{
		// Every gun starts with heat enabled.
		this.UsesHeat = true;
	}

	public override GameObject GetVisualPrefab()
	{
		return this.GetGunPrefab();
	}

	protected virtual GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.LaserPistolPrefab;
	}

	public override void UnSetup()
	{
		base.UnSetup();
		// The cached child transforms and EquipID are reset only when a model existed, so a second
		// call changes nothing more.
		if (this.MyGunInstance != null)
		{
			Object.Destroy(this.MyGunInstance.gameObject);
			this.MyGunInstance = null;
			this.gunChildTransforms = null;
			this.EquipID = -1;
		}
	}

	/// <summary>
	/// Refills 20% of AmmoMax, rounded up, a quarter second after the shot: AmmoMax 40 gives 8 and
	/// AmmoMax 5 gives 1. The clamp keeps the total at or below AmmoMax.
	/// </summary>
	public IEnumerator LateExtraAmmoReload()
	{
		yield return new WaitForSeconds(0.25f);
		base.AmmoCurrent += Mathf.CeilToInt((float)base.AmmoMax * 0.2f);
		base.AmmoCurrent = Mathf.Clamp(base.AmmoCurrent, 0, base.AmmoMax);

		if (this.MyGunInstance != null)
		{
			PLMusic.PostEvent("play_sx_player_item_grenadelauncher_ammorefill", this.MyGunInstance.gameObject);
		}
	}

	protected void OnFire_ChanceForAmmo()
	{
		// The refill roll happens only for the local pawn's own ammo gun.
		if (this.UsesAmmo && this.MyGunInstance != null && this.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)
		{
			// The chance is the local player's talent at index 49 times 0.01, so level 5 gives a
			// 5% roll per shot.
			float num = (float)(int)PLNetworkManager.Instance.LocalPlayer.Talents[49] * 0.01f;
			if (num > 0f && Random.value < num)
			{
				// The coroutine runs on the gun model, so destroying the model in UnSetup also
				// stops a pending refill.
				this.MyGunInstance.StartCoroutine(this.LateExtraAmmoReload());
			}
		}
		if (this.MySetupPawn != null && this.MySetupPawn.GetPlayer() != null && this.MySetupPawn.GetPlayer() == PLNetworkManager.Instance.LocalPlayer)
		{
			PLGameProgressManager.Instance.OnFiredShot();
		}
		// Any shot breaks cloak for every pawn, not only the local one.
		if (this.MySetupPawn != null)
		{
			this.MySetupPawn.Cloaked = false;
		}
	}

	public override void VRPositionUpdate()
	{
		PLCameraMode_Pilot pLCameraMode_Pilot = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Pilot;
		// The model follows a tracked hand only in VR and only in the LocalPawn camera or pilot
		// camera mode 3; otherwise it stays on its anchor.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "LocalPawn" || (pLCameraMode_Pilot != null && pLCameraMode_Pilot.CameraMode == 3)) && this.MyGunInstance != null)
		{
			// The left hand is used when the LeftHandEquip option is 1 and the left controller
			// reports a nonzero position; otherwise the right hand is used if it is tracked.
			if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("LeftHandEquip") == 1 && PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero)
			{
				this.MyGunInstance.transform.position = PLCameraSystem.Instance.LeftHandItemTransform.position;
				this.MyGunInstance.transform.rotation = PLCameraSystem.Instance.LeftHandItemTransform.rotation;
			}
			else if (PLInput.Instance.GetRightHandPositionVRMotion() != Vector3.zero)
			{
				this.MyGunInstance.transform.position = PLCameraSystem.Instance.RightHandItemTransform.position;
				this.MyGunInstance.transform.rotation = PLCameraSystem.Instance.RightHandItemTransform.rotation;
			}
		}
	}

	public override void Setup(PLPawn inPawn, PLPawnInventory inInventory)
	{
		// A null pawn skips setup entirely, including the base call.
		if (!(inPawn != null))
		{
			return;
		}
		base.Setup(inPawn, inInventory);
		// An existing model is kept, so repeated Setup calls never create a second one.
		if (!(this.MyGunInstance == null))
		{
			return;
		}
		GameObject gameObject = Object.Instantiate(this.GetGunPrefab(), this.GetTargetParentTransform().position, this.GetTargetParentTransform().rotation);
		gameObject.transform.parent = this.GetTargetParentTransform();
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		this.MyGunInstance = gameObject.GetComponent<PLPawnItemInstance>();
		Renderer componentInChildren = this.MyGunInstance.GetComponentInChildren<Renderer>();
		if (componentInChildren != null)
		{
			this.MySetupPawn.AddCustomLightingMaterial(componentInChildren);
		}
		// The model is spawned hidden; OnActive shows it when the item becomes active.
		this.MyGunInstance.gameObject.SetActive(false);
	}

	public override bool ShouldAIConsiderUsingThisRightNow()
	{
		if (this.UsesAmmo)
		{
			return base.AmmoCurrent > 0;
		}
		return true;
	}

	public override void OnActive()
	{
		base.OnActive();
		// The model is visible exactly when the pawn is not sprinting; comparing activeSelf first
		// avoids calling SetActive every frame.
		if (this.MyGunInstance != null && this.MyGunInstance.gameObject.activeSelf != !this.MySetupPawn.IsSprinting)
		{
			this.MyGunInstance.gameObject.SetActive(!this.MySetupPawn.IsSprinting);
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		float num = 1f;
		PLPlayer pLPlayer = null;
		if (this.MySetupPawn != null && this.MySetupPawn.GetPlayer() != null)
		{
			// The cooling multiplier starts at 1. For team 0 pawns it gains 5% per level of talent
			// index 23, taken from the cached friendly class 3 player on the same starting ship.
			pLPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(3, this.MySetupPawn.MyPlayer.StartingShip);
			if (this.MySetupPawn.GetPlayer().TeamID == 0 && pLPlayer != null)
			{
				num = 1f + (float)(int)pLPlayer.Talents[23] * 0.05f;
			}
		}
		PawnStatusEffect[] myStatusEffects = this.MySetupPawn.MyStatusEffects.ToArray();
		foreach (PawnStatusEffect pawnStatusEffect in myStatusEffects)
		{
			if (pawnStatusEffect != null && pawnStatusEffect.Type == EPawnStatusEffectType.GUN_COOLING)
			{
				// Each GUN_COOLING effect adds 0.4 times its strength.
				num += 0.4f * pawnStatusEffect.Strength;
			}
		}
		// Heat falls by 0.2 per second times the multiplier and never drops below zero. For
		// example, talent level 2 gives 1.1, a strength 1 effect adds 0.4, so the multiplier is
		// 1.5 and heat falls 0.3 per second.
		base.Heat -= Time.deltaTime * (0.2f * num);
		base.Heat = Mathf.Clamp(base.Heat, 0f, float.MaxValue);
		if (this.MySetupPawn == null)
		{
			return;
		}
		if (this.MyGunInstance != null)
		{
			// If the anchor has changed, the model is re-parented and its local pose is reset.
			if (this.MyGunInstance.transform.parent != this.GetTargetParentTransform())
			{
				this.MyGunInstance.transform.parent = this.GetTargetParentTransform();
				this.MyGunInstance.transform.localPosition = Vector3.zero;
				this.MyGunInstance.transform.localRotation = Quaternion.identity;
			}
			// About once every thousand frames the local pose is reset again, which clears any
			// drift.
			if (Random.Range(0, 1000) == 0)
			{
				this.MyGunInstance.transform.localPosition = Vector3.zero;
				this.MyGunInstance.transform.localRotation = Quaternion.identity;
			}
		}
		if (!(this.MyGunInstance != null) || !(this.MySetupPawn.MySkinnedMeshRenderer != null))
		{
			return;
		}
		// Child transforms are cached and re-read only when the cache is empty or its first entry
		// has been destroyed.
		if (this.gunChildTransforms == null || this.gunChildTransforms.Length == 0 || this.gunChildTransforms[0] == null)
		{
			this.gunChildTransforms = this.MyGunInstance.gameObject.GetComponentsInChildren<Transform>();
		}
		Transform[] array = this.gunChildTransforms;
		foreach (Transform transform in array)
		{
			if (transform != null)
			{
				// Each child takes the pawn mesh's layer, so the model renders and culls with the
				// pawn.
				transform.gameObject.layer = this.MySetupPawn.MySkinnedMeshRenderer.gameObject.layer;
			}
		}
	}

	public override float GetRightArmBendTargetWeight()
	{
		return 1f;
	}

	public override void OnInActive()
	{
		base.OnInActive();
		if (this.MyGunInstance != null && this.MyGunInstance.gameObject.activeSelf)
		{
			this.MyGunInstance.gameObject.SetActive(false);
		}
	}
}
