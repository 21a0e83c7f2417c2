/*
 * Lets the player save the current game under a typed name, listing known saves from PLSaveGameIO
 * in pages of seven whose names can be clicked into the input. OnEnter builds the fixed controls
 * and asks PLSaveGameIO to rescan the save folder. Draw, called each frame, fills the input once
 * with the latest save's name, wraps the page and creates, colors and places the list buttons.
 * Changing page destroys the current buttons so that Draw rebuilds them for the new page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class PLSaveGameMenu : PLMenu
{
private DBM_InputField SaveGameNameInput;

private bool setupSaveGameNameInput;

private List<DBM_Button> DisplayedSaveFiles = new List<DBM_Button>();

private int Page;

public override void Start(PLMainMenu inMainMenu)
{
	base.Start(inMainMenu);
	this.borderWidth = 0.4f;
	this.borderHeight = 0.4f;
	this.borderMinWidth = 600f;
	this.borderMinHeight = 400f;
	this.MenuTitle = "Save Game";
	this.Page = 0;
}

public override void OnEnter()
{
	base.OnEnter();
	PLUIDynamicBasicMenu.Instance.Enter();
	PLUIDynamicBasicMenu.Instance.ClearCommands();
	this.ClearDisplayedSaveFiles();
	PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(600f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Tiled));
	PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 335f), new Vector2(600f, 135f)), Color.grey, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Tiled));
	float num = 0f;
	this.SaveGameNameInput = new DBM_InputField(new Rect(new Vector2(-110f, num + 330f), new Vector2(320f, 80f)));
	PLUIDynamicBasicMenu.Instance.AddCommand(this.SaveGameNameInput);
	DBM_Button item = new DBM_Button(new Rect(170f, 330f, 200f, 80f), Color.white, PLLocalize.Localize("SAVE", false), new ButtonClick(this.ClickSave), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
	PLUIDynamicBasicMenu.Instance.AddCommand(item);
	DBM_Button item2 = new DBM_Button(new Rect(-170f, -350f, 240f, 80f), Color.white, PLLocalize.Localize("Cancel", false), new ButtonClick(this.ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
	PLUIDynamicBasicMenu.Instance.AddCommand(item2);
	DBM_Button item3 = new DBM_Button(new Rect(240f, -350f, 80f, 80f), Color.white, ">", new ButtonClick(this.ClickNext), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
	PLUIDynamicBasicMenu.Instance.AddCommand(item3);
	DBM_Button item4 = new DBM_Button(new Rect(140f, -350f, 80f, 80f), Color.white, "<", new ButtonClick(this.ClickPrev), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
	PLUIDynamicBasicMenu.Instance.AddCommand(item4);
	// The rescan comes after the controls are built, and Draw reads SaveGamesBasic from it on
	// every frame.
	PLSaveGameIO.Instance.UpdateFromSaveDir();
}

private string GetLastPartFileName(string inFileName)
{
	// Names go through the network manager's relative conversion so list text, input text and the
	// highlight comparison share one form.
	return PLNetworkManager.Instance.FileNameToRelative(inFileName);
}

private void ClickListElement(DBM_Button inButton)
{
	this.SaveGameNameInput.Field.text = inButton.Label.text;
}

private void ClickSave()
{
	if (this.SaveGameNameInput.Field != null && this.SaveGameNameInput.Field.text != "")
	{
		string text = this.SaveGameNameInput.Field.text;
		// Adds the folder and extension when they are missing: Run1 becomes Saves/Run1.plsave,
		// while Saves/Run1.plsave is kept as is.
		if (!text.StartsWith("Saves/"))
		{
			text = text.Insert(0, "Saves/");
		}
		if (!text.EndsWith(".plsave"))
		{
			text = text.Insert(text.Length, ".plsave");
		}
		PLSaveGameIO.Instance.SaveToFile(text);
		// A successful save closes every open menu, not just this one.
		this.MainMenu.CloseAllActiveMenus();
	}
}

private void ClickNext()
{
	this.Page++;
	this.ClearDisplayedSaveFiles();
}

private void ClickPrev()
{
	this.Page--;
	this.ClearDisplayedSaveFiles();
}

private void ClickCancel()
{
	this.MainMenu.CloseActiveMenu();
}

private void ClearDisplayedSaveFiles()
{
	foreach (DBM_Button dbm_Button in this.DisplayedSaveFiles)
	{
		// Buttons lacking an element or root are just dropped from the list, not destroyed.
		if (dbm_Button != null && dbm_Button.element != null && dbm_Button.element.Root != null)
		{
			PLUIDynamicBasicMenu.Instance.RemoveCommand(dbm_Button);
			UnityEngine.Object.Destroy(dbm_Button.element.Root);
		}
	}
	this.DisplayedSaveFiles.Clear();
}

private DBM_Button GetElementForFileName(string inFileName)
{
	foreach (DBM_Button dbm_Button in this.DisplayedSaveFiles)
	{
		if (dbm_Button != null && dbm_Button.ButtonText == inFileName)
		{
			return dbm_Button;
		}
	}
	return null;
}

public override void Draw(bool inputEnabled = true)
{
	PLUIDynamicBasicMenu.Instance.Activate();
	// The default name is set on the first frame the input field exists; later edits by the player
	// are kept.
	if (this.SaveGameNameInput.Field != null && !this.setupSaveGameNameInput)
	{
		this.setupSaveGameNameInput = true;
		this.SaveGameNameInput.Field.text = this.GetLastPartFileName((string)PLSaveGameIO.Instance.LatestSaveGameFileName);
	}
	int num = 7;
	// Pages hold seven saves and the last index is (count - 1) / 7, so 8 saves give pages 0 and 1;
	// with 0 saves, -1 / 7 gives 0.
	int num2 = (PLSaveGameIO.Instance.SaveGamesBasic.Count - 1) / num;
	if (this.Page > num2)
	{
		this.Page = 0;
		this.ClearDisplayedSaveFiles();
	}
	if (this.Page < 0)
	{
		this.Page = num2;
		this.ClearDisplayedSaveFiles();
	}
	if (!this.setupSaveGameNameInput)
	{
		return;
	}
	float num3 = 220f;
	int num4 = 0;
	foreach (SaveGameDataBasic saveGameDataBasic in PLSaveGameIO.Instance.SaveGamesBasic)
	{
		// Only saves at indices Page*7 through Page*7+6 are shown; page 1 covers indices 7 to 13.
		if (num4 >= this.Page * num && num4 < (this.Page + 1) * num)
		{
			string text = this.GetLastPartFileName((string)saveGameDataBasic.FileName);
			DBM_Button dbm_Button = this.GetElementForFileName(text);
			// A newly created button is placed on a later frame, when the lookup finds it; found
			// buttons are placed from y = 220 downward in steps of 70.
			if (dbm_Button == null)
			{
				dbm_Button = new DBM_Button(new Rect(0f, 0f, 550f, 60f), Color.white, text, new ButtonClick(delegate()
				{
					// The delegate captures the button variable, so a click copies that button's
					// label into the input.
					this.ClickListElement(dbm_Button);
				}), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
				this.DisplayedSaveFiles.Add(dbm_Button);
				PLUIDynamicBasicMenu.Instance.AddCommand(dbm_Button);
			}
			else
			{
				if (dbm_Button.element != null)
				{
					// The save whose name equals the input text uses the first class color; the
					// others are dimmed by multiplying white by 0.8, alpha included.
					if (text == this.SaveGameNameInput.Field.text)
					{
						dbm_Button.Label.color = PLGlobal.Instance.ClassColors[0];
					}
					else
					{
						dbm_Button.Label.color = Color.white * 0.8f;
					}
					dbm_Button.element.Root.transform.localPosition = new Vector2(0f, num3);
				}
				num3 -= 70f;
			}
		}
		num4++;
	}
}
}
