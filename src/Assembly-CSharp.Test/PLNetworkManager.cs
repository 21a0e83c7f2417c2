/*
 * Debug helpers that pick a destination sector and tell every client to warp there, plus the Steam
 * integration for rich presence, achievements, cloud file pruning, stat storage and join requests.
 * Every warp path ends in the same "NetworkBeginWarp" RPC: player ship ID, target sector ID,
 * estimated server milliseconds, then -1, sent to PhotonTargets.All. ManageSteamworks must be
 * called repeatedly: it registers Steam callbacks once, then rate-limits its own work with the
 * time fields. Unlocks mark the local Achievement_t entry and raise m_bStoreStats, which a later
 * ManageSteamworks call consumes. CreateConnectStrFromSteamServerID writes the "+ctg[id](region)"
 * string that TryParseConnectCmdLineArg reads back when Steam delivers a join.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class PLNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Picks a random sector other than the current hub that holds a persistent ship of a boardable
	/// type for the given faction. If nothing is found within the probe budget, no warp is sent.
	/// </summary>
	public void WarpToRandomSectorWithBoardableShip(int faction = -1)
	{
		if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null)
		{
			// Fetched once, so each candidate only needs a Contains check against this list.
			List<EShipType> boardableShipTypesForFactionID = GetBoardableShipTypesForFactionID(faction);
			int inID = -1;
			// Sector keys are probed at random rather than scanned. For 100 sectors this tries up
			// to 800 keys in 0..199, so a matching sector can still be missed.
			for (int i = 0; i < PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 8; i++)
			{
				// The upper bound of the integer Random.Range is exclusive. Keys can be sparse, so
				// the ContainsKey check discards the gaps.
				int num = UnityEngine.Random.Range(0, PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 2);
				if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(num))
				{
					PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[num];
					if (plsectorInfo != null && plsectorInfo.ID != PLServer.Instance.GetCurrentHubID())
					{
						bool flag = false;
						if (plsectorInfo != null)
						{
							// Linear scan of every persistent ship for each candidate. A ship
							// counts when its current sector is this same sector object.
							foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
							{
								if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == plsectorInfo && boardableShipTypesForFactionID.Contains(plpersistantShipInfo.Type))
								{
									flag = true;
									break;
								}
							}
						}
						if (flag)
						{
							inID = num;
							break;
						}
					}
				}
			}
			// -1 is the "nothing found" sentinel. In that case the method silently does nothing.
			if (inID != -1)
			{
				object[] parameters = new object[]
				{
					PLEncounterManager.Instance.PlayerShip.ShipID,
					inID,
					PLServer.Instance.GetEstimatedServerMs(),
					-1
				};
				// PhotonTargets.All includes the sender, so the local client starts the warp
				// through the same RPC as the others.
				PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters);
			}
		}
	}

	/// <summary>
	/// Same random-probe search as above, but any non-hub sector qualifies unless it is an
	/// LCWBATTLE sector.
	/// </summary>
	public void WarpToRandomSector()
	{
		if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			int inID = -1;
			for (int i = 0; i < PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 8; i++)
			{
				int num = UnityEngine.Random.Range(0, PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 2);
				if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(num))
				{
					PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[num];
					if (plsectorInfo != null && plsectorInfo.ID != PLServer.Instance.GetCurrentHubID() && plsectorInfo.VisualIndication != ESectorVisualIndication.LCWBATTLE)
					{
						inID = num;
						break;
					}
				}
			}
			if (inID != -1)
			{
				object[] parameters = new object[]
				{
					PLEncounterManager.Instance.PlayerShip.ShipID,
					inID,
					PLServer.Instance.GetEstimatedServerMs(),
					-1
				};
				PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters);
			}
		}
	}

	/// <summary>
	/// Random-probe search for a non-hub sector whose encounter turns out to be a planet encounter.
	/// </summary>
	public void WarpToRandomPlanetSector()
	{
		if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			int inID = -1;
			for (int i = 0; i < PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 8; i++)
			{
				int num = UnityEngine.Random.Range(0, PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 2);
				if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(num))
				{
					PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[num];
					if (plsectorInfo != null && plsectorInfo.ID != PLServer.Instance.GetCurrentHubID())
					{
						// An encounter instance is built for each probed candidate just to test
						// its type, so this search costs more per probe than the others.
						PLPersistantEncounterInstance plpersistantEncounterInstance = PLEncounterManager.Instance.CreatePersistantEncounterInstanceOfID(plsectorInfo.ID, false);
						if (plpersistantEncounterInstance != null && plpersistantEncounterInstance is PLPersistantPlanetEncounterInstance)
						{
							inID = num;
							break;
						}
					}
				}
			}
			if (inID != -1)
			{
				object[] parameters = new object[]
				{
					PLEncounterManager.Instance.PlayerShip.ShipID,
					inID,
					PLServer.Instance.GetEstimatedServerMs(),
					-1
				};
				PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters);
			}
		}
	}

	/// <summary>
	/// Tries up to 20000 random sectors and warps to the first frontline one. With factionID -1 any
	/// faction is accepted; otherwise the sector's procedural faction must match. It breaks right
	/// after sending, so at most one warp goes out.
	/// </summary>
	public void WarpToFrontlines(int factionID = -1)
	{
		for (int i = 0; i < 20000; i++)
		{
			PLSectorInfo randomSectorInfo = PLGlobal.Instance.Galaxy.GetRandomSectorInfo(UnityEngine.Random.Range(0, 100000));
			if (randomSectorInfo != null)
			{
				if (factionID == -1 || randomSectorInfo.MySPI.Faction == factionID)
				{
					int inX;
					int inZ;
					// The out coordinates are not used here; only the boolean result matters.
					if (PLPersistantEncounterInstance.IsFrontlinesSectorPosition(randomSectorInfo, out inX, out inZ, true))
					{
						object[] parameters = new object[]
						{
							PLEncounterManager.Instance.PlayerShip.ShipID,
							randomSectorInfo.ID,
							PLServer.Instance.GetEstimatedServerMs(),
							-1
						};
						PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Deterministic search in dictionary enumeration order. It looks first for an unvisited
	/// non-hub sector of the given type, then for any non-hub sector of that type, and finally
	/// creates a new sector of that type.
	/// </summary>
	public void WarpToRandomofSectorType(ESectorVisualIndication inType)
	{
		if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			int inID = -1;
			foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
			{
				int iD = plsectorInfo.ID;
				if (plsectorInfo != null && plsectorInfo.VisualIndication == inType && plsectorInfo.ID != PLServer.Instance.GetCurrentHubID() && !plsectorInfo.Visited)
				{
					inID = iD;
					break;
				}
			}
			if (inID != -1)
			{
				object[] parameters = new object[]
				{
					PLEncounterManager.Instance.PlayerShip.ShipID,
					inID,
					PLServer.Instance.GetEstimatedServerMs(),
					-1
				};
				PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters);
			}
			else
			{
				// Fallback pass: the same test without the Visited filter, so revisits are
				// allowed.
				foreach (PLSectorInfo plsectorInfo2 in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
				{
					int iD2 = plsectorInfo2.ID;
					if (plsectorInfo2 != null && plsectorInfo2.VisualIndication == inType && plsectorInfo2.ID != PLServer.Instance.GetCurrentHubID())
					{
						inID = iD2;
						break;
					}
				}
				if (inID != -1)
				{
					object[] parameters2 = new object[]
					{
						PLEncounterManager.Instance.PlayerShip.ShipID,
						inID,
						PLServer.Instance.GetEstimatedServerMs(),
						-1
					};
					PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters2);
				}
				else
				{
					// No sector of this type exists outside the hub, so one is created and warped
					// to.
					this.CreateAndWarpToBasicSectorOfType(inType);
				}
			}
		}
	}

	/// <summary>
	/// Builds a new sector at the lowest free sector number, placed at a random point on the unit
	/// sphere, with procedural info generated for that ID. It then pushes the starmap data and name
	/// to the other clients, and only after that sends the warp to everyone.
	/// </summary>
	public void CreateAndWarpToBasicSectorOfType(ESectorVisualIndication inType)
	{
		PLSectorInfo plsectorInfo = new PLSectorInfo();
		plsectorInfo.Visited = false;
		int minimumFreeSectorNumber = PLGlobal.Instance.Galaxy.GetMinimumFreeSectorNumber();
		// Dictionary.Add throws on a duplicate key, so this relies on GetMinimumFreeSectorNumber
		// returning an unused key. The sector is registered before its procedural info is created.
		PLGlobal.Instance.Galaxy.AllSectorInfos.Add(minimumFreeSectorNumber, plsectorInfo);
		plsectorInfo.Position = UnityEngine.Random.onUnitSphere;
		plsectorInfo.ID = minimumFreeSectorNumber;
		plsectorInfo.VisualIndication = inType;
		plsectorInfo.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref plsectorInfo, plsectorInfo.ID);
		object[] parameters = new object[]
		{
			PLServer.StarmapDataFromSector(plsectorInfo),
			plsectorInfo.Position
		};
		// Sent only to Others because this client already holds the sector locally. These RPCs go
		// out before the warp so receivers hear about the sector first.
		PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, parameters);
		PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
		{
			plsectorInfo.ID,
			plsectorInfo.Name
		});
		PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
		{
			PLEncounterManager.Instance.PlayerShip.ShipID,
			minimumFreeSectorNumber,
			PLServer.Instance.GetEstimatedServerMs(),
			-1
		});
	}

	/// <summary>
	/// Coroutine that walks enum values 0 to 143, creating and warping to a fresh sector of each
	/// type every 12 seconds. ACADEMY and COMBAT_TRAINING are skipped. With 142 types it runs about
	/// 142 × 12 = 1704 seconds. The null checks are made once, at the start.
	/// </summary>
	private IEnumerator EndlessAllWarp()
	{
		if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			for (int i = 0; i < 144; i++)
			{
				// Every integer in range is cast, whether or not the enum names that value.
				ESectorVisualIndication type = (ESectorVisualIndication)i;
				switch (type)
				{
				case ESectorVisualIndication.ACADEMY:
				case ESectorVisualIndication.COMBAT_TRAINING:
					break;
				default:
					this.CreateAndWarpToBasicSectorOfType(type);
					yield return new WaitForSeconds(12f);
					break;
				}
			}
			Debug.Log("EndlessAllWarp Completed!");
		}
		yield break;
	}

	/// <summary>
	/// Coroutine that runs while the application plays. For each campaign actor type it spawns a
	/// long-range dialogue actor, waits 2 seconds, then destroys it, and then starts the cycle
	/// over.
	/// </summary>
	private IEnumerator CycleAllShipDialogue()
	{
		while (Application.isPlaying)
		{
			PLHailTarget_BasicLongRangeActor actor = null;
			foreach (ActorTypeData actorType in PLCampaignIO.Instance.GetAllActorTypes())
			{
				actor = PLServer.CreateBasicLongRangeDialogueActor(actorType.Name, "Actor");
				yield return new WaitForSeconds(2f);
				if (actor != null)
				{
					UnityEngine.Object.Destroy(actor.gameObject);
				}
			}
			actor = null;
		}
		yield break;
	}

	/// <summary>
	/// Coroutine that warps repeatedly, preferring a sector whose visual type has not been visited
	/// in this run. Once no new type turns up, it falls back to WarpToRandomSector. After each warp
	/// it waits for loading, forces the warp to end, and logs the cycle time and the longest cycle
	/// seen.
	/// </summary>
	private IEnumerator EndlessRandomWarp()
	{
		float lastWarpStartTime = Time.time;
		float maxWarpTime = 0f;
		List<ESectorVisualIndication> visitedTypes = new List<ESectorVisualIndication>();
		// LCWBATTLE is preloaded into the list, so the type-preferring search never picks it.
		visitedTypes.Add(ESectorVisualIndication.LCWBATTLE);
		while (Application.isPlaying)
		{
			if (PLGlobal.Instance.Galaxy != null && PLServer.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
			{
				int inID = -1;
				for (int i = 0; i < PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 8; i++)
				{
					int num = UnityEngine.Random.Range(0, PLGlobal.Instance.Galaxy.AllSectorInfos.Count * 2);
					if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(num))
					{
						PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[num];
						if (plsectorInfo != null && !visitedTypes.Contains(plsectorInfo.VisualIndication) && plsectorInfo.ID != PLServer.Instance.GetCurrentHubID())
						{
							inID = num;
							// The type is recorded at selection time, so each visual type is
							// chosen this way at most once per run.
							visitedTypes.Add(plsectorInfo.VisualIndication);
							break;
						}
					}
				}
				if (inID != -1)
				{
					object[] parameters = new object[]
					{
						PLEncounterManager.Instance.PlayerShip.ShipID,
						inID,
						PLServer.Instance.GetEstimatedServerMs(),
						-1
					};
					PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, parameters);
				}
				else
				{
					this.WarpToRandomSector();
				}
			}
			// A fixed 12-second head start before the load check begins.
			yield return new WaitForSeconds(12f);
			bool waitingForPlayersToLoad = true;
			while (waitingForPlayersToLoad)
			{
				yield return new WaitForSeconds(1f);
				// Polled once per second. The warp is skipped only when all players have loaded
				// and more than 8000 ms of estimated server time have passed since the warp began.
				// Example: server time 20000 and warp start 11000 gives 9000, which passes. The
				// difference is computed as long before taking Abs.
				if (PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded() && PLEncounterManager.Instance.PlayerShip != null && Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime)) > 8000f)
				{
					PLEncounterManager.Instance.PlayerShip.photonView.RPC("SkipWarp", PhotonTargets.All, new object[0]);
					waitingForPlayersToLoad = false;
				}
			}
			// Measured from the previous cycle's timestamp, so the figure includes the 12-second
			// wait, the load polling and the 1-second pause at the end of the previous cycle.
			float num2 = Time.time - lastWarpStartTime;
			if (num2 > maxWarpTime)
			{
				maxWarpTime = num2;
			}
			Debug.Log("WarpTime: " + num2.ToString("0.0"));
			Debug.Log("MaxWarpTime: " + maxWarpTime.ToString("0.0"));
			lastWarpStartTime = Time.time;
			yield return new WaitForSeconds(1f);
		}
		yield break;
	}

	/// <summary>
	/// Stress loop that seeds a PLRand from a random value below 5,000,000 and advances it 150,000
	/// times. It does one seed per frame for count frames and inserts a progress line at the top of
	/// ConsoleText every 100 seeds.
	/// </summary>
	private IEnumerator RandCheck(int count)
	{
		int loops = 0;
		while (loops < count)
		{
			PLRand rand = new PLRand(UnityEngine.Random.Range(0, 5000000));
			for (int i = 0; i < 150000; i++)
			{
				rand.Next();
			}
			if (loops % 100 == 0)
			{
				ConsoleText.Insert(0, loops.ToString() + " / " + count.ToString());
			}
			loops++;
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	/// <summary>
	/// Coroutine that keeps warping until the biscuit contest is over. Each cycle warps, raises
	/// chaos, waits 12 seconds, ends the warp locally with a direct call rather than an RPC, then
	/// waits 2 seconds.
	/// </summary>
	private IEnumerator TimedDebugFBContest(int amtToSell)
	{
		yield return new WaitForEndOfFrame();
		while (Application.isPlaying && !PLServer.Instance.BiscuitContestIsOver)
		{
			this.WarpToRandomSector();
			PLServer instance = PLServer.Instance;
			// Chaos rises by 0.05 times the galaxy's chaos scalar per cycle. With a scalar of 1,
			// it gains 0.05 about every 14 seconds.
			instance.ChaosLevel += 0.05f * PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar;
			yield return new WaitForSeconds(12f);
			PLEncounterManager.Instance.PlayerShip.SkipWarp();
			yield return new WaitForSeconds(2f);
		}
		yield break;
	}

	/// <summary>
	/// Reports the locally cached Achieved flag. It returns false when Steam is not logged in and
	/// set up, or when the ID is not in m_Achievements.
	/// </summary>
	public bool HasAchievement(PLNetworkManager.ESteamAchievements ach)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return false;
		}
		foreach (PLNetworkManager.Achievement_t achievement_t in this.m_Achievements)
		{
			if (achievement_t.m_eAchievementID == ach)
			{
				return achievement_t.m_bAchieved;
			}
		}
		return false;
	}

	public bool IsLoggedIntoSteam()
	{
		return this.LoggedIntoSteam;
	}

	public bool IsLoggedIntoSteam_And_SteamworksIsSetup()
	{
		return this.LoggedIntoSteam && this.steamworksIsSetup;
	}

	public string GetSteamName()
	{
		return Steamworks.SteamFriends.GetPersonaName();
	}

	/// <summary>
	/// Builds "+ctg[serverID](regionByte)" from the configured Photon region. Example: server 12345
	/// with region code 3 gives "+ctg[12345](3)". TryParseConnectCmdLineArg parses this format
	/// back.
	/// </summary>
	public static string CreateConnectStrFromSteamServerID(uint serverID)
	{
		byte b = (byte)PLRegionSelect.GetRegionCode(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion"));
		return "+ctg[" + serverID.ToString() + "](" + b.ToString() + ")";
	}

	/// <summary>
	/// Per-call Steam upkeep. It does one-time callback registration, retries the stats request,
	/// refreshes rich presence every 2 seconds, auto-unlocks achievements, occasionally prunes
	/// cloud files, and throttles StoreStats. All of it is skipped while SteamManager is not
	/// initialized.
	/// </summary>
	private void ManageSteamworks()
	{
		// Mirrored on every call, so the logged-in state follows SteamManager even after setup has
		// completed.
		this.LoggedIntoSteam = SteamManager.Initialized;
		if (SteamManager.Initialized)
		{
			// Guarded by steamworksIsSetup so the callbacks are registered once. The Callback
			// objects are held in fields for the life of this manager.
			if (!this.steamworksIsSetup)
			{
				this.steamworksIsSetup = true;
				this.m_GameID = new Steamworks.CGameID(Steamworks.SteamUtils.GetAppID());
				this.m_UserStatsReceived = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(new Steamworks.Callback<Steamworks.UserStatsReceived_t>.DispatchDelegate(this.OnUserStatsReceived));
				this.m_ValidateAuthTicketResponse = Steamworks.Callback<Steamworks.ValidateAuthTicketResponse_t>.Create(new Steamworks.Callback<Steamworks.ValidateAuthTicketResponse_t>.DispatchDelegate(this.OnValidateAuthTicketResponse));
				this.m_GetAuthSessionTicketResponse = Steamworks.Callback<Steamworks.GetAuthSessionTicketResponse_t>.Create(new Steamworks.Callback<Steamworks.GetAuthSessionTicketResponse_t>.DispatchDelegate(this.OnGetAuthSessionResponse));
				this.m_GameRichPresenceJoinRequestedResponse = Steamworks.Callback<Steamworks.GameRichPresenceJoinRequested_t>.Create(new Steamworks.Callback<Steamworks.GameRichPresenceJoinRequested_t>.DispatchDelegate(this.OnGameRichPresenceJoinRequestedResponse));
				this.m_JoinPartyResponse = Steamworks.Callback<Steamworks.JoinPartyCallback_t>.Create(new Steamworks.Callback<Steamworks.JoinPartyCallback_t>.DispatchDelegate(this.OnJoinPartyResponse));
			}
			bool flag;
			// Retried on later calls until RequestCurrentStats reports that the request went out.
			if (!this.m_bRequestedStats)
			{
				flag = Steamworks.SteamUserStats.RequestCurrentStats();
				this.m_bRequestedStats = flag;
			}
			if (Time.time - this.LastRichPresenceUpdatedTime > 2f)
			{
				this.LastRichPresenceUpdatedTime = Time.time;
				// Fills an empty player name option with the Steam persona name.
				if (this.IsLoggedIntoSteam_And_SteamworksIsSetup() && string.IsNullOrEmpty(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName")))
				{
					PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PlayerName", Steamworks.SteamFriends.GetPersonaName());
				}
				if (PLServer.Instance != null && PhotonNetwork.room != null)
				{
					Steamworks.SteamFriends.SetRichPresence("level", PLServer.Instance.CurrentCrewLevel.ToString());
					if (this.LocalPlayer != null && this.LocalPlayer.GetClassID() != -1)
					{
						Steamworks.SteamFriends.SetRichPresence("class", this.LocalPlayer.GetClassName());
						Steamworks.SteamFriends.SetRichPresence("steam_display", "#StatusWithClass");
					}
					else
					{
						Steamworks.SteamFriends.SetRichPresence("steam_display", "#StatusWithoutClass");
					}
					// num counts human team-0 players with a Photon player, while num2 counts
					// every team-0 member, bots included.
					int num = 0;
					int num2 = 0;
					foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
					{
						if (plplayer != null && plplayer.TeamID == 0 && plplayer.photonView != null)
						{
							if (!plplayer.IsBot && plplayer.GetPhotonPlayer() != null)
							{
								num++;
							}
							num2++;
						}
					}
					// The room is advertised as joinable only when it has a SteamServerID property
					// and fewer than 5 team-0 members, for example 4 but not 5. For a private
					// room, only the master client advertises it.
					bool flag2 = PhotonNetwork.room.customProperties.ContainsKey("SteamServerID") && num2 < 5;
					bool flag3 = PhotonNetwork.room.customProperties.ContainsKey("Private") && (bool)PhotonNetwork.room.customProperties["Private"];
					if (flag2 && (PhotonNetwork.isMasterClient || !flag3))
					{
						// The server ID is stored in the room properties as a long and narrowed to
						// uint for the connect string.
						Steamworks.SteamFriends.SetRichPresence("connect", PLNetworkManager.CreateConnectStrFromSteamServerID((uint)((long)PhotonNetwork.room.customProperties["SteamServerID"])));
					}
					else
					{
						Steamworks.SteamFriends.SetRichPresence("connect", null);
					}
					// A Steam player group is shown only when more than one human is aboard.
					if (num > 1)
					{
						Steamworks.SteamFriends.SetRichPresence("steam_player_group", PhotonNetwork.room.name);
						Steamworks.SteamFriends.SetRichPresence("steam_player_group_size", num.ToString());
					}
					else
					{
						Steamworks.SteamFriends.SetRichPresence("steam_player_group", null);
						Steamworks.SteamFriends.SetRichPresence("steam_player_group_size", null);
					}
				}
				else
				{
					Steamworks.SteamFriends.SetRichPresence("connect", null);
					Steamworks.SteamFriends.SetRichPresence("steam_display", null);
					Steamworks.SteamFriends.SetRichPresence("steam_player_group", null);
					Steamworks.SteamFriends.SetRichPresence("steam_player_group_size", null);
				}
			}
			if (this.m_bStatsValid)
			{
				// Only the first 42 entries of m_Achievements, or all of them if there are fewer,
				// are checked for automatic unlocking.
				int num3 = Mathf.Min(42, this.m_Achievements.Length);
				for (int i = 0; i < num3; i++)
				{
					if (this.ShouldUnlockAchievement(this.m_Achievements[i]))
					{
						this.InternalUnlockAchievement(this.m_Achievements[i]);
					}
				}
			}
			// Cloud pruning runs on about 0.5% of calls. It collects persisted .plsave and
			// .bindings files separately.
			if (UnityEngine.Random.value < 0.005f)
			{
				int fileCount = Steamworks.SteamRemoteStorage.GetFileCount();
				List<string> list = new List<string>();
				List<string> list2 = new List<string>();
				for (int j = 0; j < fileCount; j++)
				{
					int num4;
					string fileNameAndSize = Steamworks.SteamRemoteStorage.GetFileNameAndSize(j, out num4);
					if (Steamworks.SteamRemoteStorage.FilePersisted(fileNameAndSize))
					{
						if (fileNameAndSize.EndsWith(".plsave"))
						{
							list.Add(fileNameAndSize);
						}
						if (fileNameAndSize.EndsWith(".bindings"))
						{
							list2.Add(fileNameAndSize);
						}
					}
				}
				// Internal builds cap both categories at 5 files.
				if (this.IsInternalBuild)
				{
					this.SteamCloud_SaveGame_FileCountMax = 5;
					this.SteamCloud_Bindings_FileCountMax = 5;
				}
				this.SteamCloud_SaveGame_LastFileCount = list.Count;
				// Save pruning needs an extra 10% roll, so it runs on about 0.05% of calls.
				// Bindings pruning below has no such roll.
				if (list.Count > this.SteamCloud_SaveGame_FileCountMax && UnityEngine.Random.value < 0.1f)
				{
					// Sorted by ascending timestamp so the oldest come first. Example: 8 saves
					// with a cap of 5 gives 3 to forget.
					list.Sort(delegate(string a, string b)
					{
						long fileTimestamp = Steamworks.SteamRemoteStorage.GetFileTimestamp(a);
						long fileTimestamp2 = Steamworks.SteamRemoteStorage.GetFileTimestamp(b);
						return fileTimestamp.CompareTo(fileTimestamp2);
					});
					int num5 = list.Count - this.SteamCloud_SaveGame_FileCountMax;
					for (int k = 0; k < num5; k++)
					{
						// A forgotten file leaves the cloud, and a local copy in the working
						// directory is moved into Saves/Local, replacing any file of the same name
						// there. A failed forget leaves the file in place and only logs.
						if (Steamworks.SteamRemoteStorage.FileForget(list[k]))
						{
							UnityEngine.Debug.Log("successful SteamRemoteStorage.FileForget: " + list[k]);
							if (File.Exists(list[k]))
							{
								if (!Directory.Exists("Saves/Local"))
								{
									Directory.CreateDirectory("Saves/Local");
								}
								string text = "Saves/Local/" + Path.GetFileName(list[k]);
								if (File.Exists(text))
								{
									UnityEngine.Debug.Log("overwriting local save: " + list[k]);
									File.Delete(text);
								}
								File.Move(list[k], text);
							}
						}
						else
						{
							UnityEngine.Debug.Log("unsuccessful SteamRemoteStorage.FileForget: " + list[k]);
						}
					}
					// Rescans the save directory because local files may have moved.
					PLSaveGameIO.Instance.UpdateFromSaveDir();
				}
				if (list2.Count > this.SteamCloud_Bindings_FileCountMax)
				{
					list2.Sort(delegate(string a, string b)
					{
						long fileTimestamp = Steamworks.SteamRemoteStorage.GetFileTimestamp(a);
						long fileTimestamp2 = Steamworks.SteamRemoteStorage.GetFileTimestamp(b);
						return fileTimestamp.CompareTo(fileTimestamp2);
					});
					int num6 = list2.Count - this.SteamCloud_Bindings_FileCountMax;
					for (int l = 0; l < num6; l++)
					{
						if (Steamworks.SteamRemoteStorage.FileForget(list2[l]))
						{
							UnityEngine.Debug.Log("successful SteamRemoteStorage.FileForget: " + list2[l]);
							if (File.Exists(list2[l]))
							{
								if (!Directory.Exists("LocalBindings"))
								{
									Directory.CreateDirectory("LocalBindings");
								}
								string text2 = "LocalBindings/" + Path.GetFileName(list2[l]);
								if (File.Exists(text2))
								{
									UnityEngine.Debug.Log("overwriting local binding: " + list2[l]);
									File.Delete(text2);
								}
								File.Move(list2[l], text2);
							}
						}
						else
						{
							UnityEngine.Debug.Log("unsuccessful SteamRemoteStorage.FileForget: " + list2[l]);
						}
					}
					PLSaveGameIO.Instance.UpdateFromSaveDir();
				}
			}
			// StoreStats runs at most once per 10 seconds, either when flagged or once 60 seconds
			// have passed. The flag is set back to true if the call fails, so a failed store is
			// retried.
			bool flag4 = Time.time - this.LastStoreStatsAttemptTime > 60f;
			if ((this.m_bStoreStats || flag4) && Time.time - this.LastStoreStatsAttemptTime > 10f)
			{
				this.LastStoreStatsAttemptTime = Time.time;
				this.m_bStoreStats = !Steamworks.SteamUserStats.StoreStats();
			}
		}
	}

	/// <summary>
	/// Automatic unlock test. Nothing unlocks within 8 seconds of the last earned achievement. Only
	/// crew level 25 or higher and chaos level 6 or higher are checked; every other ID returns
	/// false.
	/// </summary>
	private bool ShouldUnlockAchievement(PLNetworkManager.Achievement_t achievement)
	{
		if (achievement.m_bAchieved)
		{
			return false;
		}
		if (Time.time - this.LastAchievementEarnedTime < 8f)
		{
			return false;
		}
		switch (achievement.m_eAchievementID)
		{
		case PLNetworkManager.ESteamAchievements.EXPERIENCED_CREWMEMBER:
			return PLServer.Instance != null && PLServer.Instance.CurrentCrewLevel >= 25;
		case PLNetworkManager.ESteamAchievements.GALAXY_IN_TURMOIL:
			return PLServer.Instance != null && (float)PLServer.Instance.ChaosLevel >= 6f;
		default:
			return false;
		}
	}

	/// <summary>
	/// True if UnlockAchievement was called for this ID in this session, whether or not Steam
	/// accepted it.
	/// </summary>
	public bool IsAchievement_AttemptedAchieved_Recently(PLNetworkManager.ESteamAchievements id)
	{
		return this.RecentAchievements.Contains((int)id);
	}

	/// <summary>
	/// Reads the cached flag without checking the Steam login state. An unknown ID gives false.
	/// </summary>
	public bool IsAchievement_Achieved(PLNetworkManager.ESteamAchievements id)
	{
		PLNetworkManager.Achievement_t achievement_t = null;
		foreach (PLNetworkManager.Achievement_t achievement_t2 in this.m_Achievements)
		{
			if (achievement_t2.m_eAchievementID == id)
			{
				achievement_t = achievement_t2;
				break;
			}
		}
		return achievement_t != null && achievement_t.m_bAchieved;
	}

	/// <summary>
	/// Records the ID in RecentAchievements before the lookup, even when the ID is unknown or
	/// already achieved. It returns true only when a new unlock reached Steam successfully.
	/// </summary>
	public bool UnlockAchievement(PLNetworkManager.ESteamAchievements id)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return false;
		}
		if (!this.m_bStatsValid)
		{
			return false;
		}
		if (!this.RecentAchievements.Contains((int)id))
		{
			this.RecentAchievements.Add((int)id);
		}
		PLNetworkManager.Achievement_t achievement_t = null;
		foreach (PLNetworkManager.Achievement_t achievement_t2 in this.m_Achievements)
		{
			if (achievement_t2.m_eAchievementID == id)
			{
				achievement_t = achievement_t2;
				break;
			}
		}
		return achievement_t != null && !achievement_t.m_bAchieved && this.InternalUnlockAchievement(achievement_t);
	}

	/// <summary>
	/// Counts a recent unlock attempt as unlocked before consulting the cached achievement flags.
	/// </summary>
	public bool IsAchievementUnlocked(PLNetworkManager.ESteamAchievements id)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return false;
		}
		if (!this.m_bStatsValid)
		{
			return false;
		}
		if (this.RecentAchievements.Contains((int)id))
		{
			return true;
		}
		PLNetworkManager.Achievement_t achievement_t = null;
		foreach (PLNetworkManager.Achievement_t achievement_t2 in this.m_Achievements)
		{
			if (achievement_t2.m_eAchievementID == id)
			{
				achievement_t = achievement_t2;
				break;
			}
		}
		return achievement_t != null && achievement_t.m_bAchieved;
	}

	/// <summary>
	/// Marks the achievement locally and flags stats for storage before calling Steam, so it stays
	/// marked even if SetAchievement returns false. The enum member name is used as the Steam API
	/// name.
	/// </summary>
	private bool InternalUnlockAchievement(PLNetworkManager.Achievement_t achievement)
	{
		if (!this.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			return false;
		}
		if (!this.m_bStatsValid)
		{
			return false;
		}
		if (achievement == null || achievement.m_bAchieved)
		{
			return false;
		}
		// Starts the 8-second cooldown that ShouldUnlockAchievement enforces.
		this.LastAchievementEarnedTime = Time.time;
		achievement.m_bAchieved = true;
		this.m_bStoreStats = true;
		string text = achievement.m_eAchievementID.ToString();
		Debug.Log("UnlockAchievement: " + text);
		return Steamworks.SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
	}

	private void OnNumberOfCurrentPlayers(Steamworks.NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
	{
		// Steam reports success as m_bSuccess == 1. An IO failure also counts as an error.
		if (pCallback.m_bSuccess != 1 || bIOFailure)
		{
			Debug.Log("There was an error retrieving the NumberOfCurrentPlayers.");
		}
		else
		{
			Debug.Log("The number of players playing your game: " + pCallback.m_cPlayers.ToString());
		}
	}

	/// <summary>
	/// Handles a party join only when the result is OK, by parsing the connect string and joining
	/// that room.
	/// </summary>
	private void OnJoinPartyResponse(Steamworks.JoinPartyCallback_t pCallback)
	{
		if (pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
		{
			Debug.Log("OnJoinPartyResponse " + pCallback.m_rgchConnectString);
			uint inSteamID;
			CloudRegionCode inRegion;
			if (this.TryParseConnectCmdLineArg(pCallback.m_rgchConnectString, out inSteamID, out inRegion))
			{
				PLUIPlayMenu.ActuallyJoinRoomWithSteamServerIDOf(inSteamID, inRegion);
			}
		}
	}

	private void OnGameRichPresenceJoinRequestedResponse(Steamworks.GameRichPresenceJoinRequested_t pCallback)
	{
		uint inSteamID;
		CloudRegionCode inRegion;
		if (this.TryParseConnectCmdLineArg(pCallback.m_rgchConnect, out inSteamID, out inRegion))
		{
			PLUIPlayMenu.ActuallyJoinRoomWithSteamServerIDOf(inSteamID, inRegion);
		}
	}

	/// <summary>
	/// Finds "+ctg" anywhere in the trimmed string. The steam ID is taken from the brackets and the
	/// region byte from the parentheses. A missing or unparsable region falls back to the
	/// configured Photon region. Example: "x +ctg[12345](3)" gives ID 12345 and region 3. On
	/// failure the outputs are 0 and us.
	/// </summary>
	private bool TryParseConnectCmdLineArg(string connectCmd, out uint steamID, out CloudRegionCode region)
	{
		Debug.Log("TryParseConnectCmdLineArg   connectCmd: " + connectCmd);
		connectCmd = connectCmd.Trim();
		int num = connectCmd.IndexOf("+ctg");
		if (num == -1)
		{
			steamID = 0u;
			region = CloudRegionCode.us;
			return false;
		}
		connectCmd = connectCmd.Substring(num, connectCmd.Length - num);
		Debug.Log("TryParseConnectCmdLineArg   steamCmdStartIndex:  " + num.ToString() + "   connectCmd: " + connectCmd);
		if (connectCmd.StartsWith("+ctg"))
		{
			// A missing bracket makes IndexOf return -1, so the length check below rejects it.
			// Without "(", the start becomes 0 and ")" gives -1, so the configured region is used.
			int num2 = connectCmd.IndexOf("[") + 1;
			int num3 = connectCmd.IndexOf("]");
			if (num3 - num2 > 0)
			{
				string value = connectCmd.Substring(num2, num3 - num2);
				int num4 = connectCmd.IndexOf("(") + 1;
				int num5 = connectCmd.IndexOf(")");
				if (num5 - num4 > 0)
				{
					byte b;
					if (byte.TryParse(connectCmd.Substring(num4, num5 - num4), out b))
					{
						region = (CloudRegionCode)b;
						Debug.Log("TryParseConnectCmdLineArg     region: " + region.ToString());
					}
					else
					{
						region = PLRegionSelect.GetRegionCode(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion"));
					}
				}
				else
				{
					region = PLRegionSelect.GetRegionCode(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion"));
				}
				// The region was set before the ID is parsed. If the ID parse fails, the region is
				// overwritten with us below.
				if (uint.TryParse(value, out steamID))
				{
					return true;
				}
			}
		}
		steamID = 0u;
		region = CloudRegionCode.us;
		return false;
	}

	/// <summary>
	/// Records whether Steam returned the auth session ticket with an OK result.
	/// </summary>
	private void OnGetAuthSessionResponse(Steamworks.GetAuthSessionTicketResponse_t pCallback)
	{
		Debug.Log("OnGetAuthSessionResponse");
		if (pCallback.m_eResult == Steamworks.EResult.k_EResultOK)
		{
			Debug.Log("Got AuthSessionTicket successfully");
			this.AuthTicket_GotOKResponse = true;
		}
		else
		{
			Debug.Log("Got AuthSessionTicket failed: " + pCallback.m_eResult.ToString());
			this.AuthTicket_GotOKResponse = false;
		}
	}
}
