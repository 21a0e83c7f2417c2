/*
 * Runs the ship's warp drive screen, which has a jump-computer panel (a jump button and one charge
 * bar per stage), an emergency blind-jump panel, and a red overlay that replaces both while a
 * combat target onboard blocks the drive. SetupUI builds the widgets into fields, and Update
 * refreshes them every frame from MyScreenHubBase.OptionalShipInfo. Label text is rewritten only
 * when a cached "LastDisplayed" value differs from the ship's current value. Button clicks and bot
 * decisions move the charge stage (cold start to prepping, prepping and paused toggling, ready to
 * active) and send the request to the master client by RPC. The per-stage arrays allocated in
 * Start are indexed by SetupUI and Update, so they must exist before either runs.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLWarpDriveScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		base.ScreenID = 3;
		// All four arrays share the NumWarpChargeStages length. The three name assignments below
		// need at least three stages, and any stage beyond index 2 keeps a null name.
		this.ChargeStage_Label = new UILabel[PLGlobal.NumWarpChargeStages];
		this.ChargeStage_Bar = new UISprite[PLGlobal.NumWarpChargeStages];
		this.ChargeStage_BarMask = new UIPanel[PLGlobal.NumWarpChargeStages];
		this.ChargeStage_Name = new string[PLGlobal.NumWarpChargeStages];
		this.ChargeStage_Name[0] = PLLocalize.Localize("Jump Calculation", false);
		this.ChargeStage_Name[1] = PLLocalize.Localize("Warp Drive Charge", false);
		this.ChargeStage_Name[2] = PLLocalize.Localize("Finalize Jump Data", false);
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		// The two 512x256 panels are placed 256 apart on y, so they split the screen into two
		// halves of equal size.
		this.JumpComputerPanel = base.CreatePanel(PLLocalize.Localize("Jump Computer", false), new Vector3(0f, 0f, 0f), new Vector2(512f, 256f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.WarpDrivePanel = base.CreatePanel(PLLocalize.Localize("Emergency Blind Jump", false), new Vector3(0f, 256f, 0f), new Vector2(512f, 256f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		float num = 420f;
		float height = 60f;
		// Centres the 420-wide button in the 512-wide panel: 256 - 210 = 46, so the button spans x
		// 46 to 466.
		float num2 = 256f - num * 0.5f;
		// Besides returning the sprite and its labels, CreateJumpButton stores its clipping panel
		// in m_JumpButtonMask, which Update uses to show the total charge.
		this.m_JumpButton = this.CreateJumpButton("Jump", PLLocalize.Localize("Initiate Jump Prep", false), new Vector3(num2, -50f, 0f), new Vector2(num, height), Color.white, out this.m_JumpButtonLabelTop, out this.m_JumpButtonLabel, out this.m_JumpButtonInterior, this.JumpComputerPanel.cachedTransform, UIWidget.Pivot.TopLeft);
		float num3 = 220f;
		float num4 = 40f;
		// Stage rows are spaced 40 apart. Each label is left-aligned with the jump button, and
		// each bar is right-aligned with it at x = 46 + 420 - 220 = 246. For stage 2, the label
		// sits at y -215 and the bar at y -200.
		for (int i = 0; i < PLGlobal.NumWarpChargeStages; i++)
		{
			this.ChargeStage_Label[i] = base.CreateLabel("Label", new Vector3(num2, -135f - num4 * (float)i, 0f), 13, Color.white, this.JumpComputerPanel.cachedTransform, UIWidget.Pivot.Left);
			// The bar's clipping panel is returned through the out argument into
			// ChargeStage_BarMask, and Update shifts it to show that stage's level.
			this.ChargeStage_Bar[i] = base.CreateHorizontalBar(new Vector3(num2 + num - num3, -120f - num4 * (float)i, 0f), new Vector2(num3, 30f), 0.5f, Color.blue, this.JumpComputerPanel.cachedTransform, out this.ChargeStage_BarMask[i], this.UI_White);
		}
		this.BlindJumpBtn = base.CreateButtonEditable("BlindJump", PLLocalize.Localize("Perform Blind Jump", false), new Vector3(80f, -125f), new Vector2(360f, 110f), Color.red, out this.BlindJumpBtnLabel, this.WarpDrivePanel.transform, UIWidget.Pivot.TopLeft);
		this.BlindJumpBtnLabel.fontSize = 170;
		this.BlindJumpWarning = base.CreateLabel("", new Vector3(256f, -80f), 14, Color.red, this.WarpDrivePanel.cachedTransform, UIWidget.Pivot.Center);
		this.BlindJumpWarning.width = 1500;
		// Overlay with no parent panel. Update shows it only while BlockingCombatTargetOnboard is
		// set, and hides the jump computer and blind-jump panels while it shows.
		this.m_BlockingTargetOnboardPanel = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "button", new Vector3(0f, 128f), new Vector2(512f, 256f), this.UI_Red, null, UIWidget.Pivot.TopLeft);
		this.m_BlockingTargetOnboardPanelTitle = base.CreateLabel(PLLocalize.Localize("Warp Drive Unavailable", false), new Vector3(256f, -80f, 0f), 19, this.UI_White, this.m_BlockingTargetOnboardPanel.transform, UIWidget.Pivot.Center);
		this.m_BlockingTargetOnboardPanelWarning = base.CreateLabel(PLLocalize.Localize("Something is preventing the warp drive from responding!", false), new Vector3(256f, -160f, 0f), 16, this.UI_White, this.m_BlockingTargetOnboardPanel.transform, UIWidget.Pivot.Center);
		this.m_BlockingTargetOnboardPanelWarning.width = 1800;
	}

	public override bool UIIsSetup()
	{
		// JumpComputerPanel is the first field SetupUI assigns, so a non-null value marks the UI
		// as built.
		return this.JumpComputerPanel != null;
	}

	public override void Update()
	{
		base.Update();
		// Nothing is refreshed while the root panel is missing or the local player is elsewhere,
		// so cached labels can be stale until the next visible frame, when the change checks catch
		// up.
		if (this.MyRootPanel == null)
		{
			return;
		}
		if (!base.LocalPlayerInSameLocation())
		{
			return;
		}
		base.UpdatePanelToTargetRootPanelColor(this.JumpComputerPanel);
		base.UpdatePanelToTargetRootPanelColor(this.WarpDrivePanel);
		// The blind-jump panel needs every one of these: no blocking target, a stage other than
		// active, at least one fuel capsule, not in warp, and not abandoned.
		PLGlobal.SafeGameObjectSetActive(this.WarpDrivePanel.gameObject, !this.MyScreenHubBase.OptionalShipInfo.BlockingCombatTargetOnboard && this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage != EWarpChargeStage.E_WCS_ACTIVE && this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules > 0 && !this.MyScreenHubBase.OptionalShipInfo.InWarp && !this.MyScreenHubBase.OptionalShipInfo.Abandoned);
		// The jump computer and the blocking overlay use opposite conditions, so exactly one of
		// them is active.
		PLGlobal.SafeGameObjectSetActive(this.JumpComputerPanel.gameObject, !this.MyScreenHubBase.OptionalShipInfo.BlockingCombatTargetOnboard);
		PLGlobal.SafeGameObjectSetActive(this.m_BlockingTargetOnboardPanel.gameObject, this.MyScreenHubBase.OptionalShipInfo.BlockingCombatTargetOnboard);
		if (this.MyScreenHubBase.OptionalShipInfo.BlockingCombatTargetOnboard)
		{
			// Time.time % 1 is a one-second sawtooth from 0 to 1, so the target colour sweeps from
			// red to white and then snaps back. For example, at Time.time 12.25 it is a quarter of
			// the way to white. Easing at deltaTime*2 softens the snap.
			Color b = Color.Lerp(this.UI_Red, this.UI_White, Time.time % 1f);
			this.m_BlockingTargetOnboardPanelTitle.color = Color.Lerp(this.m_BlockingTargetOnboardPanelTitle.color, b, Time.deltaTime * 2f);
		}
		// Blind-jump label mode: 0 means unavailable, 1 means unlocked, 2 means locked. The
		// unavailable checks are tested first, so they win even when the blind jump is unlocked.
		int num = -1;
		bool flag = false;
		// Being in a sector whose indication is UNSEEN_MS makes the blind jump unavailable, just
		// as a blocking target, a warp-disable virus or a warp-disable beacon does.
		if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.UNSEEN_MS)
		{
			flag = true;
		}
		// The beacon stat is summed, and any value above 0.5 counts as warp disabled.
		// CanActivateWarpDrive and OnButtonClick use the same threshold with "< 0.5".
		if (flag || this.MyScreenHubBase.OptionalShipInfo.BlockingCombatTargetOnboard || this.MyScreenHubBase.OptionalShipInfo.HasVirusOfType(EVirusType.WARP_DISABLE) || PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_DISABLE, this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip()) > 0.5f)
		{
			num = 0;
		}
		else if (this.MyScreenHubBase.OptionalShipInfo.BlindJumpUnlocked)
		{
			num = 1;
		}
		else
		{
			num = 2;
		}
		// The -1 start value never matches a mode from 0 to 2, so the first Update always writes
		// the text. After that, the label, colour and sprite change only when the mode changes.
		if (num != this.LastDisplayedBlindJumpLabelMode)
		{
			this.LastDisplayedBlindJumpLabelMode = num;
			switch (num)
			{
			case 0:
				this.BlindJumpBtnLabel.text = PLLocalize.Localize("ERROR", false);
				this.BlindJumpBtnLabel.color = Color.black;
				this.BlindJumpWarning.text = PLLocalize.Localize("ERROR: Blind Jump Unavailable!", false);
				this.BlindJumpBtn.spriteName = "button_fill";
				break;
			case 1:
				this.BlindJumpBtnLabel.text = PLLocalize.Localize("BLIND JUMP", false);
				this.BlindJumpBtnLabel.color = Color.black;
				this.BlindJumpWarning.text = PLLocalize.Localize("EXTREME DANGER: Blind Jumps can cause ship destruction", false);
				this.BlindJumpBtn.spriteName = "button_fill";
				break;
			case 2:
				this.BlindJumpBtn.spriteName = "button";
				this.BlindJumpBtnLabel.color = Color.red;
				// Only a local player whose class ID is 0 sees the unlock prompt. This matches
				// OnButtonClick, which sends UnlockBlindJump only for that class.
				if (PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0)
				{
					this.BlindJumpBtnLabel.text = PLLocalize.Localize("SYSTEM LOCKED", false);
				}
				else
				{
					this.BlindJumpBtnLabel.text = PLLocalize.Localize("CLICK TO UNLOCK", false);
				}
				this.BlindJumpWarning.text = PLLocalize.Localize("This system is locked until the Captain unlocks it", false);
				break;
			}
		}
		// Fill for the total charge: clipOffset x = (p - 1) * mask width. At p = 1 the offset is
		// 0. At p = 0.25 with the 420-wide mask it is -315, which leaves a quarter of the fill
		// inside the clip window.
		float warpChargePercentTotal = this.MyScreenHubBase.OptionalShipInfo.GetWarpChargePercentTotal();
		this.m_JumpButtonMask.clipOffset = new Vector2((warpChargePercentTotal - 1f) * this.m_JumpButtonMask.width, 0f);
		// Dirty check: a change in stage, warp target or fuel count rebuilds the jump-button
		// label.
		bool flag2 = this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage != this.LastDisplayedWarpChargeState;
		flag2 |= (this.MyScreenHubBase.OptionalShipInfo.WarpTargetID != this.LastDisplayedWarpTargetID);
		flag2 |= (this.LastDisplayedWarpNumFuelCapsules != this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules);
		if (this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage == EWarpChargeStage.E_WCS_ACTIVE)
		{
			// The timer string is compared, and later cached, only while the stage is active. This
			// is the only stage whose label shows it, and it lets the countdown refresh the label.
			flag2 |= (this.MyScreenHubBase.OptionalShipInfo.GetWarpTimerString() != this.LastDisplayedWarpTimerString);
		}
		if (flag2)
		{
			this.LastDisplayedWarpChargeState = this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage;
			this.LastDisplayedWarpTargetID = this.MyScreenHubBase.OptionalShipInfo.WarpTargetID;
			this.LastDisplayedWarpNumFuelCapsules = this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules;
			if (this.LastDisplayedWarpChargeState == EWarpChargeStage.E_WCS_ACTIVE)
			{
				this.LastDisplayedWarpTimerString = this.MyScreenHubBase.OptionalShipInfo.GetWarpTimerString();
			}
			switch (this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage)
			{
			case EWarpChargeStage.E_WCS_COLD_START:
				this.TargetAlpha_WarpPanel = 0.3f;
				this.m_JumpButtonLabel.text = PLLocalize.Localize("Initiate Jump Prep", false);
				// The same text goes on the label under the button sprite and on the label inside
				// the clipping mask, so it reads the same over both the filled part and the empty
				// part.
				this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				break;
			case EWarpChargeStage.E_WCS_PREPPING:
				this.TargetAlpha_WarpPanel = 1f;
				this.m_JumpButtonLabel.text = PLLocalize.Localize("Charging Warp Drive", false);
				this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				break;
			case EWarpChargeStage.E_WCS_PAUSED:
				this.TargetAlpha_WarpPanel = 0.75f;
				this.m_JumpButtonLabel.text = PLLocalize.Localize("Jump Prep Paused", false);
				this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				break;
			case EWarpChargeStage.E_WCS_READY:
				this.TargetAlpha_WarpPanel = 0.3f;
				// For a ready stage the checks run in this order: not the player ship, no fuel,
				// target chosen, warp-disable beacon, and otherwise a prompt to align to a target.
				if (!this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip())
				{
					this.m_JumpButtonLabel.text = PLLocalize.Localize("Not Responding", false);
					this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				}
				else if (this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules < 1)
				{
					this.m_JumpButtonLabel.text = PLLocalize.Localize("No Fuel!", false);
					this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				}
				else if (this.MyScreenHubBase.OptionalShipInfo.WarpTargetID != -1)
				{
					// If no sector matches the target ID, the label falls back to showing the raw
					// ID number.
					PLSectorInfo sectorWithID = PLServer.GetSectorWithID(this.MyScreenHubBase.OptionalShipInfo.WarpTargetID);
					if (sectorWithID != null)
					{
						if (sectorWithID.VisualIndication == ESectorVisualIndication.COMET)
						{
							this.m_JumpButtonLabel.text = PLLocalize.Localize("Jump to Comet", false);
							this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
						}
						else
						{
							this.m_JumpButtonLabel.text = PLLocalize.Localize("Jump to ", false) + sectorWithID.Name;
							this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
						}
					}
					else
					{
						this.m_JumpButtonLabel.text = PLLocalize.Localize("Jump to ", false) + this.MyScreenHubBase.OptionalShipInfo.WarpTargetID.ToString();
						this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
					}
				}
				else if (PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_DISABLE, this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip()) > 0.5f)
				{
					this.m_JumpButtonLabel.text = PLLocalize.Localize("Not Responding", false);
					this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				}
				else
				{
					this.m_JumpButtonLabel.text = PLLocalize.Localize("Align Ship To Target", false);
					this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				}
				break;
			case EWarpChargeStage.E_WCS_ACTIVE:
				this.TargetAlpha_WarpPanel = 0.3f;
				// Offers "Skip Warp" only on the master client once all players have loaded, more
				// than 8000 ms of estimated server time after the player ship began its warp, and
				// when the target sector is neither TOPSEC nor LCWBATTLE. These are the same
				// conditions under which JumpBtnClick calls WarpSkipButtonClicked.
				if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PhotonNetwork.isMasterClient && PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded() && PLEncounterManager.Instance.PlayerShip != null && Mathf.Abs(PLServer.Instance.GetEstimatedServerMs() - PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime) > 8000 && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.TOPSEC && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.LCWBATTLE)
				{
					this.m_JumpButtonLabel.text = PLLocalize.Localize("Skip Warp", false) + " (" + this.LastDisplayedWarpTimerString + ")";
					this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				}
				else
				{
					this.m_JumpButtonLabel.text = PLLocalize.Localize("Jump In Progress", false) + " (" + this.LastDisplayedWarpTimerString + ")";
					this.m_JumpButtonLabelTop.text = this.m_JumpButtonLabel.text;
				}
				break;
			}
		}
		// Stage labels and bars are set every frame, outside the dirty check. Each mask offset is
		// (level - 1) * width, so a level of 0.5 on a 220-wide bar gives -110.
		for (int i = 0; i < PLGlobal.NumWarpChargeStages; i++)
		{
			this.ChargeStage_Label[i].text = this.ChargeStage_Name[i];
			this.ChargeStage_BarMask[i].clipOffset = new Vector2((this.MyScreenHubBase.OptionalShipInfo.WarpChargeState_Levels[i] - 1f) * this.ChargeStage_BarMask[i].width, 0f);
		}
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		// Buttons are told apart by GameObject name. "Jump" is the jump button, and any other name
		// is handled as the blind-jump button.
		string name = inButton.name;
		if (name == "Jump")
		{
			this.JumpBtnClick();
		}
		else if (this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip())
		{
			// A blind jump needs the system unlocked, no warp-disable virus and the beacon stat
			// below 0.5. Otherwise the click becomes an unlock request.
			if (this.MyScreenHubBase.OptionalShipInfo.BlindJumpUnlocked && !this.MyScreenHubBase.OptionalShipInfo.HasVirusOfType(EVirusType.WARP_DISABLE) && PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_DISABLE, this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip()) < 0.5f)
			{
				if (PLNetworkManager.Instance.LocalPlayer != null)
				{
					// Every client gets a ship-log line naming the player, then the master client
					// receives the actual jump request with the ship ID and player ID. Neither is
					// sent without a local player.
					PLServer.Instance.photonView.RPC("ClientAddToShipLog_OneString", PhotonTargets.All, new object[]
					{
						"JMP",
						"[STR0] has initiated a blind jump!",
						Color.white,
						PLNetworkManager.Instance.LocalPlayer.GetPlayerName(false)
					});
					PLServer.Instance.photonView.RpcSecure("AttemptBlindJump", PhotonTargets.MasterClient, true, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
					});
				}
			}
			else if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				PLServer.Instance.photonView.RpcSecure("UnlockBlindJump", PhotonTargets.MasterClient, true, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID
				});
			}
		}
	}

	private void JumpBtnClick()
	{
		// Clicks on a non-player ship, or while a blocking target is onboard, change nothing.
		if (this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip() && !this.MyScreenHubBase.OptionalShipInfo.BlockingCombatTargetOnboard)
		{
			// flag marks whether a stage request must be sent, and warpChargeStage holds the
			// requested stage. Ready becomes active only if CanActivateWarpDrive passes. The
			// active case requests no stage change and may only trigger a warp skip.
			bool flag = false;
			EWarpChargeStage warpChargeStage = EWarpChargeStage.E_WCS_COLD_START;
			switch (this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage)
			{
			case EWarpChargeStage.E_WCS_COLD_START:
				warpChargeStage = EWarpChargeStage.E_WCS_PREPPING;
				flag = true;
				break;
			case EWarpChargeStage.E_WCS_PREPPING:
				warpChargeStage = EWarpChargeStage.E_WCS_PAUSED;
				flag = true;
				break;
			case EWarpChargeStage.E_WCS_PAUSED:
				warpChargeStage = EWarpChargeStage.E_WCS_PREPPING;
				flag = true;
				break;
			case EWarpChargeStage.E_WCS_READY:
				if (this.CanActivateWarpDrive())
				{
					flag = true;
					this.ActivateWarpDrive();
					warpChargeStage = EWarpChargeStage.E_WCS_ACTIVE;
				}
				break;
			case EWarpChargeStage.E_WCS_ACTIVE:
				if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PhotonNetwork.isMasterClient && PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded() && PLEncounterManager.Instance.PlayerShip != null && Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime)) > 8000f && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.TOPSEC && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.LCWBATTLE)
				{
					PLInGameUI.Instance.WarpSkipButtonClicked();
				}
				break;
			}
			if (flag)
			{
				// Non-master clients set the new stage locally before queueing the request. On the
				// master client the stage is left to the NetworkToggleWarpCharge RPC.
				if (!PhotonNetwork.isMasterClient)
				{
					this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage = warpChargeStage;
				}
				PLServer.Instance.QueueRPC("NetworkToggleWarpCharge", PhotonTargets.MasterClient, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID,
					(int)warpChargeStage
				});
			}
		}
	}

	public override bool SuitableForClass(int inClassID)
	{
		return inClassID == 4;
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		base.OptimizeForBot(inBot);
		// Bot control runs only on the master client, with ship info present, outside warp, and
		// when the bot has an active sub-priority. That sub-priority's TypeData is read as the
		// displayed priority kind.
		if (PhotonNetwork.isMasterClient && this.MyScreenHubBase.OptionalShipInfo != null && !this.MyScreenHubBase.OptionalShipInfo.InWarp && inBot.PlayerOwner.ActiveSubPriority != null)
		{
			EAIPriorityListDisplayed eaipriorityListDisplayed = (EAIPriorityListDisplayed)inBot.PlayerOwner.ActiveSubPriority.TypeData;
			if (eaipriorityListDisplayed != EAIPriorityListDisplayed.ENG_CHARGE_WARP_DRIVE)
			{
				if (eaipriorityListDisplayed == EAIPriorityListDisplayed.ENG_JUMP_SHIP)
				{
					// A bot starts a jump at most once every 30 seconds of Time.time, and only
					// from the ready stage when CanActivateWarpDrive passes.
					if (Time.time - this.LastBotStartJumpTime > 30f && this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage == EWarpChargeStage.E_WCS_READY && this.CanActivateWarpDrive())
					{
						// For the player ship, the bot requests activation and sets the stage to
						// active directly, since this runs on the master client. Other ships that
						// are not sector commanders warp out immediately through Ship_WarpOutNow.
						if (this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip())
						{
							this.LastBotStartJumpTime = Time.time;
							this.ActivateWarpDrive();
							this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage = EWarpChargeStage.E_WCS_ACTIVE;
							// The push-button animation RPC goes out at most once every 5 seconds
							// per pawn, using the pawn's LastAnimRPCTime.
							if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
							{
								inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
								inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, Array.Empty<object>());
							}
						}
						else if (!this.MyScreenHubBase.OptionalShipInfo.IsSectorCommander)
						{
							this.LastBotStartJumpTime = Time.time;
							this.MyScreenHubBase.OptionalShipInfo.Ship_WarpOutNow();
						}
					}
				}
			}
			else if (Time.time - this.LastStartChargeWarpDriveTime > 15f && this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage == EWarpChargeStage.E_WCS_COLD_START)
			{
				this.LastStartChargeWarpDriveTime = Time.time;
				this.MyScreenHubBase.OptionalShipInfo.WarpChargeStage = EWarpChargeStage.E_WCS_PREPPING;
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, Array.Empty<object>());
				}
				if (inBot.PlayerOwner.TeamID == 0 && inBot.PlayerOwner.GetPriorityLevel(8) > 1)
				{
					PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
					{
						"Charging the warp drive!",
						inBot.PlayerOwner.GetPlayerID()
					});
				}
			}
		}
	}

	/// <summary>
	/// Asks the master client to activate the drive for the ship's current target, sending ship ID,
	/// target ID and player ID. With no local player nothing is sent, yet both callers still set
	/// the stage to active.
	/// </summary>
	private void ActivateWarpDrive()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			PLServer.Instance.photonView.RPC("CPEI_HandleActivateWarpDrive", PhotonTargets.MasterClient, new object[]
			{
				this.MyScreenHubBase.OptionalShipInfo.ShipID,
				this.MyScreenHubBase.OptionalShipInfo.WarpTargetID,
				PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
			});
		}
	}

	/// <summary>
	/// The player ship also needs a chosen target (WarpTargetID not -1). Every ship needs at least
	/// one fuel capsule and a warp-disable beacon stat below 0.5.
	/// </summary>
	private bool CanActivateWarpDrive()
	{
		if (this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip())
		{
			return this.MyScreenHubBase.OptionalShipInfo.WarpTargetID != -1 && this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules > 0 && PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_DISABLE, this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip()) < 0.5f;
		}
		return this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules > 0 && PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_DISABLE, this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip()) < 0.5f;
	}

	/// <summary>
	/// The hover colour and tooltip are reapplied on every hover call. The hover sound plays on all
	/// cloned screens only when the hovered button differs from LastHoverButton.
	/// </summary>
	public override void OnButtonHover(UIWidget inButton)
	{
		string name = inButton.name;
		if (name == "Jump")
		{
			inButton.color = Color.blue;
			PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Toggle warp drive charging. Once charging is complete, press to initiate a warp jump", false), true, false);
		}
		else
		{
			inButton.color = Color.red;
			PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Blind Jump: Jumps the ship immediately without proper navigation. Can result in ship destruction", false), true, false);
		}
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		string name = inButton.name;
		if (name == "Jump")
		{
			inButton.color = Color.white;
		}
		else
		{
			// After the mouse leaves, the blind-jump button rests gray when unlocked and white
			// when locked.
			inButton.color = (this.MyScreenHubBase.OptionalShipInfo.BlindJumpUnlocked ? Color.gray : Color.white);
		}
		// The tooltip is hidden, and the hover tracking cleared, only when leaving the button that
		// last set it.
		if (inButton == this.LastHoverButton)
		{
			PLInGameUI.HidePersistantMiniTooltip();
			this.LastHoverButton = null;
		}
	}

	/// <summary>
	/// Builds a button sprite holding a clipping panel, a blue fill sprite inside that panel, and
	/// two copies of the label, one on the sprite and one in the panel. It writes the panel into
	/// m_JumpButtonMask, so a second call replaces the mask that Update drives.
	/// </summary>
	protected UISprite CreateJumpButton(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, Color inColor, out UILabel outLabelTop, out UILabel outLabel, out UISprite outInteriorBar, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
	{
		UISprite uisprite = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", inPosition, inSize, inColor, inParent, inPivot);
		UIPanel uipanel = base.CreateClippingPanel("BarMask", Vector3.zero, inSize, uisprite.cachedTransform, inPivot);
		UISprite uisprite2 = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", Vector3.zero, inSize, Color.blue, uipanel.cachedTransform, inPivot);
		uisprite.name = inButtonName;
		UILabel uilabel = base.CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f), 18, inColor, uisprite.cachedTransform, UIWidget.Pivot.Center);
		UILabel uilabel2 = base.CreateLabel(inButtonText, Vector3.zero, 18, inColor, uipanel.cachedTransform, UIWidget.Pivot.Center);
		// Only the outer sprite is added to the base screen's stylized-element and button lists.
		// The fill and labels are not.
		this.AllStylizedElements.Add(uisprite);
		this.AllButtons.Add(uisprite);
		// With a TopLeft pivot, the panel sits at the button's centre and the fill is moved back
		// by half the size. For 420x60 the panel is at (210, -30) and the fill at (-210, 30),
		// which puts the fill's corner on the button's corner.
		uisprite2.cachedTransform.localPosition = new Vector3(-inSize.x * 0.5f, inSize.y * 0.5f, 0f);
		uipanel.cachedTransform.localPosition = new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f);
		outLabel = uilabel;
		outLabelTop = uilabel2;
		outInteriorBar = uisprite2;
		this.m_JumpButtonMask = uipanel;
		return uisprite;
	}

	private UISprite WarpDrivePanel;

	private UISprite JumpComputerPanel;

	private UISprite m_JumpButton;

	/// <summary>
	/// Clipping panel around the jump button's fill. Update moves its clipOffset to show the total
	/// charge.
	/// </summary>
	private UIPanel m_JumpButtonMask;

	private UISprite m_JumpButtonInterior;

	private UILabel m_JumpButtonLabel;

	/// <summary>
	/// Copy of the jump label inside the clipping mask. It always receives the same text as
	/// m_JumpButtonLabel.
	/// </summary>
	private UILabel m_JumpButtonLabelTop;

	private UISprite m_BlockingTargetOnboardPanel;

	private UILabel m_BlockingTargetOnboardPanelTitle;

	private UILabel m_BlockingTargetOnboardPanelWarning;

	private UILabel[] ChargeStage_Label;

	private UISprite[] ChargeStage_Bar;

	private UIPanel[] ChargeStage_BarMask;

	/// <summary>
	/// Localized stage titles from Start. Update copies them to ChargeStage_Label every frame.
	/// </summary>
	private string[] ChargeStage_Name;

	/// <summary>
	/// Time.time stamp used by OptimizeForBot to space bot charge starts at least 15 seconds apart.
	/// </summary>
	private float LastStartChargeWarpDriveTime;

	/// <summary>
	/// Time.time stamp used by OptimizeForBot to space bot jump attempts at least 30 seconds apart.
	/// </summary>
	private float LastBotStartJumpTime;

	private UISprite BlindJumpBtn;

	private UILabel BlindJumpBtnLabel;

	private UILabel BlindJumpWarning;

	private EWarpChargeStage LastDisplayedWarpChargeState;

	/// <summary>
	/// Timer text cached only while the stage is active. The active-stage label is built from this
	/// cached value.
	/// </summary>
	private string LastDisplayedWarpTimerString;

	private float TargetAlpha_WarpPanel = 0.4f;

	private float LastEditWarpDriveRatioTime = float.MinValue;

	/// <summary>
	/// -1 forces the first blind-jump label write, because modes run from 0 to 2.
	/// </summary>
	private int LastDisplayedBlindJumpLabelMode = -1;

	/// <summary>
	/// Warp target ID last shown on the jump label. It is compared every frame to detect a
	/// retarget.
	/// </summary>
	private int LastDisplayedWarpTargetID = -1;

	/// <summary>
	/// Starts at -1 so a first non-negative capsule count is seen as a change.
	/// </summary>
	private int LastDisplayedWarpNumFuelCapsules = -1;
}
