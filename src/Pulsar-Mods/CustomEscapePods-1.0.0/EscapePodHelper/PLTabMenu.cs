/*
 * Keeps the tab menu's item lists, fragment display and a few crew controls in step with game
 * state. UpdateContainerMenu matches item buttons against the local player's inventory and a
 * target container. DrawFragments matches 3D visuals against collected data fragments. Both create
 * missing entries, destroy stale ones, then place every entry again from scratch. The click
 * handlers check the local player's class ID and send requests to the master client over Photon
 * RPCs. GetFragmentInfo supplies fragment text both to the fragment labels and to the hover
 * tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// Brings both item grids up to date with the inventory and the container, then restacks their
	/// buttons in rows 42 units apart. Every pass tears nothing down that still exists, so repeated
	/// calls are cheap when nothing changed.
	/// </summary>
	private void UpdateContainerMenu()
	{
		this.ContainerMenu.transform.localPosition = this.OffsetForCameraFOV();
		float rowY = 0f;
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			// Lockers on the pawn's current ship whose class locker inventory is the target
			// container get the current frame number as LastIsOpenTime, marking them open while
			// this menu shows that container. The loop stops at the first matching class.
			if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip != null)
			{
				foreach (PLServerClassInfo classInfo in PLServer.Instance.ClassInfos)
				{
					if (classInfo.ClassLockerInventory == this.TargetContainer)
					{
						foreach (PLLocker locker in PLNetworkManager.Instance.MyLocalPawn.CurrentShip.GetLockers())
						{
							if (locker.ClassID == classInfo.ClassID)
							{
								locker.LastIsOpenTime = Time.frameCount;
							}
						}
						break;
					}
				}
			}
			// New inventory items get a button created in the inventory grid; items that already
			// have one are skipped, so each item shows once.
			for (int i = 0; i < PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems.Count; i++)
			{
				PLPawnItem pawnItem = PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems[i];
				if (!this.IsDisplayingPawnItemInList(pawnItem, this.DisplayedPIDS_MyInventory))
				{
					PLTabMenu.PawnItemDisplay item = this.CreatePID(pawnItem, this.MyInventoryGrid.transform);
					this.DisplayedPIDS_MyInventory.Add(item);
				}
			}
			// Stale displays are gathered first and removed afterwards, so the list being walked
			// is not changed mid-loop.
			List<PLTabMenu.PawnItemDisplay> removedFromInventory = new List<PLTabMenu.PawnItemDisplay>();
			for (int j = 0; j < this.DisplayedPIDS_MyInventory.Count; j++)
			{
				PLTabMenu.PawnItemDisplay inventoryDisplay = this.DisplayedPIDS_MyInventory[j];
				if (!PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems.Contains(inventoryDisplay.Item))
				{
					removedFromInventory.Add(inventoryDisplay);
				}
			}
			for (int k = 0; k < removedFromInventory.Count; k++)
			{
				PLTabMenu.PawnItemDisplay removedDisplay = removedFromInventory[k];
				this.DisplayedPIDS_MyInventory.Remove(removedDisplay);
				UnityEngine.Object.Destroy(removedDisplay.Button.gameObject);
			}
		}
		// Finds which displayed button, if any, currently holds the EventSystem selection, looking
		// in the inventory list first and then in the container list.
		this.prevSelectedPID_MyInventory = null;
		this.prevSelectedPID_Container = null;
		for (int l = 0; l < this.DisplayedPIDS_MyInventory.Count; l++)
		{
			PLTabMenu.PawnItemDisplay inventoryDisplay = this.DisplayedPIDS_MyInventory[l];
			if (EventSystem.current.currentSelectedGameObject == inventoryDisplay.Button.gameObject)
			{
				this.prevSelectedPID_MyInventory = inventoryDisplay;
				break;
			}
		}
		for (int m = 0; m < this.DisplayedPIDS_Container.Count; m++)
		{
			PLTabMenu.PawnItemDisplay containerDisplay = this.DisplayedPIDS_Container[m];
			if (EventSystem.current.currentSelectedGameObject == containerDisplay.Button.gameObject)
			{
				this.prevSelectedPID_Container = containerDisplay;
				break;
			}
		}
		// When the menu is active and nothing in either list is selected, the first inventory
		// button is selected, or the first container button if the inventory is empty, so the menu
		// always has a focused entry.
		if (this.TabMenuActive && this.prevSelectedPID_MyInventory == null && this.prevSelectedPID_Container == null)
		{
			if (this.DisplayedPIDS_MyInventory.Count > 0)
			{
				EventSystem.current.SetSelectedGameObject(this.DisplayedPIDS_MyInventory[0].Button.gameObject);
			}
			else if (this.DisplayedPIDS_Container.Count > 0)
			{
				EventSystem.current.SetSelectedGameObject(this.DisplayedPIDS_Container[0].Button.gameObject);
			}
		}
		List<PLTabMenu.PawnItemDisplay> removedFromContainer = new List<PLTabMenu.PawnItemDisplay>();
		for (int n = 0; n < this.DisplayedPIDS_Container.Count; n++)
		{
			PLTabMenu.PawnItemDisplay containerDisplay = this.DisplayedPIDS_Container[n];
			if (!this.TargetContainer.AllItems.Contains(containerDisplay.Item))
			{
				removedFromContainer.Add(containerDisplay);
			}
		}
		for (int i = 0; i < removedFromContainer.Count; i++)
		{
			PLTabMenu.PawnItemDisplay removedDisplay = removedFromContainer[i];
			this.DisplayedPIDS_Container.Remove(removedDisplay);
			UnityEngine.Object.Destroy(removedDisplay.Button.gameObject);
		}
		// Heights are taken from the counts at this point, before new container buttons are
		// created further down, so container entries added in this call are counted from the next
		// call on.
		float inventoryGridHeight = 42f * (float)this.DisplayedPIDS_MyInventory.Count;
		float containerGridHeight = 42f * (float)this.DisplayedPIDS_Container.Count;
		this.MyInventoryGrid.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, inventoryGridHeight);
		this.ContainerGrid.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, containerGridHeight);
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyInventory != null)
		{
			// Weight over capacity wraps the figures in a red rich-text tag. Only the prefix goes
			// through localization, and both numbers use one decimal place, e.g. "My Inventory
			// (12.5 / 20.0)".
			if (PLNetworkManager.Instance.LocalPlayer.MyInventory.GetCurrentWeight() > PLNetworkManager.Instance.LocalPlayer.MyInventory.WeightCapacity)
			{
				this.MyInvLabel.text = PLLocalize.Localize("My Inventory <color=red>(", false) + PLNetworkManager.Instance.LocalPlayer.MyInventory.GetCurrentWeight().ToString("0.0") + " / " + PLNetworkManager.Instance.LocalPlayer.MyInventory.WeightCapacity.ToString("0.0") + ")</color>";
			}
			else
			{
				this.MyInvLabel.text = PLLocalize.Localize("My Inventory (", false) + PLNetworkManager.Instance.LocalPlayer.MyInventory.GetCurrentWeight().ToString("0.0") + " / " + PLNetworkManager.Instance.LocalPlayer.MyInventory.WeightCapacity.ToString("0.0") + ")";
			}
		}
		if (this.TargetContainer != null)
		{
			this.ContainerLabel.text = this.TargetContainer.Name;
		}
		for (int i = 0; i < this.TargetContainer.AllItems.Count; i++)
		{
			PLPawnItem containerItem = this.TargetContainer.AllItems[i];
			if (!this.IsDisplayingPawnItemInList(containerItem, this.DisplayedPIDS_Container))
			{
				PLTabMenu.PawnItemDisplay item2 = this.CreatePID(containerItem, this.ContainerGrid.transform);
				this.DisplayedPIDS_Container.Add(item2);
			}
		}
		// The first row sits at half the grid height minus 30, with the height floored at 500. For
		// example, 3 rows give 126, which is raised to 500, so rows land at 220, 178 and 136. 20
		// rows give 840, so the first row sits at 390.
		rowY = -30f + Mathf.Clamp(inventoryGridHeight, 500f, float.MaxValue) * 0.5f;
		for (int i = 0; i < this.DisplayedPIDS_MyInventory.Count; i++)
		{
			this.DisplayedPIDS_MyInventory[i].Button.transform.localPosition = new Vector3(0f, rowY, 0f);
			rowY -= 42f;
		}
		rowY = -30f + Mathf.Clamp(containerGridHeight, 500f, float.MaxValue) * 0.5f;
		for (int i = 0; i < this.DisplayedPIDS_Container.Count; i++)
		{
			this.DisplayedPIDS_Container[i].Button.transform.localPosition = new Vector3(0f, rowY, 0f);
			rowY -= 42f;
		}
	}

	/// <summary>
	/// Only a local player with class ID 0 can send this request to the master client; nothing
	/// changes locally.
	/// </summary>
	public void OnClickAllowanceRight()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			PLServer.Instance.photonView.RPC("CrewCreditAddToAvailable", PhotonTargets.MasterClient, Array.Empty<object>());
		}
	}

	public void OnClickAllowanceLeft()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			PLServer.Instance.photonView.RPC("CrewCreditRemoveFromAvailable", PhotonTargets.MasterClient, Array.Empty<object>());
		}
	}

	public void OnToggleTabMenu()
	{
		// Only a world-space canvas is repositioned, to the in-game UI attach point. With XR
		// enabled, the rotation keeps only its yaw so the menu stays upright, and the canvas scale
		// is 0.001 instead of 0.0008.
		if (this.MyCanvas.renderMode == RenderMode.WorldSpace)
		{
			this.transform.position = PLInGameUI.Instance.UIAttach.position;
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				this.transform.rotation = PLInGameUI.Instance.UIAttach.rotation;
				Vector3 eulerAngles = this.transform.rotation.eulerAngles;
				this.transform.rotation = Quaternion.Euler(0f, eulerAngles.y, 0f);
				this.MyCanvas.transform.localScale = Vector3.one * 0.001f;
			}
			else
			{
				this.transform.rotation = PLInGameUI.Instance.UIAttach.rotation;
				this.MyCanvas.transform.localScale = Vector3.one * 0.0008f;
			}

			// Forces the X scale negative while the local reflection flip is active and positive
			// otherwise, mirroring the canvas horizontally.
			float scaleX = Mathf.Abs(this.MyCanvas.transform.localScale.x) * Mathf.Sign((PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal) ? -1f : 1f);
			this.MyCanvas.transform.localScale = new Vector3(scaleX, this.MyCanvas.transform.localScale.y, this.MyCanvas.transform.localScale.z);
		}
	}

	public void OnClick_ClearTarget()
	{
		// Clears the target locally first and records the unscaled time of the change, then asks
		// the master client to set target -1.
		if (PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			PLEncounterManager.Instance.PlayerShip.TargetShip = null;
			PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID = -1;
			PLEncounterManager.Instance.PlayerShip.LastCaptainTargetedShipIDLocallyChangedTime = Time.unscaledTime;
			PLEncounterManager.Instance.PlayerShip.photonView.RPC("Captain_SetTargetShip", PhotonTargets.MasterClient, new object[]
			{
				-1
			});
		}
	}

	public void OnClick_ToggleAutoTargeting(bool toggled)
	{
		// Flips the ship's current AutoTarget value locally, stamps the change time, and sends the
		// new value to the master client.
		if (PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			PLEncounterManager.Instance.PlayerShip.AutoTarget = !PLEncounterManager.Instance.PlayerShip.AutoTarget;
			PLEncounterManager.Instance.PlayerShip.LastCaptainAutoTargetLocallyChangedTime = Time.unscaledTime;
			PLEncounterManager.Instance.PlayerShip.photonView.RPC("Captain_SetAutoMode", PhotonTargets.MasterClient, new object[]
			{
				PLEncounterManager.Instance.PlayerShip.AutoTarget
			});
		}
	}

	private void UpdateCrewPermissionsLabel()
	{
		if (PLServer.Instance.CrewPurchaseLimitsEnabled)
		{
			this.Crew_Permissions.text = "CREW PURCHASE LIMITS ARE ENABLED\n\nCrew allowance ENABLED\nOnly the Captain can buy or sell ship components\nCrew CAN buy or sell items";
		}
		else
		{
			this.Crew_Permissions.text = "CREW PURCHASE LIMITS ARE DISABLED\n\nCrew allowance DISABLED\nCrew CAN buy or sell ship components\nCrew CAN buy or sell items";
		}
	}

	/// <summary>
	/// Linear search over FragmentVisuals by fragment ID; GetVisualForFragPrefab below does the
	/// same search but returns the first match, or null.
	/// </summary>
	private bool HasVisualForFragPrefab(int id)
	{
		foreach (PLTabMenu.FragmentVisual fragmentVisual in this.FragmentVisuals)
		{
			if (fragmentVisual.FragmentID == id)
			{
				return true;
			}
		}
		return false;
	}

	private PLTabMenu.FragmentVisual GetVisualForFragPrefab(int id)
	{
		foreach (PLTabMenu.FragmentVisual fragmentVisual in this.FragmentVisuals)
		{
			if (fragmentVisual.FragmentID == id)
			{
				return fragmentVisual;
			}
		}
		return null;
	}

	/// <summary>
	/// The index of each prefab in FragmentPrefabs serves as its fragment ID. A visual is built
	/// when that ID is collected and torn down when it no longer is; afterwards all visuals and
	/// their background circles are laid out again.
	/// </summary>
	private void DrawFragments()
	{
		// Mask 16 is bit 4, so this light affects only layer 4, the layer every fragment object
		// below is moved to.
		this.FragmentLight.cullingMask = 16;
		int fragmentID = 0;
		foreach (GameObject prefab in this.FragmentPrefabs)
		{
			if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(fragmentID))
			{
				if (!this.HasVisualForFragPrefab(fragmentID))
				{
					PLTabMenu.FragmentVisual fragmentVisual = new PLTabMenu.FragmentVisual();
					fragmentVisual.Root = UnityEngine.Object.Instantiate<GameObject>(prefab);
					fragmentVisual.Root.gameObject.layer = 4;
					fragmentVisual.FragmentID = fragmentID;
					fragmentVisual.Root.transform.SetParent(this.FragmentBG.transform, false);
					fragmentVisual.Root.GetComponent<Renderer>().sortingLayerName = "PS3";
					GameObject particleBG = UnityEngine.Object.Instantiate<GameObject>(this.FragmentBGPS);
					particleBG.transform.SetParent(this.FragmentBG.transform, false);
					particleBG.transform.localPosition = Vector3.zero;
					particleBG.transform.localScale = Vector3.one;
					particleBG.transform.localRotation = Quaternion.identity;
					particleBG.GetComponent<ParticleSystemRenderer>().sortingLayerName = "PS2";
					particleBG.gameObject.SetActive(true);
					particleBG.gameObject.layer = 4;
					fragmentVisual.PSBG = particleBG.GetComponent<RectTransform>();
					fragmentVisual.PSBGMaterial = fragmentVisual.PSBG.GetComponent<ParticleSystemRenderer>().material;
					// The default tint is stored so the highlight can scale it and a later parent
					// switch can restore it.
					fragmentVisual.PSBGDefColor = fragmentVisual.PSBGMaterial.GetColor("_TintColor");
					string fragName;
					string fragDesc;
					PLTabMenu.GetFragmentInfo(fragmentID, out fragName, out fragDesc);
					// Text and image references are found by child name; a missing child leaves
					// that field unset.
					foreach (Transform transform in particleBG.transform)
					{
						if (transform.gameObject.name == "Desc")
						{
							fragmentVisual.Desc = transform.gameObject.GetComponent<Text>();
							fragmentVisual.Desc.text = fragDesc;
						}
						else if (transform.gameObject.name == "Fragment")
						{
							fragmentVisual.Title = transform.gameObject.GetComponent<Text>();
							fragmentVisual.Title.text = fragName;
						}
						else if (transform.gameObject.name == "Image")
						{
							fragmentVisual.TitleShadow = transform.gameObject.GetComponent<Image>();
						}
					}
					foreach (Transform rootChild in fragmentVisual.Root.transform)
					{
						rootChild.gameObject.layer = 4;
						Renderer childRenderer = rootChild.gameObject.GetComponent<Renderer>();
						if (childRenderer != null)
						{
							childRenderer.sortingLayerName = "PS3";
						}
					}
					this.FragmentVisuals.Add(fragmentVisual);
				}
			}
			else if (this.HasVisualForFragPrefab(fragmentID))
			{
				PLTabMenu.FragmentVisual visualForFragPrefab = this.GetVisualForFragPrefab(fragmentID);
				if (visualForFragPrefab != null)
				{
					UnityEngine.Object.Destroy(visualForFragPrefab.Root);
					UnityEngine.Object.Destroy(visualForFragPrefab.PSBG.gameObject);
					this.FragmentVisuals.Remove(visualForFragPrefab);
				}
			}
			fragmentID++;
		}
		// Slots split a 460-unit width evenly, and there are never fewer than 4. With 4 slots each
		// is 115 wide and the first centre is -172.5. With 10 slots circles shrink to 0.64 and
		// vertical spread grows to 1.18. At 21 or more slots the circle scale reaches 0.
		float totalWidth = 460f;
		float startX = totalWidth * -0.5f;
		float slotX = startX;
		int slotCount = Mathf.Max(this.FragmentVisuals.Count, 4);
		float circleScale = 1f - Mathf.Clamp01((float)(slotCount - 4) * 0.06f);
		float verticalSpread = 1f + Mathf.Clamp01((float)(slotCount - 4) * 0.03f);
		float slotWidth = totalWidth / (float)slotCount;
		slotX += slotWidth * 0.5f;
		int visualIndex = 0;
		foreach (PLTabMenu.FragmentVisual fragmentVisual2 in this.FragmentVisuals)
		{
			// Even-indexed visuals sit 50×spread above the centre line and odd ones below it,
			// giving a zigzag. Each one turns 5 degrees per unscaled second.
			fragmentVisual2.Root.transform.position = this.FragmentBG.transform.TransformPoint(Vector3.right * slotX + Vector3.up * 50f * verticalSpread * (float)((visualIndex % 2 == 0) ? 1 : -1));
			fragmentVisual2.PSBG.position = fragmentVisual2.Root.transform.position;
			fragmentVisual2.Root.transform.rotation = this.FragmentBG.rotation * Quaternion.AngleAxis(Time.unscaledTime * 5f, Vector3.up) * Quaternion.AngleAxis(-90f, Vector3.right) * Quaternion.AngleAxis(-20f, Vector3.up);
			fragmentVisual2.PSBG.transform.rotation = this.FragmentBG.rotation;
			slotX += slotWidth;
			visualIndex++;
		}
		slotX = startX;
		slotX += slotWidth * 0.5f;
		// Grows the circle pool to slotCount. Each circle is matched by index with an "Inner"
		// image, which is lit only where a collected fragment occupies that slot.
		for (int k = 0; k < slotCount; k++)
		{
			if (this.FragmentBGCirles.Count <= k)
			{
				GameObject circle = UnityEngine.Object.Instantiate<GameObject>(this.FragmentCircleBGPrefab);
				circle.transform.SetParent(this.FragmentBG.transform, false);
				circle.transform.localPosition = Vector3.zero;
				circle.transform.localScale = Vector3.one;
				circle.transform.localRotation = Quaternion.identity;
				circle.gameObject.SetActive(true);
				circle.gameObject.layer = 4;
				foreach (Transform circleChild in circle.transform)
				{
					if (circleChild.gameObject.name == "Inner")
					{
						circleChild.gameObject.layer = 4;
						this.FragmentBGCirlesInner.Add(circleChild.GetComponent<Image>());
					}
				}
				this.FragmentBGCirles.Add(circle.GetComponent<Image>());
			}
			this.FragmentBGCirlesInner[k].enabled = (this.FragmentVisuals.Count > k);
			// Circles follow the same zigzag slots as the visuals, shifted 50 forward, 15 down and
			// 15 right.
			this.FragmentBGCirles[k].transform.position = this.FragmentBG.transform.TransformPoint(Vector3.right * slotX + Vector3.up * 50f * verticalSpread * (float)((k % 2 == 0) ? 1 : -1) + Vector3.forward * 50f - Vector3.up * 15f + Vector3.right * 15f);
			this.FragmentBGCirles[k].transform.localScale = Vector3.one * circleScale;
			slotX += slotWidth;
		}
		// The body adds one to the index and the loop step takes one away, so l stays at
		// slotCount. Each pass removes the circle at that index until the pool shrinks to
		// slotCount.
		for (int l = slotCount; l < this.FragmentBGCirles.Count; l--)
		{
			UnityEngine.Object.Destroy(this.FragmentBGCirles[l].gameObject);
			this.FragmentBGCirles.RemoveAt(l);
			this.FragmentBGCirlesInner.RemoveAt(l);
			l++;
		}
		// Because slotCount is at least FragmentVisuals.Count, every visual has a circle at the
		// same index for the hover check.
		int circleIndex = 0;
		foreach (PLTabMenu.FragmentVisual fragmentVisual3 in this.FragmentVisuals)
		{
			Transform targetParent = this.FragmentBG.transform;
			float size = 125f;
			Color color = fragmentVisual3.PSBGDefColor;
			bool active = false;
			if (fragmentVisual3 != null)
			{
				// The fragment named by the front crew warning, if that warning is a fragment
				// warning, is lifted out of the row and shown large above the tab menu root. The
				// height is 350 plus up to 400 more as FOV rises past 60, times the screen's
				// height-to-width ratio clamped to 0.75–1. At FOV 90 on 16:9 that gives 590 × 0.75
				// = 442.5.
				if (PLInGameUI.Instance.CrewWarning_TimingInfos.Count > 0 && PLInGameUI.Instance.CrewWarning_TimingInfos[0].WarningType == EWarningType.E_FRAGMENT && fragmentVisual3.FragmentID == PLInGameUI.Instance.CrewWarning_TimingInfos[0].Meta)
				{
					fragmentVisual3.Root.transform.position = this.TabMenuRoot.transform.TransformPoint(Vector3.up * (350f + Mathf.Clamp((PLCameraSystem.GetACamera().fieldOfView - 60f) * 8f, 0f, 400f)) * Mathf.Clamp((float)Screen.height / (float)Screen.width, 0.75f, 1f));
					fragmentVisual3.Root.transform.rotation = PLInGameUI.Instance.UIAttach.rotation * Quaternion.AngleAxis(Mathf.Sin(Time.unscaledTime) * 15f, Vector3.up) * Quaternion.AngleAxis(-90f, Vector3.right) * Quaternion.AngleAxis(-33f, Vector3.up);
					fragmentVisual3.PSBG.transform.position = fragmentVisual3.Root.transform.position;
					fragmentVisual3.PSBG.transform.rotation = PLInGameUI.Instance.UIAttach.rotation;
					// Size follows the warning label's fade. An alpha of 0.25 gives 240 × 0.5 =
					// 120, and any alpha of 0.5 or more gives the full 240.
					size = 240f * Mathf.Clamp01(PLInGameUI.Instance.CrewWarningsLabel.color.a * 2f);
					color = fragmentVisual3.PSBGDefColor * 1.7f;
					targetParent = this.TabMenuRoot.transform;
					active = true;
				}
				// Reparenting keeps world position. The tint is written only when the parent
				// changes, so a highlighted fragment keeps its 1.7× tint until it returns to the
				// row.
				if (fragmentVisual3.Root.transform.parent != targetParent)
				{
					fragmentVisual3.Root.transform.SetParent(targetParent, true);
					fragmentVisual3.PSBG.transform.SetParent(targetParent, true);
					fragmentVisual3.PSBGMaterial.SetColor("_TintColor", color);
				}
				if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.FragmentBGCirles[circleIndex].gameObject)
				{
					this.OnFragmentHover(fragmentVisual3.FragmentID);
				}
				fragmentVisual3.Root.transform.localScale = Vector3.one * size * circleScale;
				fragmentVisual3.PSBG.transform.localScale = Vector3.one * size * 0.008f * circleScale;
				fragmentVisual3.Title.enabled = active;
				fragmentVisual3.Desc.enabled = active;
				fragmentVisual3.TitleShadow.enabled = active;
			}
			circleIndex++;
		}
	}

	public void SetCustomEventCategory(int catID)
	{
		this.NewOverride_CustomEventCategory = catID;
	}

	/// <summary>
	/// Maps a fragment ID to its display name and effect text; any unlisted ID gets "Fragment" with
	/// an empty description.
	/// </summary>
	public static void GetFragmentInfo(int fragID, out string fragName, out string fragDesc)
	{
		switch ((ELCDataFragmentType)fragID)
		{
		case ELCDataFragmentType.AOG:
		{
			fragName = "A.O.G. Fragment";
			fragDesc = "Your ship will become unflagged each jump";
			return;
		}
		case ELCDataFragmentType.AUCTION:
		{
			fragName = "Auction Fragment";
			fragDesc = "Gain access to special deals in general stores across the galaxy";
			return;
		}
		case ELCDataFragmentType.CU:
		{
			fragName = "Colonial Union Fragment";
			fragDesc = "+50% max shield integrity\n+15% warp range";
			return;
		}
		case ELCDataFragmentType.DICE:
		{
			fragName = "High Roller Fragment";
			fragDesc = "Random chance to either gain credits, processed scrap or coolant each jump";
			return;
		}
		case ELCDataFragmentType.FB:
		{
			fragName = "Fluffy Biscuit Fragment";
			fragDesc = "2x fluffy oven food supply\n2x credits earned for biscuit sales";
			return;
		}
		case ELCDataFragmentType.RACING:
		{
			fragName = "Racing Fragment";
			fragDesc = "+30% thrust";
			return;
		}
		case ELCDataFragmentType.SC:
		{
			fragName = "Commander Fragment";
			fragDesc = "5% hull repair per jump";
			return;
		}
		case ELCDataFragmentType.SYLVASSI:
		{
			fragName = "Cypher Fragment";
			fragDesc = "Increases ship program slots to 12";
			return;
		}
		case ELCDataFragmentType.GEN1:
		{
			fragName = "Grey Huntsmen Fragment";
			fragDesc = "No effect";
			return;
		}
		case ELCDataFragmentType.GEN2:
		{
			fragName = "Warger's Fragment";
			fragDesc = "No effect";
			return;
		}
		case ELCDataFragmentType.GEN3:
		{
			fragName = "Cursed Fragment";
			fragDesc = "A supposedly 'cursed' data fragment. If you believe in that sort of thing ...";
			return;
		}
		case ELCDataFragmentType.WD:
		{
			fragName = "W.D. Corp Fragment";
			fragDesc = "Installed tracker missiles are refilled by 10% each jump";
			return;
		}
		default:
		{
			fragName = "Fragment";
			fragDesc = "";
			return;
		}
		}
	}

	private void OnFragmentHover(int fragID)
	{
		string title;
		string tooltip;
		PLTabMenu.GetFragmentInfo(fragID, out title, out tooltip);
		PLInGameUI.SetTooltipLargeText(title, tooltip, false, 0f, false, false);
	}

	/// <summary>
	/// Pushes the container menu along Z according to camera FOV and screen shape. At FOV 72 on a
	/// 16:9 screen the ratio term is 0.0625, giving Z = -380 × (0 - 0.09375) = 35.625. At FOV 90
	/// the FOV term is 0.504, giving about -155.9.
	/// </summary>
	public Vector3 OffsetForCameraFOV()
	{
		float fovOffset = 0.028f * (PLCameraSystem.GetACamera().fieldOfView - 72f);
		float aspectOffset = Mathf.Clamp((float)Screen.height / (float)Screen.width - 0.5f, 0f, float.MaxValue);
		return Vector3.forward * -380f * (fovOffset + -1.5f * aspectOffset);
	}
}
