/*
 * Lists save files and loads the chosen one. Start sets a tall border and the title, then enters
 * the dynamic load UI, which Draw activates each frame. DrawSaveFile renders one row in
 * immediate-mode GUI: it highlights the row under the mouse, tags files that the save IO rejects,
 * and on mouse-up calls LoadFromFile. LoadFromFile reads the file and, depending on the version
 * check, pushes either a create-from-file menu or an error menu on top.
 */
using System;
using System.IO;
using UnityEngine;

public class PLLoadGameMenu : PLMenu
{
	private Vector2 scrollPos;

	private Rect scrollAreaRect;

	private Rect scrollViewRect;

	private float scrollAreaHeight = 2000f;

	/// <summary>
	/// Seconds since this menu started, accumulated in Update. A click on a row is ignored until
	/// this exceeds 0.5.
	/// </summary>
	private float menuLifetime;

	/// <summary>
	/// Must be true for a clicked row to load. LoadFromFile sets it false after an incompatible
	/// save.
	/// </summary>
	private bool canLoad;

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderHeight = 0.9f;
		this.borderWidth = 0.6f;
		this.MenuTitle = "Continue Saved Game";
		PLUILoadMenu.Instance.Enter();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUILoadMenu.Instance.Activate();
	}

	private float DrawSaveFile(Rect inRect, SaveGameDataBasic inFile)
	{
		float height = inRect.height;
		float num = 100f;
		Rect rect = new Rect(inRect.x, inRect.y, inRect.width, inRect.height);
		new Rect(inRect.xMax - num, inRect.y, num, inRect.height);
		new Vector2(0f, this.scrollPos.y);
		bool flag = false;
		// A row counts only if its bottom lies above the scroll offset plus the area height plus
		// 5. For example, with scrollPos.y 100 and a height of 400, rows whose yMax is below 505
		// qualify.
		if (rect.yMax < this.scrollPos.y + this.scrollAreaRect.height + 5f)
		{
			flag = true;
		}
		// Converts the mouse into scroll-content coordinates by subtracting the area origin and
		// adding the scroll offset, which matches the coordinates of the row rects.
		if (flag && rect.Contains(this.MousePosition - new Vector2(this.scrollAreaRect.x, this.scrollAreaRect.y) + this.scrollPos))
		{
			GUI.color = Color.grey;
			GUI.DrawTexture(rect, PLGlobal.Instance.WhitePixel);
			GUI.color = Color.white;
			PLGlobal.Instance.guiStyleControlMenu_ControlBindingText.normal.textColor = Color.white;
		}
		else
		{
			PLGlobal.Instance.guiStyleControlMenu_ControlBindingText.normal.textColor = Color.white;
		}
		string text = "";
		// A rejected file is still listed and clickable; only the suffix marks it.
		if (!PLSaveGameIO.Instance.CanLoadSaveFile(inFile))
		{
			text += "     (OUTDATED VERSION)";
		}
		GUI.Label(new Rect(inRect.x + 15f, inRect.y + 15f, inRect.width, inRect.height), Path.GetFileName(inFile.FileName) + text, PLGlobal.Instance.guiStyleControlMenu_ControlBindingText);
		bool flag2 = false;
		if (flag && rect.Contains(this.MousePosition - new Vector2(this.scrollAreaRect.x, this.scrollAreaRect.y) + this.scrollPos) && this.mouseUpThisFrame && this.m_InputEnabled && this.menuLifetime > 0.5f)
		{
			flag2 = true;
			// Consumes the mouse-up so that only one row can react in a frame.
			this.mouseUpThisFrame = false;
		}
		if (flag2 && this.canLoad)
		{
			this.LoadFromFile(inFile.FileName);
		}
		return height;
	}

	public override void Update()
	{
		base.Update();
		this.menuLifetime += Time.deltaTime;
	}

	private void LoadFromFile(string inFileName)
	{
		SaveGameData saveGameData = new SaveGameData();
		// If reading fails, the method returns without showing any message.
		if (PLSaveGameIO.Instance.LoadFromFile(inFileName, ref saveGameData, false))
		{
			if (PLSaveGameIO.Instance != null && PLSaveGameIO.Instance.CheckVersionOfSaveData(saveGameData))
			{
				// AddActiveMenu inserts the new menu above this one, so closing it returns here.
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreateGameFromFileMenu(saveGameData));
			}
			else
			{
				this.canLoad = false;
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Error loading save file! Save file format is not compatible with this version!", false)));
			}
		}
	}
}
