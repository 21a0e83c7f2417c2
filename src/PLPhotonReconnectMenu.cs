/*
 * Shows a dialog the user cannot close while Photon is not connected. It offers a reconnect
 * attempt or a switch to offline mode. OnEnter builds the error text, a connection-state line and
 * two buttons on the shared dynamic basic menu. Draw refreshes them each frame and closes the
 * dialog by itself once the connection has held.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class PLPhotonReconnectMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.3f;
		this.borderHeight = 0.3f;
		this.borderMinWidth = 680f;
		this.borderMinHeight = 400f;
		this.userCanClose = false;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 600f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		this.mainErrorMsg = new DBM_Text(new Rect(new Vector2(0f, 150f), new Vector2(800f, 120f)), Color.white, "", 42, TextAnchor.MiddleCenter, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.mainErrorMsg);
		this.connStateText = new DBM_Text(new Rect(new Vector2(0f, 90f), new Vector2(600f, 240f)), Color.grey, "", 18, TextAnchor.MiddleCenter, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.connStateText);
		this.reconnectBtn = new DBM_Button(new Rect(-200f, 0f, 280f, 80f), Color.white, PLLocalize.Localize("Try To Reconnect", false), new ButtonClick(this.ClickTryToReconnect), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.reconnectBtn);
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(200f, 0f, 280f, 80f), Color.white, PLLocalize.Localize("Go Offline", false), new ButtonClick(this.ClickOffline), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	/// <summary>
	/// The attempt time is recorded first so Draw can hide the reconnect button for the next 3
	/// seconds and prevent repeated attempts.
	/// </summary>
	private void ClickTryToReconnect()
	{
		this.TimeStartTryingToConnect = Time.time;
		PLGlobal.Instance.StartCoroutine(this.ReconnectWithDelays());
	}

	/// <summary>
	/// Turns offline mode on and then off, waiting one frame after each change, before connecting
	/// to the saved region. The waits let each mode change take effect before the next step.
	/// </summary>
	private IEnumerator ReconnectWithDelays()
	{
		PhotonNetwork.offlineMode = true;
		yield return 0;
		PhotonNetwork.offlineMode = false;
		yield return 0;
		PLGlobal.ConnectToPhotonUsingSavedRegion();
		yield break;
	}

	private void ClickOffline()
	{
		PhotonNetwork.offlineMode = true;
		this.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// The dialog closes only after more than two consecutive connected-and-ready frames and more
	/// than 1 second of lifetime. A single frame of connection flicker therefore does not dismiss
	/// it.
	/// </summary>
	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		if (PhotonNetwork.connectedAndReady)
		{
			this.framesConnected++;
		}
		else
		{
			this.framesConnected = 0;
		}
		if (this.framesConnected > 2 && this.lifetime > 1f)
		{
			this.MainMenu.CloseActiveMenu();
		}
		// For 3 seconds after a region change is requested, the dialog shows a switching message
		// and hides the state line and reconnect button. It then returns early.
		if (Time.time - PLNetworkManager.Instance.LastRequestedRegionChangeTime < 3f)
		{
			if (this.mainErrorMsg != null && this.mainErrorMsg.Element_Label != null)
			{
				this.mainErrorMsg.Element_Label.text = PLLocalize.Localize("Switching Photon Cloud Regions", false);
			}
			if (this.connStateText != null && this.connStateText.Element_Label != null)
			{
				this.connStateText.element.Root.SetActive(false);
			}
			if (this.reconnectBtn != null && this.reconnectBtn.element != null)
			{
				this.reconnectBtn.element.Root.SetActive(false);
				return;
			}
		}
		else
		{
			if (this.mainErrorMsg != null && this.mainErrorMsg.Element_Label != null)
			{
				this.mainErrorMsg.Element_Label.text = PLLocalize.Localize("Connection failure to Photon Cloud!", false);
			}
			if (this.connStateText != null && this.connStateText.Element_Label != null)
			{
				this.connStateText.Element_Label.text = PLLocalize.Localize("Current Connection State: ", false) + PhotonNetwork.connectionStateDetailed.ToString();
				this.connStateText.element.Root.SetActive(true);
			}
			if (this.reconnectBtn != null && this.reconnectBtn.element != null)
			{
				// TimeStartTryingToConnect starts at -5, so the button shows right away. After
				// each click it stays hidden for 3 seconds.
				this.reconnectBtn.element.Root.SetActive(Time.time - this.TimeStartTryingToConnect > 3f);
			}
		}
	}

	public PLPhotonReconnectMenu()
	{
	}

	public bool WaitingToConnect;

	public float TimeStartTryingToConnect = -5f;

	private DBM_Button reconnectBtn;

	private DBM_Text connStateText;

	private DBM_Text mainErrorMsg;

	/// <summary>
	/// This counter resets to 0 on any frame that is not connected and ready.
	/// </summary>
	private int framesConnected;
}
