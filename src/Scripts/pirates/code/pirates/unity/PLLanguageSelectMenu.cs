/*
 * Start sets the menu's border size and title. OnEnter rebuilds PLUIDynamicBasicMenu's commands
 * from scratch each time the menu opens, so a language loaded since the last visit shows up on the
 * next one. Draw only keeps that dynamic menu active. Every button closes this menu: Edit and
 * Create close it before opening the next menu, while a language button first switches the
 * language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Desc: Menu (opened from the game settings) listing the built-in language and the loaded workshop translations;
// choosing one makes it PLLocalize's current language (which also stores it in the "Language" option). A translation
// of the player's own (a local one, or one he published) is reopened in its editor, and a new one is started here.
public class PLLanguageSelectMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.3f;
		borderHeight = 0.3f;
		borderMinWidth = 680f;
		borderMinHeight = 400f;
		MenuTitle = "Select a Language";
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		float height = 80f;
		float y = 250f;
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(800f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, y + 100f), new Vector2(800f, 120f)), Color.white, PLLocalize.Localize("Select a Language", false), 42, TextAnchor.MiddleCenter, false));
		// Falls back to "en" when no built-in default language is set.
		string builtInID = PLLocalize.Instance.DefaultLanguage_BuiltIn != null ? PLLocalize.Instance.DefaultLanguage_BuiltIn.ID : "en";
		AddLanguageButton("English", builtInID, y);
		// Only translations that are already loaded get a row, in the cache's enumeration order.
		// Each row sits 80 lower, so with two rows shown they are at 250, 170 and 90, Cancel at
		// -30 and Create New Translation at -110.
		foreach (KeyValuePair<ulong, UGCLanguage> pair in PLLocalize.Instance.AllInstalledWorkshopItemCache)
		{
			string id = pair.Key.ToString();
			if (PLLocalize.Instance.IsLanguageLoaded(id))
			{
				y -= height;
				AddLanguageButton(pair.Value.m_rgchTitle, id, y);
				// Its Edit button goes on the same row, at x 300.
				if (pair.Value.Local || PLLocalize.Instance.AllPublishedWorkshopItemCache.ContainsKey(pair.Key))
				{
					AddEditButton(pair.Value, y);
				}
			}
		}
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, y - height * 1.5f, 280f, height), Color.white, PLLocalize.Localize("Cancel", false), new ButtonClick(ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, y - height * 2.5f, 450f, height), Color.white, PLLocalize.Localize("Create New Translation", false), new ButtonClick(ClickCreateNew), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void AddEditButton(UGCLanguage inLang, float inY)
	{
		// The delegate captures this row's language, so each Edit button opens the editor for its
		// own translation.
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(300f, inY, 120f, 70f), Color.white, PLLocalize.Localize("Edit", false), new ButtonClick(delegate
		{
			MainMenu.CloseActiveMenu();
			MainMenu.AddActiveMenu(new PLCreateOrEditLanguageMenu(inLang));
		}), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void ClickCreateNew()
	{
		MainMenu.CloseActiveMenu();
		MainMenu.AddActiveMenu(new PLCreateNewLanguageStartMenu());
	}

	private void AddLanguageButton(string inTitle, string inID, float inY)
	{
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(0f, inY, 450f, 70f), Color.white, inTitle, new ButtonClick(delegate
		{
			// inID is captured per button, and the switch happens before the menu closes.
			PLLocalize.Instance.ChangeCurrentLanguage(inID);
			MainMenu.CloseActiveMenu();
		}), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void ClickCancel()
	{
		MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		// inputEnabled is ignored here.
		PLUIDynamicBasicMenu.Instance.Activate();
	}
}
