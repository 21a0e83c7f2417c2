/*
 * Shows the victory panel with the same stats and the same Retry, Load and Leave buttons as the
 * game-over screen. Retry and Load work only for the master client; other players get grey "(Host
 * Only)" buttons with a handler that does nothing. Unlike the game-over screen, the panel is
 * activated on every Draw with no delay, and Update closes it only when no server instance exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLGameVictoryScreen : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.borderMinWidth = 580f;
		this.borderMinHeight = 340f;
		// The player cannot close this screen; only the buttons or Update remove it.
		this.userCanClose = false;
		MenuTitle = "Victory!";
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		float num = 0f;
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(1200f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		// The title colour is the first entry of PLGlobal.Instance.ClassColors.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, num + 150f), new Vector2(800f, 450f)), PLGlobal.Instance.ClassColors[0], PLLocalize.Localize("Victory!", false), 36, TextAnchor.MiddleCenter, false));
		// Captions go on the left label and values on the right, in one shared rect, lined up by
		// equal line breaks.
		infoTextLeft = new DBM_Text(new Rect(new Vector2(0f, num + 40f), new Vector2(800f, 450f)), Color.white, "", 24, TextAnchor.MiddleLeft, false);
		infoTextRight = new DBM_Text(new Rect(new Vector2(0f, num + 40f), new Vector2(800f, 450f)), Color.white, "", 24, TextAnchor.MiddleRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(infoTextLeft);
		PLUIDynamicBasicMenu.Instance.AddCommand(infoTextRight);

		// Host status is checked once, on entry, so the buttons built here stay fixed while the
		// screen is open.
		if (PhotonNetwork.isMasterClient)
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-320f, num - 100f), new Vector2(280f, 120f)), Color.white, PLLocalize.Localize("Retry", false), new ButtonClick(this.ClickRetry), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		}
		else
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-320f, num - 100f), new Vector2(280f, 120f)), Color.grey, PLLocalize.Localize("Retry (Host Only)", false), new ButtonClick(this.ClickBlank), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		}
		if (PhotonNetwork.isMasterClient)
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, num - 100f), new Vector2(280f, 120f)), Color.white, PLLocalize.Localize("Load", false), new ButtonClick(this.ClickLoad), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		}
		else
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, num - 100f), new Vector2(280f, 120f)), Color.grey, PLLocalize.Localize("Load (Host Only)", false), new ButtonClick(this.ClickBlank), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		}
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(320f, num - 100f), new Vector2(280f, 120f)), Color.white, PLLocalize.Localize("Leave", false), new ButtonClick(this.ClickLeave), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void ClickBlank()
	{
	}

	private void ClickLoad()
	{
		if (PhotonNetwork.isMasterClient)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLInGameLoadMenu());
		}
	}

	private void ClickRetry()
	{
		if (PhotonNetwork.isMasterClient)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreateGameMenu(true));
		}
	}

	/// <summary>
	/// Leaves the network game before closing this screen.
	/// </summary>
	private void ClickLeave()
	{
		PLNetworkManager.Instance.OnLeaveGame(false);
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	public override void Update()
	{
		base.Update();
		// Closes only when the server instance is gone; the ship's state is not checked here.
		if (PLServer.Instance == null)
		{
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			return;
		}
	}

	public override void Draw(bool inputEnabled = true)
	{
		string text = "";
		string text2 = "";
		text += "Number Of Jumps: \n";
		string str = text2;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt obscuredInt = PLNetworkManager.Instance.NumJumps;
		text2 = str + obscuredInt.ToString() + " \n";
		text += "Enemies Destroyed: \n";
		string str2 = text2;
		obscuredInt = PLNetworkManager.Instance.NumEnemiesDestroyed;
		text2 = str2 + obscuredInt.ToString() + " \n";
		text += "Game Time: \n\n";
		// Same formula as the game-over screen: a Playtime of 90 shows as "1.5 min".
		text2 = text2 + ((float)PLServer.Instance.Playtime / 60f).ToString("0.0") + " min\n\n";
		if (infoTextLeft != null && infoTextLeft.Element_Label != null)
		{
			infoTextLeft.Element_Label.text = text;
			infoTextRight.Element_Label.text = text2;
		}
		// Activated on every call, so the panel is visible from the first Draw.
		PLUIDynamicBasicMenu.Instance.Activate();
	}

	private DBM_Text infoTextLeft;
	private DBM_Text infoTextRight;
}
