/*
 * Runs the engineer's reactor screen. It builds a temperature readout, a stability readout, an
 * overclock button and five editable power bars, then refreshes them each frame from the ship info
 * held by the screen hub. A player or a bot can change the power settings. Player input goes from
 * DoInput to UpdatePowerBars, and OnEditValue sends each new level to the master client as a
 * SetShipPowerLevel RPC while also applying it locally through PLReactor.SetPowerLevels.
 * OptimizeForBot derives the same settings from the bot owner's priority levels, waiting on edit
 * timestamps kept on the ship info. Update does nothing until SetupUI has created
 * TempBarValueLabel, and while the core must be ejected it shows a countdown panel instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLEngineerReactorScreen : PLUIScreen
{
	private List<PLPoweredShipComponent> AllPoweredShipComponents;

	protected UILabel m_ComponentPanelLabel;

	protected UISprite m_ComponentPanel;

	protected UITexture m_ComponentIcon;

	protected UIWidget m_MainComponentPanel;

	protected UISprite OCBtn;

	protected UILabel OCBtnLabel;

	protected UITexture OCBtnIcon;

	protected UILabel TempBarLabel;

	protected UILabel TempBarValueLabel;

	/// <summary>
	/// Second copy of TempBarValueLabel, reparented under TempBarMask in SetupUI; it gets the same
	/// text, color and alpha each frame.
	/// </summary>
	protected UILabel TempBarValueLabelInMask;

	protected UILabel TempBarValueLabel_Max;

	protected UILabel TempBarValueLabelInMask_Max;

	protected UILabel StabilityBarLabel;

	protected UILabel StabilityBarValueLabel;

	protected UISprite TempBar;

	protected UIWidget TempBarOuter;

	protected UIPanel TempBarMask;

	protected UILabel OutputBarLabel;

	protected UISprite OutputBar;

	/// <summary>
	/// Reactor shown this frame, reread in Update; null when none is fitted or the fitted one sits
	/// in a cargo slot.
	/// </summary>
	protected PLReactor MyReactor;

	/// <summary>
	/// Reactor whose name the title label last showed; Update rewrites the title only when this
	/// differs from MyReactor, or on a rare random frame.
	/// </summary>
	private PLReactor LastDisplayedReactor;

	protected UILabel TitleLabel;

	protected UIWidget MeltdownPanel;

	protected UILabel MeltdownLabel;

	/// <summary>
	/// Time.time of the last "Cooling off the reactor!" team message from this screen, used to
	/// allow at most one such message every 25 seconds.
	/// </summary>
	private float LastStartedReactorTempCooloffTime_MsgTime;

	protected override void Start()
	{
		base.Start();
		this.ScreenID = 1;
		this.UISelectSound = "play_sx_ui_ship_generic_meter";
	}

	public override bool SuitableForClass(int inClassID)
	{
		// Only class ID 4 may use this screen.
		return inClassID == 4;
	}

	/// <summary>
	/// When the bot leaves, turns overclock off and lowers the total usage cap so the reactor is
	/// left in a cooler state. Sending the negation of a status that is known to be true always
	/// sends false. The cap becomes min(current, 0.425) with cooling enabled or min(current, 0.35)
	/// without; for example 0.8 drops to 0.425, while 0.3 stays 0.3.
	/// </summary>
	public override void OptimizeForBot_OnLeave(PLBot inBot)
	{
		base.OptimizeForBot_OnLeave(inBot);
		if (this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive)
		{
			this.MyScreenHubBase.OptionalShipInfo.photonView.RPC("SetReactorOCStatus", PhotonTargets.All, new object[] { !this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive });
		}
		if (this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingEnabled)
		{
			this.m_EditableBar[4].MyLimit = Mathf.Min(this.m_EditableBar[4].MyLimit, 0.425f);
		}
		else
		{
			this.m_EditableBar[4].MyLimit = Mathf.Min(this.m_EditableBar[4].MyLimit, 0.35f);
		}
		// player is false, so no edit timestamp is recorded and the bot's own cooldowns are
		// unaffected.
		this.OnEditValue(this.m_EditableBar[4], false);
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		base.OptimizeForBot(inBot);
		// The final total usage limit is stepped(clamp01(totalUsageFactor)) multiplied by
		// stepped(1 - reactorSafetyFactor), so a higher safety factor means a lower limit.
		float reactorSafetyFactor = 1f;
		float totalUsageFactor = 1f;
		if (inBot != null && inBot.PlayerOwner != null)
		{
			int priorityLevel = inBot.PlayerOwner.GetPriorityLevel(13);
			// Priority 13 at zero disables the safety reduction entirely (factor 0).
			if (priorityLevel != 0)
			{
				float tempRatio = this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent / this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax;
				// Cool-off mode: temperature above 95% of max, or less than 10 s since cool-off
				// last started, and cooling must be enabled. The timestamp is only refreshed while
				// above 95%, so cool-off lasts 10 s past the moment the temperature drops back.
				if ((tempRatio > 0.95f || Time.time - inBot.LastStartedReactorTempCooloffTime < 10f) && this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingEnabled)
				{
					if (tempRatio > 0.95f)
					{
						inBot.LastStartedReactorTempCooloffTime = Time.time;
					}
					// A safety factor of 0.75 leaves at most a quarter of the total usage before
					// stepping.
					reactorSafetyFactor = 0.75f;
					// The team message needs priority 8 to be nonzero and at least 25 s since this
					// screen's last one.
					if (inBot.PlayerOwner.GetPriorityLevel(8) != 0 && Time.time - this.LastStartedReactorTempCooloffTime_MsgTime > 25f)
					{
						this.LastStartedReactorTempCooloffTime_MsgTime = Time.time;
						PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
						{
							"Cooling off the reactor!",
							inBot.PlayerOwner.GetPlayerID()
						});
					}
					// The pawn's LastAnimRPCTime limits the button-push animation to one every 5
					// s, shared by every push in this method.
					if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
					{
						inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
						inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
					}
				}
				else
				{
					// Scales with priority 13 and steeply with heat: priority 3 at 50% temperature
					// gives 0.6 × 0.5^3.5 ≈ 0.053, while at 90% it gives 0.6 × 0.69 ≈ 0.415.
					reactorSafetyFactor = (float)inBot.PlayerOwner.GetPriorityLevel(13) * 0.2f;
					reactorSafetyFactor *= Mathf.Pow(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent / this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax, 3.5f);
				}
			}
			else
			{
				reactorSafetyFactor = 0f;
			}
			// Priority 0 gives 1.1, clamped to 1 later; priority 5 gives 0.1.
			totalUsageFactor = 1.1f - (float)inBot.PlayerOwner.GetPriorityLevel(17) * 0.2f;
			// overclockRoll is a sawtooth that climbs from 0 to 1 every 20 s. With chance 0.6 the
			// bot wants overclock on while the roll is at or below 0.6, which is about the first
			// 12 s of each cycle.
			float overclockChance = (float)inBot.PlayerOwner.GetPriorityLevel(71) * 0.2f;
			float overclockRoll = Time.time * 0.05f % 1f;
			if (this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive)
			{
				// Both branches send the negation of the current status, so each one toggles.
				// Turning off waits 1 s since the last OC edit and turning on waits 5 s; the
				// player's button also stamps that time.
				if (overclockChance < overclockRoll && Time.time - this.MyScreenHubBase.OptionalShipInfo.LastOCStatusEditTime > 1f)
				{
					this.MyScreenHubBase.OptionalShipInfo.LastOCStatusEditTime = Time.time;
					this.MyScreenHubBase.OptionalShipInfo.photonView.RPC("SetReactorOCStatus", PhotonTargets.All, new object[] { !this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive });
				}
			}
			else if (overclockChance >= overclockRoll && Time.time - this.MyScreenHubBase.OptionalShipInfo.LastOCStatusEditTime > 5f)
			{
				this.MyScreenHubBase.OptionalShipInfo.LastOCStatusEditTime = Time.time;
				this.MyScreenHubBase.OptionalShipInfo.photonView.RPC("SetReactorOCStatus", PhotonTargets.All, new object[] { !this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive });
			}
		}
		// Example before stepping: a usage factor of 0.9 and a safety factor of 0.053 give 0.9 ×
		// 0.947.
		float totalPowerLimit = PLUIEditableReactorEditBar.ApplyStepping(Mathf.Clamp01(totalUsageFactor)) * PLUIEditableReactorEditBar.ApplyStepping(Mathf.Clamp(1f - reactorSafetyFactor, 0f, 1f));

		// Priorities 45, 46, 48 and 47, each scaled by 0.2, give the levels for system indices 3,
		// 0, 1 and 2 respectively.
		float shieldPowerLevel = inBot.PlayerOwner.GetPriorityLevel(45) * 0.2f;
		float weaponPowerLevel = inBot.PlayerOwner.GetPriorityLevel(46) * 0.2f;
		float sciencePowerLevel = inBot.PlayerOwner.GetPriorityLevel(48) * 0.2f;
		float engineeringPowerLevel = inBot.PlayerOwner.GetPriorityLevel(47) * 0.2f;
		// OnEditValue writes these timestamps only for player edits, so a manual change holds off
		// the bot for the matching cooldown.
		float shieldPowerTimestamp = this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevelEditTime[3];
		float weaponPowerTimestamp = this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevelEditTime[0];
		float sciencePowerTimestamp = this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevelEditTime[1];
		float engineeringPowerTimestamp = this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevelEditTime[2];
		float shieldPowerEditTimestamp = this.MyScreenHubBase.OptionalShipInfo.ReactorTotalPowerLimitEditTime;

		PLPriorityMetadata_Float shieldPowerSettingCooldownSeconds = inBot.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_Float>(EAIPriorityListDisplayed.ENG_WEAPONS_FACTOR);
		PLPriorityMetadata_Float weaponPowerSettingCooldownSeconds = inBot.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_Float>(EAIPriorityListDisplayed.ENG_ENGINEERING_FACTOR);
		PLPriorityMetadata_Float sciencePowerSettingCooldownSeconds = inBot.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_Float>(EAIPriorityListDisplayed.ENG_SCIENCE_FACTOR);
		PLPriorityMetadata_Float engineeringPowerSettingCooldownSeconds = inBot.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_Float>(EAIPriorityListDisplayed.ENG_SHIELDS_FACTOR);
		PLPriorityMetadata_Float shieldPowerEditCooldownSeconds = inBot.PlayerOwner.GetPriorityMetadata<PLPriorityMetadata_Float>(EAIPriorityListDisplayed.ENG_REACTOR_SAFETY);

		// A missing metadata entry falls back to a 5 s cooldown.
		float shieldPowerSettingCooldownValue = shieldPowerSettingCooldownSeconds != null ? shieldPowerSettingCooldownSeconds.Data : 5f;
		float weaponPowerSettingCooldownValue = weaponPowerSettingCooldownSeconds != null ? weaponPowerSettingCooldownSeconds.Data : 5f;
		float sciencePowerSettingCooldownValue = sciencePowerSettingCooldownSeconds != null ? sciencePowerSettingCooldownSeconds.Data : 5f;
		float engineeringPowerSettingCooldownValue = engineeringPowerSettingCooldownSeconds != null ? engineeringPowerSettingCooldownSeconds.Data : 5f;
		float shieldPowerEditCooldownValue = shieldPowerEditCooldownSeconds != null ? shieldPowerEditCooldownSeconds.Data : 5f;


		// This method does not update the timestamp itself, so once the cooldown has passed it
		// reapplies the level on every call. Each level goes to the server and is also applied to
		// local stats at once.
		if (Time.time - shieldPowerTimestamp > shieldPowerSettingCooldownValue)
		{
			PLServer.Instance.SetShipPowerLevel(this.MyScreenHubBase.OptionalShipInfo.ShipID, 3, shieldPowerLevel, false);
			PLReactor.SetPowerLevels(this.MyScreenHubBase.OptionalShipInfo.MyStats, 3, shieldPowerLevel);
			if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
			{
				inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
				inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
			}
		}
		if (Time.time - weaponPowerTimestamp > weaponPowerSettingCooldownValue)
		{
			PLServer.Instance.SetShipPowerLevel(this.MyScreenHubBase.OptionalShipInfo.ShipID, 0, weaponPowerLevel, false);
			PLReactor.SetPowerLevels(this.MyScreenHubBase.OptionalShipInfo.MyStats, 0, weaponPowerLevel);
			if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
			{
				inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
				inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
			}
		}
		if (Time.time - sciencePowerTimestamp > sciencePowerSettingCooldownValue)
		{
			PLServer.Instance.SetShipPowerLevel(this.MyScreenHubBase.OptionalShipInfo.ShipID, 1, sciencePowerLevel, false);
			PLReactor.SetPowerLevels(this.MyScreenHubBase.OptionalShipInfo.MyStats, 1, sciencePowerLevel);
			if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
			{
				inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
				inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
			}
		}
		if (Time.time - engineeringPowerTimestamp > engineeringPowerSettingCooldownValue)
		{
			PLServer.Instance.SetShipPowerLevel(this.MyScreenHubBase.OptionalShipInfo.ShipID, 2, engineeringPowerLevel, false);
			PLReactor.SetPowerLevels(this.MyScreenHubBase.OptionalShipInfo.MyStats, 2, engineeringPowerLevel);
			if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
			{
				inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
				inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
			}
		}
		// The total usage bar is rewritten only when the computed limit differs from the current
		// one; it then goes through OnEditValue as a non-player edit.
		if (Time.time - shieldPowerEditTimestamp > shieldPowerEditCooldownValue && this.m_EditableBar[4].MyLimit != totalPowerLimit)
		{
			this.m_EditableBar[4].MyLimit = totalPowerLimit;
			this.OnEditValue(this.m_EditableBar[4], false);
			if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
			{
				inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
				inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
			}
		}
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		if (this.m_ComponentPanel == null)
		{
			this.m_ComponentPanel = base.CreatePanelEditable("", Vector3.zero, this.ScreenSize, this.UI_White, out this.TitleLabel, null, UIWidget.Pivot.TopLeft);
			this.m_ComponentPanelLabel = base.CreateLabel("", new Vector3(this.ScreenSize.x * 0.5f, -22f, 0f), 16, Color.black, this.m_ComponentPanel.cachedTransform, UIWidget.Pivot.Center);
			this.m_ComponentPanelLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
			this.m_MainComponentPanel = base.CreateBlankPanel("MainComponentPanel", new Vector3(11f, -40f, 0f), new Vector2(491f, 250f), this.m_ComponentPanel.cachedTransform, UIWidget.Pivot.TopLeft);
		}
		if (this.m_MainComponentPanel != null)
		{
			this.TempBar = base.CreateHorizontalBar(new Vector3(150f, -20f, 0f), new Vector2(265f, 80f), 0.5f, Color.red, this.m_MainComponentPanel.cachedTransform, out this.TempBarMask, this.UI_White);
			// CreateHorizontalBar nests the sprite two levels below this widget, and its alpha
			// later drives every temperature and stability widget.
			this.TempBarOuter = this.TempBar.transform.parent.parent.GetComponent<UIWidget>();
			this.TempBarValueLabel = base.CreateLabel("000", new Vector3(205f, -50f, 0f), 28, Color.white, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.Left);
			this.TempBarValueLabelInMask = base.CreateLabel("000", new Vector3(205f, -50f, 0f), 28, Color.white, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.Left);
			// worldPositionStays is true, so the label keeps its on-screen position while it is
			// now clipped by the mask panel.
			this.TempBarValueLabelInMask.transform.SetParent(this.TempBarMask.cachedTransform, true);
			this.TempBarValueLabel_Max = base.CreateLabel("000", new Vector3(205f, -90f, 0f), 12, Color.grey, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.BottomLeft);
			this.TempBarValueLabelInMask_Max = base.CreateLabel("000", new Vector3(205f, -90f, 0f), 12, Color.grey, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.BottomLeft);
			this.TempBarValueLabelInMask_Max.transform.SetParent(this.TempBarMask.cachedTransform, true);
			this.StabilityBarLabel = base.CreateLabel("Stability", new Vector3(15f, -20f, 0f), 14, Color.white, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.TopLeft);
			this.StabilityBarValueLabel = base.CreateLabel("000", new Vector3(15f, -40f, 0f), 28, Color.white, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.TopLeft);
			this.OCBtn = base.CreateButtonEditable("OC", "", new Vector3(422.5f, -20f, 0f), new Vector2(60f, 80f), this.UI_White, out this.OCBtnLabel, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.TopLeft);
			this.OCBtnIcon = base.CreateTexture(Resources.Load("Icons/OverClock") as Texture2D, new Vector3(435f, -40f, 0f), new Vector2(40f, 40f), this.UI_White, this.m_MainComponentPanel.cachedTransform, UIWidget.Pivot.TopLeft);
			this.TempBarValueLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
			// Five bars are stacked 70 units apart: index 0 at y -120 and index 4 at y -400. Each
			// gets GetPowerRequest and GetPowerUsage as its value sources.
			for (int i = 0; i < 5; i++)
			{
				this.m_EditableBar[i] = this.CreateReactorEditableHorizontalBar(i, new Vector3(150f, (float)(-120 - 70 * i), 0f), new PLEngineerReactorScreen.GetPowerLevel(this.GetPowerRequest), new PLEngineerReactorScreen.GetPowerUsageLevel(this.GetPowerUsage), out this.m_EngineerLabels[i], Color.white, this.m_MainComponentPanel.cachedTransform);
			}
			// Created with no parent; Update keeps it at alpha 0 except while the core must be
			// ejected.
			this.MeltdownPanel = base.CreateBlankPanel("MeltdownPanel", Vector3.zero, new Vector3(512f, 512f), null, UIWidget.Pivot.TopLeft);
			UITexture meltdownBox = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3((float)(-231), 100f), new Vector2(462f, 250f), this.UI_White, this.MeltdownPanel.transform, UIWidget.Pivot.TopLeft);
			base.CreateLabel("EJECT THE REACTOR CORE!", new Vector3((float)meltdownBox.width * 0.5f, -50f), 18, Color.black, meltdownBox.transform, UIWidget.Pivot.Center);
			this.MeltdownLabel = base.CreateLabel("30.0 sec", new Vector3((float)meltdownBox.width * 0.5f, -150f), 38, Color.red, meltdownBox.transform, UIWidget.Pivot.Center);
			base.CreateLabel("UNTIL CORE IMPLOSION", new Vector3((float)meltdownBox.width * 0.5f, -200f), 20, Color.red, meltdownBox.transform, UIWidget.Pivot.Center);
		}
	}

	/// <summary>
	/// Reads the level type inID is actually drawing from the ship stats.
	/// </summary>
	public float GetPowerUsage(int inID)
	{
		return PLReactor.GetPowerLevelOfType(this.MyScreenHubBase.OptionalShipInfo.MyStats, inID);
	}

	/// <summary>
	/// IDs 0–3 index SystemPowerLevels; any other ID, including 4, returns the total power limit
	/// percent.
	/// </summary>
	public float GetPowerRequest(int inID)
	{
		if (inID < 4)
		{
			return this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevels[inID];
		}
		return this.MyScreenHubBase.OptionalShipInfo.ReactorTotalPowerLimitPercent;
	}

	/// <summary>
	/// These cached formatters produce the current temperature "n", the maximum "/n" and the
	/// stability "n%".
	/// </summary>
	private PLCachedFormatString<int> cTempBarValueLabel = new PLCachedFormatString<int>("{0}", int.MinValue);

	private PLCachedFormatString<int> cTempMaxBarValueLabel = new PLCachedFormatString<int>("/{0}", int.MinValue);

	private PLCachedFormatString<int> cStabilityBarValueLabel = new PLCachedFormatString<int>("{0}%", int.MinValue);

	private void UpdateCoreTempSection()
	{
		// Does nothing until SetupUI has created the bar.
		if (this.TempBarOuter != null)
		{
			if (this.MyReactor != null)
			{
				PLGlobal.SafeLabelSetText(this.TempBarValueLabel, cTempBarValueLabel.ToString(Mathf.RoundToInt(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent)));
				PLGlobal.SafeLabelSetText(this.TempBarValueLabelInMask, cTempBarValueLabel.ToString(Mathf.RoundToInt(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent)));
				PLGlobal.SafeLabelSetText(this.TempBarValueLabel_Max, cTempMaxBarValueLabel.ToString(Mathf.RoundToInt(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax)));
				PLGlobal.SafeLabelSetText(this.TempBarValueLabelInMask_Max, cTempMaxBarValueLabel.ToString(Mathf.RoundToInt(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax)));
				// Stability is the floor of clamp01(1 - CoreInstability) × 100, so instability
				// 0.237 shows 76%.
				PLGlobal.SafeLabelSetText(this.StabilityBarValueLabel, cStabilityBarValueLabel.ToString(Mathf.FloorToInt(Mathf.Clamp01(1f - this.MyScreenHubBase.OptionalShipInfo.CoreInstability) * 100f)));
				// Shifts the mask left by the unfilled share: at 60% temperature a 265-wide mask
				// gets an offset of (0.6 - 1) × 265 = -106.
				this.TempBarMask.clipOffset = new Vector2((Mathf.Clamp01(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent / this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax) - 1f) * (float)this.TempBarMask.width, 0f);
				this.TempBarOuter.alpha = 1f;
				if (this.MyScreenHubBase.OptionalShipInfo.IsReactorTempCritical())
				{
					// Blinks grey and white, switching every half second.
					this.TempBarValueLabel.color = ((Time.time % 1f < 0.5f) ? Color.grey : Color.white);
				}
				else
				{
					this.TempBarValueLabel.color = Color.white;
				}
			}
			else
			{
				// The max labels keep their last text but fade along with everything else to alpha
				// 0.1.
				PLGlobal.SafeLabelSetText(this.TempBarValueLabel, "N/A");
				PLGlobal.SafeLabelSetText(this.StabilityBarValueLabel, "N/A");
				this.TempBarMask.clipOffset = new Vector2(0f, 0f);
				this.TempBarOuter.alpha = 0.1f;
			}
			// All readouts copy the main label's color and take their alpha from TempBarOuter; the
			// max labels use 70% of it.
			this.TempBarValueLabelInMask.color = this.TempBarValueLabel.color;
			this.TempBarValueLabel_Max.color = this.TempBarValueLabel.color;
			this.TempBarValueLabelInMask_Max.color = this.TempBarValueLabel.color;
			this.StabilityBarValueLabel.color = this.TempBarValueLabel.color;
			this.TempBarValueLabel.alpha = this.TempBarOuter.alpha;
			this.TempBarValueLabelInMask.alpha = this.TempBarOuter.alpha;
			this.TempBarValueLabel_Max.alpha = this.TempBarOuter.alpha * 0.7f;
			this.TempBarValueLabelInMask_Max.alpha = this.TempBarOuter.alpha * 0.7f;
			this.TempBar.alpha = this.TempBarOuter.alpha;
			this.StabilityBarLabel.alpha = this.TempBarOuter.alpha;
			this.StabilityBarValueLabel.alpha = this.TempBarOuter.alpha;
		}
	}

	/// <summary>
	/// Scale for the power bars: the largest of the four conduit maximums and the boosted reactor
	/// output maximum. Starting from float.MinValue means the first conduit always replaces it.
	/// </summary>
	private float GetMaxReactorOutput()
	{
		float maxConduitUsage = float.MinValue;
		for (int i = 0; i < 4; i++)
		{
			float maxUsageOfConduitID = this.MyScreenHubBase.OptionalShipInfo.MyStats.GetMaxUsageOfConduitID(i);
			if (maxUsageOfConduitID > maxConduitUsage)
			{
				maxConduitUsage = maxUsageOfConduitID;
			}
		}
		return Mathf.Max(this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorBoostedOutputMax, maxConduitUsage);
	}

	public override bool UIIsSetup()
	{
		// Serves as the setup flag, since SetupUI assigns this label only after the main panel
		// exists.
		return this.TempBarValueLabel != null;
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		// While the core must be ejected, all input to this screen is ignored.
		if (!this.MyScreenHubBase.OptionalShipInfo.ShouldEjectReactorCore())
		{
			// Scales the incoming location by 512 before converting it to UI space for the bars.
			Vector2 uiMousePos = base.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
			base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
			this.UpdatePowerBars(uiMousePos, inCapturingMouse);
		}
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		// Matches the name passed to CreateButtonEditable in SetupUI.
		if (inButton.name == "OC")
		{
			// Stamping the edit time also delays the bot's next overclock toggle by 1 or 5 s.
			this.MyScreenHubBase.OptionalShipInfo.LastOCStatusEditTime = Time.time;
			this.MyScreenHubBase.OptionalShipInfo.photonView.RPC("SetReactorOCStatus", PhotonTargets.All, new object[] { !this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive });
			this.PlaySoundUI(this.UIHoverSound);
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		// The tooltip and sound fire only when the pointer enters a new button, not on every hover
		// frame.
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			if (inButton.name == "OC")
			{
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Overclock Reactor Toggle: Increases output and heat generation while enabled!", false), true, true);
			}
			this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
		inButton.alpha = 1f;
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		base.OnButtonMouseAway(inButton);
		if (inButton == this.LastHoverButton)
		{
			PLInGameUI.HidePersistantMiniTooltip();
			this.LastHoverButton = null;
		}
		// Buttons rest at 0.7 alpha and rise to 1 while hovered.
		inButton.alpha = 0.7f;
	}

	/// <summary>
	/// Resyncs each bar's limit from the ship info before it handles input, so changes made
	/// elsewhere show up. Foreach runs in array order, so index 0–3 are the systems and index 4 is
	/// the total.
	/// </summary>
	private void UpdatePowerBars(Vector2 mousePos, bool inCapturingMouse)
	{
		int index = 0;
		float inMaxDisplayedPowerLevel = this.GetMaxReactorOutput();
		foreach (PLUIEditableReactorEditBar bar in this.m_EditableBar)
		{
			if (index < 4)
			{
				bar.MyLimit = this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevels[index];
			}
			else
			{
				bar.MyLimit = this.MyScreenHubBase.OptionalShipInfo.ReactorTotalPowerLimitPercent;
			}
			bar.OnInput(mousePos, inMaxDisplayedPowerLevel, inCapturingMouse);
			index++;
		}
	}

	/// <summary>
	/// With a reactor sensor weakness active, the panel is red for the first second of every
	/// two-second cycle.
	/// </summary>
	protected override Color TargetRootPanelColor()
	{
		if (this.MyScreenHubBase != null && this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.IsSensorWeaknessActive(ESensorWeakness.REACTOR_WEAKNESS))
		{
			if (Time.time * 0.5f % 1f < 0.5f)
			{
				return this.UI_Red;
			}
			return base.TargetRootPanelColor();
		}
		return base.TargetRootPanelColor();
	}

	public override void Update()
	{
		base.Update();
		this.UpdatePanelToTargetRootPanelColor(this.m_ComponentPanel);
		if (this.UIIsSetup() && this.MyScreenHubBase.OptionalShipInfo != null && PLServer.Instance != null && this.LocalPlayerInSameLocation())
		{
			this.MyReactor = this.MyScreenHubBase.OptionalShipInfo.MyReactor;
			// A reactor held in a cargo slot is treated as not installed.
			if (this.MyReactor != null && this.MyReactor.InCargoSlot())
			{
				this.MyReactor = null;
			}
			// Besides real changes, about one frame in a thousand rewrites the title anyway, which
			// picks up a new name on the same reactor.
			if (this.LastDisplayedReactor != this.MyReactor || UnityEngine.Random.value < 0.001f)
			{
				this.LastDisplayedReactor = this.MyReactor;
				if (this.MyReactor == null)
				{
					PLGlobal.SafeLabelSetText(this.TitleLabel, "No Reactor Installed");
				}
				else
				{
					PLGlobal.SafeLabelSetText(this.TitleLabel, this.MyReactor.Name);
				}
			}
			if (this.MyScreenHubBase.OptionalShipInfo.Reactor_OCActive)
			{
				this.OCBtn.color = PLInGameUI.FromAlpha(this.UI_Red, this.OCBtn.color.a);
				// While overclocked, the button is red, and its label and icon fade from red to
				// white over each second.
				this.OCBtnLabel.color = PLInGameUI.FromAlpha(Color.Lerp(this.UI_Red, this.UI_White, Time.time % 1f), this.OCBtn.color.a);
				this.OCBtnIcon.color = PLInGameUI.FromAlpha(Color.Lerp(this.UI_Red, this.UI_White, Time.time % 1f), this.OCBtn.color.a);
			}
			else
			{
				this.OCBtn.color = PLInGameUI.FromAlpha(this.UI_White, this.OCBtn.color.a);
				this.OCBtnLabel.color = PLInGameUI.FromAlpha(this.UI_White, this.OCBtn.color.a);
				this.OCBtnIcon.color = PLInGameUI.FromAlpha(this.UI_Grey, this.OCBtn.color.a);
			}
			if (this.MyScreenHubBase.OptionalShipInfo.ShouldEjectReactorCore())
			{
				this.MeltdownPanel.alpha = 1f;
				this.m_ComponentPanel.alpha = 0.1f;
				// The remaining time is 30 s minus the server-clock time since the meltdown began;
				// 12,500 ms elapsed shows "17.5 sec". The return skips the bar and temperature
				// refresh.
				this.MeltdownLabel.text = (30f - (PLServer.Instance.GetEstimatedServerMs() - this.MyScreenHubBase.OptionalShipInfo.LastReactorMeltdownBeginTime) * 0.001f).ToString("0.0") + " sec";
				return;
			}
			this.MeltdownPanel.alpha = 0f;
			this.m_ComponentPanel.alpha = 1f;
			// When no drag is in progress, the bars are still refreshed with a zero position so
			// they track the ship values.
			if (!this.IsCapturingMouse)
			{
				this.UpdatePowerBars(new Vector2(0f, 0f), false);
			}
			this.UpdateCoreTempSection();
		}
	}

	/// <summary>
	/// Builds one bar from four layered textures plus a name label placed 130 units to its left,
	/// and wires in the value and usage callbacks.
	/// </summary>
	protected PLUIEditableReactorEditBar CreateReactorEditableHorizontalBar(int inID, Vector3 inPosition, PLEngineerReactorScreen.GetPowerLevel inFunc, PLEngineerReactorScreen.GetPowerUsageLevel inLevelFunc, out UILabel outLabel, Color inInteriorColor, Transform inParent)
	{
		PLUIEditableReactorEditBar bar = new PLUIEditableReactorEditBar(this);
		bar.MyID = inID;
		bar.MyGetValueFunction = inFunc;
		bar.MyGetUsageValueFunction = inLevelFunc;
		Vector2 barSize = new Vector2(300f, 70f);
		UITexture barBG = base.CreateTexture(PLGlobal.Instance.MaintenenceButtonBG, inPosition, barSize, PLUIScreen.UI_PoweredBlue, inParent, UIWidget.Pivot.TopLeft);
		UITexture barInnerBG = base.CreateTexture(PLGlobal.Instance.BlackPixel, inPosition + new Vector3(2f, -2f, 0f), barSize - new Vector2(4f, 4f), Color.black, inParent, UIWidget.Pivot.TopLeft);
		UITexture barUsage = base.CreateTexture(PLGlobal.Instance.WhitePixel, Vector3.zero, barSize, PLUIScreen.UI_PoweredBlue, barBG.cachedTransform, UIWidget.Pivot.TopLeft);
		UITexture barLimitTriangle = base.CreateTexture(PLGlobal.Instance.TriangleIcon, Vector3.zero, new Vector2(16f, 16f), Color.white, barBG.cachedTransform, UIWidget.Pivot.TopLeft);
		UILabel label = base.CreateLabel("No Value", new Vector3(-130f, -15f, 0f), 12, this.UI_White, barBG.cachedTransform, UIWidget.Pivot.TopLeft);
		switch (inID)
		{
			case 0:
				label.text = PLLocalize.Localize("Engineering", false);
				break;
			case 1:
				label.text = PLLocalize.Localize("Science Lab", false);
				break;
			case 2:
				// ID 2 is labelled "Powered Armor" on the abyss player ship and "Shields"
				// otherwise.
				label.text = PLLocalize.Localize((this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP) ? "Powered Armor" : "Shields", false);
				break;
			case 3:
				label.text = PLLocalize.Localize("Weapons", false);
				break;
			case 4:
				label.text = PLLocalize.Localize("Total Usage", false);
				break;
		}
		// The usage fill sits two depths above the background and the black inner panel one above
		// it, so the fill draws over both.
		barUsage.depth = barBG.depth + 2;
		barInnerBG.depth = barBG.depth + 1;
		barBG.depth = barBG.depth;
		bar.BarBG = barBG;
		bar.BarInnerBG = barInnerBG;
		bar.BarLimitTriangle = barLimitTriangle;
		bar.BarUsage = barUsage;
		outLabel = label;
		barBG.name = "Bar_Editable_Horizontal";
		return bar;
	}

	public override void OnEditValue(PLUIEditableReactorEditBar inBar, bool player)
	{
		// Only IDs 0–4 are sent; -1 and anything above 4 are ignored.
		if (inBar.MyID < 5 && inBar.MyID != -1)
		{
			PLServer.Instance.photonView.RPC("SetShipPowerLevel", PhotonTargets.MasterClient, new object[]
			{
				this.MyScreenHubBase.OptionalShipInfo.ShipID,
				inBar.MyID,
				inBar.MyLimit,
				player
			});
			// Only player edits record a timestamp, which OptimizeForBot compares with its
			// cooldowns before overriding.
			if (player)
			{
				if (inBar.MyID != 4)
				{
					this.MyScreenHubBase.OptionalShipInfo.SystemPowerLevelEditTime[inBar.MyID] = Time.time;
				}
				else
				{
					this.MyScreenHubBase.OptionalShipInfo.ReactorTotalPowerLimitEditTime = Time.time;
				}
			}
			// Applied to local stats straight away rather than waiting for the master client.
			PLReactor.SetPowerLevels(this.MyScreenHubBase.OptionalShipInfo.MyStats, inBar.MyID, inBar.MyLimit);
		}
	}

	/// <summary>
	/// Indices 0–3 are the system bars and index 4 is the total usage bar.
	/// </summary>
	private PLUIEditableReactorEditBar[] m_EditableBar = new PLUIEditableReactorEditBar[5];

	private UILabel[] m_EngineerLabels = new UILabel[5];

	public delegate float GetPowerLevel(int inID);

	public delegate float GetPowerUsageLevel(int inID);
}
