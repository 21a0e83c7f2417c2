/*
 * Asks whether to save changed key bindings when the controls menu is closed: No reloads the
 * bindings from file, and Yes saves them to the file named by the InputBindingsFilename option.
 */
using UnityEngine;

public class PLControlsConfirmCloseMenu : PLMenu
{
	public PLControlsConfirmCloseMenu(PLControlsMenu inControlsMenu)
	{
		this.ControlsMenu = inControlsMenu;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.MenuTitle = "Save Changes?";
		this.borderMinHeight = 400f;
		this.borderMinWidth = 650f;
		this.borderWidth = 0.5f;
		this.borderHeight = 0.5f;
	}

	public override void Draw(bool inputEnabled = true)
	{
		base.Draw(inputEnabled);
		// Both buttons act only when inputEnabled is true.
		if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.yMax - 32f - this.borderMargin, 80f, 32f), "No", PLGlobal.Instance.guiStyleMenuButton) && inputEnabled)
		{
			// Clearing the flag first, then closing twice, removes this prompt and the controls
			// menu beneath it.
			this.ControlsMenu.ControlsChanged = false;
			PLInput.Instance.ReloadFromFile();
			this.MainMenu.CloseActiveMenu();
			this.MainMenu.CloseActiveMenu();
		}
		if (GUI.Button(new Rect(this.BorderRect.xMax - this.borderMargin - 80f, this.BorderRect.yMax - 32f - this.borderMargin, 80f, 32f), "Yes", PLGlobal.Instance.guiStyleMenuButton) && inputEnabled)
		{
			this.ControlsMenu.ControlsChanged = false;
			PLInput.Instance.SaveToXmlFile(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"), false);
			this.MainMenu.CloseActiveMenu();
			this.MainMenu.CloseActiveMenu();
		}
	}

	private PLControlsMenu ControlsMenu;
}
