/*
 * Asks the player whether to turn on built-in voice chat, using the shared dynamic menu with a
 * message and two buttons. Each button stores VoiceChatEnabled as "1" or "0" in the current
 * options and then closes the menu.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class PLVoiceChatActivationMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.borderMinWidth = 580f;
		this.borderMinHeight = 340f;
		// Closing without choosing is turned off, leaving the two buttons below to set the option
		// and close the menu.
		this.userCanClose = false;
		this.MenuTitle = "Activate Voice Chat?";
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		float num = 0f;
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f + num), new Vector2(1200f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 0f + num + 150f), new Vector2(800f, 450f)), Color.white, PLLocalize.Localize("PULSAR includes built-in voice chat functionality. Do you want to enable this functionality? \n\nINFO: Disabling voice chat will prevent you from hearing or communicating with other players.", false), 30, TextAnchor.MiddleCenter, false));
		// Enable sits on the left at x -250 and Disable on the right at x 250, both 100 below
		// centre, under the message.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(-250f, 0f + num - 100f), new Vector2(320f, 120f)), Color.white, PLLocalize.Localize("ENABLE\nIn-Game Voice Chat", false), new ButtonClick(this.ClickConfirm), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(250f, 0f + num - 100f), new Vector2(320f, 120f)), Color.white, PLLocalize.Localize("DISABLE\nIn-Game Voice Chat", false), new ButtonClick(this.ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void ClickConfirm()
	{
		// Stored as a string: "1" here for enabled, "0" in ClickCancel. The option is written
		// before the menu closes.
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VoiceChatEnabled", "1");
		this.MainMenu.CloseActiveMenu();
	}

	private void ClickCancel()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VoiceChatEnabled", "0");
		this.MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		// Only reactivates the dynamic menu; the commands were added once in OnEnter.
		PLUIDynamicBasicMenu.Instance.Activate();
	}
}
