/*
 * Shows one crew slot in the overview. A filled slot shows the player's name, class title and
 * class-coloured background; an empty slot shows a "Role Available" placeholder. Update redraws
 * only when the player, class, health or talking state change, when a second has passed, or when
 * the server's per-class cache changes. Up to four buttons are labelled from a list built by
 * UpdateButtons. OnButtonPress then acts on the label text, so the strings in
 * GetStringFromButtonType must match the ones it compares. Actions are sent as Photon RPCs to the
 * master client, open the Steam overlay or open local menus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLOverviewPlayerInfoDisplay : MonoBehaviour
{
	private enum EPlayerButtonType
	{
		E_VIEW_TALENTS,
		E_VIEW_ITEMS,
		E_ADD_BOT_PILOT,
		E_ADD_BOT_SCI,
		E_ADD_BOT_WEAP,
		E_ADD_BOT_ENG,
		E_ADD_FRIEND,
		E_REMOVE_BOT,
		E_KICK,
		E_MUTE
	}

	/// <summary>
	/// Rebuilt on each refresh; its order decides which button slot shows which action.
	/// </summary>
	private List<EPlayerButtonType> ButtonsActiveTypes = new List<EPlayerButtonType>();

	/// <summary>
	/// Starts at -1, the same value used for an empty slot, so an empty slot's class label is left
	/// untouched until a class change.
	/// </summary>
	private int cached_DisplayedPlayerClass = -1;

	public Text PlayerName;

	public Text ClassName;

	public Image BG;

	/// <summary>
	/// Only the first four entries are used.
	/// </summary>
	public PLTabMenuPlayerInfoButton[] Buttons;

	public PLPlayer MyPlayer;

	public int ClassID;

	private float LastButtonPressProcessTime;

	private PLPlayer cached_DisplayedPlayer;

	private float cached_LastUpdatedPlayerInfoTime;

	private float cached_DisplayedPlayerHealth;

	private bool cached_DisplayedPlayerIsTalking;

	private void Update()
	{
		int num = ((MyPlayer != null) ? MyPlayer.GetClassID() : (-1));
		float num2 = ((MyPlayer != null && MyPlayer.GetPawn() != null) ? ((float)MyPlayer.GetPawn().Health) : 0f);
		bool flag = MyPlayer != null && MyPlayer.TS_IsTalking;
		// Zeroing the timestamp makes the one-second check below pass, which forces a full redraw.
		if (PLServer.Instance != null && PLServer.Instance.LocalCachedPlayerByClass_LastChangedTime > cached_LastUpdatedPlayerInfoTime)
		{
			cached_LastUpdatedPlayerInfoTime = 0f;
		}
		// Health and talking state are not drawn here; they only trigger a redraw when they
		// change.
		if (MyPlayer == cached_DisplayedPlayer && cached_DisplayedPlayerClass == num && !(Time.unscaledTime - cached_LastUpdatedPlayerInfoTime > 1f) && cached_DisplayedPlayerHealth == num2 && cached_DisplayedPlayerIsTalking == flag)
		{
			return;
		}
		cached_DisplayedPlayer = MyPlayer;
		cached_LastUpdatedPlayerInfoTime = Time.unscaledTime;
		cached_DisplayedPlayerHealth = num2;
		cached_DisplayedPlayerIsTalking = flag;
		if (MyPlayer == null)
		{
			PLGlobal.SafeLabelSetText(PlayerName, PLLocalize.Localize("Role Available"));
			if (cached_DisplayedPlayerClass != num)
			{
				PLGlobal.SafeLabelSetText(ClassName, "");
				cached_DisplayedPlayerClass = num;
			}
			BG.color = Color.gray * 0.1f;
		}
		else
		{
			PlayerName.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(MyPlayer.GetPlayerName(true));
			if (cached_DisplayedPlayerClass != num)
			{
				// Class IDs 0 to 4 map to role titles, and any other ID gives a blank title.
				switch (num)
				{
				default:
					PLGlobal.SafeLabelSetText(ClassName, "");
					break;
				case 0:
					PLGlobal.SafeLabelSetText(ClassName, PLLocalize.Localize("THE CAPTAIN"));
					break;
				case 1:
					PLGlobal.SafeLabelSetText(ClassName, PLLocalize.Localize("THE PILOT"));
					break;
				case 2:
					PLGlobal.SafeLabelSetText(ClassName, PLLocalize.Localize("THE SCIENTIST"));
					break;
				case 3:
					PLGlobal.SafeLabelSetText(ClassName, PLLocalize.Localize("THE WEAPONS SPECIALIST"));
					break;
				case 4:
					PLGlobal.SafeLabelSetText(ClassName, PLLocalize.Localize("THE ENGINEER"));
					break;
				}
				cached_DisplayedPlayerClass = num;
			}
			Color color = Color.white;
			// ClassColors is indexed by class ID; -1, meaning no class, gets gray.
			if (MyPlayer.GetClassID() != -1)
			{
				color = PLGlobal.Instance.ClassColors[MyPlayer.GetClassID()];
			}
			else
			{
				color = Color.gray;
			}
			// Unity's Color times a float scales alpha too, so the background is half as bright
			// and half as opaque.
			BG.color = color * 0.5f;
			ClassName.color = color;
		}
		// Buttons are refreshed only on a redraw, which is why Mute and Unmute zero the timestamp.
		UpdateButtons();
	}

	/// <summary>
	/// Callback after confirmation; class 1 is the pilot, the same number used for the pilot bot in
	/// UpdateButtons.
	/// </summary>
	public void OnConfirmPiBot()
	{
		PLServer.Instance.photonView.RPC("ServerAddCrewBotPlayer", PhotonTargets.MasterClient, 1);
	}

	public void OnButtonPress(PLTabMenuPlayerInfoButton inButton)
	{
		// Ignores presses within 0.1 s of the last one. The timestamp is stored before the menu
		// check, so blocked presses also restart the interval.
		if (Time.unscaledTime - LastButtonPressProcessTime < 0.1f)
		{
			return;
		}
		LastButtonPressProcessTime = Time.unscaledTime;
		if (PLNetworkManager.IsActiveMenuOpen() || !PLTabMenu.Instance.TabMenuActive)
		{
			return;
		}
		// In an empty slot only the add-bot labels apply, and each sends the class number that
		// UpdateButtons found missing.
		if (MyPlayer == null)
		{
			if (inButton.m_Label.text == "Add PiBot")
			{
				bool flag = false;
				// When PLAbyssShipInfo.Instance exists, adding a pilot bot first asks for
				// confirmation; otherwise the request is sent at once.
				if (PLAbyssShipInfo.Instance != null)
				{
					flag = true;
					PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLConfirmActionMenu("It is recommended to have a player controlled Pilot for this campaign. PiBot is only capable of basic combat and cannot navigate the area or go to objectives", OnConfirmPiBot));
				}
				if (!flag)
				{
					PLServer.Instance.photonView.RPC("ServerAddCrewBotPlayer", PhotonTargets.MasterClient, 1);
				}
			}
			if (inButton.m_Label.text == "Add SciBot")
			{
				PLServer.Instance.photonView.RPC("ServerAddCrewBotPlayer", PhotonTargets.MasterClient, 2);
			}
			if (inButton.m_Label.text == "Add WeapBot")
			{
				PLServer.Instance.photonView.RPC("ServerAddCrewBotPlayer", PhotonTargets.MasterClient, 3);
			}
			if (inButton.m_Label.text == "Add EngBot")
			{
				PLServer.Instance.photonView.RPC("ServerAddCrewBotPlayer", PhotonTargets.MasterClient, 4);
			}
			return;
		}
		if (inButton.m_Label.text == "Remove Bot")
		{
			PLServer.Instance.photonView.RPC("ServerRemoveCrewBotPlayer", PhotonTargets.MasterClient, MyPlayer.GetPlayerID());
		}
		if (inButton.m_Label.text == "Kick")
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLKickPlayerMenu(MyPlayer));
		}
		// The Steam overlay needs a non-nil ID: "friendadd" opens the add-friend dialog and
		// "steamid" opens the profile.
		if (MyPlayer.GetPhotonPlayer() != null && MyPlayer.GetPhotonPlayer().SteamID != Steamworks.CSteamID.Nil)
		{
			if (inButton.m_Label.text == "Add Friend")
			{
				Steamworks.SteamFriends.ActivateGameOverlayToUser("friendadd", MyPlayer.GetPhotonPlayer().SteamID);
			}
			else if (inButton.m_Label.text == "View Profile")
			{
				Steamworks.SteamFriends.ActivateGameOverlayToUser("steamid", MyPlayer.GetPhotonPlayer().SteamID);
			}
		}
		if (inButton.m_Label.text == "Mute")
		{
			MyPlayer.TS_IsMuted = true;
			// Forces a redraw on the next frame so the button label switches to Unmute.
			cached_LastUpdatedPlayerInfoTime = 0f;
		}
		if (inButton.m_Label.text == "Unmute")
		{
			MyPlayer.TS_IsMuted = false;
			cached_LastUpdatedPlayerInfoTime = 0f;
		}
	}

	/// <summary>
	/// For an empty slot, only a local captain (class 0) gets add-bot entries, one for each class
	/// with no cached friendly player. For example, if the pilot and engineer are present, SciBot
	/// and WeapBot fill the first two slots and the rest are hidden.
	/// </summary>
	private void UpdateButtons()
	{
		ButtonsActiveTypes.Clear();
		if (MyPlayer == null)
		{
			if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				if (PLServer.Instance.GetCachedFriendlyPlayerOfClass(1) == null)
				{
					ButtonsActiveTypes.Add(EPlayerButtonType.E_ADD_BOT_PILOT);
				}
				if (PLServer.Instance.GetCachedFriendlyPlayerOfClass(2) == null)
				{
					ButtonsActiveTypes.Add(EPlayerButtonType.E_ADD_BOT_SCI);
				}
				if (PLServer.Instance.GetCachedFriendlyPlayerOfClass(3) == null)
				{
					ButtonsActiveTypes.Add(EPlayerButtonType.E_ADD_BOT_WEAP);
				}
				if (PLServer.Instance.GetCachedFriendlyPlayerOfClass(4) == null)
				{
					ButtonsActiveTypes.Add(EPlayerButtonType.E_ADD_BOT_ENG);
				}
			}
		}
		else
		{
			if (MyPlayer.IsBot && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
			{
				ButtonsActiveTypes.Add(EPlayerButtonType.E_REMOVE_BOT);
			}
			if (SteamManager.Initialized && MyPlayer.SteamIDIsVisible && MyPlayer.GetPhotonPlayer() != null && MyPlayer.GetPhotonPlayer().SteamID != Steamworks.CSteamID.Nil)
			{
				ButtonsActiveTypes.Add(EPlayerButtonType.E_ADD_FRIEND);
			}
			// Mute is offered only for other players who have a voice client ID, and only once
			// voice chat has fully started.
			if (PLNetworkManager.Instance.LocalPlayer != MyPlayer && MyPlayer.TS_ValidClientID && PLVoiceChatManager.Instance.GetIsFullyStarted())
			{
				ButtonsActiveTypes.Add(EPlayerButtonType.E_MUTE);
			}
			// Kick requires a local captain and a human target who is neither a captain nor the
			// master client.
			if (!MyPlayer.IsBot && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && MyPlayer.GetPhotonPlayer() != null && MyPlayer.GetClassID() != 0 && !MyPlayer.GetPhotonPlayer().isMasterClient)
			{
				ButtonsActiveTypes.Add(EPlayerButtonType.E_KICK);
			}
		}
		// Each branch adds at most four types, and remove-bot and kick exclude each other, so
		// every active type fits in the four slots.
		for (int i = 0; i < 4; i++)
		{
			if (!(i < Buttons.Length))
			{
				continue;
			}
			// Gives each button a reference back to this display so presses reach OnButtonPress.
			Buttons[i].MyPID = this;
			if (i < ButtonsActiveTypes.Count)
			{
				if (Buttons[i].m_Label != null && !Buttons[i].m_Label.gameObject.activeSelf)
				{
					Buttons[i].m_Label.gameObject.SetActive(true);
				}
				Buttons[i].m_Label.text = GetStringFromButtonType(ButtonsActiveTypes[i]);
			}
			else if (Buttons[i].m_Label != null && Buttons[i].m_Label.gameObject.activeSelf)
			{
				Buttons[i].m_Label.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// OnButtonPress compares against these exact strings. The add-friend entry becomes "View
	/// Profile" for friends and ignored friends. It becomes "-" when Steam is not ready, the ID is
	/// nil or the player is local, and "-" matches no action.
	/// </summary>
	private string GetStringFromButtonType(EPlayerButtonType inType)
	{
		return inType switch
		{
			EPlayerButtonType.E_ADD_BOT_PILOT => "Add PiBot", 
			EPlayerButtonType.E_ADD_BOT_SCI => "Add SciBot", 
			EPlayerButtonType.E_ADD_BOT_WEAP => "Add WeapBot", 
			EPlayerButtonType.E_ADD_BOT_ENG => "Add EngBot", 
			EPlayerButtonType.E_REMOVE_BOT => "Remove Bot", 
			EPlayerButtonType.E_VIEW_TALENTS => "Talents", 
			EPlayerButtonType.E_VIEW_ITEMS => "Items", 
			EPlayerButtonType.E_KICK => "Kick", 
			EPlayerButtonType.E_MUTE => (!(MyPlayer != null) || !MyPlayer.TS_IsMuted) ? "Mute" : "Unmute", 
			EPlayerButtonType.E_ADD_FRIEND => (SteamManager.Initialized && MyPlayer.GetPhotonPlayer() != null && MyPlayer.GetPhotonPlayer().SteamID != Steamworks.CSteamID.Nil && !(MyPlayer == PLNetworkManager.Instance.LocalPlayer)) ? ((Steamworks.SteamFriends.GetFriendRelationship(MyPlayer.GetPhotonPlayer().SteamID) != Steamworks.EFriendRelationship.k_EFriendRelationshipFriend && Steamworks.SteamFriends.GetFriendRelationship(MyPlayer.GetPhotonPlayer().SteamID) != Steamworks.EFriendRelationship.k_EFriendRelationshipIgnoredFriend) ? "Add Friend" : "View Profile") : "-", 
			_ => "", 
		};
	}
}
