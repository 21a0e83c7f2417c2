/*
 * Shows a teleporter screen that lists teleport locations and their targets across horizontally
 * scrolled 512-unit pages, plus a row of five crew-class icons. Update refreshes the list through
 * UpdateDetectedObjectList, which creates, lays out and destroys draw objects. It then eases the
 * clipping panel toward the selected page and sets the page dots and arrows. DoInput hit-tests the
 * mouse against the arrows, the class icons and each target's Select button, and passes a click to
 * PLLoader as a load request. That request's callback, LoadingScreenExecute or
 * ClassTeleportLoadingScreenExecute, performs the teleport. Update does nothing until SetupUI has
 * assigned TeleportPanel, because UIIsSetup checks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLTeleportationScreen : PLUIScreen
{
	private UISprite TeleportPanel;

	private UIWidget MainScreenRootPanel;

	private UIPanel ClippingPanel;

	private UITexture Left;

	private UITexture Right;

	/// <summary>
	/// Filled page dots, one per page up to three; the dot for the current page fades in while the
	/// others fade out.
	/// </summary>
	private UITexture[] CircleFill;

	/// <summary>
	/// Outline page dots at the same positions as CircleFill; hidden for slots past the last page
	/// and when there is only one page.
	/// </summary>
	private UITexture[] CircleOutline;

	/// <summary>
	/// Current horizontal scroll in UI units, 512 per page, eased toward clippingPanelOffsetXTarget
	/// in Update.
	/// </summary>
	private float clippingPanelOffsetX;

	/// <summary>
	/// Scroll position requested by arrow clicks, moved in steps of 512 and capped at maxX in
	/// Update.
	/// </summary>
	private float clippingPanelOffsetXTarget;

	private UILabel ClassTargetText;

	/// <summary>
	/// Class icons indexed by class 0 to 4; their alpha also serves as the availability flag read
	/// by DoInput: 0.8 means available, 0.1 means not, and 1 means hovered.
	/// </summary>
	private UITexture[] ClassTargets;

	/// <summary>
	/// X offset of the last page used by the layout pass, always a multiple of 512; 0 means a
	/// single page.
	/// </summary>
	private float maxX;

	protected override void Start()
	{
		base.Start();
		this.ScreenID = 9;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.TeleportPanel = base.CreatePanel("Teleport", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		// Placed at (256,-256) inside the 512x512 background, so its origin is the background's
		// centre and child positions such as (-220,210) are measured from there.
		this.MainScreenRootPanel = base.CreateBlankPanel("MainScreenRootPanel", new Vector3(256f, -256f), new Vector2(512f, 512f), this.TeleportPanel.transform, UIWidget.Pivot.TopLeft);
		// Not parented to MainScreenRootPanel; Update moves this panel and its clipOffset every
		// frame to scroll between pages.
		this.ClippingPanel = base.CreateClippingPanel("ClippingPanel", new Vector3(9f, 50f, 0f), new Vector2(494f, 485f), null, UIWidget.Pivot.TopLeft);
		this.Left = base.CreateTexture(PLGlobal.Instance.ScreenLeftArrow, new Vector3(-220f, 210f), new Vector2(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.Right = base.CreateTexture(PLGlobal.Instance.ScreenRightArrow, new Vector3(188f, 210f), new Vector2(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		// Three page dots at x -60, 0 and 60; Update moves them to match the actual page count.
		this.CircleOutline = new UITexture[3];
		this.CircleOutline[0] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Outline, new Vector3(-60f, 210f), new Vector3(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.CircleOutline[1] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Outline, new Vector3(0f, 210f), new Vector3(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.CircleOutline[2] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Outline, new Vector3(60f, 210f), new Vector3(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.CircleFill = new UITexture[3];
		this.CircleFill[0] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Fill, new Vector3(-60f, 210f), new Vector3(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.CircleFill[1] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Fill, new Vector3(0f, 210f), new Vector3(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.CircleFill[2] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Fill, new Vector3(60f, 210f), new Vector3(32f, 32f), Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		// Icons are 40x40 in a row at y -202, spaced 50 apart around x 75, with the caption 22
		// units lower.
		Vector2 vector = new Vector2(40f, 40f);
		float num = -202f;
		float num2 = 75f;
		this.ClassTargetText = base.CreateLabel("TELEPORT TO CREW", new Vector3(-228f, num - 22f), 13, this.UI_White, this.MainScreenRootPanel.transform, UIWidget.Pivot.Left);
		// Icon index i is the class index used with ClassIcons, ClassNames,
		// GetCachedFriendlyPlayerOfClass and the TeleportToClass RPC.
		this.ClassTargets = new UITexture[5];
		this.ClassTargets[0] = base.CreateTexture(PLGlobal.Instance.ClassIcons[0], new Vector3(num2 - 100f, num), vector, Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.ClassTargets[1] = base.CreateTexture(PLGlobal.Instance.ClassIcons[1], new Vector3(num2 - 50f, num), vector, Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.ClassTargets[2] = base.CreateTexture(PLGlobal.Instance.ClassIcons[2], new Vector3(num2, num), vector, Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.ClassTargets[3] = base.CreateTexture(PLGlobal.Instance.ClassIcons[3], new Vector3(num2 + 50f, num), vector, Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.ClassTargets[4] = base.CreateTexture(PLGlobal.Instance.ClassIcons[4], new Vector3(num2 + 100f, num), vector, Color.white, this.MainScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
	}

	/// <summary>
	/// Callback run by PLLoader for a location teleport: data0 is the location's SubHubID and data1
	/// is the target's index in that location's AllTTIs.
	/// </summary>
	public void LoadingScreenExecute(int data0, int data1)
	{
		if (PLNetworkManager.Instance.LocalPlayer == null)
		{
			return;
		}
		// Tells every client to teleport this player's pawn to the sub-hub; the code below also
		// moves the pawn locally.
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			PLNetworkManager.Instance.MyLocalPawn.MyPlayer.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, new object[]
			{
				data0,
				data1
			});
		}
		PLTeleportationTargetInstance plteleportationTargetInstance = null;
		// Takes the first location in AllTLIs, as last rebuilt by UpdateDetectedObjectList, whose
		// SubHubID matches and which has a target at index data1; the length check keeps that
		// index in range.
		foreach (PLTeleportationLocationInstance plteleportationLocationInstance in this.AllTLIs)
		{
			if (plteleportationLocationInstance != null && plteleportationLocationInstance.SubHubID == data0 && plteleportationLocationInstance.AllTTIs.Length > data1)
			{
				plteleportationTargetInstance = plteleportationLocationInstance.AllTTIs[data1];
				break;
			}
		}
		if (plteleportationTargetInstance != null)
		{
			if (PLNetworkManager.Instance.MyLocalPawn != null)
			{
				// Lifts the pawn 0.2 above the target point; CurrentInterior is set even when
				// there is no local pawn.
				PLNetworkManager.Instance.MyLocalPawn.transform.position = plteleportationTargetInstance.transform.position + Vector3.up * 0.2f;
			}
			PLNetworkManager.Instance.LocalPlayer.CurrentInterior = plteleportationTargetInstance.MyInterior;
		}
	}

	/// <summary>
	/// Callback for a class teleport: data0 is the class index from DoInput. data1 is always -1
	/// there and is not sent. The TeleportToClass RPC goes to the master client only.
	/// </summary>
	public void ClassTeleportLoadingScreenExecute(int data0, int data1)
	{
		PLNetworkManager.Instance.LocalPlayer.photonView.RPC("TeleportToClass", PhotonTargets.MasterClient, new object[]
		{
			data0
		});
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		// inMouseLoc is scaled by 512, this screen's pixel size, before conversion to UI space,
		// which is the space the widget rects below use.
		Vector2 point = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// Orders the location draw objects by the key set in UpdateDetectedObjectList, which is
		// each object's list position from the last layout pass.
		this.AllTLIDrawObjects.Sort((PLTeleporterLocationDrawObject p1, PLTeleporterLocationDrawObject p2) => p1.TotalDistOfAllTTIs_ForSorting.CompareTo(p2.TotalDistOfAllTTIs_ForSorting));
		Rect uirectOfWidget = base.GetUIRectOfWidget(this.Left);
		// mouseUpFrame gates clicks; clearing it after an action keeps the same click from also
		// acting on the target buttons below.
		if (inCapturingMouse && PLUIScreen.PointWithinUIRect(point, uirectOfWidget) && this.mouseUpFrame)
		{
			// One page is 512 units; Update caps the target at maxX and clamps the eased offset to
			// the page range.
			this.clippingPanelOffsetXTarget -= 512f;
			this.mouseUpFrame = false;
		}
		Rect uirectOfWidget2 = base.GetUIRectOfWidget(this.Right);
		if (inCapturingMouse && PLUIScreen.PointWithinUIRect(point, uirectOfWidget2) && this.mouseUpFrame)
		{
			this.clippingPanelOffsetXTarget += 512f;
			this.mouseUpFrame = false;
		}
		// Installed CPU components of the player ship; with no player ship the list is empty, so
		// every class icon is marked unavailable.
		List<PLShipComponent> list;
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			list = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false);
		}
		else
		{
			list = new List<PLShipComponent>();
		}
		for (int i = 0; i < this.ClassTargets.Length; i++)
		{
			Rect uirectOfWidget3 = base.GetUIRectOfWidget(this.ClassTargets[i]);
			string plcapsuleName;
			// Alpha above 0.5 means an earlier frame marked the icon available (0.8) or it is
			// hovered (1); an icon at 0.1 ignores both hover and clicks.
			if (inCapturingMouse && PLUIScreen.PointWithinUIRect(point, uirectOfWidget3) && this.ClassTargets[i].alpha > 0.5f)
			{
				this.ClassTargets[i].alpha = 1f;
				plcapsuleName = PLGlobal.Instance.ClassNames[i];
				if (plcapsuleName != "")
				{
					PLInGameUI.SetTooltipLargeText("Target " + plcapsuleName, "Teleport to: " + plcapsuleName + " directly", false, 0f, false, false);
				}
				// continue skips the availability check below, so a hovered icon keeps alpha 1
				// until the mouse leaves it.
				if (!PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.PrimaryFire))
				{
					continue;
				}
				base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
				// Passes class index i as data0 and -1 as the unused data1; break ends the loop,
				// so later icons are not updated on this frame.
				PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.ClassTeleportLoadingScreenExecute), i, -1));
				break;
			}
			else
			{
				// Index 0 keeps E_CLASS_TELEPORT_CAP; indexes 1 to 4 map to PIL, SCI, WPN and ENG,
				// in the same order as the icons.
				ECPUClass cpusubType = ECPUClass.E_CLASS_TELEPORT_CAP;
				if (i == 1)
				{
					cpusubType = ECPUClass.E_CLASS_TELEPORT_PIL;
				}
				else if (i == 2)
				{
					cpusubType = ECPUClass.E_CLASS_TELEPORT_SCI;
				}
				else if (i == 3)
				{
					cpusubType = ECPUClass.E_CLASS_TELEPORT_WPN;
				}
				else if (i == 4)
				{
					cpusubType = ECPUClass.E_CLASS_TELEPORT_ENG;
				}
				bool flag = false;
				foreach (PLShipComponent plshipComponent in list)
				{
					if (plshipComponent != null && plshipComponent.SubType == (int)cpusubType)
					{
						flag = true;
						break;
					}
				}
				PLPawn plpawn = null;
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(i);
				if (cachedFriendlyPlayerOfClass != null)
				{
					plpawn = cachedFriendlyPlayerOfClass.GetPawn();
				}
				// A dead pawn counts as missing only when it spawned in the arena; in any other
				// case a dead pawn still leaves the icon available.
				if (plpawn != null && plpawn.SpawnedInArena && plpawn.IsDead)
				{
					plpawn = null;
				}
				// An icon is available only with both a matching CPU installed and a pawn for a
				// friendly player of that class.
				if (flag && plpawn != null)
				{
					this.ClassTargets[i].alpha = 0.8f;
				}
				else
				{
					this.ClassTargets[i].alpha = 0.1f;
				}
			}
		}
		// Each target's Select button is hit-tested every frame; a hovered button turns white and
		// all others dark grey.
		for (int j = 0; j < this.AllTLIDrawObjects.Count; j++)
		{
			PLTeleporterLocationDrawObject plteleporterLocationDrawObject = this.AllTLIDrawObjects[j];
			if (plteleporterLocationDrawObject != null && plteleporterLocationDrawObject.MyTLI != null)
			{
				for (int k = 0; k < plteleporterLocationDrawObject.AllChildTargets.Count; k++)
				{
					PLTeleporterTargetDrawObject plteleporterTargetDrawObject = plteleporterLocationDrawObject.AllChildTargets[k];
					Rect uirectOfWidget4 = base.GetUIRectOfWidget(plteleporterTargetDrawObject.SelectButton);
					if (inCapturingMouse && PLUIScreen.PointWithinUIRect(point, uirectOfWidget4))
					{
						plteleporterTargetDrawObject.SelectButton.color = this.UI_White;
						// A click counts only when the location is not a ship, its ship has no
						// active quantum shield, or it is the player's ship; a shielded ship
						// ignores the click without any message.
						if (this.mouseUpFrame && (plteleporterLocationDrawObject.MyTLI.MyShipInfo == null || !plteleporterLocationDrawObject.MyTLI.MyShipInfo.IsQuantumShieldActive || plteleporterLocationDrawObject.MyTLI.MyShipInfo.GetIsPlayerShip()))
						{
							// ShouldBeUsable chooses between starting the teleport and showing a
							// timed error message.
							if (plteleporterLocationDrawObject.MyTLI.ShouldBeUsable())
							{
								this.mouseUpFrame = false;
								// A result of -1, or having no local pawn, starts nothing.
								int iDOfTTI = plteleporterLocationDrawObject.MyTLI.GetTTIIDOfTTI(plteleporterTargetDrawObject.MyTTI);
								if (iDOfTTI != -1 && PLNetworkManager.Instance.MyLocalPawn != null)
								{
									base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
									// The loader later calls LoadingScreenExecute with this
									// location's SubHubID and this target's index.
									PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.LoadingScreenExecute), plteleporterLocationDrawObject.MyTLI.SubHubID, iDOfTTI));
								}
							}
							else
							{
								PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Teleportation to destination is currently blocked!", false);
							}
						}
					}
					else
					{
						plteleporterTargetDrawObject.SelectButton.color = this.UI_DarkGrey;
					}
				}
			}
		}
	}

	protected override bool ShouldProcessButton(UIWidget inButton)
	{
		// Returns false for every widget; this screen detects its button presses with the rect
		// tests in DoInput instead.
		return false;
	}

	public override bool UIIsSetup()
	{
		// TeleportPanel is assigned in SetupUI, so this stays false until SetupUI has run.
		return base.UIIsSetup() && this.TeleportPanel != null;
	}

	public override void Update()
	{
		base.Update();
		if (!this.UIIsSetup())
		{
			return;
		}
		base.UpdatePanelToTargetRootPanelColor(this.TeleportPanel);
		// The list is refreshed before the scroll clamp below, so maxX reflects this frame's
		// layout.
		this.UpdateDetectedObjectList();
		bool flag = false;
		// The class icons and their caption show only if at least one CPU of the five
		// class-teleport subtypes is installed.
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			foreach (PLShipComponent plshipComponent in PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false))
			{
				if (plshipComponent != null)
				{
					switch ((ECPUClass)plshipComponent.SubType)
					{
					case ECPUClass.E_CLASS_TELEPORT_CAP:
					case ECPUClass.E_CLASS_TELEPORT_PIL:
					case ECPUClass.E_CLASS_TELEPORT_SCI:
					case ECPUClass.E_CLASS_TELEPORT_WPN:
					case ECPUClass.E_CLASS_TELEPORT_ENG:
						flag = true;
						break;
					}
				}
			}
		}
		this.ClassTargetText.enabled = flag;
		for (int i = 0; i < this.ClassTargets.Length; i++)
		{
			this.ClassTargets[i].enabled = flag;
		}
		// Page count from maxX: maxX 0 gives 1 page and 1024 gives 3.
		int num = Mathf.RoundToInt(this.maxX / 512f) + 1;
		this.clippingPanelOffsetXTarget = Mathf.Min(this.clippingPanelOffsetXTarget, this.maxX);
		// Moves the offset toward the target by a fraction of 8 times the frame time each frame,
		// then clamps it to 0 through (pages-1)*512; for example, 3 pages allow 0 to 1024.
		this.clippingPanelOffsetX = Mathf.Lerp(this.clippingPanelOffsetX, this.clippingPanelOffsetXTarget, Mathf.Clamp01(Time.deltaTime * 8f));
		this.clippingPanelOffsetX = Mathf.Clamp(this.clippingPanelOffsetX, 0f, (float)(num - 1) * 512f);
		// The panel shifts left by the offset while its clip window shifts right by the same
		// amount, so the visible area stays in place and the content scrolls.
		this.ClippingPanel.transform.localPosition = new Vector2(-this.clippingPanelOffsetX, -20f);
		this.ClippingPanel.clipOffset = new Vector2(this.clippingPanelOffsetX, 0f);
		// Current page is the eased offset rounded to whole pages, so it switches halfway through
		// a scroll.
		int num2 = Mathf.RoundToInt(this.clippingPanelOffsetX / 512f);
		// Only three dots exist, so pages past the third have no dot.
		for (int k = 0; k < Mathf.Min(this.CircleFill.Length, this.CircleOutline.Length); k++)
		{
			if (k == num2)
			{
				this.CircleFill[k].alpha = Mathf.Lerp(this.CircleFill[k].alpha, 1f, Mathf.Clamp01(Time.deltaTime * 8f));
			}
			else
			{
				this.CircleFill[k].alpha = Mathf.Lerp(this.CircleFill[k].alpha, 0f, Mathf.Clamp01(Time.deltaTime * 8f));
			}
			if (k < num)
			{
				this.CircleOutline[k].alpha = 1f;
			}
			else
			{
				// Slots past the last page are hidden outright, overriding the fade set above.
				this.CircleFill[k].alpha = 0f;
				this.CircleOutline[k].alpha = 0f;
			}
			// A single page shows no dots at all.
			if (num == 1)
			{
				this.CircleFill[k].alpha = 0f;
				this.CircleOutline[k].alpha = 0f;
			}
		}
		for (int l = 0; l < num; l++)
		{
			if (this.CircleFill.Length > l && this.CircleOutline.Length > l)
			{
				// Centres the dots with integer division: 2 pages give x -60 and 0, and 3 pages
				// give -60, 0 and 60.
				float x = 60f * (float)(-(float)(num / 2) + l);
				this.CircleFill[l].transform.localPosition = new Vector3(x, 210f);
				this.CircleOutline[l].transform.localPosition = new Vector3(x, 210f);
			}
		}
		// Each arrow shows only when there is a page in its direction: Right before the last page,
		// Left after the first.
		if (num2 < num - 1)
		{
			this.Right.alpha = 1f;
		}
		else
		{
			this.Right.alpha = 0f;
		}
		if (num2 > 0)
		{
			this.Left.alpha = 1f;
		}
		else
		{
			this.Left.alpha = 0f;
		}
		this.PlayerControlAlpha = 1f;
		this.m_AutoPlayerCaptureScreen = true;
	}

	/// <summary>
	/// Linear search by instance; keeps UpdateDetectedObjectList from creating a second row for the
	/// same location.
	/// </summary>
	public bool DoesTLIHaveDrawObject(PLTeleportationLocationInstance inTLI)
	{
		for (int i = 0; i < this.AllTLIDrawObjects.Count; i++)
		{
			PLTeleporterLocationDrawObject plteleporterLocationDrawObject = this.AllTLIDrawObjects[i];
			if (plteleporterLocationDrawObject != null && plteleporterLocationDrawObject.MyTLI == inTLI)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false for a null location draw object; otherwise does a linear search of its child
	/// targets by instance.
	/// </summary>
	public bool DoesTLIDrawObjectHaveTTIDrawObject(PLTeleporterLocationDrawObject inTLIDrawObject, PLTeleportationTargetInstance inTTI)
	{
		if (inTLIDrawObject != null)
		{
			for (int i = 0; i < inTLIDrawObject.AllChildTargets.Count; i++)
			{
				PLTeleporterTargetDrawObject plteleporterTargetDrawObject = inTLIDrawObject.AllChildTargets[i];
				if (plteleporterTargetDrawObject != null && plteleporterTargetDrawObject.MyTTI == inTTI)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps AllTLIDrawObjects in step with the teleport locations. It sometimes rebuilds AllTLIs
	/// and adds draw objects. Every call, it lays out rows, refreshes labels and colours, and
	/// destroys draw objects that no longer apply.
	/// </summary>
	private void UpdateDetectedObjectList()
	{
		if (this.MyScreenHubBase != null && PLEncounterManager.Instance.GetCPEI() != null)
		{
			// The rebuild runs on every call while the hub's ship is in warp, and otherwise on
			// about 1 call in 30, since Random.Range with int bounds excludes the upper bound 30.
			if ((this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.InWarp) || UnityEngine.Random.Range(0, 30) == 0)
			{
				// Locations come from the hub ship's own list, else only the player ship's
				// location when the hub has an OptionalTLI, else from every location instance.
				this.AllTLIs = null;
				if (this.MyScreenHubBase.OptionalShipInfo != null)
				{
					this.AllTLIs = this.MyScreenHubBase.OptionalShipInfo.GetAllTeleporterLocationInstances();
				}
				else if (this.MyScreenHubBase.OptionalTLI != null && PLEncounterManager.Instance.PlayerShip != null)
				{
					this.AllTLIs = new List<PLTeleportationLocationInstance>();
					this.AllTLIs.Add(PLEncounterManager.Instance.PlayerShip.MyTLI);
				}
				else
				{
					this.AllTLIs = PLTeleportationLocationInstance.GetAllTLIs();
				}
				if (this.AllTLIs != null)
				{
					for (int i = 0; i < this.AllTLIs.Count; i++)
					{
						PLTeleportationLocationInstance plteleportationLocationInstance = this.AllTLIs[i];
						if (plteleportationLocationInstance != null && !this.DoesTLIHaveDrawObject(plteleportationLocationInstance))
						{
							// A location gets a row if it is not a ship, or is the player's ship
							// outside warp, or the hub has no ship, or the hub is outside warp and
							// its sensors detect that ship.
							if (plteleportationLocationInstance.MyShipInfo == null || (plteleportationLocationInstance.MyShipInfo.GetIsPlayerShip() && !plteleportationLocationInstance.MyShipInfo.InWarp) || this.MyScreenHubBase.OptionalShipInfo == null || (!this.MyScreenHubBase.OptionalShipInfo.InWarp && plteleportationLocationInstance.MyShipInfo.MySensorObjectShip.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo)))
							{
								PLTeleporterLocationDrawObject plteleporterLocationDrawObject = new PLTeleporterLocationDrawObject();
								plteleporterLocationDrawObject.MyTLI = plteleportationLocationInstance;
								// Row panels are children of ClippingPanel, so they scroll with
								// it.
								plteleporterLocationDrawObject.RootPanel = base.CreateBlankPanel("RootPanel_TeleporationLocation", Vector3.zero, new Vector2(512f, 512f), this.ClippingPanel.transform, UIWidget.Pivot.Center);
								plteleporterLocationDrawObject.BGSprite = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(-220f, 25f), new Vector2(440f, 50f), this.UI_White, plteleporterLocationDrawObject.RootPanel.transform, UIWidget.Pivot.TopLeft);
								this.AllStylizedElements.Add(plteleporterLocationDrawObject.BGSprite);
								plteleporterLocationDrawObject.NameLabel = base.CreateLabel("---", new Vector3(-200f, 2f), 16, this.UI_White, plteleporterLocationDrawObject.RootPanel.transform, UIWidget.Pivot.Left);
								plteleporterLocationDrawObject.TypeLabel = base.CreateLabel("---", new Vector3(200f, 0f), 13, this.UI_White, plteleporterLocationDrawObject.RootPanel.transform, UIWidget.Pivot.Right);
								this.AllTLIDrawObjects.Add(plteleporterLocationDrawObject);
								// break adds at most one new location per rebuild, so rows appear
								// one at a time over several rebuilds.
								break;
							}
						}
					}
				}
				for (int j = 0; j < this.AllTLIDrawObjects.Count; j++)
				{
					PLTeleporterLocationDrawObject plteleporterLocationDrawObject2 = this.AllTLIDrawObjects[j];
					if (plteleporterLocationDrawObject2.MyTLI != null)
					{
						for (int k = 0; k < plteleporterLocationDrawObject2.MyTLI.AllTTIs.Length; k++)
						{
							PLTeleportationTargetInstance plteleportationTargetInstance = plteleporterLocationDrawObject2.MyTLI.AllTTIs[k];
							// A target needs to be unlocked and the hub ship must be outside warp;
							// break adds at most one new target per location per rebuild.
							if (plteleportationTargetInstance != null && !this.DoesTLIDrawObjectHaveTTIDrawObject(plteleporterLocationDrawObject2, plteleportationTargetInstance) && plteleportationTargetInstance.Unlocked && (this.MyScreenHubBase.OptionalShipInfo == null || !this.MyScreenHubBase.OptionalShipInfo.InWarp))
							{
								PLTeleporterTargetDrawObject plteleporterTargetDrawObject = new PLTeleporterTargetDrawObject();
								plteleporterTargetDrawObject.MyTTI = plteleportationTargetInstance;
								plteleporterTargetDrawObject.LocationDrawObject = plteleporterLocationDrawObject2;
								plteleporterTargetDrawObject.RootPanel = base.CreateBlankPanel("RootPanel_TeleporationTarget", Vector3.zero, new Vector2(512f, 512f), this.ClippingPanel.transform, UIWidget.Pivot.Center);
								plteleporterTargetDrawObject.BGSprite = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(-180f, 25f), new Vector2(400f, 80f), this.UI_DarkGrey, plteleporterTargetDrawObject.RootPanel.transform, UIWidget.Pivot.TopLeft);
								this.AllStylizedElements.Add(plteleporterTargetDrawObject.BGSprite);
								plteleporterTargetDrawObject.NameLabel = base.CreateLabel("---", new Vector3(-160f, 0f), 15, this.UI_White, plteleporterTargetDrawObject.RootPanel.transform, UIWidget.Pivot.Left);
								plteleporterTargetDrawObject.DistLabel = base.CreateLabel("---", new Vector3(-160f, -20f), 13, this.UI_White, plteleporterTargetDrawObject.RootPanel.transform, UIWidget.Pivot.Left);
								plteleporterTargetDrawObject.SelectButton = base.CreateButtonEditable("Target_Select_Btn", "Select", new Vector3(45f, 15f), new Vector2(160f, 60f), this.UI_White, out plteleporterTargetDrawObject.SelectButtonLabel, plteleporterTargetDrawObject.RootPanel.transform, UIWidget.Pivot.TopLeft);
								plteleporterLocationDrawObject2.AllChildTargets.Add(plteleporterTargetDrawObject);
								break;
							}
						}
					}
				}
			}
		}
		// Layout state: num is the running vertical cursor, num2 is the x of the current page, and
		// num3 is the index of the location row being processed.
		this.AllLocationDrawObjectsToRemove.Clear();
		this.AllTargetDrawObjectsToRemove.Clear();
		float num = -100f;
		float num2 = 0f;
		int num3 = 0;
		for (int l = 0; l < this.AllTLIDrawObjects.Count; l++)
		{
			PLTeleporterLocationDrawObject plteleporterLocationDrawObject3 = this.AllTLIDrawObjects[l];
			if (plteleporterLocationDrawObject3 != null && plteleporterLocationDrawObject3.MyTLI != null && plteleporterLocationDrawObject3.RootPanel != null && this.AllTLIs != null && this.AllTLIs.Contains(plteleporterLocationDrawObject3.MyTLI))
			{
				// A new page starts only before a location, once the cursor reaches 100. With one
				// target each, the first location sits at y 160 with its target at 105, and the
				// second at 0 with its target at -55. The cursor is then 220, so the third
				// location goes to x 512.
				if (num >= 100f)
				{
					num = -100f;
					num2 += 512f;
				}
				// Row y is 60 minus the cursor; each location adds 55, each target adds 90, and 15
				// more is added after each group.
				plteleporterLocationDrawObject3.RootPanel.transform.localPosition = new Vector3(num2, 60f - num);
				num += 55f;
				if (plteleporterLocationDrawObject3.MyTLI.MyShipInfo == null)
				{
					PLGlobal.SafeLabelSetText(plteleporterLocationDrawObject3.NameLabel, PLLocalize.Localize(plteleporterLocationDrawObject3.MyTLI.TeleporterLocationName, false));
				}
				if (plteleporterLocationDrawObject3.MyTLI.MyShipInfo != null)
				{
					// A ship name is set on first use; for the player's ship only, it is also
					// re-read on a 1 percent chance per call, so a changed name shows up
					// eventually.
					if (plteleporterLocationDrawObject3.NameLabel.text == "---" || (plteleporterLocationDrawObject3.MyTLI.MyShipInfo.GetIsPlayerShip() && UnityEngine.Random.value < 0.01f))
					{
						PLGlobal.SafeLabelSetText(plteleporterLocationDrawObject3.NameLabel, PLReadableStringManager.Instance.GetFormattedResultFromInputString(plteleporterLocationDrawObject3.MyTLI.MyShipInfo.ShipNameValue));
					}
					// TypeLabel_Init and TypeLabel_Blank record what the label holds, so its text
					// is rewritten only when it changes or on a 1 percent random refresh.
					if (!plteleporterLocationDrawObject3.TypeLabel_Init || plteleporterLocationDrawObject3.TypeLabel_Blank || UnityEngine.Random.value < 0.01f)
					{
						plteleporterLocationDrawObject3.TypeLabel_Init = true;
						plteleporterLocationDrawObject3.TypeLabel_Blank = false;
						PLGlobal.SafeLabelSetText(plteleporterLocationDrawObject3.TypeLabel, PLLocalize.Localize("SHIP", false));
					}
				}
				else if (!plteleporterLocationDrawObject3.TypeLabel_Init || !plteleporterLocationDrawObject3.TypeLabel_Blank || UnityEngine.Random.value < 0.01f)
				{
					plteleporterLocationDrawObject3.TypeLabel_Init = true;
					plteleporterLocationDrawObject3.TypeLabel_Blank = true;
					PLGlobal.SafeLabelSetText(plteleporterLocationDrawObject3.TypeLabel, "");
				}
				// An unusable location, and every target under it, is drawn in red.
				if (plteleporterLocationDrawObject3.MyTLI.ShouldBeUsable())
				{
					plteleporterLocationDrawObject3.NameLabel.color = this.UI_White;
					plteleporterLocationDrawObject3.BGSprite.color = this.UI_DarkGrey;
				}
				else
				{
					plteleporterLocationDrawObject3.NameLabel.color = this.UI_Red;
					plteleporterLocationDrawObject3.BGSprite.color = this.UI_DarkRed;
				}
				float num4 = 0f;
				for (int m = 0; m < plteleporterLocationDrawObject3.AllChildTargets.Count; m++)
				{
					PLTeleporterTargetDrawObject plteleporterTargetDrawObject2 = plteleporterLocationDrawObject3.AllChildTargets[m];
					if (plteleporterTargetDrawObject2 != null && plteleporterTargetDrawObject2.MyTTI != null && plteleporterTargetDrawObject2.RootPanel != null && plteleporterTargetDrawObject2.MyTTI.Unlocked && plteleporterTargetDrawObject2.LocationDrawObject != null && plteleporterTargetDrawObject2.LocationDrawObject.MyTLI != null)
					{
						plteleporterTargetDrawObject2.RootPanel.transform.localPosition = new Vector3(num2, 60f - num);
						// Target names are localized once and then refreshed on a 1 percent chance
						// per call.
						if (!plteleporterTargetDrawObject2.TargetNameLabel_Init || UnityEngine.Random.value < 0.01f)
						{
							plteleporterTargetDrawObject2.TargetNameLabel_Init = true;
							PLGlobal.SafeLabelSetText(plteleporterTargetDrawObject2.NameLabel, PLLocalize.Localize(plteleporterTargetDrawObject2.MyTTI.TeleporterTargetName, false));
						}
						if (plteleporterLocationDrawObject3.MyTLI.ShouldBeUsable())
						{
							plteleporterTargetDrawObject2.NameLabel.color = this.UI_White;
							plteleporterTargetDrawObject2.SelectButtonLabel.color = this.UI_White;
							plteleporterTargetDrawObject2.BGSprite.color = this.UI_DarkGrey;
						}
						else
						{
							plteleporterTargetDrawObject2.NameLabel.color = this.UI_Red;
							plteleporterTargetDrawObject2.SelectButtonLabel.color = this.UI_Red;
							plteleporterTargetDrawObject2.BGSprite.color = this.UI_DarkRed;
						}
						// Distance shows only when both the location and the hub are on ships; it
						// is measured from the hub ship's exterior to the target ship's sensor
						// position and multiplied by 5.
						if (plteleporterLocationDrawObject3.MyTLI.MyShipInfo != null && this.MyScreenHubBase.OptionalShipInfo != null)
						{
							Vector3 vector = this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position - plteleporterLocationDrawObject3.MyTLI.MyShipInfo.GetCurrentSensorPosition();
							float magnitude = vector.magnitude;
							num4 += magnitude;
							// Above 2000 units the label shows km with one decimal, so 3000 units
							// gives 3000 x 0.001 x 5 = 15.0 km; 400 units gives 2000 m.
							if (magnitude > 2000f)
							{
								PLGlobal.SafeLabelSetText(plteleporterTargetDrawObject2.DistLabel, this.cDist_KM.ToString(magnitude * 0.001f * 5f));
							}
							else
							{
								PLGlobal.SafeLabelSetText(plteleporterTargetDrawObject2.DistLabel, this.cDist_M.ToString(Mathf.RoundToInt(magnitude * 5f)));
							}
							plteleporterTargetDrawObject2.DistLabel_Blank = false;
							bool flag;
							// Marked blocked when the target ship has an active quantum shield and
							// is neither the hub's ship nor the player's ship.
							if (plteleporterLocationDrawObject3.MyTLI.MyShipInfo.IsQuantumShieldActive && plteleporterLocationDrawObject3.MyTLI.MyShipInfo != this.MyScreenHubBase.OptionalShipInfo && !plteleporterLocationDrawObject3.MyTLI.MyShipInfo.GetIsPlayerShip())
							{
								flag = true;
							}
							else
							{
								flag = false;
							}
							// The button text is rewritten only on first use, when the blocked
							// state changes, or on a 1 percent chance.
							if (!plteleporterTargetDrawObject2.DisplayedSelectedBtn_Init || flag != plteleporterTargetDrawObject2.DisplayedSelectedBtn_Blocked || UnityEngine.Random.value < 0.01f)
							{
								plteleporterTargetDrawObject2.DisplayedSelectedBtn_Init = true;
								plteleporterTargetDrawObject2.DisplayedSelectedBtn_Blocked = flag;
								if (flag)
								{
									// The square-bracket tags are NGUI colour markup wrapped
									// around the localized word.
									PLGlobal.SafeLabelSetText(plteleporterTargetDrawObject2.SelectButtonLabel, "[FF0000]" + PLLocalize.Localize("BLOCKED", false) + "[-]");
								}
								else
								{
									PLGlobal.SafeLabelSetText(plteleporterTargetDrawObject2.SelectButtonLabel, PLLocalize.Localize("Select", false));
								}
							}
						}
						else
						{
							num4 += num;
							if (!plteleporterTargetDrawObject2.DistLabel_Blank)
							{
								plteleporterTargetDrawObject2.DistLabel_Blank = true;
								PLGlobal.SafeLabelSetText(plteleporterTargetDrawObject2.DistLabel, "");
							}
						}
						num += 90f;
					}
					else
					{
						// Locked targets, or targets with missing references, are queued and
						// destroyed after the loop, since the child list can't change while it is
						// being iterated.
						this.AllTargetDrawObjectsToRemove.Add(plteleporterTargetDrawObject2);
					}
				}
				// The sort key is num3, the row's position in AllTLIDrawObjects during this pass;
				// rows queued for removal still advance it.
				plteleporterLocationDrawObject3.TotalDistOfAllTTIs_ForSorting = (float)num3 * 1f;
				num += 15f;
			}
			else
			{
				// Rows whose location has left AllTLIs, or that have missing references, are
				// queued for removal.
				this.AllLocationDrawObjectsToRemove.Add(plteleporterLocationDrawObject3);
			}
			num3++;
		}
		// maxX is the x of the last page used; Update reads it for the page count and the scroll
		// limits.
		this.maxX = num2;
		// Each queued target is removed from the first location that holds it, and then its panel
		// is destroyed.
		foreach (PLTeleporterTargetDrawObject plteleporterTargetDrawObject3 in this.AllTargetDrawObjectsToRemove)
		{
			if (plteleporterTargetDrawObject3 != null)
			{
				foreach (PLTeleporterLocationDrawObject plteleporterLocationDrawObject4 in this.AllTLIDrawObjects)
				{
					if (plteleporterLocationDrawObject4.AllChildTargets.Contains(plteleporterTargetDrawObject3))
					{
						plteleporterLocationDrawObject4.AllChildTargets.Remove(plteleporterTargetDrawObject3);
						break;
					}
				}
				if (plteleporterTargetDrawObject3.RootPanel != null)
				{
					UnityEngine.Object.Destroy(plteleporterTargetDrawObject3.RootPanel.gameObject);
				}
			}
		}
		// Removing a location destroys its own panel and all its target panels, then drops it from
		// AllTLIDrawObjects.
		foreach (PLTeleporterLocationDrawObject plteleporterLocationDrawObject5 in this.AllLocationDrawObjectsToRemove)
		{
			if (plteleporterLocationDrawObject5 != null)
			{
				foreach (PLTeleporterTargetDrawObject plteleporterTargetDrawObject4 in plteleporterLocationDrawObject5.AllChildTargets)
				{
					if (plteleporterTargetDrawObject4 != null && plteleporterTargetDrawObject4.RootPanel != null)
					{
						UnityEngine.Object.Destroy(plteleporterTargetDrawObject4.RootPanel.gameObject);
					}
				}
				if (plteleporterLocationDrawObject5.RootPanel != null)
				{
					UnityEngine.Object.Destroy(plteleporterLocationDrawObject5.RootPanel.gameObject);
				}
				this.AllTLIDrawObjects.Remove(plteleporterLocationDrawObject5);
			}
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		// The hover sound plays only when the hovered widget changes, not on every hover call.
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			PLMusic.PostEvent("play_ship_generic_internal_computer_ui_hover", base.gameObject);
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		// Only the widget recorded as hovered clears the record and hides the mini tooltip.
		if (inButton == this.LastHoverButton)
		{
			this.LastHoverButton = null;
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}

	/// <summary>
	/// Row draw objects, one per location shown; each holds its target draw objects in
	/// AllChildTargets.
	/// </summary>
	private List<PLTeleporterLocationDrawObject> AllTLIDrawObjects = new List<PLTeleporterLocationDrawObject>();

	/// <summary>
	/// Location instances from the latest rebuild; LoadingScreenExecute searches this list, and the
	/// layout pass drops rows whose location is not in it.
	/// </summary>
	private List<PLTeleportationLocationInstance> AllTLIs = new List<PLTeleportationLocationInstance>();

	/// <summary>
	/// Scratch lists cleared and refilled by each layout pass.
	/// </summary>
	private List<PLTeleporterLocationDrawObject> AllLocationDrawObjectsToRemove = new List<PLTeleporterLocationDrawObject>();

	private List<PLTeleporterTargetDrawObject> AllTargetDrawObjectsToRemove = new List<PLTeleporterTargetDrawObject>();

	/// <summary>
	/// Cached formatters for the distance label in kilometres and in metres.
	/// </summary>
	private PLCachedFormatString<float> cDist_KM = new PLCachedFormatString<float>("{0:F1} km");

	private PLCachedFormatString<int> cDist_M = new PLCachedFormatString<int>("{0} m");
}
