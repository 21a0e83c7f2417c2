/// <summary>
/// Piloting screen with two choice pairs, binary or precise thrust and sector display on or off,
/// which write directly to the ship info and its ship control when clicked. Each Update re-tints
/// both pairs from the ship's current settings, so the highlight follows the stored values rather
/// than the last click. Hover handlers move the buttons between 0.5 and full opacity. The screen
/// suits only class ID 1, and it hands its ship to a bot that has none while the ship's controller
/// ID is -1.
/// </summary>
public class PLUIPilotingScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		this.ScreenID = 5;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = base.CreatePanel("Piloting", new UnityEngine.Vector3(0f, 0f, 0f), new UnityEngine.Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		base.CreateLabel("Thrust Controls", new UnityEngine.Vector3(50f, -50f), 15, UnityEngine.Color.white, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		this.BinaryThrust = base.CreateButton("BinaryThrust", "Binary", new UnityEngine.Vector3(20f, -90f), new UnityEngine.Vector2(220f, 40f), UnityEngine.Color.white, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		this.PreciseThrust = base.CreateButton("PreciseThrust", "Precise", new UnityEngine.Vector3(20f, -140f), new UnityEngine.Vector2(220f, 40f), UnityEngine.Color.white, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		base.CreateLabel("Show Sectors", new UnityEngine.Vector3(50f, -240f), 15, UnityEngine.Color.white, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		this.Sectors_Enabled = base.CreateButton("Sectors_Enabled", "On", new UnityEngine.Vector3(20f, -280f), new UnityEngine.Vector2(220f, 40f), UnityEngine.Color.white, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		this.Sectors_Disabled = base.CreateButton("Sectors_Disabled", "Off", new UnityEngine.Vector3(20f, -330f), new UnityEngine.Vector2(220f, 40f), UnityEngine.Color.white, this.MyPanel.transform, UIWidget.Pivot.TopLeft);
		// Runs the mouse-away handler on each button so every one starts at the resting 0.5 alpha
		// before any hover.
		this.OnButtonMouseAway(this.BinaryThrust);
		this.OnButtonMouseAway(this.PreciseThrust);
		this.OnButtonMouseAway(this.Sectors_Enabled);
		this.OnButtonMouseAway(this.Sectors_Disabled);
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		// The click sound plays on every cloned copy of this screen, not just this one.
		base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
		// Clicks change nothing unless both the ship info and the ship control exist. This holds
		// even for the thrust buttons, which only touch the ship info.
		if (this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.MyShipControl != null)
		{
			string name = inButton.name;
			if (name != null)
			{
				if (name == "BinaryThrust")
				{
					// Mode 0 is binary and mode 1 is precise, matching the checks in Update.
					this.MyScreenHubBase.OptionalShipInfo.FlightThrustMode = 0;
					return;
				}
				if (name == "PreciseThrust")
				{
					this.MyScreenHubBase.OptionalShipInfo.FlightThrustMode = 1;
					return;
				}
				if (name == "Sectors_Enabled")
				{
					this.MyScreenHubBase.OptionalShipInfo.MyShipControl.ShowSectorsPilot = true;
					return;
				}
				if (!(name == "Sectors_Disabled"))
				{
					return;
				}
				this.MyScreenHubBase.OptionalShipInfo.MyShipControl.ShowSectorsPilot = false;
			}
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		inButton.alpha = 1f;
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		// This is the resting alpha for buttons not under the cursor, and Update keeps it for
		// unselected options.
		inButton.alpha = 0.5f;
		if (inButton == this.LastHoverButton)
		{
			this.LastHoverButton = null;
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}

	public override void Update()
	{
		base.Update();
		base.UpdatePanelToTargetRootPanelColor(this.MyPanel);
		if (this.MyScreenHubBase.OptionalShipInfo != null)
		{
			// The alpha is saved first because assigning a color also sets alpha, and grey × 0.5
			// carries an alpha of 0.5. Restoring it gives an unselected button back its hover
			// alpha, while the selected button is forced to 1.
			float alpha = this.BinaryThrust.alpha;
			this.BinaryThrust.color = ((this.MyScreenHubBase.OptionalShipInfo.FlightThrustMode == 0) ? UnityEngine.Color.white : (UnityEngine.Color.grey * 0.5f));
			this.BinaryThrust.alpha = ((this.MyScreenHubBase.OptionalShipInfo.FlightThrustMode == 0) ? 1f : alpha);
			float alpha2 = this.PreciseThrust.alpha;
			this.PreciseThrust.color = ((this.MyScreenHubBase.OptionalShipInfo.FlightThrustMode == 1) ? UnityEngine.Color.white : (UnityEngine.Color.grey * 0.5f));
			this.PreciseThrust.alpha = ((this.MyScreenHubBase.OptionalShipInfo.FlightThrustMode == 1) ? 1f : alpha2);
			// The sector buttons keep their last tint while the ship has no ship control.
			if (this.MyScreenHubBase.OptionalShipInfo.MyShipControl != null)
			{
				float alpha3 = this.Sectors_Enabled.alpha;
				this.Sectors_Enabled.color = (this.MyScreenHubBase.OptionalShipInfo.MyShipControl.ShowSectorsPilot ? UnityEngine.Color.white : (UnityEngine.Color.grey * 0.5f));
				this.Sectors_Enabled.alpha = (this.MyScreenHubBase.OptionalShipInfo.MyShipControl.ShowSectorsPilot ? 1f : alpha3);
				float alpha4 = this.Sectors_Disabled.alpha;
				this.Sectors_Disabled.color = (this.MyScreenHubBase.OptionalShipInfo.MyShipControl.ShowSectorsPilot ? (UnityEngine.Color.grey * 0.5f) : UnityEngine.Color.white);
				this.Sectors_Disabled.alpha = (this.MyScreenHubBase.OptionalShipInfo.MyShipControl.ShowSectorsPilot ? alpha4 : 1f);
			}
		}
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override bool SuitableForClass(int inClassID)
	{
		return inClassID == 1;
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		base.OptimizeForBot(inBot);
		// Only a bot with no ship takes this one, and only while the ship's controller ID is -1.
		if (inBot.MannedShip == null && this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.GetCurrentShipControllerPlayerID() == -1)
		{
			inBot.MannedShip = this.MyScreenHubBase.OptionalShipInfo;
		}
	}

	private UISprite MyPanel;

	private UISprite BinaryThrust;

	private UISprite PreciseThrust;

	private UISprite Sectors_Enabled;

	private UISprite Sectors_Disabled;
}
