/*
 * Runs the per-frame bookkeeping of the shared session: play and countdown timers, automatic
 * mission starts, a biscuit-sales contest, verification of joining clients, throttled ship-log
 * broadcasts and lobby properties, and clamping of reputation, chaos level and crew credits. Most
 * decisions are gated on PhotonNetwork.isMasterClient, so the master decides and broadcasts by
 * RPC, while other clients only send their Steam ticket and verification request. Timed blocks
 * compare Time.time with a stored timestamp and reset it when they run. Update ends by flushing
 * queued RPC calls at most every 0.2 unscaled seconds. The other methods register players, read
 * saved class data, move available crew credits in steps of 500 and let a class-0 player remove a
 * bot.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Runs on every peer each frame; the early return near the end skips only the RPC flush, so
	/// every earlier step runs every frame.
	/// </summary>
	protected override void Update()
	{
		// Re-points the static Instance at this object each frame, so later Instance.* calls in
		// this method resolve here.
		Instance = this;
		lifetime += Time.deltaTime;
		if (!PlayerShipIsDestroyed)
		{
			// Playtime stops growing once the player ship is destroyed, while lifetime keeps
			// counting; lifetime drives the startup delays below.
			Playtime += Time.deltaTime;
		}
		if (PTCountdownArmed)
		{
			// In jump-count mode this method never lowers the countdown, so it reaches zero only
			// if other code lowers PTCountdownTime.
			if (!PTCountdown_JumpCountMode)
			{
				PTCountdownTime -= Time.deltaTime;
			}
			// Each peer clamps and disarms locally, which makes the trigger fire once; only the
			// master sends the RPC to everyone.
			if (PTCountdownTime <= 0f)
			{
				PTCountdownTime = 0f;
				PTCountdownArmed = false;
				if (PhotonNetwork.isMasterClient)
				{
					photonView.RPC("PTCountdownTriggered", PhotonTargets.All);
				}
			}
		}
		if (IronmanModeIsActive)
		{
			IronmanMode_ActiveTime += Time.deltaTime;
		}
		else
		{
			// Resetting whenever the mode is off means the value measures only the current
			// unbroken active stretch.
			IronmanMode_ActiveTime = 0f;
		}
		if (PLGameStatic.CheatingDetected)
		{
			PhotonNetwork.Disconnect();
		}
		UpdateBountyHunter();
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null)
		{
			LastPSPos = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
		}
		// Runs about three times a second on the master; at 60 fps that is roughly every 20th
		// frame.
		if (PhotonNetwork.isMasterClient && Time.time - TimeLastHeartbeat > 0.33f)
		{
			TimeLastHeartbeat = Time.time;
			Heartbeat();
			// No missions are auto-started while an Abyss ship instance exists; each start is
			// guarded by HasMissionWithID so later heartbeats do not start it again, and the
			// lifetime thresholds of 10, 20 and 30 s stagger them.
			if (PLAbyssShipInfo.Instance == null)
			{
				if (lifetime > 30f && PLAcademyShipInfo.Instance == null && CrewFactionID != 5 && !HasMissionWithID(103209))
				{
					AttemptStartMissionOfTypeID(103209);
				}
				if (lifetime > 10f && PLAcademyShipInfo.Instance == null && !HasMissionWithID(104884))
				{
					AttemptStartMissionOfTypeID(104884);
				}
				if (lifetime > 20f && PLAcademyShipInfo.Instance == null && CrewFactionID == 5 && !HasMissionWithID(114889) && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.GetLifetime() > 8f)
				{
					AttemptStartMissionOfTypeID(114889, true);
				}
				if (Time.time - LastPTModuleUpdateTime > 15f)
				{
					HandlePTModuleMissions();
				}
				// Requires an armed countdown with under 3600 s left and a player ship that has
				// existed for more than 8 s.
				if (PTCountdownArmed && PTCountdownTime < 3600f && PLAcademyShipInfo.Instance == null && CrewFactionID == 5 && !HasMissionWithID(114896) && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.GetLifetime() > 8f)
				{
					AttemptStartMissionOfTypeID(114896, true);
				}
			}
			// Once the flag is set here the whole scan stops, so at most one such notification
			// goes out while it stays set.
			if (!m_PlayerIDToAmmoTakenSinceWarpMap_NotificationSent)
			{
				foreach (int key in m_PlayerIDToAmmoTakenSinceWarpMap.Keys)
				{
					// Only players whose recorded ammo taken since the warp exceeds 0.5 are
					// considered; e.g. 0.5 itself is skipped.
					if (!(m_PlayerIDToAmmoTakenSinceWarpMap[key] > 0.5f))
					{
						continue;
					}
					PLPlayer playerAtID = Instance.GetPlayerAtID(key);
					if (!(playerAtID == null) && playerAtID.TeamID == 0 && !playerAtID.IsBot)
					{
						PLPlayer cachedFriendlyPlayerOfClass = Instance.GetCachedFriendlyPlayerOfClass(0);
						// The notice goes to the cached class-0 crew player and is skipped when
						// that player is the ammo user or is missing.
						if (!(cachedFriendlyPlayerOfClass == null) && !(playerAtID == cachedFriendlyPlayerOfClass))
						{
							m_PlayerIDToAmmoTakenSinceWarpMap_NotificationSent = true;
							// Sent only to that one player, with the ammo user's ID and a server
							// time 6000 ms past the current estimate.
							Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), "[PL] is using a lot of ammo", playerAtID.GetPlayerID(), Instance.GetEstimatedServerMs() + 6000, true);
							break;
						}
					}
				}
			}
		}
		UpdateNotifications();
		UpdateFragmentsCollected();
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.GetLifetime() > 2f)
		{
			// Mirrors the crew's biscuit count into its own persistent ship entry so it is
			// compared like every rival's.
			psPSI.BiscuitsSold = PlayerCrew_BiscuitsSold;
			if (PLEncounterManager.Instance.PlayerShip.GetLifetime() > 5f && CrewFactionID == 3)
			{
				// Random.Range with int bounds returns 0 to 49, so besides an empty list the
				// rebuild happens on about one frame in 50.
				if (fbShips.Count == 0 || Random.Range(0, 50) == 0)
				{
					fbShips.Clear();
					// The player's own entry is added first, so if it and a rival both reach the
					// threshold in the same scan the player wins.
					fbShips.Add(psPSI);
					foreach (PLPersistantShipInfo AllPSI in AllPSIs)
					{
						if (AllPSI != null && AllPSI.FactionID == 3)
						{
							fbShips.Add(AllPSI);
						}
					}
				}
				foreach (PLPersistantShipInfo fbShip in fbShips)
				{
					// The first listed ship with 5000 or more sold ends the contest;
					// BiscuitContestIsOver makes all later ships and frames skip.
					if (fbShip == null || fbShip.BiscuitsSold < 5000 || BiscuitContestIsOver)
					{
						continue;
					}
					BiscuitContestIsOver = true;
					PlayerCrew_BiscuitsSold_WhenContestEnded = PlayerCrew_BiscuitsSold;
					if (fbShip == psPSI)
					{
						PLFluffyShipInfo pLFluffyShipInfo = PLEncounterManager.Instance.PlayerShip as PLFluffyShipInfo;
						if (pLFluffyShipInfo != null)
						{
							pLFluffyShipInfo.photonView.RPC("FBWin", PhotonTargets.All);
						}
						PlayerCrew_WonFBContest = true;
						CreateBasicLongRangeDialogueActor("FB_WIN", "FB Command");
					}
					else
					{
						// Only rivals of this subclass record the win; in either rival case the
						// crew receives the survive dialogue.
						if (fbShip is PLPersistantShipInfo_FBRival)
						{
							(fbShip as PLPersistantShipInfo_FBRival).WonFBContest = true;
						}
						CreateBasicLongRangeDialogueActor("FB_SURVIVE", "FB Command");
					}
				}
			}
		}
		// While warping to a known target, the master re-sends that sector's starmap data to the
		// other peers every 5 s.
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && Time.time - LastNetworkSendWarpDestTime > 5f)
		{
			PLSectorInfo pLSectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
			if (pLSectorInfo != null)
			{
				LastNetworkSendWarpDestTime = Time.time;
				photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, StarmapDataFromSector(pLSectorInfo), pLSectorInfo.Position);
			}
		}
		// The Steam auth ticket goes to the master once per session, through a secure RPC.
		if (!PhotonNetwork.isMasterClient && !SentSteamAuthRequest && PLNetworkManager.Instance.HasSteamServerAndAuthTicket())
		{
			SentSteamAuthRequest = true;
			photonView.RpcSecure("SendServerAuthTicket", PhotonTargets.MasterClient, true, PLNetworkManager.Instance.GetSteamAuthTicketData(), (int)PLNetworkManager.Instance.GetSteamAuthTicketLen(), (long)SteamUser.GetSteamID().m_SteamID);
		}
		// ClearVerify runs every frame until the request is sent, which waits 10 s after sending a
		// ticket, or 3 s when no ticket was sent.
		if (!PhotonNetwork.isMasterClient && !SentVerificationMessage)
		{
			PLNetworkManager.Instance.ClearVerify();
			if ((SentSteamAuthRequest && lifetime > 10f) || (!SentSteamAuthRequest && lifetime > 3f))
			{
				SentVerificationMessage = true;
				Debug.Log("Attempting to get verified");
				photonView.RpcSecure("AttemptGetVerified", PhotonTargets.MasterClient, true, PLNetworkManager.Instance.PrivateGameHash, -1);
			}
		}
		HandleNetworkingOfCustomCaptainOrders();
		// Every 0.3 s the master sends at most one entry, oldest first, from each of the six
		// queues; three plain entries thus take about 0.9 s.
		if (PhotonNetwork.isMasterClient && Time.time - lastSendShipLogMsg > 0.3f)
		{
			lastSendShipLogMsg = Time.time;
			if (ShipLogQueue.Count > 0)
			{
				photonView.RPC("ClientAddToShipLogLocalize", PhotonTargets.All, ShipLogQueue[0].Type, ShipLogQueue[0].Msg, ShipLogQueue[0].Color);
				ShipLogQueue.RemoveAt(0);
			}
			if (ShipLogOneStringQueue.Count > 0)
			{
				photonView.RPC("ClientAddToShipLog_OneString", PhotonTargets.All, ShipLogOneStringQueue[0].Type, ShipLogOneStringQueue[0].Msg, ShipLogOneStringQueue[0].Color, ShipLogOneStringQueue[0].String0);
				ShipLogOneStringQueue.RemoveAt(0);
			}
			if (ShipLogOneStringLocalizedQueue.Count > 0)
			{
				photonView.RPC("ClientAddToShipLog_OneStringLocalized", PhotonTargets.All, ShipLogOneStringLocalizedQueue[0].Type, ShipLogOneStringLocalizedQueue[0].Msg, ShipLogOneStringLocalizedQueue[0].Color, ShipLogOneStringLocalizedQueue[0].String0);
				ShipLogOneStringLocalizedQueue.RemoveAt(0);
			}
			if (ShipLogThreeStringQueue.Count > 0)
			{
				photonView.RPC("ClientAddToShipLog_ThreeString", PhotonTargets.All, ShipLogThreeStringQueue[0].Type, ShipLogThreeStringQueue[0].Msg, ShipLogThreeStringQueue[0].Color, ShipLogThreeStringQueue[0].String0, ShipLogThreeStringQueue[0].String1, ShipLogThreeStringQueue[0].String2);
				ShipLogThreeStringQueue.RemoveAt(0);
			}
			if (ShipLogFourStringQueue.Count > 0)
			{
				photonView.RPC("ClientAddToShipLog_FourString", PhotonTargets.All, ShipLogFourStringQueue[0].Type, ShipLogFourStringQueue[0].Msg, ShipLogFourStringQueue[0].Color, ShipLogFourStringQueue[0].String0, ShipLogFourStringQueue[0].String1, ShipLogFourStringQueue[0].String2, ShipLogFourStringQueue[0].String3);
				ShipLogFourStringQueue.RemoveAt(0);
			}
			if (ShipLogThreeStringOneLocalizedQueue.Count > 0)
			{
				photonView.RPC("ClientAddToShipLog_ThreeString_OneStringLocalized", PhotonTargets.All, ShipLogThreeStringOneLocalizedQueue[0].Type, ShipLogThreeStringOneLocalizedQueue[0].Msg, ShipLogThreeStringOneLocalizedQueue[0].Color, ShipLogThreeStringOneLocalizedQueue[0].String0, ShipLogThreeStringOneLocalizedQueue[0].String1, ShipLogThreeStringOneLocalizedQueue[0].String2);
				ShipLogThreeStringOneLocalizedQueue.RemoveAt(0);
			}
		}
		if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.ToggleNetworkStats) && PLNetworkManager.Instance.IsInternalBuild)
		{
			DrawNetworkStats = !DrawNetworkStats;
		}
		if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.ToggleDebugOverlay) && PLNetworkManager.Instance.IsInternalBuild)
		{
			ShowDebugInfo = !ShowDebugInfo;
		}
		// The copy constructors snapshot the last 5 s of counts before the live counters are
		// cleared, so the Delta5s maps hold one full window.
		if (Time.time - LastNetworkStatDeltaUpdateTime > 5f && PLNetworkManager.Instance.IsInternalBuild)
		{
			LastNetworkStatDeltaUpdateTime = Time.time;
			RPCCallCount_Delta5s = new Dictionary<string, int>(RPCCallCount);
			RPCCallCount.Clear();
			SerializeCallSize_Delta5s = new Dictionary<string, int>(SerializeCallSize);
			SerializeCallSize.Clear();
		}
		if (PhotonNetwork.isMasterClient)
		{
			// In private games, non-master players still unverified 16 s after joining are
			// disconnected, with at most one attempt per second per player and their Steam auth
			// session ended first.
			if (PLNetworkManager.Instance.IsPrivateGame)
			{
				foreach (PLPlayer allPlayer in AllPlayers)
				{
					if (!(allPlayer != null) || allPlayer.GetPhotonPlayer() == null || !(allPlayer.PlayerLifeTime > 16f) || allPlayer.GetPhotonPlayer().isMasterClient || allPlayer.GetPhotonPlayer().Verified || !(Time.time - allPlayer.LastKickAttemptTime > 1f))
					{
						continue;
					}
					Debug.Log("Kicking unverified player: " + allPlayer.GetPlayerName(false));
					allPlayer.LastKickAttemptTime = Time.time;
					if (SteamManager.Initialized && allPlayer.GetPhotonPlayer().SteamID != CSteamID.Nil)
					{
						SteamUser.EndAuthSession(allPlayer.GetPhotonPlayer().SteamID);
					}
					PhotonNetwork.CloseConnection(allPlayer.GetPhotonPlayer());
				}
			}
			else
			{
				foreach (PLPlayer allPlayer2 in AllPlayers)
				{
					// Public games verify every non-master player automatically once they have
					// been present for more than 5 s.
					if (allPlayer2 != null && allPlayer2.GetPhotonPlayer() != null && allPlayer2.PlayerLifeTime > 5f && !allPlayer2.GetPhotonPlayer().isMasterClient && !allPlayer2.GetPhotonPlayer().Verified)
					{
						allPlayer2.GetPhotonPlayer().Verified = true;
					}
				}
			}
		}
		// A crew reputation of 0 or lower drops the alignment to -1, which later frames skip; the
		// ship is flagged only if not already flagged.
		if (PhotonNetwork.isMasterClient && lifetime > 5f && CrewFactionID != -1 && RepLevels[CrewFactionID] <= 0)
		{
			CrewFactionID = -1;
			photonView.RPC("AddCrewWarning", PhotonTargets.All, "Crew Alignment Lost", Color.red, 0, "CRW");
			if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.IsFlagged)
			{
				PLEncounterManager.Instance.PlayerShip.IsFlagged = true;
				AddToShipLog("CRW", "Your ship has been flagged due to rep loss!", Color.white);
			}
		}
		// Clamping to -20..10 happens after the alignment check, so that check may see a value
		// that is still out of range.
		for (int i = 0; i < RepLevels.Length; i++)
		{
			RepLevels[i] = Mathf.Clamp(RepLevels[i], -20, 10);
		}
		if (PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.GenerationSettings != null)
		{
			ChaosLevel = Mathf.Clamp(ChaosLevel, 0f, PLGlobal.Instance.Galaxy.GenerationSettings.MaxChaosLevel);
		}
		// The warning fires each time the whole part of ChaosLevel rises; e.g. 1.9 to 2.1 gives
		// floor 2 over 1, so one warning. Every peer updates OldChaosLevel, only the master warns.
		if (Mathf.FloorToInt(ChaosLevel) > OldChaosLevel)
		{
			OldChaosLevel = Mathf.FloorToInt(ChaosLevel);
			if (PhotonNetwork.isMasterClient)
			{
				photonView.RPC("AddCrewWarning", PhotonTargets.All, "CHAOS LEVEL HAS INCREASED", Color.red, 1, "CHS");
				BiscuitBombAvailable = true;
			}
		}
		// Keeps the crew-available share between 0 and the crew's current credits.
		m_CurrentCrewCreditsAvailableToCrew = Mathf.Clamp(m_CurrentCrewCreditsAvailableToCrew, 0, m_CurrentCrewCredits);
		if (PhotonNetwork.isMasterClient && Time.time - LobbyPropertiesUpdateLastTime > 1f && PhotonNetwork.room != null)
		{
			LobbyPropertiesUpdateLastTime = Time.time;
			// Only bots on team 0 are added, so the lobby count reflects real players plus crew
			// bots.
			int num = 0;
			for (int j = 0; j < AllPlayers.Count; j++)
			{
				PLPlayer pLPlayer = AllPlayers[j];
				if (pLPlayer != null && pLPlayer.IsBot && pLPlayer.TeamID == 0)
				{
					num++;
				}
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("CurrentPlayersPlusBots", PhotonNetwork.room.PlayerCount + num);
			hashtable.Add("Private", PLNetworkManager.Instance.IsPrivateGame);
			if (PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.GenerationSettings != null)
			{
				hashtable.Add("GenSettings", PLGlobal.Instance.Galaxy.GenerationSettings.CreateDataString());
			}
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				hashtable.Add("Ship_Name", PLEncounterManager.Instance.PlayerShip.ShipNameValue);
				hashtable.Add("Ship_Type", PLEncounterManager.Instance.PlayerShip.ShipTypeID.ToString());
			}
			else
			{
				// Without a ship the existing values are copied back, so the key set and values
				// stay unchanged.
				hashtable.Add("Ship_Name", PhotonNetwork.room.CustomProperties["Ship_Name"]);
				hashtable.Add("Ship_Type", PhotonNetwork.room.CustomProperties["Ship_Type"]);
			}
			if (PhotonNetwork.room.CustomProperties.ContainsKey("SteamServerID"))
			{
				hashtable.Add("SteamServerID", PhotonNetwork.room.CustomProperties["SteamServerID"]);
				CSteamID steamID = SteamUser.GetSteamID();
				// A comma-terminated list with the local Steam ID first, e.g. "A,B,C,"; other
				// players with no or the same ID are left out.
				string value = steamID.m_SteamID + ",";
				foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
				{
					if (photonPlayer != null && photonPlayer.SteamID != CSteamID.Nil && photonPlayer.SteamID != steamID)
					{
						string text = value;
						CSteamID steamID2 = photonPlayer.SteamID;
						value = text + steamID2.m_SteamID + ",";
					}
				}
				hashtable.Add("PlayerSteamIDs", value);
			}
			// Room properties are pushed only when the key count or any value's string differs,
			// avoiding a network update every second.
			bool flag = hashtable.Count != PhotonNetwork.room.CustomProperties.Count;
			if (!flag)
			{
				foreach (string key in hashtable.Keys)
				{
					if (!PhotonNetwork.room.CustomProperties[key].ToString().Equals(hashtable[key].ToString()))
					{
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				PhotonNetwork.room.SetCustomProperties(hashtable);
			}
		}
		// Everything below runs at most once per 0.2 s of unscaled time, so it keeps running while
		// time is scaled down or paused.
		if (!(Time.unscaledTime - LastQueueRPCUpdateTime > 0.2f))
		{
			return;
		}
		UpdateCachedValues();
		LastQueueRPCUpdateTime = Time.unscaledTime;
		if (PhotonNetwork.isMasterClient || PhotonNetwork.isNonMasterClientInRoom)
		{
			SendQueuedRPCCalls();
		}
		// The queue is cleared even when not in a room, so calls queued then are dropped rather
		// than sent later.
		m_QueuedRPCCalls.Clear();
	}

	/// <summary>
	/// Duplicates are ignored, so talent points are reset only on a player's first registration.
	/// </summary>
	public void AddPlayer(PLPlayer inPlayer)
	{
		if (!AllPlayers.Contains(inPlayer))
		{
			AllPlayers.Add(inPlayer);
			inPlayer.ResetTalentPoints();
		}
	}

	/// <summary>
	/// Returns saved class data only for a team-0 player with a class, a pawn and a class index
	/// inside the saved array; otherwise null.
	/// </summary>
	private ClassDataBlock GetCDBForPlayer(PLPlayer inPlayer)
	{
		if (inPlayer.TeamID == 0 && inPlayer.GetClassID() != -1 && inPlayer.GetPawn() != null && inPlayer.GetClassID() < LatestSaveGameData.ClassData.Length)
		{
			return LatestSaveGameData.ClassData[inPlayer.GetClassID()];
		}
		return null;
	}

	/// <summary>
	/// E.g. with 1200 crew credits and 1000 available, adding 500 gives 1500, clamped back to 1200.
	/// </summary>
	[PunRPC]
	public void CrewCreditAddToAvailable()
	{
		CurrentCrewCreditsAvailableToCrew += 500;
		CurrentCrewCreditsAvailableToCrew = Mathf.Clamp(CurrentCrewCreditsAvailableToCrew, 0, CurrentCrewCredits);
	}

	[PunRPC]
	public void CrewCreditRemoveFromAvailable()
	{
		// Removing below zero is clamped, so 300 available becomes 0.
		CurrentCrewCreditsAvailableToCrew -= 500;
		CurrentCrewCreditsAvailableToCrew = Mathf.Clamp(CurrentCrewCreditsAvailableToCrew, 0, CurrentCrewCredits);
	}

	[PunRPC]
	public void ServerRemoveCrewBotPlayer(int inPlayerID, PhotonMessageInfo pmi)
	{
		// Only a sender whose player has class ID 0 may remove bots; anyone else is ignored.
		PLPlayer pLPlayer = GetPlayerForPhotonPlayer(pmi.sender);
		if (pLPlayer == null || pLPlayer.GetClassID() != 0)
		{
			return;
		}
		PLPlayer pLPlayer2 = null;
		for (int i = 0; i < AllPlayers.Count; i++)
		{
			PLPlayer pLPlayer3 = AllPlayers[i];
			// Only bots match, so a non-bot ID or an unknown ID leaves the player list unchanged.
			if (pLPlayer3 != null && pLPlayer3.IsBot && pLPlayer3.GetPlayerID() == inPlayerID)
			{
				pLPlayer2 = pLPlayer3;
				break;
			}
		}
		if (pLPlayer2 != null)
		{
			RemovePlayer(pLPlayer2);
		}
	}
}
