/*
 * Keeps a newly joined player in sync with the session and holds the client handlers that receive
 * that data. A per-player coroutine sends each rival ship record once, then every four seconds
 * sends only the fields that changed. Verification RPCs admit a player on a matching private game
 * hash, an open game, or, on Steam-backed rooms, Steam friendship; the first verification of a
 * player leads to ServerOnClientVerified pushing galaxy settings, seed, course goals and voice
 * chat credentials. Other handlers replay late-join state for ships, pawns and captain orders, and
 * rebuild the galaxy from save data. A long-running coroutine recomputes sector neighbor lists in
 * per-frame batches whenever warp range, seed or sector count changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Rival IDs are local to this coroutine and are numbered from 0 in AllPSIs order, so one rival
	/// can carry different IDs for different players; the client matches later updates only by
	/// these IDs.
	/// </summary>
	private IEnumerator UpdatePSIDataForFBRivals(PhotonPlayer connected)
	{
		// ClearRivalData empties the client list and AddRivalData appends to it, so clearing first
		// keeps a repeated snapshot from stacking duplicate records on the client.
		photonView.RPC("ClearRivalData", connected);
		yield return new WaitForEndOfFrame();
		// RivalIDMap ties each rival object to the ID sent for it. LastSentData holds a separate
		// copy of the four changeable fields as last sent, so later passes compare against what
		// the client holds.
		Dictionary<PLPersistantShipInfo_FBRival, int> RivalIDMap = new Dictionary<PLPersistantShipInfo_FBRival, int>();
		Dictionary<int, PLPersistantShipInfo_FBRival> RivalIDMap_LastSentData = new Dictionary<int, PLPersistantShipInfo_FBRival>();
		int currentRivalIDCounter = 0;
		foreach (PLPersistantShipInfo item in AllPSIs)
		{
			PLPersistantShipInfo_FBRival pLPersistantShipInfo_FBRival = item as PLPersistantShipInfo_FBRival;
			if (pLPersistantShipInfo_FBRival != null)
			{
				// Post-increment hands out 0 to the first rival, 1 to the second, and so on.
				int nextId = currentRivalIDCounter++;
				int rivalId = nextId;
				photonView.RPC("AddRivalData", connected, rivalId, pLPersistantShipInfo_FBRival.ShipName, pLPersistantShipInfo_FBRival.CurrentQuipStringToDisplay, pLPersistantShipInfo_FBRival.BiscuitsSold, pLPersistantShipInfo_FBRival.IsShipDestroyed, pLPersistantShipInfo_FBRival.WonFBContest);
				RivalIDMap.Add(pLPersistantShipInfo_FBRival, rivalId);
				// A fresh copy is stored rather than the live object; comparing the live object
				// with itself would never show a change, and no updates would go out.
				PLPersistantShipInfo_FBRival sentData = new PLPersistantShipInfo_FBRival();
				sentData.CurrentQuipStringToDisplay = pLPersistantShipInfo_FBRival.CurrentQuipStringToDisplay;
				sentData.BiscuitsSold = pLPersistantShipInfo_FBRival.BiscuitsSold;
				sentData.IsShipDestroyed = pLPersistantShipInfo_FBRival.IsShipDestroyed;
				sentData.WonFBContest = pLPersistantShipInfo_FBRival.WonFBContest;
				RivalIDMap_LastSentData.Add(rivalId, sentData);
			}
		}
		// Each pass first registers rivals that appeared after the snapshot, then sends one RPC
		// for each field that differs from the recorded copy.
		while (Application.isPlaying)
		{
			foreach (PLPersistantShipInfo item2 in AllPSIs)
			{
				PLPersistantShipInfo_FBRival currentRival = item2 as PLPersistantShipInfo_FBRival;
				if (currentRival == null)
				{
					continue;
				}
				// A rival added to AllPSIs later gets the next free ID and a full AddRivalData,
				// with the same bookkeeping as the first pass.
				if (!RivalIDMap.ContainsKey(currentRival))
				{
					int nextId = currentRivalIDCounter++;
					int rivalId = nextId;
					photonView.RPC("AddRivalData", connected, rivalId, currentRival.ShipName, currentRival.CurrentQuipStringToDisplay, currentRival.BiscuitsSold, currentRival.IsShipDestroyed, currentRival.WonFBContest);
					RivalIDMap.Add(currentRival, rivalId);
					PLPersistantShipInfo_FBRival newSentData = new PLPersistantShipInfo_FBRival();
					newSentData.CurrentQuipStringToDisplay = currentRival.CurrentQuipStringToDisplay;
					newSentData.BiscuitsSold = currentRival.BiscuitsSold;
					newSentData.IsShipDestroyed = currentRival.IsShipDestroyed;
					newSentData.WonFBContest = currentRival.WonFBContest;
					RivalIDMap_LastSentData.Add(rivalId, newSentData);
				}
				if (RivalIDMap.ContainsKey(currentRival))
				{
					int rivalId = RivalIDMap[currentRival];
					// When no copy exists, the current values become the baseline, so nothing is
					// resent for that rival on this pass.
					PLPersistantShipInfo_FBRival lastSent = null;
					if (RivalIDMap_LastSentData.ContainsKey(rivalId))
					{
						lastSent = RivalIDMap_LastSentData[rivalId];
					}
					else
					{
						lastSent = new PLPersistantShipInfo_FBRival();
						lastSent.CurrentQuipStringToDisplay = currentRival.CurrentQuipStringToDisplay;
						lastSent.BiscuitsSold = currentRival.BiscuitsSold;
						lastSent.IsShipDestroyed = currentRival.IsShipDestroyed;
						lastSent.WonFBContest = currentRival.WonFBContest;
						RivalIDMap_LastSentData.Add(rivalId, lastSent);
					}
					// Each field is checked and sent on its own. For example, if BiscuitsSold went
					// from 5 to 8 and nothing else changed, only UpdateRivalData_BiscuitsSold with
					// 8 goes out. The copy is updated first so the next pass does not repeat it.
					if (currentRival.CurrentQuipStringToDisplay != lastSent.CurrentQuipStringToDisplay)
					{
						lastSent.CurrentQuipStringToDisplay = currentRival.CurrentQuipStringToDisplay;
						photonView.RPC("UpdateRivalData_Quip", connected, rivalId, currentRival.CurrentQuipStringToDisplay);
					}
					if (currentRival.BiscuitsSold != lastSent.BiscuitsSold)
					{
						lastSent.BiscuitsSold = currentRival.BiscuitsSold;
						photonView.RPC("UpdateRivalData_BiscuitsSold", connected, rivalId, currentRival.BiscuitsSold);
					}
					if (currentRival.IsShipDestroyed != lastSent.IsShipDestroyed)
					{
						lastSent.IsShipDestroyed = currentRival.IsShipDestroyed;
						photonView.RPC("UpdateRivalData_IsShipDestroyed", connected, rivalId, currentRival.IsShipDestroyed);
					}
					if (currentRival.WonFBContest != lastSent.WonFBContest)
					{
						lastSent.WonFBContest = currentRival.WonFBContest;
						photonView.RPC("UpdateRivalData_WonFBContest", connected, rivalId, currentRival.WonFBContest);
					}
				}
			}
			// ShipName is sent only in AddRivalData; later name changes never reach the client.
			yield return new WaitForSeconds(4f);
		}
	}

	[PunRPC]
	public void ClearRivalData()
	{
		Client_VirtualPSIList.Clear();
	}

	/// <summary>
	/// Stores the RivalID so the UpdateRivalData handlers can find this record by ID.
	/// </summary>
	[PunRPC]
	public void AddRivalData(int rivalId, string rivalShipName, string rivalQuip, int biscuitsSold, bool isDestroyed, bool wonFBContest)
	{
		PLPersistantShipInfo_FBRival pLPersistantShipInfo_FBRival = new PLPersistantShipInfo_FBRival();
		pLPersistantShipInfo_FBRival.ShipName = rivalShipName;
		pLPersistantShipInfo_FBRival.CurrentQuipStringToDisplay = rivalQuip;
		pLPersistantShipInfo_FBRival.BiscuitsSold = biscuitsSold;
		pLPersistantShipInfo_FBRival.IsShipDestroyed = isDestroyed;
		pLPersistantShipInfo_FBRival.RivalID = rivalId;
		pLPersistantShipInfo_FBRival.WonFBContest = wonFBContest;
		Client_VirtualPSIList.Add(pLPersistantShipInfo_FBRival);
	}

	/// <summary>
	/// Linear search that updates only the first non-null record with the ID; an unknown ID changes
	/// nothing.
	/// </summary>
	[PunRPC]
	public void UpdateRivalData_BiscuitsSold(int rivalId, int biscuitsSold)
	{
		foreach (PLPersistantShipInfo_FBRival client_VirtualPSI in Client_VirtualPSIList)
		{
			if (client_VirtualPSI != null && client_VirtualPSI.RivalID == rivalId)
			{
				client_VirtualPSI.BiscuitsSold = biscuitsSold;
				break;
			}
		}
	}

	[PunRPC]
	public void UpdateRivalData_IsShipDestroyed(int rivalId, bool isShipDestroyed)
	{
		foreach (PLPersistantShipInfo_FBRival client_VirtualPSI in Client_VirtualPSIList)
		{
			if (client_VirtualPSI != null && client_VirtualPSI.RivalID == rivalId)
			{
				client_VirtualPSI.IsShipDestroyed = isShipDestroyed;
				break;
			}
		}
	}

	[PunRPC]
	public void UpdateRivalData_WonFBContest(int rivalId, bool wonContest)
	{
		foreach (PLPersistantShipInfo_FBRival client_VirtualPSI in Client_VirtualPSIList)
		{
			if (client_VirtualPSI != null && client_VirtualPSI.RivalID == rivalId)
			{
				client_VirtualPSI.WonFBContest = wonContest;
				break;
			}
		}
	}

	[PunRPC]
	public void UpdateRivalData_Quip(int rivalId, string quip)
	{
		foreach (PLPersistantShipInfo_FBRival client_VirtualPSI in Client_VirtualPSIList)
		{
			if (client_VirtualPSI != null && client_VirtualPSI.RivalID == rivalId)
			{
				client_VirtualPSI.CurrentQuipStringToDisplay = quip;
				break;
			}
		}
	}

	/// <summary>
	/// For ten rounds one second apart, tells the connected player about each other player who is
	/// verified, or about every player when the game is not private. idsSent keeps an ID from being
	/// sent twice, while players who appear during the window are picked up in later rounds.
	/// </summary>
	private IEnumerator SafeSendVerify(PhotonPlayer connected)
	{
		int loops = 0;
		List<int> idsSent = new List<int>();
		while (loops < 10)
		{
			yield return new WaitForSeconds(1f);
			foreach (PLPlayer allPlayer in AllPlayers)
			{
				// Skips entries with no Photon player, an ID still at -1, or an ID already sent.
				if (!(allPlayer != null) || !(allPlayer.GetPhotonPlayer() != null) || allPlayer.GetPlayerID() == -1 || idsSent.Contains(allPlayer.GetPlayerID()))
				{
					continue;
				}
				if (allPlayer.GetPhotonPlayer().Verified || !PLNetworkManager.Instance.IsPrivateGame)
				{
					idsSent.Add(allPlayer.GetPlayerID());
					photonView.RpcSecure("VerifyClient", connected, true, allPlayer.GetPhotonPlayer());
				}
			}
			int previousLoops = loops;
			loops = previousLoops + 1;
		}
	}

	/// <summary>
	/// Accepts when pass equals PrivateGameHash or the game is not private. flag marks a first-time
	/// verification: that triggers the full ServerOnClientVerified, while a repeat request only
	/// resends the voice chat credentials. Both paths broadcast VerifyClient to the other peers.
	/// </summary>
	[PunRPC]
	public void AttemptGetVerified(string pass, int hashReturned, PhotonMessageInfo pmi)
	{
		if (pmi.sender == null)
		{
			return;
		}
		if (pass == PLNetworkManager.Instance.PrivateGameHash || !PLNetworkManager.Instance.IsPrivateGame)
		{
			bool flag = false;
			if (!pmi.sender.Verified)
			{
				flag = true;
			}
			pmi.sender.Verified = true;
			photonView.RpcSecure("VerifyClient", PhotonTargets.Others, true, pmi.sender);
			if (flag)
			{
				ServerOnClientVerified(pmi.sender);
			}
			else
			{
				photonView.RPC("ClientRecieveVoiceChatPassword", pmi.sender, VoiceChatChannelName.GetDecrypted(), VoiceChatPassword.GetDecrypted());
			}
		}
		else if (PhotonNetwork.room.customProperties.ContainsKey("SteamServerID"))
		{
			// On a mismatch in a room that carries a SteamServerID property, the decision is
			// deferred to the Steam friend check instead of disconnecting now.
			StartCoroutine(LateAttemptGetVerifiedOnPossibleSteamFriendOnSecuredServer(pmi.sender));
		}
		else
		{
			// Otherwise the sender's Steam auth session is ended, when Steam is set up and the ID
			// is known, before the connection is closed.
			if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup() && pmi.sender.SteamID != CSteamID.Nil)
			{
				SteamUser.EndAuthSession(pmi.sender.SteamID);
			}
			PhotonNetwork.CloseConnection(pmi.sender);
		}
	}

	/// <summary>
	/// Waits one second, then polls every half second up to 30 times, about 16 seconds in all, for
	/// a Steam ID. The player is accepted only if the local Steam user lists them as a friend; a
	/// missing ID or a non-friend is disconnected.
	/// </summary>
	private IEnumerator LateAttemptGetVerifiedOnPossibleSteamFriendOnSecuredServer(PhotonPlayer player)
	{
		yield return new WaitForSeconds(1f);
		int loops = 0;
		while ((player == null || player.SteamID == CSteamID.Nil) && loops < 30)
		{
			yield return new WaitForSeconds(0.5f);
			loops++;
		}
		// A player already verified during the wait, or still null after it, is left alone.
		if (player != null && !player.Verified)
		{
			if (player.SteamID == CSteamID.Nil || SteamFriends.GetFriendRelationship(player.SteamID) != EFriendRelationship.k_EFriendRelationshipFriend)
			{
				if (player.SteamID != CSteamID.Nil)
				{
					SteamUser.EndAuthSession(player.SteamID);
				}
				PhotonNetwork.CloseConnection(player);
			}
			else
			{
				player.Verified = true;
				photonView.RpcSecure("VerifyClient", PhotonTargets.Others, true, player);
				ServerOnClientVerified(player);
			}
		}
	}

	/// <summary>
	/// Sends the generation settings before the seed, so the client's SetGalaxySeed resets the
	/// galaxy after SetGalaxyGenData has replaced the settings. The seed is cast to int for the
	/// RPC.
	/// </summary>
	public void ServerOnClientVerified(PhotonPlayer client)
	{
		photonView.RPC("SetGalaxyGenData", client, PLGlobal.Instance.Galaxy.GenerationSettings.CreateDataString());
		photonView.RPC("SetGalaxySeed", client, (int)GalaxySeed);
		foreach (int shipCourseGoal in m_ShipCourseGoals)
		{
			photonView.RPC("AddCourseGoal", client, shipCourseGoal);
		}
		photonView.RPC("ClientRecieveVoiceChatPassword", client, VoiceChatChannelName.GetDecrypted(), VoiceChatPassword.GetDecrypted());
	}

	/// <summary>
	/// Only a master-client sender can mark a player verified; any other sender is ignored without
	/// a log.
	/// </summary>
	[PunRPC]
	public void VerifyClient(PhotonPlayer player, PhotonMessageInfo pmi)
	{
		if (pmi.sender != null && pmi.sender.isMasterClient && player != null)
		{
			if (player == PhotonNetwork.player)
			{
				Debug.Log("I'm verified!");
			}
			player.Verified = true;
		}
	}

	[PunRPC]
	public void SendPlayerLateInfo(int inPlayerID, PhotonMessageInfo pmi)
	{
		// Runs as a coroutine so the many sends below are spread across frames.
		StartCoroutine(LateSendPlayerLateInfo(inPlayerID, pmi));
	}

	private IEnumerator LateSendPlayerLateInfo(int inPlayerID, PhotonMessageInfo pmi)
	{
		// AllPlayers is copied because the loop yields midway, and changing the list during a
		// foreach would throw.
		List<PLPlayer> list = new List<PLPlayer>(AllPlayers);
		foreach (PLPlayer item in list)
		{
			// Acts only on the player whose ID matches, and never when the requester is the master
			// client.
			if (!(item != null) || item.GetPlayerID() != inPlayerID || !(pmi.sender != null) || pmi.sender.IsMasterClient)
			{
				continue;
			}
			item.SendLateInfoTo(pmi.sender);
			// Each yield of 0 waits one frame between sends.
			yield return 0;
			PLSpaceLevelObjective.SendPlayerLateInfo(pmi.sender);
			yield return 0;
			PLShipSpawner.SendPlayerLateInfo(pmi.sender);
			yield return 0;
			for (int i = 0; i < CustomCaptainOrders.Length; i++)
			{
				photonView.RPC("UpdateCustomCaptainOrder", pmi.sender, (byte)i, CustomCaptainOrders[i]);
				yield return 0;
			}
			// A player without a pawn skips only the status-effect replay; the other info above
			// has already been sent.
			if (!(item.GetPawn() != null))
			{
				continue;
			}
			foreach (PawnStatusEffect myStatusEffect in item.GetPawn().MyStatusEffects)
			{
				// The pawn is identified by its CombatTargetID, and the effect type travels as an
				// int.
				photonView.RPC("AddPawnStatusEffect_LateInfo", pmi.sender, item.GetPawn().CombatTargetID, (int)myStatusEffect.Type, myStatusEffect.StartTime, myStatusEffect.EndTime);
				yield return 0;
			}
		}
	}

	[PunRPC]
	public void AddPawnStatusEffect_LateInfo(int inPawnID, int inType, int inStartTime, int inEndTime)
	{
		Debug.Log("AddPawnStatusEffect_LateInfo     inPawnID:" + inPawnID + "    inType: " + (EPawnStatusEffectType)inType);
		StartCoroutine(SafeAddPawnStatusEffect_LateInfo(inPawnID, inType, inStartTime, inEndTime));
	}

	/// <summary>
	/// The pawn may not exist yet on this client, so the lookup is retried up to 10 times, one
	/// second apart; if it never appears, the effect is dropped silently. EndTime is set after
	/// construction.
	/// </summary>
	private IEnumerator SafeAddPawnStatusEffect_LateInfo(int inPawnID, int inType, int inStartTime, int inEndTime)
	{
		PLPawn pawn = GetPawnBaseWithID(inPawnID) as PLPawn;
		int loops = 0;
		while (pawn == null && loops < 10)
		{
			pawn = GetPawnBaseWithID(inPawnID) as PLPawn;
			yield return new WaitForSeconds(1f);
			loops++;
		}
		if (pawn != null)
		{
			PawnStatusEffect pawnStatusEffect = new PawnStatusEffect(inStartTime, (EPawnStatusEffectType)inType, 0f);
			pawnStatusEffect.EndTime = inEndTime;
			pawn.MyStatusEffects.Add(pawnStatusEffect);
		}
	}

	/// <summary>
	/// Closes the player's connection after one end-of-frame wait plus the given delay, ending
	/// their Steam auth session first when Steam is initialized and their ID is known.
	/// </summary>
	public IEnumerator ForceLeaveAfterSeconds(float seconds, PhotonPlayer player)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(seconds);
		if (SteamManager.Initialized && player.SteamID != CSteamID.Nil)
		{
			SteamUser.EndAuthSession(player.SteamID);
		}
		PhotonNetwork.CloseConnection(player);
	}

	[PunRPC]
	public void SendGameOver(bool backToMainMenu)
	{
		if (PLNetworkManager.Instance != null)
		{
			PLNetworkManager.Instance.GameOver(backToMainMenu);
		}
	}

	/// <summary>
	/// Sends the current state of one ship to the requester only; an unknown ID, or a ship that is
	/// not a PLShipInfo, sends nothing.
	/// </summary>
	[PunRPC]
	public void InitialClientShipSync(int inShipID, PhotonMessageInfo pmi)
	{
		PLShipInfo pLShipInfo = null;
		pLShipInfo = PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo;
		if (!(pLShipInfo != null))
		{
			return;
		}
		// The three startup switches, the warp prime and boot times, and crew control are sent
		// only for ships that have a switchboard.
		if (pLShipInfo.StartupSwitchBoard != null)
		{
			photonView.RPC("SetStartupSwitchStatus", pmi.sender, inShipID, 0, pLShipInfo.StartupSwitchBoard.GetStatus(0));
			photonView.RPC("SetStartupSwitchStatus", pmi.sender, inShipID, 1, pLShipInfo.StartupSwitchBoard.GetStatus(1));
			photonView.RPC("SetStartupSwitchStatus", pmi.sender, inShipID, 2, pLShipInfo.StartupSwitchBoard.GetStatus(2));
			photonView.RPC("SetLastStartWarpPrimeTime", pmi.sender, inShipID, pLShipInfo.LastStartWarpPrime);
			photonView.RPC("SetLastStartBootTime", pmi.sender, inShipID, pLShipInfo.LastStartBootTime);
			photonView.RPC("SetCrewControlStatus", pmi.sender, inShipID, pLShipInfo.CrewControlEnabled);
		}
		PLSlot cargoSlot = pLShipInfo.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
		if (cargoSlot != null)
		{
			// This RPC goes through the ship's own photonView, not the server's.
			pLShipInfo.photonView.RPC("SetSlotMaxItems", pmi.sender, 12, cargoSlot.MaxItems);
		}
		// Sensor slots 0 to 3 are sent as status and progress pairs.
		for (int i = 0; i < 4; i++)
		{
			photonView.RPC("ActiveScanStatusAndProgressUpdate", pmi.sender, inShipID, i, pLShipInfo.ActiveScanSensorCurrentStatus[i], pLShipInfo.ActiveScanSensorCurrentProgress[i]);
		}
		foreach (PLFire value in pLShipInfo.AllFires.Values)
		{
			if (value != null && value.GetFlamesActive())
			{
				// sysID stays -1 when the fire belongs to none of systems 0 to 3; if several
				// match, the last one wins.
				int sysID = -1;
				for (int j = 0; j < 4; j++)
				{
					PLMainSystem systemFromID = pLShipInfo.GetSystemFromID(j);
					if (systemFromID != null && systemFromID.MyFire == value)
					{
						sysID = systemFromID.SystemID;
					}
				}
				photonView.RPC("ClientCreateFireAtLoc_WithIntensity", pmi.sender, pLShipInfo.ShipID, value.transform.position, value.FireID, value.Intensity, sysID);
			}
		}
		foreach (int key in pLShipInfo.VirusSendQueue.ForwardDictionary.Keys)
		{
			PLVirus pLVirus = pLShipInfo.VirusSendQueue.ForwardDictionary[key];
			if (pLVirus != null)
			{
				photonView.RPC("AddToSendQueue", pmi.sender, pLShipInfo.ShipID, key, pLVirus.SubType, pLVirus.InitialTime);
			}
		}
		// For each virus installed on this ship, idNum is its key in the sender's send queue, or
		// -1 when it is no longer queued there. Viruses with no Sender are skipped.
		foreach (PLShipComponent componentsOfType in pLShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false))
		{
			PLVirus infectingVirus = componentsOfType as PLVirus;
			if (infectingVirus == null || infectingVirus.Sender == null)
			{
				continue;
			}
			int idNum = -1;
			if (infectingVirus.Sender != null && infectingVirus.Sender.VirusSendQueue.ForwardDictionary.ContainsValue(infectingVirus))
			{
				foreach (int senderKey in infectingVirus.Sender.VirusSendQueue.ForwardDictionary.Keys)
				{
					if (infectingVirus.Sender.VirusSendQueue.ForwardDictionary[senderKey] == infectingVirus)
					{
						idNum = senderKey;
						break;
					}
				}
			}
			Instance.photonView.RPC("VirusLateSuccess", pmi.sender, infectingVirus.Sender.ShipID, pLShipInfo.ShipID, infectingVirus.SubType, infectingVirus.NetID, infectingVirus.InitialTime, infectingVirus.InitialInfectionTime, idNum);
		}
	}

	[PunRPC]
	public void ActiveScanStatusAndProgressUpdate(int inShipID, int scanID, bool scanStatus, float scanProgress, PhotonMessageInfo pmi)
	{
		// Accepted from a master or local sender, or on the master itself; scanID indexes the
		// sensor arrays directly, so it must lie within them.
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			PLShipInfoBase pLShipInfoBase = null;
			pLShipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
			if (pLShipInfoBase != null)
			{
				pLShipInfoBase.ActiveScanSensorCurrentStatus[scanID] = scanStatus;
				pLShipInfoBase.ActiveScanSensorCurrentProgress[scanID] = scanProgress;
			}
		}
		else
		{
			Debug.Log("ActiveScanStatusAndProgressUpdate blocked!");
		}
	}

	/// <summary>
	/// Ends the current game without going to the main menu, then restarts the stats timer, leaves
	/// pre-game, closes menus and waits for a hub ID to load the level.
	/// </summary>
	[PunRPC]
	private void ClientRetryGame()
	{
		Instance.SendGameOver(false);
		PLNetworkManager.Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
		PLEncounterManager.Instance.IsInPreGame = false;
		PLNetworkManager.Instance.MainMenu.CloseAllActiveMenus();
		PLNetworkManager.Instance.StartCoroutine("ClientWaitForHubIDAndLoadLevel", true);
		PLLoader.Instance.IsWaitingOnNetwork = true;
	}

	/// <summary>
	/// Only restarts the hub-ID wait, the loader flag and the timer; there is no game-over call and
	/// no menu closing here.
	/// </summary>
	[PunRPC]
	private void ClientRetryGame_EndGame_PartTwo()
	{
		PLNetworkManager.Instance.StartCoroutine("ClientWaitForHubIDAndLoadLevel", true);
		PLLoader.Instance.IsWaitingOnNetwork = true;
		PLNetworkManager.Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Without save data or galaxy info, the galaxy is generated fresh from the seed and settings;
	/// otherwise it is rebuilt from the saved blocks. In both cases the starmap flag and the sector
	/// count are set at the end.
	/// </summary>
	public void ServerSetGalaxyFromFile(int inSeed, SaveGameData inData, PLGalaxy_GenerationSettings settings)
	{
		if (inData == null || !inData.HasGalaxyInfo)
		{
			PLGlobal.Instance.Galaxy.Setup(inSeed, true, settings);
		}
		else
		{
			// Settings come first, then the scale derived from them, then Reset with the seed, all
			// before any sectors are added.
			PLGlobal.Instance.Galaxy.GenerationSettings = new PLGalaxy_GenerationSettings(inData.GalaxyGenerationSettingsData);
			PLGlobal.Instance.Galaxy.GenGalaxyScale = PLGlobal.Instance.Galaxy.CalculateGenGalaxyScaleFromGenSettings();
			PLGlobal.Instance.Galaxy.Reset(inSeed);
			PLGlobal.Instance.Galaxy.completedDistressSignalSetup = true;
			// The first pass creates and grids every sector, because the second pass indexes
			// AllSectorInfos by ID and would throw if a sector were missing.
			foreach (SectorDataBlock sectorDataBlock in inData.SectorDataBlocks)
			{
				PLSectorInfo pLSectorInfo = new PLSectorInfo();
				pLSectorInfo.MySPI = new SectorProceduralInfo();
				PLSectorInfo newSector = pLSectorInfo;
				ObscuredInt type = sectorDataBlock.Type;
				newSector.VisualIndication = (ESectorVisualIndication)type.GetDecrypted();
				pLSectorInfo.MySPI.Faction = sectorDataBlock.Faction;
				pLSectorInfo.FactionStrength = sectorDataBlock.FactionStrength;
				pLSectorInfo.Position = sectorDataBlock.SectorPosition;
				pLSectorInfo.ID = sectorDataBlock.ID;
				pLSectorInfo.Name = sectorDataBlock.SectorName;
				pLSectorInfo.MissionSpecificID = sectorDataBlock.MissionSpecificID;
				pLSectorInfo.LockedToFaction = sectorDataBlock.LockedToFaction;
				pLSectorInfo.IsPartOfLongRangeWarpNetwork = sectorDataBlock.IsPartOfLongRangeWarpNetwork;
				pLSectorInfo.Visited = sectorDataBlock.Visited;
				pLSectorInfo.BiscuitsSoldCounter = sectorDataBlock.BiscuitsSoldCounter;
				// Sector 0 always joins the long-range warp network, whatever its saved flag says.
				if (pLSectorInfo.ID == 0)
				{
					pLSectorInfo.IsPartOfLongRangeWarpNetwork = true;
				}
				// Dictionary.Add throws if two saved blocks share an ID.
				PLGlobal.Instance.Galaxy.AllSectorInfos.Add(pLSectorInfo.ID, pLSectorInfo);
				PLGlobal.Instance.Galaxy.GetGridCellForSector(pLSectorInfo, true);
			}
			foreach (SectorDataBlock savedSector in inData.SectorDataBlocks)
			{
				PLSectorInfo existingSector = PLGlobal.Instance.Galaxy.AllSectorInfos[savedSector.ID];
				if (existingSector == null || !savedSector.HasPED)
				{
					continue;
				}
				PLPersistantEncounterInstance pLPersistantEncounterInstance = PLEncounterManager.Instance.CreatePersistantEncounterInstanceOfID(existingSector.ID, false);
				pLPersistantEncounterInstance.MyPersistantData.SetTraderInfoDictionary(savedSector.PED.GetTraderInfoDictionary());
				pLPersistantEncounterInstance.MyPersistantData.SetSpecialNetObjectPersistantData(savedSector.PED.SpecialNetObjectPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetPickupObjectPersistantData(savedSector.PED.PickupObjectPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetPickupComponentPersistantData(savedSector.PED.PickupComponentPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetPickupRandomComponentPersistantData(savedSector.PED.PickupRandomComponentPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetProbePickupPersistantData(savedSector.PED.ProbePickupPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetMiscInfoDictionary(savedSector.PED.MiscPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetDSODictionary(savedSector.PED.DSOPersistantData);
				pLPersistantEncounterInstance.MyPersistantData.SetDPODictionary(savedSector.PED.DPOPersistantData);
				if (savedSector.AdditionalSaveData != null)
				{
					pLPersistantEncounterInstance.UpdateFromAdditionalSaveData(savedSector.AdditionalSaveData);
				}
				for (int i = 0; i < savedSector.DroppedItems.Count; i++)
				{
					// Dropped items get fresh IDs from the server counter; saved IDs are not
					// reused.
					PLPlayerDroppedItem_WithTLIData item = new PLPlayerDroppedItem_WithTLIData(savedSector.DroppedItems[i].ItemHash, savedSector.DroppedItems[i].Position, Instance.droppedPlayerItemIDCounter++, savedSector.DroppedItems[i].SubHubID, savedSector.DroppedItems[i].InteriorID);
					pLPersistantEncounterInstance.AllPlayerDroppedItems.Add(item);
				}
			}
			foreach (ShipDataBlock shipDataBlock in inData.ShipDataBlocks)
			{
				// Ships with sector -1, or with a sector that is not loaded, are skipped.
				if (shipDataBlock.SectorID == -1 || !PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(shipDataBlock.SectorID))
				{
					continue;
				}
				PLSectorInfo shipSector = PLGlobal.Instance.Galaxy.AllSectorInfos[shipDataBlock.SectorID];
				if (shipSector == null)
				{
					continue;
				}
				ObscuredInt shipType = shipDataBlock.ShipType;
				EShipType decryptedShipType;
				PLPersistantShipInfo pLPersistantShipInfo;
				// The seven rival types build the FBRival subclass, which takes the name and
				// biscuits count; all other types use the base class.
				switch (decryptedShipType = (EShipType)shipType.GetDecrypted())
				{
				default:
					pLPersistantShipInfo = new PLPersistantShipInfo(decryptedShipType, shipDataBlock.FactionID, shipSector, shipDataBlock.Modifiers, shipDataBlock.IsDestroyed, false, false, -1, -1);
					break;
				case EShipType.E_RIVALFB_LIGHT:
				case EShipType.E_RIVALFB_MEDIUM:
				case EShipType.E_RIVALFB_HEAVY:
				case EShipType.E_RIVALFB_FREIGHTER_LIGHT:
				case EShipType.E_RIVALFB_FREIGHTER_MEDIUM:
				case EShipType.E_RIVALFB_FREIGHTER_HEAVY:
				case EShipType.E_RIVALFB_JUGGERNAUT:
					pLPersistantShipInfo = new PLPersistantShipInfo_FBRival(decryptedShipType, shipDataBlock.FactionID, shipSector, shipDataBlock.ShipName, shipDataBlock.BiscuitsSold, shipDataBlock.Modifiers, shipDataBlock.IsDestroyed, false);
					break;
				}
				// These fields are set after construction for both classes.
				pLPersistantShipInfo.ShipName = shipDataBlock.ShipName;
				pLPersistantShipInfo.CompOverrides = shipDataBlock.CompOverrides;
				pLPersistantShipInfo.HullPercent = shipDataBlock.HullPercent;
				pLPersistantShipInfo.ShldPercent = shipDataBlock.ShldPercent;
				pLPersistantShipInfo.ForcedHostile = shipDataBlock.ForceHostile;
				pLPersistantShipInfo.ForcedHostileAll = shipDataBlock.ForceHostileAll;
				pLPersistantShipInfo.ForcedHostileName = shipDataBlock.ForceHostileName;
				pLPersistantShipInfo.SelectedActorID = shipDataBlock.SelectedActorID;
				pLPersistantShipInfo.BiscuitsSold = shipDataBlock.BiscuitsSold;
				pLPersistantShipInfo.EnsureNoCrew = shipDataBlock.EnsureNoCrew;
				pLPersistantShipInfo.IsRelicHunter = shipDataBlock.IsRelicHunter;
				if (pLPersistantShipInfo.IsRelicHunter)
				{
					pLPersistantShipInfo.RelicHunter_DataString = shipDataBlock.RH_Data;
					pLPersistantShipInfo.RelicHunter_CrewString = shipDataBlock.RH_Crew;
				}
				PLPersistantShipInfo_FBRival pLPersistantShipInfo_FBRival = pLPersistantShipInfo as PLPersistantShipInfo_FBRival;
				if (pLPersistantShipInfo_FBRival != null)
				{
					pLPersistantShipInfo_FBRival.WonFBContest = shipDataBlock.WonFBContest;
				}
				Instance.AllPSIs.Add(pLPersistantShipInfo);
			}
		}
		if (Instance != null)
		{
			Instance.ClientHasStarmap = true;
			// TotalSectorCount is the number of loaded entries, whichever branch ran.
			Instance.TotalSectorCount = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
		}
		if (PLTabMenu.Instance != null)
		{
			PLTabMenu.Instance.ResetAllDSPs();
		}
	}

	/// <summary>
	/// Ascending ID comparator, used to give the rebuild an order that does not depend on
	/// dictionary ordering.
	/// </summary>
	public int SortSectorByID(PLSectorInfo a, PLSectorInfo b)
	{
		return a.ID.CompareTo(b.ID);
	}

	/// <summary>
	/// Checks every 0.2 seconds and rebuilds neighbor lists only when the neighbor distance, seed
	/// or sector count differs from the cached values.
	/// </summary>
	private IEnumerator GalaxyPathingBuilder()
	{
		float cachedNeighborDist = 0f;
		int cachedGalaxySeed = -1;
		int cachedSectorCount = 0;
		List<PLSectorInfo> cachedSectors = new List<PLSectorInfo>();
		int endOfFrame = 0;
		WaitForSeconds waitSeconds_0_2 = new WaitForSeconds(0.2f);
		while (Application.isPlaying)
		{
			if (PLGlobal.Instance != null && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.IsFullySetup && Instance != null)
			{
				// The academy ship overrides the player ship, and an abyss ship disables the
				// rebuild altogether.
				PLShipInfo pLShipInfo = PLEncounterManager.Instance.PlayerShip;
				if (PLAcademyShipInfo.Instance != null)
				{
					pLShipInfo = PLAcademyShipInfo.Instance;
				}
				if (PLAbyssShipInfo.Instance != null)
				{
					pLShipInfo = null;
				}
				if (pLShipInfo != null)
				{
					// Uses the larger range plus a 10 percent margin. For example, a warp range of
					// 10 and a hunter range of 12 give 13.2, and the search below is passed
					// 174.24, the squared distance.
					float neighborDistance = Mathf.Max(pLShipInfo.MyStats.WarpRange, GetCurrentHunterWarpRange()) * 1.1f;
					if (neighborDistance != cachedNeighborDist || cachedGalaxySeed != PLGlobal.Instance.Galaxy.Seed || cachedSectorCount != PLGlobal.Instance.Galaxy.AllSectorInfos.Count)
					{
						// GalaxyPathing_InProgress stays true across every yield until both passes
						// finish.
						GalaxyPathing_InProgress = true;
						cachedNeighborDist = neighborDistance;
						cachedSectorCount = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
						cachedGalaxySeed = PLGlobal.Instance.Galaxy.Seed;
						cachedSectors.Clear();
						cachedSectors.AddRange(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
						cachedSectors.Sort(SortSectorByID);
						yield return endOfFrame;
						// numThisFrame is not reset between the two passes, so the count carries
						// over. Batches are larger while the starmap is open: 400 or 100 grid
						// cells, and 16 or 4 neighbor searches.
						int numThisFrame = 0;
						foreach (PLSectorInfo cachedSector in cachedSectors)
						{
							if (cachedSector != null && cachedSector.GridCell == null)
							{
								PLGlobal.Instance.Galaxy.GetGridCellForSector(cachedSector, true);
							}
							numThisFrame++;
							int gridCellsPerFrame = ((PLStarmap.Instance != null && PLStarmap.Instance.IsActive) ? 400 : 100);
							// The strict greater-than check yields after 101 grid cells, not 100,
							// when the starmap is closed.
							if (numThisFrame > gridCellsPerFrame)
							{
								numThisFrame = 0;
								yield return endOfFrame;
							}
						}
						foreach (PLSectorInfo cachedSector2 in cachedSectors)
						{
							if (cachedSector2 != null)
							{
								cachedSector2.Neighbors = PLGlobal.Instance.Galaxy.GridSearch_FindSectorsWithinRange(cachedSector2.Position, neighborDistance * neighborDistance, cachedSector2);
							}
							numThisFrame++;
							int neighborSearchesPerFrame = ((PLStarmap.Instance != null && PLStarmap.Instance.IsActive) ? 16 : 4);
							if (numThisFrame > neighborSearchesPerFrame)
							{
								numThisFrame = 0;
								yield return endOfFrame;
							}
						}
						GalaxyPathing_InProgress = false;
					}
				}
			}
			yield return waitSeconds_0_2;
		}
	}

	/// <summary>
	/// Accepted from a master or local sender, or on the master. It replaces the seed and its
	/// PLRand and resets the galaxy.
	/// </summary>
	[PunRPC]
	public void SetGalaxySeed(int inSeed, PhotonMessageInfo pmi)
	{
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			GalaxySeed = inSeed;
			GalaxyRandomGen = new PLRand(GalaxySeed);
			PLGlobal.Instance.Galaxy.Reset(inSeed);
		}
		else
		{
			Debug.Log("SetGalaxySeed blocked!");
		}
	}

	/// <summary>
	/// Same acceptance rule as SetGalaxySeed. It replaces the settings and recomputes the scale but
	/// does not reset the galaxy.
	/// </summary>
	[PunRPC]
	public void SetGalaxyGenData(string inData, PhotonMessageInfo pmi)
	{
		if ((pmi.sender != null && (pmi.sender.isMasterClient || pmi.sender.isLocal)) || PhotonNetwork.isMasterClient)
		{
			PLGlobal.Instance.Galaxy.GenerationSettings = new PLGalaxy_GenerationSettings(inData);
			PLGlobal.Instance.Galaxy.GenGalaxyScale = PLGlobal.Instance.Galaxy.CalculateGenGalaxyScaleFromGenSettings();
		}
		else
		{
			Debug.Log("SetGalaxyGenData blocked!");
		}
	}
}
