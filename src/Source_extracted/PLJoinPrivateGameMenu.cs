/*
 * Shows a password prompt for a chosen room and, on Join, marks the network manager as joining a
 * private game, stores an MD5 hash of the lowercased password, and passes the room back to the
 * parent join menu's ActuallyJoinRoom. Cancel only closes the active menu.
 */
using System;
using UnityEngine;

public class PLJoinPrivateGameMenu : PLMenu
{
	private RoomInfo m_Room;

	private PLJoinGameMenu m_JoinGameMenu;

	private string m_EnteredPassword = "";

	public PLJoinPrivateGameMenu(PLJoinGameMenu inMenu, RoomInfo inRoom)
	{
		this.m_Room = inRoom;
		this.m_JoinGameMenu = inMenu;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.MenuTitle = "Join Private Game";
		this.borderWidth = 0.2f;
		this.borderHeight = 0.2f;
		this.borderMinWidth = 600f;
		this.borderMinHeight = 240f;
	}

	public override void Draw(bool inputEnabled = true)
	{
		base.Draw(inputEnabled);
		GUI.Label(PLGlobal.Instance.Offset(this.BorderRect, new Rect(15f, 55f, 300f, 40f)), "Enter password to join private game:", PLGlobal.Instance.guiStyleMenuSmallLabel);
		this.m_EnteredPassword = GUI.PasswordField(PLGlobal.Instance.Offset(this.BorderRect, new Rect(15f, 100f, 250f, 40f)), this.m_EnteredPassword, '*', PLGlobal.Instance.guiStyleMenuTextField);
		// GUI.Button is evaluated first, so the button is always drawn and clicks are still
		// consumed, but they act only while inputEnabled is true.
		if (GUI.Button(PLGlobal.Instance.Offset(this.BorderRect, new Rect(15f, 150f, 190f, 40f)), "Join Private Crew", PLGlobal.Instance.guiStyleMenuButton) && inputEnabled)
		{
			PLNetworkManager.Instance.IsPrivateGame = true;
			// Lowercasing before hashing makes the password case-insensitive: "Secret" and
			// "secret" give the same hash.
			PLNetworkManager.Instance.PrivateGameHash = PLGlobal.GetMd5Hash(this.m_EnteredPassword.ToLower());
			this.m_JoinGameMenu.ActuallyJoinRoom(this.m_Room);
		}
		if (GUI.Button(PLGlobal.Instance.Offset(this.BorderRect, new Rect(300f, 150f, 150f, 40f)), "Cancel", PLGlobal.Instance.guiStyleMenuButton) && inputEnabled)
		{
			this.MainMenu.CloseActiveMenu();
		}
	}
}
