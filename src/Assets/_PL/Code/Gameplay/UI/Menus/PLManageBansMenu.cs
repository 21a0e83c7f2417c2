/*
 * Shows the Steam user IDs in the options' BlockedSteamUserIDs list as a paged list of "Unban"
 * buttons, seven per page. OnEnter builds the static frame, header, Cancel and page buttons. Draw
 * runs each frame: it creates any missing button for the current page, and on later frames
 * positions it and refreshes its name label. Paging and unbanning both go through
 * ClearDisplayedBannedPlayers, which throws away the page's buttons so the next Draw rebuilds them
 * from the current list and Page.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class PLManageBansMenu : PLMenu
{
	/// <summary>
	/// Buttons built for the current page, found again by GetElementForSteamID through the ID
	/// string stored in CommandID.
	/// </summary>
	private List<DBM_Button> DisplayedBannedPlayerButtons = new List<DBM_Button>();

	/// <summary>
	/// Zero-based page index. Only Start resets it, so reopening the menu shows the page that was
	/// open last.
	/// </summary>
	private int Page;

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		// Fractions of the screen size that PLMenu.Draw clamps between the min and max sizes.
		borderWidth = 0.4f;
		borderHeight = 0.4f;
		borderMinWidth = 600f;
		borderMinHeight = 400f;
		MenuTitle = "Manage Steam Bans";
		Page = 0;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// The list buttons are removed and destroyed before ClearCommands runs. Clearing
		// DisplayedBannedPlayerButtons here makes the next Draw create fresh buttons for the page.
		ClearDisplayedBannedPlayers();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(600f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 335f), new Vector2(600f, 135f)), new Color(0.25f, 0.25f, 0.25f), PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 335f), new Vector2(600f, 135f)), Color.white, PLLocalize.Localize("Manage Steam Bans"), 36, TextAnchor.MiddleCenter, false));
		DBM_Button dBM_Button = new DBM_Button(new Rect(-170f, -350f, 240f, 80f), Color.white, PLLocalize.Localize("Cancel"), ClickCancel, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(dBM_Button);
		// The page buttons sit to the right of Cancel; Cancel spans x -290 to -50 if Rect x is its
		// centre.
		DBM_Button dBM_Button2 = new DBM_Button(new Rect(240f, -350f, 80f, 80f), Color.white, ">", ClickNext, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(dBM_Button2);
		DBM_Button dBM_Button3 = new DBM_Button(new Rect(140f, -350f, 80f, 80f), Color.white, "<", ClickPrev, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(dBM_Button3);
	}

	private void ClickCancel()
	{
		MainMenu.CloseActiveMenu();
	}

	private void ClickNext()
	{
		// Moves forward only if the next page would have at least one ID. With 7 IDs, (0+1)*7 < 7
		// is false, so the page stays at 0. With 8 IDs it moves to page 1, which shows index 7
		// alone.
		if ((Page + 1) * 7 < PLXMLOptionsIO.Instance.CurrentOptions.BlockedSteamUserIDs.Count)
		{
			Page++;
		}
		// Rebuilds even when the page did not change, which also refreshes the shown entries.
		ClearDisplayedBannedPlayers();
	}

	private void ClickPrev()
	{
		if (Page > 0)
		{
			Page--;
		}
		ClearDisplayedBannedPlayers();
	}

	private void ClearDisplayedBannedPlayers()
	{
		foreach (DBM_Button displayedBannedPlayerButton in DisplayedBannedPlayerButtons)
		{
			// Entries whose UI element or root object does not exist yet are skipped. They are
			// still dropped from the list by the Clear below.
			if (displayedBannedPlayerButton == null || displayedBannedPlayerButton.element == null || !(displayedBannedPlayerButton.element.Root != null))
			{
				continue;
			}
			PLUIDynamicBasicMenu.Instance.RemoveCommand(displayedBannedPlayerButton);
			Object.Destroy(displayedBannedPlayerButton.element.Root);
		}
		DisplayedBannedPlayerButtons.Clear();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		int count = PLXMLOptionsIO.Instance.CurrentOptions.BlockedSteamUserIDs.Count;
		int num = 7;
		// num2 is the y of the next row: 220 for the first row on the page, then 70 lower for each
		// row (150, 80, …).
		_ = (count - 1) / num;
		float num2 = 220f;
		int num3 = 0;
		foreach (ulong blockedSteamUserID in PLXMLOptionsIO.Instance.CurrentOptions.BlockedSteamUserIDs)
		{
			// Only list indices Page*7 through Page*7+6 are drawn; for Page 1 that is indices
			// 7–13.
			if (num3 < Page * num || num3 >= (Page + 1) * num)
			{
				num3++;
				continue;
			}
			DBM_Button elementForSteamID = GetElementForSteamID(blockedSteamUserID);
			if (elementForSteamID == null)
			{
				// On the first frame a button is only created, with a placeholder label at rect
				// origin. Positioning and the real label happen in the else branch on a later
				// Draw, once it is found by ID.
				elementForSteamID = new DBM_Button(new Rect(0f, 0f, 550f, 60f), Color.white, PLLocalize.Localize("Unban Unknown"), delegate
				{
					ClickListElement(blockedSteamUserID);
				}, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
				elementForSteamID.CommandID = blockedSteamUserID.ToString();
				if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
				{
					// Asks Steam for the persona name only, so GetFriendPersonaName below can
					// return it once the request has been answered.
					SteamFriends.RequestUserInformation(new CSteamID(blockedSteamUserID), bRequireNameOnly: true);
				}
				DisplayedBannedPlayerButtons.Add(elementForSteamID);
				PLUIDynamicBasicMenu.Instance.AddCommand(elementForSteamID);
			}
			else
			{
				if (elementForSteamID.element != null)
				{
					elementForSteamID.element.Root.transform.localPosition = new Vector2(0f, num2);
					if (elementForSteamID.Label != null)
					{
						string text = blockedSteamUserID.ToString();
						if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
						{
							// Without Steam the label keeps the numeric ID text.
							text = SteamFriends.GetFriendPersonaName(new CSteamID(blockedSteamUserID));
						}
						elementForSteamID.Label.text = PLLocalize.Localize("Unban ") + text;
					}
				}
				num2 -= 70f;
			}
			num3++;
		}
	}

	public void ClickListElement(ulong steamID)
	{
		// Removes the ID from the in-memory options, then rebuilds the page so later entries shift
		// up.
		PLXMLOptionsIO.Instance.CurrentOptions.BlockedSteamUserIDs.Remove(steamID);
		ClearDisplayedBannedPlayers();
	}

	public DBM_Button GetElementForSteamID(ulong id)
	{
		// Buttons are matched by the decimal ID string stored in CommandID when the button was
		// created.
		string b = id.ToString();
		foreach (DBM_Button displayedBannedPlayerButton in DisplayedBannedPlayerButtons)
		{
			if (displayedBannedPlayerButton != null && displayedBannedPlayerButton.CommandID == b)
			{
				return displayedBannedPlayerButton;
			}
		}
		return null;
	}
}
