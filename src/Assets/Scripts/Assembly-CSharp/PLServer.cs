/*
 * Runs several networked game systems from the server object. Custom captain order strings move
 * from the class-0 player to the master client and then out to the crew, using per-slot dirty
 * flags. The dropped-item list of the current encounter instance is streamed to one player, and
 * receiving coroutines wait for the matching sector before they change it. Saved talents and
 * locker items are restored on the master. A bounty hunter is rolled from negative reputation and
 * chaos, moved sector by sector toward the player, and spawned as a ship, or as a fallback ship
 * plus a boarding pawn whose ID is broadcast afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	/// <summary>
	/// Works in two stages. The local class-0 player loads its saved order strings once after the
	/// game starts, and if it is not the master it pushes each dirty slot to the master. The master
	/// then forwards dirty slots to the crew. Values received through UpdateCustomCaptainOrder mark
	/// their slot dirty again, which is what makes the master relay them.
	/// </summary>
	private void HandleNetworkingOfCustomCaptainOrders()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && this.GameHasStarted)
		{
			if (!this.localCaptainHasBeenSetup)
			{
				// The flag is set before loading, so the options are read only once while it stays
				// true. Every slot is marked dirty so all of them get sent, whatever their
				// content.
				this.localCaptainHasBeenSetup = true;
				for (int i = 0; i < this.CustomCaptainOrders.Length; i++)
				{
					// Option keys are "CCU" followed by the slot index, for example "CCU0" and
					// "CCU1".
					this.CustomCaptainOrders[i] = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("CCU" + i);
					this.CustomCaptainOrders_NetDirty[i] = true;
				}
			}
			if (!PhotonNetwork.isMasterClient)
			{
				for (int j = 0; j < this.CustomCaptainOrders.Length; j++)
				{
					if (this.CustomCaptainOrders_NetDirty[j])
					{
						// Clearing the flag before the RPC means each change goes out only once.
						this.CustomCaptainOrders_NetDirty[j] = false;
						base.photonView.RPC("UpdateCustomCaptainOrder", PhotonTargets.MasterClient, new object[]
						{
							(byte)j,
							this.CustomCaptainOrders[j]
						});
					}
				}
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			for (int k = 0; k < this.CustomCaptainOrders.Length; k++)
			{
				// This 1% roll per call throttles the relay, so a dirty slot is forwarded after
				// about 100 calls on average instead of at once.
				if (this.CustomCaptainOrders_NetDirty[k] && UnityEngine.Random.value < 0.01f)
				{
					this.CustomCaptainOrders_NetDirty[k] = false;
					foreach (PLPlayer playerCrew in this.AllPlayers)
					{
						// Recipients are non-null, team-0, non-bot players with a Photon player
						// who are neither class 0 nor the master itself.
						if (playerCrew != null && playerCrew.TeamID == 0 && !playerCrew.IsBot && playerCrew.GetPhotonPlayer() != null && playerCrew.GetClassID() != 0 && !playerCrew.GetPhotonPlayer().IsMasterClient)
						{
							base.photonView.RPC("UpdateCustomCaptainOrder", playerCrew.GetPhotonPlayer(), new object[]
							{
								(byte)k,
								this.CustomCaptainOrders[k]
							});
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public void UpdateCustomCaptainOrder(byte index, string value)
	{
		// Only a real change marks the slot dirty, so an echoed identical value starts no further
		// relay. An index past the array end throws IndexOutOfRangeException.
		if (this.CustomCaptainOrders[(int)index] != value)
		{
			this.CustomCaptainOrders[(int)index] = value;
			this.CustomCaptainOrders_NetDirty[(int)index] = true;
		}
	}

	/// <summary>
	/// After a 1 s delay, this loops while player is non-null. Each time the current sector differs
	/// from the last one sent, it tells the player to clear its list for that sector, then sends
	/// every dropped item 0.5 s apart. A value of -1 for sectorIDProcessed means nothing has been
	/// sent yet.
	/// </summary>
	private IEnumerator UpdatePlayerOnCPEI_PlayerDroppedItems(PhotonPlayer player)
	{
		yield return new WaitForSeconds(1f);
		int sectorIDProcessed = -1;
		while (player != null)
		{
			if (GetCurrentSector() != null && PLEncounterManager.Instance.GetCPEI() != null && sectorIDProcessed != GetCurrentSector().ID)
			{
				int sectorID = GetCurrentSector().ID;
				sectorIDProcessed = sectorID;
				// The list is copied because the source can change during the yields below.
				List<PLPlayerDroppedItem_WithTLIData> iterableList = new List<PLPlayerDroppedItem_WithTLIData>(PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems);
				base.photonView.RPC("ClearCPEI_PlayerDroppedItemInfo", player, new object[]
				{
					sectorID
				});
				foreach (PLPlayerDroppedItem_WithTLIData playerDroppedItemData in iterableList)
				{
					if (playerDroppedItemData != null)
					{
						// The hash is cast to int for transport, and the receiver casts it back to
						// uint.
						base.photonView.RPC("UpdateCPEI_PlayerDroppedItemInfo", player, new object[]
						{
							playerDroppedItemData.DroppedItemID.GetDecrypted(),
							(int)playerDroppedItemData.ItemHash.GetDecrypted(),
							playerDroppedItemData.Position.GetDecrypted(),
							sectorID,
							playerDroppedItemData.SubHubID.GetDecrypted(),
							playerDroppedItemData.InteriorID.GetDecrypted()
						});
						yield return new WaitForSeconds(0.5f);
					}
					// If the sector changes mid-send, resetting to -1 forces a full resend on the
					// next pass, even when the player returns to the sector they just left.
					if (GetCurrentSector() == null || GetCurrentSector().ID != sectorID)
					{
						sectorIDProcessed = -1;
						break;
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
		yield break;
	}

	[PunRPC]
	public void ClearCPEI_PlayerDroppedItemInfo(int sectorID)
	{
		// Deferred through a coroutine because this client's encounter instance for that sector
		// may not exist yet.
		base.StartCoroutine(this.SafeClearCPEI_PlayerDroppedItemInfo(sectorID));
	}

	private IEnumerator SafeClearCPEI_PlayerDroppedItemInfo(int sectorID)
	{
		// Polls up to 20 times at 1 s intervals for the current instance to match sectorID. If it
		// never matches, nothing is cleared.
		for (int loops = 0; loops < 20 && (PLEncounterManager.Instance.GetCPEI() == null || PLEncounterManager.Instance.GetCPEI().GetSectorID() != sectorID); loops++)
		{
			yield return new WaitForSeconds(1f);
		}
		if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().GetSectorID() == sectorID)
		{
			PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems.Clear();
		}
		yield break;
	}

	[PunRPC]
	public void UpdateCPEI_PlayerDroppedItemInfo(int inID, int inHash, Vector3 pos, int sectorID, int subhubID, int interiorID)
	{
		base.StartCoroutine(this.SafeUpdateCPEI_PlayerDroppedItemInfo(inID, inHash, pos, sectorID, subhubID, interiorID));
	}

	/// <summary>
	/// Uses the same wait as the clear and update paths but also requires loops &lt; 20. A match
	/// that appears only after the twentieth wait is therefore ignored.
	/// </summary>
	private IEnumerator SafeRemoveCPEI_PlayerDroppedItemInfo(int inID, int sectorID)
	{
		int loops = 0;
		while (loops < 20 && (PLEncounterManager.Instance.GetCPEI() == null || PLEncounterManager.Instance.GetCPEI().GetSectorID() != sectorID))
		{
			yield return new WaitForSeconds(1f);
			int num = loops;
			loops = num + 1;
		}
		PLPersistantEncounterInstance cpeiInstance = PLEncounterManager.Instance.GetCPEI();
		if (cpeiInstance != null && cpeiInstance.GetSectorID() == sectorID && loops < 20)
		{
			for (int j = 0; j < cpeiInstance.AllPlayerDroppedItems.Count; j++)
			{
				// Only the first entry with a matching ID is removed.
				if (cpeiInstance.AllPlayerDroppedItems[j].DroppedItemID == inID)
				{
					cpeiInstance.AllPlayerDroppedItems.RemoveAt(j);
					break;
				}
			}
			yield return new WaitForSeconds(1f);
			int num = loops;
			loops = num + 1;
		}
		yield break;
	}

	[PunRPC]
	public void RemoveCPEI_PlayerDroppedItemInfo(int inID, int sectorID)
	{
		base.StartCoroutine(this.SafeRemoveCPEI_PlayerDroppedItemInfo(inID, sectorID));
	}

	private IEnumerator SafeUpdateCPEI_PlayerDroppedItemInfo(int inID, int inHash, Vector3 pos, int sectorID, int subhubID, int interiorID)
	{
		for (int loops = 0; loops < 20 && (PLEncounterManager.Instance.GetCPEI() == null || PLEncounterManager.Instance.GetCPEI().GetSectorID() != sectorID); loops++)
		{
			yield return new WaitForSeconds(1f);
		}
		if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().GetSectorID() == sectorID)
		{
			// The entry is appended without a lookup. Stale entries are dropped by the clear RPC
			// that the sender issues before each full resend.
			PLEncounterManager.Instance.GetCPEI().AllPlayerDroppedItems.Add(new PLPlayerDroppedItem_WithTLIData((uint)inHash, pos, inID, subhubID, interiorID));
		}
		yield break;
	}

	/// <summary>
	/// While playing, this polls every second on the master when save data exists. It picks team-0
	/// players with a class, a pawn and no ClassDataBlock_Server yet. Assigning the block marks the
	/// player as handled, so each one is restored once while the block stays set.
	/// </summary>
	private IEnumerator UpdateNewPlayerTalentsAndInventoryFromSaveData()
	{
		while (Application.isPlaying)
		{
			if (PhotonNetwork.isMasterClient && this.LatestSaveGameData != null)
			{
				// The player list is copied because the loop yields between RPCs.
				List<PLPlayer> iterablePlayers = new List<PLPlayer>(this.AllPlayers);
				foreach (PLPlayer player in iterablePlayers)
				{
					if (player != null && player.TeamID == 0 && player.GetClassID() != -1 && player.GetPawn() != null && player.ClassDataBlock_Server == null)
					{
						ClassDataBlock cdb = this.GetCDBForPlayer(player);
						if (cdb != null)
						{
							// Talents are reset before the saved available points are applied.
							player.ResetTalentPoints();
							player.ClassDataBlock_Server = cdb;
							player.TalentPointsAvailable = cdb.TalentPointsAvailable;
							player.AttemptedToMoveDefaultItemsFromLocker = true;
							// This index is safe because players with class -1 are skipped above.
							PLServerClassInfo classInfo = PLServer.Instance.ClassInfos[(int)player.GetClassID()];
							classInfo.SurvivalBonusCounter = (int)cdb.SurvivalBonusCounter;
							PLPawnInventoryBase lockerInventory = classInfo.ClassLockerInventory;
							for (int i = 0; i < cdb.PawnInventory.Count; i++)
							{
								PawnItemDataBlock pawnItemDataBlock = cdb.PawnInventory[i];
								if (pawnItemDataBlock != null)
								{
									// For each saved item, the first locker item matching type,
									// subtype and level is swapped into the player's inventory.
									// The break means one locker item per saved entry. A fresh
									// copy of the locker is taken for each entry.
									List<PLPawnItem> iterableInventory = new List<PLPawnItem>(lockerInventory.AllItems);
									for (int j = 0; j < iterableInventory.Count; j++)
									{
										PLPawnItem pawnItem = iterableInventory[j];
										if (pawnItem != null && pawnItem.PawnItemType == pawnItemDataBlock.ItemType && pawnItem.SubType == (int)pawnItemDataBlock.SubType && pawnItem.Level == (int)pawnItemDataBlock.Level)
										{
											lockerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, new object[]
											{
												player.MyInventory.InventoryID,
												pawnItem.NetID
											});
											// An OptionalEquipID of -1 means the item is only
											// moved and not equipped.
											if ((int)pawnItemDataBlock.OptionalEquipID != -1)
											{
												player.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, new object[]
												{
													pawnItem.NetID,
													pawnItemDataBlock.OptionalEquipID.GetDecrypted()
												});
											}
											// The short waits pace the RPC traffic.
											yield return new WaitForSeconds(0.03f);
											break;
										}
									}
								}
							}
							// Only talents that differ from the save are copied and broadcast,
							// 0.25 s apart. cdb.Talents must be at least as long as
							// player.Talents.
							for (int i = 0; i < player.Talents.Length; i++)
							{
								if ((int)player.Talents[i] != (int)cdb.Talents[i])
								{
									player.Talents[i] = cdb.Talents[i];
									player.photonView.RPC("GetUpdatedTalent", PhotonTargets.Others, new object[]
									{
										i,
										player.Talents[i].GetDecrypted()
									});
									yield return new WaitForSeconds(0.25f);
								}
							}
						}
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
		yield break;
	}

	/// <summary>
	/// Returns the first entry matching type, level and subtype, or null if none matches.
	/// </summary>
	private PawnItemDataBlock GetPawnItemDataBlockFromList(List<PawnItemDataBlock> list, PLPawnItem itemData)
	{
		foreach (PawnItemDataBlock pawnItemDataBlock in list)
		{
			if (pawnItemDataBlock.ItemType == itemData.PawnItemType && (int)pawnItemDataBlock.Level == itemData.Level && (int)pawnItemDataBlock.SubType == itemData.SubType)
			{
				return pawnItemDataBlock;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks entries whose end time has passed the estimated server time, then one RemoveAll drops
	/// marked or null entries, including any flagged before this call.
	/// </summary>
	public void UpdateNotifications()
	{
		foreach (NotificationInfo notificationInfo in this.m_Notifications)
		{
			if (notificationInfo != null && this.GetEstimatedServerMs() > notificationInfo.EndTimeMs)
			{
				notificationInfo.ShouldDelete = true;
			}
		}
		this.m_Notifications.RemoveAll((NotificationInfo item) => item == null || item.ShouldDelete);
	}

	/// <summary>
	/// Scans linearly and skips index 4. The strict &lt; keeps the lowest index on ties, and -1
	/// means no candidate or a null array. Example: {2,-3,-3,0,-9} returns 1, because -9 sits at
	/// the skipped index.
	/// </summary>
	private int GetFactionIDWithLowestRep()
	{
		int factionID = -1;
		int currentDifference = int.MaxValue;
		if (this.RepLevels != null)
		{
			for (int i = 0; i < this.RepLevels.Length; i++)
			{
				if ((int)this.RepLevels[i] < currentDifference && i != 4)
				{
					factionID = i;
					currentDifference = (int)this.RepLevels[i];
				}
			}
		}
		return factionID;
	}

	/// <summary>
	/// Counts live persistent ships in the current sector whose instance is not IsShipInfoBase. It
	/// then chooses either a layout-based persistent hunter ship or a fallback of the default
	/// hunter ship plus a pawn. If a hunter instance already exists, it only increments the
	/// counter.
	/// </summary>
	public void SpawnHunter()
	{
		this.BountyHuntersSpawned++;
		PLSectorInfo playerSector = GetCurrentSector();
		int notOrbitingShipCount = 0;
		foreach (PLPersistantShipInfo persistantShipInfo in this.AllPSIs)
		{
			if (persistantShipInfo != null && persistantShipInfo.MyCurrentSector == playerSector && !persistantShipInfo.IsShipDestroyed && persistantShipInfo.ShipInstance != null && !persistantShipInfo.ShipInstance.IsShipInfoBase)
			{
				notOrbitingShipCount++;
			}
		}
		bool isDifferentShip = false;
		float smallestBonus = 0.85f;
		float largestBonus = 1.2f;
		if (this.BountyHunterInfo == null || this.BountyHunterInfo.IsShipDestroyed)
		{
			// With no live hunter record, the layout path is taken on a 50% roll, or whenever
			// chaos exceeds 5. Either way it needs at least one layout within the 0.85–1.2 bonus
			// range.
			isDifferentShip = (((float)UnityEngine.Random.value < 0.5f || (float)this.ChaosLevel > 5f) && PLEncounterManager.Instance.GetNumberOf_PossibleHunterLayout(smallestBonus, largestBonus) > 0);
		}
		else
		{
			// An existing record is reused only when its instance is not currently spawned.
			isDifferentShip = (this.BountyHunterInfo.ShipInstance == null);
		}
		if (isDifferentShip && notOrbitingShipCount == 0)
		{
			PLShipInfoBase shipInstance;
			if (this.BountyHunterInfo == null || this.BountyHunterInfo.IsShipDestroyed)
			{
				PLEncounterManager.ShipLayout randomPossibleHunterLayout = PLEncounterManager.Instance.GetRandomPossibleHunterLayout(smallestBonus, largestBonus);
				this.BountyHunterLayout = randomPossibleHunterLayout;
				this.BountyHunterInfo = new PLPersistantShipInfo(this.BountyHunterLayout.ShipType, 6, playerSector, 0, false, true, false, -1, -1);
				this.BountyHunterInfo.CreateShipInstance(PLEncounterManager.Instance.GetCPEI());
				shipInstance = this.BountyHunterInfo.ShipInstance;
			}
			else
			{
				// A reused record is moved to the player's sector before its instance is created.
				this.BountyHunterInfo.MyCurrentSector = playerSector;
				this.BountyHunterInfo.CreateShipInstance(PLEncounterManager.Instance.GetCPEI());
				shipInstance = this.BountyHunterInfo.ShipInstance;
			}
			if (shipInstance != null)
			{
				// Layout stats come from the last recorded layout, which for a reused record is
				// the earlier one.
				if (this.BountyHunterLayout != null)
				{
					shipInstance.IsBountyHunter = true;
					shipInstance.CreditsLeftBehind += 2500;
					shipInstance.MyStats.FormatToDataString(this.BountyHunterLayout.Data);
					shipInstance.MyStats.FormatToCrewString(this.BountyHunterLayout.Crew);
				}
				// On death this ends the hunt and restarts the 240 s creation timer from now, so a
				// new hunt cannot roll for another 240 s.
				shipInstance.OnShipKilled += delegate()
				{
					this.m_ActiveBountyHunter_TypeID = -1;
					this.m_ActiveBountyHunter_LastCreateHunterUpdateTime = Time.time;
					this.BountyHunterInfo = null;
				};
				// When the hunter warps, the tracked sector follows and the step timer resets. The
				// stored record regains 33% hull, clamped to 1, and full shields. Example: hull
				// 0.8 becomes 1.0.
				shipInstance.OnEnemyShipWarp += delegate(int sectorID)
				{
					this.m_ActiveBountyHunter_SectorID = sectorID;
					this.m_ActiveBountyHunter_SecondsSinceWarp = 0f;
					if (this.BountyHunterInfo != null)
					{
						this.BountyHunterInfo.HullPercent = Mathf.Clamp01(this.BountyHunterInfo.HullPercent + 0.33f);
						this.BountyHunterInfo.ShldPercent = 1f;
						this.BountyHunterInfo.MyCurrentSector = GetSectorWithID(sectorID);
					}
				};
				if (this.BountyHunterInfo != null)
				{
					this.BountyHunterInfo.ForcedHostileToShipID = PLEncounterManager.Instance.PlayerShip.ShipID;
					this.BountyHunterInfo.IsFlagged = true;
					shipInstance.IsFlagged = true;
				}
			}
		}
		else if (this.BountyHunterInfo == null || this.BountyHunterInfo.ShipInstance == null)
		{
			// In the fallback the record is cleared. The pawn is spawned while the type ID is
			// still set, because SpawnHunterPawn reads it, and only then is the hunt ended with
			// -1.
			this.BountyHunterInfo = null;
			PLShipInfoBase plshipInfoBase = PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(EShipType.E_BOUNTY_HUNTER_01, null, default(Vector3), default(Quaternion));
			if (plshipInfoBase != null)
			{
				plshipInfoBase.IsFlagged = true;
			}
			this.SpawnHunterPawn();
			this.m_ActiveBountyHunter_TypeID = -1;
		}
	}

	/// <summary>
	/// On first use, creates a disabled PLSpawner with Faction, Race and Gender parameters. Later
	/// calls reuse it and only change the parameter values.
	/// </summary>
	private void SpawnHunterPawn()
	{
		if (this.MyHunterSpawner == null)
		{
			this.MyHunterSpawner = NGUITools.AddMissingComponent<PLSpawner>(base.gameObject);
			this.MyHunterSpawner.Spawn = "Bandit";
			this.MyHunterSpawner.ShouldRespawnEnemy = false;
			this.MyHunterSpawner_FactionParameter = new SpawnParameter
			{
				Name = "Faction"
			};
			this.MyHunterSpawner_RaceParameter = new SpawnParameter
			{
				Name = "Race"
			};
			this.MyHunterSpawner_GenderParameter = new SpawnParameter
			{
				Name = "Gender"
			};
			this.MyHunterSpawner.Parameters.Add(this.MyHunterSpawner_FactionParameter);
			this.MyHunterSpawner.Parameters.Add(this.MyHunterSpawner_RaceParameter);
			this.MyHunterSpawner.Parameters.Add(this.MyHunterSpawner_GenderParameter);
			this.MyHunterSpawner.enabled = false;
		}
		// Type 0 or 2 sets the matching faction string, and any other type gives "1". Race is a
		// random 0, 1 or 2, because the integer Range excludes its maximum.
		if (this.m_ActiveBountyHunter_TypeID == 0)
		{
			this.MyHunterSpawner_FactionParameter.Value = "0";
			this.MyHunterSpawner_RaceParameter.Value = UnityEngine.Random.Range(0, 3).ToString();
		}
		else if (this.m_ActiveBountyHunter_TypeID == 2)
		{
			this.MyHunterSpawner_FactionParameter.Value = "2";
			this.MyHunterSpawner_RaceParameter.Value = UnityEngine.Random.Range(0, 3).ToString();
		}
		else
		{
			this.MyHunterSpawner_FactionParameter.Value = "1";
			this.MyHunterSpawner_RaceParameter.Value = UnityEngine.Random.Range(0, 3).ToString();
		}
		// Only race "0" can roll female, at 50%.
		if (this.MyHunterSpawner_RaceParameter.Value != "0")
		{
			this.MyHunterSpawner_GenderParameter.Value = "male";
		}
		else
		{
			this.MyHunterSpawner_GenderParameter.Value = ((UnityEngine.Random.value < 0.5f) ? "male" : "female");
		}
		// Spawns at the first TTI transform of the player ship's TLI.
		PLSpawner.DoSpawnStatic(PLEncounterManager.Instance.GetCPEI(), "Bandit", PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform, this.MyHunterSpawner, PLEncounterManager.Instance.PlayerShip.MyTLI, null, null);
		// The new hunter is taken to be the last entry in MyCreatedPlayers.
		PLPlayer playerCrew = PLEncounterManager.Instance.GetCPEI().MyCreatedPlayers[PLEncounterManager.Instance.GetCPEI().MyCreatedPlayers.Count - 1].GetComponent<PLPlayer>();
		playerCrew.GetPawn().BlockWarpWhenOnboard = true;
		if (this.MyHunterSpawner_RaceParameter.Value == "0")
		{
			playerCrew.GetPawn().SetExosuitIsActive(true);
		}
		// Keeps only the first word of a random NPC name. Example: "A B" becomes "A The Hunter".
		string npcName = PLServer.Instance.NPCNames[UnityEngine.Random.Range(0, PLServer.Instance.NPCNames.Count)];
		if (npcName.Contains(" "))
		{
			npcName = npcName.Split(new char[]
			{
				' '
			})[0];
		}
		playerCrew.SetPlayerName(npcName + " The Hunter");
		// These talents scale with chaos. Example: ChaosLevel 3 gives Talents[56] = 11 and
		// Talents[0] = 32.
		playerCrew.Talents[56] = Mathf.RoundToInt(5f + (float)this.ChaosLevel * 2f);
		playerCrew.Talents[0] = Mathf.RoundToInt(20f + (float)this.ChaosLevel * 4f);
		// Each UpdateItem takes the current PawnInvItemIDCounter and then increments it, so every
		// item gets a new ID. The first item depends on the hunter type, and two identical items
		// follow for every type.
		if (this.m_ActiveBountyHunter_TypeID == 0)
		{
			PLPawnInventory myInventory = playerCrew.MyInventory;
			PLServer instance = PLServer.Instance;
			int pawnInvItemIDCounter = instance.PawnInvItemIDCounter;
			instance.PawnInvItemIDCounter = pawnInvItemIDCounter + 1;
			myInventory.UpdateItem(pawnInvItemIDCounter, 7, 0, 4, 6);
		}
		else if (this.m_ActiveBountyHunter_TypeID == 2)
		{
			PLPawnInventory myInventory2 = playerCrew.MyInventory;
			PLServer instance2 = PLServer.Instance;
			int pawnInvItemIDCounter = instance2.PawnInvItemIDCounter;
			instance2.PawnInvItemIDCounter = pawnInvItemIDCounter + 1;
			myInventory2.UpdateItem(pawnInvItemIDCounter, 30, 0, 0, 6);
		}
		else
		{
			PLPawnInventory myInventory3 = playerCrew.MyInventory;
			PLServer instance3 = PLServer.Instance;
			int pawnInvItemIDCounter = instance3.PawnInvItemIDCounter;
			instance3.PawnInvItemIDCounter = pawnInvItemIDCounter + 1;
			myInventory3.UpdateItem(pawnInvItemIDCounter, 8, 0, 4, 6);
		}
		PLPawnInventory myInventory4 = playerCrew.MyInventory;
		PLServer instance4 = PLServer.Instance;
		int pawnInvItemIDCounter2 = instance4.PawnInvItemIDCounter;
		instance4.PawnInvItemIDCounter = pawnInvItemIDCounter2 + 1;
		myInventory4.UpdateItem(pawnInvItemIDCounter2, 31, 0, 0, -1);
		PLPawnInventory myInventory5 = playerCrew.MyInventory;
		PLServer instance5 = PLServer.Instance;
		pawnInvItemIDCounter2 = instance5.PawnInvItemIDCounter;
		instance5.PawnInvItemIDCounter = pawnInvItemIDCounter2 + 1;
		myInventory5.UpdateItem(pawnInvItemIDCounter2, 31, 0, 0, -1);
		// The setup RPC waits until the pawn has a combat target ID.
		base.StartCoroutine(this.ControlledSEND_SetupNewHunter(playerCrew.GetPawn()));
	}

	/// <summary>
	/// Yields twice, then polls up to 1000 more times until the ID is assigned. The RPC is sent
	/// only if an ID was found.
	/// </summary>
	private IEnumerator ControlledSEND_SetupNewHunter(PLCombatTarget ct)
	{
		yield return this.controlledSend_SetupNewHunterWFEF;
		yield return this.controlledSend_SetupNewHunterWFEF;
		int loops = 0;
		while ((ct == null || ct.CombatTargetID == -1) && loops < 1000 && Application.isPlaying)
		{
			yield return this.controlledSend_SetupNewHunterWFEF;
			int num = loops;
			loops = num + 1;
		}
		if (ct != null && ct.CombatTargetID != -1)
		{
			base.photonView.RPC("SetupNewHunter", PhotonTargets.All, new object[]
			{
				ct.CombatTargetID
			});
		}
		yield break;
	}

	[PunRPC]
	public void SetupNewHunter(int inNewHunterID)
	{
		base.StartCoroutine(this.Controlled_SetupNewHunter(inNewHunterID));
	}

	/// <summary>
	/// On each client, polls up to 50 times for the target by ID, then blocks its warping and shows
	/// it as the boss UI target.
	/// </summary>
	private IEnumerator Controlled_SetupNewHunter(int inNewHunterID)
	{
		PLCombatTarget newHunterCT = GetCombatTargetWithID(inNewHunterID);
		int loops = 0;
		while (newHunterCT == null && loops < 50 && Application.isPlaying)
		{
			newHunterCT = GetCombatTargetWithID(inNewHunterID);
			yield return this.controlledNewHunterWFS;
			int num = loops;
			loops = num + 1;
		}
		if (newHunterCT != null)
		{
			newHunterCT.BlockWarpWhenOnboard = true;
			PLInGameUI.Instance.BossUI_Target = newHunterCT;
		}
		yield break;
	}

	/// <summary>
	/// Adds 0.01 per whole chaos level. Example: chaos 3.7 gives 0.08 + 0.03 = 0.11.
	/// </summary>
	public float GetCurrentHunterWarpRange()
	{
		return 0.08f + Mathf.Floor((float)this.ChaosLevel) * 0.01f;
	}

	/// <summary>
	/// Runs on the master only, with three independent timers: a 240 s hunt roll, a 30 s spawn
	/// check, and a step timer that moves the hunter's tracked sector toward the player.
	/// </summary>
	private void UpdateBountyHunter()
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		if (Time.time - (float)this.m_ActiveBountyHunter_LastCreateHunterUpdateTime > 240f)
		{
			this.m_ActiveBountyHunter_LastCreateHunterUpdateTime = Time.time;
			if (this.m_ActiveBountyHunter_TypeID == -1)
			{
				float num = 0f;
				// num is the chaos rise since the last roll, and the processed level then catches
				// up.
				if ((float)this.m_ActiveBountyHunter_ProcessedChaosLevel < (float)this.ChaosLevel)
				{
					num = (float)this.ChaosLevel - (float)this.m_ActiveBountyHunter_ProcessedChaosLevel;
					this.m_ActiveBountyHunter_ProcessedChaosLevel = this.ChaosLevel;
				}
				int factionIDWithLowestRep = this.GetFactionIDWithLowestRep();
				if (factionIDWithLowestRep != -1 && this.RepLevels != null && this.RepLevels.Length > factionIDWithLowestRep && GetCurrentSector() != null && (int)this.RepLevels[factionIDWithLowestRep] <= -1)
				{
					float num2 = 0f;
					// Adds 0.01 per reputation point for each faction at -5 or below. Example:
					// reps -5 and -10 give 0.15.
					for (int i = 0; i < this.RepLevels.Length; i++)
					{
						if ((int)this.RepLevels[i] <= -5)
						{
							num2 += (float)((int)this.RepLevels[i] * -1) * 0.01f;
						}
					}
					// At num 0 this gives num2·chaos²·0.012, at num 1 it gives num2, and above 1
					// it extrapolates. Example: num2 0.15 and chaos 2 give 0.0072 with no chaos
					// rise, or 0.15 after a rise of 1.
					num2 = Mathf.LerpUnclamped(num2 * (float)this.ChaosLevel * (float)this.ChaosLevel * 0.012f, num2, num);
					num2 *= PLGlobal.Instance.Galaxy.GenerationSettings.BountyHunterScalar;
					if (this.IsFragmentCollected(9))
					{
						num2 *= 2f;
					}
					// The final chance is capped at 0.75.
					if (UnityEngine.Random.value < Mathf.Clamp(num2, 0f, 0.75f))
					{
						PLSectorInfo currentSector = GetCurrentSector();
						List<PLSectorInfo> list = new List<PLSectorInfo>();
						foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							if (plsectorInfo != null && plsectorInfo.VisualIndication == ESectorVisualIndication.NONE)
							{
								float num3 = Vector3.SqrMagnitude(plsectorInfo.Position - currentSector.Position);
								float value = 0.1f;
								float value2 = 0.2f;
								// Candidates are sectors with no visual indication at a distance
								// strictly between 0.1 and 0.2. Squared values avoid a square
								// root.
								if (num3 > value * value && num3 < value2 * value2)
								{
									list.Add(plsectorInfo);
								}
							}
						}
						if (list.Count > 0)
						{
							PLSectorInfo plsectorInfo2 = list[UnityEngine.Random.Range(0, list.Count)];
							if (plsectorInfo2 != null)
							{
								// No ship exists yet. Only a type, which is the lowest-reputation
								// faction ID, and a tracked sector are recorded.
								this.m_ActiveBountyHunter_TypeID = factionIDWithLowestRep;
								this.m_ActiveBountyHunter_SectorID = plsectorInfo2.ID;
								this.m_ActiveBountyHunter_SecondsSinceWarp = 0f;
								base.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
								{
									"Bounty Hunter Detected",
									Color.red,
									0,
									"[SHIP]"
								});
							}
						}
					}
				}
			}
		}
		if (Time.time - (float)this.m_ActiveBountyHunter_LastUpdateTime > 30f)
		{
			this.m_ActiveBountyHunter_LastUpdateTime = Time.time;
			// SpawnHunter is retried every 30 s while the tracked sector equals the current hub
			// and the player ship is neither warping nor cloaked.
			if (this.m_ActiveBountyHunter_TypeID != -1 && (int)this.m_ActiveBountyHunter_SectorID == (int)this.CurrentHubID && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && !PLEncounterManager.Instance.PlayerShip.GetIsCloakingSystemActive())
			{
				this.SpawnHunter();
			}
		}
		if (this.m_ActiveBountyHunter_TypeID != -1)
		{
			this.m_ActiveBountyHunter_SecondsSinceWarp += Time.deltaTime;
			if (this.m_ActiveBountyHunter_SecondsSinceWarp > 90f && GetCurrentSector() != null)
			{
				// Resetting to chaos·5 shortens the next wait. Distance adds up to 25 s more,
				// reaching the full 25 at 0.25 or beyond. Example: chaos 4 at distance 0.1
				// restarts at 30, so the next step comes after about 60 s.
				this.m_ActiveBountyHunter_SecondsSinceWarp = (float)this.ChaosLevel * 5f;
				PLSectorInfo sectorWithID = GetSectorWithID(this.m_ActiveBountyHunter_SectorID);
				PLSectorInfo currentSector2 = GetCurrentSector();
				if (sectorWithID != null && currentSector2 != sectorWithID)
				{
					float num4 = Vector3.Magnitude(sectorWithID.Position - currentSector2.Position);
					float currentHunterWarpRange = this.GetCurrentHunterWarpRange();
					this.m_ActiveBountyHunter_SecondsSinceWarp += Mathf.Clamp01(num4 * 4f) * 25f;
					// Within warp range of an eligible player sector, the hunter jumps straight
					// there.
					if (num4 < currentHunterWarpRange && currentSector2.VisualIndication == ESectorVisualIndication.NONE && currentSector2.MySPI.Faction != 4)
					{
						this.m_ActiveBountyHunter_SectorID = currentSector2.ID;
						return;
					}
					List<PLSectorInfo> pathToSector_CustomRangeAndLimits = PLGlobal.Instance.Galaxy.GetPathToSector_CustomRangeAndLimits(sectorWithID, currentSector2, currentHunterWarpRange, true);
					if (pathToSector_CustomRangeAndLimits.Count > 1)
					{
						// Otherwise it advances one hop, taking the entry after the first in the
						// path.
						this.m_ActiveBountyHunter_SectorID = pathToSector_CustomRangeAndLimits[1].ID;
					}
				}
			}
		}
	}

	private void UpdateFragmentsCollected()
	{
		// Each completed, unabandoned mission of a listed type ID collects its fragment, as do
		// race bit 4 and the contest flag. Missions already seen are not skipped, so a fragment
		// can be collected again on later calls.
		foreach (PLMissionBase plmissionBase in this.AllMissions)
		{
			if (plmissionBase != null && plmissionBase.Ended && !plmissionBase.Abandoned && plmissionBase.m_ObjectivesAreCompleted)
			{
				switch (plmissionBase.MissionTypeID)
				{
				case 56273:
					this.CollectFragment(2);
					break;
				case 65521:
					this.CollectFragment(0);
					break;
				case 67238:
					this.CollectFragment(13);
					break;
				case 80132:
					this.CollectFragment(12);
					break;
				case 81262:
					this.CollectFragment(11);
					break;
				}
			}
		}
		if ((this.RacesWonBitfield & 4) != 0)
		{
			this.CollectFragment(10);
		}
		if (this.PlayerCrew_WonFBContest)
		{
			this.CollectFragment(6);
		}
	}

	[PunRPC]
	public void PTCountdownTriggered()
	{
		// Queues the post-game level load, then a callback that sends game over, marks the ship
		// destroyed, records the game duration and opens the game over screen.
		PLLoader.Instance.LoadThis(new PLLoadRequest(PLGlobal.PostGameLevelID));
		PLLoader.Instance.LoadThis(new PLLoadRequest(delegate(int a, int b)
		{
			if (PLServer.Instance != null)
			{
				PLServer.Instance.SendGameOver(false);
			}
			if (PLServer.Instance != null)
			{
				PLServer.Instance.PlayerShipIsDestroyed = true;
			}
			PLNetworkManager.Instance.Stats_GameEndTime = Time.realtimeSinceStartup - PLNetworkManager.Instance.Stats_GameStartTime;
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameOverScreen());
		}, 0, 0));
	}
}
