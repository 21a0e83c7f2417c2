/*
 * Builds and refreshes a two-column status display: column 0 shows the screen hub's own ship and
 * column 1 shows a selected detected ship, which the two arrows cycle through. SetupUI must run
 * before Update, because Update writes into the widgets it creates. Those widgets sit in arrays
 * indexed [system, column] or [column]. Each frame, Update fills in system health, hull, shields,
 * oxygen, quantum shield and reactor rows. When the hub's ship is not a player ship, it also fades
 * in a claim overlay over both panels. OnButtonClick sets the alert level and sends a claim
 * request to the master client once enough of the hub's screens are controlled. Per-column label
 * modes keep unchanged status texts from being rewritten.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLCaptainScreen : PLUIScreen
{
	/// <summary>
	/// Records which text a right-hand status label currently shows. MAX is the starting value, so
	/// it differs from every real mode and the first real state always gets written.
	/// </summary>
	private enum StsRightMode
	{
		INFECTED,
		QUANTUM_SHD_ACTIVE,
		OTHER,
		REACTOR_MELTDOWN,
		REACTOR_TEMP_CRITICAL,
		REACTOR_OVERHEATED,
		REACTOR_HIGH_TEMP,
		MAX
	}

	private UISprite StatusPanel;

	private UILabel StatusPanel_TitleLabel;

	private UISprite EnemyStatusPanel;

	private UILabel EnemyStatusPanel_TitleLabel;

	private UIWidget EnemyStatusInfo_Root;

	private PLUIEditableHorizontalBar EnergyBar;

	/// <summary>
	/// Indexed [system 0..3, column 0..1]. Column 0 is the hub's own ship and column 1 is the
	/// selected enemy ship; the other [,] arrays below use the same layout.
	/// </summary>
	private UITexture[,] SystemIcon;

	private UITexture[,] SystemFireIcon;

	private UISprite[,] SystemBarOver;

	private UISprite[,] SystemBarInterior;

	private UILabel[,] SystemHealthLabel;

	/// <summary>
	/// Clip panels over the vertical health bars. Update shifts their clipOffset so that only the
	/// healthy fraction of each bar stays visible.
	/// </summary>
	private UIPanel[,] SystemBarMasks;

	private const int NumSystems = 4;

	/// <summary>
	/// These row-label arrays have two entries, one per column. The *Left labels hold fixed
	/// captions and the *Right labels hold the values Update writes.
	/// </summary>
	private UILabel[] ShldLeft;

	private UILabel[] ShldRight;

	private UILabel[] HullLeft;

	private UILabel[] HullRight;

	private UILabel[] O2Left;

	private UILabel[] O2Right;

	private UILabel[] QtShldLeft;

	private UILabel[] QtShldRight;

	private UILabel[] ReacStsLeft;

	private UILabel[] ReacStsRight;

	/// <summary>
	/// Ship shown in column 1. Update picks one when this is null and clears it when the hub's ship
	/// no longer detects it; the arrows in DoInput step it through the list of candidates.
	/// </summary>
	private PLShipInfoBase selectedEnemyShip;

	/// <summary>
	/// Index 0 is the right arrow, which steps forward through candidates; index 1 is the left
	/// arrow, which steps backward.
	/// </summary>
	private UITexture[] EnemyShipArrow;

	private UIWidget ShipClaimRoot;

	private UITexture ShipClaimBG;

	private UILabel ShipClaimLabel;

	private UISprite ClaimShipBtn;

	private UILabel ClaimShipBtnLabel;

	/// <summary>
	/// While true, Update rewrites the status labels even when the stored mode already matches. It
	/// is cleared at the end of the first Update.
	/// </summary>
	private bool firstFrame = true;

	/// <summary>
	/// Last ship whose name was written into each column's title. The name is re-read only when the
	/// displayed ship changes, or on a rare random frame.
	/// </summary>
	private PLShipInfoBase[] cached_DisplayedShip = new PLShipInfoBase[2];

	/// <summary>
	/// Mode last written into each column's QT SHIELD value, starting at MAX.
	/// </summary>
	private PLCaptainScreen.StsRightMode[] qtShieldLabelModes = new PLCaptainScreen.StsRightMode[]
	{
		PLCaptainScreen.StsRightMode.MAX,
		PLCaptainScreen.StsRightMode.MAX
	};

	private PLCaptainScreen.StsRightMode[] reacLabelModes = new PLCaptainScreen.StsRightMode[]
	{
		PLCaptainScreen.StsRightMode.MAX,
		PLCaptainScreen.StsRightMode.MAX
	};

	/// <summary>
	/// Formats current and max values as, for example, "850 / 1200".
	/// </summary>
	private PLCachedFormatString<int, int> cHullRight = new PLCachedFormatString<int, int>("{0} / {1}");

	private PLCachedFormatString<int, int> cShldRight = new PLCachedFormatString<int, int>("{0} / {1}");

	/// <summary>
	/// Its Format string is reassigned on every use in Update, depending on the sign of the oxygen
	/// delta.
	/// </summary>
	private PLCachedFormatString<string, float> cO2Right = new PLCachedFormatString<string, float>();

	protected override void SetupUI()
	{
		base.SetupUI();
		// Both panels are 256x400, and the enemy panel is offset 256 to the right, so together
		// they span the 512-wide screen side by side.
		this.StatusPanel = base.CreatePanelEditable("Ship Status", Vector3.zero, new Vector2(256f, 400f), this.UI_White, out this.StatusPanel_TitleLabel, null, UIWidget.Pivot.TopLeft);
		this.EnemyStatusPanel = base.CreatePanelEditable("Enemy Status", new Vector3(256f, 0f, 0f), new Vector2(256f, 400f), this.UI_White, out this.EnemyStatusPanel_TitleLabel, null, UIWidget.Pivot.TopLeft);
		// Enemy widgets are parented here rather than to the panel. That lets DoInput hide just
		// the enemy data (alpha 0) while switching targets, and leaves the panel frame visible.
		this.EnemyStatusInfo_Root = base.CreateBlankPanel("EnemyStatusInfo", Vector3.zero, new Vector2(256f, 400f), this.EnemyStatusPanel.transform, UIWidget.Pivot.TopLeft);
		this.EnemyShipArrow = new UITexture[2];
		this.EnemyShipArrow[0] = base.CreateTexture(PLGlobal.Instance.RightArrow, new Vector3(236f, -20f, 0f), new Vector2(32f, 32f), this.UI_Grey, this.EnemyStatusPanel.transform, UIWidget.Pivot.Center);
		this.EnemyShipArrow[1] = base.CreateTexture(PLGlobal.Instance.LeftArrow, new Vector3(200f, -20f, 0f), new Vector2(32f, 32f), this.UI_Grey, this.EnemyStatusPanel.transform, UIWidget.Pivot.Center);
		this.SystemIcon = new UITexture[4, 2];
		this.SystemFireIcon = new UITexture[4, 2];
		this.SystemBarOver = new UISprite[4, 2];
		this.SystemBarInterior = new UISprite[4, 2];
		this.SystemHealthLabel = new UILabel[4, 2];
		this.SystemBarMasks = new UIPanel[4, 2];
		this.HullLeft = new UILabel[2];
		this.HullRight = new UILabel[2];
		this.ShldLeft = new UILabel[2];
		this.ShldRight = new UILabel[2];
		this.O2Left = new UILabel[2];
		this.O2Right = new UILabel[2];
		this.QtShldLeft = new UILabel[2];
		this.QtShldRight = new UILabel[2];
		this.ReacStsLeft = new UILabel[2];
		this.ReacStsRight = new UILabel[2];
		for (int i = 0; i < 2; i++)
		{
			// Both columns get an identical layout. Column 0 is parented to the own-ship panel and
			// column 1 to the enemy info root.
			Transform panel = (i == 0) ? this.StatusPanel.transform : this.EnemyStatusInfo_Root.transform;
			for (int j = 0; j < 4; j++)
			{
				// Systems are spaced 58 units apart from x=24, so j=0 sits at 24 and j=3 at 198.
				// Each bar sits 40 below its icon, the fire icon 136 below, and the health number
				// 185 below.
				Vector3 position = new Vector3(24f + 58f * (float)j, -50f, 0f);
				this.SystemIcon[j, i] = base.CreateTexture(PLGlobal.Instance.SystemIcon[j], position, new Vector2(32f, 32f), this.UI_White, panel, UIWidget.Pivot.TopLeft);
				this.SystemBarOver[j, i] = base.CreateVerticalBar(position + new Vector3(4f, -40f, 0f), new Vector2(24f, 90f), out this.SystemBarInterior[j, i], this.UI_White, panel, out this.SystemBarMasks[j, i]);
				this.SystemFireIcon[j, i] = base.CreateTexture(PLGlobal.Instance.FireIcon, position + new Vector3(0f, -136f, 0f), new Vector2(32f, 32f), this.UI_White, panel, UIWidget.Pivot.TopLeft);
				this.SystemHealthLabel[j, i] = base.CreateLabel("-", position + new Vector3(16f, -185f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.Center);
			}
			// Rows step down 30 units, from -220 to -340. Captions pivot TopLeft at x=20, and
			// values pivot TopRight at x=236, so the values right-align against the panel edge.
			this.HullLeft[i] = base.CreateLabel("HULL", new Vector3(20f, -220f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopLeft);
			this.HullRight[i] = base.CreateLabel("", new Vector3(236f, -220f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopRight);
			this.ShldLeft[i] = base.CreateLabel("SHIELDS", new Vector3(20f, -250f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopLeft);
			this.ShldRight[i] = base.CreateLabel("", new Vector3(236f, -250f, 0f), 14, PLGlobal.Instance.ShieldsColor, panel, UIWidget.Pivot.TopRight);
			this.O2Left[i] = base.CreateLabel("O2", new Vector3(20f, -280f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopLeft);
			this.O2Right[i] = base.CreateLabel("", new Vector3(236f, -280f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopRight);
			this.QtShldLeft[i] = base.CreateLabel("QT SHIELD", new Vector3(20f, -310f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopLeft);
			this.QtShldRight[i] = base.CreateLabel("", new Vector3(236f, -310f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopRight);
			this.ReacStsLeft[i] = base.CreateLabel("REACTOR", new Vector3(20f, -340f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopLeft);
			this.ReacStsRight[i] = base.CreateLabel("", new Vector3(236f, -340f, 0f), 14, this.UI_White, panel, UIWidget.Pivot.TopRight);
		}
		// The claim overlay covers both panels at 512x400 and starts hidden; Update sets its alpha
		// when a claim is possible.
		this.ShipClaimRoot = base.CreateBlankPanel("ShipClaim", Vector3.zero, new Vector2(512f, 400f), null, UIWidget.Pivot.TopLeft);
		this.ShipClaimBG = base.CreateTexture(PLGlobal.Instance.WhitePixel, Vector3.zero, new Vector2(512f, 400f), Color.black, this.ShipClaimRoot.transform, UIWidget.Pivot.TopLeft);
		this.ShipClaimLabel = base.CreateLabel("", new Vector3(256f, -150f, 0f), 18, this.UI_White, this.ShipClaimRoot.transform, UIWidget.Pivot.Center);
		this.ClaimShipBtn = base.CreateButtonEditable("ClaimShipBtn", "CLAIM SHIP", new Vector3(106f, -250f, 0f), new Vector2(300f, 50f), this.UI_White, out this.ClaimShipBtnLabel, this.ShipClaimRoot.transform, UIWidget.Pivot.TopLeft);
		this.ShipClaimRoot.alpha = 0f;
		// These four buttons are recognised in OnButtonClick only by the names given here, so
		// renaming one breaks its action.
		base.CreateButton("GreenAlertBtn", "GREEN", new Vector3(6f, 410f, 0f), new Vector2(120f, 50f), Color.green, null, UIWidget.Pivot.TopLeft);
		base.CreateButton("YellowAlertBtn", "YELLOW", new Vector3(131f, 410f, 0f), new Vector2(120f, 50f), Color.yellow, null, UIWidget.Pivot.TopLeft);
		base.CreateButton("RedAlertBtn", "RED", new Vector3(256f, 410f, 0f), new Vector2(120f, 50f), Color.red, null, UIWidget.Pivot.TopLeft);
		base.CreateButton("AbandonShipBtn", "ABANDON", new Vector3(381f, 410f, 0f), new Vector2(125f, 50f), this.UI_White, null, UIWidget.Pivot.TopLeft);
	}

	/// <summary>
	/// Reads power-level slot 0 of the encounter's player ship, and returns 0 when there is no
	/// player ship. OnEditValue writes the same slot.
	/// </summary>
	public float GetEngineeringSystemPower()
	{
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			return (float)PLEncounterManager.Instance.PlayerShip.SystemPowerLevels[0];
		}
		return 0f;
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		// Every button action requires the hub to have a ship. The alert buttons map green,
		// yellow, red and abandon to AlertLevel 0, 1, 2 and 3.
		if (this.MyScreenHubBase.OptionalShipInfo != null)
		{
			if (inButton.name == "GreenAlertBtn")
			{
				this.MyScreenHubBase.OptionalShipInfo.AlertLevel = 0;
				return;
			}
			if (inButton.name == "YellowAlertBtn")
			{
				this.MyScreenHubBase.OptionalShipInfo.AlertLevel = 1;
				return;
			}
			if (inButton.name == "RedAlertBtn")
			{
				this.MyScreenHubBase.OptionalShipInfo.AlertLevel = 2;
				return;
			}
			if (inButton.name == "AbandonShipBtn")
			{
				this.MyScreenHubBase.OptionalShipInfo.AlertLevel = 3;
				return;
			}
			// A claim needs all of the following: ShipCanBeClaimed, a local player, more than 2 s
			// since the last claim removal, more than 6 s of player life time, and a server
			// instance.
			if (inButton.name == "ClaimShipBtn" && this.ShipCanBeClaimed() && PLNetworkManager.Instance.LocalPlayer != null && this.MyScreenHubBase.OptionalShipInfo != null && Time.time - this.MyScreenHubBase.OptionalShipInfo.LastClaimRemovedTime > 2f && PLNetworkManager.Instance.LocalPlayer.PlayerLifeTime > 6f && PLServer.Instance != null)
			{
				// A crew whose faction ID is 5 may act only on ships with TeamID 1, which Update
				// labels REMOVE CLAIM.
				if (PLServer.Instance.CrewFactionID != 5 || this.MyScreenHubBase.OptionalShipInfo.TeamID == 1)
				{
					PLPlayer playerPawnWithClassID = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
					// A player of class 0 may always send the request. Anyone else may send it
					// only when no friendly class-0 player exists, or that player's pawn is
					// missing or dead.
					if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || playerPawnWithClassID == null || playerPawnWithClassID.GetPawn() == null || playerPawnWithClassID.GetPawn().IsDead)
					{
						// Only the ship ID goes to the master client, which decides the outcome of
						// the claim.
						PLServer.Instance.photonView.RPC("ClaimShip", PhotonTargets.MasterClient, new object[]
						{
							this.MyScreenHubBase.OptionalShipInfo.ShipID
						});
						return;
					}
					PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Only the Captain can claim ships!", false);
					return;
				}
				else
				{
					PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("You cannot claim a ship as a Polytechnic crew!", false);
				}
			}
		}
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// The incoming mouse location is scaled by 512 on both axes before it is converted into UI
		// coordinates.
		Vector2 localMouse = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		for (int i = 0; i < 2; i++)
		{
			// Builds a 32x32 hit area from the arrow's widget rect: xMin moves 16 to the left and
			// yMin moves up 16, and then the size is fixed.
			Rect area = this.GetUIRectOfWidget(this.EnemyShipArrow[i]);
			area.xMin -= 16f;
			area.yMin += 16f;
			area.width = 32f;
			area.height = 32f;
			if (inCapturingMouse && PLUIScreen.PointWithinUIRect(localMouse, area))
			{
				this.EnemyShipArrow[i].color = this.UI_White;
				// The hover sound plays only when the hovered widget changes, not on every frame
				// the mouse stays over it.
				if (this.LastHoverButton != this.EnemyShipArrow[i])
				{
					this.LastHoverButton = this.EnemyShipArrow[i];
					PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
				}
				if (this.mouseUpFrame)
				{
					this.EnemyStatusInfo_Root.alpha = 0f;
					PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
					// Consuming mouseUpFrame here means one mouse release advances the selection
					// by only one step.
					this.mouseUpFrame = false;
					// Candidates are every non-null ship that is not a player ship, in the
					// iteration order of AllShips.
					List<PLShipInfoBase> list = new List<PLShipInfoBase>();
					foreach (PLShipInfoBase item in PLEncounterManager.Instance.AllShips.Values)
					{
						if (item != null && !item.GetIsPlayerShip())
						{
							list.Add(item);
						}
					}
					if (PLEncounterManager.Instance.GetCPEI() != null)
					{
						int count = list.Count;
						int num;
						// Stays -1 when the current selection is not in the list, for example when
						// it is null. Stepping forward then starts at index 0.
						int num2 = -1;
						for (int k = 0; k < count; k++)
						{
							if (list[k] == this.selectedEnemyShip)
							{
								num2 = k;
								break;
							}
						}
						// Steps run from 1 to count-1, so the current ship is never picked again.
						// With one candidate or none, the loop does not run and the selection
						// stays as it was.
						for (int l = 1; l < count; l++)
						{
							if (i == 0)
							{
								num = (num2 + l) % count;
							}
							else
							{
								// In C#, the remainder takes the sign of the dividend, so negative
								// results are wrapped by adding count. For example, with count 5,
								// num2 0 and l 1, the result is -1, which becomes 4.
								num = (num2 - l) % count;
							}
							if (num < 0)
							{
								num += count;
							}
							// The first detected candidate in the chosen direction wins. If none
							// is detected, the selection is left unchanged.
							if (list[num] != null && this.MyScreenHubBase.OptionalShipInfo != null && list[num].MySensorObjectShip != null && list[num].MySensorObjectShip.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
							{
								this.selectedEnemyShip = list[num];
								break;
							}
						}
					}
				}
			}
			else
			{
				this.EnemyShipArrow[i].color = this.UI_Grey;
			}
		}
	}

	/// <summary>
	/// Hovered buttons show at full alpha, and buttons the mouse has left drop back to half alpha.
	/// </summary>
	public override void OnButtonHover(UIWidget inButton)
	{
		inButton.alpha = 1f;
	}

	public override void OnButtonMouseAway(UIWidget inButton)
	{
		inButton.alpha = 0.5f;
	}

	public override void OnEditValue(PLUIEditableHorizontalBar inBar)
	{
		PLEncounterManager.Instance.PlayerShip.SystemPowerLevels[0] = inBar.MyValue;
	}

	/// <summary>
	/// Returns null for a null ship. Update calls it with system IDs 0 to 3.
	/// </summary>
	private PLMainSystem GetSystem(PLShipInfoBase inShip, int i)
	{
		if (inShip != null)
		{
			return inShip.GetSystemFromID(i);
		}
		return null;
	}

	public override bool UIIsSetup()
	{
		// Stays false until SetupUI has created the status panel.
		return base.UIIsSetup() && this.StatusPanel != null;
	}

	/// <summary>
	/// Counts the hub's non-cloned screens, and how many of them have PlayerControlAlpha of at
	/// least 0.9. Cloned mirrors are excluded so they do not inflate either count.
	/// </summary>
	private void GetClaimValues(out int playerControlledScreensCountOut, out int countScreensTotalOut, out int reqScreenCountOut)
	{
		int num = 0;
		int num2 = 0;
		foreach (PLUIScreen plUIScreen in this.MyScreenHubBase.AllScreens)
		{
			if (plUIScreen != null && !plUIScreen.IsClonedScreen)
			{
				if (plUIScreen.PlayerControlAlpha >= 0.9f)
				{
					num++;
				}
				num2++;
			}
		}
		// The required count is half the total, rounded down by integer division: 7 screens
		// require 3.
		int num3 = num2 / 2;
		playerControlledScreensCountOut = num;
		countScreensTotalOut = num2;
		reqScreenCountOut = num3;
	}

	/// <summary>
	/// Callers check OptionalShipInfo for null before calling. For a non-player ship, the result is
	/// true when controlled screens reach the required count, for example 3 of 7. With no screens
	/// counted, both values are 0 and the check passes.
	/// </summary>
	private bool ShipCanBeClaimed()
	{
		if (!this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip())
		{
			int num;
			int num2;
			int num3;
			this.GetClaimValues(out num, out num2, out num3);
			return num >= num3;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		// Nothing below can run until SetupUI has built the root panel.
		if (this.MyRootPanel == null)
		{
			return;
		}
		if (!base.LocalPlayerInSameLocation())
		{
			return;
		}
		// The overlay appears only for a non-player, non-abandoned hub ship, and only more than 2
		// s after the last claim removal.
		if (this.MyScreenHubBase.OptionalShipInfo != null && !this.MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip() && !this.MyScreenHubBase.OptionalShipInfo.Abandoned && Time.time - this.MyScreenHubBase.OptionalShipInfo.LastClaimRemovedTime > 2f)
		{
			int num;
			int num2;
			int num3;
			this.GetClaimValues(out num, out num2, out num3);
			if (this.MyScreenHubBase.OptionalShipInfo.TeamID == 1)
			{
				this.ClaimShipBtnLabel.text = PLLocalize.Localize("REMOVE CLAIM", false);
			}
			else
			{
				this.ClaimShipBtnLabel.text = PLLocalize.Localize("CLAIM SHIP", false);
			}
			if (this.ShipCanBeClaimed())
			{
				if (this.MyScreenHubBase.OptionalShipInfo.TeamID == 1)
				{
					this.ShipClaimLabel.text = PLLocalize.Localize("Ready to Remove Claim!", false);
				}
				else
				{
					this.ShipClaimLabel.text = PLLocalize.Localize("Ready to Claim!", false);
				}
				this.ShipClaimRoot.alpha = 1f;
				this.ClaimShipBtn.color = this.TargetRootPanelColor();
			}
			else
			{
				// Shows progress as controlled over required screens, for example "(2/3)".
				this.ShipClaimLabel.text = PLLocalize.Localize("Unlock more screens to claim!", false) + " (" + num.ToString() + "/" + num3.ToString() + ")";
				this.ShipClaimRoot.alpha = 1f;
				this.ClaimShipBtn.color = this.TargetRootPanelColor();
			}
			this.ClaimShipBtnLabel.color = this.ClaimShipBtn.color;
			// The background is the button colour scaled to 20% on every channel, and it is then
			// passed through FromAlpha with 1.
			this.ShipClaimBG.color = PLInGameUI.FromAlpha(this.ClaimShipBtn.color * 0.2f, 1f);
		}
		else
		{
			this.ShipClaimRoot.alpha = 0f;
			this.ClaimShipBtn.color = Color.black;
		}
		// Drops a selection the hub's ship no longer detects. Otherwise it restores the enemy info
		// that DoInput hid while switching.
		if (this.selectedEnemyShip != null)
		{
			if (this.MyScreenHubBase.OptionalShipInfo == null || !this.selectedEnemyShip.MySensorObjectShip.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
			{
				this.selectedEnemyShip = null;
			}
			else
			{
				this.EnemyStatusInfo_Root.alpha = 1f;
			}
		}
		// The loop does not break, so the last detected ship other than the hub's own becomes the
		// selection.
		if (this.selectedEnemyShip == null && PLEncounterManager.Instance.GetCPEI() != null)
		{
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null && plshipInfoBase != this.MyScreenHubBase.OptionalShipInfo && this.MyScreenHubBase.OptionalShipInfo != null && plshipInfoBase.MySensorObjectShip != null && plshipInfoBase.MySensorObjectShip.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
				{
					this.selectedEnemyShip = plshipInfoBase;
				}
			}
		}
		base.UpdatePanelToTargetRootPanelColor(this.StatusPanel);
		base.UpdatePanelToTargetRootPanelColor(this.EnemyStatusPanel);
		for (int i = 0; i < 2; i++)
		{
			PLShipInfoBase plshipInfoBase2 = null;
			UISprite uisprite = null;
			UILabel uilabel = null;
			if (i == 0)
			{
				plshipInfoBase2 = this.MyScreenHubBase.OptionalShipInfo;
				uisprite = this.StatusPanel;
				uilabel = this.StatusPanel_TitleLabel;
			}
			else
			{
				plshipInfoBase2 = this.selectedEnemyShip;
				uisprite = this.EnemyStatusPanel;
				uilabel = this.EnemyStatusPanel_TitleLabel;
			}
			if (plshipInfoBase2 != null)
			{
				// The panels fade out as the claim overlay fades in: an overlay alpha of 1 gives
				// the panel an alpha of 0.
				uisprite.alpha = 1f - this.ShipClaimRoot.alpha;
				// The random 0.1% chance means the title is re-read about once every thousand
				// frames, even when the displayed ship has not changed.
				if (this.cached_DisplayedShip[i] != plshipInfoBase2 || UnityEngine.Random.value < 0.001f)
				{
					this.cached_DisplayedShip[i] = plshipInfoBase2;
					if (plshipInfoBase2.MySensorObjectShip != null)
					{
						uilabel.text = plshipInfoBase2.MySensorObjectShip.GetName();
					}
					else
					{
						uilabel.text = plshipInfoBase2.ShipNameValue;
					}
				}
				for (int j = 0; j < 4; j++)
				{
					PLMainSystem system = this.GetSystem(plshipInfoBase2, j);
					// Infected ships, and systems that return null, show an empty bar, "-" and no
					// fire icon.
					if (system != null && !plshipInfoBase2.IsInfected)
					{
						// Shifts the mask down by the missing fraction of health. With a mask
						// height of 90, a ratio of 0.25 gives an offset of -67.5.
						this.SystemBarMasks[j, i].clipOffset = new Vector2(0f, (system.GetHealthRatio() - 1f) * this.SystemBarMasks[j, i].height);
						this.SystemHealthLabel[j, i].text = Mathf.RoundToInt((float)system.Health).ToString();
						this.SystemFireIcon[j, i].enabled = system.IsOnFire();
						if (system.IsOnFire())
						{
							// Time*1.5 mod 1.25, clamped to 0..1, ramps from orange to white over
							// about 0.67 s, holds white for about 0.17 s, and then repeats.
							float t = Mathf.Clamp01(Time.time * 1.5f % 1.25f);
							this.SystemBarOver[j, i].color = Color.Lerp(new Color(1f, 0.6f, 0f, 1f), this.UI_White, t);
							this.SystemFireIcon[j, i].color = new Color(1f, 0.6f, 0f, 1f);
							this.SystemIcon[j, i].color = Color.Lerp(new Color(1f, 0.6f, 0f, 1f), this.UI_White, t);
							this.SystemHealthLabel[j, i].color = Color.Lerp(new Color(1f, 0.6f, 0f, 1f), this.UI_White, t);
						}
						else
						{
							this.SystemBarOver[j, i].color = this.UI_White;
							this.SystemFireIcon[j, i].color = this.UI_White;
							this.SystemIcon[j, i].color = this.UI_White;
							this.SystemHealthLabel[j, i].color = this.UI_White;
						}
					}
					else
					{
						// An offset of minus the full height hides the whole bar.
						this.SystemBarMasks[j, i].clipOffset = new Vector2(0f, -1f * this.SystemBarMasks[j, i].height);
						this.SystemHealthLabel[j, i].text = "-";
						this.SystemFireIcon[j, i].enabled = false;
						this.SystemBarOver[j, i].color = this.UI_White;
						this.SystemFireIcon[j, i].color = this.UI_White;
						this.SystemIcon[j, i].color = this.UI_White;
						this.SystemHealthLabel[j, i].color = this.UI_White;
					}
				}
				this.HullRight[i].text = this.cHullRight.ToString(Mathf.RoundToInt(plshipInfoBase2.MyStats.HullCurrent), Mathf.RoundToInt(plshipInfoBase2.MyStats.HullMax));
				this.ShldRight[i].text = this.cShldRight.ToString(Mathf.RoundToInt(plshipInfoBase2.MyStats.ShieldsCurrent), Mathf.RoundToInt(plshipInfoBase2.MyStats.ShieldsMax));
				// When the sector disables shields, the label turns yellow and, for 1 s out of
				// every 6, shows CHARGE ERROR instead of the values. This is skipped for ships in
				// warp or infected ships.
				if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().DisableShieldsInSector && !plshipInfoBase2.InWarp && !plshipInfoBase2.IsInfected)
				{
					this.ShldRight[i].color = Color.yellow;
					if (Time.time % 6f < 1f)
					{
						this.ShldRight[i].text = PLLocalize.Localize("CHARGE ERROR", false);
					}
				}
				else
				{
					this.ShldRight[i].color = PLGlobal.Instance.ShieldsColor;
				}
				if (plshipInfoBase2.LifeSupportSystem != null)
				{
					this.O2Left[i].alpha = 1f;
					this.O2Right[i].alpha = 1f;
					// [RRGGBB]...[-] is NGUI colour markup. A delta above 0.1 shows green and one
					// below -0.1 shows red, each with one decimal; for example, 0.34 is written as
					// "[00FF00] 0.3 [-]". Anything in between is shown uncoloured.
					if (plshipInfoBase2.LifeSupportSystem.OxygenLevelDeltaSmooth > 0.1f)
					{
						this.cO2Right.Format = "[{0}] {1:F1} [-]";
						this.O2Right[i].text = this.cO2Right.ToString("00FF00", plshipInfoBase2.LifeSupportSystem.OxygenLevelDeltaSmooth);
					}
					else if (plshipInfoBase2.LifeSupportSystem.OxygenLevelDeltaSmooth < -0.1f)
					{
						this.cO2Right.Format = "[{0}] {1:F1} [-]";
						this.O2Right[i].text = this.cO2Right.ToString("FF0000", plshipInfoBase2.LifeSupportSystem.OxygenLevelDeltaSmooth);
					}
					else
					{
						this.cO2Right.Format = "{1:F1}";
						this.O2Right[i].text = this.cO2Right.ToString("", plshipInfoBase2.LifeSupportSystem.OxygenLevelDeltaSmooth);
					}
				}
				else
				{
					// Without life support, both O2 labels dim to 25% and the value reads 0.0.
					this.O2Left[i].alpha = 0.25f;
					this.O2Right[i].alpha = 0.25f;
					this.O2Right[i].text = "0.0";
				}
				// Infected ships show N/A, an active quantum shield shows ONLINE, and otherwise
				// the label shows OFFLINE. The text is rewritten only when the mode differs from
				// the one stored for this column.
				if (plshipInfoBase2.IsInfected)
				{
					if (this.qtShieldLabelModes[i] != PLCaptainScreen.StsRightMode.INFECTED || this.firstFrame)
					{
						this.qtShieldLabelModes[i] = PLCaptainScreen.StsRightMode.INFECTED;
						this.QtShldRight[i].text = "[AAAAAA]" + PLLocalize.Localize("N/A", false) + "[-]";
					}
				}
				else if (plshipInfoBase2.IsQuantumShieldActive || this.firstFrame)
				{
					if (this.qtShieldLabelModes[i] != PLCaptainScreen.StsRightMode.QUANTUM_SHD_ACTIVE)
					{
						this.qtShieldLabelModes[i] = PLCaptainScreen.StsRightMode.QUANTUM_SHD_ACTIVE;
						this.QtShldRight[i].text = "[00FF00]" + PLLocalize.Localize("ONLINE", false) + "[-]";
					}
				}
				else if (this.qtShieldLabelModes[i] != PLCaptainScreen.StsRightMode.OTHER || this.firstFrame)
				{
					this.qtShieldLabelModes[i] = PLCaptainScreen.StsRightMode.OTHER;
					this.QtShldRight[i].text = "[FF0000]" + PLLocalize.Localize("OFFLINE", false) + "[-]";
				}
				// Checks run in priority order and the first match wins: infected, meltdown,
				// critical, overheated, temperature ratio of at least 0.75 (for example 750 of
				// 1000), and otherwise OK.
				if (plshipInfoBase2.IsInfected)
				{
					if (this.reacLabelModes[i] != PLCaptainScreen.StsRightMode.INFECTED || this.firstFrame)
					{
						this.reacLabelModes[i] = PLCaptainScreen.StsRightMode.INFECTED;
						this.ReacStsRight[i].text = "[AAAAAA]" + PLLocalize.Localize("N/A", false) + "[-]";
					}
				}
				else if (plshipInfoBase2.IsReactorInMeltdown())
				{
					if (this.reacLabelModes[i] != PLCaptainScreen.StsRightMode.REACTOR_MELTDOWN || this.firstFrame)
					{
						this.reacLabelModes[i] = PLCaptainScreen.StsRightMode.REACTOR_MELTDOWN;
						this.ReacStsRight[i].text = "[FF0000]" + PLLocalize.Localize("IN MELTDOWN!", false) + "[-]";
					}
				}
				else if (plshipInfoBase2.IsReactorTempCritical())
				{
					if (this.reacLabelModes[i] != PLCaptainScreen.StsRightMode.REACTOR_TEMP_CRITICAL || this.firstFrame)
					{
						this.reacLabelModes[i] = PLCaptainScreen.StsRightMode.REACTOR_TEMP_CRITICAL;
						this.ReacStsRight[i].text = "[FF0000]" + PLLocalize.Localize("CRITICAL!", false) + "[-]";
					}
				}
				else if (plshipInfoBase2.IsReactorOverheated())
				{
					if (this.reacLabelModes[i] != PLCaptainScreen.StsRightMode.REACTOR_OVERHEATED || this.firstFrame)
					{
						this.reacLabelModes[i] = PLCaptainScreen.StsRightMode.REACTOR_OVERHEATED;
						this.ReacStsRight[i].text = "[FF0000]" + PLLocalize.Localize("OFFLINE", false) + "[-]";
					}
				}
				else if (plshipInfoBase2.MyStats.ReactorTempCurrent / plshipInfoBase2.MyStats.ReactorTempMax >= 0.75f)
				{
					if (this.reacLabelModes[i] != PLCaptainScreen.StsRightMode.REACTOR_HIGH_TEMP || this.firstFrame)
					{
						this.reacLabelModes[i] = PLCaptainScreen.StsRightMode.REACTOR_HIGH_TEMP;
						this.ReacStsRight[i].text = "[FF0000]" + PLLocalize.Localize("TEMP HIGH", false) + "[-]";
					}
				}
				else if (this.reacLabelModes[i] != PLCaptainScreen.StsRightMode.OTHER || this.firstFrame)
				{
					this.reacLabelModes[i] = PLCaptainScreen.StsRightMode.OTHER;
					this.ReacStsRight[i].text = "[00FF00]" + PLLocalize.Localize("OK", false) + "[-]";
				}
			}
			else
			{
				// A column with no ship to show is hidden entirely.
				uisprite.alpha = 0f;
			}
		}
		// After this, status labels are rewritten only when their mode changes.
		this.firstFrame = false;
	}
}
