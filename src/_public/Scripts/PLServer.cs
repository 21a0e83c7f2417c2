/*
 * Server-side part of the game's network host. It spawns bot players for enemy ships and for the
 * player crew, estimates server time and sends the ship-explosion RPC. It also sizes RPC payloads
 * and draws network and debug overlays. It resets session state when a game ends, then either
 * tears everything down for the main menu or reseeds the galaxy for a new run. It starts
 * per-client sync coroutines when a peer joins. Much of the work goes through Photon RPCs and
 * coroutines started on this component, and the singleton `PLServer.Instance` is shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Coroutine that gives an enemy ship one bot player per spawner, spread over frames. It waits
	/// one frame before starting, and one more after each bot is created. If the ship, the current
	/// game or the ship's MyTLI is null when a spawner is reached, it waits one frame and skips
	/// that spawner without retrying. A skipped spawner does not advance spawnerIndex, so class and
	/// name assignment depend only on bots actually created.
	/// </summary>
	public IEnumerator ServerAddEnemyCrewBotPlayer(PLShipInfo inShip)
	{
		yield return null;
		if (inShip == null)
		{
			yield return null;
		}
		if (inShip != null)
		{
			// Counts created bots and drives the class choice below (0–4, then -1) and whether the
			// fixed first-bot names apply.
			int spawnerIndex = 0;
			foreach (UnityEngine.Object spawner in inShip.Spawners)
			{
				if (PLNetworkManager.Instance.CurrentGame == null)
				{
					yield return null;
				}
				if (!(PLNetworkManager.Instance.CurrentGame == null))
				{
					if (inShip == null)
					{
						yield return null;
					}
					if (!(inShip == null))
					{
						if (inShip.MyTLI == null)
						{
							yield return null;
						}
						if (!(inShip.MyTLI == null))
						{
							int botPlayerID = this.GetLowestAvailableBotPlayerID();
							PLPlayer botPlayer = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, 0, null).GetComponent<PLPlayer>();
							botPlayer.SetPlayerID(botPlayerID);
							this.AddPlayer(botPlayer);
							botPlayer.gameObject.name = "Simple Combat Bot Player";
							botPlayer.IsBot = true;
							// Team 1 separates these enemy bots from the crew bots made by
							// ServerAddCrewBotPlayer, which use team 0.
							botPlayer.TeamID = 1;
							botPlayer.StartingShip = inShip;
							botPlayer.SetSubHubAndTTIID(inShip.MyTLI.SubHubID, 0);
							botPlayer.MyBot = botPlayer.gameObject.AddComponent<PLSimpleEnemyCrewBot>();
							botPlayer.MyBot.PlayerOwner = botPlayer;
							// Spawns the pawn at the spawner's position, so each entry in
							// inShip.Spawners must be a GameObject.
							PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer((spawner as GameObject).transform.position, botPlayer, botPlayer.GetPawnPrefabName());
							// Only the first bot created on certain ships gets a fixed name. All
							// other bots, including later ones on those ships, draw a random entry
							// from NPCNames; Random.Range with ints excludes the upper bound, so
							// the index stays below the count.
							if (spawnerIndex == 0 && inShip.ShipTypeID == EShipType.E_INTREPID_SC)
							{
								botPlayer.SetPlayerName("Captain Spriggs");
							}
							else if (spawnerIndex == 0 && inShip.ShipTypeID == EShipType.E_ALCHEMIST)
							{
								botPlayer.SetPlayerName("The Alchemist");
							}
							else if (spawnerIndex == 0 && inShip.ShipNameValue == "Resolution")
							{
								botPlayer.SetPlayerName("Yolsef");
							}
							else
							{
								botPlayer.SetPlayerName(Instance.NPCNames[UnityEngine.Random.Range(0, Instance.NPCNames.Count)]);
							}
							// The first five bots get class IDs 0 through 4 in spawner order. Any
							// bot from the sixth spawner on gets -1, which matches no case in the
							// talent switches below.
							if (spawnerIndex < 5)
							{
								botPlayer.SetClassID(spawnerIndex);
							}
							else
							{
								botPlayer.SetClassID(-1);
							}
							// The two named ship types get identical fixed talent ranks: a shared
							// base set plus a per-class set chosen by the class ID assigned just
							// above.
							if (inShip.ShipTypeID == EShipType.E_INTREPID_SC)
							{
								botPlayer.Talents[56] = 5;
								botPlayer.Talents[58] = 5;
								botPlayer.Talents[0] = 5;
								botPlayer.Talents[57] = 5;
								botPlayer.Talents[2] = 5;
								botPlayer.Talents[3] = 5;
								switch (botPlayer.GetClassID())
								{
								case 0:
									botPlayer.Talents[27] = 8;
									botPlayer.Talents[5] = 5;
									botPlayer.Talents[47] = 8;
									botPlayer.Talents[50] = 8;
									break;
								case 1:
									botPlayer.Talents[36] = 12;
									botPlayer.Talents[35] = 12;
									botPlayer.Talents[8] = 5;
									botPlayer.Talents[9] = 8;
									break;
								case 2:
									botPlayer.Talents[13] = 5;
									botPlayer.Talents[11] = 5;
									botPlayer.Talents[12] = 5;
									break;
								case 3:
									botPlayer.Talents[38] = 8;
									botPlayer.Talents[39] = 8;
									botPlayer.Talents[23] = 5;
									botPlayer.Talents[17] = 5;
									botPlayer.Talents[25] = 5;
									botPlayer.Talents[62] = 5;
									break;
								case 4:
									botPlayer.Talents[20] = 5;
									botPlayer.Talents[19] = 25;
									botPlayer.Talents[21] = 25;
									botPlayer.Talents[45] = 8;
									botPlayer.Talents[61] = 5;
									break;
								}
							}
							else if (inShip.ShipTypeID == EShipType.E_ALCHEMIST)
							{
								botPlayer.Talents[56] = 5;
								botPlayer.Talents[58] = 5;
								botPlayer.Talents[0] = 5;
								botPlayer.Talents[57] = 5;
								botPlayer.Talents[2] = 5;
								botPlayer.Talents[3] = 5;
								switch (botPlayer.GetClassID())
								{
								case 0:
									botPlayer.Talents[27] = 8;
									botPlayer.Talents[5] = 5;
									botPlayer.Talents[47] = 8;
									botPlayer.Talents[50] = 8;
									break;
								case 1:
									botPlayer.Talents[36] = 12;
									botPlayer.Talents[35] = 12;
									botPlayer.Talents[8] = 5;
									botPlayer.Talents[9] = 8;
									break;
								case 2:
									botPlayer.Talents[13] = 5;
									botPlayer.Talents[11] = 5;
									botPlayer.Talents[12] = 5;
									break;
								case 3:
									botPlayer.Talents[38] = 8;
									botPlayer.Talents[39] = 8;
									botPlayer.Talents[23] = 5;
									botPlayer.Talents[17] = 5;
									botPlayer.Talents[25] = 5;
									botPlayer.Talents[62] = 5;
									break;
								case 4:
									botPlayer.Talents[20] = 5;
									botPlayer.Talents[19] = 25;
									botPlayer.Talents[21] = 25;
									botPlayer.Talents[45] = 8;
									botPlayer.Talents[61] = 5;
									break;
								}
							}
							else
							{
								// Other ships get random talent ranks scaled by the current chaos
								// level: round(ChaosLevel × 0.5 × random in [0,1]). For example,
								// ChaosLevel 4 and a random value of 0.6 give 4 × 0.5 × 0.6 = 1.2,
								// which rounds to 1. At chaos 0, every one of these ranks is 0.
								botPlayer.Talents[56] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
								botPlayer.Talents[58] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
								botPlayer.Talents[0] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
								botPlayer.Talents[57] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
								botPlayer.Talents[48] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
								if (botPlayer.GetClassID() == 0)
								{
									botPlayer.Talents[47] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
									botPlayer.Talents[27] = Mathf.RoundToInt((float)this.ChaosLevel * 0.5f * UnityEngine.Random.value);
								}
							}
							// Items are created after the class and talents are set, which is when
							// the ship builds this bot's default loadout.
							inShip.CreateDefaultItemsForEnemyBotPlayer(botPlayer);
							spawnerIndex++;
							yield return null;
						}
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// RPC that adds one crew bot of the given class to the player ship on team 0. It does nothing
	/// if no game is running, if there is no player ship, or if a team-0 player already holds that
	/// class, so repeated calls never create a second bot for the same class.
	/// </summary>
	[PunRPC]
	public void ServerAddCrewBotPlayer(int inClass)
	{
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.CurrentGame != null)
		{
			PLPlayer existingPlayer = null;
			foreach (PLPlayer player in PLServer.Instance.AllPlayers)
			{
				if (player != null && player.GetClassID() == inClass && player.TeamID == 0)
				{
					existingPlayer = player;
					break;
				}
			}
			if (PLEncounterManager.Instance.PlayerShip != null && existingPlayer == null)
			{
				// Crew bots take IDs from GetLowestAvailablePlayerID, while enemy bots use
				// GetLowestAvailableBotPlayerID.
				int playerID = PLServer.Instance.GetLowestAvailablePlayerID();
				PLPlayer botPlayer = PhotonNetwork.Instantiate("NetworkPrefabs/PLPlayer", Vector3.zero, Quaternion.identity, 0, null).GetComponent<PLPlayer>();
				PLServer.Instance.AddPlayer(botPlayer);
				botPlayer.SetPlayerID(playerID);
				botPlayer.SetClassID(inClass);
				botPlayer.IsBot = true;
				botPlayer.TeamID = 0;
				botPlayer.StartingShip = PLEncounterManager.Instance.PlayerShip;
				botPlayer.SetSubHubAndTTIID(PLEncounterManager.Instance.PlayerShip.MyTLI.SubHubID, 0);
				botPlayer.OnPlanet = false;
				// Classes 0–4 get fixed role names; any other value falls back to a generic name.
				// The GameObject is then renamed to match.
				switch (inClass)
				{
				case 0:
					botPlayer.SetPlayerName("CapBot");
					break;
				case 1:
					botPlayer.SetPlayerName("PiBot");
					break;
				case 2:
					botPlayer.SetPlayerName("SciBot");
					break;
				case 3:
					botPlayer.SetPlayerName("WeapBot");
					break;
				case 4:
					botPlayer.SetPlayerName("EngBot");
					break;
				default:
					botPlayer.SetPlayerName("CrewBot");
					break;
				}
				botPlayer.gameObject.name = botPlayer.GetPlayerName(false);
				// Announces the new bot to every client with its name and class ID.
				base.photonView.RPC("LoginMessageForBot", PhotonTargets.All, new object[]
				{
					botPlayer.GetPlayerName(false),
					botPlayer.GetClassID()
				});
				PLBot bot = botPlayer.gameObject.AddComponent<PLBot>();
				bot.PlayerOwner = botPlayer;
				botPlayer.MyBot = bot;
				AIDataIndividual aiData = null;
				// AI data is indexed from class 1 upward, so class 0 never gets any and class n
				// reads ClassData[n - 1]. For example, class 3 reads ClassData[2] and needs at
				// least 4 entries, because the length must exceed inClass. Without AI data, race
				// and gender are left as they are.
				if (PLGlobal.Instance.LoadedAIData != null && PLGlobal.Instance.LoadedAIData.ClassData.Length > inClass && inClass > 0)
				{
					aiData = PLGlobal.Instance.LoadedAIData.ClassData[inClass - 1];
				}
				if (aiData != null)
				{
					botPlayer.RaceID = aiData.RaceID;
					botPlayer.Gender_IsMale = aiData.Gender_IsMale;
					botPlayer.RaceAndGenderHaveBeenSet = true;
					Debug.Log("ind: " + ((aiData != null) ? aiData.ToString() : null));
					Debug.Log("RaceID: " + aiData.RaceID.ToString());
					Debug.Log("Gender_IsMale: " + aiData.Gender_IsMale.ToString());
				}
				// The pawn spawns at the class's spawn point on the player ship. If a pawn
				// results, its controller is cast to PLBotController and linked to the same PLBot,
				// so the controller and the player share one bot instance.
				Transform spawnTransformForClass = PLNetworkManager.Instance.CurrentGame.GetSpawnTransformForClass(inClass, PLEncounterManager.Instance.PlayerShip);
				botPlayer.SpawnLocalPawnForBotPlayer(spawnTransformForClass);
				if (botPlayer.GetPawn() != null)
				{
					botPlayer.GetPawn().CurrentShip = PLEncounterManager.Instance.PlayerShip;
					PLBotController botController = botPlayer.GetPawn().MyController as PLBotController;
					botController.MyBot = bot;
				}
			}
		}
	}

	/// <summary>
	/// Online, reads Photon's server clock; in offline mode or without a networking peer, it uses
	/// Environment.TickCount instead. The result is cached in m_ServerMs and shifted by
	/// MsOffsetDueToPause, so time spent paused is accounted for in what callers see.
	/// </summary>
	public int GetEstimatedServerMs()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.networkingPeer != null)
		{
			this.m_ServerMs = PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds;
		}
		else
		{
			this.m_ServerMs = Environment.TickCount;
		}
		return this.m_ServerMs + this.MsOffsetDueToPause;
	}

	/// <summary>
	/// Tells every client, this one included, to play the ship's explosion at the exterior's
	/// current position and rotation using the ship's explosion ID.
	/// </summary>
	public void OnPlayerShipDestroyed(PLShipInfoBase inShip)
	{
		base.photonView.RPC("ClientCreateShipExplosion", PhotonTargets.All, new object[]
		{
			inShip.Exterior.transform.position,
			inShip.Exterior.transform.rotation,
			inShip.ShipExplosionID,
			true
		});
	}

	/// <summary>
	/// Estimates the byte size of an RPC argument array by reading it back through a PhotonStream.
	/// Strings count 4 bytes per character, so "abc" counts as 12. A PhotonPlayer counts as 4, and
	/// an int[] as 4 per element. A nested object[] is sized recursively, and a Hashtable sums the
	/// marshalled size of each key and value. Anything else uses Marshal.SizeOf. methodName is only
	/// passed along to recursive calls.
	/// </summary>
	public static int GetSizeOfObjectArray(string methodName, object[] contents)
	{
		PhotonStream stream = new PhotonStream(false, contents);
		int count = contents.Length;
		int size = 0;
		for (int i = 0; i < count; i++)
		{
			object item = stream.ReceiveNext();
			if (item.GetType() == typeof(string))
			{
				string text = item as string;
				size += text.Length * 2 * 2;
			}
			else if (item.GetType() == typeof(PhotonPlayer))
			{
				size += 4;
			}
			else if (item.GetType() == typeof(int[]))
			{
				int[] intArray = item as int[];
				size += intArray.Length * 4;
			}
			else if (item.GetType() == typeof(object[]))
			{
				object[] nestedContents = item as object[];
				size += PLServer.GetSizeOfObjectArray(methodName, nestedContents);
			}
			else if (item.GetType() == typeof(ExitGames.Client.Photon.Hashtable))
			{
				ExitGames.Client.Photon.Hashtable hashtable = item as ExitGames.Client.Photon.Hashtable;
				foreach (object key in hashtable.Keys)
				{
					size += Marshal.SizeOf(key);
					size += Marshal.SizeOf(hashtable[key]);
				}
			}
			else
			{
				size += Marshal.SizeOf(item);
			}
		}
		return size;
	}

	/// <summary>
	/// Draws two optional debug overlays. With DrawNetworkStats on, it shows two columns: per-RPC
	/// message counts at x 10/300 and per-call serialized bytes at x 600/900. Each column is sorted
	/// largest first, one 25-pixel row per entry, with its total one blank row below the last
	/// entry. With ShowDebugInfo on, it also lists every PhotonView in the scene from y 100 in
	/// 20-pixel rows; otherwise the method returns after the stats.
	/// </summary>
	private void OnGUI()
	{
		int y = 50;
		if (this.DrawNetworkStats)
		{
			y = 100;
			GUI.Label(new Rect(10f, (float)(y - 25), 300f, 50f), "TRAFFIC");
			int totalMessages = 0;
			foreach (KeyValuePair<string, int> entry in from key in this.RPCCallCount_Delta5s
			orderby key.Value descending
			select key)
			{
				totalMessages += entry.Value;
				GUI.Label(new Rect(10f, (float)y, 300f, 50f), entry.Key);
				GUI.Label(new Rect(300f, (float)y, 500f, 50f), entry.Value.ToString("N0") + " msgs");
				y += 25;
			}
			y += 25;
			GUI.Label(new Rect(300f, (float)y, 500f, 50f), totalMessages.ToString("N0") + " msgs");
			// Resetting y makes the bandwidth column start at the same height as the traffic
			// column.
			y = 100;
			GUI.Label(new Rect(600f, (float)(y - 25), 300f, 50f), "BANDWIDTH");
			int totalBytes = 0;
			foreach (KeyValuePair<string, int> entry in from key in this.SerializeCallSize_Delta5s
			orderby key.Value descending
			select key)
			{
				totalBytes += entry.Value;
				GUI.Label(new Rect(600f, (float)y, 300f, 50f), entry.Key);
				GUI.Label(new Rect(900f, (float)y, 500f, 50f), entry.Value.ToString("N0") + " B");
				y += 25;
			}
			y += 25;
			GUI.Label(new Rect(900f, (float)y, 500f, 50f), totalBytes.ToString("N0") + " B");
		}
		if (!this.ShowDebugInfo)
		{
			return;
		}
		y = 100;
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			GUI.Label(new Rect(10f, (float)y, 150f, 20f), view.gameObject.name);
			GUI.Label(new Rect(150f, (float)y, 100f, 20f), "ISV: " + view.isSceneView.ToString());
			GUI.Label(new Rect(250f, (float)y, 100f, 20f), "VID: " + view.viewID.ToString());
			GUI.Label(new Rect(350f, (float)y, 250f, 20f), "SYNC: " + view.synchronization.ToString());
			y += 20;
		}
	}

	/// <summary>
	/// Clears all per-run state when a game ends. With backToMainMenu, it destroys every player's
	/// network object and empties AllPlayers. Otherwise it keeps the players, restarts the server's
	/// coroutines, wipes inventories and class lockers, and later rolls a new galaxy seed and
	/// starting crew values. The shared reset in between runs in both cases.
	/// </summary>
	public void OnGameOver(bool backToMainMenu)
	{
		if (PLNetworkManager.Instance.IsInternalBuild)
		{
			Debug.Log("PLServer OnGameOver");
		}
		if (backToMainMenu)
		{
			foreach (PLPlayer player in this.AllPlayers)
			{
				if (player != null)
				{
					PhotonNetwork.Destroy(player.photonView);
				}
			}
			this.AllPlayers.Clear();
			if (PLEncounterManager.Instance != null)
			{
				PLMusic.PostEvent("stop_space_ambience_generic", PLEncounterManager.Instance.gameObject);
			}
		}
		else
		{
			// Stopping every coroutine first keeps the background loops started below from running
			// twice after a restart.
			base.StopAllCoroutines();
			base.StartCoroutine(this.ChaosUpdate());
			base.StartCoroutine(this.GalaxyPathingBuilder());
			base.StartCoroutine(this.UpdateSectorInfoFromPEI());
			base.StartCoroutine(this.UpdateNewPlayerTalentsAndInventoryFromSaveData());
			foreach (PLPlayer player in this.AllPlayers)
			{
				if (player != null)
				{
					player.MyInventory.Clear();
					player.MyInventory.SetCreatedStartingItems(false);
					player.RecentlyDeletedOverrideUniqueIDs.Clear();
					player.OnGameOver();
					// Per-client sync coroutines are started again for each remote, non-master
					// player, the same pair OnPhotonPlayerConnected starts for a joining client.
					if (player.GetPhotonPlayer() != null && !player.GetPhotonPlayer().isMasterClient)
					{
						base.StartCoroutine(this.UpdatePSIDataForFBRivals(player.GetPhotonPlayer()));
						base.StartCoroutine(this.UpdatePlayerOnCPEI_PlayerDroppedItems(player.GetPhotonPlayer()));
					}
				}
			}
			foreach (PLServerClassInfo classInfo in this.ClassInfos)
			{
				if (classInfo != null)
				{
					classInfo.ClassLockerInventory.Clear();
					classInfo.SetCreatedStartingItems(false);
					classInfo.SurvivalBonusCounter = 0;
				}
			}
			foreach (PLHailTarget hailTarget in PLHailTarget.AllHailTargets)
			{
				if (hailTarget != null)
				{
					PhotonView hailTargetView = hailTarget.GetComponent<PhotonView>();
					// Only hail targets this client owns are destroyed through the network, since
					// PhotonNetwork.Destroy acts on views owned here.
					if (hailTargetView != null && hailTargetView.isMine)
					{
						PhotonNetwork.Destroy(hailTargetView);
					}
				}
			}
			if (PLTabMenu.Instance != null)
			{
				PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
			}
		}
		this.AlreadyAttemptedToStartPickupMissionID.Clear();
		this.ResearchLockerInventory.Clear();
		foreach (PLMissionBase mission in this.AllMissions)
		{
			if (mission != null && mission.photonView != null && mission.photonView.isMine)
			{
				PhotonNetwork.Destroy(mission.photonView);
			}
		}
		this.AllMissions.Clear();
		PLInGameUI.Instance.ClearCrewWarnings();
		this.ShipLog = "";
		this.ShipLogRight = "";
		this.IsReflection = false;
		this.PTCountdownArmed = false;
		GetCurrentSector_LastID = -1;
		this.m_ActiveBountyHunter_TypeID = -1;
		// Resets all five faction strength levels; the loop bound has to match the size of
		// FactionStrengthLevels.
		for (int j = 0; j < 5; j++)
		{
			this.FactionStrengthLevels[j] = 0f;
		}
		if (PLTabMenu.Instance != null)
		{
			if (PLXMLOptionsIO.Instance.CurrentOptions != null)
			{
				PLTabMenu.Instance.ResetDSPBufferSize(PLGlobal.GetDSPBufferSizeFromIndex(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("StarmapSectorBufferSize")));
			}
			PLTabMenu.Instance.ClearAllLineSpritesForLongRangeWarpNetwork();
		}
		this.LastPawnUpdateRecieveTime.Clear();
		this.LastShipComponentServerUpdateTimes.Clear();
		this.LastShipUpdateRecieveTime.Clear();
		this.LastShipHeartbeatPartOneRecieveTime.Clear();
		this.LastShipHeartbeatPartTwoRecieveTime.Clear();
		this.LastTurretUpdateRecieveTime.Clear();
		this.LastAutoTurretUpdateRecieveTime.Clear();
		this.LastSwarmCommanderUpdateRecieveTime.Clear();
		this.LastSpaceTurretUpdateRecieveTime.Clear();
		this.RacesWonBitfield = 0;
		this.RacesLostBitfield = 0;
		this.RacesStartedBitfield = 0;
		this.m_ShipCourseGoals.Clear();
		this.AllPDAs.Clear();
		this.AllPSIs.Clear();
		this.ClientHasStarmap = false;
		this.ClientHasFullStarmap = false;
		for (int k = 0; k < 6; k++)
		{
			this.ResearchMaterials[k] = 0;
		}
		this.ResetTalentLockedStatus();
		this.ActiveChaosEvents = 0L;
		if (PLTabMenu.Instance != null)
		{
			PLTabMenu.Instance.TabMenuActive = false;
		}
		this.ProcessedProjIDs.Clear();
		// In the main-menu case, AllPlayers was already cleared above, so this loop only resets
		// players kept for a new run.
		foreach (PLPlayer player in this.AllPlayers)
		{
			if (player != null)
			{
				player.SetHasStarted(false);
				player.SpawnedStartPawn = false;
				if (player.MyBot != null)
				{
					player.MyBot.ResetOnGameOver();
				}
			}
		}
		PLEncounterManager.Instance.AllShips.Clear();
		PLEncounterManager.Instance.AllSpaceTargets.Clear();
		this.ServerTagIDCounter = 0;
		this.PawnInvItemIDCounter = 0;
		this.ChaosLevel = 0f;
		this.PlayerCrew_BiscuitsSold = 0;
		this.PlayerCrew_BiscuitsSold_WhenContestEnded = 0;
		this.PlayerCrew_WonFBContest = false;
		this.OldChaosLevel = 0;
		this.ProcessedChaosLevel = 0f;
		this.CurrentUpgradeMats = 0;
		this.FragmentsCollected = 0;
		this.BountyHuntersSpawned = 0;
		this.lifetime = 0f;
		if (!backToMainMenu)
		{
			// Only the master client rolls a seed, between 0 and 4,999,999 because the int
			// Random.Range excludes its upper bound. It applies the seed locally, then sends the
			// generation settings and the seed to the other clients. Other clients set -1 instead
			// of rolling their own, so the galaxy is built from the master's values.
			if (PhotonNetwork.isMasterClient)
			{
				this.GalaxySeed = (ObscuredInt)UnityEngine.Random.Range(0, 5000000);
				this.SetGalaxySeed((int)this.GalaxySeed, default(PhotonMessageInfo));
				base.photonView.RPC("SetGalaxyGenData", PhotonTargets.Others, new object[]
				{
					PLGlobal.Instance.Galaxy.GenerationSettings.CreateDataString()
				});
				base.photonView.RPC("SetGalaxySeed", PhotonTargets.Others, new object[]
				{
					(int)this.GalaxySeed
				});
			}
			else
			{
				this.GalaxySeed = -1;
			}
			this.CurrentCrewLevel = 1;
			this.CurrentCrewXP = 0;
			// Credits start from the singleton's StartingCrewCredits, so a new run begins with
			// that configured amount.
			this.CurrentCrewCredits = PLServer.Instance.StartingCrewCredits;
			this.PlayerShipIsDestroyed = false;
			this.Playtime = 0f;
			this.NonExpertAtAnyTimeFlag = false;
			this.EnemyKills = 0;
			this.NumJumps = 0;
			this.PacifistRun = true;
			this.CreditsSpent_InRun = 0;
			this.PerfectBiscuitStreak = 0;
			this.BlindJumpCount = 0;
			foreach (PLPlayer player in this.AllPlayers)
			{
				if (player != null)
				{
					player.ResetTalentPoints();
					player.ClassDataBlock_Server = null;
				}
			}
		}
	}

	/// <summary>
	/// RPC that resets one player's talent points by ID; unknown IDs are ignored.
	/// </summary>
	[PunRPC]
	public void ResetTalentPointsOfPlayer(int playerID)
	{
		PLPlayer playerAtID = this.GetPlayerAtID(playerID);
		if (playerAtID != null)
		{
			playerAtID.ResetTalentPoints();
		}
	}

	/// <summary>
	/// Runs only on the master client. For each joining peer, it starts the verification and
	/// rival-data coroutines. The dropped-items sync is skipped when the joining peer is itself the
	/// master.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer connected)
	{
		if (PhotonNetwork.isMasterClient)
		{
			base.StartCoroutine(this.SafeSendVerify(connected));
			base.StartCoroutine(this.UpdatePSIDataForFBRivals(connected));
			if (!connected.isMasterClient)
			{
				base.StartCoroutine(this.UpdatePlayerOnCPEI_PlayerDroppedItems(connected));
			}
		}
	}
}
