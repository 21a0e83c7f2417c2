/*
 * Handles crew joins and departures, chat and ship-log broadcasts, ship claiming and theft,
 * reactor-core ejection and the syncing of ship state between clients. Ship state goes out two
 * ways: the Send methods pack values under byte keys with an estimated server time and raise them
 * unreliably as events 14 and 15, and the Handle methods unpack them on non-master clients. The
 * Handle methods drop packets older than the last one seen for each ship, and they skip fields the
 * local player changed within a short grace window. ClaimShip and EnemyClaimShip apply their
 * change where they run, and the master then re-sends them to the others. Player IDs, for humans
 * and bots, come from one shared counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Runs the whole departure in order: announce the logout, move the player's items into their
	/// class locker, clear their data, drop them from AllPlayers, then network-destroy the pawn and
	/// the player object.
	/// </summary>
	public void RemovePlayer(PLPlayer inPlayer)
	{
		if (inPlayer != null)
		{
			// Sent before anything is torn down, so the player's name can still be read.
			this.photonView.RPC("LogoutMessage", PhotonTargets.All, new object[] { inPlayer.GetPlayerName(false) });
			// A negative class ID means the player has no class, so there is no ClassInfos entry
			// whose locker could take the items.
			if (inPlayer.GetClassID() >= 0)
			{
				PLPawnInventoryBase lockerInventory = PLServer.Instance.ClassInfos[inPlayer.GetClassID()].ClassLockerInventory;
				// The loop walks a copy because each swap RPC may change MyInventory.AllItems
				// while the loop is still running.
				List<PLPawnItem> items = new List<PLPawnItem>();
				items.AddRange(inPlayer.MyInventory.AllItems);
				foreach (PLPawnItem item in items)
				{
					// Slots of type NONE hold nothing, so they are not sent to the locker.
					if (item.PawnItemType != EPawnItemType.NONE)
					{
						inPlayer.MyInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, new object[]{lockerInventory.InventoryID,
						item.NetID});
					}
				}
			}
			ClearPlayerData(inPlayer);
			this.AllPlayers.Remove(inPlayer);
			if (inPlayer.GetPawn() != null)
			{
				inPlayer.GetPawn().transform.parent = null;
				inPlayer.GetPawn().gameObject.SetActive(true);
				PhotonNetwork.Destroy(inPlayer.GetPawn().gameObject);
			}
			// The player object is destroyed last, because the pawn is only reachable through it.
			PhotonNetwork.Destroy(inPlayer.gameObject);
		}
	}

	[PunRPC]
	private void LogoutMessage(string playerName)
	{
		// The localized template keeps its [STR0] placeholder until the player's name is put in;
		// the ship log gets the raw template and the name as a separate argument.
		PLNetworkManager.Instance.ConsoleText.Insert(0, PLLocalize.Localize("[STR0] has left the crew!", false).Replace("[STR0]", playerName));
		this.AddToShipLog_OneString("CRW", "[STR0] has left the crew!", Color.white, true, playerName, null, null, -1, 0);
	}

	[PunRPC]
	public void PlayPTIntroCutscene()
	{
		StartCoroutine(DelayedPlayPTIntroCutscene());
	}

	/// <summary>
	/// Waits 0.5 s, then polls every 0.05 s until the loader has reported loaded and not waiting on
	/// the network for 3 polls in a row. Any poll that is not ready sets the streak back to 0.
	/// After 400 polls (about 20 s) the clip plays anyway, ready or not.
	/// </summary>
	private IEnumerator DelayedPlayPTIntroCutscene()
	{
		yield return new WaitForSeconds(0.5f);
		int loops = 0;
		int framesActive = 0;
		while (framesActive < 3 && loops < 400)
		{
			if (!PLLoader.Instance.IsLoaded || PLLoader.Instance.IsWaitingOnNetwork)
			{
				framesActive = 0;
			}
			else
			{
				framesActive++;
			}
			loops++;
			yield return new WaitForSeconds(0.05f);
		}
		PLCameraSystem.Instance.SetCurrentlyPlayingVideoClip(PLGlobal.Instance.PTIntroVideo, PLGlobal.Instance.PTIntroVideo_VP8, true, "pt_intro", false, null);
		yield break;
	}

	[PunRPC]
	public void PlayAbyssIntroCutscene()
	{
		StartCoroutine(DelayedPlayAbyssIntroCutscene());
	}

	/// <summary>
	/// Uses the same wait as the PT intro (0.5 s, then 3 ready polls in a row, capped at 400 polls)
	/// before it plays the abyss clip.
	/// </summary>
	private IEnumerator DelayedPlayAbyssIntroCutscene()
	{
		yield return new WaitForSeconds(0.5f);
		int loops = 0;
		int framesActive = 0;
		while (framesActive < 3 && loops < 400)
		{
			if (!PLLoader.Instance.IsLoaded || PLLoader.Instance.IsWaitingOnNetwork)
			{
				framesActive = 0;
			}
			else
			{
				framesActive++;
			}
			loops++;
			yield return new WaitForSeconds(0.05f);
		}
		PLCameraSystem.Instance.SetCurrentlyPlayingVideoClip(PLGlobal.Instance.AbyssIntroVideo, PLGlobal.Instance.AbyssIntroVideo_VP8, true, "abyss_intro", false, null);
		yield break;
	}

	[PunRPC]
	private void LoginMessage(PhotonPlayer newPhotonPlayer, string playerName)
	{
		// Only the master creates the new player object and sends the late encounter info. Every
		// client still prints the join line.
		if (PhotonNetwork.isMasterClient && newPhotonPlayer != null)
		{
			this.SpawnNewPlayer(newPhotonPlayer, playerName);
			StartCoroutine(SendClientLateEncounterInfo());
		}
		PLNetworkManager.Instance.ConsoleText.Insert(0, playerName + " " + PLLocalize.Localize("has joined the crew!", false));
		this.AddToShipLog("CRW", playerName + " " + PLLocalize.Localize("has joined the crew!", false), Color.white, true, null, null, -1, 0);
	}

	[PunRPC]
	private void LoginMessageForBot(string playerName, int classID)
	{
		// The name and class ID go inside the same class markers that TeamMessage strips from chat
		// text.
		PLNetworkManager.Instance.ConsoleText.Insert(0, "[&%~[C" + classID.ToString() + " " + playerName + " ]&%~] " + PLLocalize.Localize("has joined the crew!", false));
		this.AddToShipLog("CRW", playerName + " " + PLLocalize.Localize("has joined the crew!", false), Color.white, true, null, null, -1, 0);
	}

	[PunRPC]
	private void ClassChangeMessage(string playerName, int classID)
	{
		PLNetworkManager.Instance.ConsoleText.Insert(0, playerName + " " + PLLocalize.Localize("is now", false) + " [&%~[C" + classID.ToString() + " " + PLLocalize.Localize("The", false) + " " + PLPlayer.GetClassNameFromID(classID) + " ]&%~]");
		this.AddToShipLog("CRW", playerName + " " + PLLocalize.Localize("is now The ", false) + PLPlayer.GetClassNameFromID(classID), Color.white, true, null, null, -1, 0);
	}

	[PunRPC]
	private void SystemMessage(string message)
	{
		PLNetworkManager.Instance.ShipLogText.Insert(0, message);
	}

	[PunRPC]
	private void TeamMessage(string message, int playerID, PhotonMessageInfo pmi)
	{
		PLPlayer playerAtID = GetPlayerAtID(playerID);
		// The message is shown only when the player at that ID is on crew team 0 and the Photon
		// sender really owns that player.
		if (playerAtID != null && playerAtID.TeamID == 0 && playerAtID.GetPhotonPlayer() == pmi.sender)
		{
			// Class markers are removed from the typed text, so only the name prefix added below
			// carries them.
			string text = message.Replace("[&%~[C", "").Replace(" ]&%~]", "");
			if (text.Length > 0)
			{
				// Overlong text is cut to its first 500 characters, with " ..." added; a
				// 620-character message shows 500 characters and then " ...".
				if (text.Length > 500)
				{
					text = text.Substring(0, 500) + " ...";
				}
				PLNetworkManager.Instance.ConsoleText.Insert(0, "[&%~[C" + playerAtID.GetClassID().ToString() + " " + playerAtID.GetPlayerName(false) + " <" + playerAtID.GetClassName() + "> ]&%~]: " + text);
				PLInGameUI.Instance.ForceChatTextAsDirty = true;
			}
		}
	}

	[PunRPC]
	private void ConsoleMessage(string message)
	{
		PLNetworkManager.Instance.ConsoleText.Insert(0, message);
	}

	/// <summary>
	/// Claims a ship for the crew, which is team 0. If the target is on team 1, it only loses that
	/// team and becomes -1, so it takes a second claim to take it. Any other team except 0 hands
	/// the ship to the crew. A ship already on team 0 only has its starting-ship links cleared.
	/// </summary>
	[PunRPC]
	private void ClaimShip(int inShipID)
	{
		PLShipInfo claimedShip = null;
		claimedShip = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		// Unknown ship IDs, and the crew's current ship, are ignored.
		if (claimedShip != null && claimedShip != PLEncounterManager.Instance.PlayerShip)
		{
			// Any player who started on the claimed ship loses it as a starting ship before the
			// new owners are set.
			foreach (PLPlayer player in this.AllPlayers)
			{
				if (player != null && player.StartingShip == claimedShip)
				{
					player.StartingShip = null;
				}
			}
			if (claimedShip.TeamID == 1)
			{
				claimedShip.TeamID = -1;
				claimedShip.photonView.RPC("DoClaimRemovedVisuals", PhotonTargets.All, Array.Empty<object>());
				if (PhotonNetwork.isMasterClient)
				{
					PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
					{
						"ENEMY SHIP CLAIM REMOVED!",
						Color.white,
						0,
						"SHIP"
					});
				}
			}
			else if (claimedShip.TeamID != 0)
			{
				// The old player ship becomes unowned (-1) and passes its captain target to the
				// new ship; its own target and sensor-dish controller are cleared.
				if (PLEncounterManager.Instance.PlayerShip != null)
				{
					PLEncounterManager.Instance.PlayerShip.TeamID = -1;
					claimedShip.CaptainTargetedSpaceTargetID = PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID;
					PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID = -1;
					PLEncounterManager.Instance.PlayerShip.SensorDishControllerPlayerID = -1;
				}
				else
				{
					claimedShip.CaptainTargetedSpaceTargetID = -1;
				}
				if (PhotonNetwork.isMasterClient)
				{
					PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
					{
						"SHIP CLAIMED!",
						Color.blue,
						0,
						"SHIP"
					});
				}
				// An empty actor ID and cleared hunter flags remove the ship's old encounter role.
				claimedShip.TeamID = 0;
				claimedShip.SelectedActorID = "";
				claimedShip.IsRelicHunter = false;
				claimedShip.IsBountyHunter = false;
				if (PhotonNetwork.isMasterClient)
				{
					// On the master, the claimed ship's persistent record leaves AllPSIs. The old
					// player ship gets a fresh record for the current sector with EnsureNoCrew, so
					// it stays in the world as an abandoned ship.
					if (claimedShip.PersistantShipInfo != null)
					{
						if (PLServer.Instance.AllPSIs.Contains(claimedShip.PersistantShipInfo))
						{
							PLServer.Instance.AllPSIs.Remove(claimedShip.PersistantShipInfo);
						}
						claimedShip.PersistantShipInfo = null;
					}
					if (PLEncounterManager.Instance.PlayerShip != null)
					{
						PLEncounterManager.Instance.PlayerShip.PersistantShipInfo = new PLPersistantShipInfo(PLEncounterManager.Instance.PlayerShip.ShipTypeID, PLEncounterManager.Instance.PlayerShip.FactionID, GetCurrentSector(), 0, false, PLEncounterManager.Instance.PlayerShip.IsFlagged, false, -1, -1);
						PLEncounterManager.Instance.PlayerShip.PersistantShipInfo.EnsureNoCrew = true;
						PLEncounterManager.Instance.PlayerShip.PersistantShipInfo.ShipName = PLEncounterManager.Instance.PlayerShip.ShipNameValue;
						PLServer.Instance.AllPSIs.Add(PLEncounterManager.Instance.PlayerShip.PersistantShipInfo);
					}
				}
				// Every crew member (team 0) now starts on the claimed ship.
				foreach (PLPlayer crewPlayer in this.AllPlayers)
				{
					if (crewPlayer != null && crewPlayer.TeamID == 0)
					{
						crewPlayer.StartingShip = claimedShip;
					}
				}
				PLEncounterManager.Instance.PlayerShip = claimedShip;
				// The new ship is flagged when long-range comms are on and it is not the ship the
				// crew entered this sector with.
				if (!this.LongRangeCommsDisabled && PLEncounterManager.Instance.PlayerShip_WhenEnteredSector != claimedShip)
				{
					claimedShip.IsFlagged = true;
				}
				foreach (PLUIScreen screen in PLEncounterManager.Instance.PlayerShip.MyScreenBase.AllScreens)
				{
					if (screen != null)
					{
						// PlayerControlAlpha 1 gives the crew control of the screens;
						// EnemyClaimShip sets it to 0 on a stolen ship.
						screen.PlayerControlAlpha = 1f;
					}
				}
				if (PhotonNetwork.isMasterClient)
				{
					// The master applies the claim first and then relays it. The clients that
					// receive it run the same body, but they are not master, so they do not relay
					// again.
					this.photonView.RPC("ClaimShip", PhotonTargets.Others, new object[] { inShipID });
					return;
				}
			}
		}
	}

	/// <summary>
	/// Moves a ship to enemy team 1 and frees the enemy's previous ship to -1. Crew starting links
	/// to the stolen ship are cleared, and enemy players who started on the previous ship move to
	/// the stolen one. If it was the crew's ship, PlayerShip becomes null.
	/// </summary>
	[PunRPC]
	private void EnemyClaimShip(int inShipID, int currentShipID)
	{
		PLShipInfo stolenShip = null;
		stolenShip = (PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo);
		PLShipInfo currentShip = null;
		currentShip = (PLEncounterManager.Instance.GetShipFromID(currentShipID) as PLShipInfo);
		if (stolenShip != null)
		{
			stolenShip.TeamID = 1;
			if (currentShip != null)
			{
				currentShip.TeamID = -1;
			}
			if (stolenShip == PLEncounterManager.Instance.PlayerShip)
			{
				if (PhotonNetwork.isMasterClient)
				{
					PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
					{
						"YOUR SHIP HAS BEEN STOLEN!",
						Color.red,
						0,
						"SHIP"
					});
				}
				PLEncounterManager.Instance.PlayerShip = null;
			}
			foreach (PLPlayer player in this.AllPlayers)
			{
				if (player != null && player.StartingShip == stolenShip)
				{
					player.StartingShip = null;
				}
			}
			foreach (PLPlayer enemyPlayer in this.AllPlayers)
			{
				if (enemyPlayer != null && currentShip != null && enemyPlayer.StartingShip == currentShip)
				{
					enemyPlayer.StartingShip = stolenShip;
				}
			}
			// Screens of the stolen ship go to alpha 0, the opposite of ClaimShip.
			foreach (PLUIScreen screen in stolenShip.MyScreenBase.AllScreens)
			{
				if (screen != null)
				{
					screen.PlayerControlAlpha = 0f;
				}
			}
			if (PhotonNetwork.isMasterClient)
			{
				// The master re-sends the event, as ClaimShip does; receiving clients do not send
				// it again.
				this.photonView.RPC("EnemyClaimShip", PhotonTargets.Others, new object[] { inShipID, currentShipID });
			}
		}
	}

	[PunRPC]
	private void DecryptVirus(int shipID, int virusNetID)
	{
		PLShipInfoBase ship = null;
		ship = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (ship != null)
		{
			Debug.Log("DecryptVirus  shipID: " + shipID.ToString() + "   virusNetID: " + virusNetID.ToString());
			// The virus is found by its network ID and removed from the ship's components.
			ship.MyStats.RemoveShipComponentByNetID(virusNetID);
		}
	}

	[PunRPC]
	private void ShipActiveScanUpdate(int inShipID, int inActiveScanID, float inActiveScanPercent)
	{
		PLShipInfoBase ship = null;
		ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Only scan slots below the progress array's length are written.
		if (ship != null && ship.ActiveScanSensorCurrentProgress.Length > inActiveScanID)
		{
			// The percent is turned back into absolute progress: a total of 10 at 0.4 gives 4.
			ship.ActiveScanSensorCurrentProgress[inActiveScanID] = ship.ActiveScanTotalProgress[inActiveScanID] * inActiveScanPercent;
		}
	}

	/// <summary>
	/// Each value goes under a fixed byte key, 0 to 15, that HandleShipHeartbeatUpdatePartOne reads
	/// back with the same casts. Key 16 carries the estimated server time, which the receiver uses
	/// to order packets.
	/// </summary>
	public void SendUnreliableShipHeartbeatPartOneUpdateToOthers(int inShipID, float inSystemStatus0, float inSystemStatus1, float inSystemStatus2, float inSystemStatus3, float inOxygenLevel, float inTemp, float inCoolant, int inCoolantPumpState, int inAuxConfig, int SelectedMissileLauncherID, int inMinShieldIntegrity, bool inCloaking, bool inCloakingPriming, bool ocStatus, float TempVel)
	{
		Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(16);
		emptyHashtableOfCapacity.Add((byte)0, inShipID);
		emptyHashtableOfCapacity.Add((byte)1, inSystemStatus0);
		emptyHashtableOfCapacity.Add((byte)2, inSystemStatus1);
		emptyHashtableOfCapacity.Add((byte)3, inSystemStatus2);
		emptyHashtableOfCapacity.Add((byte)4, inSystemStatus3);
		emptyHashtableOfCapacity.Add((byte)5, inOxygenLevel);
		emptyHashtableOfCapacity.Add((byte)6, inTemp);
		emptyHashtableOfCapacity.Add((byte)7, inCoolant);
		emptyHashtableOfCapacity.Add((byte)8, inCoolantPumpState);
		emptyHashtableOfCapacity.Add((byte)9, inAuxConfig);
		emptyHashtableOfCapacity.Add((byte)10, SelectedMissileLauncherID);
		emptyHashtableOfCapacity.Add((byte)11, inMinShieldIntegrity);
		emptyHashtableOfCapacity.Add((byte)12, inCloaking);
		emptyHashtableOfCapacity.Add((byte)13, inCloakingPriming);
		emptyHashtableOfCapacity.Add((byte)14, ocStatus);
		emptyHashtableOfCapacity.Add((byte)15, TempVel);
		emptyHashtableOfCapacity.Add((byte)16, GetEstimatedServerMs());
		// The false argument sends the event without reliable delivery, so a lost packet is just
		// replaced by the next heartbeat.
		PhotonNetwork.networkingPeer.OpRaiseEvent(14, emptyHashtableOfCapacity, false, null);
	}

	public void HandleShipHeartbeatUpdatePartOne(Hashtable inData)
	{
		// The master is the source of these values, so it ignores them; so does any client without
		// an encounter manager.
		if (PhotonNetwork.isMasterClient || PLEncounterManager.Instance == null)
		{
			return;
		}
		int serverMs = (int)inData[(byte)16];
		int shipID = (int)inData[(byte)0];
		PLShipInfoBase ship = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (ship == null || ship.MyStats == null)
		{
			return;
		}
		// A ship's first packet is compared against int.MinValue, so it is always accepted.
		if (!this.LastShipHeartbeatPartOneRecieveTime.ContainsKey(shipID))
		{
			this.LastShipHeartbeatPartOneRecieveTime[shipID] = int.MinValue;
		}
		// Late or repeated packets are dropped: if the last time was 5000 ms, a packet stamped
		// 4980 or 5000 is ignored.
		if (serverMs <= this.LastShipHeartbeatPartOneRecieveTime[shipID])
		{
			return;
		}
		this.LastShipHeartbeatPartOneRecieveTime[shipID] = serverMs;
		float systemStatus0 = (float)inData[(byte)1];
		float systemStatus1 = (float)inData[(byte)2];
		float systemStatus2 = (float)inData[(byte)3];
		float systemStatus3 = (float)inData[(byte)4];
		float oxygenLevel = (float)inData[(byte)5];
		float reactorTempCurrent = (float)inData[(byte)6];
		float coolantLevel = (float)inData[(byte)7];
		int reactorCoolingPumpState = (int)inData[(byte)8];
		int auxConfig = (int)inData[(byte)9];
		int selectedMissileLauncherID = (int)inData[(byte)10];
		int minShieldIntegrity = (int)inData[(byte)11];
		bool isCloakingSystemActive = (bool)inData[(byte)12];
		bool isCloakingSystemPriming = (bool)inData[(byte)13];
		bool reactor_OCActive = (bool)inData[(byte)14];
		float reactorTempVel = (float)inData[(byte)15];
		ship.MyStats.OxygenLevel = oxygenLevel;
		if (ship.GetSystemFromID(0) != null)
		{
			ship.GetSystemFromID(0).Health = systemStatus0;
		}
		if (ship.GetSystemFromID(1) != null)
		{
			ship.GetSystemFromID(1).Health = systemStatus1;
		}
		if (ship.GetSystemFromID(2) != null)
		{
			ship.GetSystemFromID(2).Health = systemStatus2;
		}
		if (ship.GetSystemFromID(3) != null)
		{
			ship.GetSystemFromID(3).Health = systemStatus3;
		}
		// Fields the local player can change are overwritten only after a grace period since their
		// last local edit: 2 s here and for the pump, 1 s for overclock, 0.75 s for cloaking.
		// Without it, a heartbeat sent before the edit reached the master would undo the edit.
		if (Time.time - ship.AuxConfig_LastLocalEditTime > 2f)
		{
			ship.AuxConfig = (byte)auxConfig;
		}
		ship.ReactorCoolantLevelPercent = coolantLevel;
		ship.MyStats.ReactorTempVel = reactorTempVel;
		if (Time.time - ship.ReactorCoolingPumpStateEditTime > 2f)
		{
			ship.ReactorCoolingPumpState = reactorCoolingPumpState;
		}
		if (Time.time - ship.LastOCStatusEditTime > 1f)
		{
			ship.Reactor_OCActive = reactor_OCActive;
		}
		// A launcher ID of -1 means no launcher is selected.
		if (selectedMissileLauncherID != -1 && ship.MyStats != null)
		{
			ship.SelectedMissileLauncher = ship.MyStats.GetComponentFromNetID<PLTrackerMissile>(selectedMissileLauncherID);
		}
		else
		{
			ship.SelectedMissileLauncher = null;
		}
		if (ship.MyStats != null)
		{
			// The minimum shield integrity goes to the first shield generator found, if there is
			// one.
			PLShieldGenerator shieldGenerator = ship.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false);
			if (shieldGenerator != null)
			{
				shieldGenerator.MinIntegrityToCreateBubble = minShieldIntegrity;
			}
			ship.MyStats.ReactorTempCurrent = reactorTempCurrent;
		}
		if (Time.time - ship.LastCloakingSystemActivated_LocalTime > 0.75f)
		{
			ship.SetIsCloakingSystemActive(isCloakingSystemActive);
		}
		if (Time.time - ship.LastCloakingSystemPriming_LocalTime > 0.75f)
		{
			ship.SetIsCloakingSystemPriming(isCloakingSystemPriming);
		}
	}

	/// <summary>
	/// Works like part one but carries hull, shields, four system power levels and the total power
	/// limit. Key 8 is the server time, read by HandleShipHeartbeatUpdatePartTwo.
	/// </summary>
	public void SendUnreliableShipHeartbeatPartTwoUpdateToOthers(int inShipID, float inHull, float inShields, float inPower0, float inPower1, float inPower2, float inPower3, float inPowerTotal)
	{
		Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(9);
		emptyHashtableOfCapacity.Add((byte)0, inShipID);
		emptyHashtableOfCapacity.Add((byte)1, inHull);
		emptyHashtableOfCapacity.Add((byte)2, inShields);
		emptyHashtableOfCapacity.Add((byte)3, inPower0);
		emptyHashtableOfCapacity.Add((byte)4, inPower1);
		emptyHashtableOfCapacity.Add((byte)5, inPower2);
		emptyHashtableOfCapacity.Add((byte)6, inPower3);
		emptyHashtableOfCapacity.Add((byte)7, inPowerTotal);
		emptyHashtableOfCapacity.Add((byte)8, GetEstimatedServerMs());
		PhotonNetwork.networkingPeer.OpRaiseEvent(15, emptyHashtableOfCapacity, false, null);
	}

	public void HandleShipHeartbeatUpdatePartTwo(Hashtable inData)
	{
		if (PhotonNetwork.isMasterClient)
		{
			return;
		}
		int serverMs = (int)inData[(byte)8];
		int shipID = (int)inData[(byte)0];
		PLShipInfoBase ship = PLEncounterManager.Instance.GetShipFromID(shipID);
		if (ship == null || ship.MyStats == null)
		{
			return;
		}
		// Part two keeps its own per-ship timestamp dictionary, so the two parts are ordered
		// separately.
		if (!this.LastShipHeartbeatPartTwoRecieveTime.ContainsKey(shipID))
		{
			this.LastShipHeartbeatPartTwoRecieveTime[shipID] = int.MinValue;
		}
		if (serverMs <= this.LastShipHeartbeatPartTwoRecieveTime[shipID])
		{
			return;
		}
		this.LastShipHeartbeatPartTwoRecieveTime[shipID] = serverMs;
		float hull = (float)inData[(byte)1];
		float shields = (float)inData[(byte)2];
		float power0 = (float)inData[(byte)3];
		float power1 = (float)inData[(byte)4];
		float power2 = (float)inData[(byte)5];
		float power3 = (float)inData[(byte)6];
		float powerTotal = (float)inData[(byte)7];
		List<PLShipComponent> hullComponents = ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_HULL, false);
		List<PLShipComponent> shieldComponents = ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_SHLD, false);
		List<PLShipComponent> reactorComponents = ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_REACTOR, false);
		// Only the first hull component and the first shield component get the values.
		if (hullComponents.Count > 0)
		{
			PLHull hullComponent = (PLHull)hullComponents[0];
			if (hullComponent != null)
			{
				hullComponent.Current = hull;
			}
		}
		if (shieldComponents.Count > 0)
		{
			PLShieldGenerator shieldGenerator = (PLShieldGenerator)shieldComponents[0];
			if (shieldGenerator != null)
			{
				shieldGenerator.Current = shields;
			}
		}
		if (ship.SystemPowerLevels != null && ship.SystemPowerLevels.Length != 0)
		{
			// Each system slot has its own edit time, so a slot the player changed in the last 2 s
			// keeps its local value.
			if (Time.time - ship.SystemPowerLevelEditTime[0] > 2f)
			{
				ship.SystemPowerLevels[0] = power0;
			}
			if (Time.time - ship.SystemPowerLevelEditTime[1] > 2f)
			{
				ship.SystemPowerLevels[1] = power1;
			}
			if (Time.time - ship.SystemPowerLevelEditTime[2] > 2f)
			{
				ship.SystemPowerLevels[2] = power2;
			}
			if (Time.time - ship.SystemPowerLevelEditTime[3] > 2f)
			{
				ship.SystemPowerLevels[3] = power3;
			}
		}
		if (Time.time - ship.ReactorTotalPowerLimitEditTime > 2f)
		{
			ship.ReactorTotalPowerLimitPercent = powerTotal;
		}
	}

	[PunRPC]
	private void ClearAllAIData()
	{
		PLGlobal.Instance.LoadedAIData = null;
	}

	[PunRPC]
	private void ResetPlayerShipPosition(Vector3 pos, Vector3 dir)
	{
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody != null)
		{
			PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.MovePosition(pos);
			PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.MoveRotation(PLGlobal.SafeLookRotation(dir));
			PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Carries most of both heartbeat parts in one RPC. It has no server timestamp and no
	/// stale-packet check, and it leaves out cloaking, overclock and shield-integrity data. The
	/// master ignores it.
	/// </summary>
	[PunRPC]
	private void HeartbeatShip(int inShipID, float inHull, float inShields, float inPower0, float inPower1, float inPower2, float inPower3, float inPowerTotal, float inSystemStatus0, float inSystemStatus1, float inSystemStatus2, float inSystemStatus3, float inOxygenLevel, float inTemp, float inCoolant, int inCoolantPumpState, int inAuxConfig, int SelectedMissileLauncherID, float inTempVel)
	{
		if (PhotonNetwork.isMasterClient)
		{
			return;
		}
		PLShipInfoBase ship = null;
		ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (ship != null && ship.MyStats != null)
		{
			List<PLShipComponent> hullComponents = ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_HULL, false);
			List<PLShipComponent> shieldComponents = ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_SHLD, false);
			List<PLShipComponent> reactorComponents = ship.MyStats.GetComponentsOfType(ESlotType.E_COMP_REACTOR, false);
			if (hullComponents.Count > 0)
			{
				PLHull hullComponent = (PLHull)hullComponents[0];
				if (hullComponent != null)
				{
					hullComponent.Current = inHull;
				}
			}
			if (shieldComponents.Count > 0)
			{
				PLShieldGenerator shieldGenerator = (PLShieldGenerator)shieldComponents[0];
				if (shieldGenerator != null)
				{
					shieldGenerator.Current = inShields;
				}
			}
			ship.MyStats.ReactorTempCurrent = inTemp;
			ship.MyStats.ReactorTempVel = inTempVel;
			if (ship.SystemPowerLevels != null && ship.SystemPowerLevels.Length != 0)
			{
				if (Time.time - ship.SystemPowerLevelEditTime[0] > 2f)
				{
					ship.SystemPowerLevels[0] = inPower0;
				}
				if (Time.time - ship.SystemPowerLevelEditTime[1] > 2f)
				{
					ship.SystemPowerLevels[1] = inPower1;
				}
				if (Time.time - ship.SystemPowerLevelEditTime[2] > 2f)
				{
					ship.SystemPowerLevels[2] = inPower2;
				}
				if (Time.time - ship.SystemPowerLevelEditTime[3] > 2f)
				{
					ship.SystemPowerLevels[3] = inPower3;
				}
			}
			if (Time.time - ship.ReactorTotalPowerLimitEditTime > 2f)
			{
				ship.ReactorTotalPowerLimitPercent = inPowerTotal;
			}
			ship.MyStats.OxygenLevel = inOxygenLevel;
			if (ship.GetSystemFromID(0) != null)
			{
				ship.GetSystemFromID(0).Health = inSystemStatus0;
			}
			if (ship.GetSystemFromID(1) != null)
			{
				ship.GetSystemFromID(1).Health = inSystemStatus1;
			}
			if (ship.GetSystemFromID(2) != null)
			{
				ship.GetSystemFromID(2).Health = inSystemStatus2;
			}
			if (ship.GetSystemFromID(3) != null)
			{
				ship.GetSystemFromID(3).Health = inSystemStatus3;
			}
			if (Time.time - ship.AuxConfig_LastLocalEditTime > 2f)
			{
				ship.AuxConfig = (byte)inAuxConfig;
			}
			ship.ReactorCoolantLevelPercent = inCoolant;
			if (Time.time - ship.ReactorCoolingPumpStateEditTime > 2f)
			{
				ship.ReactorCoolingPumpState = inCoolantPumpState;
			}
			// The early return stands in for an else, so the launcher is cleared only when no
			// valid ID came in.
			if (SelectedMissileLauncherID != -1 && ship.MyStats != null)
			{
				ship.SelectedMissileLauncher = ship.MyStats.GetComponentFromNetID<PLTrackerMissile>(SelectedMissileLauncherID);
				return;
			}
			ship.SelectedMissileLauncher = null;
		}
	}

	/// <summary>
	/// Runs on the master. It reserves the next ID, sends it to the joining client alone, then
	/// instantiates a networked player on crew team 0 that starts on the current player ship.
	/// </summary>
	private void SpawnNewPlayer(PhotonPlayer newPhotonPlayer, string inPlayerName)
	{
		int lowestAvailablePlayerID = this.GetLowestAvailablePlayerID();
		this.photonView.RPC("ClientGetPlayerID", newPhotonPlayer, new object[]
		{
			lowestAvailablePlayerID
		});
		PLPlayer newPlayer = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, 0, null).GetComponent<PLPlayer>();
		newPlayer.TeamID = 0;
		newPlayer.StartingShip = PLEncounterManager.Instance.PlayerShip;
		newPlayer.SetPlayerName(inPlayerName);
		newPlayer.SetPhotonPlayer(newPhotonPlayer);
		newPlayer.SetPlayerID(lowestAvailablePlayerID);
	}

	/// <summary>
	/// Returns the counter and then increments it, so IDs are handed out in rising order and are
	/// not reused: a counter of 3 gives 3, and the next call gives 4.
	/// </summary>
	public int GetLowestAvailablePlayerID()
	{
		int id = this.playerIDCounter;
		this.playerIDCounter = id + 1;
		return id;
	}

	/// <summary>
	/// Works like the player counter but keeps its own sequence for dropped items.
	/// </summary>
	public int GetNew_DroppedPlayerItemID()
	{
		int id = this.droppedPlayerItemIDCounter;
		this.droppedPlayerItemIDCounter = id + 1;
		return id;
	}

	/// <summary>
	/// Shares the player counter, so bot IDs and human IDs never collide.
	/// </summary>
	public int GetLowestAvailableBotPlayerID()
	{
		int id = this.playerIDCounter;
		this.playerIDCounter = id + 1;
		return id;
	}

	[PunRPC]
	private void ClientGetPlayerID(int inID)
	{
		// Receives the ID the master reserved in SpawnNewPlayer.
		PLNetworkManager.Instance.LocalPlayerID = inID;
	}

	[PunRPC]
	public void SetShipPowerLevel(int inShipID, int SystemID, float level, bool player)
	{
		PLShipInfoBase ship = null;
		ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (ship != null)
		{
			// Player-made changes are timestamped, so incoming heartbeats leave this value alone
			// for 2 s.
			if (player)
			{
				if (SystemID != 4)
				{
					ship.SystemPowerLevelEditTime[SystemID] = Time.time;
				}
				else
				{
					ship.ReactorTotalPowerLimitEditTime = Time.time;
				}
			}
			if (SystemID != 4)
			{
				ship.SystemPowerLevels[SystemID] = level;
				return;
			}
			ship.ReactorTotalPowerLimitPercent = level;
		}
	}

	[PunRPC]
	private void SetShipWarpChargingStatus(int inShipID, bool status)
	{
		PLShipInfoBase ship = null;
		ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (ship != null)
		{
			ship.IsChargingWarp = status;
		}
	}

	[PunRPC]
	public void ServerEjectReactorCore(int inShipID, int inTime)
	{
		PLShipInfoBase ship = null;
		ship = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (ship != null)
		{
			ship.ReactorLastCoreEjectServerTime = inTime;
			PLReactor reactor = ship.MyStats.GetShipComponent<PLReactor>(ESlotType.E_COMP_REACTOR, false);
			if (reactor == null)
			{
				return;
			}
			PLEnergySphere energySphere = PhotonNetwork.Instantiate("NetworkPrefabs/EnergySphere", new Vector3(0f, 0f, 0f), Quaternion.identity, 0, null).GetComponent<PLEnergySphere>();
			energySphere.ShipOwnerID = ship.ShipID;
			energySphere.InitSphere();
			energySphere.GetComponent<Rigidbody>().position = ship.Exterior.transform.position + ship.Exterior.transform.up * -20f;
			if (reactor != null)
			{
				// The damage multiplier is the reactor's scaled market price divided by 20000,
				// clamped to 0.15 to 6: a price of 50000 gives 2.5, and 2000 gives 0.1, which is
				// raised to 0.15.
				energySphere.DamageMultiplier = Mathf.Clamp((float)reactor.GetScaledMarketPrice(true) / 20000f, 0.15f, 6f);
				ship.MyStats.RemoveShipComponent(reactor);
			}
			if (PLEncounterManager.Instance.GetCPEI() != null)
			{
				PLEncounterManager.Instance.GetCPEI().OnWarpCoreDropped(energySphere);
			}
		}
	}
}
