/*
 * Runs a ship startup console that takes players through six ordered steps, driven by three
 * switches on the ship's startup switchboard and two timed processes: ship OS boot and warp core
 * priming. SetupUI builds the background, two step labels and two buttons with fill bars, and
 * registers the step texts. Each frame, Update reads the shared ship state, rolls the step index
 * back when a switch is off, finishes a timed process once its duration has passed, fills the bars
 * and advances the index by at most one step. Clicks and bot logic start the processes by
 * broadcasting a server-time start stamp over RPC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLStartupScreen : PLUIScreen
{
	private UITexture BG;

	private UILabel StepCounterLabel;

	private UILabel StepTextLabel;

	private UISprite BootShipOS_Btn;

	private UISprite BootShipOS_Btn_Interior_Bar;

	private UILabel BootShipOS_Btn_Label;

	private UILabel BootShipOS_Btn_Label_Top;

	private UIPanel BootShipOS_Btn_MaskPanel;

	private UISprite PrimeWarpCore_Btn;

	private UISprite PrimeWarpCore_Btn_Interior_Bar;

	private UILabel PrimeWarpCore_Btn_Label;

	private UILabel PrimeWarpCore_Btn_Label_Top;

	private UIPanel PrimeWarpCore_Btn_MaskPanel;

	private UISprite ToggleReactorCooling_Btn;

	private UILabel ToggleReactorCooling_Btn_Label;

	private UISprite ToggleShipLights_Btn;

	private UILabel ToggleShipLights_Btn_Label;

	/// <summary>
	/// The value -1 matches no step index, so the first Update that passes its guard always writes
	/// the counter text.
	/// </summary>
	private int StepCounterLabel_cachedStepIndex = -1;

	private int StepTextLabel_cachedStepIndex = -1;

	private List<PLStartupScreenStep> AllStartupSteps = new List<PLStartupScreenStep>();

	/// <summary>
	/// Holds one entry per switch (0 to 2), giving the last time the bot acted on that switch; the
	/// bot waits at least 0.68 s between actions on the same switch.
	/// </summary>
	private float[] AI_LastPullSwitchTime = new float[3];

	/// <summary>
	/// Limits the bot to one boot-start RPC every 5 s. Starting at float.MinValue makes the first
	/// check pass.
	/// </summary>
	private float AI_LastStartShipOSBootTime = float.MinValue;

	private float AI_LastWarpDrivePrimeCoreTime = float.MinValue;

	protected override void Start()
	{
		base.Start();
		ScreenID = 15;
		// Setting each entry to float.MinValue makes Time.time minus the entry far larger than
		// 0.68, so the bot can act on every switch at once.
		for (int i = 0; i < AI_LastPullSwitchTime.Length; i++)
		{
			AI_LastPullSwitchTime[i] = float.MinValue;
		}
		CanHaveNoSignal = false;
		RenderingCanBeDisabled = false;
	}

	/// <summary>
	/// Builds a button sprite with a clipping panel child that holds a blue fill sprite and a
	/// second copy of the text. Update moves the panel's clip offset to show part of the fill. The
	/// first label out is the copy inside the mask; the second is the label sitting on the button
	/// itself.
	/// </summary>
	protected UISprite CreateSquareButtonEditableWithLoadingBar(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, int fontSize, Color inColor, out UILabel outLabelTop, out UILabel outLabel, out UISprite outInteriorBar, out UIPanel outMaskPanel, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
	{
		UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button", inPosition, inSize, inColor, inParent, inPivot);
		UIPanel uIPanel = CreateClippingPanel("BarMask", Vector3.zero, inSize, uISprite.cachedTransform, inPivot);
		UISprite uISprite2 = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", Vector3.zero, inSize, Color.blue, uIPanel.cachedTransform, inPivot);
		// OnButtonClick matches on this name, so the name passed here must equal the string it
		// checks.
		uISprite.name = inButtonName;
		// With the button's top-left pivot, (w/2, -h/2) is the button's center; a 256x70 button
		// gives (128, -35).
		UILabel uILabel = CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f), fontSize, inColor, uISprite.cachedTransform, UIWidget.Pivot.Center);
		UILabel uILabel2 = CreateLabel(inButtonText, Vector3.zero, fontSize, inColor, uIPanel.cachedTransform, UIWidget.Pivot.Center);
		AllStylizedElements.Add(uISprite);
		AllButtons.Add(uISprite);
		// The panel sits at the button's center (next line), and this offset of (-w/2, h/2) puts
		// the fill's top-left corner back on the button's top-left, so the fill exactly covers the
		// button.
		uISprite2.cachedTransform.localPosition = new Vector3((0f - inSize.x) * 0.5f, inSize.y * 0.5f, 0f);
		uIPanel.cachedTransform.localPosition = new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f);
		outLabel = uILabel;
		outLabelTop = uILabel2;
		outInteriorBar = uISprite2;
		outMaskPanel = uIPanel;
		return uISprite;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		BG = CreateBox(Vector3.zero, new Vector2(512f, 512f), Color.black);
		// AllStartupSteps is still empty here, so this reads "Step /0" until Update first rewrites
		// it.
		StepCounterLabel = CreateLabel("Step /" + AllStartupSteps.Count, new Vector3(20f, 20f), 15, UI_White);
		StepTextLabel = CreateLabel("Text", new Vector3(256f, 120f), 26, UI_White, null, UIWidget.Pivot.Top);
		float num = 70f;
		float num2 = 45f;
		float num3 = 0f;
		// The prime button goes at y = 300 + 70 + 0 = 370, directly below the 70-high boot button,
		// because num3 is a zero gap.
		BootShipOS_Btn = CreateSquareButtonEditableWithLoadingBar("BootShipOS_Btn", PLLocalize.Localize("Boot Ship OS"), new Vector3(20f, 300f), new Vector2(256f, num), 16, UI_White, out BootShipOS_Btn_Label, out BootShipOS_Btn_Label_Top, out BootShipOS_Btn_Interior_Bar, out BootShipOS_Btn_MaskPanel);
		PrimeWarpCore_Btn = CreateSquareButtonEditableWithLoadingBar("PrimeWarpCore_Btn", PLLocalize.Localize("Prime Warp Core"), new Vector3(20f, 300f + num + num3), new Vector2(256f, num2), 13, UI_White, out PrimeWarpCore_Btn_Label, out PrimeWarpCore_Btn_Label_Top, out PrimeWarpCore_Btn_Interior_Bar, out PrimeWarpCore_Btn_MaskPanel);
		// The list order defines step indices 0 to 5. Update's switch statement advances through
		// indices 0 to 4, and index 5 has no case, so it is the final resting step.
		AllStartupSteps.Add(new PLStartupScreenStep(PLLocalize.Localize("Pull Lever 1")));
		AllStartupSteps.Add(new PLStartupScreenStep(PLLocalize.Localize("Boot ShipOS")));
		AllStartupSteps.Add(new PLStartupScreenStep(PLLocalize.Localize("Pull Lever 2")));
		AllStartupSteps.Add(new PLStartupScreenStep(PLLocalize.Localize("Prime Warp Core")));
		AllStartupSteps.Add(new PLStartupScreenStep(PLLocalize.Localize("Enable Shields\n\nPull Lever 3")));
		AllStartupSteps.Add(new PLStartupScreenStep(PLLocalize.Localize("System Is Active")));
		if (MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null)
		{
			// Restarts the shared startup sequence at step 0 whenever this screen builds its UI.
			MyScreenHubBase.OptionalShipInfo.StartupStepIndex = 0;
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		inButton.alpha = 1f;
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		base.OnButtonMouseAway(inButton);
		inButton.alpha = 0.5f;
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		if (!(MyScreenHubBase.OptionalShipInfo != null))
		{
			return;
		}
		string name = inButton.name;
		if (!(name == "BootShipOS_Btn"))
		{
			// Priming starts only when it is not already running and switch 1 reads on. The RPC
			// sends every client the same estimated server time, so each one computes the same
			// progress.
			if (name == "PrimeWarpCore_Btn" && !MyScreenHubBase.OptionalShipInfo.IsPrimingWarpDrive && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(1))
			{
				PLServer.Instance.photonView.RPC("SetLastStartWarpPrimeTime", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, PLServer.Instance.GetEstimatedServerMs());
			}
		}
		else if (!MyScreenHubBase.OptionalShipInfo.IsShipOSBootingUp && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0))
		{
			// Booting the OS requires switch 0 on and no boot already in progress.
			PLServer.Instance.photonView.RPC("SetLastStartBootTime", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, PLServer.Instance.GetEstimatedServerMs());
		}
	}

	public override bool UIIsSetup()
	{
		if (base.UIIsSetup())
		{
			// A non-null StepCounterLabel shows that this screen's own SetupUI has run.
			return StepCounterLabel != null;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		if (MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && PLServer.Instance != null)
		{
			// The step text is refreshed only when the index changes and is within 0 to Count-1,
			// so an out-of-range index keeps the old text.
			if (StepTextLabel_cachedStepIndex != MyScreenHubBase.OptionalShipInfo.StartupStepIndex && MyScreenHubBase.OptionalShipInfo.StartupStepIndex >= 0 && AllStartupSteps.Count > MyScreenHubBase.OptionalShipInfo.StartupStepIndex)
			{
				StepTextLabel_cachedStepIndex = MyScreenHubBase.OptionalShipInfo.StartupStepIndex;
				StepTextLabel.text = AllStartupSteps[MyScreenHubBase.OptionalShipInfo.StartupStepIndex].Text;
			}
			// Switch 0 off sends the sequence back to step 0 on every client. Only the master
			// client clears the boot flag, removes hostile viruses and clears the send queue.
			if (!MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0))
			{
				MyScreenHubBase.OptionalShipInfo.StartupStepIndex = 0;
				if (PhotonNetwork.isMasterClient)
				{
					MyScreenHubBase.OptionalShipInfo.ShipOSIsBooted = false;
					MyScreenHubBase.OptionalShipInfo.RemoveHostileViruses();
					MyScreenHubBase.OptionalShipInfo.ClearSendQueue();
				}
			}
			if (!MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(1))
			{
				// Switch 1 off caps the index at 2 ("Pull Lever 2"). For example, index 4 drops to
				// 2, while index 1 stays at 1.
				MyScreenHubBase.OptionalShipInfo.StartupStepIndex = Mathf.Min(MyScreenHubBase.OptionalShipInfo.StartupStepIndex, 2);
				if (PhotonNetwork.isMasterClient)
				{
					MyScreenHubBase.OptionalShipInfo.WarpDriveIsPrimed = false;
					MyScreenHubBase.OptionalShipInfo.CrewControlEnabled = false;
				}
			}
			if (!MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(2))
			{
				// Switch 2 off caps the index at 4, so a finished sequence at index 5 drops back
				// to "Pull Lever 3".
				MyScreenHubBase.OptionalShipInfo.StartupStepIndex = Mathf.Min(MyScreenHubBase.OptionalShipInfo.StartupStepIndex, 4);
			}
			// Switch 1 is forced off until the OS has booted, and switch 2 until the warp core is
			// primed. This keeps the levers in order behind their timed processes.
			if (MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(1) && !MyScreenHubBase.OptionalShipInfo.ShipOSIsBooted)
			{
				MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.SetStatus(1, false);
			}
			if (MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(2) && !MyScreenHubBase.OptionalShipInfo.WarpDriveIsPrimed)
			{
				MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.SetStatus(2, false);
			}
			// The boot finishes once the elapsed server time exceeds NormalBootTimeMs. Priming
			// finishes the same way using NormalWarpPrimeTimeMs.
			if (MyScreenHubBase.OptionalShipInfo.IsShipOSBootingUp && PLServer.Instance.GetEstimatedServerMs() - MyScreenHubBase.OptionalShipInfo.LastStartBootTime > MyScreenHubBase.OptionalShipInfo.NormalBootTimeMs)
			{
				MyScreenHubBase.OptionalShipInfo.IsShipOSBootingUp = false;
				MyScreenHubBase.OptionalShipInfo.ShipOSIsBooted = true;
			}
			if (MyScreenHubBase.OptionalShipInfo.IsPrimingWarpDrive && PLServer.Instance.GetEstimatedServerMs() - MyScreenHubBase.OptionalShipInfo.LastStartWarpPrime > MyScreenHubBase.OptionalShipInfo.NormalWarpPrimeTimeMs)
			{
				MyScreenHubBase.OptionalShipInfo.IsPrimingWarpDrive = false;
				MyScreenHubBase.OptionalShipInfo.WarpDriveIsPrimed = true;
			}
			// A completed state clears its in-progress flag, so the two flags are never left set
			// together.
			if (MyScreenHubBase.OptionalShipInfo.ShipOSIsBooted)
			{
				MyScreenHubBase.OptionalShipInfo.IsShipOSBootingUp = false;
			}
			if (MyScreenHubBase.OptionalShipInfo.WarpDriveIsPrimed)
			{
				MyScreenHubBase.OptionalShipInfo.IsPrimingWarpDrive = false;
			}
			float num = 0f;
			float num2 = 0f;
			if (MyScreenHubBase.OptionalShipInfo.ShipOSIsBooted)
			{
				num = 1f;
			}
			else if (MyScreenHubBase.OptionalShipInfo.IsShipOSBootingUp)
			{
				// Gives the boot progress as a fraction from 0 to 1, computed in float so it is
				// not cut down by integer division. For example, 2500 ms elapsed of 10000 gives
				// 0.25. Clamp01 holds the value in range if the elapsed time is negative or too
				// large.
				num = Mathf.Clamp01((float)(PLServer.Instance.GetEstimatedServerMs() - MyScreenHubBase.OptionalShipInfo.LastStartBootTime) / (float)MyScreenHubBase.OptionalShipInfo.NormalBootTimeMs);
			}
			if (MyScreenHubBase.OptionalShipInfo.WarpDriveIsPrimed)
			{
				num2 = 1f;
			}
			else if (MyScreenHubBase.OptionalShipInfo.IsPrimingWarpDrive)
			{
				num2 = Mathf.Clamp01((float)(PLServer.Instance.GetEstimatedServerMs() - MyScreenHubBase.OptionalShipInfo.LastStartWarpPrime) / (float)MyScreenHubBase.OptionalShipInfo.NormalWarpPrimeTimeMs);
			}
			if (StepCounterLabel_cachedStepIndex != MyScreenHubBase.OptionalShipInfo.StartupStepIndex)
			{
				StepCounterLabel_cachedStepIndex = MyScreenHubBase.OptionalShipInfo.StartupStepIndex;
				// The counter is 1-based: index 2 shows "Step 3/6".
				StepCounterLabel.text = PLLocalize.Localize("Step") + " " + (MyScreenHubBase.OptionalShipInfo.StartupStepIndex + 1) + "/" + AllStartupSteps.Count;
			}
			// An offset of (fraction - 1) * width slides the clip window left by the unfilled
			// share. With 0.25 and width 256 the offset is -192, so only the left 64 px of fill
			// shows; a fraction of 1 shows the whole bar.
			BootShipOS_Btn_MaskPanel.clipOffset = new Vector2((num - 1f) * BootShipOS_Btn.width, 0f);
			PrimeWarpCore_Btn_MaskPanel.clipOffset = new Vector2((num2 - 1f) * PrimeWarpCore_Btn.width, 0f);
			// This runs after the rollbacks above. Each case advances one step once its condition
			// holds, so a long sequence moves forward by at most one step per frame.
			switch (MyScreenHubBase.OptionalShipInfo.StartupStepIndex)
			{
			case 0:
				if (MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0))
				{
					MyScreenHubBase.OptionalShipInfo.StartupStepIndex++;
				}
				break;
			case 1:
				if (MyScreenHubBase.OptionalShipInfo.ShipOSIsBooted)
				{
					MyScreenHubBase.OptionalShipInfo.StartupStepIndex++;
				}
				break;
			case 2:
				if (MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(1))
				{
					MyScreenHubBase.OptionalShipInfo.StartupStepIndex++;
				}
				break;
			case 3:
				if (MyScreenHubBase.OptionalShipInfo.WarpDriveIsPrimed)
				{
					MyScreenHubBase.OptionalShipInfo.StartupStepIndex++;
				}
				break;
			case 4:
				if (MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(2))
				{
					MyScreenHubBase.OptionalShipInfo.StartupStepIndex++;
				}
				break;
			}
		}
	}

	public override bool SuitableForClass(int inClassID)
	{
		// The screen accepts every class ID.
		return true;
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		if (MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null)
		{
			// When the bot's active main priority has TypeData 72, it turns switch 0 off.
			// Otherwise it turns switch 0 on if it is off. Either way it waits 0.68 s per switch
			// between actions.
			if (Time.time - AI_LastPullSwitchTime[0] > 0.68f && inBot.PlayerOwner.ActiveMainPriority != null && inBot.PlayerOwner.ActiveMainPriority.TypeData == 72)
			{
				if (MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(0))
				{
					AI_LastPullSwitchTime[0] = Time.time;
					PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, 0, false);
					// Animation RPCs are limited by the pawn's LastAnimRPCTime to one every 5 s,
					// separately from the switch throttle.
					if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
					{
						inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
						inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All);
					}
				}
			}
			else if (Time.time - AI_LastPullSwitchTime[0] > 0.68f && !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(0))
			{
				AI_LastPullSwitchTime[0] = Time.time;
				PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, 0, true);
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All);
				}
			}
			// Once switch 0 reads on, the bot pulls switch 1 and also starts the OS boot, at most
			// once every 5 s. Update forces switch 1 back off until the OS has booted.
			if (Time.time - AI_LastPullSwitchTime[1] > 0.68f && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0) && !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(1))
			{
				AI_LastPullSwitchTime[1] = Time.time;
				PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, 1, true);
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PullLever", PhotonTargets.All);
				}
				if (Time.time - AI_LastStartShipOSBootTime > 5f)
				{
					AI_LastStartShipOSBootTime = Time.time;
					PLServer.Instance.photonView.RPC("SetLastStartBootTime", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, PLServer.Instance.GetEstimatedServerMs());
				}
			}
			if (inBot.PlayerOwner.ActiveMainPriority != null && inBot.PlayerOwner.ActiveMainPriority.TypeData == 31)
			{
				// This return ends the method, because this block is its last step.
				if (!(Time.time - AI_LastPullSwitchTime[2] > 0.68f) || !(inBot.PlayerOwner != null) || !(inBot.PlayerOwner.GetPawn() != null) || !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(2))
				{
					return;
				}
				// Adding 4 s to the stored time makes the next action on switch 2 wait at least
				// 4.68 s.
				AI_LastPullSwitchTime[2] = Time.time + 4f;
				PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, 2, false);
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PullLever", PhotonTargets.All);
				}
			}
			else if (Time.time - AI_LastPullSwitchTime[2] > 0.68f && inBot.PlayerOwner != null && inBot.PlayerOwner.GetPawn() != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(1) && !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetStatus(2))
			{
				AI_LastPullSwitchTime[2] = Time.time;
				PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, 2, true);
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PullLever", PhotonTargets.All);
				}
				if (Time.time - AI_LastWarpDrivePrimeCoreTime > 5f)
				{
					AI_LastWarpDrivePrimeCoreTime = Time.time;
					PLServer.Instance.photonView.RPC("SetLastStartWarpPrimeTime", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, PLServer.Instance.GetEstimatedServerMs());
				}
			}
		}
	}
}
