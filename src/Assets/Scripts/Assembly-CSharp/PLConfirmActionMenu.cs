/*
 * A confirm/cancel dialog that shows a message supplied by the caller and runs a callback supplied
 * by the caller only when the player confirms. The constructor stores both. OnEnter lays out the
 * text and two buttons on the shared PLUIDynamicBasicMenu, and Draw keeps that menu active. Either
 * button closes the active menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLConfirmActionMenu : PLMenu
{
	public delegate void PLConfirmAction();

	private string m_Msg;

	private PLConfirmAction m_Action;

	public PLConfirmActionMenu(string inMsg, PLConfirmAction inAction)
	{
		m_Msg = inMsg;
		m_Action = inAction;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.3f;
		borderHeight = 0.3f;
		borderMinWidth = 600f;
		borderMinHeight = 400f;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		// Base vertical offset for the text and buttons: at 0, the text sits at 150 and the
		// buttons at -50.
		float num = 0f;
		// Add a background
		DBM_Command d = new DBM_Image(new Rect(new Vector2(0, 0), new Vector2(800, 500)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);

		// Main text body
		d = new DBM_Text(new Rect(new Vector2(0, num + 150f), new Vector2(800, 120f)), Color.white, m_Msg, 42, TextAnchor.MiddleCenter, true);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);

		// Confirm button
		d = new DBM_Button(new Rect(new Vector2(-200f, num - 50f), new Vector2(280f, 80f)), Color.white, PLLocalize.Localize("Confirm"), ClickConfirm, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);

		// Cancel button
		d = new DBM_Button(new Rect(new Vector2(200f, num - 50f), new Vector2(280f, 80f)), Color.white, PLLocalize.Localize("Cancel"), ClickCancel, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);
	}

	private void ClickConfirm()
	{
		// The action is called without a null check, so the constructor needs a non-null delegate.
		// It runs before the menu closes, so its effects happen while this menu is still the
		// active one.
		m_Action();
		MainMenu.CloseActiveMenu();
	}

	private void ClickCancel()
	{
		MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
	}
}
