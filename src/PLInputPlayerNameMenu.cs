/*
 * Asks for an online player name and moves on to the join-game menu once the name is not empty.
 * Draw copies the input field into the PlayerName option every frame, so Continue checks the
 * stored option rather than the field itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLInputPlayerNameMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		userCanClose = false;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(700f, 300f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 80f), new Vector2(400f, 90f)), Color.white, PLLocalize.Localize("Enter your online player name: ", false), 22, TextAnchor.UpperCenter, false));
		PlayerNameInput = new DBM_InputField(new Rect(new Vector2(0f, 0f), new Vector2(400f, 60f)));
		PLUIDynamicBasicMenu.Instance.AddCommand(PlayerNameInput);
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, -100f), new Vector2(180f, 80f)), Color.white, PLLocalize.Localize("Continue", false), new ButtonClick(PressContinue), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void PressContinue()
	{
		// An empty name keeps the menu open. Otherwise this menu is replaced by the join menu.
		if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName") != "")
		{
			MainMenu.CloseActiveMenu();
			MainMenu.AddActiveMenu(new PLJoinGameMenu());
		}
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		// The field is null until the dynamic menu has built it, so nothing is stored before then.
		if (PlayerNameInput.Field != null)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PlayerName", PlayerNameInput.Field.text);
		}
	}

	private DBM_InputField PlayerNameInput;
}
