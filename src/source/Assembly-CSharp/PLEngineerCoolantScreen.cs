/*
 * Runs an engineer console screen with three panels: a coolant reserve bar with off/low/high pump
 * buttons, a jump fuel capsule counter with a load/unload button, and a distress signal picker
 * with up/down arrows and on/off buttons. SetupUI builds the widgets once. Update then reads the
 * shared ship state in MyScreenHubBase.OptionalShipInfo every frame to restyle them, and starts or
 * stops looping sounds only when a state changes. DoInput and OnButtonClick turn player actions
 * into requests sent to the master client; a non-master client also writes most changes locally,
 * with an edit timestamp, before sending. OptimizeForBot lets a bot choose the pump speed from
 * reactor heat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLEngineerCoolantScreen : PLUIScreen
{
	protected override void Start()
	{
		// SetupUI reads both colors when it builds the bar and the fuel labels, so they are
		// assigned before base.Start runs.
		this.CoolantColor = new Color(0f, 0.6f, 0.3f);
		this.FuelColor = new Color(0.7f, 0.5f, 0f);
		base.Start();
		this.ScreenID = 6;
	}

	/// <summary>
	/// Builds a bar from three widgets: an outline sprite, a clipping panel parented to it, and a
	/// fill sprite inside that panel. The fill is returned, and the panel and outline come back
	/// through the out parameters so Update can later shift the clip window and recolor the
	/// outline.
	/// </summary>
	protected UISprite CreateCoolantHorizontalBar(Vector3 inPosition, Vector2 inSize, float inValue, Color inInteriorColor, Transform inParent, out UIPanel maskPanel, out UISprite barOutline)
	{
		UISprite uisprite = this.CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button", inPosition, inSize, inInteriorColor, inParent, UIWidget.Pivot.TopLeft);
		UIPanel uipanel = this.CreateClippingPanel("BarMask", Vector3.zero, inSize, uisprite.cachedTransform, UIWidget.Pivot.TopLeft);
		UISprite uisprite2 = this.CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", Vector3.zero, inSize, inInteriorColor, uipanel.cachedTransform, UIWidget.Pivot.Center);
		uisprite2.type = UIBasicSprite.Type.Sliced;
		// Puts the fill one depth above the outline so it draws on top.
		uisprite2.depth = uisprite.depth + 1;
		uisprite.depth = uisprite.depth;
		uisprite.name = "Bar_Horizontal";
		maskPanel = uipanel;
		barOutline = uisprite;
		// Each bar's mask panel takes the next value of the shared panel depth counter, so no two
		// bars share a panel depth.
		maskPanel.depth = PLUIScreen.internalDepthCounterPanels;
		PLUIScreen.internalDepthCounterPanels++;
		// Centers the clipping panel inside the top-left-pivoted outline so it lines up with the
		// center-pivoted fill; for the 420x60 coolant bar this is (210, -30).
		uipanel.cachedTransform.localPosition = new Vector3(inSize.x * 0.5f, inSize.y * -0.5f);
		// Only the outline joins the stylized elements; the fill keeps its own color.
		this.AllStylizedElements.Add(uisprite);
		return uisprite2;
	}

	public override bool SuitableForClass(int inClassID)
	{
		// Class ID 4 is the only class this screen accepts.
		return inClassID == 4;
	}

	public override void OptimizeForBot_OnLeave(PLBot inBot)
	{
		base.OptimizeForBot_OnLeave(inBot);
		// When a bot leaves the screen and the pump is not off, it asks the master client to
		// switch this ship's pump to 0; the local state is left for the master to update.
		if (this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState != 0)
		{
			PLServer.Instance.photonView.RPC("ServerSetCoolantPumpState", PhotonTargets.MasterClient, new object[]
			{
				this.MyScreenHubBase.OptionalShipInfo.ShipID,
				0
			});
		}
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		base.OptimizeForBot(inBot);
		// A bot reconsiders at most once every 5 seconds, counted from its last actual pump
		// change.
		if (inBot.PlayerOwner != null && this.MyScreenHubBase.OptionalShipInfo != null && Time.time - inBot.LastSetCoolantTime > 5f)
		{
			// This is the coolant threshold used in the middle band: priority level 2 gives 0.5,
			// so that band needs more than half of the coolant left.
			float num = (float)inBot.PlayerOwner.GetPriorityLevel(14) * 0.25f;
			int num2 = this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState;
			// Above 80% of max reactor temperature the state is 2 minus half the priority, using
			// integer division: priority 0 or 1 gives high (2), 2 or 3 gives low (1), 4 gives off
			// (0).
			if (this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent / this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax > 0.8f)
			{
				num2 = 2 - inBot.PlayerOwner.GetPriorityLevel(14) / 2;
			}
			else if (this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempCurrent / this.MyScreenHubBase.OptionalShipInfo.MyStats.ReactorTempMax > 0.7f && this.MyScreenHubBase.OptionalShipInfo.ReactorCoolantLevelPercent > num)
			{
				// Between 70% and 80% with enough coolant: priority 0 gives min(1, AlertLevel +
				// 1), so low at alert 0 or above; priority 1 or more gives off. Every other case
				// turns the pump off.
				num2 = Mathf.Min(1 - Mathf.Clamp(inBot.PlayerOwner.GetPriorityLevel(14), 0, 1), this.MyScreenHubBase.OptionalShipInfo.AlertLevel + 1);
			}
			else
			{
				num2 = 0;
			}
			// A change is only pushed if the target differs and nobody has edited the pump state
			// in the last 5 seconds, so a player's recent choice is not overridden at once.
			if (this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState != num2 && Time.time - this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpStateEditTime > 5f)
			{
				this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState = num2;
				this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpStateEditTime = Time.time;
				// The button-press animation is throttled per pawn to once every 5 seconds,
				// separately from the pump change itself.
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
				}
				PLServer.Instance.photonView.RPC("ServerSetCoolantPumpState", PhotonTargets.MasterClient, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID,
					this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState
				});
				// Only bots with priority 8 above 3 announce the change to the team.
				if (inBot.PlayerOwner.GetPriorityLevel(8) > 3)
				{
					if (num2 == 0)
					{
						PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
						{
							"Adjusting reactor coolant pump to OFF",
							inBot.PlayerOwner.GetPlayerID()
						});
					}
					else if (num2 == 1)
					{
						PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
						{
							"Adjusting reactor coolant pump to LOW",
							inBot.PlayerOwner.GetPlayerID()
						});
					}
					else if (num2 == 2)
					{
						PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
						{
							"Adjusting reactor coolant pump to HIGH",
							inBot.PlayerOwner.GetPlayerID()
						});
					}
				}
				// The bot's timer is stamped only when a change is made, so an unchanged
				// evaluation lets the bot check again on the next call.
				inBot.LastSetCoolantTime = Time.time;
			}
		}
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		// The coolant panel covers the top 512x256 half; the fuel and distress panels split the
		// bottom half into two 256x256 squares.
		this.CoolantPanel = base.CreatePanel("Coolant", Vector3.zero, new Vector2(512f, 256f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.FuelPanel = base.CreatePanel("Jump Fuel", new Vector3(0f, 256f), new Vector2(256f, 256f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.DistressPanel = base.CreatePanel("Distress Signal", new Vector3(256f, 256f), new Vector2(256f, 256f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		base.CreateLabel("Coolant Reserves", new Vector3(40f, -65f), 16, this.UI_White, this.CoolantPanel.transform, UIWidget.Pivot.BottomLeft);
		this.CoolantBar = this.CreateCoolantHorizontalBar(new Vector3(40f, -75f), new Vector2(420f, 60f), 1f, this.CoolantColor, this.CoolantPanel.transform, out this.CoolantMaskPanel, out this.CoolantBarOutline);
		base.CreateLabel("Pump Control", new Vector3(40f, -170f), 16, this.UI_White, this.CoolantPanel.transform, UIWidget.Pivot.BottomLeft);
		// The order of these three Adds matters: a button's index in CoolantPumpBtns is the pump
		// state it stands for (0 off, 1 low, 2 high), in both Update and OnButtonClick. The button
		// names must also match the strings in OnButtonHover.
		this.CoolantPumpBtns.Add(base.CreateButton("CoolantPumpBtwn_Off", "off", new Vector3(40f, -180f), new Vector2(120f, 50f), this.UI_White, this.CoolantPanel.transform, UIWidget.Pivot.TopLeft));
		this.CoolantPumpBtns.Add(base.CreateButton("CoolantPumpBtn_Low", "low", new Vector3(180f, -180f), new Vector2(120f, 50f), this.UI_White, this.CoolantPanel.transform, UIWidget.Pivot.TopLeft));
		this.CoolantPumpBtns.Add(base.CreateButton("CoolantPumpBtn_High", "high", new Vector3(320f, -180f), new Vector2(120f, 50f), this.UI_White, this.CoolantPanel.transform, UIWidget.Pivot.TopLeft));
		base.CreateLabel("Fuel Capsules", new Vector3(20f, -65f), 14, this.FuelColor, this.FuelPanel.transform, UIWidget.Pivot.Left);
		this.FuelCountLabel = base.CreateLabel("-", new Vector3(220f, -65f), 22, this.FuelColor, this.FuelPanel.transform, UIWidget.Pivot.Right);
		this.FuelCountLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
		// LoadFuelLabel comes back through the out parameter; Update swaps its text between load
		// and unload.
		this.LoadFuelBtn = base.CreateButtonEditable("LoadFuel", "Load Fuel", new Vector3(20f, -185f), new Vector2(170f, 50f), this.UI_White, out this.LoadFuelLabel, this.FuelPanel.transform, UIWidget.Pivot.TopLeft);
		this.LoadFuelLabel.fontSize = 98;
		this.Distress_UpArrow = base.CreateTexture(PLGlobal.Instance.VerticalArrow_256, new Vector3(0f, -30f), new Vector2(256f, 64f), this.UI_White, this.DistressPanel.transform, UIWidget.Pivot.TopLeft);
		this.Distress_DownArrow = base.CreateTexture(PLGlobal.Instance.VerticalArrow_256, new Vector3(0f, -120f), new Vector2(256f, 64f), this.UI_White, this.DistressPanel.transform, UIWidget.Pivot.TopLeft);
		// Both arrows use the same texture; flipping the lower one makes it point down.
		this.Distress_DownArrow.flip = UIBasicSprite.Flip.Vertically;
		this.DistressSignalDesc = base.CreateParagraph("None", new Vector3(128f, -110f), 14, 800, 400, this.UI_Grey, this.DistressPanel.transform, UIWidget.Pivot.Center);
		// The names of these buttons are what OnButtonClick and OnButtonHover switch on.
		this.DistressSignal_Off = base.CreateButton("DistressSignal_Off", "off", new Vector3(40f, -180f), new Vector2(80f, 50f), this.UI_White, this.DistressPanel.transform, UIWidget.Pivot.TopLeft);
		this.DistressSignal_On = base.CreateButton("DistressSignal_On", "on", new Vector3(140f, -180f), new Vector2(80f, 50f), this.UI_White, this.DistressPanel.transform, UIWidget.Pivot.TopLeft);
	}

	public override void Update()
	{
		base.Update();
		base.UpdatePanelToTargetRootPanelColor(this.CoolantPanel);
		base.UpdatePanelToTargetRootPanelColor(this.DistressPanel);
		base.UpdatePanelToTargetRootPanelColor(this.FuelPanel);
		bool flag = false;
		bool flag2 = false;
		// The pump state sets the bar color. Off is steady, low pulses with sin(t*3) and high with
		// sin(t*12). The multiplier 0.9 + (sin + 0.8) * 0.1 swings between 0.88 and 1.08; sin = 1
		// gives 1.08.
		if (this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState == 0)
		{
			this.CoolantBar.color = this.CoolantColor;
		}
		else if (this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState == 1)
		{
			this.CoolantBar.color = this.CoolantColor * (0.9f + (Mathf.Sin(Time.time * 3f) + 0.8f) * 0.1f);
			flag = true;
		}
		else if (this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState == 2)
		{
			this.CoolantBar.color = this.CoolantColor * (0.9f + (Mathf.Sin(Time.time * 12f) + 0.8f) * 0.1f);
			flag = true;
			flag2 = true;
		}
		// Sounds fire only when a flag flips, so a start or stop event is sent once per transition
		// and not every frame. Low sets only the base flag; high sets both.
		if (flag != this.PlayCoolantSFX)
		{
			this.PlayCoolantSFX = flag;
			if (this.PlayCoolantSFX)
			{
				base.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_internal_computer_coolant");
			}
			else
			{
				base.PlaySoundEventOnAllClonedScreens("stop_sx_ship_generic_internal_computer_coolant");
			}
		}
		if (flag2 != this.PlayCoolantSFX_HIGH)
		{
			this.PlayCoolantSFX_HIGH = flag2;
			if (this.PlayCoolantSFX_HIGH)
			{
				base.PlaySoundEventOnAllClonedScreens("play_sx_ship_generic_internal_computer_coolant_high");
			}
			else
			{
				base.PlaySoundEventOnAllClonedScreens("stop_sx_ship_generic_internal_computer_coolant_high");
			}
		}
		if (this.MyScreenHubBase.OptionalShipInfo != null)
		{
			PLDistressSignal componentFromNetID = this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentFromNetID<PLDistressSignal>(this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID);
			// The distress loop plays while a signal is selected (NetID not -1), the signal is
			// active and the component resolves. An empty name means nothing is playing, so play
			// fires once and stop uses the stored name.
			if (this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID != -1 && this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive && componentFromNetID != null)
			{
				if (this.CurrentPlayingDistressSignalSFXName == "")
				{
					this.CurrentPlayingDistressSignalSFXName = "ship_generic_internal_signal_distress";
					base.PlaySoundEventOnAllClonedScreens("play_" + this.CurrentPlayingDistressSignalSFXName);
				}
			}
			else if (this.CurrentPlayingDistressSignalSFXName != "")
			{
				base.PlaySoundEventOnAllClonedScreens("stop_" + this.CurrentPlayingDistressSignalSFXName);
				this.CurrentPlayingDistressSignalSFXName = "";
			}
		}
		this.CoolantBarOutline.color = this.CoolantBar.color;
		// The clip window slides left in proportion to missing coolant. A level of 1 gives offset
		// 0 (full bar), and 0.5 gives -210 so the right half of the fill is clipped. The 420 must
		// match the bar width passed in SetupUI.
		this.CoolantMaskPanel.clipOffset = new Vector2((this.MyScreenHubBase.OptionalShipInfo.ReactorCoolantLevelPercent - 1f) * 420f, 0f);
		// The label is rewritten only when the count or the loaded flag changes; the initial
		// cached count of -1 forces the first write. While a capsule is loaded the shown count is
		// one less, so 3 capsules with one loaded shows 2.
		if (this.FuelCountLabel_cachedCount != this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules || this.FuelCountLabel_cachedIsLoaded != this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded)
		{
			this.FuelCountLabel_cachedCount = this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules;
			this.FuelCountLabel_cachedIsLoaded = this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded;
			if (!this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded)
			{
				this.FuelCountLabel.text = this.cFuelCountLabel.ToString(this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules);
			}
			else
			{
				this.FuelCountLabel.text = this.cFuelCountLabel.ToString(this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules - 1);
			}
		}
		// LoadFuelLabel_Mode starts false, matching the "Load Fuel" text the button is created
		// with.
		if (this.LoadFuelLabel_Mode != this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded)
		{
			this.LoadFuelLabel_Mode = this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded;
			if (!this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded)
			{
				this.LoadFuelLabel.text = PLLocalize.Localize("Load Fuel", false);
			}
			else
			{
				this.LoadFuelLabel.text = PLLocalize.Localize("Unload Fuel", false);
			}
		}
		if (this.MyScreenHubBase.OptionalShipInfo.ShouldEjectReactorCore())
		{
			// The coolant panel is dimmed whenever the ship reports that the reactor core should
			// be ejected.
			this.CoolantPanel.alpha = 0.25f;
		}
		else
		{
			this.CoolantPanel.alpha = 1f;
		}
		// The button whose index equals the pump state is tinted with the coolant color. The
		// others go back to white, but their alpha is saved and restored, because assigning a
		// color also sets alpha and would wipe the hover value (1 or 0.4).
		for (int i = 0; i < this.CoolantPumpBtns.Count; i++)
		{
			UISprite uisprite = this.CoolantPumpBtns[i];
			if (uisprite != null)
			{
				float alpha = uisprite.alpha;
				if (i == this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState)
				{
					uisprite.color = this.CoolantColor;
				}
				else
				{
					uisprite.color = this.UI_White;
					uisprite.alpha = alpha;
				}
			}
		}
		// SelectedSignal is rebuilt every frame from the ship's selected NetID by linear search.
		// It stays null when the NetID is -1 or matches no distress component.
		this.SelectedSignal = null;
		List<PLShipComponent> componentsOfType = this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_DISTRESS_SIGNAL, false);
		for (int j = 0; j < componentsOfType.Count; j++)
		{
			PLShipComponent plshipComponent = componentsOfType[j];
			if (plshipComponent != null)
			{
				if (plshipComponent.NetID == this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID)
				{
					this.SelectedSignal = (plshipComponent as PLDistressSignal);
					break;
				}
			}
		}
		// The description text and color are refreshed only when the selected signal object
		// changes.
		if (this.cachedSelected_DistressSignalDesc != this.SelectedSignal)
		{
			this.cachedSelected_DistressSignalDesc = this.SelectedSignal;
			if (this.SelectedSignal != null)
			{
				this.DistressSignalDesc.text = this.SelectedSignal.Desc;
				if (this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive)
				{
					this.DistressSignalDesc.color = Color.red;
				}
				else
				{
					this.DistressSignalDesc.color = this.UI_White;
				}
			}
			else
			{
				this.DistressSignalDesc.text = "None";
				this.DistressSignalDesc.color = this.UI_Grey;
			}
		}
		// When the signal is active the on button turns red and the off button is reset to white
		// with its hover alpha kept; otherwise both go white with the on button's alpha kept.
		if (this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive)
		{
			this.DistressSignal_On.color = Color.red;
			float alpha2 = this.DistressSignal_Off.alpha;
			this.DistressSignal_Off.color = this.UI_White;
			this.DistressSignal_Off.alpha = alpha2;
			return;
		}
		this.DistressSignal_Off.color = this.UI_White;
		float alpha3 = this.DistressSignal_On.alpha;
		this.DistressSignal_On.color = this.UI_White;
		this.DistressSignal_On.alpha = alpha3;
	}

	private List<PLShipComponent> GetSortedListOfDistressSignals()
	{
		List<PLShipComponent> list = this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_DISTRESS_SIGNAL, false);
		// Sorting by NetID gives the arrows a fixed cycling order that does not depend on slot
		// order.
		list.Sort((PLShipComponent p1, PLShipComponent p2) => p1.NetID.CompareTo(p2.NetID));
		return list;
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		// The mouse location scales by 512 before conversion to UI space, so it is read as a 0..1
		// fraction of the screen.
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		Rect uirectOfWidget = this.GetUIRectOfWidget(this.Distress_UpArrow);
		// The arrows respond only while the distress signal is inactive. Otherwise they stay
		// dimmed at 0.2 alpha, so the selection cannot change while broadcasting.
		if (inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uirectOfWidget) && !this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive)
		{
			this.Distress_UpArrow.alpha = 1f;
			if (this.mouseUpFrame)
			{
				List<PLShipComponent> sortedListOfDistressSignals = this.GetSortedListOfDistressSignals();
				// Positions run 0 for "none" and 1..Count for list entries. A selected signal
				// missing from the list gives IndexOf -1, so num becomes 0.
				int num = 0;
				if (this.SelectedSignal != null)
				{
					num = sortedListOfDistressSignals.IndexOf(this.SelectedSignal) + 1;
				}
				// Up steps forward and wraps past the last entry back to none. With 3 signals and
				// the third selected, num = 3 = Count, so it becomes 0 (none); from none it
				// becomes 1 (the first). With an empty list, 0 equals Count and the selection
				// stays none.
				if (num == sortedListOfDistressSignals.Count)
				{
					num = 0;
				}
				else
				{
					num++;
				}
				if (num == 0)
				{
					this.SelectedSignal = null;
				}
				else
				{
					this.SelectedSignal = (sortedListOfDistressSignals[num - 1] as PLDistressSignal);
				}
				// A request is sent only if the new choice differs from the ship's current NetID.
				if ((this.SelectedSignal == null && this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID != -1) || (this.SelectedSignal != null && this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID != this.SelectedSignal.NetID))
				{
					// A non-master client applies the selection locally with an edit time before
					// the RPC; the master client gets its change through the RPC it sends itself.
					if (!PhotonNetwork.isMasterClient)
					{
						if (this.SelectedSignal != null)
						{
							this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID = this.SelectedSignal.NetID;
						}
						else
						{
							this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID = -1;
						}
						this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetIDEditTime = Time.time;
					}
					PLServer.Instance.photonView.RPC("SetSelectedDistressSignalNetID", PhotonTargets.MasterClient, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						(this.SelectedSignal != null) ? this.SelectedSignal.NetID : -1
					});
				}
				// Clearing the flag makes one mouse release advance the selection by one step.
				this.mouseUpFrame = false;
			}
		}
		else
		{
			this.Distress_UpArrow.alpha = 0.2f;
		}
		Rect uirectOfWidget2 = this.GetUIRectOfWidget(this.Distress_DownArrow);
		if (inCapturingMouse && PLUIScreen.PointWithinUIRect(vector, uirectOfWidget2) && !this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive)
		{
			this.Distress_DownArrow.alpha = 1f;
			if (this.mouseUpFrame)
			{
				List<PLShipComponent> sortedListOfDistressSignals2 = this.GetSortedListOfDistressSignals();
				int num2 = 0;
				if (this.SelectedSignal != null)
				{
					num2 = sortedListOfDistressSignals2.IndexOf(this.SelectedSignal) + 1;
				}
				// Down steps backward and wraps from none to the last entry. With 3 signals, none
				// becomes 3 (the last), and the first (num 1) becomes 0 (none).
				if (num2 == 0)
				{
					num2 = sortedListOfDistressSignals2.Count;
				}
				else
				{
					num2--;
				}
				if (num2 == 0)
				{
					this.SelectedSignal = null;
				}
				else
				{
					this.SelectedSignal = (sortedListOfDistressSignals2[num2 - 1] as PLDistressSignal);
				}
				if ((this.SelectedSignal == null && this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID != -1) || (this.SelectedSignal != null && this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID != this.SelectedSignal.NetID))
				{
					if (!PhotonNetwork.isMasterClient)
					{
						if (this.SelectedSignal != null)
						{
							this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID = this.SelectedSignal.NetID;
						}
						else
						{
							this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetID = -1;
						}
						this.MyScreenHubBase.OptionalShipInfo.SelectedDistressSignalNetIDEditTime = Time.time;
					}
					PLServer.Instance.photonView.RPC("SetSelectedDistressSignalNetID", PhotonTargets.MasterClient, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						(this.SelectedSignal != null) ? this.SelectedSignal.NetID : -1
					});
				}
				this.mouseUpFrame = false;
				return;
			}
		}
		else
		{
			this.Distress_DownArrow.alpha = 0.2f;
		}
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		if (inButton.name == "DistressSignal_On")
		{
			// On and off only act when they would change the state, so repeated clicks send
			// nothing.
			if (!this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive)
			{
				if (!PhotonNetwork.isMasterClient)
				{
					this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive = true;
					this.MyScreenHubBase.OptionalShipInfo.DistressSignalActiveEditTime = Time.time;
				}
				PLServer.Instance.photonView.RPC("ServerSetDistressSignalState", PhotonTargets.MasterClient, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID,
					true
				});
				return;
			}
		}
		else if (inButton.name == "DistressSignal_Off")
		{
			if (this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive)
			{
				if (!PhotonNetwork.isMasterClient)
				{
					this.MyScreenHubBase.OptionalShipInfo.DistressSignalActive = false;
					this.MyScreenHubBase.OptionalShipInfo.DistressSignalActiveEditTime = Time.time;
				}
				PLServer.Instance.photonView.RPC("ServerSetDistressSignalState", PhotonTargets.MasterClient, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID,
					false
				});
				return;
			}
		}
		else if (inButton.name == "LoadFuel")
		{
			// The target is "loaded" only if the capsule is currently unloaded and at least one
			// capsule exists; otherwise it is "unloaded". With no capsule loaded and a count of 0
			// the target equals the current state, so nothing happens.
			bool flag = !this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded && this.MyScreenHubBase.OptionalShipInfo.NumberOfFuelCapsules > 0;
			if (this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded != flag)
			{
				// Unlike the other buttons, this writes the loaded state locally on every client,
				// master included, before telling the master client.
				this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded = flag;
				this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoadedEditTime = Time.time;
				PLServer.Instance.photonView.RPC("ServerSetWarpCapsuleIsLoadedState", PhotonTargets.MasterClient, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID,
					this.MyScreenHubBase.OptionalShipInfo.WarpCapsuleIsLoaded
				});
				return;
			}
		}
		else
		{
			// A pump button is found by name, and its list index is the requested pump state.
			for (int i = 0; i < this.CoolantPumpBtns.Count; i++)
			{
				UISprite uisprite = this.CoolantPumpBtns[i];
				if (uisprite != null && uisprite.name == inButton.name)
				{
					if (!PhotonNetwork.isMasterClient)
					{
						this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpState = i;
					}
					// The edit time is stamped on every client, which also keeps a bot from
					// changing the pump on this ship for the next 5 seconds.
					this.MyScreenHubBase.OptionalShipInfo.ReactorCoolingPumpStateEditTime = Time.time;
					PLServer.Instance.photonView.RPC("ServerSetCoolantPumpState", PhotonTargets.MasterClient, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						i
					});
					break;
				}
			}
		}
	}

	public override void OnButtonHover(UIWidget inButton)
	{
		// Hovered buttons go to full alpha, and OnButtonMouseAway sets them back to 0.4. Update
		// keeps these values when it recolors buttons.
		inButton.alpha = 1f;
		string name = inButton.name;
		if (name != null)
		{
			switch (name)
			{
			case "CoolantPumpBtwn_Off":
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Turns the coolant pump off", false), true, false);
				break;
			case "CoolantPumpBtn_Low":
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Turns the coolant pump on at a low speed", false), true, false);
				break;
			case "CoolantPumpBtn_High":
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Turns the coolant pump on at a high speed", false), true, false);
				break;
			case "LoadFuel":
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Loads and unloads a fuel capsule that can be used to manually recharge programs", false), true, false);
				break;
			case "DistressSignal_On":
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Activates the distress signal. Can bring fuel ships or enemies", false), true, false);
				break;
			case "DistressSignal_Off":
				PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Deactivates the distress signal", false), true, false);
				break;
			}
		}
		// The hover sound plays only when the pointer moves to a different button, not on every
		// hover call.
		if (this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		inButton.alpha = 0.4f;
		// The tooltip is hidden only if this button is the one last hovered, so leaving a stale
		// button does not clear another button's tooltip.
		if (inButton == this.LastHoverButton)
		{
			this.LastHoverButton = null;
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}

	public override bool UIIsSetup()
	{
		// CoolantPanel is assigned in SetupUI, so a non-null value shows that this screen's
		// widgets exist.
		return base.UIIsSetup() && this.CoolantPanel != null;
	}

	/// <summary>
	/// -1 never matches a real capsule count, so the first Update always writes the label.
	/// </summary>
	private int FuelCountLabel_cachedCount = -1;

	private List<UISprite> CoolantPumpBtns = new List<UISprite>();

	/// <summary>
	/// Empty means no distress sound is playing; otherwise this holds the event suffix used to stop
	/// it.
	/// </summary>
	private string CurrentPlayingDistressSignalSFXName = "";

	private PLCachedFormatString<int> cFuelCountLabel = new PLCachedFormatString<int>("{0}", int.MinValue);

	private UISprite CoolantPanel;

	private UISprite FuelPanel;

	private UISprite DistressPanel;

	private UILabel FuelCountLabel;

	private bool FuelCountLabel_cachedIsLoaded;

	private UISprite CoolantBar;

	private UISprite CoolantBarOutline;

	private UIPanel CoolantMaskPanel;

	private UILabel DistressSignalDesc;

	/// <summary>
	/// The signal whose description is currently shown; it is compared against SelectedSignal to
	/// skip redundant text updates.
	/// </summary>
	private PLDistressSignal cachedSelected_DistressSignalDesc;

	private Color CoolantColor;

	private Color FuelColor;

	private UITexture Distress_UpArrow;

	private UITexture Distress_DownArrow;

	private UISprite DistressSignal_Off;

	private UISprite DistressSignal_On;

	private UISprite LoadFuelBtn;

	private UILabel LoadFuelLabel;

	private bool LoadFuelLabel_Mode;

	/// <summary>
	/// Set by DoInput and rebuilt from the ship's selected NetID on each Update.
	/// </summary>
	private PLDistressSignal SelectedSignal;

	/// <summary>
	/// These flags track which coolant loop sounds were last started, so Update only sends play or
	/// stop events on transitions.
	/// </summary>
	private bool PlayCoolantSFX;

	private bool PlayCoolantSFX_HIGH;
}
