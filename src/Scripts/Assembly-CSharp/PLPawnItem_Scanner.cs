/*
 * Handheld scanner item that does not use heat and is shown as a prefab instance attached to the
 * pawn. Setup creates that visual once under the target parent and hides it. While the item is
 * active, OnActive cycles the zoom on the Scan button, re-parents the visual if needed, hides it
 * during sprinting and mirrors it while a reflection flip is active. OnInActive hides the visual
 * and UnSetup destroys it. OnUpdate requests the scanner camera and copies the pawn mesh's layer
 * onto every part of the visual, and VRPositionUpdate moves the visual to a tracked hand.
 */
using System;
using System.Runtime;
using UnityEngine;

public class PLPawnItem_Scanner : PLPawnItem
{
	public PLPawnItem_Scanner() : base(EPawnItemType.E_SCANNER)
	{
		this.Desc = "A handheld device that scans an area to detect points of interest.";
		this.m_MarketPrice = 3500;
		this.UsesHeat = false;
		this.m_AnimID = 3;
		this.MyAltUtilityType = EItemUtilityType.E_SCANNING;
	}

	public override string GetTypeString()
	{
		return PLLocalize.Localize("Scanner", false);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Scanner", skipLocalization) + this.GetItemEnd();
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		new PLRand(inSeed);
		return new PLPawnItem_Scanner();
	}

	public override GameObject GetVisualPrefab()
	{
		return PLGlobal.Instance.ScannerPrefab;
	}

	public override void VRPositionUpdate()
	{
		PLCameraMode_Pilot plcameraMode_Pilot = PLCameraSystem.Instance.CurrentCameraMode as PLCameraMode_Pilot;
		// Runs only in VR, only in the local-pawn camera or in pilot camera mode 3, and only once
		// the visual exists.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled && (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "LocalPawn" || (plcameraMode_Pilot != null && plcameraMode_Pilot.CameraMode == 3)) && this.MyItemInstance != null)
		{
			// The left hand is used when the LeftHandEquip option is 1 and the left controller
			// reports a non-zero position. Otherwise the right hand is used, and if neither hand
			// reports a position the item keeps its current transform.
			if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("LeftHandEquip") == 1 && PLInput.Instance.GetLeftHandPositionVRMotion() != Vector3.zero)
			{
				this.MyItemInstance.transform.position = PLCameraSystem.Instance.LeftHandItemTransform.position;
				this.MyItemInstance.transform.rotation = PLCameraSystem.Instance.LeftHandItemTransform.rotation;
				return;
			}
			if (PLInput.Instance.GetRightHandPositionVRMotion() != Vector3.zero)
			{
				this.MyItemInstance.transform.position = PLCameraSystem.Instance.RightHandItemTransform.position;
				this.MyItemInstance.transform.rotation = PLCameraSystem.Instance.RightHandItemTransform.rotation;
			}
		}
	}

	public override void OnInActive()
	{
		base.OnInActive();
		if (this.MyItemInstance != null && this.MyItemInstance.gameObject.activeSelf)
		{
			this.MyItemInstance.gameObject.SetActive(false);
		}
	}

	public override void OnActive()
	{
		base.OnActive();
		if (PLInput.Instance.GetButtonDown(PLInput.EInputActionName.Scan))
		{
			// With MaxZoomLevel 3 the zoom wraps 0, 1, 2, 0: pressing at 2 gives 3, which the
			// modulo turns back to 0.
			this.ZoomLevel++;
		}
		this.ZoomLevel %= this.MaxZoomLevel;
		if (this.MyItemInstance != null)
		{
			// Re-parenting also resets local position and rotation so the visual sits exactly on
			// the new parent.
			if (this.MyItemInstance.transform.parent != this.GetTargetParentTransform())
			{
				this.MyItemInstance.transform.parent = this.GetTargetParentTransform();
				this.MyItemInstance.transform.localPosition = Vector3.zero;
				this.MyItemInstance.transform.localRotation = Quaternion.identity;
			}
			// The visual is shown only while the pawn is not sprinting; the comparison makes
			// SetActive run only when the state changes.
			if (this.MyItemInstance.gameObject.activeSelf != !this.MySetupPawn.IsSprinting)
			{
				this.MyItemInstance.gameObject.SetActive(!this.MySetupPawn.IsSprinting);
			}
			// Mirrors the first child on x while the reflection flip is active and restores it
			// when the flip ends; the sign checks stop the scale from being flipped again on every
			// call.
			if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
			{
				if (this.MyItemInstance.transform.GetChild(0).localScale.x > 0f)
				{
					Vector3 localScale = this.MyItemInstance.transform.GetChild(0).localScale;
					localScale.x *= -1f;
					this.MyItemInstance.transform.GetChild(0).localScale = localScale;
					return;
				}
			}
			else if (this.MyItemInstance.transform.GetChild(0).localScale.x < 0f)
			{
				Vector3 localScale2 = this.MyItemInstance.transform.GetChild(0).localScale;
				localScale2.x *= -1f;
				this.MyItemInstance.transform.GetChild(0).localScale = localScale2;
			}
		}
	}

	public override void UnSetup()
	{
		base.UnSetup();
		if (this.MyItemInstance != null)
		{
			global::UnityEngine.Object.Destroy(this.MyItemInstance.gameObject);
			this.MyItemInstance = null;
			// EquipID goes back to -1 together with clearing the instance.
			this.EquipID = -1;
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// The scanner camera is requested on every update, even when no visual exists yet.
		PLGlobal.Instance.RequestScannerCamera();
		if (this.MyItemInstance != null && this.MySetupPawn != null && this.MySetupPawn.MySkinnedMeshRenderer != null)
		{
			// The cached child list is rebuilt when it is empty or when its first entry has been
			// destroyed.
			if (this.gunChildTransforms == null || this.gunChildTransforms.Length == 0 || this.gunChildTransforms[0] == null)
			{
				this.gunChildTransforms = this.MyItemInstance.gameObject.GetComponentsInChildren<Transform>();
			}
			foreach (Transform transform in this.gunChildTransforms)
			{
				if (transform != null)
				{
					// Keeps every part of the visual on the same layer as the pawn's skinned mesh.
					transform.gameObject.layer = this.MySetupPawn.MySkinnedMeshRenderer.gameObject.layer;
				}
			}
		}
	}

	public override void Setup(PLPawn inPawn, PLPawnInventory inInventory)
	{
		// A null pawn skips setup completely, including the base call.
		if (inPawn != null)
		{
			base.Setup(inPawn, inInventory);
			// The visual is created only once, so repeated Setup calls reuse it; it starts hidden
			// until OnActive shows it.
			if (this.MyItemInstance == null)
			{
				GameObject gameObject = global::UnityEngine.Object.Instantiate<GameObject>(this.GetVisualPrefab(), this.GetTargetParentTransform().position, this.GetTargetParentTransform().rotation);
				gameObject.transform.parent = this.GetTargetParentTransform();
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				this.MyItemInstance = gameObject.GetComponent<PLPawnItemInstance>();
				this.MyItemInstance.gameObject.SetActive(false);
			}
		}
	}

	public PLPawnItemInstance MyItemInstance;

	public int ZoomLevel;

	/// <summary>
	/// Number of zoom steps; ZoomLevel stays between 0 and MaxZoomLevel - 1.
	/// </summary>
	public int MaxZoomLevel = 3;

	/// <summary>
	/// Cache of the visual's transforms, filled lazily by OnUpdate.
	/// </summary>
	private Transform[] gunChildTransforms;
}
