/*
 * Shows a confirmation prompt naming a save file and, when confirmed, saves the current game to
 * the stored full path. The short name is only shown in the header, and the full name is what gets
 * written.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PLOverwriteSaveGameMenu : PLMenu
{
private string FileName;

private string FullFileName;

public PLOverwriteSaveGameMenu(string inFileName, string inFullFileName)
{
	this.FileName = inFileName;
	this.FullFileName = inFullFileName;
}

public override void Start(PLMainMenu inMainMenu)
{
	base.Start(inMainMenu);
	this.borderWidth = 0.4f;
	this.borderHeight = 0.3f;
	this.borderMinWidth = 600f;
	this.borderMinHeight = 400f;
}

public override void Draw(bool inputEnabled = true)
{
	// With input disabled the method returns before drawing anything, border included.
	if (!inputEnabled)
	{
		return;
	}
	base.Draw(inputEnabled);
	float num = this.BorderRect.y + 20f;
	GUI.Label(new Rect(this.BorderRect.x + this.borderMargin + 50f, num, 320f, 35f), "Overwrite " + this.FileName + "?", PLGlobal.Instance.guiStyleMenuHeader);
	num += 40f;
	if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin + 50f, num, 200f, 35f), "OVERWRITE", PLGlobal.Instance.guiStylePauseMenuBtn))
	{
		// After saving, every open menu closes; Cancel instead closes only this prompt.
		PLSaveGameIO.Instance.SaveToFile(this.FullFileName);
		this.MainMenu.CloseAllActiveMenus();
		return;
	}
	if (GUI.Button(new Rect(this.BorderRect.xMax - this.borderMargin - 200f - 50f, num, 200f, 35f), "CANCEL", PLGlobal.Instance.guiStylePauseMenuBtn))
	{
		this.MainMenu.CloseActiveMenu();
		return;
	}
}
}
