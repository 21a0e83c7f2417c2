/*
 * Lets the user pick an input bindings file from the working directory, seven names per page, or
 * type a name in. OnEnter rescans the directory and builds the frame. Draw first fills the name
 * field once from the current option and only then builds rows for the page. Clicking a row copies
 * its name into the field, and the LOAD button stores that name plus ".bindings" as the active
 * file and reads it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PLInputSelectBindingsFileMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		Page = 0;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		UpdateAllBindingFilenames();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		ClearDisplayedSaveFiles();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(600f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 335f), new Vector2(600f, 135f)), Color.grey, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		float num = 0f;
		SaveGameNameInput = new DBM_InputField(new Rect(new Vector2(-110f, num + 330f), new Vector2(320f, 80f)));
		PLUIDynamicBasicMenu.Instance.AddCommand(SaveGameNameInput);
		DBM_Button command = new DBM_Button(new Rect(170f, 330f, 200f, 80f), Color.white, PLLocalize.Localize("LOAD", false), new ButtonClick(ClickSave), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command);
		DBM_Button command2 = new DBM_Button(new Rect(-170f, -350f, 240f, 80f), Color.white, PLLocalize.Localize("Cancel", false), new ButtonClick(ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command2);
		DBM_Button command3 = new DBM_Button(new Rect(240f, -350f, 80f, 80f), Color.white, ">", new ButtonClick(ClickNext), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command3);
		DBM_Button command4 = new DBM_Button(new Rect(140f, -350f, 80f, 80f), Color.white, "<", new ButtonClick(ClickPrev), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command4);
	}

	private void ClickSave()
	{
		// An empty field, or one not yet built, does nothing.
		if (!(SaveGameNameInput.Field == null) && !(SaveGameNameInput.Field.text == ""))
		{
			string text = SaveGameNameInput.Field.text + ".bindings";
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("InputBindingsFilename", text);
			// The option is saved before the file is read, and the controls menu is reset
			// afterwards so it shows the new bindings.
			PLInput.Instance.ReadInputBindingsFile(text);
			PLUIControlsMenu.Instance.ResetActiveCategory();
			MainMenu.CloseActiveMenu();
		}
	}

	private void ClickNext()
	{
		Page++;
		ClearDisplayedSaveFiles();
	}

	private void ClickPrev()
	{
		Page--;
		ClearDisplayedSaveFiles();
	}

	private void ClickCancel()
	{
		MainMenu.CloseActiveMenu();
	}

	private void ClickListElement(DBM_Button inButton)
	{
		// Rows show the name without the extension, so the field holds a plain name and ClickSave
		// adds ".bindings" back.
		SaveGameNameInput.Field.text = inButton.Label.text;
	}

	private void ClearDisplayedSaveFiles()
	{
		foreach (DBM_Button dbm_Button in DisplayedSaveFiles)
		{
			if (dbm_Button != null && dbm_Button.element != null && dbm_Button.element.Root != null)
			{
				PLUIDynamicBasicMenu.Instance.RemoveCommand(dbm_Button);
				UnityEngine.Object.Destroy(dbm_Button.element.Root);
			}
		}
		DisplayedSaveFiles.Clear();
	}

	private string GetLastPartFileName(string inFileName)
	{
		string[] array = inFileName.Split(new char[]
		{
			'\\',
			'/'
		});
		if (array.Length > 0)
		{
			// For example, "custom.bindings" becomes "custom".
			return array[array.Length - 1].Replace(".bindings", "");
		}
		return "";
	}

	/// <summary>
	/// Rows are matched by their shown, extension-free name.
	/// </summary>
	private DBM_Button GetElementForFileName(string inFileName)
	{
		foreach (DBM_Button dbm_Button in DisplayedSaveFiles)
		{
			if (dbm_Button != null && dbm_Button.ButtonText == inFileName)
			{
				return dbm_Button;
			}
		}
		return null;
	}

	/// <summary>
	/// Scans only the current working directory, without subfolders. A file counts when its text
	/// after the last dot is exactly "bindings", so "my.keys.bindings" is kept. Only the file name
	/// is stored, not the path.
	/// </summary>
	private void UpdateAllBindingFilenames()
	{
		m_AllBindingFilenames.Clear();
		string[] files = Directory.GetFiles(Directory.GetCurrentDirectory());
		foreach (string text in files)
		{
			string[] array2 = text.Split(new char[]
			{
				'.'
			});
			if (array2[array2.Length - 1] == "bindings")
			{
				m_AllBindingFilenames.Add(Path.GetFileName(text));
			}
		}
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		// Runs once, on the first frame the field exists, so the user's later typing is not
		// overwritten.
		if (SaveGameNameInput.Field != null && !setupSaveGameNameInput)
		{
			setupSaveGameNameInput = true;
			SaveGameNameInput.Field.text = GetLastPartFileName(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("InputBindingsFilename"));
		}
		// Seven rows per page. With 15 files the last page is 14 / 7 = 2.
		int num = 7;
		int num2 = (m_AllBindingFilenames.Count - 1) / num;
		if (Page > num2)
		{
			Page = 0;
			ClearDisplayedSaveFiles();
		}
		if (Page < 0)
		{
			Page = num2;
			ClearDisplayedSaveFiles();
		}
		// No rows are built until the field is filled, because the highlight below compares each
		// row with the field text.
		if (!setupSaveGameNameInput)
		{
			return;
		}
		float y = 220f;
		int num3 = 0;
		foreach (string text in m_AllBindingFilenames)
		{
			if (num3 >= Page * num && num3 < (Page + 1) * num)
			{
				string lastPartFileName = GetLastPartFileName(text);
				DBM_Button uiElement = GetElementForFileName(lastPartFileName);
				if (uiElement == null)
				{
					uiElement = new DBM_Button(new Rect(0f, 0f, 550f, 60f), Color.white, lastPartFileName, delegate
					{
						this.ClickListElement(uiElement);
					}, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
					DisplayedSaveFiles.Add(uiElement);
					PLUIDynamicBasicMenu.Instance.AddCommand(uiElement);
				}
				else
				{
					if (uiElement.element != null)
					{
						// The row whose name equals the field text is highlighted; the others are
						// drawn in dimmed white.
						if (lastPartFileName == SaveGameNameInput.Field.text)
						{
							uiElement.Label.color = PLGlobal.Instance.ClassColors[0];
						}
						else
						{
							uiElement.Label.color = Color.white * 0.8f;
						}
						uiElement.element.Root.transform.localPosition = new Vector2(0f, y);
					}
					// As in the load menu, only rows that already exist advance the 70-unit step.
					y -= 70f;
				}
			}
			num3++;
		}
	}

	private List<DBM_Button> DisplayedSaveFiles = new List<DBM_Button>();

	private List<string> m_AllBindingFilenames = new List<string>();

	private DBM_InputField SaveGameNameInput;

	/// <summary>
	/// Set once when the field is first filled from the option, and never cleared again.
	/// </summary>
	private bool setupSaveGameNameInput;

	private int Page;
}
