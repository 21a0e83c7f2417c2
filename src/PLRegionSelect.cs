/*
 * Presents five server-region buttons, shows each region's reported ping, highlights the region
 * stored in the options and, on a click, stores the choice and reconnects. OnEnter builds the
 * layout once through the shared dynamic menu, and Draw runs every frame to refresh labels, colors
 * and the highlight. Regions travel as short lowercase strings, and GetRegionCode turns them into
 * CloudRegionCode values both when matching ping entries and when reading the stored option. A
 * click closes this menu, then SelectRegion writes the option before it starts the reconnect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PLRegionSelect : PLMenu
{
/// <summary>
/// Handles returned by AddCommand in OnEnter, kept so Draw can restyle the same buttons; Draw
/// checks their Button and Label for null before each use.
/// </summary>
private DBM_Button usRegion;

private DBM_Button euRegion;

private DBM_Button jpRegion;

private DBM_Button asiaRegion;

private DBM_Button ausRegion;

/// <summary>
/// Colors for the button of the currently stored region, built in Start from the default block with
/// normal, highlighted and selected colors all set to the first class color.
/// </summary>
private ColorBlock CurrentRegionColors;

private float LastRegionOpTime = float.MinValue;

public override void Start(PLMainMenu inMainMenu)
{
	base.Start(inMainMenu);
	this.borderWidth = 0.3f;
	this.borderHeight = 0.3f;
	this.borderMinWidth = 680f;
	this.borderMinHeight = 400f;
	this.CurrentRegionColors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
	this.CurrentRegionColors.highlightedColor = PLGlobal.Instance.ClassColors[0];
	this.CurrentRegionColors.normalColor = PLGlobal.Instance.ClassColors[0];
	this.CurrentRegionColors.selectedColor = PLGlobal.Instance.ClassColors[0];
	this.userCanClose = false;
}

public override void OnEnter()
{
	base.OnEnter();
	PLUIDynamicBasicMenu.Instance.Enter();
	PLUIDynamicBasicMenu.Instance.ClearCommands();
	// Rows are 90 high and the top button sits at y = 180; each next button is 90 lower, so
	// Australia lands at 180 - 360 = -180. The title sits 150 above the top row at y = 330 and the
	// hint text 90 above it at y = 270.
	float num = 90f;
	float width = 450f;
	float num2 = num * 2f;
	PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Tiled));
	PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, num2 + 150f), new Vector2(800f, 120f)), Color.white, PLLocalize.Localize("Select a Region", false), 42, TextAnchor.MiddleCenter, false));
	PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, num2 + 90f), new Vector2(600f, 240f)), Color.grey, PLLocalize.Localize("Select the closest region to connect to below.\nNOTE: You can only play with players in your region", false), 18, TextAnchor.MiddleCenter, false));
	this.usRegion = (PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, num2, width, num), Color.white, PLLocalize.Localize("United States", false), new ButtonClick(this.ClickUS), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock)) as DBM_Button);
	this.euRegion = (PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, num2 - num, width, num), Color.white, PLLocalize.Localize("Europe", false), new ButtonClick(this.ClickEU), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock)) as DBM_Button);
	this.jpRegion = (PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, num2 - num * 2f, width, num), Color.white, PLLocalize.Localize("Japan", false), new ButtonClick(this.ClickJP), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock)) as DBM_Button);
	this.asiaRegion = (PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, num2 - num * 3f, width, num), Color.white, PLLocalize.Localize("Asia", false), new ButtonClick(this.ClickASIA), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock)) as DBM_Button);
	this.ausRegion = (PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, num2 - num * 4f, width, num), Color.white, PLLocalize.Localize("Australia", false), new ButtonClick(this.ClickAU), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock)) as DBM_Button);
}

private void ClickUS()
{
	// Each click handler closes this menu first and then passes its lowercase region string to
	// SelectRegion.
	PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	this.SelectRegion("us");
}

private void ClickEU()
{
	PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	this.SelectRegion("eu");
}

private void ClickJP()
{
	PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	this.SelectRegion("jp");
}

private void ClickASIA()
{
	PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	this.SelectRegion("asia");
}

private void ClickAU()
{
	PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	this.SelectRegion("au");
}

private string GetRegionPing(string inRegion)
{
	// Looks up the region among those Photon has reported and formats its ping as a label suffix
	// such as "    - 42 ms ping"; with no list or no match the label gets no suffix.
	if (PhotonNetwork.networkingPeer.AvailableRegions != null)
	{
		foreach (Region region in PhotonNetwork.networkingPeer.AvailableRegions)
		{
			if (region.Code == PLRegionSelect.GetRegionCode(inRegion))
			{
				return "    - " + region.Ping.ToString() + " ms ping";
			}
		}
	}
	return "";
}

public override void Draw(bool inputEnabled = true)
{
	// Every frame all five buttons are first reset to the default colors and a dark grey label, so
	// a region highlighted earlier loses its highlight once the stored region changes.
	PLUIDynamicBasicMenu.Instance.Activate();
	if (this.usRegion.Button != null)
	{
		this.usRegion.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
	}
	if (this.usRegion.Label != null)
	{
		this.usRegion.Label.color = new Color(0.15f, 0.15f, 0.15f, 1f);
		// Labels are rebuilt each frame so ping values reported after OnEnter still appear; the
		// Asia label here adds its city in brackets, replacing the OnEnter text.
		this.usRegion.Label.text = PLLocalize.Localize("United States", false) + this.GetRegionPing("us");
	}
	if (this.euRegion.Button != null)
	{
		this.euRegion.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
	}
	if (this.euRegion.Label != null)
	{
		this.euRegion.Label.color = new Color(0.15f, 0.15f, 0.15f, 1f);
		this.euRegion.Label.text = PLLocalize.Localize("Europe", false) + this.GetRegionPing("eu");
	}
	if (this.jpRegion.Button != null)
	{
		this.jpRegion.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
	}
	if (this.jpRegion.Label != null)
	{
		this.jpRegion.Label.color = new Color(0.15f, 0.15f, 0.15f, 1f);
		this.jpRegion.Label.text = PLLocalize.Localize("Japan", false) + this.GetRegionPing("jp");
	}
	if (this.asiaRegion.Button != null)
	{
		this.asiaRegion.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
	}
	if (this.asiaRegion.Label != null)
	{
		this.asiaRegion.Label.color = new Color(0.15f, 0.15f, 0.15f, 1f);
		this.asiaRegion.Label.text = PLLocalize.Localize("Asia (Singapore)", false) + this.GetRegionPing("asia");
	}
	if (this.ausRegion.Button != null)
	{
		this.ausRegion.Button.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
	}
	if (this.ausRegion.Label != null)
	{
		this.ausRegion.Label.color = new Color(0.15f, 0.15f, 0.15f, 1f);
		this.ausRegion.Label.text = PLLocalize.Localize("Australia", false) + this.GetRegionPing("au");
	}
	// The stored option is mapped to a region code and only that button gets the highlight colors
	// and a white label; an unrecognized value maps to us, and ru matches none of the five cases,
	// so nothing is highlighted for it.
	switch (PLRegionSelect.GetRegionCode(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion")))
	{
		case CloudRegionCode.us:
			{
				if (this.usRegion.Button != null)
				{
					this.usRegion.Button.colors = this.CurrentRegionColors;
				}
				if (this.usRegion.Label != null)
				{
					this.usRegion.Label.color = Color.white;
				}

				break;
			}
		case CloudRegionCode.eu:
			{
				if (this.euRegion.Button != null)
				{
					this.euRegion.Button.colors = this.CurrentRegionColors;
				}
				if (this.euRegion.Label != null)
				{
					this.euRegion.Label.color = Color.white;
				}

				break;
			}
		case CloudRegionCode.jp:
			{
				if (this.jpRegion.Button != null)
				{
					this.jpRegion.Button.colors = this.CurrentRegionColors;
				}
				if (this.jpRegion.Label != null)
				{
					this.jpRegion.Label.color = Color.white;
				}

				break;
			}
		case CloudRegionCode.asia:
			{
				if (this.asiaRegion.Button != null)
				{
					this.asiaRegion.Button.colors = this.CurrentRegionColors;
				}
				if (this.asiaRegion.Label != null)
				{
					this.asiaRegion.Label.color = Color.white;
				}

				break;
			}
		case CloudRegionCode.au:
			{
				if (this.ausRegion.Button != null)
				{
					this.ausRegion.Button.colors = this.CurrentRegionColors;
				}
				if (this.ausRegion.Label != null)
				{
					this.ausRegion.Label.color = Color.white;
				}

				break;
			}
	}
}

/// <summary>
/// Maps the short region strings to Photon cloud region codes; ru is recognized though no button
/// offers it, and any other string, for example "sa", falls back to us.
/// </summary>
public static CloudRegionCode GetRegionCode(string inRegion)
{
	switch (inRegion)
	{
		case "us":
			{
				return CloudRegionCode.us;
			}
		case "eu":
			{
				return CloudRegionCode.eu;
			}
		case "jp":
			{
				return CloudRegionCode.jp;
			}
		case "asia":
			{
				return CloudRegionCode.asia;
			}
		case "au":
			{
				return CloudRegionCode.au;
			}
		case "ru":
			{
				return CloudRegionCode.ru;
			}
	}

	return CloudRegionCode.us;
}

private void SelectRegion(string inRegion)
{
	// The new value is stored before ConnectToPhotonUsingSavedRegion is called, so by the time the
	// connect step runs the option already holds the chosen region; the request time is also
	// recorded on the network manager.
	PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PhotonRegion", inRegion);
	PLNetworkManager.Instance.LastRequestedRegionChangeTime = Time.time;
	PLGlobal.ConnectToPhotonUsingSavedRegion();
}
}
