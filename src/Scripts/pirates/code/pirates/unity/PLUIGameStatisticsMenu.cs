/*
 * Shows a full-screen statistics page drawn through the shared PLUIDynamicBasicMenu. OnEnter
 * clears that menu's command list and adds a black backdrop, six pairs of text commands in a
 * three-by-two grid, and a Back button. Update then rebuilds every text from
 * PLGameProgressManager.Instance on each frame, so values that change while the page is open show
 * at once. Each pair shares one rectangle: the left-aligned text holds a header and the localized
 * row names, and the right-aligned text holds the numbers. The right text begins with a newline so
 * that each number sits on its row. OnEnter must run before Update, which dereferences the text
 * fields created there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLUIGameStatisticsMenu : PLMenu
{
	/// <summary>
	/// The border fields are set after base.Start, so these values take precedence over any the
	/// base call assigns.
	/// </summary>
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.borderMinWidth = 580f;
		this.borderMinHeight = 340f;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// Clearing after Enter drops commands left by other menus that share the dynamic menu
		// instance. Every entry then rebuilds all elements and replaces the fields with new
		// objects.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		// Black backdrop covering a 1600 by 900 rectangle at the origin.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(1600f, 900f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		// Each column is 440 wide and the columns are centred at x −480, 0 and 480, which leaves a
		// 40-unit gap between them. The rows are centred at y 230 and −230.
		float num = 440f;
		int fontSize = 22;
		// The left text is 80% white and its right twin is full white in the same rectangle. The
		// top row holds jumps, levels and deaths, and the bottom row holds credits, misc and
		// damage.
		this.JumpsCompleted = new DBM_Text(new Rect(new Vector2(-480f, 230f), new Vector2(num, 390f)), Color.white * 0.8f, "", fontSize, TextAnchor.UpperLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.JumpsCompleted);
		this.JumpsCompleted_Right = new DBM_Text(new Rect(new Vector2(-480f, 230f), new Vector2(num, 390f)), Color.white, "", fontSize, TextAnchor.UpperRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.JumpsCompleted_Right);
		this.LevelsEarned = new DBM_Text(new Rect(new Vector2(0f, 230f), new Vector2(num, 390f)), Color.white * 0.8f, "", fontSize, TextAnchor.UpperLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.LevelsEarned);
		this.LevelsEarned_Right = new DBM_Text(new Rect(new Vector2(0f, 230f), new Vector2(num, 390f)), Color.white, "", fontSize, TextAnchor.UpperRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.LevelsEarned_Right);
		this.Deaths = new DBM_Text(new Rect(new Vector2(480f, 230f), new Vector2(num, 390f)), Color.white * 0.8f, "", fontSize, TextAnchor.UpperLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Deaths);
		this.Deaths_Right = new DBM_Text(new Rect(new Vector2(480f, 230f), new Vector2(num, 390f)), Color.white, "", fontSize, TextAnchor.UpperRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Deaths_Right);
		this.Damage = new DBM_Text(new Rect(new Vector2(480f, -230f), new Vector2(num, 390f)), Color.white * 0.8f, "", fontSize, TextAnchor.UpperLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Damage);
		this.Damage_Right = new DBM_Text(new Rect(new Vector2(480f, -230f), new Vector2(num, 390f)), Color.white, "", fontSize, TextAnchor.UpperRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Damage_Right);
		this.Credits = new DBM_Text(new Rect(new Vector2(-480f, -230f), new Vector2(num, 390f)), Color.white * 0.8f, "", fontSize, TextAnchor.UpperLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Credits);
		this.Credits_Right = new DBM_Text(new Rect(new Vector2(-480f, -230f), new Vector2(num, 390f)), Color.white, "", fontSize, TextAnchor.UpperRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Credits_Right);
		this.Misc = new DBM_Text(new Rect(new Vector2(0f, -230f), new Vector2(num, 390f)), Color.white * 0.8f, "", fontSize, TextAnchor.UpperLeft, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Misc);
		this.Misc_Right = new DBM_Text(new Rect(new Vector2(0f, -230f), new Vector2(num, 390f)), Color.white, "", fontSize, TextAnchor.UpperRight, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.Misc_Right);
		// The Back button sits at the top left and closes this page through CloseMenu.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(-560f, 480f, 200f, 50f), Color.white, PLLocalize.Localize("Back", false), new ButtonClick(this.CloseMenu), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	/// <summary>
	/// Asks the main menu to close its active menu.
	/// </summary>
	private void CloseMenu()
	{
		this.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Both columns are rebuilt on every frame. Line counts must match: each newline in a left
	/// string needs one in the right string, or the numbers drift off their rows.
	/// </summary>
	public override void Update()
	{
		base.Update();
		// The class rows Captain, Pilot, Scientist, Weapons Spec. and Engineer map to
		// JumpsCompletedPerClass indices 0 to 4. The blank line before Total matches the "\n\n" in
		// the right column.
		this.JumpsCompleted.Content = "<color=#ffffffff>" + PLLocalize.Localize("JUMPS COMPLETED", false) + "</color>\n" + PLLocalize.Localize("Captain", false) + ": \n" + PLLocalize.Localize("Pilot", false) + ": \n" + PLLocalize.Localize("Scientist", false) + ": \n" + PLLocalize.Localize("Weapons Spec.", false) + ": \n" + PLLocalize.Localize("Engineer", false) + ": \n\n" + PLLocalize.Localize("Total: ", false);
		// The leading "\n" skips the header line. "N0" adds group separators and drops decimals;
		// for example, 12345 becomes "12,345" under an English culture.
		this.JumpsCompleted_Right.Content = "\n" + PLGameProgressManager.Instance.JumpsCompletedPerClass[0].ToString("N0") + "\n" + PLGameProgressManager.Instance.JumpsCompletedPerClass[1].ToString("N0") + "\n" + PLGameProgressManager.Instance.JumpsCompletedPerClass[2].ToString("N0") + "\n" + PLGameProgressManager.Instance.JumpsCompletedPerClass[3].ToString("N0") + "\n" + PLGameProgressManager.Instance.JumpsCompletedPerClass[4].ToString("N0") + "\n\n" + PLGameProgressManager.Instance.JumpsCompleted.ToString("N0");
		// After the five classes, the rows CU, AOG, WD and FB map to LevelsEarnedPerFaction
		// indices 0 to 3, followed by the total.
		this.LevelsEarned.Content = "<color=#ffffffff>" + PLLocalize.Localize("LEVELS EARNED", false) + "</color>\n" + PLLocalize.Localize("Captain", false) + ": \n" + PLLocalize.Localize("Pilot", false) + ": \n" + PLLocalize.Localize("Scientist", false) + ": \n" + PLLocalize.Localize("Weapons Spec.", false) + ": \n" + PLLocalize.Localize("Engineer", false) + ": \n\n" + PLLocalize.Localize("CU", false) + ": \n" + PLLocalize.Localize("AOG", false) + ": \n" + PLLocalize.Localize("WD", false) + ": \n" + PLLocalize.Localize("FB", false) + ": \n\n" + PLLocalize.Localize("Total: ", false);
		this.LevelsEarned_Right.Content = "\n" + PLGameProgressManager.Instance.LevelsEarnedPerClass[0].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerClass[1].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerClass[2].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerClass[3].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerClass[4].ToString("N0") + "\n\n" + PLGameProgressManager.Instance.LevelsEarnedPerFaction[0].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerFaction[1].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerFaction[2].ToString("N0") + "\n" + PLGameProgressManager.Instance.LevelsEarnedPerFaction[3].ToString("N0") + "\n\n" + PLGameProgressManager.Instance.LevelsEarned.ToString("N0");
		// Both columns end with a newline, so their line counts stay equal.
		this.Deaths.Content = "<color=#ffffffff>" + PLLocalize.Localize("DEATH COUNT", false) + "</color>\n" + PLLocalize.Localize("Pawn Deaths: ", false) + "\n" + PLLocalize.Localize("Crew Deaths: ", false) + "\n";
		this.Deaths_Right.Content = "\n" + PLGameProgressManager.Instance.PawnDeathsTotal.ToString("N0") + "\n" + PLGameProgressManager.Instance.CrewDeathsTotal.ToString("N0") + "\n";
		this.Damage.Content = "<color=#ffffffff>" + PLLocalize.Localize("DAMAGE", false) + "</color>\n" + PLLocalize.Localize("Pawn Damage Dealt: ", false) + "\n" + PLLocalize.Localize("Pawn Damage Taken: ", false) + "\n" + PLLocalize.Localize("Ship Damage Dealt: ", false) + "\n" + PLLocalize.Localize("Ship Damage Taken: ", false);
		this.Damage_Right.Content = "\n" + PLGameProgressManager.Instance.DamageDealt_Pawn.ToString("N0") + "\n" + PLGameProgressManager.Instance.DamageTaken_Pawn.ToString("N0") + "\n" + PLGameProgressManager.Instance.DamageDealt_Ship.ToString("N0") + "\n" + PLGameProgressManager.Instance.DamageTaken_Ship.ToString("N0");
		// Twelve row labels, matched in order by the twelve values in Misc_Right.
		this.Misc.Content = "<color=#ffffffff>" + PLLocalize.Localize("MISC", false) + "</color>\n" + PLLocalize.Localize("System Dmg Fixed: ", false) + "\n" + PLLocalize.Localize("Footsteps Taken: ", false) + "\n" + PLLocalize.Localize("Enemy Ships Destroyed: ", false) + "\n" + PLLocalize.Localize("Missions Completed: ", false) + "\n" + PLLocalize.Localize("Shots Fired: ", false) + "\n" + PLLocalize.Localize("Biscuits Sold: ", false) + "\n" + PLLocalize.Localize("Talents Unlocked: ", false) + "\n" + PLLocalize.Localize("Blind Jumps Completed: ", false) + "\n" + PLLocalize.Localize("Sectors Types Visited: ", false) + "\n" + PLLocalize.Localize("Max Crew Level Reached: ", false) + "\n" + PLLocalize.Localize("Max Chaos Level Reached: ", false) + "\n" + PLLocalize.Localize("Sector Types Discovered: ", false);
		// SystemHealthHealed and MaxChaosLevelReached are rounded to integers before formatting.
		// The last row scales a fraction to a percentage, so 0.42 shows "42%".
		this.Misc_Right.Content = "\n" + Mathf.RoundToInt(PLGameProgressManager.Instance.SystemHealthHealed).ToString("N0") + "\n" + PLGameProgressManager.Instance.FootstepsTaken.ToString("N0") + "\n" + PLGameProgressManager.Instance.EnemyShipsDestroyed.ToString("N0") + "\n" + PLGameProgressManager.Instance.MissionsCompleted.ToString("N0") + "\n" + PLGameProgressManager.Instance.ShotsFired.ToString("N0") + "\n" + PLGameProgressManager.Instance.BiscuitsSoldIndividualTotal.ToString("N0") + "\n" + PLGameProgressManager.Instance.TalentsUnlocked.ToString("N0") + "\n" + PLGameProgressManager.Instance.BlindJumpsCompleted.ToString("N0") + "\n" + PLGameProgressManager.Instance.FoundSectorCount.ToString("N0") + "\n" + PLGameProgressManager.Instance.MaxCrewLevelReached.ToString("N0") + "\n" + Mathf.RoundToInt(PLGameProgressManager.Instance.MaxChaosLevelReached).ToString("N0") + "\n" + ((float)PLGameProgressManager.Instance.PercentSectorTypeVisted * 100f).ToString("0") + "%";
		this.Credits.Content = "<color=#ffffffff>" + PLLocalize.Localize("CREDITS", false) + "</color>\n" + PLLocalize.Localize("Earned: ", false) + "\n" + PLLocalize.Localize("Spent: ", false);
		this.Credits_Right.Content = "\n" + PLGameProgressManager.Instance.CreditsEarned.ToString("N0") + "\n" + PLGameProgressManager.Instance.CreditsSpent.ToString("N0");
		// Element_Label stays null until the dynamic menu has built the element, so each copy is
		// guarded. Every label gets 1.1 line spacing, and only the right-column labels switch to
		// the bold font.
		if (this.JumpsCompleted.Element_Label != null)
		{
			this.JumpsCompleted.Element_Label.text = this.JumpsCompleted.Content;
			this.JumpsCompleted.Element_Label.lineSpacing = 1.1f;
		}
		if (this.JumpsCompleted_Right.Element_Label != null)
		{
			this.JumpsCompleted_Right.Element_Label.text = this.JumpsCompleted_Right.Content;
			this.JumpsCompleted_Right.Element_Label.font = PLGlobal.Instance.MainFontBold;
			this.JumpsCompleted_Right.Element_Label.lineSpacing = 1.1f;
		}
		if (this.LevelsEarned.Element_Label != null)
		{
			this.LevelsEarned.Element_Label.text = this.LevelsEarned.Content;
			this.LevelsEarned.Element_Label.lineSpacing = 1.1f;
		}
		if (this.LevelsEarned_Right.Element_Label != null)
		{
			this.LevelsEarned_Right.Element_Label.text = this.LevelsEarned_Right.Content;
			this.LevelsEarned_Right.Element_Label.font = PLGlobal.Instance.MainFontBold;
			this.LevelsEarned_Right.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Deaths.Element_Label != null)
		{
			this.Deaths.Element_Label.text = this.Deaths.Content;
			this.Deaths.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Deaths_Right.Element_Label != null)
		{
			this.Deaths_Right.Element_Label.text = this.Deaths_Right.Content;
			this.Deaths_Right.Element_Label.font = PLGlobal.Instance.MainFontBold;
			this.Deaths_Right.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Damage.Element_Label != null)
		{
			this.Damage.Element_Label.text = this.Damage.Content;
			this.Damage.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Damage_Right.Element_Label != null)
		{
			this.Damage_Right.Element_Label.text = this.Damage_Right.Content;
			this.Damage_Right.Element_Label.font = PLGlobal.Instance.MainFontBold;
			this.Damage_Right.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Misc.Element_Label != null)
		{
			this.Misc.Element_Label.text = this.Misc.Content;
			this.Misc.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Misc_Right.Element_Label != null)
		{
			this.Misc_Right.Element_Label.text = this.Misc_Right.Content;
			this.Misc_Right.Element_Label.font = PLGlobal.Instance.MainFontBold;
			this.Misc_Right.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Credits.Element_Label != null)
		{
			this.Credits.Element_Label.text = this.Credits.Content;
			this.Credits.Element_Label.lineSpacing = 1.1f;
		}
		if (this.Credits_Right.Element_Label != null)
		{
			this.Credits_Right.Element_Label.text = this.Credits_Right.Content;
			this.Credits_Right.Element_Label.font = PLGlobal.Instance.MainFontBold;
			this.Credits_Right.Element_Label.lineSpacing = 1.1f;
		}
	}

	/// <summary>
	/// Ignores inputEnabled and only activates the dynamic menu, which renders the commands added
	/// in OnEnter.
	/// </summary>
	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
	}

	/// <summary>
	/// Left-column texts holding headers and row names; they are created in OnEnter.
	/// </summary>
	private DBM_Text JumpsCompleted;

	private DBM_Text LevelsEarned;

	private DBM_Text Deaths;

	private DBM_Text Damage;

	private DBM_Text Credits;

	private DBM_Text Misc;

	/// <summary>
	/// Right-column texts holding the values; each shares its rectangle with the left-column text
	/// of the same name.
	/// </summary>
	private DBM_Text JumpsCompleted_Right;

	private DBM_Text LevelsEarned_Right;

	private DBM_Text Deaths_Right;

	private DBM_Text Damage_Right;

	private DBM_Text Credits_Right;

	private DBM_Text Misc_Right;
}
