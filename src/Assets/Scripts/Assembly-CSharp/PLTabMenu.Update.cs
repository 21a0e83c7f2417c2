/*
 * Drives the player tab menu once per frame. It reads input to open, close and switch tabs and to
 * toggle the expanded ship-component view, then eases the grids, menu root, background and nav
 * buttons toward targets chosen from that state. It also refreshes crew credits, allowance,
 * inventory weight, container, connection and frame-rate readouts, and fills the player info slots
 * from a sorted crew list. All easing uses unscaled time, so the menu keeps animating when the
 * time scale is zero. OpenStarmap is a separate entry point that closes the menu and shows
 * whichever map fits the current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
	private void Update()
	{
		// Runs before the validity check below, so fragments are drawn even on frames where the
		// menu is forced shut.
		this.DrawFragments();
		// With no server, local player or local pawn the menu cannot stay open, so it is closed
		// and the tab key is ignored for this frame.
		if (PLServer.Instance == null || PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.MyLocalPawn == null)
		{
			this.TabMenuActive = false;
		}
		else if (PLInput.Instance != null && ((PLInputBase)PLInput.Instance).GetButtonUp(PLInputBase.EInputActionName.tab_menu))
		{
			// Opening or closing always leaves the expanded component view, and the component
			// displays are refreshed before the state flips.
			this.ExpandedComponentView = false;
			this.UpdateSCDs();
			TabMenuActive = !TabMenuActive;
			if (TabMenuActive)
			{
				this.CurrentTabIndex = 0;
				PLMusic.PostEvent("play_sx_playermenu_open", base.gameObject);
			}
			else
			{
				PLMusic.PostEvent("play_sx_playermenu_close", base.gameObject);
			}
		}


		// Only runs while the canvas is not yet in world space; after the switch it renders
		// through the first local pawn camera, and OnToggleTabMenu is called once to sync with the
		// new mode.
		if (this.MyCanvas.renderMode != RenderMode.WorldSpace)
		{
			this.MyCanvas.renderMode = RenderMode.WorldSpace;
			this.MyCanvasScaler.dynamicPixelsPerUnit = 1.7f;
			this.MyCanvas.worldCamera = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0];
			this.OnToggleTabMenu();
		}

		// While the academy exists, tabs 0 and 1 are not reachable: either index is moved to tab 2
		// on the same frame.
		if (this.TabMenuActive && PLAcademy.Instance != null)
		{
			if (this.CurrentTabIndex == 0)
			{
				this.CurrentTabIndex = 2;
			}
			if (this.CurrentTabIndex == 1)
			{
				this.CurrentTabIndex = 2;
			}
		}

		// labelInStarmapMode caches which label is shown, so the text is localized only when the
		// abyss map appears or disappears, not every frame.
		if (this.Crew_StarmapButton_Label != null)
		{
			if (PLAbyssShipInfo.Instance != null)
			{
				if (this.labelInStarmapMode)
				{
					this.Crew_StarmapButton_Label.text = PLLocalize.Localize("Map", false);
					this.labelInStarmapMode = false;
				}
			}
			else if (!this.labelInStarmapMode)
			{
				this.Crew_StarmapButton_Label.text = PLLocalize.Localize("Starmap", false);
				this.labelInStarmapMode = true;
			}
		}

		// The navigate-map button needs the menu to be open, but the secondary tab button works
		// even when it is closed and opens it straight on tab 1.
		if ((this.TabMenuActive && PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.navigate_map)) || PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.tab_menu_secondary))
		{
			// The expanded view toggles only if either of the two timers is above 0.2 seconds.
			if (this.TimeSinceNONExpandedComponentView > 0.2f || this.TimeSinceExpandedComponentView > 0.2f)
			{
				this.TabMenuActive = true;
				this.CurrentTabIndex = 1;
				this.ExpandedComponentView = !this.ExpandedComponentView;
			}
		}
		// Exit backs out one level: on tab 1 with the expanded view up it only collapses the view;
		// otherwise it closes the menu.
		if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.exit_input))
		{
			if (this.ExpandedComponentView && this.m_CurrentTabIndex == 1)
			{
				this.ExpandedComponentView = false;
			}
			else
			{
				this.TabMenuActive = false;
			}
		}

		this.UpdateOrderGrid();

		// The cached flag makes this run once per change; turning the expanded view off sends all
		// five grids back to the default position, while turning it on leaves their targets as
		// they are.
		if (this.cachedExpandedComponentView != this.ExpandedComponentView)
		{
			this.cachedExpandedComponentView = this.ExpandedComponentView;
			if (!this.ExpandedComponentView)
			{
				this.ShipComponentsGrid_Basics_TargetLocalPosition = this.DefaultShipCompGridLocalPosition;
				this.ShipComponentsGrid_Computer_TargetLocalPosition = this.DefaultShipCompGridLocalPosition;
				this.ShipComponentsGrid_Weapons_TargetLocalPosition = this.DefaultShipCompGridLocalPosition;
				this.ShipComponentsGrid_Cargo_TargetLocalPosition = this.DefaultShipCompGridLocalPosition;
				this.ShipComponentsGrid_Thrusters_TargetLocalPosition = this.DefaultShipCompGridLocalPosition;
			}
		}

		// The expanded view eases more slowly; at 60 fps each grid moves 7/60 (about 12%) of the
		// remaining distance per frame normally, and 4/60 (about 7%) when expanded.
		float gridLerpSpeed = 7f;
		if (this.ExpandedComponentView)
		{
			gridLerpSpeed = 4f;
		}

		ShipComponentsGrid_Basics.localPosition = Vector3.Lerp(ShipComponentsGrid_Basics.localPosition, ShipComponentsGrid_Basics_TargetLocalPosition, Mathf.Clamp01(gridLerpSpeed * Time.unscaledDeltaTime));
		ShipComponentsGrid_Weapons.localPosition = Vector3.Lerp(ShipComponentsGrid_Weapons.localPosition, ShipComponentsGrid_Weapons_TargetLocalPosition, Mathf.Clamp01(gridLerpSpeed * Time.unscaledDeltaTime));
		ShipComponentsGrid_Computer.localPosition = Vector3.Lerp(ShipComponentsGrid_Computer.localPosition, ShipComponentsGrid_Computer_TargetLocalPosition, Mathf.Clamp01(gridLerpSpeed * Time.unscaledDeltaTime));
		ShipComponentsGrid_Thrusters.localPosition = Vector3.Lerp(ShipComponentsGrid_Thrusters.localPosition, ShipComponentsGrid_Thrusters_TargetLocalPosition, Mathf.Clamp01(gridLerpSpeed * Time.unscaledDeltaTime));
		ShipComponentsGrid_Cargo.localPosition = Vector3.Lerp(ShipComponentsGrid_Cargo.localPosition, ShipComponentsGrid_Cargo_TargetLocalPosition, Mathf.Clamp01(gridLerpSpeed * Time.unscaledDeltaTime));

		// The message fades as 1 minus the fourth power of elapsed seconds times 0.25: after 2 s
		// alpha is 1 - 0.5^4 = 0.9375, and at 4 s or later it is 0.
		this.TimedMsgBG.color = PLInGameUI.FromAlpha(this.TimedMsgBG.color, 1f - Mathf.Pow(Mathf.Clamp01((Time.unscaledTime - this.m_LastTimedErrorMsgEditTime) * 0.25f), 4f));
		this.TimedMsgText.color = PLInGameUI.FromAlpha(this.TimedMsgText.color, this.TimedMsgBG.color.a);
		this.TimedMsgText.text = this.m_TimedErrorMsg;

		// Set when any player on team 0 is a bot; only then can the AI priorities button appear.
		bool hasCrewBot = false;
		if (PLServer.Instance != null)
		{
			foreach (PLPlayer crewPlayer in PLServer.Instance.AllPlayers)
			{
				if (crewPlayer != null && crewPlayer.IsBot && crewPlayer.TeamID == 0)
				{
					hasCrewBot = true;
				}
			}
		}
		// Shown only with a crew bot present and either the master client on an internal build or
		// a local player whose class ID is 0.
		PLGlobal.SafeGameObjectSetActive(this.AIPrioritiesBtn.gameObject, hasCrewBot && ((PhotonNetwork.isMasterClient && PLNetworkManager.Instance.IsInternalBuild) || (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)));
		PLGlobal.SafeGameObjectSetActive(this.CaptainCrewBtn.gameObject, PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0);
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			this.AutoShipTargetingToggle.SetIsOnWithoutNotify(PLEncounterManager.Instance.PlayerShip.AutoTarget);
		}
		if (PLServer.Instance != null && this.TabMenuActive)
		{
			// SetObjs_CheckForDifference reports whether the credit values changed, so the
			// allowance string is rebuilt only when they do.
			this.cCrew_AllowanceText.Format = "{0} Cr <color=#777777>/ {1} Cr</color>";
			if (this.cCrew_AllowanceText.SetObjs_CheckForDifference(PLServer.Instance.CurrentCrewCreditsAvailableToCrew, PLServer.Instance.CurrentCrewCredits))
			{
				this.Crew_AllowanceText.text = this.cCrew_AllowanceText.ToString();
			}
			this.Crew_AllowanceControlsRoot.SetActive(PLServer.Instance.CrewPurchaseLimitsEnabled);
			// One-time sync each time the menu opens: the toggle takes the server value first, so
			// the comparison below does not see a difference and does not send an RPC for it.
			if (!this.AllowanceToggle_IsSetup)
			{
				this.AllowanceToggle_IsSetup = true;
				this.Crew_EnableAllowance.isOn = PLServer.Instance.CrewPurchaseLimitsEnabled;
				this.UpdateCrewPermissionsLabel();
			}
			// A mismatch means the toggle was changed locally. Class ID 0 pushes the new value to
			// all clients by RPC; anyone else has the toggle snapped back to the server value.
			if (this.Crew_EnableAllowance.isOn != PLServer.Instance.CrewPurchaseLimitsEnabled)
			{
				if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
				{
					PLServer.Instance.photonView.RPC("Captain_SetCrewAllowanceEnabled", PhotonTargets.All, new object[]
					{
						this.Crew_EnableAllowance.isOn
					});
				}
				else
				{
					this.Crew_EnableAllowance.isOn = PLServer.Instance.CrewPurchaseLimitsEnabled;
				}
				this.UpdateCrewPermissionsLabel();
			}
			this.Crew_AllowanceControlsRoot.SetActive(PLServer.Instance.CrewPurchaseLimitsEnabled);
		}
		else
		{
			// Clearing the flag while closed or serverless makes the next opening resync the
			// toggle from the server.
			this.AllowanceToggle_IsSetup = false;
		}
		if (this.TargetPlayerInventory != null && this.TargetPlayerInventory.MyInventory != null && this.TabMenuActive)
		{
			float currentWeight = this.TargetPlayerInventory.MyInventory.GetCurrentWeight();
			this.MyInvWeight.text = this.cMyInvWeight.ToString(currentWeight, this.TargetPlayerInventory.MyInventory.WeightCapacity, PLLocalize.Localize("WEIGHT", false));
			// Weight turns red only when strictly above capacity; exactly at capacity stays white.
			if (currentWeight > this.TargetPlayerInventory.MyInventory.WeightCapacity)
			{
				this.MyInvWeight.color = Color.red;
			}
			else
			{
				this.MyInvWeight.color = Color.white;
			}
			// The local player gets a fixed localized title, while others get their readable name
			// plus a localized possessive suffix.
			if (this.TargetPlayerInventory == PLNetworkManager.Instance.LocalPlayer)
			{
				this.MyInvName.text = PLLocalize.Localize("My Inventory", false);
			}
			else
			{
				this.MyInvName.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.TargetPlayerInventory.GetPlayerName(false)) + PLLocalize.Localize("'s Inventory", false);
			}
		}
		// The container menu stays active and is updated every frame while a container is
		// targeted, and is hidden once when the target is cleared.
		if (this.TargetContainer != null)
		{
			this.ContainerMenu.SetActive(true);
			this.UpdateContainerMenu();
		}
		else if (this.ContainerMenu.activeSelf)
		{
			this.ContainerMenu.SetActive(false);
		}
		for (int i = 0; i < this.GlitchStatic.Length; i++)
		{
			Image image = this.GlitchStatic[i];
			// Alpha is 0.01 plus a random flicker of up to 0.3 that decays to zero 1/6 second
			// after the last tab change. For example, 0.1 s after a change the decay factor is 1 -
			// 0.6 = 0.4.
			float staticAlpha = 0.01f + 0.3f * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * Mathf.Clamp01(1f - (Time.unscaledTime - this.LastTabIndexChangeTime) * 6f);
			image.color = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), staticAlpha);
			// Each static strip drifts vertically by a random amount per frame; leaving the band
			// between -500 and 500 wraps it to the opposite side at 400 or -400.
			image.transform.localPosition -= new Vector3(0f, Time.unscaledDeltaTime * UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(-1f, 1f) * 8500f, 0f);
			if (image.transform.localPosition.y < -500f)
			{
				image.transform.localPosition = new Vector3(0f, 400f, 0f);
			}
			if (image.transform.localPosition.y > 500f)
			{
				image.transform.localPosition = new Vector3(0f, -400f, 0f);
			}
		}
		Color classColor = Color.green;
		if (PLServer.Instance != null)
		{
			this.Crew_CreditsCount.text = this.cCrew_CreditsCount.ToString(PLServer.Instance.CurrentCrewCredits);
			this.Crew_CrewLevel.text = this.cCrew_CrewLevel.ToString(PLServer.Instance.CurrentCrewLevel);
			this.Crew_CrewXP.text = this.cCrew_CrewXP.ToString(PLServer.Instance.CurrentCrewXP, PLServer.Instance.CurrentCrewLevel + 1);
			this.Crew_Chaos.text = this.cCrew_Chaos.ToString((float)PLServer.Instance.ChaosLevel);
			// ClassColors is indexed by class ID, so the unassigned value -1 is excluded and the
			// default green is kept for it.
			if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != -1)
			{
				classColor = PLGlobal.Instance.ClassColors[PLNetworkManager.Instance.LocalPlayer.GetClassID()];
				this.BGTexture.color = Color.Lerp(new Color(0f, 0f, 0f, 0.8f), classColor, 0.08f);
				this.BGOutline.color = classColor;
			}
			Quaternion targetRotation = Quaternion.identity;
			// The background tilts -5 degrees about the vertical axis while the menu is open, not
			// expanded, and showing crew info or tab 1, 2 or 3. Otherwise it eases back to no
			// rotation.
			if (this.TabMenuActive && !this.ExpandedComponentView && (this.Crew_Info.gameObject.activeSelf || this.CurrentTabIndex == 1 || this.CurrentTabIndex == 2 || this.CurrentTabIndex == 3))
			{
				targetRotation = Quaternion.Euler(0f, -5f, 0f);
			}
			this.BGTexture.transform.localRotation = Quaternion.Lerp(this.BGTexture.transform.localRotation, targetRotation, Time.unscaledDeltaTime * 3f);
		}
		this.m_FrameCounter++;
		// Counts frames over windows just over a second long, so m_CurrentFPS holds the last
		// window's frame count.
		if (Time.unscaledTime - this.m_LastFPSCheckTime > 1f)
		{
			this.m_LastFPSCheckTime = Time.unscaledTime;
			this.m_CurrentFPS = this.m_FrameCounter;
			this.m_FrameCounter = 0;
		}
		// The bottom-bar readouts refresh at most about once per second rather than every frame.
		if (Time.unscaledTime - this.LastBottomTabMenuCrewUpdate > 1f)
		{
			this.LastBottomTabMenuCrewUpdate = Time.unscaledTime;
			this.Crew_FPS.text = this.m_CurrentFPS.ToString("0") + " fps";
			// Game info is shown only in an online room, never in offline mode.
			PLGlobal.SafeGameObjectSetActive(this.Crew_GameInfo.gameObject, PhotonNetwork.room != null && PhotonNetwork.networkingPeer != null && !PhotonNetwork.offlineMode);
			if (this.Crew_GameInfo.gameObject.activeSelf)
			{
				// When ShouldUpdateOthers returns false, the shown RTT comes from the ship
				// control's timing; otherwise Photon's round-trip time is shown.
				if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyShipControl != null && !PLEncounterManager.Instance.PlayerShip.MyShipControl.ShouldUpdateOthers())
				{
					this.Crew_GameInfo.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(PhotonNetwork.room.name) + "  (RTT: " + PLEncounterManager.Instance.PlayerShip.MyShipControl.GetLastMsFromServerDiffTime() + " ms)";
				}
				else
				{
					this.Crew_GameInfo.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(PhotonNetwork.room.name) + "  (RTT: " + PhotonNetwork.networkingPeer.RoundTripTime + " ms)";
				}
			}
			// Random.Range(0, 5) on ints returns 0 to 4, so the connection text changes on about
			// one in five of the one-second refreshes.
			if (UnityEngine.Random.Range(0, 5) == 0)
			{
				if (PLNetworkManager.Instance.Instability < 0.1f)
				{
					// The percentage is clamped instability times 91, rounded; for example, 0.15
					// gives 13.65, shown as 14% under the Stable label.
					this.Crew_ConnectionInfo.text = "<color=green>Good Connection (" + Mathf.RoundToInt(Mathf.Clamp01(PLNetworkManager.Instance.Instability) * 91f) + "% PL)</color>";
				}
				else if (PLNetworkManager.Instance.Instability < 0.2f)
				{
					this.Crew_ConnectionInfo.text = "<color=green>Stable Connection (" + Mathf.RoundToInt(Mathf.Clamp01(PLNetworkManager.Instance.Instability) * 91f) + "% PL)</color>";
				}
				else if (PLNetworkManager.Instance.Instability < 0.3f)
				{
					this.Crew_ConnectionInfo.text = "<color=yellow>Mixed Connection (" + Mathf.RoundToInt(Mathf.Clamp01(PLNetworkManager.Instance.Instability) * 91f) + "% PL)</color>";
				}
				else
				{
					this.Crew_ConnectionInfo.text = "<color=red>Unstable Connection (" + Mathf.RoundToInt(Mathf.Clamp01(PLNetworkManager.Instance.Instability) * 91f) + "% PL)</color>";
				}
			}
		}
		if (this.TabMenuActive)
		{
			// Left and right wrap around: going left from tab 0 lands on the last tab, and going
			// right from the last tab lands on tab 0.
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.shift_menu_left))
			{
				this.CurrentTabIndex--;
				if (this.CurrentTabIndex < 0)
				{
					this.CurrentTabIndex = this.TabObjects.Length - 1;
				}
			}
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.shift_menu_right))
			{
				this.CurrentTabIndex++;
				if (this.CurrentTabIndex >= this.TabObjects.Length)
				{
					this.CurrentTabIndex = 0;
				}
			}
		}
		// Outside XR the open menu takes an FOV-based offset and eases to no rotation, and the
		// closed menu tips 15 degrees about the x axis. In XR the menu root is pinned at zero
		// position and rotation.
		if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			if (this.TabMenuActive)
			{
				this.TabMenuRoot.transform.localPosition = this.OffsetForCameraFOV();
				this.TabMenuRoot.transform.localRotation = Quaternion.Slerp(this.TabMenuRoot.transform.localRotation, Quaternion.identity, Mathf.Clamp01(Time.unscaledDeltaTime * 4f));
			}
			else
			{
				this.TabMenuRoot.transform.localRotation = Quaternion.Slerp(this.TabMenuRoot.transform.localRotation, Quaternion.AngleAxis(15f, new Vector3(1f, 0f, 0f)), Mathf.Clamp01(Time.unscaledDeltaTime * 4f));
			}
		}
		else
		{
			this.TabMenuRoot.transform.localPosition = Vector3.zero;
			this.TabMenuRoot.transform.localRotation = Quaternion.identity;
		}
		if (this.ExpandedComponentView && this.m_CurrentTabIndex == 1)
		{
			// Expanded scale depends on aspect ratio. At 1920x1080 it is 1920/(1080*2.3) = 0.773,
			// times 1.2 = 0.928, so the target scale is 0.8 * 0.928 = 0.742.
			float expandedScale = Mathf.Clamp01(((float)Screen.width / ((float)Screen.height * 2.3f)) * 1.2f);
			this.TabMenuRoot.transform.localScale = Vector3.one * Mathf.Lerp(this.TabMenuRoot.transform.localScale.x, 0.8f * expandedScale, Mathf.Clamp01(7f * Time.unscaledDeltaTime));
			this.ExpandedComponentsViewBG.color = Color.Lerp(this.ExpandedComponentsViewBG.color, Color.black * 0.95f, Mathf.Clamp01(7f * Time.unscaledDeltaTime));
		}
		else
		{
			// Normal scale is width/(height*1.2), capped at 1.33; at 1920x1080 that is 1.48, so
			// the cap of 1.33 applies.
			float normalScale = Mathf.Clamp((float)Screen.width / ((float)Screen.height * 1.2f), 0f, 1.33f);
			this.TabMenuRoot.transform.localScale = Vector3.one * Mathf.Lerp(this.TabMenuRoot.transform.localScale.x, normalScale, Mathf.Clamp01(7f * Time.unscaledDeltaTime));
			this.ExpandedComponentsViewBG.color = Color.Lerp(this.ExpandedComponentsViewBG.color, Color.black * 0f, Mathf.Clamp01(7f * Time.unscaledDeltaTime));
		}
		// The backdrop image is enabled only while its faded alpha is above zero.
		this.ExpandedComponentsViewBG.enabled = (this.ExpandedComponentsViewBG.color.a > 0f);
		this.UpdateSCDs();
		this.UpdatePIDs();
		this.UpdateTDs();
		this.UpdateMDs();
		this.UpdatePDs();
		if (this.TabMenuActive)
		{
			if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.Crew_CrewFactionBG)
			{
				PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Crew Faction", false), PLLocalize.Localize("The faction that you currently aligned to and will recieve missions / support from", false), false, 0f, false, true);
			}
			if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.Crew_ShipRegistrationBG)
			{
				PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Ship Registration", false), PLLocalize.Localize("How other ships will see your crew (when not revealed)", false), false, 0f, false, true);
			}
			if (PLStandaloneInputModule.Instance.GameObjectUnderPointer() == this.Crew_CrewRepBG)
			{
				PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Crew Reputation", false), PLLocalize.Localize("How other ships will see your crew (when revealed)", false), false, 0f, false, true);
			}
			// Tooltip requests for a hovered ship component are made only on tab 1. The mouse y is
			// flipped with Screen.height - y before it is passed on.
			if (this.m_CurrentTabIndex == 1 && this.HoverSCD != null && this.HoverSCD.Component != null)
			{
				Vector3 updatedMousePosition = PLStandaloneInputModule.Instance.GetUpdatedMousePosition(false);
				PLTooltip.AddRequest(new PLTooltipRequest(this.HoverSCD.Component, new Vector2(updatedMousePosition.x, (float)Screen.height - updatedMousePosition.y), -1));
			}
		}
		int index = 0;
		// index runs alongside j and advances even for null entries, so NavButtons, NavButtonsBG
		// and NavButtonsText stay matched to TabObjects by position.
		for (int j = 0; j < this.TabObjects.Length; j++)
		{
			RectTransform rectTransform = this.TabObjects[j];
			if (rectTransform != null)
			{
				Color tabColor = Color.grey * 0.5f;
				if (index == this.CurrentTabIndex)
				{
					tabColor = classColor;
				}
				// The color block is rebuilt only on the first frame or when the wanted colors
				// differ from those already set. A tab change always triggers it, so active and
				// inactive tab objects switch here too.
				if (tabColor != this.NavButtons[index].colors.normalColor || this.firstFrameTabs || classColor != this.NavButtons[index].colors.highlightedColor)
				{
					ColorBlock colors = default(ColorBlock);
					colors.highlightedColor = classColor;
					colors.selectedColor = classColor;
					colors.pressedColor = Color.white;
					colors.colorMultiplier = 1f;
					if (index == this.CurrentTabIndex)
					{
						if (!rectTransform.gameObject.activeSelf)
						{
							rectTransform.gameObject.SetActive(true);
						}
						colors.normalColor = tabColor;
						this.NavButtonsBG[index].color = classColor;
						this.NavButtonsText[index].color = Color.black;
					}
					else
					{
						if (rectTransform.gameObject.activeSelf)
						{
							rectTransform.gameObject.SetActive(false);
						}
						colors.normalColor = tabColor;
						this.NavButtonsBG[index].color = Color.black * 0f;
						this.NavButtonsText[index].color = Color.white;
					}
					this.NavButtons[index].colors = colors;
				}
				this.NavButtonsText[index].transform.localScale = Vector3.Lerp(this.NavButtonsText[index].transform.localScale, Vector3.one, Mathf.Clamp01(4f * Time.unscaledDeltaTime));
			}
			index++;
		}
		this.firstFrameTabs = false;
		if (PLServer.Instance != null)
		{
			List<PLPlayer> crewPlayers = new List<PLPlayer>();
			for (int k = 0; k < PLServer.Instance.AllPlayers.Count; k++)
			{
				PLPlayer player = PLServer.Instance.AllPlayers[k];
				if (player != null && player.TeamID == 0)
				{
					crewPlayers.Add(player);
				}
			}
			// Players with class ID -1 sort as 6 plus their player ID, which puts them after any
			// class ID below 6; unassigned player 3, for example, sorts as 9.
			crewPlayers.Sort((PLPlayer p1, PLPlayer p2) =>
			{
				int firstOrder = p1.GetClassID();
				int secondOrder = p2.GetClassID();
				if (firstOrder == -1)
				{
					firstOrder = 6 + p1.GetPlayerID();
				}
				if (secondOrder == -1)
				{
					secondOrder = 6 + p2.GetPlayerID();
				}
				return firstOrder.CompareTo(secondOrder);
			});
			index = 0;
			for (int l = 0; l < this.PlayerInfoDisplays.Length; l++)
			{
				PLOverviewPlayerInfoDisplay playerInfoDisplay = this.PlayerInfoDisplays[l];
				PLPlayer displayPlayer = null;
				// Slots beyond the crew count get a null player and class -1, which clears them.
				if (crewPlayers.Count > index)
				{
					displayPlayer = crewPlayers[index];
				}
				if (displayPlayer != null)
				{
					playerInfoDisplay.ClassID = displayPlayer.GetClassID();
				}
				else
				{
					playerInfoDisplay.ClassID = -1;
				}
				playerInfoDisplay.MyPlayer = displayPlayer;
				index++;
			}
		}
		// The background object's active state follows m_TabMenuActive and is set only when it
		// differs.
		if (this.BGTexture.gameObject.activeSelf != this.m_TabMenuActive)
		{
			this.BGTexture.gameObject.SetActive(this.m_TabMenuActive);
		}
	}

	/// <summary>
	/// Closes the tab menu and opens the starmap, or the abyss ship map on screen when abyss ship
	/// info exists.
	/// </summary>
	public void OpenStarmap()
	{
		if(PLAbyssShipInfo.Instance == null)
		{
			PLTabMenu.Instance.TabMenuActive = false;
			PLStarmap.Instance.IsActive = true;
		}
		else
		{
			PLTabMenu.Instance.TabMenuActive = false;
			PLAbyssShipInfo.Instance.Map.ShowOnScreen = true;
		}
	}
}
