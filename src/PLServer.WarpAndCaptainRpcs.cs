/*
 * Holds the remote procedure handlers, as part of the PLServer class, for ship warps, blind jumps,
 * distress signals, captain purchases, manual program charging, bot removal and damage relay. A
 * blind-jump request enters through AttemptBlindJump. That method may hand the request to an
 * active encounter's coroutine; otherwise Internal_AttemptBlindJump picks or generates a
 * destination sector and broadcasts NetworkBeginWarp. Both NetworkBeginWarp variants funnel into
 * Internal_NetworkBeginWarp, which on the master client sends crew notices and then starts the
 * SafeNetworkBeginWarp coroutine. DelayedNetworkBeginWarp_LoadRequestCustomFunction applies
 * arrival effects such as fuel use, the sector change and clearing the blind-jump unlock.
 * Projectile hits are deduplicated by projectile ID before the damage RPCs go out to all clients.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using Pathfinding;
using RestSharp;
using ExitGames.Client.Photon;
using Photon;
using CodeStage.AntiCheat.ObscuredTypes;

// Token: 0x020004F4 RID: 1268
public partial class PLServer : PLServerBase
{

	// Token: 0x06001C1E RID: 7198 RVA: 0x000C20C4 File Offset: 0x000C04C4
	public void Internal_AttemptBlindJump(int inShipID, int playerID)
	{
		// Destination sector ID; -1 means no destination was found, and then no warp is sent at
		// the end of the method.
		int num = -1;
		// A single roll chooses the destination strategy: below 0.40 a nearby sector, below 0.70 a
		// random existing sector, and otherwise a newly generated sector. With a roll of 0.25 but
		// no nearby sectors, the second branch runs, because 0.25 is also below 0.70.
		float num2 = UnityEngine.Random.Range(0f, 1f);
		PLSectorInfo plsectorInfo = GetCurrentSector();

		PLShipInfoBase bottomShip = PLEncounterManager.Instance.GetShipFromID(inShipID);
		PLShipInfo bottomShipInfo = bottomShip as PLShipInfo;

		// The ship lookup can fail, for example if the ship is gone by the time the request
		// arrives. In that case, and when the ship is already warping, nothing happens, including
		// no damage.
		if (bottomShip == null)
		{	
			// where'd he go?!
			return;
		}

		if (bottomShip.InWarp)
		{
			// already is warping
			return;
		}

		// The player ship takes damage before the unlock check, so an attempt on a locked ship
		// still hurts. With hull 1000, shields 200 and armor 0.5, the random factors multiply to
		// between 0.16 and 1.25. The damage therefore ranges from 1200*0.16+100+95=387 to
		// 1200*1.25+195=1695.
		if (bottomShip == PLEncounterManager.Instance.PlayerShip)
		{
			PLEncounterManager.Instance.PlayerShip.TakeDamage((PLEncounterManager.Instance.PlayerShip.MyStats.HullCurrent + PLEncounterManager.Instance.PlayerShip.MyStats.ShieldsCurrent) * UnityEngine.Random.Range(0.8f, 1.25f) * UnityEngine.Random.Range(0.4f, 1f) * UnityEngine.Random.Range(0.5f, 1f) + 100f + PLEncounterManager.Instance.PlayerShip.MyStats.HullArmor * 190f, false, EDamageType.E_PHYSICAL, UnityEngine.Random.Range(0f, 1f), -1, null, -1);
		}


		// Only a PLShipInfo with BlindJumpUnlocked goes on to pick a destination; any other ship
		// stops here.
		bool blindJumpSuccessful = bottomShipInfo != null && bottomShipInfo.BlindJumpUnlocked;
		if (blindJumpSuccessful)
		{
			if (plsectorInfo != null)
			{

				// Distances are measured in the XY plane only.
				Vector2 corePos = new Vector2(plsectorInfo.Position.x, plsectorInfo.Position.y);

				List<PLSectorInfo> possibleSectors = new List<PLSectorInfo>();
				foreach (PLSectorInfo info in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
				{
					// Candidates exclude the current sector, mission sectors and LCWBATTLE or
					// TOPSEC sectors, and must lie within warp range. Comparing squared lengths
					// avoids a square root: a WarpRange of 0.5 gives a threshold of 0.25.
					if (info != null && info != plsectorInfo && info.MissionSpecificID == -1 && info.VisualIndication != ESectorVisualIndication.LCWBATTLE && info.VisualIndication != ESectorVisualIndication.TOPSEC &&
						(Vector2.SqrMagnitude(new Vector2(info.Position.x, info.Position.y) - corePos) < bottomShip.MyStats.WarpRange * bottomShip.MyStats.WarpRange))
					{
						possibleSectors.Add(info);
					}
				}
				if (possibleSectors.Count > 0 && num2 < 0.40f)
				{
					num = possibleSectors[UnityEngine.Random.Range(0, possibleSectors.Count)].ID;
				}
				else if (num2 < 0.7f)
				{
					for (int j = 0; j < 100; j++)
					{
						// Draws a key from 0 to Count-1, since the integer Random.Range excludes
						// its upper bound. ContainsKey skips gaps in the keys. After 100 failed
						// tries num stays -1 and no warp happens.
						int rand = UnityEngine.Random.Range(0, PLGlobal.Instance.Galaxy.AllSectorInfos.Values.Count);
						if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(rand))
						{
							PLSectorInfo plsectorInfo2 = PLGlobal.Instance.Galaxy.AllSectorInfos[rand];
							if (plsectorInfo2.VisualIndication != ESectorVisualIndication.LCWBATTLE && plsectorInfo2.VisualIndication != ESectorVisualIndication.TOPSEC && plsectorInfo2 != null && plsectorInfo2 != plsectorInfo)
							{
								num = plsectorInfo2.ID;
								break;
							}
						}
					}
				}
				else
				{
					// A result of -1 means no free sector number is available, so this branch
					// yields no destination.
					int minFreeSectorNumber = PLGlobal.Instance.Galaxy.GetMinimumFreeSectorNumber();
					if (minFreeSectorNumber != -1)
					{
						PLSectorInfo plsectorInfo3 = new PLSectorInfo();
						plsectorInfo3.Discovered = false;
						plsectorInfo3.Visited = false;
						// The sector is added to the galaxy before its ID and procedural info are
						// set; SectorProceduralInfo.Create receives it by ref and its own ID.
						PLGlobal.Instance.Galaxy.AllSectorInfos.Add(minFreeSectorNumber, plsectorInfo3);
						plsectorInfo3.ID = minFreeSectorNumber;
						plsectorInfo3.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref plsectorInfo3, plsectorInfo3.ID);
						plsectorInfo3.FactionStrength = 0.5f;

						// The resulting odds are NONE 30% (the first 10% plus the last 20%),
						// SPACE_CAVE_BJ 20%, ALIEN_SPACE_CAVE 30% and TOO_CLOSE_TO_STAR 20%.
						float rnd = UnityEngine.Random.Range(0f, 1f);
						if (rnd < 0.1f)
                        {
							plsectorInfo3.VisualIndication = ESectorVisualIndication.NONE;
						}
						else if (rnd < 0.3f)
						{
							plsectorInfo3.VisualIndication = ESectorVisualIndication.SPACE_CAVE_BJ;
						}
						else if (rnd < 0.6f)
						{
							plsectorInfo3.VisualIndication = ESectorVisualIndication.ALIEN_SPACE_CAVE;
						}
						else if (rnd < 0.8f)
						{
							plsectorInfo3.VisualIndication = ESectorVisualIndication.TOO_CLOSE_TO_STAR;
						}
						else
						{
							plsectorInfo3.VisualIndication = ESectorVisualIndication.NONE;
						}

						// Places the new sector at a random distance between 1 and 6, measured by
						// GetSectorPositionAtDistance.
						plsectorInfo3.Position = GetSectorPositionAtDistance(UnityEngine.Random.Range(1f, 6f));
						plsectorInfo3.MySPI.Faction = 1;
						plsectorInfo3.Name = minFreeSectorNumber.ToString();
						// Other clients receive the new sector's starmap data and name before the
						// NetworkBeginWarp below refers to its ID.
						photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, new object[]
						{
							StarmapDataFromSector(plsectorInfo3),
							plsectorInfo3.Position
						});
						photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, new object[]
						{
							plsectorInfo3.ID,
							plsectorInfo3.Name
						});

						num = minFreeSectorNumber;
					}
				}
			}

			if (num != -1)
			{
				PLShipInfo plshipInfo = bottomShip as PLShipInfo;
				if (plshipInfo != null)
				{
					// Stamps the blind-warp start with the estimated server time.
					plshipInfo.LastBeginBlindWarpServerTime = Instance.GetEstimatedServerMs();
				}
				// Sent to All, so the master also runs it. A player ID of -1 suppresses the
				// "jumped the ship" notice.
				Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
				{
					inShipID,
					num,
					Instance.GetEstimatedServerMs(),
					-1
				});
			}
		}
	}

	// Token: 0x06001C5F RID: 7263 RVA: 0x000C44D4 File Offset: 0x000C28D4
	[PunRPC]
	public void AttemptBlindJump(int inShipID, int playerID, PhotonMessageInfo pmi)
	{
		// Requests with no sender, or from senders that are neither verified nor the master
		// client, are silently dropped.
		if (pmi.sender == null)
		{
			return;
		}
		if (!pmi.sender.Verified && !pmi.sender.isMasterClient)
		{
			return;
		}

		// Some encounters take over the jump. In STOP_ASTEROID_ENCOUNTER sectors the encounter's
		// coroutine handles it; in WASTEDWING sectors this happens only while the boss fight is in
		// progress. If the encounter cast fails, the request falls through to the normal path.
		if (GetCurrentSector() != null && PLEncounterManager.Instance.GetCPEI() != null)
		{
			ESectorVisualIndication vi = GetCurrentSector().VisualIndication;
			if (vi == ESectorVisualIndication.STOP_ASTEROID_ENCOUNTER)
			{
				PLStopAsteroidEncounter prslightweightedstopasteroidencounter = PLEncounterManager.Instance.GetCPEI() as PLStopAsteroidEncounter;
				if (prslightweightedstopasteroidencounter != null)
				{
					base.StartCoroutine(prslightweightedstopasteroidencounter.SafeAttemptBlindJump(inShipID, playerID, pmi));
					return;
				}
			}
			else if (vi == ESectorVisualIndication.WASTEDWING)
			{
				PLWastedWingEncounter prwastedwingencounter = PLEncounterManager.Instance.GetCPEI() as PLWastedWingEncounter;
				if (prwastedwingencounter != null && prwastedwingencounter.InfoBox != null && prwastedwingencounter.InfoBox.BossFightInProgress)
				{
					base.StartCoroutine(prwastedwingencounter.SafeAttemptBlindJump(inShipID, playerID, pmi));
					return;
				}
			}
		}
		Internal_AttemptBlindJump(inShipID, playerID);
	}

	// Token: 0x06001CDF RID: 7391 RVA: 0x000C7EAC File Offset: 0x000C62AC
	[PunRPC]
	public void NetworkBeginWarp_NoPickupMissions(int inShipID, int HubID, int inBeginWarpServerTime, int playerIDStartedWarp)
	{
		// Same warp as NetworkBeginWarp, but the arrival is told not to offer pickup missions.
		Internal_NetworkBeginWarp(inShipID, HubID, inBeginWarpServerTime, playerIDStartedWarp, false);
	}

	// Token: 0x06001CDE RID: 7390 RVA: 0x000C7E90 File Offset: 0x000C6290
	[PunRPC]
	public void NetworkBeginWarp(int inShipID, int HubID, int inBeginWarpServerTime, int playerIDStartedWarp)
	{
		Internal_NetworkBeginWarp(inShipID, HubID, inBeginWarpServerTime, playerIDStartedWarp, true);
	}

	// Token: 0x06001CDD RID: 7389 RVA: 0x000C7B54 File Offset: 0x000C5F54
	private void Internal_NetworkBeginWarp(int inShipID, int HubID, int inBeginWarpServerTime, int playerIDStartedWarp, bool canGivePickupMissions)
	{
		Debug.Log(GetEstimatedServerMs() + " - NetworkBeginWarp           inShipID:" + inShipID + " HubID: " + HubID + " inBeginWarpServerTime: " + inBeginWarpServerTime);
		// Ammo-taken tracking and its notification flag restart with every warp, on every client
		// that receives this.
		m_PlayerIDToAmmoTakenSinceWarpMap.Clear();
		m_PlayerIDToAmmoTakenSinceWarpMap_NotificationSent = false;
		// Crew notices are only produced on the master, and only for the player's own ship.
		if (PhotonNetwork.isMasterClient)
		{
			PLShipInfo plshipInfo = PLEncounterManager.Instance.GetShipFromID(inShipID) as PLShipInfo;
			if (plshipInfo != null && plshipInfo.GetIsPlayerShip())
			{
				// Notices go to the cached friendly player of class 0; without one, no notice is
				// sent.
				PLPlayer cachedFriendlyPlayerOfClass = Instance.GetCachedFriendlyPlayerOfClass(0);
				if (cachedFriendlyPlayerOfClass != null)
				{
					if (playerIDStartedWarp != -1)
					{
						PLPlayer plplayer = Instance.GetPlayerAtID(playerIDStartedWarp);
						// The notice appears only when a non-bot Blue-team player other than the
						// recipient started the warp. It is shown for 6000 ms of server time.
						if (plplayer != null && plplayer.TeamID == PLNetworkManager.ETeamID.Blue && !plplayer.IsBot && plplayer != cachedFriendlyPlayerOfClass)
						{
							Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has jumped the ship",
								plplayer.GetPlayerID(),
								Instance.GetEstimatedServerMs() + 6000,
								true
							});
						}
					}
					// flag decides the low-fuel warning. The warning is skipped when both sectors
					// are on the long-range warp network, or when the destination is LCWBATTLE or
					// TOPSEC. If either sector is missing from the galaxy, flag stays true.
					bool flag = true;
					if (Instance != null && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey((int)Instance.CurrentHubID) && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(HubID))
					{
						PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[(int)Instance.CurrentHubID];
						PLSectorInfo plsectorInfo2 = PLGlobal.Instance.Galaxy.AllSectorInfos[HubID];
						if (plsectorInfo.IsPartOfLongRangeWarpNetwork && plsectorInfo2.IsPartOfLongRangeWarpNetwork)
						{
							flag = false;
						}
						else if (plsectorInfo2.VisualIndication == ESectorVisualIndication.LCWBATTLE)
						{
							flag = false;
						}
						else if (plsectorInfo2.VisualIndication == ESectorVisualIndication.TOPSEC)
						{
							flag = false;
						}
					}
					// Warns at 10 capsules or fewer and shows the count minus one, the amount left
					// after this jump. For example, 8 capsules shows "7".
					if (flag && plshipInfo.NumberOfFuelCapsules <= 10)
					{
						Instance.photonView.RPC("AddNotification_OneString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"Low fuel warning! Only [STR0] fuel left!",
							cachedFriendlyPlayerOfClass.GetPlayerID(),
							Instance.GetEstimatedServerMs() + 9000,
							true,
							(plshipInfo.NumberOfFuelCapsules - 1).ToString()
						});
					}
				}
			}
		}
		// Every receiver, master included, runs the actual warp sequence as a coroutine.
		base.StartCoroutine(SafeNetworkBeginWarp(inShipID, HubID, inBeginWarpServerTime, canGivePickupMissions));
	}

	// Token: 0x06001CCA RID: 7370 RVA: 0x000C7744 File Offset: 0x000C5B44
	[PunRPC]
	private void SendClientCurrentWarpStatus(PhotonMessageInfo pmi)
	{
		// Replies only to the requesting client with the player ship's last warp start time.
		photonView.RPC("ClientRecieveCurrentWarpStatus", pmi.sender, new object[]
		{
			PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime
		});
	}

	// Token: 0x06001CB6 RID: 7350 RVA: 0x000C74BC File Offset: 0x000C58BC
	[PunRPC]
	private void ClientRecieveCurrentWarpStatus(int warpStartTime)
	{
		// Called directly rather than as an RPC, so it replays the warp only on this client. It
		// uses the ship's current warp target and the received start time, with -1 so no notice is
		// sent.
		NetworkBeginWarp(PLEncounterManager.Instance.PlayerShip.ShipID, PLEncounterManager.Instance.PlayerShip.WarpTargetID, warpStartTime, -1);
		PLLoader.Instance.IsWaitingOnNetwork = false;
	}

	// Token: 0x06001CB8 RID: 7352 RVA: 0x000C74F8 File Offset: 0x000C58F8
	[PunRPC]
	private void NetworkToPlanet(int inLevelID)
	{
		// Level loading goes through the loader queue. The -1 fills the unused data1 argument of
		// the callback.
		PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(NetworkToPlanet_LoadRequestCustomFunction), inLevelID, -1));
	}

	// Token: 0x06001CB7 RID: 7351 RVA: 0x000C7512 File Offset: 0x000C5912
	public void NetworkToPlanet_LoadRequestCustomFunction(int inLevelID, int data1)
	{
		PLNetworkManager.Instance.LoadLevel(inLevelID);
	}

	// Token: 0x06001CDC RID: 7388 RVA: 0x000C7A80 File Offset: 0x000C5E80
	public void DelayedNetworkBeginWarp_LoadRequestCustomFunction(int inShipID, int HubID, bool canGivePickupMission)
	{
		// Arrival effects for a ship that has finished warping to HubID; an unknown ship ID does
		// nothing.
		PLShipInfoBase shipFromID = null;
		shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			// Tag IDs restart from zero for each new sector.
			ServerTagIDCounter = 0;
			PLWarpDrive shipComponent = shipFromID.MyStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
			if (shipComponent != null)
			{
				shipComponent.OnWarpTo(HubID);
			}
			PLEncounterManager.Instance.OnNewSector(HubID, canGivePickupMission);
			PLMissionObjective_CompleteWithinJumpCount.OnShipWarp();
			PLGameProgressManager.Instance.OnWarpCompleted();
			shipFromID.ClearSendQueue();
			LongRangeCommsDisabled = false;
			PLShipInfo plshipInfo = shipFromID as PLShipInfo;
			if (plshipInfo != null)
			{
				// The blind-jump unlock is single-use: it is cleared after any completed warp.
				plshipInfo.BlindJumpUnlocked = false;
			}
			if (PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey((int)Instance.CurrentHubID) && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(HubID))
			{
				PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[(int)Instance.CurrentHubID];
				PLSectorInfo plsectorInfo2 = PLGlobal.Instance.Galaxy.AllSectorInfos[HubID];
				// One capsule is used unless both sectors are on the long-range warp network. The
				// clamp keeps the count between 0 and 200, so a ship at 0 stays at 0. If either
				// sector is unknown, no fuel is used.
				if (!plsectorInfo.IsPartOfLongRangeWarpNetwork || !plsectorInfo2.IsPartOfLongRangeWarpNetwork)
				{
					shipFromID.NumberOfFuelCapsules--;
					shipFromID.NumberOfFuelCapsules = Mathf.Clamp(shipFromID.NumberOfFuelCapsules, 0, 200);
				}
			}
			shipFromID.AlertLevel = 0;
		}
	}

	// Token: 0x06001D0F RID: 7439 RVA: 0x000CA09C File Offset: 0x000C849C
	[PunRPC]
	private void SetSelectedDistressSignalNetID(int inShipID, int inDistressNetID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = null;
		shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			// The notice is sent only on the master, for the player ship, and when the selection
			// actually changes. The assignment below runs regardless on every receiver.
			if (PhotonNetwork.isMasterClient && shipFromID.GetIsPlayerShip() && shipFromID.SelectedDistressSignalNetID != inDistressNetID)
			{
				// The sender must be a non-bot Blue-team player other than the class-0 recipient
				// for the notice to go out.
				PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == PLNetworkManager.ETeamID.Blue && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"[PL] has changed the distress signal",
							playerForPhotonPlayer.GetPlayerID(),
							GetEstimatedServerMs() + 3000,
							true
						});
					}
				}
			}
			shipFromID.SelectedDistressSignalNetID = inDistressNetID;
		}
	}

	// Token: 0x06001CD9 RID: 7385 RVA: 0x000C79C8 File Offset: 0x000C5DC8
	[PunRPC]
	private void ServerSetDistressSignalState(int inShipID, bool inDistressSignalState, PhotonMessageInfo pmi)
	{
		PLShipInfoBase shipFromID = null;
		shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (shipFromID != null)
		{
			// Same rule as the distress-signal selection: the notice is sent only on the master
			// and only on a real state change. It picks the activated or deactivated text from the
			// new state.
			if (PhotonNetwork.isMasterClient && shipFromID.GetIsPlayerShip() && shipFromID.DistressSignalActive != inDistressSignalState)
			{
				PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == PLNetworkManager.ETeamID.Blue && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						if (inDistressSignalState)
						{
							Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has activated the distress signal",
								playerForPhotonPlayer.GetPlayerID(),
								GetEstimatedServerMs() + 3000,
								true
							});
						}
						else
						{
							Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
							{
								"[PL] has deactivated the distress signal",
								playerForPhotonPlayer.GetPlayerID(),
								GetEstimatedServerMs() + 3000,
								true
							});
						}
					}
				}
			}
			// Applied on every receiver, whether or not a notice was sent.
			shipFromID.DistressSignalActive = inDistressSignalState;
		}
	}

	// Token: 0x06001D41 RID: 7489 RVA: 0x000CAD34 File Offset: 0x000C9134
	[PunRPC]
	private void CaptainBuy_Fuel(int inShipID, int inTotalPrice)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Each purchase adds one capsule. It is refused if credits are short or the total would
		// exceed 200; a ship at 200 cannot buy.
		int num = 1;
		if (plshipInfoBase != null && CurrentCrewCredits >= inTotalPrice && plshipInfoBase.NumberOfFuelCapsules + num <= 200)
		{
			SpentCredits(inTotalPrice);
			CurrentCrewCredits -= inTotalPrice;
			// The clamp keeps credits from going below zero.
			CurrentCrewCredits = Mathf.Clamp(CurrentCrewCredits, 0, int.MaxValue);
			plshipInfoBase.NumberOfFuelCapsules += num;
		}
	}

	// Token: 0x06001D3C RID: 7484 RVA: 0x000CAC00 File Offset: 0x000C9000
	[PunRPC]
	private void CaptainBuy_MissileRefill(int inShipID, int inTrackerMissileID, int inRefillAmt, int inTotalPrice)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		if (plshipInfoBase != null && CurrentCrewCredits >= inTotalPrice)
		{
			PLTrackerMissile componentFromNetID = plshipInfoBase.MyStats.GetComponentFromNetID<PLTrackerMissile>(inTrackerMissileID);
			if (componentFromNetID != null)
			{
				// SubTypeData holds the launcher's current ammo, and the refill is clamped to the
				// free space. For example, capacity 20, current 17 and a request of 5 gives 3.
				inRefillAmt = Mathf.Clamp(inRefillAmt, 0, componentFromNetID.AmmoCapacity - (int)componentFromNetID.SubTypeData);
				// A refill of zero, from a full launcher or a non-positive request, charges
				// nothing.
				if (inRefillAmt > 0 && (int)componentFromNetID.SubTypeData + inRefillAmt <= componentFromNetID.AmmoCapacity)
				{
					SpentCredits(inTotalPrice);
					CurrentCrewCredits -= inTotalPrice;
					componentFromNetID.SubTypeData += (short)inRefillAmt;
				}
			}
		}
	}

	// Token: 0x06001D39 RID: 7481 RVA: 0x000CABCC File Offset: 0x000C8FCC
	[PunRPC]
	private void CaptainBuy_Coolant(int inShipID, int inTotalPrice)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		int num = 100;
		// The purchase is refused once coolant is at 0.999 or more, so a full tank is not paid for
		// again.
		if (plshipInfoBase != null && CurrentCrewCredits >= inTotalPrice && plshipInfoBase.ReactorCoolantLevelPercent < 0.999f)
		{
			SpentCredits(inTotalPrice);
			CurrentCrewCredits -= inTotalPrice;
			CurrentCrewCredits = Mathf.Clamp(CurrentCrewCredits, 0, int.MaxValue);
			// Adds 100 units expressed as a fraction of capacity; Clamp01 then caps the level at
			// full.
			plshipInfoBase.ReactorCoolantLevelPercent += num / plshipInfoBase.MyStats.ReactorCoolantCapacity;
			plshipInfoBase.ReactorCoolantLevelPercent = Mathf.Clamp01(plshipInfoBase.ReactorCoolantLevelPercent);
		}
	}

	// Token: 0x06001D03 RID: 7427 RVA: 0x000C9AE8 File Offset: 0x000C7EE8
	[PunRPC]
	private void ServerManualProgramCharge(int inShipID, PhotonMessageInfo pmi)
	{
		PLShipInfoBase plshipInfoBase = null;
		plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Manual charging requires a loaded warp capsule and at least one fuel capsule. It
		// consumes both and records the local time of the recharge.
		if (plshipInfoBase != null && plshipInfoBase.WarpCapsuleIsLoaded && plshipInfoBase.NumberOfFuelCapsules > 0)
		{
			plshipInfoBase.NumberOfFuelCapsules--;
			plshipInfoBase.NumberOfFuelCapsules = Mathf.Clamp(plshipInfoBase.NumberOfFuelCapsules, 0, 200);
			plshipInfoBase.WarpCapsuleIsLoaded = false;
			plshipInfoBase.LastLocalManualProgramRechargeTime = Time.time;
			// For warp drives of subtype 14, SubTypeData is incremented once per manual charge.
			if (plshipInfoBase.MyWarpDrive != null && plshipInfoBase.MyWarpDrive.SubType == 14)
			{
				plshipInfoBase.MyWarpDrive.SubTypeData += 1;
			}
			if (plshipInfoBase.MyWarpDrive != null)
			{
				plshipInfoBase.MyWarpDrive.ChargePrograms(false, -1);
			}
			// As with the distress-signal handlers, only the master notifies the class-0 player,
			// and only when another non-bot Blue-team player did it.
			if (PhotonNetwork.isMasterClient && plshipInfoBase.GetIsPlayerShip())
			{
				PLPlayer playerForPhotonPlayer = GetPlayerForPhotonPlayer(pmi.sender);
				if (playerForPhotonPlayer != null && playerForPhotonPlayer.TeamID == PLNetworkManager.ETeamID.Blue && !playerForPhotonPlayer.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass)
					{
						Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"[PL] has manually charged programs",
							playerForPhotonPlayer.GetPlayerID(),
							GetEstimatedServerMs() + 3000,
							true
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Only a sender whose own class ID is 0 may remove a bot; other requests are ignored.
	/// </summary>
	[PunRPC]
	public void RemoveBot(int classID, PhotonMessageInfo pmi)
    {
		PLPlayer admin = GetPlayerForPhotonPlayer(pmi.sender);
		if (admin != null && admin.GetClassID() == 0)
        {
			ServerRemoveBot(classID);
        }
    }

	/// <summary>
	/// Removes nothing unless the first player found with that class is a bot, so a human holding
	/// the class blocks removal.
	/// </summary>
	public void ServerRemoveBot(int classID)
    {
		PLPlayer plToRemove = GetPlayerWithClass(classID);
		if (plToRemove != null && plToRemove.IsBot)
        {
			RemovePlayer(plToRemove);
        }
    }

	/// <summary>
	/// Linear scan over AllPlayers that returns the first match, or null.
	/// </summary>
	private PLPlayer GetPlayerWithClass(int classID)
    {
		foreach (PLPlayer info in AllPlayers)
		{
			if (info != null && info.GetClassID() == classID)
			{
				return info;
			}
		}
		return null;
	}

	// Token: 0x06001D10 RID: 7440 RVA: 0x000CA1F0 File Offset: 0x000C85F0
	[PunRPC]
	public void ServerNukeSetHealth(int inProjID, float inHealth)
	{
		// Min means this RPC can only lower a nuke's health. The scan stops at the first matching
		// nuke and keeps going past matching IDs that are not nukes.
		foreach (PLProjectile plprojectile in m_ActiveProjectiles)
		{
			if (plprojectile != null && plprojectile.ProjID == inProjID)
			{
				PLNuke plnuke = plprojectile as PLNuke;
				if (plnuke != null)
				{
					plnuke.Health = Mathf.Min(plnuke.Health, inHealth);
					break;
				}
			}
		}
	}

	// Token: 0x06001CFD RID: 7421 RVA: 0x000C96E0 File Offset: 0x000C7AE0
	[PunRPC]
	public void ServerTakeDamageProjectile(int inShipID, float dmg, bool bottomHit, int inProjID, int dmgType, int SystemTargetID, int attackingShipID, int turretID)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Both lookups use the same ID; a ship match takes precedence over a space target.
		PLSpaceTarget spaceTargetFromID = PLEncounterManager.Instance.GetSpaceTargetFromID(inShipID);
		if (shipFromID != null)
		{
			// Each projectile ID deals damage once, even if its hit is reported more than once. A
			// single random roll made here is sent out so every client applies the same value.
			if (!ProcessedProjIDs.Contains(inProjID))
			{
				ProcessedProjIDs.Add(inProjID);
				float num = UnityEngine.Random.Range(0f, 1f);
				photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[]
				{
					inShipID,
					dmg,
					bottomHit,
					dmgType,
					num,
					SystemTargetID,
					attackingShipID,
					turretID
				});
				return;
			}
		}
		else if (spaceTargetFromID != null && !ProcessedProjIDs.Contains(inProjID))
		{
			ProcessedProjIDs.Add(inProjID);
			float num2 = UnityEngine.Random.Range(0f, 1f);
			photonView.RPC("ClientSpaceTargetTakeDamage", PhotonTargets.All, new object[]
			{
				inShipID,
				dmg
			});
		}
	}

	// Token: 0x06001D13 RID: 7443 RVA: 0x000CA7BC File Offset: 0x000C8BBC
	[PunRPC]
	private void MasterClientShipSetAlertLevel(int inShipID, int alertIndex)
	{
		PLShipInfoBase shipFromID = null;
		shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		// Only writes when the level differs.
		if (shipFromID != null && shipFromID.AlertLevel != alertIndex)
		{
			shipFromID.AlertLevel = alertIndex;
		}
	}

	// Token: 0x06001D11 RID: 7441 RVA: 0x000CA748 File Offset: 0x000C8B48
	[PunRPC]
	private void ClientSpaceTargetTakeDamage(int inShipID, float dmg)
	{
		PLSpaceTarget spaceTargetFromID = PLEncounterManager.Instance.GetSpaceTargetFromID(inShipID);
		if (spaceTargetFromID != null)
		{
			spaceTargetFromID.TakeDamage(dmg);
		}
	}

	// Token: 0x06001CFE RID: 7422 RVA: 0x000C9828 File Offset: 0x000C7C28
	[PunRPC]
	private void ClientShipTakeDamage(int inShipID, float dmg, bool bottomHit, int dmgType, float randomNum, int SystemTargetID, int attackingShipID, int turretID)
	{
		PLShipInfoBase shipFromID = null;
		shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
		PLShipInfoBase shipFromID2 = null;
		// The attacker may not be found; the null lookup result is passed on to TakeDamage.
		shipFromID2 = PLEncounterManager.Instance.GetShipFromID(attackingShipID);
		if (shipFromID != null)
		{
			shipFromID.TakeDamage(dmg, bottomHit, (EDamageType)dmgType, randomNum, SystemTargetID, shipFromID2, turretID);
		}
	}

	// Token: 0x06001D18 RID: 7448 RVA: 0x000CA980 File Offset: 0x000C8D80
	[PunRPC]
	public void ServerChaosIncrease(float inFloat)
	{
		// Scaled by the galaxy's chaos scalar: an increase of 0.1 with a scalar of 2 adds 0.2.
		ChaosLevel += inFloat * PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar;
	}

	// Token: 0x06001D1D RID: 7453 RVA: 0x000CAA04 File Offset: 0x000C8E04
	[PunRPC]
	public void NotifyPlayerStart(int inPlayerID)
	{
		PLPlayer plplayer = GetPlayerAtID(inPlayerID);
		if (plplayer != null)
		{
			plplayer.SetHasStarted(true);
		}
	}

	// Token: 0x06001D45 RID: 7493 RVA: 0x000CAECC File Offset: 0x000C92CC
	private PLPlayer GetPlayerAtID(int inID)
	{
		// -1 is the "no player" value used by the warp RPCs; it returns null without scanning.
		if (inID != -1)
		{
			foreach (PLPlayer plplayer in AllPlayers)
			{
				if (plplayer != null && plplayer.GetPlayerID() == inID)
				{
					return plplayer;
				}
			}
		}
		return null;
	}
}
