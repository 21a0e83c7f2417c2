/*
 * Builds a small dialog that asks for a translation title and passes the typed text to
 * PLLocalize.Instance.CreateItem. OnEnter fills the shared PLUIDynamicBasicMenu with widgets and
 * wires its two buttons to ClickCancel and ClickSubmit. Both buttons close the active main menu.
 * Draw only re-activates that shared menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLCreateNewLanguageStartMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		borderMinWidth = 580f;
		borderMinHeight = 340f;
		// With userCanClose cleared, the Cancel and Submit buttons added in OnEnter are this
		// menu's own way to close itself.
		userCanClose = false;
		MenuTitle = "Create New Translation";
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// Each entry rebuilds the widget list from empty: the background, the prompt, the input
		// field, then the two buttons. The input field is also kept in TitleInput so ClickSubmit
		// can read what was typed.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(900f, 680f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 200f), new Vector2(800f, 220f)), Color.white, PLLocalize.Localize("Enter a title for your translation:", false), 25, TextAnchor.MiddleCenter, false));
		TitleInput = new DBM_InputField(new Rect(0f, 120f, 500f, 55f));
		PLUIDynamicBasicMenu.Instance.AddCommand(TitleInput);
		// Cancel and Submit share size and y and sit at x = -200 and x = 200, mirrored about x =
		// 0.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(-200f, -50f, 280f, 80f), Color.white, PLLocalize.Localize("Cancel", false), new ButtonClick(this.ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(200f, -50f, 280f, 80f), Color.white, PLLocalize.Localize("Submit", false), new ButtonClick(this.ClickSubmit), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	void ClickSubmit()
	{
		// The menu is closed first and the title is read from TitleInput afterwards. A null Field
		// leaves the item uncreated with the menu already closed.
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		if (TitleInput.Field != null)
		{
			PLLocalize.Instance.CreateItem(TitleInput.Field.text);
		}
	}

	void ClickCancel()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// inputEnabled is not used. Each draw just calls Activate on the shared dynamic menu.
	/// </summary>
	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
	}

	/// <summary>
	/// Assigned in OnEnter together with the buttons that call ClickSubmit, so it is set before
	/// ClickSubmit can run.
	/// </summary>
	private DBM_InputField TitleInput;
}
