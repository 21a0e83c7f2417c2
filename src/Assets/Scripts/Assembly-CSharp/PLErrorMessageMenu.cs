/*
 * Shows a message passed to the constructor in a dialog with a single Confirm button that closes
 * it. OnEnter builds the text and the button. On the first Draw call where the label exists, Draw
 * turns on best-fit sizing so long messages shrink to fit the 740 by 260 box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLErrorMessageMenu : PLMenu
{
	public PLErrorMessageMenu(string inErrorMsg)
	{
		m_ErrorMsg = inErrorMsg;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.3f;
		this.borderHeight = 0.3f;
		this.borderMinWidth = 600f;
		this.borderMinHeight = 400f;
	}

	private void ClickConfirm()
	{
		MainMenu.CloseActiveMenu();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		float num = 0f;
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 500f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		// Starts at size 32; Draw later lets best-fit adjust it between 10 and 40.
		this.errorMsg = new DBM_Text(new Rect(new Vector2(0f, num + 100f), new Vector2(740f, 260f)), Color.white, this.m_ErrorMsg, 32, TextAnchor.MiddleCenter, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.errorMsg);
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, num - 130f), new Vector2(280f, 80f)), Color.white, PLLocalize.Localize("Confirm", false), new ButtonClick(this.ClickConfirm), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		// Runs once, as soon as the label has been created; setupErrorMsg keeps it from repeating.
		if (errorMsg != null && errorMsg.Element_Label != null && !setupErrorMsg)
		{
			setupErrorMsg = true;
			errorMsg.Element_Label.resizeTextForBestFit = true;
			errorMsg.Element_Label.resizeTextMaxSize = 40;
			errorMsg.Element_Label.resizeTextMinSize = 10;
		}
	}

	private string m_ErrorMsg;
	private DBM_Text errorMsg;
	private bool setupErrorMsg;
}
