/*
 * Shows a localized rules screen for the dice game, closed by a Confirm button. The constructor
 * localizes the rules text once. Each OnEnter rebuilds the shared dynamic menu's commands: a black
 * sliced backdrop, a title, the body text and the button. Draw activates that menu every frame
 * and, once the body's label exists, switches it to best-fit sizing a single time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLLiarsDiceRulesMenu : PLMenu
{
	private DBM_Text message;
	/// <summary>
	/// Set once best-fit settings have been applied to the body label, so Draw applies them only
	/// once.
	/// </summary>
	private bool setupMessage;
	private string LiarsDiceRules;

	public PLLiarsDiceRulesMenu()
	{
		this.LiarsDiceRules = PLLocalize.Localize("Liar’s dice is a bluffing game about stating the number of dice with a specific face. Each player secretly rolls 5 dice, and then betting begins. Players place bets on how many dice of a certain face are up amongst the total pool of dice, even though they can only see 5 of them.\n\nOn a player’s turn, he or she can choose to raise the current bid or challenge it (if they think it’s false). When raising a bid, players must raise the number of dice in the bid. As long as the die count is raised, the face value can be lowered.\n\nPlayers win points through challenges. If the bid was true, the player who placed the bid receives a point. If it was false, then the challenger receives a point. The first player to reach 3 points wins the game, and a new game will start shortly after!", false);
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		// Assigned after base.Start, so these values take precedence over any border values the
		// base sets.
		this.borderWidth = 0.5f;
		this.borderHeight = 0.5f;
		this.borderMinWidth = 1000f;
		this.borderMinHeight = 800f;
	}

	private void ClickConfirm()
	{
		// Closes the top active menu. PLMainMenu inserts new menus at the front, so this is this
		// menu while it is on top.
		this.MainMenu.CloseActiveMenu();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// OnEnter runs again when a menu above this one closes, so the old commands are cleared
		// first to avoid duplicate widgets.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(1000f, 1000f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		// Kept in a field so Draw can reach its label later. The title and the button are placed
		// at y offsets of 380 and -400 from the same origin.
		this.message = new DBM_Text(new Rect(new Vector2(0f, 0f), new Vector2(800f, 560f)), Color.white, this.LiarsDiceRules, 42, TextAnchor.MiddleCenter, false);
		DBM_Text dbm_Text = new DBM_Text(new Rect(new Vector2(0f, 380f), new Vector2(800f, 560f)), Color.white, PLLocalize.Localize("Liar's Dice Rules", false), 50, TextAnchor.MiddleCenter, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(dbm_Text);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.message);
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(new Vector2(0f, -400f), new Vector2(280f, 80f)), Color.white, PLLocalize.Localize("Confirm", false), new ButtonClick(this.ClickConfirm), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		// The label can still be null on early frames, so the check repeats on each Draw until the
		// label exists.
		if (this.message != null && this.message.Element_Label != null && !this.setupMessage)
		{
			this.setupMessage = true;
			// With best fit on, Unity sizes the text between 10 and 40, so the size 42 passed at
			// construction no longer decides it.
			this.message.Element_Label.resizeTextForBestFit = true;
			this.message.Element_Label.resizeTextMaxSize = 40;
			this.message.Element_Label.resizeTextMinSize = 10;
		}
	}
}
