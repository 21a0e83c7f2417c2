/*
 * Drives a two-tab sensor console. The main tab lists detected sensor objects and has a slide-up
 * drawer of active-scan buttons. The ship-info tab shows signal strength and tactical text for the
 * chosen target, and at rising signal thresholds it adds power levels, component scan buttons and
 * weakness buttons. SetupUI builds the fixed widgets once; Update then animates and fills them
 * each frame from MyScreenHubBase.OptionalShipInfo, while DoInput and OnButtonClick change the
 * shared state that Update reads (ActiveTabIndex, TargetShip, TargetSensorObject, the drawer
 * expansion values and the info box fields). Starting or cancelling scans and adding sensor
 * weaknesses go out as Photon RPCs to PhotonTargets.All, and OptimizeForBot lets a bot send those
 * same RPCs on timers and dice rolls instead of clicks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The sensor module for the Scientist.
/// </summary>
public class PLScientistSensorScreen : PLUIScreen
{
	/// <summary>
	/// Opens the info box with new content. Setting InfoBox_LastSetTime restarts the reveal in
	/// Update, which shows 400 characters per second from this moment. topMsg makes Update pin the
	/// box's top edge at y 215 instead of centring it. While IsInfoBoxActive is true, DoInput
	/// ignores clicks on detected-object rows and the scan buttons in OnButtonClick do nothing,
	/// until the close button clears the flag.
	/// </summary>
	public void SetInfoBox(string inTitle, string inText, bool topMsg = false)
	{
		this.IsInfoBoxActive = true;
		this.InfoBoxTitleStr = inTitle;
		this.InfoBoxTextStr = inText;
		this.InfoBox_IsTopMsg = topMsg;
		this.InfoBox_LastSetTime = Time.time;
	}

	protected override void Start()
	{
		base.Start();
		this.ScreenID = 10;
	}

	/// <summary>
	/// Only class ID 2 passes; every other ID returns false.
	/// </summary>
	public override bool SuitableForClass(int inClassID)
	{
		return inClassID == 2;
	}

	/// <summary>
	/// Lets a bot use this screen. Everything is skipped unless the bot, its owner, the owner's
	/// pawn, the pawn's current ship and the hub's OptionalShipInfo all exist. It then does three
	/// independent things: it marks the bot as in range of the sensor dish when the ship has one,
	/// it may start scan index 0 (the row labelled EM Sensor Sweep), and it may add a random sensor
	/// weakness to the ship's target.
	/// </summary>
	public override void OptimizeForBot(PLBot inBot)
	{
		if (inBot != null && inBot.PlayerOwner != null && inBot.PlayerOwner.GetPawn() != null && inBot.PlayerOwner.GetPawn().CurrentShip != null && this.MyScreenHubBase.OptionalShipInfo != null)
		{
			if (this.MyScreenHubBase.OptionalShipInfo.MySensorDish != null)
			{
				// Stamped on every call while the ship has a sensor dish, whatever the outcome of
				// the sweep roll or weakness step below.
				inBot.LastInRangeForSensorDishTime = Time.time;
			}
			// Sweep attempts are rate-limited twice. There is at most one roll per second, because
			// the try timestamp is set before the roll, so a failed roll still waits 1 s. There is
			// also no roll at all within 8 s of the last successful start.
			if (Time.time - this.LastTimeBot_Activated_SensorSweep > 8f && Time.time - this.LastTimeBot_TriedToActivate_SensorSweep > 1f)
			{
				this.LastTimeBot_TriedToActivate_SensorSweep = Time.time;
				// The roll succeeds when a 0–99 integer is below the square of the priority level,
				// so the chance is level² percent: level 3 gives 9%, level 5 gives 25%, and level
				// 10 or more always succeeds. An active sub-priority with PriID 62 overrides the
				// level to 5, i.e. a 25% chance.
				int num = inBot.PlayerOwner.GetPriorityLevel(18);
				if (inBot.PlayerOwner.ActiveSubPriority != null && inBot.PlayerOwner.ActiveSubPriority.PriID == 62)
				{
					num = 5;
				}
				if (UnityEngine.Random.Range(0, 100) < num * num)
				{
					this.LastTimeBot_Activated_SensorSweep = Time.time;
					// Sends the same payload as a click on MS_ActiveScanButton0 in OnButtonClick:
					// this ship's ID and scan index 0, to all clients.
					PLServer.Instance.photonView.RPC("StartActiveScan", PhotonTargets.All, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						0
					});
				}
			}
			// A weakness is added only when four things hold. The target must exist and must not
			// be this ship. It must give a detection signal of at least 18, the same threshold at
			// which Update shows the weakness buttons to players. It must also have last received
			// a weakness more than 30 s ago. The signal call takes the squared distance between
			// the two exteriors, the target's EM signature and this ship's EM detection.
			if (this.MyScreenHubBase.OptionalShipInfo.TargetShip != null && this.MyScreenHubBase.OptionalShipInfo.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.MyScreenHubBase.OptionalShipInfo.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.MyScreenHubBase.OptionalShipInfo.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.MyScreenHubBase.OptionalShipInfo.TargetShip.MySensorObjectShip) >= 18f && this.MyScreenHubBase.OptionalShipInfo.TargetShip != this.MyScreenHubBase.OptionalShipInfo && Time.time - this.MyScreenHubBase.OptionalShipInfo.TargetShip.LastRecievedWeaknessTime > 30f)
			{
				// Random.Range with int bounds excludes the upper bound, so each of the six cases
				// has a 1-in-6 chance. The six payloads are the same (kind, server time, data)
				// triples that the six weakness buttons send in OnButtonClick.
				switch (UnityEngine.Random.Range(0, 6))
				{
				case 0:
					// The middle argument is PLServer's estimated server clock in milliseconds at
					// the moment of sending.
					this.MyScreenHubBase.OptionalShipInfo.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
					{
						0,
						PLServer.Instance.GetEstimatedServerMs(),
						0
					});
					break;
				case 1:
					this.MyScreenHubBase.OptionalShipInfo.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
					{
						0,
						PLServer.Instance.GetEstimatedServerMs(),
						1
					});
					break;
				case 2:
					this.MyScreenHubBase.OptionalShipInfo.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
					{
						0,
						PLServer.Instance.GetEstimatedServerMs(),
						3
					});
					break;
				case 3:
					this.MyScreenHubBase.OptionalShipInfo.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
					{
						3,
						PLServer.Instance.GetEstimatedServerMs(),
						-1
					});
					break;
				case 4:
					this.MyScreenHubBase.OptionalShipInfo.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
					{
						5,
						PLServer.Instance.GetEstimatedServerMs(),
						-1
					});
					break;
				case 5:
					this.MyScreenHubBase.OptionalShipInfo.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
					{
						2,
						PLServer.Instance.GetEstimatedServerMs(),
						-1
					});
					break;
				}
				// Plays once per added weakness, on every clone of this screen.
				this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
				// The push-button animation RPC is throttled by the pawn's LastAnimRPCTime, so
				// repeated weakness adds within 5 s send no further animation calls.
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
				}
			}
		}
	}

	/// <summary>
	/// Builds the fixed widget tree once. SensorPanel is the 512×512 backdrop. ClippingPanel
	/// (492×492, offset 10) clips ScrollRoot, which holds the main tab at x 0 and the ship-info tab
	/// at x 512 side by side, so Update can slide between them by moving ScrollRoot alone.
	/// </summary>
	protected override void SetupUI()
	{
		base.SetupUI();
		this.SensorPanel = base.CreatePanel("Sensors", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.ClippingPanel = base.CreateClippingPanel("ClippingPanel", new Vector3(10f, 0f), new Vector2(492f, 492f), null, UIWidget.Pivot.TopLeft);
		this.ScrollRoot = base.CreateBlankPanel("ScrollRoot", new Vector3(0f, 0f), new Vector2(512f, 512f), this.ClippingPanel.transform, UIWidget.Pivot.TopLeft);
		this.MainScreenRootPanel = base.CreateBlankPanel("MainScreenRootPanel", Vector3.zero, new Vector2(512f, 512f), this.ScrollRoot.transform, UIWidget.Pivot.TopLeft);
		// CreateMainScreen must run before the info box is built below. It creates
		// ScanDrawerClippingPanel, which InfoBoxBG uses as its parent.
		this.CreateMainScreen();
		this.ShipInfoScreenRootPanel = base.CreateBlankPanel("ShipInfoScreenRootPanel", new Vector2(512f, 0f), new Vector2(512f, 512f), this.ScrollRoot.transform, UIWidget.Pivot.TopLeft);
		this.CreateShipInfoScreen();
		// Builds the active-scan overlay: a 400×180 background holding the progress label, a
		// 320-wide bar whose mask panel Update shifts to show progress, and the cancel button.
		// Update keeps its alpha at 1 only while a scan runs and at 0 otherwise.
		this.ActiveScanBG = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(56f, 166f), new Vector2(400f, 180f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.AllStylizedElements.Add(this.ActiveScanBG);
		this.ActiveScanLoadingBar = base.CreateHorizontalBar(new Vector3(40f, -80f), new Vector2(320f, 30f), 0.5f, this.UI_White, this.ActiveScanBG.transform, out this.ActiveScanMaskPanel, this.UI_White);
		this.ActiveScanLoadingLabel = base.CreateLabel("ACTIVE SCAN IN PROGRESS", new Vector3(40f, -60f), 11, this.UI_White, this.ActiveScanBG.transform, UIWidget.Pivot.TopLeft);
		// OnButtonClick recognises this button by the name string "MainScreen_CancelButton", not
		// by the field, so renaming the widget breaks cancelling.
		this.MainScreen_CancelButton = base.CreateButton("MainScreen_CancelButton", "Cancel", new Vector3(40f, -120f), new Vector2(140f, 42f), Color.white, this.ActiveScanBG.transform, UIWidget.Pivot.TopLeft);
		// Depth is raised by 10000 on the box, title, text, close button and the close button's
		// label. This keeps the info box drawn above the console's other widgets, since NGUI draws
		// higher depth on top.
		this.InfoBoxBG = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(0f, 0f), new Vector2(400f, 140f), this.UI_White, this.ScanDrawerClippingPanel.transform, UIWidget.Pivot.Center);
		this.InfoBoxBG.depth += 10000;
		this.AllStylizedElements.Add(this.InfoBoxBG);
		this.InfoBoxTitle = base.CreateLabel("Title", new Vector3(-180f, -10f), 14, this.UI_White, this.InfoBoxBG.transform, UIWidget.Pivot.TopLeft);
		this.InfoBoxTitle.depth += 10000;
		this.InfoBoxText = base.CreateParagraph("Text", new Vector3(20f, -40f), 12, 1440, 400, this.UI_White, this.InfoBoxBG.transform, UIWidget.Pivot.TopLeft);
		this.InfoBoxText.depth += 10000;
		// ResizeHeight lets the paragraph grow to fit its text; Update reads the resulting height
		// to size InfoBoxBG.
		this.InfoBoxText.overflowMethod = UILabel.Overflow.ResizeHeight;
		UILabel uilabel;
		// The out label is the close button's own caption; its depth is raised along with the
		// button's.
		this.InfoBoxCloseButton = base.CreateButtonEditable("CloseInfoBoxBtn", "x", new Vector3(375f, 25f), new Vector2(50f, 50f), this.UI_White, out uilabel, this.InfoBoxBG.transform, UIWidget.Pivot.TopLeft);
		this.InfoBoxCloseButton.depth += 10000;
		uilabel.depth += 10000;
	}

	/// <summary>
	/// Builds the main tab's slide-up scan drawer and its scan rows. The drawer has its own
	/// clipping panel (depth 699, sorting order 1), separate from ClippingPanel.
	/// MainScreen_ActiveScanScrollRoot inside it is what Update moves vertically to open and close
	/// the drawer.
	/// </summary>
	private void CreateMainScreen()
	{
		this.ScanDrawerClippingPanel = base.CreateClippingPanel("ScanDrawerClippingPanel", new Vector3(10f, 0f), new Vector2(492f, 492f), null, UIWidget.Pivot.TopLeft);
		this.ScanDrawerClippingPanel.depth = 699;
		this.ScanDrawerClippingPanel.sortingOrder = 1;
		this.MainScreen_ActiveScanScrollRoot = base.CreateBlankPanel("MainScreen_ActiveScanScrollRoot", new Vector3(0f, 0f), new Vector2(512f, 512f), this.ScanDrawerClippingPanel.transform, UIWidget.Pivot.TopLeft);
		// This background is also the drawer's hit area: DoInput tests the mouse against its rect
		// to toggle the drawer.
		this.MainScreen_ActiveScanBG = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(-240f, 0f), new Vector2(480f, 500f), this.UI_White, this.MainScreen_ActiveScanScrollRoot.transform, UIWidget.Pivot.TopLeft);
		this.AllStylizedElements.Add(this.MainScreen_ActiveScanBG);
		this.UIElements["MainScreen_ActiveScanLabel"] = base.CreateLabel("Active Scans", new Vector3(0f, -20f), 14, this.UI_White, this.MainScreen_ActiveScanScrollRoot.transform, UIWidget.Pivot.Top);
		this.MainScreen_ActiveScanRoots = new UIWidget[2];
		this.MainScreen_ActiveScanLeftButtons = new UISprite[2];
		this.MainScreen_ActiveScanTimeButtons = new UISprite[2];
		this.MainScreen_ActiveScanNameLabels = new UILabel[2];
		this.MainScreen_ActiveScanTimeLabels = new UILabel[2];
		// Creates two rows stacked 55 px apart, at y -60 and -115. Each row's button is named
		// "MS_ActiveScanButton" plus its index, which OnButtonClick maps to scan index 0 or 1 and
		// OnButtonHover uses for the tooltip. Each row's time label is a child of the button,
		// placed at x 360 with a right pivot.
		for (int i = 0; i < 2; i++)
		{
			this.MainScreen_ActiveScanRoots[i] = base.CreateBlankPanel("MainScreen_ActiveScanRoot" + i, new Vector3(-200f, -60f - (float)i * 55f), new Vector2(1f, 1f), this.MainScreen_ActiveScanScrollRoot.transform, UIWidget.Pivot.TopLeft);
			this.MainScreen_ActiveScanLeftButtons[i] = base.CreateButtonEditable("MS_ActiveScanButton" + i, "", Vector3.zero, new Vector2(400f, 50f), this.UI_White, out this.MainScreen_ActiveScanNameLabels[i], this.MainScreen_ActiveScanRoots[i].transform, UIWidget.Pivot.TopLeft);
			this.MainScreen_ActiveScanTimeLabels[i] = base.CreateLabel("", new Vector3(360f, -25f), 14, this.UI_White, this.MainScreen_ActiveScanLeftButtons[i].transform, UIWidget.Pivot.Right);
		}
		// Both name labels are re-pivoted to the left and placed at (15, -25). The scan names then
		// sit at the left edge of each 400×50 button while the time labels stay on the right.
		this.MainScreen_ActiveScanNameLabels[0].pivot = (this.MainScreen_ActiveScanNameLabels[1].pivot = UIWidget.Pivot.Left);
		this.MainScreen_ActiveScanNameLabels[0].transform.localPosition = new Vector3(15f, -25f);
		this.MainScreen_ActiveScanNameLabels[1].transform.localPosition = new Vector3(15f, -25f);
		this.MainScreen_ActiveScanNameLabels[0].text = PLLocalize.Localize("EM Sensor Sweep", false);
		this.MainScreen_ActiveScanNameLabels[1].text = PLLocalize.Localize("QT Sensor Sweep", false);
		// Placeholder only; Update overwrites both time labels every frame when no scan is
		// running.
		this.MainScreen_ActiveScanTimeLabels[0].text = "-";
		this.MainScreen_ActiveScanTimeLabels[1].text = "-";
		// The second row starts deactivated, so only the first sweep button is shown.
		this.MainScreen_ActiveScanRoots[1].gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the ship-info tab inside ShipInfoScreenRootPanel. Most widgets here are placeholders
	/// whose text, size, colour, alpha or fill Update sets each frame from the current target.
	/// PowerLevelsRoot, CompScansRoot and WeaknessRoot are group roots, so Update can show or hide
	/// a whole group with one alpha value.
	/// </summary>
	private void CreateShipInfoScreen()
	{
		this.ShipInfoScreen_ShipName = base.CreateLabel("Ship Name", new Vector3(0f, 193f), 18, this.UI_White, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Center);
		// The back button's hit area is this 36×36 root. The triangle texture inside it is rotated
		// -90° about Z to point sideways, and DoInput tests the root's rect and tints the
		// triangle.
		this.ShipInfoScreen_BackButtonTriangleRootPosition = base.CreateBlankPanel("ShipInfoScreen_BackButtonTriangleRootPosition", new Vector3(-230f, 210f), new Vector2(36f, 36f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.ShipInfoScreen_BackButtonTriangle = base.CreateTexture(PLGlobal.Instance.TriangleIcon, new Vector3(36f, 0f), new Vector2(36f, 36f), this.UI_White, this.ShipInfoScreen_BackButtonTriangleRootPosition.transform, UIWidget.Pivot.TopLeft);
		this.ShipInfoScreen_BackButtonTriangle.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
		this.ShipInfoScreen_PowerLevelsRoot = base.CreateBlankPanel("ShipInfoScreen_PowerLevelsRoot", Vector3.up * 6f, new Vector2(512f, 512f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		// ShrinkContent scales the tactical text down instead of letting it overflow when the up
		// to six lines Update writes do not fit.
		this.ShipInfoScreen_TacticalReadout = base.CreateParagraph("", new Vector3(-231f, 155f), 14, 1848, 1080, this.UI_White, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.ShipInfoScreen_TacticalReadout.spacingY = 2;
		this.ShipInfoScreen_TacticalReadout.overflowMethod = UILabel.Overflow.ShrinkContent;
		this.ShipInfoScreen_LeftInfoTextLabel = base.CreateLabel("", new Vector3(-130f, 0f), 14, this.UI_White, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.TopRight);
		this.ShipInfoScreen_RightInfoTextLabel = base.CreateLabel("", new Vector3(-110f, 0f), 14, this.UI_White, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		// The signal bar is a 400-px fill over a dark grey track starting at x -220, and Update
		// sets its width to 20 px per signal unit. The three thin markers above it are sized and
		// shifted below so each spans one unlock range. Level2 covers 60 to 200 px (signal 3 to
		// 10), Level3 covers 200 to 360 px (10 to 18) and Level4 covers 360 to 400 px (18 to 20).
		this.ShipInfoScreen_SignalStrengthFill_Level2 = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(-220f, -212f), new Vector2(420f, 8f), new Color(0f, 0.3f, 0f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.ShipInfoScreen_SignalStrengthFill_Level3 = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(-220f, -212f), new Vector2(420f, 8f), new Color(0f, 0.5f, 0f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.ShipInfoScreen_SignalStrengthFill_Level4 = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(-220f, -212f), new Vector2(420f, 8f), new Color(0f, 0.7f, 0f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(-220f, -225f), new Vector2(400f, 20f), this.UI_DarkGrey, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.ShipInfoScreen_SignalStrengthFill = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(-220f, -225f), new Vector2(400f, 20f), this.UI_White, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		// Widths 140, 160 and 40 plus offsets 60, 200 and 360 put each marker's left end on a
		// threshold: 60 px ÷ 20 = signal 3, 200 ÷ 20 = 10 and 360 ÷ 20 = 18.
		this.ShipInfoScreen_SignalStrengthFill_Level2.SetDimensions(Mathf.RoundToInt(140f), 8);
		this.ShipInfoScreen_SignalStrengthFill_Level3.SetDimensions(Mathf.RoundToInt(160f), 8);
		this.ShipInfoScreen_SignalStrengthFill_Level4.SetDimensions(Mathf.RoundToInt(40f), 8);
		this.ShipInfoScreen_SignalStrengthFill_Level2.transform.localPosition += new Vector3(60f, 0f);
		this.ShipInfoScreen_SignalStrengthFill_Level3.transform.localPosition += new Vector3(200f, 0f);
		this.ShipInfoScreen_SignalStrengthFill_Level4.transform.localPosition += new Vector3(360f, 0f);
		// The three group backgrounds are rotated 180° about Y, which mirrors the textures. Update
		// enables each one only when the marker for the same threshold is enabled.
		this.powerLevelsBG = base.CreateTexture(PLGlobal.Instance.SIS_PowerLevelsBG, new Vector3(-42f, -136f), new Vector3(194f, 171f), this.UI_DarkGrey, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.powerLevelsBG.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		this.compsBG = base.CreateTexture(PLGlobal.Instance.SIS_CompBG, new Vector3(118f, -136f), new Vector3(170f, 171f), this.UI_DarkGrey, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.compsBG.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		this.weaknessBG = base.CreateTexture(PLGlobal.Instance.SIS_CompBG, new Vector3(247f, -136f), new Vector3(136f, 171f), this.UI_DarkGrey, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Left);
		this.weaknessBG.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		// Starting text only; Update rewrites it with the signal value at one decimal place.
		this.ShipInfoScreen_SignalStrength = base.CreateLabel("99.9", new Vector3(215f, -225f), 18, this.UI_White, this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.Center);
		this.ShipInfoScreen_SignalStrength.width = 200;
		this.ShipInfoScreen_LeftInfoTextLabel.color = new Color(0.3f, 0.3f, 0.3f);
		this.ShipInfoScreen_RightInfoTextLabel.color = new Color(0.3f, 0.3f, 0.3f);
		this.ShipInfoScreen_RightInfoTextLabel.spacingY = 8;
		this.ShipInfoScreen_LeftInfoTextLabel.spacingY = 8;
		// Creates four power rows spaced 32 px apart. Update passes the row index k as the type
		// argument to PLReactor.GetPowerLevelOfType, so the labels set below describe indices 0 to
		// 3 in that order.
		this.ShipInfoScreen_PowerLevelBars = new UISprite[4];
		this.ShipInfoScreen_PowerLevelBarMaskPanels = new UIPanel[4];
		this.ShipInfoScreen_PowerLevelLabels = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			this.ShipInfoScreen_PowerLevelLabels[i] = base.CreateLabel("", new Vector3(-170f, -76f - 32f * (float)i), 12, this.UI_White, this.ShipInfoScreen_PowerLevelsRoot.transform, UIWidget.Pivot.TopRight);
			// Each bar is 100 wide with its own mask panel. Update shifts the mask's clipOffset by
			// (level − 1) × width, so level 0.5 gives -50 and shows half the bar.
			this.ShipInfoScreen_PowerLevelBars[i] = base.CreateHorizontalBar(new Vector3(-160f, -70f - 32f * (float)i), new Vector2(100f, 30f), 0.5f, Color.blue, this.ShipInfoScreen_PowerLevelsRoot.transform, out this.ShipInfoScreen_PowerLevelBarMaskPanels[i], this.UI_Grey);
		}
		this.ShipInfoScreen_PowerLevelLabels[0].text = PLLocalize.Localize("ENG", false);
		this.ShipInfoScreen_PowerLevelLabels[1].text = PLLocalize.Localize("SCI", false);
		this.ShipInfoScreen_PowerLevelLabels[2].text = PLLocalize.Localize("SHLD", false);
		this.ShipInfoScreen_PowerLevelLabels[3].text = PLLocalize.Localize("WPN", false);
		this.ShipInfoScreen_CompScansRoot = base.CreateBlankPanel("ShipInfoScreen_CompScansRoot", Vector3.up * 6f, new Vector2(512f, 512f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.ShipInfoScreen_WeaknessRoot = base.CreateBlankPanel("ShipInfoScreen_WeaknessRoot", Vector3.up * 6f, new Vector2(512f, 512f), this.ShipInfoScreenRootPanel.transform, UIWidget.Pivot.TopLeft);
		// The nine component-scan buttons form a 3×3 grid of 33-px icons at x -30, 15 and 60 and y
		// -70, -115 and -160. Their names are the keys that OnButtonClick, OnButtonHover and
		// OnButtonMouseAway switch on.
		float num = 33f;
		base.CreateButtonEditable("compScan_Reactor", (Texture2D)Resources.Load("Icons/27_Reactor"), new Vector3(-30f, -70f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Hull", (Texture2D)Resources.Load("Icons/22_Hull"), new Vector3(-30f, -115f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Shld", (Texture2D)Resources.Load("Icons/36_Sheilds"), new Vector3(-30f, -160f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Turret", (Texture2D)Resources.Load("Icons/11_Weapons"), new Vector3(15f, -70f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Processor", (Texture2D)Resources.Load("Icons/53_Processer"), new Vector3(15f, -115f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Misc", (Texture2D)Resources.Load("Icons/49_Warp"), new Vector3(15f, -160f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Cargo", (Texture2D)Resources.Load("Icons/91"), new Vector3(60f, -70f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_LF", (Texture2D)Resources.Load("Icons/25_Reactor"), new Vector3(60f, -115f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		base.CreateButtonEditable("compScan_Programs", PLGlobal.Instance.ProgramBGTexture, new Vector3(60f, -160f), new Vector2(num, num), Color.white, this.ShipInfoScreen_CompScansRoot.transform, UIWidget.Pivot.TopLeft);
		// Each weakness button gets a black background texture at the same spot, created first,
		// with the foreground button above it. The three sensor-focus buttons use SystemIcon
		// indices 0, 1 and 3, matching the data value 0, 1 or 3 their clicks send and that Update
		// compares with GetSensorWeaknessDataFromID(0).
		this.weaknessScanAttuneDmgBG = base.CreateTexture(PLGlobal.Instance.SystemIcon[0], new Vector3(130f, -70f), new Vector2(num, num), Color.black, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanAttuneDmgBG1 = base.CreateTexture(PLGlobal.Instance.SystemIcon[1], new Vector3(130f, -115f), new Vector2(num, num), Color.black, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanAttuneDmgBG3 = base.CreateTexture(PLGlobal.Instance.SystemIcon[3], new Vector3(130f, -160f), new Vector2(num, num), Color.black, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanAttuneDmg = base.CreateButtonEditable("weaknessScanAttuneDmg", PLGlobal.Instance.SystemIcon[0], new Vector3(130f, -70f), new Vector2(num, num), Color.white, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanAttuneDmg1 = base.CreateButtonEditable("weaknessScanAttuneDmg1", PLGlobal.Instance.SystemIcon[1], new Vector3(130f, -115f), new Vector2(num, num), Color.white, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanAttuneDmg3 = base.CreateButtonEditable("weaknessScanAttuneDmg3", PLGlobal.Instance.SystemIcon[3], new Vector3(130f, -160f), new Vector2(num, num), Color.white, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		// The Filled type makes fillAmount visible. Update sets it either to the active weakness's
		// GetCurrentSensorWeaknessLifetimeAlpha value or to the cooldown since the target's last
		// weakness.
		this.weaknessScanAttuneDmg.type = UIBasicSprite.Type.Filled;
		this.weaknessScanAttuneDmg1.type = UIBasicSprite.Type.Filled;
		this.weaknessScanAttuneDmg3.type = UIBasicSprite.Type.Filled;
		// The second column, at x 175, holds cyber defense, shield weak point and reactor. The
		// shield button's widget name is "weaknessScanShieldWeakPoint", which differs from its
		// field name; the click and hover switches use that string.
		this.weaknessScanCyberDefBG = base.CreateTexture((Texture2D)Resources.Load("Icons/53_Processer"), new Vector3(175f, -70f), new Vector2(num, num), Color.black, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanShieldsWeakPointBG = base.CreateTexture((Texture2D)Resources.Load("Icons/49_Warp"), new Vector3(175f, -115f), new Vector2(num, num), Color.black, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanReactorWeakPointBG = base.CreateTexture((Texture2D)Resources.Load("Icons/27_Reactor"), new Vector3(175f, -160f), new Vector2(num, num), Color.black, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanCyberDef = base.CreateButtonEditable("weaknessScanCyberDef", (Texture2D)Resources.Load("Icons/53_Processer"), new Vector3(175f, -70f), new Vector2(num, num), Color.white, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanShieldsWeakPoint = base.CreateButtonEditable("weaknessScanShieldWeakPoint", (Texture2D)Resources.Load("Icons/49_Warp"), new Vector3(175f, -115f), new Vector2(num, num), Color.white, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanReactorWeakPoint = base.CreateButtonEditable("weaknessScanReactor", (Texture2D)Resources.Load("Icons/27_Reactor"), new Vector3(175f, -160f), new Vector2(num, num), Color.white, this.ShipInfoScreen_WeaknessRoot.transform, UIWidget.Pivot.TopLeft);
		this.weaknessScanCyberDef.type = UIBasicSprite.Type.Filled;
		this.weaknessScanShieldsWeakPoint.type = UIBasicSprite.Type.Filled;
		this.weaknessScanReactorWeakPoint.type = UIBasicSprite.Type.Filled;
	}

	/// <summary>
	/// Treats the screen as ready only once SetupUI has assigned SensorPanel, the first widget it
	/// creates; until then Update returns right after the colour update.
	/// </summary>
	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.SensorPanel != null;
	}

	/// <summary>
	/// Per-frame refresh. Nothing past the colour update runs before setup, or when the local
	/// player is in another location. The frame then takes one of two paths. While an active scan
	/// runs, the overlay is shown and navigation is frozen; otherwise the info box, scan times, tab
	/// slide, drawer and detected list are updated, plus the target readouts on tab 1.
	/// </summary>
	public override void Update()
	{
		base.Update();
		this.UpdatePanelToTargetRootPanelColor(this.SensorPanel);
		if (!this.UIIsSetup())
		{
			return;
		}
		if (!this.LocalPlayerInSameLocation())
		{
			return;
		}
		// Active-scan path. Both drawer expansions, current and target, are forced to 0, so no
		// drawer is open when the scan ends.
		if (this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.IsActiveScanInProgress())
		{
			// IsPlayingActiveScanSound makes the start and stop sound events fire once per
			// transition rather than every frame.
			if (!this.IsPlayingActiveScanSound)
			{
				this.IsPlayingActiveScanSound = true;
				this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_progress");
			}
			this.ActiveScanBG.alpha = 1f;
			if (this.ClippingPanel != null)
			{
				this.ClippingPanel.enabled = false;
			}
			// Both clipping panels are switched off here and back on in the other path, so their
			// state follows the scan state every frame.
			this.ScanDrawerClippingPanel.enabled = false;
			this.MainScreen_ActiveScanExpansionCurrent = 0f;
			this.ShipInfoScreen_ActiveScanExpansionCurrent = 0f;
			this.MainScreen_ActiveScanExpansionTarget = 0f;
			this.ShipInfoScreen_ActiveScanExpansionTarget = 0f;
			// Lerp with t = deltaTime × 5 eases the alpha toward its target. At 60 fps t ≈ 0.083,
			// so an alpha of 1 becomes about 0.925 after one frame on its way to 0.1.
			this.SensorPanel.alpha = Mathf.Lerp(this.SensorPanel.alpha, 0.1f, Time.deltaTime * 5f);
			// Shifting the mask by (percent − 1) × 320 reveals the 320-px bar in proportion: 25%
			// gives -240 and 100% gives 0.
			this.ActiveScanMaskPanel.clipOffset = new Vector2((this.MyScreenHubBase.OptionalShipInfo.GetActiveScanPercent() - 1f) * 320f, 0f);
			// The info box is hidden while a scan runs, but IsInfoBoxActive is left unchanged, so
			// the other path shows the box again after the scan.
			if (this.InfoBoxBG.gameObject.activeSelf)
			{
				this.InfoBoxBG.gameObject.SetActive(false);
				return;
			}
		}
		else
		{
			if (this.IsPlayingActiveScanSound)
			{
				this.IsPlayingActiveScanSound = false;
				this.PlaySoundEventOnAllClonedScreens("stop_ship_generic_internal_computer_ui_progress");
			}
			if (this.ClippingPanel != null)
			{
				this.ClippingPanel.enabled = true;
			}
			this.ScanDrawerClippingPanel.enabled = true;
			this.SensorPanel.alpha = Mathf.Lerp(this.SensorPanel.alpha, 1f, Time.deltaTime * 5f);
			this.ActiveScanBG.alpha = 0f;
			// Typewriter reveal: num is how many characters have been revealed, at 400 per second
			// since SetInfoBox. Before the end is reached, an NGUI colour tag "[000000]" is
			// inserted at that index so the rest is drawn in that colour. For example, 0.05 s
			// after SetInfoBox num is 20, and only the first 20 characters keep their normal
			// colour. Once num passes the length, the plain text is shown.
			if (this.IsInfoBoxActive)
			{
				this.InfoBoxTitle.text = this.InfoBoxTitleStr;
				int num = Mathf.RoundToInt((Time.time - this.InfoBox_LastSetTime) * 400f);
				if (num > this.InfoBoxTextStr.Length)
				{
					this.InfoBoxText.text = this.InfoBoxTextStr;
				}
				else
				{
					string text = this.InfoBoxTextStr.Insert(num, "[000000]");
					text.Insert(text.Length, "[-]");
					this.InfoBoxText.text = text;
				}
				// The box height is 50 px plus a quarter of the text label's height. num2 is half
				// the box height and places the title, text and close button relative to the box
				// centre. A 400-px text gives a 150-px box and num2 = 75, so the title sits at y
				// 65 and the text at y 25.
				this.InfoBoxBG.height = 50 + Mathf.RoundToInt((float)this.InfoBoxText.height * 0.25f);
				float num2 = (float)this.InfoBoxBG.height * 0.5f;
				this.InfoBoxTitle.transform.localPosition = new Vector3(-180f, num2 - 10f);
				this.InfoBoxText.transform.localPosition = new Vector3(-160f, num2 - 50f);
				this.InfoBoxCloseButton.transform.localPosition = new Vector3(140f, num2 - 10f);
				// For a top message num2 becomes 215, so the box's top edge lands at y 215 and its
				// centre at 215 − height/2. Otherwise the centre is at 0 and the box is centred.
				// With a 150-px box that is y 140 versus y 0.
				if (this.InfoBox_IsTopMsg)
				{
					num2 = 215f;
				}
				this.InfoBoxBG.transform.localPosition = new Vector3(0f, num2 - (float)this.InfoBoxBG.height * 0.5f);
			}
			// SetActive is called only when the state actually differs.
			if (this.InfoBoxBG.gameObject.activeSelf != this.IsInfoBoxActive)
			{
				this.InfoBoxBG.gameObject.SetActive(this.IsInfoBoxActive);
			}
			// Scan time labels show the total seconds rounded to a whole number, so 12.6 becomes
			// "13 s". They are written through the cached format strings and SafeLabelSetText on
			// every frame.
			PLGlobal.SafeLabelSetText(this.MainScreen_ActiveScanTimeLabels[0], this.cMainScreen_ActiveScanTimeLabels0.ToString(Mathf.RoundToInt(this.MyScreenHubBase.OptionalShipInfo.GetTotalSecondsForScanID(EActiveScanType.EM_SWEEP))));
			PLGlobal.SafeLabelSetText(this.MainScreen_ActiveScanTimeLabels[1], this.cMainScreen_ActiveScanTimeLabels1.ToString(Mathf.RoundToInt(this.MyScreenHubBase.OptionalShipInfo.GetTotalSecondsForScanID(EActiveScanType.QT_SWEEP))));
			this.MainScreen_ActiveScanBG.alpha = 1f;
			// xLerp eases toward ActiveTabIndex + 1, and ScrollRoot's x is (xLerp − 1) × -512.
			// That gives 0 on tab 0 and -512 on tab 1, which brings the ship-info panel (placed at
			// x 512) into view.
			this.xLerp = Mathf.Lerp(this.xLerp, (float)(this.ActiveTabIndex + 1), Time.deltaTime * 5f);
			this.ScrollRoot.transform.localPosition = new Vector3((this.xLerp - 1f) * -512f, 0f, 0f);
			// The drawer's scroll root follows the same horizontal slide, so it leaves with the
			// main tab. Its y runs from -200 when collapsed (expansion 0) to 0 when fully open
			// (expansion 1).
			this.MainScreen_ActiveScanExpansionCurrent = Mathf.Lerp(this.MainScreen_ActiveScanExpansionCurrent, this.MainScreen_ActiveScanExpansionTarget, Time.deltaTime * 5f);
			this.MainScreen_ActiveScanScrollRoot.transform.localPosition = new Vector3((this.xLerp - 1f) * -512f, -200f + this.MainScreen_ActiveScanExpansionCurrent * 200f);
			// The list behind the drawers fades as either drawer opens: alpha = 1 − 0.9 × the
			// larger expansion, so a fully open drawer leaves it at 0.1.
			this.ClippingPanel.alpha = 1f - Mathf.Max(this.MainScreen_ActiveScanExpansionCurrent, this.ShipInfoScreen_ActiveScanExpansionCurrent) * 0.9f;
			if (this.MyScreenHubBase.OptionalShipInfo != null)
			{
				this.UpdateDetectedObjectList();
			}
			// Ship-info tab. The tab falls back to 0 when the chosen object stops being detected
			// by this ship, or when there is neither a target ship nor a target object.
			if (this.ActiveTabIndex == 1)
			{
				if (this.TargetSensorObject != null && !this.TargetSensorObject.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
				{
					this.ActiveTabIndex = 0;
				}
				// The tactical readout is rebuilt at most every 2 s. DoInput sets
				// lastTacticalUpdateTime to 0 on selection, so the first Update after choosing a
				// target rebuilds it at once (once the game clock has passed 2 s). The rebuild
				// also refreshes the localised target name.
				if (this.TargetSensorObject != null && Time.time - this.lastTacticalUpdateTime > 2f)
				{
					this.lastTacticalUpdateTime = Time.time;
					List<PLSensorObjectString> autoSensorStrings = this.TargetSensorObject.GetAutoSensorStrings(this.MyScreenHubBase.OptionalShipInfo);
					StringBuilder stringBuilder = new StringBuilder(50);
					// The count is capped at 6 entries, each prefixed "- " and separated by
					// newlines. Fewer strings give fewer lines, and none gives an empty readout.
					int i = Mathf.Min(6, autoSensorStrings.Count);
					for (int j = 0; j < i; j++)
					{
						if (j != 0)
						{
							stringBuilder.Append("\n");
						}
						stringBuilder.Append("- ");
						stringBuilder.Append(PLLocalize.Localize(autoSensorStrings[j].String, false));
					}
					this.tacticalReadoutString = stringBuilder.ToString();
					this.ShipInfoScreen_ShipName.text = PLLocalize.Localize(this.TargetSensorObject.GetName(), false);
					PLGlobal.SafeLabelSetText(this.ShipInfoScreen_TacticalReadout, this.tacticalReadoutString);
				}
				// num3 is the target's detection signal and stays 0 when there is no
				// OptionalShipInfo. The thresholds 3, 10 and 18 below compare against it to decide
				// which groups appear.
				float num3 = 0f;
				if (this.TargetShip != null)
				{
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num3 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					this.ShipInfoScreen_SignalStrength.text = num3.ToString("0.0");
					// The fill is 20 px per signal unit, clamped to 0–400: signal 10 gives 200 px,
					// and 20 or more fills the whole bar.
					this.ShipInfoScreen_SignalStrengthFill.SetDimensions(Mathf.RoundToInt(400f * Mathf.Clamp01(num3 * 0.05f)), 20);
					// Power bars refresh every 0.5 s and only for a target with a reactor. Below
					// signal 3 each level is treated as 0, which shifts the mask by -width and
					// hides the bar.
					if (this.TargetShip.MyReactor != null && Time.time - this.lastPowerUsageUpdateTime > 0.5f)
					{
						this.lastPowerUsageUpdateTime = Time.time;
						for (int k = 0; k < 4; k++)
						{
							float num4 = 0f;
							if (num3 >= 3f)
							{
								num4 = PLReactor.GetPowerLevelOfType(this.TargetShip.MyStats, k);
							}
							this.ShipInfoScreen_PowerLevelBarMaskPanels[k].clipOffset = new Vector2((num4 - 1f) * this.ShipInfoScreen_PowerLevelBars[k].width, 0f);
						}
					}
					// Distances are the gap between sensor positions times 5, shown in km after a
					// further × 0.001, so a gap of 400 units reads "2.0 km".
					float magnitude = (this.TargetShip.GetCurrentSensorPosition() - this.MyScreenHubBase.OptionalShipInfo.GetCurrentSensorPosition()).magnitude * 5f;
					this.ShipInfoScreen_LeftInfoTextLabel.text = PLLocalize.Localize("DIST", false) + "\n" + PLLocalize.Localize("EM SIG", false);
					if (this.TargetShip.MySensorObjectShip != null)
					{
						this.ShipInfoScreen_RightInfoTextLabel.text = (magnitude * 0.001f).ToString("0.0") + " " + PLLocalize.Localize("km", false) + "\n" + this.TargetShip.MySensorObjectShip.EMSignature.ToString("0.0");
					}
				}
				else if (this.TargetSensorObject != null)
				{
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num3 = this.TargetSensorObject.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetSensorObject.GetPosition() - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetSensorObject.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetSensorObject);
					}
					this.ShipInfoScreen_SignalStrength.text = num3.ToString("0.0");
					this.ShipInfoScreen_SignalStrengthFill.SetDimensions(Mathf.RoundToInt(400f * Mathf.Clamp01(num3 * 0.05f)), 20);
					// For a non-ship object the power levels are hidden at once. The distance row
					// appears only when HasLocation is true; otherwise only the EM signature is
					// shown.
					this.ShipInfoScreen_PowerLevelsRoot.alpha = 0f;
					float magnitude2 = (this.TargetSensorObject.GetPosition() - this.MyScreenHubBase.OptionalShipInfo.GetCurrentSensorPosition()).magnitude * 5f;
					if (this.TargetSensorObject.HasLocation())
					{
						this.ShipInfoScreen_LeftInfoTextLabel.text = PLLocalize.Localize("DIST", false) + "\n" + PLLocalize.Localize("EM SIG", false);
						this.ShipInfoScreen_RightInfoTextLabel.text = (magnitude2 * 0.001f).ToString("0.0") + " km\n" + this.TargetSensorObject.EMSignature.ToString("0.0");
					}
					else
					{
						this.ShipInfoScreen_LeftInfoTextLabel.text = PLLocalize.Localize("EM SIG", false);
						this.ShipInfoScreen_RightInfoTextLabel.text = this.TargetSensorObject.EMSignature.ToString("0.0");
					}
				}
				else
				{
					this.ActiveTabIndex = 0;
				}
				// Each group needs a target ship, not just an object: power levels appear from
				// signal 3, component scans from 10 and weaknesses from 18. Alpha 0 hides a group,
				// and OnButtonHover skips tooltips for buttons whose final alpha is 0.01 or less.
				if (this.TargetShip != null && num3 >= 3f)
				{
					this.ShipInfoScreen_PowerLevelsRoot.alpha = 1f;
				}
				else
				{
					this.ShipInfoScreen_PowerLevelsRoot.alpha = 0f;
				}
				if (this.TargetShip != null && num3 >= 10f)
				{
					this.ShipInfoScreen_CompScansRoot.alpha = 1f;
				}
				else
				{
					this.ShipInfoScreen_CompScansRoot.alpha = 0f;
				}
				if (this.TargetShip != null && num3 >= 18f)
				{
					this.ShipInfoScreen_WeaknessRoot.alpha = 1f;
				}
				else
				{
					this.ShipInfoScreen_WeaknessRoot.alpha = 0f;
				}
				// The markers and backgrounds follow the same thresholds, so each lit marker and
				// background goes with the group that is visible.
				this.ShipInfoScreen_SignalStrengthFill_Level2.enabled = (this.TargetShip != null && num3 >= 3f);
				this.ShipInfoScreen_SignalStrengthFill_Level3.enabled = (this.TargetShip != null && num3 >= 10f);
				this.ShipInfoScreen_SignalStrengthFill_Level4.enabled = (this.TargetShip != null && num3 >= 18f);
				this.powerLevelsBG.enabled = this.ShipInfoScreen_SignalStrengthFill_Level2.enabled;
				this.compsBG.enabled = this.ShipInfoScreen_SignalStrengthFill_Level3.enabled;
				this.weaknessBG.enabled = this.ShipInfoScreen_SignalStrengthFill_Level4.enabled;
				// Sets the weakness icon states. The three sensor-focus icons share the ATTUNE_DMG
				// weakness and are told apart by its data value (0, 1 or 3). num5 is -1 when that
				// weakness is inactive, so none of the three lights then.
				if (this.TargetShip != null)
				{
					bool flag = this.TargetShip.IsSensorWeaknessActive(ESensorWeakness.ATTUNE_DMG);
					bool flag2 = this.TargetShip.IsSensorWeaknessActive(ESensorWeakness.CYBERDEF_WEAKNESS);
					bool flag3 = this.TargetShip.IsSensorWeaknessActive(ESensorWeakness.SHLD_WEAKPOINT);
					bool flag4 = this.TargetShip.IsSensorWeaknessActive(ESensorWeakness.REACTOR_WEAKNESS);
					int num5 = flag ? this.TargetShip.GetSensorWeaknessDataFromID(0) : -1;
					// An active icon takes class colour index 2 and pulses its alpha between 0.6
					// and 1.0 as 0.8 + 0.2·sin(9t), a period of about 0.7 s. An inactive icon is
					// 80% white at full alpha, the same colour OnButtonMouseAway restores.
					this.weaknessScanAttuneDmg.color = PLInGameUI.FromAlpha((flag && num5 == 0) ? PLGlobal.Instance.ClassColors[2] : (this.UI_White * 0.8f), (flag && num5 == 0) ? (Mathf.Sin(Time.time * 9f) * 0.2f + 0.8f) : 1f);
					this.weaknessScanAttuneDmg1.color = PLInGameUI.FromAlpha((flag && num5 == 1) ? PLGlobal.Instance.ClassColors[2] : (this.UI_White * 0.8f), (flag && num5 == 1) ? (Mathf.Sin(Time.time * 9f) * 0.2f + 0.8f) : 1f);
					this.weaknessScanAttuneDmg3.color = PLInGameUI.FromAlpha((flag && num5 == 3) ? PLGlobal.Instance.ClassColors[2] : (this.UI_White * 0.8f), (flag && num5 == 3) ? (Mathf.Sin(Time.time * 9f) * 0.2f + 0.8f) : 1f);
					this.weaknessScanCyberDef.color = PLInGameUI.FromAlpha(flag2 ? PLGlobal.Instance.ClassColors[2] : (this.UI_White * 0.8f), flag2 ? (Mathf.Sin(Time.time * 9f) * 0.2f + 0.8f) : 1f);
					this.weaknessScanShieldsWeakPoint.color = PLInGameUI.FromAlpha(flag3 ? PLGlobal.Instance.ClassColors[2] : (this.UI_White * 0.8f), flag3 ? (Mathf.Sin(Time.time * 9f) * 0.2f + 0.8f) : 1f);
					this.weaknessScanReactorWeakPoint.color = PLInGameUI.FromAlpha(flag4 ? PLGlobal.Instance.ClassColors[2] : (this.UI_White * 0.8f), flag4 ? (Mathf.Sin(Time.time * 9f) * 0.2f + 0.8f) : 1f);
					// num6 is the time since the target last received any weakness, clamped to
					// 0–5. Inactive icons fill as num6 × 0.2, so they are half full 2.5 s after a
					// weakness and full at 5 s, the point at which OnButtonClick accepts a new
					// weakness.
					float num6 = Mathf.Clamp(Time.time - this.TargetShip.LastRecievedWeaknessTime, 0f, 5f);
					this.weaknessScanAttuneDmg.fillAmount = ((flag && num5 == 0) ? this.TargetShip.GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness.ATTUNE_DMG) : Mathf.Clamp01(num6 * 0.2f));
					this.weaknessScanAttuneDmg1.fillAmount = ((flag && num5 == 1) ? this.TargetShip.GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness.ATTUNE_DMG) : Mathf.Clamp01(num6 * 0.2f));
					this.weaknessScanAttuneDmg3.fillAmount = ((flag && num5 == 3) ? this.TargetShip.GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness.ATTUNE_DMG) : Mathf.Clamp01(num6 * 0.2f));
					this.weaknessScanCyberDef.fillAmount = (flag2 ? this.TargetShip.GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness.CYBERDEF_WEAKNESS) : Mathf.Clamp01(num6 * 0.2f));
					this.weaknessScanShieldsWeakPoint.fillAmount = (flag3 ? this.TargetShip.GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness.SHLD_WEAKPOINT) : Mathf.Clamp01(num6 * 0.2f));
					this.weaknessScanReactorWeakPoint.fillAmount = (flag4 ? this.TargetShip.GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness.REACTOR_WEAKNESS) : Mathf.Clamp01(num6 * 0.2f));
					// Each background is 55% of its icon's colour at the same alpha, so the
					// unfilled part of a Filled icon shows a dim copy underneath.
					this.weaknessScanAttuneDmgBG.color = PLInGameUI.FromAlpha(this.weaknessScanAttuneDmg.color * 0.55f, this.weaknessScanAttuneDmg.color.a);
					this.weaknessScanAttuneDmgBG1.color = PLInGameUI.FromAlpha(this.weaknessScanAttuneDmg1.color * 0.55f, this.weaknessScanAttuneDmg1.color.a);
					this.weaknessScanAttuneDmgBG3.color = PLInGameUI.FromAlpha(this.weaknessScanAttuneDmg3.color * 0.55f, this.weaknessScanAttuneDmg3.color.a);
					this.weaknessScanCyberDefBG.color = PLInGameUI.FromAlpha(this.weaknessScanCyberDef.color * 0.55f, this.weaknessScanCyberDef.color.a);
					this.weaknessScanShieldsWeakPointBG.color = PLInGameUI.FromAlpha(this.weaknessScanShieldsWeakPoint.color * 0.55f, this.weaknessScanShieldsWeakPoint.color.a);
					this.weaknessScanReactorWeakPointBG.color = PLInGameUI.FromAlpha(this.weaknessScanReactorWeakPoint.color * 0.55f, this.weaknessScanReactorWeakPoint.color.a);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Keeps one row per detected sensor object on the main tab. Adding rows is throttled, while
	/// pruning and layout run on every call. Rows are parented under MainScreenRootPanel, so they
	/// slide with the main tab.
	/// </summary>
	private void UpdateDetectedObjectList()
	{
		// New rows are looked for on about one call in 30 (Random.Range(0, 30) returns 0–29). This
		// happens only when GetCPEI is non-null and the ship is not in warp, so a newly detected
		// object can take a while to get a row.
		if (PLEncounterManager.Instance.GetCPEI() != null && UnityEngine.Random.Range(0, 30) == 0 && !this.MyScreenHubBase.OptionalShipInfo.InWarp)
		{
			using (List<PLSensorObject>.Enumerator enumerator = this.MyScreenHubBase.OptionalShipInfo.GetAllSensorObjects().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLSensorObject plsensorObject = enumerator.Current;
					// DoesSensorObjectHaveDrawObject prevents a second row for the same object. It
					// is a linear scan, so each check is one pass over the existing rows.
					if (plsensorObject != null && !this.DoesSensorObjectHaveDrawObject(plsensorObject) && plsensorObject.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
					{
						PLDetectedDrawObject item = new PLDetectedDrawObject
						{
							SensorObject = plsensorObject,
							RootPanel = base.CreateBlankPanel("RootPanel_ShipDetectedObject", Vector3.zero, new Vector2(512f, 512f), this.MainScreenRootPanel.transform, UIWidget.Pivot.Center)
						};
						// The background sprite is also the row's hit area in DoInput, and it
						// joins AllStylizedElements with the other themed sprites.
						item.BGSprite = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(-220f, 25f), new Vector2(440f, 48f), this.UI_White, item.RootPanel.transform, UIWidget.Pivot.TopLeft);
						this.AllStylizedElements.Add(item.BGSprite);
						item.NameLabel = base.CreateLabel("---", new Vector3(-200f, 0f), 13, this.UI_White, item.RootPanel.transform, UIWidget.Pivot.Left);
						item.DistLabel = base.CreateLabel("---", new Vector3(200f, 0f), 13, this.UI_White, item.RootPanel.transform, UIWidget.Pivot.Right);
						this.AllDetectedObjectDrawObjects.Add(item);
					}
				}
			}
		}
		// Rows to delete are collected first and removed after the loop, because removing from a
		// List inside its foreach throws InvalidOperationException.
		List<PLDetectedDrawObject> list = new List<PLDetectedDrawObject>();
		int num = 0;
		foreach (PLDetectedDrawObject pldetectedDrawObject in this.AllDetectedObjectDrawObjects)
		{
			if (pldetectedDrawObject != null && pldetectedDrawObject.SensorObject != null && pldetectedDrawObject.RootPanel != null)
			{
				PLSensorObjectShip plsensorObjectShip = pldetectedDrawObject.SensorObject as PLSensorObjectShip;
				// Non-ship objects are kept whenever detected. A ship row is kept only when its
				// ship info exists and either its TagID is not -1 or it is this ship itself;
				// otherwise the row is deleted.
				if (plsensorObjectShip == null || (plsensorObjectShip.MyShipInfo != null && (plsensorObjectShip.MyShipInfo.TagID != -1 || plsensorObjectShip.MyShipInfo == this.MyScreenHubBase.OptionalShipInfo)))
				{
					if (pldetectedDrawObject.SensorObject.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
					{
						// Kept rows are stacked 48 px apart from y 180 downward, in list order:
						// 180, 132, 84 and so on. Only kept rows advance num, so deleted rows
						// leave no gaps.
						pldetectedDrawObject.RootPanel.transform.localPosition = new Vector3(0f, 180f - 48f * (float)num);
						num++;
						// The name is set once, then re-read on about 0.1% of calls, so a changed
						// name shows up eventually without localising on every frame.
						if (!pldetectedDrawObject.Name_Initialized || UnityEngine.Random.value < 0.001f)
						{
							pldetectedDrawObject.Name_Initialized = true;
							pldetectedDrawObject.NameLabel.text = PLLocalize.Localize(pldetectedDrawObject.SensorObject.GetName(), false);
						}
						if (pldetectedDrawObject.SensorObject.HasLocation())
						{
							// Uses the same × 5 and × 0.001 distance scale as the ship-info tab;
							// objects without a location show "--".
							float magnitude = (pldetectedDrawObject.SensorObject.GetPosition() - this.MyScreenHubBase.OptionalShipInfo.GetCurrentSensorPosition()).magnitude * 5f;
							PLGlobal.SafeLabelSetText(pldetectedDrawObject.DistLabel, pldetectedDrawObject.cDistLabel.ToString(magnitude * 0.001f));
						}
						else
						{
							PLGlobal.SafeLabelSetText(pldetectedDrawObject.DistLabel, "--");
						}
					}
					else
					{
						list.Add(pldetectedDrawObject);
					}
				}
				else
				{
					list.Add(pldetectedDrawObject);
				}
			}
			else
			{
				list.Add(pldetectedDrawObject);
			}
		}
		// Destroys each removed row's root panel game object, taking its child widgets with it,
		// before dropping the entry from the list.
		foreach (PLDetectedDrawObject pldetectedDrawObject2 in list)
		{
			if (pldetectedDrawObject2 != null)
			{
				if (pldetectedDrawObject2.RootPanel != null)
				{
					UnityEngine.Object.Destroy(pldetectedDrawObject2.RootPanel.gameObject);
				}
				this.AllDetectedObjectDrawObjects.Remove(pldetectedDrawObject2);
			}
		}
	}

	/// <summary>
	/// Handles hover and click for the custom hit areas that are not NGUI buttons: the drawer
	/// background, the detected rows and the back button. mouseUpFrame marks a click on this frame,
	/// and each handler that acts on it sets it to false, so one click triggers only one action.
	/// </summary>
	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		if (this.MyScreenHubBase.OptionalShipInfo == null)
		{
			return;
		}
		// inMouseLoc is multiplied by 512 on both axes before screenPointToUI converts it; every
		// rect test below uses the result.
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		UnityEngine.Object x;
		if (this.ActiveTabIndex == 0)
		{
			UIWidget mainScreen_ActiveScanBG = this.MainScreen_ActiveScanBG;
			x = mainScreen_ActiveScanBG;
			if (x != null)
			{
				Rect uirectOfWidget = this.GetUIRectOfWidget(mainScreen_ActiveScanBG);
				// Clicking the drawer background toggles the drawer open or closed, but not while
				// a scan runs. A click anywhere else while the drawer target is at least 0.99
				// closes it.
				if (inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uirectOfWidget) && !this.MyScreenHubBase.OptionalShipInfo.IsActiveScanInProgress())
				{
					mainScreen_ActiveScanBG.color = this.UI_White;
					if (this.mouseUpFrame)
					{
						this.mouseUpFrame = false;
						if (this.MainScreen_ActiveScanExpansionTarget != 1f)
						{
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_on");
							this.MainScreen_ActiveScanExpansionTarget = 1f;
						}
						else
						{
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_off");
							this.MainScreen_ActiveScanExpansionTarget = 0f;
						}
					}
				}
				else
				{
					mainScreen_ActiveScanBG.color = this.UI_DarkGrey;
					if (this.mouseUpFrame && this.MainScreen_ActiveScanExpansionTarget >= 0.99f)
					{
						this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_off");
						this.mouseUpFrame = false;
						this.MainScreen_ActiveScanExpansionTarget = 0f;
					}
				}
			}
			foreach (PLDetectedDrawObject pldetectedDrawObject in this.AllDetectedObjectDrawObjects)
			{
				if (pldetectedDrawObject != null && pldetectedDrawObject.SensorObject != null)
				{
					Rect uirectOfWidget2 = this.GetUIRectOfWidget(pldetectedDrawObject.BGSprite);
					// A row responds only when no info box is open, the drawer target is at most
					// 0.01, the mouse is captured and no scan runs; in every other case it is
					// tinted dark grey.
					if (!this.IsInfoBoxActive && !(this.MainScreen_ActiveScanExpansionTarget > 0.01f) && inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uirectOfWidget2) && !this.MyScreenHubBase.OptionalShipInfo.IsActiveScanInProgress())
					{
						pldetectedDrawObject.BGSprite.color = this.UI_White;
						if (this.mouseUpFrame)
						{
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
							this.mouseUpFrame = false;
							// Selecting a row switches to tab 1. TargetShip is set only when the
							// object's runtime type is exactly PLSensorObjectShip, because GetType
							// is compared to typeof rather than tested with is. Otherwise
							// TargetShip stays null and the tab shows the object-only readout.
							this.ActiveTabIndex = 1;
							this.TargetShip = null;
							if (pldetectedDrawObject.SensorObject.GetType() == typeof(PLSensorObjectShip))
							{
								PLSensorObjectShip plsensorObjectShip = (PLSensorObjectShip)pldetectedDrawObject.SensorObject;
								if (plsensorObjectShip != null)
								{
									this.TargetShip = plsensorObjectShip.MyShipInfo;
								}
							}
							this.TargetSensorObject = pldetectedDrawObject.SensorObject;
							this.lastTacticalUpdateTime = 0f;
						}
					}
					else
					{
						pldetectedDrawObject.BGSprite.color = this.UI_DarkGrey;
					}
				}
			}
		}
		else
		{
			// Any tab other than 0 closes the main drawer.
			this.MainScreen_ActiveScanExpansionTarget = 0f;
		}
		if (this.ActiveTabIndex == 1)
		{
			UIWidget shipInfoScreen_ActiveScanBG = this.ShipInfoScreen_ActiveScanBG;
			x = shipInfoScreen_ActiveScanBG;
			if (x != null)
			{
				Rect uirectOfWidget3 = this.GetUIRectOfWidget(shipInfoScreen_ActiveScanBG);
				// The ship-info drawer responds only for a target ship that is not a player ship,
				// or for a target object that is a planet.
				bool flag = false;
				if (this.TargetShip != null && !this.TargetShip.GetIsPlayerShip())
				{
					flag = true;
				}
				else if (this.TargetSensorObject != null && this.TargetSensorObject.IsPlanet())
				{
					flag = true;
				}
				if (inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uirectOfWidget3) && !this.MyScreenHubBase.OptionalShipInfo.IsActiveScanInProgress() && flag)
				{
					shipInfoScreen_ActiveScanBG.color = this.UI_White;
					if (this.mouseUpFrame)
					{
						this.mouseUpFrame = false;
						if (this.ShipInfoScreen_ActiveScanExpansionTarget != 1f)
						{
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_on");
							this.ShipInfoScreen_ActiveScanExpansionTarget = 1f;
						}
						else
						{
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_off");
							this.ShipInfoScreen_ActiveScanExpansionTarget = 0f;
						}
					}
				}
				else
				{
					shipInfoScreen_ActiveScanBG.color = this.UI_DarkGrey;
					if (this.mouseUpFrame && this.ShipInfoScreen_ActiveScanExpansionTarget >= 0.99f)
					{
						this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_off");
						this.mouseUpFrame = false;
						this.ShipInfoScreen_ActiveScanExpansionTarget = 0f;
					}
				}
			}
			// The back button is hit-tested on its root widget's rect. A click returns to tab 0
			// and ends input handling for this frame.
			x = this.ShipInfoScreen_BackButtonTriangleRootPosition;
			UIWidget objectNullable = x as UIWidget;
			if (objectNullable != null)
			{
				Rect uirectOfWidget4 = this.GetUIRectOfWidget(objectNullable);
				if (inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uirectOfWidget4))
				{
					this.ShipInfoScreen_BackButtonTriangle.color = this.UI_White;
					if (this.mouseUpFrame)
					{
						this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_off");
						this.mouseUpFrame = false;
						this.ActiveTabIndex = 0;
						return;
					}
				}
				else
				{
					this.ShipInfoScreen_BackButtonTriangle.color = this.UI_Grey;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first row whose SensorObject == inSensObj, or null when none matches.
	/// </summary>
	private PLDetectedDrawObject GetDrawObjectFromSensorObject(PLSensorObject inSensObj)
	{
		using (List<PLDetectedDrawObject>.Enumerator enumerator = this.AllDetectedObjectDrawObjects.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLDetectedDrawObject pldetectedDrawObject = enumerator.Current;
				if (pldetectedDrawObject != null && pldetectedDrawObject.SensorObject == inSensObj)
				{
					return pldetectedDrawObject;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan as GetDrawObjectFromSensorObject but returns only whether a match exists;
	/// UpdateDetectedObjectList uses it to avoid duplicate rows.
	/// </summary>
	public bool DoesSensorObjectHaveDrawObject(PLSensorObject inSensObj)
	{
		using (List<PLDetectedDrawObject>.Enumerator enumerator = this.AllDetectedObjectDrawObjects.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLDetectedDrawObject pldetectedDrawObject = enumerator.Current;
				if (pldetectedDrawObject != null && pldetectedDrawObject.SensorObject == inSensObj)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Appends the common report for one component. A "--Type/Level--" section gives the name with
	/// the level shown one higher than stored, so Level 0 prints "Level 1". A "--Stats--" section
	/// follows, and a null component writes "None" in both sections.
	/// </summary>
	private void StandardComponentOutputForInfoBox(StringBuilder scanResults, PLShipComponent comp)
	{
		scanResults.AppendLine("--Type/Level--");
		if (comp != null)
		{
			scanResults.Append("    ");
			scanResults.Append(comp.Name);
			scanResults.Append("  (Level ");
			scanResults.Append(comp.Level + 1);
			scanResults.Append(")\n");
		}
		else
		{
			scanResults.AppendLine("    None");
		}
		scanResults.AppendLine("\n--Stats--");
		if (comp != null)
		{
			// Stat lines arrive as two newline-separated columns and are paired by index, only up
			// to the shorter column, so surplus lines in the longer one are dropped. A newline
			// precedes every pair but the first.
			string[] array = comp.GetStatLineLeft().Split(new char[]
			{
				'\n'
			});
			string[] array2 = comp.GetStatLineRight().Split(new char[]
			{
				'\n'
			});
			for (int i = 0; i < array.Length; i++)
			{
				if (i < array2.Length)
				{
					if (i != 0)
					{
						scanResults.Append("\n");
					}
					scanResults.Append("    ");
					scanResults.Append(array[i]);
					scanResults.Append("     ");
					scanResults.Append(array2[i]);
				}
			}
			// Extra lines pair the same way but skip any entry whose left text is exactly "-".
			string[] array3 = comp.GetExtraLineLeft().Split(new char[]
			{
				'\n'
			});
			string[] array4 = comp.GetExtraLineRight().Split(new char[]
			{
				'\n'
			});
			for (int j = 0; j < array3.Length; j++)
			{
				if (j < array4.Length)
				{
					if (array3[j] != "-")
					{
						if (j != 0)
						{
							scanResults.Append("\n");
						}
						scanResults.Append("    ");
						scanResults.Append(array3[j]);
						scanResults.Append("     ");
						scanResults.Append(array4[j]);
					}
				}
			}
			return;
		}
		scanResults.AppendLine("    None");
	}

	/// <summary>
	/// Click dispatcher keyed on the widget's name, with ShouldProcessButton gating every click
	/// first. While a scan runs, only the cancel button does anything. Otherwise the name picks one
	/// action: start a scan, open a component report, add a weakness or close the info box.
	/// </summary>
	public override void OnButtonClick(UIWidget inButton)
	{
		if (!this.ShouldProcessButton(inButton))
		{
			return;
		}
		base.OnButtonClick(inButton);
		if (this.MyScreenHubBase.OptionalShipInfo.IsActiveScanInProgress())
		{
			if (inButton.name == "MainScreen_CancelButton")
			{
				// Cancel is sent to all clients with this ship's ID.
				PLServer.Instance.photonView.RPC("CancelActiveScan", PhotonTargets.All, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID
				});
				return;
			}
		}
		else
		{
			string name = inButton.name;
			if (name != null)
			{
				switch (name)
				{
				case "MS_ActiveScanButton0":
					// Scan buttons are ignored while the info box is open. Button 0 starts scan
					// index 0 and button 1 index 1, each sent to all clients with this ship's ID.
					if (this.IsInfoBoxActive)
					{
						return;
					}
					PLServer.Instance.photonView.RPC("StartActiveScan", PhotonTargets.All, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						0
					});
					return;
				case "MS_ActiveScanButton1":
					if (this.IsInfoBoxActive)
					{
						return;
					}
					PLServer.Instance.photonView.RPC("StartActiveScan", PhotonTargets.All, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						1
					});
					return;
				// Each component report needs a target ship and a detection signal strictly above
				// 10, recomputed here from the current distance. A signal of exactly 10.0 returns
				// without a report.
				case "compScan_Reactor":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num2 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num2 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num2 <= 10f)
					{
						return;
					}
					// The report opens as a top message, so Update pins the box to the top edge.
					PLReactor shipComponent = this.TargetShip.MyStats.GetShipComponent<PLReactor>(ESlotType.E_COMP_REACTOR, false);
					StringBuilder stringBuilder = new StringBuilder();
					this.StandardComponentOutputForInfoBox(stringBuilder, shipComponent);
					this.SetInfoBox("Reactor Scan", stringBuilder.ToString(), true);
					return;
				}
				case "compScan_Hull":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num3 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num3 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num3 <= 10f)
					{
						return;
					}
					PLHull shipComponent2 = this.TargetShip.MyStats.GetShipComponent<PLHull>(ESlotType.E_COMP_HULL, false);
					StringBuilder stringBuilder2 = new StringBuilder();
					this.StandardComponentOutputForInfoBox(stringBuilder2, shipComponent2);
					this.SetInfoBox("Hull Scan", stringBuilder2.ToString(), true);
					return;
				}
				case "compScan_Shld":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num4 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num4 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num4 <= 10f)
					{
						return;
					}
					PLShieldGenerator shipComponent3 = this.TargetShip.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false);
					StringBuilder stringBuilder3 = new StringBuilder();
					this.StandardComponentOutputForInfoBox(stringBuilder3, shipComponent3);
					this.SetInfoBox("Shield Scan", stringBuilder3.ToString(), true);
					return;
				}
				case "compScan_Turret":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num5 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num5 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num5 <= 10f)
					{
						return;
					}
					PLMegaTurret shipComponent4 = this.TargetShip.MyStats.GetShipComponent<PLMegaTurret>(ESlotType.E_COMP_MAINTURRET, false);
					StringBuilder stringBuilder4 = new StringBuilder();
					// The weapon report does not use StandardComponentOutputForInfoBox. It lists
					// the main turret with its paired stat lines, each ending in a newline, then
					// every turret and auto turret by name and displayed level. The "--Other
					// Turrets--" section prints nothing under its heading when both lists are
					// empty.
					stringBuilder4.AppendLine("--Main Turret--");
					if (shipComponent4 != null)
					{
						stringBuilder4.Append("    ");
						stringBuilder4.Append(shipComponent4.Name);
						stringBuilder4.Append("  (Level ");
						stringBuilder4.Append(shipComponent4.Level + 1);
						stringBuilder4.Append(")\n");
					}
					else
					{
						stringBuilder4.AppendLine("    None");
					}
					if (shipComponent4 != null)
					{
						string[] array = shipComponent4.GetStatLineLeft().Split(new char[]
						{
							'\n'
						});
						string[] array2 = shipComponent4.GetStatLineRight().Split(new char[]
						{
							'\n'
						});
						for (int i = 0; i < array.Length; i++)
						{
							if (i < array2.Length)
							{
								stringBuilder4.Append("    ");
								stringBuilder4.Append(array[i]);
								stringBuilder4.Append("     ");
								stringBuilder4.Append(array2[i]);
								stringBuilder4.Append("\n");
							}
						}
					}
					stringBuilder4.AppendLine("--Other Turrets--");
					foreach (PLShipComponent plshipComponent in this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false))
					{
						stringBuilder4.Append("    ");
						stringBuilder4.Append(plshipComponent.Name);
						stringBuilder4.Append("  (Level ");
						stringBuilder4.Append(plshipComponent.Level + 1);
						stringBuilder4.Append(")\n");
					}
					using (List<PLShipComponent>.Enumerator enumerator2 = this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_AUTO_TURRET, false).GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							PLShipComponent plshipComponent2 = enumerator2.Current;
							stringBuilder4.Append("    ");
							stringBuilder4.Append(plshipComponent2.Name);
							stringBuilder4.Append("  (Level ");
							stringBuilder4.Append(plshipComponent2.Level + 1);
							stringBuilder4.Append(")\n");
						}
					}
					this.SetInfoBox("Weapon Scan", stringBuilder4.ToString(), true);
					return;
				}
				case "compScan_Processor":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num6 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num6 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num6 <= 10f)
					{
						return;
					}
					// Lists every processor by name and displayed level, or "None" when the list
					// is empty.
					StringBuilder stringBuilder5 = new StringBuilder();
					stringBuilder5.AppendLine("--Processors--");
					List<PLShipComponent> componentsOfType = this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false);
					if (componentsOfType.Count > 0)
					{
						foreach (PLShipComponent plshipComponent3 in componentsOfType)
						{
							stringBuilder5.Append("    ");
							stringBuilder5.Append(plshipComponent3.Name);
							stringBuilder5.Append("  (Level ");
							stringBuilder5.Append(plshipComponent3.Level + 1);
							stringBuilder5.Append(")\n");
						}
					}
					else
					{
						stringBuilder5.AppendLine("    None");
					}
					this.SetInfoBox("CPU Scan", stringBuilder5.ToString(), true);
					return;
				}
				case "compScan_Programs":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num7 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num7 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num7 <= 10f)
					{
						return;
					}
					// Programs are listed by name only, without a level.
					StringBuilder stringBuilder6 = new StringBuilder();
					stringBuilder6.AppendLine("--Programs--");
					List<PLShipComponent> componentsOfType2 = this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false);
					if (componentsOfType2.Count > 0)
					{
						foreach (PLShipComponent plshipComponent4 in componentsOfType2)
						{
							stringBuilder6.Append("    ");
							stringBuilder6.Append(plshipComponent4.Name);
							stringBuilder6.Append("\n");
						}
					}
					else
					{
						stringBuilder6.AppendLine("    None");
					}
					this.SetInfoBox("Program Scan", stringBuilder6.ToString(), true);
					return;
				}
				case "compScan_Misc":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num8 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num8 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num8 <= 10f)
					{
						return;
					}
					// The misc report has three sections: warp drive, sensors, and thrusters
					// gathered from three slot types into one list.
					StringBuilder stringBuilder7 = new StringBuilder();
					stringBuilder7.AppendLine("--Warp Drive--");
					PLWarpDrive shipComponent5 = this.TargetShip.MyStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
					if (shipComponent5 != null)
					{
						stringBuilder7.Append("    ");
						stringBuilder7.Append(shipComponent5.Name);
						stringBuilder7.Append("  (Level ");
						stringBuilder7.Append(shipComponent5.Level + 1);
						stringBuilder7.Append(")\n");
					}
					else
					{
						stringBuilder7.AppendLine("    None");
					}
					stringBuilder7.AppendLine("\n--Sensors--");
					List<PLShipComponent> componentsOfType3 = this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_SENS, false);
					if (componentsOfType3.Count > 0)
					{
						foreach (PLShipComponent plshipComponent5 in componentsOfType3)
						{
							stringBuilder7.Append("    ");
							stringBuilder7.Append(plshipComponent5.Name);
							stringBuilder7.Append("  (Level ");
							stringBuilder7.Append(plshipComponent5.Level + 1);
							stringBuilder7.Append(")\n");
						}
					}
					else
					{
						stringBuilder7.AppendLine("    None");
					}
					stringBuilder7.AppendLine("\n--Thrusters--");
					List<PLShipComponent> list = this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_THRUSTER, false);
					list.AddRange(this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_MANEUVER_THRUSTER, false));
					list.AddRange(this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_INERTIA_THRUSTER, false));
					// num9 counts printed thrusters, and the loop breaks once it exceeds 5, so at
					// most 6 are listed: after the sixth, num9 is 6.
					int num9 = 0;
					if (list.Count > 0)
					{
						foreach (PLShipComponent plshipComponent6 in list)
						{
							stringBuilder7.Append("    ");
							stringBuilder7.Append(plshipComponent6.Name);
							stringBuilder7.Append("  (Level ");
							stringBuilder7.Append(plshipComponent6.Level + 1);
							stringBuilder7.Append(")\n");
							num9++;
							if (num9 > 5)
							{
								break;
							}
						}
					}
					else
					{
						stringBuilder7.AppendLine("    None");
					}
					this.SetInfoBox("Misc Scan", stringBuilder7.ToString(), true);
					return;
				}
				case "compScan_Cargo":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num10 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num10 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num10 <= 10f)
					{
						return;
					}
					StringBuilder stringBuilder8 = new StringBuilder();
					stringBuilder8.AppendLine("--Cargo--");
					// Cargo is the only report that passes true as GetComponentsOfType's second
					// argument.
					List<PLShipComponent> componentsOfType4 = this.TargetShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_CARGO, true);
					if (componentsOfType4.Count > 0)
					{
						foreach (PLShipComponent plshipComponent7 in componentsOfType4)
						{
							stringBuilder8.Append("    ");
							stringBuilder8.Append(plshipComponent7.Name);
							stringBuilder8.Append("  (Level ");
							stringBuilder8.Append(plshipComponent7.Level + 1);
							stringBuilder8.Append(")\n");
						}
					}
					else
					{
						stringBuilder8.AppendLine("    None");
					}
					this.SetInfoBox("Cargo Scan", stringBuilder8.ToString(), true);
					return;
				}
				case "compScan_LF":
				{
					if (this.TargetShip == null)
					{
						return;
					}
					float num11 = 0f;
					if (this.MyScreenHubBase.OptionalShipInfo != null)
					{
						num11 = this.TargetShip.MySensorObjectShip.GetDetectionSignal(Vector3.SqrMagnitude(this.TargetShip.Exterior.transform.position - this.MyScreenHubBase.OptionalShipInfo.Exterior.transform.position), this.TargetShip.MyStats.EMSignature, this.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection, this.MyScreenHubBase.OptionalShipInfo, this.TargetShip.MySensorObjectShip);
					}
					if (num11 <= 10f)
					{
						return;
					}
					// Crew report: every player whose pawn is aboard the target ship gets a line
					// with name and health rounded to whole numbers, e.g. "(87/100)", then an
					// indented status line. Status checks run in order: "piloting" if they are the
					// ship's controller, else their active item if its type is not NONE, else the
					// turret they control, else "-". With nobody aboard, the box opens empty.
					StringBuilder stringBuilder9 = new StringBuilder();
					using (List<PLPlayer>.Enumerator enumerator3 = PLServer.Instance.AllPlayers.GetEnumerator())
					{
						while (enumerator3.MoveNext())
						{
							PLPlayer plplayer = enumerator3.Current;
							if (plplayer != null && plplayer.GetPawn() != null && plplayer.GetPawn().CurrentShip == this.TargetShip)
							{
								stringBuilder9.Append(plplayer.GetPlayerName(false));
								stringBuilder9.Append(" (");
								stringBuilder9.Append(plplayer.GetPawn().Health.ToString("0"));
								stringBuilder9.Append("/");
								stringBuilder9.Append(plplayer.GetPawn().MaxHealth.ToString("0"));
								stringBuilder9.Append(")");
								stringBuilder9.Append('\n');
								stringBuilder9.Append("      ");
								if (plplayer.GetPawn().CurrentShip.GetCurrentShipControllerPlayerID() == plplayer.GetPlayerID())
								{
									stringBuilder9.Append("piloting");
									stringBuilder9.Append('\n');
								}
								else if (plplayer.MyInventory != null && plplayer.MyInventory.ActiveItem != null && plplayer.MyInventory.ActiveItem.PawnItemType != EPawnItemType.NONE)
								{
									stringBuilder9.Append("using [");
									stringBuilder9.Append(plplayer.MyInventory.ActiveItem.GetItemName(false));
									stringBuilder9.Append("]");
									stringBuilder9.Append('\n');
								}
								else
								{
									bool flag2 = false;
									// Turret indices run from 0 up to, but not including,
									// GetCurrentTurretControllerMaxTurretIndex. The first index
									// this player controls that has a turret is named, and the
									// search stops there.
									for (int j = 0; j < this.TargetShip.GetCurrentTurretControllerMaxTurretIndex(); j++)
									{
										if (this.TargetShip.GetCurrentTurretControllerPlayerID(j) == plplayer.GetPlayerID())
										{
											PLTurret turretAtID = this.TargetShip.GetTurretAtID(j);
											if (turretAtID != null)
											{
												stringBuilder9.Append("in ");
												stringBuilder9.Append(turretAtID.GetItemName(false));
												stringBuilder9.Append("");
												flag2 = true;
												break;
											}
										}
									}
									if (!flag2)
									{
										stringBuilder9.Append("-");
									}
									stringBuilder9.Append('\n');
								}
							}
						}
					}
					this.SetInfoBox("Lifeform Scan", stringBuilder9.ToString(), true);
					return;
				}
				// Weakness buttons send (kind, server time, data) to all clients on the target
				// ship's photonView. They need a target that is not this ship and more than 5 s
				// since its last weakness, matching the 5 s fill in Update; unlike the component
				// scans, they do not recompute the signal. The three sensor-focus buttons share
				// kind 0 and differ only in data 0, 1 or 3.
				case "weaknessScanAttuneDmg":
					if (!(this.TargetShip == null) && !(this.TargetShip == this.MyScreenHubBase.OptionalShipInfo) && Time.time - this.TargetShip.LastRecievedWeaknessTime > 5f)
					{
						this.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
						{
							0,
							PLServer.Instance.GetEstimatedServerMs(),
							0
						});
						this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
						return;
					}
					return;
				case "weaknessScanAttuneDmg1":
					if (!(this.TargetShip == null) && !(this.TargetShip == this.MyScreenHubBase.OptionalShipInfo) && Time.time - this.TargetShip.LastRecievedWeaknessTime > 5f)
					{
						this.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
						{
							0,
							PLServer.Instance.GetEstimatedServerMs(),
							1
						});
						this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
						return;
					}
					return;
				case "weaknessScanAttuneDmg3":
					if (!(this.TargetShip == null) && !(this.TargetShip == this.MyScreenHubBase.OptionalShipInfo) && Time.time - this.TargetShip.LastRecievedWeaknessTime > 5f)
					{
						this.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
						{
							0,
							PLServer.Instance.GetEstimatedServerMs(),
							3
						});
						this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
						return;
					}
					return;
				// The cyber defense, shield and reactor buttons send kinds 3, 2 and 5, each with
				// data -1.
				case "weaknessScanCyberDef":
					if (!(this.TargetShip == null) && !(this.TargetShip == this.MyScreenHubBase.OptionalShipInfo) && Time.time - this.TargetShip.LastRecievedWeaknessTime > 5f)
					{
						this.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
						{
							3,
							PLServer.Instance.GetEstimatedServerMs(),
							-1
						});
						this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
						return;
					}
					return;
				case "weaknessScanShieldWeakPoint":
					if (!(this.TargetShip == null) && !(this.TargetShip == this.MyScreenHubBase.OptionalShipInfo) && Time.time - this.TargetShip.LastRecievedWeaknessTime > 5f)
					{
						this.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
						{
							2,
							PLServer.Instance.GetEstimatedServerMs(),
							-1
						});
						this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
						return;
					}
					return;
				case "weaknessScanReactor":
					if (!(this.TargetShip == null) && !(this.TargetShip == this.MyScreenHubBase.OptionalShipInfo) && Time.time - this.TargetShip.LastRecievedWeaknessTime > 5f)
					{
						this.TargetShip.photonView.RPC("AddSensorWeakness", PhotonTargets.All, new object[]
						{
							5,
							PLServer.Instance.GetEstimatedServerMs(),
							-1
						});
						this.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_sensor_weakness_add");
						return;
					}
					return;
				// Closing only clears the flag; Update deactivates InfoBoxBG on the next frame.
				case "CloseInfoBoxBtn":
					this.IsInfoBoxActive = false;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Hover always whitens the button, then shows a tooltip only when the button is visible (final
	/// alpha above 0.01), so hidden groups on the ship-info tab give no tooltips. The hover sound
	/// plays once per newly hovered button, tracked in LastHoverButton.
	/// </summary>
	public override void OnButtonHover(UIWidget inButton)
	{
		inButton.color = this.UI_White;
		if (inButton.finalAlpha > 0.01f)
		{
			string name = inButton.name;
			if (name != null)
			{
				switch (name)
				{
				case "MS_ActiveScanButton0":
					PLInGameUI.SetTooltipLargeText("EM Sensor Sweep", "Starts the process of scanning for nearby ships and objects outside of normal detection range. Your ship will be easier to detect by enemies while your sensors are boosted", false, 0f, false, true);
					break;
				case "compScan_Reactor":
					PLInGameUI.SetTooltipLargeText("Scan Reactor", "", false, 0f, false, false);
					break;
				case "compScan_Shld":
					PLInGameUI.SetTooltipLargeText("Scan Shields", "", false, 0f, false, false);
					break;
				case "compScan_Turret":
					PLInGameUI.SetTooltipLargeText("Scan Weapons", "", false, 0f, false, false);
					break;
				case "compScan_Processor":
					PLInGameUI.SetTooltipLargeText("Scan Processors", "", false, 0f, false, false);
					break;
				case "compScan_Misc":
					PLInGameUI.SetTooltipLargeText("Scan Misc", "", false, 0f, false, false);
					break;
				case "compScan_Programs":
					PLInGameUI.SetTooltipLargeText("Scan Programs", "", false, 0f, false, false);
					break;
				case "compScan_Cargo":
					PLInGameUI.SetTooltipLargeText("Scan Cargo", "", false, 0f, false, false);
					break;
				case "compScan_Hull":
					PLInGameUI.SetTooltipLargeText("Scan Hull", "", false, 0f, false, false);
					break;
				case "compScan_LF":
					PLInGameUI.SetTooltipLargeText("Scan Lifeforms", "", false, 0f, false, false);
					break;
				case "weaknessScanAttuneDmg":
					PLInGameUI.SetTooltipLargeText("Sensor Focus: Engineering", "Hull damage to target ship will be directed towards the Engineering system for 30 seconds", false, 0f, false, false);
					break;
				case "weaknessScanAttuneDmg1":
					PLInGameUI.SetTooltipLargeText("Sensor Focus: Weapons", "Hull damage to target ship will be directed towards the Weapons system for 30 seconds", false, 0f, false, false);
					break;
				case "weaknessScanAttuneDmg2":
					PLInGameUI.SetTooltipLargeText("Sensor Focus: Life Support", "Hull damage to target ship will be directed towards the Life Support system for 30 seconds", false, 0f, false, false);
					break;
				case "weaknessScanAttuneDmg3":
					PLInGameUI.SetTooltipLargeText("Sensor Focus: Science Lab", "Hull damage to target ship will be directed towards the Science Lab system for 30 seconds", false, 0f, false, false);
					break;
				case "weaknessScanCyberDef":
					PLInGameUI.SetTooltipLargeText("Cyber Defense Flaw", "Target ship will be 40% more susceptible to viruses for 60 seconds", false, 0f, false, false);
					break;
				case "weaknessScanShieldWeakPoint":
					PLInGameUI.SetTooltipLargeText("Weaken Shields", "Target ship's shields won't reduce damage based on shield frequency for 60 seconds", false, 0f, false, false);
					break;
				case "weaknessScanReactor":
					PLInGameUI.SetTooltipLargeText("Reactor Protocol", "Target ship's reactor will generate 20% more heat for 60 seconds", false, 0f, false, false);
					break;
				}
			}
		}
		if (this.ShouldProcessButton(inButton) && this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
	}

	/// <summary>
	/// Resets the colour when the mouse leaves. Scan and weakness icons return to 80% white, the
	/// idle colour Update also uses; all other buttons go to dark grey. The tooltip is hidden only
	/// when leaving the button recorded in LastHoverButton, which is then cleared.
	/// </summary>
	public override void OnButtonMouseAway(UIWidget inButton)
	{
		string name = inButton.name;
		if (name != null && (name == "compScan_Reactor" || name == "compScan_Shld" || name == "compScan_Turret" || name == "compScan_Processor" || name == "compScan_Misc" || name == "compScan_Programs" || name == "compScan_Cargo" || name == "compScan_Hull" || name == "compScan_LF" || name == "weaknessScanAttuneDmg" || name == "weaknessScanAttuneDmg1" || name == "weaknessScanAttuneDmg2" || name == "weaknessScanAttuneDmg3" || name == "weaknessScanQtShlds" || name == "weaknessScanShieldWeakPoint" || name == "weaknessScanCyberDef" || name == "weaknessScanReactor"))
		{
			inButton.color = this.UI_White * 0.8f;
		}
		else
		{
			inButton.color = this.UI_DarkGrey;
		}
		if (inButton == this.LastHoverButton)
		{
			PLInGameUI.HidePersistantLargeTooltip();
			this.LastHoverButton = null;
		}
	}

	/// <summary>
	/// True while the info box should be shown: set by SetInfoBox and cleared by the close button.
	/// It also blocks row clicks in DoInput and scan starts in OnButtonClick.
	/// </summary>
	private bool IsInfoBoxActive;

	private string InfoBoxTitleStr = "";

	private string InfoBoxTextStr = "";

	private bool InfoBox_IsTopMsg;

	/// <summary>
	/// Time.time when SetInfoBox last ran; the typewriter reveal in Update counts characters from
	/// here.
	/// </summary>
	private float InfoBox_LastSetTime;

	/// <summary>
	/// The object chosen on the main tab; on tab 1, Update reads it for the name, readout, signal
	/// and detection check.
	/// </summary>
	private PLSensorObject TargetSensorObject;

	/// <summary>
	/// The chosen object's ship info when its type is exactly PLSensorObjectShip, else null. Power,
	/// component and weakness features all require it.
	/// </summary>
	private PLShipInfoBase TargetShip;

	/// <summary>
	/// One row per detected sensor object, added and pruned in UpdateDetectedObjectList.
	/// </summary>
	private List<PLDetectedDrawObject> AllDetectedObjectDrawObjects = new List<PLDetectedDrawObject>();

	private Dictionary<string, UIWidget> UIElements = new Dictionary<string, UIWidget>();

	/// <summary>
	/// The last built tactical text, refreshed at most every 2 s.
	/// </summary>
	private string tacticalReadoutString = "";

	private bool IsPlayingActiveScanSound;

	/// <summary>
	/// Time of the last readout rebuild; 0 makes the next tab-1 frame rebuild it.
	/// </summary>
	private float lastTacticalUpdateTime;

	/// <summary>
	/// Throttles power bar updates to one every 0.5 s.
	/// </summary>
	private float lastPowerUsageUpdateTime;

	/// <summary>
	/// Bot's last sweep roll; limits rolls to one per second.
	/// </summary>
	private float LastTimeBot_TriedToActivate_SensorSweep;

	/// <summary>
	/// Bot's last successful sweep; the bot makes no roll for 8 s after it.
	/// </summary>
	private float LastTimeBot_Activated_SensorSweep;

	private UISprite SensorPanel;

	/// <summary>
	/// Clips the sliding tabs. It is disabled while a scan runs and faded as either drawer opens.
	/// </summary>
	private UIPanel ClippingPanel;

	private UIWidget ScrollRoot;

	private UISprite ActiveScanBG;

	private UISprite ActiveScanLoadingBar;

	private UILabel ActiveScanLoadingLabel;

	/// <summary>
	/// Mask over the 320-px loading bar; its clipOffset shows scan progress.
	/// </summary>
	private UIPanel ActiveScanMaskPanel;

	private UISprite InfoBoxBG;

	private UILabel InfoBoxTitle;

	private UILabel InfoBoxText;

	private UISprite InfoBoxCloseButton;

	/// <summary>
	/// Created in CreateMainScreen and also used as the info box's parent; disabled while a scan
	/// runs.
	/// </summary>
	private UIPanel ScanDrawerClippingPanel;

	private UIWidget MainScreen_ActiveScanScrollRoot;

	/// <summary>
	/// Where the main drawer is heading: 0 closed, 1 open. DoInput sets it, and Update eases the
	/// current value toward it.
	/// </summary>
	private float MainScreen_ActiveScanExpansionTarget;

	/// <summary>
	/// Eased value that drives the drawer's y (-200 to 0) and the fade of the list behind it.
	/// </summary>
	private float MainScreen_ActiveScanExpansionCurrent;

	private UISprite MainScreen_ActiveScanBG;

	private UISprite MainScreen_CancelButton;

	private UIWidget[] MainScreen_ActiveScanRoots;

	private UISprite[] MainScreen_ActiveScanLeftButtons;

	private UISprite[] MainScreen_ActiveScanTimeButtons;

	private UILabel[] MainScreen_ActiveScanNameLabels;

	private UILabel[] MainScreen_ActiveScanTimeLabels;

	private UIWidget ShipInfoScreen_ActiveScanScrollRoot;

	/// <summary>
	/// Target for the ship-info drawer; DoInput sets it, and Update forces it to 0 during scans.
	/// </summary>
	private float ShipInfoScreen_ActiveScanExpansionTarget;

	/// <summary>
	/// Only this current value affects the list fade, through the Max in Update.
	/// </summary>
	private float ShipInfoScreen_ActiveScanExpansionCurrent;

	private UISprite ShipInfoScreen_ActiveScanBG;

	private UIWidget[] ShipInfoScreen_ActiveScanRoots;

	private UISprite[] ShipInfoScreen_ActiveScanLeftButtons;

	private UISprite[] ShipInfoScreen_ActiveScanResultButtons;

	private UILabel[] ShipInfoScreen_ActiveScanResultButtonLabels;

	private UISprite[] ShipInfoScreen_ActiveScanTimeButtons;

	private UILabel[] ShipInfoScreen_ActiveScanNameLabels;

	private UILabel[] ShipInfoScreen_ActiveScanTimeLabels;

	private UIWidget MainScreenRootPanel;

	private UIWidget ShipInfoScreenRootPanel;

	/// <summary>
	/// 0 shows the detected list and 1 the ship-info tab. It is public, and both Update and DoInput
	/// change it.
	/// </summary>
	public int ActiveTabIndex;

	/// <summary>
	/// Eased tab position, 1 for tab 0 and 2 for tab 1, driving ScrollRoot's horizontal slide.
	/// </summary>
	private float xLerp;

	private UILabel ShipInfoScreen_TacticalReadout;

	private UILabel ShipInfoScreen_ShipName;

	private UILabel ShipInfoScreen_SignalStrength;

	private UITexture ShipInfoScreen_SignalStrengthFill;

	private UILabel ShipInfoScreen_LeftInfoTextLabel;

	private UILabel ShipInfoScreen_RightInfoTextLabel;

	private UITexture ShipInfoScreen_SignalStrengthFill_Level2;

	private UITexture ShipInfoScreen_SignalStrengthFill_Level3;

	private UITexture ShipInfoScreen_SignalStrengthFill_Level4;

	private UITexture powerLevelsBG;

	private UITexture compsBG;

	private UITexture weaknessBG;

	private UIWidget ShipInfoScreen_PowerLevelsRoot;

	private UIWidget ShipInfoScreen_BackButtonTriangleRootPosition;

	private UITexture ShipInfoScreen_BackButtonTriangle;

	private UILabel[] ShipInfoScreen_PowerLevelLabels;

	private UISprite[] ShipInfoScreen_PowerLevelBars;

	/// <summary>
	/// One mask panel per power bar; clipOffset (level − 1) × width sets how much of the bar shows.
	/// </summary>
	private UIPanel[] ShipInfoScreen_PowerLevelBarMaskPanels;

	private UIWidget ShipInfoScreen_CompScansRoot;

	private UIWidget ShipInfoScreen_WeaknessRoot;

	private UITexture weaknessScanAttuneDmg;

	private UITexture weaknessScanAttuneDmg1;

	private UITexture weaknessScanAttuneDmg3;

	private UITexture weaknessScanAttuneDmgBG;

	private UITexture weaknessScanAttuneDmgBG1;

	private UITexture weaknessScanAttuneDmgBG3;

	private UITexture weaknessScanCyberDef;

	private UITexture weaknessScanShieldsWeakPoint;

	private UITexture weaknessScanReactorWeakPoint;

	private UITexture weaknessScanCyberDefBG;

	private UITexture weaknessScanShieldsWeakPointBG;

	private UITexture weaknessScanReactorWeakPointBG;

	/// <summary>
	/// Cached "{0} s" formatters for the two main-tab scan time labels, written every frame in
	/// Update.
	/// </summary>
	private PLCachedFormatString<int> cMainScreen_ActiveScanTimeLabels0 = new PLCachedFormatString<int>("{0} s");

	private PLCachedFormatString<int> cMainScreen_ActiveScanTimeLabels1 = new PLCachedFormatString<int>("{0} s");

	private PLCachedFormatString<int> cShipInfoScreen_ActiveScanTimeLabels0 = new PLCachedFormatString<int>("{0} s");

	private PLCachedFormatString<int> cShipInfoScreen_ActiveScanTimeLabels1 = new PLCachedFormatString<int>("{0} s");
}
