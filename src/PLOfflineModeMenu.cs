/*
 * Shows a dialog the user cannot dismiss, telling them the game is in offline mode, on the shared
 * dynamic basic menu. OnEnter rebuilds the menu's command list, Draw re-activates it each frame,
 * and each of the two buttons sets Photon's offline mode one way before closing the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLOfflineModeMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.borderMinWidth = 580f;
		this.borderMinHeight = 340f;
		this.userCanClose = false;
		this.MenuTitle = "Offline Mode";
	}

	/// <summary>
	/// Turning on offline mode only when it is off avoids reassigning the flag needlessly.
	/// </summary>
	private void ContinueInOfflineMode()
	{
		if (!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.offlineMode = true;
		}
		this.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Offline mode is cleared first, and a connection to the saved region is started only if
	/// Photon is not already connected. The dialog closes either way without waiting for the
	/// connection.
	/// </summary>
	private void ContinueInOnlineMode()
	{
		if (PhotonNetwork.offlineMode)
		{
			PhotonNetwork.offlineMode = false;
		}
		if (!PhotonNetwork.connected)
		{
			PLGlobal.ConnectToPhotonUsingSavedRegion();
		}
		this.MainMenu.CloseActiveMenu();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// Clearing right after Enter drops whatever commands the previous user of the shared menu
		// left behind, so only this dialog's elements show.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(1200f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 350f), new Vector2(800f, 420f)), Color.white, PLLocalize.Localize("PULSAR is in offline mode!", false), 45, TextAnchor.MiddleCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 90f), new Vector2(800f, 420f)), Color.white, PLLocalize.Localize("PULSAR is currently running in offline mode. You will not be able to play with other players unless it is disabled!", false), 22, TextAnchor.UpperCenter, false));
		// The buttons are stacked: the wider online button sits at y -70 and the smaller offline
		// button below it at y -220.
		this.continueBtn = new DBM_Button(new Rect(0f, -220f, 500f, 100f), Color.white, PLLocalize.Localize("Continue in offline mode", false), new ButtonClick(this.ContinueInOfflineMode), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		this.turnOnBtn = new DBM_Button(new Rect(0f, -70f, 800f, 150f), Color.white, PLLocalize.Localize("Attempt to connect and play online", false), new ButtonClick(this.ContinueInOnlineMode), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.continueBtn);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.turnOnBtn);
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
	}

	public PLOfflineModeMenu()
	{
	}

	private DBM_Button continueBtn;

	private DBM_Button turnOnBtn;
}
