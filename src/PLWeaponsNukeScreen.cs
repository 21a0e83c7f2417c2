/*
 * Weapons console that walks a nuclear device through four launch stages held in the ship info's
 * NuclearLaunchStage: chamber empty (0), loaded (1), armed (2) and away (3). SetupUI builds every
 * widget once. Update then highlights the current stage, keeps one list row per nuclear device
 * component and shows only the controls that fit the stage. DoInput and OnButtonClick turn clicks
 * into Photon RPCs, and ShouldProcessButton gates each named button by stage. A drawer slides
 * sideways between the device list and a tracker for the active device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class PLWeaponsNukeScreen : PLUIScreen
{
	/// <summary>
	/// One list row: the device it stands for plus its panel, background sprite and name label.
	/// NameLabel_Init records whether the name has been written yet.
	/// </summary>
	public class PLNuclearDeviceDrawObject
	{
		public UIWidget RootPanel;

		public UILabel NameLabel;

		public UISprite BGSprite;

		public PLNuclearDevice NuclearDevice;

		public bool NameLabel_Init;
	}

	private List<PLNuclearDeviceDrawObject> AllNuclearDeviceDrawObjects = new List<PLNuclearDeviceDrawObject>();

	private UITexture BG;

	private UILabel TopLabel;

	private UISprite PanelBG;

	private UILabel TitleLabel;

	private UIPanel ClippingPanel;

	private const int numSteps = 4;

	private UILabel[] NuclearDeviceLaunchStepLabels;

	private UIWidget DrawerScrollRoot;

	private UILabel LoadNuclearDeviceLabel;

	private UISprite UnloadNulearDeviceButton;

	private UISprite LaunchNukeButton;

	private UILabel LaunchNukeButtonLabel;

	/// <summary>
	/// Target whose name the launch button last showed, so the label text is rebuilt only when the
	/// target changes.
	/// </summary>
	private PLSpaceTarget LaunchNukeButtonLabel_LastDisplayedTarget;

	private UITexture NukeIcon;

	private UILabel NukeLaunchText;

	private UILabel EmptyTargetListLabel;

	private UILabel NukeArmingInstructions;

	private UIWidget DeviceTrackerPanel;

	private UILabel DeviceTrackerDistLabel;

	private UILabel DeviceTrackerDistResultLabel;

	private UILabel DeviceTrackerRangeLabel;

	private UILabel DeviceTrackerRangeResultLabel;

	private UILabel DeviceTrackerFuelLabel;

	private UILabel DeviceTrackerFuelResultLabel;

	private UISprite DeviceTrackerDetonateButton;

	/// <summary>
	/// Horizontal offset of the drawer, eased toward 0 to show the device list or toward -1024 to
	/// show the tracker panel.
	/// </summary>
	private float xLerp;

	protected override void Start()
	{
		base.Start();
		ScreenID = 4;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		PanelBG = CreatePanelEditable("Nuclear Device", Vector3.zero, ScreenSize, UI_White, out TitleLabel);
		ClippingPanel = CreateClippingPanel("ClippingPanel", new Vector3(10f, 0f), new Vector2(492f, 492f));
		// The index of each label equals the NuclearLaunchStage value it names, which Update
		// relies on when it highlights one of them.
		NuclearDeviceLaunchStepLabels = new UILabel[4];
		NuclearDeviceLaunchStepLabels[0] = CreateLabel("CHAMBER EMPTY", Vector2.zero, 22, UI_White);
		NuclearDeviceLaunchStepLabels[1] = CreateLabel("CHAMBER LOADED", Vector2.zero, 22, UI_White);
		NuclearDeviceLaunchStepLabels[2] = CreateLabel("DEVICE ARMED", Vector2.zero, 22, UI_White);
		NuclearDeviceLaunchStepLabels[3] = CreateLabel("DEVICE AWAY", Vector2.zero, 22, UI_White);
		for (int i = 0; i < 4; i++)
		{
			// Labels stack 28 units apart, at y 200, 172, 144 and 116.
			NuclearDeviceLaunchStepLabels[i].transform.localPosition = new Vector3(-200f, 200f - 28f * (float)i);
		}
		// The drawer sits inside the clipping panel, so content slid out of the 492-unit view is
		// clipped.
		DrawerScrollRoot = CreateBlankPanel("DrawerScrollRoot", new Vector3(0f, 20f), new Vector2(512f, 512f), ClippingPanel.transform);
		LoadNuclearDeviceLabel = CreateLabel("Load Nuclear Device", new Vector3(0f, 20f), 15, UI_White, DrawerScrollRoot.transform, UIWidget.Pivot.Top);
		UnloadNulearDeviceButton = CreateButton("UnloadNuclearDevice", "Unload Nuclear Device", new Vector3(56f, 206f), new Vector2(400f, 50f), UI_White);
		LaunchNukeButton = CreateButtonEditable("BeginLaunchSequence", "LAUNCH DEVICE", new Vector3(-225f, -200f), new Vector2(450f, 50f), Color.red, out LaunchNukeButtonLabel, DrawerScrollRoot.transform);
		NukeIcon = CreateTexture(PLGlobal.Instance.ClassIcons[3], new Vector3(-50f, -70f), new Vector2(100f, 100f), Color.red, DrawerScrollRoot.transform);
		NukeLaunchText = CreateLabel("DEVICE READY FOR LAUNCH", new Vector3(0f, -175f), 15, Color.red, DrawerScrollRoot.transform, UIWidget.Pivot.Top);
		EmptyTargetListLabel = CreateLabel("No targets found!", new Vector3(512f, -50f), 15, Color.red, DrawerScrollRoot.transform, UIWidget.Pivot.Top);
		NukeArmingInstructions = CreateLabel("Pull the two levers at the arming station\nin quick succession to arm the loaded\nnuclear device!", new Vector3(0f, -75f), 13, Color.red, DrawerScrollRoot.transform, UIWidget.Pivot.Top);
		// The tracker sits 1024 units right of the list inside the drawer, so it comes into view
		// once xLerp reaches -1024.
		DeviceTrackerPanel = CreateBlankPanel("DeviceTrackerPanel", new Vector3(1024f, 0f), new Vector2(512f, 512f), DrawerScrollRoot.transform);
		DeviceTrackerDistLabel = CreateLabel("DIST TO TARGET", new Vector3(-200f, -20f), 15, UI_White, DeviceTrackerPanel.transform, UIWidget.Pivot.Left);
		DeviceTrackerDistResultLabel = CreateLabel("---", new Vector3(200f, -20f), 19, UI_White, DeviceTrackerPanel.transform, UIWidget.Pivot.Right);
		DeviceTrackerRangeLabel = CreateLabel("DMG RADIUS", new Vector3(-200f, -50f), 15, UI_White, DeviceTrackerPanel.transform, UIWidget.Pivot.Left);
		DeviceTrackerRangeResultLabel = CreateLabel("---", new Vector3(200f, -50f), 19, UI_White, DeviceTrackerPanel.transform, UIWidget.Pivot.Right);
		DeviceTrackerFuelLabel = CreateLabel("FUEL", new Vector3(-200f, -80f), 15, UI_White, DeviceTrackerPanel.transform, UIWidget.Pivot.Left);
		DeviceTrackerFuelResultLabel = CreateLabel("---", new Vector3(200f, -80f), 19, UI_White, DeviceTrackerPanel.transform, UIWidget.Pivot.Right);
		DeviceTrackerDetonateButton = CreateButton("DetonateDevice", "Detonate Device", new Vector3(-200f, -150f), new Vector2(400f, 50f), Color.red, DeviceTrackerPanel.transform);
	}

	/// <summary>
	/// Linear scan comparing device references; true when any row already stands for this device.
	/// </summary>
	public bool DoesNuclearDeviceHaveDrawObject(PLNuclearDevice inNuclearDevice)
	{
		foreach (PLNuclearDeviceDrawObject allNuclearDeviceDrawObject in AllNuclearDeviceDrawObjects)
		{
			if (allNuclearDeviceDrawObject != null && allNuclearDeviceDrawObject.NuclearDevice == inNuclearDevice)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps list rows in step with the ship's nuclear device components. It adds rows for new
	/// devices, lays out and names the rows still backed by a component, and destroys the rest.
	/// Rows are shown only while the launch stage is 0.
	/// </summary>
	private void UpdateNuclearDeviceList()
	{
		List<PLShipComponent> componentsOfType = MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_NUCLEARDEVICE);
		foreach (PLShipComponent item in componentsOfType)
		{
			PLNuclearDevice pLNuclearDevice = item as PLNuclearDevice;
			if (pLNuclearDevice != null && !DoesNuclearDeviceHaveDrawObject(pLNuclearDevice))
			{
				PLNuclearDeviceDrawObject pLNuclearDeviceDrawObject = new PLNuclearDeviceDrawObject();
				pLNuclearDeviceDrawObject.NuclearDevice = pLNuclearDevice;
				pLNuclearDeviceDrawObject.RootPanel = CreateBlankPanel("RootPanel_NuclearDevice", Vector3.zero, new Vector2(512f, 512f), DrawerScrollRoot.transform, UIWidget.Pivot.Center);
				pLNuclearDeviceDrawObject.BGSprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(-220f, 25f), new Vector2(440f, 50f), UI_White, pLNuclearDeviceDrawObject.RootPanel.transform);
				pLNuclearDeviceDrawObject.NameLabel = CreateLabel("---", new Vector3(-200f, 0f), 13, UI_White, pLNuclearDeviceDrawObject.RootPanel.transform, UIWidget.Pivot.Left);
				AllStylizedElements.Add(pLNuclearDeviceDrawObject.BGSprite);
				AllNuclearDeviceDrawObjects.Add(pLNuclearDeviceDrawObject);
			}
		}
		// Rows to drop are gathered here and removed after the loop, because a List cannot be
		// modified while it is enumerated.
		List<PLNuclearDeviceDrawObject> list = new List<PLNuclearDeviceDrawObject>();
		int num = 0;
		foreach (PLNuclearDeviceDrawObject allNuclearDeviceDrawObject in AllNuclearDeviceDrawObjects)
		{
			if (allNuclearDeviceDrawObject != null && allNuclearDeviceDrawObject.NuclearDevice != null && componentsOfType.Contains(allNuclearDeviceDrawObject.NuclearDevice) && allNuclearDeviceDrawObject.RootPanel != null)
			{
				// Only kept rows advance num, so rows stack without gaps at y -50, -100, -150 in
				// list order.
				allNuclearDeviceDrawObject.RootPanel.transform.localPosition = new Vector3(0f, -50f - 50f * (float)num);
				num++;
				// The name is written on the first pass. After that it is refreshed with a 1%
				// chance per frame, about once every 100 frames, so a changed Name eventually
				// shows.
				if (!allNuclearDeviceDrawObject.NameLabel_Init || UnityEngine.Random.value < 0.01f)
				{
					allNuclearDeviceDrawObject.NameLabel_Init = true;
					allNuclearDeviceDrawObject.NameLabel.text = allNuclearDeviceDrawObject.NuclearDevice.Name;
				}
				if (MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 0)
				{
					PLGlobal.SafeGameObjectSetActive(allNuclearDeviceDrawObject.RootPanel.gameObject, true);
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(allNuclearDeviceDrawObject.RootPanel.gameObject, false);
				}
			}
			else
			{
				list.Add(allNuclearDeviceDrawObject);
			}
		}
		foreach (PLNuclearDeviceDrawObject item2 in list)
		{
			if (item2 != null)
			{
				if (item2.RootPanel != null)
				{
					// Destroying the row's root object also destroys its sprite and label, which
					// are its children.
					UnityEngine.Object.Destroy(item2.RootPanel.gameObject);
				}
				AllNuclearDeviceDrawObjects.Remove(item2);
			}
		}
	}

	public override void Update()
	{
		base.Update();
		UpdatePanelToTargetRootPanelColor(PanelBG);
		// The label whose index equals the current stage is white; the other three are dark grey.
		for (int i = 0; i < 4; i++)
		{
			if (i == MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage)
			{
				NuclearDeviceLaunchStepLabels[i].color = UI_White;
			}
			else
			{
				NuclearDeviceLaunchStepLabels[i].color = UI_DarkGrey;
			}
		}
		// Everything below needs the built UI and the local player at this screen's location.
		if (!UIIsSetup() || !LocalPlayerInSameLocation())
		{
			return;
		}
		UpdateNuclearDeviceList();
		if (MyScreenHubBase.OptionalShipInfo.ActiveNuke != null && MyScreenHubBase.OptionalShipInfo.ActiveNuke.TargetShip != null && MyScreenHubBase.OptionalShipInfo.ActiveNuke.TargetShip.Exterior != null && MyScreenHubBase.OptionalShipInfo.ActiveNuke.TargetShip.Exterior.transform != null)
		{
			// The world distance from the device to the target's sensor position is multiplied by
			// 5 and shown in metres. For example, 120 units reads "600 m".
			float num = (MyScreenHubBase.OptionalShipInfo.ActiveNuke.TargetShip.GetCurrentSensorPosition() - MyScreenHubBase.OptionalShipInfo.ActiveNuke.transform.position).magnitude * 5f;
			DeviceTrackerDistResultLabel.text = num.ToString("0") + " m";
			DeviceTrackerRangeResultLabel.text = MyScreenHubBase.OptionalShipInfo.ActiveNuke.Range.ToString("0") + " m";
			// Fuel is multiplied by 100 and shown as a percentage, so 0.375 reads "37.50 %".
			DeviceTrackerFuelResultLabel.text = (MyScreenHubBase.OptionalShipInfo.ActiveNuke.Fuel * 100f).ToString("0.00") + " %";
		}
		// Unload is visible in stages 1 and 2 only, the same range ShouldProcessButton accepts for
		// it.
		PLGlobal.SafeGameObjectSetActive(UnloadNulearDeviceButton.gameObject, MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage > 0 && MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage < 3);
		PLGlobal.SafeGameObjectSetActive(LoadNuclearDeviceLabel.gameObject, MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 0);
		// The icon, ready text and launch button appear only when the device is armed (stage 2).
		// The arming instructions appear only when it is loaded (stage 1).
		PLGlobal.SafeGameObjectSetActive(NukeIcon.gameObject, MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 2);
		PLGlobal.SafeGameObjectSetActive(NukeLaunchText.gameObject, MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 2);
		PLGlobal.SafeGameObjectSetActive(LaunchNukeButton.gameObject, MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 2);
		PLGlobal.SafeGameObjectSetActive(NukeArmingInstructions.gameObject, MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 1);
		// The launch label is rewritten when the target changes or clears, and also with a 1%
		// chance per frame.
		if (MyScreenHubBase.OptionalShipInfo.TargetShip_ForAI == null)
		{
			if (LaunchNukeButtonLabel_LastDisplayedTarget != null || UnityEngine.Random.value < 0.01f)
			{
				LaunchNukeButtonLabel_LastDisplayedTarget = null;
				LaunchNukeButtonLabel.text = PLLocalize.Localize("NO TARGETED SHIP");
			}
		}
		else if (LaunchNukeButtonLabel_LastDisplayedTarget != MyScreenHubBase.OptionalShipInfo.TargetShip_ForAI || UnityEngine.Random.value < 0.01f)
		{
			LaunchNukeButtonLabel_LastDisplayedTarget = MyScreenHubBase.OptionalShipInfo.TargetShip_ForAI;
			LaunchNukeButtonLabel.text = PLLocalize.Localize("TARGET") + " " + MyScreenHubBase.OptionalShipInfo.TargetShip_ForAI.ShipNameValue;
		}
		// The detonate button stays dimmed for 3 seconds after LastFireNukeTime; OnButtonClick
		// ignores detonate clicks during that same window.
		if (Time.time - MyScreenHubBase.OptionalShipInfo.LastFireNukeTime > 3f)
		{
			DeviceTrackerDetonateButton.alpha = 1f;
		}
		else
		{
			DeviceTrackerDetonateButton.alpha = 0.3f;
		}
		// The drawer slides to the tracker only while a device is loaded and an active nuke
		// exists. Lerp by deltaTime × 5 closes about 8% of the gap per frame at 60 fps.
		if (MyScreenHubBase.OptionalShipInfo.LoadedNuclearDevice != null && MyScreenHubBase.OptionalShipInfo.ActiveNuke != null)
		{
			xLerp = Mathf.Lerp(xLerp, -1024f, Time.deltaTime * 5f);
		}
		else
		{
			xLerp = Mathf.Lerp(xLerp, 0f, Time.deltaTime * 5f);
		}
		DrawerScrollRoot.transform.localPosition = new Vector3(xLerp, 20f);
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && PanelBG != null;
	}

	/// <summary>
	/// Buttons are matched by widget name rather than by reference.
	/// </summary>
	public override void OnButtonClick(UIWidget inButton)
	{
		string name = inButton.name;
		if (name == "UnloadNuclearDevice")
		{
			PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_off");
			// The stage is reset locally before the RPC. The RPC sends -1 in place of a device
			// NetID to every client.
			MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage = 0;
			PLServer.Instance.photonView.RPC("NuclearStage_SelectDevice", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, -1);
		}
		else if (name == "BeginLaunchSequence")
		{
			PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_on");
			// The UI sound plays on every launch click, but the launch sound and the master-client
			// RPC with both ship IDs happen only when an AI target ship exists.
			if (MyScreenHubBase.OptionalShipInfo.TargetShip_ForAI != null)
			{
				PLMusic.PostEvent("play_sxX_ship_biscuit_weapon_nuke_launch", base.gameObject);
				PLServer.Instance.photonView.RPC("Nuclear_Launch", PhotonTargets.MasterClient, MyScreenHubBase.OptionalShipInfo.ShipID, MyScreenHubBase.OptionalShipInfo.TargetShip_ForAI.ShipID);
			}
		}
		else if (name == "DetonateDevice" && Time.time - MyScreenHubBase.OptionalShipInfo.LastFireNukeTime > 3f)
		{
			PLServer.Instance.photonView.RPC("Nuclear_DetonateDevice", PhotonTargets.MasterClient, MyScreenHubBase.OptionalShipInfo.ShipID);
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		string name = inButton.name;
		if (name == "UnloadNuclearDevice")
		{
			PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Unload Nuclear Device"), PLLocalize.Localize("Unloads the current nuclear device"));
		}
		else if (name == "BeginLaunchSequence")
		{
			PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Launch Device"), PLLocalize.Localize("Launch the currently loaded nuclear device at the target ship"));
		}
		else if (name == "DetonateDevice")
		{
			PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Detonate Device"), PLLocalize.Localize("Immediately detonate the active nuclear device"));
		}
	}

	/// <summary>
	/// Stage gates per button: unload in stages 1–2, launch in stage 2, detonate in stage 3. A null
	/// name or any other name is allowed.
	/// </summary>
	protected override bool ShouldProcessButton(UIWidget inButton)
	{
		string name = inButton.name;
		if (name != null)
		{
			if (name == "UnloadNuclearDevice")
			{
				return MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage > 0 && MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage < 3;
			}
			if (name == "BeginLaunchSequence")
			{
				return MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 2;
			}
			if (name == "DetonateDevice")
			{
				return MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 3;
			}
		}
		return true;
	}

	/// <summary>
	/// Nothing here runs without ship info, which every later step dereferences.
	/// </summary>
	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		if (MyScreenHubBase.OptionalShipInfo == null)
		{
			return;
		}
		// The mouse location is scaled by 512 before conversion to UI space, so (0.5, 0.5) becomes
		// screen point (256, 256).
		Vector2 point = screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		foreach (PLNuclearDeviceDrawObject allNuclearDeviceDrawObject in AllNuclearDeviceDrawObjects)
		{
			if (allNuclearDeviceDrawObject == null || allNuclearDeviceDrawObject.NuclearDevice == null)
			{
				continue;
			}
			Rect uIRectOfWidget = GetUIRectOfWidget(allNuclearDeviceDrawObject.BGSprite);
			// A row lights up only under the capturing mouse in stage 0. Every other row, and
			// every row in other stages, is dark grey.
			if (inCapturingMouse && PLUIScreen.PointWithinUIRect(point, uIRectOfWidget) && MyScreenHubBase.OptionalShipInfo.NuclearLaunchStage == 0)
			{
				allNuclearDeviceDrawObject.BGSprite.color = UI_White;
				if (mouseUpFrame)
				{
					// Clearing mouseUpFrame lets one mouse release select at most one device, even
					// if row rectangles overlap.
					mouseUpFrame = false;
					PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_nuke_load");
					// Sends the device's NetID to all clients to load it, the counterpart of the
					// -1 that unload sends.
					PLServer.Instance.photonView.RPC("NuclearStage_SelectDevice", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, allNuclearDeviceDrawObject.NuclearDevice.NetID);
				}
			}
			else
			{
				allNuclearDeviceDrawObject.BGSprite.color = UI_DarkGrey;
			}
		}
	}
}
