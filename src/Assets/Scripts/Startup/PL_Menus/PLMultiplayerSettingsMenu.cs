using UnityEngine;

public class PLMultiplayerSettingsMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.MenuTitle = "Multiplayer Settings";
	}

	public override void Draw(bool inputEnabled = true)
	{
		// With input disabled, nothing is drawn at all.
		if (!inputEnabled)
		{
			return;
		}
		base.Draw(inputEnabled);
		if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.yMax - 32f - this.borderMargin, 80f, 32f), "Back", PLGlobal.Instance.guiStyleMenuButton))
		{
			this.MainMenu.CloseActiveMenu();
		}
		string text = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName");
		// The name checked here is the stored one, read before this frame's text field edit.
		// Return or Accept closes only when it is non-empty.
		if (Event.current.keyCode == KeyCode.Return || GUI.Button(new Rect(this.BorderRect.x + this.BorderRect.width * 0.5f + 150f - 80f, this.BorderRect.y + 100f + 50f, 80f, 20f), "Accept", PLGlobal.Instance.guiStyleMenuButton))
		{
			if (text != "")
			{
				this.MainMenu.CloseActiveMenu();
				return;
			}
		}
		GUI.Label(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.y + this.borderMargin + 50f, 300f, 20f), "Online player name: ", PLGlobal.Instance.guiStyleMenuSmallLabel);
		// The text field limits the name to 20 characters.
		text = GUI.TextField(new Rect(this.BorderRect.x + this.BorderRect.width * 0.5f - 150f, this.BorderRect.y + 50f + 50f, 300f, 32f), text, 20, PLGlobal.Instance.guiStyleMenuTextField);
		// The name is written back to the options every frame, not only on Accept.
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PlayerName", text);
		if (GUI.Button(new Rect(this.BorderRect.x + 40f, this.BorderRect.y + this.borderMargin + 200f, 220f, 32f), "Change Region", PLGlobal.Instance.guiStylePauseMenuBtn) && inputEnabled)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLRegionSelect());
		}
	}
}
