/*
 * Shows the ship's selected tracker missile launcher and lets the player pick which enemy system
 * it targets or step between launchers. SetupUI builds the widgets once. DoInput reads the pointer
 * to handle hovering, target clicks and the two arrow buttons. It writes each choice straight into
 * OptionalShipInfo and sends an RPC so other clients match. Update reads that same shared state to
 * color the target icons, and rewrites the name, stats and description labels only when the
 * selected launcher reference changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLMissileLauncherScreen : PLUIScreen
{


	
	private UISprite PanelBG;
	
	
	private UILabel TitleLabel;

	
	private UILabel MissileName;
	
	
	private UILabel MissleStats;
	
	
	private UILabel MissleDesc;
	
	
	private UITexture MissileBG;
	
	
	private UITexture[] Arrows;
	
	
	private UILabel MissileTargetLabel;
	
	
	private UITexture[] MissileTargets;

	
	/// <summary>
	/// Stats line format, built once in Start with localized unit words and filled in Update with
	/// damage, shown speed, current ammo and ammo capacity.
	/// </summary>
	private PLCachedFormatString<float, float, short, int> cMissileStats;

	
	protected override void Start()
	{
		base.Start();
		ScreenID = 2;
		this.UISelectSound = "play_sx_ui_ship_missilelauncher";
		// Placeholders {0} to {3} take, in order, the four values passed in Update; {2}/{3}
		// renders as current over maximum ammo.
		cMissileStats = new PLCachedFormatString<float, float, short, int>("{0} " + PLLocalize.Localize("DMG", false) + "    {1} " + PLLocalize.Localize("SPD", false) + "    {2}/{3} " + PLLocalize.Localize("AMMO", false));
	}
	
	
	/// <summary>
	/// Index of the last target icon under the pointer; the hover sound plays only when the hovered
	/// index differs from this, and -1 means none so far.
	/// </summary>
	private int lastHover = -1;

	
	protected override void SetupUI()
	{
		base.SetupUI();
		this.PanelBG = base.CreatePanelEditable("Missile Launcher Setup", Vector3.zero, base.ScreenSize, base.UI_White, out this.TitleLabel, null, UIWidget.Pivot.TopLeft);
		this.MissileBG = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(2f, -40f, 0f), new Vector2(508f, 280f), Color.red * 0.2f, this.PanelBG.transform, UIWidget.Pivot.TopLeft);
		this.MissileName = base.CreateLabel("", new Vector3(256f, -80f, 0f), 17, Color.red, this.PanelBG.transform, UIWidget.Pivot.Center);
		this.MissileName.width = 280;
		this.MissileName.maxLineCount = 1;
		this.MissileName.height = 50;
		this.Arrows = new UITexture[2];
		// The triangles at x 80 and 432 flank the missile name and are rotated -90 and 90 degrees
		// so they point opposite ways; in DoInput index 0 steps backward and index 1 steps
		// forward.
		this.Arrows[0] = base.CreateTexture(PLGlobal.Instance.TriangleIcon, new Vector3(80f, -80f, 0f), new Vector2(40f, 40f), Color.red * base.UI_White, this.PanelBG.transform, UIWidget.Pivot.Center);
		this.Arrows[1] = base.CreateTexture(PLGlobal.Instance.TriangleIcon, new Vector3(432f, -80f, 0f), new Vector2(40f, 40f), Color.red * base.UI_White, this.PanelBG.transform, UIWidget.Pivot.Center);
		this.Arrows[0].transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
		this.Arrows[1].transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		this.MissleStats = base.CreateLabel("", new Vector3(256f, -130f, 0f), 15, Color.red * base.UI_White, this.PanelBG.transform, UIWidget.Pivot.Top);
		this.MissleDesc = base.CreateParagraph("", new Vector3(256f, -228f, 0f), 21, 1500, 300, Color.grey * 0.9f, this.PanelBG.transform, UIWidget.Pivot.Center);
		this.MissileTargetLabel = base.CreateLabel("TARGET ENEMY SYSTEM", new Vector3(256f, -360f, 0f), 14, Color.white * base.UI_White, this.PanelBG.transform, UIWidget.Pivot.Center);
		this.MissileTargets = new UITexture[4];
		// Four target icons, one per system index 0 to 3, sit 100 units apart from x 88 (88, 188,
		// 288, 388); each icon's index is the TargetedSystemID value written when it is clicked.
		for (int i = 0; i < 4; i++)
		{
			this.MissileTargets[i] = base.CreateTexture(PLGlobal.Instance.SystemIcon[i], new Vector3((float)(88 + 100 * i), -400f, 0f), new Vector2(64f, 64f), Color.white, this.PanelBG.transform, UIWidget.Pivot.TopLeft);
		}
		// On Abyss player ships only the title changes; the rest of the screen works the same.
		if (this.MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.E_ABYSS_PLAYERSHIP)
		{
			this.TitleLabel.text = PLLocalize.Localize("Torpedo Launcher Setup", false);
		}
	}

	
	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.PanelBG != null;
	}

	
	public override void Update()
	{
		base.Update();
		// Nothing is refreshed while the local player is not at this screen's location.
		if (!base.LocalPlayerInSameLocation())
		{
			return;
		}
		base.UpdatePanelToTargetRootPanelColor(this.PanelBG);
		Vector2 v = base.screenPointToUI(new Vector3(this.MouseLoc.x * 512f, this.MouseLoc.y * 512f, 0f));
		if (this.MyScreenHubBase.OptionalShipInfo != null)
		{
			for (int i = 0; i < 4; i++)
			{
				Rect uirectOfWidget = base.GetUIRectOfWidget(this.MissileTargets[i]);
				if (this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher != null)
				{
					float alpha = this.MissileTargets[i].alpha;
					// The launcher's current target is tinted red and the others dark grey. Alpha
					// eases toward 0.75 every frame, so the 1.1 set on hover in DoInput fades back
					// down.
					if (this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.TargetedSystemID == i)
					{
						this.MissileTargets[i].color = Color.red * base.UI_White;
					}
					else
					{
						this.MissileTargets[i].color = base.UI_DarkGrey;
					}
					this.MissileTargets[i].alpha = Mathf.Lerp(alpha, 0.75f, Time.deltaTime * 3f);
				}
			}
		}
		// Comparing references means the labels are reformatted only when the selection changes,
		// not every frame.
		if (this.MyScreenHubBase.OptionalShipInfo != null && this.lastDisplayedTrackerMissile != this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher)
		{
			this.lastDisplayedTrackerMissile = this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher;
			if (this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher != null)
			{
				PLGlobal.SafeLabelSetText(this.MissileName, this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.Name);
				PLGlobal.SafeLabelSetText(this.MissleDesc, this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.Desc);
				// Speed is shown multiplied by 5, and SubTypeData fills the current-ammo slot
				// ahead of AmmoCapacity.
				PLGlobal.SafeLabelSetText(this.MissleStats, this.cMissileStats.ToString(this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.GetDamageAmount(), this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.Speed * 5f, this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.SubTypeData, this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.AmmoCapacity));
			}
			else
			{
				// With no launcher selected the name reads N/A and the description and stats are
				// cleared.
				PLGlobal.SafeLabelSetText(this.MissileName, PLLocalize.Localize("N/A", false));
				PLGlobal.SafeLabelSetText(this.MissleDesc, "");
				PLGlobal.SafeLabelSetText(this.MissleStats, "");
			}
		}
	}

	
	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		Vector2 v = base.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		// Needs the hub, the ship info and the server instance, because both kinds of click send
		// RPCs through PLServer.
		if (this.MyScreenHubBase != null && this.MyScreenHubBase.OptionalShipInfo != null && PLServer.Instance != null)
		{
			for (int i = 0; i < 4; i++)
			{
				Rect uirectOfWidget = base.GetUIRectOfWidget(this.MissileTargets[i]);
				if (this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher != null)
				{
					if (inCapturingMouse && PLUIScreen.PointWithinUIRect(v, uirectOfWidget))
					{
						// Raising alpha above the resting 0.75 highlights the hovered icon until
						// Update lerps it back.
						this.MissileTargets[i].alpha = 1.1f;
						string text = "";
						// Index 0 is engineering, 1 weapons, 2 life support and 3 science; the
						// same name fills both the title and the body of the tooltip.
						switch (i)
						{
						case 0:
							text = PLLocalize.Localize("Engineering System", false);
							break;
						case 1:
							text = PLLocalize.Localize("Weapons System", false);
							break;
						case 2:
							text = PLLocalize.Localize("Life Support System", false);
							break;
						case 3:
							text = PLLocalize.Localize("Science System", false);
							break;
						}
						if (i != this.lastHover)
						{
							base.PlaySoundUI(this.UIHoverSound);
							this.lastHover = i;
						}
						if (text != "")
						{
							PLInGameUI.SetTooltipLargeText(PLLocalize.Localize("Target", false) + " " + text, PLLocalize.Localize("Hull damage dealt by tracker missiles will cause extra damage to the", false) + " " + text + " " + PLLocalize.Localize("directly", false), false, 0f, false, true);
						}
						// Clicking the system that is already targeted does nothing. Otherwise the
						// target is set locally first, then sent to other clients with the ship ID
						// and launcher NetID so they apply the same target.
						if (this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.TargetedSystemID != i && PLInput.Instance.GetButtonDown(PLInput.EInputActionName.EIA_Interact))
						{
							this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.TargetedSystemID = i;
							PLServer.Instance.photonView.RPC("SetShipMissileLauncherTarget", PhotonTargets.Others, new object[]
							{
								this.MyScreenHubBase.OptionalShipInfo.ShipID,
								this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.NetID,
								i
							});
							base.PlaySoundUI(this.UISelectSound);
						}
					}
				}
			}
			for (int j = 0; j < 2; j++)
			{
				Rect uirectOfWidget2 = base.GetUIRectOfWidget(this.Arrows[j]);
				// The hit box becomes a 40 by 40 rect whose origin is shifted 20 left and 20 along
				// y from the widget rect's origin.
				uirectOfWidget2.xMin -= 20f;
				uirectOfWidget2.yMin += 20f;
				uirectOfWidget2.width = 40f;
				uirectOfWidget2.height = 40f;
				if (inCapturingMouse && PLUIScreen.PointWithinUIRect(v, uirectOfWidget2))
				{
					this.Arrows[j].color = base.UI_White * Color.red;
					if (this.LastHoverButton != this.Arrows[j])
					{
						this.LastHoverButton = this.Arrows[j];
						base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
					}
					// mouseUpFrame is cleared once it is used, so a single release steps the
					// selection only once, even though both arrows are checked in the same frame.
					if (this.mouseUpFrame)
					{
						this.Arrows[j].alpha = 0f;
						base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
						this.mouseUpFrame = false;
						// Finds the current launcher's position among the ship's tracker-missile
						// components; num stays -1 if it is not in the list.
						List<PLShipComponent> componentsOfType = this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE, false);
						int count = componentsOfType.Count;
						int num = -1;
						for (int k = 0; k < count; k++)
						{
							if (componentsOfType[k] == this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher)
							{
								num = k;
								break;
							}
						}
						// Tries each other slot in the chosen direction, starting one step away,
						// and takes the first non-null entry. With one launcher or none the loop
						// body never runs and the selection stays the same.
						for (int l = 1; l < count; l++)
						{
							int num2;
							if (j == 0)
							{
								// C# % keeps the sign of the left operand, so this can go
								// negative. For example count 3, num 0, l 1 gives -1 % 3 = -1,
								// which the next step wraps to 2, the last launcher.
								num2 = (num - l) % count;
							}
							else
							{
								// If num is -1 because the current launcher was not found,
								// stepping forward with l 1 gives 0, the first launcher.
								num2 = (num + l) % count;
							}
							if (num2 < 0)
							{
								num2 += count;
							}
							if (componentsOfType[num2] != null && this.MyScreenHubBase.OptionalShipInfo != null)
							{
								// The new launcher is stored locally and its NetID is sent to the
								// other clients; the break ensures only the first valid step is
								// taken.
								this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher = (componentsOfType[num2] as PLTrackerMissile);
								PLServer.Instance.photonView.RPC("SetShipMissileLauncher", PhotonTargets.Others, new object[]
								{
									this.MyScreenHubBase.OptionalShipInfo.ShipID,
									this.MyScreenHubBase.OptionalShipInfo.SelectedMissileLauncher.NetID
								});
								break;
							}
						}
					}
				}
				else
				{
					// An arrow not under the pointer goes back to the dimmer grey-red tint.
					this.Arrows[j].color = base.UI_Grey * Color.red;
				}
			}
		}
	}

	
	/// <summary>
	/// The launcher whose details the labels last showed; Update compares it with the current
	/// selection to decide when to rewrite them.
	/// </summary>
	private PLTrackerMissile lastDisplayedTrackerMissile;
}
