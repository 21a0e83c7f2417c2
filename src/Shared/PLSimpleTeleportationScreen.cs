/*
 * Shows one large button labelled with a target's display name. Clicking it while the mouse is
 * captured and a local pawn exists plays a click sound on cloned screens and hands the loader a
 * request. That request carries LoadingScreenExecute and the subhub and target instance IDs. With
 * a local player present, LoadingScreenExecute sends a teleport RPC to all clients, then moves the
 * local pawn and sets the player's interior directly.
 */
using UnityEngine;

public class PLSimpleTeleportationScreen : PLUIScreen
{
	private UISprite TeleportPanel;

	private UISprite SelectButton;

	public string TargetDisplayName = "";

	public int TargetSubhubID;

	public int TargetTargetInstanceID;

	protected override void Start()
	{
		base.Start();
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		TeleportPanel = CreatePanel("Teleport", Vector3.zero, new Vector2(512f, 512f), UI_White, null, UIWidget.Pivot.TopLeft);
		UILabel outLabel;
		Vector2 vector = new Vector2(360f, 100f);
		// Centres the 360x100 button on the 512 panel: 256 - 180 = 76 across and -256 + 50 = -206
		// down, since the pivot is top left.
		SelectButton = CreateButtonEditable("Target_Select_Btn", TargetDisplayName, new Vector3(256f, -256f) - new Vector3(vector.x * 0.5f, 0f - vector.y * 0.5f), vector, UI_White, out outLabel, TeleportPanel.transform, UIWidget.Pivot.TopLeft);
		outLabel.fontSize += 4;
	}

	public void LoadingScreenExecute(int data0, int data1)
	{
		if (!(PLNetworkManager.Instance.LocalPlayer == null))
		{
			if (PLNetworkManager.Instance.MyLocalPawn != null)
			{
				PLNetworkManager.Instance.MyLocalPawn.MyPlayer.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, data0, data1);
			}
			// data0 picks the location by subhub ID, and data1 indexes that location's target
			// list.
			PLTeleportationTargetInstance pLTeleportationTargetInstance = PLTeleportationLocationInstance.GetTLIWIthSubHubID(data0).AllTTIs[data1];
			if (pLTeleportationTargetInstance != null)
			{
				if (PLNetworkManager.Instance.MyLocalPawn != null)
				{
					// Places the pawn 0.2 units above the target's position.
					PLNetworkManager.Instance.MyLocalPawn.transform.position = pLTeleportationTargetInstance.transform.position + Vector3.up * 0.2f;
				}
				PLNetworkManager.Instance.LocalPlayer.CurrentInterior = pLTeleportationTargetInstance.MyInterior;
			}
		}
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		Vector2 vector = screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		Rect uIRectOfWidget = GetUIRectOfWidget(SelectButton);
		// The button is white while hovered and dark grey otherwise. Clearing mouseUpFrame stops
		// the same release from being handled again.
		if (inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uIRectOfWidget))
		{
			SelectButton.color = UI_White;
			if (mouseUpFrame)
			{
				mouseUpFrame = false;
				if (PLNetworkManager.Instance.MyLocalPawn != null)
				{
					PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
					PLLoader.Instance.LoadThis(new PLLoadRequest(LoadingScreenExecute, TargetSubhubID, TargetTargetInstanceID));
				}
			}
		}
		else
		{
			SelectButton.color = UI_DarkGrey;
		}
	}

	protected override bool ShouldProcessButton(UIWidget inButton)
	{
		// Returning false turns off base button processing, because DoInput handles this screen's
		// button itself.
		return false;
	}

	public override bool UIIsSetup()
	{
		if (base.UIIsSetup())
		{
			return TeleportPanel != null;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		if (UIIsSetup())
		{
			UpdatePanelToTargetRootPanelColor(TeleportPanel);
			// Once set up, full player control alpha and automatic mouse capture are applied again
			// every frame.
			PlayerControlAlpha = 1f;
			m_AutoPlayerCaptureScreen = true;
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		// The hover sound plays only when the hovered button changes, not on every frame.
		if (LastHoverButton != inButton)
		{
			LastHoverButton = inButton;
			PLMusic.PostEvent("play_ship_generic_internal_computer_ui_hover", gameObject);
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		// Only the button currently recorded as hovered clears the state and hides the tooltip.
		if (inButton == LastHoverButton)
		{
			LastHoverButton = null;
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}
}
