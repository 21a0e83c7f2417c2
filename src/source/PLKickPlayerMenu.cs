/*
 * Builds a kick/ban confirmation dialog for one player on the shared dynamic basic menu in
 * OnEnter, and Draw keeps that menu active each frame. Ban is offered only when the player's
 * Photon player has a non-nil SteamID; otherwise a muted button with a no-op handler is shown. Ban
 * records the SteamID in the current options and then runs the kick path. Kick clears Verified,
 * sends KickSelf to that player alone, starts a four-second forced leave on the server and closes
 * the menus. Draw closes the menu instead if the player or their Photon player is gone.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Steamworks;
using UnityEngine.UI;

public class PLKickPlayerMenu : PLMenu
{
	private PLPlayer Player;

	public PLKickPlayerMenu(PLPlayer inPlayer)
	{
		Player = inPlayer;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.3f;
		borderHeight = 0.3f;
		borderMinWidth = 600f;
		borderMinHeight = 300f;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		// num is the shared vertical origin: the question text sits at num + 150, the hint at num
		// + 80 and all three buttons at num - 50.
		float num = 0f;
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 500f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		if (Player != null)
		{
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, num + 150f), new Vector2(750f, 180f)), Color.white, PLLocalize.Localize("Are you sure you want to kick: ", false) + Player.GetPlayerName(false) + "?", 32, TextAnchor.MiddleCenter, false));
			// The Ban button is enabled only when there is a SteamID to record, because
			// OnSteamUserKicked takes that SteamID.
			if (Player.GetPhotonPlayer() != null && Player.GetPhotonPlayer().SteamID != CSteamID.Nil)
			{
				PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, num + 80f), new Vector2(750f, 180f)), Color.white, PLLocalize.Localize("You can view/undo bans in the Game Settings menu under Manage Bans", false), 20, TextAnchor.MiddleCenter, false));
				PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-200f, num - 50f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Ban", false), new ButtonClick(ClickConfirmBan), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
			}
			else
			{
				PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-200f, num - 50f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Ban (Secured games only)", false), new ButtonClick(ClickNull), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock_Muted));
			}
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, num - 50f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Kick", false), new ButtonClick(ClickConfirmKick), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
			PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(200f, num - 50f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Cancel", false), new ButtonClick(ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		}
		else
		{
			// With no player, only the black background command has been added before the menu
			// closes.
			MainMenu.CloseActiveMenu();
		}
	}

	/// <summary>
	/// This is the handler for the muted Ban button, so clicking it does nothing.
	/// </summary>
	private void ClickNull()
	{
	}

	private void ClickConfirmBan()
	{
		// Verified is cleared here and again in ClickConfirmKick, so the kick path stays complete
		// when called on its own.
		Player.GetPhotonPlayer().Verified = false;
		if (Player.GetPhotonPlayer().SteamID != CSteamID.Nil)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.OnSteamUserKicked(Player.GetPhotonPlayer().SteamID);
		}
		ClickConfirmKick();
	}

	private void ClickConfirmKick()
	{
		Player.GetPhotonPlayer().Verified = false;
		// The RPC targets only the kicked player's Photon player, not every client.
		Player.photonView.RPC("KickSelf", Player.GetPhotonPlayer(), new object[0]);
		// The forced leave is scheduled for the same Photon player four seconds after KickSelf is
		// sent.
		PLServer.Instance.StartCoroutine(PLServer.Instance.ForceLeaveAfterSeconds(4f, Player.GetPhotonPlayer()));
		// Both the network manager's main menu and this menu's MainMenu are asked to close their
		// active menu.
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		MainMenu.CloseActiveMenu();
	}

	private void ClickCancel()
	{
		MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		// This check runs every frame, so a player who leaves while the dialog is open closes it
		// instead of reactivating it.
		if (Player == null || Player.GetPhotonPlayer() == null)
		{
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		}
		else
		{
			PLUIDynamicBasicMenu.Instance.Activate();
		}
	}
}
