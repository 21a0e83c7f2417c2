/*
 * Handles the network side of a session's life cycle: creating or joining a room, leaving,
 * reacting to lost connections or a switched master client, and players connecting or
 * disconnecting. GameOver is the shared teardown point; OnLeaveGame and DelayedLeaveGame lead into
 * it, and GameOver either returns to the main menu or resets the galaxy in place. The master
 * client does the authoritative work: it destroys networked ships, notifies other clients, writes
 * a recovery save on disconnect and keeps the player list in step. It also wraps the Steam auth
 * ticket calls and supplies loading tips, and it holds a soak-test coroutine that joins, creates
 * and leaves rooms at random.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class PLNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Tears down the current game. With backToMainMenu true it leaves the room and loads the main
	/// menu; with false it resets the galaxy and the session goes on. Networked objects are
	/// destroyed before the galaxy data is cleared, so every destroy still finds the objects it
	/// refers to.
	/// </summary>
	public void GameOver(bool backToMainMenu)
	{
		Debug.Log("GameOver");
		RecentAchievements.Clear();
		// Music and Wwise sounds are stopped only when the Wwise library loaded and the manager is
		// not shutting down, so the engine is never called after it has gone.
		if (PLMusic.IsWWiseLibCallSuccessful() && !Instance.IsShuttingDown)
		{
			PLMusic.Instance.StopCurrentMusic();
			AkSoundEngine.StopAll();
		}
		PLGlobal.Instance.SetBottomInfo("", "", "", "");
		PLInGameUI.Instance.ForceChatTextAsDirty = true;
		// Only the master client destroys ships over the network. Other clients wait for those
		// destroys to reach them and do not try it themselves.
		if (PhotonNetwork.isMasterClient)
		{
			foreach (PLShipInfoBase shipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (shipInfoBase != null && shipInfoBase.photonView != null)
				{
					// AboutToBeDestroyed runs before PhotonNetwork.Destroy so the ship can act
					// while its view still exists.
					shipInfoBase.AboutToBeDestroyed();
					PhotonNetwork.Destroy(shipInfoBase.photonView);
				}
			}
		}
		// Views owned by this client are disabled during the reset. The views returned by
		// GetPhotonViewsToKeepEnabledDuringReset are the exception and keep running.
		PhotonView[] allPhotonViews = UnityEngine.Object.FindObjectsOfType<PhotonView>();
		List<PhotonView> viewsToKeepEnabled = this.GetPhotonViewsToKeepEnabledDuringReset();
		foreach (PhotonView photonView in allPhotonViews)
		{
			if (photonView.isMine && !viewsToKeepEnabled.Contains(photonView))
			{
				photonView.enabled = false;
			}
		}
		if (PLServer.Instance != null)
		{
			PLServer.Instance.OnGameOver(backToMainMenu);
		}
		// The save file name is reset so a later save does not overwrite the file of the game that
		// just ended.
		PLSaveGameIO.Instance.ResetSaveGameFileName();
		PLLoader.Instance.IsWaitingOnNetwork = false;
		if (PLEncounterManager.Instance.GetCurrentPersistantEncounterInstance() != null)
		{
			PLEncounterManager.Instance.GetCurrentPersistantEncounterInstance().PlayerLeave();
		}
		// Going to the main menu means leaving the room. PhotonNetwork.DestroyAll is called only
		// as master or offline, because those are the cases where this client owns the room's
		// networked objects.
		if (backToMainMenu)
		{
			if (PhotonNetwork.inRoom)
			{
				PhotonNetwork.LeaveRoom(true);
			}
			if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
			{
				PhotonNetwork.DestroyAll();
			}
			this.LocalPlayerID = -1;
		}
		else // If we are not switching to the main menu, this must be a galaxy reset.
		{
			// During a galaxy reset, combat targets that have a PhotonView are destroyed over the
			// network. Targets without one exist only locally and use a plain Unity Destroy.
			foreach (PLCombatTarget element in PLGameStatic.Instance.AllCombatTargets)
			{
				if (element != null && element.gameObject != null)
				{
					if (element.photonView != null)
					{
						PhotonNetwork.Destroy(element.gameObject);
					}
					else
					{
						UnityEngine.Object.Destroy(element.gameObject);
					}
				}
			}
		}

		// These resets run on both paths, so a galaxy reset also starts with zeroed counters, no
		// objectives, an empty starmap and an empty ship log.
		PLBottomRightMenu.ClearMenuItems();
		this.NumJumps = 0;
		this.NumNukes = 0;
		this.NumEnemiesDestroyed = 0;
		this.AllPawnInventories.Clear();
		PLClonedScreen.AllClonedScreens.Clear();
		PLTeleportationLocationInstance.ClearAllTLIs();
		PLEncounterManager.Instance.ResetGalaxy();
		PLGlobal.Instance.Galaxy.ClearSectors();
		PLStarmap.Instance.ClearStarmap();
		PLMissionObjective.ClearObjectives();
		ShipLogText.Clear();
		// The console is cleared only for the main menu. A galaxy reset keeps the console history,
		// adds a marker line at the top, and restarts the game clock so the next LeaveGame stat
		// measures from the reset.
		if (backToMainMenu)
		{
			ConsoleText.Clear();
			LoadLevel(PLGlobal.MainMenuLevelID);
			MainMenu.Open();
			MainMenu.MainMenuEnabled = true;
		}
		else
		{
			ConsoleText.Insert(0, "--- GALAXY RESET ---");
			Stats_GameStartTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Waits in real time, so a changed Time.timeScale does not stretch the delay. It then leaves
	/// the way a player does, with forceLeaveGame false, so a host still notifies clients.
	/// </summary>
	public IEnumerator DelayedLeaveGame(float inDelay)
	{
		yield return new WaitForSecondsRealtime(inDelay);
		Instance.OnLeaveGame(false);
		Instance.MainMenu.CloseAllActiveMenus();
		yield break;
	}

	/// <summary>
	/// Records how long the session lasted and starts the leave flow. forceLeaveGame is true when
	/// the connection handlers call this; it skips the host notification, because those callers
	/// cannot count on the room still being reachable.
	/// </summary>
	public void OnLeaveGame(bool forceLeaveGame = false)
	{
		Debug.Log("OnLeaveGame");
		// Despite its name, Stats_GameEndTime holds a duration. For example, a start at 100 s and
		// a leave at 1300.5 s give 1200.5, sent as "1200.50".
		Stats_GameEndTime = Time.realtimeSinceStartup - Stats_GameStartTime;
		SendStatEvent("LeaveGame", Stats_GameEndTime.ToString("0.00"), true);
		// A host that leaves normally sends SendGameOver(true) to every other client and starts
		// ServerWaitForClientsToLeaveGame. On that path it returns without calling GameOver here.
		// GameOver runs directly only when PLServer is missing.
		if (PhotonNetwork.isMasterClient && !forceLeaveGame)
		{
			SendStatEvent("HostLeaveGame", (Time.realtimeSinceStartup - Stats_GameStartTime).ToString("0.00"), true);
			if (PLServer.Instance != null)
			{
				PLServer.Instance.photonView.RPC("SendGameOver", PhotonTargets.Others, new object[] { true });
				PLServer.Instance.StartCoroutine("ServerWaitForClientsToLeaveGame");
				return;
			}
			Instance.GameOver(true);
		}
		else
		{
			Instance.GameOver(true);
		}
	}

	/// <summary>
	/// Resets the session clocks whenever a room is joined. Non-master clients also leave the
	/// pre-game state and start ClientWaitForHubIDAndLoadLevel. Both host and clients spawn their
	/// own networked voice object.
	/// </summary>
	private void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom");
		MainMenu.CloseAllActiveMenus();
		Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
		TimeSincePlayerJoinedGame = 0f;
		if (!PhotonNetwork.isMasterClient)
		{
			PLEncounterManager.Instance.IsInPreGame = false;
			MainMenu.CloseAllActiveMenus();
			// The coroutine is started by name, so StopCoroutine with the same string can cancel
			// it.
			StartCoroutine("ClientWaitForHubIDAndLoadLevel", false);
		}
		PhotonNetwork.Instantiate("NetworkPrefabs/PlayerVoice", Vector3.zero, Quaternion.identity, 0);
	}

	/// <summary>
	/// A master client that loses its connection first writes a new recovery save, so the game can
	/// be resumed later.
	/// </summary>
	private void OnConnectionFail(DisconnectCause cause)
	{
		if (PhotonNetwork.isMasterClient)
		{
			string inFileName = PLSaveGameIO.Instance.GenerateNewSaveFileName("LastRecoveredSave");
			PLSaveGameIO.Instance.SaveToFile(inFileName);
		}
		// Only client timeouts are reported to Analytics. Every cause is written to the log.
		if (cause == DisconnectCause.DisconnectByClientTimeout)
		{
			Analytics.CustomEvent("OnConnectionFail::DisconnectByClientTimeout");
		}
		Debug.Log("OnConnectionFail: " + cause.ToString());
		// Dumps the peer's resend and queue counters and the longest dispatch, send and callback
		// gaps, to help find where the connection stalled.
		if (PhotonNetwork.networkingPeer != null)
		{
			Debug.Log("ResentReliableCommands:" + PhotonNetwork.networkingPeer.ResentReliableCommands.ToString());
			Debug.Log("QuickResendAttempts:" + PhotonNetwork.networkingPeer.QuickResendAttempts.ToString());
			Debug.Log("QueuedIncomingCommands:" + PhotonNetwork.networkingPeer.QueuedIncomingCommands.ToString());
			Debug.Log("QueuedOutgoingCommands:" + PhotonNetwork.networkingPeer.QueuedOutgoingCommands.ToString());
			Debug.Log("PacketLossByCrc:" + PhotonNetwork.networkingPeer.PacketLossByCrc.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestDeltaBetweenDispatching:" + this.LongestDeltaBetweenDispatching.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestDeltaBetweenSending:" + this.LongestDeltaBetweenSending.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestOpResponseCallback:" + this.LongestOpResponseCallback.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestOpResponseCallbackOpCode:" + this.LongestOpResponseCallbackOpCode.ToString());
		}
		// A non-master client in an online game leaves at once and shows an error one second
		// later. The error-menu check keeps the error from showing twice when several failure
		// callbacks arrive together.
		if (!PhotonNetwork.offlineMode && !this.MainMenu.ContainsActiveMenuOfType(typeof(PLErrorMessageMenu)) && !PhotonNetwork.isMasterClient)
		{
			this.OnLeaveGame(true);
			StartCoroutine(AddErrorMsgMenu("Connection Failure. Host might have dropped game!", 1f));
		}
	}

	/// <summary>
	/// Any online client leaves the game when the master client changes, even the one that becomes
	/// the new master. forceLeaveGame is true, so no SendGameOver notification goes out.
	/// </summary>
	private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		Debug.Log("OnMasterClientSwitched");
		if (!PhotonNetwork.offlineMode && !this.MainMenu.ContainsActiveMenuOfType(typeof(PLErrorMessageMenu)))
		{
			this.OnLeaveGame(true);
			StartCoroutine(AddErrorMsgMenu("Connection Failure. Host might have dropped game!", 1f));
		}
	}

	/// <summary>
	/// Writes the same recovery save as OnConnectionFail when this client was master. It then
	/// offers a reconnect menu instead of leaving; the type check keeps a second copy from being
	/// stacked on top.
	/// </summary>
	private void OnDisconnectedFromPhoton()
	{
		if (PhotonNetwork.isMasterClient)
		{
			string inFileName = PLSaveGameIO.Instance.GenerateNewSaveFileName("LastRecoveredSave");
			PLSaveGameIO.Instance.SaveToFile(inFileName);
		}
		Debug.Log("OnDisconnectedFromPhoton");
		if (PhotonNetwork.networkingPeer != null)
		{
			Debug.Log("ResentReliableCommands:" + PhotonNetwork.networkingPeer.ResentReliableCommands.ToString());
			Debug.Log("QuickResendAttempts:" + PhotonNetwork.networkingPeer.QuickResendAttempts.ToString());
			Debug.Log("QueuedIncomingCommands:" + PhotonNetwork.networkingPeer.QueuedIncomingCommands.ToString());
			Debug.Log("QueuedOutgoingCommands:" + PhotonNetwork.networkingPeer.QueuedOutgoingCommands.ToString());
			Debug.Log("PacketLossByCrc:" + PhotonNetwork.networkingPeer.PacketLossByCrc.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestDeltaBetweenDispatching:" + this.LongestDeltaBetweenDispatching.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestDeltaBetweenSending:" + this.LongestDeltaBetweenSending.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestOpResponseCallback:" + this.LongestOpResponseCallback.ToString());
			Debug.Log("TrafficStatsGameLevel.LongestOpResponseCallbackOpCode:" + this.LongestOpResponseCallbackOpCode.ToString());
		}
		if (!PhotonNetwork.offlineMode && !this.MainMenu.ContainsActiveMenuOfType(typeof(PLPhotonReconnectMenu)))
		{
			this.MainMenu.AddActiveMenu(new PLPhotonReconnectMenu());
		}
	}

	/// <summary>
	/// When a player joins while the player ship is mid-warp toward a known sector, the master
	/// sends that sector's starmap data and position. The RPC goes to all other clients, not only
	/// the one who joined. LastPlayerConnectedTime uses scaled Time.time, unlike the real-time
	/// session clocks.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer photonPlayer)
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp
				&& PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
			{
				PLSectorInfo psectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
				PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
				{
					PLServer.StarmapDataFromSector(psectorInfo),
					psectorInfo.Position
				});
			}
			LastPlayerConnectedTime = Time.time;
		}
	}

	/// <summary>
	/// Only the master tracks the roster. It takes the first PLPlayer bound to the departing
	/// PhotonPlayer, ends that player's Steam auth session if Steam is up and the ID is set, then
	/// removes the player. If no match is found, nothing changes.
	/// </summary>
	private void OnPhotonPlayerDisconnected(PhotonPlayer photonPlayer)
	{
		if (PhotonNetwork.isMasterClient && PLServer.Instance != null && photonPlayer != null)
		{
			PLPlayer plplayer = null;
			foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
			{
				if (plplayer2 != null && plplayer2.GetPhotonPlayer() == photonPlayer)
				{
					plplayer = plplayer2;
					break;
				}
			}
			if (plplayer != null)
			{
				if (SteamManager.Initialized && plplayer.GetPhotonPlayer() != null && plplayer.GetPhotonPlayer().SteamID != Steamworks.CSteamID.Nil)
				{
					Steamworks.SteamUser.EndAuthSession(plplayer.GetPhotonPlayer().SteamID);
				}
				PLServer.Instance.RemovePlayer(plplayer);
			}
		}
	}

	/// <summary>
	/// The four OnServerCreatedRoom variants differ only in the arguments given to
	/// ServerWaitForHubIDAndLoadLevel. This one starts a new game with the chosen ironman and
	/// reflect flags. StartCoroutine runs the coroutine up to its first yield before the menus
	/// close.
	/// </summary>
	public void OnServerCreatedRoom(bool ironmanMode, bool reflect)
	{
		StartCoroutine(ServerWaitForHubIDAndLoadLevel(false, true, null, ironmanMode, reflect, false, false, null));
		MainMenu.CloseAllActiveMenus();
		PLEncounterManager.Instance.IsInPreGame = false;
		Debug.Log("OnCreatedRoom");
		Debug.Log("Server initialized");
		Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Loading from a save passes false in the second argument along with the save data. The
	/// ironman and reflection flags come from the save, not from the caller.
	/// </summary>
	public void OnServerCreatedRoomFromSaveInfo(SaveGameData inSaveData)
	{
		StartCoroutine(ServerWaitForHubIDAndLoadLevel(false, false, inSaveData, inSaveData.IronmanMode, inSaveData.PS_IsReflection, false, false, null));
		MainMenu.CloseAllActiveMenus();
		PLEncounterManager.Instance.IsInPreGame = false;
		Debug.Log("OnCreatedRoom");
		Debug.Log("Server initialized");
		Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Same as a fresh game, but the sixth argument is true.
	/// </summary>
	public void OnServerCreatedRoomForAcademy()
	{
		StartCoroutine(ServerWaitForHubIDAndLoadLevel(false, true, null, false, false, true, false, null));
		MainMenu.CloseAllActiveMenus();
		PLEncounterManager.Instance.IsInPreGame = false;
		Debug.Log("OnCreatedRoom");
		Debug.Log("Server initialized");
		Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Like the academy variant, but the seventh argument is also true.
	/// </summary>
	public void OnServerCreatedRoomForCombatTraining()
	{
		StartCoroutine(ServerWaitForHubIDAndLoadLevel(false, true, null, false, false, true, true, null));
		MainMenu.CloseAllActiveMenus();
		PLEncounterManager.Instance.IsInPreGame = false;
		Debug.Log("OnCreatedRoom");
		Debug.Log("Server initialized");
		Instance.Stats_GameStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Soak-test loop that runs while the application plays. Each tick waits 2–4 s of scaled time,
	/// so every counter counts ticks, not seconds. After each create or join, the loop idles until
	/// TimeSinceCreatedOrJoinedGame reaches 5: ticks 1–4 only log, and tick 5 acts.
	/// </summary>
	private IEnumerator RunTeamSpeakUnitTest()
	{
		float TimeLoading = 0f;

		float TimeDisconnectedPhoton = 0f;

		float TimeSinceCreatedOrJoinedGame = 0f;
		while (Application.isPlaying)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
			TimeSinceCreatedOrJoinedGame += 1f;
			Debug.Log("RunTeamSpeakUnitTest: " + System.DateTime.Now.ToShortTimeString());
			Debug.Log("timeLoading: " + TimeLoading.ToString());
			Debug.Log("timeDisconnectedPhoton: " + TimeDisconnectedPhoton.ToString());
			Debug.Log("timeSinceCreatedOrJoinedGame: " + TimeSinceCreatedOrJoinedGame.ToString());
			if (TimeSinceCreatedOrJoinedGame < 5f)
			{
				Debug.Log("timeSinceCreatedOrJoinedGame < 5f: continue");
			}
			else
			{
				bool AllowedToContinue = false;
				// Exceptions are logged and swallowed so one failure does not end the loop. The
				// yields sit outside the try because C# does not allow yield return inside a try
				// block that has a catch.
				try
				{
					// A pending reconnect menu counts as disconnected. After six such ticks
					// (counter above 5) offline mode is switched off and a reconnect through the
					// saved region starts.
					if (!PhotonNetwork.connected || (MainMenu.GetActiveMenuCount() > 0 && MainMenu.GetTopActiveMenu().GetType() == typeof(PLPhotonReconnectMenu)))
					{
						TimeDisconnectedPhoton += 1f;
						if (TimeDisconnectedPhoton > 5f)
						{
							TimeDisconnectedPhoton = 0f;
							if (PhotonNetwork.offlineMode)
							{
								PhotonNetwork.offlineMode = false;
							}
							PLGlobal.ConnectToPhotonUsingSavedRegion();
						}
						TimeLoading = 0f;
					}
					else
					{
						TimeDisconnectedPhoton = 0f;
						// Once loaded and in a room, each tick has a 1-in-100 chance of leaving
						// and a 50% chance of forcing voice transmission. Loaded with no room is
						// the only state that goes on to join or create one.
						if (PLLoader.Instance.IsLoaded)
						{
							TimeLoading = 0f;
							if (PhotonNetwork.room != null)
							{
								//Lower this number if you are testing leave game code.
								if (UnityEngine.Random.Range(0, 100) == 2)
								{
									PLLoader.Instance.IsWaitingOnNetwork = true;
									Instance.StartCoroutine("DelayedLeaveGame", 0.5f);
									Debug.Log("RunTeamSpeakUnitTest.DelayedLeaveGame");
								}
								PLVoiceChatManager.Instance.ForceTalk = (UnityEngine.Random.Range(0, 2) == 0);
							}
							else
							{
								PLVoiceChatManager.Instance.ForceTalk = false;
								AllowedToContinue = true;
							}
						}
						else if (PhotonNetwork.room != null)
						{
							TimeLoading += 1f;
							if (TimeLoading > 30f)
							{
								TimeLoading = 0f;
								Instance.StartCoroutine("DelayedLeaveGame", 0.5f);
								Debug.Log("RunTeamSpeakUnitTest.DelayedLeaveGame");
							}
						}
					}
				}
				catch (Exception ex)
				{
					Debug.Log("RunTeamSpeakUnitTest Exception:" + ex.Message);
					Debug.Log("RunTeamSpeakUnitTest Exception (String):" + ex.ToString());
				}
				// Outside the lobby, the loop joins it and waits one second so the room list has
				// time to fill. Only 1 tick in 8 then tries to enter a game.
				if (AllowedToContinue)
				{
					if (!PhotonNetwork.insideLobby)
					{
						PhotonNetwork.JoinLobby();
						yield return new WaitForSeconds(1f);
					}
					//Lower this number if you are testing joining rooms.
					if (UnityEngine.Random.Range(0, 8) == 2)
					{
						// Rooms are counted first so the loop can choose between joining and
						// creating. The first non-null room is joined, and the counter resets so
						// the next four ticks are idle.
						int NumberOfRooms = 0;
						foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
						{
							if (roomInfo != null)
							{
								NumberOfRooms++;
							}
						}
						if (NumberOfRooms > 0)
						{
							foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
							{
								if (roomInfo != null)
								{
									Instance.JoinRoom(roomInfo);
									Instance.StartCoroutine("ServerWaitForNetwork");
									PLLoader.Instance.IsWaitingOnNetwork = true;
									TimeSinceCreatedOrJoinedGame = 0f;
									Debug.Log(System.DateTime.Now.ToLongTimeString() + "     RunTeamSpeakUnitTest.JoinRoom");
									break;
								}
							}
						}
						else
						{
							// With no rooms listed, a public five-player room is created. The keys
							// in customRoomPropertiesForLobby are the ones shown in lobby
							// listings, so a room list can show them without joining. The create
							// path is then treated as a host's own created room.
							ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
							hashtable.Add("Ship_Name", "TEAMSPEAK UNIT TEST");
							hashtable.Add("Ship_Type", Instance.SelectedShipTypeID.ToString());
							hashtable.Add("CurrentPlayersPlusBots", 1);
							hashtable.Add("Private", false);
							Instance.IsPrivateGame = false;
							Instance.PrivateGameHash = "";
							RoomOptions roomOptions = new RoomOptions();
							roomOptions.isOpen = true;
							roomOptions.isVisible = true;
							roomOptions.maxPlayers = 5;
							roomOptions.customRoomPropertiesForLobby = new string[]
							{
								"Ship_Name",
								"Private",
								"Ship_Type",
								"CurrentPlayersPlusBots"
							};
							roomOptions.customRoomProperties = hashtable;
							PhotonNetwork.CreateRoom("TEAMSPEAK TESTING", roomOptions, new TypedLobby());
							Instance.StartCoroutine("ServerWaitForNetwork");
							Instance.OnServerCreatedRoom(false, false);
							PLLoader.Instance.IsWaitingOnNetwork = true;
							TimeSinceCreatedOrJoinedGame = 0f;
							Debug.Log(System.DateTime.Now.ToLongTimeString() + "     RunTeamSpeakUnitTest.CreateRoom");
						}
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Waits 0.15 s of scaled time before changing the bot's looks. Gender is male for Range(0,100)
	/// values 0–49, a 50% chance. Race is a whole number from 0 to 2. The decrypted values are then
	/// sent to all other clients.
	/// </summary>
	public IEnumerator DelayedRandomizeAppearance_SimpleBotPlayer(PLPlayer newPlayer, bool randomRaceAndGender = true)
	{
		yield return new WaitForSeconds(0.15f);
		if (randomRaceAndGender)
		{
			newPlayer.SetGender(UnityEngine.Random.Range(0, 100) < 50);
			newPlayer.SetRace(UnityEngine.Random.Range(0, 3));
		}
		newPlayer.photonView.RPC("SetGender", PhotonTargets.Others, new object[]
		{
			newPlayer.Gender_IsMale.GetDecrypted()
		});
		newPlayer.photonView.RPC("SetRace", PhotonTargets.Others, new object[]
		{
			newPlayer.RaceID.GetDecrypted()
		});
		// Only the custom pawn data for the current cosmetic type is randomized. Every slot in
		// MyCustomPawnData is still sent, each with its index, so other clients hold the full set.
		newPlayer.RandomizeCustomPawnData(newPlayer.GetPawn().CustomPawn, newPlayer.MyCustomPawnData[newPlayer.GetPawnCosmeticType()], false);
		for (int i = 0; i < newPlayer.MyCustomPawnData.Length; i++)
		{
			newPlayer.StartCoroutine(newPlayer.SendCustomPawnDataToOtherPlayers(newPlayer.MyCustomPawnData[i], i, false));
		}
		yield break;
	}

	/// <summary>
	/// A session ticket is requested only while AuthTicket is Invalid, so repeat calls reuse the
	/// first ticket. The 1024-byte buffer gets the ticket, and AuthTicketLen holds how many bytes
	/// were written. The server ID is rebuilt from the account ID on every call, in the public
	/// universe with the anonymous game server account type.
	/// </summary>
	public void SetSteamAuthTicket(uint steamServerAccountID)
	{
		Debug.Log("SetSteamAuthTicket     steamServerAccountID: " + steamServerAccountID.ToString());
		if (AuthTicket == Steamworks.HAuthTicket.Invalid)
		{
			AuthTicketData = new byte[1024];
			AuthTicketLen = 0U;
			AuthTicket_GotOKResponse = false;
			Debug.Log("GetAuthSessionTicket");
			AuthTicket = Steamworks.SteamUser.GetAuthSessionTicket(AuthTicketData, 1024, out AuthTicketLen);
			Debug.Log("GetAuthSessionTicket: " + AuthTicket.m_HAuthTicket.ToString());
		}
		AuthServerSteamID = new Steamworks.CSteamID(new Steamworks.AccountID_t(steamServerAccountID), Steamworks.EUniverse.k_EUniversePublic, Steamworks.EAccountType.k_EAccountTypeAnonGameServer);
	}

	/// <summary>
	/// Ends the current auth session only if one is set and its 64-bit ID differs from the given
	/// value. It then resets AuthServerSteamID to Nil so it is not ended twice.
	/// </summary>
	public void ClearSteamAuthSession(uint steamServerID)
	{
		if (AuthServerSteamID != Steamworks.CSteamID.Nil && AuthServerSteamID.m_SteamID != steamServerID)
		{
			Steamworks.SteamUser.EndAuthSession(AuthServerSteamID);
			AuthServerSteamID = Steamworks.CSteamID.Nil;
		}
	}

	/// <summary>
	/// Clears the Verified flag on the local Photon player only if it is set.
	/// </summary>
	public void ClearVerify()
	{
		if (PhotonNetwork.player != null && PhotonNetwork.player.Verified)
		{
			Debug.Log("Unverifying myself");
			PhotonNetwork.player.Verified = false;
		}
	}

	/// <summary>
	/// Return the Steam Cloud save-file count and limit as last recorded in fields.
	/// </summary>
	public int GetSteamCloudQuota_SaveFileCount() { return SteamCloud_SaveGame_LastFileCount; }
	public int GetSteamCloudQuota_SaveFileMax() { return SteamCloud_SaveGame_FileCountMax; }

	// THIS LIST MUST STAY UP TO DATE WITH NEW TIPS AS COME OUT!
	private void SetupTips()
	{
		// The next-tip index lives in the options file, so tips carry on across sessions. On first
		// run it is created as 0.
		if (PLXMLOptionsIO.Instance.CurrentOptions.HasStringValue("TipNumber"))
		{
			TipNumber = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TipNumber");
		}
		else
		{
			TipNumber = 0;
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TipNumber", TipNumber.ToString());
		}
		// Tips are picked by their position in this list. Inserting or reordering entries changes
		// which tip a returning player sees next, because the saved TipNumber is an index into the
		// list.
		TipStrings.Clear();
		TipStrings.Add("Visit the Academy to learn more about many topics from the basics of operating a starship to class-specific roles.");
		TipStrings.Add("Nebulas block long range transmissions, which means you won't lose reputation or become flagged while inside a nebula sector.");
		TipStrings.Add("Atriums will continue to respawn enemy crewmembers until their claim on their ship is removed. Likewise, your atrium will continue to respawn you unless enemy boarders take over your ship.");
		TipStrings.Add("In Colonial Union space, cargo inspection stations send orders over long range comms to check ships for contraband. You will have a limited number of jumps to comply, or your ship will be flagged for avoiding the inspection.");
		TipStrings.Add("Sector Commanders are incredibly difficult fights in space shown as ! on the starmap. Be prepared before warping into such sectors.");
		TipStrings.Add("You can change your appearance in-game at Barber stations which are located at any of the major hubs.");
		TipStrings.Add("You can reset your talents in-game at Neural Rewriters which are located at any of the major hubs.");
		TipStrings.Add("Chaotic actions such as destroying ships, getting free repairs, or extorting crews can increase chaos faster.");
		TipStrings.Add("Ammo reserves refresh every warp jump.");
		TipStrings.Add("Ship components labeled red are contraband. If you are found guilty of transporting contraband during a cargo inspection, your ship will be flagged and attacked. Take care to hide or dispose of any illicit goods.");
		TipStrings.Add("Some Alliance of Gentlemen ships have hidden rooms for storing contraband cargo.");
		TipStrings.Add("Drinking alcohol while piloting a starship is very irresponsible!");
		TipStrings.Add("During ship hailing, the Captain can try to determine the chance of success for certain dialog options by pressing the buttons with the magnifying glass. But be wary. Doing this too many times may provoke a hostile response.");
		TipStrings.Add("Consuming biscuits can help in a variety of situations. There are many flavors that have different effects such as boosting weapon damage, increasing fire resistance, and even cheating death.");
		TipStrings.Add("Crumbly biscuits have area of effect abilities that benefit your nearby crewmembers.");
		TipStrings.Add("Only one biscuit effect can be active at a time. When you eat a biscuit, be mindful before you consume another flavor.");
		TipStrings.Add("A blind jump is unlocked by the Captain and forces the ship into an immediate warp jump. The outcome can be very unexpected, potentially dropping your ship into a dangerous sector or somewhere on the other side of the galaxy. Blind jumps can be activated even if the ship has no fuel capsules.");
		TipStrings.Add("Remember to stock up on fuel capsules. Not only are they necessary for jumping the ship, but they can also be used to recharge programs and spawn ammo clips.");
		TipStrings.Add("Not sure how a particular ship system works? You can check out in the in-game manual in the ESC menu at any time!");
		TipStrings.Add("Each ship has a different layout. Take some time to familiarize yourself with your ship so you can efficiently maneuver through it.");
		TipStrings.Add("Turning off the core safety toggle on your reactor will prevent your ship from shutting down if it overheats. This can give you more time to use your reactor at a high temperature, which can be very useful in a fight. Be vigilant, however, as the stability of your reactor core will degrade. If it reaches critical instability, it will need to be ejected to prevent the ship from exploding.");
		TipStrings.Add("If you need to eject your reactor core, remember to reroute power from auxiliary systems so you can maneuver your ship away from the unstable core.");
		TipStrings.Add("If you don't have an antivirus program installed and your ship is infected with a virus, you can restart the ship with the startup switchboard to clear any viruses.");
		TipStrings.Add("When restarting your ship from the startup switchboard, remember to reboot your ship's computer screens by pressing Manual Override at the Scientist's station.");
		TipStrings.Add("Sylvassi characters can activate a personal cloak that makes them invisible. This ability will last for a short time or until they fire a weapon.");
		TipStrings.Add("Overcharge gives your ship a boost of power, but too much will cause your ship to shut down.");
		TipStrings.Add("Certain asteroids, heat vents, and nearby stars can emit a lot of heat. If your ship stays near the heat source for too long, it will overheat and spawn fires.");
		TipStrings.Add("If a fire on your ship grows too big, it will diminish your oxygen supply. With no oxygen, fires will die out on their own, but crewmembers that need oxygen will be harmed unless they put on exosuits.");
		TipStrings.Add("Damaged ship systems can spawn fires. Check the status screen to determine if any of your ship systems are damaged or on fire.");
		TipStrings.Add("Some turrets and handheld weaponry are better suited for short range combat. Be sure to check the range of your turrets and accuracy of your weapons before getting into a fight.");
		TipStrings.Add("Coolant is cheap and available at any trading station. Don't hesitate to use it.");
		TipStrings.Add("When firing the main turret, holding the button until the two red rings are aligned will boost the turret's damage.");
		TipStrings.Add("Missions received through long range comms are usually timed and must be completed within a certain jump count. Keep an eye on your remaining jumps under the mission's objectives in your TAB menu.");
		TipStrings.Add("Mission items are usually labeled blue and cannot be sold at shops. If your mission requires an item that isn't labeled blue, remember not to sell it!");
		TipStrings.Add("The atomizer is for extracting chemical compounds from research materials. Research materials will indicate which compounds they contain under their description in the inventory menu. If an item doesn't contain a compound for research, it won't increase the reserves of your research station.");
		TipStrings.Add("In addition to checking cargo, inspection bots will search lockers and your personal inventory for contraband. You can use the atomizer to get rid of illicit items before a cargo inspection.");
		TipStrings.Add("It's often a good idea to have more than one shield boost program installed on your ship.");
		TipStrings.Add("Check the status screen to determine if an enemy ship has a functioning life support system before boarding without an exosuit.");
		TipStrings.Add("An enemy ship can be boarded when its shield drops below its quantum shield percentage.");
		TipStrings.Add("An instant antivirus program is always useful, even if your ship has a high cyberdefense rating.");
		TipStrings.Add("When your ship has high enough detection of an enemy vessel, the Scientist can use sensor exploits to target damage and weaken the enemy ship.");
		TipStrings.Add("Every warp or expending of a fuel capsule spawns a clip in the ammo crate. Remember to pick it up.");
		TipStrings.Add("The Scientist can drag and drop programs to change their recharge order.");
		TipStrings.Add("The Sylvassi Cypher Lab can teach you how to solve the cyphers found on planets across the galaxy.");
		TipStrings.Add("The healing beam rifle can heal multiple crewmembers at the same time and can also damage enemies.");
		TipStrings.Add("Weapon damage is increased if you get a headshot on an enemy.");
		TipStrings.Add("A glowing blue spot on an asteroid or space debris indicates that there is a research material or experience. The Scientist can pick it up by firing a sensor probe at it.");
		TipStrings.Add("As a Colonial Union or W.D. Corporation crew, you will lose reputation with your faction if you refuse mission orders from your headquarters.");
		TipStrings.Add("Chaos increases the overall difficulty of the game. Chaos is gained by warping, fighting other ships, and performing acts of piracy.");
		TipStrings.Add("The list of ships on the upper right of the screen are arranged by distance from your position. The first ship on that list is the one you are currently closest to.");
		TipStrings.Add("The captain button in the crew section of the TAB menu can be used by the Captain to adjust the crew's allowance and create custom orders.");
		TipStrings.Add("Inventory items have weight. Exceeding your weight limit will lower your speed and prevent you from sprinting.");
	}

	/// <summary>
	/// Shows tips in order and saves the advanced index after each one. For example, a saved 3
	/// returns entry 3 and stores 4. Once TipNumber reaches the count, tips are drawn at random and
	/// the index stops changing. An empty list returns "".
	/// </summary>
	public string GetNextTipString()
	{
		string text;
		if (TipNumber < TipStrings.Count)
		{
			text = TipStrings[TipNumber];
			TipNumber++;
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("TipNumber", TipNumber.ToString());
		}
		else if (TipStrings.Count > 0)
		{
			text = TipStrings[UnityEngine.Random.Range(0, TipStrings.Count)];
		}
		else
		{
			text = "";
		}
		return text;
	}
}
