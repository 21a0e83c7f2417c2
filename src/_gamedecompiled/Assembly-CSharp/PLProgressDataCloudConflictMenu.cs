/*
 * Asks the player to pick between the local game-progress file and a conflicting copy from Steam
 * Cloud. The constructor takes the remote bytes, the remote jump count and the file name. OnEnter
 * builds two columns; each column has a button, a jump count and a last-changed time. "Keep
 * Remote" writes the remote bytes through the progress manager and then closes; "Keep Local" only
 * closes. The user cannot dismiss the menu any other way.
 */
using System;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PLProgressDataCloudConflictMenu : PLMenu
{
	public PLProgressDataCloudConflictMenu(byte[] newData, int newFile_JumpsCompleted, string inFileName)
	{
		// Data holds the remote file's contents. OnClick_KeepRemote is the only place that uses
		// it.
		Data = newData;
		Data_Jumps = newFile_JumpsCompleted;
		FileName = inFileName;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		borderMinWidth = 580f;
		borderMinHeight = 340f;
		userCanClose = false;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// An analytics event is sent every time the menu is entered.
		Analytics.CustomEvent("PLProgressDataCloudConflictMenu::OnEnter");

		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();

		// If GetFileTimestamp throws, the error is logged and the value stays 0. The remote time
		// then displays as the Unix epoch converted to local time.
		long remoteFileModificationTime = 0;
		try
		{
			remoteFileModificationTime = SteamRemoteStorage.GetFileTimestamp(FileName);
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
		// The Steam timestamp is seconds since the Unix epoch in UTC. For example, 86400 becomes
		// one day after the epoch.
		DateTime universalTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		universalTime = universalTime.AddSeconds(remoteFileModificationTime);
		DateTime throwAwayDateTime = File.GetLastWriteTimeUtc(FileName);

		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 480f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 170f), new Vector2(700f, 120f)), Color.white, PLLocalize.Localize("Conflict syncing game progress with Steam Cloud!", false), 26, TextAnchor.MiddleCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-200f, 60f), new Vector2(250f, 120f)), Color.white, PLLocalize.Localize("Keep Local File", false), new ButtonClick(OnClick_KeepLocal), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		// The local column takes its jump count from the in-memory progress manager, not from the
		// file on disk.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(-200f, -60f), new Vector2(250f, 200f)), Color.white, PLGameProgressManager.Instance.JumpsCompleted.ToString() + PLLocalize.Localize(" jumps completed" + "\n\nLast Changed: ", false) + throwAwayDateTime.ToLocalTime().ToString(), 20, TextAnchor.MiddleCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(200f, 60f), new Vector2(250f, 120f)), Color.white, PLLocalize.Localize("Keep Remote File", false), new ButtonClick(OnClick_KeepRemote), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(200f, -60f), new Vector2(250f, 200f)), Color.white, Data_Jumps.ToString() + PLLocalize.Localize(" jumps completed" + "\n\nLast Changed: ", false) + universalTime.ToLocalTime().ToString(), 20, TextAnchor.MiddleCenter, false));
	}

	/// <summary>
	/// Only closes the menu; nothing is written here.
	/// </summary>
	private void OnClick_KeepLocal()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	private void OnClick_KeepRemote()
	{
		// The remote data is written and loaded before the menu closes.
		PLGameProgressManager.Instance.WriteAndLoadFromFile(Data, FileName);
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		// The menu is activated only while input is enabled.
		if (inputEnabled)
		{
			PLUIDynamicBasicMenu.Instance.Activate();
		}
	}

	private byte[] Data;
	private int Data_Jumps;
	private string FileName;
}
