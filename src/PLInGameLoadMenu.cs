/*
 * Shows an in-game list of save files, ten per page, and loads the chosen one for every player in
 * the session. OnEnter builds the fixed frame and buttons and refreshes the save list from disk.
 * Draw then runs each frame: it wraps the page number, creates a row for each save on the page,
 * and positions and colours rows that already exist. The prev and next buttons and the page wrap
 * call ClearDisplayedSaveFiles, which destroys the current rows so Draw rebuilds them for the new
 * page. A row click only records the selection, and ClickLoad acts on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLInGameLoadMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		borderMinWidth = 580f;
		borderMinHeight = 340f;
		MenuTitle = "Save Game";
		Page = 0;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// Commands are cleared before the rows are dropped, so no stale row from an earlier visit
		// stays in DisplayedSaveFiles.
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		ClearDisplayedSaveFiles();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(600f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 335f), new Vector2(600f, 135f)), Color.grey, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		float num = 0f;
		// Label only; Draw fills it each frame with the selected row's name, or empties it when
		// nothing is selected.
		SaveGameName = new DBM_Text(new Rect(new Vector2(-110f, num + 330f), new Vector2(320f, 80f)), Color.white, "", 30, TextAnchor.MiddleLeft, true);
		PLUIDynamicBasicMenu.Instance.AddCommand(SaveGameName);
		DBM_Button command = new DBM_Button(new Rect(170f, 330f, 200f, 80f), Color.white, PLLocalize.Localize("LOAD", false), new ButtonClick(ClickLoad), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command);
		DBM_Button command2 = new DBM_Button(new Rect(-170f, -350f, 240f, 80f), Color.white, PLLocalize.Localize("Cancel", false), new ButtonClick(ClickCancel), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command2);
		DBM_Button command3 = new DBM_Button(new Rect(240f, -350f, 80f, 80f), Color.white, ">", new ButtonClick(ClickNext), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command3);
		DBM_Button command4 = new DBM_Button(new Rect(140f, -350f, 80f, 80f), Color.white, "<", new ButtonClick(ClickPrev), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(command4);
		// Refreshes SaveGamesBasic, which Draw reads to build the rows.
		PLSaveGameIO.Instance.UpdateFromSaveDir();
	}

	private void ClickLoad()
	{
		if (SelectedSaveFile == null)
		{
			return;
		}
		SaveGameData gameData = new SaveGameData();
		// gameData is filled through the ref argument; when the load fails, only the error menu
		// below is opened.
		if (PLSaveGameIO.Instance.LoadFromFile(SelectedSaveFile.Filename, ref gameData, true))
		{
			PLNetworkManager.Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
			// Other clients are told to retry before the server coroutine is started with the
			// loaded data.
			PLServer.Instance.photonView.RPC("ClientRetryGame", PhotonTargets.Others, new object[0]);
			PLNetworkManager.Instance.MainMenu.CloseAllActiveMenus();
			PLServer.Instance.StartCoroutine(PLServer.Instance.ServerWaitForRetryMessageSentToClients_FromLoadFile(gameData));
			PLLoader.Instance.IsWaitingOnNetwork = true;
			MainMenu.CloseAllActiveMenus();
			return;
		}
		MainMenu.AddActiveMenu(new PLErrorMessageMenu(PLLocalize.Localize("Error loading file!", false)));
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

	private void ClickListElement(PLInGameLoadMenu.SaveFileDisplay inSFD)
	{
		SelectedSaveFile = inSFD;
	}

	private void ClickCancel()
	{
		MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Removes each row's button and timestamp from the dynamic menu and destroys their root
	/// objects. A row whose element is not built yet is simply dropped from the list.
	/// </summary>
	private void ClearDisplayedSaveFiles()
	{
		foreach (PLInGameLoadMenu.SaveFileDisplay saveFileDisplay in DisplayedSaveFiles)
		{
			if (!(saveFileDisplay == null))
			{
				if (saveFileDisplay.Btn.element != null && saveFileDisplay.Btn.element.Root != null)
				{
					PLUIDynamicBasicMenu.Instance.RemoveCommand(saveFileDisplay.Btn);
					UnityEngine.Object.Destroy(saveFileDisplay.Btn.element.Root);
				}
				if (saveFileDisplay.Timestamp.element != null && saveFileDisplay.Timestamp.element.Root != null)
				{
					PLUIDynamicBasicMenu.Instance.RemoveCommand(saveFileDisplay.Timestamp);
					UnityEngine.Object.Destroy(saveFileDisplay.Timestamp.element.Root);
				}
			}
		}
		DisplayedSaveFiles.Clear();
	}

	/// <summary>
	/// Matches on the full stored path, not the shortened label, so two saves with the same last
	/// name in different folders get separate rows.
	/// </summary>
	private PLInGameLoadMenu.SaveFileDisplay GetElementForFileName(string inFileName)
	{
		foreach (PLInGameLoadMenu.SaveFileDisplay saveFileDisplay in DisplayedSaveFiles)
		{
			if (saveFileDisplay != null && saveFileDisplay.Filename == inFileName)
			{
				return saveFileDisplay;
			}
		}
		return null;
	}

	/// <summary>
	/// Splits on both slash kinds and strips the extension. For example, "saves/run1.plsave"
	/// becomes "run1". Replace removes every ".plsave" in the name, not only a trailing one.
	/// </summary>
	public static string GetLastPartFileName(string inFileName)
	{
		string[] array = inFileName.Split(new char[]
		{
			'\\',
			'/'
		});
		if (array.Length > 0)
		{
			return array[array.Length - 1].Replace(".plsave", "");
		}
		return "";
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		if (SaveGameName != null && SaveGameName.Element_Label != null)
		{
			if (SelectedSaveFile != null)
			{
				SaveGameName.Element_Label.text = SelectedSaveFile.Btn.ButtonText;
			}
			else
			{
				SaveGameName.Element_Label.text = "";
			}
		}
		// Ten rows per page. With 25 saves the last page is 24 / 10 = 2, giving pages 0 to 2. With
		// no saves, (-1) / 10 truncates to 0.
		int num = 10;
		int num2 = (PLSaveGameIO.Instance.SaveGamesBasic.Count - 1) / num;
		// Going past the last page wraps to 0, and going below 0 wraps to the last page. The rows
		// are cleared either way so the new page is rebuilt.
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
		// Y position of the first row; each placed row moves the next one down by 55.
		float num3 = 225f;
		int num4 = 0;
		foreach (SaveGameDataBasic saveGameDataBasic in PLSaveGameIO.Instance.SaveGamesBasic)
		{
			if (num4 >= Page * num && num4 < (Page + 1) * num)
			{
				string lastPartFileName = GetLastPartFileName((string)saveGameDataBasic.FileName);
				PLInGameLoadMenu.SaveFileDisplay uiElement = GetElementForFileName((string)saveGameDataBasic.FileName);
				// A new row is only created and registered here. It gets its colours and position
				// on a later Draw, once its UI element exists.
				if (uiElement == null)
				{
					uiElement = new PLInGameLoadMenu.SaveFileDisplay();
					uiElement.Btn = new DBM_Button(new Rect(0f, 0f, 550f, 50f), Color.white, lastPartFileName, delegate
					{
						// The closure captures this row, so clicking its button selects exactly
						// this entry.
						this.ClickListElement(uiElement);
					}, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
					uiElement.Timestamp = new DBM_Text(new Rect(0f, 0f, 520f, 50f), Color.black, saveGameDataBasic.SavedDateTime.ToString(), 17, TextAnchor.MiddleRight, false);
					uiElement.Filename = (string)saveGameDataBasic.FileName;
					DisplayedSaveFiles.Add(uiElement);
					PLUIDynamicBasicMenu.Instance.AddCommand(uiElement.Btn);
					PLUIDynamicBasicMenu.Instance.AddCommand(uiElement.Timestamp);
				}
				else
				{
					if (uiElement.Btn.element != null)
					{
						if (uiElement == SelectedSaveFile)
						{
							// The selected row's button and timestamp use ClassColors[0]; every
							// other row is drawn black.
							uiElement.Btn.Label.color = PLGlobal.Instance.ClassColors[0];
						}
						else
						{
							uiElement.Btn.Label.color = Color.black;
						}
						uiElement.Btn.Label.alignment = TextAnchor.MiddleLeft;
						// Narrows the button label and moves it left, leaving the right part of
						// the row for the right-aligned timestamp.
						uiElement.Btn.Label.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 275f);
						uiElement.Btn.Label.transform.localPosition = new Vector3(-115f, 0f, 0f);
						uiElement.Btn.element.Root.transform.localPosition = new Vector2(0f, num3);
					}
					if (uiElement.Timestamp.element != null)
					{
						if (uiElement == SelectedSaveFile)
						{
							uiElement.Timestamp.Element_Label.color = PLGlobal.Instance.ClassColors[0];
						}
						else
						{
							uiElement.Timestamp.Element_Label.color = Color.black;
						}
						// The timestamp sits at the same position as its button, so it must not
						// catch the clicks meant for the button.
						uiElement.Timestamp.Element_Label.raycastTarget = false;
						uiElement.Timestamp.element.Root.transform.localPosition = new Vector2(0f, num3);
					}
					// Only rows that already exist take up a slot, so a row created this frame
					// does not push the rows below it down.
					num3 -= 55f;
				}
			}
			num4++;
		}
	}

	private List<PLInGameLoadMenu.SaveFileDisplay> DisplayedSaveFiles = new List<PLInGameLoadMenu.SaveFileDisplay>();

	private int Page;

	private DBM_Text SaveGameName;

	private PLInGameLoadMenu.SaveFileDisplay SelectedSaveFile;

	/// <summary>
	/// One row of the list. Filename is the full path from the save data and serves as the lookup
	/// key for the row.
	/// </summary>
	private class SaveFileDisplay
	{
		public DBM_Button Btn;

		public DBM_Text Timestamp;

		public string Filename;
	}
}
